/*
 * Picks the list index a grid card should move to when it is stepped up, down, left or right.
 * UpdateContext lays out the items with DynamicVirtualTable and stores two things: the card's
 * current slot, and the slot it would take at each possible insertion index. It must run before
 * GetMoveIndex, which otherwise finds no candidates and returns the current index. Each direction
 * method keeps the candidate slots lying strictly on that side, ranks them by weighted distance,
 * and returns the best one's position in the candidate list as the new index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MimeVex.STComponent.DynamicList.Common;
using MimeVex.STComponent.DynamicList.Internal;
using ZenlaLix.Common;

namespace MimeVex.STComponent.ViewModels.Action
{
    internal class CardMoveControl
    {
        /// <summary>
        /// A weight for a distance of the target position.
        /// We compare distances of the target position and its orthogonal directional position for a better prediction.
        /// This weight shows which distance is more important and how much.
        /// </summary>
        public float DirectionalWeight { get; set; } = 3;

        /// <summary>
        /// A weight for a distance of an orthogonal directional position of target position.
        /// We compare distances of the target position and its orthogonal directional position for a better prediction.
        /// This weight shows which distance is more important and how much.
        /// </summary>
        public float OrthoDirectionalWeight { get; set; } = 0.1f;


        /// <summary>
        /// The index of current item
        /// </summary>
        public int CurrentIndex => currentIndex;

        private int currentIndex;
        /// <summary>
        /// Entry k is the slot the card would get if placed at index k among the other items. The
        /// last entry is the slot after all of them.
        /// </summary>
        private List<ItemGridPosition> availablePositions = new List<ItemGridPosition>();
        private ItemGridPosition currentPosition;

        public void UpdateContext(IEnumerable<ItemGridSize> sizes, int column, int index)
        {
            Logger.Info("Updating context");
            
            currentIndex = index;
            // Each call gets its own copy from ToList, because CalcItemPositions removes the card
            // from the list it receives while CalcOriginalPositions needs the card still in place.
            availablePositions = CalcItemPositions(sizes.ToList(), column, index);
            currentPosition = CalcOriginalPositions(sizes.ToList(), column, index);
        }

        public int GetMoveIndex(CardMoveDirection direction)
        {
            Logger.Info($"Move {direction}: from {currentIndex}");

            switch (direction)
            {
                case CardMoveDirection.Up:
                    return GetMoveIndexUp();
                case CardMoveDirection.Down:
                    return GetMoveIndexDown();
                case CardMoveDirection.Left:
                    return GetMoveIndexLeft();
                case CardMoveDirection.Right:
                    return GetMoveIndexRight();
                default:
                    return currentIndex;
            }
        }

        private int GetMoveIndexRight()
        {
            // Score is DirectionalWeight times the distance to the right, plus the absolute
            // vertical offset, plus OrthoDirectionalWeight times the signed vertical offset; the
            // lowest score wins. With the defaults, from (1,2): (2,4) scores 3*1+2+0.2=5.2 and
            // beats (3,2), which scores 3*2=6. The signed term breaks ties in favour of the
            // smaller Y.
            var matchedPosition = availablePositions
                .Where(position => currentPosition.X < position.X)
                .OrderBy(position => DirectionalWeight * (position.X - currentPosition.X) + Math.Abs(position.Y - currentPosition.Y) + 
                                     OrthoDirectionalWeight * (position.Y - currentPosition.Y));

            // With no slot to the right, the card stays at currentIndex. The lazy query runs again
            // for Count, First and the log line.
            var moveIndex = matchedPosition.Count() == 0 ? currentIndex : availablePositions.IndexOf(matchedPosition.First());

            Logger.Debug("Candidate [" +
                         string.Join(",", matchedPosition
                                .Select(p => $"[{p.X}x{p.Y}]")) + "]");

            Logger.Info($"Move To: {moveIndex}");
            
            return moveIndex;
        }

        private int GetMoveIndexLeft()
        {
            // Mirrors GetMoveIndexRight for slots to the left; the signed vertical term again
            // favours the smaller Y on ties.
            var matchedPosition = availablePositions
                .Where(position => currentPosition.X > position.X)
                .OrderBy(position => DirectionalWeight * (currentPosition.X - position.X) + Math.Abs(currentPosition.Y - position.Y) + 
                                     OrthoDirectionalWeight * (position.Y - currentPosition.Y));

            
            var moveIndex = matchedPosition.Count() == 0 ? currentIndex : availablePositions.IndexOf(matchedPosition.First());
            
            Logger.Debug("Candidate [" +
                         string.Join(",", matchedPosition
                             .Select(p => $"[{p.X}x{p.Y}]")) + "]");
            
            Logger.Info($"Move To: {moveIndex}");
            
            return moveIndex;
        }

        private int GetMoveIndexDown()
        {
            // Vertical counterpart of GetMoveIndexRight: downward distance carries
            // DirectionalWeight, and the signed horizontal term favours the smaller X on ties.
            var matchedPosition = availablePositions
                .Where(position => currentPosition.Y < position.Y)
                .OrderBy(position => DirectionalWeight * (position.Y - currentPosition.Y) + Math.Abs(position.X - currentPosition.X) + 
                                     OrthoDirectionalWeight * (position.X - currentPosition.X));

            var moveIndex = matchedPosition.Count() == 0 ? currentIndex : availablePositions.IndexOf(matchedPosition.First());
            
            Logger.Debug("Candidate [" +
                         string.Join(",", matchedPosition
                             .Select(p => $"[{p.X}x{p.Y}]")) + "]");
            
            Logger.Info($"Move To: {moveIndex}");
            
            return moveIndex;
        }

        private int GetMoveIndexUp()
        {
            // Here the signed term is the current X minus the candidate X, so ties go to the
            // larger X.
            var matchedPosition = availablePositions
                .Where(position => currentPosition.Y > position.Y)
                .OrderBy(position => DirectionalWeight * (currentPosition.Y - position.Y) + Math.Abs(position.X - currentPosition.X) + 
                                     OrthoDirectionalWeight * (currentPosition.X - position.X));

            var moveIndex = matchedPosition.Count() == 0 ? currentIndex : availablePositions.IndexOf(matchedPosition.First());

            Logger.Debug("Candidate [" +
                         string.Join(",", matchedPosition
                             .Select(p => $"[{p.X}x{p.Y}]")) + "]");

            Logger.Info($"Move To: {moveIndex}");
            
            return moveIndex;
        }

        private static List<ItemGridPosition> CalcItemPositions(List<ItemGridSize> itemSizes, int columnCount, int targetIndex)
        {
            // Simulates the layout without the card. Before each remaining item is assigned, the
            // card's slot at that point is probed, without being assigned, and recorded as the
            // candidate for that index. Each assigned slot's row becomes the starting row for the
            // next search.
            var table = new DynamicVirtualTable {ColumnCount = columnCount};

            int rowIndex = 0;
            var target = itemSizes[targetIndex];
            // Changes the caller's list; targetIndex must be a valid index into itemSizes.
            itemSizes.RemoveAt(targetIndex);

            var positions = new List<ItemGridPosition>();

            for (int i = 0; i < itemSizes.Count; i++)
            {
                var item = itemSizes[i];

                var pos = table.FindAvailableSlot(target, rowIndex);
                positions.Add(pos);

                var slot = table.FindAvailableSlot(item, rowIndex);
                table.AssignSlot(slot, item, i);
                rowIndex = slot.Y;
            }

            // Adds the candidate for placing the card after all other items, so the result has as
            // many entries as there were items.
            positions.Add(table.FindAvailableSlot(target, rowIndex));

            Logger.Debug("Possible [" +
                         string.Join(",", positions
                                .Select(p => $"[{p.X}x{p.Y}]")) + "]");
            
            return positions;
        }

        private static ItemGridPosition CalcOriginalPositions(List<ItemGridSize> itemSizes, int columnCount, int targetIndex)
        {
            // Lays out only the items before the card, then probes the card's slot, which gives
            // the slot it holds in the unchanged layout.
            var table = new DynamicVirtualTable {ColumnCount = columnCount};

            int rowIndex = 0;
            var target = itemSizes[targetIndex];
            
            for (int i = 0; i < targetIndex; i++)
            {
                var item = itemSizes[i];

                var slot = table.FindAvailableSlot(item, rowIndex);
                table.AssignSlot(slot, item, i);
                rowIndex = slot.Y;
            }

            var originalPosition = table.FindAvailableSlot(target, rowIndex);
            
            Logger.Debug($"Original [{originalPosition.X}x{originalPosition.Y}]");
            
            return originalPosition;
        }
    }
}
