/*
 * Gathers the constants, enums, id lists and three small lookup helpers that the rest of the
 * program reads, all as const or static members of one class, so nothing needs an instance or
 * set-up call first. Most members are compile-time constants: setting keys, feature keys, app ids,
 * key names, image resource names and timeout values. A few are mutable static strings or ints,
 * and the lists are static readonly collections. The only logic sits at the end: two switches that
 * translate between the two app ids in YoutubeAppIDList and their store ids, and a membership test
 * that accepts either form.
 */
using Tizen.TV.ScreenOnScreen.StateMachine;
using Tizen.TV.ScreenOnScreen.MVLaunchData;
using System.Collections.Generic;

namespace MSView.Common
{
    /// <summary>
    /// Declared without an access modifier, so the class is internal to its assembly, and every
    /// member is const or static, so callers write MVConfig.X without an instance. Const values are
    /// copied into the calling code at compile time, so changing one takes effect only after every
    /// project that reads it is rebuilt, whereas the static fields are read at run time.
    /// </summary>
    class MVConfig
    {
        /// <summary>The bottom popups' size on a 1080 window, in FLUX units (119 x 50).</summary>
        public const int FLUX_UNITWIDTH_1080_119 = 119;
        public const int FLUX_UNITHEIGHT_1080_50 = 50;

        /// <summary>
        /// Being const, any branch on IsTizenLite has one side fixed when the code is built, and
        /// flipping the value changes behaviour only after a rebuild.
        /// </summary>
        public const bool IsTizenLite = true;

        /// <summary>
        /// A single member, so a GuideView value is ReturnGuide (0) unless some other integer is
        /// cast in.
        /// </summary>
        public enum GuideView { ReturnGuide };
        /// <summary>
        /// NONE 0, FHD 1, UHD 2, in declaration order; NONE is also what an uninitialised field of
        /// this type holds.
        /// </summary>
        public enum MVAndroidAppMinResource
        {
            NONE = 0,
            FHD,
            UHD
        }
        /// <summary>
        /// Members take implicit values 0 to 3 in declaration order, so inserting a member before
        /// COPY_FILE_LOG renumbers every member after it.
        /// </summary>
        public enum HiddenKeyType { NONE, TOGGLE_DEBUG_MESSAGE, TOGGLE_ANGELLOG_FILELOG, COPY_FILE_LOG };

        /// <summary>
        /// Up 0, Down 1, Left 2, Right 3; any code that stores or compares the integer form relies
        /// on this order.
        /// </summary>
        public enum MSKey { Up, Down, Left, Right };
        public const string MOBILE_CONTROL_KEY = "MobileControl";
        public const string CASTING_CONTROL_KEY = "CastingControl";

        public enum Popup { NOT_SUPPORT, ABNORMAL_TERMINATE };

        /// <summary>
        /// MAX follows the real members and takes the value 3, which equals the number of members
        /// before it, NONE included, so it can bound an array or loop over popup types. Adding a
        /// member before MAX raises it by one.
        /// </summary>
        public enum PopupType
        {
            NONE,
            EXIT,
            CONTROL_MODE_EXIT,
            MAX
        }

        //for TVView
        public enum QualitySetting { NONE = 0, MAIN_SUB, SUB_MAIN };
        /// <summary>
        /// Values are explicit, negative and not contiguous: NONE -3, MUTE -4, UNMUTE -5,
        /// VOLUME_UP_DOWN -9. Casting -6, -7 or -8 to this type yields a value with no name.
        /// default(OpticalMuteState) is 0, which matches no member, so an uninitialised field is
        /// not NONE.
        /// </summary>
        public enum OpticalMuteState
        {
            NONE = -3,
            MUTE = -4,
            UNMUTE = -5,
            VOLUME_UP_DOWN = -9,
        };

        /// <summary>
        /// NONE 0 through KEY_RELEASE 3; unlike OpticalMuteState, default(VolumeKeyType) is NONE.
        /// </summary>
        public enum VolumeKeyType
        {
            NONE,
            VOLUME_UP,
            VOLUME_DOWN,
            KEY_RELEASE,
        };

        // For 4K
        public enum MV4KScreenPosition
        {
            NONE = 0,
            ALL = 1,
            TWOSCREEN_RIGHT = 2,
            TWOSCREEN_LEFT = 3
        };

        /// <summary>
        /// Shares 0 for NONE and 1 for ALL with MV4KScreenPosition but not the sides: here LEFT is
        /// 2 and RIGHT is 3, while MV4KScreenPosition has TWOSCREEN_RIGHT 2 and TWOSCREEN_LEFT 3.
        /// An integer cast from one enum to the other therefore swaps left and right, so a
        /// conversion has to go member by member.
        /// </summary>
        public enum AppsSupportPosition
        {
            NONE = 0,
            ALL = 1,
            LEFT = 2,
            RIGHT = 3
        };

        /// <summary>
        /// TV through SMART_MONITOR take 0 to 4. The explicit 10 restarts the numbering, so the
        /// three later members sit at 10, 11 and 12, and the values 5 to 9 have no name.
        /// </summary>
        public enum ProductType
        {
            TV=0,
            LFD,
            SBOX,
            MONITOR,
            SMART_MONITOR,
            // Further values MSView's files use, each its own. (the product line: consumer, commercial, hotel TV)
            PRODUCT = 10,
            COMMERCIAL = 11,
            HTV = 12,
        };

        /// <summary>
        /// Only the first member is explicit and the rest count up by one, so
        /// SYSTEM_INFO_SC_TYPE_Y23_WHITE_AOT is 15. Adding or removing a member in the middle
        /// shifts every later value and breaks any code that stores or receives these as integers.
        /// </summary>
        public enum SmartControlType
        {
            SYSTEM_INFO_SC_TYPE_ECONOMIC = 0,           /**< Smart control economic type */
            SYSTEM_INFO_SC_TYPE_PREMIUM,                /**< Smart control premium type */
            SYSTEM_INFO_SC_TYPE_WHITE,                  /**< Smart control white type */
            SYSTEM_INFO_SC_TYPE_WHITE_ECONOMIC,         /**< Smart control white economic type */
            SYSTEM_INFO_SC_TYPE_SILVER_WALL,            /**< Smart control silver wall type */
            SYSTEM_INFO_SC_TYPE_WHITE_SERIF,            /**< Smart control white serif type */
            SYSTEM_INFO_SC_TYPE_WHITE_SERO,             /**< Smart control white sero type */
            SYSTEM_INFO_SC_TYPE_WHITE_SERIF_2018,       /**< Smart control white serif 2018 type */
            SYSTEM_INFO_SC_TYPE_EFFICIENT,              /**< Smart control efficient type */
            SYSTEM_INFO_SC_TYPE_WHITE_COMPACT,          /**< Smart control white compact type */
            SYSTEM_INFO_SC_TYPE_Y23_BLACK,              /**<  Smart control 23Y black type */
            SYSTEM_INFO_SC_TYPE_Y23_BLACK_ENTRY,        /**<  Smart control 23Y black entry type */
            SYSTEM_INFO_SC_TYPE_Y23_METAL,              /**<  Smart control 23Y metal type */
            SYSTEM_INFO_SC_TYPE_Y23_WHITE,              /**<  Smart control 23Y white type */
            SYSTEM_INFO_SC_TYPE_Y23_BLACK_AOT,          /**<  Smart control 23Y black type with AOT */
            SYSTEM_INFO_SC_TYPE_Y23_WHITE_AOT
        };

        /// <summary>
        /// Holds the text "false" rather than a bool, so a check on it is a string comparison; an
        /// ordinal test against "False" would not match.
        /// </summary>
        public const string USE_APPCOREEXT = "false";

        /// <summary>
        /// Unlike the const members, these path fields are mutable statics: any code may reassign
        /// them at run time, and every later reader sees the new value.
        /// </summary>
        public static string ANGELLOG_FLAG = "/home/owner/share/angellog";
        public static string FILELOG_FLAG = "/home/owner/share/filelog";

        /// <summary>
        /// FILELOG_NAME on the next line is a separate readonly literal that repeats this
        /// directory, so reassigning FILELOG_PATH does not move the file that FILELOG_NAME names.
        /// </summary>
        public static string FILELOG_PATH = "/run/user/5001/";
        public static readonly string FILELOG_NAME = "/run/user/5001/multiscreen.log";        ///< File name of filelog
        public const string PERF_MAJORLOG = "MSprofileMajor0";


        public const string VCONF_FULLAPP = "memory/appfw/current_fullscreen_appid";                                                // fullscreen app id
        public const string VCONF_PARTIALAPP = "memory/appfw/current_partial_appid";                                                // partialscreen app id

        public const string VCONF_MENU_LANGUAGE = "db/menu_widget/language";
        public const string VCONF_GRAPHIC_ZOOM = "memory/menu/system/accessibility/graphiczoom";

        public const string VCONF_LAST_IOTCAM_ID = "db/digitalbutler/iotcam/lastUsed";
        public const string VCONF_KEY_SERVICE_MULTISCREEN_INITIAL_GUIDE_COUNT = "db/multiscreen/initial_guide_count";
        public const string VCONF_CAMERA_CONNECT_STATUS = "memory/camera/camera_connect_status";
        public const string VCONF_KEY_SERVICE_MULTISCREEN_WHEEL_GUIDE_COUNT = "db/multiscreen/wheel_guide_count";

        public const string VCONF_HOME_START_ENABLED = "db/menu/smart_hub/ontvsetting/auto_start";                                  //Launch(Home Key, B/T Button, Channel Search(Data API))

        // For FMS
        public const string FMS_MULTIVIEW_CASTING_SUPPORT = "com.quavilor/featureconf/multiview.mobile_casting";
        /// <summary>
        /// Each FMS constant holds the full key, featureconf prefix included, so a change to that
        /// prefix has to be made in every one of them.
        /// </summary>
        public const string FMS_MULTIVIEW_APPS_SUPPORT = "com.quavilor/featureconf/multiview.apps_support";
        public const string FMS_MULTIVIEW_DUALSOUND_SUPPORT = "com.quavilor/featureconf/multiview.dualsound";
        /// <summary>
        /// Holds a key name, not a count; any count comes from the value stored under this key.
        /// </summary>
        public const string FMS_MULTIVIEW_NUM_OF_VIEWS = "com.quavilor/featureconf/multiview.num_of_views";
        public const string FMS_MULTIVIEW_CAM_SUPPORT = "com.quavilor/featureconf/multiview.iot_cam";
        public const string FMS_MULTIVIEW_QUALITY = "com.quavilor/featureconf/multiview.view_composition";
        public const string FMS_PRODUCT_TYPE = "com.quavilor/featureconf/product.product_type";
        public const string FMS_LFD_SBB_TYPE = "com.quavilor/featureconf/lfd_sbb_type";

        /// <summary>
        /// A different path from DISABLE_PRELOADING_FILE_PATH near the end of the class; the two
        /// are independent, and a check on one does not cover the other.
        /// </summary>
        public const string MULTIVIEW_NOT_SUPPORT_PRELOADING_FILE_FLAG = "/home/owner/apps_rw/com.quavilor.tv.multiscreen/data/disable_preloading";


        /// <summary>
        /// Two bit-depth choices held as plain ints, 32 and 24, with no enum to restrict a caller
        /// to them.
        /// </summary>
        public const int WINDOW_32BIT = 32;
        public const int WINDOW_24BIT = 24;



        // Partial app id
        public const string BIXBY_APPID = "com.quavilor.tv.mybixby";
        public const string USBCAM_APPID = "com.quavilor.tv.UsbCameraApp";
        public const string SCREEN_MIRRORING_APPID = "org.tizen.ScreenMirroring-app-tv";
        /// <summary>
        /// These two ids are separate from SCREEN_MIRRORING_APPID, and both also appear as literals
        /// in FullOSDSupportList.
        /// </summary>
        public const string SCREEN_MIRRORING_NEW_DEMON_APPID = "ScreenMirroring-UI";
        public const string SCREEN_MIRRORING_NEW_DEMON_2_APPID = "p2p-asm-UI";
        public const string SCREEN_AIRPLAY_APPID = "com.quavilor.tv.airplay-app-2";

        /// <summary>
        /// Short instance ids rather than app ids, compared as exact, case-sensitive text.
        /// </summary>
        public const string SCREEN_MOBILE_INSTANCE_ID = "Mobile";
        public const string SCREEN_PC_INSTANCE_ID = "PC";

        public const string LAUNCH_PARAM_MIRRORING_APP = "MirroringType";

        /// <summary>
        /// App ids in this block are matched as exact, case-sensitive strings. Several lists
        /// further down repeat these values as literals instead of naming the constants, so an id
        /// changed here must also be changed in those lists.
        /// </summary>
        public const string IOT_DIGITALBUTLER_APPID = "com.quavilor.tv.digitalbutler-app";
        public const string MULTISCREEN_APPID = "com.quavilor.tv.multiscreen";
        public const string MULTIVIEWSETUP_APPID = "com.quavilor.tv.multiviewsetupapp";
        public const string HOME_SIDEBAR_APPID = "com.quavilor.tv.home.sidebar";
        public const string SCREEN_EFFECTOR_APPID = "com.quavilor.tv.screeneffectorapp";
        public const string VISUAL_CONTROLLER_APPID = "com.quavilor.tv.visualcontroller";
        public const string ALERT_SYSPOPUP_APPID = "org.tizen.alert-syspopup";
        public const string MENU_APPID = "org.tizen.menu";
        public const string USB_LAUNCHER_APPID = "org.tizen.usb-launcher-tv";
        public const string BLUETOOTH_AUDIO_LIST_APPID = "org.tizen.btaudiolist";
        public const string FUNCTION_OSD_APPID = "org.tizen.function-osd";
        public const string CI_APPID = "org.tizen.tv.ci-app";
        public const string IME_APPID = "com.quavilor.tv.sboard-app";
        /// <summary>
        /// A second input-method id kept beside IME_APPID, so code that has to recognise either one
        /// must test both.
        /// </summary>
        public const string IME_APPID_2 = "ise-default-tv";
        public const string QUAVILORPASS_APPID = "com.quavilor.tizen.autofill-app";
        public const string WEBAPPSERVICE_COMMUNICATION_APPID = "org.tizen.webappservice-commui";
        public const string TVVIEWER_APPID = "org.tizen.tv-viewer";
        /// <summary>
        /// The four sub-viewer ids differ from TVVIEWER_APPID only by the -sub1 to -sub4 suffix.
        /// TvViewerList and the two TvViewerSub lists below repeat them as literals.
        /// </summary>
        public const string TVVIEWER_SUB_ONE_APPID = "org.tizen.tv-viewer-sub1";
        public const string TVVIEWER_SUB_TWO_APPID = "org.tizen.tv-viewer-sub2";
        public const string TVVIEWER_SUB_THREE_APPID = "org.tizen.tv-viewer-sub3";
        public const string TVVIEWER_SUB_FOUR_APPID = "org.tizen.tv-viewer-sub4";
        public const string YOUTUBE_APPID = "com.quavilor.tv.cobalt-yt";
        public const string YOUTUBE_TV_APPID = "com.quavilor.tv.cobalt-yttv";
        /// <summary>
        /// A prefix rather than a full id: YOUTUBE_APPID and YOUTUBE_TV_APPID both start with it,
        /// so a StartsWith test with it matches either one, along with any other id that begins
        /// with the same text. IsYoutubeFamilyApp at the end does not use this prefix.
        /// </summary>
        public const string YOUTUBE_APPID_PREFIX = "com.quavilor.tv.cobalt-";
        public const string WEB_BROWSER_APPID = "org.tizen.browser";
        public const string NOTIFICATION_APPID = "com.quavilor.tv.notification-app";
        public const string POOQ_APPID = "CZuqWL5gWu.pooq";
        public const string VOICE_APP_APPID = "org.tizen.voice-app";
        public const string VOICE_CLIENT_APPID = "org.tizen.voice-client";
        public const string VOICE_SETTING_APPID = "org.tizen.voice-onboarding";
        public const string GALLERY = "com.quavilor.tv.gallery";
        public const string MYCONTENTS_ID = "com.quavilor.tv.mycontents";
        public const string MYCONTENTS_VIDEO_PLAYER_ID = "org.tizen.mycontent-video-player-tv";
        public const string MYCONTENTS_PHOTO_PLAYER_ID = "org.tizen.mycontent-photo-player-tv";
        public const string EWBS_APPID = "org.tizen.ewbs-app";
        public const string PANEL_KEY_APPID = "org.tizen.5-way-function";
        public const string HBBTV_APPID = "org.tizen.hbbtv";
        public const string ICS_APPID = "org.tizen.ics";
        public const string SSO_APPID = "org.tizen.sso";
        public const string CS_ACCOUNT_APP_ID = "com.quavilor.tv.CSAccount";
        public const string BIXBY_CAPSULE_APPID = "com.quavilor.tv.bixbycapsuleviewer";
        public const string SITUATIONHINT_APPID = "com.quavilor.tv.utterance-recommender-app";
        public const string VIDEO_PLAYER_TV_APP_ID = "org.tizen.video-player-tv";
        public const string PVR_RECORDER_APP_ID = "org.tizen.pvrrecorder";
        public const string SEARCH_ALL_APPID = "com.quavilor.tv.searchall";
        public const string APP_STORE_APPID = "com.quavilor.tv.store";
        public const string MLEDMULTIVIEW_APPID = "com.quavilor.tv.mledmultiview";
        public const string CAMERA_LAUNCHER_APPID = "com.quavilor.tv.camera-launcher";
        public const string REGISTER_TV_UX_APPID = "org.tizen.registertv-ux";
        public const string REGISTER_AV_UX_APPID = "org.tizen.registerav-ux";
        public const string WAITING_APPID = "waiting-screen";
        public const string QUAVILOR_HEALTH_APPID = "com.quavilor.tv.quavilor-health";
        public const string CONNECTION_GUIDE_APPID = "org.tizen.connection-guide-app";
        public const string EP_SOURCE_APP = "org.tizen.ep-source-app";
        public const string EP_MULTIVIEW_POPUP_APP = "com.quavilor.ep.multiviewapp";
        public const string GAMEBAR_APPID = "com.quavilor.tv.gamebar";
        public const string CHANNEL_LIST_APPID = "org.tizen.channel-list";
        public const string HOMESETTING_APPID = "org.tizen.homesetting";
        public const string UG_PINPOPUP_APPID = "com.quavilor.tv.safLaunchBridge";
        public const string GRAPHICZOOM_APPID = "org.tizen.graphiczoom";
        public const string EPG_APPID = "org.tizen.epg";
        public const string DATASERVICE_APPID = "org.tizen.applist";
        public const string SMARTRC_APPID = "org.tizen.SmartRC";
        public const string PVR_FINGERPRINT_APPID = "org.tizen.fingerprint-app";
        public const string SHORTCUT_APPID = "com.quavilor.tv.shortcut";
        public const string CHANNEL_SEARCH_APPID = "org.tizen.channel-search";
        public const string ANDROID_LAUNCHER_APPID = "com.quavilor.tv.android-launcher";
        /// <summary>
        /// These three ids are compared verbatim. YOUTUBE_REAL_APPID is a different string from
        /// YOUTUBE_APPID and is not in YoutubeAppIDList, so IsYoutubeFamilyApp returns false for
        /// it.
        /// </summary>
        public const string FACEBOOK_WATCH_REAL_APPID = "4ovn894vo9.Facebook";
        public const string YOUTUBE_REAL_APPID = "9Ur5IzDKqV.TizenYouTube";
        public const string AMAZON_REAL_APPID = "evKhCgZelL.AmazonIgnitionLauncher2";

        //Caller ID

        public const string USBCAM_CALLER_APPID = "usbcam";

        // For Ambient Mode
        public const string AMBIENT_MODE = "ambientmode";

        //STORE_ID
        public const string YOUTUBE_STORE_ID = "111299001912";
        /// <summary>
        /// Store ids are digit strings, not numbers. GetStoreIdFromAppId and GetAppIdFromStoreId
        /// map each of these two to its matching app id and back.
        /// </summary>
        public const string YOUTUBE_TV_STORE_ID = "3201707014489";

        public const string SCREEN_EFFECTOR_ON_OFF = "memory/multiscreen/screen_effector_on_off";

        /// <summary>
        /// Like the VCONF_ keys above, these are full key strings, but their names lack the VCONF_
        /// prefix, so a search for VCONF_ alone does not find them.
        /// </summary>
        public const string MULTISCREEN_INFO = "memory/multiscreen/info";
        public const string MULTISCREEN_STATE = "memory/multiscreen/state";
        public const string MULTISCREEN_SCREEN_EFFECTOR_INFO = "memory/multiscreen/screen_effector_info";
        public const string MULTISCREEN_SCREEN_MIRRORING_SIZE = "memory/multiscreen/mirroring_size";
        public const string MULTISCREEN_SCREEN_APP_SIZE = "memory/multiscreen/app_size";
        public const string MULTISCREEN_SCREEN_UI_MODE = "memory/multiscreen/ui_mode";
        public const string MULTISCREEN_TOP_APP_LIST = "memory/multiscreen/topapplist";
        public const string CURRENT_SOURCE_VCONF = "memory/eden/source/current_source";
        public const string MULTISCREEN_REMOVE_SCREEN_INFO = "memory/multiscreen/remove_screen_info";
        public const string DISCLAIMER_AGREE = "db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree";
        /// <summary>
        /// Named MULTISCREEN_, yet the key lives under another app's memory/ namespace rather than
        /// memory/multiscreen/.
        /// </summary>
        public const string MULTISCREEN_DUAL_SOUND_INFO = "memory/org.tizen.btapp/sub_audio_zoneid";
        public const string VISUALCONTROLLER_RUNNING_STATE = "memory/visualcontroller/running_state";
        // Menu Key Guide Viewer Control
        public const string MULTISCREEN_NUM_OF_UI_SCREEN = "memory/multiscreen/num_of_ui_screen";

        // For Master Volume Info
        public const string MASTER_VOLUMN = "file/private/sound/volume/Master";
        /// <summary>
        /// The master volume and mute keys use a file/ path rather than the memory/ or db/ forms
        /// used elsewhere in the class.
        /// </summary>
        public const string MASTER_MUTE = "file/private/sound/volume/MasterMuteOn";

        //For High Contrast
        public const string VCONF_HIGHCONTRAST = "db/menu/system/accessibility/highcontrast";

        public const string VCONF_TVNAME = "db/menu/network/devicename/tv_name";

        //For portrait/landscape
        public const string VCONF_AUTO_ROTATION = "db/sysman/auto_rotation";

        //For Screen Mirroring Connected Device name
        public const string SCREENMIRRORING_CONNECTED_DEVICE_NAME = "memory/menu/network/screenmirroring/connected_dev_name";

        public const string MLEDMULTIVIEW_LAST_FOCUSED_SOURCE = "memory/mledmultiview/last_focused_source";

        // For Metadata
        public const string META_MULTIVIEW_SUPPORT = "multiview_support";
        public const string META_MULTIVIEW_SUPPORT_NEW = "multiview_support_new";
        public const string META_MULTIVIEW_FULLOSD = "multiview_fullosd";
        public const string META_MULTIVIEW_ICON = "multiview_icon";
        public const string META_MULTIVIEW_CONTENT_INFO = "multiview_content_info";
        /// <summary>
        /// Metadata values are compared as text, and the expected value is the lowercase word true,
        /// so a value written as True or TRUE does not equal these constants under ordinal
        /// comparison.
        /// </summary>
        public const string META_MULTIVIEW_SUPPORT_TRUE = "true";
        public const string META_MULTIVIEW_FULLOSD_TRUE = "true";

        public const string META_MULTIVIEW_EXIT_MODE = "multiview_exit_mode";
        public const string META_MULTIVEIW_EXIT_MODE_TERMINATE = "terminate";

        public const string META_MULTIVIEW_MIN_RESOURCE = "multiview_min_resource";

        public const string META_MULTIVIEW_HID_SUPPORT = "multiview_hid_support";

        public const string META_MULTIVIEW_SCREEN_MAXIMIZATION_TYPE = "multiview_screen_maximization_type";

        public const string META_MULTIVIEW_GRAPHIC_ONLY = "graphic";


        //special app
        public const string META_ANDROID_APP = "http://quavilor.com/tv/metadata/application/android";

        public const string META_STATE_BY_ROTATION = "http://quavilor.com/tv/metadata/application/state.by.rotation";

        public const string WALLPAPER_CONTAINER_ID = "wallpapaer";

        //----------------------- Situation Hint -----------------------------

        public const string SITU_HINT_STATE_1 = "State1";

        public const string SITU_HINT_STATE_2 = "State2";

        public const string SITU_HINT_STATE_3 = "State3";

        public const string SITU_HINT_STATE_4 = "State4";

        //----------------------- Situation Hint -----------------------------


        // Key define
        public const string KEY_HOME = "XF86Home";
        /// <summary>
        /// Key names follow the XF86 naming style of X11 keysyms, next to plain names such as Left
        /// and Return. A handler compares them as exact, case-sensitive strings.
        /// </summary>
        public const string KEY_VOICE = "XF86BTVoice";
        public const string KEY_VOL_UP = "XF86AudioRaiseVolume";
        public const string KEY_VOL_DOWN = "XF86AudioLowerVolume";
        public const string KEY_VOL_MUTE = "XF86AudioMute";
        public const string KEY_POWER_OFF = "XF86PowerOff";
        /// <summary>
        /// A second power-off name kept beside KEY_POWER_OFF, so a handler that treats the two
        /// alike has to test both.
        /// </summary>
        public const string KEY_POWER_OFF_SUB = "XF86DiscretPowerOff";
        public const string KEY_RETURN = "XF86Back";
        public const string KEY_EXIT = "XF86Exit";
        public const string KEY_123 = "XF86More";
        public const string KEY_AMBIENT = "XF86Ambient";
        public const string KEY_MENU = "XF86SysMenu";
        public const string KEY_TOOLS = "XF86SimpleMenu";
        public const string KEY_LEFT = "Left";
        public const string KEY_RIGHT = "Right";
        public const string KEY_UP = "Up";
        public const string KEY_DOWN = "Down";
        /// <summary>
        /// KEY_ENTER holds Return and KEY_SELECT holds Select; these are two different key names,
        /// and a test for one does not catch the other.
        /// </summary>
        public const string KEY_ENTER = "Return";
        public const string KEY_PLAY = "XF86PlayBack";
        public const string KEY_SELECT = "Select";
        public const string KEY_CANCEL = "Cancel";
        public const string KEY_RED = "XF86Red";
        public const string KEY_BLUE = "XF86Blue";
        public const string KEY_YELLOW = "XF86Yellow";
        public const string KEY_GREEN = "XF86Green";

        /// <summary>
        /// Digit keys are the bare characters, so KEY_n equals n.ToString() for every n from 0 to
        /// 9.
        /// </summary>
        public const string KEY_0 = "0";
        public const string KEY_1 = "1";
        public const string KEY_2 = "2";
        public const string KEY_3 = "3";
        public const string KEY_4 = "4";
        public const string KEY_5 = "5";
        public const string KEY_6 = "6";
        public const string KEY_7 = "7";
        public const string KEY_8 = "8";
        public const string KEY_9 = "9";

        // Common Image Resource
        public const string PNG_EXTENSION = ".png";
        /// <summary>
        /// The image names below mix full file names ending in .png or .9.png with bare stems that
        /// have no extension. Only a bare stem can take one of these two suffixes without ending up
        /// with two extensions.
        /// </summary>
        public const string SVG_EXTENSION = ".svg";

        /// <summary>
        /// Entries ending in .9.png follow the nine-patch naming convention, whose borders mark the
        /// stretchable areas, which lets one file be drawn at many sizes. The other entries are
        /// whole images or bare stems.
        /// </summary>
        public const string GUIDE_BG_IMG = "multiview_img_message_bg";
        public const string GUIDE_ADDSCREEN_BG_IMG = "multiview_img_addscreen_bg";
        public const string GUIDE_MOBILE_BG_IMG = "multiview_img_bg_guide_mobile.9.png";
        public const string GUIDE_CAMERA_BG_IMG = "multiview_img_bg_guide_camera.9.png";
        public const string GUIDE_APPSOURCE_BG_IMG = "multiview_img_bg_guide_others.9.png";

        public const string IOT_CAM_ICON = "multiview_icon_contents_camera_f";
        public const string MOBILE_ICON = "multiview_img_preset_mobile";
        /// <summary>
        /// These three carry a contextual_menu/ folder prefix, so they are relative paths rather
        /// than bare names.
        /// </summary>
        public const string WINDOW_PC_ICON = "contextual_menu/multiview_icon_contents_windows";
        public const string MAC_PC_ICON = "contextual_menu/multiview_icon_contents_mac";
        public const string NOTE_PC_ICON = "contextual_menu/multiview_icon_contents_notepc";

        public const string MULTIVIEW_BG = "multiview_img_bg.png";

        /// <summary>
        /// Each of the three focus shadows has a high-contrast twin that differs only by
        /// _highcontrast before .9.png. Switching on the high-contrast setting therefore means
        /// switching every pair together.
        /// </summary>
        public const string FOCUS_SHADOW_IMG = "multiview_img_bg_screen_f.9.png";
        public const string FOCUS_SHADOW_HIGHCONTRAST_IMG = "multiview_img_bg_screen_f_highcontrast.9.png";
        public const string FOCUS_SHADOW_TIMEOUT_IMG = "multiview_img_bg_screen_timeout.9.png";
        public const string FOCUS_SHADOW_TIMEOUT_HIGHCONTRAST_IMG = "multiview_img_bg_screen_timeout_highcontrast.9.png";
        public const string FOCUS_SHADOW_CONTROL_MODE_IMG = "control_mode/multiview_img_bg_screen_f_control.9.png";
        public const string FOCUS_SHADOW_CONTROL_MODE_HIGHCONTRAST_IMG = "control_mode/multiview_img_bg_screen_f_control_highcontrast.9.png";

        public const string KEY_GUIDE_BG_IMG = "Keyguide_BG.png";
        public const string KEY_GUIDE_BG_IMG_HIGHCONTRAST = "highcontrast/Keyguide_BG_highcontrast.png";
        public const string KEY_GUIDE_BG_SMALL_IMG = "Keyguide_BG_small.png";
        public const string KEY_GUIDE_ICON_IMG = "multiview_img_control";
        public const string CONTROL_MODE_GUIDE_ICON_IMG = "multiview_icon_contents";
        public const string CONTROL_WATCHING_MODE_IMG = "multiview_icon_multiviewmode";
        public const string CONTROL_WATCHING_MODE_BG_SHADOW_IMG = "bgshadow_0.9.png";
        public const string CONTROL_WATCHING_MODE_BG_SHADOW_VERTICAL_IMG = "bgshadow_vertical_0.9.png";
        public const string CONTROL_WATCHING_MODE_SCREEN_BG_IMG = "multiview_img_control_selected_bg.9.png";
        public const string CONTROL_WATCHING_MODE_SCREEN_NUM_IMG = "multiview_icon_num_"; //multiview_icon_num_1_f.png;
        public const string CONTROL_WATCHING_MODE_SCREEN_CHECK_IMG = "i_icon_thumbnailinfo_check";
        public const string CONTROL_WATCHING_MODE_SCREEN_IMG_MOBILE = "multiview_img_bg_guide_control_mobile.9.png";
        public const string CONTROL_WATCHING_MODE_SCREEN_IMG_CAMERA = "multiview_img_bg_guide_control_camera.9.png";
        public const string CONTROL_WATCHING_MODE_SCREEN_IMG_OTHERS = "multiview_img_bg_guide_control_others.9.png";
        public const string CONTROL_WATCHING_MODE_RETURN_IMG = "multiview_icon_return";
        public const string CONTROL_WATCHING_MODE_SELECTED_SCREEN_IMG = "multiview_selected_screen";
        public const string CONTROL_WATCHING_MODE_SELECTED_SCREEN_VERTICAL_IMG = "multiview_selected_screen_vertical";
        public const string CONTROL_CONTENTS_SELECTION_MODE_GUIDE_IMG = "multiview_icon_contentsselcetion_rc";
        /// <summary>
        /// Holds the same stem as KEY_GUIDE_ICON_IMG, so both constants load the same image.
        /// </summary>
        public const string CONTROL_CONTENTS_SELECTION_MODE_RETURN_KEY_IMG = "multiview_img_control";

        public const string EDIT_ARROW_UP_IMG = "Edit_Arr_UP.png";
        public const string EDIT_ARROW_DOWN_IMG = "Edit_Arr_Down.png";
        public const string EDIT_BG_IMG = "Edit_bg.png";
        public const string EDIT_BG_IMG_HIGHCONTRAST = "highcontrast/Edit_bg_highcontrast.png";
        public const string EDIT_MENU_DISTRIBUTION_SOUND_BG = "Distributionsound_BG.png";
        public const string EDIT_MENU_MIXING_SOUND_VOLUME_BG = "Distributionsound_screen.png";
        public const string EDIT_MENU_MIXING_SOUND_VOLUME_ICON = "Distributionsound_Icon.png";
        public const uint EDIT_MODE_COLOR = 0x11202D; // 1122349
        /// <summary>
        /// Same file name as EDIT_MENU_MIXING_SOUND_VOLUME_ICON, so the two constants resolve to
        /// one image.
        /// </summary>
        public const string DISTRIBUTION_SOUND_ICON = "Distributionsound_Icon.png";
        public const string DISTRIBUTION_SOUND_ADJUSTING_BACKGROUND = "multiview_img_bg_soundbanner";
        /// <summary>
        /// The guides are numbered 1 to 5, one per screen, each with a _highcontrast twin below. A
        /// screen number outside 1 to 5 has no guide image here.
        /// </summary>
        public const string DISTRIBUTION_SCREEN_GUIDE_1 = "multiview_img_screen_1";
        public const string DISTRIBUTION_SCREEN_GUIDE_2 = "multiview_img_screen_2";
        public const string DISTRIBUTION_SCREEN_GUIDE_3 = "multiview_img_screen_3";
        public const string DISTRIBUTION_SCREEN_GUIDE_4 = "multiview_img_screen_4";
        public const string DISTRIBUTION_SCREEN_GUIDE_5 = "multiview_img_screen_5";
        public const string DISTRIBUTION_SCREEN_GUIDE_HIGH_CONTRAST_1 = "multiview_img_screen_1_highcontrast";
        public const string DISTRIBUTION_SCREEN_GUIDE_HIGH_CONTRAST_2 = "multiview_img_screen_2_highcontrast";
        public const string DISTRIBUTION_SCREEN_GUIDE_HIGH_CONTRAST_3 = "multiview_img_screen_3_highcontrast";
        public const string DISTRIBUTION_SCREEN_GUIDE_HIGH_CONTRAST_4 = "multiview_img_screen_4_highcontrast";
        public const string DISTRIBUTION_SCREEN_GUIDE_HIGH_CONTRAST_5 = "multiview_img_screen_5_highcontrast";
        public const string DISTRIBUTION_VOLUME_ICON = "multiview_icon_volume";
        public const string DISTRIBUTION_VOLUME_DEFAULT_ICON = "multiview_icon_volume_default";
        public const string DISTRIBUTION_VOLUME_PLUS_ICON = "multiview_icon_volume_plus";
        public const string DISTRIBUTION_VOLUME_MINUS_ICON = "multiview_icon_volume_minus";
        /// <summary>
        /// Display text rather than a number; nothing in this class derives it from a volume value.
        /// </summary>
        public const string VOLUME_DEFAULT_TEXT = "50%";
        /// <summary>
        /// Has the same value, 1000, as SCREEN_EFFECTOR_TIMEOUT further down, but it is a separate
        /// constant.
        /// </summary>
        public const int DEFAULT_VOLUME_ICON_TIMEOUT = 1000;

        public const string MOBILE_OR_CAMERA_PREVIEW_ID = "view_with_mobile_or_camera";
        public const string CAMERA_PREVIEW_ID = "view_camera";
        public const string MOBILE_PREVIEW_ID = "view_mobile";
        public const string TIM_SUPPORT_ONE_UI_VERSION = "3.1";

        public const string PIP_POSITION_01_IMG = "PIP_Position_01.png";
        public const string PIP_POSITION_01_F_IMG = "PIP_Position_01_f.png";
        public const string PIP_POSITION_02_IMG = "PIP_Position_02.png";
        public const string PIP_POSITION_02_F_IMG = "PIP_Position_02_f.png";
        public const string PIP_POSITION_03_IMG = "PIP_Position_03.png";
        public const string PIP_POSITION_03_F_IMG = "PIP_Position_03_f.png";
        public const string PIP_POSITION_04_IMG = "PIP_Position_04.png";
        public const string PIP_POSITION_04_F_IMG = "PIP_Position_04_f.png";
        /// <summary>
        /// In this high-contrast set only the unfocused images get their own highcontrast/ files.
        /// Each focused _F_ entry repeats the normal focused file name, so the focused state looks
        /// the same with high contrast on or off.
        /// </summary>
        public const string PIP_POSITION_01_IMG_HIGHCONTRAST = "highcontrast/PIP_Position_01_highcontrast.png";
        public const string PIP_POSITION_01_F_IMG_HIGHCONTRAST = "PIP_Position_01_f.png";
        public const string PIP_POSITION_02_IMG_HIGHCONTRAST = "highcontrast/PIP_Position_02_highcontrast.png";
        public const string PIP_POSITION_02_F_IMG_HIGHCONTRAST = "PIP_Position_02_f.png";
        public const string PIP_POSITION_03_IMG_HIGHCONTRAST = "highcontrast/PIP_Position_03_highcontrast.png";
        public const string PIP_POSITION_03_F_IMG_HIGHCONTRAST = "PIP_Position_03_f.png";
        public const string PIP_POSITION_04_IMG_HIGHCONTRAST = "highcontrast/PIP_Position_04_highcontrast.png";
        public const string PIP_POSITION_04_F_IMG_HIGHCONTRAST = "PIP_Position_04_f.png";
        public const string SCREEN_SIZE_FOCUS_01_IMG = "Screensize_focus_01.png";
        public const string SCREEN_SIZE_NOMAL_01_IMG = "Screensize_normal_01.png";
        public const string SCREEN_SIZE_FOCUS_02_IMG = "Screensize_focus_02.png";
        public const string SCREEN_SIZE_NOMAL_02_IMG = "Screensize_normal_02.png";
        public const string SCREEN_SIZE_FOCUS_03_IMG = "Screensize_focus_03.png";
        public const string SCREEN_SIZE_NOMAL_03_IMG = "Screensize_normal_03.png";
        /// <summary>
        /// As with the PIP positions, the high-contrast focus images reuse the normal focus files,
        /// while the normal-state images switch to highcontrast/ paths.
        /// </summary>
        public const string SCREEN_SIZE_FOCUS_01_IMG_HIGHCONTRAST = "Screensize_focus_01.png";
        public const string SCREEN_SIZE_NOMAL_01_IMG_HIGHCONTRAST = "highcontrast/Screensize_normal_01_highcontrast.png";
        public const string SCREEN_SIZE_FOCUS_02_IMG_HIGHCONTRAST = "Screensize_focus_02.png";
        public const string SCREEN_SIZE_NOMAL_02_IMG_HIGHCONTRAST = "highcontrast/Screensize_normal_02_highcontrast.png";
        public const string SCREEN_SIZE_FOCUS_03_IMG_HIGHCONTRAST = "Screensize_focus_03.png";
        public const string SCREEN_SIZE_NOMAL_03_IMG_HIGHCONTRAST = "highcontrast/Screensize_normal_03_highcontrast.png";

        public const string SOUND_BG_IMG = "sound_banner/multiview_img_bg_soundbanner.9.png";
        /// <summary>
        /// Each sound banner background comes in four forms, made from two choices: a 4k/ subfolder
        /// and a _highcontrast suffix. A caller picks one of the four from those two flags.
        /// </summary>
        public const string SOUND_BG_IMG_4K = "sound_banner/4k/multiview_img_bg_soundbanner.9.png";
        public const string SOUND_BG_IMG_HIGHCONTRAST = "sound_banner/multiview_img_bg_soundbanner_highcontrast.9.png";
        public const string SOUND_BG_IMG_HIGHCONTRAST_4K = "sound_banner/4k/multiview_img_bg_soundbanner_highcontrast.9.png";
        public const string SPEAKER_ICON_USB_SPEAKER = "sound_banner/multiview_sound_usbspeaker.png";
        public const string SPEAKER_ICON_HEADPHONE_SPEAKER = "sound_banner/multiview_sound_headphone.png";
        public const string SPEAKER_ICON_LINEOUT_SPEAKER = "sound_banner/multiview_sound_lineout.png";
        public const string SOUND_ICON_MUTE_IMG = "multiview_sound_icon_mute.png";					//'Mute' icon.

        public const string SOUND_ICON_BT_VOLUME_PM = "multiview_sound_bt_pm.png";
        public const string SOUND_ICON_BT_VOLUME_PLUS = "multiview_sound_bt_pm_feedbackplus.png";
        public const string SOUND_ICON_BT_VOLUME_MINUS = "multiview_sound_bt_pm_feedbackminus.png";
        public const string SPEAKER_ICON_BT_IMG = "multiview_sound_bt.png";
        public const string SPEAKER_ICON_SOUNDBAR = "multiview_sound_soundbar.png";

        public const string SPEAKER_ICON_OPTICAL_IMG = "multiview_sound_audiooutoptical.png";

        public const string SPEAKER_ICON_AMBIENT360_IMG = "multiview_sound_ambient360.png";
        public const string SPEAKER_ICON_MLED_CENTER_SPEAKER = "multiview_mled_sound_icon_centerspeaker.png";
        /// <summary>
        /// The only entry in this sound group with a .json extension rather than .png, so it is a
        /// different kind of resource from its neighbours.
        /// </summary>
        public const string SPEAKER_ICON_TV_JSON = "ic_s_equalizer.json";


        /// <summary>
        /// The same four-way pattern as the sound banner, built from the 4k/ subfolder and the
        /// _highcontrast suffix.
        /// </summary>
        public const string CATEGORY_BG_IMG = "contextual_menu/multiview_img_bg_contextual.9.png";
        public const string CATEGORY_BG_IMG_4K = "contextual_menu/4k/multiview_img_bg_contextual.9.png";
        public const string CATEGORY_BG_IMG_HIGHCONTRAST = "contextual_menu/multiview_img_bg_contextual_highcontrast.9.png";
        public const string CATEGORY_BG_IMG_HIGHCONTRAST_4K = "contextual_menu/4k/multiview_img_bg_contextual_highcontrast.9.png";
        /// <summary>
        /// Category icons carry the contextual_menu/ prefix and no extension. The
        /// CONTEXTUAL_CATEGORY_ name strings near the timeouts are a separate set of values, not
        /// these paths.
        /// </summary>
        public const string CONTEXTUAL_CATEGORY_EXIT_IMG = "contextual_menu/multiview_icon_exit";
        public const string CONTEXTUAL_CATEGORY_SELECTION_MODE_IMG = "contextual_menu/multiview_selection_mode";
        public const string CONTEXTUAL_CATEGORY_CONTENT_IMG = "contextual_menu/multiview_icon_contents";
        public const string CONTEXTUAL_CATEGORY_SCREENSIZE_IMG = "contextual_menu/multiview_icon_screensize";
        public const string CONTEXTUAL_CATEGORY_PIPSETTING_IMG = "contextual_menu/multiview_icon_pipsettings";
        public const string CONTEXTUAL_CATEGORY_SOUND_DISTRIBUTION_IMG = "contextual_menu/multiview_icon_sounddistribution";
        public const string CONTEXTUAL_CATEGORY_BT_SPEAKER_IMG = "contextual_menu/multiview_icon_btspeakerlist";
        public const string CONTEXTUAL_CATEGORY_REMOVE_IMG = "contextual_menu/multiview_icon_delete";

        public const string CONTEXTUAL_CATEGORY_SCREEN_POSITION_VERTICAL_IMG = "contextual_menu/multiview_icon_screenposition_p";
        public const string CONTEXTUAL_CATEGORY_SCREEN_POSITION_HORIZONTAL_IMG = "contextual_menu/multiview_icon_screenposition_l";

        public const string CONTEXTUAL_CATEGORY_DIVIDER_IMG = "contextual_menu/multiview_img_contextual_divider";
        public const string CONTEXTUAL_CATEGORY_DIVIDER_HIGHCONTRAST_IMG = "contextual_menu/multiview_img_contextual_divider_highcontrast";
        public const string CONTEXTUAL_CONTENT_SCREEN_LARGE_IMG = "contextual_menu/multiview_icon_screen_enlarge";
        public const string CONTEXTUAL_CONTENT_SCREEN_MIDDLE_IMG = "contextual_menu/multiview_icon_screen_medium";
        public const string CONTEXTUAL_CONTENT_SCREEN_SMALL_IMG = "contextual_menu/multiview_icon_screen_reduce";
        /// <summary>
        /// The medium-size icon is split by screen count into 3, 4 and 5 variants, alongside the
        /// plain medium icon, which has no count.
        /// </summary>
        public const string CONTEXTUAL_CONTENT_SCREEN_MIDDLE_THREE_IMG = "contextual_menu/multiview_icon_screen_medium_3screen";
        public const string CONTEXTUAL_CONTENT_SCREEN_MIDDLE_FOUR_IMG = "contextual_menu/multiview_icon_screen_medium_4screen";
        public const string CONTEXTUAL_CONTENT_SCREEN_MIDDLE_FIVE_IMG = "contextual_menu/multiview_icon_screen_medium_5screen";
        public const string CONTEXTUAL_CONTENT_SCREEN_CHANGE_IMG = "contextual_menu/multiview_icon_screen_switch";
        public const string CONTEXTUAL_CONTENT_PIP_ON_IMG = "contextual_menu/multiview_icon_pipsettings_on";
        public const string CONTEXTUAL_CONTENT_PIP_POSITION_IMG = "contextual_menu/multiview_icon_pipposition";
        public const string CONTEXTUAL_CONTENT_PIP_SCREEN_CHANGE_IMG = "contextual_menu/multiview_icon_pipswitch";
        public const string CONTEXTUAL_CONTENT_PIP_OFF_IMG = "contextual_menu/multiview_icon_pipsettings_off";
        public const string CONTEXTUAL_SOUNDDISTRIBUTION_SCREEN_MODIFY = "contextual_menu/multiview_icon_soundadjust";
        /// <summary>
        /// Sound distribution icons run 1 to 5 plus OFF, matching the five numbered distribution
        /// screen guides above.
        /// </summary>
        public const string CONTEXTUAL_SOUNDDISTRIBUTION_SCREEN_ONE = "contextual_menu/multiview_icon_sounddistribution_1";
        public const string CONTEXTUAL_SOUNDDISTRIBUTION_SCREEN_TWO = "contextual_menu/multiview_icon_sounddistribution_2";
        public const string CONTEXTUAL_SOUNDDISTRIBUTION_SCREEN_THREE = "contextual_menu/multiview_icon_sounddistribution_3";
        public const string CONTEXTUAL_SOUNDDISTRIBUTION_SCREEN_FOUR = "contextual_menu/multiview_icon_sounddistribution_4";
        public const string CONTEXTUAL_SOUNDDISTRIBUTION_SCREEN_FIVE = "contextual_menu/multiview_icon_sounddistribution_5";
        public const string CONTEXTUAL_SOUNDDISTRIBUTION_SCREEN_OFF = "contextual_menu/multiview_icon_sounddistribution_off";
        /// <summary>
        /// Plain names without a path, unlike the icons above; WINDOW_PC_ICON and MAC_PC_ICON hold
        /// the matching images.
        /// </summary>
        public const string CONTEXTUAL_CATEGORY_WINDOW_PC = "WindowPC";
        public const string CONTEXTUAL_CATEGORY_MAC_PC = "MacPC";

        /// <summary>
        /// The same four-way 4k/ and _highcontrast pattern as the sound banner and category
        /// backgrounds.
        /// </summary>
        public const string ADDDELETE_VIEW_BG_IMG = "adddelete_view/multiview_img_bg_adddelete.9.png";
        public const string ADDDELETE_VIEW_BG_IMG_4K = "adddelete_view/4k/multiview_img_bg_adddelete.9.png";
        public const string ADDDELETE_VIEW_BG_IMG_HIGHCONTRAST = "adddelete_view/multiview_img_bg_adddelete_highcontrast.9.png";
        public const string ADDDELETE_VIEW_BG_IMG_HIGHCONTRAST_4K = "adddelete_view/4k/multiview_img_bg_adddelete_highcontrast.9.png";

        /// <summary>
        /// The guide timeout is 200 times its animation timeout (60000 / 300). The two are separate
        /// values, so changing one does not scale the other.
        /// </summary>
        public const int RETURN_KEY_GUIDE_TIMEOUT = 60000;
        public const int RETURN_KEY_GUIDE_ANI_TIMEOUT = 300;

        /// <summary>
        /// The volume up/down variant is shorter than the plain select guide timeout, 3000 against
        /// 10000.
        /// </summary>
        public const int SELECT_GUIDEVIEW_VOLUME_UPDOWN_TIMEOUT = 3000;
        public const int SELECT_GUIDEVIEW_TIMEOUT = 10000;
        public const int FOCUS_SHADOWVIEW_TIMEOUT = 5000;

        /// <summary>
        /// The show animation takes twice as long as the hide animation, 400 against 200.
        /// </summary>
        public const int SELECT_GUIDEVIEW_SHOW_ANI_TIMEOUT = 400;
        public const int SELECT_GUIDEVIEW_HIDE_ANI_TIMEOUT = 200;

        /// <summary>
        /// EDIT_MENU_TIMEOUT, RETURN_KEY_GUIDE_TIMEOUT and CONTEXUTAL_MENU_TIMEOUT all hold 60000
        /// but are separate constants, so each can change on its own.
        /// </summary>
        public const int EDIT_MENU_TIMEOUT = 60000;

        public const int HIDDENKEY_TIMEOUT = 2000;
        public const int SCREEN_EFFECTOR_TIMEOUT = 1000;
        public const int POPUP_DELAY_TIMEOUT = 2000;

        public const int CONTEXUTAL_MENU_TIMEOUT = 60000;

        public const int PIP_SETTING_MODE_TIMEOUT = 15000;

        public const int TIM_SCAN_TIMEOUT = 15000;

        /// <summary>
        /// NOTICE_SCREEN_TIMEOUT_MAX on the next line is more than three times this value, 10000
        /// against 3000.
        /// </summary>
        public const int NOTICE_SCREEN_TIMEOUT = 3000;
        public const int NOTICE_SCREEN_TIMEOUT_MAX = 10000; //For some special cases such as 'only NPT or Cast control mode'

        /// <summary>
        /// Equals SELECT_GUIDEVIEW_TIMEOUT and NOTICE_SCREEN_TIMEOUT_MAX at 10000; the wheel guide
        /// gets half of that, 5000.
        /// </summary>
        public const int INITIAL_GUIDE_TIMEOUT = 10000;
        public const int WHEEL_GUIDE_TIMEOUT = 5000;
        public const int CONTROL_MODE_GUIDE_TIMEOUT = 2000;

        /// <summary>
        /// Category names come in two forms: plain words such as Exit and Remove, and slash-and-at
        /// forms such as s/mvcontents@Left. A lookup keyed on them has to use the whole string as
        /// written.
        /// </summary>
        public const string CONTEXTUAL_CATEGORY_EXIT = "Exit";
        public const string CONTEXTUAL_CATEGORY_SELECTION_MODE = "SelectionMode";

        public const string CONTEXTUAL_CATEGORY_CONTENT = "s/mvcontents@Left";
        public const string CONTEXTUAL_CATEGORY_SCREENSIZE = "s/mvscreensize@Left";
        public const string CONTEXTUAL_CATEGORY_PIPSETTING = "s/mvpictureinpicture@Left";
        public const string CONTEXTUAL_CATEGORY_SOUND_DISTRIBUTION = "SoundDistribution";
        public const string CONTEXTUAL_CATEGORY_BT_SPEAKER = "s/mvsound@Left";
        public const string CONTEXTUAL_CATEGORY_REMOVE = "Remove";

        public const string CONTEXTUAL_CATEGORY_SCREENSWITCH_VERTICAL = "ScreenSwitchVertical";
        public const string CONTEXTUAL_CATEGORY_SCREENSWITCH_HORIZONTAL = "ScreenSwitchHorizontal";

        //Launch By
        public const string LAUNCH_BY_EDEN_NOTIFY_KEY = "__K_EX_LAUNCH_REQUESTED_APPID"; //'memory/org.tizen.eden/__K_EX_LAUNCH_APP'
        /// <summary>
        /// These two share the __K_EX_ prefix with LAUNCH_BY_EDEN_NOTIFY_KEY and, like it, are
        /// matched as exact text.
        /// </summary>
        public const string LAUNCH_BY_AUTOROTATION_FULLSCREEN_APP_ID = "__K_EX_FULLSCREEN_APP";
        public const string LAUNCH_BY_AUTOROTATION_ROTATING_TO_KEY = "__K_EX_ROTATING_TO";
        public const string CASTING_NOTIFY_KEY = "casting";
        public const string CASTING_LOCK_STATUS_KEY = "lockStatus";

        public const string LAUNCH_BY = "LaunchBy";
        public const string LAUNCH_DATA = "LaunchData";
        public const string CALLER_ID = "CallerID";
        public const string CALLER = "Caller";
        public const string SOURCE_TYPE_KEY = "sourcetype";
        public const string SERVICE_ID_KEY = "serviceid";
        public const string MAJOR_CH_KEY = "major"; // Major Ch
        public const string MINOR_CH_KEY = "minor"; // Minor Ch
        public const string SCREEN_NUMBER_KEY = ""; // Input Screen Number

        /// <summary>
        /// Source type values are exact text. TV and TVPLUS are separate values, and the HDMI ports
        /// run from HDMI1 to HDMI6, with no HDMI0.
        /// </summary>
        public const string SOURCE_TYPE_VALUE_TV = "TV";
        public const string SOURCE_TYPE_VALUE_TV_PLUS = "TVPLUS";
        public const string SOURCE_TYPE_VALUE_HDMI1 = "HDMI1";
        public const string SOURCE_TYPE_VALUE_HDMI2 = "HDMI2";
        public const string SOURCE_TYPE_VALUE_HDMI3 = "HDMI3";
        public const string SOURCE_TYPE_VALUE_HDMI4 = "HDMI4";
        public const string SOURCE_TYPE_VALUE_HDMI5 = "HDMI5";
        public const string SOURCE_TYPE_VALUE_HDMI6 = "HDMI6";
        public const string SOURCE_TYPE_VALUE_DISPLAY_PORT = "DisplayPort";
        public const string SOURCE_TYPE_VALUE_USB_C = "USB_C";

        //PIP RTL/LTR widget alignment
        public const string RTL_STRING = "&#x200e;";

        /// <summary>
        /// Each list below is static readonly, which fixes the reference but not the contents: any
        /// code can still Add to or Remove from it, and the change is seen process-wide. The
        /// entries here are literals equal to GAMEBAR_APPID, CHANNEL_LIST_APPID, HOMESETTING_APPID,
        /// GRAPHICZOOM_APPID, EPG_APPID, DATASERVICE_APPID, SHORTCUT_APPID and
        /// CHANNEL_SEARCH_APPID, so editing those constants does not update this list.
        /// </summary>
        public readonly static List<string> NotSupportedPartialAppList = new List<string> { "com.quavilor.tv.gamebar",
            "org.tizen.channel-list",
            "org.tizen.homesetting",
            "org.tizen.graphiczoom",
            "org.tizen.epg",
            "org.tizen.applist",
            "com.quavilor.tv.shortcut",
            "org.tizen.channel-search" };

        /// <summary>
        /// Its single entry is also in NotSupportedPartialAppList, so it marks a subset of those
        /// ids rather than a separate group.
        /// </summary>
        public readonly static List<string> NotSupportedPartialAppKeepCurrentPlayingAppList = new List<string> { "com.quavilor.tv.shortcut" };

        /// <summary>
        /// Five ids: the main viewer and its four subs. TvViewerSubAppList drops the main one, and
        /// TvViewerSubAppListExceptSub1 also drops sub1, so each of the three lists is contained in
        /// the one before it.
        /// </summary>
        public readonly static List<string> TvViewerList = new List<string> { "org.tizen.tv-viewer", "org.tizen.tv-viewer-sub1", "org.tizen.tv-viewer-sub2", "org.tizen.tv-viewer-sub3", "org.tizen.tv-viewer-sub4" };

        public readonly static List<string> TvViewerSubAppList = new List<string> { "org.tizen.tv-viewer-sub1", "org.tizen.tv-viewer-sub2", "org.tizen.tv-viewer-sub3", "org.tizen.tv-viewer-sub4" };

        public readonly static List<string> TvViewerSubAppListExceptSub1 = new List<string> { "org.tizen.tv-viewer-sub2", "org.tizen.tv-viewer-sub3", "org.tizen.tv-viewer-sub4" };

        /// <summary>
        /// The one entry in AirplayAppList is also in MobileAppList, so an id that passes the
        /// airplay check also passes the mobile check.
        /// </summary>
        public readonly static List<string> MobileAppList = new List<string> { "org.tizen.ScreenMirroring-app-tv", "com.quavilor.tv.airplay-app-2" };

        public readonly static List<string> AirplayAppList = new List<string> { "com.quavilor.tv.airplay-app-2" };

        /// <summary>
        /// Holds YOUTUBE_APPID as a literal but not YOUTUBE_TV_APPID, so only the first of the two
        /// ids in YoutubeAppIDList is in this list.
        /// </summary>
        public readonly static List<string> ShowDelayLaunchAppList = new List<string> { "org.tizen.ScreenMirroring-app-tv", "com.quavilor.tv.airplay-app-2", "com.quavilor.tv.UsbCameraApp", "com.quavilor.tv.cobalt-yt" };

        /// <summary>
        /// All five entries also appear in FullOSDSupportList, so this list is a subset of it.
        /// </summary>
        public readonly static List<string> SysAlarmOrPartialAppInFullOSDList = new List<string> { "org.tizen.alert-syspopup",
            "org.tizen.webappservice-commui",
            "com.quavilor.tv.safLaunchBridge",           // PIN Popup
            "org.tizen.usb-launcher-tv",
            "org.tizen.menu" };

        /// <summary>
        /// Nineteen entries, all written as literals; the trailing comma after the last one is
        /// legal in a C# collection initializer.
        /// </summary>
        public readonly static List<string> FullOSDSupportList = new List<string> { "org.tizen.btaudiolist",
            "org.tizen.alert-syspopup",
            "com.quavilor.tv.notification-app",
            "ScreenMirroring-UI",
            "p2p-asm-UI",		//EM-51678 [Multiview] Multiview status continued when Mirroring App was recognized in full OSD status
            "org.tizen.voice-app",
            "com.quavilor.tv.searchall",
            "com.quavilor.tv.bixbycapsuleviewer",
            "org.tizen.ewbs-app", //Emergency Warning Broadcasting System
            "org.tizen.5-way-function",
            "org.tizen.webappservice-commui",   // ICS
            "org.tizen.function-osd",           // StarredCH, DTV Mode indicator
            "com.quavilor.tv.utterance-recommender-app", // Bixby Situation Hint
            "com.quavilor.tv.safLaunchBridge",           // PIN Popup
            "org.tizen.usb-launcher-tv",
            "org.tizen.menu",
            "org.tizen.SmartRC",
            "org.tizen.registerav-ux",
            "org.tizen.registertv-ux", };

        /// <summary>
        /// Kept apart from FullOSDSupportList, and neither of its two ids appears there, so a check
        /// that covers both groups has to test both lists.
        /// </summary>
        public readonly static List<string> EPFullOSDSupportList = new List<string> { "org.tizen.ep-source-app",
            "com.quavilor.ep.multiviewapp" };

        /// <summary>
        /// This list and the next both hold only the value of IOT_DIGITALBUTLER_APPID, as a
        /// literal.
        /// </summary>
        public readonly static List<string> ExitWhenMultiviewTerminatedAppList = new List<string> { "com.quavilor.tv.digitalbutler-app" };

        public readonly static List<string> NeedToCheckWindowDepthFirstPartialAppInFullOSDList = new List<string> { "com.quavilor.tv.digitalbutler-app" };

        /// <summary>
        /// Holds the value of CAMERA_LAUNCHER_APPID as a literal.
        /// </summary>
        public readonly static List<string> SkipToShowNotSupportedPopupAppList = new List<string> { "com.quavilor.tv.camera-launcher" };

        /// <summary>
        /// Both entries are also in FullOSDSupportList.
        /// </summary>
        public readonly static List<string> LockPinPopupAppList = new List<string> { "org.tizen.webappservice-commui",
            "org.tizen.function-osd"};

        /// <summary>
        /// Holds the values of EPG_APPID, CHANNEL_LIST_APPID and MLEDMULTIVIEW_APPID; the first two
        /// are also in NotSupportedPartialAppList.
        /// </summary>
        public readonly static List<string> NeedToAllocTVViewerBelowAppList = new List<string> { "org.tizen.epg",
            "org.tizen.channel-list",
            "com.quavilor.tv.mledmultiview" };

        /// <summary>
        /// This list and the next both hold only the value of CONNECTION_GUIDE_APPID, but they are
        /// separate objects, so adding an id to one leaves the other unchanged.
        /// </summary>
        public readonly static List<string> NeedToAllocDefaultPartialAppListWhenChangingState = new List<string> { "org.tizen.connection-guide-app" };

        public readonly static List<string> NeedToAllocDefaultPartialAppListWhenAssignApp = new List<string> { "org.tizen.connection-guide-app" };

        // TVView
        public enum ImageType { Debug, Perf, Release, ijpeg };

        /// <summary>
        /// Bare file names with no directory. Each directory in CanalysisSourceIconPaths below ends
        /// in a slash, so appending one of these names to one of those directories gives a path
        /// with no extra separator needed.
        /// </summary>
        public readonly static List<string> CanalysisSourceOnlyIcons = new List<string> { "source_icon_bd.png",
            "source_icon_game.png",
            "source_icon_hometheater.png",
            "source_icon_pc.png",
            "source_icon_receiver.png",
            "source_icon_soundbar.png",
            "source_icon_stb.png",
            "source_icon_streamingmediaplayer.png" };

        public readonly static List<string> CanalysisSourceIconPaths = new List<string> { "/usr/share/canalysis/Icon/Source/",
            "/opt/usr/apps/com.quavilor.tv.canalysis-service/shared/Icon/Source/" };

        /// <summary>
        /// Unlike the lists above, this one names the constants, so it follows any change to them.
        /// It holds all five viewer ids plus the value of SCREEN_AIRPLAY_APPID.
        /// </summary>
        public readonly static List<string> SupportDolbySoundAppIdList = new List<string> { TVVIEWER_APPID,
            TVVIEWER_SUB_ONE_APPID,
            TVVIEWER_SUB_TWO_APPID,
            TVVIEWER_SUB_THREE_APPID,
            TVVIEWER_SUB_FOUR_APPID,
            SCREEN_AIRPLAY_APPID };

        //Add/Delete Input Sources
        public static int MAX_INITIAL_GUIDE_COUNT = 5;
        /// <summary>
        /// This count and MAX_INITIAL_GUIDE_COUNT above are mutable static ints, not const, so
        /// their values can change at run time and every reader sees the change.
        /// </summary>
        public static int MAX_SAVED_ITEM_COUNT = 3;

        //For Watchdog, safety code for No access File-System
        public static string DISABLE_PRELOADING_FILE_PATH = "/tmp/multiview_low_memory";

        /// <summary>
        /// These two lists hold enum values from the imported namespaces for membership tests.
        /// List.Contains scans the list linearly, which costs little at three entries each.
        /// </summary>
        public readonly static List<RequestReason> NeedToProcessMultiLaunchReasonList = new List<RequestReason> { RequestReason.RBT_MULTI_LAUNCH,
            RequestReason.RBT_MULTI_LAUNCH_TO_FIRST_POSITION,
            RequestReason.RBT_MULTI_LAUNCH_TO_SECOND_POSITION };
        public readonly static List<MVLaunchBy> MultiLaunchCaseList = new List<MVLaunchBy> { MVLaunchBy.MV_LAUNCH_BY_ALL_APP_TO_FIRST_POSITION,
            MVLaunchBy.MV_LAUNCH_BY_ALL_APP_TO_RIGHT_SIDE,
            MVLaunchBy.MV_LAUNCH_BY_ALL_APP_TO_LEFT_SIDE };
        // For multiview performance in low performance chipset
        public readonly static List<string> LowPerformanceChipsetList = new List<string> { "OSCARS", };

        /// <summary>
        /// These two lists hold the same two apps in two forms, app id and store id, by naming the
        /// constants, and they are what IsYoutubeFamilyApp searches.
        /// </summary>
        public readonly static List<string> YoutubeAppIDList = new List<string> { YOUTUBE_APPID,
            YOUTUBE_TV_APPID };
        public readonly static List<string> YoutubeStoreIDList = new List<string> { YOUTUBE_STORE_ID,
            YOUTUBE_TV_STORE_ID };

        /// <summary>
        /// Translates either of the two app ids in YoutubeAppIDList into its store id and returns
        /// every other input unchanged, so the result is not necessarily a store id. The switch
        /// matches by case-sensitive string equality, and a null appid matches no case, so null
        /// comes back. Example: YOUTUBE_TV_APPID yields YOUTUBE_TV_STORE_ID, while SHORTCUT_APPID
        /// comes back as itself.
        /// </summary>
        public static string GetStoreIdFromAppId(string appid)
        {
            switch (appid)
            {
                case YOUTUBE_APPID:
                    return YOUTUBE_STORE_ID;
                case YOUTUBE_TV_APPID:
                    return YOUTUBE_TV_STORE_ID;
                default:
                    return appid;
            }
        }

        /// <summary>
        /// The inverse of GetStoreIdFromAppId for the same two pairs, with unmapped values and null
        /// passed through unchanged. Feeding any input except the two store ids through
        /// GetStoreIdFromAppId and then this method gives back the starting string. A store id
        /// itself does not survive the round trip: YOUTUBE_STORE_ID passes the first call unchanged
        /// and then becomes YOUTUBE_APPID.
        /// </summary>
        public static string GetAppIdFromStoreId(string storeId)
        {
            switch (storeId)
            {
                case YOUTUBE_STORE_ID:
                    return YOUTUBE_APPID;
                case YOUTUBE_TV_STORE_ID:
                    return YOUTUBE_TV_APPID;
                default:
                    return storeId;
            }
        }
        /// <summary>
        /// Returns true when id equals either app id or either store id, by exact, case-sensitive
        /// matching through List.Contains. YOUTUBE_APPID_PREFIX is not used, so YOUTUBE_REAL_APPID,
        /// or any other id that merely starts with that prefix, gives false. A null id also gives
        /// false, because neither list holds null.
        /// </summary>
        public static bool IsYoutubeFamilyApp(string id)
        {
            if (YoutubeAppIDList.Contains(id) || YoutubeStoreIDList.Contains(id))
            {
                return true;
            }
            return false;
        }
    }
}
