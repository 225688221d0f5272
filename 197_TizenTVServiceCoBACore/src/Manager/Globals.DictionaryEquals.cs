/*
 * Compares two dictionaries by content, so they are equal when they hold the same keys mapped to
 * equal values, in any order.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public static partial class Globals
    {
        internal static bool DictionaryEquals<TKey, TValue>(this Dictionary<TKey, TValue> left, Dictionary<TKey, TValue> right)
        {
            // Covers the same instance and also both being null, which count as equal.
            if (ReferenceEquals(left, right))
                return true;

            if (left == null || right == null)
                return false;

            // Keys are unique, so equal counts plus every left key being found in right with an
            // equal value proves equality; for example {a:1} against {a:1,b:2} already fails here.
            if (left.Count != right.Count)
                return false;

            // The default comparer uses TValue's own equality and accepts null values.
            var valueComparer = EqualityComparer<TValue>.Default;

            foreach (var pair in left)
            {
                TValue value2;
                if (!right.TryGetValue(pair.Key, out value2))
                    return false;
                if (!valueComparer.Equals(pair.Value, value2))
                    return false;
            }
            return true;
        }
    }
}
