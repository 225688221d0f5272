/*
 * Holds the multi-view setup app's shared settings: screen and view counts, feature-configuration
 * and vconf key strings, file paths, app IDs, resource name patterns, key names and timeouts. Most
 * members are get-only static properties, which are set once when the class is first used.
 * NUM_OF_VIEWS and PRODUCT_B2B_OPTION_SUPPORT have setters and can be changed at runtime, while
 * the const members are fixed at compile time.
 */
namespace MultiViewSetupApp {
    internal class MMOConfig {
        /// <summary>
        /// 240 by 135 is a 16:9 ratio, since 240/16 = 15 = 135/9.
        /// </summary>
        public static int SCREEN_WIDTH { get; } = 240;
        public static int SCREEN_HEIGHT { get; } = 135;
        /// <summary>
        /// This setting starts at 2 and can be overwritten at runtime; because it is static, every
        /// reader sees the latest value.
        /// </summary>
        public static int NUM_OF_VIEWS { get; set; } = 2;
        public static bool PRODUCT_B2B_OPTION_SUPPORT { get; set; } = false;
        public static int MAX_SAVED_COUNT { get; } = 3;
        public const string SAVED_DATA_PATH = "/opt/usr/home/owner/apps_rw/com.quavilor.tv.multiscreen/shared/trusted/";

        /// <summary>
        /// These feature-configuration keys use the same format as the keys CommonConfig reads
        /// through system_info; only the key strings are kept here.
        /// </summary>
        public static string FMS_MULTIVIEW_NUM_OF_VIEWS { get; } = "com.quavilor/featureconf/multiview.num_of_views";
        public static string FMS_MULTIVIEW_APPS_SUPPORT { get; } = "com.quavilor/featureconf/multiview.apps_support";
        public static string FMS_MULTIVIEW_APPS_SUPPORT_POSITION { get; } = "com.quavilor/featureconf/multiview.apps_support_position";
        public static string FMS_MLED_MULTIVIEW_SUPPORT { get; } = "com.quavilor/featureconf/4hdmi_multiview.support";
        public static string FMS_TV_HDMI_SEPARATION_SUPPORT { get; } = "com.quavilor/featureconf/multiview.tv_hdmi_seperation_support";
        public static string FMS_PRODUCT_B2B_OPTION_SUPPORT { get; } = "com.quavilor/featureconf/product.b2b_option_support";

        /// <summary>
        /// These are vconf key paths of the same form as the one CommonConfig passes to
        /// Vconf.GetBool, so each string must match the key exactly.
        /// </summary>
        public static string VCONF_MENU_LANGUAGE { get; } = "db/menu_widget/language";
        public static string VCONF_MAKEMYOWN_STATUS { get; } = "memory/mledmultiview/makemyown_status";
        public static string VCONF_GRAPHIC_ZOOM { get; } = "memory/menu/system/accessibility/graphiczoom";
        public static string MULTISCREEN_STATUS { get; } = "memory/multiscreen/ui_mode";
        public static string MULTISCREEN_LAST_FOCUED_SOURCE { get; } = "memory/mledmultiview/last_focused_source";
        public static string VCONF_TVPLUS_CHANNEL_COUNT { get; } = "db/mw/number_of_virtualservices";
        public static string VCONF_HIGHCONTRAST { get; } = "db/menu/system/accessibility/highcontrast";
        public static string MMO_STATUS_ON { get; } = "ON";
        public static string MMO_STATUS_OFF { get; } = "OFF";
        public static string VCONF_MSO_CONFIG { get; } = "db/mw/mso_config";
        public static string MLED_MULTIVIEW_STATUS { get; } = "memory/mledmultiview/status";
        public static string FORCE_FOURSCREEN { get; } = "/home/owner/share/ms4screen";
        public static string FORCE_TWOSCREEN { get; } = "/home/owner/share/ms2screen";

        /// <summary>
        /// This is a string.Format pattern: an argument of 2 gives
        /// mmo_thumbnail/multiview_template_thumb_2.svg.
        /// </summary>
        public static string MMO_THUMBNAIL_COMMON { get; } = "mmo_thumbnail/multiview_template_thumb_{0}.svg";
        public static string CUSTOM_COLOR_CHIP_PATH { get; } = "multiview_custom_colortable.json";

        public static string TIM_SUPPORT_ONE_UI_VERSION { get; } = "3.1";

        public static string SCREEN_MIRRORING_APPID { get; } = "org.tizen.ScreenMirroring-app-tv";
        /// <summary>
        /// The value is taken from the localized text resources when the class is initialised and
        /// then kept, so later reads return that same string.
        /// </summary>
        public static string SCREEN_MIRRORING_APPNAME { get; } = Tizen.Tv.App.MultiViewSetupApp.Text.TextResources.Resources.TV_SID_MOBILE_DEVICE;

        public static string YOUTUBE_APPID { get; } = "com.quavilor.tv.cobalt-yt";
        public static string TVVIEWER_APPID { get; } = "org.tizen.tv-viewer";
        public static string SUB_TVVIEWER_APPID { get; } = "org.tizen.tv-viewer-sub1";
        public static string MULTIVIEW_APPID { get; } = "com.quavilor.tv.multiscreen";
        public static string USB_CAM_APPID { get; } = "com.quavilor.tv.UsbCameraApp";

        public static string ALERT_SYSPOPUP_APPID { get; } = "org.tizen.alert-syspopup";
        public static string GALAXY_CAMERA_APPID { get; } = "com.quavilor.android.smartmirroring.controller.SelfieFullViewActivity";
        public static string FULL_HOME_APPID { get; } = "com.quavilor.tv.csfs";

        /// <summary>
        /// YOUTUBE_APPID begins with this prefix.
        /// </summary>
        public static string YOUTUBE_APPID_PREFIX { get; } = "com.quavilor.tv.cobalt-";
        public static string MOBILE_ICON { get; } = "multiview_icon_contents_mobile";
        public static string META_MULTIVIEW_MIN_RESOURCE { get; } = "multiview_min_resource";
        public static string PC_NAME { get; } = "PC";
        public static string LAUNCH_PARAM_MIRRORING_APP { get; } = "MirroringType";

        // AppLauncher Key
        public const string KEY_BACK = "XF86Back";
        /// <summary>
        /// These const strings are copied into each place that uses them at compile time, so
        /// changing one needs a rebuild of that code.
        /// </summary>
        public const string KEY_CANCEL = "Cancel";
        public const string KEY_ENTER = "Return";
        public const string KEY_Select = "Select";// B2C: Select, B2B: Enter
        public const string KEY_EXIT = "XF86Exit";
        public const string KEY_CAPTION = "XF86Caption";
        public const string KEY_UP = "Up";
        public const string KEY_DOWN = "Down";
        public const string KEY_LFET = "Left";
        public const string KEY_RIGHT = "Right";

        /// <summary>
        /// These timeouts are stored as plain ints, and no unit is declared here.
        /// </summary>
        public const int POPUP_TIMEOUT = 60000;
        public const int TIM_SCAN_TIMEOUT = 15000;
    }
}
