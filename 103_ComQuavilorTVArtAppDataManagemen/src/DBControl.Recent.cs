/*
 * Keeps the Recent table of recently viewed contents, ordered by a SelectedOrder counter.
 * UpdateRecentContent inserts a row when none matches and then sets that row's SelectedOrder to
 * the current maximum plus one, so it sorts first. The list readers join Recent with
 * AllContentView and return rows newest first. The string-list reader also trims the table to
 * twenty entries through DataRecent. The delete helpers remove rows by row ID, category, content
 * or a fixed affiliation, each through ExecuteDB.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
	internal partial class DBControl
	{
		internal bool GetRecentItemByID(out Recent recentContent, string ID)
		{
			recentContent = null;
			string commandText;
			
			// The two default fullscreen IDs have no Recent row; a FrameTV entry is built from
			// DataFullScreen's default frame under the default category.
			if(ID == DataFullScreen.DefaultFullScreenContentID || ID== DataFullScreen.DisneyDefaultFullScreenContentID)
			{
				Content content;
				Category category;
				DataFullScreen.Instance.GetDefaultFrameFullscreen (out content, out category);
				recentContent = new Recent (ID, content, DataFullScreen.DefaultFullScreenCategoryID, (int)FullScreenType.FrameTV);
				return true;
			}
			commandText = "SELECT * FROM Recent WHERE ID = " + ToSqlTextLiteral (ID) + " ;";
			
			ArtLog.I("commandText: " + commandText);
			// Only the first matching row is parsed.
			return GetRecentByCommand(out recentContent, commandText);
		}
		
		internal bool GetRecentByCommand (out Recent recent, string commandText)
		{
			recent = null;
			try
			{
				
				using (SqliteCommand command = new SqliteCommand (commandText, connection))
				{
	
					using (SqliteDataReader reader = command.ExecuteReader ())
					{
						if (reader.Read ( ) )
						{
							if(ParseRecentItem (out recent, reader))
								return true;
						}
					}
				}
			} catch (Exception e) {
				ArtLog.E(commandText + "/" + e.ToString ());
			}
			
			return false;
		}
		
		private bool ParseRecentItem (out Recent recentContent, SqliteDataReader reader)
		{
			recentContent = null;
			try
			{
				string ID;
				ID = reader["ID"]?.ToString ();
				int id;
				// The row ID is passed through NumericUtil.TryParse and stored back as the string
				// of the parsed int.
				NumericUtil.TryParse (ID, out id);
				string contentID = reader["ContentID"]?.ToString ();
				
				string affiliationID = reader["AffiliationID"]?.ToString ();
				int fullscreenType;
				NumericUtil.TryParse (reader["FullscreenType"]?.ToString (), out fullscreenType);
				Content content;
				// The content lookup result is not checked, so the Recent may hold whatever
				// GetContentItem returned for an unknown ID.
				DataContent.Instance.GetContentItem (out content, contentID);
				recentContent = new Recent(id.ToString (), content, affiliationID, fullscreenType);
				return true;
			}
			catch (Exception e)
			{
				ArtLog.E(e.ToString ());
			}
			return false;
		}
		internal bool UpdateRecentContent(string contentID, string affiliationID, int type)
		{
			string commandText = string.Empty;
			ArtLog.E ("Update Recent Content. ContentID : " + contentID + ", AffiliationID : " + affiliationID + ", type : " + type.ToString());
			switch(type)
			{
				// Wallpaper and PhotoGalleryAnyView rows are keyed by ContentID among non-FrameTV
				// rows: a second view of the same content updates its affiliation and order
				// instead of adding a row.
				case (int)FullScreenType.Wallpaper: case (int)FullScreenType.PhotoGalleryAnyView:
					commandText += "INSERT INTO Recent (\"ContentID\", \"AffiliationID\", \"FullscreenType\") "
						+ "SELECT " + ToSqlTextLiteral (contentID) + ", " + ToSqlTextLiteral (affiliationID) + ", \"" + type.ToString () + "\" "
						+ "WHERE NOT EXISTS (SELECT * FROM Recent " +
							"WHERE (\"ContentID\" =  " + ToSqlTextLiteral (contentID) + " " +
								"AND NOT \"FullscreenType\" = \" " + ((int)FullScreenType.FrameTV).ToString () + "\")); ";
	
					// MAX(SelectedOrder) + 1 is computed across the whole table, so the touched
					// row moves to the top; for example, a maximum of 41 gives 42.
					commandText += "UPDATE Recent " +
						"SET " + "\"AffiliationID\" =  " + ToSqlTextLiteral (affiliationID) + ", SelectedOrder = (SELECT MAX(\"SelectedOrder\") + 1 FROM Recent) "+
						"WHERE (\"ContentID\" =  " + ToSqlTextLiteral (contentID) + " AND NOT (\"FullscreenType\" = \" " + ((int)FullScreenType.FrameTV).ToString ()+ "\")); ";
					break;
				// FrameTV rows are keyed by AffiliationID instead, keeping one FrameTV row per
				// affiliation whose ContentID is replaced by the latest one.
				case (int)FullScreenType.FrameTV:
					commandText += "INSERT INTO Recent (\"ContentID\", \"AffiliationID\", \"FullscreenType\") "
						+ "SELECT " + ToSqlTextLiteral (contentID) + ", " + ToSqlTextLiteral (affiliationID) + ", \"" + type.ToString () + "\" "
						+ "WHERE NOT EXISTS (SELECT * FROM Recent " + "WHERE (\"AffiliationID\" =  " + ToSqlTextLiteral (affiliationID) + " " +
							 "AND \"FullscreenType\" = \"" + ((int)FullScreenType.FrameTV).ToString () + "\")); ";
	
					commandText += "UPDATE Recent "+
						"SET " + "\"ContentID\" =  " + ToSqlTextLiteral (contentID) + ", SelectedOrder = (SELECT MAX(\"SelectedOrder\") + 1 FROM Recent) " +
						"WHERE (\"AffiliationID\" =  " + ToSqlTextLiteral (affiliationID) + " "+
							"AND \"FullscreenType\" = \" " + type.ToString () + "\"); ";
					break;
				default :
					// For any other type the command stays empty and ExecuteDB receives an empty
					// string.
					ArtLog.E(type.ToString ());
					break;
			}
			
			ArtLog.I("command : " + commandText);
			return ExecuteDB (commandText);
		}

		internal bool GetRecentContentList(out List<Content> list, int limit = 20)
		{
			string commandText=
				"SELECT * FROM Recent JOIN AllContentView " +
					" USING(ContentID) WHERE " + GetContentListCondition ("AllContentView" ) +
					" ORDER BY SelectedOrder desc LIMIT " + limit.ToString () + " ;";
			
			ArtLog.I(commandText);
			return GetContentListByCommand(out list, commandText);
		}

		
		internal bool GetRecentContentList(out List<string> list)
		{
			//14.04.04 story #3993
			//삭제된 카테고리는 최근봤어요를 보여주지 않는다.
			string commandText =
				"SELECT Recent.ID, Recent.SelectedOrder FROM Recent "+
				"JOIN AllContentView ON Recent.ContentID = AllContentView.ContentID " +
				"LEFT JOIN Category ON Recent.AffiliationID = Category.CategoryID " +
				"WHERE " + GetContentListCondition ("AllContentView" ) +
					" AND (Category.Deleted != 1 OR Recent.AffiliationID == \"\") " +
				"UNION " +
				"SELECT Recent.ID, Recent.SelectedOrder FROM Recent " +
				"JOIN AllContentView ON Recent.ContentID = AllContentView.ContentID " +
				"WHERE " + GetContentListCondition ("AllContentView" ) +
					" AND (AllContentView.ArtistID == Recent.AffiliationID) " +
				"ORDER BY SelectedOrder desc;";

			bool returnValue = GetStringListValueByCommand(out list, "ID", commandText);
			
			
			// An empty but successful result is replaced by the default recent content ID, so the
			// caller always gets at least one entry.
			if(returnValue && list.Count == 0)
			{
				list.Add (DataRecent.Instance.GetDefaultRecentContentID ());
				ArtLog.I("return defaultFullScreenContent");
			}
			// Entries past the first 20 are deleted from the database and trimmed from the list;
			// with 23 rows, the IDs at indices 20 to 22 are removed.
			if(list.Count > 20)
			{
				List<string> deletedIDList = new List<string> ();
				deletedIDList.AddRange (list.GetRange (20, list.Count - 20));
				DataRecent.Instance.DeleteRecentItems (deletedIDList);
				list.RemoveRange (20, list.Count - 20);
			}
			return returnValue;
		}
		#region Delete Recent Items
		private string GetDeleteRecentContentCommand(string id)
		{
			return "DELETE FROM Recent WHERE ID = " + ToSqlTextLiteral (id) + " ;";
		}
		
		internal bool DeleteRecentItems(List<string> deletedIDList)
		{
			bool returnValue = false;
			// All DELETE statements are concatenated and run in one ExecuteDB call; an empty list
			// sends an empty command.
			StringBuilder commandText = new StringBuilder ();
			try
			{
				foreach(string id in deletedIDList)
				{
					ArtLog.E("Delete Recent Content ID : " + id);
					commandText.Append (GetDeleteRecentContentCommand (id));
				}
				returnValue = ExecuteDB(commandText.ToString ());
			}
			catch(Exception e)
			{
				ArtLog.E(e.ToString ());
			}
			return returnValue;
		}
		#endregion
		
		// 카테고리의 삭제 또는 숨기기 설정이 되면 해당 카테고리의 포함된 최근게시물도 사라져야한다
		internal bool DeleteRecentItemByCategoryID(string categoryID)
		{
			string commandText = "DELETE FROM Recent WHERE AffiliationID = " + ToSqlTextLiteral (categoryID) + ";";
			return ExecuteDB (commandText);
		}
		// 콘텐츠의 삭제 또는 숨기기 설정이 되면 최근게시물에 삽입하지 않고 해당 콘텐츠의 기존 최근게시물도 사라져야한다
		// 단 관계정보를 이용한 콘텐츠의 최근보기 기능은 아트앱 26p 4) 최근게시물(이미) 추가 시 단계별 처리 로직 에서 '관계정보를 이용한 콘텐츠의 최근게시물에 추가하는 기능만 예외로 작동시킵니다'
		internal bool DeleteRecentItemByContentID(string contentID)
		{
			string commandText = "DELETE FROM Recent WHERE ContentID = " + ToSqlTextLiteral (contentID) + ";";
			return ExecuteDB (commandText);
		}
		// 즐겨찾기에서 제거 되면, 해당 목록으로 바로 제거,  (‘마이구매’, ‘최근게시물’ 카테고리 안의 콘텐츠 중 리스트 항목 길게 누르기 후 즐겨찾기에서 제거하기를 통해 즐겨찾기를 제거할 경우)
		internal bool DeleteRecentFavoriteItem(string contentID)
		{
			// Only rows filed under the affiliation MY-C0004 are removed; other recent rows for
			// the same content stay.
			string commandText = "DELETE FROM Recent WHERE ContentID = " + ToSqlTextLiteral (contentID) + " AND AffiliationID = \"MY-C0004\";";
			return ExecuteDB (commandText);
		}
	}
}
