/*
 * A ButtonView that also handles the Up key and speaks the button's text when it gains focus.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.remoteguide
{
    public class ButtonViewIndex : ButtonView
    {

        public ButtonViewIndex(Tizen.TV.FLUX.Component.Template parent, ButtonTypeE? ButtonType) : base(parent, ButtonType)
        {
            if (ButtonType != null)
            {
                this.mButtonType = (ButtonTypeE)ButtonType;
            }
        }

        /// <summary>
        /// Dispose resources
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }
        /// <summary>
        /// Handles key events of the mEnabled button.
        /// Currently, only 'Enter' key is allowed.
        /// </summary>
        protected override bool OnButtonKeyEvent(object source, View.KeyEventArgs e)
        {
            // Up clears the custom focus algorithm and sets PageButtonsFocusFlag before the base
            // handler runs, and the base handler still runs the button on a Return key-down.
            if (e.Key.KeyPressedName == "Up")
            {
                Logger.Info("AutoFocus OFF");
                FocusManager.Instance.SetCustomAlgorithm(null);
                PageButtonsFocusFlag = true;
            }
            base.OnButtonKeyEvent(source, e);
            // Returns false even when the base handler ran the button, so this override never
            // reports the key event as consumed.
            return false;
        }

        /// <summary>
        /// OnCloseButtonFocuseGained
        /// </summary>
        public override void OnButtonFocuseGained(object sender, System.EventArgs e)
        {
            base.OnButtonFocuseGained(sender, e);
            string text = "";
            // GetTtsString is empty while the view is not shown, and in that case an empty string
            // is passed to the TTS player.
            text += GetTtsString();
            TtsWrapper.Instance.Play(text, false);
        }
    }
}
