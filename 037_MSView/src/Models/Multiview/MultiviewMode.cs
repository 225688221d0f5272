/*
 * Enums for multi-view state: the UI mode, whether multi-view is off or on, and the reasons
 * reported for leaving it, for exceptions and for notice screens. The reason enums give every
 * member an explicit number, so reordering them keeps each value.
 */
namespace MSView.Models.Multiview
{
    public enum MVMode
    {
        Edit,
        Viewing,
        Control,
        SoundDistributionView,
        ReversedMirroring,
        PIPSetting,
        ScreenPositionSetting,
        ScreenSwitchSetting,
        ScreenSizeSetting,
        /// <summary>
        /// Invalid is 9 and comes after the real modes. Normal aliases Viewing (1) instead of
        /// adding a value.
        /// </summary>
        Invalid,
        // The names the multi-view plug-in (037) uses. (the plain viewing mode)
        Normal = Viewing,
    }

    public enum MultiViewMode
    {
        off,
        on
    }

    /// <summary>
    /// Each exit cause has a fixed code, from NONE = 0 to OTHERS = 19.
    /// </summary>
    public enum MultiViewOffReason
    {
        NONE = 0,
        AMBIENT = 1,
        RETURN_KEY = 2,
        VOICE = 3,
        NOT_SUPPORTED_APP = 4,
        NOT_SUPPORTED_2HDMI = 5,
        LANDSCAPE_ONLY_APP = 6,
        REMOVE_SCREEN = 7,
        CASTING_DISCONNECT = 8,
        MOBILE_DISCONNECT = 9,
        MOBILE_TERMINATE = 10,
        USBCAM = 11,
        LAUNCH_BY_EDEN = 12,
        AUTO_ROTATION = 13,
        CONTEXTUAL_MENU_EXIT = 14,
        POWER_OFF = 15,
        DEFAULT_VS_CONFLICT = 16,
        VS_ENABLE_FAIL = 17,
        ONE_SCREEN = 18,
        OTHERS = 19
    }
    public enum MultiviewExceptionReason
    {
        NONE = 0,
        RESOURCE_CONFLICT = 1,
        SCREEN_REARRANGEMENT = 2,
        MAXIMUM_NUMBER_OF_SCREENS = 3
    }

    public enum MultiviewNoticeScreenReason
    {
        NONE = 0,   //reserved
        SOURCE_CHANGE = 1,   //app/source change
        RESOURCE_CONFLICT = 2
    }
}
