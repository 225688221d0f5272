namespace Tizen.TV.Service.SourceList
{
    /// <summary>The kind of device on a source, as GetSourceDeviceType gives it (0 when not known).</summary>
    public enum DeviceType
    {
        Undefined = 0,
        HDBT = 21,

        // The device kinds the shortcut overlay (176) tells apart by icon.
        DEVICE_STB = 1,
        DEVICE_BD = 2,
        DEVICE_VCR = 3,
        DEVICE_GAME = 4,
        DEVICE_PC = 5,
        DEVICE_CAMCODER = 6,
        DEVICE_CAM = 7,
        DEVICE_TV_AV_SOUND_SYSTEM = 8,
        DEVICE_BD_THEATER = 9,
        DEVICE_OPTIONAL_BOX = 10,
        DEVICE_NOTEBOOKPC = 11,
        DEVICE_IP_SET_TOP_BOX = 50,
        DEVICE_IPTV = 51,
        DEVICE_NONE = 255,

        // The names Multi View (052) uses: no device looked up yet, and the ATSC 3.0 tuner box
        // it prefers for the TV source.
        INVALID = -1,
        ATSC = 52,
    }
}
