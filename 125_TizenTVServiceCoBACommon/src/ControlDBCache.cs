/*
 * Keeps an in-memory map from UID to row objects of one table type, so callers can mirror inserts,
 * updates and deletes and then query rows without the database. The single-item methods are the
 * primitives, and the list variants loop over them. Lookups by column name use reflection on the
 * row type's public properties and compare values as strings. Each instance holds its own map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// This class provide a interface for control server DB cache
    ///
    /// </summary>
    internal class ControlDBCache<T> where T : TableBase, new()
    {
        private static readonly ThreadLocal<Dictionary<int, T>> tlValue
            = new ThreadLocal<Dictionary<int, T>>(() => { return new Dictionary<int, T>(); });
        /// <summary>
        /// Keyed by the row's UID, so each UID holds at most one row.
        /// </summary>
        private Dictionary<int, T> cache = new Dictionary<int, T>();

        public ControlDBCache()
        {
            FSLogger.DebugC("%s1", s1: typeof(T).Name);
        }

        /// <summary>
        /// This method add cache item
        /// </summary>
        internal void AddCache(T cacheItem)
        {
            // A duplicate UID is reported, but the indexer assignment below does not throw and
            // replaces the stored row, so adding behaves as an upsert.
            if (cache.ContainsKey(cacheItem.UID))
            {
                FSLogger.ErrorC("[Exception] The cache key of UID(%d1) already exist to add", cacheItem.UID);
                FSLogger.Exception(new Exception("The cache key of UID already exist to add"));
            }
            cache[cacheItem.UID] = cacheItem;
        }

        internal void AddCaches(List<T> cacheItems)
        {
            FSLogger.DebugC("[ControlDBCache Debug] [T(%s1)] AddCaches: Cache Count (%d1)", cacheItems.Count, s1: typeof(T).Name);
            foreach (T item in cacheItems)
            {
                AddCache(item);
            }
        }

        /// <summary>
        /// This method update cache item
        /// </summary>
        internal void UpdateCache(T cacheItem)
        {
            // A missing UID is reported in the same way, yet the assignment below still inserts
            // the row.
            if (!cache.ContainsKey(cacheItem.UID))
            {
                FSLogger.ErrorC("[Exception] There is no cache key of UID (%d1) to update", cacheItem.UID);
                FSLogger.Exception(new Exception("There is no cache key of UID to update"));
            }

            cache[cacheItem.UID] = cacheItem;
        }

        internal void UpdateCaches(List<T> cacheItems)
        {
            FSLogger.DebugC("[ControlDBCache Debug] [T(%s1)] UpdateCaches: Cache Count (%d1)", cacheItems.Count, s1: typeof(T).Name);
            foreach (T item in cacheItems)
            {
                UpdateCache(item);
            }
        }

        /// <summary>
        /// This method delete cache item
        /// </summary>
        internal void DeleteCache(int cacheItemKey)
        {
            // Dictionary.Remove returns false rather than throwing for an absent key, so only the
            // report above marks the miss.
            if (!cache.ContainsKey(cacheItemKey))
            {
                FSLogger.ErrorC("[Exception] There is no cache key of UID (%d1) to delete", cacheItemKey);
                FSLogger.Exception(new Exception("There is no cache key of UID to delete"));
            }

            cache.Remove(cacheItemKey);
        }

        /// <summary>
        /// The key is parsed with Convert.ToInt32, so "42" deletes UID 42 and a null string becomes
        /// 0. Non-numeric text throws FormatException.
        /// </summary>
        internal void DeleteCache(String cacheItemKey)
        {
            DeleteCache(Convert.ToInt32(cacheItemKey));
        }

        internal void DeleteCaches(List<T> cacheItems)
        {
            FSLogger.DebugC("[ControlDBCache Debug] [T(%s1)] DeleteCaches: Cache Count (%d1)", cacheItems.Count, s1: typeof(T).Name);
            foreach (T item in cacheItems)
            {
                DeleteCache(item.UID);
            }
        }

        /// <summary>
        /// This method delete all cache item
        /// </summary>
        internal void ClearCache()
        {
            FSLogger.DebugC("[ControlDBCache Debug] [T(%s1)] Clear All Caches", s1: typeof(T).Name);
            cache.Clear();
        }

        /// <summary>
        /// This method return cache item
        /// </summary>
        internal T GetCache(int uid)
        {
            // An absent UID yields default(T), which is null because T derives from the TableBase
            // class.
            if (cache.ContainsKey(uid))
                return cache[uid];
            else
                return default(T);
        }

        internal List<T> GetCacheList()
        {
            return cache.Values.ToList();
        }

        /// <summary>
        /// An empty or null key returns every row. Otherwise the key must name a public property of
        /// T, and a row matches when that property's ToString equals value exactly, so an int
        /// column holding 7 matches "7".
        /// </summary>
        internal List<T> GetCacheList(String key, String value)
        {
            if (String.IsNullOrEmpty(key))
                return GetCacheList();
            PropertyInfo keyValue = typeof(T).GetProperty(key);

            return cache.Values.Where(x => keyValue.GetValue(x).ToString() == value).ToList();
        }

        /// <summary>
        /// The int is turned into text first, so 7 is compared as "7".
        /// </summary>
        internal List<T> GetCacheList(String key, int value)
        {
            return GetCacheList(key, value.ToString());
        }

        /// <summary>
        /// Uses the same text comparison, but a row matches when its property text equals any entry
        /// of valueList. An empty key is not treated as "all rows" here.
        /// </summary>
        internal List<T> GetCacheListByList(String key, String[] valueList)
        {
            PropertyInfo keyValue = typeof(T).GetProperty(key);
            return cache.Values.Where(x => valueList.Contains(keyValue.GetValue(x).ToString())).ToList();
        }
    }
}
