/*
 * Reads and rewrites the ContentList table, which links content IDs to categories, parent
 * categories and artists, and joins it with AllContentView to answer per-category questions:
 * counts, ordered content lists, artist categories and a representative item. Query text is built
 * by concatenation, with each outside value passed through ToSqlText; GetArtistCategory instead
 * binds its value as a parameter. Most readers append GetContentListCondition("AllContentView") as
 * an extra filter and pass the SQL to shared helpers that run it on the shared connection. Writers
 * join their DELETE and INSERT statements into one string for ExecuteDB, in most cases inside a
 * TransactionScope. UpdateContentList first inserts rows stamped with a version, then calls
 * DeleteOldVersionContentList to remove rows of other versions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Transactions;
using Mono.Data.Sqlite;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    partial class DBControl
    {
        /**
         * @fn         GetRepresentativeContentItem(string categoryID, out string contentID)
         *
         * @brief      Get the representative content item of a category.
         *
         * @param categoryID      The categoryID.
         * @param [out]contentID  Identifier for the representative content.
         *
         * @return     true if it succeeds, false if it fails.
         */

        internal bool GetRepresentativeContentItem(string categoryID, out string contentID)
        {
            bool ret = false;

            // The out value is cleared first, so it stays null whenever the lookup fails.
            contentID = null;

            // Rows come back in ascending ContentOrder, so the lowest-ordered item of the category
            // comes first. Unlike the list queries, no GetContentListCondition filter is applied
            // here.
            string commandText = "SELECT ContentList.ContentID FROM ContentList JOIN AllContentView " +
                    " USING(ContentID) WHERE CategoryID = " + ToSqlText(categoryID) + " ORDER BY ContentOrder asc ;";

            String retContentID;
            if (GetStringValueByCommand(out retContentID, "ContentID", commandText))
            {
                contentID = retContentID;
                ret = true;
            }

            ArtLog.I(string.Format("ret: {0}, categoryID: {1} , contentID:{2}, commandText: {3}", ret, categoryID, retContentID, commandText));
            return ret;
        }

        /// <summary>
        /// Counts a category's content by one of three routes. MY-C0008 and MY-C0004 take the
        /// length of the lists from GetRecentContentList and GetFavoriteContentList. MY-C0001
        /// counts purchased rows of the view. Any other ID counts joined rows whose ParentID or
        /// CategoryID matches.
        /// </summary>
        internal bool GetContentCountOfCategory(out int count, string categoryID)
        {
            string commandText = string.Empty;
            bool res = true;
            count = 0;

            // If the list lookup fails, count stays 0 and the helper's false is returned
            // unchanged.
            if (categoryID == "MY-C0008")
            {
                List<string> contentlist;
                res = Instance.GetRecentContentList(out contentlist);
                if (res)
                {
                    count = contentlist.Count();
                }

                ArtLog.I(string.Format("({0}) {1}", res, count));
                return res;
            }

            if (categoryID == "MY-C0004")
            {
                List<string> contentlist;
                res = Instance.GetFavoriteContentList(out contentlist);
                if (res)
                {
                    count = contentlist.Count();
                }

                ArtLog.I(string.Format("({0}) {1}", res, count));
                return res;
            }

            if (categoryID == "MY-C0001")
            {
                // Only AllContentView is queried here, so a purchased item is counted even when it
                // has no ContentList row.
                commandText = "SELECT COUNT(*) FROM AllContentView WHERE Purchased = \"Y\" AND " + GetContentListCondition("AllContentView") + " ;";
            }
            else
            {
                // Matching ParentID as well as CategoryID makes a parent ID count the rows of all
                // its sub-categories plus rows filed directly under it. COUNT(*) counts joined
                // rows, not distinct ContentIDs.
                commandText = "SELECT COUNT(*) FROM ContentList JOIN AllContentView  USING(ContentID) WHERE (ParentID = " + ToSqlText(categoryID) + " OR CategoryID = " + ToSqlText(categoryID) + ") AND " + GetContentListCondition("AllContentView") + " ;";
            }

            // "COUNT(*)" is the name SQLite gives the result column of this expression, so the
            // helper can find the value by that name.
            res = GetIntValueByCommand(out count, "COUNT(*)", commandText);
            ArtLog.I(string.Format("({0}) {1} : {2}", res, count, commandText));
            return res;
        }
        /// <summary>
        /// Counts ContentList rows of type C_SAM_CATEGORY for the content ID. A count of one or
        /// more gives true, and zero gives false.
        /// </summary>
        internal bool IsQuavilorCollectionContent(string contentID)
        {
            string commandText = "SELECT COUNT(*) FROM ContentList WHERE CategoryType = \"C_SAM_CATEGORY\"  AND ContentID = " +
                    ToSqlText(contentID) + " ;";

            ArtLog.I(commandText);

            int count;
            GetIntValueByCommand(out count, "COUNT(*)", commandText);
            if (count <= 0)
                return false;
            return true;
        }

        /// <summary>
        /// Lists the category's items ordered by descending ID, not by ContentOrder as the artist
        /// lists are.
        /// </summary>
        internal bool GetMyPhotoContentList(out List<Content> list, string categoryID)
        {
            string commandText = "SELECT * FROM ContentList JOIN AllContentView " +
                    " USING(ContentID) WHERE CategoryID = " + ToSqlText(categoryID) + " AND " +
                    GetContentListCondition("AllContentView") + " ORDER BY ID desc ;";

            ArtLog.I(commandText);
            return GetContentListByCommand(out list, commandText);
        }

        /// <summary>
        /// Runs the same query as the overload above but keeps only the ContentID column. Change
        /// both overloads together so their filter and order stay the same.
        /// </summary>
        internal bool GetMyPhotoContentList(out List<string> list, string categoryID)
        {
            string commandText = "SELECT * FROM ContentList JOIN AllContentView " +
                    " USING(ContentID) WHERE CategoryID = " + ToSqlText(categoryID) + " AND " +
                    GetContentListCondition("AllContentView") + " ORDER BY ID desc ;";

            return GetStringListValueByCommand(out list, "ContentID", commandText);
        }

        /// <summary>
        /// Returns raw ContentList rows of one type, with no view filter and no ORDER BY.
        /// UpdateContentList uses this to compare the stored C_SAM_CATEGORY rows with the incoming
        /// ones.
        /// </summary>
        internal bool GetContentListByCategoryType(out List<ContentList> list, string categoryType)
        {

            string commandText = "SELECT * FROM ContentList WHERE CategoryType = " + ToSqlText(categoryType);

            ArtLog.I("commandText: " + commandText);

            return GetContentListListByCommand(out list, commandText);
        }


        /// <summary>
        /// The categoryID argument is matched against ArtistID. GROUP BY ContentList.ContentID
        /// collapses an item listed in several categories into one row, so each item appears once,
        /// ordered by ContentOrder.
        /// </summary>
        internal bool GetArtistContentList(out List<Content> list, string categoryID)
        {
            string commandText = "SELECT * FROM ContentList JOIN AllContentView " +
                    " USING(ContentID) WHERE ArtistID = " + ToSqlText(categoryID) + " AND " +
                    GetContentListCondition("AllContentView") + " GROUP BY ContentList.ContentID" + " ORDER BY ContentOrder asc ;";

            ArtLog.I(commandText);
            return GetContentListByCommand(out list, commandText);
        }


        /// <summary>
        /// This is the string-list form of the query above; keep the two in step.
        /// </summary>
        internal bool GetArtistContentList(out List<string> list, string categoryID)
        {
            string commandText = "SELECT * FROM ContentList JOIN AllContentView " +
                    " USING(ContentID) WHERE ArtistID = " + ToSqlText(categoryID) + " AND " +
                    GetContentListCondition("AllContentView") + " GROUP BY ContentList.ContentID" + " ORDER BY ContentOrder asc ;";

            return GetStringListValueByCommand(out list, "ContentID", commandText);
        }
        internal bool GetContentListByVersion(out List<ContentList> list, string categoryVersion)
        {

            // SQLite accepts == as equality, so this returns every row stamped with the given
            // CategoryVersion.
            string commandText = "SELECT * FROM ContentList WHERE CategoryVersion == " + ToSqlText(categoryVersion) + " ;";

            ArtLog.E("commandText: " + commandText);

            return GetContentListListByCommand(out list, commandText);
        }

        /// <summary>
        /// Builds one Category per artist. Rows with an empty ArtistID are skipped, rows are
        /// grouped by ArtistID, and a COUNT(DISTINCT ContentID) column gives each artist's item
        /// count. categoryID and categoryType are copied into every Category. Returns true with the
        /// list sorted by name. After an exception it returns false, and categories keeps whatever
        /// was added before the failure.
        /// </summary>
        internal bool GetArtistCategoryList(out List<Category> categories, string categoryID, string categoryType)
        {
            categories = new List<Category>();

            // The same expression text is later used as the reader's column key, so the SELECT
            // text and the reader[column] lookup must stay identical.
            string column = $"COUNT(DISTINCT ContentList.{DBDefine.FieldName.ContentlistTable.ContentID} )";
            string commandText = "SELECT *, " + column + " FROM ContentList JOIN AllContentView " +
                    " USING(ContentID) WHERE ArtistID != \"\" AND " +
                    GetContentListCondition("AllContentView") + " GROUP BY ArtistID ;";

            try
            {
                ArtLog.I("commandText:" + commandText);
                using(SqliteCommand command = new SqliteCommand(commandText, connection))
                using(SqliteDataReader reader = command.ExecuteReader())
                {

                    // Order numbers are given in query order starting at 1, and the later sort by
                    // name does not renumber them. For example, artists read as B then A get 1 and
                    // 2 but end up listed A(2), B(1).
                    int i = 1;
                    while (reader.Read())
                    {
                        int artistId;
                        // ArtistID is read twice: once parsed to an int for the numeric ID, and
                        // once kept as text for the string ID.
                        NumericUtil.TryParse(reader["ArtistID"].ToString(), out artistId);

                        string artistIdString = reader["ArtistID"].ToString();

                        string categoryName = reader["ArtistName"].ToString();
                        string contentID = reader["ContentID"].ToString();
                        int serverUpdated;
                        NumericUtil.TryParse(reader["ServerUpdated"].ToString(),out serverUpdated);

                        categoryName = DataUtil.GetString(categoryName);
                    
                        int numOfContent;
                        NumericUtil.TryParse(reader[column].ToString(),out numOfContent);

                        ArtLog.I(string.Format(" {0}, {1},{2}, ({3}),{4},{5}",artistIdString, categoryID, categoryType, categoryName, contentID, serverUpdated));

                        // The artist name fills both name arguments, and contentID comes from
                        // whichever row SQLite returns for the group. serverUpdated maps 0 to
                        // false and any other value to true.
                        Category cat = new Category(
                            artistId,
                            artistIdString,
                            categoryID,
                            categoryType,
                            categoryName,
                            categoryName,
                            null,
                            numOfContent,
                            serverUpdated == 0 ? false : true,
                            string.Empty,
                            string.Empty,
                            "none",
                            "none",
                            null,
                            contentID,
                            i++,
                            string.Empty,
                            string.Empty,
                            string.Empty,
                            "TEXT");

                            categories.Add(cat);


                    }
                }


                // String.CompareTo is culture-sensitive, so the order of names can differ from a
                // plain ordinal sort.
                categories.Sort(delegate(Category x, Category y)
                {
                    return x.CategoryName.CompareTo(y.CategoryName);
                });


                ArtLog.I("categories count : " + categories.Count.ToString());
                return true;

            }
            catch (Exception e)
            {
                ArtLog.E(commandText + "/" + e.ToString());
            }


            return false;
        }

        internal bool GetArtistCategory(out Category category, string parentID, string originalCategoryType, string artistID)
        {
            string column = $"COUNT(DISTINCT ContentList.{DBDefine.FieldName.ContentlistTable.ContentID} )";
            string commandText = "SELECT *, " + column + " FROM ContentList JOIN AllContentView " +
                    " USING(ContentID) WHERE ArtistID = @artistID AND " +
                    GetContentListCondition("AllContentView") + " GROUP BY ArtistID ;";

            try
            {
                ArtLog.I("commandText:" + commandText);
                using(SqliteCommand command = new SqliteCommand(commandText, connection))
                {
                    command.Parameters.AddWithValue("@artistID", artistID ?? string.Empty);
                    using(SqliteDataReader reader = command.ExecuteReader())
                    {

                        while (reader.Read())
                        {
                            int artistId;
                            NumericUtil.TryParse(reader["ArtistID"].ToString(), out artistId);

                            string artistIdString = reader["ArtistID"].ToString();

                            string categoryName = reader["ArtistName"].ToString();
                            string contentID = reader["ContentID"].ToString();
                            int serverUpdated;
                            NumericUtil.TryParse(reader["ServerUpdated"].ToString(),out serverUpdated);

                            categoryName = DataUtil.GetString(categoryName);

                            int numOfContent;
                            NumericUtil.TryParse(reader[column].ToString(),out numOfContent);
                            ArtLog.I(string.Format("categoryId({0}), categoryType({1}), categoryName({2}), numOfContent({3}), contentID({4}),serverUpdated({5})",artistIdString, originalCategoryType, categoryName, numOfContent, contentID, serverUpdated));

                            category = new Category(
                                artistId,
                                artistIdString,
                                parentID,
                                originalCategoryType,
                                categoryName,
                                categoryName,
                                null,
                                numOfContent,
                                serverUpdated == 0 ? false : true,
                                string.Empty,
                                string.Empty,
                                "none",
                                "none",
                                null,
                                contentID,
                                1,
                                string.Empty,
                                string.Empty,
                                string.Empty,
                                "TEXT");

                            // Returning inside the loop stops after the first row; an equality
                            // filter grouped by ArtistID yields at most one row.
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
              ArtLog.E(commandText + "/" + e.ToString());
            }
            category = new Category();
            return false;
        }

        /// <summary>
        /// Deletes all ContentList rows for each listed CategoryID. The statements are sent to
        /// ExecuteDB as one batch inside a TransactionScope. Returning false before Complete
        /// disposes the scope uncommitted, which aborts the ambient transaction.
        /// </summary>
        internal bool DeleteContentListByCategoryID(List<Category> categoryList)
        {
            try
            {
                using (TransactionScope scope = new TransactionScope())
                {
                    ArtLog.E("TransactionScope+");
                    StringBuilder sbCommand = new StringBuilder();
                    foreach (Category item in categoryList)
                    {
                        string categoryId = item.CategoryID;
                        ArtLog.I(" DELETE categoryID: " + categoryId);
                        var deleteCommand =
                            "DELETE FROM ContentList WHERE " + DBDefine.FieldName.ContentlistTable.CategoryID + " = " + ToSqlText(categoryId) + " ; ";

                        sbCommand.Append(deleteCommand);
                    }


                    ArtLog.E("command: " + sbCommand.ToString());

                    if (ExecuteDB(sbCommand.ToString()) == false)
                    {
                        ArtLog.E("Fail to update record\n");
                        return false;
                    }

                    scope.Complete();
                    ArtLog.E("TransactionScope-");

                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }

            return true;
        }

        /// <summary>
        /// Deletes rows whose CategoryID or ParentID equals the ID, which removes the category
        /// together with its sub-category rows. Rows of type C_MYPHOTOS are kept by both
        /// statements. No TransactionScope is used here.
        /// </summary>
        internal bool DeleteContentListByCategoryID(string categoryID)
        {
            try
            {
                var deleteByCategoryID =
                    "DELETE FROM ContentList WHERE " + DBDefine.FieldName.ContentlistTable.CategoryID + " = " + ToSqlText(categoryID) + "  AND " + DBDefine.FieldName.ContentlistTable.CategoryType + " != \"C_MYPHOTOS\" ; ";

                var deleteByParentID =
                    "DELETE FROM ContentList WHERE " + DBDefine.FieldName.ContentlistTable.ParentID + " = " + ToSqlText(categoryID) + "  AND " + DBDefine.FieldName.ContentlistTable.CategoryType + " != \"C_MYPHOTOS\" ; ";

                string command = deleteByCategoryID + deleteByParentID;


                ArtLog.E(command != null ? command : "");

                if (ExecuteDB(command) == false)
                {
                    ArtLog.E(categoryID + " Fail to update record\n");
                    return false;
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }

            return true;
        }




        /// <summary>
        /// Replaces one category's rows with list. The first item decides what is deleted. If its
        /// CategoryID equals categoryID, for example both "A", rows WHERE CategoryID='A' go. If
        /// instead its ParentID equals categoryID, rows with that ParentID go. Otherwise nothing is
        /// deleted and only the inserts built by MakeContentListCommand run. A null or empty list
        /// returns false before anything is written.
        /// </summary>
        internal bool UpdateContentListByCategoryID(List<ContentList> list, string categoryID, string categoryVersion)
        {
            try
            {
                if (list == null || list.Count == 0)
                {
                    ArtLog.E("list == null || list.Count == 0 return false");
                    return false;
                }
                using (TransactionScope scope = new TransactionScope())
                {
                    StringBuilder sbCommand = new StringBuilder();
                    string deleteCategoryCommand = string.Empty;
                    if (categoryID == list[0].CategoryID)
                    {
                        deleteCategoryCommand = "DELETE FROM ContentList WHERE " + DBDefine.FieldName.ContentlistTable.CategoryID + " = " + ToSqlText(categoryID) + " ; ";
                    }
                    else if (categoryID == list[0].ParentID)
                    {
                        deleteCategoryCommand = "DELETE FROM ContentList WHERE " + DBDefine.FieldName.ContentlistTable.ParentID + " = " + ToSqlText(categoryID) + " ; ";
                    }
                    sbCommand.Append(deleteCategoryCommand);

                    if (list != null && list.Count > 0)
                    {

                        foreach (ContentList item in list)
                        {
                            ArtLog.D("categoryID(" + categoryID + ")/[list] " + item.ToString());

                            // Stamping the version changes the caller's ContentList objects in
                            // place.
                            item.CategoryVersion = categoryVersion;

                            string command = MakeContentListCommand(item);
                            sbCommand.Append(command);
                        }
                    }

                    ArtLog.E("command: " + sbCommand.ToString());

                    if (ExecuteDB(sbCommand.ToString()) == false)
                    {
                        ArtLog.E("Fail to update record\n");
                        return false;
                    }

                    scope.Complete();
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }

            return true;
        }


        /// <summary>
        /// Writes each incoming row with INSERT OR REPLACE, stamped with categoryVersion.
        /// DeleteOldVersionContentList then drops rows of other versions, and the version is stored
        /// in basic info under ContentListUpdatedCateogryVersion. All of this runs in one
        /// TransactionScope with a two-minute timeout. Exceptions are logged and rethrown.
        /// </summary>
        internal bool UpdateContentList(List<ContentList> list, string categoryVersion)
        {

            try
            {
                if (list == null || list.Count == 0)
                {
                    ArtLog.I("list is null or Count is 0");

                    return false;
                }

                List<ContentList> tempcategoryList;
                // SequenceEqual compares item by item with ContentList's Equals and requires the
                // same count and order. A set of rows that is equal but reordered therefore counts
                // as changed.
                GetContentListByCategoryType(out tempcategoryList, "C_SAM_CATEGORY");


                List<ContentList> currentcategoryList = list.FindAll(delegate(ContentList x)
                {
                    return x.CategoryType == "C_SAM_CATEGORY";
                });

                bool equalCategoryList = tempcategoryList.SequenceEqual(currentcategoryList);

                ArtLog.E(string.Format("quavilor category equal:{0}", equalCategoryList));

                bool result = true;
                TimeSpan timeout = new TimeSpan(0, 2, 0);

                using(TransactionScope contentListScope = new TransactionScope(TransactionScopeOption.Required, timeout))
                {
                    ArtLog.E("UpdateContentList TransactionScope+");

                    foreach(ContentList cl in list)
                    {

                        ContentList temp = tempcategoryList.Find(delegate(ContentList x)
                        {
                            return x.Equals(cl);
                        });

                        // When the stored C_SAM_CATEGORY rows match the incoming ones, rows of the
                        // FreeArtwork category type are skipped and not rewritten.
                        if(equalCategoryList && cl.CategoryType == ContentDefine.CategoryType.FreeArtwork)
                        {
                            ArtLog.I(string.Format("[arthome] skip! CategoryID: {0} , CategoryType: {1}, {2}", cl.CategoryID, cl.CategoryType, cl.ContentOrder));
                            continue;
                        }

                        ArtLog.I("[arthome] CategoryID: " + cl.CategoryID + " , ContentID: " + cl.ContentID);

                        // INSERT OR REPLACE replaces an existing row only where the new one
                        // conflicts with a uniqueness constraint of the table. ContentOrder is
                        // passed as a quoted string.
                        string updatestr = "INSERT or REPLACE INTO ContentList ( CategoryID, ParentID, CategoryType, ContentID, ContentOrder, SubCategoryType, DynamicType, CategoryVersion) VALUES(" +

                            ToSqlText(cl.CategoryID) + ", " + ToSqlText(cl.ParentID) + ", " + ToSqlText(cl.CategoryType) + ", " + ToSqlText(cl.ContentID) + ", " + ToSqlText(cl.ContentOrder.ToString()) + ", " + ToSqlText(cl.SubCategoryType) + ", " + ToSqlText(cl.DynamicType) + ", " + ToSqlText(categoryVersion) + ");"
                             ;

                        // The non-short-circuit & lets every row still run after a failure, while
                        // result stays false once any statement fails.
                        result = result & ExecuteDB(updatestr);
                    }

                    result = result & DeleteOldVersionContentList(categoryVersion);
                    // The version is recorded before Complete, inside the same scope as the row
                    // writes.
                    this.SetBasicInfoValue("ContentListUpdatedCateogryVersion", categoryVersion);

                    contentListScope.Complete();
                    ArtLog.E("UpdateContentList TransactionScope-");

                    return result;
                }
            }
            catch (Exception e)
            {
                ArtLog.E("error!!! " + e.ToString());
                throw e;
            }

        }

        /// <summary>
        /// Deletes each row whose CategoryVersion differs from categoryVersion, except rows stamped
        /// with the fixed versions FreeArtwork and MyPhotos. Example: with rows at v1, v2 and
        /// FreeArtwork and categoryVersion v2, only the v1 rows go. The affected-row count is only
        /// logged.
        /// </summary>
        internal bool DeleteOldVersionContentList(string categoryVersion)
        {

            var deleteByCategoryID = "DELETE FROM ContentList WHERE " + DBDefine.FieldName.ContentlistTable.CategoryVersion + " != " + ToSqlText(categoryVersion) + " AND " + DBDefine.FieldName.ContentlistTable.CategoryVersion + " != \"FreeArtwork\" AND " + DBDefine.FieldName.ContentlistTable.CategoryVersion + " != \"MyPhotos\" ;";

            int updated;
            bool result = this.ExecuteDB(deleteByCategoryID, out updated);

            ArtLog.E(string.Format("[SyncArt] updatedCount: {0}, command : {1}", updated, deleteByCategoryID));

            return result;
        }

        internal bool IsExistContentList(string contentID)
        {
            var commandText = "SELECT * FROM ContentList WHERE " + DBDefine.FieldName.ContentlistTable.ContentID +
                        " = " + ToSqlText(contentID) + " ;";

            return IsExistContentID(contentID, commandText);
        }

        /// <summary>
        /// Counts the distinct CategoryIDs among rows of the given version. The alias CategoryCount
        /// lets the helper find the column by name.
        /// </summary>
        internal bool GetCountCategoryIDInContentList(out int categoryCount, string categoryVersion)
        {
            string columnName = "CategoryCount";
            string commandText = "SELECT Count( Distinct CategoryID)  AS " + columnName + " FROM ContentList WHERE CategoryVersion = " + ToSqlText(categoryVersion) + " ;";
            ArtLog.I(commandText);

            return GetIntValueByCommand(out categoryCount, columnName, commandText);
        }


        /// <summary>
        /// Returns every ContentList row for the content ID, one for each category it is listed in.
        /// </summary>
        internal bool GetContentListList(out List<ContentList> list, string contentID)
        {
            string commandText = "SELECT * FROM ContentList WHERE ContentID = " + ToSqlText(contentID);

            return GetContentListListByCommand(out list, commandText);
        }

        /// <summary>
        /// Turns any value into a single-quoted SQL string literal. Null becomes '', and each
        /// embedded quote is doubled, so O'Neil becomes 'O''Neil'. Numbers are quoted as well.
        /// </summary>
        private static string ToSqlText(object value)
        {
            string text = value == null ? string.Empty : value.ToString();
            // The ?? covers a ToString override that returns null.
            return "'" + (text ?? string.Empty).Replace("'", "''") + "'";
        }
    }
}
