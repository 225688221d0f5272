/*
 * Builds SQLite statements for the Category table, the Content table and the AllContentView view,
 * and runs them over the class's shared connection. Text values are placed inside double-quoted
 * literals after EscapeSqlValue doubles any embedded quote. The Category lookups hand their SQL to
 * shared helpers. The Content reads run a reader and pass each row to ParseContent, which maps the
 * columns to a Content, adjusts some fields by content type, and overlays the per-user columns.
 * The updates grow one "UPDATE Content SET" string from fragments appended in a fixed order, so
 * each comma joins one assignment to the next.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using static Com.Quavilor.TV.ArtApp.DataManagement.ContentDefine;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal partial class DBControl
    {
        /// <summary>
        /// Matches the given EnglishName but skips rows whose SubCategoryType is "none".
        /// GetCategoryByCommand runs the query and produces the result and the out value.
        /// </summary>
        internal bool GetCategoryByEnglishName(out Category category, string englishName)
        {
            // The name sits inside a double-quoted literal, so EscapeSqlValue turns an embedded
            // quote into two; for example, Mr "X" becomes Mr ""X"".
            string commandText = "SELECT * FROM Category WHERE EnglishName = \"" + EscapeSqlValue(englishName) + "\" AND SubCategoryType != \"none\" ;";
            ArtLog.I("commandText: " + commandText);
            return GetCategoryByCommand(out category, commandText);
        }

        /// <summary>
        /// Returns every category with this SubCategoryType. The list and success flag come from
        /// GetCategoryListByCommand.
        /// </summary>
        internal bool GetCategoryListBySubCategoryType(out List<Category> categoryList, string subcategoryType)
        {
            string commandText = "SELECT * FROM Category WHERE SubCategoryType = \"" + EscapeSqlValue(subcategoryType) + "\" ;";
            ArtLog.I("commandText: " + commandText);
            return GetCategoryListByCommand(out categoryList, commandText);
        }

        internal bool GetServerCategoryList(out List<Category> categoryList)
        {
            // string.Format is called with no arguments here, so the text passes through unchanged
            // as long as it holds no braces.
            string commandText = string.Format("SELECT * FROM Category WHERE ServerUpdated = 1 ;");
            ArtLog.I("commandText: " + commandText);
            return GetCategoryListByCommand(out categoryList, commandText);
        }

        /// <summary>
        /// Looks up originalText as a resource key, using the resource class's current Culture.
        /// </summary>
        string GetTranslatedText(string originalText)
        {
            string translatedText = string.Empty;
            try
            {
                // ResourceManager.GetString returns null for an unknown key, so the result can be
                // null as well as the empty default.
                translatedText = ArtAppTextResources.Resources.ResourceManager.GetString(originalText, ArtAppTextResources.Resources.Culture);
            }
            catch (Exception e)
            {
                // If the lookup throws, the exception is only logged and the method returns the
                // empty string.
                ArtLog.I(e.Message);
            }

            ArtLog.I("[" + originalText + "] is translated into [" + translatedText + "]");
            return translatedText;
        }

        /// <summary>
        /// Selects categories flagged Deleted = 1, which are the same rows DeletedCategoryList
        /// later removes. In SQLite, == is equality.
        /// </summary>
        internal bool GetDeletedCategoryList(out List<Category> categories)
        {
            string commandText = string.Format("SELECT * FROM Category WHERE Deleted == 1 ;");
            return GetCategoryListByCommand(out categories, commandText);
        }

        internal bool GetDeletedCategoryIDList(out List<string> deletedCategoryIDList)
        {
            // The CategoryID column is read from rows where Deleted equals "1". The call goes
            // through Instance rather than this object.
            bool result = Instance.GetStringValueListInCatagoryTable(out deletedCategoryIDList, "CategoryID", "Deleted", "1", true);
            // The null-conditional Count keeps the log from throwing when the helper leaves the
            // list null.
            ArtLog.I(string.Format("({0}) deletedCategoryIDList.Count({1})", result, deletedCategoryIDList?.Count));
            return result;
        }

        /// <summary>
        /// Removes the rows flagged Deleted = 1 for good. The result is ExecuteDB's return value,
        /// or false if building or running the statement throws.
        /// </summary>
        internal bool DeletedCategoryList()
        {
            try
            {
                string commandText = string.Format("DELETE FROM Category WHERE Deleted == 1 ;");
                ArtLog.E(commandText ?? "");
                return ExecuteDB(commandText);
            }
            catch (Exception e)
            {
                ArtLog.E("error!!! " + e.ToString());
            }
            return false;
        }

        internal bool GetCategoryEnglishName(out string englishName, string categoryID)
        {
            // Reads the EnglishName column of the row matching categoryID and logs both the ID and
            // the name.
            bool result = Instance.GetStringValueInCatagoryTable(out englishName, "EnglishName", "CategoryID", categoryID);
            ArtLog.I(string.Format("({0}) {1}=>{2}", result, categoryID, englishName));
            return result;
        }

        internal bool GetStringValueInCatagoryTable(out string value, string getStringKey, string whereKey, string whereValue)
        {
            // getStringKey and whereKey are put into the SQL as bare column names, so callers must
            // pass real column names. Only whereValue is quoted and escaped.
            string commandText = "SELECT " + getStringKey + " FROM Category WHERE " + whereKey + " = \"" + EscapeSqlValue(whereValue) + "\"";
            ArtLog.I("command : " + commandText);
            return GetStringValueByCommand(out value, getStringKey, commandText);
        }

        private static string EscapeSqlValue(object value)
        {
            // A null value gives null. String concatenation then inserts that null as nothing, so
            // the literal becomes "". For example, a"b becomes a""b.
            return value?.ToString()?.Replace("\"", "\"\"");
        }

        internal bool GetContentListByCommand(out List<Content> list, string commandText)
        {
            // The language code is read once per query and used for every row, where it drives the
            // date-based titles of local content.
            string languageCode = VconfKeyUtil.GetLanguageCode();
            // The list is created before the try, so callers get an empty list rather than null
            // when the query fails.
            list = new List<Content>();

            try
            {
                // Returns false only if creating or running the command throws. The list overload
                // of ParseContent catches its own errors, so a partly filled list still returns
                // true.
                using (SqliteCommand command = new SqliteCommand(commandText, connection))
                {
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        ParseContent(list, reader, languageCode);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                ArtLog.E(commandText + "/" + e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Get content by ContentID. can check output type is null or not
        /// </summary>
        internal bool GetContentItem(out Content content, string contentID)
        {
            // Runs the same query at most twice. A second attempt happens when the first one
            // throws, finds no row, or fails to parse it.
            content = null;
            string commandText = string.Empty;
            int count = 0;
            commandText = "SELECT * FROM AllContentView  WHERE ContentID = \"" + EscapeSqlValue(contentID) + "\";";

            // count is increased at the top of each try block, so the loop ends after two attempts
            // even when every attempt throws.
            while (count < 2)
            {
                try
                {
                    count++;
                    using (SqliteCommand command = new SqliteCommand(commandText, connection))
                    {
                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            // Only the first matching row is used. No row at all counts as a
                            // failed attempt.
                            if (reader.Read())
                            {
                                // A null language code is passed here, unlike the list reads. The
                                // true flag also reads the per-user columns, so AllContentView
                                // must expose them.
                                if (ParseContent(out content, reader, null, true))
                                {
                                    ArtLog.E("return(true), contentID(" + contentID + "), command(" + commandText + ")");
                                    return true;
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    ArtLog.E(e.ToString());
                }
            }
            ArtLog.E("return(false), contentID(" + contentID + "), command(" + commandText + ")");

            return false;
        }

        internal bool GetContentItemBySourceStorageAndSourceID(out Content content, string sourceStorage, string sourceID, bool? isCurrencySymbolPositionBack = null)
        {
            // Makes a single attempt, with no retry as in GetContentItem. The row is found by the
            // pair of SourceStorage and SourceID instead of ContentID.
            content = null;
            string commandText = string.Empty;
            try
            {
                commandText = "SELECT * FROM AllContentView WHERE SourceStorage = \"" + EscapeSqlValue(sourceStorage) + "\" AND SourceID = \"" + EscapeSqlValue(sourceID) + "\";";
                using (SqliteCommand command = new SqliteCommand(commandText, connection))
                {
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            if (ParseContent(out content, reader, null, true))
                            {
                                // content is non-null here because ParseContent returned true.
                                ArtLog.E("Content SourceStorage : " + content.SourceStorage + " , SourceID : " + content.SourceID + " , ContentID : " + content.ContentID);
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E(commandText + "/" + e.ToString());
            }
            return false;
        }

        internal bool GetContentValue(out string value, string key, string contentID)
        {
            // key is inserted as a bare column name and is also the name the helper reads back.
            // Only contentID is escaped.
            string commandText = "SELECT " + key + " FROM AllContentView WHERE ContentID = \"" + EscapeSqlValue(contentID) + "\" ;";
            return GetStringValueByCommand(out value, key, commandText);
        }

        internal bool GetContentIntValue(out int value, string key, string contentID)
        {
            // The query always selects just ContentVersion and PreInstalled, so key is looked up
            // among those two columns of the result.
            string commandText = "SELECT ContentVersion,PreInstalled FROM AllContentView WHERE ContentID = \"" + EscapeSqlValue(contentID) + "\" ;";
            ArtLog.I(commandText);
            return GetIntValueByCommand(out value, key, commandText);
        }

        /// <summary>
        /// Maps the reader's current row, so the caller must already have called Read and got true.
        /// Any column missing from the result makes the name indexer throw. That is caught below,
        /// and the method then returns false with a null content.
        /// </summary>
        private bool ParseContent(out Content content, SqliteDataReader reader, string languageCode, bool hasUserData)
        {
            try
            {
                string id = reader["ContentID"]?.ToString();
                string fileType = reader["FileType"]?.ToString();
                string fileSize = reader["FileSize"]?.ToString();
                string matteType = reader["DefaultLandscapeMat"]?.ToString();
                string portraitMatteType = reader["DefaultPortraitMat"]?.ToString();
                // A NULL column comes back as DBNull, whose ToString is "", so only the exact text
                // "1" means deleted.
                bool deleted = (reader["Deleted"]?.ToString() == "1") ? true : false;
                string version = reader["ContentVersion"]?.ToString();
                string artistID = reader["ArtistID"]?.ToString();
                string artistName = reader["ArtistName"]?.ToString();
                string title = reader["ArtworkTitle"]?.ToString();
                string description = reader["Description"]?.ToString();
                bool isPreInstall = (reader["PreInstalled"]?.ToString() == "1") ? true : false;
                string billingProductID = reader["BillingProductInfo"]?.ToString();
                string billingTitle = reader["BillingTitle"]?.ToString();
                string billingPrice = reader["BillingPrice"]?.ToString();
                string billingDisplayPrice = reader["BillingDisplayPrice"]?.ToString();
                string billingCurrency = reader["BillingCurrency"]?.ToString();
                string billingDisplayCurrency = reader["BillingDisplayCurrency"]?.ToString();
                string cpID = reader["CPID"]?.ToString();
                string masterKeyID = reader["MasterKeyID"]?.ToString();
                string artContentsKey = reader["ContentsKey"]?.ToString();
                string url = reader["URL"]?.ToString();
                string largeThumbnailUrl = reader["LargeThumbnailURL"]?.ToString();
                string smallThumbnailUrl = reader["SmallThumbnailURL"]?.ToString();
                NumericUtil.TryParse(reader["ImageCRC32"]?.ToString(), out uint imageCRC32);
                NumericUtil.TryParse(reader["LargeThumbnailCRC32"]?.ToString(), out uint largeThumbnailCRC32);
                NumericUtil.TryParse(reader["SmallThumbnailCRC32"]?.ToString(), out uint smallThumbnailCRC32);
                NumericUtil.TryParse(reader["ContentType"]?.ToString(), out int tmpType);
                string imagePhotoDate = reader["ImagePhotoDate"]?.ToString();
                NumericUtil.TryParse(reader["ImageWidth"]?.ToString(), out uint width);
                NumericUtil.TryParse(reader["ImageHeight"]?.ToString(), out uint height);
                string logoUrl = reader["CPThumbnailURL"]?.ToString();
                NumericUtil.TryParse(reader["ServerUpdated"]?.ToString(), out int tmpServerUpdated);
                // Any nonzero parsed value counts as true. The same rule is used for the four Use*
                // flags below.
                bool serverUpdated = (tmpServerUpdated == 0) ? false : true;
                // Tags, Attribute and RootAttribute are stored as comma-joined text. Note that an
                // empty string splits into a list holding one empty string, not an empty list.
                List<string> tags = reader["Tags"]?.ToString()?.Split(',')?.ToList();
                string enabledAppID = reader["AppID"]?.ToString();
                List<string> attribute = reader["Attribute"]?.ToString()?.Split(',')?.ToList();
                NumericUtil.TryParse(reader["UseWallpaper"]?.ToString(), out int tmpUseWallpaper);
                NumericUtil.TryParse(reader["UseFrame"]?.ToString(), out int tmpUseFrame);
                NumericUtil.TryParse(reader["UseNetwork"]?.ToString(), out int tmpUseNetwork);
                NumericUtil.TryParse(reader["UseVideo"]?.ToString(), out int tmpUseVideo);
                string bixbyName = reader["BixbyName"]?.ToString();
                string sourceStorage = reader["SourceStorage"]?.ToString();
                string sourceID = reader["SourceID"]?.ToString();
                List<string> rootAttribute = reader["RootAttribute"]?.ToString()?.Split(',')?.ToList();

                // The local logo path is the thumbnail download directory plus "logo_" plus the
                // text after the last "/". For example, a/b/c.png gives dir + "logo_c.png". With
                // no slash, LastIndexOf gives -1, so the whole string is kept.
                string newLogoURIPath = string.IsNullOrEmpty(logoUrl) ? string.Empty : Config.Path.DownloadThumbnailContentDirectory + "logo_" + logoUrl.Substring(logoUrl.LastIndexOf("/") + 1);
                artistName = DataUtil.GetString(artistName);
                title = DataUtil.GetString(title);
                description = DataUtil.GetString(description);

                // The stored integer is cast straight to the enum, so numbers the enum does not
                // name are kept as they are.
                ContentDefine.ContentType type = (ContentDefine.ContentType)tmpType;
                // For USB, Mobile, USBStorage and Invalid content, the title is replaced by
                // ImagePhotoDate formatted for languageCode. The parsed artwork title is dropped.
                if (type.Equals(ContentDefine.ContentType.USB) || type.Equals(ContentDefine.ContentType.Mobile) || type.Equals(ContentDefine.ContentType.USBStorage) || type.Equals(ContentDefine.ContentType.Invalid))
                {
                    title = DataUtil.GetStrDateTime(imagePhotoDate, languageCode);
                }
                // Carets in the billing title are turned into double quotes only for Preinstall,
                // Server and LimitedExhibition content that is marked server-updated.
                if (type.Equals(ContentDefine.ContentType.Preinstall) || type.Equals(ContentDefine.ContentType.Server) || type.Equals(ContentDefine.ContentType.LimitedExhibition))
                {
                    if (serverUpdated)
                    {
                        billingTitle = DataUtil.ChangeFromCaretToDoubleQuotationMarks(billingTitle);
                    }
                }
                content = new Content(id, fileType, fileSize, matteType, deleted, version, artistID, artistName, title, description, isPreInstall, billingProductID, billingTitle, billingPrice, billingDisplayPrice, billingCurrency, billingDisplayCurrency, cpID, masterKeyID, artContentsKey, url, largeThumbnailUrl, smallThumbnailUrl, imageCRC32, largeThumbnailCRC32, smallThumbnailCRC32, type, imagePhotoDate, width, height, logoUrl, serverUpdated, tags, newLogoURIPath, portraitMatteType);
                content.AppID = enabledAppID;
                content.Attribute = attribute;
                content.UseWallPaper = (tmpUseWallpaper == 0) ? false : true;
                content.UseFrame = (tmpUseFrame == 0) ? false : true;
                content.UseNetwork = (tmpUseNetwork == 0) ? false : true;
                content.UseVideo = (tmpUseVideo == 0) ? false : true;
                content.BixbyName = bixbyName;
                content.SourceID = sourceID;
                content.RootAttribute = rootAttribute;
                content.SourceStorage = sourceStorage;
                // ContentName gets the title after any date replacement above, so for local
                // content it is the formatted date.
                content.ContentName = title;
                content.DefaultThumbnail = reader["DefaultThumbnail"]?.ToString();
                content.PageID = reader["PageID"]?.ToString();
                content.PageVersion = reader["PageVersion"]?.ToString();
                // The per-user columns are read only when hasUserData is set. Every caller in this
                // class passes true.
                if (hasUserData)
                {
                    string tmpFav = reader["Favorite"]?.ToString();
                    string userMatteType = reader["UserLandscapeMat"]?.ToString();
                    string userPortraitMatteType = reader["UserPortraitMat"]?.ToString();
                    string photoFilterType = reader["PhotoFilterType"]?.ToString();
                    string purchased = reader["Purchased"]?.ToString();
                    string executionTime = reader["ExecutionTime"]?.ToString();
                    // Favorite counts as set for any non-empty value other than "0". The favorites
                    // query below also sorts on this raw value.
                    content.Favorite = (!string.IsNullOrEmpty(tmpFav) && tmpFav != "0") ? true : false;
                    // A user-chosen mat overrides the default mat. An empty or NULL user value
                    // falls back to the default read above, and the portrait mat works the same
                    // way.
                    content.MatteType = string.IsNullOrEmpty(userMatteType) ? matteType : userMatteType;
                    content.PortraitMatteType = string.IsNullOrEmpty(userPortraitMatteType) ? portraitMatteType : userPortraitMatteType;
                    // With no stored filter, the name of the Origin style-transfer value is used.
                    content.PhotoFilter = string.IsNullOrEmpty(photoFilterType) ? Tizen.TV.Multimedia.Aifw.Core.StyleTransferTargetStyle.Origin.ToString() : photoFilterType;
                    // A missing Purchased value is reported as "N". The purchase queries compare
                    // against "Y".
                    content.Purchased = string.IsNullOrEmpty(purchased) ? "N" : purchased;
                    content.ExecutionTime = executionTime;
                    ArtLog.D(string.Format("[{0}] Favorite({1})/{2}/{3}/Filter({4})/Purchased({5})/ExecutionTime({6})", id, content.Favorite, content.MatteType, content.PortraitMatteType, content.PhotoFilter, content.Purchased, content.ExecutionTime));
                }
                return true;
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
            // On failure the out value is reset to null, so callers can check either the result or
            // the object.
            content = null;
            return false;
        }

        /// <summary>
        /// parse content from sql reader 
        /// </summary>
        private void ParseContent(List<Content> list, SqliteDataReader reader, string languageCode)
        {
            // Parses every remaining row. Rows whose parse fails are skipped. An exception from
            // Read stops the loop, but rows already added stay in the list.
            try
            {
                while (reader.Read())
                {
                    if (ParseContent(out Content content, reader, languageCode, true))
                    {
                        list.Add(content);
                    }
                }
                ArtLog.I("ContentList count : " + list.Count.ToString());
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        /// <summary>
        /// Get content list in category.
        /// </summary>
        internal bool GetContentList(out List<Content> list, string categoryID)
        {
            // Each ContentList row ties a ContentID to a CategoryID. Joining it with
            // AllContentView on ContentID gives that category's content, filtered by
            // GetContentListCondition and sorted by ContentOrder ascending.
            string commandText = "SELECT * FROM ContentList JOIN AllContentView  USING(ContentID) WHERE CategoryID = \"" + EscapeSqlValue(categoryID) + "\" AND " + GetContentListCondition("AllContentView") + " ORDER BY ContentOrder asc ;";
            ArtLog.I(commandText);
            return GetContentListByCommand(out list, commandText);
        }

        /// <summary>
        /// Get content id list in category.
        /// </summary>
        internal bool GetContentList(out List<string> list, string categoryID)
        {
            // Same join, filter and order as the Content overload, but only the IDs are read, so
            // both overloads list a category in the same order.
            string commandText = "SELECT ContentList.ContentID FROM ContentList JOIN AllContentView  USING(ContentID) WHERE CategoryID = \"" + EscapeSqlValue(categoryID) + "\" AND " + GetContentListCondition("AllContentView") + " ORDER BY ContentOrder asc ;";
            return GetStringListValueByCommand(out list, "ContentID", commandText);
        }

        /// <summary>
        /// Get my favorite list.
        /// </summary>
        internal bool GetFavoriteContentList(out List<string> list)
        {
            // Subscribers and users in the auto free trial get every favorite that passes the list
            // condition. Everyone else is further limited by GetValidFavoriteCondition.
            DataManager.Instance.GetSubscribeStatus(out bool subscribe);
            string commandText = string.Empty;
            if (subscribe || DataAutoFreeTrial.Instance.IsAutoFreeTrialStatus())
            {
                // Sorted by the stored Favorite value, highest first.
                commandText = "SELECT ContentID FROM AllContentView WHERE Favorite != 0 AND " + GetContentListCondition("AllContentView") + " ORDER BY Favorite desc ;";
            }
            else
            {
                commandText = "SELECT ContentID FROM AllContentView WHERE Favorite != 0 AND " + GetContentListCondition("AllContentView") + " AND " + GetValidFavoriteCondition() + " ORDER BY Favorite desc ;";
            }
            return GetStringListValueByCommand(out list, "ContentID", commandText);
        }

        /// <summary>
        /// Save the content info attained from artstore.
        /// </summary>
        internal bool UpdateArtStoreContent(string contentID, Content content, bool updatePortraitMatte)
        {
            // The fragment order keeps the commas valid. The basic fragment ends in ", ". The
            // optional portrait mat ends in ",". The image fragment ends without a comma, which is
            // why the ContentType assignment starts with one. The WHERE clause uses the contentID
            // argument, not content.ContentID.
            string commandText = "UPDATE Content SET ";
            AddBasicContentInfoCommand(ref commandText, content);
            if (updatePortraitMatte)
            {
                commandText += "DefaultPortraitMat = \"" + EscapeSqlValue(content.PortraitMatteType) + "\",";
            }

            AddImageFileInfoCommand(ref commandText, content);
            // The enum is written as its integer inside quotes; for example, a value of 3 becomes
            // ContentType = "3".
            commandText += ",ContentType = \"" + (int)(content.ContentType) + "\" ";

            commandText += " WHERE ContentID = \"" + EscapeSqlValue(contentID) + "\" ;";
            // Returns ExecuteDB's result, after logging a failure.
            if (ExecuteDB(commandText) == false)
            {
                ArtLog.E("Fail to Execute cmd");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Save the content info of preinstalled.
        /// </summary>
        internal bool UpdatePreinstallContent(Content content, bool updateBasicContentInfo)
        {
            // The recovered-preinstall directory is created on every call, before the statement is
            // built.
            StorageControl.Instance.CreateDirectory(Config.Path.RecoveredPreinstallDirectory);
            ArtLog.E(content.ContentID ?? "");

            string commandText = "UPDATE Content SET ";
            // Both branches set ServerUpdated = 1, either inside the basic fragment or directly.
            // Without the basic info, only that flag and the image fields change.
            if (updateBasicContentInfo)
            {
                AddBasicContentInfoCommand(ref commandText, content);
            }
            else
            {
                // The trailing ", " lets the image fragment follow directly.
                commandText += "ServerUpdated = 1 , ";
            }

            AddImageFileInfoCommand(ref commandText, content);
            commandText += " WHERE ContentID = \"" + EscapeSqlValue(content.ContentID) + "\" ;";
            // Only the ContentID is logged here, not the full statement.
            ArtLog.E("command : UPDATE Content, ContentID(" + content.ContentID + ")");

            if (ExecuteDB(commandText) == false)
            {
                ArtLog.E("Fail to Execute UPDATE Content, ContentID(" + content.ContentID + ")");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Appends the artwork and billing assignments to command. Every use also sets Deleted back
        /// to 0, clears ImagePhotoDate and sets ServerUpdated to 1. It ends with ", ", so the
        /// caller must append another assignment afterwards.
        /// </summary>
        internal void AddBasicContentInfoCommand(ref string command, Content content)
        {
            // Tags are joined with commas to match the Split(',') in ParseContent, so ["a","b"] is
            // stored as "a,b" and read back as two tags. Null tags are stored as "".
            command += "Deleted = 0, ContentVersion = \"" + EscapeSqlValue(content.ContentVersion) + "\", " +
                "ArtistID = \"" + EscapeSqlValue(content.ArtistID) + "\", " +
                "ArtistName = \"" + EscapeSqlValue(content.ArtistName) + "\", " +
                "ArtworkTitle = \"" + EscapeSqlValue(content.Title) + "\", " +
                "Description = \"" + EscapeSqlValue(content.Description) + "\", " +
                "BillingProductInfo = \"" + EscapeSqlValue(content.BillingProductID) + "\", " +
                "BillingTitle = \"" + EscapeSqlValue(content.BillingTitle) + "\", " +
                "BillingPrice = \"" + EscapeSqlValue(content.BillingPrice) + "\", " +
                "BillingDisplayPrice = \"" + EscapeSqlValue(content.BillingDisplayPrice) + "\", " +
                "BillingCurrency = \"" + EscapeSqlValue(content.BillingCurrency) + "\", " +
                "BillingDisplayCurrency = \"" + EscapeSqlValue(content.BillingDisplayCurrency) + "\", " +
                "CPID = \"" + EscapeSqlValue(content.CPID) + "\", " +
                "ImagePhotoDate = \"\", " +
                "CPThumbnailURL = \"" + EscapeSqlValue(content.LogoUrl) + "\", " +
                "ServerUpdated = 1 , " +
                "PageID = \"" + EscapeSqlValue(content.PageID) + "\", " +
                "PageVersion = \"" + EscapeSqlValue(content.PageVersion) + "\", " +
                "Tags = \"" + EscapeSqlValue(content.Tags == null ? string.Empty : string.Join(",", content.Tags)) + "\", ";
        }

        internal void AddImageFileInfoCommand(ref string command, Content content)
        {
            // Appends the file, key, URL, checksum and size assignments, ending without a trailing
            // comma. The numeric fields come from ToString and are not escaped.
            command += "FileType = \"" + EscapeSqlValue(content.FileType) + "\", " +
                "FileSize = \"" + EscapeSqlValue(content.FileSize) + "\", " +
                "MasterKeyID = \"" + EscapeSqlValue(content.MasterKeyID) + "\", " +
                "ContentsKey = \"" + EscapeSqlValue(content.ContentKey) + "\", " +
                "URL = \"" + EscapeSqlValue(content.Url) + "\", " +
                "LargeThumbnailURL = \"" + EscapeSqlValue(content.LargeThumbnailUrl) + "\", " +
                "SmallThumbnailURL = \"" + EscapeSqlValue(content.SmallThumbnailUrl) + "\", " +
                "ImageCRC32 = \"" + content.ImageCRC32.ToString() + "\", " +
                "LargeThumbnailCRC32 = \"" + content.LargeThumbnailCRC32.ToString() + "\", " +
                "SmallThumbnailCRC32 = \"" + content.SmallThumbnailCRC32.ToString() + "\", " +
                "ImageWidth = \"" + content.ImageWidth.ToString() + "\", " +
                "ImageHeight = \"" + content.ImageHeight.ToString() + "\"" +
                ",Tags = \"" + EscapeSqlValue(content.Tags == null ? string.Empty : string.Join(",", content.Tags)) + "\"";
        }

        internal bool GetNonExistArtStoreContentList(out List<string> list)
        {
            // The enum integers are turned into strings to match the quoted ContentType
            // comparisons below.
            string type = ((int)ContentType.Server).ToString();
            string type1 = ((int)ContentType.LimitedExhibition).ToString();
            // With the LEFT OUTER JOIN, ContentList.ContentID is NULL exactly for content that no
            // category lists. Of those, only Server or LimitedExhibition items that are not
            // purchased are kept, meaning Purchased is NULL or is not "Y".
            string commandText = "SELECT * FROM AllContentView "
                + "LEFT OUTER JOIN ContentList USING(ContentID) "
                + "WHERE ContentList.ContentID IS NULL AND ( ContentType = \"" + type + "\" OR ContentType = \"" + type1 + "\" ) "
                + "AND (Purchased IS NULL OR Purchased  != \"Y\" );";
            ArtLog.I("commandText: " + commandText);
            return GetStringListValueByCommand(out list, "ContentID", commandText);
        }

        internal bool GetPurchasedContentList(out List<Content> list)
        {
            // The results have no ORDER BY, so their order is whatever SQLite returns. Each row
            // goes through ParseContent with user data.
            string commandText = "SELECT * FROM AllContentView WHERE Purchased = \"Y\" AND " + GetContentListCondition("AllContentView");
            ArtLog.I(commandText);
            return GetContentListByCommand(out list, commandText);
        }

        internal bool GetPurchasedContentList(out List<string> list)
        {
            // Uses the same query as the Content overload, but only the ContentID column is read
            // from each row.
            string commandText = "SELECT * FROM AllContentView WHERE Purchased = \"Y\" AND " + GetContentListCondition("AllContentView");
            ArtLog.I(commandText);
            return GetStringListValueByCommand(out list, "ContentID", commandText);
        }
    }
}
