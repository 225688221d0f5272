/*
 * Declares the P/Invoke entry points into the native MBR library, each a direct pass-through with
 * no managed logic around it. Query calls return either a value, a bool status or a pointer to
 * native text, while the set, send, remove and sync calls change state held inside the library.
 * Enum parameters and returns cross the boundary as their underlying integer values, so their
 * definitions must match the native ones. The register and unregister pair hands the library a
 * managed delegate that it calls back later.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.System.Mbr;

/// <summary>
/// The MBR service's native functions. The CS_ functions return a JSON text in memory the
/// caller frees with Marshal.FreeHGlobal.
/// </summary>
internal static partial class Interop
{
    internal static partial class Libraries
    {
        /// <summary>
        /// Every import below names this one library, which the runtime's native loader resolves
        /// when the first of these functions is called.
        /// </summary>
        internal const string Mbr = "libmbr-api.so";
    }

    internal static class Mbr
    {
        /// <summary>
        /// The enum is returned by value, so its underlying type must match the native return type.
        /// </summary>
        [DllImport(Libraries.Mbr, EntryPoint = "mbr_get_activity_index")]
        internal static extern MbrActivityIndex mbr_get_activity_index();

        /// <summary>
        /// Declared as IntPtr rather than string so the marshaller does not free the returned
        /// memory itself, which leaves that free to the caller.
        /// </summary>
        [DllImport(Libraries.Mbr, EntryPoint = "CS_mbr_get_activity_info")]
        internal static extern IntPtr CS_mbr_get_activity_info();

        [DllImport(Libraries.Mbr, EntryPoint = "CS_mbr_get_current_activity_info")]
        internal static extern IntPtr CS_mbr_get_current_activity_info();

        /// <summary>
        /// sourceType goes as a plain int, not as an enum, in this and every other call that takes
        /// it.
        /// </summary>
        [DllImport(Libraries.Mbr, EntryPoint = "CS_mbr_get_activity_info_by_source")]
        internal static extern IntPtr CS_mbr_get_activity_info_by_source(int sourceType);

        [DllImport(Libraries.Mbr, EntryPoint = "CS_mbr_get_activity_info_by_source_for_stb")]
        internal static extern IntPtr CS_mbr_get_activity_info_by_source_for_stb(int sourceType);

        [DllImport(Libraries.Mbr, EntryPoint = "CS_mbr_get_activity_info_for_last_stb")]
        internal static extern IntPtr CS_mbr_get_activity_info_for_last_stb();

        [DllImport(Libraries.Mbr, EntryPoint = "CS_mbr_get_all_activity_info_by_source")]
        internal static extern IntPtr CS_mbr_get_all_activity_info_by_source(int sourceType);

        [DllImport(Libraries.Mbr, EntryPoint = "CS_mbr_get_virtual_remote_info")]
        internal static extern IntPtr CS_mbr_get_virtual_remote_info();

        /// <summary>
        /// With default marshalling a bool return is read as a four-byte value, where any nonzero
        /// value means true.
        /// </summary>
        [DllImport(Libraries.Mbr, EntryPoint = "mbr_is_supported")]
        internal static extern bool mbr_is_supported();

        [DllImport(Libraries.Mbr, EntryPoint = "mbr_send_channel_number")]
        internal static extern bool mbr_send_channel_number(int major, int minor);

        [DllImport(Libraries.Mbr, EntryPoint = "mbr_send_channel_number_with_source_type")]
        internal static extern bool mbr_send_channel_number_with_source_type(int major, int minor, int sourceType);

        [DllImport(Libraries.Mbr, EntryPoint = "mbr_send_channel_number_with_source_type_no_change_source")]
        internal static extern bool mbr_send_channel_number_with_source_type_no_change_source(int major, int minor, int sourceType);

        /// <summary>
        /// Default marshalling passes each bool argument, fromIR included, as a four-byte value,
        /// and the two enums as their integer values.
        /// </summary>
        [DllImport(Libraries.Mbr, EntryPoint = "mbr_send_key_index")]
        internal static extern bool mbr_send_key_index(MbrKeyIndex keyIndex, MbrDeviceType deviceType, bool fromIR);

        [DllImport(Libraries.Mbr, EntryPoint = "mbr_send_key_index_to_activity")]
        internal static extern bool mbr_send_key_index_to_activity(MbrKeyIndex keyIndex, MbrDeviceType deviceType, bool fromIR, MbrActivityIndex index);

        [DllImport(Libraries.Mbr, EntryPoint = "mbr_set_activity_index")]
        internal static extern void mbr_set_activity_index(MbrActivityIndex index);

        [DllImport(Libraries.Mbr, EntryPoint = "mbr_is_supported_keycode")]
        internal static extern bool mbr_is_supported_keycode(int keyCode);

        [DllImport(Libraries.Mbr, EntryPoint = "mbr_is_supported_keycode_by_source")]
        internal static extern bool mbr_is_supported_keycode_by_source(int keyCode, int sourceType);

        /// <summary>
        /// The delegate's native function pointer is not tracked by the garbage collector, so the
        /// managed side must keep the delegate referenced until it is unregistered.
        /// </summary>
        [DllImport(Libraries.Mbr, EntryPoint = "CS_mbr_register_event_callback")]
        internal static extern bool CS_mbr_register_event_callback(MBREventCallBack callback, IntPtr userData, ReceiveType receiveType);

        /// <summary>
        /// Takes the delegate and userData again, so the caller has to keep the pair it registered
        /// with.
        /// </summary>
        [DllImport(Libraries.Mbr, EntryPoint = "CS_mbr_unregister_event_callback")]
        internal static extern bool CS_mbr_unregister_event_callback(MBREventCallBack callback, IntPtr userData);

        [DllImport(Libraries.Mbr, EntryPoint = "mbr_powersync")]
        internal static extern void mbr_powersync(int sourceType);

        [DllImport(Libraries.Mbr, EntryPoint = "CS_mbr_unit_test_init")]
        internal static extern void CS_mbr_unit_test_init(MbrDeviceType deviceType, int sourceType);

        [DllImport(Libraries.Mbr, EntryPoint = "mbr_is_input_source_valid")]
        internal static extern bool mbr_is_input_source_valid(int sourceType);

        /// <summary>
        /// By default string arguments are marshalled as null-terminated ANSI text that exists only
        /// for the duration of the call.
        /// </summary>
        [DllImport(Libraries.Mbr, EntryPoint = "mbr_send_ir")]
        internal static extern bool mbr_send_ir(string keyName, bool fromIR);

        [DllImport(Libraries.Mbr, EntryPoint = "mbr_send_power_ir")]
        internal static extern bool mbr_send_power_ir(bool opticalHTS);

        [DllImport(Libraries.Mbr, EntryPoint = "mbr_mode")]
        internal static extern bool mbr_mode();

        [DllImport(Libraries.Mbr, EntryPoint = "mbr_handled")]
        internal static extern bool mbr_handled(string keyName);

        /// <summary>
        /// The remove calls return nothing, so the managed side gets no success or failure from
        /// them.
        /// </summary>
        [DllImport(Libraries.Mbr, EntryPoint = "mbr_remove_activity")]
        internal static extern void mbr_remove_activity(MbrActivityIndex index);

        [DllImport(Libraries.Mbr, EntryPoint = "mbr_remove_activity_all_by_source")]
        internal static extern void mbr_remove_activity_all_by_source(int sourceType);

        [DllImport(Libraries.Mbr, EntryPoint = "mbr_remove_all_activity")]
        internal static extern void mbr_remove_all_activity();

        [DllImport(Libraries.Mbr, EntryPoint = "mbr_update_current_device_from_online")]
        internal static extern bool mbr_update_current_device_from_online();

        /// <summary>
        /// Unlike the key calls, which take the MbrDeviceType enum, this call takes deviceType as a
        /// plain int.
        /// </summary>
        [DllImport(Libraries.Mbr, EntryPoint = "mbr_set_activity")]
        internal static extern bool mbr_set_activity(int sourceType, int deviceType, string deviceName, string codesetName, bool online, MBRSettingType setType);
    }
}
