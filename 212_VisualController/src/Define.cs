/*
 * Collects the app's constants in one class: remote key names, the package name, storage paths and
 * a data size limit, screen-info JSON file names, metadata and feature keys, alpha and animation
 * values, image resource paths, animation frame ranges, timeouts and panel dimensions. It also
 * holds two flags that other code can set at run time. The const members are compile-time values.
 * Reading any static readonly member runs DEFINE's static initialization, and that initialization
 * evaluates Application.Current.DirectoryInfo for the two RW paths. As a result, a failure in that
 * lookup surfaces as a TypeInitializationException on every later use of a static readonly member.
 */
using System.IO;

namespace VisualController
{
    class DEFINE
    {
        // Key names
        public const string K_LEFT = "Left";
        /// <summary>
        /// Key constants are const strings that name key events. The directional and Return keys
        /// use plain names, while the others carry the XF86 prefix.
        /// </summary>
        public const string K_RIGHT = "Right";
        public const string K_UP = "Up";
        public const string K_DOWN = "Down";
        public const string K_PLAYBACK = "XF86PlayBack";
        public const string K_HOME = "XF86Home";
        public const string K_RETURN = "Return";
        public const string K_RAISE_CHANNEL = "XF86RaiseChannel";
        public const string K_LOWER_CHANNEL = "XF86LowerChannel";
        public const string K_CHANNELLIST = "XF86ChannelList";
        public const string K_MULTIVIEW = "XF86MultiView";
        public const string K_SYSTEM_MENU = "XF86SysMenu";
        /// <summary>
        /// Despite the LONGPRESS name, the value is the XF86More key name.
        /// </summary>
        public const string K_HOME_LONGPRESS = "XF86More";
        public const string K_BACK = "XF86Back";

        /// <summary>
        /// Uses all lowercase letters, whereas RO_APP_PATH and RW_APP_PATH are literal paths
        /// spelled with a capital V and C, so those paths are not built from this value.
        /// </summary>
        public static readonly string PACKAGE_NAME = "com.quavilor.tv.visualcontroller";

        /// <summary>
        /// Both properties start false and are settable from anywhere in the assembly, unlike the
        /// readonly ENABLE_ flags below, which are fixed at true.
        /// </summary>
        internal static bool DebugMode { get; set; } = false;
        internal static bool SolutionScaling { get; set; } = false;

        internal static readonly bool ENABLE_PROCESS_UNSUPPORTED_APPS = true;
        internal static readonly bool ENABLE_BOTTOM_PIVOT = true;

        // Default values when can not get data through the FMS
        internal static readonly string RW_DATA_PATH = Tizen.Applications.Application.Current.DirectoryInfo.Data;
        internal static readonly string RW_SHARED_PATH = Tizen.Applications.Application.Current.DirectoryInfo.SharedTrusted;
        internal static readonly string APP_TYPE_WEBAPP = "webapp";
        internal static readonly string RO_APP_PATH = "/usr/apps/com.quavilor.tv.VisualController/";
        internal static readonly string RW_APP_PATH = "/opt/usr/home/owner/apps_rw/com.quavilor.tv.VisualController/";
        /// <summary>
        /// Relative segments end in a slash so they can be appended directly to a base path; for
        /// example, RO_APP_PATH + BIN_PATH gives /usr/apps/com.quavilor.tv.VisualController/bin/.
        /// </summary>
        internal static readonly string BIN_PATH = "bin" + "/";
        internal static readonly string RESOURCE_PATH = "res" + "/";
        /// <summary>
        /// 500 × 1024 × 1024 = 524,288,000 bytes.
        /// </summary>
        internal static readonly long ALLOWED_APP_DATA_SIZE = 524288000; // 500MB

        /// <summary>
        /// These are bare file names with no directory. One name exists for each portrait,
        /// semi-portrait, mixed and landscape variant, with 329 and 219 variants of semi-portrait
        /// and landscape.
        /// </summary>
        public static readonly string PORTRAIT_POSITION_SCALE_INFO = "PortraitScreenInfo.json";
        public static readonly string SEMI_PORTRAIT_POSITION_SCALE_INFO = "SemiPortraitScreenInfo.json";
        public static readonly string SEMI_PORTRAIT_329_POSITION_SCALE_INFO = "SemiPortrait329ScreenInfo.json";
        public static readonly string SEMI_PORTRAIT_219_POSITION_SCALE_INFO = "SemiPortrait219ScreenInfo.json";
        public static readonly string MIX_PORTRAIT_POSITION_SCALE_INFO = "MixPortraitScreenInfo.json";
        public static readonly string LANDSCAPE_POSITION_SCALE_INFO = "LandscapeScreenInfo.json";
        public static readonly string LANDSCAPE_329_POSITION_SCALE_INFO = "Landscape329ScreenInfo.json";
        public static readonly string LANDSCAPE_219_POSITION_SCALE_INFO = "Landscape219ScreenInfo.json";

        public static readonly string RESET_COUNT_JSON = "ResetCount.json";

        /// <summary>
        /// These metadata keys are written in URI form but are used only as key strings and are
        /// never fetched.
        /// </summary>
        public static readonly string META_KEY_BASE_SCREEN_RESOLUTION = "http://tizen.org/metadata/app_ui_type/base_screen_resolution";
        public static readonly string META_KEY_SCALE_POSITION_SUPPORT = "http://quavilor.com/tv/metadata/scale_position_support";

        public static readonly string FMS_IS_ARK_MODEL = "com.quavilor/featureconf/product.is_game_screen_monitor";

        // UI constants
        public static readonly int ALPHA_100 = 255; // (100 * 0.01 * 255)
        public static readonly int ALPHA_60 = 153; // (60 * 0.01 * 255)
        /// <summary>
        /// The durations carry no unit here. EDIT_TIMEOUT below is written as 60 * 1000 for one
        /// minute, which makes its unit milliseconds.
        /// </summary>
        public static readonly int DURATION_VSC_ANIMATION = 750;
        public static readonly int DURATION_ARROW_SHOW_ANIMATION = 500;
        public static readonly int DURATION_ARROW_FOCUS_ANIMATION = 300;
        public static readonly int DURATION_GUIDE_ROTATION_ANIMATION = 1000;
        public static readonly int DURATION_MOUSE_GUIDE_ANIMATION = 250;
        public static readonly int DURATION_APPEAR = 0;
        public static readonly int DURATION_BOUNCE_01 = 250;
        public static readonly int DURATION_BOUNCE_02 = 750;
        /// <summary>
        /// KPIUtil multiplies ViewInfo coordinates and sizes by this factor when reporting; for
        /// example, a width of 240 is reported as 1920.
        /// </summary>
        public static readonly int PIXEL_UNIT = 8;

        // 1 minute
        public static readonly uint EDIT_TIMEOUT = 60 * 1000;

        // Image Path
        public static readonly string ICON_ARROW_UP_NORMAL = "icons/img_arrow_top_n.png";
        public static readonly string ICON_ARROW_DOWN_NORMAL = "icons/img_arrow_bottom_n.png";
        public static readonly string ICON_ARROW_RIGHT_NORMAL = "icons/img_arrow_right_n.png";
        public static readonly string ICON_ARROW_LEFT_NORMAL = "icons/img_arrow_left_n.png";
        public static readonly string ICON_WHEEL_NORMAL = "icons/img_wheel_n.png";
        public static readonly string ICON_WHEEL_DIM = "icons/img_wheel_dim.png";

        public static readonly string ICON_ARROW_UP_FOCUS = "icons/img_arrow_top_f.png";
        public static readonly string ICON_ARROW_DOWN_FOCUS = "icons/img_arrow_bottom_f.png";
        public static readonly string ICON_ARROW_RIGHT_FOCUS = "icons/img_arrow_right_f.png";
        public static readonly string ICON_ARROW_LEFT_FOCUS = "icons/img_arrow_left_f.png";

        public static readonly string ICON_ARROW_UP_DIM = "icons/img_arrow_top_dim.png";
        public static readonly string ICON_ARROW_DOWN_DIM = "icons/img_arrow_bottom_dim.png";
        public static readonly string ICON_ARROW_RIGHT_DIM = "icons/img_arrow_right_dim.png";
        public static readonly string ICON_ARROW_LEFT_DIM = "icons/img_arrow_left_dim.png";

        /// <summary>
        /// These pair NORMAL (_n) and FOCUS (_f) files for the four arrow directions, with no
        /// dimmed variant.
        /// </summary>
        public static readonly string ICON_QUICK_SETTING_ARROW_UP_NORMAL = "icons/projector_icon_focus_arrow_up_n.png";
        public static readonly string ICON_QUICK_SETTING_ARROW_DOWN_NORMAL = "icons/projector_icon_focus_arrow_down_n.png";
        public static readonly string ICON_QUICK_SETTING_ARROW_LEFT_NORMAL = "icons/projector_icon_focus_arrow_left_n.png";
        public static readonly string ICON_QUICK_SETTING_ARROW_RIGHT_NORMAL = "icons/projector_icon_focus_arrow_right_n.png";
        public static readonly string ICON_QUICK_SETTING_ARROW_UP_FOCUS = "icons/projector_icon_focus_arrow_up_f.png";
        public static readonly string ICON_QUICK_SETTING_ARROW_DOWN_FOCUS = "icons/projector_icon_focus_arrow_down_f.png";
        public static readonly string ICON_QUICK_SETTING_ARROW_LEFT_FOCUS = "icons/projector_icon_focus_arrow_left_f.png";
        public static readonly string ICON_QUICK_SETTING_ARROW_RIGHT_FOCUS = "icons/projector_icon_focus_arrow_right_f.png";

        public static readonly string IMG_BUTTON_NORMAL = "icons/projector_button_keystone_n.png";
        public static readonly string IMG_BUTTON_FOCUS = "icons/projector_button_keystone_f.png";

        public static readonly string IMG_MOUSE_SIZE = "icons/img_fms_mk_guide_1.svg";
        public static readonly string IMG_MOUSE_SIZE_MOVE = "icons/img_fms_mk_guide_2.svg";
        public static readonly string IMG_MOUSE_MOVE = "icons/img_fms_mk_scroll_lefthold.svg";

        public static readonly string JSON_MOUSE_GUIDE = "icons/flexmovescreen_mouseguide.json";

        public static readonly string IMG_ROTATE_LEFT = "icons/img_wheel_rotateguide_left.png";
        public static readonly string IMG_ROTATE_RIGHT = "icons/img_wheel_rotateguide_right.png";

        // Frame number
        public const int PAUSED_FRAME = 0;

        // DOWN WAY GUIDE
        public const int SCROLL_DOWN_START_FRAME = 1;
        /// <summary>
        /// Frame ranges are inclusive and chained: each END is one below the next START, covering 1
        /// to 640 with no gap or overlap. The down and up guides take 75 frames each (1–75 and
        /// 76–150), and PAUSED_FRAME 0 lies outside every range.
        /// </summary>
        public const int SCROLL_DOWN_END_FRAME = 75;

        // UP WAY GUIDE
        public const int SCROLL_UP_START_FRAME = 76;
        public const int SCROLL_UP_END_FRAME = 150;

        /// <summary>
        /// The scroll block has a 10-frame fade-in (151–160) followed by a 140-frame repeat
        /// (161–300).
        /// </summary>
        public const int SCROLL_FADE_IN_START_FRAME = 151;
        public const int SCROLL_FADE_IN_END_FRAME = 160;
        public const int SCROLL_REPEAT_START_FRAME = 161;
        public const int SCROLL_REPEAT_END_FRAME = 300;

        /// <summary>
        /// The left block runs 301–470: fade-in 10, repeat 140, start drag 10 and stop drag 10
        /// frames. The right block repeats the same lengths 170 frames later; for example, the left
        /// repeat start 311 + 170 gives the right repeat start 481.
        /// </summary>
        public const int LEFT_DRAG_AND_SCROLL_FADE_IN_START_FRAME = 301;
        public const int LEFT_DRAG_AND_SCROLL_FADE_IN_END_FRAME = 310;
        public const int LEFT_DRAG_AND_SCROLL_REPEAT_START_FRAME = 311;
        public const int LEFT_DRAG_AND_SCROLL_REPEAT_END_FRAME = 450;
        public const int LEFT_START_DRAG_START_FRAME = 451;
        public const int LEFT_START_DRAG_END_FRAME = 460;
        public const int LEFT_STOP_DRAG_START_FRAME = 461;
        public const int LEFT_STOP_DRAG_END_FRAME = 470;

        public const int RIGHT_DRAG_AND_SCROLL_FADE_IN_START_FRAME = 471;
        public const int RIGHT_DRAG_AND_SCROLL_FADE_IN_END_FRAME = 480;
        public const int RIGHT_DRAG_AND_SCROLL_REPEAT_START_FRAME = 481;
        public const int RIGHT_DRAG_AND_SCROLL_REPEAT_END_FRAME = 620;
        public const int RIGHT_START_DRAG_START_FRAME = 621;
        public const int RIGHT_START_DRAG_END_FRAME = 630;
        public const int RIGHT_STOP_DRAG_START_FRAME = 631;
        public const int RIGHT_STOP_DRAG_END_FRAME = 640;

        public static readonly string CUSTOM_COLOR_CHIP = "colorchips/color-chip.json";

        public static readonly string IMG_BLIND_H = "pillarbox/fms_blind_h_169.png";
        public static readonly string IMG_BLIND_V = "pillarbox/fms_blind_v_169.png";

        // Mouse event re-send timeout
        public static readonly uint MOUSE_EVENT_TIMEOUT = 667;

        /// <summary>
        /// These are plain ints named for 32 and 24 bits.
        /// </summary>
        internal static readonly int WINDOW_32BIT = 32;
        internal static readonly int WINDOW_24BIT = 24;

        // Quick setting panel (units): the window's short side (135) and long side (240); the move
        // panel's three columns share the long side (3 x 80) and, turned, the short side (45 + 45 + 45).
        internal static readonly int PANEL_WIDTH = 135;
        internal static readonly int PANEL_HEIGHT = 240;
        internal static readonly int PANEL_SMALL_HEIGHT = 80;
        internal static readonly int PANEL_BASIC_HEIGHT = 45;
        internal static readonly int PANEL_BASIC_WIDTH = 45;
    }
}
