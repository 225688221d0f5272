/*
 * Defines the shared enumerations and compile-time constants of the popup package: kinds of popup
 * and full-screen app, firmware update event codes, key name strings, package and event
 * identifiers, feature keys and layout sizes. It holds no state and runs no logic. Other code
 * reads these values by name, so a changed value changes that code's behavior without any edit
 * there.
 */
namespace Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Common
{
    /// <summary>
    /// None is 0, so a field left at its default value reads as None; the members after it take 1
    /// and 2.
    /// </summary>
    public enum FullScreenAppType
    {
        None = 0,
        MobileConnectionGuide,
        FirmwareUpdate
    }

    /// <summary>
    /// None is 0, so default(PopupType) is None; SoundMirroringGuide, CastGuide and TapView follow
    /// as 1, 2 and 3.
    /// </summary>
    public enum PopupType
    {
        None = 0,
        SoundMirroringGuide,
        CastGuide,
        TapView
    }

    /// <summary>
    /// Every member has an explicit value, so casting an integer to this type depends on these
    /// exact numbers and not on member order.
    /// </summary>
    internal enum FirmwareUpdateEvent
    {
        Error = -1,
        InProgress = 0,
        Failed = 300,
        Successful = 500
    }

    /// <summary>
    /// ENTER holds "Return" and RETURN holds "XF86Back", so pick the constant by its value and not
    /// by its name.
    /// </summary>
    internal static class KeyName
    {
        internal const string UP = "Up";
        internal const string DOWN = "Down";
        internal const string LEFT = "Left";
        internal const string RIGHT = "Right";
        internal const string ENTER = "Return";
        internal const string EXIT = "XF86Exit";
        internal const string RETURN = "XF86Back";
    }

    internal static class Constants
    {
        internal const string HOTEL_POPUP_UI_EFL = "org.tizen.ep-hotel-popup-ui";
        internal const string CONNECTION_GUIDE_PACKAGE = "org.tizen.connection-guide-app";
        internal const string FIRMWARE_UPDATE_EVENT = "tizen.system.event.smartmonitor_upgrade_progress";
        internal const string FIRMWARE_UPDATE_PROGRESS_INFO = "ep_swu_info_upgrade_progress";

        /// <summary>
        /// Key strings sharing the APP_EXT_ prefix; string comparisons against them match only when
        /// the text is exactly the same.
        /// </summary>
        internal const string APP_EXT_RELOCATE_BELOW = "__K_RELOCATE_BELOW";
        internal const string APP_EXT_CALLER_APP = "caller_app";
        internal const string APP_EXT_DEEPLINK = "deeplink";
        internal const string APP_EXT_POPUPTYPE = "popuptype";
        internal const string APP_EXT_URI = "uri";

        // System info(FMS)
        internal const string FMS_TAPVIEW_SUPPORT = "com.quavilor/featureconf/sensor.accelerometer_supported";
        internal const string FMS_CAST_SUPPORT = "com.quavilor/featureconf/network.menuitem.b2b_softap_support";
        internal const string FMS_B2B_OPTION_SUPPORT = "com.quavilor/featureconf/product.b2b_option_support";
        internal const string FMS_SCREEN_MIRRORING_SUPPORT = "com.quavilor/featureconf/screen_mirroring_supported";
        internal const string FMS_SOUND_MIRRORING_SUPPORT = "com.quavilor/featureconf/sound_mirroring_supported";
        internal const string FMS_PROJECTOR_SUPPORT = "com.quavilor/featureconf/projector_feature_support";
        internal const string FMS_PORTLAND_SUPPORT = "com.quavilor/featureconf/display_rotator_supported";
        internal const string FMS_WALL_SUPPORT = "com.quavilor/featureconf/the_wall_support";
        internal const string FMS_FRAME_SUPPORT = "com.quavilor/featureconf/frame_tv";
        internal const string FMS_SERIF_SUPPORT = "com.quavilor/featureconf/serif_tv";
        internal const string FMS_GAME_SCREEN_MONITOR = "com.quavilor/featureconf/product.is_game_screen_monitor";

        /// <summary>
        /// Plain integers with no unit given here; each MIN_WIDTH is smaller than its matching
        /// width, for example 119 against 208 for the title and 150 for the message.
        /// </summary>
        internal const int LAYOUT_WIDTH = 229;
        internal const int FIRMWARE_LAYOUT_WIDTH = 219;
        internal const int FIRMWARE_LAYOUT_NECK_HEIGHT = 49;
        internal const int FIRMWARE_LAYOUT_TITLE_WIDTH = 208;
        internal const int FIRMWARE_LAYOUT_TITLE_HEIGHT = 32;
        internal const int FIRMWARE_LAYOUT_TITLE_MIN_WIDTH = 119;
        internal const int FIRMWARE_LAYOUT_BODY_HEIGHT = 86;
        internal const int FIRMWARE_LAYOUT_MESSAGE_WIDTH = 150;
        internal const int FIRMWARE_LAYOUT_MESSAGE_HEIGHT = 42;
        internal const int FIRMWARE_LAYOUT_MESSAGE_MIN_WIDTH = 119;
        internal const int FIRMWARE_LAYOUT_PROGRESS_BAR_WIDTH = 100;
        internal const int FIRMWARE_LAYOUT_PROGRESS_BAR_HEIGHT = 6;
    }
}
