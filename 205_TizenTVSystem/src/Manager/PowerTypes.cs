namespace Tizen.TV.System.Manager
{
    /// <summary>
    /// The power state of the device, as the power event args report it.
    /// </summary>
    /// <remarks>0 is the picture on, so a state that was never set reads as Normal.</remarks>
    public enum PowerState
    {
        Invalid = -1,
        Normal = 0,
        Active,
        ON,
        LCD,
        LCD_OFF,
        ScreenOff,
        PictureOff,
        DEVICE_ON_SCREEN_OFF,
        DEVICE_SCREEN_OFF,
        Standby,
        Suspend,
        SLEEP,
        DeepSleep,
        DeepStandby,
        CriticalLow,
        PowerOffByWifi,
        PowerOff,
        OffReboot,
        Shutdown,

        // Names the voice music player (068) uses.
        Zero = Normal,
        One = Active,
        StandBy = Standby,
        // Names the calibration app (032) uses: the panel off (LUX0) and the power off.
        LUX0 = PictureOff,
        PWROFF = PowerOff,
        // names the art UI (067) uses
        NORMAL = Normal,
        // The names the multi-view plug-in (037) uses.
        SUSPEND = Suspend,
        ACTIVE = Active,
    }

    /// <summary>
    /// The ambient mode of the device, reported beside the power state.
    /// </summary>
    /// <remarks>0 is Off: a device that never entered ambient mode reads as Off.</remarks>
    public enum AmbientMode
    {
        Off = 0,
        On,
        Normal,
        NormalOff,
        Ambient,
        AmbientSlideShow,
        ART_MODE,
        Lock,
        Standby,
        Disabled,
        Exit,
        False,
        // The name the MobileBFF component (014) uses.
        ON = On,
    }

    /// <summary>
    /// How the device powers off; the native side hands the values.
    /// </summary>
    public enum PowerOffType
    {
    }

    /// <summary>
    /// Why the device powers off; the native side hands the values.
    /// </summary>
    public enum PowerOffReason
    {
    }

    /// <summary>
    /// Why the device woke up; 0 names no reason.
    /// </summary>
    public enum PowerWakeupReason
    {
        AlarmRtc = 1,
        KeyBTAmbient,
        // The name the hotel first screen (031) uses.
        KEY_BTAMBIENT = KeyBTAmbient,
        INSTANT_POWER,
        WAKEUP_BY_SENSOR_POWER,
        WAKEUP_MOTIONSENSOR,
        // The panel-off key turned the screen off (the Edenview plug-in's (116) auto-tune timer).
        PANEL_OFF_KYE,
    }
}
