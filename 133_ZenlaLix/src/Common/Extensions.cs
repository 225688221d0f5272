using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenlaLix.Common
{
    /// <summary>
    /// Extensions class
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// An extension function, run called action on every item and returns list.
        /// </summary>
        /// <typeparam name="T">IEnumerable&lt;&gt; type</typeparam>
        /// <param name="list">The IEnumerable instance that the method works on.</param>
        /// <param name="action">Action</param>
        /// <returns>IEnumerable</returns>
        public static IEnumerable<T> Do<T>(this IEnumerable<T> list, Action<T> action)
        {
            // Returns the same sequence, not a copy. A lazy query passed in is enumerated here and
            // again by whoever consumes the result.
            list.ForEach(action);
            return list;
        }

        /// <summary>
        /// An extension function, run called action on every item.
        /// </summary>
        /// <typeparam name="T">IEnumerable&lt;&gt; type</typeparam>
        /// <param name="list">The IEnumerable instance that the method works on.</param>
        /// <param name="action">Action</param>
        public static void ForEach<T>(this IEnumerable<T> list, Action<T> action)
        {
            // A null or empty sequence runs nothing. For a lazy sequence this check enumerates it
            // once before the loop enumerates it again.
            if (list.IsNullOrEmpty()) return;

            foreach (T item in list)
            {
                // A null action is skipped for each item, but the sequence is still walked.
                action?.Invoke(item);
            }
        }

        /// <summary>
        /// An extension function, deep copy data.
        /// </summary>
        /// <typeparam name="T">ICloneable&lt;&gt; type</typeparam>
        /// <param name="list">The IEnumerable instance that the method works on.</param>
        /// <returns>Copied List</returns>
        public static List<T> Clone<T>(this List<T> list) where T : ICloneable
        {
            // Null in gives null out, so callers can clone an absent list without checking first.
            if (list == null)
            {
                return null;
            }
            List<T> copy = new List<T>(list.Count);
            list.ForEach((item) =>
            {
                // Each item's Clone must return a T. Any other type throws InvalidCastException
                // here, and a null item throws NullReferenceException.
                copy.Add((T)item.Clone());
            });
            return copy;
        }

        /// <summary>
        /// An extension function, update same key item
        /// </summary>
        /// <typeparam name="T">ISet type</typeparam>
        /// <param name="set">The ISet instance that the method works on.</param>
        /// <param name="data">The data instance that the method works on.</param>
        /// <returns>True if the data was added to the set.</returns>
        public static bool Update<T>(this ISet<T> set, T data)
        {
            // Removing first makes an element that is equal under the set's comparer but holds
            // newer fields replace the stored one. Add alone would keep the old instance and
            // return false.
            set.Remove(data);
            return set.Add(data);
        }

        /// <summary>
        /// An extension function, check string is empty value.
        /// </summary>
        /// <param name="str">The string instance that the method works on.</param>
        /// <returns>True if str is empty.</returns>
        public static bool IsNullOrEmpty(this string str)
        {
            return String.IsNullOrEmpty(str);
        }

        /// <summary>
        /// An extension function, check ienumerable data is empty.
        /// </summary>
        /// <param name="list">The list instance that the method works on.</param>
        /// <returns>True if list is empty.</returns>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> list)
        {
            // Count() walks the whole sequence unless it is a collection, so a lazy source is
            // evaluated in full.
            return list == null || list.Count() == 0;
        }

        public delegate void Callback();
    }
}
