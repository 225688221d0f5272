/*
 * Diffs two string-keyed snapshots into a CompareResult<T> of added, removed and updated entries.
 * Compare runs the three passes in turn, and each pass replaces one of the result's pre-built
 * empty dictionaries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.GarvaVel
{
    internal class Comparer
    {
        /// <summary>
        /// Example: last {a:1, b:2} and curr {b:3, c:4} give added {c:4}, removed {a:1} and updated
        /// {b:3}. LocationId keeps its empty default here.
        /// </summary>
        public static CompareResult<T> Compare<T>(in Dictionary<string, T> last, in Dictionary<string, T> curr)
        {
            Logger.Info($"[{typeof(T).Name}] last.Count: {last?.Count}, curr.Count: {curr?.Count}");

            CompareResult<T> ret = new CompareResult<T>();

            RetrieveAdded(last, curr, ret);
            RetrieveRemoved(last, curr, ret);
            RetrieveUpdated(last, curr, ret);

            Logger.Info($"[{typeof(T).Name}] added count: {ret.AddedDict?.Count}, removed count: {ret.RemovedDict?.Count}, updated count: {ret.UpdatedDict?.Count}");

            return ret;
        }

        private static void RetrieveAdded<T>(Dictionary<string, T> last, Dictionary<string, T> curr, CompareResult<T> result)
        {
            // A null curr makes AddedDict null rather than empty.
            result.AddedDict =
                    curr?.Where((item) => { return !last.ContainsKey(item.Key); })
                    .ToDictionary(item => item.Key, item => item.Value);
        }

        private static void RetrieveRemoved<T>(Dictionary<string, T> last, Dictionary<string, T> curr, CompareResult<T> result)
        {
            result.RemovedDict =
                last?.Where((item) => { return !curr.ContainsKey(item.Key); })
                .ToDictionary(item => item.Key, item => item.Value);
        }

        private static void RetrieveUpdated<T>(Dictionary<string, T> last, Dictionary<string, T> curr, CompareResult<T> result)
        {
            // Values are compared with Equals, which is reference equality unless T overrides it.
            result.UpdatedDict =
                curr?.Where((item) => { return last.ContainsKey(item.Key); })
                .Where((item) => { return !item.Value.Equals(last[item.Key]); })
                .ToDictionary(item => item.Key, item => item.Value);
        }
    }

    /// <summary>
    /// Holds the three diffs; each dictionary starts empty, but Compare sets it to null when its
    /// source snapshot is null.
    /// </summary>
    internal class CompareResult<T>
    {
        public Dictionary<string, T> AddedDict = new Dictionary<string, T>();
        public Dictionary<string, T> UpdatedDict = new Dictionary<string, T>();
        public Dictionary<string, T> RemovedDict = new Dictionary<string, T>();
        public string LocationId = string.Empty;
    }
}
