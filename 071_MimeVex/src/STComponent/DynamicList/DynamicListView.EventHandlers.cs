/*
 * Relays events from the list's tables and their cards to the list view's own subscribers. Each
 * table's CardEvent reaches OnCardEvent. On Add, it hooks the card's key, execute and press
 * events, records the card's table in cardAttachedTable and re-raises the event. On Remove, it
 * re-raises first and then undoes both steps. Card-level events then go through the Invoke
 * helpers, which resolve the group and item index from that map, so only attached cards reach
 * ItemClickEvent or ItemKeyEvent. Scroll and table-height events both recompute which cards are
 * loaded.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using ZenlaLix.Common;
using MimeVex.STComponent.DynamicList.Card;
using MimeVex.STComponent.DynamicList.Internal;

namespace MimeVex.STComponent.DynamicList
{
    public partial class DynamicListView
    {
        /// <summary>
        /// A public field, so callers can also assign or invoke it directly, bypassing the
        /// CardEvent accessors.
        /// </summary>
        public EventHandler<CardEventArgs> cardEvent;
        /// <summary>
        /// Shared by Execute, press and long-press handlers; the Type string ("Execute", "Click" or
        /// "LongPressExecute") tells subscribers which one fired.
        /// </summary>
        private EventHandler<ListBase.ItemClickEventArgs> itemClickEvent;
        /// <summary>
        /// The bool result reports whether the key was consumed; with several subscribers, invoking
        /// the multicast delegate returns only the last handler's result.
        /// </summary>
        private EventHandlerWithReturnType<object, Tizen.NUI.BaseComponents.View.KeyEventArgs, bool> itemKeyEvent;
        /// <summary>
        /// The accessors only forward to the public field, so subscribing here and assigning the
        /// field change the same delegate.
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
        public event EventHandler<ListBase.ItemClickEventArgs> ItemClickEvent
        {
            add
            {
                itemClickEvent += value;
            }
            remove
            {
                itemClickEvent -= value;
            }
        }
        public event EventHandlerWithReturnType<object, Tizen.NUI.BaseComponents.View.KeyEventArgs, bool> ItemKeyEvent
        {
            add
            {
                itemKeyEvent += value;
            }
            remove
            {
                itemKeyEvent -= value;
            }
        }
        /// <summary>
        /// The sender is the list view, not the table that raised the original event.
        /// </summary>
        private void InvokeCardEvent(CardEventTypes type, ComponentBase card)
        {
            cardEvent?.Invoke(this, new CardEventArgs() { EventType = type, Card = card });
        }
        /// <summary>
        /// Clicks from cards that are no longer attached are dropped.
        /// </summary>
        private void InvokeItemClickEvent(string type, Component card)
        {
            // GetCardIndex resolves the card through cardAttachedTable, giving its group position
            // in groupLayouts and its item index in that table.
            var iIndex = GetCardIndex(card);
            if (iIndex.Valid())
            {
                itemClickEvent?.Invoke(this, new ListBase.ItemClickEventArgs()
                {
                    Type = type,
                    GroupIndex = iIndex.GroupIndex,
                    ItemIndex = iIndex.ItemIndex,
                    ItemView = card
                });
            }
        }
        /// <summary>
        /// Key events count as unhandled (false) for unattached cards or when there are no
        /// subscribers.
        /// </summary>
        private bool InvokeItemKeyEvent(ComponentBase card, Tizen.NUI.BaseComponents.View.KeyEventArgs args)
        {
            if (GetCardIndex(card).Valid())
            {
                // Unlike ItemClickEvent, the card itself is passed as the sender here.
                return itemKeyEvent?.Invoke(card, args) ?? false;
            }
            return false;
        }

        private void OnScrollEvent(object sender, ScrollEventArgs e)
        {
            // Each scroll recomputes the load range from the new offset, so cards entering the
            // buffer are built and those leaving it are unloaded.
            UpdateLoadRange();
        }
        /// <summary>
        /// A table's height change shifts the groups below it, so the load range is recomputed and
        /// the layout is updated.
        /// </summary>
        private void OnUnitHeightChangeEvent(object sender, DynamicTableView.HeightChangeEventArgs e)
        {
            UpdateLoadRange();
            UpdateLayout();
        }
        private void OnCardEvent(object sender, CardEventArgs e)
        {
            // Only tables are expected to raise this event; events from any other sender are
            // ignored.
            var table = sender as DynamicTableView;
            if(null == table)
            {
                return;
            }
            var card = e.Card;
            Logger.Info($"Internal card event [{e.EventType}] [{e.Card.ID}]");
            switch (e.EventType)
            {
                case CardEventTypes.Add:
                    {
                        // Hooks are added on Add and removed on Remove, keeping subscriptions
                        // limited to loaded cards.
                        card.KeyEvent += OnCardKeyEvent;
                        //event for freezed item view
                        if (card is Component maybeComponent)
                        {
                            // Component cards report activation through Execute and
                            // LongPressExecute.
                            maybeComponent.LongPressExecute += OnCardLongPressExecute;
                            maybeComponent.Execute += OnCardExecute;
                        }
                        //event for interacted item view
                        if (card is IDynamicCardPressEventSendable maybeSendable)
                        {
                            // Cards implementing this interface report presses through ReturnPress
                            // and LongReturnPress instead.
                            maybeSendable.LongReturnPress += OnCardLongPressEvent;
                            maybeSendable.ReturnPress += OnCardPressEvent;
                        }
                        // Must be recorded before the card is announced, so subscribers can
                        // already resolve its index.
                        cardAttachedTable[card.ID] = table.ID;
                        InvokeCardEvent(CardEventTypes.Add, card);
                    }
                    break;
                case CardEventTypes.Remove:
                    {
                        // Raised before the mapping is removed, so subscribers can still look the
                        // card up.
                        InvokeCardEvent(CardEventTypes.Remove, card);
                        // Once the entry is gone, GetCardIndex returns INVALID_INDEX, so later
                        // clicks or keys from this card are dropped.
                        cardAttachedTable.Remove(card.ID);
                        if (card is Component maybeComponent)
                        {
                            // Unhooking mirrors the Add case, so a reused card is not subscribed
                            // twice when it is added again.
                            maybeComponent.LongPressExecute -= OnCardLongPressExecute;
                            maybeComponent.Execute -= OnCardExecute;
                        }
                        if (card is IDynamicCardPressEventSendable maybeSendable)
                        {
                            maybeSendable.LongReturnPress -= OnCardLongPressEvent;
                            maybeSendable.ReturnPress -= OnCardPressEvent;
                        }
                        card.KeyEvent -= OnCardKeyEvent;
                    }
                    break;
            }
        }

        private void OnCardLongPressEvent(object sender, IDynamicCardPressEventSendable.PressEventArgs e)
        {
            Logger.Start();
            if (sender is Component icomponent)
            {
                // A long return press and a LongPressExecute report the same type, so subscribers
                // cannot tell the two paths apart.
                InvokeItemClickEvent("LongPressExecute", icomponent);
            }
        }
        private void OnCardPressEvent(object sender, IDynamicCardPressEventSendable.PressEventArgs e)
        {
            Logger.Start();
            if (sender is Component icomponent)
            {
                // A return press is reported as "Click", while Execute keeps its own type name.
                InvokeItemClickEvent("Click", icomponent);
            }
        }
        private bool OnCardKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            // True only when the card is attached and a subscriber handled the key; otherwise
            // false leaves the key unconsumed.
            if (source is ComponentBase component &&
                InvokeItemKeyEvent(component, e))
            {
                return true;
            }
            return false;
        }
        private void OnCardExecute(object sender, Component.ExecuteEventArgs e)
        {
            if (sender is Component icomponent)
            {
                InvokeItemClickEvent("Execute", icomponent);
            }
        }
        private void OnCardLongPressExecute(object sender, Component.LongPressExecuteEventArgs e)
        {
            if (sender is Component icomponent)
            {
                InvokeItemClickEvent("LongPressExecute", icomponent);
            }
        }
    }
}
