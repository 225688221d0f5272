/*
 * Declares the native binding layer for speaker settings: sequential structs mirroring the
 * bt-settings library's speaker records, the public SpeakerType enum, cdecl callback delegate
 * types, and P/Invoke entry points into that library and into GLib's singly linked list. Query
 * calls hand back a native pointer through an out parameter, and a matching Free call takes that
 * pointer back. GetLength and GetDataByIndex walk such a list element by element. Each Register
 * call pairs with an Unregister call, and any delegate passed in must stay referenced on the
 * managed side until it is unregistered, or the garbage collector can reclaim it while native code
 * still calls it.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;


namespace Tizen.TV.Network.BluetoothDevice
{
    /// <summary>
    /// Sequential layout keeps the field order identical to the native struct, so reordering or
    /// inserting fields shifts every later offset and corrupts marshalling.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [Description("@So:libbt-settings-api.so@Function:get_size_of_bt_spk_info_t")]
    internal struct SpeakerInfoStruct
    {
        /// <summary>
        /// LPStr marshals each string as a pointer to a null-terminated ANSI string, so the struct
        /// holds three pointers followed by an int.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        internal string Address;
        [MarshalAs(UnmanagedType.LPStr)]
        internal string Name;
        [MarshalAs(UnmanagedType.LPStr)]
        internal string IconType;
        /// <summary>
        /// Stored as a plain int and cast to SpeakerType on conversion: 0 Disconnected, 1
        /// BluetoothSpeaker, 2 and 3 the two soundbar variants.
        /// </summary>
        internal int SpeakerType;
    }

    [StructLayout(LayoutKind.Sequential)]
    [Description("@So:libbt-settings-api.so@Function:get_size_of_last_spk_info_t")]
    internal struct LastBluetoothSpeakerStruct
    {
        /// <summary>
        /// Without a MarshalAs attribute a struct bool marshals as a 4-byte value, so the embedded
        /// speakerInfo begins at a 4-byte boundary after it.
        /// </summary>
        internal bool Connected;
        /// <summary>
        /// Embedded by value, not by pointer, so its three string pointers and int follow Connected
        /// directly in memory.
        /// </summary>
        internal SpeakerInfoStruct speakerInfo;
    }

    /// <summary>
    /// This enumeration includes the Bluetooth buds types.
    /// </summary>
    public enum SpeakerType
    {
        /// <summary>
        /// Disconnected Bluetooth buds
        /// </summary>
        Disconnected,
        /// <summary>
        /// Bluetooth Speaker
        /// </summary>
        BluetoothSpeaker,
        /// <summary>
        /// Quavilor Sound bar with sound mode [MultiChannel, 2Channel]
        /// </summary>
        QuavilorSoundBarWithSoundMode,
        /// <summary>
        /// Quavilor Sound bar without sound mode [MultiChannel, 2Channel]
        /// </summary>
        QuavilorSoundBarWithoutSoundMode
    }
    internal static class Interop
    {
        internal static class LibBluetootDevice
        {
            /// <summary>
            /// The address arrives as a native char pointer and is converted to a managed string.
            /// userData is whatever pointer was passed at registration.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void VolumeChangedCallback([MarshalAs(UnmanagedType.LPStr)] string address, int volume, IntPtr userData);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void VolumeControllableChangedCallback([MarshalAs(UnmanagedType.LPStr)] string address, bool controllable, IntPtr userData);

            /// <summary>
            /// Only a raw pointer is delivered, so the handler must marshal it into a struct itself
            /// before reading any field.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void BlutoothSpeakerInfoChangedCallback(IntPtr speaker, IntPtr userData);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void LastBlutoothSpeakerInfoChangedCallback(IntPtr speakers, IntPtr userData);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void LastBlutoothSpeakerConnectingStatusChangedCallback(ConnectingStatus status, IntPtr userData);

            /// <summary>
            /// On return, speakers holds a native allocation that must later go back through
            /// FreeConnectedBtSpeakerInfo.
            /// </summary>
            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_get_connected_bt_speaker_infos")]
            internal static extern int GetConnectedBtSpeakerInfo(out IntPtr speakers);

            /// <summary>
            /// Overloads the same C# name with a different parameter list. The caller must allocate
            /// and fill the unmanaged block behind speakerInfo and free it afterwards.
            /// </summary>
            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_set_connected_bt_speaker_info")]
            internal static extern int SetConnectedBtSpeakerInfo(string vsid, IntPtr speakerInfo);

            /// <summary>
            /// The whole payload travels as one ANSI string instead of a struct pointer.
            /// </summary>
            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_set_connected_bt_speaker_info_with_serialization", CharSet = CharSet.Ansi)]
            internal static extern int SetConnectedBtSpeakerInfo([MarshalAs(UnmanagedType.LPStr)]string data);

            /// <summary>
            /// Declared with out, so native code receives the address of the caller's pointer
            /// variable rather than its value.
            /// </summary>
            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_free_connected_bt_spaekr_infos")]
            internal static extern int FreeConnectedBtSpeakerInfo(out IntPtr speakers);


            /// <summary>
            /// The delegate instance must be held in a field until
            /// UnregisterBluetoothSpeakerInfoChangedCallBack runs.
            /// </summary>
            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_register_bt_spaeker_info_changed_cb")]
            internal static extern int RegisterBluetoothSpeakerInfoChangedCallBack(BlutoothSpeakerInfoChangedCallback callback, IntPtr userData);

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_unregister_bt_spaeker_info_changed_cb")]
            internal static extern int UnregisterBluetoothSpeakerInfoChangedCallBack();

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_get_last_bluetooth_speakers")]
            internal static extern int GetLastBtSpeakerInfo(out IntPtr speakers);

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_free_last_bluetooth_speakers")]
            internal static extern int FreeLastBtSpeakerInfo(out IntPtr speakers);

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_set_last_bluetooth_speakers_changed_cb")]
            internal static extern int RegisterLastBluetoothSpeakerInfoChangedCallBack(LastBlutoothSpeakerInfoChangedCallback callback, IntPtr userData);

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_unset_last_bluetooth_speakers_changed_cb")]
            internal static extern int UnregisterLastBluetoothSpeakerInfoChangedCallBack();

            /// <summary>
            /// A bool parameter without MarshalAs marshals as a 4-byte value.
            /// </summary>
            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_connect_to_last_bluetooth_speakers")]
            internal static extern int ConnectLastBluetoothSpeaker(bool showConnectingUi);

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_disconnect_to_last_bluetooth_speakers")]
            internal static extern int DisconnectLastBluetoothSpeaker();

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_set_last_bluetooth_speakers_connecting_status_changed_cb")]
            internal static extern int RegisterLastBluetoothSpeakerConnectingStatusChangedCallBack(LastBlutoothSpeakerConnectingStatusChangedCallback callback, IntPtr userData);

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_unset_last_bluetooth_speakers_connecting_status_changed_cb")]
            internal static extern int UnregisterLastBluetoothSpeakerConnectingStatusChangedCallBack();

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_api_get_volume")]
            internal static extern int GetVolume([MarshalAs(UnmanagedType.LPStr)] string address, out int volume);

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_api_set_volume")]
            internal static extern int SetVolume([MarshalAs(UnmanagedType.LPStr)] string address, int volume);

            /// <summary>
            /// The out bool is likewise read back from a 4-byte value.
            /// </summary>
            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_api_get_volume_controlable")]
            internal static extern int IsVolumeControllable([MarshalAs(UnmanagedType.LPStr)] string address, out bool controllable);

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_api_set_volume_changed_callback")]
            internal static extern int RegisterVolumeChangedCallback(VolumeChangedCallback callback, IntPtr userData);

            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_api_unset_volume_changed_callback")]
            internal static extern int UnregisterVolumeChangedCallback();
        }

        internal static class LibGlib
        {
            /// <summary>
            /// The result is the element count and bounds the indexes valid for GetDataByIndex, 0
            /// to length minus 1. For example, a length of 3 allows indexes 0, 1 and 2.
            /// </summary>
            [DllImport(Libraries.LibGlib, EntryPoint = "g_slist_length")]
            internal static extern int GetLength(IntPtr list);

            /// <summary>
            /// g_slist_nth_data returns NULL when the index is past the end of the list, so a loop
            /// bounded by GetLength never meets that case.
            /// </summary>
            [DllImport(Libraries.LibGlib, EntryPoint = "g_slist_nth_data")]
            internal static extern IntPtr GetDataByIndex(IntPtr list, int index);
        }

        internal static class Libraries
        {
            /// <summary>
            /// Absolute paths, so loading depends on the libraries sitting exactly at these
            /// locations.
            /// </summary>
            public const string LibBtSettings = "/usr/lib/libbt-settings-api.so";
            public const string LibGlib = "/usr/lib/libglib-2.0.so.0";
        }
    }
}
