/*
 * Shows a one- or two-button information popup whose texts, button count and first-button action
 * all depend on an InfoPopupType. The constructor stores the type and the two substitution
 * parameters, then builds the popup at once. The nested InfoPopupData maps the type to resource
 * strings. CreatePopup fills a PopupBottom with those strings, adds it to popupLayout and speaks
 * it through TtsService. When either button is selected, the type's action runs only for button 0;
 * the popup then detaches its handler, disposes the component, stops speech and deactivates.
 */
using System;
using ZenlaLix.Common;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using RendaVan.SettingsViewModel;
using RendaVan.Common;
using MimeVex.Settings.Utility;
using MimeVex.ExtraService;

namespace MimeVex.Settings.SettingsComponent.Popup
{
    public class InfoPopup : SettingsPopupBase
    {
        /// <summary>
        /// The single PopupBottom built by CreatePopup; ButtonEvent and SetFocus both use it, and
        /// it is disposed once a button is selected.
        /// </summary>
        private PopupBottom infoPopup;

        public InfoPopupType InfoType { get; set; }
        /// <summary>
        /// Param1 replaces both "%s" and "{0}" in the message, and Param2 replaces "{1}"; both
        /// default to empty strings, so a placeholder with no argument is simply removed.
        /// </summary>
        public string Param1 { get; set; }
        public string Param2 { get; set; }

        public InfoPopup(View currentFocusedView, InfoPopupType infoType, string param1 = "", string param2 = "") : base(currentFocusedView)
        {
            Logger.Start();
            // The type and parameters are assigned before CreatePopup runs, because CreatePopup
            // reads them to choose texts and fill placeholders.
            InfoType = infoType;
            Param1 = param1;
            Param2 = param2;
            CreatePopup();
        }

        /// <summary>
        /// Left empty because the constructor already builds and attaches the popup through
        /// CreatePopup.
        /// </summary>
        protected override void CreatePopupComponent()
        {
        }

        protected void CreatePopup()
        {
            // Every InfoPopupData property is recomputed from popupType on each read, so the
            // values used below follow InfoType as it is at this moment.
            var data = new InfoPopupData()
            {
                popupType = InfoType
            };

            Logger.Error($"CREATE {InfoType}/ {data.Title}/ {data.Message}/ {data.ButtonCount}");

            // For a message "Can't reach %s" with Param1 "Kitchen", MessageText becomes "Can't
            // reach Kitchen". A null resource message stays null, because ?. skips the whole
            // Replace chain. ButtonCount is 2 only for the four types that also have a second
            // label.
            infoPopup = new PopupBottom("P_PopupBasicBottom_01")
            {
                Name = "Error Popup",
                TitleText = data.Title,
                MessageText = data.Message?.Replace("%s", Param1).Replace("{0}", Param1).Replace("{1}", Param2),
                MessageOverflowOption = 3,
                ButtonCount = data.ButtonCount,
            };

            infoPopup.SetButtonText(0, data.FirstButtonText);
            // The second label is set even for one-button types, where SecondButtonText is an
            // empty string.
            infoPopup.SetButtonText(1, data.SecondButtonText);

            infoPopup.ButtonEvent += ButtonEvent;

            popupLayout.Add(infoPopup);
            popupLayout.UpdateLayout();

            // Speech covers the title, the message and only the first button's label; it is
            // stopped again when a button is selected.
            TtsService.Instance.Play(infoPopup.TitleText + ", " + infoPopup.MessageText + ", " + infoPopup.GetButtonText(0));
        }

        /// <summary>
        /// Only Selected events are handled; any other event type, such as a focus move, is ignored
        /// here.
        /// </summary>
        private void ButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            Logger.Start();

            if (e.EventType == PopupBase.EventTypes.Selected)
            {
                Logger.Info($"Clicked [{e.ButtonIndex}]");
                // Button 0 runs the type-specific action, and types without a case here just
                // close.
                if (0 == e.ButtonIndex)
                {
                    switch (InfoType)
                    {
                        case InfoPopupType.SignIn:
                            CommonUtility.LaunchSSO();
                            Logger.Info($"LaunchSSO.");
                            break;
                        case InfoPopupType.SettingsNotiOff:
                            NotificationManager.Instance.ShowNotificationSetting();
                            Logger.Info($"InfoType {InfoType} Close popup");
                            break;
                        case InfoPopupType.HubReset:
                            SettingsViewModel.GetInstance().ResetDongleAsync();
                            Logger.Info($"InfoType {InfoType} Close popup");
                            break;
                        case InfoPopupType.TermsAndCondition:
                            CommonUtility.LaunchTermsAndCondition();
                            Logger.Info($"Jump to TermsAndCondition");
                            break;
                        default:
                            Logger.Info($"InfoType {InfoType} Close popup");
                            break;
                    }
                }
                else if (1 == e.ButtonIndex)
                {
                    // Button 1, the cancel label on two-button types, only logs; the popup still
                    // closes below.
                    Logger.Info($"InfoType {InfoType} popup anyway");
                }

                // Cleanup runs for any selected button. The handler is detached before the popup
                // is disposed, then speech is stopped and the popup deactivated.
                RemoveEventHandlers();
                infoPopup.Dispose();
                TtsService.Instance.Stop();

                Deactivate();
            }
        }
        protected override void SetFocus()
        {
            // Initial focus goes to button 0, the button whose selection runs the type's action.
            infoPopup.FocusedButtonIndex = 0;
        }

        private void RemoveEventHandlers()
        {
            infoPopup.ButtonEvent -= ButtonEvent;
        }

        /// <summary>
        /// Maps an InfoPopupType to the popup's resource texts and button count; nothing is cached,
        /// so each property read switches on popupType again.
        /// </summary>
        internal class InfoPopupData
        {
            public InfoPopupType popupType { get; set; }

            public string Title
            {
                get
                {
                    switch (popupType)
                    {
                        case InfoPopupType.SignIn:
                            return SmartThingsAppResources.TextResources.Resources.COM_TV_SID_SIGN_IN;
                        case InfoPopupType.ControlOnlyPermission:
                            return SmartThingsAppResources.TextResources.Resources.DREAM_GCA_PHEADER_CANT_USE_THIS_FEATURE;
                        case InfoPopupType.CouldNotLocateDevice:
                            return SmartThingsAppResources.TextResources.Resources.DREAM_SACE_HEADER_COULDNT_LOCATE_YOUR_DEVICE;
                        case InfoPopupType.SettingsNotiOff:
                            return SmartThingsAppResources.TextResources.Resources.COM_TV_NOTIFICATIONS_KR_VOICE;
                        case InfoPopupType.HubSetupLater:
                            return SmartThingsAppResources.TextResources.Resources.COM_SID_LATER;
                        case InfoPopupType.HubReset:
                            // The reset title has its {0} filled with the text returned by
                            // SettingsUtil.GetSTDongleText.
                            return SmartThingsAppResources.TextResources.Resources.TV_SID_ST_MIX_CBAUG_RESET?.Replace("{0}", SettingsUtil.GetSTDongleText());
                        case InfoPopupType.MicrophoneTurendOff:
                            return SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CCAUG_SOUND_SENSOR;
                        case InfoPopupType.TermsAndCondition:
                            return SmartThingsAppResources.TextResources.Resources.COM_TV_TERMS_AND_CONDITIONS;
                        // Any type without its own case, such as an unlisted value, gets a generic
                        // error title.
                        default:
                            return SmartThingsAppResources.TextResources.Resources.COM_SID_ERROR_KR_ERROR;
                    }
                }
            }

            public string Message
            {
                get
                {
                    switch (popupType)
                    {
                        case InfoPopupType.SignIn:
                            return SmartThingsAppResources.TextResources.Resources.TV_SID_VC_CCAUG_NEDD_SIGN_IN_ACCOUNT_FATURE;
                        case InfoPopupType.ControlOnlyPermission:
                            return SmartThingsAppResources.TextResources.Resources.DREAM_SAC_BODY_TO_DO_THIS_YOU_FIRST_NEED_TO_GET_ACCESS_FROM_THE_OWNER_OF_THIS_LOCATION;
                        case InfoPopupType.CouldNotLocateDevice:
                            // The literal four-character sequence backslash-n-backslash-n in the
                            // resource is replaced with one real newline. Its %s is filled later
                            // with Param1 in CreatePopup.
                            return SmartThingsAppResources.TextResources.Resources.DREAM_SACE_BODY_YOUR_DEVICE_WASNT_LOCATED_BECAUSE_YOU_ONLY_HAVE_CONTROL_PERMISSION_FOR_PS_N_NSELECT_ANOTHER_LOCATION_OR_ADD_YOUR_OWN_NEW_LOCATION_AND_THEN_SELECT_THAT?.Replace("\\n\\n","\n");
                        case InfoPopupType.SettingsNotiOff:
                            return SmartThingsAppResources.TextResources.Resources.TV_SID_GARVOTIX_GARVOTIX_NOTI_SET_NOTI_MSG;
                        case InfoPopupType.HubSetupLater:
                            return SmartThingsAppResources.TextResources.Resources.TV_SID_ST_MIX_CBAUG_CAN_SET_UP_LATER_AT;
                        case InfoPopupType.HubReset:
                            return SettingsUtil.GetRepDeviceTextResource("SID_ST_MIX_CCMAY_USED_ON_ANOTHER_RESET_CANNOT_CONNECT_DEVICES");
                        case InfoPopupType.MicrophoneTurendOff:
                            return SmartThingsAppResources.TextResources.Resources.TV_SD_RNS_MIX_CBNOV_MICROPHONE_TURNED_OFF_NOT_AVAIL;
                        case InfoPopupType.TermsAndCondition:
                            return SmartThingsAppResources.TextResources.Resources.COM_TV_SID_AGREE_TERMS_CONDITIONS_FEATURE_NOW;
                        default:
                            // Any type without its own case gets the not-connected-to-internet
                            // message.
                            return SmartThingsAppResources.TextResources.Resources.TV_SID_CHANNEL_MIX_NOT_CONNECTED_INTERNET_FEATURE_KR_SMARTHINGS;
                    }
                }
            }
            public string FirstButtonText
            {
                get
                {
                    // Only SignIn and TermsAndCondition get a distinct first label. Every other
                    // type shows OK, including SettingsNotiOff and HubReset, whose explicit cases
                    // return the same text as the default.
                    switch (popupType)
                    {
                        case InfoPopupType.SignIn:
                            return SmartThingsAppResources.TextResources.Resources.COM_TV_SID_SIGN_IN;
                        case InfoPopupType.SettingsNotiOff:
                            return SmartThingsAppResources.TextResources.Resources.COM_SID_OK;
                        case InfoPopupType.HubReset:
                            return SmartThingsAppResources.TextResources.Resources.COM_SID_OK;
                        case InfoPopupType.TermsAndCondition:
                            return SmartThingsAppResources.TextResources.Resources.COM_STR_SETUP;
                        default:
                            return SmartThingsAppResources.TextResources.Resources.COM_SID_OK;
                    }
                }
            }

            public string SecondButtonText
            {
                get
                {
                    switch (popupType)
                    {
                        case InfoPopupType.SignIn:
                            return SmartThingsAppResources.TextResources.Resources.COM_SID_CANCEL_ABBR_6;
                        case InfoPopupType.SettingsNotiOff:
                            return SmartThingsAppResources.TextResources.Resources.COM_SID_CANCEL_ABBR_6;
                        case InfoPopupType.HubReset:
                            return SmartThingsAppResources.TextResources.Resources.COM_SID_CANCEL_ABBR_6;
                        case InfoPopupType.TermsAndCondition:
                            return SmartThingsAppResources.TextResources.Resources.COM_SID_CANCEL_ABBR_6;
                        default:
                            // One-button types get an empty second label.
                            return string.Empty;
                    }
                }
            }

            public int ButtonCount
            {
                get
                {
                    // Returns 2 for exactly SignIn, SettingsNotiOff, HubReset and
                    // TermsAndCondition, the same types that have a non-empty SecondButtonText;
                    // every other type gets 1.
                    switch (popupType)
                    {
                        case InfoPopupType.SignIn:
                            return 2;
                        case InfoPopupType.SettingsNotiOff:
                            return 2;
                        case InfoPopupType.HubReset:
                            return 2;
                        case InfoPopupType.TermsAndCondition:
                            return 2;
                        default:
                            return 1;
                    }
                }
            }
        }
    }
}
