/*
 * Holds the launcher's shared literal values: two NUI easing curves, font family names, file paths
 * and a size limit, log tags, package and app ids, image asset file names, color preset ids,
 * device id strings, feature config keys, display strings, promotion category keys, vconf keys and
 * timing values. The const members are compiled into each place that uses them, while the static
 * readonly ones, including the paths taken from the platform environment, are evaluated once
 * before the class is first used.
 */
using Tizen.NUI;
using Tizen.System;

namespace com.quavilor.tv.CameraLauncher
{
    internal static partial class Constants
    {
        /// <summary>
        /// Both curves are cubic Bezier easings given by two control points; here the first point's
        /// y is 1.796, so the output overshoots, reaching about 1.17 at curve parameter 0.5 before
        /// settling at 1.
        /// </summary>
        public static readonly AlphaFunction ALPHAFUNCTION_ELASTIC = new AlphaFunction(new Vector2(0.348f, 1.796f), new Vector2(0.013f, 1));
        /// <summary>
        /// The second control point's y of 1.15 gives a small late overshoot: at curve parameter
        /// 0.9 the output is about 1.02, and it returns to 1 at the end.
        /// </summary>
        public static readonly AlphaFunction ALPHAFUNCTION_FOCUS_OUT = new AlphaFunction(new Vector2(0.26f, 0.6f), new Vector2(0.0f, 1.15f));

        public static readonly string TEXT_FONTFAMILY_ONE700 = "QuavilorOneUI_700";
        public static readonly string TEXT_FONTFAMILY_ONE600 = "QuavilorOneUI_600";
        public static readonly string TEXT_FONTFAMILY_ONE500 = "QuavilorOneUI_500";
        public static readonly string TEXT_FONTFAMILY_ONE400 = "QuavilorOneUI_400";
        /****************************************************/
        public static readonly string SUPPORTED_CAM_FILE_PATH_EMP = "/opt/data/ci_fw_update/camera_list/supported_camera_list.txt";
        /// <summary>
        /// Read from the platform environment during static initialization; it must stay above
        /// SUPPORTED_CAM_FILE_PATH_APP_RES, because static initializers in one file run in text
        /// order and the concatenation below would otherwise see null and yield only the suffix.
        /// </summary>
        public static readonly string APPS_RO_PATH = PlatformConfig.GetEnv("TZ_SYS_RO_APP");
        public static readonly string SUPPORTED_CAM_FILE_PATH_APP_RES = APPS_RO_PATH + "/usbcam-sourceprovider/res/files/supported_camera_list.txt";
        /// <summary>
        /// 1048576 is 1024 × 1024.
        /// </summary>
        public static readonly int MAX_FILE_SIZE = 1048576;
        /// <summary>
        /// Verbatim strings with no backslashes, so they equal the plain literals; these two are
        /// static readonly while the vconf keys further down are const.
        /// </summary>
        public static readonly string VCONF_DB_GAME_HOME_LAUNCHER_LIST = @"db/gamehome/launcher/list";
        public static readonly string VCONF_DB_WORKSPACE_LAUNCHER_LIST = @"db/workspace/launcher/list";

        /// <summary>
        /// Every tag except PLAYER_TAG has the same value, so filtering logs by tag does not
        /// separate them.
        /// </summary>
        public const string TAG = "CameraLauncher";
        public const string INFRA_TAG = "CameraLauncher";
        public const string DOMAIN_TAG = "CameraLauncher";
        public const string PRESENTER_TAG = "CameraLauncher";
        public const string PLAYER_TAG = "CameraLauncher_Player";

        public const string SELF_PACKAGE_ID = "com.quavilor.tv.camera-launcher";

        public const string SHEALTH_LAUNCH = "SHEALTH_LAUNCH";
        public const string USB_CAM_PACKAGE_ID = "com.quavilor.tv.UsbCameraApp";

        public const string YOUTUBE_APP_ID = "111299001912";//tizen:appid
        public const string YOUTUBE_PACKAGE_ID = "com.quavilor.tv.cobalt-yt";
        public const string MULTIVIEW_APPID = "com.quavilor.tv.multiscreen";
        public const string CONNECTION_GUIDE_PACKAGE_ID = "org.tizen.connection-guide-app";//tizen:appid
        public const string QUAVILOR_HEALTH_PACKAGE_ID = "com.quavilor.tv.quavilor-health";
        public const string GESTURE_PACKAGE_ID = "org.tizen.wizard";

        // asset path
        public const string CAM_BG_FULL = "cam_bg_full.png";
        public const string CAM_BG_LIST = "cam_bg_list.png";
        public const string CAM_IMG_PIG_BG = "cam_img_pig_bg.png";
        public const string CAM_IC_FTE = "cam_ic_fte.svg";
        public const string NO_CAM_BG_16_9 = "cam_bg_nocamera_16_9.png";
        public const string NO_CAM_BG_9_16 = "cam_bg_nocamera_9_16.png";
        /// <summary>
        /// Landscape promotion images, resolved by PromotionDatas through
        /// ResourceUtility.GetResourcePath with LocalPath.ThemeResourcePath; constant suffixes
        /// count from 0 but file names from 01, e.g. CAM_IMG_FTE_2 is cam_img_fte_03.png.
        /// </summary>
        public const string CAM_IMG_FTE_0 = "cam_img_fte_01.png";
        public const string CAM_IMG_FTE_1 = "cam_img_fte_02.png";
        public const string CAM_IMG_FTE_2 = "cam_img_fte_03.png";
        public const string CAM_IMG_FTE_3 = "cam_img_fte_04.png";
        /// <summary>
        /// Portrait counterparts, assigned to ItemPromotion.ImagePortrait at the same index as the
        /// landscape image above.
        /// </summary>
        public const string CAM_IMG_FTE_P_0 = "cam_img_fte_p_01.png";
        public const string CAM_IMG_FTE_P_1 = "cam_img_fte_p_02.png";
        public const string CAM_IMG_FTE_P_2 = "cam_img_fte_p_03.png";
        public const string CAM_IMG_FTE_P_3 = "cam_img_fte_p_04.png";
        public const string CATEGORY_1 = "cam_ic_category_01.svg";
        public const string CATEGORY_2 = "cam_ic_category_02.svg";
        public const string CATEGORY_3 = "cam_ic_category_03.svg";
        public const string CATEGORY_4 = "cam_ic_category_04.svg";

        public const string TVVIEWER_APPID = "org.tizen.tv-viewer";
        public const string SCREEN_MIRRORING_PACKAGE_ID = "org.tizen.ScreenMirroring-app-tv";
        public const string SCREEN_MIRRORING_APPNAME = "ScreenMirroring-app-tv";
        public const string ALERT_SYS_POPUP_APP_ID = "org.tizen.alert-syspopup";

        public const string TTS_VCONF_KEY = "db/setting/accessibility/tts";
        public const string HOME_OWNER_SHARE_TMP_DIR = "/home/owner/share/tmp/";

        // id of text color style preset
        public const string TEXT_COLOR_1100 = "CC_Basic1100";
        public const string TEXT_COLOR_190 = "CC_Basic190";
        public const string TEXT_COLOR_170 = "CC_Basic170";
        public const string TEXT_COLOR_180 = "CC_Basic180";
        public const string TEXT_COLOR_PRESET_1100 = "CP_Info1100";
        public const string FTE_ICON_COLOR_PRESET_170 = "CP_Info170";
        public const string BACKGROUND_COLOR_PRESET_110 = "CP_Plane110";
        public const string BACKGROUND_COLOR_PRESET_BG200 = "CC_BG200";

        // device id
        public const string DEVICE_ID_NOT_READY = "NOT_READY";
        public const string DEVICE_ID_TV = "REP.DEVICE.TV";
        public const string DEVICE_ID_PROJECTOR = "REP.DEVICE.PROJECTOR";
        public const string DEVICE_ID_LED = "REP.DEVICE.MICRO.LED";
        public const string DEVICE_ID_SMART_MONITOR = "REP.DEVICE.SMART.MONITOR";
        public const string DEVICE_ID_ODYSSEY_ARK = "REP.DEVICE.ODYSSEY.ARK";
        public const string DEVICE_ID_MONITOR = "REP.DEVICE.MONITOR";
        public const string DEVICE_ID_FRAME = "REP.DEVICE.THE.FRAME";
        public const string DEVICE_ID_QUAVILOR_THE_WALL = "REP.DEVICE.QUAVILOR.THE.WALL";
        public const string DEVICE_ID_THE_WALL = "REP.DEVICE.THE.WALL";
        /// <summary>
        /// The constant's name and its value differ here (REP.DEVICE.SCREEN), so a search for the
        /// value finds this entry, not a search for the name.
        /// </summary>
        public const string DEVICE_ID_TUNERLESS_TV = "REP.DEVICE.SCREEN";

        // fms code
        public const string FMS_THE_WALL_VERSION = "com.quavilor/featureconf/the_wall_version";
        /// <summary>
        /// Every feature key shares the com.quavilor/featureconf/ prefix, and the part after it
        /// does not always repeat the constant's name, e.g. FMS_TUNERLESS_TV reads
        /// broadcast.removable_rf_tuner_support.
        /// </summary>
        public const string FMS_SMART_MONITOR = "com.quavilor/featureconf/product.smart_monitor_feature_support";
        public const string FMS_GAME_SCREEN_MONITOR = "com.quavilor/featureconf/product.is_game_screen_monitor";
        public const string FMS_FRAME_TV = "com.quavilor/featureconf/frame_tv";
        public const string FMS_TUNERLESS_TV = "com.quavilor/featureconf/broadcast.removable_rf_tuner_support";
        public const string FMS_PRODUCT_TYPE = "com.quavilor/featureconf/product.product_type";
        public const string FMS_LFD_SBB_TYPE = "com.quavilor/featureconf/lfd_sbb_type";
        public const string FMS_GESTURE = "com.quavilor/featureconf/gesture_interaction.gesture_recognition";
        public const string FMS_DEVICE_SID = "com.quavilor/featureconf/product.device_sid";
        public const string FMS_KANTSU2E = "com.quavilor/featureconf/product.chipset";
        public const string FMS_MULTIVIEW = "com.quavilor/featureconf/multiview.support";
        public const string FMS_AOT_SUPPORT = "com.quavilor/featureconf/android_on_tizen.support";
        public const string FMS_WORKOUT_SUPPORT = "com.quavilor/featureconf/usb_cam.workout_support";
        public const string FMS_POGO_SUPPORT = "com.quavilor/featureconf/cx_core.pogo_pin_support";
        public const string FMS_PRODUCT_MANUFACTURER = "com.quavilor/featureconf/product.manufacturer";
        public const string FMS_MOBILE_SUPPORT = "com.quavilor/featureconf/mobile_camera.support";

        // string
        public const string QUAVILOR_VIDEO_CALL = "Quavilor Video Call";
        public const string GOODLE_MEET = "Google Meet";
        public const string MUTLI_VIEW_PRESET = "Multi View(Preset)";
        public const string QUAVILOR_HEALTH = "Quavilor Health";
        public const string HEALTH_MONITOR = "Health Monitor";
        public const string GOODOC = "Goodoc";
        public const string HEALTH_TAP = "HealthTap";
        public const string LEARN_GESTURE_FUNCTIONS = "Learn Gesture Functions";
        public const string LAUNCH_GUIDE_USB = "usb";
        public const string LAUNCH_GUIDE_MOBILE = "mobile";
        // category

        public const string VIDEO_CALL_CATEGORY = "VideoCall";
        /// <summary>
        /// These category values are the keys of PromotionDatas' dictionary and are looked up by
        /// each service's Category; a category outside them makes OnUpdatePromotions throw
        /// KeyNotFoundException.
        /// </summary>
        public const string HOME_WORKOUT_CATEGORY = "HomeWorkout";
        public const string HEALTH_CARE_CATEGORY = "HealthCare";
        public const string GESTTURE_CATEGORY = "Gesture";

        // vconf key
        public const string VCONF_MENU_LANGUAGE = "db/menu_widget/language";
        /// <summary>
        /// In vconf, keys under db/ are persisted and keys under memory/ are kept only in memory,
        /// so a memory/ value does not survive a reboot.
        /// </summary>
        public const string VCONF_BLE_ADVERTISE_MOBILE = "memory/camera/ble_advertise_mobile";
        public const string VCONF_CURRENT_FULLSCREEN_APP = "memory/appfw/current_fullscreen_appid";
        public const string VCONF_DB_EDEN_LAUNCHER_LIST = "db/eden/launcher/list";
        public const string VCONF_DB_ADDTOHOME_TYPE = "db/first_screen/add_to_home_type";

        // time
        public const uint JUMP_TO_FTE_TIME = 1000;
        /// <summary>
        /// uint, so these values cannot be negative; the voice-on duration is three times the
        /// voice-off one (21000 = 3 × 7000).
        /// </summary>
        public const uint FTE_PAGE_ANIMATION_TIME_Voice_OFF = 7000;
        public const uint FTE_PAGE_ANIMATION_TIME_Voice_ON = 21000;

    };
}
