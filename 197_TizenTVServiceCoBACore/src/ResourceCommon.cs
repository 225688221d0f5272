/*
 * Turns a ResourceCommon.TextType value into display text for picture modes, common dialog
 * buttons, terms prompts, list-removal confirmations, network status messages and setup guidance.
 * Text is a single switch. Nearly every case asks ResourceHelper.Text for a resource key, so the
 * string follows the menu language at the moment of the call and is not cached here. One case
 * returns a fixed literal, and one formats its resource with a fixed product name.
 */
namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Resource common
    /// </summary>
    internal class ResourceCommon
    {
        /// <summary>
        /// Every member has a matching case in Text, so a new member added without a case gets the
        /// fallback string. Some members, such as COM_SID_UPDATE, share the name of the key they
        /// fetch, while others have unrelated names, so read the case to find the key.
        /// </summary>
        public enum TextType
        {
            Dynamic,
            Standard,
            Natural,
            Movie,
            Game,
            HdrPlus,
            FilmMaker,
            Intelligent,
            RetailBright,
            RetailDark,
            Unknown,
            Error,
            TroubleShoot,
            Cancel,
            Information,
            DrmWarning,
            Ok,
            TermAndPolish,
            AgreeTerms,
            NoLongerAvailableMix,
            ConfirmDelete,
            Yes,
            No,
            UpdateingTryAgain,
            COM_SID_UPDATE,
            COM_SID_TERMS_AND_CONDITIONS_UPDATED_OK_FESURES_SERVICE,
            TV_SID_EDEN_1_TERM_BEEN_UPDATED,
            TV_SID_EDEN_MIX_TERMS_UPDATED,
            ClearAll,
            Remove,
            PopupRemove,
            RemoveMessage,
            RemoveAllTitle,
            RemoveAllMessage,
            ChannelSeparatorDash,
            ChannelSeparatorDot,
            NetworkError,
            UnableConnectNW,
            Connect,
            NoWifiConnection,
            ConectWifi,
            NoNetworkConnection,
            NoNetworkSettings,
            WIFIConnecting,
            Connected,
            Eco,
            CanUseSmartFeatures,
            ContentSmartHub,
            ContentSmartHub_CN,
            AppAvailMsg,
            GetServicesFeatures,
            ByAgreeingCanDoThings,
            StartSetup

        }

        /// <summary>
        /// Returns the resource string for the type. A value outside the enum yields "Wrong Type:"
        /// plus the value's text; for example, (TextType)999 gives "Wrong Type:999", because
        /// Enum.ToString prints the number for an undefined value.
        /// </summary>
        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.FilmMaker:
                    // This mode name is a fixed literal and is not localized, so it reads the same
                    // in every menu language.
                    return "FILMMAKER MODE";

                case TextType.Intelligent:
                    return ResourceHelper.Text("TV_SID_SETTINGS_ADAPTIVE_PIC");

                case TextType.RetailBright:
                    return ResourceHelper.Text("TV_SID_SETTINGS_RETAILE_BRIGHT");

                case TextType.RetailDark:
                    return ResourceHelper.Text("TV_SID_SETTINGS_RETAILE_DARK");

                case TextType.Dynamic:
                    return ResourceHelper.Text("COM_SID_DYNAMIC");

                case TextType.Standard:
                    return ResourceHelper.Text("COM_SID_STANDARD_KR_PICTURE_MALEID");

                case TextType.Natural:
                    return ResourceHelper.Text("COM_SID_NATURAL");

                case TextType.Movie:
                    return ResourceHelper.Text("COM_SID_MOVIE");

                case TextType.Game:
                    return ResourceHelper.Text("COM_SID_GAME");

                case TextType.HdrPlus:
                    return ResourceHelper.Text("TV_SID_HDR_PLUS");

                case TextType.Unknown:
                    return ResourceHelper.Text("SID_UNKNOWN");

                case TextType.Error:
                    return ResourceHelper.Text("COM_SID_ERROR");

                case TextType.TroubleShoot:
                    return ResourceHelper.Text("TV_SID_TROUBLESHOOT");

                // Cancel and Ok below use the same keys as BtnCancel and BtnOk in
                // ResourceBaseComponent, so both classes show identical text for them.
                case TextType.Cancel:
                    return ResourceHelper.Text("UID_CANCEL");

                case TextType.Information:
                    return ResourceHelper.Text("TV_SID_EDEN_INFORMATION_SINGULAR");

                case TextType.DrmWarning:
                    // The fetched resource is used as a format string, with "Smart Hub" placed in
                    // its {0} slot; if the resource has no placeholder, the name simply does not
                    // appear.
                    return string.Format(ResourceHelper.Text("TV_SID_EDEN_MIX_UPDATING_WAIT_UNTIL"), "Smart Hub");

                case TextType.Ok:
                    return ResourceHelper.Text("COM_SID_OK");

                case TextType.TermAndPolish:
                    return ResourceHelper.Text("COM_TV_TERMS_AND_CONDITIONS");

                case TextType.AgreeTerms:
                    return ResourceHelper.Text("TV_SID_AGREE_TERMS_CONDITIONS_FEATURE_NOW");

                case TextType.NoLongerAvailableMix:
                    return ResourceHelper.Text("TV_SID_MIX_TERMINATED_NO_LONGER_AVAIL");

                case TextType.ConfirmDelete:
                    return ResourceHelper.Text("COM_TV_SID_DO_YOU_WANT_TO_DELETE_THE_SELECTED_ITEMS");

                case TextType.Yes:
                    return ResourceHelper.Text("COM_TV_SID_YES");

                case TextType.No:
                    return ResourceHelper.Text("COM_TV_SID_NO");

                case TextType.UpdateingTryAgain:
                    return ResourceHelper.Text("COM_TV_SID_SMART_HUB_UPDATED_TRY_AGAIN_LATER_KR_SMARTHUB");

                case TextType.COM_SID_UPDATE:
                    return ResourceHelper.Text("COM_SID_UPDATE");

                // Because these member names equal their keys, this case and the next two pass the
                // member name straight through as the key.
                case TextType.COM_SID_TERMS_AND_CONDITIONS_UPDATED_OK_FESURES_SERVICE:
                    return ResourceHelper.Text("COM_SID_TERMS_AND_CONDITIONS_UPDATED_OK_FESURES_SERVICE");

                case TextType.TV_SID_EDEN_1_TERM_BEEN_UPDATED:
                    return ResourceHelper.Text("TV_SID_EDEN_1_TERM_BEEN_UPDATED");

                case TextType.TV_SID_EDEN_MIX_TERMS_UPDATED:
                    return ResourceHelper.Text("TV_SID_EDEN_MIX_TERMS_UPDATED");

                case TextType.ClearAll:
                    return ResourceHelper.Text("COM_IDWS_MOIP_CLEAR_ALL");

                case TextType.Remove:
                    // Remove and PopupRemove fetch different keys. Remove matches
                    // ResourceBaseComponent's MenuRemove, and PopupRemove matches its BtnRemove
                    // and its RemoveTile title.
                    return ResourceHelper.Text("IDWS_MOIP_SKYPE_REMOVE_KR_LIST");

                case TextType.PopupRemove:
                    return ResourceHelper.Text("UID_REMOVE");

                case TextType.RemoveMessage:
                    return ResourceHelper.Text("TV_SID_MIX_REMOVE_FROM_THIS_LIST_KR_16");

                case TextType.RemoveAllTitle:
                    return ResourceHelper.Text("COM_IDS_3D_DELETE_ALL_FILE_V2");

                case TextType.RemoveAllMessage:
                    return ResourceHelper.Text("COM_TV_SID_DO_YOU_WANT_TO_REMOVE_ALL_ITEMS_FROM_THIS_LIST");

                case TextType.ChannelSeparatorDash:
                    // Both separator entries fetch resource keys, not literal characters, so the
                    // returned separator depends on the language resources.
                    return ResourceHelper.Text("TV_SID_DASH_TTS");

                case TextType.ChannelSeparatorDot:
                    return ResourceHelper.Text("TV_SID_DOT_TTS");

                case TextType.NetworkError:
                    return ResourceHelper.Text("TV_SID_FRAMETV_NETWORK_ERROR");

                case TextType.UnableConnectNW:
                    return ResourceHelper.Text("TV_SID_CBJAN_UNABLE_CONNECT_NW_TROUBLESHOOT_CONNECTION");

                case TextType.Connect:
                    return ResourceHelper.Text("COM_TV_SID_CONNECT");

                case TextType.NoWifiConnection:
                    return ResourceHelper.Text("TV_SID_CBJAN_NO_WIFI_CONNECTION");

                case TextType.ConectWifi:
                    return ResourceHelper.Text("COM_SID_TV_CONNECT_WIFI_CONNECTION_CONNECT_WIFI_NETWORK_KR_PRINCIPLE");

                case TextType.NoNetworkConnection:
                    return ResourceHelper.Text("TV_SID_PRINCIPLE_CBJAN_NO_NETWORK_CONNECTION");

                case TextType.NoNetworkSettings:
                    return ResourceHelper.Text("TV_SID_NW_NO_NETWORK_CONNECTION_SETTINGS");

                case TextType.WIFIConnecting:
                    return ResourceHelper.Text("TV_SID_CBJAN_CONNECTING_WIFI_NW");

                case TextType.Connected:
                    return ResourceHelper.Text("TV_SID_CONNECTED_POINT");

                case TextType.Eco:
                    return ResourceHelper.Text("COM_SID_PIC_CCDEC_ECO");

                case TextType.CanUseSmartFeatures:
                    return ResourceHelper.Text("TV_SID_ACCOUNT_CDMAR_USE_SMART_FEATURES_CHOOSING_SETTINGS");

                case TextType.ContentSmartHub:
                    return ResourceHelper.Text("COM_SID_OOBE_CDMAR_GUIDE_MSG_SMART_HUB_SETUP_PAGE");

                case TextType.AppAvailMsg:
                    return ResourceHelper.Text("TV_SID_ACCOUNT_CDAPR_APP_AVAIL_CHANGE_DEPENDING_ON_COUNTRY_REGION_MSG");

                case TextType.GetServicesFeatures:
                    return ResourceHelper.Text("COM_SID_OOBE_CDMAR_GET_VARIETY_SERVICE_QUAVILOR_ACCOUNT");

                case TextType.ByAgreeingCanDoThings:
                    return ResourceHelper.Text("TV_SID_HOME_CBOCT_AGREEING_TNC_DO_THINGS_LIKE");

                case TextType.StartSetup:
                    return ResourceHelper.Text("COM_SID_OOBE_CDMAR_START_SETUP");

                case TextType.ContentSmartHub_CN:
                    // The _CN variant is a separate key chosen only by the caller passing
                    // ContentSmartHub_CN; Text does no region check of its own.
                    return ResourceHelper.Text("TV_SID_CHI_HOME_CDJUN_GUIDE_MSG_HOME_ACCOUNT");

                default:
                    // Reached only for values outside the enum, since every defined member has a
                    // case above.
                    return "Wrong Type:" + type.ToString();
            }
        }
    }
}
