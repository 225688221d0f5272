// Stand-in for the UI toolkit's view events: key (the focused view first, then its parents, until
// one consumes it), focus gained/lost, relayout, added to / removed from the window, visibility.
// Touch, hover and wheel events exist for their handlers; the launcher has no pointer.
using System;
using Tizen.NUI;

namespace Tizen.NUI.BaseComponents
{
    public partial class View
    {
        public class KeyEventArgs : EventArgs
        {
            public Key Key { get; set; }
        }

        public class TouchEventArgs : EventArgs
        {
            public Touch Touch { get; set; }
        }

        public class HoverEventArgs : EventArgs
        {
            public Hover Hover { get; set; }
        }

        public class VisibilityChangedEventArgs : EventArgs
        {
            public View View { get; set; }
            public bool Visibility { get; set; }
        }

        public event EventHandlerWithReturnType<object, KeyEventArgs, bool> KeyEvent;
        public event EventHandlerWithReturnType<object, TouchEventArgs, bool> TouchEvent;
        public event EventHandlerWithReturnType<object, HoverEventArgs, bool> HoverEvent;
        public event EventHandler FocusGained;
        public event EventHandler FocusLost;
        public event EventHandler Relayout;
        public event EventHandler AddedToWindow;
        public event EventHandler RemovedFromWindow;
        public event EventHandler<VisibilityChangedEventArgs> VisibilityChanged;

        bool onWindow;
        bool relayoutPending;

        /// <summary>Every key handler runs; the key is consumed when any of them returns true.</summary>
        internal bool EmitKeyEvent(Key key)
        {
            bool consumed = false;
            var handlers = KeyEvent;
            if (handlers != null)
            {
                var args = new KeyEventArgs { Key = key };
                foreach (EventHandlerWithReturnType<object, KeyEventArgs, bool> h in handlers.GetInvocationList())
                {
                    consumed |= h(this, args);
                }
            }
            return consumed;
        }

        protected internal void EmitFocusGained() => FocusGained?.Invoke(this, EventArgs.Empty);

        protected internal void EmitFocusLost() => FocusLost?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Tells the view and its subtree that they came onto, or left, the window: the whole
        /// subtree is on (or off) the window first, then each view hears it, parents first.
        /// </summary>
        internal void ConnectToWindow(bool on)
        {
            var changed = new global::System.Collections.Generic.List<View>();
            MarkOnWindow(on, changed);
            foreach (var view in changed)
            {
                if (on)
                {
                    view.AddedToWindow?.Invoke(view, EventArgs.Empty);
                    view.RequestRelayout();
                }
                else
                {
                    FocusManager.Instance.ViewLeftWindow(view);
                    view.RemovedFromWindow?.Invoke(view, EventArgs.Empty);
                }
            }
        }

        void MarkOnWindow(bool on, global::System.Collections.Generic.List<View> changed)
        {
            if (onWindow == on)
            {
                return;
            }
            onWindow = on;
            changed.Add(this);
            foreach (var child in children.ToArray())
            {
                child.MarkOnWindow(on, changed);
            }
        }

        /// <summary>Relayout follows on the main loop, once for any number of changes.</summary>
        internal void RequestRelayout()
        {
            if (relayoutPending)
            {
                return;
            }
            relayoutPending = true;
            StubHost.Host.Loop.Post(() =>
            {
                relayoutPending = false;
                if (onWindow && !disposed)
                {
                    Relayout?.Invoke(this, EventArgs.Empty);
                }
            });
        }
    }
}
