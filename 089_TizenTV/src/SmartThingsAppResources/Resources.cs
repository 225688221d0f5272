using System.Globalization;
using System.Resources;

namespace SmartThingsAppResources.TextResources
{
    /// <summary>
    /// The SmartThings apps' texts (071, 087, 128), by id, from their text resource
    /// (SmartThingsAppResources.TextResources.Resources) in the culture set.
    /// </summary>
    public class Resources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
            => resourceMan ??= new ResourceManager("SmartThingsAppResources.TextResources.Resources", typeof(Resources).Assembly);

        public static CultureInfo Culture { get; set; }

        private static string Get(string id) => ResourceManager.GetString(id, Culture);

        public static string COM_BDP_SID_FUNCTION_GO_TO_MENU_A_TEXT => Get(nameof(COM_BDP_SID_FUNCTION_GO_TO_MENU_A_TEXT));
        public static string COM_BDP_SID_WEATHER_INFO_WIND_KR_BARAM => Get(nameof(COM_BDP_SID_WEATHER_INFO_WIND_KR_BARAM));
        public static string COM_IDWS_MOIP_SKYPE_REMOVE_KR_WEB => Get(nameof(COM_IDWS_MOIP_SKYPE_REMOVE_KR_WEB));
        public static string COM_MAPP_SID_CORE_MIX_CDJAN_CARD_BE_ADDED => Get(nameof(COM_MAPP_SID_CORE_MIX_CDJAN_CARD_BE_ADDED));
        public static string COM_MAPP_SID_CORE_MIX_CDJAN_USE_SENSOR_STATUS_SERVICES_APP => Get(nameof(COM_MAPP_SID_CORE_MIX_CDJAN_USE_SENSOR_STATUS_SERVICES_APP));
        public static string COM_MAPP_SID_FLOORMAP_CBAUG_BUILD_MAP_AND_VIEW_LOCATION_AT_GLANCE_KR_FLOOR => Get(nameof(COM_MAPP_SID_FLOORMAP_CBAUG_BUILD_MAP_AND_VIEW_LOCATION_AT_GLANCE_KR_FLOOR));
        public static string COM_SID_AGREE => Get(nameof(COM_SID_AGREE));
        public static string COM_SID_CANCEL_ABBR_6 => Get(nameof(COM_SID_CANCEL_ABBR_6));
        public static string COM_SID_CLOSE => Get(nameof(COM_SID_CLOSE));
        public static string COM_SID_EXIT => Get(nameof(COM_SID_EXIT));
        public static string COM_SID_FAVORITES => Get(nameof(COM_SID_FAVORITES));
        public static string COM_SID_LATER => Get(nameof(COM_SID_LATER));
        public static string COM_SID_MIX_SETTINGS => Get(nameof(COM_SID_MIX_SETTINGS));
        public static string COM_SID_NO => Get(nameof(COM_SID_NO));
        public static string COM_SID_OFF => Get(nameof(COM_SID_OFF));
        public static string COM_SID_OK => Get(nameof(COM_SID_OK));
        public static string COM_SID_ON => Get(nameof(COM_SID_ON));
        public static string COM_SID_QUAVILOR_CONNECT => Get(nameof(COM_SID_QUAVILOR_CONNECT));
        public static string COM_SID_YES => Get(nameof(COM_SID_YES));
        public static string COM_TV_NOTIFICATIONS_KR_VOICE => Get(nameof(COM_TV_NOTIFICATIONS_KR_VOICE));
        public static string COM_TV_SID_CHANGE_ORDER_KR_CAAUG => Get(nameof(COM_TV_SID_CHANGE_ORDER_KR_CAAUG));
        public static string COM_TV_SID_CHECKBOX => Get(nameof(COM_TV_SID_CHECKBOX));
        public static string COM_TV_SID_CHECKED => Get(nameof(COM_TV_SID_CHECKED));
        public static string COM_TV_SID_DISCONNECTED_KR_BLANK => Get(nameof(COM_TV_SID_DISCONNECTED_KR_BLANK));
        public static string COM_TV_SID_DO_YOU_WANT_TO_EXIT => Get(nameof(COM_TV_SID_DO_YOU_WANT_TO_EXIT));
        public static string COM_TV_SID_E_MANUAL => Get(nameof(COM_TV_SID_E_MANUAL));
        public static string COM_TV_SID_MIX_UNABLE_CONNECT_TO_TRY_AGAIN => Get(nameof(COM_TV_SID_MIX_UNABLE_CONNECT_TO_TRY_AGAIN));
        public static string COM_TV_SID_REFRESH => Get(nameof(COM_TV_SID_REFRESH));
        public static string COM_TV_SID_SAVE => Get(nameof(COM_TV_SID_SAVE));
        public static string COM_TV_SID_UNCHECKED => Get(nameof(COM_TV_SID_UNCHECKED));
        public static string DREAM_BIX_BODY_CHECK_OUR_P1SS_AND_P2SS_TO_SEE_HOW_WE_MANAGE_YOUR_DATA => Get(nameof(DREAM_BIX_BODY_CHECK_OUR_P1SS_AND_P2SS_TO_SEE_HOW_WE_MANAGE_YOUR_DATA));
        public static string DREAM_HELP_OPT_COLLECTION_AND_USE_OF_PERSONAL_INFORMATION_CHN => Get(nameof(DREAM_HELP_OPT_COLLECTION_AND_USE_OF_PERSONAL_INFORMATION_CHN));
        public static string DREAM_HELP_OPT_CROSS_BORDER_TRANSFER_OF_PERSONAL_INFORMATION => Get(nameof(DREAM_HELP_OPT_CROSS_BORDER_TRANSFER_OF_PERSONAL_INFORMATION));
        public static string DREAM_SACE_OPT_OWNER_C_PS_M_ADMIN => Get(nameof(DREAM_SACE_OPT_OWNER_C_PS_M_ADMIN));
        public static string DREAM_SAC_BODY_ADDED_TO_FAVORITES => Get(nameof(DREAM_SAC_BODY_ADDED_TO_FAVORITES));
        public static string DREAM_SAC_BODY_ALREADY_ADDED_TO_FAVORITES => Get(nameof(DREAM_SAC_BODY_ALREADY_ADDED_TO_FAVORITES));
        public static string DREAM_SAC_BODY_BY_CONTINUING_YOU_AGREE_TO_THE_PS => Get(nameof(DREAM_SAC_BODY_BY_CONTINUING_YOU_AGREE_TO_THE_PS));
        public static string DREAM_SAC_BODY_CHECK_OUR_PS_TO_SEE_HOW_WE_MANAGE_YOUR_DATA => Get(nameof(DREAM_SAC_BODY_CHECK_OUR_PS_TO_SEE_HOW_WE_MANAGE_YOUR_DATA));
        public static string DREAM_SAC_BODY_CHECK_THE_PS_TO_SEE_HOW_WE_MANAGE_YOUR_DATA_AND_COMPLY_WITH_THE_PERSONAL_DATA_PROTECTION_LAW => Get(nameof(DREAM_SAC_BODY_CHECK_THE_PS_TO_SEE_HOW_WE_MANAGE_YOUR_DATA_AND_COMPLY_WITH_THE_PERSONAL_DATA_PROTECTION_LAW));
        public static string DREAM_SAC_BODY_CONNECTING_AND_CONTROLLING_DEVICES_IS_A_SECONDARY_FUNCTION_YOU_CAN_AGREE_TO_USE_YOUR_PERSONAL_INFORMATION_FOR_THIS_FUNCTION_BUT_ITS_NOT_REQUIRED => Get(nameof(DREAM_SAC_BODY_CONNECTING_AND_CONTROLLING_DEVICES_IS_A_SECONDARY_FUNCTION_YOU_CAN_AGREE_TO_USE_YOUR_PERSONAL_INFORMATION_FOR_THIS_FUNCTION_BUT_ITS_NOT_REQUIRED));
        public static string DREAM_SAC_BODY_I_AGREE_TO_CROSS_BORDER_DATA_TRANSFER_FOR_PS => Get(nameof(DREAM_SAC_BODY_I_AGREE_TO_CROSS_BORDER_DATA_TRANSFER_FOR_PS));
        public static string DREAM_SAC_BODY_I_AGREE_TO_THE_PS => Get(nameof(DREAM_SAC_BODY_I_AGREE_TO_THE_PS));
        public static string DREAM_SAC_BODY_MAKE_SURE_THE_DEVICE_IS_READY_TO_CONNECT => Get(nameof(DREAM_SAC_BODY_MAKE_SURE_THE_DEVICE_IS_READY_TO_CONNECT));
        public static string DREAM_SAC_BODY_P1SS_WILL_REMEMBER_THE_WI_FI_NETWORKS_YOU_CONNECT_TO_WHEN_YOU_ADD_A_NEW_DEVICE_TO_P2SS_THE_SAVED_NETWORKS_WILL_BE_USED_TO_CONNECT_THE_DEVICE_MSG => Get(nameof(DREAM_SAC_BODY_P1SS_WILL_REMEMBER_THE_WI_FI_NETWORKS_YOU_CONNECT_TO_WHEN_YOU_ADD_A_NEW_DEVICE_TO_P2SS_THE_SAVED_NETWORKS_WILL_BE_USED_TO_CONNECT_THE_DEVICE_MSG));
        public static string DREAM_SAC_BODY_TAKE_A_LOOK_AT_THE_POLICIES_BELOW => Get(nameof(DREAM_SAC_BODY_TAKE_A_LOOK_AT_THE_POLICIES_BELOW));
        public static string DREAM_SAC_BUTTON_CLOSE_APP_20 => Get(nameof(DREAM_SAC_BUTTON_CLOSE_APP_20));
        public static string DREAM_SAC_HEADER_AVAILABLE_DEVICES => Get(nameof(DREAM_SAC_HEADER_AVAILABLE_DEVICES));
        public static string DREAM_SAC_HEADER_EDIT_DEVICE => Get(nameof(DREAM_SAC_HEADER_EDIT_DEVICE));
        public static string DREAM_SAC_HEADER_SCENES => Get(nameof(DREAM_SAC_HEADER_SCENES));
        public static string DREAM_SAC_HEADER_USE_PERSONAL_INFORMATION_TO_CONNECT_AND_CONTROL_DEVICES_Q => Get(nameof(DREAM_SAC_HEADER_USE_PERSONAL_INFORMATION_TO_CONNECT_AND_CONTROL_DEVICES_Q));
        public static string DREAM_SAC_OPT_DEVICE_NAME => Get(nameof(DREAM_SAC_OPT_DEVICE_NAME));
        public static string DREAM_SAC_OPT_OWNER_C_YOU => Get(nameof(DREAM_SAC_OPT_OWNER_C_YOU));
        public static string DREAM_SAC_OPT_REMOVE_FROM_FAVORITES => Get(nameof(DREAM_SAC_OPT_REMOVE_FROM_FAVORITES));
        public static string DREAM_SAC_OPT_SET_AS_FAVORITE_ABB => Get(nameof(DREAM_SAC_OPT_SET_AS_FAVORITE_ABB));
        public static string DREAM_SAC_PHEADER_REMOVE_PS_Q => Get(nameof(DREAM_SAC_PHEADER_REMOVE_PS_Q));
        public static string DREAM_SAC_TAB_ENERGY => Get(nameof(DREAM_SAC_TAB_ENERGY));
        public static string DREAM_SAC_TMBODY_ASK_TO_ADD_NEW_DEVICES => Get(nameof(DREAM_SAC_TMBODY_ASK_TO_ADD_NEW_DEVICES));
        public static string DREAM_SAC_TMBODY_SAVE_WI_FI_NETWORK_INFORMATION => Get(nameof(DREAM_SAC_TMBODY_SAVE_WI_FI_NETWORK_INFORMATION));
        public static string LFD_TXT_TEMPERATURE => Get(nameof(LFD_TXT_TEMPERATURE));
        public static string MIDS_SPAY_HEADER_LOCATION_TERMS_OF_SERVICE => Get(nameof(MIDS_SPAY_HEADER_LOCATION_TERMS_OF_SERVICE));
        public static string PC_ST_OPT_PRIVACY_NOTICE => Get(nameof(PC_ST_OPT_PRIVACY_NOTICE));
        public static string SID_CONNECTED => Get(nameof(SID_CONNECTED));
        public static string SID_MODE => Get(nameof(SID_MODE));
        public static string SID_POWER => Get(nameof(SID_POWER));
        public static string SID_REGISTER => Get(nameof(SID_REGISTER));
        public static string SID_THERE_IS_NO_DEVICE_CONNECTED => Get(nameof(SID_THERE_IS_NO_DEVICE_CONNECTED));
        public static string TV_SID_ACCOUNT_VIEW_DETAILS => Get(nameof(TV_SID_ACCOUNT_VIEW_DETAILS));
        public static string TV_SID_BUTTON => Get(nameof(TV_SID_BUTTON));
        public static string TV_SID_DEREGISTER => Get(nameof(TV_SID_DEREGISTER));
        public static string TV_SID_DEVICEGRAPH_CAAUG_ADD_DEVICE => Get(nameof(TV_SID_DEVICEGRAPH_CAAUG_ADD_DEVICE));
        public static string TV_SID_DEVICEGRAPH_CAJAN_ALL_DEVICES => Get(nameof(TV_SID_DEVICEGRAPH_CAJAN_ALL_DEVICES));
        public static string TV_SID_DEVICEGRAPH_CAJAN_START_STOP => Get(nameof(TV_SID_DEVICEGRAPH_CAJAN_START_STOP));
        public static string TV_SID_DEVICEGRAPH_CAMAR_AIRCON => Get(nameof(TV_SID_DEVICEGRAPH_CAMAR_AIRCON));
        public static string TV_SID_DEVICEGRAPH_CAMAR_AIR_PURIFIER => Get(nameof(TV_SID_DEVICEGRAPH_CAMAR_AIR_PURIFIER));
        public static string TV_SID_DEVICEGRAPH_CAMAR_DEVICE_CONTROL => Get(nameof(TV_SID_DEVICEGRAPH_CAMAR_DEVICE_CONTROL));
        public static string TV_SID_DEVICEGRAPH_CAMAR_FAN => Get(nameof(TV_SID_DEVICEGRAPH_CAMAR_FAN));
        public static string TV_SID_DEVICEGRAPH_CAMAR_HUMIDIFIER => Get(nameof(TV_SID_DEVICEGRAPH_CAMAR_HUMIDIFIER));
        public static string TV_SID_DEVICEGRAPH_CAMAR_ROBOT_VACUUM => Get(nameof(TV_SID_DEVICEGRAPH_CAMAR_ROBOT_VACUUM));
        public static string TV_SID_DEVICEGRAPH_CAMAR_SND_OUTPUT_TO_TV => Get(nameof(TV_SID_DEVICEGRAPH_CAMAR_SND_OUTPUT_TO_TV));
        public static string TV_SID_DEVICEGRAPH_CAOCT_SCAN_QR_CODE_SEUPT_ONCE_INSTALLED => Get(nameof(TV_SID_DEVICEGRAPH_CAOCT_SCAN_QR_CODE_SEUPT_ONCE_INSTALLED));
        public static string TV_SID_DEVICEGRAPH_CHECK_DEVICE_TURN_ON => Get(nameof(TV_SID_DEVICEGRAPH_CHECK_DEVICE_TURN_ON));
        public static string TV_SID_DEVICEGRAPH_INFO_FOUND_NOT_MATCH_DEVICE_TYPE => Get(nameof(TV_SID_DEVICEGRAPH_INFO_FOUND_NOT_MATCH_DEVICE_TYPE));
        public static string TV_SID_DEVICEGRAPH_MIX_CAJUL_DEVICE_NEAR_KR_CAAUG => Get(nameof(TV_SID_DEVICEGRAPH_MIX_CAJUL_DEVICE_NEAR_KR_CAAUG));
        public static string TV_SID_DEVICEGRAPH_MIX_CAMAR_REGITERED_CAN_CONTEROL_UR => Get(nameof(TV_SID_DEVICEGRAPH_MIX_CAMAR_REGITERED_CAN_CONTEROL_UR));
        public static string TV_SID_DEVICEGRAPH_MIX_CAMAR_SND_OUTPUT_TO_TV => Get(nameof(TV_SID_DEVICEGRAPH_MIX_CAMAR_SND_OUTPUT_TO_TV));
        public static string TV_SID_DEVICEGRAPH_MIX_CAMAR_SOUND_OUT_CHANGED_TO => Get(nameof(TV_SID_DEVICEGRAPH_MIX_CAMAR_SOUND_OUT_CHANGED_TO));
        public static string TV_SID_DEVICEGRAPH_MIX_CANOV_10TH_TRY_TOTAL => Get(nameof(TV_SID_DEVICEGRAPH_MIX_CANOV_10TH_TRY_TOTAL));
        public static string TV_SID_DEVICEGRAPH_MIX_CANOV_4TH_TRY_TOTAL => Get(nameof(TV_SID_DEVICEGRAPH_MIX_CANOV_4TH_TRY_TOTAL));
        public static string TV_SID_DEVICEGRAPH_MIX_CANOV_5TH_TRY_TOTAL => Get(nameof(TV_SID_DEVICEGRAPH_MIX_CANOV_5TH_TRY_TOTAL));
        public static string TV_SID_DEVICEGRAPH_MIX_CANOV_6TH_TRY_TOTAL => Get(nameof(TV_SID_DEVICEGRAPH_MIX_CANOV_6TH_TRY_TOTAL));
        public static string TV_SID_DEVICEGRAPH_MIX_CANOV_7TH_TRY_TOTAL => Get(nameof(TV_SID_DEVICEGRAPH_MIX_CANOV_7TH_TRY_TOTAL));
        public static string TV_SID_DEVICEGRAPH_MIX_CANOV_8TH_TRY_TOTAL => Get(nameof(TV_SID_DEVICEGRAPH_MIX_CANOV_8TH_TRY_TOTAL));
        public static string TV_SID_DEVICEGRAPH_MIX_CANOV_9TH_TRY_TOTAL => Get(nameof(TV_SID_DEVICEGRAPH_MIX_CANOV_9TH_TRY_TOTAL));
        public static string TV_SID_DEVICEGRAPH_MIX_CANOV_BRAND_FOUND_CONTROL_DEVICE => Get(nameof(TV_SID_DEVICEGRAPH_MIX_CANOV_BRAND_FOUND_CONTROL_DEVICE));
        public static string TV_SID_DEVICEGRAPH_MIX_CANOV_CHECK_DEVICE_BUTTON_WORKING => Get(nameof(TV_SID_DEVICEGRAPH_MIX_CANOV_CHECK_DEVICE_BUTTON_WORKING));
        public static string TV_SID_DEVICEGRAPH_MIX_CANOV_REMOTE_TEST_CONTORL_DEVICE => Get(nameof(TV_SID_DEVICEGRAPH_MIX_CANOV_REMOTE_TEST_CONTORL_DEVICE));
        public static string TV_SID_DEVICEGRAPH_NOT_DEVICE_WANT_SELECT_BUTTON => Get(nameof(TV_SID_DEVICEGRAPH_NOT_DEVICE_WANT_SELECT_BUTTON));
        public static string TV_SID_DEVICEGRAPH_REGISTER_MANUALLY => Get(nameof(TV_SID_DEVICEGRAPH_REGISTER_MANUALLY));
        public static string TV_SID_DEVICEGRAPH_SELECT_DEVICE_BRAND => Get(nameof(TV_SID_DEVICEGRAPH_SELECT_DEVICE_BRAND));
        public static string TV_SID_DIGITALBUTLER_MIX_CADEC_AUTO_CONNECTION_KR_ST => Get(nameof(TV_SID_DIGITALBUTLER_MIX_CADEC_AUTO_CONNECTION_KR_ST));
        public static string TV_SID_DIGITALBUTLER_MIX_CADEC_CONNECTING_DEVICE_VIA => Get(nameof(TV_SID_DIGITALBUTLER_MIX_CADEC_CONNECTING_DEVICE_VIA));
        public static string TV_SID_DIGITALBUTLER_MIX_CAOCT_APP_GUIDE => Get(nameof(TV_SID_DIGITALBUTLER_MIX_CAOCT_APP_GUIDE));
        public static string TV_SID_GARVOTIX_HOME_CCTV => Get(nameof(TV_SID_GARVOTIX_HOME_CCTV));
        public static string TV_SID_HEALTH_CAFEB_I_GREE_TO_ALL_KR_0723 => Get(nameof(TV_SID_HEALTH_CAFEB_I_GREE_TO_ALL_KR_0723));
        public static string TV_SID_HOTEL_LIGHTS => Get(nameof(TV_SID_HOTEL_LIGHTS));
        public static string TV_SID_MIX_2ND_TRY_TOTAL => Get(nameof(TV_SID_MIX_2ND_TRY_TOTAL));
        public static string TV_SID_MIX_3RD_TRY_TOTAL => Get(nameof(TV_SID_MIX_3RD_TRY_TOTAL));
        public static string TV_SID_NETWORK_SETTINGS_CAAUG_CONTINUE => Get(nameof(TV_SID_NETWORK_SETTINGS_CAAUG_CONTINUE));
        public static string TV_SID_OOBE_NOT_SUPPORTED => Get(nameof(TV_SID_OOBE_NOT_SUPPORTED));
        public static string TV_SID_PYMENT_WEBPORTAL_42704_STRING_25 => Get(nameof(TV_SID_PYMENT_WEBPORTAL_42704_STRING_25));
        public static string TV_SID_ROUTINES => Get(nameof(TV_SID_ROUTINES));
        public static string TV_SID_SMARTTHINGS => Get(nameof(TV_SID_SMARTTHINGS));
        public static string TV_SID_SMARTTHINGS_CONTORL_DEVIES_SMARTHINGS_MOBILE_CHI => Get(nameof(TV_SID_SMARTTHINGS_CONTORL_DEVIES_SMARTHINGS_MOBILE_CHI));
        public static string TV_SID_SMARTTHINGS_MOBILE_CHECKING_STATUS => Get(nameof(TV_SID_SMARTTHINGS_MOBILE_CHECKING_STATUS));
        public static string TV_SID_ST_CBAUG_EDIT_MAP => Get(nameof(TV_SID_ST_CBAUG_EDIT_MAP));
        public static string TV_SID_ST_CBAUT_REQUEST_INVITATION => Get(nameof(TV_SID_ST_CBAUT_REQUEST_INVITATION));
        public static string TV_SID_ST_CBDEC_GO_TO_HUB_SETTINGS => Get(nameof(TV_SID_ST_CBDEC_GO_TO_HUB_SETTINGS));
        public static string TV_SID_ST_CBDEC_MORE_BUTTON_FOUND_TOP_OF_THE_SCREEN => Get(nameof(TV_SID_ST_CBDEC_MORE_BUTTON_FOUND_TOP_OF_THE_SCREEN));
        public static string TV_SID_ST_CBDEC_RECONNECT_TO_TRY_AGAIN => Get(nameof(TV_SID_ST_CBDEC_RECONNECT_TO_TRY_AGAIN));
        public static string TV_SID_ST_CBDEC_SEARCHING_DEVICES => Get(nameof(TV_SID_ST_CBDEC_SEARCHING_DEVICES));
        public static string TV_SID_ST_CBDEC_STOP_SEARCHING => Get(nameof(TV_SID_ST_CBDEC_STOP_SEARCHING));
        public static string TV_SID_ST_CCAUG_LIGHT_SENSOR => Get(nameof(TV_SID_ST_CCAUG_LIGHT_SENSOR));
        public static string TV_SID_ST_CCAUG_SOUND_SENSOR => Get(nameof(TV_SID_ST_CCAUG_SOUND_SENSOR));
        public static string TV_SID_ST_CCDEC_BUILT_IN_IOT_HUB_COMPLETION => Get(nameof(TV_SID_ST_CCDEC_BUILT_IN_IOT_HUB_COMPLETION));
        public static string TV_SID_ST_CCDEC_CONTROL_REG_DEVICES_CHECK_INFO_MAP_VIEW => Get(nameof(TV_SID_ST_CCDEC_CONTROL_REG_DEVICES_CHECK_INFO_MAP_VIEW));
        public static string TV_SID_ST_CCDEC_NO_ROOM_ASSIGNED_DEVICES => Get(nameof(TV_SID_ST_CCDEC_NO_ROOM_ASSIGNED_DEVICES));
        public static string TV_SID_ST_CCMAR_SC_DONGLE => Get(nameof(TV_SID_ST_CCMAR_SC_DONGLE));
        public static string TV_SID_ST_CCMAR_SEARCH_COMPLETE => Get(nameof(TV_SID_ST_CCMAR_SEARCH_COMPLETE));
        public static string TV_SID_ST_CCMAR_ST_DONGLE => Get(nameof(TV_SID_ST_CCMAR_ST_DONGLE));
        public static string TV_SID_ST_CCNOV_2D_VIEW => Get(nameof(TV_SID_ST_CCNOV_2D_VIEW));
        public static string TV_SID_ST_CCNOV_3D_VIEW => Get(nameof(TV_SID_ST_CCNOV_3D_VIEW));
        public static string TV_SID_ST_CCNOV_CARD_VIEW => Get(nameof(TV_SID_ST_CCNOV_CARD_VIEW));
        public static string TV_SID_ST_CCNOV_MAP_EDITED_MOBILE => Get(nameof(TV_SID_ST_CCNOV_MAP_EDITED_MOBILE));
        public static string TV_SID_ST_CCNOV_REG_USE_SENSOR => Get(nameof(TV_SID_ST_CCNOV_REG_USE_SENSOR));
        public static string TV_SID_ST_CCNOV_SMARTTHINGS_HOME => Get(nameof(TV_SID_ST_CCNOV_SMARTTHINGS_HOME));
        public static string TV_SID_ST_CDEC_AUTO_DEVICE_ONBOARDING => Get(nameof(TV_SID_ST_CDEC_AUTO_DEVICE_ONBOARDING));
        public static string TV_SID_ST_CDFEB_ALLOW_DEVICE_SCAN_ST_AUTO_MSG => Get(nameof(TV_SID_ST_CDFEB_ALLOW_DEVICE_SCAN_ST_AUTO_MSG));
        public static string TV_SID_ST_CDJAN_WIFI_INFO_SYNCED_ACCOUNT => Get(nameof(TV_SID_ST_CDJAN_WIFI_INFO_SYNCED_ACCOUNT));
        public static string TV_SID_ST_CDMAR_RECEIVE_NOTIFICAITON_NEW_DEVICES_TURN_ON => Get(nameof(TV_SID_ST_CDMAR_RECEIVE_NOTIFICAITON_NEW_DEVICES_TURN_ON));
        public static string TV_SID_ST_MIX_CBDEC_DEVICE_NOT_FOUIND_ADDING_MOBILE_APP => Get(nameof(TV_SID_ST_MIX_CBDEC_DEVICE_NOT_FOUIND_ADDING_MOBILE_APP));
        public static string TV_SID_ST_MIX_CBDEC_DONGLE_REQUIRED_CONNECT_CONTROL_ZIGBEE => Get(nameof(TV_SID_ST_MIX_CBDEC_DONGLE_REQUIRED_CONNECT_CONTROL_ZIGBEE));
        public static string TV_SID_ST_MIX_CBDEC_EDIT_MAP_WITH_APP => Get(nameof(TV_SID_ST_MIX_CBDEC_EDIT_MAP_WITH_APP));
        public static string TV_SID_ST_MIX_CBDEC_NEWLY_ADDED_DEVICES_ON_HUB => Get(nameof(TV_SID_ST_MIX_CBDEC_NEWLY_ADDED_DEVICES_ON_HUB));
        public static string TV_SID_ST_MIX_CBDEC_OWNER_INVITE_FROM_APP => Get(nameof(TV_SID_ST_MIX_CBDEC_OWNER_INVITE_FROM_APP));
        public static string TV_SID_ST_MIX_CBDEC_REGISTERED_TO_ACCOUNT => Get(nameof(TV_SID_ST_MIX_CBDEC_REGISTERED_TO_ACCOUNT));
        public static string TV_SID_ST_MIX_CBDEC_YOUR_DONGLE_DISABLED => Get(nameof(TV_SID_ST_MIX_CBDEC_YOUR_DONGLE_DISABLED));
        public static string TV_SID_ST_MIX_CBOCT_CHECK_NOTI_SENT_MOBILE_EDITING_MAP => Get(nameof(TV_SID_ST_MIX_CBOCT_CHECK_NOTI_SENT_MOBILE_EDITING_MAP));
        public static string TV_SID_ST_MIX_CCJUL_TO_LEARN_MORE_VISIT => Get(nameof(TV_SID_ST_MIX_CCJUL_TO_LEARN_MORE_VISIT));
        public static string TV_SID_ST_MIX_CCMAR_MANAGE_ST_GLANCE => Get(nameof(TV_SID_ST_MIX_CCMAR_MANAGE_ST_GLANCE));
        public static string TV_SID_ST_MIX_CDFEB_KNOW_HOW_HANDLE_PERSONL_INFO_MSG => Get(nameof(TV_SID_ST_MIX_CDFEB_KNOW_HOW_HANDLE_PERSONL_INFO_MSG));
        public static string TV_SID_ST_MIX_CDFEB_OPTIONAL => Get(nameof(TV_SID_ST_MIX_CDFEB_OPTIONAL));
        public static string TV_SID_TVPLUS_CHECK_NETWORK_CONNECTION_TRY => Get(nameof(TV_SID_TVPLUS_CHECK_NETWORK_CONNECTION_TRY));
        public static string TV_SID_VC_CCAUG_SCAN_QR_CODE_USING_CAMERA_APP_MOBILE_DEVICE => Get(nameof(TV_SID_VC_CCAUG_SCAN_QR_CODE_USING_CAMERA_APP_MOBILE_DEVICE));
        public static string WDS_SAC_TMBODY_AUTOMATIONS => Get(nameof(WDS_SAC_TMBODY_AUTOMATIONS));
    }
}
