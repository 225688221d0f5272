namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// The client profiles of the TV service; each interface object works for one.
    /// </summary>
    public enum Profile
    {
        Main = 0,
        LIVETV,
        PROFILE_SINGLE = Main,
        Viewing = LIVETV,
        DEFAULT = Main,
        // The name the art app (067) uses for the profile in use.
        Current = Main,
        // The name the source component (023) sets the source of the TV's screen with.
        TV_MEDIA = Main,
        MODE_NORMAL = Main,
        PROFILE_BROADCASTING = 2,
        Single = Main,
        Source = 3,
        TVS_TVPROFILE_BROAD_MEDIAPEDIA = 4,
        // The names the shortcut overlay (176) uses.
        MainTuner = Main,
        HBBTV = 5,
        // The name the calibration app (032) uses.
        BroadCast = PROFILE_BROADCASTING,
        // The profile of the multi-view screen (the view plug-ins' common controller, 203).
        MultiView = 6,
        // The name the MobileBFF component (014) uses: the profile of what is watched, the main one.
        PROFILE_CURRENT = Main,
        // The name the page plug-in (130) uses: the main A/V profile.
        AVMAIN = Main,
        // The name the multi-view setup app (102) uses.
        UserMain = Main,
        // The name the multi-view component (080) reads the current source by.
        DVB = Main,
        // The names the quick-settings components (011, 013) use: the main one, its digital data
        // (captions), and none.
        MAIN = Main,
        Digital = Main,
        Invalid = -1,
        // The name the screen-ratio component (022) uses: the live TV's profile.
        Live = LIVETV,
        // The names the workspace components (018) use for the main tuner's profile.
        MODEL_PROFILE_MAIN_TUNER = Main,
        System = Main,
        // The name the home's menu category (012) uses: the TV app's profile, the main one.
        TVAPP = Main,
        // The names the multi-view plug-in (037) uses. (the analog tuner and the remote UI have profiles of their own)
        Default = Main,
        Analog = 20,
        RemoteUI = 21,
        // The free-to-air profile the live-TV PIG tiles (035) read the rating lock in.
        FTA = Main,
        // The name the live-TV recent PIG (035) uses.
        LiveTv = LIVETV,
        // The names the contents browser (055) uses: the main screen's (TV) profile.
        TV = Main,
        PROFILE_MAIN = Main,
    }

    public enum AntennaMode
    {
        Undefined = 0,
        Air,
        Cable,
        Satellite,
        AIR = Air,
        CABLE = Cable,
        IP = 4,
        // No mode: the live-TV PIG tiles' (035) unset TV Plus mode.
        Max = 5,
        // The name the home's video tile (116) gives a TV Plus tile's mode it was not told.
        UNKNOWN = Undefined,
        // The names the live-TV launcher tile (035) reads the live TV's antenna by (after the
        // names above, which the values print as).
        AntennaModeTerrestrial = Air, AntennaModeCable = Cable, AntennaModeSatellite = Satellite,
    }

    public enum ServiceMode
    {
        Unknown = 0,
        ATSC,
        TV,
        Tv = TV,
        Undefined = Unknown,
        Dtv = 3,
        Otantv = 4,
        // No mode: the live-TV PIG tiles' (035) unset TV Plus mode.
        Max = 5,
        // The name the home's video tile (116) gives a TV Plus tile's mode it was not told.
        UNKNOWN = Unknown,
        // The names the live-TV launcher tile (035) reads the satellite's service mode by (its
        // subtitle: the operator's or the service's name); the others are modes of their own.
        ServiceModeNone = Unknown, ServiceModeATV = TV, ServiceModeDTV = Dtv,
        ServiceModeADTV = 6, ServiceModeRadio = 7, ServiceModeDRadio = 8, ServiceModeData = 9,
        ServiceModeTeletext = 10, ServiceModeCAS = 11, ServiceModeNumeric = 12, ServiceModeIPANT = 13,
        ServiceModeSecureIndia = 14, ServiceModeSecureNagra = 15, ServiceModeSecureCA = 16, ServiceModeSecureConax = 17,
        ServiceModeSecureVerimatrix = 18, ServiceModeSecureMediaguard = 19, ServiceModeSecureCryptoworks = 20, ServiceModeSecureIrdeto = 21,
        ServiceModeMHP_DATACAST = 22, ServiceModeMHP_EPG = 23, ServiceModeMHP_SUPERLIST = 24, ServiceModeMHP_WISDOMOFCROWDSOURCING = 25,
        ServiceModeMHP_DOWNLOAD = 26, ServiceModeMHP_PUSH_MESSENGER = 27, ServiceModeMHP_ACCESSRIGHT = 28, ServiceModeMHP_ACCESSRIGHTVERSION = 29,
        ServiceModeMHP_ACCESSRIGHTZAPPJING = 30, ServiceModeMHP_ACCESSRIGHTINTERNET = 31, ServiceModeMHP_PVR_UPLOAD = 32, ServiceModeMHP_REC_UPLOAD = 33,
        ServiceModeMHP_RESIDENT = 34, ServiceModeMHP_DRMAGENT = 35, ServiceModeMHP_XAIT = 36, ServiceModeMHP_SATELLITE = 37,
        ServiceModeMHP_WIRELESS = 38, ServiceModeSecureExt1 = 39, ServiceModeSecureExt2 = 40, ServiceModeSecureExt3 = 41,
        ServiceModeSecureExt4 = 42, ServiceModeSecureExt5 = 43, ServiceModeSecureExt6 = 44, ServiceModeSecureExt7 = 45,
    }

    public enum ChannelType
    {
        ChannelTypeAll = 0,
        ChannelTypeAtv,
        ChannelTypeDtv,
        ChannelTypeCableAtv,
        ChannelTypeCableDtv,
        ChannelTypeVirtualChannel,
        ATSC_T,
        ATSC_C,
        ChannelTypeOtaAtv = ChannelTypeAtv,
        TVPlus = 8,
        TVS_CHANNEL_TYPE_TV = 9,
        TVS_CHANNEL_TYPE_RADIO = 10,
        TVS_CHANNEL_TYPE_DATA = 11,
        TVS_CHANNEL_TYPE_DAB = 12,
        TVS_CHANNEL_TYPE_CATV = 13,
        TVS_CHANNEL_TYPE_TVPLUS = TVPlus,
        // The names the shortcut overlay (176) uses: no type, the internet (TV Plus) channels, and
        // media played as a channel (no broadcast number).
        NONE = ChannelTypeAll,
        OTT_CHANNEL = TVPlus,
        Media = 14,
        // The names the MobileBFF component (014) uses for the services that are not the tuner's
        // (RF): an IP (DVB-A) service and a TV Plus one.
        SERVICE_DVB_A = 15,
        SERVICE_DVB_PLUS = TVPlus,
        // The name the multi-view setup app (102) uses for the virtual (TV Plus) services.
        Virtual = ChannelTypeVirtualChannel,
        // The names the multi-view plug-in (037) uses.
        Tvplus = TVPlus,
        // The name the live-TV PIG tiles (035) use.
        TvPlus = TVPlus,
        ITV = 14,
    }

    public enum ServiceListType
    {
        Displayable = 0,
        Editor = 1,
        SERVICELIST_TV = Displayable,
        TVS_SERVICE_LIST_TYPE_NORMAL_SERVICE = Displayable,
        // The name the shortcut overlay (176) uses: the saved channels.
        SAVED = Displayable,
        // The name the contents browser (055) uses: the channels a viewer browses.
        SERVICE_LIST_TYPE_BROWSE = Displayable,
    }

    public enum ServiceChangeDirection
    {
        None = 0
    }

    /// <summary>
    /// The service operators that GetBroadcaster tells apart.
    /// </summary>
    public enum BroadCaster
    {
        Unknown = -1,
        None = 0,
        Ziggo
    }
}
