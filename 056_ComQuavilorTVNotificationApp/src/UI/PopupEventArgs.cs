using System;

namespace Com.Quavilor.TV.NotificationApp.UI
{
    /// <summary>What happened to a popup view: a button pressed (data: its index), shown, hiding, hidden.</summary>
    public class PopupEventArgs : EventArgs
    {
        public enum EventType
        {
            ButtonPressed,
            PopupShow,
            PopupHiddenStarted,
            PopupHiddenFinished,
        }

        public PopupEventArgs(EventType type, object data = null)
        {
            this.type = type;
            this.data = data;
        }

        public EventType type;
        public object data;
    }
}
