/*
 * Base for card grids whose cells are bound by subclasses. SetData copies the list into a
 * CardGridVBridge and hooks OnItemBindAction. Subclasses record in itemKeyIndex which grid
 * positions show which download key, and OnDownload refreshes those cells when DownloadManager
 * reports a finished download. Grid focus and click events are turned into ComponentEventArgs and
 * raised through CardGridEventHandler. itemKeyIndex is guarded by itemKeyIndexLock because it is
 * written from background tasks and read in the download callback.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.ListBase;
using static Com.Quavilor.TV.ArtApp.DataManagement.DownloadManager;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal abstract partial class CardGridVBase : GridV
    {
        private int initialGroupIndex;
        private int initialItemIndex;
        public CardGridVBridge bridge;
        public EventHandler<ComponentEventArgs> CardGridEventHandler;
        public List<object> dataList;
        /// <summary>
        /// Maps a download key to every (group, item) position bound to it, stored as a Point with
        /// X as the group and Y as the item.
        /// </summary>
        public Dictionary<string, List<Point>> itemKeyIndex;
        protected readonly object itemKeyIndexLock = new object();

        public virtual void SetData(List<object> list)
        {
            // The old positions describe the previous list, so they are dropped before the data is
            // swapped.
            lock (itemKeyIndexLock)
            {
                itemKeyIndex.Clear();
            }
            dataList = list;
            if (bridge == null)
            {
                // The bridge gets its own copy because ResetData clears the lists it holds;
                // passing dataList itself would empty the caller's list on the next reset.
                bridge = new CardGridVBridge(new List<object>(list), GetType());
            }
            else
            {
                bridge.ResetData(new List<object>(list));
            }
            SetBridge(bridge);
            SetItemBindAction();
        }

        public abstract void OnItemBindAction(CardGridItemBindData data);

        public void SetItemBindAction()
        {
            bridge?.SetItemBindAction(OnItemBindAction);
        }

        public void SetItemFocusGainedAction()
        {
            bridge?.SetItemFocusGainedAction(OnItemFocusGainedAction);
        }

        public void SetItemFocusLostAction()
        {
            bridge?.SetItemFocusLostAction(OnItemFocusLostAction);
        }

        public virtual void OnItemFocusGainedAction(object data)
        { }

        public virtual void OnItemFocusLostAction(object data)
        { }

        /// <summary>
        /// Repeated calls return at once. Grid event handlers are detached only on explicit
        /// disposal, while the download subscription is removed in both cases.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                ArtLog.E($"Grid Dipose");
                ListEvent -= OnCardGridEvent;
                ItemClickEvent -= OnGridItemClicked;
            }

            DownloadManager.Instance.DownloadEventHandler -= OnDownload;

            base.Dispose(type);
        }

        /// <summary>
        /// The same key can collect several positions; for example, key "c1" added at (0,3) and
        /// then at (0,5) yields [(0,3),(0,5)], and each entry is refreshed separately in
        /// OnDownload.
        /// </summary>
        internal void AddItemKeyIndex(string key, int groupIndex, int itemIndex)
        {
            var point = new Point(groupIndex, itemIndex);
            List<Point> itemPoints;
            lock (itemKeyIndexLock)
            {
                if (itemKeyIndex.ContainsKey(key) && itemKeyIndex.TryGetValue(key, out itemPoints))
                {
                    itemPoints.Add(point);
                    itemKeyIndex[key] = itemPoints;
                }
                else
                {
                    var list = new List<Point> { point };
                    itemKeyIndex[key] = list;
                }
            }
        }

        /// <summary>
        /// Only a successful download with a registered key refreshes anything. Each stored
        /// position is redrawn as one changed item, so an unknown key or a failed result leaves the
        /// grid as it is.
        /// </summary>
        internal void OnDownload(object sender, DownloadManager.DownloadEventHandlerArgs e)
        {
            lock (itemKeyIndexLock)
            {
                if (e.Result && itemKeyIndex.ContainsKey(e.DownloadedContentID))
                {
                    for (int i = 0; i < itemKeyIndex[e.DownloadedContentID].Count; i++)
                    {
                        var xy = itemKeyIndex[e.DownloadedContentID][i];
                        ArtLog.E($"update {e.DownloadedContentID} : {xy.X},{xy.Y}");
                        bridge?.NotifyDataChanged(xy.X, xy.Y, 1);
                    }
                }
            }
        }

        private void OnCardGridEvent(object sender, ListEventArgs e)
        {
            ArtLog.E($"List Event type : " + e.EventType.ToString());

            if (e.EventType == ListEventType.ITEM_FOCUS_CHANGED)
            {
                ArtLog.E($"*******************  from:  {e.param[0]}, {e.param[1]} {(e.data[0] as Tizen.TV.FLUX.Component.Component)?.Name}" +
                    $" to: {e.param[2]}, {e.param[3]} {(e.data[1] as Tizen.TV.FLUX.Component.Component)?.Name}....");
                Tizen.TV.FLUX.Component.Component current = e.data[1] as Tizen.TV.FLUX.Component.Component;
                // A -1 in either target index, or a target that is not a Component, means focus
                // did not land on a cell, so no event is raised.
                if (e.param[2] != -1 && e.param[3] != -1 && current != null)
                {
                    object itemData = bridge.GetItemData(e.param[2], e.param[3]);
                    // ComponentEventArgs takes the item index before the group index, so param[3]
                    // is passed ahead of param[2].
                    CardGridEventHandler?.Invoke(this, new ComponentEventArgs(CompEventType.ItemFocused,
                                                                                itemData,
                                                                                e.param[3], e.param[2]));
                }
            }
            else if (e.EventType == ListEventType.ITEM_FOCUS_LOST)
            {
                CardGridEventHandler?.Invoke(this, new ComponentEventArgs(CompEventType.CompFocusLost, null));
            }
            else if (e.EventType == ListEventType.ITEM_FOCUS_GAINED)
            {
                // On focus gained, the first two params carry the position, whereas focus changed
                // uses the last two params for the target.
                int groupIdx = e.param[0];
                int itemIdx = e.param[1];
                ArtLog.E($"******************* {groupIdx}, {itemIdx}");
                object itemData = bridge?.GetItemData(groupIdx, itemIdx);
                CardGridEventHandler?.Invoke(this, new ComponentEventArgs(CompEventType.CompFocusGained, itemData,
                                                                            itemIdx, groupIdx));
            }
        }

        private void OnGridItemClicked(object sender, ItemClickEventArgs e)
        {
            ArtLog.E($"GridItem clicked index group : [{e.GroupIndex}], item : [{e.ItemIndex}]");
            var itemData = bridge.GetItemData(e.GroupIndex, e.ItemIndex);
            CardGridEventHandler?.Invoke(this,
                new ComponentEventArgs(CompEventType.ItemPressed, itemData, e.ItemIndex, e.GroupIndex));
        }
    }
}
