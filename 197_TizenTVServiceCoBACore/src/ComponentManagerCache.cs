/*
 * Keeps a per-class-ID cache of component records (version, package ID, path) in memory and in a
 * line-based text file under DB.PATH_DATA. Load fills the dictionary from the file, Set rebuilds
 * it from a ComponentVersionManager and then calls Save, and CheckVersion compares the cache
 * against that manager. Data and Path answer lookups from the first record of each list. All
 * members share the one dictionary, using it as its own lock object, except Load and IsEmpty,
 * which touch it without locking.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// The file is a version line, then for each class ID a line with the ID, a line with the
    /// record count, and three lines per record (version, packageId, path). For example, "2", "A",
    /// "1", "5", "p", "/x" gives class A one record with version 5.
    /// </summary>
    class ComponentManagerCache
    {
        private readonly String FILENAME_CACHE = "components.cache";
        private readonly String CACHE_VERSION = "2";

        public Dictionary<string, List<Object>> dic = new Dictionary<string, List<Object>>();

        public class Object
        {
            public int version;
            public string packageId;
            public string path;
        };

        /// <summary>
        /// Returns the first record for the class ID, or null when the ID is absent or its list is
        /// empty.
        /// </summary>
        internal Object Data(String classId)
        {
            lock (dic)
            {
                if (dic.ContainsKey(classId) && dic[classId].Count > 0)
                    return dic[classId][0];
            }
            return null;
        }


        internal void Load()
        {
            try
            {
                using (FSStreamReader sr = new FSStreamReader(DB.PATH_DATA + FILENAME_CACHE))
                {
                    /* HEADER */
                    String version = sr.ReadLine();
                    // A missing or different header leaves the cache empty, so IsEmpty reports
                    // true and the caller can rebuild it.
                    if (version != CACHE_VERSION)
                    {
                        FSLogger.ErrorC("Cache version not match: %s1 vs %s2", version, CACHE_VERSION);
                        dic.Clear();
                        return;
                    }
                    /* BODY */
                    while (!sr.EndOfStream())
                    {
                        String classId = sr.ReadLine();
                        // A class ID that appears twice makes Add throw, as does a count line that
                        // int.Parse rejects; the catch below then logs and empties the whole
                        // cache.
                        dic.Add(classId, new List<Object>());
                        int cnt = int.Parse(sr.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                        for (int k = 0; k < cnt; k++)
                        {
                            Object obj = new Object();
                            obj.version = int.Parse(sr.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                            obj.packageId = sr.ReadLine();
                            obj.path = sr.ReadLine();
                            dic[classId].Add(obj);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("Can't read the componentCache, %s1%s2 : %s3", DB.PATH_DATA, FILENAME_CACHE, ex.Message);
                dic.Clear();
            }
        }

        internal void Set(ComponentVersionManager cvm)
        {
            using (var ct = new CheckTime("Set"))
            {
                // The dictionary is cleared and refilled under separate short locks, so another
                // thread taking the lock in between can see a partly rebuilt cache.
                lock (dic)
                    dic.Clear();
                lock (cvm.hashs)
                {
                    foreach (var each in cvm.hashs)
                    {
                        lock (dic)
                            dic.Add(each.Key, new List<Object>());
                        foreach (var agent in each.Value)
                        {
                            var newval = new Object();
                            newval.version = agent.version;
                            newval.packageId = agent.packageId;
                            newval.path = agent.path;
                            lock (dic)
                                dic[each.Key].Add(newval);
                        }
                    }
                }
                ct.Check(100);
                Save();
            }
        }

        internal void Save()
        {
            // Copy the dic to avoid lock during the filesystem writing.
            Dictionary<string, List<Object>> hash = null;
            lock (dic)
            {
                // Only the dictionary is copied; the record lists it holds are the same objects,
                // so writing the file later does not need the lock.
                hash = new Dictionary<string, List<Object>>(dic);
            }
            try
            {
                using (var sw = new FSStreamWriter(DB.PATH_DATA + FILENAME_CACHE))
                {
                    /* HEADER */
                    sw.WriteLine(CACHE_VERSION);
                    /* BODY */
                    foreach (var each in hash)
                    {
                        sw.WriteLine(each.Key);
                        // The count line is what lets Load know how many three-line records to
                        // read before the next class ID.
                        sw.WriteLine(each.Value.Count.ToString());
                        foreach (var local in each.Value)
                        {
                            sw.WriteLine(local.version.ToString());
                            sw.WriteLine(local.packageId);
                            sw.WriteLine(local.path);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("Can't write the componentCache, %s1%s2 : %s3", DB.PATH_DATA, FILENAME_CACHE, ex.Message);
            }
        }

        internal bool CheckVersion(ComponentVersionManager cvm)
        {
            Dictionary<string, List<Object>> hash = null;
            lock (dic)
            {
                hash = new Dictionary<string, List<Object>>(dic);
            }
            lock (cvm.hashs)
            {
                foreach (var each in cvm.hashs)
                {
                    // Only class IDs present in the manager are checked, so extra IDs in the cache
                    // do not cause a mismatch.
                    if (hash.ContainsKey(each.Key) == false || hash[each.Key].Count == 0)
                    {
                        FSLogger.ErrorC("COMP:%s1/%d1 is not founded in Cache", each.Value[0].version, each.Key);
                        return false;
                    }
                    // Only the first entry of each list is compared; an empty cache list counts as
                    // not found above.
                    if (each.Value[0].version != hash[each.Key][0].version)
                    {
                        FSLogger.ErrorC("VERSION MISMATCH: Cache:%s1/%d1, Installed Component:%s2/%d2", each.Key, each.Value[0].version, each.Key, hash[each.Key][0].version);
                        return false;
                    }
                }
            }
            FSLogger.DebugC("VERSION MATCH");
            return true;
        }
        /// <summary>
        /// Reads the count without the lock and logs "T" or "F" before returning it.
        /// </summary>
        internal bool IsEmpty()
        {
            bool bPass = (dic.Count == 0); ;
            FSLogger.DebugC("IsEmpty:%s1", bPass ? "T" : "F");
            return bPass;
        }

        /// <summary>
        /// Scans the classes in dictionary order and returns the path from the first class whose
        /// first record has the package ID. Returns an empty string when nothing matches.
        /// </summary>
        internal string Path(string packageId)
        {
            lock (dic)
            {
                foreach (var each in dic)
                {
                    if (each.Value.Count > 0 && each.Value[0].packageId == packageId)
                        return each.Value[0].path;
                }
            }
            return "";
        }
    }
}
