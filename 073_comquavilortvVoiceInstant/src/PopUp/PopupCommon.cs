/*
 * Defines four popups that PopUpController.ShowPopup builds by ID. Each constructor passes the ID
 * to PopupBase, then Init sets the title, the message, an optional KPI type and the button labels,
 * and attaches one click handler to ButtonEvent. Button index follows the order of the
 * AddButtonText calls, starting at 0, and the handlers act only on BUTTON_PRESSED events. A choice
 * either ends the program, in some cases after launching another app, or closes this popup through
 * the controller and opens the next one.
 */
using System.Collections.Generic;
using com.quavilor.tv.VoiceInstant.Common;
using com.quavilor.tv.VoiceInstant.Control;
using com.quavilor.tv.VoiceInstant.Onboarding;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using VoiceInstantTextResources.TextResources;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.VoiceInstant.PopUp
{
    // "NetworkConnectConfirm" popup
    class NetworkConnectConfirm : PopupBase
    {
        public NetworkConnectConfirm(string popupID) : base(popupID)
        {
            Init();
        }
        /// <summary>
        /// Two buttons: index 0 is Connect, index 1 is Cancel.
        /// </summary>
        private void Init()
        {
            Title = Resources.TV_SID_PRINCIPLE_CBJAN_NO_NETWORK_CONNECTION;
            Message = Resources.TV_SID_NW_NO_NETWORK_CONNECTION_SETTINGS;
            ButtonEvent = SkipBixbyPopupClickEvent;
            AddButtonText(Resources.TV_SID_CONNECT);
            AddButtonText(Resources.COM_SID_CANCEL);
        }
        public void SkipBixbyPopupClickEvent(object sender, PopupBottom.ButtonEventArgs e)
        {
            VoiceInstantLogger.Info("SkipBixbyPopupClickEvent: type : " + e.EventType.ToString() + ", index : " + e.ButtonIndex.ToString());

            // Events other than BUTTON_PRESSED are ignored, so the popup stays open.
            if (e.EventType == PopupBottom.EventTypes.BUTTON_PRESSED)
            {
                if (e.ButtonIndex == 0)
                {
                    // The network settings app is launched with no extra data, and this program
                    // exits right after; Cancel only exits.
                    AppLauncher.LaunchApp("org.tizen.NetworkSetting-Tizen", null);
                    ProgramControl.ExitProgram();
                }
                else if (e.ButtonIndex == 1)
                {
                    ProgramControl.ExitProgram();
                }
            }
        }
    }
    // "TermsPageInfo" popup
    class TermsPageInfo : PopupBase
    {
        public TermsPageInfo(string popupID) : base(popupID)
        {
            Init();
        }
        private void Init()
        {
            // This is the only popup here that sets NeedTimeout to false; the others keep whatever
            // PopupBase sets.
            NeedTimeout = false;
            Title = Resources.COM_SID_INFORMATION_KR_AENNAE;
            Message = Resources.TV_SID_BIXBY_WANT_SKIP_T_AND_C_PP_AGREE_WILL_NOT_BX;
            ButtonEvent = TermsPageInfoClickEvent;
            AddButtonText(Resources.COM_SID_RETURN);
            AddButtonText(Resources.COM_SID_SKIP);
            KPIType = "BIXBYSETUP";
        }
        public void TermsPageInfoClickEvent(object sender, PopupBottom.ButtonEventArgs e)
        {
            VoiceInstantLogger.Info("TermsPageInfoClickEvent: type : " + e.EventType.ToString() + ", index : " + e.ButtonIndex.ToString());

            if (e.EventType == PopupBottom.EventTypes.BUTTON_PRESSED)
            {
                if (e.ButtonIndex == 0)
                {
                    // Return closes only this popup, by its literal ID, and leaves the program
                    // running.
                    PopUpController.Instance.DestroyPopup("TermsPageInfo");
                }
                else if (e.ButtonIndex == 1)
                {
                    // The KPI log for the terms update page is sent before the exit call.
                    KPILogger.Instance.SendLogBixbyPage(EPageID.TERMS_UPDATE_PAGE, "skip");
                    ProgramControl.ExitProgram();
                }
            }
        }
    }

    // "TermsConditionsConfirm" popup
    class TermsConditionsConfirm : PopupBase
    {
        public TermsConditionsConfirm(string popupID) : base(popupID)
        {
            Init();
        }
        private void Init()
        {
            Title = Resources.COM_TV_TERMS_AND_CONDITIONS;
            Message = Resources.TV_SID_AGREE_TERMS_CONDITIONS_FEATURE_NOW;
            KPIType = "TERMS";

            ButtonEvent = TermsConditionsConfirmClickEvent;
            AddButtonText(Resources.SID_SETUP);
            AddButtonText(Resources.COM_SID_CANCEL);
        }
        public void TermsConditionsConfirmClickEvent(object sender, PopupBottom.ButtonEventArgs e)
        {
            VoiceInstantLogger.Info("TermsConditionsConfirmClickEvent: type : " + e.EventType.ToString() + ", index : " + e.ButtonIndex.ToString());

            if (e.EventType == PopupBottom.EventTypes.BUTTON_PRESSED)
            {
                if (e.ButtonIndex == 0)
                {
                    // The wizard receives one extra data item, type = TERMS_SETUP, and then this
                    // program exits.
                    var extraDatasEx = new List<ExtraDataItem>();

                    extraDatasEx.Add(new ExtraDataItem("type", "TERMS_SETUP"));
                    AppLauncher.LaunchApp("org.tizen.wizard", extraDatasEx);
                    ProgramControl.ExitProgram();
                }
                else if (e.ButtonIndex == 1)
                {

                    // The popup removes itself before asking for VINotAvailable. Passing true lets
                    // ShowPopup's locale rule choose the OSD language when its first-use check
                    // passes.
                    PopUpController.Instance.DestroyPopup("TermsConditionsConfirm");
                    PopUpController.Instance.ShowPopup("VINotAvailable", true);
                }

            }
        }
    }

    // "VINotAvailable" popup
    class VINotAvailable : PopupBase
    {
        public VINotAvailable(string popupID) : base(popupID)
        {
            Init();
        }
        private void Init()
        {
            Title = Resources.COM_SID_ERROR_KR_ERROR;
            Message = Resources.TV_SID_SETUP_COMPLETED_VI_NOT_AVAILABLE;
            ButtonEvent = VINotAvailableClickEvent;
            AddButtonText(Resources.COM_SID_OK);
        }
        public void VINotAvailableClickEvent(object sender, PopupBottom.ButtonEventArgs e)
        {
            VoiceInstantLogger.Info("VINotAvailableClickEvent: type : " + e.EventType.ToString() + ", index : " + e.ButtonIndex.ToString());

            if (e.EventType == PopupBottom.EventTypes.BUTTON_PRESSED)
            {
                if (e.ButtonIndex == 0)
                {
                    // OK writes 1 to this VConf key before exiting; this is the only place in
                    // these files where the key is written.
                    VConfKeyControl.SetInt("db/voice-app/popup_check_setup", 1);
                    ProgramControl.ExitProgram();
                }
            }
        }
    }
}
