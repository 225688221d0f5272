using System;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public partial class RepeatKeyManager
    {
        /// <summary>What happened to the held key.</summary>
        public enum EventType
        {
            LongPressed,
            LongPressEnd,
        }

        public class RepeatKeyEventArgs : EventArgs
        {
            public RepeatKeyEventArgs(EventType eventType)
            {
                EventType = eventType;
            }

            public EventType EventType { get; }
        }

        /// <summary>A key was held longer than Delay, or a held key was let go (036's layers listen; the host gives no held keys, so nothing raises it here).</summary>
        public event EventHandler<RepeatKeyEventArgs> RepeatKeyEvent;

        /// <summary>The name of the key held now (null: none).</summary>
        public string KeyPressedName { get; private set; }

        /// <summary>Whether the key held now is held longer than Delay.</summary>
        public bool LongPressed { get; private set; }
    }
}
