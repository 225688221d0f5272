/*
 * Shows an error popup whose title, message, button labels and button count all derive from an
 * ErrorPopupType through the nested ErrorPopupData. The constructor stores the type and two
 * message parameters and builds the popup at once, while CreatePopupComponent only logs. The "{0}"
 * and "{1}" placeholders in the message are filled from Param1 and Param2, and the text is read
 * aloud. On any click, the first button of a NetworkFail, TermsAndCondition or SignIn popup
 * launches the matching screen, and the popup then unsubscribes, disposes itself, stops speech and
 * deactivates.
 */
using MimeVex.ExtraService;
using MimeVex.Settings.Utility;
using MimeVex.Utility;
using ZenlaLix.Common;
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using RendaVan.Common;
using TextResources = SmartThingsAppResources.TextResources;
using SIU = MimeVex.Settings.Utility.SettingsUtil;

namespace MimeVex.STComponent.Popups
{
    public class ErrorPopup : STPopupBase
    {
        public ErrorPopupType ErrorType { get; set; }
        public string Param1 { get; set; }
        public string Param2 { get; set; }
        private PopupBottom errorPopup;

        /// <summary>
        /// Both parameters default to "", so a message with placeholders but no arguments simply
        /// has them removed.
        /// </summary>
        public ErrorPopup(View currentFocusedView, ErrorPopupType errorType, string param1 = "", string param2 = "") : base(currentFocusedView)
        {
            Logger.Start();
            ErrorType = errorType;
            Param1 = param1;
            Param2 = param2;
            Bind();
            // CreatePopup adds to popupLayout inside the constructor, so popupLayout must already
            // exist once the base constructor returns.
            CreatePopup();
        }

        protected override void CreatePopupComponent()
        {
            Logger.Start();
        }

        protected void CreatePopup()
        {
            // ErrorPopupData keeps no strings; each property read re-runs a switch on popupType,
            // so every value below is computed from ErrorType alone.
            ErrorPopupData errorPopupData = new ErrorPopupData();
            errorPopupData.popupType = this.ErrorType;

            Logger.Error($"CREATE {ErrorType}/ {errorPopupData.Title}/ {errorPopupData.Message}/ {errorPopupData.ButtonCount}");

            errorPopup = new PopupBottom()
            {
                Name = "Error Popup",
                TitleText = errorPopupData.Title,
                MessageText = errorPopupData.Message?.Replace("{0}", Param1).Replace("{1}", Param2),
                ButtonCount = errorPopupData.ButtonCount
            };

            errorPopup.SetButtonText(0, errorPopupData.FirstButtonText);
            // The second label is set even for one-button types; for those, SecondButtonText
            // returns an empty string.
            errorPopup.SetButtonText(1, errorPopupData.SecondButtonText);
            errorPopup.ButtonEvent += OnButtonEvent;
            popupLayout.Add(errorPopup);
            popupLayout.UpdateLayout();
            // Only the first button's label is spoken, even when a second button is shown.
            TtsService.Instance.Play(errorPopup.TitleText + ", " + errorPopup.MessageText + ", " + errorPopup.GetButtonText(0));
        }

        private void Bind()
        {
            Logger.Start();
        }

        /// <summary>
        /// Non-click events are ignored. Index 0 launches a screen only for the three types that
        /// have a special first button, and index 1 only logs. Every click, whatever its index,
        /// then runs the same teardown.
        /// </summary>
        private void OnButtonEvent(object sender, PopupBottom.ButtonEventArgs e)
        {
            Logger.Start();
            if (e.EventType == PopupBottom.EventTypes.Clicked)
            {
                Logger.Info($"Clicked [{e.ButtonIndex}]");
                if (e.ButtonIndex == 0)
                {
                    if (ErrorType == ErrorPopupType.TermsAndCondition)
                    {
                        Logger.Info("Jump to TermsAndCondition");
                        CommonUtility.LaunchTermsAndCondition();
                    }
                    else if (ErrorType == ErrorPopupType.NetworkFail)
                    {
                        Logger.Info("Jump to troubleshooting");
                        CommonUtility.LaunchNetworkSetting();
                    }
                    else if (ErrorType == ErrorPopupType.SignIn)
                    {
                        Logger.Info("Jump to SSO");
                        CommonUtility.LaunchSSO();
                    }
                }
                else if (e.ButtonIndex == 1)
                {
                    Logger.Info("Close popup anyway");
                }
                // The handler is removed before Dispose so the disposed popup no longer refers to
                // this instance; speech stops before Deactivate.
                errorPopup.ButtonEvent -= OnButtonEvent;
                errorPopup.Dispose();
                TtsService.Instance.Stop();
                Deactivate();
            }
        }

        protected override void SetFocus()
        {
            Logger.Start();

            // Focus starts on the first button, which is the action button for two-button types
            // and OK otherwise.
            errorPopup.FocusedButtonIndex = 0;
        }

        /// <summary>
        /// Maps popupType to the popup's text and layout. The switches must stay consistent,
        /// because CreatePopup reads every property from the same type.
        /// </summary>
        internal class ErrorPopupData
        {
            public ErrorPopupType popupType { get; set; }
            public string Title
            {
                get
                {
                    // Only four types have their own title; every other type, including network
                    // and server errors, gets the generic error title.
                    switch (popupType)
                    {
                        case ErrorPopupType.SelectWhatDeviceIsOffline:
                            return TextResources.Resources.COM_TV_SID_OFFLINE;
                        case ErrorPopupType.TermsAndCondition:
                            return TextResources.Resources.COM_TV_TERMS_AND_CONDITIONS;
                        case ErrorPopupType.SignIn:
                            return TextResources.Resources.COM_TV_SID_SIGN_IN;
                        case ErrorPopupType.ControlOnlyPermission:
                            return TextResources.Resources.DREAM_GCA_PHEADER_CANT_USE_THIS_FEATURE;
                        default:
                            return TextResources.Resources.COM_SID_ERROR_KR_ERROR;
                    }
                }

            }
            public string Message
            {
                get
                {
                    // The default message is the same text as ConnectionFail, so unlisted types
                    // read as a connection failure.
                    switch (popupType)
                    {
                        case ErrorPopupType.InternalServerError:
                            return TextResources.Resources.TV_SID_IOTTHINGS_MIX_SERVER_ERROR_TRY;
                        case ErrorPopupType.TimeoutError:
                            return TextResources.Resources.TV_SID_IOTTHINGS_MIX_REPONSE_FROM_SERVER_TRY;
                        case ErrorPopupType.NetworkFail:
                            return TextResources.Resources.COM_TV_SID_EDEN_NOT_CONNECTED_INTERNET_FEATURE_CONENCTION_NETWORK;
                        case ErrorPopupType.ConnectionFail:
                            return TextResources.Resources.TV_SID_CHANNEL_MIX_NOT_CONNECTED_INTERNET_FEATURE_KR_SMARTHINGS;
                        case ErrorPopupType.ConnectionLost:
                            return TextResources.Resources.TV_SID_PRINCIPLE_UNABLE_CONNECT_QUAVILOR_SERVER_CHECK_TRY;
                        case ErrorPopupType.SelectWhatDeviceIsOffline:
                            return TextResources.Resources.DREAM_SACP_BODY_MAKE_SURE_THIS_DEVICE_AND_YOUR_NETWORK_ARE_WORKING_CORRECTLY;
                        case ErrorPopupType.DeviceRelatedSceneAreNotWorking:
                            return TextResources.Resources.TV_SID_GARVOTIX_MIX_RAN_BUT_DIDNOT_WORK;
                        case ErrorPopupType.ParentDeviceIsTurnedOff:
                            // These two messages are looked up by key through
                            // GetRepDeviceTextResource, not taken from the static resource class.
                            return SIU.GetRepDeviceTextResource("SID_ST_MIX_CCAPR_CONTROL_DEVICE_ROOM_TURNED_ON");
                        case ErrorPopupType.ParentDeviceIsOffline:
                            return SIU.GetRepDeviceTextResource("SID_ST_MIX_CCAPR_CHECK_CONENCTED_NW_ONLINE");
                        case ErrorPopupType.TermsAndCondition:
                            return TextResources.Resources.COM_TV_SID_AGREE_TERMS_CONDITIONS_FEATURE_NOW;
                        case ErrorPopupType.SignIn:
                            return TextResources.Resources.COM_SID_SIGN_IN_QUAVILOR_ACCOUNT_SIGN_IN;
                        case ErrorPopupType.ControlOnlyPermission:
                            return TextResources.Resources.DREAM_SAC_BODY_TO_DO_THIS_YOU_FIRST_NEED_TO_GET_ACCESS_FROM_THE_OWNER_OF_THIS_LOCATION;
                        default:
                            return TextResources.Resources.TV_SID_CHANNEL_MIX_NOT_CONNECTED_INTERNET_FEATURE_KR_SMARTHINGS;
                    }
                }
            }
            public string FirstButtonText
            {
                get
                {
                    // The three special labels belong to exactly the types that OnButtonEvent acts
                    // on for button 0; every other type gets OK.
                    switch (popupType)
                    {
                        case ErrorPopupType.NetworkFail:
                            return TextResources.Resources.COM_TV_SID_TROUBLESHOOT;
                        case ErrorPopupType.TermsAndCondition:
                            return TextResources.Resources.COM_STR_SETUP;
                        case ErrorPopupType.SignIn:
                            return TextResources.Resources.COM_TV_SID_SIGN_IN;
                        default:
                            return TextResources.Resources.COM_SID_OK;
                    }
                }
            }
            public string SecondButtonText
            {
                get
                {
                    switch (popupType)
                    {
                        case ErrorPopupType.NetworkFail:
                            return TextResources.Resources.COM_SID_CANCEL_ABBR_6;
                        case ErrorPopupType.TermsAndCondition:
                            return TextResources.Resources.COM_SID_CANCEL_ABBR_6;
                        case ErrorPopupType.SignIn:
                            return TextResources.Resources.COM_SID_CANCEL_ABBR_6;
                        default:
                            return string.Empty;
                    }
                }
            }
            /// <summary>
            /// Returns 2 for the same three types that have a Cancel label in SecondButtonText;
            /// adding a two-button type means updating this switch, SecondButtonText,
            /// FirstButtonText and OnButtonEvent together.
            /// </summary>
            public int ButtonCount
            {
                get
                {
                    switch (popupType)
                    {
                        case ErrorPopupType.NetworkFail:
                            return 2;
                        case ErrorPopupType.TermsAndCondition:
                            return 2;
                        case ErrorPopupType.SignIn:
                            return 2;
                        default:
                            return 1;
                    }
                }
            }
        }
    }
}
