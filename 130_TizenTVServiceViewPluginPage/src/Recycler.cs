/*
 * A pool of reusable objects grouped by string key, capped both per key and in total. Put stores a
 * value, or hands it to DestroyValue if either cap would be exceeded. Obtain returns the most
 * recently stored value for a key after passing it to ResetValue. Clear destroys every stored
 * value and resets the count.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using CoBACommon = Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public class Recycler<V> where V : class
    {
        public delegate void DestroyValueDelegate(string key, V value);
        public delegate void ResetValueDelegate(V value);

        /// <summary>
        /// Each key maps to a list used as a stack: values are added and taken at the end.
        /// </summary>
        private Dictionary<string, LinkedList<V>> recycled = new Dictionary<string, LinkedList<V>>();

        public event DestroyValueDelegate DestroyValue;
        public event ResetValueDelegate ResetValue;

        /// <summary>
        /// Total number of values across all keys; kept in step by Put, Obtain and Clear.
        /// </summary>
        private int totalCount = 0;

        private readonly int maxTotal;
        private readonly int maxByKey;

        public Recycler(int maxTotal, int maxByKey)
        {
            this.maxTotal = maxTotal;
            this.maxByKey = maxByKey;
        }

        public void Put(string key, V value)
        {
            // A null key throws from the Dictionary.
            if (!recycled.ContainsKey(key))
            {
                recycled.Add(key, new LinkedList<V>());
            }

            LinkedList<V> valueList = recycled[key];

            // The per-key cap is checked first. Example: with maxByKey 2 and two values already
            // stored under a key, a third Put for that key goes to DestroyValue instead.
            if (valueList.Count + 1 > maxByKey)
            {
                // A rejected value is not stored; with no handler attached, it is simply dropped.
                DestroyValue?.Invoke(key, value);
            }
            else if (totalCount + 1 > maxTotal)
            {
                DestroyValue?.Invoke(key, value);
            }
            else
            {
                valueList.AddLast(value);
                totalCount++;
            }
        }

        public V Obtain(string key)
        {
            LinkedList<V> valueList = recycled.GetOrDefault(key, null);
            if (valueList == null || valueList.Count == 0)
            {
                // Returns null when nothing is stored for the key.
                return default(V);
            }

            V value = valueList.Last.Value;
            // ResetValue runs before the value leaves the list.
            ResetValue?.Invoke(value);
            valueList.RemoveLast();
            CoBACommon.FSLogger.Debug($"totalCount : {totalCount}");
            totalCount--;
            return value;
        }

        public void Clear()
        {
            CoBACommon.FSLogger.Debug($"totalCount : {totalCount}");

            foreach (KeyValuePair<string, LinkedList<V>> keyValue in recycled)
            {
                foreach (V value in keyValue.Value)
                {
                    // Every stored value is passed to DestroyValue before the dictionary is
                    // emptied.
                    DestroyValue?.Invoke(keyValue.Key, value);
                }
            }

            recycled.Clear();
            totalCount = 0;
        }
    }
}
