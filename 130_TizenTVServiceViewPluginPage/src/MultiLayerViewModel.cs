/*
 * Builds the grouped tile lists a layered page shows on top of the base list model, and adds two
 * modes that reshape them each time GenerateGroupsAndItems runs. In gradual-show mode maxItems
 * caps how many items survive across all groups. Each LayerShown call raises the cap by one until
 * the whole list fits or the cap reaches 15, when it becomes -1 and everything is shown. In move
 * mode AddMoveTile collects tiles of one group, ItemMoved records the user's steps as moveShift,
 * and generation folds the moving tiles into one entry at the shifted slot. FinishMoving commits
 * the new order to the page model and clears that state, and moving always forces maxItems to -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common.Extensions;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class MultiLayerViewModel : ListViewModel
    {
        /// <summary>
        /// Shared counter across all instances; each new instance takes its current value as
        /// Serial, which here only tags log lines.
        /// </summary>
        private static int lastSerial = 0;
        internal readonly int Serial = lastSerial++;

        /// <summary>
        /// Cap at which gradual showing stops: LayerShown turns maxItems into -1 once it reaches
        /// this, and a list that fully fits sets maxItems to this so the next LayerShown call ends
        /// it.
        /// </summary>
        private static readonly int PREPARING_MAX_ITEMS = 15;
        public ListViewModel.Position LastPosition = null;
        /// <summary>
        /// Tiles being moved, in selection order; the first is the origin whose slot the combined
        /// entry takes, and FinishMoving lays them down in this order.
        /// </summary>
        private List<Tile> movingTiles = new List<Tile>();
        private Action ReturnFocus = null;
        /// <summary>
        /// Net steps the moving entry has gone from movingItemInitialIndex, clamped to the group's
        /// bounds during generation.
        /// </summary>
        private int moveShift = 0;
        /// <summary>
        /// -1 when no move is in progress; set by the first tile added to movingTiles.
        /// </summary>
        private int movingGroupIndex = -1;
        /// <summary>
        /// Index of the origin tile once the other moving tiles are taken out of its group;
        /// refilled by each generation while moving.
        /// </summary>
        private int movingItemInitialIndex = -1;
        private int maxItems = -1; // -1: all show, 0: no item show, 1~: show item count

        public MultiLayerViewModel(PageModel model) : base(model)
        {
            LogTag = $"[Media_Layer {Serial}]";

            FSLogger.Debug($"{LogTag}.ctor");
        }

        public void PrepareLoading(ListViewModel.Position position)
        {
            // Only stores the position; nothing in this class reads it.
            LastPosition = position;
        }

        public void SyncChild(int groupIndex, int itemIndex)
        {

            using (new CheckTime("SyncChild"))
            {
                TileViewModel child = GetTileViewModel(groupIndex, itemIndex);
                // Nothing is synced when the position has no view model or its tile carries no
                // entity.
                if (child?.Tile?.ViewPluginEntity != null)
                {
                    PageModel.GetInstance().SyncAll(child.Tile.ViewPluginEntity);
                }
            }
        }

        /// <summary>
        /// Sums GetVisibleChildCount over every group, so an empty group list gives 0.
        /// </summary>
        public virtual int GetTotalChildCount()
        {
            int count = 0;
            for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
            {
                count += GetVisibleChildCount(groupIndex);
            }
            return count;
        }


        public bool LayerShown()
        {
            // Each call widens the cap by one. After SetShowInterval(true) the cap goes 1, 2, 3
            // and so on, and the call that reaches 15 turns it into -1 and returns true. From -1 a
            // call yields 0, which shows no items.
            maxItems++;
            if (maxItems >= PREPARING_MAX_ITEMS)
            {
                maxItems = -1;
            }

            FSLogger.Debug($"{LogTag}.{maxItems}th...");
            // Regenerates the lists so the new cap applies before the result is returned.
            UpdateAndNotifyViewChange();
            return maxItems == -1;
        }

        public void SetShowInterval(bool usingShowInterval)
        {
            FSLogger.Debug($"usingShowInterval = {usingShowInterval}");
            if( usingShowInterval )
            {
                maxItems = 1;
            }
            else
            {
                maxItems = -1;
            }
        }

        /// <summary>
        /// True while gradual showing still limits the items.
        /// </summary>
        public bool HasUnloadItems => maxItems != -1;

        public virtual int GetVisibleChildCount(int groupIndex)
        {
            // A groupIndex at or past groups.Count, or a null child list, counts as 0.
            if ( groups.Count > groupIndex )
            {
                var children = GetVisibleChildren(groups[groupIndex].Tile, false);
                if (children != null)
                {
                    return children.Count;
                }
            }

            return 0;
        }

        protected override (List<TileViewModel> groups, List<List<TileViewModel>> items) GenerateGroupsAndItems()
        {
            var (refGroups, refItems) = base.GenerateGroupsAndItems();

            FSLogger.Debug("original:" + TileUtils.Describe(refItems));

            // Move mode rebuilds only the moving group; the other groups keep the base layout.
            if (movingGroupIndex != -1)
            {
                // Moving shows every item, which ends any gradual showing.
                maxItems = -1;

                var movingGroupItems = refItems[movingGroupIndex];

                FSLogger.Debug("movingGroupItems = " + TileUtils.Describe(movingGroupItems));
                FSLogger.Debug("movingTiles = " + TileUtils.Describe(movingTiles));

                // Drops moving tiles no longer in the group, including any that AddMoveTile took
                // from another group.
                movingTiles.RemoveAll(tile => movingGroupItems.Find(tvm => tvm.Tile == tile) == null);

                var movingOrigin = movingTiles.FirstOrDefault();
                FSLogger.Debug("Moving origin = " + movingOrigin?.ID);
                // With none left, the base lists are returned unchanged while movingGroupIndex
                // stays set, which lets OnDataChanged raise CancelMoving.
                if (movingOrigin == null)
                {
                    FSLogger.Debug("No movable tiles, will cancel move mode");
                    return (refGroups, refItems);
                }

                // Keeps only the origin among the moving tiles, so they can be shown as one entry
                // at the origin's slot.
                movingGroupItems.RemoveAll(tvm => movingTiles.Contains(tvm.Tile) && tvm.Tile != movingOrigin);

                int unmovedPosition = movingGroupItems.FindIndex(tvm => tvm.Tile == movingOrigin);
                FSLogger.Debug($"unmovedPosition = " + unmovedPosition);

                movingItemInitialIndex = unmovedPosition;

                // Example: items A B C D E, moving [B, D], moveShift 2. Removing D gives A B C E
                // with B at 1, and moved position 3 fits the 4 items, so the result is A C E
                // followed by the combined B+D entry. A shift of 5 would clamp to 3 and store 2.
                int movedPosition = unmovedPosition + moveShift;

                if (movedPosition < 0) movedPosition = 0;
                if (movedPosition >= movingGroupItems.Count) movedPosition = movingGroupItems.Count - 1;
                // Writes the clamped shift back so GetMovingPosition and FinishMoving use the slot
                // actually shown.
                moveShift = movedPosition - unmovedPosition;

                FSLogger.Debug($"movedPosition = " + movedPosition);
                var movingTileModel = movingTiles.Count > 1 ? new MultiTileViewModel(movingTiles) : new TileViewModel(movingOrigin);
                movingGroupItems.RemoveAt(unmovedPosition);
                movingGroupItems.Insert(movedPosition, movingTileModel);

                FSLogger.Debug("movingGroupItems = " + TileUtils.Describe(movingGroupItems));
            }
            else
            {
                // Gradual-show mode; a cap of -1 leaves the lists untouched.
                if( maxItems == -1 )
                {
                    return (refGroups, refItems);
                }

                FSLogger.Debug(LogTag + " Before = " + TileUtils.Describe(refItems));
                var totalItems = 0;

                var totalShowItems = maxItems;
                // Keeps the first maxItems items counted across groups in order and cuts the rest
                // from each group's end. With maxItems 5 and groups of 3 and 4, the first group
                // keeps 3, leaving a budget of 2, and the second keeps 2 and loses 2.
                foreach (var groupItem in refItems)
                {
                    int groupItemCount = Math.Max(0, groupItem.Count - totalShowItems);

                    totalShowItems = totalShowItems - (groupItem.Count - groupItemCount);
                    totalItems += groupItem.Count;

                    if (groupItemCount > 0)
                    {
                        groupItem.RemoveRange(groupItem.Count - groupItemCount, groupItemCount);
                    }
                }

                // The whole list fits, so setting the cap to PREPARING_MAX_ITEMS makes the next
                // LayerShown call reset it to -1.
                if( totalItems <= maxItems )
                {
                    FSLogger.Debug($"{LogTag} finish preloading. totalItems({totalItems}), maxItems({maxItems})");
                    maxItems = PREPARING_MAX_ITEMS;
                }
               
                FSLogger.Debug(LogTag + " After = " + TileUtils.Describe(refItems));
                return (refGroups, refItems);
            }

            FSLogger.Debug("returning:" + TileUtils.Describe(refItems));
            return (refGroups, refItems);
        }

        /// <summary>
        /// Wraps one group's current display list, the same list object rather than a copy, in a
        /// one-element list; a bad groupIndex throws.
        /// </summary>
        internal IReadOnlyList<IReadOnlyList<TileViewModel>> GetDataList(int groupIndex)
        {
            return new List<List<TileViewModel>>()
            {
                items[groupIndex]
            };
        }

        internal void AddMoveTile(Tile tile)
        {
            // Searches the displayed lists, so the tile must be visible now.
            var position = FindChildPosition(tile);
            if (position != null)
            {
                // The first tile fixes the moving group and restarts the shift; later tiles leave
                // the group unchanged.
                if (movingTiles.Count == 0)
                {
                    moveShift = 0;
                    movingGroupIndex = position.Group;
                }
                if (!movingTiles.Contains(tile))
                {
                    movingTiles.Add(tile);
                }
                // Regenerating folds the tiles into one entry and fills movingItemInitialIndex,
                // which GetMovingPosition then reads.
                UpdateAndNotifyViewChange();

                var movingPosition = GetMovingPosition();
                FSLogger.Debug($"movingGroupIndex={movingPosition?.Group} movingItemIndex={movingPosition?.Item}");
            }
            else
            {
                FSLogger.Error($"Couldn't find movable tile {tile?.ID} in launcher: {TileUtils.Describe(items)}");
            }
        }

        internal bool IsExistMovingTile()
        {
            return movingTiles.Count > 0;
        }

        /// <summary>
        /// Linear scan of the displayed lists by reference; the first match wins, and null is
        /// returned when the tile is absent.
        /// </summary>
        public override Position FindChildPosition(Tile tile)
        {
            for (int i = 0; i < items.Count; i++)
            {
                for (int j = 0; j < items[i].Count; j++)
                {
                    if (items[i][j].Tile == tile)
                    {
                        return new Position(i, j);
                    }
                }
            }
            return null;
        }

        protected override void OnDataChanged()
        {
            base.OnDataChanged();
            // All tiles gone while a group is still marked means the move cannot continue, so
            // listeners are told to cancel it.
            if (movingTiles.Count == 0 && movingGroupIndex != -1)
            {
                FSLogger.Debug("Moving tiles count became 0, cancelling move mode");
                Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.CancelMoving));
            }
        }

        private void MoveTile(Tile parent, Tile prev, Tile curr)
        {
            // Delegates to the page model, passing the group tile, the tile in front of the target
            // slot (null at index 0) and the tile to place.
            refModel.MoveItem(parent, prev, curr);
        }

        internal ListViewModel.Position FinishMoving(int groupIndex, int itemIndex, MoveMode moveMode)
        {
            FSLogger.Info($"Finishing RequestMove groupIndex={groupIndex} itemIndex={itemIndex} moveMode={moveMode}");

            // The drop must land in the group the move started in; otherwise nothing changes and
            // null is returned.
            if (movingTiles.Count != 0 && groupIndex != movingGroupIndex)
            {
                FSLogger.Exception(new Exception($"Inconsistency detected: movingGroup={movingGroupIndex}, but moved item appeared at group={groupIndex}"));
                return null;
            }
            else if (movingGroupIndex == -1)
            {
                FSLogger.Error($"movingGroupIndex is already -1");
                return null;
            }

            // Copy of the displayed group, so removing the placeholder below leaves items intact.
            var movingGroupItems = new List<TileViewModel>(items[movingGroupIndex]);
            FSLogger.Debug("Items = " + TileUtils.Describe(movingGroupItems));

            if (movingTiles.Count > 0)
            {
                // Removes the combined moving entry so itemIndex - 1 names the real neighbour. In
                // the example, A C E [B+D] becomes A C E, and with itemIndex 3 the previous tile
                // is E.
                movingGroupItems.RemoveAt(movingItemInitialIndex + moveShift);
            }

            var tilesToMove = new Queue<Tile>(movingTiles);
            // Move state is cleared before the page model changes, so the regeneration below
            // builds plain lists without move mode.
            movingTiles.Clear();
            movingGroupIndex = -1;
            movingItemInitialIndex = -1;
            moveShift = 0;

            var lastData = tilesToMove.LastOrDefault();

            var previousData = itemIndex == 0 ? null : movingGroupItems[itemIndex - 1].Tile;
            FSLogger.Debug("previousData = " + previousData?.ID);

            // Each tile follows the one placed before it, so the moved tiles end up together in
            // selection order: B after E, then D after B.
            while (tilesToMove.Count > 0)
            {
                var item = tilesToMove.Dequeue();

                FSLogger.Debug("FinishMoving item=" + item?.ID + " previous=" + previousData?.ID);
                var groupList = GetGroupList();
                MoveTile(groupList[groupIndex].Tile, previousData, item);

                previousData = item;
            }

            UpdateAndNotifyViewChange();

            // Focus goes to the last moved tile; if it vanished, or nothing was moved, the bound
            // position from the base class is used instead.
            if (lastData != null)
            {
                var lastPosition = FindChildPosition(lastData);
                if (lastPosition != null)
                {
                    return lastPosition;
                }
                else
                {
                    FSLogger.Error("Movable item " + lastData.ID + " disappeared from launcher when move state is finished, items = " + TileUtils.Describe(items));
                }
            }

            var maxBoundPosition = GetMaxBoundPosition(groupIndex, itemIndex);

            if (maxBoundPosition == null)
            {
                FSLogger.Exception(new Exception("Can't have empty position in launcher"));
                return null;
            }

            FSLogger.Error($"No Moving Tile, Return default focus position: group={maxBoundPosition.Group} item={maxBoundPosition.Item}");

            return maxBoundPosition;
        }

        internal ListViewModel.Position GetMovingPosition(bool origin = false)
        {
            if (movingTiles.Any())
            {
                // With origin true this is the slot the origin held before moving; otherwise it is
                // the slot the combined entry shows in now.
                return new Position(movingGroupIndex, movingItemInitialIndex + (origin ? 0 : moveShift));
            }
            return null;
        }

        internal void ItemMoved(int groupIndex, int from, int to)
        {
            FSLogger.Debug($"ItemMoved in group {groupIndex} from {from} to {to}");
            // Moves must stay within the group fixed by AddMoveTile; any other group throws.
            if (movingGroupIndex != groupIndex)
            {
                throw new Exception($"ItemMoved in group={groupIndex}, but not same as current moving group={movingGroupIndex}");
            }

            // Moving from 3 to 2 lowers moveShift by 1. The entries are swapped in place so items
            // matches the view without a regeneration.
            moveShift += to - from;

            var temp = items[groupIndex][from];
            items[groupIndex][from] = items[groupIndex][to];
            items[groupIndex][to] = temp;

            FSLogger.Debug($"moveShift = {moveShift}, movingItemOriginalIndex = {movingItemInitialIndex} current group = {TileUtils.Describe(items[groupIndex])}");
        }

        internal Tile GetNextTile(int currentGroupIndex, int currentItemIndex, out int nextGroupIndex, out int nextItemIndex, string direction)
        {
            // Steps within the group first; past either end it crosses to the neighbouring group's
            // nearest end item.
            nextGroupIndex = currentGroupIndex;
            nextItemIndex = GetNextItemIndex(currentItemIndex, direction);
            if (nextItemIndex >= 0 && nextItemIndex < items[currentGroupIndex].Count)
            {
                return items[nextGroupIndex][nextItemIndex].Tile;
            }
            else
            {
                if (nextItemIndex < 0)
                {
                    // Go to the left item group's last item.
                    if (currentGroupIndex > 0 && items[currentGroupIndex - 1].Count > 0)
                    {
                        nextGroupIndex = currentGroupIndex - 1;
                        nextItemIndex = items[currentGroupIndex - 1].Count - 1;
                        return items[nextGroupIndex][nextItemIndex].Tile;
                    }
                }
                else if (nextItemIndex == items[currentGroupIndex].Count)
                {
                    // Go to the right group and its first item
                    if (groups.Count > currentGroupIndex + 1 && items[currentGroupIndex + 1].Count > 0)
                    {
                        nextGroupIndex = currentGroupIndex + 1;
                        nextItemIndex = 0;
                        return items[nextGroupIndex][nextItemIndex].Tile;
                    }
                }

                // No neighbouring group with items on that side, so -1, -1 and null mean there is
                // no next tile.
                nextGroupIndex = -1;
                nextItemIndex = -1;

                return null;
            }
        }

        public void Destroy()
        {
            // Clears the move state and the base data, then both display lists.
            movingTiles.Clear();
            Clear();
            groups.Clear();
            items.Clear();
        }

        internal int GetNextItemIndex(int itemIndex, string direction)
        {
            int nextIndex = itemIndex;
            // Any direction other than "Left" counts as the opposite step. In RTL "Left" raises
            // the index; otherwise it lowers it.
            if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
            {
                nextIndex += (direction == "Left" ? 1 : -1);
            }
            else
            {
                nextIndex += (direction == "Left" ? -1 : 1);
            }
            return nextIndex;
        }

        internal void SetReturnFocus(Action returnFocus)
        {
            // Stores one callback, and a later call replaces it; InvokeReturnFocus does nothing
            // while none is set.
            ReturnFocus = returnFocus;
        }

        internal void InvokeReturnFocus()
        {
            ReturnFocus?.Invoke();
        }

        /// <summary>
        /// Forward scan for the first item whose element is marked DefaultFocus; null when none is.
        /// </summary>
        public ListViewModel.Position GetDefaultFocusPosition()
        {
            FSLogger.Debug("Finding checked default focus item");
            for (int groupIndex = 0; groupIndex < items.Count; groupIndex++)
            {
                for (int itemIndex = 0; itemIndex < items[groupIndex].Count; itemIndex++)
                {
                    var model = items[groupIndex][itemIndex];
                    if (model?.CurrentElement?.DefaultFocus == true)
                    {
                        FSLogger.Info($"Found default focus item at group={groupIndex} item={itemIndex}");
                        return new Position(groupIndex, itemIndex);
                    }
                }
            }
            FSLogger.Debug("Not found!");
            return null;
        }

        /// <summary>
        /// Scans from the last group's last item backwards for a focusable item.
        /// </summary>
        public ListViewModel.Position GetLastFocusPosition()
        {
            FSLogger.Debug("Finding checked last focus item");
            for (int groupIndex = items.Count - 1; groupIndex >= 0; groupIndex--)
            {
                for (int itemIndex = items[groupIndex].Count - 1; itemIndex >= 0; itemIndex--)
                {
                    var model = items[groupIndex][itemIndex];
                    if (model?.CurrentElement?.TileFocusable == true)
                    {
                        FSLogger.Info($"Found Last focus item at group={groupIndex} item={itemIndex}");
                        return new Position(groupIndex, itemIndex);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Forward scan for the first focusable item; null entries or elements are skipped.
        /// </summary>
        public ListViewModel.Position GetFirstFocusPosition()
        {
            FSLogger.Debug("Finding checked First focus item");
            for (int groupIndex = 0; groupIndex < items.Count; groupIndex++)
            {
                for (int itemIndex = 0; itemIndex < items[groupIndex].Count; itemIndex++)
                {
                    var model = items[groupIndex][itemIndex];
                    if (model?.CurrentElement?.TileFocusable == true)
                    {
                        FSLogger.Info($"Found First focus item at group={groupIndex} item={itemIndex}");
                        return new Position(groupIndex, itemIndex);
                    }
                }
            }
            FSLogger.Debug("Not found!");
            return null;
        }
    }
}
