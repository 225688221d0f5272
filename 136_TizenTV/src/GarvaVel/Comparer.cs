/*
 * Finds the differences between two string-keyed snapshots of any value type. Compare runs three
 * independent LINQ passes that fill the added, removed and changed dictionaries of a
 * CompareResult<T>. LocationId is left at its initial empty value by these methods.
 */
using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.GarvaVel
{
    internal class Comparer
    {
        /// <summary>
        /// Classifies keys as added, removed or updated between two snapshots. A null curr leaves
        /// AddedDict and UpdatedDict null, and a null last leaves RemovedDict null. If only one
        /// side is null, every key on the other side counts as added or removed.
        /// </summary>
        public static CompareResult<T> Compare<T>(in Dictionary<string, T> last, in Dictionary<string, T> curr)
        {
            Logger.Info($"[{typeof(T).Name}] last.Count: {last?.Count}, curr.Count: {curr?.Count}");

            var result = new CompareResult<T>();
            RetrieveAdded(last, curr, result);
            RetrieveRemoved(last, curr, result);
            // Worked example: last {a:1, b:2} and curr {b:3, c:4} give added {c:4}, removed {a:1}
            // and updated {b:3}.
            RetrieveUpdated(last, curr, result);

            Logger.Info($"[{typeof(T).Name}] added count: {result.AddedDict?.Count}, removed count: {result.RemovedDict?.Count}, updated count: {result.UpdatedDict?.Count}");
            return result;
        }

        private static void RetrieveAdded<T>(Dictionary<string, T> last, Dictionary<string, T> curr, CompareResult<T> result)
        {
            // New dictionaries are built, so later changes to curr do not alter the result.
            result.AddedDict = curr?
                .Where(item => last == null || !last.ContainsKey(item.Key))
                .ToDictionary(item => item.Key, item => item.Value);
        }

        private static void RetrieveRemoved<T>(Dictionary<string, T> last, Dictionary<string, T> curr, CompareResult<T> result)
        {
            result.RemovedDict = last?
                .Where(item => curr == null || !curr.ContainsKey(item.Key))
                .ToDictionary(item => item.Key, item => item.Value);
        }

        private static void RetrieveUpdated<T>(Dictionary<string, T> last, Dictionary<string, T> curr, CompareResult<T> result)
        {
            // Checking ContainsKey first keeps the last[item.Key] lookup from throwing. Change is
            // judged by T.Equals, so reference types without an Equals override count as updated
            // whenever the instances differ. A null value in curr for a shared key throws.
            result.UpdatedDict = curr?
                .Where(item => last != null && last.ContainsKey(item.Key))
                .Where(item => !item.Value.Equals(last[item.Key]))
                .ToDictionary(item => item.Key, item => item.Value);
        }
    }

    internal class CompareResult<T>
    {
        /// <summary>
        /// These initial empty dictionaries are always overwritten by Compare, possibly with null.
        /// </summary>
        public Dictionary<string, T> AddedDict = new Dictionary<string, T>();
        public Dictionary<string, T> UpdatedDict = new Dictionary<string, T>();
        public Dictionary<string, T> RemovedDict = new Dictionary<string, T>();
        public string LocationId = string.Empty;
    }
}
