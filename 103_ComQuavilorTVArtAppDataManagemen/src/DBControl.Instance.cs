/*
 * Stores per-content user choices and photo-import state in SQLite. Each setter builds one SQL
 * text, hands it to ExecuteDB and passes every value through EscapeValue before placing it between
 * double quotes. The SQL text starts with an INSERT OR IGNORE that makes sure a UserData row
 * exists, followed by an UPDATE of the chosen column. Favorites are ordered by a growing integer
 * in UserData.Favorite, where 0 means not a favorite. MyPhoto rows leave the ContentType "11" set
 * that GetUnprocessedUSBContent selects once UpdateUSBContent writes 2 or UpdateUSBContentInvalid
 * writes 12.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;

#pragma warning disable CS1591 // ignore "Missing XML comment for publicly visible type or member"

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    partial class DBControl
    {
        public DBControl() { }

        /// <summary>
        /// Created once during type initialization; because the constructor is public, other
        /// instances can still be made, each with its own copy of the fields below.
        /// </summary>
        public static DBControl Instance { get; } = new DBControl();

        readonly object lockObj = new object();

        /// <summary>
        /// The collection initializer calls Add, so two ServerDefine constants with equal values
        /// would throw ArgumentException whenever a DBControl is constructed, the shared Instance
        /// included.
        /// </summary>
        Dictionary<string, MessageType> MessageTypeDic = new Dictionary<string, MessageType>()
        {
            { ServerDefine.AutoFreeTrialMessageType.BeforeTrial, MessageType.BeforeTrial },
            { ServerDefine.AutoFreeTrialMessageType.DuringTrial1, MessageType.DuringTrial1 },
            { ServerDefine.AutoFreeTrialMessageType.DuringTrial2, MessageType.DuringTrial2 },
            { ServerDefine.AutoFreeTrialMessageType.DuringTrial3, MessageType.DuringTrial3 },
            { ServerDefine.AutoFreeTrialMessageType.AfterTrial1, MessageType.AfterTrial1 },
            { ServerDefine.AutoFreeTrialMessageType.AfterTrial2, MessageType.AfterTrial2 },
        };

        /// <summary>
        /// Fifteen names: every DBDefine.TableName constant except Subscribe.
        /// </summary>
        List<string> tableList = new List<string>
        {
            DBDefine.TableName.ArtAppBasicInfo,
            DBDefine.TableName.Category,
            DBDefine.TableName.Content,
            DBDefine.TableName.ContentList,
            DBDefine.TableName.RawData,
            DBDefine.TableName.Subscription,
            DBDefine.TableName.SubscriptionUser,
            DBDefine.TableName.RelatedInfo,
            DBDefine.TableName.PartnerInfo,
            DBDefine.TableName.Routine,
            DBDefine.TableName.Recent,
            DBDefine.TableName.UserData,
            DBDefine.TableName.MyPhoto,
            DBDefine.TableName.Page,
            DBDefine.TableName.AutoFreetrialMessage,
        };

        /// <summary>
        /// Eighteen entries, covering every DBDefine.KeyName.RawdataTable key except EdenView;
        /// RawDataType.ServeyList maps to the Survey key. Indexing with a RawDataType that has no
        /// entry throws KeyNotFoundException.
        /// </summary>
        internal Dictionary<RawDataType, string> rawKeyNameDic = new Dictionary<RawDataType, string>()
        {
            { RawDataType.Category, DBDefine.KeyName.RawdataTable.Categories},
            { RawDataType.Subscription, DBDefine.KeyName.RawdataTable.Subscription},
            { RawDataType.SubscriptionUser, DBDefine.KeyName.RawdataTable.SubscriptionUser},
            { RawDataType.ServeyList, DBDefine.KeyName.RawdataTable.Survey},
            { RawDataType.Coupon, DBDefine.KeyName.RawdataTable.Coupon},
            { RawDataType.Banner, DBDefine.KeyName.RawdataTable.Banner},
            { RawDataType.DeviceSubscriptionStatus, DBDefine.KeyName.RawdataTable.DeviceSubscriptionStatus},
            { RawDataType.TagDetail, DBDefine.KeyName.RawdataTable.TagDetail},
            { RawDataType.HomeBanner, DBDefine.KeyName.RawdataTable.HomeBanner},
            { RawDataType.HomeLauncher, DBDefine.KeyName.RawdataTable.HomeLauncher},
            { RawDataType.FrameHomeConfig, DBDefine.KeyName.RawdataTable.FrameHomeConfig},
            { RawDataType.AmbientPlacement, DBDefine.KeyName.RawdataTable.AmbientPlacement},
            { RawDataType.AmbientContentApp, DBDefine.KeyName.RawdataTable.AmbientContentApp},
            { RawDataType.AmbientContentArt, DBDefine.KeyName.RawdataTable.AmbientContentArt},
            { RawDataType.HomeFeaturedArtworks, DBDefine.KeyName.RawdataTable.HomeFeaturedArtworks},
            { RawDataType.AutoFreeTrialMessage, DBDefine.KeyName.RawdataTable.AutoFreetrialMessage},
            { RawDataType.MediatorInfo, DBDefine.KeyName.RawdataTable.MediatorInfo},
            { RawDataType.DynamicThumbnail, DBDefine.KeyName.RawdataTable.DynamicThumbnail},
        };

        /// <summary>
        /// Doubles each double quote so the value can sit inside the double-quoted literals built
        /// below: a"b becomes a""b. A null input yields null, which concatenation adds as no text.
        /// </summary>
        static string EscapeValue(string value)
        {
            return value?.Replace("\"", "\"\"");
        }

        /// <summary>
        /// If the highest nonzero Favorite is 5, favorite=true stores 6. If no such row exists or
        /// the read fails or gives a value that is not positive, it stores 1. favorite=false stores
        /// 0, which drops the content from GetFavoriteContentList. That list sorts descending, so
        /// the most recently favorited content comes first.
        /// </summary>
        internal bool SetFavoriteContent(string contentID, bool favorite)
        {
            int favoriteOrder = 0;
            if (favorite)
            {
                string query = "SELECT Favorite FROM UserData WHERE Favorite != 0 ORDER BY Favorite desc LIMIT 1 ;";
                ArtLog.I(query);
                int last;
                if (GetIntValueByCommand(out last, DBDefine.FieldName.UserDataTable.Favorite, query) && last > 0)
                {
                    ArtLog.E(string.Format("last : {0}", last));
                    // Capping at int.MaxValue keeps last + 1 from overflowing; every content
                    // favorited after that point shares int.MaxValue.
                    if (last == int.MaxValue)
                    {
                        favoriteOrder = int.MaxValue;
                    }
                    else
                    {
                        favoriteOrder = last + 1;
                    }
                }
                else
                {
                    favoriteOrder = 1;
                }
            }

            ArtLog.E(string.Format("fav {0}", favoriteOrder));
            try
            {
                // The INSERT OR IGNORE must come first: it creates the row for a new content ID
                // and does nothing for an existing one, so the UPDATE has a row to change.
                string command = "INSERT OR IGNORE INTO UserData (ContentID) VALUES (\"" + EscapeValue(contentID) + "\");"
                    + string.Format("UPDATE {0} SET {1} = \"{2}\" WHERE {3} = \"{4}\";",
                        DBDefine.TableName.UserData, DBDefine.FieldName.UserDataTable.Favorite, favoriteOrder,
                        DBDefine.FieldName.UserDataTable.ContentID, EscapeValue(contentID));
                ArtLog.I(command);
                return ExecuteDB(command);
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
            return false;
        }

        internal bool GetFavoriteContent(string contentID, out bool favorite)
        {
            // Convert.ToBoolean turns any nonzero order number into true and 0 into false; the
            // return value reports the read, not the favorite state.
            string query = "SELECT Favorite FROM AllContentView WHERE ContentID = \"" + EscapeValue(contentID) + "\" ;";
            ArtLog.I(query);
            int value;
            bool result = GetIntValueByCommand(out value, DBDefine.FieldName.UserDataTable.Favorite, query);
            favorite = Convert.ToBoolean(value);
            return result;
        }

        internal bool GetFavoriteContentList(out List<Content> list)
        {
            string query = "SELECT * FROM AllContentView WHERE Favorite != 0 AND "
                + GetContentListCondition(DBDefine.ViewName.AllContentView) + " ORDER BY Favorite desc ;";
            ArtLog.I(query);
            return GetContentListByCommand(out list, query);
        }

        /// <summary>
        /// Changes both user mattes in one UPDATE, whereas SetLandscapeMatteType and
        /// SetPortraitMatteType each change one column and leave the other as it was.
        /// </summary>
        internal bool SetMatteType(string contentID, string landscapeMat, string portraitMat)
        {
            ArtLog.I("landscapeMat(" + landscapeMat + "), portraitMat(" + portraitMat + ")");
            string command = "INSERT OR IGNORE INTO UserData (ContentID) VALUES (\"" + EscapeValue(contentID) + "\");"
                + "UPDATE UserData SET UserLandscapeMat = \"" + EscapeValue(landscapeMat) + "\" , UserPortraitMat = \"" + EscapeValue(portraitMat)
                + "\" WHERE ContentID = \"" + EscapeValue(contentID) + "\" ;";
            ArtLog.I("command : " + command);
            return ExecuteDB(command);
        }

        internal bool SetLandscapeMatteType(string contentID, string matteType)
        {
            ArtLog.I("matteType : " + matteType);
            string command = "INSERT OR IGNORE INTO UserData (ContentID) VALUES (\"" + EscapeValue(contentID) + "\");"
                + "UPDATE UserData SET UserLandscapeMat = \"" + EscapeValue(matteType) + "\" WHERE ContentID = \"" + EscapeValue(contentID) + "\" ;";
            ArtLog.I("command : " + command);
            return ExecuteDB(command);
        }

        internal bool SetPortraitMatteType(string contentID, string matteType)
        {
            ArtLog.I("matteType : " + matteType);
            string command = "INSERT OR IGNORE INTO UserData (ContentID) VALUES (\"" + EscapeValue(contentID) + "\");"
                + "UPDATE UserData SET UserPortraitMat = \"" + EscapeValue(matteType) + "\" WHERE ContentID = \"" + EscapeValue(contentID) + "\" ;";
            ArtLog.I("command : " + command);
            return ExecuteDB(command);
        }

        /// <summary>
        /// The column names in this and the matte setters are literals, so renaming the
        /// DBDefine.FieldName.UserDataTable constants does not change this SQL.
        /// </summary>
        internal bool SetPhotoFilter(string contentID, string photoFilter)
        {
            ArtLog.I("photoFilter : " + photoFilter);
            string command = "INSERT OR IGNORE INTO UserData (ContentID) VALUES (\"" + EscapeValue(contentID) + "\");"
                + "UPDATE UserData SET PhotoFilterType = \"" + EscapeValue(photoFilter) + "\" WHERE ContentID = \"" + EscapeValue(contentID) + "\" ;";
            ArtLog.I("command : " + command);
            return ExecuteDB(command);
        }

        /// <summary>
        /// Without ORDER BY, SQLite decides which matching row is returned. When no row is read,
        /// content stays null and the method still returns true; a row that ParseContent rejects
        /// also reaches the final return true. Only a thrown exception gives false, after the query
        /// and the error are logged.
        /// </summary>
        internal bool GetUnprocessedUSBContent(out Content content)
        {
            content = null;
            string query = string.Empty;
            try
            {
                query = "SELECT * FROM MyPhoto WHERE ContentType = \"" + 11.ToString() + "\"  LIMIT 1 ;";
                using (SqliteCommand command = new SqliteCommand(query, connection))
                {
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        if (reader.Read() && ParseContent(out content, reader, null, false))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E(query + "/" + e.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Width 3840, height 2160 and an empty matteType give ContentType "2", ImageWidth "3840"
        /// and ImageHeight "2160", and the default mattes are left untouched. A non-empty matteType
        /// writes the same value to DefaultLandscapeMat and DefaultPortraitMat.
        /// </summary>
        internal bool UpdateUSBContent(string contentID, int width, int height, string matteType)
        {
            string command = string.Format("UPDATE {0} SET {1} = \"{2}\" ,", DBDefine.TableName.MyPhoto, DBDefine.FieldName.ContentTable.ContentType, 2)
                + string.Format("{0} = \"{1}\" ,", DBDefine.FieldName.ContentTable.ImageWidth, width)
                + string.Format("{0} = \"{1}\" ", DBDefine.FieldName.ContentTable.ImageHeight, height);
            // The leading comma is added only here because the ImageHeight part ends without one.
            if (!string.IsNullOrEmpty(matteType))
            {
                command += ", DefaultLandscapeMat = \"" + EscapeValue(matteType) + "\" ,DefaultPortraitMat = \"" + EscapeValue(matteType) + "\" ";
            }
            command += " WHERE ContentID = \"" + EscapeValue(contentID) + "\" ;";
            ArtLog.I("command : " + command);
            return ExecuteDB(command);
        }

        /// <summary>
        /// Only ContentType changes, which takes the row out of the "11" selection; width, height
        /// and mattes keep their old values.
        /// </summary>
        internal bool UpdateUSBContentInvalid(string contentID)
        {
            string command = string.Format("UPDATE {0} SET {1} = \"{2}\" ", DBDefine.TableName.MyPhoto, DBDefine.FieldName.ContentTable.ContentType, 12)
                + " WHERE ContentID = \"" + EscapeValue(contentID) + "\" ;";
            ArtLog.I("command : " + command);
            return ExecuteDB(command);
        }
    }
}
