using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.System.Mbr
{
    /// <summary>
    /// The index of an MBR activity (one of the eight slots of ActivityInfo). Native code returns
    /// the index as a plain number; MbrMinusCount marks that no activity is set.
    /// </summary>
    public enum MbrActivityIndex
    {
        MbrMinusCount = -1,
    }

    /// <summary>
    /// The mode of an MBR activity: which device of the activity the keys go to, how the
    /// activity is shown, and the kind of device it controls. The source manager (197) casts the
    /// mode into its SourceMbrActivityMode, so a number means the same mode in both: 3 is a DVD
    /// player's, 4 a Blu-ray player's, 5 a home cinema's.
    /// </summary>
    public enum MbrActivityMode
    {
        MbrMinusCount = -1,
        FIRST = 0,
        DualPriority,
        InvisibleForSecond,
        InvisibleForGameMonitor = 19,
        InvisibleSelfManaged = 4,
        VisibleForMiniPlayer = 20,
        ActivityModeHtsIn = 6,
        ActivityModeHtsOut,
        ActivityModeCec,
        ActivityModeRcuIn,
        ActivityModeRvuBrowser,
        ActivityModeRvuSettop,
        Generic,
        XboxOne,
        XboxSmall,
        HomeTheater,
        AvPlayer,
        Game,
        BdPlayer,
    }

    /// <summary>
    /// The type of a device that an MBR activity controls.
    /// </summary>
    public enum MbrDeviceType
    {
        None = 0,
        STB,
        OTT,
    }

    /// <summary>
    /// The keys an MBR activity can send; the value is the slot of the key in the 80-entry
    /// supported key maps of ActivityInfoUnit. The KEY_ names are the same keys under the names
    /// the function tiles use.
    /// </summary>
    public enum MbrKeyIndex
    {
        Mbr_KEY_SMART_HUB = 0,
        Mbr_KEY_EPG,
        Mbr_KEY_RECORDING_MENU,
        Mbr_KEY_POWER,
        Mbr_KEY_STOP,
        Mbr_KEY_RECORD,
        Mbr_KEY_INFO,
        Mbr_KEY_PREVIOUS_CHANNEL,
        Mbr_KEY_TELETEXT,
        Mbr_KEY_OPTION,
        Mbr_KEY_BD_PLAY,
        Mbr_KEY_BD_DISC_MENU,
        Mbr_KEY_BD_TITLE_MENU,
        Mbr_KEY_BD_TOOLS,
        Mbr_KEY_BD_SETTINGS,
        Mbr_KEY_SOURCE,
        Mbr_KEY_BD_OPEN_CLOSE,
        // A home theatre's sound mode (the source component's function tile, 023).
        Mbr_KEY_SOUND_MODE,

        KEY_HOME = Mbr_KEY_SMART_HUB,
        KEY_EPG = Mbr_KEY_EPG,
        KEY_RECORDINGS = Mbr_KEY_RECORDING_MENU,
        KEY_POWER = Mbr_KEY_POWER,
        KEY_STOP = Mbr_KEY_STOP,
        KEY_RECORD = Mbr_KEY_RECORD,
        KEY_INFO = Mbr_KEY_INFO,
        KEY_PREVCH = Mbr_KEY_PREVIOUS_CHANNEL,
        KEY_PLAYDISC = Mbr_KEY_BD_PLAY,
        KEY_DISCMENU = Mbr_KEY_BD_DISC_MENU,
        KEY_TITLEMENU = Mbr_KEY_BD_TITLE_MENU,
        KEY_BD_TOOLS = Mbr_KEY_BD_TOOLS,
        KEY_BD_SETTINGS = Mbr_KEY_BD_SETTINGS,
        KEY_CONNECTED_DEVICES = Mbr_KEY_SOURCE,
        KEY_OPENCLOSETRAY = Mbr_KEY_BD_OPEN_CLOSE,
    }

    /// <summary>
    /// Which MBR events a registered callback receives.
    /// </summary>
    public enum ReceiveType
    {
        All = 0,
    }

    /// <summary>
    /// How an activity was set up (the way SetActivity records it).
    /// </summary>
    public enum MBRSettingType
    {
        None = 0,
    }

    /// <summary>
    /// Called by the MBR service with a JSON text describing the event (EventType, ModifyType,
    /// SourceType, OldSourceType); userData is handed back as given at registration.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void MBREventCallBack(IntPtr userData, string eventData);
}
