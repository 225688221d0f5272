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
    }

    public enum SourceState
    {
        None = 0
    }

    public enum SourceStatus
    {
    }

    public enum FocusType
    {
    }
}
