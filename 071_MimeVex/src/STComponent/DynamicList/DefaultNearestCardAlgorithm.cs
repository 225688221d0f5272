/*
 * Picks the card that should take focus after the focused card, or null if there is none. The
 * search stops at the first index where TryGetCardAt succeeds, in this order: the focused group
 * from the focused item upward, the same group from the focused item downward, the earlier groups
 * from nearest to farthest, then the later groups. The helpers share only the list and the
 * starting index.
 */
using MimeVex.STComponent.DynamicList.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace MimeVex.STComponent.DynamicList
{
    class DefaultNearestCardAlgorithm : IDynamicListNearestCardAlgorithm
    {
        /// <summary>
        /// For example, with focus at group 2, item 3 the tries run (2,3), (2,2), (2,1), (2,0),
        /// then (2,3), (2,4) and on to the group's end. Next come group 1 and then group 0, each
        /// from its last item back to item 0. Last come groups 3 and up, each from item 0 onward.
        /// </summary>
        public ComponentBase FindNextFocus(DynamicListView dynamicList, CardIndex focusedIndex)
        {
            // A null list or an invalid index gives null before any lookup.
            if (dynamicList == null || !focusedIndex.Valid())
            {
                return null;
            }
            
            if(FindUpperInGroup(dynamicList, focusedIndex, out var upperInGroup))
            {
                return upperInGroup;
            }
            if (FindLowerInGroup(dynamicList, focusedIndex, out var lowerInGroup))
            {
                return lowerInGroup;
            }

            if(FindUpperOtherGroup(dynamicList, focusedIndex, out var upperOtherGroup))
            {
                return upperOtherGroup;
            }
            if(FindLowerOtherGroup(dynamicList, focusedIndex, out var lowerOtherGroup))
            {
                return lowerOtherGroup;
            }
            return null;
        }

        private bool FindUpperInGroup(DynamicListView dynamicList, CardIndex focusedIndex, out ComponentBase card)
        {
            // The range includes the focused item itself, so a card at the focused index is
            // returned first.
            for (int i = focusedIndex.ItemIndex; 0 <= i; --i)
            {
                if (dynamicList.TryGetCardAt(new CardIndex(focusedIndex.GroupIndex, i), out card))
                {
                    return true;
                }
            }
            card = null;
            return false;
        }

        private bool FindLowerInGroup(DynamicListView dynamicList, CardIndex focusedIndex, out ComponentBase card)
        {
            // This also starts at the focused item, so that index is tried a second time.
            // GetGroupCardCount is read again on every pass.
            for (int i = focusedIndex.ItemIndex; i < dynamicList.GetGroupCardCount(focusedIndex.GroupIndex); ++i)
            {
                if (dynamicList.TryGetCardAt(new CardIndex(focusedIndex.GroupIndex, i), out card))
                {
                    return true;
                }
            }
            card = null;
            return false;
        }

        private bool FindUpperOtherGroup(DynamicListView dynamicList, CardIndex focusedIndex, out ComponentBase card)
        {
            // Groups are walked nearest-first, and each group from its last item. This returns the
            // card closest to the end of the previous group.
            for (int groupIndex = focusedIndex.GroupIndex - 1; 0 <= groupIndex; --groupIndex)
            {
                for (int itemIndex = dynamicList.GetGroupCardCount(groupIndex) - 1; 0 <= itemIndex; --itemIndex)
                {
                    if (dynamicList.TryGetCardAt(new CardIndex(groupIndex, itemIndex), out card))
                    {
                        return true;
                    }
                }
            }
            card = null;
            return false;
        }

        private bool FindLowerOtherGroup(DynamicListView dynamicList, CardIndex focusedIndex, out ComponentBase card)
        {
            // Later groups are scanned from their first item, so the card nearest the start of the
            // next group wins.
            for (int groupIndex = focusedIndex.GroupIndex + 1; groupIndex < dynamicList.GetGroupCount(); ++groupIndex)
            {
                for (int itemIndex = 0; itemIndex < dynamicList.GetGroupCardCount(groupIndex); ++itemIndex)
                {
                    if (dynamicList.TryGetCardAt(new CardIndex(groupIndex, itemIndex), out card))
                    {
                        return true;
                    }
                }
            }
            card = null;
            return false;
        }
    }
}
