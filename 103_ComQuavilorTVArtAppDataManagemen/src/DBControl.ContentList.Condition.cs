/*
 * Produces the SQL filter that decides which content rows are visible. It combines deletion and
 * migration state, exact image size for NoMatte items, and an allow-list of master keys for
 * wallpaper and story types.
 */
using System;
using System.Data.Common;

using Mono.Data.Sqlite;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal partial class DBControl 
    {
    	/// <summary>
    	/// A row passes only if all three parts hold. It must not be deleted or "Migrated". A
    	/// NoMatte item must exactly match the panel's maximum width and height. Its MasterKeyID
    	/// must be one of the two known IDs, or its type must not be WallPaper, Story or LiveStory.
    	/// Deleted is prefixed with tableName so it stays unambiguous inside joins.
    	/// </summary>
    	internal string GetContentListCondition(string tableName = "AllContentView")
		{
			var maxWidth = PanelInfo.IsFHDResolution()
							? ImageProcessing.ART_MAX_FHD_1920
							: ImageProcessing.ART_MAX_UHD_3840;
							
			var maxHeight = PanelInfo.IsFHDResolution()
							? ImageProcessing.ART_MAX_FHD_1080
							: ImageProcessing.ART_MAX_UHD_2160;

    		return "( " + tableName + ".Deleted = 0 " + 
					"AND ContentVersion " + " != " + "\"Migrated\"" + ") AND (" +
					"(" + DBDefine.FieldName.ContentTable.Attribute + " = " + "\"NoMatte\" " + 
					"AND " + DBDefine.FieldName.ContentTable.ImageWidth + " = " + "\"" + maxWidth + "\" " + 
					"AND " + DBDefine.FieldName.ContentTable.ImageHeight + " = " + "\"" + maxHeight + "\"" + ")" +
					" OR " + "(" + DBDefine.FieldName.ContentTable.Attribute + " != " + "\"NoMatte\"" + 
					")" + ") AND " + 
					"((" + DBDefine.FieldName.ContentTable.MasterKeyID + " = " + "\"" + SecurityDefine.MasterKeyID + "\"" +
					" OR " + DBDefine.FieldName.ContentTable.MasterKeyID + " = " + "\"" + SecurityDefine.Define2020.MasterKeyID + "\"" + ") " + 
					" OR (" + DBDefine.FieldName.ContentTable.ContentType + " != " + "\"" + ((int)ContentTypes.WallPaper).ToString() + "\"" + " AND " +
					"" + DBDefine.FieldName.ContentTable.ContentType + " != " + "\"" + ((int)ContentTypes.Story).ToString() + "\"" + " AND " +
					              "" + DBDefine.FieldName.ContentTable.ContentType + " != " + "\"" + ((int)ContentTypes.LiveStory).ToString() + "\"" + "))";
    	}


    }
}
