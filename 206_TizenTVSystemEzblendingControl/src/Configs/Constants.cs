/*
 * Holds the log tag and the vconf key paths that the EzBlending code reads and writes through the
 * vconf helpers, so every caller uses one spelling of each key.
 */
namespace Tizen.TV.System.EzblendingControl.Configs
{
    /// <summary>
    /// Only compile-time constants, which C# copies into each assembly that uses them at build
    /// time, so changing a key here needs those users rebuilt.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Same text as the tag that every Log.Info call in EzBlending.cs writes out literally.
        /// </summary>
        public const string LogTag = "EZBlending";
        /// <summary>
        /// Lives under memory/, which vconf keeps as a volatile key that does not survive a reboot;
        /// EzBlendingAPI writes and reads this same path as a literal string.
        /// </summary>
        public const string VCONF_KEY_KEYSTONE_INFO = "memory/ezblending/keystone_info";
        public const string VCONF_KEY_PROJECTION_MODE = "memory/projector/menu/projection_mode";
        /// <summary>
        /// Keys from here on sit under db/, which vconf keeps persistently across reboots.
        /// </summary>
        public const string VCONF_KEY_EDGE_BLEDNING_PALLETE = "db/projector/menu/edge_blending_pallete";
        public const string VCONF_KEY_EDGE_BLENDING_BIAS = "db/projector/menu/edge_blending_bias";
        public const string VCONF_KEY_EDGE_BLENDING_BIASAREA = "db/projector/menu/edge_blending_bias_area";
        public const string VCONF_KEY_EDGE_BLENDING = "db/projector/menu/edge_blending";
        public const string VCONF_KEY_EDGE_BLENDING_CALIBRATION = "db/projector/menu/edge_blending_calibration";
        public const string VCONF_KEY_EXTERN_WARPING_POINTS = "db/projector/menu/extern_warping_points";
        public const string VCONF_KEY_WARPING_DONE = "db/projector/menu/edge_blending_warping_done";
        public const string VCONF_KEY_PROJECTION_POINTS_FROM_LIBKEYSTONE = "db/projector/menu/projection_points_from_libKeystone";
        public const string VCONF_KEY_EDGE_BLENDING_GAIN = "db/projector/menu/edge_blending_gain";
        public const string VCONF_KEY_EDGE_BLEDNING_GAMMA = "db/projector/menu/edge_blending_gamma";
        public const string VCONF_KEY_EDGE_BLEDNING_FOCUSMODE = "db/projector/menu/autofocus_mode";
        public const string VCONF_KEY_EDGE_BLEDNING_FOCUSMODE_STATUS = "db/projector/menu/autofocus_mode_status";
        public const string VCONF_KEY_EDGE_BLEDNING_FOCUS_MOTOR_TURN = "db/projector/menu/focus_motor_turn";
        public const string VCONF_KEY_EDGE_BLEDNING_FOCUS_MOTOR_LIMIT_REACHED = "db/projector/menu/focus_motor_turn_limit_reached";
        public const string VCONF_KEY_EDGE_BLEDNING_CURRENT_DEVICE_ID = "db/projector/menu/ezblending_current_device_id";
        public const string VCONF_KEY_EDGE_BLEDNING_EBINFOS = "db/projector/menu/ezblending_ebinfos";
        public const string VCONF_KEY_EDGE_BLEDNING_EBVIEWING_SIZEF = "db/projector/menu/ezblending_ebviewing_sizef";
        public const string VCONF_KEY_EDGE_BLEDNING_BRIGHTNESS = "db/projector/menu/ezblending_brightness";
        public const string VCONF_KEY_EDGE_BLEDNING_IMAGE_SIZE = "db/projector/menu/ezblending_image_size";
        public const string VCONF_KEY_EDGE_BLEDNING_IMAGE_RECT = "db/projector/menu/ezblending_image_rect";
        public const string VCONF_KEY_EDGE_BLEDNING_PRIMARY_TOF = "db/projector/menu/ezblending_primary_tof";
        public const string VCONF_KEY_EDGE_BLEDNING_USER_ADJUST = "db/projector/menu/ezblending_user_adjust";
    }
}
