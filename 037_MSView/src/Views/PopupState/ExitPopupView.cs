/*
 * Presents an exit confirmation popup on the popup window layer and reports how it ends. Show
 * subscribes to the popup's button and key events, adds it to the root layout and moves focus to
 * it with the No button selected. Hide removes those handlers and hides the root, and Destroy
 * disposes both. A click on button 0 or the Exit key asks the shared Exiter to leave multiview.
 * Back, any other clicked button, or a top app change to one of two app IDs raises OnFinish so the
 * owner can tear the popup down.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using MSView.Common;
using MSView.Models.Multiview;
using MSView.Controls.StateChange;
using MSView.Controls.Voice;

namespace MSView.Views.PopupState
{
    internal class ExitPopupView : IPopupViewControl
    {
        public PopupType PopupType { get; set; } = PopupType.Exit;
        public PopupRootLayout PopupRoot { get; set; } = new PopupRootLayout(Singleton<Models.MSWindowLayer>.GetInstance().GetLayer(Models.MSWindowLayer.MSLayerType.Popup),
                                                                         Tizen.TV.FLUX.Component.LayoutTypes.V);

        private ExitPopup exitPopup;
        /// <summary>
        /// True until the first focus event after Show. That event reads the title, message and No
        /// button text aloud, and later focus events read only the focused button. Hide resets it
        /// so the next Show reads the whole popup again.
        /// </summary>
        private bool isPlayedFullTTS = true;

        public event PopupFinishEvent OnFinish;

        public ExitPopupView()
        {
            exitPopup = new ExitPopup();
        }

        public void Destroy()
        {
            exitPopup.Dispose();
            PopupRoot.Dispose();
        }

        public void Hide()
        {
            isPlayedFullTTS = true;
            // Removing the handlers here pairs with the subscriptions in Show, so a hide and a
            // later show do not deliver each event twice.
            exitPopup.ButtonEvent -= OnButtonEvent;
            exitPopup.KeyEvent -= this.OnKeyEvent;
            PopupRoot.Hide();
        }

        public void Show()
        {
            FSLogger.Error($"[{PopupType}] Show()");
            exitPopup.ButtonEvent += OnButtonEvent;
            exitPopup.KeyEvent += this.OnKeyEvent;

            PopupRoot.Add(exitPopup);
            PopupRoot.Show();
            PopupRoot.UpdateLayout();

            FocusManager.Instance.SetCurrentFocusView(exitPopup);
            exitPopup.FocusedButtonIndex = (int)ExitPopup.ButtonType.No;
        }

        private bool OnKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            FSLogger.Error($"[{PopupType}] OnKeyEvent " +
                    $"[KeyCode] : {e.Key.KeyCode} " +
                    $"[KeyPressedName] : {e.Key.KeyPressedName} " +
                    $"[KeyState] : {e.Key.State} " +
                    $"[KeyTime] : {e.Key.Time} ");
            // Only key-down is handled. Every key-up, and every key not listed below, returns
            // false so the key is not consumed.
            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                        OnFinish.Invoke(PopupType);
                        return true;
                    // Exit starts the exit request but then falls through to return false, so the
                    // key is left unconsumed.
                    case "XF86Exit":
                        Singleton<Exiter>.GetInstance().RequestExit(MultiViewOffReason.RETURN_KEY, false);
                        break;
                    default:
                        break;
                }
            }

            return false;
        }

        private void OnButtonEvent(object sender, ExitPopup.ButtonEventArgs e)
        {
            FSLogger.Error($"[{PopupType}] OnButtonEvent() : {e.ButtonIndex} isPlayedFullTTS : {isPlayedFullTTS}");

            if (e.EventType == ExitPopup.EventTypes.Clicked)
            {
                // Button 0 requests exit, and any other clicked index closes the popup through
                // OnFinish.
                if (e.ButtonIndex == 0)
                {
                    Singleton<Exiter>.GetInstance().RequestExit(MultiViewOffReason.RETURN_KEY, false);
                }
                else
                {
                    OnFinish.Invoke(PopupType);
                }
            }

            if (e.EventType == ExitPopup.EventTypes.Focused)
            {
                if (isPlayedFullTTS == true)
                {
                    Singleton<TTSControl>.GetInstance().NotifyPopupShow(exitPopup.TitleText, exitPopup.MessageText, exitPopup.GetButtonText((int)ExitPopup.ButtonType.No));
                    isPlayedFullTTS = false;
                }
                else
                {
                    Singleton<TTSControl>.GetInstance().NotifyButtonFocusChanged(exitPopup.GetButtonText(e.ButtonIndex));
                }
            }
        }

        public void EdenVSUpdate(int preCount, int curCount, string preAppId, string curAppId)
        {
            // Finishes the popup when the new top app is either the configured app ID or the fixed
            // sidebar app ID. The null-conditional call does nothing if no owner is listening.
            if (curAppId == CommonConfig.CSFSAppID || curAppId == "com.quavilor.tv.home.sidebar")
            {
                OnFinish?.Invoke(PopupType);
            }
        }
    }
}
