/*
 * Reads and writes rows of the ContentList table, each linking a ContentID to a category with a
 * parent, type, order and version. Reads run a caller-supplied SELECT on connection and map each
 * row into a ContentList object. Writes build INSERT OR REPLACE statements, either executed for
 * one item or returned as a script built from a JSON array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.Common;

using Mono.Data.Sqlite;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
	internal partial class DBControl 
	{
		/// <summary>
		/// Runs commandText directly on connection and parses every returned row. Any exception is
		/// logged and yields false with list set to null, so callers must check the return value
		/// before using list. The using blocks dispose the command and reader before the count is
		/// logged.
		/// </summary>
		internal bool GetContentListListByCommand(out List<ContentList> list, string commandText)
		{
			try
			{
				ArtLog.I("commandText:" + commandText);

				using (var cmd = new SqliteCommand (commandText, connection))
				{
					using (var reader = cmd.ExecuteReader ())
					{
						ParseContentList(out list, reader);
					}
				}

				ArtLog.I("categories count : " + list.Count.ToString());	
				return true;			
			}
			catch (Exception ex)
			{
				ArtLog.E (commandText + "/" + ex.ToString());
			}

			list = null;
			return false;
		}

		/// <summary>
		/// Columns are read by name, so the query must return every column read here, or the
		/// reader's indexer throws. NULL values arrive as DBNull, whose text is empty, so those
		/// string fields become empty strings rather than null.
		/// </summary>
		private void ParseContentList(out List<ContentList> list, SqliteDataReader reader)
		{
			list = new List<ContentList> ();

			while (reader.Read ())
			{
				var item = new ContentList();

				Int32 ID;
				NumericUtil.TryParse (reader["ID"]?.ToString(), out ID);
				item.CategoryID    		= reader["CategoryID"]?.ToString();
				item.ParentID      		= reader["ParentID"]?.ToString();
				item.CategoryType  		= reader["CategoryType"]?.ToString();
				item.ContentID     		= reader["ContentID"]?.ToString();
				Int32 contentOrder;
				// ContentOrder is stored as text in the query result and converted here through
				// NumericUtil.TryParse.
				NumericUtil.TryParse (reader["ContentOrder"]?.ToString(), out contentOrder);
				item.ContentOrder  		= contentOrder;
				item.SubCategoryType 	= reader["SubCategoryType"]?.ToString();
				item.DynamicType 		= reader["DynamicType"]?.ToString();
				item.CategoryVersion	= reader["CategoryVersion"]?.ToString();

				ArtLog.I (" CategoryID : " + item.CategoryID + ", ParentID : " + item.ParentID + 
					", CategoryType : " + item.CategoryType + ", ContentID : " + item.ContentID);

				list.Add(item);
			}

			ArtLog.I("ParseArtContentList count : " + list.Count.ToString());
		}

		/// <summary>
		/// Like GetCommandUpdateDefaultContent, this only builds the script: one INSERT OR REPLACE
		/// per JSON object, separated by a space. An empty array gives an empty string, and a
		/// non-object element throws on the JObject cast.
		/// </summary>
		internal string GetCommandUpdateDefaultContentList(JToken ja)
		{
			StringBuilder sb = new StringBuilder();
			String command = string.Empty;

			foreach (JObject item in ja)
            {
				command = @"INSERT OR REPLACE INTO ContentList ( " + 
                    "CategoryID, ParentID, CategoryType, ContentID, ContentOrder, " + 
                    "SubCategoryType, DynamicType, CategoryVersion)" + 
					" VALUES (" +
					"\"" + EscapeSql(item["CategoryID"]) + "\", " +
					"\"" + EscapeSql(item["ParentID"]) + "\", " +
					"\"" + EscapeSql(item["CategoryType"]) + "\", " +
					"\"" + EscapeSql(item["ContentID"]) + "\", " +
                	"\"" + EscapeSql(item["ContentOrder"]) + "\", " +
                    "\"" + EscapeSql(item["SubCategoryType"]) + "\", " +
                    "\"" + EscapeSql(item["DynamicType"])  + "\", " + 
                    "\"" + EscapeSql(item["CategoryVersion"]) + "\");";

                sb.Append(command + " ");
            }

			return sb.ToString();
		}

		/// <summary>
		/// Single-row counterpart of GetCommandUpdateDefaultContentList. ContentOrder is written
		/// straight from the int, while the other fields pass through EscapeSql. INSERT OR REPLACE
		/// deletes any existing row that conflicts under the table's unique constraints before
		/// inserting the new one.
		/// </summary>
		private string MakeContentListCommand(ContentList contentListItem)
		{
			var cmd = @"INSERT OR REPLACE INTO ContentList ( " + 
                "CategoryID, ParentID, CategoryType, ContentID, ContentOrder, " + 
                "SubCategoryType, DynamicType, CategoryVersion)" + 
				" VALUES(" +
				"\"" + EscapeSql(contentListItem.CategoryID) + "\", " +
				"\"" + EscapeSql(contentListItem.ParentID) + "\", " +
				"\"" + EscapeSql(contentListItem.CategoryType) + "\", " +
				"\"" + EscapeSql(contentListItem.ContentID) + "\", " +
                "\"" + contentListItem.ContentOrder.ToString()  + "\", " +
                "\"" + EscapeSql(contentListItem.SubCategoryType) + "\", " + 
				"\"" + EscapeSql(contentListItem.DynamicType) + "\", " + 
                "\"" + EscapeSql(contentListItem.CategoryVersion) + "\"); ";

			return cmd;
		}

		/// <summary>
		/// Null input returns false without logging. Otherwise the statement runs through
		/// ExecuteDB, and a failure is logged and returned as false.
		/// </summary>
		internal bool AddContentListItem(ContentList contentListItem)
		{
			if (contentListItem == null)
			{
				return false;
			}
			ArtLog.I("AddContentList : " + contentListItem.ContentID);
			var cmd = this.MakeContentListCommand(contentListItem);

			if (!ExecuteDB(cmd))
			{
				ArtLog.E ("Fail to update record\n");
				return false;
			}

			return true;
		}
	}
}
