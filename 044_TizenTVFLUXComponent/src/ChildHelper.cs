/*
 * Keeps the ordered list of ScrollableItem children shown by a ScrollableBase and sends tile
 * events from their views back to that owner. AddView attaches a new item's view, tells the owner,
 * hooks its events and inserts it into childList; a scrapped item is only unscrapped, because
 * scrapping keeps both its view and its handlers. The removal paths differ in what they tell the
 * owner: detached for views handed to the Recycler, destroyed for views that are dropped.
 * ScrapViews moves every child into the recycler's scrap list, and RemoveAndRecycleScraps or
 * RemoveAndDestroyScraps then finishes those scraps. itemViewTable maps view ID to item for
 * view-or-folder items only, and every event handler and FindContainingItem reads it.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    internal class ChildHelper
    {
        private ScrollableBase scrollableBase;

        private List<ScrollableItem> childList = new List<ScrollableItem>();
        /// <summary>
        /// Filled only by AddEventHandlers and emptied only by RemoveEventHandlers, so it holds
        /// just the hooked view-or-folder items that are still present.
        /// </summary>
        private Dictionary<uint, ScrollableItem> itemViewTable = new Dictionary<uint, ScrollableItem>();

        public ChildHelper(ScrollableBase owner)
        {
            scrollableBase = owner;
        }

        public void Clear()
        {
            // Entries in itemViewTable are dropped through RemoveEventHandlers, so nothing else
            // needs to clear the table here.
            foreach (var item in childList)
            {
                RemoveEventHandlers(item);
                scrollableBase.DispatchChildDestroyed(item);
            }

            childList.Clear();
        }

        public void Destroy()
        {
            Clear();

            // After this every other method would dereference a null field, so the helper must not
            // be used again.
            childList = null;
            itemViewTable = null;
            scrollableBase = null;
        }

        public void ScrapViews(Recycler recycler)
        {
            // Leftover scraps from an earlier pass are dropped first. Handlers stay hooked, which
            // lets AddView reuse a scrap with only Unscrap.
            recycler.Clear();

            foreach (var item in childList)
            {
                recycler.ScrapView(item);
            }

            childList.Clear();
        }

        internal void RemoveAndRecycleScraps(Recycler recycler, bool forceRecycle = false)
        {
            // The count is read once and the loop reads by index, which assumes RecycleView and
            // RemoveView leave the scrap list's order and length as they are until the Clear
            // below.
            int scrapCount = recycler.GetScrapCount();
            FluxLogger.InfoP("%d1 items will put into recycler pool.", scrapCount);
            for (int i = 0; i < scrapCount; ++i)
            {
                var item = recycler.GetScrapViewAt(i);
                // After ScrapViews the item is no longer in childList, so Remove returns false.
                // The call still unhooks its events and tells the owner the child is detached
                // before it goes to the pool.
                RemoveView(item);
                recycler.RecycleView(item, forceRecycle);
            }
            recycler.Clear();
        }

        internal void RemoveAndDestroyScraps(Recycler recycler)
        {
            FluxLogger.InfoP("%d1 items will destroy.", recycler.GetScrapCount());
            int scrapCount = recycler.GetScrapCount();
            for (int i = 0; i < scrapCount; ++i)
            {
                var item = recycler.GetScrapViewAt(i);
                // Unlike the recycle path, each scrap is reported as destroyed and is not returned
                // to the recycler.
                RemoveAndDestroyView(item);
            }
            recycler.Clear();
        }

        public void AddView(ScrollableItem item, int index)
        {
            if (item is null || item.ItemView == null)
            {
                FluxLogger.FatalP("Try to add null item");
                return;
            }

            // Check whether it is a newly allocated view.
            if (item.IsScrap())
            {
                item.Unscrap();
            }
            else
            {
                scrollableBase.Add(item.ItemView);
                scrollableBase.DispatchChildAttached(item);
                AddEventHandlers(item);
            }

            // -1 means append. With three children, index becomes 3. Any other value must be
            // within 0 to Count, or Insert throws.
            if (index == -1)
            {
                index = childList.Count;
            }

            childList.Insert(index, item);
        }

        public bool RemoveAndDestroyView(ScrollableItem item)
        {
            if (item is null)
            {
                FluxLogger.FatalP("Try to destroy null item");
                return false;
            }

            RemoveEventHandlers(item);
            scrollableBase.DispatchChildDestroyed(item);
            // Returns whether the item was in childList. The events are unhooked and the owner is
            // told even when it was not.
            return childList.Remove(item);
        }

        public bool RemoveView(ScrollableItem item)
        {
            if (item is null)
            {
                FluxLogger.FatalP("Try to remove null item");
                return false;
            }

            RemoveEventHandlers(item);
            scrollableBase.DispatchChildDetached(item);
            return childList.Remove(item);
        }

        internal void RemoveAndRecycleItems(Recycler recycler)
        {
            // A null recycler makes this a no-op, so childList and the handlers stay as they were.
            if (recycler == null)
            {
                return;
            }

            foreach (var item in childList)
            {
                RemoveEventHandlers(item);
                scrollableBase.DispatchChildDetached(item);
                // Recycling is forced here, whereas RemoveAndRecycleScraps leaves it to the
                // caller.
                recycler.RecycleView(item, true);
            }

            childList.Clear();
        }

        public int GetChildCount()
        {
            return childList.Count;
        }

        public ScrollableItem GetChildAt(int index)
        {
            // An index out of range gives null rather than an exception, which GetItem relies on
            // when it checks for null.
            if (index >= 0 && index < childList.Count)
            {
                return childList[index];
            }
            return null;
        }

        public Component FindContainingItemView(Component view)
        {
            if (view == null)
            {
                return null;
            }

            // Climbs the parent chain until the next parent is scrollableBase, so current ends as
            // the direct child that holds view. For view, A, scrollableBase, the result is A. If
            // view is itself a direct child, the result is view.
            FluxView current = view;
            FluxView parent = current.GetParent() as FluxView;
            for (; parent != null && parent != scrollableBase; parent = parent.GetParent() as FluxView)
            {
                current = parent;
            }

            // The result is null if the chain ends, or reaches a parent that is not a FluxView,
            // before it gets to scrollableBase.
            return parent == scrollableBase ? current as Component : null;
        }

        public ScrollableItem FindContainingItem(Component view)
        {
            Component itemView = FindContainingItemView(view);

            // Only hooked view-or-folder items are in the table, so other children give null even
            // when their view is found.
            if (itemView != null && itemViewTable.TryGetValue(itemView.ID, out ScrollableItem item))
            {
                return item;
            }
            return null;
        }

        internal ScrollableItem GetItem(int groupIndex, int itemIndex, ScrollableItem.Type itemType)
        {
            int childCount = GetChildCount();
            // This is a linear scan over the children. A match marked PendingRemove is logged and
            // skipped, and the scan goes on, so a later live copy with the same indices and type
            // can still be returned.
            for (int index = 0; index < childCount; ++index)
            {
                ScrollableItem item = GetChildAt(index);
                if (item != null)
                {
                    if (item.GroupIndex == groupIndex && item.ItemIndex == itemIndex && item.ItemType == itemType)
                    {
                        // Find the item which is not removed yet.
                        if (item.PendingRemove == false)
                        {
                            return item;
                        }
                        else
                        {
                            FluxLogger.InfoP(
                                "tem groupIndex:%d1, itemIndex:%d2 itemType: %s1 is PendingRemove. childIndex :%d3 childCount: %d4",
                                groupIndex,
                                itemIndex,
                                index,
                                childCount,
                                9999999L,
                                FluxLogger.EnumToString(itemType));
                        }
                    }
                }
            }

            FluxLogger.ErrorP(
                "Failed!! Item groupIndex:%d1, itemIndex:%d2 itemType: %s1 doesn't loaded !!! childCount: %d3",
                groupIndex,
                itemIndex,
                childCount,
                9999999L,
                9999999L,
                FluxLogger.EnumToString(itemType));
            // Returned when no child that is not pending removal matches all three keys.
            return null;
        }

        private void AddEventHandlers(ScrollableItem item)
        {
            if (item is null || item.ItemView == null)
            {
                return;
            }

            // If ItemView has other Item inside, do not handle for event route.
            if (item.IsViewOrFolder == false)
            {
                return;
            }

            try
            {
                // Dictionary.Add throws on a duplicate ID. The catch logs it and returns before
                // subscribing, so a view is never subscribed twice.
                itemViewTable.Add(item.ItemView.ID, item);
            }
            catch (Exception ex)
            {
                FluxLogger.ErrorP("%s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, ex.Message);
                return;
            }

            item.ItemView.FocusLost += OnTileFocusLost;
            item.ItemView.FocusGained += OnTileFocusGained;
            item.ItemView.KeyEvent += OnTileKeyEvent;
            item.ItemView.Execute += OnTileExecute;
            item.ItemView.LongPressExecute += OnTileLongPressExecute;
        }

        private void RemoveEventHandlers(ScrollableItem item)
        {
            if (item is null || item.ItemView == null)
            {
                return;
            }

            // If ItemView has other Item inside, do not handle for event route.
            if (item.IsViewOrFolder == false)
            {
                return;
            }

            // Unsubscribes only when the ID was registered. This mirrors AddEventHandlers, which
            // subscribes only after a successful Add, so repeated calls are harmless.
            if (itemViewTable.Remove(item.ItemView.ID))
            {
                item.ItemView.FocusLost -= OnTileFocusLost;
                item.ItemView.FocusGained -= OnTileFocusGained;
                item.ItemView.KeyEvent -= OnTileKeyEvent;
                item.ItemView.Execute -= OnTileExecute;
                item.ItemView.LongPressExecute -= OnTileLongPressExecute;
            }
        }

        private void OnTileFocusLost(object sender, EventArgs e)
        {
            var component = sender as Component;
            if (component != null)
            {
                // Senders whose ID is not in the table are ignored, so a view that was already
                // removed reports nothing.
                if (itemViewTable.TryGetValue(component.ID, out ScrollableItem item))
                {
                    scrollableBase.OnChildFocusLost(item);
                }
            }
        }

        private void OnTileFocusGained(object sender, EventArgs e)
        {
            var component = sender as Component;
            if (component != null)
            {
                if (itemViewTable.TryGetValue(component.ID, out ScrollableItem item))
                {
                    scrollableBase.OnChildFocusGained(item);
                }
            }
        }

        private bool OnTileKeyEvent(object sender, View.KeyEventArgs e)
        {
            // Only a key-down of Return or KP_Enter counts as a click. Key-ups and other keys do
            // nothing.
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Return" ||
                    e.Key.KeyPressedName == "KP_Enter" )
                {
                    // The select sound plays before the lookup, so it plays even if the sender
                    // turns out not to be a registered item.
                    AudioFeedback.Instance.Play(AudioFeedback.Pattern.Select);

                    var component = sender as Component;
                    if (component != null)
                    {
                        if (itemViewTable.TryGetValue(component.ID, out ScrollableItem item))
                        {
                            scrollableBase.DispatchItemClicked("Click", item);
                        }
                    }
                }
            }

            // Always false, so in NUI the key event is not consumed and continues to other
            // handlers.
            return false;
        }

        private void OnTileExecute(object sender, Component.ExecuteEventArgs e)
        {
            // Like the Enter key path, an execute plays the select sound. The long-press path
            // below plays none.
            AudioFeedback.Instance.Play(AudioFeedback.Pattern.Select);

            var component = sender as Component;
            if (component != null)
            {
                if (itemViewTable.TryGetValue(component.ID, out ScrollableItem item))
                {
                    scrollableBase.DispatchItemClicked("Execute", item);
                }
            }
        }

        private void OnTileLongPressExecute(object sender, Component.LongPressExecuteEventArgs e)
        {
            var component = sender as Component;
            if (component != null)
            {
                if (itemViewTable.TryGetValue(component.ID, out ScrollableItem item))
                {
                    // All three input paths go to DispatchItemClicked, and only the string tells
                    // the owner which one fired.
                    scrollableBase.DispatchItemClicked("LongPressExecute", item);
                }
            }
        }

    }
}
