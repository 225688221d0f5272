/*
 * A focusable text button that raises ClickedEvent when Return is pressed while it is enabled. On
 * focus it comes to the top and speaks any text queued through PlayText. Dispose removes every
 * click subscriber on each path, but it unhooks the focus handler only on explicit disposal.
 */
using System;

using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.NUI;

namespace NudgeService.Common.Widget
{
    public class OnButtonClickEventArgs : EventArgs
    {

    }

    public class ButtonText : ButtonBasicText
    {
        public event EventHandler<OnButtonClickEventArgs> ClickedEvent = null;
        private string playText = "";

        /// <summary>
        /// Write-only. The text is spoken once, on the next focus, and then cleared.
        /// </summary>
        public string PlayText
        {
            set
            {
                playText = value;
                Logger.Info("playText = " + playText);
            }
        }

        public ButtonText(string style = "C_ButtonBasicText_01") : base(style)
        {

            FocusGained += OnFocusGained;

            Focusable = true;

            MinimumUnitSize = new UnitSize(1, 1);
        }

        protected override void Dispose(DisposeTypes type)
        {
            Logger.Info();
            ReleaseAllEvent();
            // Runs on both explicit and implicit disposal, so no click handler outlives the
            // button.
            ClickedEvent = null;
            if (type == DisposeTypes.Explicit)
            {
                FocusGained -= OnFocusGained;
            }
            base.Dispose(type);
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            Logger.Info();

            RaiseToTop();

            // With no queued text, the player is given an empty string.
            string ttsComment = "";

            // play
            if (playText != "")
            {
                ttsComment = Util.ConcatTtsText(ttsComment, playText);
                // Clearing here keeps the text from being repeated on later focus changes.
                playText = "";
            }

            TtsWrapper.Instance.Play(ttsComment);
        }

        public void ReleaseAllEvent()
        {
            if (ClickedEvent != null)
            {
                // Takes a snapshot of the invocation list, so removing handlers one by one does
                // not disturb the loop.
                var delegateList = ClickedEvent.GetInvocationList();
                for (int i = 0; i < delegateList.Length; i++)
                {
                    ClickedEvent -= delegateList[i] as EventHandler<OnButtonClickEventArgs>;
                }
            }
        }

        public void OnLanguageChanged(object obj)
        {
            Logger.Info();
            // The argument must be a boxed bool; anything else, including null, throws here.
            bool enable = (bool)obj;
        }

        protected override bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            Logger.Info();

            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Info("OnKeyEvent, key name: " + e.Key.KeyPressedName + ", Disabled = " + Disabled);
                // Only a key-down of Return on an enabled button counts as a click. It returns
                // true so the key is marked handled, and all other keys return false.
                if ((e.Key.KeyPressedName == "Return") && (!Disabled))
                {
                    ClickedEvent?.Invoke(this, new OnButtonClickEventArgs());
                    return true;
                }
            }
            return false;
        }
    }
}
