/*
 * Reads and writes the Category table of a SQLite database over the class's shared connection.
 * Queries run through GetCategoryListByCommand or GetCategoryByCommand, which hand the reader to
 * ParseCategory; it builds a Category per row and resolves the display name and description for
 * the current language. Writes are built as SQL text by GetCommandForCategory and related
 * builders, with values quoted by ToSqlLiteral, then run through ExecuteDB, often inside a
 * TransactionScope. UpdateServerupdateForCategory flags every row with ServerUpdated = 1 and
 * DeleteServerUpdatedCategory removes flagged rows. UpdateCategory can run that delete before
 * writing a fresh list in the same scope.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Transactions;
using Mono.Data.Sqlite;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal partial class DBControl
    {
        /// <summary>
        /// Runs any category query and returns true even when it matches no rows, with an empty
        /// list in that case. On any exception it logs the command, sets categories to null and
        /// returns false. A null parameters array is skipped, so a command with no placeholders can
        /// be called without arguments.
        /// </summary>
        internal bool GetCategoryListByCommand(out List<Category> categories, string commandText, params SqliteParameter[] parameters)
        {
            ArtLog.I("GetCategoryList+ ");
            try
            {
                ArtLog.I("commandText:" + commandText);
                using (var command = new SqliteCommand(commandText, connection))
                {
                    if (parameters != null)
                    {
                        command.Parameters.AddRange(parameters);
                    }
                    using (var reader = command.ExecuteReader())
                    {
                        ParseCategory(out categories, reader);
                    }
                }
                // ParseCategory always assigns a new list before it reads, so Count is safe here
                // even when every row was skipped.
                ArtLog.I("categories count : " + categories.Count);
                return true;
            }
            catch (System.Exception e)
            {
                ArtLog.E(commandText + "/" + e.ToString());
            }
            categories = null;
            return false;
        }

        /// <summary>
        /// Unlike GetCategoryListByCommand, this returns false when no row matches. In that case
        /// categoryList is an empty list rather than null. It stays null only if the command fails
        /// before parsing.
        /// </summary>
        internal bool GetCategoryItemBySubCategoryType(out List<Category> categoryList, string subCategoryType)
        {
            ArtLog.I("GetCategoryItemBySubCategoryType+");
            categoryList = null;
            string commandText = string.Empty;

            try
            {
                commandText = "SELECT * FROM Category WHERE SubCategoryType = @subCategoryType ;";

                using (var command = new SqliteCommand(commandText, connection))
                {
                    // A null subCategoryType is bound as an empty string, so the query then
                    // matches only rows whose SubCategoryType is exactly empty.
                    command.Parameters.AddWithValue("@subCategoryType", subCategoryType ?? string.Empty);
                    using (var reader = command.ExecuteReader())
                    {
                        ParseCategory(out categoryList, reader);

                        if (categoryList != null && categoryList.Count > 0)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                ArtLog.E(commandText + "/" + e.ToString());
            }

            return false;
        }

        internal bool GetCategoryItem(out Category category, string categoryID)
        {
            string commandText = "SELECT * FROM Category WHERE CategoryID = @categoryID ;";
            return GetCategoryByCommand(out category, commandText, new SqliteParameter("@categoryID", categoryID ?? string.Empty));
        }

        /// <summary>
        /// Succeeds only when the command yields exactly one parsed row. Zero rows, two or more
        /// rows, or a row that ParseCategory skipped all return false with category left null.
        /// Callers that may match several rows, such as the single-item GetDefaultCategory, add
        /// LIMIT 1 for this reason.
        /// </summary>
        internal bool GetCategoryByCommand(out Category category, string commandText, params SqliteParameter[] parameters)
        {
            ArtLog.I("GetCategoryItem+");
            category = null;
            try
            {
                using (var command = new SqliteCommand(commandText, connection))
                {
                    if (parameters != null)
                    {
                        command.Parameters.AddRange(parameters);
                    }
                    using (var reader = command.ExecuteReader())
                    {
                        List<Category> list;
                        ParseCategory(out list, reader);
                        if (list.Count == 1)
                        {
                            category = list[0];
                            return true;
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                ArtLog.E(commandText + "/" + e.ToString());
            }

            return false;
        }

        /// <summary>
        /// Reads every row into a new Category. Each row has its own try/catch, so one bad row is
        /// logged and dropped while later rows are still read. The outer catch covers failures in
        /// the language lookup or in reader.Read, and leaves whatever rows were already added.
        /// </summary>
        private void ParseCategory(out List<Category> list, SqliteDataReader reader)
        {
            list = new List<Category>();
            try
            {
                // The language code is read once per query, not once per row. Every row's JSON
                // name is then resolved against the same code.
                string currentLanguageCode = VconfKeyUtil.GetLanguageCode();
                while (reader.Read())
                {
                    try
                    {
                    // Numeric columns fall back to 0 when NumericUtil.TryParse reports failure. An
                    // empty or non-numeric ID therefore becomes 0.
                    int id = NumericUtil.TryParse(reader["ID"]?.ToString(), out id) ? id : default(int);
                    string categoryID = reader["CategoryID"]?.ToString();
                    string parentID = reader["ParentID"]?.ToString();
                    string categoryType = reader["CategoryType"]?.ToString();
                    string categoryName = reader["Name"]?.ToString();
                    string englishName = reader["EnglishName"]?.ToString();
                    string categoryVersion = reader["Version"]?.ToString();
                    int num = NumericUtil.TryParse(reader["Num"]?.ToString(), out num) ? num : default(int);
                    int sqlbool = NumericUtil.TryParse(reader["ServerUpdated"]?.ToString(), out sqlbool) ? sqlbool : default(int);
                    // Any non-zero value counts as true: "1" or "2" gives true, while "0", "" or
                    // unparsable text gives false.
                    bool serverUpdated = ((sqlbool == 0) ? false : true);
                    string nameType = reader["NameType"]?.ToString();
                    string convertedCategoryName = GetCategoryName(nameType, categoryName, currentLanguageCode);
                    int order = NumericUtil.TryParse(reader["CategoryOrder"]?.ToString(), out order) ? order : default(int);
                    string logoUrl = reader["LogoURL"]?.ToString();
                    string logoPath = reader["LogoPath"]?.ToString();
                    string subCategoryType = reader["SubCategoryType"]?.ToString();
                    string dynamicType = reader["DynamicType"]?.ToString();
                    string linkID = reader["LinkID"]?.ToString();
                    string description = GetCategoryDescription(nameType, reader["Description"]?.ToString());
                    string languageCode = reader["LanguageCode"]?.ToString();
                    // A NULL column reads as DBNull, whose ToString is empty, so Tag becomes a
                    // one-element list holding "". Stored text "nft,art" becomes ["nft","art"].
                    // Later Contains checks compare whole elements, not substrings.
                    var tag = (reader["Tag"]?.ToString())?.Split(',')?.ToList();
                    string representativeID = reader["RepresentativeID"]?.ToString();
                    string url = reader["URL"]?.ToString();

                    ArtLog.I(" categoryId : " + categoryID + ", categoryType : " + categoryType + ", categoryName : " + convertedCategoryName + ", englishName:" + englishName + ", representativeID:" + representativeID);

                    var item = new Category(id, categoryID, parentID, categoryType, convertedCategoryName,
                        englishName, categoryVersion, num, serverUpdated, logoUrl, logoPath, subCategoryType, dynamicType, tag, representativeID, order, linkID, description, languageCode, nameType);

                    // Rows tagged "nft" or "customcomp" carry their UserRawData as a blob; it is
                    // read only for them, and a NULL blob fails the cast, which the per-row catch
                    // turns into skipping that row while later rows are still read.
                    if (item.Tag != null && item.Tag.Contains("nft") || item.Tag != null && item.Tag.Contains("customcomp"))
                    {
                        // nft/customcomp 태그가 있는 경우 UserRawData 를 불러옴.
                        var UserRawDataBlobed = (byte[])reader["UserRawData"];
                        // The blob is decoded as UTF-8 text, and its carets are turned back into
                        // double quotes, undoing the conversion made when it was written.
                        var str = System.Text.Encoding.UTF8.GetString(UserRawDataBlobed);
                        item.UserRawData = DataUtil.ChangeFromCaretToDoubleQuotationMarks(str);
                    }
                    // URL is set after construction because the Category constructor call above
                    // takes no URL argument.
                    item.URL = url;

                    list.Add(item);
                    }
                    catch (System.Exception rowException)
                    {
                        ArtLog.E(rowException.ToString());
                    }
                }
                ArtLog.I("CategoryList count : " + list.Count);
            }
            catch (System.Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        /// <summary>
        /// Fetches the RawData column for one category; the ID is embedded as a quoted literal
        /// rather than bound as a parameter. For example, O'Brien becomes 'O''Brien'.
        /// </summary>
        public bool GetRowDataCategory(out string value, string categoryID)
        {
            string commandText = "SELECT RawData FROM Category WHERE CategoryID = " + ToSqlLiteral(categoryID) + " ;";
            ArtLog.E(commandText ?? "");
            var result = GetBLOBValueByCommand(out value, "RawData", commandText);
            ArtLog.E("value : " + value);
            return result;
        }

        /// <summary>
        /// Wraps any value in single quotes and doubles embedded quotes, following SQL
        /// string-literal rules. Null becomes '' and numbers are quoted too, so 3 becomes '3' and
        /// true/false must be mapped to 1/0 before the call.
        /// </summary>
        private static string ToSqlLiteral(object value)
        {
            var text = value?.ToString() ?? string.Empty;
            return "'" + text.Replace("'", "''") + "'";
        }

        /// <summary>
        /// Chooses the display name by NameType. JSON names are parsed and picked by language, SID
        /// names are translated, and any other type keeps the stored text. Whenever the conversion
        /// yields an empty string, the stored text is returned instead. For a JSON name that
        /// happens when no entry matches and there is no English entry.
        /// </summary>
        private string GetCategoryName(string nameType, string originalText, string menuLanguageCode)
        {
            string convertedCategoryName = string.Empty;
            if (string.IsNullOrEmpty(originalText))
            {
                ArtLog.D("originalText is null or empty");
                return originalText;
            }
            if (nameType == "JSON")
                convertedCategoryName = GetCategoryName(originalText, menuLanguageCode);
            else if (nameType == "SID")
                convertedCategoryName = GetTranslatedText(originalText);

            if (string.IsNullOrEmpty(convertedCategoryName))
            {
                convertedCategoryName = originalText;
            }
            return convertedCategoryName;
        }

        /// <summary>
        /// SID descriptions are translated when a translation exists. All other descriptions, and
        /// SID ones with no translation, are returned with carets turned back into double quotes.
        /// </summary>
        private string GetCategoryDescription(string nameType, string originalText)
        {
            if (string.IsNullOrEmpty(originalText))
            {
                ArtLog.D("originalText is null or empty");
                return originalText;
            }

            if (nameType == "SID")
            {
                var description = GetTranslatedText(originalText);
                if (!string.IsNullOrEmpty(description))
                {
                    return description;
                }
            }

            return DataUtil.ChangeFromCaretToDoubleQuotationMarks(originalText);
        }

        /// <summary>
        /// Removes every row flagged ServerUpdated = 1. Errors are logged and rethrown, so inside
        /// UpdateCategory they reach its catch and the scope is left without Complete.
        /// </summary>
        internal bool DeleteServerUpdatedCategory()
        {
            bool result = false;

            try
            {
                var commandText = "DELETE FROM Category WHERE ServerUpdated = 1 ;";

                ArtLog.I("deleteCommand: " + commandText);

                result = ExecuteDB(commandText);
            }
            catch (System.Exception e)
            {
                ArtLog.E("error!!! " + e.ToString());
                throw e;
            }

            return result;
        }

        /// <summary>
        /// Flags every Category row as server-updated, with no WHERE clause, so a following
        /// DeleteServerUpdatedCategory would remove the whole table unless rows are rewritten with
        /// a different flag.
        /// </summary>
        internal bool UpdateServerupdateForCategory()
        {
            bool result = false;

            try
            {
                var commandText = "UPDATE Category SET ServerUpdated = 1 ;";

                ArtLog.I("updateCommand: " + commandText);

                result = ExecuteDB(commandText);
            }
            catch (System.Exception e)
            {
                ArtLog.E("error!!! " + e.ToString());
                throw e;
            }

            return result;
        }

        /// <summary>
        /// Concatenates one INSERT or REPLACE statement per element of the JSON token into one
        /// string, in enumeration order. An empty token gives an empty string. Values are quoted as
        /// given, with no caret conversion. Unlike GetCommandForCategory, this also writes Num,
        /// UserRawData and RawData.
        /// </summary>
        internal string GetCommandUpdateDefaultCategory(JToken ja)
        {
            StringBuilder command = new StringBuilder();
            string commandText = string.Empty;

            foreach (var json in ja)
            {
                commandText = "INSERT or REPLACE INTO Category "
                        + "( CategoryID, ParentID, CategoryType, Name, EnglishName, Version, CategoryOrder, ServerUpdated,Num,LogoURL,LogoPath,SubCategoryType,DynamicType,UserRawData,RawData,LinkID,Description,LanguageCode,NameType,RepresentativeID,Deleted,URL,Tag) "
                        + "VALUES (" + ToSqlLiteral(json["CategoryID"]?.ToString()) + ", " + ToSqlLiteral(json["ParentID"]?.ToString()) +
                        ", " + ToSqlLiteral(json["CategoryType"]?.ToString()) + ", " + ToSqlLiteral(json["Name"]?.ToString()) + ", " + ToSqlLiteral(json["EnglishName"]?.ToString()) +
                        ", " + ToSqlLiteral(json["Version"]?.ToString()) + ", " + ToSqlLiteral(json["CategoryOrder"]?.ToString()) + ", " + ToSqlLiteral(json["ServerUpdated"]?.ToString()) +
                        ", " + ToSqlLiteral(json["Num"]?.ToString()) + ", " + ToSqlLiteral(json["LogoURL"]?.ToString()) + ", " + ToSqlLiteral(json["LogoPath"]?.ToString()) +
                        ", " + ToSqlLiteral(json["SubCategoryType"]?.ToString()) + ", " + ToSqlLiteral(json["DynamicType"]?.ToString()) +
                        ", " + ToSqlLiteral(json["UserRawData"]?.ToString()) + ", " + ToSqlLiteral(json["RawData"]?.ToString()) +
                        ", " + ToSqlLiteral(json["LinkID"]?.ToString()) + ", " + ToSqlLiteral(json["Description"]?.ToString()) +
                        ", " + ToSqlLiteral(json["LanguageCode"]?.ToString()) + ", " + ToSqlLiteral(json["NameType"]?.ToString()) +
                        ", " + ToSqlLiteral(json["RepresentativeID"]?.ToString()) + ", " + ToSqlLiteral(json["Deleted"]?.ToString()) + ", " + ToSqlLiteral(json["URL"]?.ToString()) + ", " + ToSqlLiteral(json["Tag"]?.ToString()) + ");";
                command.Append(commandText);
            }

            return command.ToString();
        }

        /// <summary>
        /// Builds the upsert for one Category. Name and description have double quotes replaced by
        /// carets, and ParseCategory reverses that on read. Num, UserRawData and RawData are not
        /// listed here. If a row conflicts on a unique key, SQLite's REPLACE deletes it first, so
        /// those columns come back with their defaults. That is why UpdateCategory appends a
        /// separate UserRawData update for nft and customcomp rows.
        /// </summary>
        private string GetCommandForCategory(Category item)
        {
            var name = DataUtil.ChangeFromDoubleQuotationMarksToCaret(item.CategoryName, true);
            var description = DataUtil.ChangeFromDoubleQuotationMarksToCaret(item.Description, true);

            string commandText = "INSERT or REPLACE INTO Category "
                       + "( CategoryID, ParentID, CategoryType, Name, EnglishName, Version, CategoryOrder, ServerUpdated,LogoURL,LogoPath,SubCategoryType,DynamicType,LinkID,Description,LanguageCode,NameType,RepresentativeID,Deleted,URL,Tag) "
                       + "VALUES(" + ToSqlLiteral(item.CategoryID) + ", " + ToSqlLiteral(item.ParentID) + ", " + ToSqlLiteral(item.CategoryType) + ", "
                       + ToSqlLiteral(name) + ", "
                       + ToSqlLiteral(item.EnglishName) + ", "
                       + ToSqlLiteral(item.CategoryVersion) + ", " + ToSqlLiteral(item.Order) + ", " + ToSqlLiteral(item.ServerUpdated ? 1 : 0) + ", "
                       + ToSqlLiteral(item.LogoURL) + ", " + ToSqlLiteral(item.LogoPath) + ", " + ToSqlLiteral(item.SubCategoryType) + ", " + ToSqlLiteral(item.DynamicType) + ", "
                       + ToSqlLiteral(item.LinkID) + ", "
                       + ToSqlLiteral(description) + ", "
                       + ToSqlLiteral(item.LanguageCode) + ", " + ToSqlLiteral(item.NameType) + ", " + ToSqlLiteral(item.RepresentativeContentID) + ", "
                       + ToSqlLiteral(item.Deleted ? 1 : 0) + ", "
                       + ToSqlLiteral(item.URL) + ", "
                       + ToSqlLiteral(item.Tag == null ? string.Empty : string.Join(",", item.Tag)) + ");";

            ArtLog.I("command(" + commandText + ")");

            return commandText;
        }

        /// <summary>
        /// Writes UserRawData by CategoryID, with double quotes turned into carets. It must run
        /// after the matching upsert so that the row exists and is not replaced afterwards.
        /// </summary>
        internal string GetCommandForUserRawDataCategory(Category item)
        {
            var rd = DataUtil.ChangeFromDoubleQuotationMarksToCaret(item.UserRawData, true);

            var commandText = "UPDATE Category SET UserRawData = " + ToSqlLiteral(rd) + " WHERE CategoryID = " + ToSqlLiteral(item.CategoryID) + " ;";

            ArtLog.E("UserRawDataCommand(" + commandText + ")");

            return commandText;
        }

        /// <summary>
        /// Writes a single category. A null item or an empty CategoryID writes nothing, yet the
        /// method still returns true. Errors from building or executing the command are logged and
        /// rethrown.
        /// </summary>
        internal bool UpdateCategoryItem(Category item)
        {
            try
            {
                if (item != null && !string.IsNullOrEmpty(item.CategoryID))
                {
                    var commandText = GetCommandForCategory(item);
                    int updatedCount;
                    ExecuteDB(commandText, out updatedCount);
                    ArtLog.I(string.Format("updatedCount({0}) : {1}", updatedCount, commandText));
                }
                return true;
            }
            catch (System.Exception e)
            {
                ArtLog.E("error!!! " + e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// Writes every item with a CategoryID inside one TransactionScope, one statement per item.
        /// Items without an ID are only logged. An empty or null list returns false without opening
        /// a scope. Any failure is rethrown before Complete is reached.
        /// </summary>
        internal bool UpdateCategoryList(List<Category> list)
        {
            try
            {
                if (list == null || list.Count == 0)
                {
                    ArtLog.I("list is null or Count is 0");
                    return false;
                }
                ArtLog.I("UpdateCategory+");

                using (var transactionScope = new TransactionScope())
                {
                    foreach (var item in list)
                    {
                        if (!string.IsNullOrEmpty(item.CategoryID))
                        {
                            ArtLog.E("[arthome]command CategoryID:" + item.CategoryID);
                            var commandText = GetCommandForCategory(item);
                            ArtLog.I("command : " + commandText);
                            ExecuteDB(commandText);
                        }
                        else
                        {
                            ArtLog.E("categoryID null");
                        }
                    }
                    transactionScope.Complete();
                }

                return true;
            }
            catch (System.Exception e)
            {
                ArtLog.E("error!!! " + e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// Bulk upsert used for a full category refresh, run inside one scope with a 90-second
        /// timeout. When isNeedDelete is set, flagged rows are deleted before any insert, so rows
        /// written by this call survive that delete. Unlike the other writers, exceptions are
        /// swallowed and reported as false, and the scope then ends without Complete.
        /// </summary>
        internal bool UpdateCategory(List<Category> list, string categoryVersion, bool isNeedDelete, bool isUpdateCategoryVersion)
        {
            try
            {
                if (list == null || list.Count == 0)
                {
                    ArtLog.I("list is null or Count is 0");
                    return false;
                }

                ArtLog.I("UpdateCategory+");

                var transactionTimeout = System.TimeSpan.FromSeconds(90);
                using (var transactionScope = new TransactionScope(TransactionScopeOption.Required, transactionTimeout))
                {
                    ArtLog.E(string.Format("UpdateCategory TransactionScope+ ({0})", list.Count));

                    if (isNeedDelete)
                    {
                        DeleteServerUpdatedCategory();
                    }

                    var indexcount = 0;
                    var commandSB = new StringBuilder();
                    foreach (var item in list)
                    {
                        indexcount++;
                        if (!string.IsNullOrEmpty(item.CategoryID))
                        {
                            ArtLog.E("[arthome]command CategoryID(" + item.CategoryID + ")");
                            commandSB.Append(GetCommandForCategory(item));

                            // Only items whose tags include exactly "nft" or "customcomp" get the
                            // extra UserRawData statement, mirroring the check in ParseCategory
                            // that reads it back.
                            if (item.Tag != null && item.Tag.Contains("nft") || item.Tag != null && item.Tag.Contains("customcomp"))
                            {
                                commandSB.Append(GetCommandForUserRawDataCategory(item));
                            }

                        }
                        else
                        {
                            ArtLog.E("categoryID null");
                        }

                        // Statements are batched: every 15th item and the last item flush the
                        // buffer, whether or not that item had a CategoryID.
                        if (((indexcount % 15) == 0 || list.Count == indexcount) && commandSB.Length > 0)
                        {
                            ArtLog.I(string.Format("[{0}] ExecuteDB : commandSB({1}/ {2}/{3})", indexcount, commandSB.Length, commandSB.Capacity, commandSB.MaxCapacity));
                            ExecuteDB(commandSB.ToString());
                            commandSB.Clear();
                        }
                    }
                    if (isUpdateCategoryVersion)
                    {
                        // The version is stored only after all batches have run without throwing,
                        // inside the same scope as the category writes.
                        SetBasicInfoValue("HomeVersion", categoryVersion);
                    }
                    transactionScope.Complete();
                    ArtLog.E("UpdateCategory TransactionScope-");
                }

                return true;
            }
            catch (System.Exception e)
            {
                ArtLog.E("error!!! " + e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Picks a name from a JSON array of language/name entries. An exact match for the current
        /// language wins and stops the loop. Otherwise the en_US name is used if one was seen, and
        /// an empty string is returned when neither exists. For example, with entries for ko_KR and
        /// en_US and a current language of fr_FR, the en_US name is returned.
        /// </summary>
        private string GetCategoryName(string dbCategoryName, string currentLanguageCode)
        {
            if (string.IsNullOrEmpty(dbCategoryName))
            {
                ArtLog.E("input is null!");
                return string.Empty;
            }

            // The stored name is a JSON array with carets in place of double quotes, so it is
            // converted back before parsing; malformed text throws here and ParseCategory skips
            // that row.
            JArray ja = JArray.Parse(DataUtil.ChangeFromCaretToDoubleQuotationMarks(dbCategoryName));

            if (ja == null)
            {
                ArtLog.E("failed to parse input");
                return string.Empty;
            }

            var englishMenu = string.Empty;
            var currentMenu = string.Empty;
            foreach (var json in ja)
            {
                var menuLanguageCode = json[ServerDefine.DataKey.CategoryList.NameList.LanguageCode]?.ToString();
                var categoryName = json[ServerDefine.DataKey.CategoryList.NameList.Name]?.ToString();

                if (menuLanguageCode == "en_US")
                {
                    englishMenu = categoryName;
                }
                // The English name is recorded before this check. When the current language is
                // en_US, both branches fire on the same entry and the loop stops there.
                if (menuLanguageCode == currentLanguageCode)
                {
                    currentMenu = categoryName;
                    break;
                }
            }
            if (string.IsNullOrEmpty(currentMenu) && !string.IsNullOrEmpty(englishMenu))
            {
                currentMenu = englishMenu;
            }

            ArtLog.I(currentMenu);
            return currentMenu;
        }

        /// <summary>
        /// Returns the ID of one randomly ordered store or SAM category that has a subcategory
        /// type. Rows whose SubCategoryType is NULL fail the != test under SQL rules and are
        /// excluded too.
        /// </summary>
        internal bool GetRandomStoreCategoryID(out string categoryID)
        {
            ArtLog.I("GetRandomStoreCategoryID+");
            string commandText = "SELECT * FROM Category WHERE SubCategoryType != \"" + ServerDefine.SubCategoryType.None + "\" "
                            + "AND (" + "CategoryType = \"C_STORE_CATEGORY\" OR "
                                           + "CategoryType = \"C_SAM_CATEGORY\") "
                            + "ORDER BY RANDOM() LIMIT 1;";
            return GetStringValueByCommand(out categoryID, "CategoryID", commandText);
        }

        /// <summary>
        /// Rows with Deleted NULL count as not deleted; only Deleted = 1 is excluded.
        /// </summary>
        internal bool GetCategoryIDByType(string type, out string categoryID)
        {
            var commandText = "SELECT * FROM Category WHERE CategoryType = " + ToSqlLiteral(type) + " AND ( Deleted IS NULL OR Deleted != 1 ) ;";
            return GetStringValueByCommand(out categoryID, "CategoryID", commandText);
        }

        /// <summary>
        /// Despite its parameter name, this compares the argument with ParentID and returns the
        /// CategoryID of a child row.
        /// </summary>
        internal bool GetCategorID(string type, out string categoryID)
        {
            var commandText = "SELECT * FROM Category WHERE ParentID = " + ToSqlLiteral(type) + " ;";
            return GetStringValueByCommand(out categoryID, "CategoryID", commandText);
        }

        /// <summary>
        /// Because GetCategoryByCommand needs exactly one row, this fails if two undeleted
        /// categories share the type.
        /// </summary>
        internal bool GetCategoryByType(out Category category, string type)
        {
            var commandText = "SELECT * FROM Category WHERE CategoryType = @type AND ( Deleted IS NULL OR Deleted != 1 ) ;";
            return GetCategoryByCommand(out category, commandText, new SqliteParameter("@type", type ?? string.Empty));
        }

        /// <summary>
        /// 태그 단수/복수 선택 가능.
        /// </summary>
        /// <param name="tag">찾고싶은 태그</param>
        internal bool GetCategoryByTag(out Category category, string tag)
        {
            var commandText = "SELECT * FROM Category WHERE Tag LIKE '%' || @tag || '%';";
            return GetCategoryByCommand(out category, commandText, new SqliteParameter("@tag", tag ?? string.Empty));
        }

        internal bool GetArtStoreFreeArtworkCategoryID(out string categoryID)
        {
            var commandText = "SELECT * FROM Category WHERE DynamicType = \"free_collection\" ;";
            return GetStringValueByCommand(out categoryID, "CategoryID", commandText);
        }

        /// <summary>
        /// Finds the categories linked to a content item through ContentList.
        /// GetCategoryListByCommand already catches query errors; this outer catch turns anything
        /// else into an empty list and false.
        /// </summary>
        internal bool GetDefaultCategory(out List<Category> list, string contentID)
        {
            try
            {
                var commandText = "SELECT * FROM ContentList JOIN Category ON Category.CategoryID = ContentList.CategoryID WHERE ContentID = @contentID ;";
                return GetCategoryListByCommand(out list, commandText, new SqliteParameter("@contentID", contentID ?? string.Empty));
            }
            catch (System.Exception e)
            {
                list = new List<Category>();
                ArtLog.E(e.ToString());
                return false;
            }
        }

        internal bool GetLogoUrlCategory(out List<Category> list)
        {
            // NULL LogoURL values also fail the != test, so only rows with a non-empty logo URL
            // are returned.
            var commandText = "SELECT * FROM Category WHERE LogoURL!=\"\" ; ";
            ArtLog.I("commandText: " + commandText);
            return GetCategoryListByCommand(out list, commandText);
        }

        internal bool GetAllSubCategoryList(out List<Category> categories)
        {
            // GROUP BY CategoryID leaves one row per ID when the same ID appears more than once.
            var commandText = "SELECT * FROM Category WHERE SubCategoryType != \"" + ServerDefine.SubCategoryType.None + "\" GROUP BY CategoryID ;";
            ArtLog.E(commandText ?? "");
            return GetCategoryListByCommand(out categories, commandText);
        }

        /// <summary>
        /// Children of parentID, one row per CategoryID, sorted by CategoryOrder ascending. Rows
        /// with Deleted = 1 are included only when includeDeletedCategory is true.
        /// </summary>
        internal bool GetCategoryList(out List<Category> categories, string parentID, bool includeDeletedCategory)
        {
            var commandText = "SELECT * FROM Category WHERE ParentID = @parentID";

            if (!includeDeletedCategory)
            {
                commandText += " AND ( Deleted IS NULL OR Deleted != 1 ) ";
            }
            commandText += " GROUP BY CategoryID ORDER BY CategoryOrder asc ;";

            return GetCategoryListByCommand(out categories, commandText, new SqliteParameter("@parentID", parentID ?? string.Empty));
        }

        /// <summary>
        /// getStringKey and whereKey are placed into the SQL unquoted as column names, so they must
        /// name columns of Category. Only whereValue is quoted as a literal. The GROUP BY and ORDER
        /// BY suffix assumes CategoryID and CategoryOrder exist in the table.
        /// </summary>
        internal bool GetStringValueListInCatagoryTable(out List<string> list, string getStringKey, string whereKey, string whereValue, bool includeDeletedCategory)
        {
            var commandText = "SELECT " + getStringKey + " FROM Category WHERE " + whereKey + " = " + ToSqlLiteral(whereValue);

            if (!includeDeletedCategory)
            {
                commandText += " AND ( Deleted IS NULL OR Deleted != 1 ) ";
            }
            commandText += " GROUP BY CategoryID ORDER BY CategoryOrder asc ;";

            ArtLog.I("command : " + commandText);
            return GetStringListValueByCommand(out list, getStringKey, commandText);
        }

        /// <summary>
        /// LIMIT 1 ensures at most one row, which satisfies GetCategoryByCommand whenever any
        /// category is linked to the content. With needLogoCategory set, only partner-type
        /// categories with a non-empty logo URL qualify.
        /// </summary>
        internal bool GetDefaultCategory(out Category category, string contentID, bool needLogoCategory, bool includeDeletedCategory)
        {
            var commandText = "SELECT * FROM Category JOIN ContentList ON ContentList.CategoryID = Category.CategoryID WHERE ContentID = @contentID";

            if (needLogoCategory)
            {
                commandText += " AND LogoURL != \"\"" + " AND Category.DynamicType = \"" + ServerDefine.DynamicType.Partner + "\"";
            }

            if (!includeDeletedCategory)
            {
                commandText += " AND ( Deleted IS NULL OR Deleted != 1 ) ";
            }

            commandText += " LIMIT 1 ;";

            ArtLog.I("command : " + commandText);
            return GetCategoryByCommand(out category, commandText, new SqliteParameter("@contentID", contentID ?? string.Empty));
        }
    }
}
