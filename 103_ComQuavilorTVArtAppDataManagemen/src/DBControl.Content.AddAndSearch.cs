/*
 * Writes and queries artwork content rows in a SQLite store by building SQL text with string
 * concatenation and handing it to ExecuteDB, ExecuteDBWithRetry or the list and value readers on
 * the partial class. Every embedded value passes through EscapeSql and is wrapped in the same
 * quote character that EscapeSql doubles, so those two must stay in step. Per-user state, such as
 * the purchase flag and the last execution time, lives in UserData. A UserData row is created on
 * demand with INSERT OR IGNORE and then filled by an UPDATE. Reads mostly target AllContentView,
 * while writes go to Content, ContentList, Recent and UserData.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data.Common;
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
	internal partial class DBControl 
	{
		/// <summary>
		/// Inserts one Content object as a new row in tableName, which is Content by default. It
		/// returns false on null input, when ExecuteDB reports failure, or on any exception,
		/// logging each case instead of throwing. Plain INSERT is used, so a conflicting existing
		/// row is not overwritten.
		/// </summary>
		internal bool AddContentItem(Content content, string tableName = "Content")
		{ 
			if (content == null)
			{
				ArtLog.Exception(new System.Exception("content == null"));
				return false;
			}
			try
			{			
				// The column list and the VALUES list are positional, so each value line must sit
				// at the same index as its column. Booleans become 1 or 0, and Tags, Attribute and
				// RootAttribute are joined with commas, with null becoming an empty string.
				// ContentType is stored as its integer value. MatteType feeds DefaultLandscapeMat,
				// LogoUrl feeds CPThumbnailURL, and BillingProductID feeds BillingProductInfo.
				var cmd = @"INSERT INTO " + tableName  +" ( " + 
                    "ContentID, FileType, FileSize, DefaultLandscapeMat, " + 
                    "Deleted, ContentVersion, ArtistID, ArtistName, ArtworkTitle, " + 
                    "Description, PreInstalled, BillingProductInfo, BillingTitle, BillingPrice, " +
                    "BillingDisplayPrice, BillingCurrency, BillingDisplayCurrency, CPID, MasterKeyID, " + 
                    "ContentsKey, URL, LargeThumbnailURL, SmallThumbnailURL, ImageCRC32, " + 
                    "LargeThumbnailCRC32, SmallThumbnailCRC32, ContentType, ImagePhotoDate, ImageWidth, " + 
                    "ImageHeight, CPThumbnailURL, ServerUpdated, Tags, DefaultPortraitMat, " + 
                    "AppID, Attribute, UseWallpaper, UseFrame, UseNetwork, UseVideo, BixbyName, SourceStorage, SourceID, RootAttribute, PageID, PageVersion, DefaultThumbnail)" + 
					" VALUES(" +
					"\"" + EscapeSql(content.ContentID) + "\", " +
					"\"" + EscapeSql(content.FileType) + "\", " +
					"\"" + EscapeSql(content.FileSize) + "\", " +
					"\"" + EscapeSql(content.MatteType) + "\", " +
                	"\"" + (content.DeleteFlag ? 1 : 0).ToString() + "\", " +
                    "\"" + EscapeSql(content.ContentVersion) + "\", " +
                    "\"" + EscapeSql(content.ArtistID) + "\", " +
                    "\"" + EscapeSql(content.ArtistName) + "\", " +
                    "\"" + EscapeSql(content.Title) + "\", " +
                    "\"" + EscapeSql(content.Description) + "\", " +
                    "\"" + (content.PreInstalled ? 1 : 0).ToString() + "\", " +
					"\"" + EscapeSql(content.BillingProductID) + "\", " + 
					"\"" + EscapeSql(content.BillingTitle) + "\", " + 
					"\"" + EscapeSql(content.BillingPrice) + "\", " + 
					"\"" + EscapeSql(content.BillingDisplayPrice) + "\", " + 
					"\"" + EscapeSql(content.BillingCurrency) + "\", " + 
					"\"" + EscapeSql(content.BillingDisplayCurrency) + "\", " +                     
                    "\"" + EscapeSql(content.CPID) + "\", " +
                    "\"" + EscapeSql(content.MasterKeyID) + "\", " +
                    "\"" + EscapeSql(content.ContentKey) + "\", " +
                    "\"" + EscapeSql(content.Url) + "\", " +
                    "\"" + EscapeSql(content.LargeThumbnailUrl) + "\", " +
                    "\"" + EscapeSql(content.SmallThumbnailUrl) + "\", " +
                    "\"" + content.ImageCRC32.ToString() + "\", " +
                    "\"" + content.LargeThumbnailCRC32.ToString() + "\", " +
                    "\"" + content.SmallThumbnailCRC32.ToString() + "\", " +                     
                    "\"" + ((int)content.ContentType).ToString() + "\", " +
                    "\"" + EscapeSql(content.ImagePhotoDate) + "\", " +
                    "\"" + content.ImageWidth.ToString() + "\", " +
                    "\"" + content.ImageHeight.ToString() + "\", " +
                    "\"" + EscapeSql(content.LogoUrl) + "\", " +
                    "\"" + (content.ServerUpdated ? 1 : 0).ToString() + "\", " +
                    "\"" + EscapeSql(content.Tags == null ? string.Empty : string.Join(",", content.Tags)) + "\", " +
                    "\"" + EscapeSql(content.PortraitMatteType) + "\", " +
                    "\"" + EscapeSql(content.AppID) + "\", " +
                    "\"" + EscapeSql(content.Attribute == null ? string.Empty : string.Join(",", content.Attribute)) + "\", " +
                    "\"" + (content.UseWallPaper ? 1 : 0).ToString() + "\", " +
                    "\"" + (content.UseFrame ? 1 : 0).ToString() + "\", " +
                    "\"" + (content.UseNetwork ? 1 : 0).ToString() + "\", " +
                    "\"" + (content.UseVideo ? 1 : 0).ToString() + "\", " +
                    "\"" + EscapeSql(content.BixbyName) + "\", " +
                    "\"" + EscapeSql(content.SourceStorage) + "\", " +
                    "\"" + EscapeSql(content.SourceID) + "\", " +
                    "\"" + EscapeSql(content.RootAttribute == null ? string.Empty : string.Join(",", content.RootAttribute)) + "\", " + 
                    "\"" + EscapeSql(content.PageID) + "\", " + 
                    "\"" + EscapeSql(content.PageVersion) + "\", " + 
                    "\"" + EscapeSql(content.DefaultThumbnail) + "\"" +
                    ");";

                if (!ExecuteDB(cmd))
                {
                	ArtLog.E("return false : tableName(" + tableName + "), ContentID(" + content.ContentID + ")");
                    return false;    
                }
               	return true;
			}
			catch(Exception ex)
			{
				ArtLog.E(ex.ToString());
				ArtLog.E("return false : tableName(" + tableName + "), ContentID(" + content.ContentID + ")");
				return false;
			}				
		}

		/// <summary>
		/// Builds, but does not run, one INSERT OR REPLACE statement per element of the JSON array
		/// and returns them concatenated; an empty array yields an empty string. Each element is
		/// cast to JObject, so a non-object element throws. A missing key gives a null token, which
		/// EscapeSql turns into null, and the concatenation then writes an empty quoted literal.
		/// </summary>
		internal string GetCommandUpdateDefaultContent(JToken ja)
		{
			StringBuilder sb = new StringBuilder();
			String command = string.Empty;

			foreach (JObject item in ja)
            {
				// Width and height are the only columns written from parsed numbers; every other
				// column is copied from the token's text.
				UInt32 imageWidth, imageHeight;
				NumericUtil.TryParse(item["ImageWidth"]?.ToString(), out imageWidth);
				NumericUtil.TryParse(item["ImageHeight"]?.ToString(), out imageHeight);
				// On a Frame device with an FHD panel, preinstalled items (PreInstalled text "1")
				// are forced to 1920x1080 whatever the JSON says. For example, an entry listed as
				// 3840x2160 is stored as 1920x1080.
				if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame && PanelInfo.CurrentResolution == PanelInfo.Resolution.FHD)
				{
					if (item["PreInstalled"]?.ToString() == "1")
					{
						imageWidth = 1920;
						imageHeight = 1080;
					}
				}
				
				// The column list has RawData before ServerUpdated, and the values below follow
				// the same order. Keep this pairing in mind before reordering either list.
				command = @"INSERT OR REPLACE INTO Content ( " + 
                    "ContentID, FileType, FileSize, DefaultLandscapeMat, " + 
                    "Deleted, ContentVersion, ArtistID, ArtistName, ArtworkTitle, " + 
                    "Description, PreInstalled, BillingProductInfo, BillingTitle, BillingPrice, " +
                    "BillingDisplayPrice, BillingCurrency, BillingDisplayCurrency, CPID, MasterKeyID, " + 
                    "ContentsKey, URL, LargeThumbnailURL, SmallThumbnailURL, ImageCRC32, " + 
                    "LargeThumbnailCRC32, SmallThumbnailCRC32, ContentType, ImagePhotoDate, ImageWidth, " + 
                    "ImageHeight, CPThumbnailURL, RawData, ServerUpdated, Tags, " + 
                    "DefaultPortraitMat, AppID, Attribute, UseWallpaper, UseFrame, " +
                    "UseNetwork, UseVideo, BixbyName, SourceStorage, SourceID, RootAttribute, DefaultThumbnail, PageID, PageVersion)" + 
					" VALUES (" +
					"\"" + EscapeSql(item["ContentID"]) + "\", " +
					"\"" + EscapeSql(item["FileType"]) + "\", " +
					"\"" + EscapeSql(item["FileSize"]) + "\", " +
					"\"" + EscapeSql(item["DefaultLandscapeMat"]) + "\", " +
                	"\"" + EscapeSql(item["Deleted"]) + "\", " +
                    "\"" + EscapeSql(item["ContentVersion"]) + "\", " +
                    "\"" + EscapeSql(item["ArtistID"]) + "\", " +
                    "\"" + EscapeSql(item["ArtistName"]) + "\", " +
                    "\"" + EscapeSql(item["ArtworkTitle"]) + "\", " +
                    "\"" + EscapeSql(item["Description"]) + "\", " +
                    "\"" + EscapeSql(item["PreInstalled"]) + "\", " +
					"\"" + EscapeSql(item["BillingProductInfo"]) + "\", " + 
					"\"" + EscapeSql(item["BillingTitle"]) + "\", " + 
					"\"" + EscapeSql(item["BillingPrice"]) + "\", " + 
					"\"" + EscapeSql(item["BillingDisplayPrice"]) + "\", " + 
					"\"" + EscapeSql(item["BillingCurrency"]) + "\", " + 
					"\"" + EscapeSql(item["BillingDisplayCurrency"]) + "\", " + 	                    
                    "\"" + EscapeSql(item["CPID"]) + "\", " +
                    "\"" + EscapeSql(item["MasterKeyID"]) + "\", " +
                    "\"" + EscapeSql(item["ContentsKey"]) + "\", " +
                    "\"" + EscapeSql(item["URL"]) + "\", " +
                    "\"" + EscapeSql(item["LargeThumbnailURL"]) + "\", " +
                    "\"" + EscapeSql(item["SmallThumbnailURL"]) + "\", " +
                    "\"" + EscapeSql(item["ImageCRC32"]) + "\", " +
                    "\"" + EscapeSql(item["LargeThumbnailCRC32"]) + "\", " +
                    "\"" + EscapeSql(item["SmallThumbnailCRC32"]) + "\", " +
                    "\"" + EscapeSql(item["ContentType"]) + "\", " +
                    "\"" +  EscapeSql(item["ImagePhotoDate"]) + "\", " +
                    "\"" + imageWidth.ToString() + "\", " +
                    "\"" + imageHeight.ToString() + "\", " +
                    "\"" + EscapeSql(item["CPThumbnailURL"]) + "\", " +
                    "\"" + EscapeSql(item["RawData"]) + "\", " +
                    "\"" + EscapeSql(item["ServerUpdated"]) + "\", " +
                    "\"" + EscapeSql(item["Tags"]) + "\", " +
                    "\"" + EscapeSql(item["DefaultPortraitMat"]) + "\", " +
                    "\"" + EscapeSql(item["AppID"]) + "\", " +
                    "\"" + EscapeSql(item["Attribute"]) + "\", " +
                    "\"" + EscapeSql(item["UseWallpaper"]) + "\", " +
                    "\"" + EscapeSql(item["UseFrame"]) + "\", " +
                    "\"" + EscapeSql(item["UseNetwork"]) + "\", " +
                    "\"" + EscapeSql(item["UseVideo"]) + "\", " +
                    "\"" + EscapeSql(item["BixbyName"]) + "\", " +
                    "\"" + EscapeSql(item["SourceStorage"]) + "\", " +
                    "\"" + EscapeSql(item["SourceID"]) + "\", " +
                    "\"" + EscapeSql(item["RootAttribute"]) + "\", " +
                    "\"" + EscapeSql(item["DefaultThumbnail"]) + "\", " +
                    "\"" + EscapeSql(item["PageID"]) + "\", " +
                    "\"" + EscapeSql(item["PageVersion"]) + "\"" +
                    ");";

                // Statements are appended with no separator; each one already ends in ';', so the
                // result runs as a multi-statement script.
                sb.Append(command);
            }

			return sb.ToString();
		}
		
		/// <summary>
		/// Removes the content from tableName and also from ContentList, Recent and UserData in a
		/// single ExecuteDB call, so the related rows go with it. It returns false only when
		/// ExecuteDB reports failure.
		/// </summary>
		public bool DeleteContent(string contentID, string tableName = "Content")
		{
			var cmd = @"DELETE FROM " + tableName + " WHERE ContentID = \"" + EscapeSql(contentID) + "\"; " +
                      "DELETE FROM ContentList WHERE ContentID = \"" + EscapeSql(contentID) + "\"; " +
                      "DELETE FROM Recent WHERE ContentID = \"" + EscapeSql(contentID) + "\"; " +
                      "DELETE FROM UserData WHERE ContentID = \"" + EscapeSql(contentID) + "\";"; 

			ArtLog.I("command : " + cmd);

			if (!ExecuteDB(cmd))
			{
				ArtLog.E("Fail to delete record");
				return false;
			}

			return true;
		}

        /// <summary>
        /// Marks every listed ID as purchased and ANDs the results. One failure makes the whole
        /// call false, but the remaining IDs are still processed; an empty list returns true.
        /// </summary>
        internal bool SetUserAccountInfoList(List<UserAccountInfo> userAccountInfoList)
        {
            bool retSum = true;
            foreach(var info in userAccountInfoList)
            {
				bool ret = this.SetUserAccountInfo(info.ID);

                retSum &= ret;
				ArtLog.E(string.Format("result: {0} , info.ID: {1}", ret, info.ID));
            }
			ArtLog.E(string.Format("ret: {0}", retSum));

			return retSum;
        }

        /// <summary>
        /// Sets UserData.Purchased to "Y" for contentID. If GetContentItem finds the item already
        /// purchased, it returns true without touching the database. The broadcasts fire only when
        /// the write reports more than zero changed rows; a zero count returns false.
        /// </summary>
        internal bool SetUserAccountInfo(string contentID)
        {
			Content item;
			if (GetContentItem(out item, contentID) && item.Purchased == "Y")
			{
				ArtLog.E("Already updated " + contentID + " Purchased ! Y");
				return true;
			}

			// INSERT OR IGNORE makes sure a UserData row exists for the ID before the UPDATE runs,
			// which gives insert-or-update behaviour without a separate existence check.
			var cmd = "INSERT OR IGNORE INTO UserData (ContentID) VALUES (\"" + EscapeSql(contentID) + "\");" +
						"UPDATE UserData SET Purchased = \"" + "Y" + "\" " + 
						"WHERE ContentID = \"" + EscapeSql(contentID) + "\" ;";

			ArtLog.I(cmd ?? "");
			
			int changedRow;

			if (!ExecuteDB(cmd, out changedRow))
			{
				ArtLog.E ("Fail to Execute cmd");
				return false;
			}

			if(changedRow > 0)
            {
				// Checkout success is announced first. The image-added event needs the Content
				// row's matte types and dimensions, so it is sent only when an item was loaded
				// above.
				IoTServerControl.Instance.SendBroadcast(
                    MobileBroadcastEvent.GetBroadcastBuyCheckoutFinished(contentID, "SUCCESS"));
				
                if (item != null)
                IoTServerControl.Instance.SendBroadcast(
                    MobileBroadcastEvent.GetBroadcastImageAdded(
                        contentID, "MY-C0001",
                        item.MatteType,
                        item.PortraitMatteType,
                        item.ImageWidth.ToString(),
                        item.ImageHeight.ToString()
                    )
                );
				return true;
            }
        
			return false;
        }

		/// <summary>
		/// Clears URL on every row that is both preinstalled and server-updated. It returns true
		/// even when no row matched; the affected count is only logged.
		/// </summary>
		internal bool RemovePreinstallContentURL()
        {
			var cmd = "UPDATE Content " +
					"SET URL = \"" + string.Empty + "\" " +
					" WHERE PreInstalled = 1 " +
					"AND ServerUpdated = 1 ; "; 

			int row;
			if (!ExecuteDB(cmd, out row))
			{
				ArtLog.E("Fail to Execute cmd");
				return false;
			}
			ArtLog.E(string.Format("command :{0}, {1}", cmd, row));
			
			return true;
        }
		/// <summary>
		/// The LEFT JOIN keeps preinstalled content that has no UserData row yet, and the UserData
		/// columns come back null for it. "==" is SQLite's alias for "=".
		/// </summary>
		internal bool GetPreinstallContentList(out List<Content> list)
		{
			const string condition = "PreInstalled" + " ==  1" ;
			var cmd = "SELECT * " +
						"FROM Content LEFT JOIN UserData " +
						" USING(ContentID)" + 
						" WHERE " + condition + " ;"; 

			ArtLog.E("commandText: " + cmd);

			return GetContentListByCommand(out list, cmd);
		}

		/// <summary>
		/// Uses the same filter as GetPreinstallContentList but reads only ContentID from Content,
		/// without the UserData join.
		/// </summary>
		internal bool GetPreinstallContentIDList(out List<string> list)
		{
			const string condition = "PreInstalled" + " ==  1" ;
			var cmd = "SELECT ContentID " +
						"FROM Content " +
						 "WHERE " + condition + " ;"; 

			ArtLog.E("commandText: " + cmd);

			return GetStringListValueByCommand(out list, "ContentID", cmd);
		}

		/// <summary>
		/// Succeeds only when exactly one row in AllContentView carries this billing product ID.
		/// Zero or several matches return false with content set to null.
		/// </summary>
		internal bool GetContentByBillingID(out Content content, string orderItemID)
		{
			const string TableName = "AllContentView";

			var cmd = "SELECT * FROM " + TableName +
				" WHERE BillingProductInfo = \"" + EscapeSql(orderItemID) + "\" ;";

			ArtLog.I(cmd);
			
			List<Content> list;
			if (GetContentListByCommand(out list, cmd) && list.Count == 1)
			{
				content = list[0];
				return true;
			}
			
			content = null;
			return false;
		}

        /// <summary>
        /// Checks the ID against AllContentView together with the visibility filter from
        /// GetContentListCondition. A deleted, migrated or otherwise filtered-out item therefore
        /// finds no row, even when its Content row is present.
        /// </summary>
        internal bool IsValidContentID(string contentID)
        {
			const string TableName = "AllContentView";

			var cmd = "SELECT * FROM " + TableName +
					" WHERE ContentID = " + "\"" + EscapeSql(contentID) + "\"" + " " +
					"AND " + this.GetContentListCondition(TableName) +
					" ;"; 

			return this.IsExistContentID(contentID, cmd);
        }
		
		/// <summary>
		/// contentType is written as a quoted string, so 3 becomes ContentType = "3", matching how
		/// the insert methods store the enum's integer value.
		/// </summary>
		internal bool GetContentsByContentType(out List<Content> list, int contentType)
		{
			const string TableName = "AllContentView";

			var cmd = "SELECT * " +
				"FROM " + TableName +
				string.Format(" WHERE {0} = \"{1}\";", DBDefine.FieldName.ContentTable.ContentType, contentType);

			ArtLog.E ("commandText: " + cmd);

			return GetContentListByCommand(out list, cmd);
		}
		
		/// <summary>
		/// Updates only AppID and UseNetwork (stored as 1 or 0) for one content row. Unlike
		/// AddContentItem, it logs exceptions and then rethrows them, so callers must handle them.
		/// </summary>
		internal bool UpdateAmbientContent(string contentID, string appID, bool useNetwork)
        {
			const string TableName = "Content";

			try
			{	
				var cmd = "UPDATE " + TableName +
						" SET " + DBDefine.FieldName.ContentTable.AppID + " = " + "\"" + EscapeSql(appID) + "\"" + 
						string.Format(", {0} = \"{1}\"", DBDefine.FieldName.ContentTable.UseNetwork, (useNetwork ? 1 : 0)) + 
						" WHERE ContentID = " + "\"" + EscapeSql(contentID) + "\" ;";

				if (!ExecuteDB(cmd))
				{
					ArtLog.E ("Fail to Execute cmd");
					return false;
				}
			}
			catch (Exception ex)
			{
				ArtLog.E (contentID + "/"  + ex.ToString());
				throw ex; 
			}

			return true;
        }

		/// <summary>
		/// Records launchedTime as the text of UserData.ExecutionTime, creating the UserData row
		/// first if it is absent. GetContentsByCategory sorts on a column of the same name.
		/// </summary>
		internal bool UpdateContentExecutionTime(string contentID, string launchedTime)
		{
			try
			{	
				var cmd = "INSERT OR IGNORE INTO UserData (ContentID) VALUES (\"" + EscapeSql(contentID) + "\");" +
							"UPDATE UserData SET ExecutionTime = \"" + EscapeSql(launchedTime) + "\" WHERE ContentID = \"" + EscapeSql(contentID) + "\" ;";

				ArtLog.I("excutionTime :" + cmd);

				if (!ExecuteDB(cmd))
				{
					ArtLog.E ("Fail to Execute cmd");
					return false;
				}
			}
			catch (Exception ex)
			{
				ArtLog.E (contentID + "/"  + ex.ToString());
				throw ex; 
			}

			return true;
		}
		
		/// <summary>
		/// Refreshes the server-supplied columns of an existing Content row, identified by the
		/// contentID argument rather than content.ContentID. Columns left out of the SET list keep
		/// their stored values, for example billing fields, matte types, AppID, ArtistID,
		/// ServerUpdated, thumbnail CRCs and the page fields. The statement runs through
		/// ExecuteDBWithRetry, and any exception becomes a false return.
		/// </summary>
		internal bool UpdateAmbientContentAfterServerSync(string contentID, Content content)
		{
			try
			{
				var cmd = "UPDATE Content" + 
						" SET " +
						"  FileSize = " + "\"" + EscapeSql(content.FileSize) + "\", " +
                    	"ContentVersion = " + "\"" + EscapeSql(content.ContentVersion) + "\", " +
                    	"ArtistName = " + "\"" + EscapeSql(content.ArtistName) + "\", " +
						"ArtworkTitle = " + "\"" + EscapeSql(content.Title) + "\", " +
                    	"Description = " + "\"" + EscapeSql(content.Description) + "\"" +
						string.Format(", {0} = \"{1}\"", DBDefine.FieldName.ContentTable.PreInstalled, (content.PreInstalled ? 1 : 0)) +
						", MasterKeyID = " + "\"" + EscapeSql(content.MasterKeyID) + "\", " +
                    	"ContentsKey = " + "\"" + EscapeSql(content.ContentKey) + "\", " +
                    	"URL = " + "\"" + EscapeSql(content.Url) + "\", " +
                    	"LargeThumbnailURL = " + "\"" + EscapeSql(content.LargeThumbnailUrl) + "\", " +
                    	"SmallThumbnailURL = " + "\"" + EscapeSql(content.SmallThumbnailUrl) + "\"" + 
						string.Format(", {0} = \"{1}\"", DBDefine.FieldName.ContentTable.ImageCRC32, content.ImageCRC32) +
						string.Format(", {0} = \"{1}\"", DBDefine.FieldName.ContentTable.ContentType, (int)content.ContentType) +
                    	", ImagePhotoDate = " + "\"" + EscapeSql(content.ImagePhotoDate) + "\"" +
						", Tags = " + "\"" + EscapeSql(content.Tags == null ? string.Empty : string.Join(",", content.Tags)) + "\"" +
						", Attribute = " + "\"" + EscapeSql(content.Attribute == null ? string.Empty : string.Join(",", content.Attribute)) + "\"" +
						string.Format(", {0} = \"{1}\"", DBDefine.FieldName.ContentTable.UseWallpaper, (content.UseWallPaper ? 1 : 0)) +
						string.Format(", {0} = \"{1}\"", DBDefine.FieldName.ContentTable.UseFrame, (content.UseFrame ? 1 : 0)) +
						string.Format(", {0} = \"{1}\"", DBDefine.FieldName.ContentTable.UseVideo, (content.UseVideo ? 1 : 0)) +
						string.Format(", {0} = \"{1}\"", DBDefine.FieldName.ContentTable.UseNetwork, (content.UseNetwork ? 1 : 0)) +
						", BixbyName = \"" + EscapeSql(content.BixbyName) + "\"" +
						", SourceStorage = \"" + EscapeSql(content.SourceStorage) + "\"" +
						", SourceID = \"" + EscapeSql(content.SourceID) + "\"" +
						", RootAttribute = \"" + EscapeSql(content.RootAttribute == null ? string.Empty : string.Join(",", content.RootAttribute)) + "\"" +
						" WHERE ContentID = " + "\"" + EscapeSql(contentID) + "\" ;";

				return this.ExecuteDBWithRetry(cmd);
			}
			catch (Exception ex)
			{
				ArtLog.E(ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Returns a WHERE fragment, not a full query. A row qualifies when its billing product or
		/// its price is empty, when Purchased is "Y", or when it is a LiveStory. Purchased is a
		/// UserData column, so the fragment only works against a source that exposes it.
		/// </summary>
		internal string GetValidFavoriteCondition()
		{
			return "((" + DBDefine.FieldName.ContentTable.BillingProductInfo + " = " + "\"\" OR " + DBDefine.FieldName.ContentTable.BillingPrice + " = " + "\"\"" + ") OR " + 
					"(Purchased = \"Y\") OR (" + DBDefine.FieldName.ContentTable.ContentType + " = \"" + ((int)ContentTypes.LiveStory).ToString() + "\"))";
		}

		/// <summary>
		/// Does a substring match on the comma-joined Tags text, so "sea" also matches a row tagged
		/// "seaside". The term is escaped for single quotes because this LIKE literal is
		/// single-quoted.
		/// </summary>
		internal bool GetContentsByMood(out List<Content> list, string tags)
		{			
			const string TableName = "AllContentView";

			var cmd = "SELECT * " +
						"FROM " + TableName +
						" WHERE Tags LIKE '%" + EscapeSql(tags, '\'') + "%';"; 

			ArtLog.E("commandText: " + cmd);

			return GetContentListByCommand(out list, cmd);
		}
		
		/// <summary>
		/// Does a substring match on RootAttribute, with the newest ExecutionTime first.
		/// </summary>
		internal bool GetContentsByCategory(out List<Content> list, string category)
		{			
			const string TableName = "AllContentView";

			var cmd = "SELECT * " +
						"FROM " + TableName +
						" WHERE RootAttribute LIKE '%" + EscapeSql(category, '\'') + "%'" +
						" ORDER BY ExecutionTime DESC;"; 

			ArtLog.E("commandText: " + cmd);

			return GetContentListByCommand(out list, cmd);
		}

		/// <summary>
		/// Requires an exact match on BixbyName, using the double-quoted literal form.
		/// </summary>
		internal bool GetContentsByGroupName(out List<Content> list, string bixbyName)
		{			
			const string TableName = "AllContentView";

			var cmd = "SELECT * " +
						"FROM " + TableName +
						" WHERE BixbyName = " + "\"" + EscapeSql(bixbyName) + "\"" +
						";"; 

			ArtLog.E("commandText: " + cmd);

			return GetContentListByCommand(out list, cmd);
		}

		/// <summary>
		/// Returns an exact ContentID match as a list, unlike GetContentByBillingID, which insists
		/// on exactly one row.
		/// </summary>
		internal bool GetContentsByContentId(out List<Content> list, string contentId)
		{			
			const string TableName = "AllContentView";

			var cmd = "SELECT * " +
						"FROM " + TableName +
						" WHERE ContentID = " + "\"" + EscapeSql(contentId) + "\"" +
						";"; 

			ArtLog.E("commandText: " + cmd);

			return GetContentListByCommand(out list, cmd);
		}


		/// <summary>
		/// Does a substring match on Attribute, escaped for the single-quoted LIKE literal.
		/// </summary>
		internal bool GetContentsByAttribute(out List<Content> list, string attribute)
		{
			const string TableName = "AllContentView";

			var cmd = "SELECT * " +
						"FROM " + TableName +
						" WHERE Attribute LIKE '%" + EscapeSql(attribute, '\'') + "%';"; 

			ArtLog.E("commandText: " + cmd);

			return GetContentListByCommand(out list, cmd);
		}

		/// <summary>
		/// Returns the first row whose Attribute contains "userdefinedbg". There is no ORDER BY, so
		/// SQLite decides which matching row comes first.
		/// </summary>
		internal bool GetCustomBGContentID(out string contentID)
		{
			const string TableName = "AllContentView";

			var cmd = "SELECT ContentID FROM " + TableName +
						" WHERE Attribute LIKE '%userdefinedbg%' LIMIT 1;"; 

			ArtLog.E("commandText: " + cmd);

			return GetStringValueByCommand(out contentID, "ContentID", cmd);
		}

		/// <summary>
		/// Doubles each occurrence of quote so the value can sit inside a literal delimited by that
		/// same character; for example, Say "hi" becomes Say ""hi"". Null input gives null, which
		/// string concatenation writes as nothing, so a null field ends up as the empty literal "".
		/// </summary>
		private static string EscapeSql(object value, char quote = '"')
		{
			return value?.ToString()?.Replace(quote.ToString(), new string(quote, 2));
		}
	}
}
