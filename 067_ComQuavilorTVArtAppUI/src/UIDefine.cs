/*
 * Defines the enumerations for UI events, screen transitions, display-text keys, window states,
 * visibility and view kinds in the art UI namespace. They hold no logic. Each member is an int
 * constant numbered from zero in declaration order unless it is given an explicit value, so
 * reordering or inserting a member renumbers every implicitly numbered member after it. One enum
 * also gives a second name to an existing value.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Members are numbered 0 to 20 in order, so default(UIEventType) is SwitchByLaunch.
    /// LaunchContent (13) and LaunchContentCompleted (2) are separate values, and one cannot be
    /// used in place of the other.
    /// </summary>
    public enum UIEventType
    {
        SwitchByLaunch,
        SwitchByReturn,
        LaunchContentCompleted,//finish rendering image and video
        Exit,
        DeepLinkViewByBixby,
        PowerKeyAction,
        CreateView,
        SwitchView,
        DestroyView,
        UpdatedViewInfo, // Notify that information of views is updated.
        SubWindowCreated,
        UpdateView,
        HandleBlackWind,
        LaunchContent, // Notify a view to launch content.
        TerminateContent,// Notify a view to finish rendering image or video.
        ChangeCustomSetting,
        StartSlideShow,
        PreviewTimeOut,
        ViewStateChanged,
        ChangeIntensity,
        SetIntensity
    }

    /// <summary>
    /// None is 0 and is also the default, EnterBlack is 1 and ExitBlack is 2.
    /// </summary>
    public enum TransitionType
    {
        None,
        EnterBlack,
        ExitBlack,
        // names the art UI (067) uses
        NONE = None,
    }

    /// <summary>
    /// Keys for display strings, numbered from 0 in declaration order. Because nothing has an
    /// explicit value, inserting or removing a key shifts the number of every key after it.
    /// </summary>
    public enum TextTypes
    {
        HowToCreateYourOwnBackground,
        AfterTakingPhotoTVBGSetting,
        BackgroundTheme,
        DownloadSmartThingsApp,
        SelectConnectedTV,
        TapButtonOnAmbientModeSetBG,
        FollowInstructionsMobile,
        AboutShowEffects,
        ApplyRangeShadowEffect,
        NormalShadowGiveIllusionSpace,
        DeepShadowGiveGreaterLevel,
        ShelfShadowCreates,
        AlsoChooseTurnOffShadow,
        HowToSelectPhotos,
        TurnAmbientWallGalleryQuavilorCloud,
        TapAmbientModeScreen,
        MyAlbum,
        TapSelectPhotosToChooseYourPhotos,
        HowToCreateYourOwnRoutine,
        RoutineGuideScreen,
        Routine,
        LastStepGuideRoutine,
        Close,
        Button,
        ScreenSettings,
        StyleAndSettings,
        Edit,
        Backgrounds,
        ShadowEffects,
        Brightness,
        BrightnessReset,
        Saturation,
        ColorTone,
        RedTone,
        GreenTone,
        BlueTone,
        HowTo,
        About,
        SetTo,
        Items,
        CoolWarmZero,
        WarmTone,
        CoolTone,
        AmbientMode,
        ScreenOff1Min,
        Yes,
        No,
        BluelineCreateOwnBackground,
        Select,
        ViewDetails,
        OK,
        Cancel,
        Information,
        SmartHubUpdatedTryAgainLater,
        Troubleshoot,
        Error,
        UnableInstall,
        UnexpectedProblemOccurred,
        InstallFailDueToInsufficientMemory,
        ResetAllPhotos,
        DeleteAllPersonal,
        Reset,
        ResetComplete,
        TermsAndConditions,
        TermsConditionsFeatureNow,
        Setup,
        ChangingSettingImpactPower,
        SelectButtonExitWithoutChanging,
        ServerIsUnderMaintenance,
        UnableToConnectToTheNetwork,
        ThisFunctionIsOptimizedForLandscape,
        ContentIsOptimizedForLandscape,
        ContentIsOnlyAvailableInLandscape,
        TV,
        MLED,
        SignIn,
        Set,
        AlreadySet,
        RoutineUserSelectIndividualContent,
        RoutineScheduleStarted,
        RoutineSetTimeNum,
        RoutineSelectButtonToContinueWatching,
        RoutineSelectButtonToCancel,
        RoutineSkip,
        RoutineRun,
        /// <summary>
        /// The leading underscore is only there because a C# identifier cannot start with a digit.
        /// The value comes from the member's position, not from the digits in its name.
        /// </summary>
        _3Min,
        _5Min,
        _10Min,
        _15Min,
        _30Min,
        _1Hour,
        _6Hours,
        _12Hours,
        _1Day,
        _3Days,
        _7Days,
        Loading,
        DownloadingContent,
        Applying,
        TakeWhileDependingContent,
        Purchased,
        MyPhotos,
        Favorites,
        ScanningUSB,
        NoPhotosYet,
        AddPhotosSmartThings,
        AddPhotosSmartThingsChina,
        MLEDAddPhotosSmartThings,
        MLEDSmartThings,
        MLEDAddPhotosSmartThingsChina,
        MLEDQuavilorConnect,
        NoFavoritesYet,
        FavoriteArtworksPhotoThem,
        ChosenFavoriteArtworksMsg,
        NoPurchasedYet,
        PurchaseArtworksSeeThemHere,
        MatStyle,
        MatColor,
        PhotoFilter,
        MaximumSizeExceeded,
        UnableToSetImagesNotEnoughSpace,
        Mat,
        MatAndFilter,
        SlideShowOn,
        SlideShowOptions,
        PressForDetailsAndSettings,
        PressSelectButtonRemoteSettings,
        DownloadFailed,
        NotAvailable,
        AmbientAutoOnOff,
        ScreenTurnOffInAMinute,
        By,
        FailedToShare,
        FileFormatNotSupported,
        LoadingContentWait,
        MyBackground,
        Rotation,
        SelectConnectedTVArtMode,
        TapArtModeScreen,
        ChooseYourPhotos,
        AreYouSureYouWantToExit,
        Exit,
        PersonalAWFrameStyleFromURMobileOrSC,
        SelectURConnectFromDeviceAW,
        TapSelectPhotosToChooseYourPhotosLuxo,
        AddedToFavorites,
        RemovedFromFavorites,
        Migration,
        NotConnectedInternet,
        PreparingTryAgainLater,
        QuickInfoGuideDisplayOptions,
        InOrder,
        Shuffle,
        OnePiece,
        NumPieces,
        SelectAll,
        DeselectAll,
        DeleteSelected,
        DisplayAll,
        DisplayOptions,
        ResumePlay,
        Delete,
        ImportFromStorageDevice,
        MoreInfo,
        ProjectUnexpectedProblemOccurred,
        VideoReplay,
        NetworkTroubleShoot,
        Connect,
        NetworkCancel,
        NetworkError,
        UnableToConnectToNetwork,
        NoNetworkConnection,
        NoNetworkSettings,
        NoWifiConnection,
        ConnectToWifi,
        Connected,
        ConnectingToWifi,
        PleaseWaitAMomentAndTryAain,
        ErrorOccurredErrorCode,
        Account,
        AccountSignIn,
        Play,
        Pause,
        CurTimeOfTotalTime,
        _1Sec,
        _1Min,
        MixSecs,
        MixMins,
        MixHours,
        MLEDUnableConnectToNetwork,
        PressPowerOffButton,
        Power,
        ButtonPressGuide,
        PowerOff,
        Complimentary,
        // names the art UI (067) uses
        FavoriteRemove,
        FavoriteSet,
    }

    /// <summary>
    /// Pause is 0, Lower 1, Raise 2, None 3 and WINDOW_STATE_TOP 4. Because None is not 0,
    /// default(WindowStateTypes) and an unset field read as Pause.
    /// </summary>
    public enum WindowStateTypes
    {
        Pause,
        Lower,
        Raise,
        // names the art UI (067) uses
        None,
        WINDOW_STATE_TOP,
    }

    /// <summary>
    /// Hide is 0 and therefore the default, and Show is 1.
    /// </summary>
    public enum WindowVisibilityType
    {
        Hide,
        Show
    }

    /// <summary>
    /// The members up to PowerKeyGuide are numbered implicitly: None is 0, Folder 1, and so on up
    /// to PowerKeyGuide at 24. From Loading on, every member has an explicit value.
    /// </summary>
    public enum ViewTypes
    {
        None,
        Folder,
        Grid,
        ContentDetail,
        PartnerDetail,
        LimitedExhibitionDetail,
        Membership,
        ManageMembership,
        FreeTrialMembership,
        Survey,
        HowToBackground,
        HowToShadow,
        HowToPhoto,
        HowToRoutine,
        StyleAndSettings,
        ScreenSettings,
        AmbientContentDetail,
        MattePhotoFilter,
        SlideshowOptions,
        QuickInfo,
        FullScreenPhoto,
        FullScreenVideo,
        FullScreenVideoFinish,
        QuickInfoGuide,
        PowerKeyGuide,
        /// <summary>
        /// The explicit 25 matches the next implicit number after PowerKeyGuide (24), so the
        /// sequence has no gap. If a member is added above this line without renumbering, it takes
        /// 25 as well and becomes an alias of Loading.
        /// </summary>
        Loading = 25,

        BlurImage = 26,
        Progress = 27,
        DemoScreen = 28,
        BgFrame = 29,
        BLMarkerLeft = 30,
        BLMarkerRight = 31,
        BLMarkerUp = 32,

        AutoWallpaper = 33,
        AutoWallpaperPrepare = 34,

        /// <summary>
        /// Popup and ToastPopup are fixed at 35 and 36, directly after AutoWallpaperPrepare at 34.
        /// </summary>
        Popup = 35,
        ToastPopup = 36,
        // names the art UI (067) uses
        Home = 37,
    }
}
