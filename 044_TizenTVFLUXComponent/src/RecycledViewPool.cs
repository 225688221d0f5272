/*
 * Keeps detached ScrollableItem objects in per-view-type lists so they can be reused instead of
 * built again. PutRecycledView resets an item's view (state flags, motion, input, pivot, scale,
 * padding, focus), hides it with zero opacity and stores it. GetRecycledView takes the oldest
 * stored item of a type and makes it visible and focusable again. Clear hands every stored
 * non-null item to the owner's DispatchChildDestroyed and empties the pool. The owner may be null;
 * it is used only in logs and in Clear.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    internal class RecycledViewPool
    {
        private readonly ScrollableBase owner;
        /// <summary>
        /// Each list keeps items in the order they were put; GetRecycledView takes from the front,
        /// so reuse is first-in, first-out.
        /// </summary>
        private readonly Dictionary<string /*view type*/, List<ScrollableItem>> recycledViews = new Dictionary<string, List<ScrollableItem>>();

        public RecycledViewPool(ScrollableBase scrollableBase)
        {
            owner = scrollableBase;
        }

        /// <summary>
        /// Returns null when the type has no list or an empty one; a null front entry, or one
        /// without an ItemView, is still removed before null is returned.
        /// </summary>
        public ScrollableItem GetRecycledView(string viewType)
        {
            if (!recycledViews.ContainsKey(viewType))
            {
                return null;
            }

            if (recycledViews[viewType].Count == 0)
            {
                return null;
            }

            var recycledView = recycledViews[viewType][0];
            recycledViews[viewType].RemoveAt(0);

            if (recycledView == null)
            {
                return null;
            }

            if (recycledView.ItemView == null)
            {
                return null;
            }

            FluxLogger.Info("Get %s1 type recycled view %d1.  owner: %d2", recycledView.ItemView.ID, owner?.ID ?? 0000, viewType);
            recycledView.ItemView.Opacity = 1;
            // Restores the focusability that PutRecycledView saved on the item before turning
            // focus off on the view.
            recycledView.ItemView.Focusable = recycledView.Focusable;

            return recycledView;
        }

        public void PutRecycledView(ScrollableItem item)
        {
            if (item == null)
            {
                FluxLogger.Warn("[Warning] Try to recycle a null item, please check !!!");
                return;
            }

            if (item.ItemView == null)
            {
                FluxLogger.Warn("[Warning] Try to recycle a item with null view, please check !!!");
                // An item without a view cannot be reused, so it is destroyed instead of pooled.
                item.Destroy();
                return;
            }

            var viewType = item.ItemViewType;
            if (!recycledViews.ContainsKey(viewType))
            {
                recycledViews[viewType] = new List<ScrollableItem>();
            }

            // Saved here because the next steps set the view's Focusable to false.
            item.Focusable = item.ItemView.Focusable;
            item.ItemView.Checked = false;
            item.ItemView.Disabled = false;
            item.ItemView.Selected = false;
            item.ItemView.LongPressed = false;
            item.ItemView.StopPlayingMotion();
            item.ItemView.InputEnabler["Touch"] = false;
            item.ItemView.InputEnabler["Tap"] = false;
            item.ItemView.InputEnabler["TouchLongPress"] = false;
            item.ItemView.Opacity = 0f;
            item.ItemView.Focusable = false;
            item.ItemView.PivotPoint = Tizen.NUI.PivotPoint.Center;
            item.ItemView.Scale = new Tizen.NUI.Vector3(1.0f, 1.0f, 1.0f);
            item.ItemView.KillFocus();
            item.Padding.Left = item.Padding.Right = item.Padding.Top = item.Padding.Bottom = 0;
            item.CurrentState = StateUtility.Normal;
            recycledViews[viewType].Add(item);
            FluxLogger.Info("Put %s1 type recycled view %d1. owner: %d2 PendingRemove:%d3", item.ItemView.ID, owner?.ID ?? 0000, viewType, Convert.ToInt32(item.PendingRemove));
        }

        public void Clear()
        {
            foreach (var viewType in recycledViews.Keys)
            {
                var viewCount = recycledViews[viewType].Count;
                for (var index = 0; index < viewCount; ++index)
                {
                    var childRecyclerItem = recycledViews[viewType][index];
                    if (childRecyclerItem != null)
                    {
                        // With a null owner, nothing is dispatched, but the lists are still
                        // emptied.
                        owner?.DispatchChildDestroyed(childRecyclerItem);
                    }
                }
                recycledViews[viewType].Clear();
            }

            recycledViews.Clear();
        }

        /// <summary>
        /// Unknown view types count as zero.
        /// </summary>
        internal int GetRecycledViewsCount(string viewType)
        {
            if (recycledViews.TryGetValue(viewType, out List<ScrollableItem> views))
            {
                return views.Count;
            }
            return 0;
        }
    }
}
