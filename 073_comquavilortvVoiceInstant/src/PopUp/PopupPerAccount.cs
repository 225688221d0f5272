/*
 * Defines the per-account popups that PopUpController.ShowPopup builds by ID. Each class sets its
 * text, KPI type and buttons in Init, and most attach a click handler that acts on the pressed
 * index, where the index follows the AddButtonText order from 0. A handler either exits the
 * program, sometimes after launching the sign-in app or sending a message to the voice app through
 * MessagePortControl, or closes its own popup and hands control to PageController. Two messages
 * embed SSOControl.AccountID through string.Format, so the account ID is read when the popup is
 * built. PerAccountBixbyDeleteIng also installs a key handler, so remote keys can move between
 * onboarding pages while it is open.
 */
using com.quavilor.tv.VoiceInstant.Common;
using com.quavilor.tv.VoiceInstant.Control;
using com.quavilor.tv.VoiceInstant.Onboarding;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using VoiceInstantTextResources.TextResources;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.VoiceInstant.PopUp
{
    // "PerAccountBixbyTerms" popup
    class PerAccountBixbyTerms : PopupBase
    {
        public PerAccountBixbyTerms(string popupID) : base(popupID)
        {
            Init();
        }
        /// <summary>
        /// Two buttons: index 0 is Set up, index 1 is Cancel.
        /// </summary>
        private void Init()
        {
            Title = Resources.COM_SID_INFORMATION_KR_AENNAE;
            Message = Resources.TV_SID_BIXBY_T_AND_C_OR_PP_REVISED_BX_SERVICE_PLZ_AGREE;
            ButtonEvent = PerAccountBixbyTermsClickEvent;
            AddButtonText(Resources.COM_STR_SETUP);
            AddButtonText(Resources.COM_SID_CANCEL);
            KPIType = "BIXBYTERMREVISED";
        }
        public void PerAccountBixbyTermsClickEvent(object sender, PopupBottom.ButtonEventArgs e)
        {
            VoiceInstantLogger.Info("PerAccountBixbyTermsClickEvent: type : " + e.EventType.ToString() + ", index : " + e.ButtonIndex.ToString());

            if (e.EventType == PopupBottom.EventTypes.BUTTON_PRESSED)
            {
                if (e.ButtonIndex == 0)
                {
                    // Set up closes this popup first, then starts PageController at "REVISED"
                    // moving forward; the program keeps running.
                    PopUpController.Instance.DestroyPopup("PerAccountBixbyTerms");
                    PageController.Instance.Initialize("REVISED", EPAGE_MOVE_DIRECTION.PAGE_MOVE_NEXT);
                }
                else if (e.ButtonIndex == 1)
                {
                    ProgramControl.ExitProgram();
                }
            }
        }
    }

    // "AccountLogIn" popup
    class AccountLogIn : PopupBase
    {
        public AccountLogIn(string popupID) : base(popupID)
        {
            Init();
        }
        private void Init()
        {
            Title = Resources.COM_TV_SID_SIGN_IN;
            Message = Resources.COM_SID_SIGN_IN_QUAVILOR_ACCOUNT_SIGN_IN;
            ButtonEvent = AccountLogInClickEvent;
            AddButtonText(Resources.COM_TV_SID_SIGN_IN);
            AddButtonText(Resources.COM_SID_CANCEL);
            KPIType = "ACCOUNT";
        }
        public void AccountLogInClickEvent(object sender, PopupBottom.ButtonEventArgs e)
        {
            VoiceInstantLogger.Info("AccountLogInClickEvent: type : " + e.EventType.ToString() + ", index : " + e.ButtonIndex.ToString());

            if (e.EventType == PopupBottom.EventTypes.BUTTON_PRESSED)
            {
                if (e.ButtonIndex == 0)
                {
                    // The sign-in app is launched with no extra data, and this program exits right
                    // after.
                    AppLauncher.LaunchApp("org.tizen.sso", null);
                    ProgramControl.ExitProgram();
                }
                else if (e.ButtonIndex == 1)
                {
                    ProgramControl.ExitProgram();
                }
            }
        }
    }

    // "BixbyNeedToLinkConfirm" popup
    class BixbyNeedToLinkConfirm : PopupBase
    {
        public BixbyNeedToLinkConfirm(string popupID) : base(popupID)
        {
            Init();
        }
        private void Init()
        {
            Title = Resources.COM_SID_INFORMATION_KR_AENNAE;
            // The message is two resources joined by one space, with AccountID formatted into the
            // second; the ID is read once, when the popup is created.
            Message = Resources.TV_SID_BIXBY_THIS_NEEDS_LINKED_SS_ACCOUNT_USE_BX_SETTINGS_AGAIN + " "
                + string.Format(Resources.TV_SID_BIXBY_MIX_CURRENTLY_SIGNED_IN, SSOControl.AccountID);
            ButtonEvent = BixbyNeedToLinkConfirmClickEvent;
            // Three buttons, so the handler checks indices 0, 1 and 2 in this order: link again,
            // change account, set up later.
            AddButtonText(Resources.TV_SID_ASSISTANT_CAJUL_LINK_AGAIN);
            AddButtonText(Resources.TV_SID_NOTIFI_CHANGE_ACCOUNT);
            AddButtonText(Resources.COM_SET_UP_LATER);
            KPIType = "UNLINK";
        }
        public void BixbyNeedToLinkConfirmClickEvent(object sender, PopupBottom.ButtonEventArgs e)
        {
            VoiceInstantLogger.Info("BixbyNeedToLinkConfirmClickEvent: type : " + e.EventType.ToString() + ", index : " + e.ButtonIndex.ToString());

            if (e.EventType == PopupBottom.EventTypes.BUTTON_PRESSED)
            {
                if (e.ButtonIndex == 0)
                {
                    // Link again passes the work to the voice app with an empty payload and exits
                    // without waiting for a reply.
                    MessagePortControl.Instance.SendMsgToVoiceApp("ProcessLinkAgain", "");
                    ProgramControl.ExitProgram();
                }
                else if (e.ButtonIndex == 1)
                {
                    // Change account opens the same sign-in app as AccountLogIn.
                    AppLauncher.LaunchApp("org.tizen.sso", null);
                    ProgramControl.ExitProgram();
                }
                else if (e.ButtonIndex == 2)
                {
                    ProgramControl.ExitProgram();
                }
            }
        }
    }

    // "CurrentuserBlocked" popup 
    class CurrentUserBlocked : PopupBase
    {
        public CurrentUserBlocked(string popupID) : base(popupID)
        {
            Init();
        }
        private void Init()
        {
            // Only the title, the message and one OK button are set; this class assigns no
            // ButtonEvent and no KPIType.
            Title = Resources.DREAM_BIX_HEADER_PROCESSING_OF_PERSONAL_DATA_RESTRICTED;
            Message = Resources.DREAM_BIX_BODY_YOU_HAVE_PREVIOUSLY_REQUESTED_RESTRICTION_OF_PROCESSING_OF_YOUR_PERSONAL_DATA_IF_YOU_WOULD_LIKE_TO_REMOVE_THIS_RESTRICTION_VISIT_MSG;
            AddButtonText(Resources.COM_SID_OK);
        }
    }

    // "PerAccountBixbyDeleteDone" popup
    class PerAccountBixbyDeleteDone : PopupBase
    {
        public PerAccountBixbyDeleteDone(string popupID) : base(popupID)
        {
            Init();
        }
        private void Init()
        {
            Title = Resources.TV_SID_SETTINGS_SETUP_VOICE_ASSISTANT;
            // Uses the same AccountID formatting as BixbyNeedToLinkConfirm, appended after the
            // setup message.
            Message = Resources.TV_SID_SETTINGS_USE_FFEATURE_NEED_SETUP_NOW + " "
                + string.Format(Resources.TV_SID_BIXBY_MIX_CURRENTLY_SIGNED_IN, SSOControl.AccountID);
            KPIType = "BIXBYDELETED";
            ButtonEvent = PerAccountBixbyDeleteDoneClickEvent;
            AddButtonText(Resources.TV_SID_BIXBY_SETUP_NOW);
            AddButtonText(Resources.COM_SID_CANCEL);
        }
        public void PerAccountBixbyDeleteDoneClickEvent(object sender, PopupBottom.ButtonEventArgs e)
        {
            VoiceInstantLogger.Info("PerAccountBixbyDeleteDoneClickEvent: type : " + e.EventType.ToString() + ", index : " + e.ButtonIndex.ToString());

            if (e.EventType == PopupBottom.EventTypes.BUTTON_PRESSED)
            {
                if (e.ButtonIndex == 0)
                {
                    // The voice app is notified first. The popup then closes itself by its own
                    // PopupID, which matches the ID ShowPopup gave it, and PageController starts
                    // at "ONBOARDING" moving forward without exiting.
                    MessagePortControl.Instance.SendMsgToVoiceApp("ProcessCompanionState", "");
                    PopUpController.Instance.DestroyPopup(PopupID);
                    PageController.Instance.Initialize("ONBOARDING", EPAGE_MOVE_DIRECTION.PAGE_MOVE_NEXT);
                }
                else if (e.ButtonIndex == 1)
                {
                    ProgramControl.ExitProgram();
                }
            }
        }
    }


    // "PerAccountBixbyDeleteIng" popup
    class PerAccountBixbyDeleteIng : PopupBase
    {
        public PerAccountBixbyDeleteIng(string popupID) : base(popupID)
        {
            Init();
        }
        /// <summary>
        /// ShowPopup has already set ProgramControl.BixbyAccountDeleteIng before this runs. Besides
        /// the one OK button, this popup installs a key handler.
        /// </summary>
        private void Init()
        {
            Title = Resources.COM_SID_INFORMATION_KR_AENNAE;

            Message = Resources.DREAM_BIX_BODY_YOURE_IN_THE_PROCESS_OF_LEAVING_BIXBY_IT_CAN_TAKE_UP_TO_A_WEEK_AND_YOU_WONT_BE_ABLE_TO_SIGN_UP_FOR_BIXBY_WITH_THE_SAME_ACCOUNT_DURING_THIS_TIME;
            KPIType = "BIXBYDELETEING";
            ButtonEvent = PerAccountBixbyDeleteIngClickEvent;
            KeyEvent = PerAccountBixbyDeleteIngKeyEvent;
            AddButtonText(Resources.COM_SID_OK);
        }
        public void PerAccountBixbyDeleteIngClickEvent(object sender, PopupBottom.ButtonEventArgs e)
        {
            VoiceInstantLogger.Info("PerAccountBixbyDeleteIngClickEvent: type : " + e.EventType.ToString() + ", index : " + e.ButtonIndex.ToString());

            if (e.EventType == PopupBottom.EventTypes.BUTTON_PRESSED)
            {
                if (e.ButtonIndex == 0)
                {
                    // When the onboarding view is shown, OK acts like Right in the key handler: it
                    // closes the popup and goes to the next page. Otherwise the voice app is asked
                    // to retry fetching terms, and the program exits.
                    if (ProgramControl.IsShowUGOnboardingView() == true)
                    {
                        PopUpController.Instance.DestroyPopup(PopupID);
                        VoiceInstantLogger.Info("go to next page.");
                        PageController.Instance.MoveToNextPage();
                    }
                    else
                    {
                        MessagePortControl.Instance.SendMsgToVoiceApp("ProcessRetryFetchTerms", "");
                        ProgramControl.ExitProgram();
                    }
                }
            }
        }

        /// <summary>
        /// Runs for every key event and calls RresetTimer first, even for key-up, but acts only on
        /// key-down. It returns true for the three keys it handles so they are consumed, and false
        /// for all other keys and for key-up.
        /// </summary>
        private bool PerAccountBixbyDeleteIngKeyEvent(object source, View.KeyEventArgs e)
        {
            RresetTimer();

            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    // Back and Left share one branch: when the onboarding view is shown, the popup
                    // closes and the previous page opens; otherwise the program exits.
                    case "XF86Back":
                    case "Left":
                        if (ProgramControl.IsShowUGOnboardingView() == true)
                        {
                            // The popup is destroyed before the page move, so it is already out of
                            // the controller's list when the page changes.
                            PopUpController.Instance.DestroyPopup(PopupID);

                            VoiceInstantLogger.Info("go to prev page.");
                            PageController.Instance.MoveToPrevPage();
                        }
                        else
                        {
                            ProgramControl.ExitProgram();
                        }
                        return true;
                    // Right mirrors the OK button: next page when the onboarding view is shown,
                    // exit otherwise.
                    case "Right":
                        if (ProgramControl.IsShowUGOnboardingView() == true)
                        {
                            PopUpController.Instance.DestroyPopup(PopupID);

                            VoiceInstantLogger.Info("go to next page.");
                            PageController.Instance.MoveToNextPage();
                        }
                        else
                        {
                            ProgramControl.ExitProgram();
                        }
                        return true;
                    default:
                        break;
                }
            }
            return false;
        }
    }
}
