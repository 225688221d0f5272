/*
 * Compile-time string, integer and double constants used across the app: a log tag, app and
 * package ids, data file locations, remote-control key names, movie and guide image file names,
 * feature-configuration keys, vconf keys, RGB gain ranges and default target values. The class
 * holds no state and no methods. Because every member is const and the class is internal, each
 * value is copied into the code that uses it in this assembly at compile time, so changing one
 * only needs a rebuild of this assembly.
 */
namespace EzcalApp.Configs
{
    internal class Constants
    {
        public const string LOG_TAG = "ezcalapp";
        public const string CSFS_APP_ID = "com.quavilor.tv.csfs";
        public const string PACKAGE_NAME = "com.quavilor.tv.ezcalapp";
        public const string FILELOG_NAME = @"/run/user/5001/ezcalapplog.txt";
        /// <summary>
        /// Root of the app's writable data directory. The flag file and JSON paths below write this
        /// prefix out again as literal text rather than building on this constant, so changing it
        /// here does not move them; each one has to be edited separately.
        /// </summary>
        public const string EZCAL_RW_PATH = @"/opt/data/com.quavilor.tv.ezcalapp";
        /// <summary>
        /// A flag file path with no extension, unlike the four .json data files that follow it.
        /// </summary>
        public const string USE_FACTORY_DATA_FILE_FLAG_PATH = @"/opt/data/com.quavilor.tv.ezcalapp/usefactorydata";
        public const string PICTURE_INFO_PATH = @"/opt/data/com.quavilor.tv.ezcalapp/pictureinfo.json";
        public const string PICTURE_INFO_V2_PATH = @"/opt/data/com.quavilor.tv.ezcalapp/pictureinfo_v2.json";
        public const string CUSTOM_MEASURE_DATA_PATH = @"/opt/data/com.quavilor.tv.ezcalapp/customMeasureData.json";
        public const string OBBEVAN_DATA_PATH = @"/opt/data/com.quavilor.tv.ezcalapp/ObbevanData.json";
        public const string MSF_REQUEST_EVENT = @"/sec/tv/appdata/ezcalapp";
        /// <summary>
        /// Only these two app status strings are defined here.
        /// </summary>
        public const string APP_STATUS_READY = "ready";
        public const string APP_STATUS_ABNORMAL = "abnormal";

        /// <summary>
        /// Remote-control key names in X11 XF86 keysym form. Power off has two entries, a main one
        /// and a discrete one, while the digit keys are plain single-character strings.
        /// </summary>
        public const string KEY_RED = "XF86Red";
        public const string KEY_GREEN = "XF86Green";
        public const string KEY_YELLOW = "XF86Yellow";
        public const string KEY_BLUE = "XF86Blue";
        public const string KEY_EXIT = "XF86Exit";
        public const string KEY_RETURN = "XF86Back";
        public const string KEY_POWER_OFF = "XF86PowerOff";
        public const string KEY_POWER_OFF_SUB = "XF86DiscretPowerOff";
        public const string KEY_MUTE = "XF86AudioMute";
        public const string KEY_1 = "1";
        public const string KEY_2 = "2";
        public const string KEY_3 = "3";
        public const string KEY_9 = "9";

        /// <summary>
        /// The black movie names carry no extension, unlike the complete-movie names below, which
        /// include .mp4 in the constant itself.
        /// </summary>
        public const string BLACK_SDR_MOVIE_FILE_NAME = "black_v";
        public const string BLACK_HDR_MOVIE_FILE_NAME = "black_fhd_hdr";

        /// <summary>
        /// Concatenating two literals is folded at compile time, so each value is one string ending
        /// in .mp4 and can still be const. Types 1 and 2 each come in a landscape and a portrait
        /// variant.
        /// </summary>
        public const string COMPLETE_MOVE_FILE_NAME_LANDSCAPE_TYPE_1 = "complete_landscape_type_1" + ".mp4";
        public const string COMPLETE_MOVE_FILE_NAME_PORTRAIT_TYPE_1 = "complete_portrait_type_1" + ".mp4";
        public const string COMPLETE_MOVE_FILE_NAME_LANDSCAPE_TYPE_2 = "complete_landscape_type_2" + ".mp4";
        public const string COMPLETE_MOVE_FILE_NAME_PORTRAIT_TYPE_2 = "complete_portrait_type_2" + ".mp4";

        /// <summary>
        /// Shared theme resource root. GUIDE_VIEW_BG below repeats this prefix in full instead of
        /// composing it, so the two must be kept in step by hand.
        /// </summary>
        public const string THEME_RES_PATH = @"/usr/apps/com.quavilor.tv.theme-resource/shared/res";
        // BG img include slot.
        public const string GUIDE_VIEW_BG = @"/usr/apps/com.quavilor.tv.theme-resource/shared/res/PRINCIPLE/FLUX/i_img_2020bg.png";
        /// <summary>
        /// Guide image names by product kind: TV, projector, signage and expert monitor map to
        /// type0, type1, type3 and type4. No type2 name is defined here, and the expert monitor
        /// entry is a .json file while the others and the completion image are .svg.
        /// </summary>
        public const string GUIDE_VIEW_IMG_FILE_NAME_TV = @"guide_image_view_type0" + ".svg";
        public const string GUIDE_VIEW_IMG_FILE_NAME_PRJECTOR = @"guide_image_view_type1" + ".svg";
        public const string GUIDE_VIEW_IMG_FILE_NAME_SIGNAGE = @"guide_image_view_type3" + ".svg";
        public const string GUIDE_VIEW_IMG_FILE_NAME_EXPERT_MONITOR = @"guide_image_view_type4" + ".json";
        public const string MEASURE_COMPLETE_IMG_FILE_NAME = @"guide_image_complete" + ".svg";

        /// <summary>
        /// Feature-configuration lookup keys, all under the same featureconf prefix. Most sit under
        /// ezcal.intelligent_calibration, but the monitor and product keys use product., the panel
        /// resolution keys sit directly under featureconf, and the luminance interval key joins its
        /// last segment with an underscore instead of a dot. Each key text must therefore be copied
        /// exactly rather than rebuilt from a pattern.
        /// </summary>
        public const string FMS_KEY_EZCAL_SUPPORT = "com.quavilor/featureconf/ezcal.intelligent_calibration.support";
        public const string FMS_KEY_EZCAL_EZCAL_MODE = "com.quavilor/featureconf/ezcal.intelligent_calibration.ezcalmode";
        public const string FMS_KEY_EZCAL_SUPPORT_PICTURE_MODE = "com.quavilor/featureconf/ezcal.intelligent_calibration.support_picture_mode";
        public const string FMS_KEY_EZCAL_GUIDE_VIEW_TYPE = "com.quavilor/featureconf/ezcal.intelligent_calibration.guide_view_type";
        public const string FMS_KEY_EZCAL_COMPLETE_MOVIE_TYPE = "com.quavilor/featureconf/ezcal.intelligent_calibration.complete_movie_type";
        public const string FMS_KEY_EZCAL_PATTERN_TYPE = "com.quavilor/featureconf/ezcal.intelligent_calibration.pattern_type";
        public const string FMS_KEY_EZCAL_USE_JSON_CAMERA_CAL_DATA = "com.quavilor/featureconf/ezcal.intelligent_calibration.use_jason_camera_cal_data";
        public const string FMS_KEY_EZCAL_MEDICAL_SUPPORT = "com.quavilor/featureconf/ezcal.intelligent_calibration.medical_support";
        public const string FMS_KEY_EZCAL_MONITOR_SUPPORT = "com.quavilor/featureconf/product.smart_monitor_feature_support";
        public const string FMS_KEY_EZCAL_PROFESSIONAL_MONITOR = "com.quavilor/featureconf/product.professional_monitor";
        public const string FMS_KEY_EZCAL_SUPPORT_COLOR_SPACE = "com.quavilor/featureconf/ezcal.intelligent_calibration.support_color_space";
        public const string FMS_KEY_EZCAL_TARGET_COLOR_GROUP = "com.quavilor/featureconf/ezcal.intelligent_calibration.target_color_group";
        /// <summary>
        /// The constant names run in parallel (MIN, MAX), but the key texts do not: the minimum
        /// ends in luminance_min while the maximum ends in max_luminance.
        /// </summary>
        public const string FMS_KEY_EZCAL_MIN_LUMINANCE = "com.quavilor/featureconf/ezcal.intelligent_calibration.luminance_min";
        public const string FMS_KEY_EZCAL_MAX_LUMINANCE = "com.quavilor/featureconf/ezcal.intelligent_calibration.max_luminance";
        public const string FMS_KEY_EZCAL_DEFAULT_LUMINANCE = "com.quavilor/featureconf/ezcal.intelligent_calibration.default_luminance";
        public const string FMS_KEY_EZCAL_LUMINANCE_INTERVAL = "com.quavilor/featureconf/ezcal.intelligent_calibration_luminance_interval";
        public const string FMS_KEY_EZCAL_GAMMA_MIN = "com.quavilor/featureconf/ezcal.intelligent_calibration.gamma_min";
        public const string FMS_KEY_EZCAL_GAMMA_MAX = "com.quavilor/featureconf/ezcal.intelligent_calibration.gamma_max";
        public const string FMS_KEY_EZCAL_GAMMA_DEFAULT = "com.quavilor/featureconf/ezcal.intelligent_calibration.gamma_default";
        public const string FMS_KEY_EZCAL_GAMMA_INTERVAL = "com.quavilor/featureconf/ezcal.intelligent_calibration.gamma_interval";
        public const string FMS_KEY_EZCAL_COLOR_TEMP_MIN = "com.quavilor/featureconf/ezcal.intelligent_calibration.color_temperature_min";
        public const string FMS_KEY_EZCAL_COLOR_TEMP_MAX = "com.quavilor/featureconf/ezcal.intelligent_calibration.color_temperature_max";
        public const string FMS_KEY_EZCAL_COLOR_TEMP_DEFAULT = "com.quavilor/featureconf/ezcal.intelligent_calibration.color_temperature_default";
        public const string FMS_KEY_EZCAL_COLOR_TEMP_INTERVAL = "com.quavilor/featureconf/ezcal.intelligent_calibration.color_temperature_interval";
        public const string FMS_KEY_EZCAL_COLOR_TEMP_RECOMMEND_LUMI_INDEX = "com.quavilor/featureconf/ezcal.intelligent_calibration.color_temperature.recommand_lumi_index";
        public const string FMS_KEY_PANEL_RESOLUTION_WIDTH = "com.quavilor/featureconf/panel_resolution_width";
        public const string FMS_KEY_PANEL_RESOLUTION_HEIGHT = "com.quavilor/featureconf/panel_resolution_height";
        public const string FMS_KEY_OSD_RESOLUTION_WIDTH = "com.quavilor/featureconf/product.osd_resolution_width";
        public const string FMS_KEY_OSD_RESOLUTION_HEIGHT = "com.quavilor/featureconf/product.osd_resolution_height";
        public const string FMS_KEY_MAX_BACKLIGHT = "com.quavilor/featureconf/setting.menuitem.backlight.max";
        public const string FMS_KEY_PRODUCT_TYPE = "com.quavilor/featureconf/product.product_type"; // TV/Signage/Monitor/Picture Projector/SBB -> TV/AuxDisplay/ProfessionalMonitor/Projector/SoundBar
        public const string FMS_KEY_PRODUCT_32P_WB_SUPPORT = "com.quavilor/featureconf/product.32p_white_balance_support";
        public const string FMS_KEY_PRODUCT_GAMMA_RANGE = "com.quavilor/featureconf/product.gamma_range";
        public const string FMS_KEY_EZCAL_LUMINANCE_CHANGE_DELAY = "com.quavilor/featureconf/ezcal.intelligent_calibration.luminance_change_delay";

        /// <summary>
        /// Four integers joined by underscores in a single string.
        /// </summary>
        public const string FAKE_FMS_CALIBRATION_TIME = "30_900_900_900";

        public const int BACKLIGHT_MIN = 0;
        public const int BEST_LUMINANCE_RETRY_CNT = 10;

        /// <summary>
        /// Tizen vconf key paths. Keys starting with db/ are stored persistently by vconf, while
        /// keys starting with memory/ live only in volatile memory and are lost on reboot.
        /// </summary>
        public const string VCONF_KEY_AI_INTELLIGENT_ENABLE = "db/aitech/enable";
        public const string VCONF_KEY_AI_INTELLIGENT_BRIGHTNESS = "db/last/enable/ai_brightness";
        public const string VCONF_KEY_AI_INTELLIGENT_SOUND = "db/last/enable/ai_sound";
        public const string VCONF_KEY_AI_INTELLIGENT_AVA_ONOFF = "db/aisound-app/ava_onoff_flag";
        public const string VCONF_KEY_AI_INTELLIGENT_ACTIVE_VOICE_AMPLIFIER = "db/last/enable/active_voice_amplifier";
        public const string VCONF_KEY_AI_INTELLIGENT_VOLUME = "db/last/enable/ai_volume";
        public const string VCONF_KEY_AI_INTELLIGENT_VOLUME_SETTING = "db/menu/ai/volume_setting";
        public const string VCONF_KEY_EWBS = "memory/ewbs-app/input_window_id";
        /// <summary>
        /// The key text reads materValue, which differs from the constant name. The text, not the
        /// name, is what identifies the key.
        /// </summary>
        public const string VCONF_KEY_EZCAL_MASTER_VALUE = "memory/ezcal/materValue";
        public const string VCONF_KEY_EZCAL_SET_TDDG = "memory/ezcal/setTDDG";
        public const string VCONF_KEY_CALIBRATION_TARGET_INFO = "memory/ezcal/calibration_target_info";
        public const string VCONF_KEY_IS_WORKING = "memory/ezcal/is_working";
        public const string VCONF_KEY_CALIBRATED_MODE = "db/ezcal/calibrated_mode";
        public const string VCONF_KEY_DISPLAY_ORIENTATION = "db/menu/onscreendisplay/display_orientation/onscreen_menu_orientation";
        public const string VCONF_KEY_QR_GUIDE_VISIBLE = "memory/menu/picture/ezcal_qrcode_visible";

        public const string FACTORY_CAL_DATA_DUMMY = "0.6800,0.3200,106.39/0.2650,0.6900,335.59/0.1500,0.0600,58.01/0.2800,0.2800,500.00/0.2800,0.2800,14.50/0.3127,0.329,237.0/1/1";

        /// <summary>
        /// Two RGB gain ranges. The common range is -50..50 with default 0, its exact midpoint. The
        /// LFD range is 0..255 with default 128, the upper of the two middle values, since (0 +
        /// 255) / 2 = 127.5.
        /// </summary>
        public const int COMMON_RGB_GAIN_MIN = -50;
        public const int COMMON_RGB_GAIN_MAX = 50;
        public const int COMMON_RGB_GAIN_DEFAULT = 0;
        public const int LFD_RGB_GAIN_MIN = 0;
        public const int LFD_RGB_GAIN_MAX = 255;
        public const int LFD_RGB_GAIN_DEFAULT = 128;

        // MGA TARGET Patch
        public const int DEFAULT_MGATARGET_INDEX = 3;
        /// <summary>
        /// Default patch levels: RGB and white at 100, gray at 20. Each is paired with the
        /// color-tone name a few lines below: COOL for RGB, and WARM2 for white and gray.
        /// </summary>
        public const int DEFAULT_MGATARGET_IRE_RGB = 100;
        public const int DEFAULT_MGATARGET_IRE_WHITE = 100;
        public const int DEFAULT_MGATARGET_IRE_GRAY = 20;
        public const double DEFAULT_MGATARGET_GAIN = 0.02899;
        public const int DEFAULT_MGATARGET_GAIN_OFFSET = 100000;
        public const string DEFAULT_MGATARGET_COLOR_TONE_RGB = "COOL";
        public const string DEFAULT_MGATARGET_COLOR_TONE_WHITE = "WARM2";
        public const string DEFAULT_MGATARGET_COLOR_TONE_GRAY = "WARM2";

        // TDDG Cmd
        public const string TDDG_CMD_SCALER_PATTERN_ON = "SC_ON";
        /// <summary>
        /// Off counterpart of SC_ON; the two strings form an on/off pair.
        /// </summary>
        public const string TDDG_CMD_SCALER_PATTERN_OFF = "SC_OFF";
    }
}
