/*
 * Shows grouped, titled rows of related artwork in a horizontal list, turns the list's focus and
 * click events into ComponentEventArgs for ListEventHandler, and fetches thumbnails for what is on
 * screen. SetData rebuilds a content-ID index and hands the rows to a new DetailListHBridge. Each
 * focus move restarts a 300 ms one-shot timer, whose tick gathers the visible items and asks
 * DownloadManager for missing small thumbnails on a worker task. When a download finishes,
 * OnDownload looks the content ID up in the index and asks the bridge to refresh every cell
 * showing it. Subscriptions made in the constructor are removed only on explicit dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Color = Tizen.NUI.Color;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class DetailListH : NList
    {
        /// <summary>
        /// Receives ItemFocused, CompFocusGained, CompFocusLost and ItemPressed events, each with
        /// the item's ContentInfo (null on focus loss) and its item and group indexes, -1 where not
        /// known.
        /// </summary>
        public EventHandler<ComponentEventArgs> ListEventHandler;

        /// <summary>
        /// Debounce timer: every focus change stops and restarts it, so download requests go out
        /// only once focus has stayed put for 300 ms.
        /// </summary>
        private Tizen.NUI.Timer itemThumbnailDownloadTimer = new Tizen.NUI.Timer(300);

        /// <summary>
        /// Maps a content ID to each (group, item) cell that shows it, with X as the group index
        /// and Y as the item index; one ID can appear in several rows.
        /// </summary>
        private Dictionary<string, List<Point>> idItemIDTable = new Dictionary<string, List<Point>>();
        /// <summary>
        /// Built in SetData with the same content-ID keys and cells as idItemIDTable.
        /// </summary>
        private Dictionary<string, List<Point>> idItemPathTable = new Dictionary<string, List<Point>>();

        /// <summary>
        /// Replaced on every SetData call, so it holds the same rows as the ID tables.
        /// </summary>
        List<List<DetailListHItem>> dataList = new List<List<DetailListHItem>>();

        /// <summary>
        /// The style name passed to the base selects the list's look; the constructor subscribes to
        /// the timer, the shared DownloadManager and the list's own events, and Dispose undoes all
        /// of these.
        /// </summary>
        public DetailListH() : base("P_NListH_02")
        {
            Name = "DetailListH";
            UnitSizeHeight = (int)GUIDefines.SizeUnit.SS45;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILLTOPARENT;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED;
            LayoutParam.ExpandWidthToUIArea = true;
            ColumnUnitGap = (int)GUIDefines.SizeUnit.SS4;
            UnitPadding = new Extents((ushort)GUIDefines.SizeUnit.SS10, (ushort)GUIDefines.SizeUnit.SS10, (ushort)GUIDefines.SizeUnit.SS8, (ushort)GUIDefines.SizeUnit.SS4);
            ItemFocusScaleValue = 1.1f;
            Focusable = true;

            itemThumbnailDownloadTimer.Tick += OnItemThumbnailDownloadTimerTicked;

            DownloadManager.Instance.DownloadEventHandler += OnDownload;

            ListEvent += OnListEvent;
            ItemClickEvent += OnItemClicked;
        }

        protected override void Dispose(DisposeTypes type)
        {
            // Returns early on repeat calls so the cleanup below runs at most once.
            if (Disposed)
            {
                return;
            }

            // Handlers are detached only on explicit disposal; until OnDownload is removed,
            // DownloadManager.Instance holds a delegate that keeps this list reachable and keeps
            // calling it.
            if (type == DisposeTypes.Explicit)
            {
                ArtLog.E("Dipose DetailListH");
                if (itemThumbnailDownloadTimer != null)
                {
                    itemThumbnailDownloadTimer.Tick -= OnItemThumbnailDownloadTimerTicked;
                    UIUtil.DisposeAndEraseTimer(ref itemThumbnailDownloadTimer);
                }

                DownloadManager.Instance.DownloadEventHandler -= OnDownload;

                ListEvent -= OnListEvent;
                ItemClickEvent -= OnItemClicked;
            }

            base.Dispose(type);
        }

        /// <summary>
        /// Replaces all rows and the index in one go, so relatedItems must not be null. Example:
        /// rows [A,B] and [B] give A→[(0,0)] and B→[(0,1),(1,0)], so a download of B refreshes both
        /// cells.
        /// </summary>
        public void SetData(List<RelatedItem> relatedItems)
        {
            ArtLog.I($"SetData list count : {relatedItems.Count} +");

            idItemIDTable.Clear();
            idItemPathTable.Clear();
            // A new list rather than Clear(), because the current bridge still holds the old list
            // until SetBridge swaps it out.
            dataList = new List<List<DetailListHItem>>();
            
            for (int i = 0; i < relatedItems.Count; ++i)
            {
                RelatedItem data = relatedItems[i];
                List<DetailListHItem> items = new List<DetailListHItem>();
                for(int j =0; j< data.Items.Count; ++j)
                {
                    DetailListHItem content = data.Items[j];
                    items.Add(content);

                    Point point = new Point(i, j);
                    // A repeated ID gets the new cell appended to its existing list instead of
                    // replacing it.
                    if (idItemIDTable.ContainsKey(content.ContentID) && idItemIDTable.TryGetValue(content.ContentID, out List<Point> idPoint))
                    {
                        idPoint.Add(point);
                        idItemIDTable[content.ContentID] = idPoint;
                    }
                    else
                    {
                        List<Point> pointList = new List<Point> { point };
                        idItemIDTable[content.ContentID] = pointList;
                    }


                    if (idItemPathTable.ContainsKey(content.ContentID) && idItemPathTable.TryGetValue(content.ContentID, out List<Point> pathPoint))
                    {
                        pathPoint.Add(point);
                        idItemPathTable[content.ContentID] = pathPoint;
                    }
                    else
                    {
                        List<Point> pointList = new List<Point> { point };
                        idItemPathTable[content.ContentID] = pointList;
                    }
                }
                dataList.Add(items);
            }

            // The timer starts when there is at least one row, even an empty one; with no rows no
            // download pass runs.
            if (dataList.Count > 0) 
            {
                itemThumbnailDownloadTimer.Start();
            }

            List<string> titles = relatedItems.Select(x => x.Title).ToList();

            // The bridge receives the same nested list kept in dataList; titles line up by index,
            // so group i is titled relatedItems[i].Title.
            DetailListHBridge bridge = new DetailListHBridge(dataList, titles);
            SetBridge(bridge);
        }

        private void OnDownload(object sender, DownloadManager.DownloadEventHandlerArgs e)
        {
            // Only successful small-thumbnail downloads count. For each cell holding that ID,
            // NotifyDataChanged(group, item, 1) flags one item as changed, so its view can be
            // bound again and pick up the downloaded file.
            if (e.Result && e.DownloadedType == DownloadManager.ImageType.SmallThumbnail)
            {
                if (idItemIDTable.ContainsKey(e.DownloadedContentID))
                {
                    foreach (var point in idItemIDTable[e.DownloadedContentID])
                    {
                        ArtLog.E($"update {e.DownloadedContentID} : {point.X},{point.Y}");
                        GetBridge()?.NotifyDataChanged(point.X, point.Y, 1);
                    }
                }
            }
        }

        private void OnListEvent(object sender, NList.ListEventArgs e)
        {

            ArtLog.E("Event type : " + e.EventType.ToString());

            // For ItemFocused, param holds previous group, previous item, current group and
            // current item, in that order.
            if (e.EventType == NList.ListEventType.ItemFocused)
            {
                int prevGroupIndex = e.param[0];
                int prevItemIndex = e.param[1];
                int currentGroupIndex = e.param[2];
                int currnetItemIndex = e.param[3];

                ArtLog.E($"*******************  from:  {prevGroupIndex}, {prevItemIndex} to: {currentGroupIndex}, {currnetItemIndex} ....");
                // Listeners hear about focus only when the cell actually changed; the timer
                // restart below runs either way.
                if ((prevGroupIndex != currentGroupIndex) || (prevItemIndex != currnetItemIndex))
                {
                    DetailListHBridge bridge = GetBridge() as DetailListHBridge;
                    if (bridge != null)
                    {
                        var item = bridge.GetItem(currentGroupIndex, currnetItemIndex).ContentInfo;
                        ListEventHandler?.Invoke(this, new ComponentEventArgs(CompEventType.ItemFocused, item, currnetItemIndex, currentGroupIndex, prevItemIndex, prevGroupIndex));
                    }
                }

                // restart timer to start to download unloaded thumbnail
                itemThumbnailDownloadTimer.Stop();
                itemThumbnailDownloadTimer.Start();
            }
            else if (e.EventType == NList.ListEventType.CompFocusGained)
            {
                // When focus enters the list, param holds just the current group and item, so the
                // previous indexes are sent as -1.
                int groupIndex = e.param[0];
                int itemIndex = e.param[1];
                ArtLog.E($"******************* {groupIndex}, {itemIndex} ....");
                DetailListHBridge bridge = GetBridge() as DetailListHBridge;
                if (bridge != null)
                {
                    var item = bridge?.GetItem(groupIndex, itemIndex)?.ContentInfo;
                    ListEventHandler?.Invoke(this, new ComponentEventArgs(CompEventType.CompFocusGained, item, itemIndex, groupIndex, -1, -1));
                }
            }
            else if (e.EventType == NList.ListEventType.CompFocusLost)
            {
                // Focus leaving the list carries no item and -1 for every index.
                ListEventHandler?.Invoke(this, new ComponentEventArgs(CompEventType.CompFocusLost, null, -1, -1, -1, -1));
            }
        }

        /// <summary>
        /// Reports a click as ItemPressed; if the bridge has no item at that index, the payload is
        /// null rather than an exception being thrown.
        /// </summary>
        private void OnItemClicked(object sender, NList.ItemClickEventArgs e)
        {
            ArtLog.E($"GridItem clicked index group : [{e.GroupIndex}], item : [{e.ItemIndex}]");
            DetailListHBridge bridge = GetBridge() as DetailListHBridge;
            if (bridge != null)
            {
                DetailListHItem focusedItem = bridge?.GetItem(e.GroupIndex, e.ItemIndex);
                ArtLog.E("focused item : " + focusedItem?.ContentID);
                ListEventHandler?.Invoke(this, new ComponentEventArgs(CompEventType.ItemPressed, focusedItem?.ContentInfo, e.ItemIndex, e.GroupIndex, -1, -1));
            }
        }

        /// <summary>
        /// Collects ContentInfo for every cell from the first to the last visible position, then
        /// checks and requests downloads off the UI thread. Example: first (0,3), last (2,1), group
        /// 1 with 5 items gives (0,3) to the end of group 0, then (1,0)…(1,4), then (2,0) and
        /// (2,1).
        /// </summary>
        private bool OnItemThumbnailDownloadTimerTicked(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            List<Object> ids = new List<Object>();

            GetFirstVisibleItemIndex(out int firstGroupIndex, out int firstItemIndex);
            GetLastVisibleItemIndex(out int lastGroupIndex, out int lastItemIndex);

            DetailListHBridge bridge = GetBridge() as DetailListHBridge;

            if (bridge != null)
            {
                if (firstGroupIndex == lastGroupIndex)
                {
                    // Within one group, the i >= 0 test ends the loop at once if firstItemIndex is
                    // negative.
                    for (int i = firstItemIndex; i >= 0 && i <= lastItemIndex; ++i)
                    {
                        ids.Add(bridge.GetItem(firstGroupIndex, i).ContentInfo);
                    }
                }
                else 
                {
                    // Across groups: the rest of the first group, all of each group in between,
                    // then the last group from its start up to lastItemIndex.
                    int count = 0;
                    count = bridge.GetItemCount(firstGroupIndex);
                    for (int i = firstItemIndex; i < count; ++i)
                    {
                        ids.Add(bridge.GetItem(firstGroupIndex, i).ContentInfo);
                    }

                    for (int i = firstGroupIndex + 1; i < lastGroupIndex; ++i)
                    {
                        int itemCount = bridge.GetItemCount(i);
                        for (int j = 0; j < itemCount; ++j)
                        {
                            ids.Add(bridge.GetItem(i, j).ContentInfo);
                        }
                    }

                    for (int i = 0; i <= lastItemIndex; ++i)
                    {
                        ids.Add(bridge.GetItem(lastGroupIndex, i).ContentInfo);
                    }
                }
            }

            ArtLog.E($"range : {firstGroupIndex}-{firstItemIndex} ~ {lastGroupIndex}-{lastItemIndex}");
            ArtLog.E("count : " + ids.Count);

            // ContentInfo was read above on the UI thread, so the lazy DataAPI lookups in the
            // items happen there; only the download checks and requests run on the pool thread.
            Task.Run(() =>
            {
                foreach (Object id in ids)
                {
                    if (id is Content content)
                    {
                        // Content is requested only for art-store items whose small thumbnail is
                        // not yet present; RelatedInfo passes false where Content passes
                        // PreInstalled.
                        if (content.IsArtStoreContentType() && !DownloadManager.Instance.CheckDownloaded(content.SmallThumbnailUrl, content.SmallThumbnailPath, content.PreInstalled))
                        {
                            DownloadManager.Instance.RequestDownload(new DownloadManager.DownloadInfo(content, DownloadManager.ImageType.SmallThumbnail, urgent: true));
                        }
                    }
                    else if (id is RelatedInfo related)
                    {
                        if (!DownloadManager.Instance.CheckDownloaded(related.ThumbnailURL, related.ThumbnailPath, false))
                        {
                            DownloadManager.Instance.RequestDownload(new DownloadManager.DownloadInfo(related, DownloadManager.ImageType.SmallThumbnail, urgent: true));
                        }
                    }
                }
            });


            // Returning false stops the timer after this tick, so each Start yields one download
            // pass.
            return false;
        }
    }
}
