/*
 * Lets subscribers hear a Return key-down on this button as ClickedEvent. OnButtonKey is attached
 * to KeyEvent on the first subscription only and stays attached after handlers are removed.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    public partial class Button
    {
        public class ClickEventArgs : EventArgs
        {
        }

        EventHandler<ClickEventArgs> clicked;
        bool clickWatched;

        /// <summary>Return pressed on the focused button.</summary>
        public event EventHandler<ClickEventArgs> ClickedEvent
        {
            add
            {
                // The flag stops OnButtonKey from being attached once per subscriber when several
                // handlers subscribe.
                if (!clickWatched)
                {
                    clickWatched = true;
                    KeyEvent += OnButtonKey;
                }
                clicked += value;
            }
            remove => clicked -= value;
        }

        bool OnButtonKey(object source, View.KeyEventArgs e)
        {
            // The key is consumed only when at least one handler exists; with none, Return passes
            // on to other handlers.
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == KeyNames.Return && clicked != null)
            {
                clicked(this, new ClickEventArgs());
                return true;
            }
            return false;
        }
    }
}
