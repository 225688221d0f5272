/*
 * Wraps one SQLite table, named after the type T, behind query, insert, update and delete calls,
 * with an optional in-memory cache of its rows. Static Initialize runs once per T and creates the
 * table when forced or when the database file is missing or empty. Every data method takes a
 * ControlDBHandler whose Handle() supplies the connection, so the caller owns the connection.
 * Writes go to the database first and then mirror into the cache if one exists. Reads are answered
 * from the cache whenever it is present and otherwise by building SQL text or parameterised
 * queries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Common
{
    public class ControlDB<T> where T : TableBase, new()
    {
        /// <summary>
        /// Null means caching is off; while it is set, reads take their answer from it and writes
        /// update it after the database call returns.
        /// </summary>
        private ControlDBCache<T> dbCache = null;

        /// <summary>
        /// The cache built here starts empty; rows only arrive through EnableCache, LoadAllCaches
        /// or ReloadAllCaches, which need a handler.
        /// </summary>
        public ControlDB(bool bCache = false, bool bForceCreateTable = false)
        {
            FSLogger.InfoC($"[START][Cache({(bCache ? "T" : "F")})][Force CreateTable({(bForceCreateTable ? "T" : "F")})] ControlDB({typeof(T).Name}): {CCDB.PATH}");

            // Static setup for T comes first, so the table exists before any instance method runs;
            // for a T that is already initialised, the force flag has no effect.
            Initialize(bForceCreateTable);

            if (bCache)
                dbCache = new ControlDBCache<T>();

            FSLogger.InfoC($"[END][Cache({(bCache ? "T" : "F")})][Force CreateTable({(bForceCreateTable ? "T" : "F")})] ControlDB({typeof(T).Name}): {CCDB.PATH}");
        }

        public static void CreateTable()
        {
            // Opens a short-lived connection of its own rather than a handler's, and disposes it
            // when the table step is done.
            using (var db = new SQLite.SQLiteConnection(CCDB.PATH, true))
            {
                // sqlite-net's CreateTable creates the table for T when it is absent and otherwise
                // adds any missing columns; the logged result tells which happened.
                var result = db.CreateTable<T>();
                FSLogger.InfoC($"[{typeof(T).Name}] CreateTable: {result}, {CCDB.PATH}");
            }
        }

        /// <summary>
        /// The static flag is per closed generic type, so each T gets its own single run; every
        /// later call, even with bForceCreateTable, only logs and returns.
        /// </summary>
        public static void Initialize(bool bForceCreateTable = false)
        {

            FSLogger.InfoC($"[START {typeof(T).Name}][Flag({(initialize?"TRUE":"FALSE")})][Force CreateTable({(bForceCreateTable ? "T" : "F")})] Initialize CreateDB: {CCDB.PATH}");
            if (initialize)
            {
                FSLogger.InfoC($"[END {typeof(T).Name}][Force CreateTable({(bForceCreateTable ? "T" : "F")})] CreateDB is already initialized: {CCDB.PATH}");
                return;
            }

            // The flag is set before the table work, so a CreateTable that throws still leaves T
            // marked as initialised.
            initialize = true;


            if (bForceCreateTable)
            {
                CreateTable();
            }
            else
            {
                FileInfo fi = new FileInfo(CCDB.PATH);
                // A zero-length file counts as no database, so an empty file that was only
                // created, with no tables, still gets the table for T.
                if (!fi.Exists || fi.Length == 0)
                {
                    FSLogger.InfoC($"[{typeof(T).Name}][Force CreateTable({(bForceCreateTable ? "T" : "F")})] No DB File({CCDB.PATH})");
                    CreateTable();
                }
                else
                {
                    // An existing non-empty file is trusted to already hold T's table; no check is
                    // made for that table by itself.
                    FSLogger.InfoC($"[{typeof(T).Name}][Force CreateTable({(bForceCreateTable ? "T" : "F")})] DB exist. Skip CreateTable: {CCDB.PATH}");
                }
            }
            FSLogger.InfoC($"[END {typeof(T).Name}][Force CreateTable({(bForceCreateTable ? "T" : "F")})] Initialized CreateDB: {CCDB.PATH}");
        }

        /// <summary>
        /// Shared by all instances of the same T; read and written only by Initialize.
        /// </summary>
        private static bool initialize = false;

        /// <summary>
        /// The true flag makes the Lazy thread-safe, so the factory runs at most once per T.
        /// </summary>
        private static readonly Lazy<ControlDB<T>> instance = new Lazy<ControlDB<T>>(() => CreateInstanceOfT(), true);

        private static ControlDB<T> CreateInstanceOfT()
        {
            // Makes sure the table setup has happened before the object is constructed.
            Initialize();
            return Activator.CreateInstance(typeof(ControlDB<T>), true) as ControlDB<T>;
        }

        /// <summary>
        /// Cache가 있는지 확인합니다.
        /// </summary>
        /// <returns> true: Cache 있음, false: Cache 없음 </returns>
        public bool HasCache()
        {
            return dbCache != null ? true : false;
        }
        /// <summary>
        /// 캐시를 사용합니다.
        /// </summary>
        public void EnableCache(ControlDBHandler handler)
        {
            // Enabling twice does not make a second cache: the existing one is emptied and
            // refilled, so rows are never added twice.
            if (dbCache == null)
                dbCache = new ControlDBCache<T>();
            else
            {
                dbCache.ClearCache();
                FSLogger.DebugC($"[SQLiteDB({typeof(T).Name}) Debug] Cache is cleared");
            }
            // Fills the cache with every row of T's table through the given handler.
            LoadAllCaches(handler);
            FSLogger.InfoC($"[SQLiteDB({typeof(T).Name}) Info] Cache is enabled");
        }

        /// <summary>
        /// 캐시를 사용하지 않습니다.
        /// </summary>
        public void DisableCache()
        {
            // Clearing before dropping the reference empties the cache for any other holder of
            // that object.
            if (dbCache != null)
            {
                dbCache.ClearCache();
                dbCache = null;
                FSLogger.DebugC($"[SQLiteDB({typeof(T).Name}) Debug] Cache is cleared");
            }
            FSLogger.InfoC($"[SQLiteDB({typeof(T).Name}) Info] Cache is disabled");
        }

        /// <summary>
        /// Adds the result of SELECT * without clearing first; ReloadAllCaches and EnableCache
        /// clear before they call it.
        /// </summary>
        public void LoadAllCaches(ControlDBHandler handler)
        {
            // With caching off this only logs and returns; no query is run.
            if (dbCache == null)
                FSLogger.ErrorC($"[SQLiteDB({typeof(T).Name}) Error] LoadAllCaches is failed");
            else
            {
                using (new CheckTime($"LoadAllCaches {typeof(T).Name}"))
                    dbCache.AddCaches(ExecuteQuery(handler, GetQueryString()));
            }
        }

        /// <summary>
        /// 캐시를 Reload합니다.
        /// </summary>
        public void ReloadAllCaches(ControlDBHandler handler)
        {
            if (dbCache == null)
                FSLogger.ErrorC($"[SQLiteDB({typeof(T).Name}) Error] ReloadAllCaches is failed");
            else
            {
                dbCache.ClearCache();
                LoadAllCaches(handler);
                FSLogger.InfoC($"[SQLiteDB({typeof(T).Name}) Info] Cache is reloaed");
            }
        }

        /// <summary>
        /// Keeps the cache object, so until a reload, cached reads such as Get and List answer from
        /// an empty cache and do not fall back to the database.
        /// </summary>
        public void ClearCache()
        {
            if (dbCache == null)
                FSLogger.ErrorC($"[SQLiteDB({typeof(T).Name}) Error] ClearCache is failed");
            else
            {
                dbCache.ClearCache();
                FSLogger.InfoC($"[SQLiteDB({typeof(T).Name}) Info] Cache is cleared");
            }
        }

        public string GetQueryString()
        {
            // The table name is the type name of T, matching the table CreateTable makes.
            return $"SELECT * FROM {typeof(T).Name}";
        }

        public string GetQueryStringWithTable(string tableName)
        {
            return $"SELECT * FROM {tableName}";
        }

        public string GetQueryString(int id)
        {
            // The integer is written inside double quotes; for id 7 and T named Item the text is
            // SELECT * FROM Item Where UID="7".
            return GetQueryString() + String.Format(" Where UID=\"{0}\"", id);
        }

        public string GetQueryStringWithTable(string tableName, int id)
        {
            return GetQueryStringWithTable(tableName) + String.Format(" Where UID=\"{0}\"", id);
        }

        public string GetQueryStringWithTable(string tableName, string id)
        {
            // Embedded double quotes are doubled before the value is wrapped; a null id leaves an
            // empty quoted value, UID="".
            return GetQueryStringWithTable(tableName) + " Where UID=\"" + id?.Replace("\"", "\"\"") + "\"";
        }

        public string GetQueryString(string key, string value)
        {
            // Only the value is escaped; key is written into the SQL as given. For key name and
            // value a"b the tail is Where name="a""b".
            return GetQueryString() + " Where " + key + "=\"" + value?.Replace("\"", "\"\"") + "\"";
        }

        public string GetQueryString(string key, int value)
        {
            // The integer goes in bare, unquoted, unlike the id overload above.
            return GetQueryString() + String.Format(" Where {0}={1}", key, value);
        }

        public string GetWhereInQueryString(string key, string values)
        {
            // values is written between the parentheses as given, so the caller supplies a ready
            // list such as 3, 5 or placeholders such as ?, ?.
            return GetQueryString() + " Where " + key + " IN(" + values + ")";
        }

        public string GetJoinQueryString(string joinTableName)
        {
            // Returns only T's columns for rows whose entityUID equals a UID in the join table.
            return "SELECT " + typeof(T).Name + ".* FROM " + typeof(T).Name + " INNER JOIN (SELECT * FROM " + joinTableName + ") AS tmpJoinTable ON " + typeof(T).Name + ".entityUID = tmpJoinTable.UID";
        }

        public string GetJoinQueryString(string joinTableName, string key, string value)
        {
            // Both key and value are written into the inner WHERE as given, with no quotes or
            // escaping.
            return "SELECT " + typeof(T).Name + ".* FROM " + typeof(T).Name + " INNER JOIN (SELECT * FROM " + joinTableName + " WHERE " + key + " = " + value + ") AS tmpJoinTable ON " + typeof(T).Name + ".entityUID = tmpJoinTable.UID";
        }

        public string GetJoinQueryString(string joinTableName, string key, int value)
        {
            return String.Format("SELECT {0}.* FROM {1} INNER JOIN (SELECT * FROM {2} WHERE {3} = {4}) AS tmpJoinTable ON {5}.entityUID = tmpJoinTable.UID",
                typeof(T).Name, typeof(T).Name, joinTableName, key, value, typeof(T).Name);
        }

        public string GetDeleteQueryString()
        {
            // With no WHERE clause this text removes every row of T's table.
            return "DELETE FROM " + typeof(T).Name;
        }

        public string GetDeleteQueryString(string key, string value)
        {
            // Same quoting and escaping as the string form of GetQueryString, applied to a DELETE.
            return GetDeleteQueryString() + " WHERE " + key + "=\"" + value?.Replace("\"", "\"\"") + "\"";
        }

        public string GetDeleteQueryString(string key, int value)
        {
            return GetDeleteQueryString() + String.Format(" WHERE {0}={1}", key, value);
        }

        public string GetDeleteWhereInQueryString(string key, string values)
        {
            // values is written as given, as in GetWhereInQueryString.
            return GetDeleteQueryString() + " Where " + key + " IN(" + values + ")";
        }

        public List<T> ExecuteQuery(ControlDBHandler handler, string sqlCommandText)
        {
            // The command runs on the handler's connection; the SQL text is logged at debug level
            // before it runs.
            var result = new SQLite.SQLiteCommand(handler.Handle());
            result.CommandText = sqlCommandText;
            FSLogger.DebugC($"ExecuteDBCommand SqlCommandText:{result.CommandText}");

            // Result columns are mapped onto new T objects by column name.
            return result.ExecuteQuery<T>();
        }

        public int ExecuteNonQuery(ControlDBHandler handler, string sqlCommandText)
        {
            var result = new SQLite.SQLiteCommand(handler.Handle());
            result.CommandText = sqlCommandText;
            FSLogger.DebugC($"ExecuteNonQuery SqlCommandText:{result.CommandText}");

            // Returns the number of rows the statement changed.
            return result.ExecuteNonQuery();
        }

        public int Alloc(ControlDBHandler handler)
        {
            using (new CheckTime("Alloc"))
            {
                // Inserts a T with default field values, so the row holds only what T's
                // parameterless constructor sets.
                var newItem = new T();
                int ret = 0;
                int i = 0;
                while (true)
                {
                    try
                    {
                        // Each failure sets ret to -1 so the loop tries again; any return of 0 or
                        // more, 0 included, ends the loop.
                        ret = handler.Handle().Insert(newItem);
                    }
                    catch (Exception e)
                    {
                        ret = -1;
                        FSLogger.ErrorC($"Exception : {e.Message} Retry : {i++}");
                        // i counts failures: the first five are logged as Retry 0 to 4 and
                        // followed by a 10 ms sleep, and the sixth failure rethrows, so there are
                        // at most six tries.
                        if (i > 5)
                            throw e;
                        Thread.Sleep(10);
                    }

                    if (ret > -1)
                        break;
                }

                // Runs only after the insert returned, so a thrown insert never reaches the cache.
                dbCache?.AddCache(newItem);

                // Returns the UID the object holds after the insert, so the caller gets the key of
                // the new row.
                return newItem.UID;
            }
        }

        public int Alloc(ControlDBHandler handler, T data)
        {
            using (new CheckTime($"Alloc with T ({typeof(T).Name})"))
            {
                int ret = 0;
                int i = 0;
                while (true)
                {
                    try
                    {
                        // Same retry rule as the parameterless Alloc: up to six tries, 10 ms
                        // apart, then the last exception is thrown.
                        ret = handler.Handle().Insert(data);
                    }
                    catch (Exception e)
                    {
                        ret = -1;
                        FSLogger.ErrorC($"Exception : {e.Message} Retry : {i++}");
                        if (i > 5)
                            throw e;
                        Thread.Sleep(10);
                    }

                    if (ret > -1)
                        break;
                }

                // The caller's own object is what goes into the cache.
                dbCache?.AddCache(data);

                return data.UID;
            }
        }

        public void Update(ControlDBHandler handler, T data)
        {
            using (new CheckTime ($"[ControlDB Perf] [T ({typeof(T).Name})] Update: UID ({data.UID})"))
            {
                int ret = 0;
                int i = 0;
                while (true)
                {
                    try
                    {
                        // ret is the number of rows the update changed; 0, when no row has this
                        // UID, still ends the loop and is only logged.
                        ret = handler.Handle().Update(data);
                    }
                    catch (Exception e)
                    {
                        ret = -1;
                        FSLogger.ErrorC($"Exception : {e.Message} Retry : {i++}");
                        if (i > 5)
                            throw e;
                        Thread.Sleep(10);
                    }

                    if (ret > -1)
                        break;
                }

                FSLogger.DebugC($"[ControlDB Debug] [T ({typeof(T).Name})] Updated Data Count ({ret})");

            }

            // Runs outside the timing block but only after the update loop ends without throwing.
            dbCache?.UpdateCache(data);
        }

        public void Delete(ControlDBHandler handler, string id)
        {
            // The string is converted to int first; a value that is not a number throws before
            // anything is deleted.
            Delete(handler, Convert.ToInt32(id));
        }

        public void Delete(ControlDBHandler handler, int id)
        {
            using (new CheckTime($"[ControlDB Perf] [T ({typeof(T).Name})] Delete: UID ({id})"))
            {
                int ret = 0;
                int i = 0;
                while (true)
                {
                    try
                    {
                        // Deletes by primary key through the connection; same six-try retry as the
                        // other writes.
                        ret = handler.Handle().Delete<T>(id);
                    }
                    catch (Exception e)
                    {
                        ret = -1;
                        FSLogger.ErrorC($"Exception : {e.Message} Retry : {i++}");
                        if (i > 5)
                            throw e;
                        Thread.Sleep(10);
                    }

                    if (ret > -1)
                        break;
                }

                FSLogger.DebugC($"[ControlDB Debug] [T ({typeof(T).Name})] Deleted Data Count ({ret})");
            }
            // The cache entry is removed even when the database reported 0 rows deleted.
            dbCache?.DeleteCache(id);
        }

        public void Delete(ControlDBHandler handler, string key, string value)
        {
            // The string value is converted to int, so only numeric values reach the delete; a
            // null string becomes 0.
            Delete(handler, key, Convert.ToInt32(value));
        }

        public void Delete(ControlDBHandler handler, string key, int value)
        {
            List<T> itemList = null;
            using (new CheckTime($"[ControlDB Perf] [T ({typeof(T).Name})] Get List: Key ({key}) / Value ({value})"))
            {
                // Reads the matching rows before deleting them, so their count can be checked and
                // the same objects can be dropped from the cache.
                itemList = ExecuteQuery(handler, GetQueryString(key, value));
            }
            FSLogger.DebugC($"[ControlDB Debug] [T ({typeof(T).Name})] Delete Table Data Count ({(itemList == null ? 0 : itemList.Count)})");

            if (itemList == null || itemList.Count == 0)
            {
                FSLogger.ErrorC($"[ControlDB Error] [T ({typeof(T).Name})] There are no datas to delete: Key ({key}) / Value ({value})");
            }
            else
            {
                using (new CheckTime($"[ControlDB Perf] [T ({typeof(T).Name})] Delete: Key ({key}) / Value ({value})"))
                {
                    int ret = ExecuteNonQuery(handler, GetDeleteQueryString(key, value));

                    // A different count is only logged; the rows are already deleted and the
                    // method goes on to the cache step.
                    if (ret != itemList.Count)
                    {
                        FSLogger.ErrorC($"[ControlDB Error] [T ({typeof(T).Name})] Invalid DB Data!!! Delete DB Items ({ret}) != Table Data Count ({itemList.Count})");
                    }
                    else
                    {
                        FSLogger.DebugC($"[ControlDB Debug] [T ({typeof(T).Name})] ExecuteNonQuery: Deleted Count ({ret})");
                    }
                }

                // The cache follows only three keys: entityUID and elementUID drop the fetched
                // items, UID drops one entry by value, and any other key leaves the cache as it
                // was.
                if (string.Compare(key, "entityUID") == 0 || string.Compare(key, "elementUID") == 0)
                    dbCache?.DeleteCaches(itemList);
                else if (string.Compare(key, "UID") == 0)
                    dbCache?.DeleteCache(value);
            }
        }

        public void DeleteList(ControlDBHandler handler, string key, string values)
        {
            using (new CheckTime($"[ControlDB Perf] [T ({typeof(T).Name})] Delete: Key ({key}) / Values ({values})"))
            {
                // values goes into IN(...) as given, so a list such as 3, 5 deletes both rows in
                // one statement.
                string sqlString = GetDeleteWhereInQueryString(key, values);
                int ret = ExecuteNonQuery(handler, sqlString);

                FSLogger.InfoC($"[ControlDB Debug][T ({typeof(T).Name})] Deleted Data Count({ret}), Query({sqlString})");
            }

            if (dbCache != null)
            {
                // Each comma-separated piece is trimmed and removed from the cache by that text,
                // whatever column key names; for 3, 5 that is DeleteCache("3") then
                // DeleteCache("5").
                string[] valueSplit = values?.Split(',');
                if (valueSplit != null)
                {
                    foreach (string splitValue in valueSplit)
                    {
                        dbCache?.DeleteCache(splitValue.Trim());
                    }
                }
            }
        }

        public T Get(ControlDBHandler handler, int id)
        {
            using (new CheckTime($"Get(): {typeof(T).Name} ID:{id}"))
            {
                // With a cache present the answer comes only from GetCache; the database is not
                // asked, even on a miss.
                if (dbCache != null)
                {
                    FSLogger.DebugC($"[DB Cache - {typeof(T).Name}] Get(): UID({id})");
                    return dbCache.GetCache(id);
                }

                var itemList = ExecuteQuery(handler, GetQueryString(id));
                // No matching row returns default(T), which is null for a class T.
                if (itemList == null || itemList?.Count == 0)
                {
                    return default(T);
                }
                FSLogger.DebugC($"[DB Query - {typeof(T).Name}] Get(): DataCount({itemList.Count}) / {GetQueryString(id)}");

                // UID is expected to be unique, so only the first row is returned.
                return itemList[0];
            }
        }

        public List<T> List(ControlDBHandler handler, string key, string value)
        {
            using (new CheckTime("[SQLiteDB(" + typeof(T).Name + ") CheckTime] List: Key(" + key + "), Value(" + value + ")"))
            {
                // The cache gets the key and value as given, even an empty key.
                if (dbCache != null)
                {
                    FSLogger.DebugC($"[DB Cache - {typeof(T).Name}] List(): Key({key}), Value({value})");
                    return dbCache.GetCacheList(key, value);
                }

                string sqlCommand;
                // A null or empty key lists the whole table; otherwise the value is compared as
                // quoted text.
                if (string.IsNullOrEmpty(key)) sqlCommand = GetQueryString();
                else sqlCommand = GetQueryString(key, value);

                FSLogger.DebugC($"[DB Query - {typeof(T).Name}] List(): {sqlCommand}");

                return ExecuteQuery(handler, sqlCommand);
            }
        }

        public List<T> List(ControlDBHandler handler, string key, int value)
        {
            // The integer is turned into text, so the query compares key to a quoted value, for
            // example age="5".
            return List(handler, key, value.ToString());
        }

        public List<T> JoinList(ControlDBHandler handler, string joinTableName, string key, string value)
        {
            // A non-numeric value throws when it is converted, before any query runs.
            return JoinList(handler, joinTableName, key, Convert.ToInt32(value));
        }

        public List<T> JoinList(ControlDBHandler handler, string joinTableName, string key, int value)
        {
            using (new CheckTime($"[SQLiteDB({typeof(T).Name}) CheckTime] Join Table Name ({joinTableName}) / Key ({key}) / Value ({value})"))
            {
                // Joins always go to the database; a present cache is only logged and never
                // consulted here.
                if (dbCache != null)
                {
                    FSLogger.ErrorC($"[SQLiteDB ({typeof(T).Name}) Exception] Join Table Name ({joinTableName}) / Key ({key}) / Value ({value})");
                }

                string sqlCommand;
                // An empty key joins against the whole other table with no inner filter.
                if (string.IsNullOrEmpty(key)) sqlCommand = GetJoinQueryString(joinTableName);
                else sqlCommand = GetJoinQueryString(joinTableName, key, value);

                FSLogger.DebugC($"[SQLiteDB({typeof(T).Name}) Debug] Join List: SQL Command ({sqlCommand})");

                return ExecuteQuery(handler, sqlCommand);
            }
        }

        public List<T> JoinList(ControlDBHandler handler, string uidList)
        {
            using (new CheckTime("[SQLiteDB(" + typeof(T).Name + ") CheckTime] UIDList(" + uidList + ")"))
            {
                // A null or empty list returns an empty list at once, not null.
                if (uidList == null || uidList.Length == 0)
                {
                    FSLogger.InfoC($"[SQLiteDB ({typeof(T).Name})] Empty UIDList");
                    return new List<T>();
                }

                // UIDs are separated by underscores, as in 3_8_12.
                string[] splitUIDList = uidList.Split('_');

                if (splitUIDList == null || splitUIDList.Length == 0)
                {
                    FSLogger.ErrorC($"[SQLiteDB ({typeof(T).Name}) Exception] Invalid UIDList({uidList})");
                    return new List<T>();
                }

                List<T> result = null;
                if (dbCache != null)
                    result = dbCache.GetCacheListByList("entityUID", splitUIDList);
                else
                {
                    // One ? per UID; for 3_8_12 the query ends Where entityUID IN(?, ?, ?) and the
                    // three strings are bound as parameters.
                    string inListString = string.Join(", ", splitUIDList.Select(o => "?"));
                    result = handler.Handle().Query<T>(GetWhereInQueryString("entityUID", inListString), splitUIDList.Cast<object>().ToArray());
                }
                // The result is in whatever order the cache or the database returns, not the order
                // of uidList; no match gives an empty list.
                if (result == null || result.Count == 0)
                {
                    FSLogger.ErrorC($"[SQLiteDB ({typeof(T).Name})][Split ListCount({splitUIDList.Length})]");
                    return new List<T>();
                }

                return result;
            }
        }

        public List<T> SortedList(ControlDBHandler handler, string key, int value, string childList)
        {
            // Every early exit returns this same empty list, never null.
            List<T> resultList = new List<T>();

            if (childList == null || childList.Length == 0)
            {
                FSLogger.InfoC($"[SQLiteDB ({typeof(T).Name}) Info] Empty Child List: Key({key}), Value({value})");

                return resultList;
            }

            FSLogger.InfoC($"[DB Cache - {typeof(T).Name}] {childList}: Key({key}), Value({value})");

            // The underscore-separated UIDs fix the order of the result; the key and value only
            // choose which rows can match.
            string[] splitChildList = childList.Split('_');
            if (splitChildList == null || splitChildList.Length == 0)
            {
                FSLogger.ErrorC($"[SQLiteDB ({typeof(T).Name}) Exception] Invalid Child List: Key({key}), Value({value}), Child List({childList})");

                return resultList;
            }

            using (new CheckTime($"[SQLiteDB ({typeof(T).Name}) Info] [Split List Count ({splitChildList.Length})]"))
            {
                List<T> queryList = null;
                if (dbCache != null)
                {
                    // The candidate rows come from the cache when present, otherwise from a key =
                    // value query on the database.
                    queryList = dbCache.GetCacheList(key, value);
                    FSLogger.DebugC($"[DB Cache - {typeof(T).Name}] SortedList(): Key({key}), Value({value}), DataCount({queryList?.Count??-1})");
                }
                else
                {
                    string sqlCommand = GetQueryString(key, value);
                    queryList = ExecuteQuery(handler, sqlCommand);
                    FSLogger.DebugC($"[DB Query - {typeof(T).Name}] SortedList(): {sqlCommand} / DataCount({queryList?.Count ?? -1})");
                }

                if (queryList == null || queryList.Count == 0)
                {
                    FSLogger.ErrorC($"[SQLiteDB ({typeof(T).Name}) Info] [Split List Count ({splitChildList.Length})] There are no datas in DB: Key({key}), Value({value})");

                    return resultList;
                }

                // Walks the UIDs in their given order, so childList 9_4 with rows 4 and 9 gives
                // row 9 then row 4; a UID given twice gives its row twice.
                foreach (string uid in splitChildList)
                {
                    // Matching compares UID.ToString() as text, so a piece with spaces such as "
                    // 4" finds nothing.
                    T foundData = queryList.Find(o => (o.UID.ToString() == uid));
                    if (foundData == null)
                        FSLogger.Exception(new Exception($"[SQLiteDB ({typeof(T).Name}) Info] [Split List Count ({splitChildList.Length})] Can not find data in DB: UID({uid}), Key({key}), Value({value})"));
                    else
                        resultList.Add(foundData);
                }

                return resultList;
            }
        }

        public List<T> RangeSortedList(ControlDBHandler handler, int start, int count, string childList)
        {
            List<T> resultList = new List<T>();

            // A negative start or a count below one returns an empty list before any parsing.
            if (start < 0 || count < 1)
            {
                FSLogger.InfoC($"[SQLiteDB ({typeof(T).Name})] Invalid Range: Start({start}), Count({count})");

                return resultList;
            }

            if (childList == null || childList.Length == 0)
            {
                FSLogger.InfoC($"[SQLiteDB ({typeof(T).Name})] Empty Child List: Start({start}), Count({count})");

                return resultList;
            }

            string[] splitChildList = childList.Split('_');
            if (splitChildList == null || splitChildList.Length == 0)
            {
                FSLogger.ErrorC($"[SQLiteDB ({typeof(T).Name}) Exception] Invalid Child List: Start({start}), Count({count}), ChildList({childList})");

                return resultList;
            }

            // The range must fit inside the list: for four UIDs, start 3 with count 2 is rejected.
            if (start + count > splitChildList.Length)
            {
                FSLogger.ErrorC($"[SQLiteDB ({typeof(T).Name}) Exception] Invalid Child List: Start({start}), Count({count}), Split ListCount({splitChildList.Length})");

                return resultList;
            }

            string[] rangeChildList = new string[count];

            // Copies the wanted slice; for 10_11_12_13, start 1 and count 2 give 11 and 12.
            Array.Copy(splitChildList, start, rangeChildList, 0, count);

            FSLogger.ErrorC($"[SQLiteDB ({typeof(T).Name})] rangeChildList Count({rangeChildList.Length}), ChildList({childList}), Start({start}), Count({count})");

            using (new CheckTime($"[SQLiteDB ({typeof(T).Name})][Split ListCount({splitChildList.Length})] Start({start}), Count({count})"))
            {

                List<T> queryList = null;
                if (dbCache != null)
                {
                    // The cache is searched on UID with the sliced UIDs; otherwise one
                    // parameterised IN query is built with one ? per UID.
                    queryList = dbCache.GetCacheListByList("UID", rangeChildList);
                    FSLogger.DebugC($"[DB Cache - {typeof(T).Name}] RangeSortedList(): DataCount({queryList?.Count ?? -1}), ChildList({childList}), SplitCount({splitChildList.Length}), Start({start}), Count({count})");
                }
                else
                {
                    string inListString = string.Join(", ", rangeChildList.Select(o => "?"));

                    string sqlCommand = GetWhereInQueryString("UID", inListString);
                    queryList = handler.Handle().Query<T>(sqlCommand, rangeChildList.Cast<object>().ToArray());

                    FSLogger.DebugC($"[DB Query - {typeof(T).Name}] RangeSortedList(): DataCount({queryList?.Count ?? -1}) / {sqlCommand}");
                }

                if (queryList == null || queryList.Count == 0)
                {
                    FSLogger.ErrorC($"[SQLiteDB ({typeof(T).Name})][Split ListCount({splitChildList.Length})] No datas in DB: ChildList({childList}), Start({start}), Count({count})");

                    return resultList;
                }

                // The fetch must return exactly count rows; a slice such as 11_11 fetches one row
                // for a count of 2 and so returns an empty list.
                if (queryList.Count != count)
                {
                    FSLogger.ErrorC($"[SQLiteDB ({typeof(T).Name})][Split ListCount({splitChildList.Length})] Data Count is not matched: ChildList({childList}), Start({start}), Count({count})");

                    return resultList;
                }

                for (int i = 0; i < count; i++)
                {
                    // Puts the rows in slice order, matching UIDs as text.
                    T foundData = queryList.Find(o => (o.UID.ToString() == rangeChildList[i]));

                    if (foundData == null)
                    {
                        FSLogger.ErrorC($"[SQLiteDB ({typeof(T).Name})][Split ListCount({splitChildList.Length})] Can not find data in DB: Index({i}), EntityUID({splitChildList[i]}), Start({start}), Count({count})");

                        // A UID with no row stops the loop and returns only the rows already
                        // placed, so the result can be shorter than count.
                        return resultList;
                    }

                    resultList.Add(foundData);
                }

                FSLogger.InfoC($"[SQLiteDB ({typeof(T).Name})][Split ListCount({splitChildList.Length})] Sorted ListCount({resultList.Count}), Start({start}), Count({count})");
            }
            return resultList;
        }
    }
}
