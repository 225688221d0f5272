namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Types of Return.
    /// </summary>
    public enum ReturnType
    {
        /// <summary>
        /// Source will switch to lower window from MediaHome.
        /// </summary>
        LowerWindow,

        /// <summary>
        /// Source will switch to last source.
        /// </summary>
        LastSource,

        /// <summary>
        /// Source should return to Home.
        /// </summary>
        Home,

        /// <summary>
        ///  Source should return to MediaHome.
        /// </summary>
        MediaHome
    }

    /// <summary>
    /// Types of Content.
    /// </summary>
    public enum ReturnableContentType
    {
        /// <summary>
        /// Content type will be none.
        /// </summary>
        None,

        /// <summary>
        /// Content type will be preview.
        /// </summary>
        Preview,

        /// <summary>
        /// Content type will be content.
        /// </summary>
        Content,
        // names the art UI (067) uses
        FullScreen,
    }

    /// <summary>
    /// Content refers to Content UI support specific application.
    /// Normally, below states changed, notify the message to each content.
    /// Application can use the message for interworking.
    /// </summary>
    public enum ContentMessageTypes
    {
        /// <summary>
        /// Type of Contents messages not exist in Content.
        /// </summary>
        Invalid = -1,

        /// <summary>
        /// Message type will be Terminate.
        /// </summary>
        Terminate,

        /// <summary>
        /// Message type will be ConfigUpdate.
        /// </summary>
        ConfigUpdate,

        /// <summary>
        /// Message type will be background changed.
        /// </summary>
        BgChanged,

        /// <summary>
        /// Message type will be HighContrast On.
        /// </summary>
        HighContrastOn,

        /// <summary>
        /// Message type will be HighContrast Off.
        /// </summary>
        HighContrastOff,

        /// <summary>
        /// Message type will be RequestPlayMusic.
        /// </summary>
        RequestPlayMusic,

        /// <summary>
        /// Message type will be RequestStopMusic.
        /// </summary>
        RequestStopMusic,

        /// <summary>
        /// Message type will be ContentAppKey.
        /// </summary>
        ContentAppKey,

        /// <summary>
        /// Message type will be ExPlayerRunning.
        /// </summary>
        ExPlayerRunning,

        /// <summary>
        /// Message type will be ExPlayerStopped.
        /// </summary>
        ExPlayerStopped,

        /// <summary>
        /// Message type will be Window Transition Finished message.
        /// Content app should notify its status that its UI is all set or not.
        /// </summary>
        WindowTransitionFinished,

        /// <summary>
        /// Message type will be Pause.
        /// </summary>
        Pause,

        /// <summary>
        /// Message type will be Resume.
        /// </summary>
        Resume,

        /// <summary>
        /// Message type will be Iconified.
        /// </summary>
        Iconified,

        /// <summary>
        /// Message type will be TtsStart.
        /// </summary>
        TtsStart,

        /// <summary>
        /// Message type will be TtsResume.
        /// </summary>
        TtsResume,

        /// <summary>
        /// Message type will be ContentSettingOn.
        /// </summary>
        ContentSettingOn,

        /// <summary>
        /// Message type will be ContentSettingOff.
        /// </summary>
        ContentSettingOff,

        /// <summary>
        /// Message type will be CustomSettingChanged.
        /// </summary>
        CustomSettingChanged,

        /// <summary>
        /// Message type will be GraphicBgShown.
        /// </summary>
        GraphicBgShown,

        /// <summary>
        /// Message type will be IntensityChanged.
        /// </summary>
        IntensityChanged,

        /// <summary>
        /// Message type will be Touched.
        /// </summary>
        Touched,
        // names the art UI (067) uses
        SettingsHidden = 0,
        SettingsShown = 1,
    }
}
