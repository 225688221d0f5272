/*
 * Declares the enumerations the art app's data layer shares: full-screen requests, slide shows,
 * mattes, content and data events, sync, storage, logging and picture settings. Many enums add a
 * second set of names for the art UI, mostly written as aliases of an earlier member so both
 * spellings carry one value. A member without an initializer takes the previous member's value
 * plus one, even when that previous member is an alias, so where such a member sits decides its
 * number. Enums with explicit numbers keep their values however members are reordered.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public enum RequestFullScreenType
    {
        None,
        ContentPreview,
        FilePreview,
        Full,
        SlideShow,
        ScreenSetting,
        Routine,
        // names the art UI (067) uses
        ArtChanged = Full,
        CategoryContent = Full,
        Click = Full,
        DEEPLINK = Full,
        FULL_SCREEN = Full,
        FullScreen = Full,
        GRID_VIEW = Full,
        GoArtMode = Full,
        INTENT = Full,
        LaunchContent = Full,
        LocalUpdate = Full,
        NONE = None,
        New = Full,
        Normal = Full,
        OnlyPreview = ContentPreview,
        /// <summary>
        /// Original_Only has no initializer and follows OnlyPreview, which is ContentPreview (1),
        /// so it takes 2 and equals FilePreview; a switch cannot list both names as separate cases.
        /// </summary>
        Original_Only,
        PREVIEW = ContentPreview,
        PREVIEW_FOR_SCREEN_NAVIGATOR = ContentPreview,
        Preview = ContentPreview,
        Replace = Full,
        SCREEN_SETTING = ScreenSetting,
        SLIDESHOW = SlideShow,
        SLIDE_SHOW = SlideShow,
        Set = Full,
        Setting = ScreenSetting,
        Slideshow = SlideShow,
    }

    /// <summary>
    /// FullScreen is 0, so a default-initialized SaveFullScreenType reads as FullScreen, not None
    /// (2).
    /// </summary>
    public enum SaveFullScreenType
    {
        FullScreen,
        SlideShow,
        None,
        // names the art UI (067) uses
        SLIDESHOW = SlideShow,
    }

    public enum SlideShowType
    {
        Normal,
        Random,
        // names the art UI (067) uses
        NORMAL = Normal,
        /// <summary>
        /// Ordered follows the NORMAL alias (0), so it takes 1 and equals Random; SHUFFLE,
        /// Sequential, Shuffle and Shuffled then count on to 2 through 5.
        /// </summary>
        Ordered,
        SHUFFLE,
        Sequential,
        Shuffle,
        Shuffled,
    }

    /// <summary>
    /// Values run from None (0) to Turquoise (16) in declaration order, so inserting a colour moves
    /// every later number.
    /// </summary>
    public enum MatteColor
    {
        None,
        Antique,
        Black,
        Burgandy,
        Navy,
        Neutral,
        Polar,
        Sage,
        Sand,
        Seafoam,
        Warm,
        Apricot,
        Byzantine,
        Lavender,
        Redorange,
        Skyblue,
        Turquoise
    }

    public enum MatteType
    {
        None,
        ModernThin,
        Modern,
        ModernWide,
        Flexible,
        Panoramic,
        Triptych,
        Mixed,
        Squares,
        Shadowbox,
        // names the art UI (067) uses
        Frame2White,
        Frame3Brown,
        Frame4M,
        Frame5K,
        Mat12Grey,
        Mat30Grey,
        Mat40Grey,
        NoMat,
        Original,
        PopArt,
    }

    public enum ContentEventTypes
    {
        ContentResume,
        ContentPause,
        ContentConfigUpdate,
        ContentKeyReceived,
        ContentCustomSettingChanged,
        ContentTTSStart,
        ContentTTSResume,
        ContentIntensityChanged,
        ForegroundContentChanged,
        ContentBGChanged,
        // names the art UI (067) uses
        CustomFontChanged,
        CustomSetting,
        ResourceIntensityChanged,
        SetIntensity,
    }

    public enum PictureSettingType
    {
        Brightness,
        ColorTone,
    }

    /// <summary>
    /// Every value is explicit, so 8–9 and 11–100 hold no member and adding a member moves no
    /// existing number.
    /// </summary>
    public enum BrowserItemType
    {
        Preinstall = 0,
        Server = 1,
        USB = 2,
        Mobile = 3,
        USBStorage = 4,
        RelatedPhoto = 5,
        RelatedVideo = 6,
        Logo = 7,

        LimitedExhibition = 10,

        App = 101,
        StaticImage = 102,
        Video = 103,
        Routine = 104,

        /// <summary>
        /// Below every store section: a type greater than this one is shown as a category tile.
        /// </summary>
        SimpleCategory = 500,
        /// <summary>
        /// Artist through MyPhotos (501–510) and ALL (999) all compare greater than SimpleCategory,
        /// while every member from Preinstall to Routine (0–104) compares less.
        /// </summary>
        Artist = 501,
        ArtistAll = 502,
        Recent = 503,
        Favorite = 504,
        Purchased = 505,
        StoreSubscribe = 506,
        PaymentInfo = 507,
        FreeArtwork = 508,
        StoreCategory = 509,
        MyPhotos = 510,

        ALL = 999,
    }

    public enum HotelOperationMode
    {
        Guest,
        Public,
        Admin,
        /// <summary>
        /// None is last (3), so a default HotelOperationMode is Guest.
        /// </summary>
        None
    }

    public enum WallpaperTypes
    {
        WallpaperBlueline,
        WallpaperQuavilor,
        ShadowEffect,
        // names the art UI (067) uses
        Default,
        /// <summary>
        /// Public and User follow Default (3) and take 4 and 5.
        /// </summary>
        Public,
        User,
    }

    public enum AppMotionSensorSensitivityValue
    {
        /// <summary>
        /// Starting at 1 leaves 0 without a name; Max aliases High, so the named range is Low..Max,
        /// 1 to 3.
        /// </summary>
        Low = 1,
        Medium = 2,
        High = 3,
        Max = High,
    }

    public enum OffTimerValue
    {
        /// <summary>
        /// The After members carry the number in their name, 1 to 4, Max aliases After4Hours, and
        /// Invalid (-1) sits below Off (0).
        /// </summary>
        Invalid = -1,
        Off = 0,
        After1Hour = 1,
        After2Hours = 2,
        After3Hours = 3,
        After4Hours = 4,
        Max = After4Hours
    }

    public enum MemoryInsufficientTypes
    {
        MyPhoto,
        System,
        None
    }

    public enum ScreenSettingsCases
    {
        Case1,
        Case2,
        // names the art UI (067) uses
        BlackBackground,
        /// <summary>
        /// BlackBackground and Normal follow Case2 (1) and take 2 and 3.
        /// </summary>
        Normal,
    }

    public enum StyleAndSettingsCases
    {
        Case1,
        Case2,
        Case3,
        Case4,
        Case5,
        Case6,
        Case7,
        /// <summary>
        /// The two Invalid members follow Case7 (6) and take 7 and 8.
        /// </summary>
        Invalid_Highcontrast,
        Invalid_NotSupport
    }

    public enum USBState
    {
        Detected,
        Added,
        Removed,
    }

    public enum ThumbnailType
    {
        Small,
        Original,
    }

    public enum SubsciptionType
    {
        None,
        Subscription,
        CancelSubscription,
    }

    public enum ServerSyncState
    {
        None,
        Start,
        Finish,
    }

    public enum ServerSyncType
    {
        None,
        ChangeSSOStateLogin,
        ChangeSSOStateLogout,
        ChangeSubscription,
        Migration,
        ChangedCancelState,
        ChangedSubscriptionState,
        ChangedCancelStateNonmember,
        ChangedFramePrivacyDisclaimerAgree,
        // names the art UI (067) uses
        INIT_SUBSCRIPTION,
        LoadFirstContent,
        LoadFullContent,
        NEXT_PARSE,
        UpdateAll,
    }

    public enum SettlementStatus
    {
        Start,
        End,
        Preview,
    }

    public enum EventType
    {
        FreeTrialStart,
        Login,
        Membership,
        Close,
        // The name the art UI (067) uses for the free-trial start button.
        Sol = FreeTrialStart,
        /// <summary>
        /// None is pinned to 99, well clear of the 0–3 run, while Sol shares 0 with FreeTrialStart.
        /// </summary>
        None = 99,
    }

    public enum AppUIStatus
    {
        /// <summary>
        /// The five base states take 0 to 4; an alias and its target are one value, so comparisons
        /// and switches cannot tell them apart.
        /// </summary>
        None,
        Navigation,
        FullScreen,
        Inactive,
        Suspend,
        // The art UI (067) names its states after what it shows; the screen service knows the
        // five above, so each name stands for one of them (the welcome-mode states stay apart).
        ART_PICTURE = FullScreen,
        Activated = Navigation,
        Ambient = FullScreen,
        Art = FullScreen,
        BG = FullScreen,
        BGFrame = FullScreen,
        Background = FullScreen,
        BackgroundShown = FullScreen,
        Browser = Navigation,
        CONTENT = FullScreen,
        CONTENT_SELECT = Navigation,
        Content = FullScreen,
        Detail = Navigation,
        DetailInfo = Navigation,
        FRONT = Navigation,
        FULLSCREEN = FullScreen,
        ForceStop = Suspend,
        Foreground = Navigation,
        Full = FullScreen,
        FullArt = FullScreen,
        Fullscreen = FullScreen,
        GALLERY = Navigation,
        Hidden = Inactive,
        Hide = Inactive,
        INVALID = None,
        INVISIBLE = Inactive,
        InstantInfo = Navigation,
        Intro = Navigation,
        LifeStyle = FullScreen,
        Music = FullScreen,
        NONE = None,
        NO_CHANGE = None,
        Part = Navigation,
        SettingShowing = Navigation,
        Show = Navigation,
        ShowTitle = Navigation,
        SimpleText = Navigation,
        Slideshow = FullScreen,
        Standby = Inactive,
        /// <summary>
        /// Subscribe follows Standby (Inactive, 3) and so takes 4, the value of Suspend;
        /// UI_02_Casual_Art then takes 5, the only value no base state has.
        /// </summary>
        Subscribe,
        UI_02_Casual_Art,
        Undefined = None,
        Unknown = None,
        /// <summary>
        /// UnlockKeyWake follows Unknown (None, 0) and so takes 1, the value of Navigation.
        /// </summary>
        UnlockKeyWake,
        Unshowable = Inactive,
        Visible = Navigation,
        /// <summary>
        /// WakeUp follows Visible (Navigation, 1) and so takes 2, the value of FullScreen.
        /// </summary>
        WakeUp,
    }

    public enum DataEventType
    {
        /// <summary>
        /// The base events count from 0 (LongPressPowerOff) to 31 (PowerStateChanged) in
        /// declaration order.
        /// </summary>
        LongPressPowerOff,
        DataUpdated,
        ShowLoading,
        StartServerSync,
        AmbientScreenStateChanged,
        StopPreview,
        ActivateUI,
        DeactivateUI,
        RequestedLoginSSO,
        OffTimerExpired,
        ChangeArtStoreSupport,
        GrabBootingKeys,
        UnGrabBootingKeys,
        RotationChanged,
        NextSlideShow,
        UpdatedLandingBanner,
        ShowToastPopup,
        MigrationStart,
        MigrationDone,
        UninstallContent,
        RoutineActivationUpdated,
        RoutineListUpdated,
        ChangeBurnInTimerStatus,
        ChangeWallpaper,
        ChangeShadow,
        AmbientBluelineDownloaded,
        MobileUndetected,
        AmbientBLEOff,
        CheckLifeStyleCycle,
        USBImageProcessed,
        DeletedFullscreen,
        PowerStateChanged,

        /// <summary>
        /// None and the new UI events are numbered explicitly from 999, so they stay clear of the
        /// base run while it has fewer than 999 members.
        /// </summary>
        None = 999,
        // names the art UI (067) uses
        DataSet = 1000,
        Loading = 1001,
        /// <summary>
        /// LongpressPowerOff differs from LongPressPowerOff only in letter case and shares its
        /// value 0.
        /// </summary>
        LongpressPowerOff = LongPressPowerOff,
        MobileUndetectedUpdated = 1002,
        ShowToatPopup = 1003,
        UIDataUpdate = 1004,
    }

    internal enum HomeDataRequestType
    {
        SyncAmbientHomeData,
        UpdateAmbientFavoriteContent,
        UpdateAmbientRoutine,
        SyncFrameHomeData,
        UpdateFrameRecentConent,
        SyncMembershipStatus,
    }

    // HomeDataUpdateType is built from AmbientTileManager.cs (the members the callers use, with the
    // values the published JSON carries).

    public enum BackgroundMusicStatus
    {
        MusicStopped,
        MusicPlaying,
        RequestStopMusic,
        RequestPlayMusic,
        // names the art UI (067) uses
        Play,
        /// <summary>
        /// Play follows RequestPlayMusic (3) and takes 4, so Stop takes 5.
        /// </summary>
        Stop,
    }

    public enum MessageType
    {
        BeforeTrial,
        DuringTrial1,
        DuringTrial2,
        DuringTrial3,
        AfterTrial1,
        AfterTrial2,
        None,
    }

    internal enum NetworkStatus
    {
        Off,
        Cellular,
        Wifi,
        Ethernet,
    }

    public enum ComposeMode
    {
        None,
        Landscape_2K,
        Portrait_2K,
        Landscape_4K,
        Portrait_4K,
    }

    /// <summary>
    /// Values follow declaration order, Category 0 to DynamicThumbnail 24.
    /// </summary>
    public enum RawDataType
    {
        Category,
        ContentList,
        Content,
        Spotlight,
        Subscription,
        SubscriptionUser,
        EdenView,
        ServeyList,
        Coupon,
        Banner,
        News,
        DeviceSubscriptionStatus,
        Search,
        TagDetail,
        HomeBanner,
        HomeLauncher,
        FrameHomeConfig,
        AmbientPlacement,
        AmbientContentApp,
        AmbientContentArt,
        HomeFeaturedArtworks,
        AutoFreeTrialMessage,
        AutoFreeTrialMessageItem,
        MediatorInfo,
        DynamicThumbnail
    }

    public enum ParserType
    {
        Year,
        Version,
    }

    public enum StorageTypes
    {
        ArtStoreThumbnail,
        ArtStore,
        MyPhoto,
        AmbientApp,
        AmbientImage,
        AmbientPhoto,
        /// <summary>
        /// The home thumbnails: not in the size table (StorageDefine.GetMemory).
        /// </summary>
        Home,
        // names the art UI (067) uses
        AMBIENT,
        /// <summary>
        /// The UI names follow Home (6): AMBIENT is 7, Ambientcontent 8 and GRAPHIC 9.
        /// </summary>
        Ambientcontent,
        GRAPHIC,
    }

    /// <summary>
    /// Every value is explicit, 0 to 9, so reordering members keeps their numbers.
    /// </summary>
    public enum ImageType
    {
        Original = 0,
        LargeThumbnail = 1,
        SmallThumbnail = 2,
        TileThumbnail = 3,
        Preview = 4,
        LandingFocus = 5,
        LandingCover = 6,
        PromotionVideo = 7,
        AttributeLogo = 8,
        OriginalPredownload = 9,
    }

    public enum RecoveryType
    {
        USB,
        App,
        None,
    }

    public enum KPIServiceType
    {
        Art,
        Ambient,
        // names the art UI (067) uses
        Actions,
        /// <summary>
        /// The UI names from Actions on follow Ambient (1), so Actions is 2 and View 18.
        /// </summary>
        All,
        ArtChina,
        AutoSelect,
        Callus,
        Duration,
        EV_BIXBY,
        Exposure,
        Global,
        Init,
        LUX,
        Periodic,
        Primary,
        QoS,
        Send_Now,
        VIA,
        View,
    }

    public enum MigrationSyncType
    {
        None,
        ArtStoreNotSupported,
        ServerSyncBillingCountryFailed,
        ServerCommunicationFailed,
        ServerSyncDone,
    }

    public enum TlogEnterByTypes
    {
        /// <summary>
        /// Values start at 1 and skip 5; the UI names continue from 7, and WORK_SPACE aliases
        /// Workspace (3).
        /// </summary>
        BLE = 1,
        Mobile = 2,
        Workspace = 3,
        CSFS = 4,
        Others = 6,
        // names the art UI (067) uses
        BixPolicyChanged = 7,
        LongPress = 8,
        OTHER_APP = 9,
        Shortcut = 10,
        UNCLASSIFIED = 11,
        USERINTERACTION = 12,
        VistaOrHotel = 13,
        WORK_SPACE = Workspace,
    }

    public enum TlogExitByTypes
    {
        /// <summary>
        /// Numbered 1 to 14 with no gaps; the UI names continue from 7 after Others.
        /// </summary>
        BLE = 1,
        PowerLongPress = 2,
        AnyKeyPress = 3,
        ConnectedSourceActivate = 4,
        Mouse = 5,
        Others = 6,
        // names the art UI (067) uses
        AutomaticVideoQrCode = 7,
        BACK = 8,
        Exit = 9,
        ForceExit = 10,
        HomeButton = 11,
        LongPress = 12,
        SourceUnLocked = 13,
        UNCLASSIFIED = 14,
    }

    public enum LifeStyleTypes
    {
        /// <summary>
        /// TV, Serif and Frame use 0, 2 and 4, leaving 1 and 3 unnamed; the UI names take 5 to 24,
        /// with FRAME an alias of Frame.
        /// </summary>
        TV = 0,
        Serif = 2,
        Frame = 4,
        // names the art UI (067) uses
        AMBIENT = 5,
        ANDROID_STANDBY_WAKEUP = 6,
        ART = 7,
        Ambient = 8,
        DigitalClockInfoSignage = 9,
        FRAME = Frame,
        FrameTV = 10,
        HEALTHY_HOME = 11,
        HM = 12,
        Hotel = 13,
        Kiosk_Lite = 14,
        KoreaStyle = 15,
        LifeStyleType3 = 16,
        MODE_31 = 17,
        OPSig = 18,
        PhaseAScreenTypes = 19,
        SMART_TRAINING = 20,
        TYPE_PRE_LOAD = 21,
        TYPE_TIZEN = 22,
        Vip = 23,
        WelcomeMode = 24,
    }

    public enum CapabilityType
    {
        Nudge,
        // names the art UI (067) uses
        ACC,
        LaunchNudgePopup,
        Login,
        SSO,
        TermsConditions,
    }

    public enum FullScreenRequester
    {
        UI,
        mobile,
        bixby,
        routine,
        deeplink,
        detail,
        quickinfo,
        grid,
        // requesters named by the UI (067): none given, and the app itself
        NONE,
        App,
        // names the art UI (067) uses
        AMBIENT,
        BACKGROUND,
        BIXBY = bixby,
        /// <summary>
        /// Each later name without an initializer counts on from the alias before it, so COMMON,
        /// LastContent and SlideShow equal routine (3), Custom equals NONE (8), LAUNCH equals bixby
        /// (2), Other equals App (9), PersistentUniEditable equals AMBIENT (10), SAPP equals grid
        /// (7), Stub equals deeplink (4), UNKNOWN equals detail (5) and Uneditable equals quickinfo
        /// (6).
        /// </summary>
        COMMON,
        CategoryView = grid,
        Custom,
        DEEPLINK = deeplink,
        DetailView = detail,
        GRID_VIEW = grid,
        IoTServer = mobile,
        LAUNCH,
        LastContent,
        MOBILE = mobile,
        Mobile = mobile,
        MobileApp = mobile,
        None = NONE,
        Other,
        PersistentUniEditable,
        QuickInfo = quickinfo,
        SAPP,
        SearchBixbyAction = bixby,
        SlideShow,
        Stub,
        UNKNOWN,
        Uneditable,
        Viewdetail = detail,
    }

    public enum SettingPictureModes
    {
        Brightness,
        ColorTone,
        Saturation,
        Color_R,
        Color_G,
        Color_B,
        // names the art UI (067) uses; its Red/Green/Blue are the colour gains above, and the frame
        // TV's backlight is the brightness (its voice Backlight actions are the Brightness ones)
        Backlight = Brightness,
        Blue = Color_B,
        BurnInProtection_StarSpeed,
        Color,
        Green = Color_G,
        /// <summary>
        /// The explicit Color + 1 gives 8; counting on from Green (4) would give 5, Blue's value,
        /// and Sharpness is likewise PictureSize + 1 (10) rather than Red + 1 (4).
        /// </summary>
        OLEDMoving = Color + 1,
        PictureSize,
        Red = Color_R,
        Sharpness = PictureSize + 1,
    }

    public enum ShowType
    {
        Fullscreen,
        Popup,
        // names the art UI (067) uses
        FreeTrial,
        WhenFullScreenMode,
    }

    public enum ContentKind
    {
        /// <summary>
        /// Invalid is -1, so a default ContentKind is Art (0), not Invalid.
        /// </summary>
        Invalid = -1,
        Art = 0,
        App = 1,
        Image = 2,
    }

    public enum ContentStatus
    {
        /// <summary>
        /// Invalid is 0, so a default ContentStatus is Invalid.
        /// </summary>
        Invalid,
        Installed,
        Loaded,
        LoadRequested,
        Unloaded
    }
}
