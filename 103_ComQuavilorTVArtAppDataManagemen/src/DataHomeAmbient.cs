/*
 * Reads the ambient home screen data from the local database through the DBControl singleton.
 * Banner and launcher lists are stored as raw JSON strings and deserialized with Json.NET.
 * Categories, contents, content lists, routines and favorites come from DBControl query helpers,
 * and two of those methods build SQL text filtered by category ID. No state is kept, so each call
 * goes straight to DBControl, and DBAvailable reports whether DBControl can run commands.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// The Singleton base supplies the shared instance, and the private constructor stops outside
    /// code from calling new directly.
    /// </summary>
    internal class DataHomeAmbient : Singleton<DataHomeAmbient>
    {
        private DataHomeAmbient()
        {
        }

        public List<AmbientBanner> GetBannerList()
        {
            string bannerList;
            DBControl.Instance.GetRawData(out bannerList, DBDefine.KeyName.RawdataTable.HomeBanner);

            // A missing or empty raw value gives null rather than an empty list, so callers must
            // check for null. Malformed JSON makes DeserializeObject throw out of this method.
            if (!string.IsNullOrEmpty(bannerList))
            {
                return JsonConvert.DeserializeObject<List<AmbientBanner>>(bannerList);
            }

            return null;
        }

        public List<AmbientLauncherItem> GetLauncherList()
        {
            string launcherList;
            DBControl.Instance.GetRawData(out launcherList, DBDefine.KeyName.RawdataTable.HomeLauncher);

            if (!string.IsNullOrEmpty(launcherList))
            {
                return JsonConvert.DeserializeObject<List<AmbientLauncherItem>>(launcherList);
            }

            return null;
        }

        public List<Category> GetAmbientCategoryList()
        {
            string query = "SELECT * FROM Category ;";
            DBControl.Instance.GetCategoryListByCommand(out List<Category> categoryList, query);
            return categoryList;
        }

        public List<Content> GetAmbientContents(string categoryId)
        {
            // Joins the ContentList table with the all-content view on the content ID and keeps
            // rows whose category ID matches. Each single quote in the ID is doubled, so O'Neil
            // becomes O''Neil and stays inside one SQL string literal.
            string query = "SELECT * FROM " +
                    DBDefine.TableName.ContentList +
                    " JOIN " + DBDefine.ViewName.AllContentView + " USING(" + DBDefine.FieldName.ContentTable.ContentID + ")" +
                    " WHERE " + DBDefine.FieldName.ContentlistTable.CategoryID + " = " + "'" + categoryId?.Replace("'", "''") + "'" + " ;";

            ArtLog.I(query);
            DBControl.Instance.GetContentListByCommand(out List<Content> contentList, query);
            return contentList;
        }

        public List<ContentList> GetAmbientContentLists(string categoryId)
        {
            // Uses the same category filter as GetAmbientContents but reads only the ContentList
            // table, without the view join.
            string query = "SELECT * FROM " +
                    DBDefine.TableName.ContentList +
                        " WHERE " + DBDefine.FieldName.ContentlistTable.CategoryID + " = " + "'" + categoryId?.Replace("'", "''") + "'" + " ;";

            DBControl.Instance.GetContentListListByCommand(out List<ContentList> contentLists, query);
            return contentLists;
        }

        public List<AmbientContentRoutine> GetAmbientRoutineList()
        {
            DBControl.Instance.GetRoutineList(out List<AmbientContentRoutine> routineList);
            return routineList;
        }

        public List<Content> GetFavoriteAmbientList()
        {
            DBControl.Instance.GetFavoriteContentList(out List<Content> favoriteList);
            return favoriteList;
        }

        public bool DBAvailable()
        {
            return DBControl.Instance.IsExecutable();
        }
    }
}
