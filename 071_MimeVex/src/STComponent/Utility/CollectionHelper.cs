/*
 * Extension helpers that reorder, filter and search lists. Both Sort overloads sort a copy with
 * List.Sort, then pass it to ApplyChanges, which rearranges the ObservableCollection in place
 * using Move calls. SortTo does the same with an order the caller supplies. SyncList edits a plain
 * IList until it matches a target list, and the remaining methods filter or search sequences by
 * type or by predicate.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ZenlaLix.Common;

namespace MimeVex.STComponent.Utility
{
    internal static class CollectionHelper
    {
        public static void Sort<TSource>(this ObservableCollection<TSource> list)
        {
            var listBackup = list.ToList();
            listBackup.Sort();

            ApplyChanges(list, listBackup);
        }

        public static void Sort<TSource>(this ObservableCollection<TSource> list, IComparer<TSource> comparer)
        {
            if (list == null)
                return;

            var listBackup = list.ToList();
            listBackup.Sort(comparer);
            
            ApplyChanges(list, listBackup);
        }

        public static void SortTo<TSource>(this ObservableCollection<TSource> from, IList<TSource> to)
        {
            from.ApplyChanges(to);
        }

        /// <summary>
        /// Reorders from to match to, one Move per misplaced entry, so from is never cleared and
        /// refilled. Every entry of to must be present in from.
        /// </summary>
        private static void ApplyChanges<TSource>(this ObservableCollection<TSource> from, IList<TSource> to)
        {
            if (from == null)
                return;
            
            // Entries before i already match, so each step searches only from i onward. Example:
            // from [C,A,B], to [A,B,C]. At i=0, A moves from 1 to 0, giving [A,C,B]. At i=1, B
            // moves from 2 to 1, giving [A,B,C]. At i=2 the entries already match.
            for (int i = 0; i < to.Count; i++)
            {
                if (!Equals(to[i], from[i]))
                {
                    int destIndex = from.FindIndexAfter(to[i], i);
                    // If to holds an item that is not in from at or after i, the sort stops here
                    // and from keeps the moves made so far.
                    if (destIndex == -1)
                    {
                        Logger.Error($"Error on sorting: {i} was not found on from");
                        
                        return;
                    }
                    from.Move(destIndex, i);
                }
            }
        }

        private static int FindIndexAfter<TSource>(this IList<TSource> list, TSource item, int index)
        {
            if (list == null )
                return -1;
            while (index < list.Count)
            {
                if (Equals(list[index], item))
                    return index;
                   
                index++;
            }

            return -1;
        }

        public static IEnumerable<TDest> WhereTypeIs<TDest>(this IEnumerable list)
        {
            if (list == null)
                yield break;

            foreach (var item in list)
            {
                if (item is TDest typed)
                    yield return typed;
            }
        }
        
        /// <summary>
        /// Unlike WhereTypeIs, items that do not match are yielded as default values, so the output
        /// has one entry per input item and positions line up.
        /// </summary>
        public static IEnumerable<TDest> AsTyped<TDest>(this IEnumerable list)
        {
            if (list == null)
                yield break;

            foreach (var item in list)
            {
                if (item is TDest typed)
                    yield return typed;
                else
                    yield return default;
            }
        }
        
        public static int FindIndexWhere<TSource>(this IEnumerable<TSource> source, System.Predicate<TSource> pred)
        {
            if (source == null)
                return -1;
            
            var index = 0;
            foreach (var item in source)
            {
                if (pred(item))
                    return index;
                ++index;
            }
            return -1;
        }
        
        /// <summary>
        /// Makes source equal to target while leaving matching items where they are. Missing items
        /// are inserted, items standing before the next match are removed, and anything beyond
        /// target's length is cut off.
        /// </summary>
        public static void SyncList<TSource>(this IList<TSource> source, IList<TSource> target)
        {
            for (int i = 0; i < target.Count; i++)
            {
                var pos = source.IndexOf(target[i]);

                if (pos == -1)
                    source.Insert(i, target[i]);
                else if (i < pos)
                    for (; i < pos; pos--)
                        source.RemoveAt(i);
                else if (i != pos)
                    Logger.Error("Logic Error need to fix group list sync logic");
            }

            while (target.Count < source.Count)
                source.RemoveAt(target.Count);
        }
    }
}
