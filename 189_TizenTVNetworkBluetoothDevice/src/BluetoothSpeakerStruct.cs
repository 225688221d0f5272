using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Tizen.TV.Network.BluetoothDevice
{
    /// <summary>
    /// A connected speaker as the native library gives it: its information and the virtual screen
    /// (Multi View) it plays for. Sequential, like the other native structs.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [Description("@So:libbt-settings-api.so@Function:get_size_of_bt_spk_t")]
    internal struct BluetoothSpeakerStruct
    {
        internal SpeakerInfoStruct speakerInfo;
        [MarshalAs(UnmanagedType.LPStr)]
        internal string VsId;
    }

    /// <summary>
    /// Where the connection to the last connected speaker stands, as the native connecting status
    /// callback reports it.
    /// </summary>
    public enum ConnectingStatus
    {
        Disconnected = 0,
        Connecting = 1,
        Connected = 2,
    }
}
