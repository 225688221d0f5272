/*
 * Builds the on-screen list for one layer of a page by post-processing the base list model's
 * groups and items. GenerateGroupsAndItems strips out one fixed-position group into the
 * FixedAreaGroupTVM/FixedAreaItemTVM pair, can fold every group into the first one for web app
 * rows, and then either lays out a tile move in progress or caps how many items are visible so a
 * layer can be revealed step by step through LayerShown. Move mode runs as AddMoveTile, then
 * ItemMoved for each step, then FinishMoving, which writes the new order to the page model. Its
 * state lives in movingTiles, movingGroupIndex, movingItemInitialIndex and moveShift. The rest
 * locates focus targets and neighbouring tiles in the displayed items.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
// using Util = Tizen.TV.Service.CoBA.Common.Util; -- unused here; no part holds the class
using static Tizen.TV.Service.CoBA.Common.FSLogger;
// using RMTManager = Tizen.TV.Service.CoBA.Common.SOSP.RMTInfoManager; -- unused here; no part holds the class

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public class MultiLayerViewModel : ListViewModel
    {
        public enum FixedAreaEvent
        {
            Destroy, Add, Update, Relayout
        }

        /// <summary>
        /// Shared across all instances, so each new layer takes the next number for its Serial and
        /// log tag.
        /// </summary>
        private static int lastSerial = 0;
        internal readonly int Serial = lastSerial++;

        public ListViewModel.Position LastPosition = null;
        private List<Tile> movingTiles = new List<Tile>();
        private Action ReturnFocus = null;
        /// <summary>
        /// CheckFixedArea raises Add, Update and Destroy through this callback whenever the
        /// fixed-area item appears, changes or goes away.
        /// </summary>
        public Action<FixedAreaEvent> ChangedFixedAreaData = null;
        /// <summary>
        /// Offset from movingItemInitialIndex to the moving item's current index;
        /// GenerateGroupsAndItems clamps it so that the sum stays inside the group.
        /// </summary>
        private int moveShift    = 0;
        /// <summary>
        /// -1 means move mode is off; otherwise this is the group index that all moving tiles must
        /// belong to.
        /// </summary>
        private int movingGroupIndex = -1;
        private int movingItemInitialIndex = -1;
        /// <summary>
        /// Item count across all groups before trimming, taken in the show-interval pass;
        /// LayerShown grows maxItems up to this value.
        /// </summary>
        private int totalVisibleItemCount = 0;
        /// <summary>
        /// Number of items the show-interval pass lets through at first; LayerShown raises it by
        /// one on each call.
        /// </summary>
        private int maxItems = VPGUIConfig.LOW_PERF_MODEL ? 2 : 3;
        private bool usingShowInterval = false;

        public TileViewModel FixedAreaGroupTVM = null;
        public TileViewModel FixedAreaItemTVM = null;
        public bool IsWebAppRow = false;

        public MultiLayerViewModel(NewPageModel model) : base(model)
        {
            LogTag = string.Format("[Media_Layer {0}]", Serial);
            FSLogger.DebugC("%s1.ctor", LogTag);
        }

        public void PrepareLoading(Position position)
        {
        }

        /// <summary>
        /// Sums GetVisibleChildCount over every group, so invalid or empty groups add nothing.
        /// </summary>
        public virtual int GetTotalChildCount()
        {
            int count = 0;
            for (int index = 0; index < groups.Count; index++)
            {
                count += GetVisibleChildCount(index);
            }
            return count;
        }

        /// <summary>
        /// Reveals one more item on each call and rebuilds the view, returning true once every item
        /// is visible. Example: with 5 items and maxItems 3, two calls reach 5 and the second call
        /// returns true. Without a show interval it returns true at once and changes nothing.
        /// </summary>
        public bool LayerShown()
        {
            if (usingShowInterval == false)
            {
                return true;
            }
            maxItems++;
            if (maxItems >= totalVisibleItemCount)
            {
                maxItems = totalVisibleItemCount;
            }
            FSLogger.DebugC("%s1.%d1th...", LogTag, maxItems);
            UpdateAndNotifyViewChange();
            return (maxItems == totalVisibleItemCount);
        }

        public void SetShowInterval(bool usingShowInterval)
        {
            FSLogger.DebugC("usingShowInterval = %s1", usingShowInterval ? "T" : "F");
            this.usingShowInterval = usingShowInterval;
        }

        public bool GetShowInterval { get { return usingShowInterval; } }

        public bool UsingFixedArea { get { return FixedAreaItemTVM != null; } }

        public virtual int GetVisibleChildCount(int groupIndex)
        {
            // An out-of-range index yields 0 instead of throwing, and so does a group whose
            // visible children are null.
            if (0 <= groupIndex && groups.Count > groupIndex)
            {
                IReadOnlyList<TileViewModel> children = GetVisibleChildren(groups[groupIndex].Tile); 
                return children == null ? 0 : children.Count;
            }
            return 0;
        }

        /// <summary>
        /// Only the first group flagged FixedPosition is used. Its first item becomes the
        /// fixed-area item, and the group is removed from both lists whether or not it had items,
        /// so it never shows in the normal list. If no flagged group holds an item, both fixed-area
        /// fields are reset, and Destroy fires only if an item was there before.
        /// </summary>
        private void CheckFixedArea(ref List<TileViewModel> groups, ref List<List<TileViewModel>> items)
        {
            bool descriptorChanged = false;
            TileViewModel currentFixedArea = FixedAreaItemTVM;
            for (int index = 0; index < groups.Count; ++index)
            {
                if (groups[index].CurrentElement?.FixedPosition == true)
                {
                    FixedAreaGroupTVM = groups[index];
                    // A flagged group with no items leaves descriptorChanged false, so the reset
                    // below also clears the group field that was just set.
                    if (items[index].Count > 0)
                    {
                        FixedAreaItemTVM = items[index][0];
                        descriptorChanged = true;
                        if (currentFixedArea != null)
                        {
                            ChangedFixedAreaData?.Invoke(FixedAreaEvent.Update);
                        }
                        else
                        {
                            ChangedFixedAreaData?.Invoke(FixedAreaEvent.Add);
                        }
                    }
                    groups.RemoveAt(index);
                    items.RemoveAt(index);
                    break;
                }
            }
            if (descriptorChanged == false)
            {
                FixedAreaGroupTVM = null;
                FixedAreaItemTVM = null;
                if (currentFixedArea != null)
                {
                    ChangedFixedAreaData?.Invoke(FixedAreaEvent.Destroy);
                }
            }
        }

        /// <summary>
        /// Moves every item into the first group and drops the other groups. Example: groups
        /// [A,B,C] with items [[a1],[b1,b2],[c1]] become [A] with [[a1,b1,b2,c1]]. One or zero
        /// groups are left as they are.
        /// </summary>
        private void CheckWebAppRow(ref List<TileViewModel> groups, ref List<List<TileViewModel>> items)
        {
            if (IsWebAppRow)
            {
                int size = groups.Count;
                if (size > 1)
                {
                    for (int index = 1; index < size; ++index)
                    {
                        items[0].AddRange(items[index]);
                        items[index].Clear();
                    }

                    groups.RemoveRange(1, size - 1);
                    items.RemoveRange(1, size - 1);
                }
            }
        }

        protected override (List<TileViewModel> groups, List<List<TileViewModel>> items) GenerateGroupsAndItems()
        {
            (List<TileViewModel> groups, List<List<TileViewModel>> items) = base.GenerateGroupsAndItems();
            FSLogger.DebugC("original:%s1", TileUtils.Describe(items));

            // The fixed area is taken out before the web app merge, so its item is never folded
            // into the first group.
            CheckFixedArea(ref groups, ref items);
            CheckWebAppRow(ref groups, ref items);

            if (movingGroupIndex != -1)
            {
                try
                {
                    // While moving, the whole layer is shown, so a later LayerShown call reaches
                    // the full count at once.
                    maxItems = totalVisibleItemCount;
                    // The early returns in this block leave the lists as they stand at that point,
                    // without a moved item placed.
                    if (items.Count <= movingGroupIndex)
                    {
                        FSLogger.ErrorC("items.Count <= movingGroupIndex, will cancel move mode");
                        return (groups, items);
                    }
                    List<TileViewModel> movingGroupItems = items[movingGroupIndex];
                    FSLogger.DebugC("movingGroupItems = %s1", TileUtils.Describe(movingGroupItems));
                    FSLogger.DebugC("movingTiles = %s1", TileUtils.Describe(movingTiles));

                    // filter for missed item
                    movingTiles.RemoveAll(tile => movingGroupItems.Find(tvm => tvm.Tile == tile) == null);
                    // Drops tiles that are gone from the moving group, including any added from a
                    // different group. The first remaining tile stands for the whole selection. If
                    // the filter empties movingTiles, OnDataChanged can detect this.
                    Tile movingOrigin = movingTiles.FirstOrDefault();
                    FSLogger.DebugC("Moving origin = %s1", movingOrigin?.ID);

                    if (movingOrigin == null)
                    {
                        FSLogger.DebugC("No movable tiles, will cancel move mode");
                        return (groups, items);
                    }

                    // remove other moving tiles from list
                    movingGroupItems.RemoveAll(tvm => movingTiles.Contains(tvm.Tile) && tvm.Tile != movingOrigin);

                    // find index of origin position in group. should not be -1
                    int unmovedPosition = movingGroupItems.FindIndex(tvm => tvm.Tile == movingOrigin);
                    FSLogger.DebugC("unmovedPosition = %d1", unmovedPosition);
                    movingItemInitialIndex = unmovedPosition;

                    // Example: group [x,o,y] after removing the other moving tiles, origin o at
                    // index 1, moveShift 5. movedPosition 6 is clamped to 2, and moveShift is
                    // rewritten to 1, so later ItemMoved steps start from the clamped spot.
                    int movedPosition = unmovedPosition + this.moveShift;
                    // check bounds
                    if (movedPosition < 0)
                        movedPosition = 0;
                    if (movingGroupItems.Count <= movedPosition)
                        movedPosition = movingGroupItems.Count - 1;
                    this.moveShift = movedPosition - unmovedPosition;

                    FSLogger.DebugC("movedPosition = %d1", movedPosition);

                    // create proper new view model
                    TileViewModel movingItem = movingTiles.Count > 1 ? new MultiTileViewModel(movingTiles) : new TileViewModel(movingOrigin);

                    movingGroupItems.RemoveAt(unmovedPosition);
                    movingGroupItems.Insert(movedPosition, movingItem);
                    FSLogger.DebugC("movingGroupItems = %s1", TileUtils.Describe(movingGroupItems));
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("%s1, will cancel move mode", e?.Message);
                    return (groups, items);
                }
            }
            else if (usingShowInterval)
            {
                FSLogger.DebugC("%s1 Before = %s2", LogTag, TileUtils.Describe(items));
                int calcTotalCount = 0;
                int remainVisibleCountLimit = maxItems;
                // Hands out the maxItems budget in group order, trimming each group's tail.
                // Example: [[a,b],[c,d,e]] with maxItems 3 keeps [[a,b],[c]]. The count is added
                // before trimming, so totalVisibleItemCount becomes 5.
                foreach (var currentItems in items)
                {
                    var remove = Math.Max(0, currentItems.Count - remainVisibleCountLimit);
                    remainVisibleCountLimit -= currentItems.Count - remove;
                    calcTotalCount += currentItems.Count;
                    if (remove > 0)
                    {
                        currentItems.RemoveRange(currentItems.Count - remove, remove);
                    }
                }
                totalVisibleItemCount = calcTotalCount;
                FSLogger.DebugC("%s1 total : %d1, %d2 : After = %s2", LogTag, totalVisibleItemCount, maxItems, TileUtils.Describe(items));
                return (groups, items);
            }
            else
            {
                return (groups, items);
            }

            FSLogger.DebugC("returning:%s1", TileUtils.Describe(items));
            return (groups, items);
        }

        /// <summary>
        /// Wraps one displayed group in a single-element list; an invalid index throws from the
        /// list indexer.
        /// </summary>
        internal IReadOnlyList<IReadOnlyList<TileViewModel>> GetDataList(int groupIndex)
        {
            return new List<List<TileViewModel>>() { items[groupIndex] };
        }

        /// <summary>
        /// The position is looked up in the currently displayed items. The first tile added fixes
        /// the moving group and resets the shift. A tile already in the selection is not added
        /// twice, but it still triggers a rebuild.
        /// </summary>
        internal void AddMoveTile(Tile tile)
        {
            Position position = FindChildPosition(tile);

            if (position != null)
            {
                if (movingTiles.Count == 0)
                {
                    moveShift = 0;
                    movingGroupIndex = position.Group;
                }

                if (!movingTiles.Contains(tile))
                {
                    movingTiles.Add(tile);
                }

                UpdateAndNotifyViewChange();

                Position movingPosition = GetMovingPosition();
                FSLogger.DebugC("movingGroupIndex=%d1 movingItemIndex=%d2", movingPosition?.Group ?? -1, movingPosition?.Item ?? -1);
            }
            else
            {
                FSLogger.ErrorC("Couldn't find movable tile %s1 in launcher: %s2", tile?.ID, TileUtils.Describe(items));
            }
        }

        internal bool IsExistMovingTile()
        {
            return movingTiles.Count > 0;
        }

        /// <summary>
        /// Compares Tile references across the displayed items and returns the first match, or null
        /// if there is none.
        /// </summary>
        public override Position FindChildPosition(Tile tile)
        {
            for (int index = 0; index < items.Count; ++index)
            {
                for (int innerIndex = 0; innerIndex < items[index].Count; ++innerIndex)
                {
                    if (items[index][innerIndex].Tile == tile)
                    {
                        return new Position(index, innerIndex);
                    }
                }
            }
            return null;
        }

        protected override void OnDataChanged()
        {
            // Runs after the base update. An empty movingTiles while movingGroupIndex is still set
            // means every moving tile vanished, so a cancel request is sent instead of staying in
            // move mode.
            base.OnDataChanged();
            // if movingTiles got emptied during OnDataChanged, consider cancel requested (BTC_PLATFORM-434)
            if (movingTiles.Count == 0 && movingGroupIndex != -1)
            {
                FSLogger.DebugC("Moving tiles count became 0, cancelling move mode");
                Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.CancelRequest, null, null, null, null));
            }
        }

        private void MoveTile(Tile parent, Tile prev, Tile curr)
        {
            refModel.MoveItem(parent, prev, curr);
        }

        /// <summary>
        /// The group check guards against writing moves into the wrong group. An index of -1 means
        /// there is no move to finish.
        /// </summary>
        internal Position FinishMoving(int groupIndex, int itemIndex, MoveMode moveMode)
        {
            FSLogger.InfoC("Finishing RequestMove groupIndex=%d1 itemIndex=%d2 moveMode=%s1", groupIndex, itemIndex, GetEnumName(moveMode));

            if (movingTiles.Count > 0 && groupIndex != movingGroupIndex)
            {
                FSLogger.Exception(new Exception($"Inconsistency detected: movingGroup={movingGroupIndex}, but moved item appeared at group={groupIndex}"));
                return null;
            }
            if (movingGroupIndex == -1)
            {
                FSLogger.ErrorC("movingGroupIndex is already -1");
                return null;
            }
            // Copies the displayed group, where the moving tiles occupy a single slot at
            // movingItemInitialIndex + moveShift. Removing that slot leaves only the non-moving
            // items, so itemIndex - 1 names the tile that the moved block must follow.
            List<TileViewModel> includeMovingTiles = new List<TileViewModel>(items[movingGroupIndex]);
            FSLogger.DebugC("Items = %s1", TileUtils.Describe(includeMovingTiles));
            if (movingTiles.Count > 0)
            {
                // to move list[a, b], which moveIndex is 1, to list element order [0] + [2, a, b] = [0, 2, a, b]
                // it has to remove movingtile from original position, 2.
                includeMovingTiles.RemoveAt(movingItemInitialIndex + moveShift);
            }

            // there is no non-movable item(and has real Tile data) currently, list become empty.
            // to initialize group
            Queue<Tile> processingQueue = new Queue<Tile>(movingTiles);
            // Move state is reset before the model is changed, so the rebuild in
            // UpdateAndNotifyViewChange lays out a plain list and not move mode.
            movingTiles.Clear();
            movingGroupIndex = -1;
            movingItemInitialIndex = -1;
            moveShift = 0;

            Tile focusItem = processingQueue.LastOrDefault();      // this item became 'moved' from 'moving'

            // An itemIndex of 0 passes null as the previous tile, which puts the block at the head
            // of the group; itemIndex must not exceed the reduced list's count.
            Tile previousData = (itemIndex != 0) ? includeMovingTiles[itemIndex - 1].Tile : null;
            FSLogger.DebugC("previousData = %s1", previousData?.ID);
            // Each tile is placed after the one placed before it, so the selection stays together
            // in the order it was picked. Example: [a,b] with previous tile 2 gives 2, a, b.
            while (processingQueue.Count > 0)
            {
                Tile currentData = processingQueue.Dequeue();
                FSLogger.DebugC("FinishMoving item=%s1 previous=%s2", currentData?.ID, previousData?.ID);
                IReadOnlyList<TileViewModel> groupList = GetGroupList();
                MoveTile(groupList[groupIndex].Tile, previousData, currentData);
                previousData = currentData;
            }
            UpdateAndNotifyViewChange();

            // Focus goes to the last tile of the selection. If it cannot be found, or there was no
            // selection, the fallback is the bounded position for the requested group and item.
            if (focusItem != null)
            {
                Position position = FindChildPosition(focusItem);
                if (position != null)
                {
                    return position;
                }
                else
                {
                    FSLogger.ErrorC("Movable item %s1 disappeared from launcher when move state is finished, items = %s2",
                        focusItem.ID, TileUtils.Describe(items));
                }
            }
            Position positionAfterChange = GetMaxBoundPosition(groupIndex, itemIndex);
            if (positionAfterChange == null)
            {
                FSLogger.Exception(new Exception("Can't have empty position in launcher"));
            }
            else
            {
                FSLogger.ErrorC("No Moving Tile, Return default focus position: group=%d1 item=%d2", positionAfterChange.Group, positionAfterChange.Item);
            }
            return positionAfterChange;
        }

        /// <summary>
        /// Example: initial index 1 with moveShift 2 gives item 3, and origin true gives item 1.
        /// Returns null outside move mode.
        /// </summary>
        internal Position GetMovingPosition(bool origin = false)
        {
            if (movingTiles.Any())
            {
                return new Position(movingGroupIndex, movingItemInitialIndex + (origin ? 0 : moveShift));
            }
            return null;
        }

        /// <summary>
        /// Swaps the two displayed items and adds to - from to the shift, so the later regeneration
        /// and FinishMoving agree with the screen. A group other than the moving group throws.
        /// </summary>
        internal void ItemMoved(int groupIndex, int from, int to)
        {
            FSLogger.DebugC("ItemMoved in group %d1 from %d2 to %d3", groupIndex, from, to);
            if (movingGroupIndex != groupIndex)
            {
                throw new Exception($"ItemMoved in group={groupIndex}, but not same as current moving group={movingGroupIndex}");
            }
            this.moveShift += (to - from);

            TileViewModel tmp = items[groupIndex][from];
            items[groupIndex][from] = items[groupIndex][to];
            items[groupIndex][to] = tmp;

            FSLogger.DebugC("moveShift = %d1, movingItemOriginalIndex = %d2 current group = %s1", moveShift, movingItemInitialIndex, TileUtils.Describe(items[groupIndex]));
        }

        /// <summary>
        /// Stays in the current group when the next index is in range. Stepping before the start
        /// goes to the last item of the previous group, and stepping exactly one past the end goes
        /// to the first item of the next group, but only if that group is not empty. Every other
        /// case returns null with both outputs set to -1. currentGroupIndex must be a valid index
        /// into items.
        /// </summary>
        internal Tile GetNextTile(int currentGroupIndex, int currentItemIndex, out int nextGroupIndex, out int nextItemIndex, string direction)
        {
            nextGroupIndex = currentGroupIndex;
            nextItemIndex = GetNextItemIndex(currentItemIndex, direction);

            if (0 <= nextItemIndex && nextItemIndex < items[currentGroupIndex].Count)
            {
                return items[nextGroupIndex][nextItemIndex].Tile;
            }
            else if (nextItemIndex < 0)
            {
                if (currentGroupIndex > 0 && items[currentGroupIndex - 1].Count > 0)
                {
                    nextGroupIndex = currentGroupIndex - 1;
                    nextItemIndex = items[currentGroupIndex - 1].Count - 1;
                    return items[nextGroupIndex][nextItemIndex].Tile;
                }
            }
            else if (nextItemIndex == items[currentGroupIndex].Count)
            {
                if (groups.Count > currentGroupIndex + 1 && items[currentGroupIndex + 1].Count > 0)
                {
                    nextGroupIndex = currentGroupIndex + 1;
                    nextItemIndex = 0;
                    return items[nextGroupIndex][nextItemIndex].Tile;
                }
            }
            nextGroupIndex = -1;
            nextItemIndex = -1;
            return null;
        }

        /// <summary>
        /// Clears the moving selection and the base state, then empties the group and item lists.
        /// The move indexes are not reset here.
        /// </summary>
        public void Destroy()
        {
            movingTiles.Clear();
            Clear();
            groups.Clear();
            items.Clear();
        }

        /// <summary>
        /// In left-to-right layouts "Left" lowers the index; in right-to-left layouts it raises it.
        /// Any other direction string counts as the opposite of "Left".
        /// </summary>
        internal int GetNextItemIndex(int itemIndex, string direction)
        {
            // The result is not bounds-checked and can be -1 or one past the end; GetNextTile
            // handles both of those cases.
            int newItemIndex = itemIndex;
            if (Tizen.TV.FLUX.SystemProperty.Instance.UIDirection == Tizen.TV.FLUX.UIDirection.RTL)
            {
                newItemIndex += (direction == "Left") ? 1 : -1;
            }
            else
            {
                newItemIndex += (direction == "Left") ? -1 : 1;
            }
            return newItemIndex;
        }

        /// <summary>
        /// Reads the root element's UI extension. Moving is refused only when no_move_mode is true,
        /// so a missing extension still allows moves.
        /// </summary>
        internal bool MoveableList()
        {
            MultiViewModel.ViewModelExtension extension = root?.CurrentElement?.UiExtension?.ToObject<MultiViewModel.ViewModelExtension>();
            if (extension?.no_move_mode == true)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Holds only one callback, and each call replaces the previous one. InvokeReturnFocus does
        /// nothing when no callback is set.
        /// </summary>
        internal void SetReturnFocus(Action returnFocus)
        {
            ReturnFocus = returnFocus;
        }

        internal void InvokeReturnFocus()
        {
            ReturnFocus?.Invoke();
        }

        /// <summary>
        /// InitFocus looks for the item flagged as default focus, while FirstItem and LastItem look
        /// for focusable items. Any other type gives (0,0).
        /// </summary>
        public Position GetFocusPosition(SetFocusType focusType)
        {
            FSLogger.DebugC("Finding checked %s1 focus item", GetEnumName(focusType));

            switch (focusType)
            {
                case SetFocusType.InitFocus:
                    return GetFirstFocusPosition(true);
                case SetFocusType.FirstItem:
                    return GetFirstFocusPosition(false);
                case SetFocusType.LastItem:
                    return GetLastFocusPosition();
                default:
                    FSLogger.DebugC("Not found!");
                    break;
            }
            return new Position(0, 0);
        }

        public Position GetLastFocusPosition()
        {
            FSLogger.DebugC("Finding checked last focus item");

            // Scans from the last group and item backwards, and returns (0,0) when nothing is
            // focusable, even if the lists are empty.
            for (int group_idx = items.Count - 1; group_idx >= 0; --group_idx)
            {
                for (int item_idx = items[group_idx].Count - 1; item_idx >= 0; --item_idx)
                {
                    var item = items[group_idx][item_idx];
                    if ((item?.CurrentElement?.TileFocusable) == true)
                    {
                        FSLogger.InfoC("Found Last focus item at group=%d1 item=%d2", group_idx, item_idx);
                        return new Position(group_idx, item_idx);
                    }
                }
            }

            FSLogger.DebugC("Not found!");
            return new Position(0, 0);  // default value
        }

        public Position GetFirstFocusPosition(bool defaultFocus)
        {
            FSLogger.DebugC("Finding checked First(default : %s1) focus item", defaultFocus ? "T" : "F");

            // With defaultFocus true only the DefaultFocus flag counts, so a focusable item
            // without it is passed over. If nothing matches, (0,0) is returned.
            for (int group_idx = 0; group_idx < items.Count; ++group_idx)
            {
                for (int item_idx = 0; item_idx < items[group_idx].Count; ++item_idx)
                {
                    if (defaultFocus && (items[group_idx][item_idx]?.CurrentElement?.DefaultFocus) == true)
                    {
                        FSLogger.InfoC("Found default focus item at group=%d1 item=%d2", group_idx, item_idx);
                        return new Position(group_idx, item_idx);
                    }

                    if (!defaultFocus && (items[group_idx][item_idx]?.CurrentElement?.TileFocusable) == true)
                    {
                        FSLogger.InfoC("Found First focus item at group=%d1 item=%d2", group_idx, item_idx);
                        return new Position(group_idx, item_idx);
                    }
                }
            }

            FSLogger.DebugC("Not found!");
            return new Position(0, 0);
        }
    }
}
