/*
 * A close button with a text label that runs an action the creator passes in as a parameterless
 * delegate. The same delegate runs on the component's Execute event and on a Back or Return key
 * press. When the button gains focus, it speaks the close label followed by the button word
 * through text-to-speech.
 */
using System;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using com.quavilor.tv.sybezo.Text;

namespace com.quavilor.tv.sybezo
{
    class CloseButton : ButtonBasicText
    {
        public delegate void ExcuteFuntion();
        /// <summary>
        /// Set once in the constructor. Both call sites use a null-conditional invoke, so a null
        /// delegate makes the button do nothing.
        /// </summary>
        private readonly ExcuteFuntion ButtonExcuteFuntion = null;

        public CloseButton(ExcuteFuntion function) : base(themeID: "C_ButtonBasicText_01")
        {
            ButtonExcuteFuntion = function;
            Text = com.quavilor.tv.sybezo.Text.Resources.COM_SID_CLOSE;
            UnitSize = new UnitSize(49,9);
            Focusable = true;
            KeyEvent += BtnOnKeyEvent;
            Execute += BtnExecute;
            FocusGained += ViewFocusGained;
        }
        

        private void BtnExecute(object sender, Component.ExecuteEventArgs e)
        {
            Logger.Debug("BtnExecute !!");
            ButtonExcuteFuntion?.Invoke();
        }

        private bool BtnOnKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key != null && source != null)
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    Logger.Debug(e.Key.KeyPressedName + " is pressed");

                    switch (e.Key.KeyPressedName)
                    {
                        case "XF86Back":
                        case "Return":
                            ButtonExcuteFuntion?.Invoke();
                            break;
                        default:
                            break;                        
                    }
                    // Every key-down that reaches this point is reported as handled, including
                    // keys other than Back and Return, so arrows are not passed on as unhandled.
                    // Only key-up events and events with a null key or source return false.
                    return true;
                }
            }
            return false;
        }
        private void ViewFocusGained(object sender, EventArgs e)
        {
            Logger.Debug("ViewFocusGained ");
            TTSController.PlayTTS(com.quavilor.tv.sybezo.Text.Resources.COM_SID_CLOSE+" "+com.quavilor.tv.sybezo.Text.Resources.COM_TV_SID_BUTTON);
            Logger.Error("ViewFocusGained end");
        }
    }
    
    
    
}
