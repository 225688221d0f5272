using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Tracks visibility in whole Flux lists.
    /// Calls the event whenever a visiblility changes to an item in any of the given lists.
    /// Multiple trackers should be created for Flux lists which have references between each other.
    /// As soon as references are changed or references are added or removed - a new tracker should
    /// be created.
    ///
    /// For Flux lists which are built vertically by references - create one tracker using them both.
    /// Example: any used fast lists (like TilebarList or RichList) which contain
    /// another Flux lists.
    /// In this case two tracker objects (one for outside fast list and second for inside Flux list) are
    /// not recommended as visibility updates may not cover some situations.
    /// For example, a user can scroll parent fast list and visibility changes in inner Flux list will
    /// be not reported later. As there will be now focus changes no events will be generated to the second
    /// tracker. So, in this case both Flux lists should be added to single tracker to handle such situations.
    ///
    /// Another important situation is when you have multiple Flux lists in one screen-fullscreen
    /// (not combined vertically into the another fast list).
    /// In this case also only one tracker should be created.
    /// The only case for multiple trackers are screen elements which contain their own Flux lists
    /// and all these elements (with lists) combined to some single fullscreen Flux list.
    /// </summary>
    public class FluxListVisibilityTracker : IDisposable
    {
        /// <summary>
        /// Single-shot 300 ms timer: every trigger only starts it if it is idle, so a burst of
        /// focus and move events collapses into one visibility check.
        /// </summary>
        private readonly Timer updateTimer;
        private readonly ListH list1;
        private readonly ListH list2;
        /// <summary>
        /// Snapshot from the last check. It is replaced on each check, and the previous list is
        /// cleared afterwards, so callers of GetVisibleTiles must not hold the returned list across
        /// a check.
        /// </summary>
        private List<EntirelyVisibleTiles> visibleTiles = new List<EntirelyVisibleTiles>();
        /// <summary>
        /// Arguments are the tile, its group index, its item index, and true when it became visible
        /// or false when it left view.
        /// </summary>
        public event Action<Tile, int, int, bool> ItemVisibilityChanged;
        private bool existList2 = false;
        /// <summary>
        /// Starts false, so nothing is reported as visible until SetListVisibility(true) is called.
        /// </summary>
        private bool listVisible;
        /// <summary>
        /// Re-entrancy guard: a handler of ItemVisibilityChanged that triggers a synchronous check
        /// would otherwise diff against a half-built state.
        /// </summary>
        private bool onCheckingVisibility = false;

        public FluxListVisibilityTracker(ListH list1, ListH list2 = null)
        {
            this.list1 = list1;
            if (list2 != null)
            {
                this.list2 = list2;
                existList2 = true;
            }

            list1.FocusGained += OnList1FocusChanged;
            list1.FocusLost += OnList1FocusChanged;
            list1.ListEvent += OnList1Event;

            if (existList2)
            {
                list2.FocusGained += OnList2FocusChanged;
                list2.FocusLost += OnList2FocusChanged;
                list2.ListEvent += OnList2Event;
            }

            // Hooks are attached before the timer exists, so a list event raised during
            // construction would reach a null timer.
            updateTimer = new Timer(300);
            updateTimer.Tick += UpdateTimerOnTick;
        }

        public void Dispose()
        {
            // Stop and unhook the timer first so a pending tick cannot run a check against lists
            // being detached.
            updateTimer.Stop();
            updateTimer.Tick -= UpdateTimerOnTick;
            updateTimer.Dispose();
            visibleTiles.Clear();

            list1.FocusGained -= OnList1FocusChanged;
            list1.FocusLost -= OnList1FocusChanged;
            list1.ListEvent -= OnList1Event;

            // list2 handlers are only removed when they were added in the constructor.
            if (existList2)
            {
                list2.FocusGained -= OnList2FocusChanged;
                list2.FocusLost -= OnList2FocusChanged;
                list2.ListEvent -= OnList2Event;
            }
        }

        public List<EntirelyVisibleTiles> GetVisibleTiles()
        {
            return visibleTiles;
        }

        public void NotifyDataChanged()
        {
            CheckVisibilityChangeDelayed();
        }

        /// <summary>
        /// Returning false ends the timer after one tick; the next trigger starts it again.
        /// </summary>
        private bool UpdateTimerOnTick(object source, Timer.TickEventArgs tickEventArgs)
        {
            CheckVisibilityChange();
            return false;
        }

        private void OnList1Event(object sender, ListBase.ListEventArgs listEventArgs)
        {
            switch (listEventArgs.EventType)
            {
                case ListBase.ListEventType.ShowStart:
                // A move start is also rescheduled so visibility is refreshed early rather than
                // only once the list settles.
                case ListBase.ListEventType.MoveStart:
                    // Vizibility can be changed, but we will get event only
                    // when list velocity will fall down to zero (MoveStop)
                    // As timer will be stopped, we should check visibility manually
                    CheckVisibilityChangeDelayed();
                    break;

                case ListBase.ListEventType.MoveStop:
                    CheckVisibilityChangeDelayed();
                    break;
            }
        }

        private void OnList1FocusChanged(object sender, EventArgs eventArgs)
        {
            CheckVisibilityChangeDelayed();
        }

        private void OnList2Event(object sender, ListBase.ListEventArgs listEventArgs)
        {
            switch (listEventArgs.EventType)
            {
                case ListBase.ListEventType.ShowStart:
                case ListBase.ListEventType.MoveStart:
                    // Vizibility can be changed, but we will get event only
                    // when list velocity will fall down to zero (MoveStop)
                    // As timer will be stopped, we should check visibility manually
                    CheckVisibilityChangeDelayed();
                    break;

                case ListBase.ListEventType.MoveStop:
                    CheckVisibilityChangeDelayed();
                    break;
            }
        }

        private void OnList2FocusChanged(object sender, EventArgs eventArgs)
        {
            CheckVisibilityChangeDelayed();
        }

        /// <summary>
        /// Changing visibility to false makes the next check report every tracked tile as hidden;
        /// setting the same value again does nothing.
        /// </summary>
        public void SetListVisibility(bool newVisible)
        {
            bool oldVisible = listVisible;
            listVisible = newVisible;

            if (oldVisible != newVisible)
            {
                CheckVisibilityChangeDelayed();
            }
        }

        /// <summary>
        /// Applies the change synchronously and cancels any pending delayed check, so the diff is
        /// reported before this method returns.
        /// </summary>
        public void SetListVisibilityWithoutTimer(bool newVisible)
        {
            bool oldVisible = listVisible;
            listVisible = newVisible;

            if (oldVisible != newVisible)
            {
                if (updateTimer.IsRunning())
                {
                    updateTimer.Stop();
                }
                CheckVisibilityChange();
            }
        }

        private void CheckVisibilityChangeDelayed()
        {
            if (!updateTimer.IsRunning())
            {
                updateTimer.Start();
            }
        }

        private void CheckVisibilityChange()
        {
            if (onCheckingVisibility)
            {
                FSLogger.Error("onCheckingVisibility");
                return;
            }

            onCheckingVisibility = true;

            // The old list is kept for diffing; the field gets a fresh list, so the two never
            // alias.
            List<EntirelyVisibleTiles> oldVisibleList = visibleTiles;
            // list2 may be null, in which case the label just ends with an empty name.
            using (new CheckTime("CheckVisibilityChange " + list1.Name + ", " + list2?.Name))
            {
                // When the lists are hidden an empty set is used, which turns every previously
                // visible tile into a "hidden" report below.
                visibleTiles = listVisible ? GetGenerateVisibleTiles() : new List<EntirelyVisibleTiles>();
            }

            bool found = false;
            foreach (EntirelyVisibleTiles entirelyVisibleTiles in visibleTiles)
            {
                found = false;
                foreach (EntirelyVisibleTiles oldVisibleTiles in oldVisibleList)
                {
                    // Matching is by Tile reference, not by index; a tile that moved position but
                    // is the same object is not reported again. The loop is O(new × old).
                    if (entirelyVisibleTiles.VisibleTiles == oldVisibleTiles.VisibleTiles)
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    // Appearances are all raised before any disappearances.
                    ItemVisibilityChanged?.Invoke(entirelyVisibleTiles.VisibleTiles, entirelyVisibleTiles.Groupindex, entirelyVisibleTiles.Itemindex, true);
                }
            }

            foreach (EntirelyVisibleTiles oldVisibleTiles in oldVisibleList)
            {
                found = false;
                foreach (EntirelyVisibleTiles entirelyVisibleTiles in visibleTiles)
                {
                    if (oldVisibleTiles.VisibleTiles == entirelyVisibleTiles.VisibleTiles)
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    ItemVisibilityChanged?.Invoke(oldVisibleTiles.VisibleTiles, oldVisibleTiles.Groupindex, oldVisibleTiles.Itemindex, false);
                }
            }
            // Safe to clear because visibleTiles now points to a different list.
            oldVisibleList.Clear();
            onCheckingVisibility = false;
        }

        private void AddTiles(List<EntirelyVisibleTiles> visibleList, ListH list, int groupIndex, int itemIndex)
        {
            // Lists whose bridge is not a FluxTileViewBridge contribute no tiles.
            FluxTileViewBridge groupBridgeWrapper = list.GetBridge() as FluxTileViewBridge;
            TileViewModel tileViewModel = groupBridgeWrapper?.GetDataItem(groupIndex, itemIndex);

            List<Tile> tiles = null;

            if (tileViewModel is TileViewModel)
            {
                // One data item can expand to several tiles, each reported with the same group and
                // item index.
                tiles = tileViewModel.GetTiles();
            }

            if (tiles != null)
            {
                foreach(Tile tile in tiles)
                {
                    EntirelyVisibleTiles entirelyVisibleTiles = new EntirelyVisibleTiles();
                    entirelyVisibleTiles.VisibleTiles = tile;
                    entirelyVisibleTiles.Groupindex = groupIndex;
                    entirelyVisibleTiles.Itemindex = itemIndex;
                    visibleList.Add(entirelyVisibleTiles);
                }
            }
        }
        /// <summary>
        /// One visible tile with its position; -1 indices mean the position was never set.
        /// </summary>
        public class EntirelyVisibleTiles
        {
            public Tile VisibleTiles { get; set; } = null;
            public int Groupindex { get; set; } = -1;
            public int Itemindex { get; set; } = -1;
        }
        private void GenerateVisibleTileList(List<EntirelyVisibleTiles> visibleList, ListH list)
        {
            FluxTileViewBridge groupBridgeWrapper = list.GetBridge() as FluxTileViewBridge;
            if (groupBridgeWrapper == null)
            {
                return;
            }

            list.GetFirstVisibleItem(out int firstGroup, out int firstItemInGroup, out Component unused1);
            list.GetLastVisibleItem(out int lastGroup, out int lastItemInGroup, out Component unused2);

            // Any -1 means the list has no resolvable visible range (for example not yet laid
            // out), so it contributes nothing this round.
            if (firstGroup == -1 || firstItemInGroup == -1 || lastGroup == -1 || lastItemInGroup == -1)
            {
                FSLogger.Error($"fG:{firstGroup},fI:{firstItemInGroup},lG:{lastGroup},lI:{lastItemInGroup}");
                return;
            }

            for (int idx1 = firstGroup; idx1 <= lastGroup; idx1++)
            {
                int firstInGroup = (idx1 == firstGroup) ? firstItemInGroup : 0;
                // Middle groups are fully covered. For example first (0,3), last (2,1) with group
                // 0 of 5 items walks 0:3–4, all of group 1, then 2:0–1.
                int lastInGroup = (idx1 == lastGroup) ? lastItemInGroup : (groupBridgeWrapper.GetItemCount(idx1) - 1);
                for (int idx2 = firstInGroup; idx2 <= lastInGroup; idx2++)
                {
                    AddTiles(visibleList, list, idx1, idx2);
                }
            }
        }

        private List<EntirelyVisibleTiles> GetGenerateVisibleTiles()
        {
            List<EntirelyVisibleTiles> visibleList = new List<EntirelyVisibleTiles>();

            // list1 tiles come before list2 tiles in the combined snapshot.
            GenerateVisibleTileList(visibleList, list1);
            if (existList2)
            {
                GenerateVisibleTileList(visibleList, list2);
            }

            return visibleList;
        }
    }
}
