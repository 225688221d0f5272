/*
 * Runs the popup's button row from key-down events: Left/Right move a focus index across
 * ButtonCount buttons and Return reports the focused index. The key handler is attached once,
 * through WatchKeys, on the first PopupEvent subscription or the first ButtonCount set. Button
 * texts sit in a list that only grows, so it can hold more entries than ButtonCount. One Return
 * raises two PopupEvents for the same index, and the second is deferred when a synchronization
 * context exists.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    public partial class Popup
    {
        /// <summary>The popup styles the apps name.</summary>
        public static class StyleNames
        {
            public const string C_PopupBasic_WhiteBottom = "C_PopupBasic_WhiteBottom";
            public const string C_PopupBasic_WhiteRight = "C_PopupBasic_WhiteRight";
        }

        public enum EventType
        {
            ButtonClicked,
            AnimationEnd,
        }

        public class PopupEventArgs : EventArgs
        {
            public EventType PopupEventType { get; set; }
            public int ButtonIndex { get; set; }
        }

        public class FocusChangedEventArgs : EventArgs
        {
            public int FromIndex { get; set; }
            public int ToIndex { get; set; }
        }

        readonly List<string> buttonTexts = new List<string>();
        EventHandler<PopupEventArgs> popupEvent;
        bool keysWatched;
        int buttonCount;
        /// <summary>
        /// Raw stored value, which may exceed the button count; FocusedButtonIndex gives the
        /// clamped one.
        /// </summary>
        int focusedButtonIndex;

        /// <summary>
        /// A button pressed with Return: ButtonClicked at once, then AnimationEnd when the popup's
        /// closing motion has ended (next turn of the main loop), both with the button's index.
        /// </summary>
        public event EventHandler<PopupEventArgs> PopupEvent
        {
            add
            {
                WatchKeys();
                popupEvent += value;
            }
            remove => popupEvent -= value;
        }

        /// <summary>The focus moved from one button to another (Left / Right).</summary>
        public event EventHandler<FocusChangedEventArgs> FocusChangedEvent;

        public int ButtonCount
        {
            get => buttonCount;
            set
            {
                // A negative count becomes 0, and with 0 buttons OnPopupKey ignores every key.
                buttonCount = Math.Max(0, value);
                // Texts are padded with empty strings up to the count but are not trimmed when the
                // count shrinks.
                while (buttonTexts.Count < buttonCount)
                {
                    buttonTexts.Add("");
                }
                WatchKeys();
            }
        }

        /// <summary>The button Return presses (kept within the buttons).</summary>
        public int FocusedButtonIndex
        {
            // Clamped on read, not on write: a stored 4 with 3 buttons reads as 2.
            get => buttonCount == 0 ? 0 : Math.Min(focusedButtonIndex, buttonCount - 1);
            set => focusedButtonIndex = Math.Max(0, value);
        }

        public void SetButtonText(int index, string text)
        {
            // Setting a text past the end pads the gap with empty strings; index 3 on an empty
            // list adds four entries.
            while (buttonTexts.Count <= index)
            {
                buttonTexts.Add("");
            }
            buttonTexts[index] = text ?? "";
        }

        public string GetButtonText(int index) => index >= 0 && index < buttonTexts.Count ? buttonTexts[index] : "";

        void WatchKeys()
        {
            // Both PopupEvent and ButtonCount call here, so this check keeps OnPopupKey from being
            // attached twice.
            if (keysWatched)
            {
                return;
            }
            keysWatched = true;
            KeyEvent += OnPopupKey;
        }

        bool OnPopupKey(object source, View.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down || buttonCount == 0)
            {
                return false;
            }
            switch (e.Key.KeyPressedName)
            {
                case KeyNames.Left:
                case KeyNames.Right:
                    {
                        // from is the clamped index, so a stored value beyond the last button
                        // makes the move start from the last button.
                        int from = FocusedButtonIndex;
                        int to = e.Key.KeyPressedName == KeyNames.Left ? from - 1 : from + 1;
                        // At either end the focus stays, no FocusChangedEvent is raised, and the
                        // key is still consumed.
                        if (to >= 0 && to < buttonCount)
                        {
                            focusedButtonIndex = to;
                            FocusChangedEvent?.Invoke(this, new FocusChangedEventArgs { FromIndex = from, ToIndex = to });
                        }
                        return true;
                    }
                case KeyNames.Return:
                    {
                        int index = FocusedButtonIndex;
                        popupEvent?.Invoke(this, new PopupEventArgs { PopupEventType = EventType.ButtonClicked, ButtonIndex = index });
                        var ended = new PopupEventArgs { PopupEventType = EventType.AnimationEnd, ButtonIndex = index };
                        // Post queues AnimationEnd behind the current work, so ButtonClicked
                        // handlers always run before it; with no context both events fire at once,
                        // in that order.
                        var context = SynchronizationContext.Current;
                        if (context != null)
                        {
                            // The lambda reads popupEvent when it runs, so a handler removed in
                            // the meantime does not receive AnimationEnd.
                            context.Post(_ => popupEvent?.Invoke(this, ended), null);
                        }
                        else
                        {
                            popupEvent?.Invoke(this, ended);
                        }
                        return true;
                    }
            }
            return false;
        }
    }
}
