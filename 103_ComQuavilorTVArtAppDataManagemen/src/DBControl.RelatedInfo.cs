/*
 * Reads and writes the RelatedInfo table, which links a parent ID and type to related items with a
 * name, URL, thumbnail and version. Each reader maps rows through ParseRelatedInfo, which also
 * derives a local thumbnail path. UpdateRelatedInfoList loads every stored row first and writes
 * only items that are new or whose version changed. The writes run inside a TransactionScope.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Transactions;
using ArtAppTextResources;


namespace Com.Quavilor.TV.ArtApp.DataManagement
{
	internal partial class DBControl
	{
		internal bool GetRelatedContents (out List<string> list, string parentID, ContentDefine.RelatedContentType parentType)
		{
			// The list is created before the query, so on failure callers get an empty or partial
			// list together with false.
			list = new List<string> ();
			try
			{
				string commandText = "SELECT * FROM RelatedInfo WHERE ParentID = " + ToSqlTextLiteral (parentID) + " AND ParentType = " + ((int)parentType).ToString () + " ;";
				ArtLog.I("commandText: " + commandText);
				using (SqliteCommand command = new SqliteCommand (commandText, connection))
				{
					
					using (SqliteDataReader reader = command.ExecuteReader ( ) )
					{
						while (reader.Read ())
						{
							string id = reader["ID"]?.ToString ();
							
							list.Add (id);
						}
					}
				}
			}
			catch (Exception e)
			{
				ArtLog.E(e.ToString ());
				return false;
			}
			return true;
		}
		
		internal bool GetRelatedContent (out RelatedInfo relatedInfo, string ID)
		{
			// When no row matches, the method still returns true with a default RelatedInfo.
			relatedInfo = new RelatedInfo();
			try
			{
				string commandText = "SELECT * FROM RelatedInfo WHERE ID = " + ToSqlTextLiteral (ID) + ";";
				
				ArtLog.I("commandText: " + commandText);
				using (SqliteCommand command = new SqliteCommand (commandText, connection))
				{
					
					using (SqliteDataReader reader = command.ExecuteReader ( ) )
					{
						if (reader.Read ( ) )
						{
							ParseRelatedInfo (out relatedInfo, reader);
							ArtLog.I(string.Format("ParentID:{0} , {1} , ID:{2} , {3},{4},{5} ",
								relatedInfo.ParentID, relatedInfo.ParentType, relatedInfo.ID,
									relatedInfo.Name, relatedInfo.Url, relatedInfo.ThumbnailURL));
						}

					}
				}
			}
			catch (Exception e)
			{
				ArtLog.E(e.ToString ());
				return false;
			}
			return true;
		}
		
		internal bool GetAllRelatedInfoListByCommand(out List<RelatedInfo> list)
		{
			list = new List<RelatedInfo>();
			try
			{
				string commandText = "SELECT * FROM RelatedInfo ;";

				ArtLog.I("commandText: " + commandText);
				using (SqliteCommand command = new SqliteCommand (commandText, connection))
				{
					
					using (SqliteDataReader reader = command.ExecuteReader ( ) )
					{
						while (reader.Read ( ) )
						{
							RelatedInfo relatedInfo;
							// ParseRelatedInfo swallows its own errors, so a bad row is added
							// half-filled rather than stopping the loop.
							ParseRelatedInfo (out relatedInfo, reader);
							list.Add (relatedInfo);
						}
						ArtLog.I("ParseRelatedInfo count : " + list.Count.ToString ());
					}
				}
			}
			catch (Exception e)
			{
				ArtLog.E(e.ToString ());
				return false;
			}
			return true;
		}
		
		private void ParseRelatedInfo (out RelatedInfo item, SqliteDataReader reader)
		{
			item = new RelatedInfo ();
			try
			{
				item.ParentID = reader["ParentID"]?.ToString ();
				
				int ParentType;
				// Unlike the other columns, ParentType uses a plain ToString, so a missing column
				// throws and leaves the item with only ParentID set.
				NumericUtil.TryParse (reader["ParentType"].ToString (), out ParentType);
				item.ParentType = (ContentDefine.RelatedContentType)ParentType;
				
				item.ID = reader["ID"]?.ToString ();
				item.Type = reader["Type"]?.ToString ();
				item.Version = reader["Version"]?.ToString ();
				
				item.Name = reader["Name"]?.ToString ();
				item.Url = reader["Url"]?.ToString ();
		
				item.ThumbnailURL = reader["Thumbnail"]?.ToString ();
				if(!string.IsNullOrEmpty (item.ThumbnailURL))
				{
					// The file name after the last slash is prefixed with the item ID; ID A1 with
					// URL .../img/x.jpg gives the download directory plus A1x.jpg.
					item.ThumbnailPath = (Config.Path.DownloadThumbnailContentDirectory + item.ID + item.ThumbnailURL.Substring(item.ThumbnailURL.LastIndexOf ("/") + 1));
				}
				
				ArtLog.I(string.Format("ParentID:{0} , {1} , ID:{2} , {3},{4},{5} ",
					item.ParentID, item.ParentType, item.ID,
						item.Name, item.Url, item.ThumbnailURL));
				

			}
			catch (Exception e)
			{	
				ArtLog.E(e.ToString ());
			}
		}
		#region UpdateList
		internal bool UpdateRelatedInfoList (List<RelatedInfo> list, string categoryVersion)
		{
			try
			{
				// An empty or null list counts as failure and writes nothing.
				if(list == null || list.Count == 0)
				{
					ArtLog.I("list is null or Count is 0");
					return false;
				}

				// If this read fails, isSuccess is false and every incoming item is written.
				bool isSuccess = GetAllRelatedInfoListByCommand(out var currentContentList);
				bool execution4 = true;
				TimeSpan dbExecTimeout = new TimeSpan(0, 2, 0);
				using (TransactionScope Transaction = new TransactionScope (TransactionScopeOption.Required, dbExecTimeout))
				{
					
					ArtLog.E("UpdateContentList TransactionScope+");

					foreach (RelatedInfo item  in list)
					{
						// A stored row matches on both ID and ParentID; the same ID under another
						// parent is a separate row.
						RelatedInfo listRelatedContent = currentContentList?.Find ( (x) => { return x.ID == item.ID && x.ParentID == item.ParentID;}) ;
						if(isSuccess && listRelatedContent != null && listRelatedContent.Version == item.Version )
						{
							ArtLog.E("skip! ID: " + item.ID + " , ParentID: " + item.ParentID);
						}
						else
						{
							
							// INSERT OR REPLACE overwrites a row that collides on the table's
							// unique key; ParentType is written as its integer value.
							string commandText =
								"INSERT or REPLACE INTO RelatedInfo "+
								"( ParentID, ParentType, ID, Type, Version, Name, Url, Thumbnail, CategoryVersion) "+
								"VALUES(" +
								ToSqlTextLiteral (item.ParentID) + ", "+
								"\"" + ((int)item.ParentType).ToString () + "\", " +
								ToSqlTextLiteral (item.ID) + ", "+
								ToSqlTextLiteral (item.Type) + ", " +
								ToSqlTextLiteral (item.Version) + ", "+
								ToSqlTextLiteral (item.Name) + ", "+
								ToSqlTextLiteral (item.Url) + ", "+
								ToSqlTextLiteral (item.ThumbnailURL) + ", "+
								ToSqlTextLiteral (categoryVersion) + ");";

							ArtLog.E("ExecuteDB! ID: " + item.ID + " , ParentID: " + commandText);
							// A failed write only clears execution4; the loop continues and the
							// scope is still completed.
							execution4 &= ExecuteDB (commandText);

						}
					}

					// Transaction complete
					Transaction.Complete();
					ArtLog.E("UpdateContentList TransactionScope-");
					return execution4;
				}

			}
			catch (Exception e)
			{
				ArtLog.E("error!!! " + e.ToString());
				// Unlike the readers, this method rethrows after logging.
				throw e;
			}
		}
		#endregion

	}
}
