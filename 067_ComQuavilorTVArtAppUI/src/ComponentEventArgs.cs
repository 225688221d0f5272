/*
 * Carries a component event's type, the item data, and the current and previous item and group
 * positions to CardGridEventHandler subscribers.
 */
using System;
using Tizen.NUI;

namespace Com.Quavilor.TV.ArtApp.UI
{
    public class ComponentEventArgs : EventArgs
    {
        public CompEventType EventType { get; set; }
        public object ItemData { get; set; }
        public int CurrentItemIndex { get; set; }
        public int CurrentGroupIndex { get; set; }
        public int PreviousItemIndex { get; set; }
        public int PreviousGroupIndex { get; set; }

        /// <summary>
        /// Any index not supplied stays -1, meaning no position. The item index comes before the
        /// group index.
        /// </summary>
        public ComponentEventArgs(CompEventType evtType, object itemData, int currentItemIndex = -1, int currentGroupIndex = -1,
            int previousItemIndex = -1, int previousGroupIndex = -1)
        {
            EventType = evtType;
            ItemData = itemData;
            CurrentItemIndex = currentItemIndex;
            CurrentGroupIndex = currentGroupIndex;
            PreviousItemIndex = previousItemIndex;
            PreviousGroupIndex = previousGroupIndex;
        }
    }
}
