/*
 * Builds and seeds the app's local SQLite database and handles migrating an old database into it.
 * CreateDB closes any connection, deletes the old file and calls CreateDefaultDB, which creates
 * the file, opens the shared connection and creates tables, indexes and the view. It then calls
 * UpdateDefaultDBInfo, which fills the tables from a JSON file chosen by device type. The
 * GetCommand methods only return SQL text; callers join several of them and run the batch through
 * ExecuteDB. NeedMigration reads the stored ContentTableVersion through GetDBVersion, and
 * StartMigration sets a preference flag, tries DBMigration up to twice, checks each result with
 * DiagnosisService and clears the flag at the end. The connection field is shared state that
 * OpenDB sets and CloseDB clears.
 */
using System;
using System.IO;
using System.Data.Common;
using Mono.Data.Sqlite;
using Newtonsoft.Json.Linq;
using System.Text;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal partial class DBControl
    {
        /// <summary>
        /// Writes fixed ArtAppBasicInfo keys, picks the default type, then reads and parses the
        /// default JSON for that type and version and applies its category, contentList, content
        /// and homeBanner parts. It returns true only when both UpdateDefaultDB and
        /// UpdateDefaultBanner succeed. A missing file, malformed JSON or any other exception is
        /// logged and gives false. CreateDefaultDB calls it last, after the tables exist.
        /// </summary>
        private bool UpdateDefaultDBInfo()
        {
            // Starts true and is combined with &=, so one failed step makes the result false while
            // the later steps still run.
            bool result = true;

            try
            {
                ArtLog.E("+");
                // NeedMigration compares this key with "artapp6-db-0000", so a freshly created
                // database never asks for migration. The same "lifestyle_23_0001" string is also
                // passed to DiagnosisService in StartMigration.
                SetBasicInfoValue("ContentTableVersion", "lifestyle_23_0001");
                SetBasicInfoValue("MyContentIndex", "0");

                SetBasicInfoValue("ArtStoreSupport", "none");
                SetBasicInfoValue("UserInfoVersion", "-1");
                SetBasicInfoValue("SubscribeListVersion", "-1");

                string defaultJson = String.Empty;
                string defaultType;
                // In the FrameChina-on-FHD case the type comes back empty, and that empty string
                // is still passed to the version and path lookups below.
                GetDefaultType(out defaultType);

                var defaultVersion = GetDefaultJsonVersion(defaultType);
                // The version is stored before the file is read, so it stays stored even if
                // reading or parsing fails later.
                SetBasicInfoValue("DefaultJsonVersion", defaultVersion);

                // The using block disposes the reader before parsing. A missing or unreadable file
                // throws here and ends in the catch below.
                using (StreamReader file = new StreamReader(GetDefaultJsonPath(defaultType, defaultVersion)))
                {
                    defaultJson = file.ReadToEnd();
                }
                JObject defaultData = JObject.Parse(defaultJson);

                // &= on bools does not short-circuit, so the banner is still written when the
                // content update fails.
                result &= UpdateDefaultDB(defaultData, defaultType);
                result &= UpdateDefaultBanner(defaultData);

                // Runs whatever the two updates returned, and its own outcome does not change the
                // return value.
                AddTlogContentIfNeeded();

                ArtLog.E("Updated!");

                return result;
            }
            catch (Exception e)
            {
                ArtLog.E("" + e.ToString());
            }
            return false;
        }
        /// <summary>
        /// Maps device capabilities to a default data type name, and the first matching check wins.
        /// Frame devices check China service before the Disney capability. Other devices check
        /// Luxo, then Lite, then slideshow-only, so a device that reports both Lite and
        /// slideshow-only gets "AmbientLite".
        /// </summary>
        private void GetDefaultType(out string defaultType)
        {
            defaultType = string.Empty;

            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame)
            {
                if (SystemInfoUtil.IsSupportedArtAppChinaService)
                {
                    if (PanelInfo.IsFHDResolution())
                    {
                        // The error is logged, not thrown, so the caller goes on with an empty
                        // type.
                        ArtLog.Exception(new Exception("FrameChina not support FHD!"));
                        return;

                    }
                    defaultType = "FrameChina";
                }
                else if (LifestyleCapability.Instance.IsDisneyCollaborationSupported())
                {
                    defaultType = "FrameDisney";
                }
                else
                {
                    defaultType = "Frame";
                }
            }
            else
            {
                if (SystemInfoUtil.IsAmbientLuxoSupport)
                {
                    defaultType = "AmbientFreestyle";
                }
                else if (SystemInfoUtil.IsAmbientLiteSupport)
                {
                    defaultType = "AmbientLite";
                }
                else if (SystemInfoUtil.IsAmbientSlideShowOnlySupport)
                {
                    defaultType = "AmbientQD";
                }
                else
                {
                    defaultType = "Ambient";
                }
            }
        }

        /// <summary>
        /// Concatenates the SQL for the category, contentList and content sections with any
        /// type-specific deletes and runs it as one ExecuteDB batch. On failure it logs the whole
        /// command text and returns false.
        /// </summary>
        private bool UpdateDefaultDB(JToken defaultData, string defaultType)
        {
            StringBuilder commands = new StringBuilder();

            // On a JObject, a missing key gives a null token rather than an exception, and that
            // null is passed to the builder as is.
            commands.Append(GetCommandUpdateDefaultCategory(defaultData["category"]));
            commands.Append(GetCommandUpdateDefaultContentList(defaultData["contentList"]));
            commands.Append(GetCommandUpdateDefaultContent(defaultData["content"]));

            // Exact, case-sensitive match, so AmbientLite, AmbientQD and AmbientFreestyle skip
            // this delete.
            if (defaultType.Equals("Ambient"))
            {
                var deleteId = "3201812017568";
                // Serif is not Frame, so it reaches this branch only through the plain "Ambient"
                // type, when none of the ambient capability flags is set.
                if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Serif)
                {
                    deleteId = "3202107024480";
                }
                var deleteAmbientPreinstalledTld = "DELETE FROM Content WHERE ContentID = \"" + deleteId + "\";";
                // The ID is removed from both Content and ContentList, so no list entry is left
                // pointing at a removed content row.
                deleteAmbientPreinstalledTld += "DELETE FROM ContentList WHERE ContentID = \"" + deleteId + "\";";
                ArtLog.I("command : " + deleteAmbientPreinstalledTld);
                commands.Append(deleteAmbientPreinstalledTld);
            }
            // On non-Frame devices without OCF TV thing support, every content row and category
            // tagged "photo" is removed, together with the list rows of those categories.
            if (SystemInfoUtil.LifeStyleType != LifeStyleTypes.Frame && !SystemInfoUtil.IsSupportOcfTvThing)
            {
                commands.Append(GetCommandDeleteDataByCategoryAttributeForAmbient("photo"));
            }

            if (false == ExecuteDB(commands.ToString()))
            {
                ArtLog.E("Fail to Execute " + commands.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stores the homeBanner section under RawDataType.HomeBanner. A missing or empty section
        /// is only logged and returns true, so the lack of a banner never makes database creation
        /// fail.
        /// </summary>
        private bool UpdateDefaultBanner(JToken bannerRawData)
        {
            // The ?. turns a missing key into null instead of an exception. ToString on an object
            // token gives its JSON text.
            string defaultBannerData = bannerRawData["homeBanner"]?.ToString();
            if (String.IsNullOrEmpty(defaultBannerData))
            {
                ArtLog.E("defaultBanner is null!");
                return true;
            }
            return SetRawData(RawDataType.HomeBanner, defaultBannerData, null);
        }

        /// <summary>
        /// Builds one UPDATE that sets the image size on preinstalled rows, and the caller runs it.
        /// For 1920 and 1080 the text is "UPDATE Content SET ImageWidth = 1920, ImageHeight = 1080
        /// WHERE PreInstalled ==  1 ;". In SQLite, == is the same as =.
        /// </summary>
        private string GetCommandUpdatePreinstallContentResolution(int width, int height)
        {
            string updatePreinstallContent = "UPDATE Content SET ImageWidth = " + width.ToString() + ", ImageHeight = " + height.ToString() + " WHERE PreInstalled ==  1 ;";

            ArtLog.E("" + updatePreinstallContent);

            return updatePreinstallContent;
        }

        /// <summary>
        /// The table name is inserted unquoted, so it must be a valid identifier. The result
        /// empties the table but keeps its schema.
        /// </summary>
        internal string GetCommandResetDataTable(string tableName)
        {
            string command = "DELETE FROM " + tableName + ";";
            ArtLog.I("" + command);
            return command;
        }

        /// <summary>
        /// INSERT … SELECT * matches columns by position, so both tables need the same column count
        /// and order. MyPhoto and Content meet that.
        /// </summary>
        internal string GetCommandCopyDataTable(string fromTableName, string toTableName)
        {
            string command = "INSERT INTO " + toTableName + " SELECT * FROM " + fromTableName + " ;";
            ArtLog.I("" + command);
            return command;
        }

        /// <summary>
        /// Without IF EXISTS, running this on a table that does not exist fails the batch it is
        /// part of.
        /// </summary>
        internal string GetCommandRemoveTable(string tableName)
        {
            string command = "DROP TABLE " + tableName + " ;";
            ArtLog.I("" + command);
            return command;
        }

        /// <summary>
        /// Builds three deletes for one attribute. Content rows whose RootAttribute contains it go
        /// first. Next go ContentList rows whose category Tag contains it. Category rows go last,
        /// because the ContentList delete finds its rows by joining on Category. For "photo" the
        /// patterns are '%photo%'. A null attribute turns into an empty string in the
        /// concatenation, which gives '%%' and matches every non-null value.
        /// </summary>
        internal string GetCommandDeleteDataByCategoryAttributeForAmbient(string attribute)
        {
            // Doubling single quotes is how a quote is written inside an SQL string literal, so
            // "o'x" becomes 'o''x'.
            string escapedAttribute = attribute?.Replace("'", "''");
            string command = "DELETE FROM Content WHERE RootAttribute LIKE \'%" + escapedAttribute + "%\';";
            command += "DELETE FROM ContentList WHERE CategoryID";
            command += " IN (SELECT contentlist.CategoryID FROM ContentList contentlist INNER JOIN Category category ON contentlist.CategoryID";
            command += " = category.CategoryID WHERE category.Tag LIKE \'%" + escapedAttribute + "%\');";
            command += "DELETE FROM Category WHERE Tag LIKE \'%" + escapedAttribute + "%\';";

            ArtLog.I("command : " + command);

            return command;
        }

        /// <summary>
        /// Opens a new connection to the database file and stores it in the shared connection
        /// field. It returns false on any exception.
        /// </summary>
        private bool OpenDB()
        {
            try
            {
                SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
                builder.DataSource = DBDefine.DBPath.File;
                // Persist journal mode keeps the rollback journal file between transactions and
                // overwrites its header instead of deleting it. StartMigration's diagnosis passes
                // Delete mode for the backup database instead.
                builder.JournalMode = SQLiteJournalModeEnum.Persist;
                String connectionString = builder.ConnectionString;

                connection = new SqliteConnection(connectionString);
                connection.Open();
                ArtLog.E(string.Format("db opened : State({0})", connection.State));
                return true;
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Closes the shared connection and nulls the field. A null field is only logged, so
        /// CreateDB can call this before any connection exists.
        /// </summary>
        private void CloseDB()
        {
            try
            {
                ArtLog.E("close db");

                if (connection == null)
                {
                    ArtLog.E("no connection");
                    return;
                }

                connection.Close();
                connection = null;

                ArtLog.E("close db done ");
            }
            catch (Exception)
            {
                ArtLog.E("failed to close");
            }
        }

        /// <summary>
        /// Opens a connection if needed, reads ContentTableVersion from ArtAppBasicInfo and then
        /// closes the connection. The out value stays empty when the read fails.
        /// </summary>
        internal bool GetDBVersion(out string currentDBVersion)
        {
            currentDBVersion = string.Empty;

            if (IsExecutable() == false)
            {
                if (OpenDB() == false)
                {
                    ArtLog.E("db open fail!");
                    return false;
                }
            }

            if (GetBasicInfoValue(out currentDBVersion, "ContentTableVersion") == false)
            {
                ArtLog.E("Can't get DB version");
                return false;
            }
            // The close runs even when the connection was already open before this call, so the
            // caller loses it.
            CloseDB();

            ArtLog.I("current DB Version : " + currentDBVersion);

            return true;
        }

        /// <summary>
        /// Gives true only for the exact stored version "artapp6-db-0000". If the version can't be
        /// read, it gives false, so no migration starts.
        /// </summary>
        internal bool NeedMigration()
        {
            string currentDBVersion;
            if (GetDBVersion(out currentDBVersion) == false)
            {
                ArtLog.E("Can't get DB verison");
                return false;
            }
            if (currentDBVersion == "artapp6-db-0000")
            {
                ArtLog.E("[DBMigration] Need Migration.");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends MigrationDone only while the ambient mode is AmbientSlideShow. It always removes
        /// the migration preference key.
        /// </summary>
        internal void ResetMigrationStaus()
        {
            if (Tizen.TV.System.Manager.Deviced.GetAmbientMode() == Tizen.TV.System.Manager.AmbientMode.AmbientSlideShow)
            {
                ArtLog.I("Send migrationStart to mainLayout");
                DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.MigrationDone, null), DataManager.GetMainContext());
            }
            PreferenceUtil.RemovePreferenceKey(MigrationStatusDefine.key);
        }

        /// <summary>
        /// The start event goes out only in full power mode, but the UnderMigration flag is always
        /// written. StartMigration clears it again on both its success and failure paths.
        /// </summary>
        internal void SetMigrationStatus()
        {
            if (ArtScreenAPI.IsDevicedFullPowerMode())
            {
                ArtLog.I("[DBMigration] Send migrationStart to mainLayout");
                DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.MigrationStart, null), DataManager.GetMainContext());
            }
            ArtLog.I("[DBMigration] Set Migration flag");
            PreferenceUtil.SetPreference(MigrationStatusDefine.key, MigrationStatusDefine.UnderMigration);
        }

        /// <summary>
        /// Runs up to two migration attempts. An attempt counts only if DBMigration succeeds and
        /// the backup database then passes DiagnosisService with STABLE_OK. On success the result
        /// is copied over the live database, the flag is cleared and true is returned. After two
        /// failed attempts the flag is cleared without an event and false is returned.
        /// </summary>
        internal bool StartMigration()
        {
            ArtLog.E("==============================================================");
            ArtLog.E("=========     [DBMigration] Start DB Migration     ===========");
            ArtLog.E("==============================================================");
            SetMigrationStatus();
            // The using block disposes the migration object on every exit, including the early
            // return on success.
            using (var migration = new DBMigration())
            {
                // Example: if attempt 0 passes migration but the diagnosis is not STABLE_OK, the
                // migration database is deleted and attempt 1 starts from scratch. If that fails
                // too, the loop ends.
                for (int retryCount = 0; retryCount < 2; retryCount++)
                {
                    if (migration.StartMigration())
                    {
                        // The check uses the backup path, this class's tableList, the
                        // ArtAppBasicInfo key/value table and the same version string that
                        // UpdateDefaultDBInfo writes for new databases.
                        var diagnosis = new DiagnosisService(new DBItemInformation(DBDefine.DBPath.MigrationDBBackup, tableList, "ContentTableVersion", "ArtAppBasicInfo", "lifestyle_23_0001", SQLiteJournalModeEnum.Delete, "NOT_YET", false));
                        var result = diagnosis.CheckDBAllValidation();
                        ArtLog.E(String.Format("[DBMigration] result : {0}", result));
                        if (result == DiagnosisDefine.Result.STABLE_OK)
                        {
                            ArtLog.I("[DBMigration] Migration is success. Copy migrationDB to artDB");
                            // The restore runs only after a STABLE_OK diagnosis, so the live
                            // database is never replaced by a migration that did not pass the
                            // check.
                            migration.RestoreDBFromMigrationDB();
                            ResetMigrationStaus();
                            ArtLog.E("==============================================================");
                            ArtLog.E("=========  [DBMigration] DB Migration is success   ===========");
                            ArtLog.E("==============================================================");
                            return true;
                        }
                    }
                    // Reached after a failed migration or a diagnosis other than STABLE_OK;
                    // success returns before this line. Each retry therefore starts without the
                    // previous attempt's migration database.
                    migration.DeleteMigrationDB();
                }
            }

            PreferenceUtil.RemovePreferenceKey(MigrationStatusDefine.key);
            ArtLog.E("==============================================================");
            ArtLog.E("=========    [DBMigration] DB migration failed!    ===========");
            ArtLog.E("==============================================================");
            return false;
        }

        /// <summary>
        /// Rebuilds the database from nothing. It closes the connection before deleting the file,
        /// makes sure the directory exists, then calls CreateDefaultDB. A failure is thrown, caught
        /// and only logged, so callers get no result.
        /// </summary>
        internal void CreateDB()
        {
            try
            {
                ArtLog.E("start creating db file.");
                // Ticks are 100 ns units, so dividing by 1000 and then 10 gives milliseconds; one
                // second is 10,000,000 ticks, which becomes 1000.
                long startTick = DateTime.Now.Ticks / 1000 / 10;

                CloseDB();

                if (Directory.Exists(DBDefine.DBPath.Directory) == false)
                {
                    Directory.CreateDirectory(DBDefine.DBPath.Directory);
                }

                if (File.Exists(DBDefine.DBPath.File))
                {
                    ArtLog.E("Delete path:" + DBDefine.DBPath.File);
                    File.Delete(DBDefine.DBPath.File);
                }

                if (!CreateDefaultDB())
                {
                    throw new Exception("CreateDefaultDB fail");
                }

                ArtLog.E(string.Format("Completed creating db file({0}) : {1}", DBDefine.DBPath.File, DateTime.Now.Ticks / 1000 / 10 - startTick));
            }
            catch (Exception e)
            {
                ArtLog.E("" + e.ToString());
            }
        }

        /// <summary>
        /// Creates the database file, opens a connection if needed, then creates tables, indexes,
        /// the view and the default data in that order, stopping at the first step that fails. On
        /// success the connection stays open. Any exception is logged and returns false.
        /// </summary>
        internal bool CreateDefaultDB()
        {
            try
            {
                ArtLog.E("+ DBPath(" + DBDefine.DBPath.File + ")");
                SqliteConnection.CreateFile(DBDefine.DBPath.File);

                if (IsExecutable() == false)
                {
                    if (OpenDB() == false)
                    {
                        ArtLog.E("db open fail!");
                        return false;
                    }
                }

                // Tables must exist before the indexes and the view that refer to them, and before
                // UpdateDefaultDBInfo inserts rows into them.
                if (!CreateDefaultTable())
                {
                    ArtLog.E("CreateDefaultTable fail!");
                    return false;
                }

                if (!CreateDBIndex())
                {
                    ArtLog.E("CreateIndex fail!");
                    return false;
                }

                if (!CreateAllContentView())
                {
                    ArtLog.E("CreateView fail!");
                    return false;
                }

                if (!UpdateDefaultDBInfo())
                {
                    ArtLog.E("UpdateDefaultDBInfo fail!");
                    return false;
                }

                ArtLog.E("- DBPath(" + DBDefine.DBPath.File + ")");
                return true;
            }
            catch (Exception e)
            {
                ArtLog.E("" + e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Runs fifteen table-creation calls, and each one runs even if an earlier one failed,
        /// because &amp;= does not short-circuit. None uses IF NOT EXISTS, so this needs a database
        /// that does not have these tables yet.
        /// </summary>
        private bool CreateDefaultTable()
        {
            bool result = true;

            try
            {
                ArtLog.E("+");

                result &= CreateArtAppBasicInfoTable();
                result &= CreateCategoryTable();
                result &= CreateContentListTable();
                result &= CreateContentTable();

                result &= CreateMyPhotoTable();
                result &= CreateUserDataTable();
                result &= CreateRecentTable();
                result &= CreateRawDataTable();
                result &= CreateRoutineTable();

                result &= CreatePageTable();
                result &= CreatePartnerInfoTable();
                result &= CreateRelatedInfoTable();
                result &= CreateSubscriptionTable();
                result &= CreateSubscriptionUserTable();
                result &= CreateAutoFreetrialMessageTable();
            }
            catch (Exception e)
            {
                ArtLog.E("" + e.ToString());
                result = false;
            }

            ArtLog.E(string.Format("- {0}", result));
            return result;
        }

        /// <summary>
        /// Key/value pairs with no UNIQUE constraint on Key, so the schema does not stop duplicate
        /// keys.
        /// </summary>
        private bool CreateArtAppBasicInfoTable()
        {
            string query = "CREATE TABLE "
                + "ArtAppBasicInfo( "
                + "Key TEXT, "
                + "Value TEXT "
                + ");";

            return ExecuteDB(query);
        }

        /// <summary>
        /// MessageType is required and is the primary key, so there is at most one row per message
        /// type. The date columns hold integers.
        /// </summary>
        private bool CreateAutoFreetrialMessageTable()
        {
            string query = "CREATE TABLE "
                + " AutoFreetrialMessage  ( MessageType \tTEXT NOT NULL UNIQUE,"
                + "  \t ShowType \tINTEGER,"
                + "  \t Frequency \tINTEGER,"
                + "  \t Interval \tINTEGER,"
                + "  \t StartDate \tINTEGER,"
                + "  \t EndDate \tINTEGER,"
                + "  \t LastShownDate \tINTEGER,"
                + "  \t MessageData \tBLOB,"
                + "  \tPRIMARY KEY( MessageType )"
                + "  )";

            return ExecuteDB(query);
        }

        /// <summary>
        /// ID auto-increments, and SQLite's AUTOINCREMENT never reuses an ID after a delete.
        /// CategoryID has no UNIQUE constraint, so several rows can share one. The Tag column is
        /// what GetCommandDeleteDataByCategoryAttributeForAmbient matches.
        /// </summary>
        private bool CreateCategoryTable()
        {
            string query = "CREATE TABLE "
                + " Category  ( ID \tINTEGER NOT NULL UNIQUE,"
                + "  \t CategoryID \tTEXT,"
                + "  \t ParentID \tTEXT,"
                + "  \t CategoryType \tTEXT,"
                + "  \t Name \tTEXT,"
                + "  \t EnglishName \tTEXT,"
                + "  \t Version \tTEXT,"
                + "  \t CategoryOrder \tINTEGER,"
                + "  \t ServerUpdated \tINTEGER,"
                + "  \t Num \tINTEGER,"
                + "  \t LogoURL \tTEXT,"
                + "  \t LogoPath \tTEXT,"
                + "  \t SubCategoryType \tTEXT,"
                + "  \t DynamicType \tTEXT,"
                + "  \t Tag \tTEXT,"
                + "  \t UserRawData \tBLOB,"
                + "  \t RawData \tBLOB,"
                + "  \t LinkID \tTEXT,"
                + "  \t Description \tTEXT,"
                + "  \t LanguageCode \tTEXT,"
                + "  \t NameType \tTEXT,"
                + "  \t RepresentativeID \tTEXT,"
                + "  \t Deleted \tINTEGER,"
                + "  \t URL \tTEXT,"
                + "  \tPRIMARY KEY( ID  AUTOINCREMENT)"
                + "  )";

            return ExecuteDB(query);
        }

        /// <summary>
        /// Keyed by ContentID. RootAttribute is matched by the ambient delete, and PreInstalled,
        /// ImageWidth and ImageHeight are the columns the preinstall resolution update uses.
        /// </summary>
        private bool CreateContentTable()
        {
            string query = "CREATE TABLE "
                + "Content ("
                + "\tContentID\tTEXT NOT NULL UNIQUE,"
                + "\tContentType\tINTEGER,"
                + "\tContentVersion\tTEXT,"
                + "\tArtworkTitle\tTEXT,"
                + "\tArtistID\tTEXT,"
                + "\tArtistName\tTEXT,"
                + "\tDefaultLandscapeMat\tTEXT,"
                + "\tDefaultPortraitMat\tTEXT,"
                + "\tPreInstalled\tINTEGER,"
                + "\tServerUpdated\tINTEGER,"
                + "\tDeleted\tINTEGER,"
                + "\tURL\tTEXT,"
                + "\tLargeThumbnailURL\tTEXT,"
                + "\tSmallThumbnailURL\tTEXT,"
                + "\tCPThumbnailURL\tTEXT,"
                + "\tBillingProductInfo\tTEXT,"
                + "\tBillingTitle\tTEXT,"
                + "\tBillingPrice\tTEXT,"
                + "\tBillingDisplayPrice\tTEXT,"
                + "\tBillingCurrency\tTEXT,"
                + "\tBillingDisplayCurrency\tTEXT,"
                + "\tCPID\tTEXT,"
                + "\tMasterKeyID\tTEXT,"
                + "\tContentsKey\tTEXT,"
                + "\tImageCRC32\tINTEGER,"
                + "\tLargeThumbnailCRC32\tINTEGER,"
                + "\tSmallThumbnailCRC32\tINTEGER,"
                + "\tFileType\tTEXT,"
                + "\tFileSize\tTEXT,"
                + "\tImagePhotoDate\tTEXT,"
                + "\tImageWidth\tINTEGER,"
                + "\tImageHeight\tINTEGER,"
                + "\tRawData\tBLOB,"
                + "\tDescription\tTEXT,"
                + "\tTags\tTEXT,"
                + "\tAppID\tTEXT,"
                + "\tAttribute\tTEXT,"
                + "\tUseWallpaper\tINTEGER,"
                + "\tUseFrame\tTEXT,"
                + "\tUseNetwork\tINTEGER,"
                + "\tUseVideo\tINTEGER,"
                + "\tBixbyName\tTEXT,"
                + "\tSourceStorage\tTEXT,"
                + "\tSourceID\tTEXT,"
                + "\tRootAttribute\tTEXT,"
                + "\tDefaultThumbnail\tTEXT,"
                + "\tPageID\tTEXT,"
                + "\tPageVersion\tTEXT,"
                + "\tPRIMARY KEY(ContentID)"
                + ")";

            return ExecuteDB(query);
        }

        /// <summary>
        /// Links CategoryID to ContentID with an order. There are no foreign keys, so the delete
        /// commands above keep it consistent with Content and Category themselves.
        /// </summary>
        private bool CreateContentListTable()
        {
            string query = "CREATE TABLE "
                + " ContentList  ( ID \tINTEGER NOT NULL UNIQUE,"
                + "\t CategoryID \tTEXT,"
                + "  \t ParentID \tTEXT,"
                + "  \t CategoryType \tTEXT,"
                + "  \t ContentID \tTEXT,"
                + "  \t ContentOrder \tINTEGER,"
                + "  \t SubCategoryType \tTEXT,"
                + "  \t DynamicType \tTEXT,"
                + "  \t CategoryVersion \tTEXT,"
                + "  \tPRIMARY KEY( ID  AUTOINCREMENT)"
                + "  )";

            return ExecuteDB(query);
        }

        /// <summary>
        /// Coupon rows are keyed by the text ID, and IssueID is also required.
        /// </summary>
        private bool CreateCouponTable()
        {
            string query = "CREATE TABLE "
                + "Coupon ( "
                + "IssueID TEXT NOT NULL,"
                + "ID TEXT NOT NULL PRIMARY KEY,"
                + "SubscriptionID TEXT,"
                + "State TEXT,"
                + "Title TEXT,"
                + "Description TEXT,"
                + "NonmemberDescription TEXT,"
                + "MemberDescription TEXT,"
                + "ThumbnailUrl TEXT,"
                + "ValidationStartDate TEXT,"
                + "ValidationEndDate TEXT,"
                + "RedeemedStartDate TEXT,"
                + "ReddemedEndDate TEXT,"
                + "IsExpired TEXT,"
                + "UpdateDate TEXT,"
                + "ExtraData TEXT"
                + ")";
            return ExecuteDB(query);
        }

        /// <summary>
        /// Has the same columns in the same order as Content, so INSERT … SELECT * works between
        /// the two tables.
        /// </summary>
        private bool CreateMyPhotoTable()
        {
            string query = "CREATE TABLE "
                + " MyPhoto  ( ContentID \tTEXT NOT NULL UNIQUE,"
                + "  \t ContentType \tINTEGER,"
                + "  \t ContentVersion \tTEXT,"
                + "  \t ArtworkTitle \tTEXT,"
                + "  \t ArtistID \tTEXT,"
                + "  \t ArtistName \tTEXT,"
                + "  \t DefaultLandscapeMat \tTEXT,"
                + "  \t DefaultPortraitMat \tTEXT,"
                + "  \t PreInstalled \tINTEGER,"
                + "  \t ServerUpdated \tINTEGER,"
                + "  \t Deleted \tINTEGER,"
                + "  \t URL \tTEXT,"
                + "  \t LargeThumbnailURL \tTEXT,"
                + "  \t SmallThumbnailURL \tTEXT,"
                + "  \t CPThumbnailURL \tTEXT,"
                + "  \t BillingProductInfo \tTEXT,"
                + "  \t BillingTitle \tTEXT,"
                + "  \t BillingPrice \tTEXT,"
                + "  \t BillingDisplayPrice \tTEXT,"
                + "  \t BillingCurrency \tTEXT,"
                + "  \t BillingDisplayCurrency \tTEXT,"
                + "  \t CPID \tTEXT,"
                + "  \t MasterKeyID \tTEXT,"
                + "  \t ContentsKey \tTEXT,"
                + "  \t ImageCRC32 \tINTEGER,"
                + "  \t LargeThumbnailCRC32 \tINTEGER,"
                + "  \t SmallThumbnailCRC32 \tINTEGER,"
                + "  \t FileType \tTEXT,"
                + "  \t FileSize \tTEXT,"
                + "  \t ImagePhotoDate \tTEXT,"
                + "  \t ImageWidth \tINTEGER,"
                + "  \t ImageHeight \tINTEGER,"
                + "  \t RawData \tBLOB,"
                + "  \t Description \tTEXT,"
                + "  \t Tags \tTEXT,"
                + "  \t AppID \tTEXT,"
                + "  \t Attribute \tTEXT,"
                + "  \t UseWallpaper \tINTEGER,"
                + "  \t UseFrame \tTEXT,"
                + "  \t UseNetwork \tINTEGER,"
                + "  \t UseVideo \tINTEGER,"
                + "  \t BixbyName \tTEXT,"
                + "  \t SourceStorage \tTEXT,"
                + "  \t SourceID \tTEXT,"
                + "  \t RootAttribute \tTEXT,"
                + "  \t DefaultThumbnail \tTEXT,"
                + "  \t PageID \tTEXT,"
                + "  \t PageVersion \tTEXT,"
                + "  \tPRIMARY KEY( ContentID )  )";

            return ExecuteDB(query);
        }

        /// <summary>
        /// There is no key, so the same page ID and version can be stored more than once.
        /// </summary>
        private bool CreatePageTable()
        {
            string query = "CREATE TABLE "
                + "Page ( "
                + "PageID\tTEXT,"
                + "  \tPageVersion\tTEXT"
                + "  )";

            return ExecuteDB(query);
        }

        /// <summary>
        /// Holds at most one row per CategoryID because of its primary key.
        /// </summary>
        private bool CreatePartnerInfoTable()
        {
            string query = "CREATE TABLE "
                + "PartnerInfo ( "
                + "CategoryID\tTEXT NOT NULL UNIQUE,"
                + "\tParentCategoryID\tTEXT,"
                + "\tVersion\tTEXT,"
                + "\tName\tTEXT,"
                + "\tAddress\tTEXT,"
                + "\tLogo\tBLOB,"
                + "\tThumbnail\tTEXT,"
                + "\tDescription\tTEXT,"
                + "\tCategoryVersion\tTEXT,"
                + "\tStartPeriod\tTEXT,"
                + "\tEndPeriod\tTEXT,"
                + "\tExhibitionName\tTEXT,"
                + "\tExtraData\tTEXT,"
                + "\tPRIMARY KEY(CategoryID))";

            return ExecuteDB(query);
        }

        /// <summary>
        /// Name is not unique, so the schema alone does not keep one row per name.
        /// </summary>
        private bool CreateRawDataTable()
        {
            string query = "CREATE TABLE "
                + "RawData ( "
                + "Name TEXT,"
                + "Data BLOB"
                + ")";
            return ExecuteDB(query);
        }

        /// <summary>
        /// ContentID and FullscreenType must be given, and SelectedOrder becomes 0 when it is left
        /// out of an insert.
        /// </summary>
        private bool CreateRecentTable()
        {
            string query = "CREATE TABLE "
                + "Recent ("
                + "\tID\tINTEGER,"
                + "\tContentID\tTEXT NOT NULL,"
                + "\tAffiliationID\tTEXT,"
                + "\tFullscreenType\tINTEGER NOT NULL,"
                + "\tSelectedOrder\tINTEGER DEFAULT 0,"
                + "\tPRIMARY KEY(ID AUTOINCREMENT))";

            return ExecuteDB(query);
        }

        /// <summary>
        /// There is no primary key; ParentID, ParentType and ID are required, and identical rows
        /// can be stored.
        /// </summary>
        private bool CreateRelatedInfoTable()
        {
            string query = "CREATE TABLE "
                + " RelatedInfo  ("
                + "\t ParentID \tTEXT NOT NULL,"
                + "  \t ParentType \tINTEGER NOT NULL,"
                + "  \t ParentCategoryID \tTEXT,"
                + "  \t ID \tTEXT NOT NULL,"
                + "  \t Type \tTEXT,"
                + "  \t Version \tTEXT,"
                + "  \t Name \tTEXT,"
                + "  \t Url \tTEXT,"
                + "  \t Thumbnail \tTEXT,"
                + "  \t Deleted \tINTEGER,"
                + "  \t ExtraData \tTEXT,"
                + "  \t CategoryVersion \tTEXT"
                + "  )";

            return ExecuteDB(query);
        }
    }
}
