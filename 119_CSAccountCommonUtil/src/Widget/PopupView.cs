/*
 * PopupView is a settings object for a popup: its texts, buttons, initial focus, callbacks and
 * auto-hide. CreatePopup launches the common popup page and passes the object as Param1.
 * SSOPopupView reads a PopupView from Param1 when it renders, builds an SSOPopupBottom from it and
 * runs a 30-unit auto-hide timer. It turns button clicks, timeout and focus loss into
 * PopupBackEventType results, which go to PopupBackEvent or CloseHandlerAfterAutoHide. The
 * isDestroyed flag is shared between the two: CreatePopup clears it and the page's _DestroyView
 * sets it, so callers can tell whether the popup page is gone.
 */
using System;
using System.Collections.Generic;
using CSAccount.Common_Util.Views;
using MyAccountTextResources;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace CSAccount.Common_Util.Widget
{
    // HandleExtendKeyAction is declared once, in Definition.cs.

    public class PopupView
    {
        /// <summary>
        /// Called with the key name on every key-down while the popup has the key event.
        /// </summary>
        public HandleExtendKeyAction ExtendKeyAction = null;
        /// <summary>
        /// Used only when ContentLayout is set. It replaces the background image and makes the
        /// "Custom" element transparent.
        /// </summary>
        public string CustomBg = string.Empty;
        /// <summary>
        /// When empty, the preset is "P_PopupLargeBottom_01" if ContentLayout is set and
        /// "P_PopupBasicBottom_01" otherwise.
        /// </summary>
        public string PopupPreset = string.Empty;
        public string TitleText = string.Empty;
        public string MessageText = string.Empty;
        /// <summary>
        /// The popup page disposes this layout with DisposeAll when it is destroyed, so do not
        /// reuse it after the popup closes.
        /// </summary>
        public SSOLayout ContentLayout = null;
        /// <summary>
        /// The array length becomes the button count. Button index i reports PopupBackEventType
        /// value i+2.
        /// </summary>
        public string[] ButtonText = new string[] { LocaleTextConstantsString.Valid_Labels_OK, LocaleTextConstantsString.Valid_Labels_CANCEL_ABB };
        public PopupButtonType FocusedIndex = PopupButtonType.Button1; // Button1
        /// <summary>
        /// Focus moves back here only inside the back-key operation, and that operation is
        /// installed only when PopupBackEvent is non-null.
        /// </summary>
        public View BackFocusView = null; // Default is Null, if set popup can recover focus
        /// <summary>
        /// When true, every close goes back with ExitType.BackWithPollResume instead of
        /// FinishCurrentPage.
        /// </summary>
        public bool NeedResumeWhenPopupClose = false;
        /// <summary>
        /// Receives the result type and this PopupView. For buttons listed in KeepWhenButtonClick
        /// it is called while the popup stays open.
        /// </summary>
        public PopupAction PopupBackEvent = null; //Call back parameter is a callback status
        /// <summary>
        /// Invoked only from PauseView, with PopupBackEventType.FocusLost.
        /// </summary>
        public PopupAction CloseHandlerAfterAutoHide = null;
        public PopupType Type = PopupType.Default;
        /// <summary>
        /// Each key-down in the popup restarts the countdown at 30.
        /// </summary>
        public bool NeedAutoHide = true; //Whether to disappear for a certain period of time (30 seconds)
        public PopupBackEventType[] KeepWhenButtonClick = null; //Button results for which the popup stays open when clicked
        public object EventHandleSubInfo = null; // For EventHandler
        private bool isDestroyed = false;

        // Construct
        public PopupView()
        {
            this.NeedAutoHide = true;
            this.TitleText = string.Empty;
            this.MessageText = string.Empty;
            this.ButtonText = new string[] { LocaleTextConstantsString.Valid_Labels_OK, LocaleTextConstantsString.Valid_Labels_CANCEL_ABB };
            this.FocusedIndex = PopupButtonType.Button1;
            this.BackFocusView = null;
            this.NeedResumeWhenPopupClose = false;
            this.Type = PopupType.Default;
        }

        /// <summary>
        /// Information and Warning levels get the information title. Every other level gets the
        /// error title.
        /// </summary>
        public PopupView(PopupLevel level)
        {
            this.NeedAutoHide = true;
            if (level == PopupLevel.Information || level == PopupLevel.Warning)
            {
                this.TitleText = MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_INFORMATION_M_INFO_FEMALEID;
            }
            else
            {
                this.TitleText = MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_ERROR_KR_ERROR;
            }
            this.MessageText = string.Empty;
            this.ButtonText = new string[] { LocaleTextConstantsString.Valid_Labels_OK, LocaleTextConstantsString.Valid_Labels_CANCEL_ABB };
            this.FocusedIndex = PopupButtonType.Button1;
            this.BackFocusView = null;
            this.NeedResumeWhenPopupClose = false;
            this.Type = PopupType.Default;
        }

        // "To create a popup"
        public PopupView CreatePopup()
        {
            // Clears isDestroyed so that a reused PopupView reads as live again. It returns this
            // so calls can be chained.
            isDestroyed = false;
            PageManager.Instance.Launch(ModulePages.Common_Popup, new PageParams { Param1 = this });
            return this;
        }

        public void SetDestroyedStatus()
        {
            SSOLogger.Start();
            isDestroyed = true;
        }

        public bool IsDestroyed()
        {
            SSOLogger.Start($"{isDestroyed}");
            return isDestroyed;
        }

        /// <summary>
        /// Closes by clearing the partial-level page stack rather than going back with a result
        /// string.
        /// </summary>
        public void HidePopup()
        {
            SSOLogger.Start();
            PageManager.Instance.ClearStack(NavigateInfo.PartialLevel);
        }

        public override string ToString()
        {
            // Used when _RenderView logs the popup being shown.
            return $"{this.TitleText}, {this.MessageText}, {this.FocusedIndex}, {this.Type}, {this.NeedAutoHide}";
        }
    }//public class PopupView

    /// <summary>
    /// Partial page that builds the popup from a PopupView and turns button clicks, the timeout and
    /// focus loss into PopupBackEventType results.
    /// </summary>
    // Registers the page for PageManager.Launch (pages are found by this attribute).
    [PageInfo(ModulePages.ePopupView, ModuleLauncher.None, PageTemplateType.Partial)]
    public class SSOPopupView : FluxPartialView
    {
        /// <summary>
        /// Created in CreatePopup and disposed and nulled in _DestroyView.
        /// </summary>
        private SSOPopupBottom popupView = null;
        private SSOTimer autoHidePopupTimer = null;
        private PopupView popupInfo = null;
        /// <summary>
        /// Set at render. The first FocusedChanged event speaks the title, message and button, then
        /// clears the flag. Later events speak only the button.
        /// </summary>
        private bool isFirstIn = false;
        /// <summary>
        /// Stays null when no kept results are given, and the null-conditional Contains check then
        /// treats every click as closing.
        /// </summary>
        private List<PopupBackEventType> keepPopupWhenBtnClick = null;

        public void CreatePopup(PopupView info)
        {
            SSOLogger.Start();
            // For example, an empty PopupPreset with a ContentLayout gives
            // "P_PopupLargeBottom_01". A non-empty PopupPreset always wins.
            var popupKey = string.IsNullOrEmpty(info.PopupPreset) ? (info.ContentLayout != null ? "P_PopupLargeBottom_01" : "P_PopupBasicBottom_01") : info.PopupPreset;
            popupView = new SSOPopupBottom(popupKey);

            // An empty title leaves the preset's own title in place.
            if (!string.IsNullOrEmpty(info.TitleText))
            {
                popupView.TitleText = info.TitleText;
            }

            //Custom popup;
            if (info.ContentLayout != null)
            {
                SSOLogger.Info($"Add Content layout");
                popupView.AddToCustom(info.ContentLayout);

                if (!string.IsNullOrEmpty(info.CustomBg))
                {
                    var custom = popupView.GetElement("Custom") as Layout;
                    if (custom != null)
                    {
                        custom.BackgroundColor = Color.Transparent;
                        custom.UpdateLayout();
                    }

                    var bgImg = popupView.GetElement("BackgroundImage") as ImageBox;
                    if (bgImg != null)
                    {
                        bgImg.ResourceUrl = info.CustomBg;
                        bgImg.UpdateLayout();
                    }

                    popupView.UpdateLayout();
                }

                // In the custom branch the message is set only if it is non-empty. The plain
                // branch below always sets it, even when empty.
                if (!string.IsNullOrEmpty(info.MessageText))
                {
                    popupView.MessageText = SSOUtil.ConvertBracketIfReverseOSD(info.MessageText);
                }
            }
            else
            {
                popupView.MessageText = SSOUtil.ConvertBracketIfReverseOSD(info.MessageText);
            }

            var msgBox = popupView.GetElement("Message") as TextBox;
            if (msgBox != null)
            {
                SSOLogger.Info($"Message is TextBox");
                // Markup is turned on so that tags in the message text are rendered.
                msgBox.EnableMarkup = true;
            }

            popupView.Focusable = false;

            // A null or empty ButtonText leaves the preset's button count and labels unchanged.
            if (info.ButtonText?.Length > 0)
            {
                SSOLogger.Info($"{popupView.FocusedButtonIndex}");
                popupView.ButtonCount = info.ButtonText.Length;
                int index = 0;
                foreach (var btnText in info.ButtonText)
                {
                    popupView.SetButtonText(index++, btnText);
                }
            }

            // Keeps the current focus index in range. For example, with 1 button and index 1 it
            // becomes 0.
            if (popupView.ButtonCount > 0 && popupView.FocusedButtonIndex > popupView.ButtonCount - 1)
            {
                popupView.FocusedButtonIndex = popupView.ButtonCount - 1;
            }

            popupView.KeyEvent += OnPopupKeyEvent;
            popupView.ButtonEvent += OnPopupClickedEvent;
            
            // Dims the partial root behind the popup before adding it.
            if (Partial_RootLayout != null)
            {
                Partial_RootLayout.BackgroundColor = OSDDefines.DimColor;
            }

            Partial_RootLayout?.Add(popupView);
            Partial_RootLayout?.UpdateLayout();

            // The caller's focus index is applied after the popup has been added and laid out.
            popupView.FocusedButtonIndex = (int)info.FocusedIndex;
            popupView.UpdateLayout();
            SSOLogger.End();
        }

        /// <summary>
        /// Losing window focus reports FocusLost through CloseHandlerAfterAutoHide and then backs
        /// out of the popup page.
        /// </summary>
        public override void PauseView()
        {
            SSOLogger.Start("Window focus lost, destroy popup when pause");
            popupInfo?.CloseHandlerAfterAutoHide?.Invoke(PopupBackEventType.FocusLost, popupInfo);
            PageManager.Instance.Back((o, v) =>
            {
                SSOLogger.Info($"Popup Back");
            });
        }

        protected override void _RenderView(NavigateInfo navigateInfo)
        {
            // If Param1 is not a PopupView, nothing is built and no timer starts.
            var popupInfoIn = navigateInfo?.PageParam?.Param1;
            var info = popupInfoIn as PopupView;
            if (info != null)
            {
                SSOLogger.Info($"Show popup in partial view {info}");
                popupInfo = info;
                isFirstIn = true;
                this.CreatePopup(info);
                this.SetFocusItem(FocusManager.Instance.GetCurrentFocusView());
                // The timer starts at 30 and, on expiry, closes with a "Timeout" result and poll
                // resume when NeedResumeWhenPopupClose is set. Otherwise it uses the plain back
                // handler.
                if (info.NeedAutoHide)
                {
                    autoHidePopupTimer = new SSOTimer()
                    {
                        ActionInTimerExpire = (o) =>
                        {
                            if (info.NeedResumeWhenPopupClose)
                            {
                                BackKeyEventHandlerWithRes(PopupBackEventType.Timeout.ToString(), ExitType.BackWithPollResume);
                            }
                            else
                            {
                                BackKeyEventHandler();
                            }
                        }
                    }.StartTimer(30);
                }
                if (info?.KeepWhenButtonClick?.Length > 0)
                {
                    keepPopupWhenBtnClick = new List<PopupBackEventType>(info.KeepWhenButtonClick);
                }
                if (popupInfo?.PopupBackEvent != null)
                {
                    // An empty result string maps to Timeout. Any other string is parsed as a
                    // PopupBackEventType name, such as the "Timeout" string from the timer or the
                    // button names from OnPopupClickedEvent.
                    this.SetOperationWhenClickBackKey((type, res) =>
                    {
                        PopupBackEventType resType = PopupBackEventType.Timeout;
                        if (!string.IsNullOrEmpty(res))
                        {
                            resType = SSOUtil.EnumParse<PopupBackEventType>(res);
                        }
                        SSOLogger.Info($"popup backType {resType} : {popupInfo?.Type}");
                        popupInfo?.PopupBackEvent?.Invoke(resType, popupInfo);
                        if (popupInfo?.BackFocusView != null)
                        {
                            SSOLogger.Info($"Reset focus view when popup close");
                            this.SetFocusItem(popupInfo.BackFocusView).EnableAndSetLastFocus();
                        }
                    });
                }
            }
        }

        /// <summary>
        /// NeedResumeWhenPopupClose overrides whatever exit type the caller passed.
        /// </summary>
        public override void BackKeyEventHandlerWithRes(string res, ExitType type = ExitType.FinishCurrentPage)
        {
            SSOLogger.Start();
            if (popupInfo?.NeedResumeWhenPopupClose ?? false)
            {
                type = ExitType.BackWithPollResume;
            }
            SSOLogger.Info($"Popup Back type: {type}");
            PageManager.Instance.Back(afterPageBackOp, type, res);
        }

        private void OnPopupClickedEvent(object o, PopupBase.ButtonEventArgs e)
        {
            SSOLogger.Info($"OnClickedEvent, button index: {e.ButtonIndex}, event type: {e.EventType}");

            PopupBottom popup = o as PopupBottom;
            if (popup == null)
            {
                SSOLogger.Err("Input o is not PopupBottom popup.");
                return;
            }

            if (e.EventType == PopupBase.EventTypes.Clicked)
            {
                // Button index 0 maps to enum value 2, index 1 to value 3, and so on.
                PopupBackEventType type = (PopupBackEventType)(e.ButtonIndex + 2);
                SSOLogger.Info($"{type}");

                // A kept result reports to PopupBackEvent at once and leaves the popup and timer
                // running.
                if (keepPopupWhenBtnClick?.Contains(type) ?? false)
                {
                    SSOLogger.Info($"{type} click but keep current popup");
                    popupInfo?.PopupBackEvent?.Invoke(type, popupInfo);
                    return;
                }
                // The result name travels as the res string and is parsed back in the back-key
                // operation.
                BackKeyEventHandlerWithRes(type.ToString(), popupInfo?.NeedResumeWhenPopupClose ?? false ? ExitType.BackWithPollResume : ExitType.FinishCurrentPage);
            }
            else if (e.EventType == PopupBase.EventTypes.FocusedChanged)
            {
                var firstoutStr = "";
                if (isFirstIn)
                {
                    // With a custom content layout, the first focus event speaks nothing and only
                    // clears the flag.
                    if (popupInfo?.ContentLayout == null)
                    {
                        firstoutStr = popupView?.TitleText + ", " + popupView?.MessageText;
                        firstoutStr += popup.GetButtonText(e.ButtonIndex) + ", " + MyAccountTextResources.MyAccountTextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON;
                        TtsWrapper.GetInstance().Play(firstoutStr);
                    }

                    isFirstIn = false;
                    return;
                }

                var subStr = popup.GetButtonText(e.ButtonIndex) + ", " + MyAccountTextResources.MyAccountTextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON;
                TtsWrapper.GetInstance().Play(subStr);
            }
        }

        /// <summary>
        /// Any key-down postpones auto-hide. Returning false lets the popup still handle the key.
        /// </summary>
        private bool OnPopupKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                SSOLogger.Info("OnKeyEvent, key name: " + e.Key.KeyPressedName);
                autoHidePopupTimer?.Restart(30);
                popupInfo?.ExtendKeyAction?.Invoke(e.Key.KeyPressedName);
            }

            return false;
        }

        /// <summary>
        /// Stops the timer first so that it cannot close a page being torn down. It then disposes
        /// the custom layout and popup, and marks the PopupView destroyed.
        /// </summary>
        protected override void _DestroyView()
        {
            SSOLogger.Start();
            autoHidePopupTimer?.StopTimer();
            if (popupView != null)
            {
                if (popupInfo?.ContentLayout != null)
                {
                    SSOLogger.Info($"Customization Content Layout disposed");
                    popupInfo?.ContentLayout.DisposeAll();
                }
                popupView.KeyEvent -= OnPopupKeyEvent;
                popupView.ButtonEvent -= OnPopupClickedEvent;
                popupView.Dispose();
                popupView = null;
            }
            popupInfo?.SetDestroyedStatus();
        }
    }//public class SSOPopupView : FluxPartialView
}
