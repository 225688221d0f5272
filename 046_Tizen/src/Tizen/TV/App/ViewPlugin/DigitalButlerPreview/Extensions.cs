/*
 * Small extension helpers for sequences, lists, sets and strings. Several of them accept null
 * input and return a fallback instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.Tv.App.ViewPlugin.DigitalButlerPreview
{
    public static class Extensions
    {
        public delegate void Callback();

        /// <summary>
        /// Runs the action through ForEach and then returns the same sequence, so a lazy sequence
        /// is enumerated here and again by whoever consumes the result.
        /// </summary>
        public static IEnumerable<T> Do<T>(this IEnumerable<T> list, Action<T> action)
        {
            list.ForEach(action);
            return list;
        }

        /// <summary>
        /// A null list makes this do nothing. A null action also skips every call, but the list is
        /// still enumerated.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> list, Action<T> action)
        {
            if( list != null )
            {
                foreach( var item in list )
                {
                    action?.Invoke( item );
                }
            }
        }

        /// <summary>
        /// Makes a deep copy by calling Clone on each item, so a null item throws. A null list
        /// returns null.
        /// </summary>
        public static List<T> Clone<T>(this List<T> list) where T : ICloneable
        {
            if( null == list )
            {
                return null;
            }
            var copy = new List<T>( list.Count );
            list.ForEach( ( T item ) => {
                copy.Add( ( T ) item.Clone() );
            });
            return copy;
        }

        /// <summary>
        /// Removing first means the set ends up holding the passed instance even when an equal
        /// element was already there; Add on its own would keep the old instance.
        /// </summary>
        public static bool Update<T>(this ISet<T> set, T data)
        {
            set.Remove(data);
            return set.Add(data);
        }

        public static bool IsNullOrEmpty(this string str)
        {
            return string.IsNullOrEmpty(str);
        }

        /// <summary>
        /// Count() may walk the whole sequence just to compare its length with zero.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> list)
        {
            return (list == null) || (list.Count() == 0) ? true : false;
        }
    }//end of class Extensions
}
