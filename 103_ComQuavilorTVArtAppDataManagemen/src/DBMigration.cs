/*
 * Migrates the app's SQLite database to a new schema by working on a copy. StartMigration copies
 * the file at DBDefine.DBPath.File to the migration backup path, opens a connection to that copy
 * and runs a fixed chain of steps, stopping at the first one that returns false. The steps create
 * new tables and drop old ones, move user-set fields out of Content into UserData, move MY-C0002
 * photos into MyPhoto, rebuild Content with renamed columns, seed default and recents categories,
 * create a combined view and bump the stored content-table version. Every step sends SQL text
 * built by the GetCommand helpers through ExecuteDB on the one shared connection. The file at
 * DBDefine.DBPath.File is untouched until RestoreDBFromMigrationDB moves the migrated copy over
 * it; DeleteMigrationDB removes the copy instead.
 */
using System;
using System.IO;
using System.Text;
using System.Transactions;
using Mono.Data.Sqlite;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Only OpenDB sets the connection, so every private step depends on StartMigration having
    /// opened it first; the three file methods work on paths and need no connection.
    /// </summary>
    public class DBMigration : IDisposable
    {
        /// <summary>
        /// Connection to the migration copy: set by OpenDB, used by every ExecuteDB call, and reset
        /// to null by CloseDB so that a second close only logs.
        /// </summary>
        private SqliteConnection connection;
        /// <summary>
        /// Name of the temporary table that receives the rebuilt Content rows before it is renamed
        /// to Content. The same constant is a case label in GetCommandCreateTable, so the name
        /// created and the name copied into always match.
        /// </summary>
        private const string contentTableBackup = "ContentTableBackup";
        /// <summary>
        /// Coupon, EdenPreview and Survey are the table names ModifyTable drops.
        /// </summary>
        private const string coupon = "Coupon";
        private const string edenPreview = "EdenPreview";
        private const string survey = "Survey";
        private const string favorite = "Favorite";
        private const string matteType = "MatteType";
        private const string portraitMatteType = "PortraitMatteType";
        private const string photoFilterType = "PhotoFilterType";
        private const string purchased = "Purchased";
        private const string startDate = "StartDate";
        private const string imageContentType = "ImageContentType";

        /// <summary>
        /// The order is fixed by the data. UserData and MyPhoto are filled from old Content columns
        /// such as Favorite, StartDate, MatteType and ImageContentType, so they must run before
        /// ModifyContentTable replaces Content with a table that lacks those columns. The view
        /// needs MyPhoto, UserData and the rebuilt Content to exist. A failing step returns false
        /// without closing the connection, which is left for Dispose; CloseDB runs only on success.
        /// </summary>
        public bool StartMigration()
        {
            ArtLog.I("[DBMigration] Start Migration");
            // The copy must exist before OpenDB runs, because OpenDB connects to the copy path
            // rather than to the file at DBDefine.DBPath.File.
            if (BackupMigrationDB() == false)
            {
                ArtLog.E("[DBMigration] Backup DB fail!");
                return false;
            }
            if (OpenDB() == false)
            {
                ArtLog.E("[DBMigration] Open DB fail!");
                return false;
            }
            if (ModifyTable() == false)
            {
                ArtLog.E("[DBMigration] Modifying table fail!");
                return false;
            }
            if (UpdateUserDataTable() == false)
            {
                ArtLog.E("[DBMigration] Sync user data fail!");
                return false;
            }
            if (UpdateMyPhotoTable() == false)
            {
                ArtLog.E("[DBMigration] Sync MyPhoto fail!");
                return false;
            }
            if (ModifyContentTable() == false)
            {
                ArtLog.E("[DBMigration] Modify content table fails!");
                return false;
            }
            if (ModifyCategoryTable() == false)
            {
                ArtLog.E("[DBMigration] Modify category table fails!");
                return false;
            }
            if (CreateAllContentView() == false)
            {
                ArtLog.E("[DBMigration] Create AllContentView fails!");
                return false;
            }
            if (DBVersionUp() == false)
            {
                ArtLog.E("[DBMigration] DB version up fails!");
                return false;
            }
            ArtLog.I("[DBMigration] Migration is done");
            CloseDB();
            return true;
        }

        /// <summary>
        /// Replaces the file at DBDefine.DBPath.File with the migration copy, which holds the
        /// migrated schema after a successful StartMigration. File.Move removes the source, so the
        /// copy path no longer exists afterwards. Any IO error is logged and reported as false.
        /// </summary>
        public bool RestoreDBFromMigrationDB()
        {
            try
            {
                ArtLog.I("[DBMigration] Restore DB from Backup DB(" + DBDefine.DBPath.MigrationDBBackup + " to " + DBDefine.DBPath.File);
                // File.Move throws when the destination already exists, so the old file is deleted
                // first.
                if (File.Exists(DBDefine.DBPath.File))
                {
                    ArtLog.E("Delete path:" + DBDefine.DBPath.File);
                    File.Delete(DBDefine.DBPath.File);
                }
                File.Move(DBDefine.DBPath.MigrationDBBackup, DBDefine.DBPath.File);
                ArtLog.E("[DBMigration] DB file is restored.");
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes the migration copy. Errors are only logged, so the caller gets no signal of
        /// failure. File.Delete does nothing when the file is absent.
        /// </summary>
        public void DeleteMigrationDB()
        {
            try
            {
                ArtLog.I("[DBMigration] Backup DB deletion");
                File.Delete(DBDefine.DBPath.MigrationDBBackup);
                ArtLog.E("[DBMigration] deletion is done.");
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        /// <summary>
        /// Overwrites any copy left by an earlier run, so each migration starts from the current
        /// data rather than from a half-migrated file.
        /// </summary>
        private bool BackupMigrationDB()
        {
            try
            {
                ArtLog.I("[DBMigration] Backup DB File Create : " + DBDefine.DBPath.MigrationDBBackup);
                File.Copy(DBDefine.DBPath.File, DBDefine.DBPath.MigrationDBBackup, true);
                ArtLog.E("[DBMigration] Backup DB file is created.");
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the CREATE TABLE statement for one of five known names. Null, empty or any other
        /// name gives an empty string, which adds no SQL when appended to a batch. None of the
        /// statements use IF NOT EXISTS, so creating a table that already exists makes its whole
        /// batch fail.
        /// </summary>
        private string GetCommandCreateTable(string tableName)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                ArtLog.E("tableName is null");
                return string.Empty;
            }
            ArtLog.I(tableName);
            string command = string.Empty;
            switch (tableName)
            {
                // MessageType is both UNIQUE and the primary key, so each message type has at most
                // one row.
                case "AutoFreetrialMessage":
                    command = "CREATE TABLE AutoFreetrialMessage" +
                                " ( MessageType " +
                                "\tTEXT NOT NULL UNIQUE, " +
                                "\t ShowType " +
                                "\tINTEGER, " +
                                "\t Frequency " +
                                "\tINTEGER, " +
                                "\t Interval " +
                                "\tINTEGER, " +
                                "\t StartDate " +
                                "\tINTEGER, " +
                                "\t EndDate " +
                                "\tINTEGER, " +
                                "\t LastShownDate " +
                                "\tINTEGER, " +
                                "\t MessageData " +
                                "\tBLOB, " +
                                "\tPRIMARY KEY( MessageType ) " +
                                " );";
                    break;
                // ContentID is the key AllContentView joins on, so each content has at most one
                // UserData row. UserLandscapeMat and UserPortraitMat are not filled by this
                // migration.
                case "UserData":
                    command = "CREATE TABLE  UserData" +
                                " ( ContentID " +
                                "\tTEXT NOT NULL UNIQUE, " +
                                "\t Favorite " +
                                "\tINTEGER, " +
                                "\t UserLandscapeMat " +
                                "\tTEXT, " +
                                "\t UserPortraitMat " +
                                "\tTEXT, " +
                                "\t PhotoFilterType " +
                                "\tTEXT, " +
                                "\t Purchased " +
                                "\tTEXT, " +
                                "\t ExecutionTime " +
                                "\tTEXT, " +
                                "\tPRIMARY KEY( ContentID ) " +
                                " );";
                    break;
                // Lists the same columns in the same order as ContentTableBackup. The UNION ALL of
                // SELECT * in CreateAllContentView pairs columns by position, so the two
                // definitions must stay aligned.
                case "MyPhoto":
                    command = "CREATE TABLE  MyPhoto" +
                                " ( ContentID " +
                                "\tTEXT NOT NULL UNIQUE, " +
                                "\t ContentType " +
                                "\tINTEGER, " +
                                "\t ContentVersion " +
                                "\tTEXT, " +
                                "\t ArtworkTitle " +
                                "\tTEXT, " +
                                "\t ArtistID " +
                                "\tTEXT, " +
                                "\t ArtistName " +
                                "\tTEXT, " +
                                "\t DefaultLandscapeMat " +
                                "\tTEXT, " +
                                "\t DefaultPortraitMat " +
                                "\tTEXT, " +
                                "\t PreInstalled " +
                                "\tINTEGER, " +
                                "\t ServerUpdated " +
                                "\tINTEGER, " +
                                "\t Deleted " +
                                "\tINTEGER, " +
                                "\t URL " +
                                "\tTEXT, " +
                                "\t LargeThumbnailURL " +
                                "\tTEXT, " +
                                "\t SmallThumbnailURL " +
                                "\tTEXT, " +
                                "\t CPThumbnailURL " +
                                "\tTEXT, " +
                                "\t BillingProductInfo " +
                                "\tTEXT, " +
                                "\t BillingTitle " +
                                "\tTEXT, " +
                                "\t BillingPrice " +
                                "\tTEXT, " +
                                "\t BillingDisplayPrice " +
                                "\tTEXT, " +
                                "\t BillingCurrency " +
                                "\tTEXT, " +
                                "\t BillingDisplayCurrency " +
                                "\tTEXT, " +
                                "\t CPID " +
                                "\tTEXT, " +
                                "\t MasterKeyID " +
                                "\tTEXT, " +
                                "\t ContentsKey " +
                                "\tTEXT, " +
                                "\t ImageCRC32 " +
                                "\tINTEGER, " +
                                "\t LargeThumbnailCRC32 " +
                                "\tINTEGER, " +
                                "\t SmallThumbnailCRC32 " +
                                "\tINTEGER, " +
                                "\t FileType " +
                                "\tTEXT, " +
                                "\t FileSize " +
                                "\tTEXT, " +
                                "\t ImagePhotoDate " +
                                "\tTEXT, " +
                                "\t ImageWidth " +
                                "\tINTEGER, " +
                                "\t ImageHeight " +
                                "\tINTEGER, " +
                                "\t RawData " +
                                "\tBLOB, " +
                                "\t Description " +
                                "\tTEXT, " +
                                "\t Tags " +
                                "\tTEXT, " +
                                "\t AppID " +
                                "\tTEXT, " +
                                "\t Attribute " +
                                "\tTEXT, " +
                                "\t UseWallpaper " +
                                "\tINTEGER, " +
                                "\t UseFrame " +
                                "\tTEXT, " +
                                "\t UseNetwork " +
                                "\tINTEGER, " +
                                "\t UseVideo " +
                                "\tINTEGER, " +
                                "\t BixbyName " +
                                "\tTEXT, " +
                                "\t SourceStorage " +
                                "\tTEXT, " +
                                "\t SourceID " +
                                "\tTEXT, " +
                                "\t RootAttribute " +
                                "\tTEXT, " +
                                "\t DefaultThumbnail " +
                                "\tTEXT, " +
                                "\t PageID " +
                                "\tTEXT, " +
                                "\t PageVersion " +
                                "\tTEXT, " +
                                "\tPRIMARY KEY( ContentID ) " +
                                " );";
                    break;
                // Declares no key or constraint, so duplicate PageID rows are accepted.
                case "Page":
                    command = "CREATE TABLE Page" +
                                " ( PageID" +
                                "\tTEXT, " +
                                "\t PageVersion" +
                                "\tTEXT " +
                                " );";
                    break;
                // This is the new Content layout. GetCommandUpdateContent fills it from the old
                // column names, for example MatteType into DefaultLandscapeMat.
                case DBMigration.contentTableBackup:
                    command = "CREATE TABLE ContentTableBackup (" +
                                "\tContentID\tTEXT NOT NULL UNIQUE," +
                                "\tContentType\tINTEGER," +
                                "\tContentVersion\tTEXT," +
                                "\tArtworkTitle\tTEXT," +
                                "\tArtistID\tTEXT," +
                                "\tArtistName\tTEXT," +
                                "\tDefaultLandscapeMat\tTEXT," +
                                "\tDefaultPortraitMat\tTEXT," +
                                "\tPreInstalled\tINTEGER," +
                                "\tServerUpdated\tINTEGER," +
                                "\tDeleted\tINTEGER," +
                                "\tURL\tTEXT," +
                                "\tLargeThumbnailURL\tTEXT," +
                                "\tSmallThumbnailURL\tTEXT," +
                                "\tCPThumbnailURL\tTEXT," +
                                "\tBillingProductInfo\tTEXT," +
                                "\tBillingTitle\tTEXT," +
                                "\tBillingPrice\tTEXT," +
                                "\tBillingDisplayPrice\tTEXT," +
                                "\tBillingCurrency\tTEXT," +
                                "\tBillingDisplayCurrency\tTEXT," +
                                "\tCPID\tTEXT," +
                                "\tMasterKeyID\tTEXT," +
                                "\tContentsKey\tTEXT," +
                                "\tImageCRC32\tINTEGER," +
                                "\tLargeThumbnailCRC32\tINTEGER," +
                                "\tSmallThumbnailCRC32\tINTEGER," +
                                "\tFileType\tTEXT," +
                                "\tFileSize\tTEXT," +
                                "\tImagePhotoDate\tTEXT," +
                                "\tImageWidth\tINTEGER," +
                                "\tImageHeight\tINTEGER," +
                                "\tRawData\tBLOB," +
                                "\tDescription\tTEXT," +
                                "\tTags\tTEXT," +
                                "\tAppID\tTEXT," +
                                "\tAttribute\tTEXT," +
                                "\tUseWallpaper\tINTEGER," +
                                "\tUseFrame\tTEXT," +
                                "\tUseNetwork\tINTEGER," +
                                "\tUseVideo\tINTEGER," +
                                "\tBixbyName\tTEXT," +
                                "\tSourceStorage\tTEXT," +
                                "\tSourceID\tTEXT," +
                                "\tRootAttribute\tTEXT," +
                                "\tDefaultThumbnail\tTEXT," +
                                "\tPageID\tTEXT," +
                                "\tPageVersion\tTEXT," +
                                "\tPRIMARY KEY(ContentID));";
                    break;
            }
            ArtLog.I(command);
            return command;
        }

        /// <summary>
        /// IF EXISTS lets dropping an absent table succeed, so a database without Coupon, for
        /// instance, still migrates.
        /// </summary>
        private string GetCommandDropTable(string tableName)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                ArtLog.E("tableName is null");
                return string.Empty;
            }
            ArtLog.I(tableName);
            string command = "DROP TABLE IF EXISTS " + tableName + ";";
            ArtLog.I(command);
            return command;
        }

        /// <summary>
        /// For example, ("ContentTableBackup", "Content") gives ALTER TABLE ContentTableBackup
        /// RENAME TO Content;. The new name must be free, so the caller drops the old table first.
        /// </summary>
        private string GetCommandAlterTableName(string originalName, string changedName)
        {
            if (string.IsNullOrEmpty(originalName) || string.IsNullOrEmpty(changedName))
            {
                ArtLog.E("input is null");
                return string.Empty;
            }
            ArtLog.I("OriginalName: " + originalName + ", ChangedName: " + changedName);
            string command = "ALTER TABLE " + originalName + " RENAME TO " + changedName + ";";
            ArtLog.I(command);
            return command;
        }

        /// <summary>
        /// Returns an empty string if any part is null or empty; otherwise it returns ALTER TABLE t
        /// ADD COLUMN c type;.
        /// </summary>
        private string GetCommandAddColumn(string tableName, string ColumnName, string dataType)
        {
            if (string.IsNullOrEmpty(tableName) || string.IsNullOrEmpty(ColumnName) || string.IsNullOrEmpty(dataType))
            {
                ArtLog.E("input is null");
                return string.Empty;
            }
            ArtLog.I("tableName: " + tableName + ", ColumnName: " + ColumnName + ", dataType: " + dataType);
            return "ALTER TABLE " + tableName + " ADD COLUMN " + ColumnName + " " + dataType + ";";
        }

        /// <summary>
        /// Uses the same empty-input rule as GetCommandAddColumn and builds ALTER TABLE t RENAME
        /// COLUMN old TO new;.
        /// </summary>
        private string GetCommandAlterColumnName(string tableName, string originalName, string changedName)
        {
            if (string.IsNullOrEmpty(tableName) || string.IsNullOrEmpty(originalName) || string.IsNullOrEmpty(changedName))
            {
                ArtLog.E("input is null");
                return string.Empty;
            }
            ArtLog.I("tableName: " + tableName + ", OriginalName: " + originalName + ", ChangedName: " + changedName);
            return "ALTER TABLE " + tableName + " RENAME COLUMN " + originalName + " TO " + changedName + ";";
        }

        /// <summary>
        /// There is no input check, and a null argument concatenates as empty text. For example,
        /// ("Category", "Deleted", "1", "CategoryID", "R0000") gives Update Category SET Deleted =
        /// "1" WHERE CategoryID = "R0000";.
        /// </summary>
        private string GetCommandUpdateRow(string tableName, string setKey, string setValue, string targetKey, string targetValue)
        {
            return "Update " + tableName + " SET " + setKey + " = \"" + setValue + "\" WHERE " + targetKey + " = \"" + targetValue + "\";";
        }

        /// <summary>
        /// For example, ("SAM-F0103", 1) inserts CategoryID and CategoryType DEFAULT_CATEGORY,
        /// ParentID NONE, ContentID SAM-F0103, ContentOrder "1", both sub and dynamic types none,
        /// and CategoryVersion FreeArtwork.
        /// </summary>
        private string GetCommandUpdateDefaultContentListItems(string contentID, int contentOrder)
        {
            string command = "INSERT INTO ContentList" +
                " ( CategoryID, ParentID, CategoryType, ContentID, ContentOrder, SubCategoryType, DynamicType, CategoryVersion)" +
            " VALUES(" +
            "\"DEFAULT_CATEGORY\"" + ", " +
            "\"NONE\"" + ", " +
            "\"DEFAULT_CATEGORY\"" + ", " +
            "\"" + contentID + "\"" + ", " +
            "\"" + contentOrder.ToString() + "\"" + ", " +
            "\"none\"" + ", " +
            "\"none\"" + ", " +
            "\"FreeArtwork\");";
            ArtLog.I("command (" + command + ")");
            return command;
        }

        /// <summary>
        /// Adds the DEFAULT_CATEGORY row that the three ContentList items belong to. It has order
        /// 1, Deleted 0, parent NONE, a string ID with NameType SID as its display name, and the
        /// Unix-epoch start as Version. This is a plain INSERT, unlike the recents rows, so any
        /// constraint violation fails the whole category batch.
        /// </summary>
        private string GetCommandUpdateDefaultCategory()
        {
            string command = "INSERT INTO Category" +
             " ( CategoryID, CategoryOrder, CategoryType, Deleted, DynamicType, EnglishName, Name,NameType,Num,ParentID,ServerUpdated,SubCategoryType,Version)" +
           " VALUES(" +
           "\"DEFAULT_CATEGORY\"" + "," +
           "\"" + 1.ToString() + "\"" + "," +
           "\"DEFAULT_CATEGORY\"" + "," +
           "\"" + 0.ToString() + "\"" + "," +
           "\"free_collection\"" + "," +
           "\"Default Artworks\"" + "," +
           "\"TV_SID_HOMELS_CCSEP_DEFAULT_ARTWORKS\"" + "," +
           "\"SID\"" + "," +
           "\"" + 0.ToString() + "\"" + "," +
           "\"NONE\"" + "," +
           "\"" + 0.ToString() + "\"" + "," +
           "\"normal\"" + "," +
            "\"1970-01-01 00:00:00\"" + ");";
            ArtLog.I("command(" + command + ")");
            return command;
        }

        /// <summary>
        /// Returns two INSERT OR IGNORE statements joined into one string. The first adds a root
        /// R0000 with parent ROOT; the second adds RECENT_ALL_CATEGORY. OR IGNORE leaves an
        /// existing conflicting row as it is instead of failing the batch.
        /// </summary>
        private string GetCommandUpdateRecentsCategory()
        {
            string command = "INSERT OR IGNORE" +
             " INTO Category" +
             " ( CategoryID, CategoryOrder, CategoryType, Deleted, DynamicType, EnglishName, Name,NameType,Num,ParentID,ServerUpdated,SubCategoryType,Version)" +
           " VALUES(" +
           "\"R0000\"" + "," +
           "\"" + 0.ToString() + "\"" + "," +
           "\"\"" + "," +
           "\"" + 0.ToString() + "\"" + "," +
           "\"\"" + "," +
           "\"\"" + "," +
           "\"\"" + "," +
           "\"TEXT\"" + "," +
           "\"" + 0.ToString() + "\"" + "," +
           "\"ROOT\"" + "," +
           "\"" + 0.ToString() + "\"" + "," +
           "\"none\"" + "," +
            "\"1970-01-01 00:00:00\"" + ");";

            // This row's ParentID is R0000, the row inserted by the first statement, so the root
            // comes first.
            command += "INSERT OR IGNORE " +
            " INTO Category" +
            " ( CategoryID, CategoryOrder, CategoryType, Deleted, DynamicType, EnglishName, Name,NameType,Num,ParentID,ServerUpdated,SubCategoryType,Version)" +
          " VALUES(" +
          "\"RECENT_ALL_CATEGORY\"" + "," +
          "\"" + 1.ToString() + "\"" + "," +
          "\"SEC_RECENT_ALL\"" + "," +
          "\"" + 0.ToString() + "\"" + "," +
          "\"\"" + "," +
          "\"Recents\"" + "," +
          "\"COM_HTS_SID_RECENTS\"" + "," +
          "\"SID\"" + "," +
          "\"" + 0.ToString() + "\"" + "," +
          "\"R0000\"" + "," +
          "\"" + 0.ToString() + "\"" + "," +
          "\"none\"" + "," +
           "\"1970-01-01 00:00:00\"" + ");";
            ArtLog.I("command(" + command + ")");
            return command;
        }

        /// <summary>
        /// Soft-deletes by setting Deleted = 1 on every category of the given type instead of
        /// removing rows. A type with no matching rows changes nothing and is not an error.
        /// </summary>
        private string GetCommandUpdateDeletedCategory(string categoryType)
        {
            string command = "UPDATE Category" +
                " SET Deleted = 1 " +
                " WHERE" +
                " CategoryType = \"" + categoryType + "\"" +
                " ;";
            ArtLog.I("command : " + command);
            return command;
        }

        /// <summary>
        /// This FROM/WHERE tail starts with a space so it can be appended to a statement. The copy
        /// into MyPhoto and the delete from Content both use it, so they select exactly the same
        /// rows: contents linked in ContentList to category MY-C0002.
        /// </summary>
        private string GetCommandMyPhotoCondition()
        {
            return " FROM ContentList JOIN Content ON ContentList.ContentID = Content.ContentID" +
                " WHERE CategoryID = \"MY-C0002\"";
        }

        /// <summary>
        /// Returns an INSERT OR REPLACE ... SELECT with no FROM clause; each caller appends its
        /// own. Columns pair by position and are renamed on the way: MatteType to
        /// DefaultLandscapeMat, ImageContentType to ContentType, and PortraitMatteType to
        /// DefaultPortraitMat. Target columns not listed (CPThumbnailURL, DefaultThumbnail, PageID,
        /// PageVersion) stay NULL. A row whose ContentID already exists in the target is replaced.
        /// </summary>
        private string GetCommandUpdateContent(string tableName)
        {
            // Content.ContentID is qualified because the MyPhoto join also brings in
            // ContentList.ContentID, and a bare name would be ambiguous there.
            string command = "INSERT OR REPLACE INTO " + tableName + " ( ContentID, FileType," +
               " FileSize, DefaultLandscapeMat, Deleted, ContentVersion, ArtistID, ArtistName, ArtworkTitle, Description, PreInstalled," +
               " BillingProductInfo, BillingTitle, BillingPrice, BillingDisplayPrice, BillingCurrency, BillingDisplayCurrency, CPID, MasterKeyID," +
               " ContentsKey, URL, LargeThumbnailURL, SmallThumbnailURL, ImageCRC32, LargeThumbnailCRC32,  SmallThumbnailCRC32, ContentType, ImagePhotoDate," +
               " ImageWidth,  ImageHeight, ServerUpdated,  RawData, Tags, DefaultPortraitMat, AppID, Attribute," +
             " UseWallpaper, UseFrame, UseNetwork, UseVideo, BixbyName, SourceStorage, SourceID, RootAttribute" +
             ")" +
             " SELECT Content.ContentID, FileType, FileSize, MatteType, Deleted, ContentVersion, " +
               " ArtistID, ArtistName, ArtworkTitle, Description, PreInstalled, BillingProductInfo, BillingTitle, BillingPrice, BillingDisplayPrice,  BillingCurrency, BillingDisplayCurrency, CPID, MasterKeyID,  ContentsKey, URL," +
               " LargeThumbnailURL,   SmallThumbnailURL,  ImageCRC32,  LargeThumbnailCRC32, SmallThumbnailCRC32, ImageContentType," +
               " ImagePhotoDate, ImageWidth, ImageHeight,  ServerUpdated, RawData,  Tags, PortraitMatteType, AppID," +
             " Attribute, UseWallpaper,  UseFrame, UseNetwork,  UseVideo,  BixbyName, SourceStorage, SourceID," +
             " RootAttribute";
            ArtLog.I(command);
            return command;
        }

        /// <summary>
        /// Copies user-set fields from the old Content table into UserData, with StartDate stored
        /// as ExecutionTime. A row is kept only if at least one field differs from its default.
        /// </summary>
        private string GetCommandUpdateUserData()
        {
            // For example, a row with Favorite 0, PhotoFilterType "", Purchased "N", a StartDate
            // and PreInstalled "1" is skipped, because StartDate counts only for rows that are not
            // preinstalled. A row with NULL in every tested column is also skipped, since each
            // comparison yields NULL rather than true.
            string command = "INSERT OR REPLACE INTO UserData " +
                " ( ContentID, Favorite, PhotoFilterType, Purchased, ExecutionTime)" +
                " SELECT ContentID, Favorite, PhotoFilterType, Purchased, StartDate FROM Content" +
                " WHERE Favorite != 0 OR PhotoFilterType != \"\" OR Purchased = \"Y\" OR (StartDate != \"\" AND PreInstalled!= \"1\");";
            ArtLog.I(command);
            return command;
        }

        /// <summary>
        /// Removes from Content the same rows UpdateMyPhotoTable just copied, so each photo ends up
        /// in only one table and appears once in the UNION ALL view.
        /// </summary>
        private string GetCommandDeleteContentTableMyPhoto()
        {
            string command = "DELETE FROM Content" +
                " WHERE ContentID IN (SELECT Content.ContentID" + GetCommandMyPhotoCondition() + ");";
            ArtLog.I(command);
            return command;
        }

        /// <summary>
        /// Copies every remaining old Content row into ContentTableBackup with renamed columns. By
        /// this point UpdateMyPhotoTable has already deleted the MY-C0002 rows, so the photos are
        /// not copied back into Content.
        /// </summary>
        private bool UpdateContentTable()
        {
            bool retVal = true;
            try
            {
                string commandText = GetCommandUpdateContent(DBMigration.contentTableBackup);
                commandText += " FROM Content";
                if (ExecuteDB(commandText) == false)
                {
                    ArtLog.E("Fail to Execute " + commandText);
                    return false;
                }
                return retVal;
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Creates AutoFreetrialMessage, UserData, MyPhoto and Page, and drops Coupon, EdenPreview
        /// and Survey, all in one batch. It must run before UpdateUserDataTable and
        /// UpdateMyPhotoTable, which insert into the new tables.
        /// </summary>
        private bool ModifyTable()
        {
            try
            {
                ArtLog.E("[DBMigration] Start Modifying Table");
                // The scope is completed only after the batch succeeds; an early return or an
                // exception disposes it uncompleted.
                using (TransactionScope transactionScope = new TransactionScope())
                {
                    ArtLog.E("TransactionScope+");
                    StringBuilder commandText = new StringBuilder();
                    commandText.Append(GetCommandCreateTable("AutoFreetrialMessage"));
                    commandText.Append(GetCommandCreateTable("UserData"));
                    commandText.Append(GetCommandCreateTable("MyPhoto"));
                    commandText.Append(GetCommandCreateTable("Page"));
                    commandText.Append(GetCommandDropTable(coupon));
                    commandText.Append(GetCommandDropTable(edenPreview));
                    commandText.Append(GetCommandDropTable(survey));

                    if (ExecuteDB(commandText.ToString()) == false)
                    {
                        ArtLog.E("Fail to Execute " + commandText.ToString());
                        return false;
                    }
                    transactionScope.Complete();
                    ArtLog.E("TransactionScope-");
                }
                ArtLog.E("[DBMigration] Done");
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Seeds the default category and its three items, soft-deletes the old recents types and
        /// adds the new Recents rows, all in one batch.
        /// </summary>
        private bool ModifyCategoryTable()
        {
            try
            {
                ArtLog.E("[DBMigration] Start Modifying Categpry Table");
                // MaximumTimeout replaces the default scope timeout, so a long batch is not cut
                // off.
                using (TransactionScope transactionScope = new TransactionScope(TransactionScopeOption.Required, TransactionManager.MaximumTimeout))
                {
                    ArtLog.E("TransactionScope+");
                    StringBuilder commandText = new StringBuilder();
                    commandText.Append(GetCommandUpdateDefaultCategory());
                    commandText.Append(GetCommandUpdateDefaultContentListItems("SAM-F0103", 1));
                    commandText.Append(GetCommandUpdateDefaultContentListItems("SAM-F0204", 2));
                    commandText.Append(GetCommandUpdateDefaultContentListItems("SAM-F0126", 3));
                    // The old recents category types are marked deleted before the new Recents
                    // rows are added.
                    commandText.Append(GetCommandUpdateDeletedCategory("C_RECENT"));
                    commandText.Append(GetCommandUpdateDeletedCategory("SEC_LAST_CONTENT"));
                    commandText.Append(GetCommandUpdateRecentsCategory());

                    if (ExecuteDB(commandText.ToString()) == false)
                    {
                        ArtLog.E("Fail to Execute " + commandText.ToString());
                        return false;
                    }
                    transactionScope.Complete();
                    ArtLog.E("TransactionScope-");
                }
                ArtLog.E("[DBMigration] Done");
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds Content with the new column set. It creates ContentTableBackup, copies rows
        /// across under the new names, drops the old Content and renames the new table into its
        /// place.
        /// </summary>
        private bool ModifyContentTable()
        {
            try
            {
                ArtLog.E("[DBMigration] Start Modifying Content Table");
                using (TransactionScope transactionScope = new TransactionScope(TransactionScopeOption.Required, TransactionManager.MaximumTimeout))
                {
                    ArtLog.E("TransactionScope+");
                    string commandText = GetCommandCreateTable(DBMigration.contentTableBackup);
                    if (ExecuteDB(commandText) == false)
                    {
                        ArtLog.E("Fail to Execute " + commandText);
                        return false;
                    }

                    // This copy runs inside the same scope, after the new table exists and before
                    // the old one is dropped, because it reads from the old Content.
                    if (UpdateContentTable() == false)
                    {
                        ArtLog.E("Fail to update Content table");
                        return false;
                    }

                    StringBuilder commandText2 = new StringBuilder();
                    // The drop must come before the rename, since ContentTableBackup cannot take
                    // the name Content while the old table still holds it.
                    commandText2.Append(GetCommandDropTable("Content"));
                    commandText2.Append(GetCommandAlterTableName(DBMigration.contentTableBackup, "Content"));

                    if (ExecuteDB(commandText2.ToString()) == false)
                    {
                        ArtLog.E("Fail to Execute " + commandText2.ToString());
                        return false;
                    }
                    transactionScope.Complete();
                    ArtLog.E("TransactionScope-");
                }
                ArtLog.E("[DBMigration] Done");
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs a single INSERT ... SELECT outside any transaction scope. It reads Favorite,
        /// PhotoFilterType, Purchased and StartDate, which exist only in the old Content.
        /// </summary>
        private bool UpdateUserDataTable()
        {
            ArtLog.E("[DBMigration] Start update UserData table");
            string commandText = GetCommandUpdateUserData();
            try
            {
                if (ExecuteDB(commandText) == false)
                {
                    ArtLog.E("Fail to Execute " + commandText);
                    return false;
                }
                ArtLog.E("[DBMigration] Done");
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Copies MY-C0002 contents into MyPhoto and then deletes them from Content. The copy runs
        /// first, so the delete never removes a photo that is not yet in MyPhoto.
        /// </summary>
        private bool UpdateMyPhotoTable()
        {
            try
            {
                ArtLog.E("[DBMigration] Start update MyPhoto table");
                using (TransactionScope transactionScope = new TransactionScope(TransactionScopeOption.Required, TransactionManager.MaximumTimeout))
                {
                    ArtLog.E("TransactionScope+");
                    string commandText = GetCommandUpdateContent("MyPhoto");
                    // Appends the shared join and WHERE clause and closes the statement with a
                    // semicolon.
                    commandText += GetCommandMyPhotoCondition() + ";";
                    if (ExecuteDB(commandText) == false)
                    {
                        ArtLog.E("Fail to Execute " + commandText);
                        return false;
                    }

                    commandText = GetCommandDeleteContentTableMyPhoto();
                    if (ExecuteDB(commandText) == false)
                    {
                        ArtLog.E("Fail to Execute " + commandText);
                        return false;
                    }
                    transactionScope.Complete();
                    ArtLog.E("TransactionScope-");
                }
                ArtLog.E("[DBMigration] Done");
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds AllContentView from every Content and MyPhoto row plus a TableName column naming
        /// the source table. These rows are LEFT JOINed to UserData by ContentID, so content
        /// without user data still appears with NULL user fields. USING merges the two ContentID
        /// columns into one. There is no IF NOT EXISTS, so an existing view makes this step fail.
        /// </summary>
        private bool CreateAllContentView()
        {
            try
            {
                ArtLog.E("[DBMigration] Start create AllContentView");
                string commandText =
                "CREATE VIEW AllContentView as " +
    " select * from " +
    "  (select " +
    "\t*,  " +
    "\t\"Content\"  as TableName from Content " +
    " UNION ALL " +
   " Select *" +
    "\t,   \"MyPhoto\"  as TableName from MyPhoto  " +
    "  ) ALLContent  " +
    "  LEFT JOIN UserData USING(ContentID)";
                ArtLog.I("command : " + commandText);
                if (ExecuteDB(commandText) == false)
                {
                    ArtLog.E("Fail to Execute " + commandText);
                    return false;
                }
                ArtLog.E("[DBMigration] Done");
                return true;
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Runs last, so the version value changes only when every earlier step has succeeded. It
        /// only updates an existing ArtAppBasicInfo row. If no row has that Key, nothing changes
        /// and the step still returns true, because the updated count is not checked.
        /// </summary>
        private bool DBVersionUp()
        {
            try
            {
                ArtLog.E("[DBMigration] DB version up");
                string commandText = "UPDATE ArtAppBasicInfo" +
                        " Set" +
                        " Value= " + "\"lifestyle_23_0001\"" +
                        " WHERE" +
                        " Key = \"ContentTableVersion\" ;";
                ArtLog.I("command : " + commandText);
                if (ExecuteDB(commandText) == false)
                {
                    ArtLog.E("Fail to Execute " + commandText);
                    return false;
                }
                ArtLog.E("[DBMigration] Done");
                return true;
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Connects to the migration copy, not to the file at DBDefine.DBPath.File, so every step
        /// changes only the copy. Persist journal mode keeps the rollback journal file between
        /// transactions instead of deleting it.
        /// </summary>
        private bool OpenDB()
        {
            try
            {
                SqliteConnectionStringBuilder sqCon = new SqliteConnectionStringBuilder();
                sqCon.DataSource = DBDefine.DBPath.MigrationDBBackup;
                sqCon.JournalMode = SQLiteJournalModeEnum.Persist;
                System.Data.Common.DbConnectionStringBuilder connectionStr = sqCon;
                connection = new SqliteConnection(connectionStr.ConnectionString);
                connection.Open();
                ArtLog.E(string.Format("[DBMigration] DB opened : State({0})", connection.State));
                return true;
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Calling this again after a close only logs "no connection", so Dispose can follow a
        /// successful StartMigration. Close errors are logged and swallowed.
        /// </summary>
        private void CloseDB()
        {
            try
            {
                ArtLog.E("[DBMigration] Close DB");
                if (connection == null)
                {
                    ArtLog.E("no connection");
                    return;
                }

                connection.Close();
                connection = null;
                ArtLog.E("[DBMigration] Close DB done ");
            }
            catch (Exception)
            {
                ArtLog.E("failed to close");
            }
        }

        /// <summary>
        /// Either returns true or logs and rethrows. Each step's own catch block is what turns a
        /// SQL error into false.
        /// </summary>
        private bool ExecuteDB(string commandText)
        {
            try
            {
                int updateCount;
                return ExecuteDB(commandText, out updateCount);
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Sends the whole command text, which may hold several semicolon-joined statements,
        /// through ExecuteNonQuery; updatedCount receives the affected-row count. The command is
        /// disposed after each call, and both catch paths log the SQL text before rethrowing.
        /// </summary>
        private bool ExecuteDB(string commandText, out int updatedCount)
        {
            try
            {
                using (SqliteCommand sqlite_cmd = new SqliteCommand(commandText, connection))
                {
                    updatedCount = sqlite_cmd.ExecuteNonQuery();
                    return true;
                }
            }
            catch (SqliteException e)
            {
                ArtLog.E("commandText(" + commandText + ")");
                ArtLog.E(e.ToString());
                ArtLog.E(string.Format("{0},{1},{2},{3},{4}", e.ErrorCode, e.Message, e.Source, e.InnerException, e.StackTrace));
                throw;
            }
            catch (Exception e)
            {
                ArtLog.E("commandText(" + commandText + ")");
                ArtLog.E(e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Closes a connection left open when StartMigration returned early; after a successful run
        /// it only logs.
        /// </summary>
        public void Dispose()
        {
            CloseDB();
        }
    }
}
