/*
 * Mirrors a list of item view models into card components in a table grid, and creates cards only
 * for items whose rows overlap a vertical pixel load range. Each change to the list, or to the
 * column count, rebuilds a DynamicVirtualTable that packs every item by its grid size, records
 * each item's cell, and sets the table's row count and unit height. SyncComponentFromBoard then
 * walks newCards, which runs parallel to the data context with null for unloaded items, and
 * creates, destroys or repositions cards to match. Card creation, card removal and height changes
 * are reported through events.
 */
using ZenlaLix.Common;
using MimeVex.STComponent.DynamicList.Card;
using MimeVex.STComponent.DynamicList.Common;
using MimeVex.STComponent.DynamicList.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;

namespace MimeVex.STComponent.DynamicList.Internal
{
    /// <summary>
    /// Multi Card layout
    /// </summary>
    internal sealed class DynamicTableView : Layout
    {
        /// <summary>
        /// Pixel height of one grid row, used both for the table's unit height and for mapping
        /// pixel ranges to rows.
        /// </summary>
        private int cardHeight = 20;
        /// <summary>
        /// Vertical pixel range set by SetLoadRange; items that overlap it get live cards.
        /// </summary>
        private int loadBegin = 0;
        private int loadEnd = 0;

        private event EventHandler<CardEventArgs> cardEvent;
        private event EventHandler<HeightChangeEventArgs> heightChangeEvent;

        private IList<IDynamicItemViewModel> dataContext = new List<IDynamicItemViewModel>();
        /// <summary>
        /// Setting this drops the cards of the old list and builds slots for the new one; a list
        /// that raises CollectionChanged is then followed change by change.
        /// </summary>
        public IList<IDynamicItemViewModel> DataContext
        {
            get
            {
                return dataContext;
            }
            set
            {
                BindDataContext(value);
            }
        }
        /// <summary>
        /// Cell value the virtual table uses for an empty slot.
        /// </summary>
        private int INVALID_ITEM_ID = -1;

        public DynamicComponentFactory DataTemplate { get; set; } = new DynamicComponentFactory();

        public Padding TablePadding
        {
            get
            {
                return this.LayoutParam.Padding;
            }
            set
            {
                // Only a real change recomputes the unit height.
                if (this.LayoutParam.Padding != value)
                {
                    this.LayoutParam.Padding = value;
                    UpdateHeight();
                }
            }
        }

        public int CardHeight
        {
            get
            {
                return cardHeight;
            }
            set
            {
                if (cardHeight != value)
                {
                    cardHeight = value;
                    UpdateHeight();
                }
            }
        }

        /// <summary>
        /// Setting the gap always recomputes the height, but the height event fires only if the
        /// resulting value differs.
        /// </summary>
        public int CardGap
        {
            get
            {
                return this.LayoutParam.ItemGap;
            }
            set
            {
                this.LayoutParam.ItemGap = value;
                UpdateHeight();
            }
        }
        
        public int ColumnCount
        {
            get
            {
                return this.LayoutParam.TableLayoutInfo.ColumnCount;
            }
            // Changing the count re-packs every item; see SetColumnCount.
            set
            {
                SetColumnCount(value);
            }
        }
        public int RowCount
        {
            get
            {
                return this.LayoutParam.TableLayoutInfo.RowCount;
            }
        }

        /// <summary>
        /// One entry per data context item, in the same order; null means the item has no live card
        /// because it lies outside the load range.
        /// </summary>
        List<ComponentBase> newCards = new List<ComponentBase>();
        /// <summary>
        /// itemPositions[i] is the top-left cell that the last board rebuild assigned to item i.
        /// </summary>
        List<ItemGridPosition> itemPositions = new List<ItemGridPosition>();
        /// <summary>
        /// Cell grid whose values are item indices, -1 where empty.
        /// </summary>
        DynamicVirtualTable itemBoard = new DynamicVirtualTable();

        public DynamicTableView() : base(LayoutTypes.Table)
        {
            // Starts with four columns and no rows; the height is driven by UnitSizeHeight, which
            // UpdateHeight keeps in step with the row count.
            this.UnitSizeHeight = 0;
            this.LayoutParam.TableLayoutInfo.ColumnCount = 4;
            this.LayoutParam.TableLayoutInfo.RowCount = 0;
            this.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            this.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseUnitSize;
            this.LayoutParam.Rearrange = RearrangeRules.HighestPriority;
        }

        public int GetCardCount()
        {
            return newCards.Count;
        }

        /// <summary>
        /// Returns false for an out-of-range index and also for an item whose card is not currently
        /// loaded.
        /// </summary>
        public bool TryGetCardAt(int index, out ComponentBase card)
        {
            if (index < 0 || newCards.Count <= index)
            {
                card = null;
                return false;
            }

            if (newCards[index] == null)
            {
                card = null;
                return false;
            }

            card = newCards[index];

            return true;
        }

        /// <summary>
        /// Throws for an index outside the list, but returns null for an item that is not loaded.
        /// </summary>
        public ComponentBase GetCardAt(int index)
        {
            if (index < 0 || newCards.Count <= index)
            {
                throw new ArgumentOutOfRangeException("itemIndex");
            }

            return newCards[index];
        }

        /// <summary>
        /// Looks up the card covering a grid cell. Bounds are checked against the layout's column
        /// and row counts, then against the board row, then the cell's item index is checked; an
        /// empty cell (-1) or an unloaded item gives false.
        /// </summary>
        public bool TryGetCardAt(ItemGridPosition position, out ComponentBase card)
        {
            if(position.X < 0 || this.ColumnCount <= position.X)
            {
                Logger.Error($"Invalid postion X {position.X}");
                card = null;
                return false;
            }

            if (position.Y < 0 || this.RowCount <= position.Y)
            {
                Logger.Error($"Invalid postion Y {position.Y}");
                card = null;
                return false;
            }

            if (!itemBoard.TryGetRow(position.Y, out int[] positionRow))
            {
                Logger.Error($"Invalid row {position.Y}");
                card = null;
                return false;
            }
            
            if (positionRow.Length <= position.X)
            {
                Logger.Error($"Invalid row length {positionRow.Length}<={position.X}");
                card = null;
                return false;
            }

            var cardIndex = positionRow[position.X];
            if (cardIndex < 0 || newCards.Count <= cardIndex)
            {
                Logger.Debug($"No Card {cardIndex}");
                card = null;
                return false;
            }

            card = newCards[cardIndex];
            return (card != null);
        }

        public int GetCardIndexOf(ComponentBase card)
        {
            return newCards.IndexOf(card);
        }
        
        /// <summary>
        /// The old list is unsubscribed and its cards are queued for removal before the new list is
        /// stored, because OnItemsRemoved still works on the old card list. With a null context the
        /// cards are removed and no slots are added.
        /// </summary>
        private void BindDataContext(IList<IDynamicItemViewModel> context)
        {
            if (this.dataContext != null)
            {
                if (dataContext is INotifyCollectionChanged observable)
                {
                    observable.CollectionChanged -= ItemsCollectionChanged;
                }
            }
            OnItemsRemoved(0, newCards.Count);
            this.dataContext = context;
            if (this.dataContext != null)
            {
                if (dataContext is INotifyCollectionChanged observable)
                {
                    observable.CollectionChanged += ItemsCollectionChanged;
                }
                OnItemsAdded(0, dataContext.Count);
            }
        }

        /// <summary>
        /// Turns each collection change into card-list edits. Reset drops every card and adds one
        /// slot per current item; Replace runs as a removal followed by an addition at the new
        /// index.
        /// </summary>
        private void ItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Logger.Info($"Collection Changed: [{e.Action}] [{e.NewStartingIndex}...{e.NewStartingIndex + e.NewItems?.Count ?? 0}] ->" +
                $"[{e.OldStartingIndex}...{e.OldStartingIndex + e.OldItems?.Count ?? 0}]");

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    OnItemsAdded(e.NewStartingIndex, e.NewItems?.Count ?? 0);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    OnItemsRemoved(e.OldStartingIndex, e.OldItems?.Count ?? 0);
                    break;
                case NotifyCollectionChangedAction.Move:
                    OnItemMoved(e.OldStartingIndex, e.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    OnItemsRemoved(0, newCards.Count);
                    OnItemsAdded(0, dataContext.Count);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    OnItemsRemoved(e.OldStartingIndex, e.OldItems?.Count ?? 0);
                    OnItemsAdded(e.NewStartingIndex, e.NewItems?.Count ?? 0);
                    break;
            }
        }

        /// <summary>
        /// Inserts null placeholders so newCards stays aligned with the data context; the following
        /// sync creates cards only for placeholders inside the load range.
        /// </summary>
        private void OnItemsAdded(int index, int count)
        {
            Logger.Start();

            newCards.InsertRange(index, Enumerable.Repeat<ComponentBase>(null, count));
            RefreshBoardFrom(index);

            SyncComponentFromBoard();

            Logger.End();
        }

        /// <summary>
        /// Cards taken out of newCards but not yet destroyed; SyncComponentFromBoard destroys them
        /// and clears this list at its start.
        /// </summary>
        List<ComponentBase> cardsToBeRemoved = new List<ComponentBase>();
        private void OnItemsRemoved(int index, int count)
        {
            Logger.Start();

            // The cards must be captured before RemoveRange, because afterwards these indices
            // point at other items.
            cardsToBeRemoved.AddRange(Enumerable.Range(index, count).Select(i => newCards[i]));
            newCards.RemoveRange(index, count);
            RefreshBoardFrom(index);

            SyncComponentFromBoard();

            Logger.End();
        }

        /// <summary>
        /// Moves the card together with its item, so a loaded card keeps its component and only its
        /// cell may change during the sync.
        /// </summary>
        private void OnItemMoved(int fromIndex, int toIndex)
        {
            MoveInList(newCards, fromIndex, toIndex);

            var updateFromIdx = Math.Min(fromIndex, toIndex);
            RefreshBoardFrom(updateFromIdx);

            SyncComponentFromBoard();
        }

        /// <summary>
        /// Rebuilds the whole board from item 0 on every call. Each item goes to the first free
        /// slot at or below the row of the previous item, so placement follows item order and
        /// earlier holes are not back-filled. Example with 4 columns: item 0 (2x2) goes to (0,0)
        /// and item 1 (2x1) to (2,0). Item 2 (4x1) finds no run of four free cells in row 0 or 1
        /// and goes to (0,2), giving 3 rows.
        /// </summary>
        private void RefreshBoardFrom(int index)
        {
            if (this.DataContext == null)
            {
                Logger.Error("Invalid Bridge Status");
                return;
            }

            itemBoard = new DynamicVirtualTable()
            {
                ColumnCount = this.ColumnCount,
            };
            itemPositions = new List<ItemGridPosition>();

            var rowCount = 0;
            var testIndex = 0;
            for (int i = 0; i < DataContext.Count; i++)
            {
                var itemSize = DataContext[i].GridSize;
                var itemPosition = itemBoard.FindAvailableSlot(itemSize, testIndex);

                itemBoard.AssignSlot(itemPosition, itemSize, i);

                itemPositions.Add(itemPosition);
                
                testIndex = itemPosition.Y;
                // The row count is the lowest bottom edge of any item, not only of the last one,
                // because a tall earlier item can reach further down.
                rowCount = Math.Max(rowCount, itemSize.Height + itemPosition.Y);
            }

            UpdateRow(rowCount);
        }

        /// <summary>
        /// Throws for an index outside the last rebuild.
        /// </summary>
        public ItemGridPosition GetPositionOf(int index)
        {
            return itemPositions[index];
        }

        /// <summary>
        /// Reading a row past the end of the board appends empty rows, so such a position yields -1
        /// instead of failing; an X outside the row still throws.
        /// </summary>
        public int GetCardIndexAt(ItemGridPosition position)
        {
            return itemBoard[position.Y][position.X];
        }

        /// <summary>
        /// Maps the pixel range to rows by dividing by CardHeight, widens it by one row on each
        /// side and clamps it to the board. Example: CardHeight 20 and range 45..100 give rows 1
        /// through 5, if the board has that many. Returns each distinct item index found in those
        /// rows and skips empty cells.
        /// </summary>
        public List<int> GetCardIndexBetween(int yBegin, int yEnd)
        {
            var firstOffsetIdx = Math.Max((yBegin / CardHeight) - 1, 0);
            var lastOffsetIdx = Math.Min((yEnd / CardHeight) + 1, itemBoard.Count);

            HashSet<int> candidates = new HashSet<int>();
            for (int i = firstOffsetIdx; i < lastOffsetIdx; i++)
            {
                itemBoard[i].Distinct()
                    .Where(idx => INVALID_ITEM_ID != idx && 0 <= idx && idx < DataContext.Count)
                    .ToList()
                    .ForEach(idx =>
                    {
                        candidates.Add(idx);
                    });
            }

            return candidates.ToList();
        }

        private void MoveInList<T>(List<T> list, int from, int to)
        {
            var item = list[from];
            list.RemoveAt(from);
            list.Insert(to, item);
        }

        /// <summary>
        /// A zero-height range at the top: with a positive CardHeight, every item's value in
        /// RequireLoading is above 0, so every item counts as below the range and every card is
        /// destroyed.
        /// </summary>
        public void UnloadAll()
        {
            SetLoadRange(0, 0);
        }

        /// <summary>
        /// Only a changed range triggers a sync, so repeated calls with the same range do no card
        /// work.
        /// </summary>
        public void SetLoadRange(int yBegin, int yEnd)
        {
            if(loadBegin != yBegin || loadEnd != yEnd)
            {
                Logger.Debug($"Loading Range Chagned: [{yBegin} ~ {yEnd}]");

                loadBegin = yBegin;
                loadEnd = yEnd;

                SyncComponentFromBoard();
            }
        }

        /// <summary>
        /// Compares an item's vertical extent with the load range. itemAreaHighest is the pixel
        /// bottom of the item's first row: for CardHeight 20, CardGap 10 and row 2 it is 3*20+2*10
        /// = 80. The item counts as above the range when 80 plus its height in rows times
        /// CardHeight (no gaps added) is still less than loadBegin. It counts as below the range
        /// when loadEnd is less than 80.
        /// </summary>
        private bool RequireLoading(int itemIndex)
        {
            var itemSize = DataContext[itemIndex].GridSize;
            var itemPosition = itemPositions[itemIndex];

            var itemAreaHighest = (itemPosition.Y + 1) * CardHeight + itemPosition.Y * CardGap;

            // Item is above range
            if(itemAreaHighest + itemSize.Height * CardHeight < loadBegin)
            {
                return false;
            }

            // Item is below range
            if (loadEnd < itemAreaHighest)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Destroys queued cards first, then brings each slot to one of four outcomes. A card
        /// outside the range is destroyed and set to null. An item inside the range with no card
        /// gets a new card at its cell. A card at a stale cell is moved, and a card already in
        /// place has its layout refreshed. The table layout is redone only if a card was created,
        /// destroyed or moved.
        /// </summary>
        private void SyncComponentFromBoard()
        {
            Logger.Debug("Start ");

            cardsToBeRemoved.Where(c => c != null).ToList().ForEach(RemoveCardComponent);
            cardsToBeRemoved.Clear();

            bool needUpdate = false;
            for (int i = 0; i < newCards.Count; i++)
            {
                var isLoadRequired = RequireLoading(i);

                if (newCards[i] != null && !isLoadRequired)
                {
                    RemoveCardComponent(newCards[i]);
                    newCards[i] = null;
                    needUpdate = true;
                    continue;
                }

                if (newCards[i] == null & isLoadRequired)
                {
                    var card = AddCardComponent(this.DataContext[i]) ?? new Component();
                    card.LayoutParam.TableLayoutItemInfo.ColumnIndex = itemPositions[i].X;
                    card.LayoutParam.TableLayoutItemInfo.RowIndex = itemPositions[i].Y;
                    newCards[i] = card;
                    newCards[i]?.UpdateLayout();
                    // New cards go to the bottom of the sibling order.
                    card.LowerToBottom();
                    needUpdate = true;
                    continue;
                }

                // After a rebuild, a card's stored cell can differ from its new position, for
                // example after an insertion before it.
                if (newCards[i] != null & isLoadRequired && !IsCardOnRightPosition(i))
                {
                    newCards[i].LayoutParam.TableLayoutItemInfo.ColumnIndex = itemPositions[i].X;
                    newCards[i].LayoutParam.TableLayoutItemInfo.RowIndex = itemPositions[i].Y;
                    newCards[i].UpdateLayout();
                    needUpdate = true;
                    continue;
                }

                if (newCards[i] != null & isLoadRequired && IsCardOnRightPosition(i))
                {
                    newCards[i].UpdateLayout();
                    continue;
                }
            }

            if (needUpdate)
            {
                Logger.Debug("Layout Updated");
                this.UpdateLayout();
            }

            Logger.Debug("End ");
        }
        
        /// <summary>
        /// Creates a card for the item's view type through DataTemplate, or a plain Component if
        /// the factory gives null; its spans come from the item's grid size. The Add event fires
        /// after the card is a child of the table.
        /// </summary>
        private ComponentBase AddCardComponent(IDynamicItemViewModel vm)
        {
            var card = DataTemplate.CreateDynamicCard(vm.ViewType) ?? new Component();

            Logger.Debug($"Card Created: Card ID[{card.ID}] Parent ID[{this.ID}]");
            
            if (card is IDynamicCard dynCard)
            {
                dynCard.DataContext = vm;
            }

            card.LayoutParam.TableLayoutItemInfo.ColumnSpan = vm.GridSize.Width;
            card.LayoutParam.TableLayoutItemInfo.RowSpan = vm.GridSize.Height;

            this.Add(card);
            InvokeCardEvent(CardEventTypes.Add, card);

            return card;
        }

        /// <summary>
        /// The Remove event fires while the card is still a child; then the card is detached, its
        /// view model is cleared and it is handed back to DataTemplate.
        /// </summary>
        private void RemoveCardComponent(ComponentBase card)
        {
            InvokeCardEvent(CardEventTypes.Remove, card);
            this.Remove(card);
            Logger.Debug($"Card Destroy: Card ID[{card.ID}] Parent ID[{this.ID}]");
            
            if (card is IDynamicCard dynCard)
            {
                dynCard.DataContext = null;
            }
            DataTemplate.DestroyDynamicCard(card);
        }

        /// <summary>
        /// A missing card counts as correctly placed.
        /// </summary>
        private bool IsCardOnRightPosition(int itemIndex)
        {
            if (newCards[itemIndex] == null)
            {
                return true;
            }

            if (newCards[itemIndex].LayoutParam.TableLayoutItemInfo.ColumnIndex != itemPositions[itemIndex].X)
            {
                return false;
            }

            if (newCards[itemIndex].LayoutParam.TableLayoutItemInfo.RowIndex != itemPositions[itemIndex].Y)
            {
                return false;
            }

            return true;
        }

        private void UpdateRow(int rowCount)
        {
            this.LayoutParam.TableLayoutInfo.RowCount = rowCount;

            UpdateHeight();
        }

        /// <summary>
        /// Unit height = rows * CardHeight + top and bottom padding + one gap between each pair of
        /// rows. Example: 3 rows of 20, padding 10 and 10, gap 5: 60 + 20 + 10 = 90. The event
        /// fires only when the value changes.
        /// </summary>
        private void UpdateHeight()
        {
            int paddingHeight = this.LayoutParam.Padding.Top + this.LayoutParam.Padding.Bottom;

            var rowCount = this.LayoutParam.TableLayoutInfo.RowCount;
            var neewUnitHeight = cardHeight * rowCount + paddingHeight + this.CardGap * (rowCount - 1);
            if (this.UnitSizeHeight != neewUnitHeight)
            {
                this.UnitSizeHeight = neewUnitHeight;
                InvokeHeightChangeEvent(neewUnitHeight);
            }
        }

        /// <summary>
        /// Updates both the layout and the board, then re-packs every item and resyncs the cards,
        /// because each item's cell depends on the column count.
        /// </summary>
        private void SetColumnCount(int columnCount)
        {
            if (this.LayoutParam.TableLayoutInfo.ColumnCount != columnCount)
            {
                this.LayoutParam.TableLayoutInfo.ColumnCount = columnCount;
                itemBoard.ColumnCount = columnCount;

                RefreshBoardFrom(0);
                SyncComponentFromBoard();
                this.UpdateLayout();
            }
        }

        /// <summary>
        /// Card event
        /// </summary>
        public event EventHandler<CardEventArgs> CardEvent
        {
            add
            {
                cardEvent += value;
            }
            remove
            {
                cardEvent -= value;
            }
        }

        private void InvokeCardEvent(CardEventTypes type, ComponentBase card)
        {
            this.cardEvent?.Invoke(this, new CardEventArgs() { EventType = type, Card = card });
        }

        public event EventHandler<HeightChangeEventArgs> UnitHeightChangeEvent
        {
            add
            {
                heightChangeEvent += value;
            }
            remove
            {
                heightChangeEvent -= value;
            }
        }
        private void InvokeHeightChangeEvent(int height)
        {
            this.heightChangeEvent?.Invoke(this, new HeightChangeEventArgs() { Height = height });
        }

        public class HeightChangeEventArgs : EventArgs
        {
            public int Height { get; set; }
        }

        /// <summary>
        /// Explicit disposal unhooks the collection and destroys both live and queued cards through
        /// RemoveCardComponent, so a Remove event still fires for each card.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (type == DisposeTypes.Explicit)
            {
                Logger.Debug($"Disposing Table: ID[{this.ID}] [{type}]");

                if (dataContext is INotifyCollectionChanged observable)
                {
                    observable.CollectionChanged -= ItemsCollectionChanged;
                }

                newCards.Where(card => card != null).ToList().ForEach(RemoveCardComponent);
                newCards.Clear();

                cardsToBeRemoved.Where(card => card != null).ToList().ForEach(RemoveCardComponent);
                cardsToBeRemoved.Clear();
            }

            base.Dispose(type);
            return;
        }
    }
}
