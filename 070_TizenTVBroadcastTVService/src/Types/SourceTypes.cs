namespace Tizen.TV.Broadcast.TVService.Types
{
    public enum Source
    {
        Undefined = -1,
        Unknown,
        ATV,
        AV,
        AV2,
        AV3,
        Svideo,
        Svideo2,
        Svideo3,
        Component,
        Component2,
        Component3,
        PC,
        BNC,
        Scart,
        Scart2,
        Scart3,
        Scart4,
        Port1HDMI,
        Port2HDMI,
        Port3HDMI,
        Port4HDMI,
        Dvi,
        Dvi2,
        Dvi3,
        Dvi4,
        SideAV,
        SideSVideo,
        SideComponent,
        Sv_USBIn,
        DpMediaTV,
        None,
        AirTvService,
        AirCableTvService,

        // The names the shortcut overlay (176) uses: the digital tuner (id 0, as the source list
        // numbers the TV source), its sub tuner, HbbTV, and the no-source values.
        DtvMain = 0,
        DtvSub = 100,
        TV_HBBTV = 101,
        InvalidSource = Undefined,
        MAX = 102,
        // The names the workspace components (018) use: no source, and the lookup's failure value.
        SOURCE_NONE = None,
        // The name the home's menu category (012) uses.
        NONE = None,
        ST_MAX = MAX,

        // The names Multi View (052, 037) uses: the TV (the digital tuner), the numbered inputs,
        // and the inputs this list had no name for.
        TV = DtvMain,
        Tv = DtvMain,
        Hdmi1 = Port1HDMI,
        Hdmi2 = Port2HDMI,
        Hdmi3 = Port3HDMI,
        Hdmi4 = Port4HDMI,
        Dvi1 = Dvi,
        Component1 = Component,
        Variable = 33,
        Whitescreen = 34,
        DisplayPort = 35,
        USBType = 36,
        // The name the MobileBFF component (014) uses: the tuner's video, what live TV shows.
        SOURCE_VIDEO = DtvMain,
        // The names the quick-settings components (011, 013) use: the HDMI inputs, the same inputs
        // set to PC mode, the external inputs as a whole, and no source.
        HDMI1 = Port1HDMI,
        HDMI2 = Port2HDMI,
        HDMI3 = Port3HDMI,
        HDMI4 = Port4HDMI,
        HDMI1_PC = 103,
        HDMI2_PC = 104,
        HDMI3_PC = 105,
        HDMI4_PC = 106,
        EXTERNAL = 107,
        INVALID = Undefined,
        Invalid = Undefined,
        // Names the art app (067) uses: the fifth and sixth HDMI inputs and the USB puck.
        Thirdparty,
        Sss,
        PuckUsb,
        // The names the multi-view plug-in (037) uses. (the USB camera and an extra input have no number in this list)
        UNKNOWN = Unknown,
        UNDEFINED = Undefined,
        USBCam = 108,
        EXT45 = 109,
        // The name the multi-view plug-in (037) gives the tuner.
        Dtv = DtvMain,
    }

    public enum SourceState
    {
        None = 0,
        // The source gives a signal the TV cannot show (the view plug-ins' common controller, 203).
        SignalNotSupported = 1,
        // The states the home's video tile (116) tells apart (it takes -1 ... 4 from a signal's
        // data): the picture is there, no signal, the source is being set.
        SignalOk = 2,
        NoSignal = 3,
        Setting = 4,
        NotSupport = SignalNotSupported,
        NONE = None,
    }

    public enum SourceStatus
    {
    }

    public enum FocusType
    {
    }
}
