using Tizen.TV.ScreenOnScreen.Common;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.ScreenOnScreen.MVLaunchData
{
    public enum PresetType
    {
        SPORTS,
        HOMEWORKOUT
    }

    public enum MultiHDMIPresetType
    {
        MULTI_HDMI,
        MULTI_LIVE,
        MULTI_GAME,
        START_NOW
    }

    public enum ScreenRatio
    {
        RATIO_16_9,
        RATIO_21_9,
        RATIO_32_9
    }

    public enum DefaultMVAppInfo
    {
        TV,
        TVPLUS,
        HDMI1,
        HDMI2,
        HDMI3,
        HDMI4,
        YOUTUBE,
        SCREEN_MIRRORING,
        USBCAMAPP
    }

    /// <summary>
    /// Explicit values can be passed to and from other components, so they must stay stable.
    /// Invalid is zero, the default value.
    /// </summary>
    public enum MVLaunchBy
    {
        Invalid = 0,
        Launcher = 1,           // launch from Launcher
        SavedPreview = 2,               // launch from Saved Preview
        ContentsPreview = 3,            // launch from Contents Preview
        AppsPreview = 4,                // launch from Apps Preview
        SourcesPreview = 5,             // launch from Sources Preview
        LiveTVPreview = 6,              // launch from Live TV Preview
        MobilePreview = 7,              // launch from Mobile Preview
        MVSetupApp = 8,                 // launch from Multi View Setup App
        ExternalLaunch = 9,
        ExternalAdd = 10                // add panel by external app
    }

    /// <summary>
    /// The outcome of a launch request. SUCCESS is the default value.
    /// </summary>
    public enum MVLaunchResult
    {
        SUCCESS,
        GRAPHIC_ZOOM,
        NOT_SUPPORTED_APP
    }
}
