/*
 * Small LINQ-style helpers for sequences, sets and strings, used by the preview components.
 */
namespace Tizen.Tv.App.CoBA.Components.SmartThingsPreview
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using Tizen.TV.Service.CoBA.BPI;
    using Tizen.TV.Service.CoBA.Core;
    using Tizen.TV.Service.CoBA.Common;

    using static Tizen.Applications.ApplicationRunningContext;

    public static class Extensions
    {
        public delegate void Callback();

        /// <summary>
        /// Runs the action on every item and then returns the same sequence so calls can be
        /// chained. A lazy sequence is enumerated here and again by whoever consumes the result.
        /// </summary>
        public static IEnumerable<T> Do<T>(this IEnumerable<T> list, Action<T> action)
        {
            list.ForEach(action);
            return list;
        }

        /// <summary>
        /// A null list does nothing. A null action still enumerates the list but skips each call.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> list, Action<T> action)
        {
            if (list == null) return;
            foreach (var item in list)
            {
                action?.Invoke(item);
            }
        }

        /// <summary>
        /// Remove followed by Add replaces an element that compares equal with the given instance.
        /// The non-short-circuit &amp; ensures both calls always run. The result is true only when
        /// data was already present. If it was absent, Remove gives false, so the method returns
        /// false even though data is now in the set.
        /// </summary>
        public static bool Update<T>(this ISet<T> set, T data)
        {
            var o = set.Remove(data);
            var e = set.Add(data);
            return o & e;
        }

        public static bool IsNullOrEmpty(this string str)
        {
            return string.IsNullOrEmpty(str);
        }

        /// <summary>
        /// Null counts as empty. Count() walks the whole sequence when it is not a collection.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> list)
        {
            return (list == null || list.Count() == 0);
        }
    }
}
