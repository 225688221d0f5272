/*
 * Shows a bottom popup with one or two buttons inside a root layout on the popup window layer, and
 * does so straight from the constructor. Button selections are reported through OnButton0Clicked
 * and OnButton1Clicked. The Back and Exit keys only raise OnNeedDestoryAlert, so the subscriber
 * decides when to close it. The alert subscribes to ModeControl and hides and disposes itself when
 * the mode moves away from the one it was created for. In Control mode the main window accepts
 * focus while the alert is shown and stops accepting it when the alert is hidden.
 */
using MSView.Controls.Layout;
using MSView.Controls.Voice;
using MSView.TextResource;
using MSView.Utils;
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using PopupBase = Tizen.TV.FLUX.Component.PopupBase;
using static MSView.Models.Multiview.MVMode;
using Tizen.TV.Service.CoBA.Common;
using MSView.Models;
using MSView.Models.Multiview;
using MSView.Models.Layout;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using MultiScreen.Views;

namespace MSView.Views
{
    class AlertView : IDisposable
    {
        private RootLayout rootLayout = null;
        private PopupBottom popupBase = null;
        /// <summary>
        /// Makes the body of Dispose(bool) run only once, whether it is reached from
        /// HideAndDispose, Dispose or the finalizer.
        /// </summary>
        private bool disposedValue = false;

        public delegate void OnButtonClicked();
        public delegate void OnNeedDestory();

        public event OnButtonClicked OnButton0Clicked;

        public event OnButtonClicked OnButton1Clicked;

        public event OnNeedDestory OnNeedDestoryAlert;

        /// <summary>
        /// The mode the alert belongs to; OnChangeMode compares against it, and Show and
        /// HideAndDispose use it to decide on window focus.
        /// </summary>
        private MVMode multiScreenMode;

        public AlertType AlertType;

        public AlertView(AlertType type, MVMode multiScreenMode, string title, string mainText, string buttonText1 = "", string buttonText2 = "")
        {
            FSLogger.Error(string.Format("Construct AlertView Type:[{0}], Mode:[{1}]", type, multiScreenMode));

            this.AlertType = type;
            CreateRootLayout();
            CreatePopupView(type, title, mainText, buttonText1, buttonText2);
            RegisterCallback();
            // This must be assigned before Show, which reads it to decide whether to enable window
            // focus.
            this.multiScreenMode = multiScreenMode;
            Show();
        }

        /// <summary>
        /// The finalizer passes false, so views and event subscriptions are not touched; only the
        /// disposed flag is set.
        /// </summary>
        ~AlertView()
        {
            Dispose(false);
        }

        private void CreateRootLayout()
        {
            // A semi-transparent backdrop (alpha 0.4), clipped to its bounds, that holds the
            // popup.
            rootLayout = new RootLayout(Singleton<MSWindowLayer>.GetInstance().GetLayer(MSWindowLayer.MSLayerType.Popup), LayoutTypes.HorizontalLayout)
            {
                Name = "RootLayout",
                BackgroundColor = Utility.Hex2Color(0x131D22, 0.4f),
                ClippingMode = ClippingModeType.ClipToBoundingBox,
                Focusable = true,
            };
            rootLayout.LayoutParam.ItemGap = 0;
            rootLayout.LayoutParam.Priority = 1;
            rootLayout.LayoutParam.Align = Aligns.MiddleCenter;
            // Keys are handled on the root layout because Show moves focus there.
            rootLayout.KeyEvent += OnKeyEvent;
        }

        private void CreatePopupView(AlertType type, string title, string mainText, string buttonText1 = "", string buttonText2 = "")
        {
            // This local shadows the field and is stored into it just below, so later methods can
            // reach the popup.
            PopupBottom popupBase = new PopupBottom("P_PopupBasicBottom_01")
            {
                UnitSize = new UnitSize(ViewDefine.POPUP_W, ViewDefine.POPUP_H),
                UnitPosition = new UnitPosition(ViewDefine.POPUP_X, ViewDefine.POPUP_Y),
                Focusable = true,
                TitleText = title,
                MessageText = mainText,
            };

            this.popupBase = popupBase;
            // An empty first label falls back to OK for both the one-button and two-button types.
            if (string.IsNullOrEmpty(buttonText1))
            {
                buttonText1 = TextResource.TextResource.Resources.COM_SID_OK;
            }
            switch (type)
            {
                case AlertType.OneButton:
                    popupBase.ButtonCount = 1;
                    popupBase.SetButtonText(0, buttonText1);
                    break;
                case AlertType.TwoButton:
                    popupBase.ButtonCount = 2;
                    if (string.IsNullOrEmpty(buttonText2))
                    {
                        buttonText2 = TextResource.TextResource.Resources.COM_BUTTON_CANCEL;
                    }
                    popupBase.SetButtonText(0, buttonText1);
                    popupBase.SetButtonText(1, buttonText2);
                    break;
                // Any other type gets a single Cancel button; buttonText1 and buttonText2 are
                // ignored.
                default:
                    popupBase.ButtonCount = 1;
                    popupBase.SetButtonText(0, TextResource.TextResource.Resources.COM_BUTTON_CANCEL);
                    break;
            }


            popupBase.FocusedButtonIndex = 0;
            popupBase.UpdateLayout();
            // Every button event from the popup, focus changes as well as selections, goes to
            // OnStateChangeEvent.
            popupBase.ButtonEvent += OnStateChangeEvent;
            popupBase.ShowWithAppearAnimation();

            rootLayout.Add(popupBase);
            rootLayout.UpdateLayout();
        }

        private void RegisterCallback()
        {
            Singleton<ModeControl>.GetInstance().OnChangeMode += OnChangeMode;
        }

        private void UnregisterCallback()
        {
            Singleton<ModeControl>.GetInstance().OnChangeMode -= OnChangeMode;
        }

        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            FSLogger.Error(string.Format("OnKeyEvent [KeyCode] : {0} [KeyPressedName] : {1} [KeyState] : {2} [KeyTime] : {3}", e.Key.KeyCode, e.Key.KeyPressedName, e.Key.State, e.Key.Time));

            // Only key-down counts, so one press raises the event once and not again on release.
            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                    case "XF86Exit":
                        // The event is consumed (true) but the alert does not close itself;
                        // teardown is left to the subscriber.
                        OnNeedDestoryAlert?.Invoke();
                        return true;

                    default:
                        break;
                }
            }

            return false;
        }


        private void OnStateChangeEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            FSLogger.Error(string.Format("OnStateChangeEvent : {0}, e : {1}", e.ButtonIndex, e));

            // Runs for every button event, not just selections, so focus moves between buttons are
            // also read out by TTS.
            Singleton<TTSControl>.GetInstance().NotifyButtonFocusChanged(popupBase.GetButtonText(popupBase.FocusedButtonIndex));

            if (e.EventType == PopupBase.EventTypes.Select)
            {
                // Indices other than 0 and 1 are ignored; the single-button types only ever report
                // index 0.
                if (e.ButtonIndex == 0)
                {
                    OnButton0Clicked?.Invoke();
                }
                else if (e.ButtonIndex == 1)
                {
                    OnButton1Clicked?.Invoke();
                }
            }
        }


        private void OnChangeMode(MVMode pre, MVMode cur, MVState curState, MVScreenPosition curZone, MVScreenPosition soundDistributionPos)
        {
            FSLogger.Error(string.Format("OnChangeMode pre: {0}, cur: {1}", pre, cur));

            // For example, an alert created in Control mode is closed when the mode changes to any
            // other mode; a repeat of the same mode leaves it open.
            if (multiScreenMode != cur)
            {
                FSLogger.Error("OnChangeMode Hide Alert.");

                multiScreenMode = cur;
                HideAndDispose();
            }
        }

        private void Show()
        {
            FSLogger.Error(string.Format("Show mode:[{0}]", multiScreenMode));

            rootLayout.Show();

            // Focus goes to the root layout so OnKeyEvent receives Back and Exit.
            FocusManager.Instance.SetCurrentFocusView(rootLayout);

            popupBase.FocusedButtonIndex = 0;

            Singleton<TTSControl>.GetInstance().NotifyPopupShow(popupBase.TitleText, popupBase.MessageText, popupBase.GetButtonText(popupBase.FocusedButtonIndex));

            // Control is the MVMode member brought in by the static using.
            if (multiScreenMode == Control)
            {
                FSLogger.Error("[AlertView] Set Main window focus to true");
                Window.Instance.SetAcceptFocus(true);
            }
        }


        public void HideAndDispose()
        {
            FSLogger.Error(string.Format("HideAndDispose mode:[{0}]", multiScreenMode));

            // This undoes the focus acceptance that Show turned on in Control mode.
            if (multiScreenMode == Control)
            {
                FSLogger.Error("[AlertView] Set Main window focus to true");
                Window.Instance.SetAcceptFocus(false);
            }

            if (rootLayout != null)
            {
                rootLayout.Hide();
            }

            // To avoid flickering when hiding the popup.
            Window.Instance.Raise();
            Window.Instance.Show();
            // A frame is drawn after the popup is hidden and before Dispose below tears down its
            // views.
            Window.Instance.RenderOnce();

            Dispose();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // The ModeControl handler is removed first, so a later mode change cannot
                    // reach an alert that is being disposed.
                    UnregisterCallback();

                    if (rootLayout != null)
                    {
                        rootLayout.KeyEvent -= OnKeyEvent;
                    }

                    if (popupBase != null)
                    {
                        popupBase.ButtonEvent -= OnStateChangeEvent;
                    }
                    // The popup is disposed before the root layout that contains it; both fields
                    // end up null.
                    EraseUtil.DisposeAndErase(ref popupBase);
                    EraseUtil.DisposeAndErase(ref rootLayout);
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put clean-up code in Dispose(bool disposing) above.
            Dispose(true);
            // After explicit disposal the finalizer has nothing left to do, so it is suppressed.
            GC.SuppressFinalize(this);
        }
    }
}
