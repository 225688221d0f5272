using System;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>What kind of device a source is, for the launcher.</summary>
    public enum SourceCategory
    {
        Invalid = -1,
        None,
        CABLE_BOX,
        GAME_CONSOLE,
        PC,
        DISC_PLAYER,
        HOME_THEATER,
        OTT,
        MEDIA,
        NONE = None,
        AV = 8,
        // A set-top box is the cable box.
        Stb = CABLE_BOX,
        // The name the view plug-ins' common controller (203) uses.
        GameConsole = GAME_CONSOLE,
        // The names the MobileBFF component (014) uses: a set-top box gives live TV (guide,
        // recordings, channels), a disc player is the media device (disc and title menus).
        LiveTv = CABLE_BOX,
        MediaDevice = DISC_PLAYER,
        // A PC reached over the network (remote access), the workspace's device list (018).
        REMOTE_PC = 9,
        // The source list's own categories that the multi-view component (080) counts as devices.
        COMMON = 10,
        INTERNAL,
        HDMI_MHL,
        HIDDEN_FOR_ALL,
        HIDDEN_HOME_SOURCE_ONLY,
        // The names the source component (023) tests a source by: none connected, not known, a
        // launcher, a sound device, an app's device.
        NO_SOURCE = None,
        UNKNOWN = Invalid,
        LAUNCHER = 15,
        SOUND,
        APPOTHERS,
    }

    /// <summary>The kind of an HDMI-CEC device (the platform's numbers; 0 when it is not known).</summary>
    public enum DeviceType
    {
        Undefined = 0,
        TV,
        VCR,
        STB,
        CableSTB,
        SatiSTB,
        PVRSTB,
        DVD,
        BluRay,
        HDDVD,
        BDDVR,
        Game,
        PC,
        DVI,
        DVIPC,
        DVIDevices,
        HTS,
        AVRCV,
        Cam,
        IPTV,
        OTT,
        HDBT,
    }

    /// <summary>The universal-remote (MBR) activity that a source belongs to.</summary>
    public enum SourceMbrActivityIndex
    {
        Invalid = -1,
        MBR_1 = 1,
        // The TV's own activity (the source component's TV tile, 023, launches the viewer with it).
        TV = 0,
        // The name the MobileBFF component (014) uses for a source bound to no activity.
        MBR_ACTIVITY_INDEX_NOT_USE = Invalid,
        // The names the live-TV PIG tiles (035) use for a source with no activity.
        Undefined = Invalid,
        None = Invalid,
        // The name the Edenview plug-in's (116) video tile gives a source with no activity.
        Unknown = Invalid,
    }

    /// <summary>
    /// Whether a source's universal-remote activity is there: an activity index of
    /// STATE_UNAVAILABLE (the index of no activity, as SourceMbrActivityIndex.Invalid) means none.
    /// </summary>
    public enum SourceAvailability
    {
        STATE_UNAVAILABLE = SourceMbrActivityIndex.Invalid,
    }

    public enum SourceMbrActivityMode
    {
        None,
        STB,
        STBHTS,
        // The activities the source component (023) opens an app layer for: a DVD or Blu-ray
        // player, a home cinema, a streaming player.
        DVDs,
        Blueray,
        HomeCinema,
        SP,
    }

    /// <summary>Whether an AV receiver sits between the TV and the source (CEC); -1 when unknown.</summary>
    public enum ReceiverConnectionState
    {
        Unknown = -1,
        Receiver = 1,
        Detected2nd = 2,
    }

    public enum SourceSettingMethod
    {
        None,
        Manual,
        AutoDetection,
        NONE = None,
        NORMAL = Manual,
        AUTO_DETECTION = AutoDetection,
    }

    public enum SourcePowerState
    {
        Unknown,
        ON,
        // The names the source component (023) uses: its device is off, no HDMI device is there.
        POWER_ON = ON,
        Off = 2,
        NO_HDMI_CONNECTION = 3,
    }

    /// <summary>What holds for a source (flags).</summary>
    [Flags]
    public enum SourceCondition
    {
        None = 0,
        Edited = 1,
        Mbr = 2,
        MbrChanged = 4,
        BrandLogo = 8,
        BrandsPowerOn = 16,
        IsSourceNameReplaced = 32,
        UltraHD = 64,
        HDBT = 128,
        // The names the source component (023) uses; a general icon is shown instead of the device's.
        MBR = Mbr,
        BRAND_LOGO = BrandLogo,
        GENERAL_ICON = 256,
        // The names the live-TV launcher tile (035) reads: a source not in use, one unplugged.
        INACTIVE = 512,
        NO_CONNECTION = 1024,
    }

    /// <summary>The service a source shows.</summary>
    public enum SourceServiceType
    {
        Unknown,
        TvService,
        VcService,
        AppSource,
        Usb,
        UsbCam,
        Dlna,
        Ptp,
        Widi,
        Rvu,
        RemoteWorkspace,
        // The home screen as the current service (the apps components, 083, ask for it).
        Home,
    }

    /// <summary>The broadcast that a TV source gives.</summary>
    public enum TVSourceType
    {
        RF,
        TVPlus,
        // The TV source: the tuner's.
        TV = RF,
        HDMI = 2,
        // The name the MobileBFF component (014) uses.
        TVPLUS = TVPlus,
        // The name the source component (023) uses for the tuner's TV.
        LiveTV = RF,
        // The name the live-TV launcher tile (035) asks the live TV's mode by.
        ATV = RF,
    }

    /// <summary>How the universal-remote set-up of a device changed.</summary>
    public enum MbrStateEvent
    {
        UNDEFINED,
        ADD,
        DELETE,
        MODIFY,
        OPTICAL_ADD,
        OPTICAL_DELETE,
        UPDATED_CODESET,
        // The multi-brand remote (the set-top box control) switched on or off (the sound-output
        // component, 013, follows them).
        MbrEnabled,
        MbrDisabled,
    }
}
