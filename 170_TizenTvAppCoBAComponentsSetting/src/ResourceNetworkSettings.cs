/*
 * Builds the data that a network-status preview tile needs, plus the localized strings its dialogs
 * show. ResourceNetwork.Text turns a TextType into a localized string through
 * ResourceSettingHelper.Text. ResourceNetwork.Data fills a new ResourcePreview for a UIType and
 * returns it as JSON text, using Newtonsoft.Json. ResourcePreview inherits the display fields of
 * ResourceCommon, and its constructor supplies the type tag, the two background icons and a
 * PreviewExtention with dim, animation and loading settings, so Data only sets the per-state
 * title, subtitle and icons. Both enums also carry alias names equal to earlier members, so the
 * switches handle an alias exactly like the member it points to.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Resource for default Network Settings.
    /// </summary>
    public class ResourceCommon
    {
        /// <summary>
        /// title of resource.
        /// </summary>
        public string title = null;
        /// <summary>
        /// subtitle of resource.
        /// </summary>
        public string subtitle = null;
        /// <summary>
        /// focused_icon of resource.
        /// </summary>
        public string focused_icon = null;
        /// <summary>
        /// unfocused_icon of resource.
        /// </summary>
        public string unfocused_icon = null;
        /// <summary>
        /// focused_bg_icon of resource.
        /// </summary>
        public string focused_bg_icon = null;
        /// <summary>
        /// unfocused_bg_icon of resource.
        /// </summary>
        public string unfocused_bg_icon = null;
        /// <summary>
        /// type of resource.
        /// </summary>
        public string type = null;
        /// <summary>
        /// separator of item.
        /// </summary>
        public bool item_separator = false;

    }
    /// <summary>
    /// Resource for default Network Settings.
    /// </summary>
    public sealed class ResourcePreview : ResourceCommon // SettingPreview 전용.
    {
        /// <summary>
        /// Constructor for Resource SettingPreview.
        /// </summary>
        public ResourcePreview()
        {
            // The extension field has no initializer, so it must be created here before the next
            // lines write to it; without this the Tizen Lite branch would throw a
            // NullReferenceException and the serialized preview would carry a null extension.
            extension = new PreviewExtention();
            // The platform flag is read on each construction; on other platforms animation_support
            // keeps its initializer value of true.
            if (FSSystemProperty.IsTizenLite == true)
            {
                extension.animation_support = false;
            }
            // Data never overwrites this tag, so every JSON string Data returns has type
            // "SettingPreview".
            type = "SettingPreview";
            // RESOURCE_PATH already ends with "/shared/res/", so appending the relative path gives
            // the image path directly; the first read of RESOURCE_PATH also resolves and caches
            // the resource package location.
            focused_bg_icon = ResourceSettingHelper.RESOURCE_PATH + "Resource/settings/eden_funtion_icon_bg_f.png";
            // Unlike the state icons set in Data, both background images are fixed here and so are
            // the same for every UIType.
            unfocused_bg_icon = ResourceSettingHelper.RESOURCE_PATH + "Resource/settings/icon_circle_bg.png";
        }

        /// <summary>
        /// extension of Resource SettingPreview.
        /// </summary>

        public PreviewExtention extension;

        /// <summary>
        /// Class definition for Resource for SettingPreview.
        /// </summary>
        public sealed class PreviewExtention
        {
            /// <summary>
            /// dimFlag.
            /// </summary>
            public bool dim = false;
            /// <summary>
            /// animation_support.
            /// </summary>
            public bool animation_support = true;
            /// <summary>
            /// focused_icon_animation_count.
            /// </summary>
            public int focused_icon_animation_count = 30; //default is 30.
            /// <summary>
            /// focused_icon_animation_start_index.
            /// </summary>
            public int focused_icon_animation_start_index = 1;//default is 1.
            /// <summary>
            /// end.
            /// </summary>
            public int focused_icon_animation_end_index = 30;
            /// <summary>
            /// unfocused_icon_index.
            /// </summary>
            public int unfocused_icon_index = 0;
            /// <summary>
            /// flag_loading.
            /// </summary>
            public bool flag_loading = false;
            /// <summary>
            /// loading_icon.
            /// </summary>
            public string loading_icon = null;
            /// <summary>
            /// loading_icon_animation_count.
            /// </summary>
            public int loading_icon_animation_count = 36;
        }
    }

    /// <summary>
    /// Resource for network preview.
    /// </summary>
    public sealed class ResourceNetwork
    {
        /// <summary>
        /// getting text for this resource
        /// </summary>
        /// <param name="type">text type</param>
        /// <returns>string for that type</returns>
        public static string Text(TextType type)
        {
            // Because aliases share values with members, type.ToString() may print a different
            // name than the one the caller wrote, e.g. passing TEXT_YES can log YesButton.
            FSLogger.Debug("devuser type: " + type.ToString());
            // Each of the thirteen named TextType values has its own case, and every alias lands
            // on the case of the member it equals, e.g. TEXT_CANCEL and TV_SID_CANCE4 both reach
            // CancelButton.
            switch (type)
            {
                case TextType.NetworkSetting:
                    // ResourceSettingHelper.Text throws when the key has no non-empty string for
                    // the current menu language, so this method can throw for a known type instead
                    // of returning an empty string.
                    return ResourceSettingHelper.Text("COM_TV_SID_NETWORK_SETTINGS"); 
                case TextType.NetworkStatus:
                    return ResourceSettingHelper.Text("COM_TV_SID_NETWORK_STATUS");
                case TextType.YesButton:  // b버튼 "예"
                    return ResourceSettingHelper.Text("COM_SID_YES");
                case TextType.NoButton:  // b버튼 "아니오"
                    return ResourceSettingHelper.Text("COM_SID_NO");
                case TextType.ConnectButton:  // c버튼 "연결"
                    return ResourceSettingHelper.Text("COM_TV_SID_CONNECT");
                case TextType.CancelButton:  // c버튼 "취소"
                    return ResourceSettingHelper.Text("COM_SID_CANCEL");
                case TextType.NoNetworkTitle:
                    return ResourceSettingHelper.Text("TV_SID_PRINCIPLE_CBJAN_NO_NETWORK_CONNECTION");
                case TextType.NoNetworkContent:
                    return ResourceSettingHelper.Text("TV_SID_NW_NO_NETWORK_CONNECTION_SETTINGS");
                case TextType.WiFiTitle:
                    // WiFiTitle uses the same key that Data uses for the Wi-Fi preview title, so
                    // the dialog heading and the tile title show the same text.
                    return ResourceSettingHelper.Text("COM_WI_FI");
                case TextType.WiFiPopupContent:
                    return ResourceSettingHelper.Text("TV_SID_PRINCIPLE_CBJAN_SOME_FEATURE_NOT_AVAIL_TURN_OFF");
                case TextType.FunctionNotAvailable:
                    return ResourceSettingHelper.Text("COM_TV_SID_THIS_FUNCTION_ISNT_AVAILABLE");
                case TextType.TroubleShoot:  // trouble Shoot
                    return ResourceSettingHelper.Text("COM_TV_SID_TROUBLESHOOT");
                case TextType.EURegulationMessage:
                    return ResourceSettingHelper.Text("TV_SID_CHANGING_FEATURE_INCREASE_POWER");
                // Reached only for values outside the named members, such as (TextType)99 cast
                // from an integer; this branch returns an empty string without doing any lookup.
                default:
                    FSLogger.Debug("Wrong type !!! : " + type.ToString());
                    return "";
            }
        }

        /// <summary>
        /// getting data for this resource
        /// </summary>
        /// <param name="type">UIType</param>
        /// <param name="flagDim">flag for UI</param>
        /// <param name="strAPName">name of AP</param>
        /// <returns>string for that type</returns>
        public static string Data(UIType type, bool flagDim, string strAPName)
        {
            // A new preview is built on each call, so the constructor defaults are already in
            // place and no state carries over between calls.
            ResourcePreview _ResourceSettingPreview = new ResourcePreview();
            // dim is set before the switch so it applies to every UIType; when the default branch
            // returns early, this value is simply discarded with the object.
            _ResourceSettingPreview.extension.dim = flagDim;
            // Each of the seventeen named UIType values has a case, and aliases such as PLUG or
            // ERROR reach the case of the member they equal. In every case the focused and
            // unfocused icon are the same file, resolved under PACKAGE_ID through GetResourcePath.
            switch (type)
            {
                case UIType.ConnectedCellular:
                    // Cellular and wired states use fixed localized subtitles, while most Wi-Fi
                    // states show strAPName instead, so strAPName is ignored in this case.
                    _ResourceSettingPreview.title = ResourceSettingHelper.Text("COM_SID_CELLULAR"); 
                    _ResourceSettingPreview.subtitle = ResourceSettingHelper.Text("COM_SID_CONNECTED_FEMALEID");
                    _ResourceSettingPreview.focused_icon = ResourceSettingHelper.GetResourcePath("/42_network_3G Dongle.json");
                    _ResourceSettingPreview.unfocused_icon = ResourceSettingHelper.GetResourcePath("/42_network_3G Dongle.json");
                    break;
                case UIType.ConnectedWifiVeryWeak:
                    _ResourceSettingPreview.title = ResourceSettingHelper.Text("COM_WI_FI"); 
                    // The access-point name goes into the JSON as given; a null strAPName becomes
                    // a null subtitle, since Newtonsoft.Json writes null fields by default.
                    _ResourceSettingPreview.subtitle = strAPName;
                    // The five connected Wi-Fi cases differ only in the icon: one file per signal
                    // level, from Level0 for very weak up to Level4 for very strong.
                    _ResourceSettingPreview.focused_icon = ResourceSettingHelper.GetResourcePath("/31_network_Connected Level0.json");
                    _ResourceSettingPreview.unfocused_icon = ResourceSettingHelper.GetResourcePath("/31_network_Connected Level0.json");
                    break;
                case UIType.ConnectedWifiWeak:
                    _ResourceSettingPreview.title = ResourceSettingHelper.Text("COM_WI_FI");
                    _ResourceSettingPreview.subtitle = strAPName;
                    _ResourceSettingPreview.focused_icon = ResourceSettingHelper.GetResourcePath("/32_network_Connected Level1.json");
                    _ResourceSettingPreview.unfocused_icon = ResourceSettingHelper.GetResourcePath("/32_network_Connected Level1.json");
                    break;
                case UIType.ConnectedWifiMedium:
                    _ResourceSettingPreview.title = ResourceSettingHelper.Text("COM_WI_FI");
                    _ResourceSettingPreview.subtitle = strAPName;
                    _ResourceSettingPreview.focused_icon = ResourceSettingHelper.GetResourcePath("/33_network_Connected Level2.json"); 
                    _ResourceSettingPreview.unfocused_icon = ResourceSettingHelper.GetResourcePath("/33_network_Connected Level2.json");
                    break;
                case UIType.ConnectedWifiStrong:
                    _ResourceSettingPreview.title = ResourceSettingHelper.Text("COM_WI_FI");
                    _ResourceSettingPreview.subtitle = strAPName;
                    _ResourceSettingPreview.focused_icon = ResourceSettingHelper.GetResourcePath("/34_network_Connected Level3.json");
                    _ResourceSettingPreview.unfocused_icon = ResourceSettingHelper.GetResourcePath("/34_network_Connected Level3.json");
                    break;
                case UIType.ConnectedWifiVeryStrong:
                    _ResourceSettingPreview.title = ResourceSettingHelper.Text("COM_WI_FI");
                    _ResourceSettingPreview.subtitle = strAPName;
                    _ResourceSettingPreview.focused_icon = ResourceSettingHelper.GetResourcePath("/35_network_Connected Level4.json");
                    _ResourceSettingPreview.unfocused_icon = ResourceSettingHelper.GetResourcePath("/35_network_Connected Level4.json");
                    break;
                // The two wired cases share the LAN title and differ in subtitle and icon,
                // connected versus no access.
                case UIType.ConnectedWire:
                    _ResourceSettingPreview.title = ResourceSettingHelper.Text("TV_SID_NWSETTINGS_CCDEC_LAN");
                    _ResourceSettingPreview.subtitle = ResourceSettingHelper.Text("COM_SID_CONNECTED_FEMALEID");
                    _ResourceSettingPreview.focused_icon = ResourceSettingHelper.GetResourcePath("/43_lan_Connected.json");
                    _ResourceSettingPreview.unfocused_icon = ResourceSettingHelper.GetResourcePath("/43_lan_Connected.json");
                    break;
                case UIType.ConnectedNoAccessWire:
                    _ResourceSettingPreview.title = ResourceSettingHelper.Text("TV_SID_NWSETTINGS_CCDEC_LAN");
                    _ResourceSettingPreview.subtitle = ResourceSettingHelper.Text("TV_SID_NO_ACCESS");
                    _ResourceSettingPreview.focused_icon = ResourceSettingHelper.GetResourcePath("/44_lan_No Access.json");
                    _ResourceSettingPreview.unfocused_icon = ResourceSettingHelper.GetResourcePath("/44_lan_No Access.json");
                    break;
                // Checking sets no title, so title keeps its null default and is written as null
                // in the JSON; the subtitle comes from the TV_SID_CONNECTING_DOT key.
                case UIType.Checking:
                    _ResourceSettingPreview.subtitle = ResourceSettingHelper.Text("TV_SID_CONNECTING_DOT");
                    _ResourceSettingPreview.focused_icon = ResourceSettingHelper.GetResourcePath("/143_wifi_connecting.json");
                    _ResourceSettingPreview.unfocused_icon = ResourceSettingHelper.GetResourcePath("/143_wifi_connecting.json");
                    break;
                // DisconnectedNormal and DisconnectedWifiNoSignal share the disconnected icon and
                // differ only in text: a generic network title with a disconnected subtitle here,
                // and the Wi-Fi title with the access-point name in the next case.
                case UIType.DisconnectedNormal:
                    _ResourceSettingPreview.title = ResourceSettingHelper.Text("COM_SID_NETWORK");
                    _ResourceSettingPreview.subtitle = ResourceSettingHelper.Text("COM_TV_SID_DISCONNECTED");
                    _ResourceSettingPreview.focused_icon = ResourceSettingHelper.GetResourcePath("/36_network_Disconnected.json");
                    _ResourceSettingPreview.unfocused_icon = ResourceSettingHelper.GetResourcePath("/36_network_Disconnected.json");
                    break;
                case UIType.DisconnectedWifiNoSignal:
                    _ResourceSettingPreview.title = ResourceSettingHelper.Text("COM_WI_FI");
                    _ResourceSettingPreview.subtitle = strAPName;
                    _ResourceSettingPreview.focused_icon = ResourceSettingHelper.GetResourcePath("/36_network_Disconnected.json");
                    _ResourceSettingPreview.unfocused_icon = ResourceSettingHelper.GetResourcePath("/36_network_Disconnected.json");
                    break;
                // The five no-access Wi-Fi cases mirror the connected ones with a separate icon
                // set, again one file per level from Level0 to Level4.
                case UIType.DisconnectedWifiVeryWeak:
                    _ResourceSettingPreview.title = ResourceSettingHelper.Text("COM_WI_FI");
                    _ResourceSettingPreview.subtitle = strAPName;
                    _ResourceSettingPreview.focused_icon = ResourceSettingHelper.GetResourcePath("/37_network_NoAccss Level0.json");
                    _ResourceSettingPreview.unfocused_icon = ResourceSettingHelper.GetResourcePath("/37_network_NoAccss Level0.json");
                    break;
                case UIType.DisconnectedWifiWeak:
                    _ResourceSettingPreview.title = ResourceSettingHelper.Text("COM_WI_FI");
                    _ResourceSettingPreview.subtitle = strAPName;
                    _ResourceSettingPreview.focused_icon = ResourceSettingHelper.GetResourcePath("/38_network_NoAccess Level1.json");
                    _ResourceSettingPreview.unfocused_icon = ResourceSettingHelper.GetResourcePath("/38_network_NoAccess Level1.json");
                    break;
                case UIType.DisconnectedWifiMedium:
                    _ResourceSettingPreview.title = ResourceSettingHelper.Text("COM_WI_FI");
                    _ResourceSettingPreview.subtitle = strAPName;
                    _ResourceSettingPreview.focused_icon = ResourceSettingHelper.GetResourcePath("/39_network_NoAccess Level2.json");
                    _ResourceSettingPreview.unfocused_icon = ResourceSettingHelper.GetResourcePath("/39_network_NoAccess Level2.json");
                    break;
                case UIType.DisconnectedWifiStrong:
                    _ResourceSettingPreview.title = ResourceSettingHelper.Text("COM_WI_FI");
                    _ResourceSettingPreview.subtitle = strAPName;
                    _ResourceSettingPreview.focused_icon = ResourceSettingHelper.GetResourcePath("/40_network_NoAccess Level3.json");
                    _ResourceSettingPreview.unfocused_icon = ResourceSettingHelper.GetResourcePath("/40_network_NoAccess Level3.json");
                    break;
                case UIType.DisconnectedWifiVeryStrong:
                    _ResourceSettingPreview.title = ResourceSettingHelper.Text("COM_WI_FI");
                    _ResourceSettingPreview.subtitle = strAPName;
                    _ResourceSettingPreview.focused_icon = ResourceSettingHelper.GetResourcePath("/41_network_NoAccess Level4.json");
                    _ResourceSettingPreview.unfocused_icon = ResourceSettingHelper.GetResourcePath("/41_network_NoAccess Level4.json");
                    break;
                // Wi-Fi off ignores strAPName and shows a fixed localized off subtitle.
                case UIType.WiFiOFF:
                    _ResourceSettingPreview.title = ResourceSettingHelper.Text("COM_WI_FI");
                    _ResourceSettingPreview.subtitle = ResourceSettingHelper.Text("SID_OFF");
                    _ResourceSettingPreview.focused_icon = ResourceSettingHelper.GetResourcePath("/140_wifi_Off.json");
                    _ResourceSettingPreview.unfocused_icon = ResourceSettingHelper.GetResourcePath("/140_wifi_Off.json");
                    break;
                // Reached only for integers cast to UIType outside the named values, e.g.
                // (UIType)50; the caller then gets an empty string instead of JSON and has to
                // handle that.
                default:
                    FSLogger.Debug("[CobaNS] Wrong type !!! : " + type.ToString());
                    return "";
            }

            // Newtonsoft.Json writes the public fields of the preview and its nested extension,
            // using the field names as they stand as JSON keys (title, focused_icon, extension.dim
            // and so on), so renaming a field changes the JSON.
            return JsonConvert.SerializeObject(_ResourceSettingPreview);
        }

        /// <summary>
        /// getting type of network UI
        /// </summary>
        public enum UIType
        {
            /// <summary>
            /// checking
            /// </summary>
            Checking,
            /// <summary>
            /// Connected Cellular
            /// </summary>
            ConnectedCellular,
            /// <summary>
            /// Connected wifi medium
            /// </summary>
            ConnectedWifiMedium,
            /// <summary>
            /// Connected wifi strong
            /// </summary>
            ConnectedWifiStrong,
            /// <summary>
            /// Connected wifi very strong
            /// </summary>
            ConnectedWifiVeryStrong,
            /// <summary>
            /// Connected wifi very weak
            /// </summary>
            ConnectedWifiVeryWeak,
            /// <summary>
            /// Connected wifi weak
            /// </summary>
            ConnectedWifiWeak,
            /// <summary>
            /// Connected wire
            /// </summary>
            ConnectedWire,
            /// <summary>
            /// Connected wire no access
            /// </summary>
            ConnectedNoAccessWire,
            /// <summary>
            /// disconnected sNormal
            /// </summary>
            DisconnectedNormal,
            /// <summary>
            /// disconnected wifi medium
            /// </summary>
            DisconnectedWifiMedium,
            /// <summary>
            /// disconnected wifi no signal
            /// </summary>
            DisconnectedWifiNoSignal,
            /// <summary>
            /// disconnected wifi strong
            /// </summary>
            DisconnectedWifiStrong,
            /// <summary>
            /// disconnected wifi very strong
            /// </summary>
            DisconnectedWifiVeryStrong,
            /// <summary>
            /// disconnected wifi very weak
            /// </summary>
            DisconnectedWifiVeryWeak,
            /// <summary>
            /// disconnected wifi weak
            /// </summary>
            DisconnectedWifiWeak,
            /// <summary>
            /// wifi off
            /// </summary>
            WiFiOFF,

            // The names the network-setting component (021) gives these.
            INITIALIZING = Checking,
            /// <summary>
            /// Each alias takes the value of the member on its right, so Data cannot tell PLUG from
            /// ConnectedWire; e.g. Data(UIType.PLUG, false, null) returns the wired connected JSON.
            /// Values of the named members are assigned by position, so inserting a member shifts
            /// the numbers of later members and of their aliases alike.
            /// </summary>
            PLUG = ConnectedWire,
            NOACCESS = ConnectedNoAccessWire,
            CELLULAR = ConnectedCellular,
            DISCONNECTED = DisconnectedNormal,
            WIFI_OFF = WiFiOFF,
            WiFiOnOff = WiFiOFF,
            ERROR = DisconnectedWifiNoSignal,
            WiFiStatus_NoSignal_InternalFailure_NoAccess = DisconnectedWifiNoSignal,
            /// <summary>
            /// Data follows only the value, so each of these level aliases gets the icon and text
            /// of the member it is set to, e.g. WEAK_CONNECT yields the ConnectedWifiWeak output.
            /// </summary>
            WEAK_DISCONNECT = ConnectedWifiVeryWeak,
            WEAK_CONNECT = ConnectedWifiWeak,
            MID_DISCONNECT = ConnectedWifiMedium,
            HIGH_DISCONNECT = ConnectedWifiStrong,
            STRONG_DISCONNECT = ConnectedWifiVeryStrong,
            VERY_WEAK_CONNECT = DisconnectedWifiVeryWeak,
            WEAK_CONNECT_NOPING = DisconnectedWifiWeak,
            MID_CONNECT = DisconnectedWifiMedium,
            HIGH_CONNECT = DisconnectedWifiStrong,
            STRONG_CONNECT = DisconnectedWifiVeryStrong,
        }

        /// <summary>
        /// getting type of texts in this resource
        /// </summary>
        public enum TextType
        {
            /// <summary>
            /// "Network Setting"
            /// </summary>
            NetworkSetting,
            /// <summary>
            /// "Network Status"
            /// </summary>
            NetworkStatus,
            /// <summary>
            /// "Yes"
            /// </summary>
            YesButton,
            /// <summary>
            /// "NO"
            /// </summary>
            NoButton,
            /// <summary>
            /// "Connect"
            /// </summary>
            ConnectButton,
            /// <summary>
            /// "Cancel"
            /// </summary>
            CancelButton,
            /// <summary>
            /// "Your TV is not connected to the internet."
            /// </summary>
            NoNetworkTitle,
            /// <summary>
            /// "Check your network settings and try again."
            /// </summary>
            NoNetworkContent,
            /// <summary>
            /// "Wi-Fi"
            /// </summary>
            WiFiTitle,
            /// <summary>
            /// "Smart Hub doesn't work when Wi-Fi is turned off."
            /// Can't enable Wi-Fi it popup.
            /// </summary>
            WiFiPopupContent,
            /// <summary>
            /// "This function isn't available."
            /// </summary>
            FunctionNotAvailable,
            /// <summary>
            /// "TroubleShoot"
            /// </summary>
            TroubleShoot,
            /// <summary>
            /// "Changing some features will increase the power usage."
            /// </summary>
            EURegulationMessage,

            // The names the network-setting component (021) gives these.
            TEXT_NETWORK_SETTINGS = NetworkSetting,
            /// <summary>
            /// Aliases share values with their targets, so Text returns the same string for both
            /// names; TEXT_CHECKCABLE and TEXT_NETWORK_SETTINGS both equal NetworkSetting and so
            /// give the same text.
            /// </summary>
            TEXT_NETWORK_STATUS = NetworkStatus,
            TV_SID_NOT_AVAILABLE_ITEM = FunctionNotAvailable,
            TV_SID_TROUBLESHOOTING = TroubleShoot,
            TV_SID_CANCE4 = CancelButton,
            TEXT_CHECKCABLE = NetworkSetting,
            TEXT_CANCEL = CancelButton,
            TEXT_COM_TV_CONNECT_TO_EXTERNAL_DEVICES = NoNetworkTitle,
            TEXT_CHECKCABLE_POPUP = NoNetworkContent,
            TEXT_YES = YesButton,
            TEXT_NO = NoButton,
            TEXT_WIRELESS_NETWORK_CONNECTION = WiFiTitle,
            TEXT_ENERGY_REGULATION_ON_WIFI = EURegulationMessage,
            TEXT_WIRELESS_SETTING_ON = WiFiPopupContent,
        }
    }
}
