/*
 * Builds and shows bottom-anchored modal popups, with subclasses that only preset the title,
 * message, button labels, handlers and a KPI tag in their constructors. Show may start a timeout
 * timer, then CreatePopup saves the focused view, builds a root layout on a layer and fills a
 * PopupBottom from the protected properties, wiring key and button handlers only when there are
 * buttons. Clicks, the Back key and the timeout all end in ClickPopupButton unless a subclass
 * supplies its own handlers. That method destroys the popup through PopUpController and restores
 * focus, moves between pages, or exits the program. Destroy removes the wiring, restores the saved
 * focus and releases the timer and views.
 */
using Tizen.NUI;
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using com.quavilor.tv.VoiceInstant.Control;
using com.quavilor.tv.VoiceInstant.Widget;
using com.quavilor.tv.VoiceInstant.Onboarding;
using com.quavilor.tv.VoiceInstant.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.VoiceInstant.PopUp
{
    /// <summary>
    /// Most of the configuration below is read only once, inside CreatePopup during Show, so
    /// subclasses must set it in their constructors or before Show for it to take effect.
    /// </summary>
    public class PopupBase
    {
        /// <summary>
        /// Created together with popup in CreatePopup and released in Destroy; both stay null until
        /// the first Show.
        /// </summary>
        private RootLayout rootLayout;
        private PopupBottom popup;
        /// <summary>
        /// Created in Show only when NeedTimeout is true, so code that touches it checks for null
        /// first.
        /// </summary>
        private TimerWidget popupTimer;
        protected Layer BaseLayer { get; set; }
        protected string Title { get; set; }
        protected string Message { get; set; }
        /// <summary>
        /// Style name passed to the PopupBottom constructor; null or empty falls back to the
        /// default style name in CreatePopup.
        /// </summary>
        protected string PopoupType { get; set; }
        protected Layout CustomLayout { get; set; }
        /// <summary>
        /// When true and there are buttons, Show focuses button index 1 instead of index 0.
        /// </summary>
        protected bool NeedFocusOnSecondButtom { get; set; } = false;

        protected UnitSize PopupSize { get; set; }
        /// <summary>
        /// The order of labels is the button index: label i is shown on button i and reported as
        /// ButtonIndex i in button events.
        /// </summary>
        protected List<string> Button {
            get { return button; }
        }
        private List<string> button = new List<string>();
        /// <summary>
        /// Left null, GetPopupEvent replaces it with Popup_ButtonEvent, which routes clicks to
        /// ClickPopupButton.
        /// </summary>
        protected EventHandler<PopupBottom.ButtonEventArgs> ButtonEvent { get; set; }
        protected EventHandlerWithReturnType<object, View.KeyEventArgs, bool> KeyEvent { get; set; }
        protected bool isShowOsdLanguage = true; // show osd language in TTS is supported
        /// <summary>
        /// Sent to the KPI log by Show only when not empty.
        /// </summary>
        protected string KPIType { get; set; } = ""; //default is ""
        /// <summary>
        /// Must be set before Show, because the timer is created there.
        /// </summary>
        protected bool NeedTimeout { get; set; } = true;//Mantis #43380:Timeout to be skipped and changed.
        /// <summary>
        /// View that had focus when the popup was built; it is restored on Destroy and in
        /// ClickPopupButton, and when it is null ClickPopupButton exits the program instead.
        /// </summary>
        private View focusView = null;
        public string PopupID { get; set; } = string.Empty;
        public PopupBase(string popupID)
        {
            this.PopupID = popupID;
        }
        /// <summary>
        /// Only affects speech produced after the call, in PlayTTS and in the button focus-change
        /// handler.
        /// </summary>
        public void SetIsOsdLanguage(bool bIsShowOsdLanguae)
        {
            isShowOsdLanguage = bIsShowOsdLanguae;
            VoiceInstantLogger.E("isShowOsdLanguage is." + isShowOsdLanguage);
        }
        // Create popup
        private void CreatePopup()
        {
            // Taken before the popup is created and added, so it refers to the view underneath the
            // popup.
            focusView = FocusManager.Instance.GetCurrentFocusView();
            CreateLayout();

            //Init
            if (!string.IsNullOrEmpty(PopoupType))
                popup = new PopupBottom(PopoupType);
            else
                popup = new PopupBottom("P_PopupBasicBottom_01");

            if (!string.IsNullOrEmpty(Title))
            {
                VoiceInstantLogger.E("Add Popup title is." + Title);
                popup.TitleText = Title;
            }

            if (!string.IsNullOrEmpty(Message))
            {
                VoiceInstantLogger.E("Add Popup message is." + Message);
                popup.MessageText = Message;
            }
            if (CustomLayout != null)
            {
                VoiceInstantLogger.E("Add custom popup layout.");
                popup.AddToCustom(CustomLayout);
            }
            if (PopupSize != null)
            {
                VoiceInstantLogger.E("Add popupSize.");
                popup.UnitSize = PopupSize;
            }
            popup.Focusable = true;
            // The loop below runs to popup.ButtonCount, which is set from the list here, so every
            // label gets a button.
            popup.ButtonCount = Button.Count;
            if (Button.Count > 0)
            {
                // Handlers are resolved before attaching so null ones become the defaults; with no
                // buttons nothing is attached, and the Back key and clicks never reach this class.
                GetPopupEvent();
                popup.KeyEvent += KeyEvent;
                popup.ButtonEvent += ButtonEvent;
                // Attached in addition to ButtonEvent, so the focused button is spoken even when a
                // subclass supplies its own click handler.
                popup.ButtonEvent += ButtonEventDefalut;

                for (int i = 0; i < popup.ButtonCount; i++)
                {
                    popup.SetButtonText(i, Button[i]);
                }
            }

            rootLayout.Add(popup);
        }

        public virtual void Show()
        {
            VoiceInstantLogger.E("Show");
            if (NeedTimeout)
            {
                // Created before the popup itself; on timeout PopupTimer_TimeoutEvent calls
                // ClickPopupButton, as if the user had dismissed the popup.
                popupTimer = new TimerWidget(10);
                popupTimer.TimeoutEvent += PopupTimer_TimeoutEvent;
            }
            CreatePopup();

            if (Button.Count > 0)
            {
                // Set only after CreatePopup, because the buttons exist only once the popup has
                // been built.
                popup.FocusedButtonIndex = NeedFocusOnSecondButtom ? 1 : 0;
            }
            else
            {
                // Popups without buttons get a transparent Custom area and go through the virtual
                // SetFocusToPopup instead of a focused button.
                popup.GetElement("Custom").BackgroundColor = Color.Transparent;
                SetFocusToPopup();
            }

            // Without reversal the root layout is forced to left-to-right and stops inheriting
            // direction from its parent.
            if (!CommonFunc.IsNeedReverse())
            {
                VoiceInstantLogger.E("not need reverse.");
                rootLayout.UIDirection = UIDirection.LTR;
                rootLayout.InheritUIDirection = false;
            }
            // Both layouts are updated before LineCount is read below, since the line count
            // depends on the laid-out text.
            popup.UpdateLayout();
            rootLayout.UpdateLayout();

            if (popup?.GetElement("Message") != null)
            {
                TextBox messageTextBox = popup.GetElement("Message") as TextBox;
                if (messageTextBox != null)
                {
                    int lineCount = messageTextBox.LineCount;
                    VoiceInstantLogger.E("lineCount is " + lineCount);
                    // A one-line message keeps its alignment; with two or more lines it aligns to
                    // Begin when the layout is reversed and to End otherwise.
                    if (lineCount > 1)
                    {
                        messageTextBox.HorizontalAlign = CommonFunc.IsNeedReverse() ? HorizontalAlignment.Begin : HorizontalAlignment.End;
                    }
                }
            }
            // Runs after the focused button index is set, so the button label spoken is the one
            // that has focus.
            PlayTTS();
            if (!string.IsNullOrEmpty(KPIType))
                KPILogger.Instance.SendLogOOBEPopup(KPIType);
        }
        public virtual void Destroy()
        {
            VoiceInstantLogger.I("Destroy");
            // The timeout handler is removed before disposal so no timeout reaches a popup being
            // torn down.
            if (popupTimer != null)
            {
                popupTimer.TimeoutEvent -= PopupTimer_TimeoutEvent;
                popupTimer.Dispose();
                popupTimer = null;
            }
            if(focusView != null)
            {
                FocusManager.Instance.SetCurrentFocusView(focusView);
            }
            // The popup is released only inside this check because CreatePopup always creates the
            // root layout before the popup.
            if (rootLayout!=null)
            {
                if(popup != null)
                {
                    // Handlers are detached before the views are destroyed, using the same
                    // delegate values that were attached.
                    popup.KeyEvent -= KeyEvent;
                    popup.ButtonEvent -= ButtonEvent;
                    popup.ButtonEvent -= ButtonEventDefalut;
                    CommonFunc.ViewDestroy(ref popup);
                }
                CommonFunc.ViewDestroy(ref rootLayout);
            }
            // Subclass constructors set these handlers only once, so after Destroy a later Show
            // would fall back to the default handlers through GetPopupEvent.
            ButtonEvent = null;
            KeyEvent = null;
            VoiceInstantLogger.I("End.");
        }
        /// <summary>
        /// Uses BaseLayer when set and the window's default layer otherwise; RaiseToTop puts the
        /// popup layout above the other views on that layer.
        /// </summary>
        private void CreateLayout()
        {
            //Layout
            if (BaseLayer != null)
                rootLayout = new RootLayout(BaseLayer);
            else
                rootLayout = new RootLayout(Window.Instance.GetDefaultLayer());

            rootLayout.Name = "popupRootLayout";
            rootLayout.LayoutParam.Align = Aligns.MiddleCenter;
            rootLayout.RaiseToTop();
        }
        /// <summary>
        /// Called by Show only for popups without buttons; the base version just refreshes the
        /// popup and root layouts.
        /// </summary>
        public virtual void SetFocusToPopup()
        {
            VoiceInstantLogger.E("SetFocusToPopup");
            popup.UpdateLayout();
            rootLayout.UpdateLayout();
        }
        /// <summary>
        /// Each call appends one button label, so the call order decides the button indexes.
        /// </summary>
        protected void AddButtonText(string text)
        {
            button.Add(text);
        }
        /// <summary>
        /// Keeps handlers a subclass already assigned and otherwise supplies the defaults that lead
        /// to ClickPopupButton.
        /// </summary>
        private void GetPopupEvent()
        {
            if (KeyEvent != null)
                KeyEvent = KeyEvent;
            else
                KeyEvent = Popup_KeyEvent;
            if (ButtonEvent != null)
                ButtonEvent = ButtonEvent;
            else
                ButtonEvent = Popup_ButtonEvent;
        }
        /// <summary>
        /// Only Clicked events act; the sender cast is used only for logging the focused index.
        /// </summary>
        private void Popup_ButtonEvent(object sender, PopupBottom.ButtonEventArgs e)
        {
            var btn = sender as Tizen.TV.FLUX.Component.PopupBase;
            if (e.EventType == PopupBottom.EventTypes.Clicked)
            {
                VoiceInstantLogger.E("FocusedButtonIndex:"+btn?.FocusedButtonIndex);
                ClickPopupButton();
            }
        }
        /// <summary>
        /// On focus changes, when voice guide is on, builds a new TTS string with the focused
        /// button's label and plays it.
        /// </summary>
        private void ButtonEventDefalut(object sender, PopupBottom.ButtonEventArgs e)
        {
            if (e.EventType == PopupBottom.EventTypes.ButtonFocusChanged)
            {
                VoiceInstantLogger.E("ButtonFocusChanged");
                if (AccessibilityControl.IsVoiceGuide())
                {
                    AccessibilityControl.InitTTSString();
                    AccessibilityControl.AddTTSString(string.Format(VoiceInstantTextResources.TextResources.Resources.COM_SID_MIX_BUTTON, popup.GetButtonText(popup.FocusedButtonIndex)), isShowOsdLanguage ? CommonFunc.GetOsdLanguage() : ""); 
                    AccessibilityControl.PlayTTS();
                }
            }
        }
        /// <summary>
        /// Any key restarts the timeout; a Back key press goes to ClickPopupButton, and false is
        /// always returned so the key event is not marked as consumed.
        /// </summary>
        private bool Popup_KeyEvent(object source, View.KeyEventArgs e)
        {
            RresetTimer();
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "XF86Back")
            {
                ClickPopupButton();
            }
            return false;
        }
        private void PopupTimer_TimeoutEvent(object sender, EventArgs e)
        {
            VoiceInstantLogger.E("Popup Timeout.");
            ClickPopupButton();
        }
        /// <summary>
        /// With the ID PerAccountBixbyDeleteIng the popup is closed and the next page shown if the
        /// onboarding view is up, otherwise the program exits; other IDs close the popup and
        /// restore focus when a focus view was saved, otherwise the program exits.
        /// </summary>
        private void ClickPopupButton()
        {
            if(PopupID == "PerAccountBixbyDeleteIng")
            {
                if(ProgramControl.IsShowUGOnboardingView())
                {
                    PopUpController.Instance.DestroyPopup(PopupID);
                    VoiceInstantLogger.E("go to next page.");
                    PageController.Instance.MoveToNextPage();
                }
                else
                    ProgramControl.ExitProgram();
            }
            else if (focusView != null)
            {
                PopUpController.Instance.DestroyPopup(PopupID);
                FocusManager.Instance.SetCurrentFocusView(focusView);
            }
            else
                ProgramControl.ExitProgram();
        }
        /// <summary>
        /// Does nothing when the timeout is disabled or before Show has created the timer.
        /// </summary>
        public void RresetTimer()
        {
            //Mantis #43380:Timeout to be skipped and changed
            if (NeedTimeout && popupTimer != null)
                popupTimer.RresetTimerInterval();
        }
        /// <summary>
        /// Speaks the title and message joined by a comma, then the label of the focused button,
        /// each with the OSD language when isShowOsdLanguage is true and an empty string otherwise.
        /// </summary>
        public virtual void PlayTTS()
        {
            AccessibilityControl.InitTTSString();
            AccessibilityControl.AddTTSString(popup.TitleText + "," + popup.MessageText, isShowOsdLanguage ? CommonFunc.GetOsdLanguage() : "");
            AccessibilityControl.AddTTSString(string.Format(VoiceInstantTextResources.TextResources.Resources.COM_SID_MIX_BUTTON, popup.GetButtonText(popup.FocusedButtonIndex)), isShowOsdLanguage ? CommonFunc.GetOsdLanguage() : "");
            AccessibilityControl.PlayTTS();
        }
    }

    /// <summary>
    /// Two buttons: index 0 is Setup now and index 1 is Cancel.
    /// </summary>
    internal class VoiceAssistantSetupBase : PopupBase
    {
        public VoiceAssistantSetupBase(string popupID) : base(popupID)
        {
            Title = VoiceInstantTextResources.TextResources.Resources.TV_SID_SETTINGS_SETUP_VOICE_ASSISTANT;
            Message = VoiceInstantTextResources.TextResources.Resources.TV_SID_SETTINGS_USE_FFEATURE_NEED_SETUP_NOW;
            // Supplying ButtonEvent here keeps the default click handler out, while the Back key
            // still uses the default key handler and so ClickPopupButton.
            ButtonEvent = BixbySetupPopupClickEvent;
            AddButtonText(VoiceInstantTextResources.TextResources.Resources.COM_SID_SETUP_NOW_KR_SET);
            AddButtonText(VoiceInstantTextResources.TextResources.Resources.COM_SID_CANCEL);
        }
        /// <summary>
        /// Event handler for Setup now / Cancel popup
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event type / Button index</param>
        public void BixbySetupPopupClickEvent(object sender, PopupBottom.ButtonEventArgs e)
        {
            VoiceInstantLogger.E("BixbySetupPopupClickEvent: type : " + e.EventType + ", index : " + e.ButtonIndex);

            if (e.EventType == PopupBottom.EventTypes.Clicked)
            {
                // Setup now
                if (e.ButtonIndex == 0)
                {
                    // Setup now hands this popup's ID on to the onboarding availability check.
                    CommonFunc.CheckBixbyOnboardingAvailable(PopupID);
                }
                // Cancel
                else if (e.ButtonIndex == 1)
                {
                    ProgramControl.ExitProgram();
                }
            }
        }
    }
    /// <summary>
    /// Same popup as its base, differing only by the KPI tag sent on Show.
    /// </summary>
    internal class VoiceAssistantSetupVANone : VoiceAssistantSetupBase
    {
        public VoiceAssistantSetupVANone(string popupID) : base(popupID)
        {
            KPIType = "MVASETUP";
        }
    }
    internal class VoiceAssistantSetupBixbyOnboarding : VoiceAssistantSetupBase
    {
        public VoiceAssistantSetupBixbyOnboarding(string popupID) : base(popupID)
        {
            KPIType = "BIXBYSETUP";
        }
    }
    /// <summary>
    /// Single OK button whose click exits the program; the message is a format string with three
    /// inserted text resources.
    /// </summary>
    internal class PassThruSetUpLaterPopup : PopupBase
    {
        public PassThruSetUpLaterPopup(string popupID) : base(popupID)
        {
            Title = VoiceInstantTextResources.TextResources.Resources.COM_SET_UP_LATER;
            Message = string.Format(VoiceInstantTextResources.TextResources.Resources.TV_SID_SBAR_PASS_CBNOV_CHOSEN_SETUP_LATER_PATH,
                VoiceInstantTextResources.TextResources.Resources.TV_SID_SETTINGS_CBJUL_GENERAL_AND_PRIVACY,
                VoiceInstantTextResources.TextResources.Resources.TV_SID_SETTINGS_VOICE,
                VoiceInstantTextResources.TextResources.Resources.TV_SID_VOICE_CBNOV_USING_BIXBY_WITH_SB);
            ButtonEvent = PassThruSetUpLaterPopupClickEvent;
            AddButtonText(VoiceInstantTextResources.TextResources.Resources.COM_SID_OK);
        }

        public void PassThruSetUpLaterPopupClickEvent(object sender, PopupBottom.ButtonEventArgs e)
        {
            VoiceInstantLogger.E("Close");
            if (e.EventType == PopupBottom.EventTypes.Clicked)
            {
                ProgramControl.ExitProgram();
            }
        }
    }
    /// <summary>
    /// A click on OK closes the popup first, then runs the page controller's pre-move action and
    /// moves to the next page, in that order.
    /// </summary>
    internal class PassThruWakeUpWordPopup : PopupBase
    {
        public PassThruWakeUpWordPopup(string popupID) : base(popupID)
        {
            Title = VoiceInstantTextResources.TextResources.Resources.COM_SID_INFORMATION;
            Message = string.Format(VoiceInstantTextResources.TextResources.Resources.TV_SID_SB_MIX_CCNOV_USING_BIXBY_SOUNDBAR_WAKEUP_ST,
                VoiceInstantTextResources.TextResources.Resources.TV_SID_BIXBY_CAJAN_HI_BXY);
            ButtonEvent = PassThruWakeUpWordPopupClickEvent;
            AddButtonText(VoiceInstantTextResources.TextResources.Resources.COM_SID_OK);
        }

        public void PassThruWakeUpWordPopupClickEvent(object sender, PopupBottom.ButtonEventArgs e)
        {
            VoiceInstantLogger.E("Close");
            if (e.EventType == PopupBottom.EventTypes.Clicked)
            {
                PopUpController.Instance.DestroyPopup(PopupID);
                PageController.Instance.DoActionBeforeGoToNextPage();
                PageController.Instance.MoveToNextPage();
            }
        }
    }
    /// <summary>
    /// Index 0 (OK) exits the program, logging an exit_app greeting event first when the first page
    /// is showing; index 1 (Cancel) only closes the popup.
    /// </summary>
    internal class SkipBixbySetupPopup : PopupBase
    {
        public SkipBixbySetupPopup(string popupID) : base(popupID)
        {
            Title = VoiceInstantTextResources.TextResources.Resources.SID_SKIP;
            Message = VoiceInstantTextResources.TextResources.Resources.TV_SID_BIXBY_SETUP_NOT_COMPLATED_VOICE_NOT_AVAILABE;
            ButtonEvent = SkipBixbyPopupClickEvent;
            AddButtonText(VoiceInstantTextResources.TextResources.Resources.COM_SID_OK);
            AddButtonText(VoiceInstantTextResources.TextResources.Resources.COM_SID_CANCEL);
        }

        public void SkipBixbyPopupClickEvent(object sender, PopupBottom.ButtonEventArgs e)
        {
            VoiceInstantLogger.E("SkipBixbyPopupClickEvent: type : " + e.EventType + ", index : " + e.ButtonIndex);

            if (e.EventType == PopupBottom.EventTypes.Clicked)
            {
                // Yes (OK button)
                if (e.ButtonIndex == 0)
                {
                    if (PageController.Instance.IsFirstPageShowing())
                    {
                        KPILogger.Instance.SendLogBixbyGreeting("exit_app");
                    }
                    ProgramControl.ExitProgram();
                }
                // No (Cancel button)
                else if (e.ButtonIndex == 1)
                {
                    PopUpController.Instance.DestroyPopup(PopupID);
                }
            }
        }
    }

    /// <summary>
    /// No ButtonEvent is set, so OK uses the default handler and ends in ClickPopupButton.
    /// </summary>
    internal class VoiceOffPopup : PopupBase
    {
        public VoiceOffPopup(string popupID) : base(popupID)
        {
            Title = VoiceInstantTextResources.TextResources.Resources.COM_SID_INFORMATION;
            Message = VoiceInstantTextResources.TextResources.Resources.TV_SID_BIXBY_CBDEC_MIC_TURNED_OFF_VOICE_NOT_AVAIL;
            AddButtonText(VoiceInstantTextResources.TextResources.Resources.COM_SID_OK);
        }
    }
    internal class VoiceAssistantSetupFailConnectServer : PopupBase
    {
        public VoiceAssistantSetupFailConnectServer(string popupID) : base(popupID)
        {
            Title = VoiceInstantTextResources.TextResources.Resources.COM_SID_ERROR_KR_ERROR;
            Message = VoiceInstantTextResources.TextResources.Resources.TV_SID_BIXBY_PROBILEM_OCCURRED_WHILE_ATTEMPTING_MSG;
            AddButtonText(VoiceInstantTextResources.TextResources.Resources.COM_SID_OK);
        }
    }
    /// <summary>
    /// NeedTimeout is false, so no timer is created and the RresetTimer call in its key handler
    /// does nothing; its own key handler replaces the default Back handling.
    /// </summary>
    internal class ServerConnectError : PopupBase
    {
        public ServerConnectError(string popupID) : base(popupID)
        {
            Title = VoiceInstantTextResources.TextResources.Resources.COM_SID_ERROR_KR_ERROR;
            Message = VoiceInstantTextResources.TextResources.Resources.TV_SID_BIXBY_PROBILEM_OCCURRED_WHILE_ATTEMPTING_MSG;
            NeedTimeout = false;//Mantis #43380:Timeout to be skipped and changed
            AddButtonText(VoiceInstantTextResources.TextResources.Resources.COM_SID_OK);
            ButtonEvent = PopupServerConnectError_ClickEvent;
            KeyEvent = PopupServerConnectError_KeyEvent;
        }
        private void PopupServerConnectError_ClickEvent(object sender, PopupBottom.ButtonEventArgs e)
        {
            VoiceInstantLogger.E("PopupServerConnectError_ClickEvent: type : " + e.EventType + ", index : " + e.ButtonIndex);
            if (e.EventType == PopupBottom.EventTypes.Clicked)
            {
                PopUpController.Instance.DestroyPopup(PopupID);
                VoiceInstantLogger.E("go to next page.");
                PageController.Instance.MoveToNextPage();
            }
        }
        /// <summary>
        /// Back and Left close the popup and go to the previous page, Right closes it and goes to
        /// the next page, returning true to consume the key; other keys return false.
        /// </summary>
        private bool PopupServerConnectError_KeyEvent(object source, View.KeyEventArgs e)
        {
            RresetTimer();
            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                    case "Left":
                        PopUpController.Instance.DestroyPopup(PopupID);
                        VoiceInstantLogger.E("go to prev page.");
                        PageController.Instance.MoveToPrevPage();
                        return true;
                    case "Right":
                        PopUpController.Instance.DestroyPopup(PopupID);
                        VoiceInstantLogger.E("go to next page.");
                        PageController.Instance.MoveToNextPage();
                        return true;
                }
            }

            return false;
        }
    }
    /// <summary>
    /// Uses the default handlers, so Close and Back both end in ClickPopupButton; Show logs the
    /// BIXBYCOUNTRY KPI tag.
    /// </summary>
    internal class PerAccountStoreCountryDiffNoti : PopupBase
    {
        public PerAccountStoreCountryDiffNoti(string popupID) : base(popupID)
        {
            Title = VoiceInstantTextResources.TextResources.Resources.COM_SID_INFORMATION_KR_AENNAE;
            Message = VoiceInstantTextResources.TextResources.Resources.TV_SID_BIXBY_SMART_HUB_COUNTRY_DIFFERENT_AVAIL_SET;
            AddButtonText(VoiceInstantTextResources.TextResources.Resources.COM_SID_CLOSE);
            KPIType = "BIXBYCOUNTRY";
        }
    }
}
