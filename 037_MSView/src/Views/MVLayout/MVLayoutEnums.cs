/*
 * Enums for layout views: sub-view show, hide and update events, the description guide a screen
 * shows, and the parts of the sound-distribution view.
 */
using MSView.Models.MVLayout;
using Tizen.NUI;
using Tizen.TV.ScreenOnScreen.Common;
using Tizen.TV.ScreenOnScreen.VirtualScreen;

namespace MSView.Views.MVLayout
{
    public enum MVScreenSubViewEvent
    {
        Show,
        Hide,
        Update
    }

    /// <summary>
    /// Invalid is zero, and the exit and retry variants follow the plain guides.
    /// </summary>
    public enum DescriptionGuideType
    {
        Invalid,
        AddScreen,
        AppSource,
        Camera,
        MobileScreen,
        MobileUnlock,
        AppNotInstalled,
        LockedApp,
        // The guides with an exit or a retry button that the description view also shows.
        AppNotInstalledExit,
        AppNotInstalledRetry,
        MobileNoInternetExit,
        MobileNoInternetRetry,
        MobileConnectExit,
        MobileConnectRetry,
    }

    public enum SoundDistributionViewType
    {
        VolumeAdjust,
        TheOther,
        Guide
    }
}
