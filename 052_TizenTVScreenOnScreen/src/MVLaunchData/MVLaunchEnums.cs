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
        ExternalAdd = 10,               // add panel by external app

        // The launchers the components (017, 080) and MSView (037) name: other names of the
        // launchers above ...
        None = Invalid,
        Unknown = Invalid,
        LAUNCHER_TILE = Launcher,
        Saved = SavedPreview,
        SAVED = SavedPreview,
        MVLaunchBy_Preview_SavedData = SavedPreview,
        Contents = ContentsPreview,
        Selected = ContentsPreview,
        MultiView = ContentsPreview,
        MVLaunchBy_Preview_Contents = ContentsPreview,
        AppsLayer = AppsPreview,
        MVLaunchBy_Preview_Apps = AppsPreview,
        MVLaunchBy_Preview_Source_Other = SourcesPreview,
        MVLaunchBy_Preview_Source_ChangeSource = LiveTVPreview,
        APP = MobilePreview,
        MVLaunchBy_Preview_Mobile = MobilePreview,
        MMO = MVSetupApp,
        // MSView's names for the setup app's launch: its MVLaunchData (style, app_list by zone,
        // initialFocus) is parsed for EDEN_VIEW and taken by EDen ("SetMVSetupAppLaunchData").
        EDen = MVSetupApp,
        EDEN_VIEW = MVSetupApp,
        EXTERNAL_APP = ExternalLaunch,
        Add = ExternalAdd,
        MVLaunchBy_Preview_AddScreen = ExternalAdd,

        // ... and the launchers this list had no number for.
        Voice = 11,
        VOICE = Voice,
        VOICE_CONTROL = Voice,
        Eden = 12,
        EDEN = Eden,
        Preset = 13,
        PresetLauncher = Preset,
        RecommendFA = Preset,
        BigNoti = 14,
        BigAppDesk = 15,
        Suggestion = 16,
        HDMI = 17,
        USBCAM = 18,
        Casting = 19,
        WEB_URL = 20,
        SERVICE_ID = 21,
        FSSound = 22,
        QUICK_PANEL = 23,
        ALL_APPS = 24,
        LAUNCH_SOURCE = 25,
        APP_ICON = 26,
        APP_RESUME = 27,
        SAMLINK_EXTERNAL_APP = 28,
        REMOTE_CONTROL = 29,
        MOBILE_CONTROL = 30,
        GAMING = 31,
        AddScreenBtn = 32,
        MV_LAUNCH_BY_ALL_APP_TO_FIRST_POSITION = 33,
        MV_LAUNCH_BY_ALL_APP_TO_RIGHT_SIDE = 34,
        MV_LAUNCH_BY_ALL_APP_TO_LEFT_SIDE = 35
    }

    /// <summary>
    /// The outcome of a launch request. SUCCESS is the default value.
    /// </summary>
    public enum MVLaunchResult
    {
        SUCCESS,
        GRAPHIC_ZOOM,
        NOT_SUPPORTED_APP,

        // The names the components (017, 080) and MSView (037) use: launched; refused while
        // magnification (graphic zoom) is on; refused for the full-screen app.
        NONE = SUCCESS,
        NEED_KRINFO = GRAPHIC_ZOOM,
        FAIL_INVALID_RESOLUTION = GRAPHIC_ZOOM,
        ERROR_MAX_APP_COUNT = GRAPHIC_ZOOM,
        NOT_SUPPORT = NOT_SUPPORTED_APP,
        FAIL_NOT_SUPPORTED_APP = NOT_SUPPORTED_APP,
        ERROR_NOT_SUPPORTED_APP = NOT_SUPPORTED_APP
    }
}
