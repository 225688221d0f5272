/*
 * Public scrolling and lookup surface of the list view. Scroll requests go to the scroll view, and
 * most of them are followed by UpdateLoadRange so cards around the new position are loaded. Card
 * lookups work in three steps: cardAttachedTable maps a card's ID to a table ID, that ID selects
 * the group whose Table matches, and the table then gives the card's index or grid position. Group
 * indexes are bounds-checked here, while item indexes are left to the table.
 */
using MimeVex.STComponent.DynamicList.ViewModel;
using System;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using ZenlaLix.Common;
using MimeVex.STComponent.DynamicList.Card;
using MimeVex.STComponent.DynamicList.Common;

namespace MimeVex.STComponent.DynamicList
{
    public partial class DynamicListView:Component
    {
        public Padding ListPadding => listLayoutPadding;
        /// <summary>
        /// Size, in display units, of the margin added above and below the visible window when
        /// deciding which cards to load. UpdateLoadRange converts it to pixels.
        /// </summary>
        public int BufferSize { get; set; } = 78;
        /// <summary>
        /// Picks a scroll target in this order: the first group's title; the group itself when it
        /// has no table or no cards; the first card. When the first card is not loaded yet, loading
        /// is forced for the top screen and the card is looked up again. If it is still missing,
        /// the group is used. Each path then recomputes the load range for the new scroll position.
        /// </summary>
        public void ScrollToTop(bool useMotion = true)
        {
            if (0 == groupLayouts.Count)
            {
                Logger.Info($"No group exist");
                return;
            }

            if (null != groupLayouts[0].Title)
            {
                Logger.Info("Scroll to title");
                scrollView.RequestChildOnScreen(groupLayouts[0].Title, useMotion);
                UpdateLoadRange();
                return;
            }

            if (null == groupLayouts[0].Table || groupLayouts[0].Table.GetCardCount() == 0)
            {
                Logger.Info("Scroll to group");
                scrollView.RequestChildOnScreen(groupLayouts[0], useMotion);
                UpdateLoadRange();
                return;
            }

            var child = groupLayouts[0].Table.GetCardAt(0);

            if (null != child)
            {
                Logger.Info("Scroll to first card");
                scrollView.RequestChildOnScreen(child, useMotion);
                UpdateLoadRange();
                return;
            }

            Logger.Info("Force scroll to top");
            // Treats 0 to view height as the visible window, so the top cards of the first group
            // get loaded even though the list has not scrolled yet.
            UpdateLoadRange(0, Size2D.Height);
            child = groupLayouts[0].Table.GetCardAt(0);

            if (null != child)
            {
                Logger.Info("Scroll to first card");
                scrollView.RequestChildOnScreen(child, useMotion);
                UpdateLoadRange();
                return;
            }

            Logger.Error("Failed to scroll to top");
            Logger.Info("Scroll to group instead");
            scrollView.RequestChildOnScreen(groupLayouts[0], useMotion);
            UpdateLoadRange();
        }
        public void ScrollTo(FluxView comp, bool useMotion = true)
        {
            scrollView.RequestChildOnScreen(comp, useMotion);
        }
        /// <summary>
        /// Returns the first card in column 0, scanning groups and rows top-down, whose whole
        /// height fits inside the view. The visible window in list coordinates is minus
        /// ListLayout's Y up to that plus the view height. For example, Y = -300 with a view height
        /// of 1000 gives 300 to 1300. Returns null when ListLayout is missing or no card qualifies.
        /// </summary>
        public ComponentBase GetFirstFullVisibleCard()
        {
            if (null == ListLayout)
            {
                return null;
            }
            var yBegin = -ListLayout.Position2D.Y;
            var yEnd = -ListLayout.Position2D.Y + Size2D.Height;
            Logger.Debug($"Visible Range: Range[{yBegin} ~ {yEnd}]");
            var relativeBeginUnit = DisplayMetrics.Instance.PixelToUnit(yBegin);
            var relativeEndUnit = DisplayMetrics.Instance.PixelToUnit(yEnd);
            for (int iGroup = 0; iGroup < groupLayouts.Count; ++iGroup)
            {
                GroupLayout group = groupLayouts[iGroup];
                var gBegin = group.Position2D.Y;
                // Skips groups that end above the window or start below it. A group that touches
                // an edge is still scanned.
                if (gBegin + group.Size2D.Height < yBegin || yEnd < gBegin)
                {
                    // out of range
                    continue;
                }
                for (int iRow = 0; iRow < group.Table.RowCount; ++iRow)
                {
                    ComponentBase card;
                    if (false == group.Table.TryGetCardAt(new ItemGridPosition(0, iRow), out card))
                    {
                        continue;
                    }
                    // Gives the card's Y relative to the top of the viewport, because
                    // GetRelativePosition also adds the scroll offset of the containers above the
                    // card.
                    ItemGridPosition rPos = GetRelativePosition(card);
                    Logger.Debug($"Card Found: [{iGroup}.0.{iRow}][0<{rPos.Y}] [{(rPos.Y + card.Size2D.Height)}<{Size2D.Height}]");
                    // Both edges are strict. A card starting exactly at 0, or ending exactly at
                    // the view height, is rejected. For example, Y = 10 with height 200 in a
                    // 1000-high view passes, because 210 < 1000.
                    if (0 >= rPos.Y || (rPos.Y + card.Size2D.Height) >= Size2D.Height)
                    {
                        //Not full card
                        continue;
                    }
                    Logger.Info($"Card Found: [{iGroup}.0.{iRow}]");
                    return card;
                }
            }
            Logger.Error("No Visible Card Found");
            return null;
        }
        public int GetGroupCount()
        {
            return groupLayouts.Count;
        }
        /// <summary>
        /// Returns 0 for an out-of-range group instead of throwing.
        /// </summary>
        public int GetGroupCardCount(int groupIndex)
        {
            if ((groupIndex < 0) || (groupLayouts.Count <= groupIndex))
            {
                return 0;
            }
            return GetTableAt(groupIndex).GetCardCount();
        }
        public bool TryGetCardAt(CardIndex index, out ComponentBase card)
        {
            if ((index.GroupIndex < 0) || (groupLayouts.Count <= index.GroupIndex))
            {
                card = null;
                return false;
            }
            // Looks the card up by the flat item index inside the group's table.
            if (GetTableAt(index.GroupIndex).TryGetCardAt(index.ItemIndex, out card))
            {
                return true;
            }
            card = null;
            return false;
        }
        /// <summary>
        /// Throws only for a bad group index. The table handles the item index.
        /// </summary>
        public ComponentBase GetCardAt(int groupIndex, int itemIndex)
        {
            if ((groupIndex < 0) || (groupLayouts.Count <= groupIndex))
            {
                throw new ArgumentOutOfRangeException("groupIndex");
            }
            return GetTableAt(groupIndex).GetCardAt(itemIndex);
        }
        public ComponentBase GetCardAt(int groupIndex, ItemGridPosition position)
        {
            if ((groupIndex < 0) || (groupLayouts.Count <= groupIndex))
            {
                throw new ArgumentOutOfRangeException("groupIndex");
            }
            var table = GetTableAt(groupIndex);
            // -1 means no card occupies that grid cell, so null is returned rather than indexing
            // the table.
            var index = table.GetCardIndexAt(position);
            if (index == -1)
            {
                return null;
            }
            return table.GetCardAt(index);
        }
        /// <summary>
        /// Returns INVALID_POSITION when the card has no recorded table, its table belongs to no
        /// current group, or the table does not list it.
        /// </summary>
        public ItemGridPosition GetPositionOf(ComponentBase card)
        {
            uint tableId;
            if (false == TryGetAttachedTableID(card, out tableId))
            {
                return ItemGridPosition.INVALID_POSITION;
            }
            var groupIndex = groupLayouts.FindIndex(group=> group.Table.ID == tableId);
            if (-1 == groupIndex)
            {
                return ItemGridPosition.INVALID_POSITION;
            }
            var cardIndex = groupLayouts[groupIndex].Table.GetCardIndexOf(card);
            if (-1 == cardIndex)
            {
                return ItemGridPosition.INVALID_POSITION;
            }
            return groupLayouts[groupIndex].Table.GetPositionOf(cardIndex);
        }
        public CardIndex GetCardIndex(ComponentBase card)
        {
            uint tableId;
            if (false == TryGetAttachedTableID(card, out tableId))
            {
                return CardIndex.INVALID_INDEX;
            }
            var groupIndex = groupLayouts.FindIndex(group => group.Table.ID == tableId);
            if (-1 == groupIndex)
            {
                return CardIndex.INVALID_INDEX;
            }
            var cardIndex = groupLayouts[groupIndex].Table.GetCardIndexOf(card);
            if (-1 == cardIndex)
            {
                return CardIndex.INVALID_INDEX;
            }
            return new CardIndex(groupIndex, cardIndex);
        }
        /// <summary>
        /// Delegates to the FindCommand algorithm. The call gives null when FindCommand has been
        /// set to null.
        /// </summary>
        public ComponentBase FindNearestCard(CardIndex index)
        {
            var card = findNearestCardAlgorithm?.FindNextFocus(this, index);
            Logger.Info($"Nearest card of: [{index.GroupIndex}.{index.ItemIndex}] -> {(Object.ReferenceEquals(card, null) ? "null" : card.ID.ToString())}");
            return card;
        }
        private bool TryGetAttachedTableID(ComponentBase card, out uint tableId)
        {
            // Keyed by the card's ID, so only cards registered in cardAttachedTable can be
            // resolved.
            return cardAttachedTable.TryGetValue(card.ID, out tableId);
        }
    }
}
