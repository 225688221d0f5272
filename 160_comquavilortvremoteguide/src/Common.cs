/*
 * Shared constants for the remote guide: device names, app IDs, log tag, config file names,
 * setting keys, feature-config keys, timer lengths and exit codes. The `const` members are copied
 * into each caller when it is compiled. The three `static readonly` strings are read at run time
 * instead, so changing a `const` here means rebuilding every assembly that uses it.
 */
namespace com.quavilor.tv.remoteguide
{
    public static class Common
    {
        public const string WHEEL_DEVICE_NAME = "detent_key_device";
        public const string FLOATINGMENU_DEVICE_NAME = "FloatingMenu";
        public const string APP_ID_SELF  = "com.quavilor.tv.remoteguide";
        public const string APP_ID_SHORTCUT  = "com.quavilor.tv.shortcut";
        public const string LOG_TAG = "REMOTEGUIDE";
        /// <summary>
        /// Only the names of the JSON config files are defined here; this class neither opens nor
        /// parses them.
        /// </summary>
        public const string SC_CONFIG_FILE = "guide_norm.json";
        public const string ARK_CONFIG_FILE = "guide_wheel.json";
        public const string AOT_CONFIG_FILE = "guide_norm_AOT.json";
        /// <summary>
        /// These three are `static readonly` rather than `const`, so they are read from this class
        /// at run time instead of being copied into callers.
        /// </summary>
        public static readonly string MENU_HIGHCONTRAST = "db/menu/system/accessibility/highcontrast";
        public static readonly string EV_CLOSEFROM = "EV_CLOSEFROM";
        public static readonly string CAT_CLOSEFROM = "EV001";
        public const string SYSLANGUAGE = "db/menu_widget/language";
        public const string DEVICE_SMART_CONTROL = "Smart Control 2016";
        public const string DEVICE_ARK_CONTROL = "Ark Switch 2022";
        /// <summary>
        /// Timer and timeout lengths are plain integers with no unit attached here. The long-press
        /// names pair 3000 with `3SEC` and 2000 with `2SEC`, but each caller decides how a value is
        /// used.
        /// </summary>
        public const int LONG_PRESS_PLAY = 700;
        public const int LONG_PRESS_3SEC = 3000;
        public const int LONG_PRESS_2SEC = 2000;
        public const int ANI_SHOW_HIDE_1 = 200;
        public const int ANI_SHOW_HIDE_3 = 500;
        public const int POPUP_TIMEOUT = 60000;
        public const int POPUP_TTS_TIMEOUT = 2000;
        public const int EXIT_TIMER = 50;
        public const int SHOW_TIMER = 50;
        public const int BYPASS_KEY_TIMER = 100;
        public const int PREEMPTIVE_SHOW_TIMER = 5000;
        public const string EVENT_B_SCREEN_PRACTICE_FINISHED = "EVENT_B_SCREEN_PRACTICE_FINISHED";
        public const string EVENT_EXIT = "EVENT_EXIT";
        /// <summary>
        /// Feature-config keys are lookup names only; this class holds no values for them.
        /// </summary>
        public const string FMS_GAME_SCREEN_MONITOR = "com.quavilor/featureconf/product.is_game_screen_monitor";
        public const string FMS_SC_TYPE = "com.quavilor/featureconf/sc_type";
        public const string FMS_FrameTV = "com.quavilor/featureconf/frame_tv";
        public const string FMS_FrameTV_ART_ONLY = "com.quavilor/featureconf/artapp.artmode_only_support";
        public const string FMS_ANDROID_ON_TIZEN_SUPPORT = "com.quavilor/featureconf/android_on_tizen.support";
        public const string FMS_ROTATOR_MAX_PANEL_SIZE = "com.quavilor/featureconf/product.rotation_accessory_max_panel_size";
        /// <summary>
        /// The data path already ends in a slash, so a file name can be appended directly. The two
        /// count-file suffixes start with an underscore, so a file name built from them needs
        /// something in front.
        /// </summary>
        public const string RW_DATA_PATH = "/opt/usr/home/owner/apps_rw/com.quavilor.tv.remoteguide/data/";
        public const string VCONF_FACTORY_RESET_CNT = "db/factory/factory_reset_count";
        public const string VCONF_SERVICE_RESET_CNT = "db/factory/service_reset_count";
        public const string FACTORY_CNT_FILE_SUFFIX = "_factory_first_entry.txt";
        public const string SERVICE_CNT_FILE_SUFFIX = "_service_first_entry.txt";
        public const string SMARTRC_LAST_CONNNECTED = "file/bluetooth/bt_last_connected_smart_rc";
        public const string DISCLAIMER_AGREES = "db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree";

        /// <summary>
        /// Three consecutive, distinct codes; code that compares against them should use these
        /// names rather than the raw numbers.
        /// </summary>
        public const int EXIT_TO_SOURCE_ITEM = 3841;
        public const int EXIT_TO_EDEN_HOME = 3842;
        public const int EXIT_ONLY = 3843;
    }
}
