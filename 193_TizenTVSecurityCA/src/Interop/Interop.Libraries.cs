/*
 * Declares the P/Invoke entry points into the native CA client library and the sequential-layout
 * structs it fills. The get-style calls return native-owned memory through out pointers, and each
 * has a matching release call that takes those same pointers back. Signal subscription works
 * through an opaque handle: ca_sig_sub_create returns it from a callback pointer, and the
 * subscribe, unsubscribe and release calls take it as their first argument.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using static Tizen.TV.Security.CA.Interop.Library;

namespace Tizen.TV.Security.CA.Interop
{
    internal static class Library
    {
        /// <summary>
        /// Absolute path, so the loader does not search library directories for this file.
        /// </summary>
        internal const string CAClient = "/usr/lib/libca-api.so";
    }

    internal static class Internal
    {
		/// <summary>
		/// Cdecl matches the C calling convention of the library, and a bool return is marshalled
		/// as a 4-byte value by default.
		/// </summary>
		[DllImport(CAClient, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool ca_general_send_ask_release();

        [DllImport(CAClient, CallingConvention = CallingConvention.Cdecl)]
        internal static extern unsafe bool ca_op_profile_get_logo(int type, out char* path_buff, out char* name_buff);

        [DllImport(CAClient, CallingConvention = CallingConvention.Cdecl)]
        internal static extern unsafe void ca_op_profile_release_logo_mem(char* path_buff, char* name_buff);

        [DllImport(CAClient, CallingConvention = CallingConvention.Cdecl)]
        internal static extern unsafe bool ca_op_profile_select_next_source(out char* path_buff, out char* name_buff);

        [DllImport(CAClient, CallingConvention = CallingConvention.Cdecl)]
        internal static extern unsafe void ca_op_profile_release_next_source_mem(char* path_buff, char* name_buff);

        [DllImport(CAClient, CallingConvention = CallingConvention.Cdecl)]
        internal static extern unsafe bool ca_op_profile_get_installed_operator_profiles_v2(out operator_profile_data* op_data, out int number_of_profiles);

        [DllImport(CAClient, CallingConvention = CallingConvention.Cdecl)]
        internal static extern unsafe void ca_op_profile_release_installed_operator_profiles_mem_v2(operator_profile_data* op_data, int number_of_profiles);

        [DllImport(CAClient, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void ca_op_app_try_launch(int type);

        [DllImport(CAClient, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void ca_op_app_get_info(int type, out OperatorApplicationsInfo info);

        /// <summary>
        /// The struct is passed by value, so only its pointer field reaches the native side for
        /// release.
        /// </summary>
        [DllImport(CAClient, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void ca_op_app_release_info_mem(OperatorApplicationsInfo info);

        [DllImport(CAClient, CallingConvention = CallingConvention.Cdecl)]
        internal static extern global::System.IntPtr ca_sig_sub_create(global::System.IntPtr cb);

        [DllImport(CAClient, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void ca_sig_sub_release(global::System.IntPtr handle);

        [DllImport(CAClient, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool ca_sig_subscribe(global::System.IntPtr handle, int type, global::System.IntPtr prvdata, int profileId, ushort screenId);

        [DllImport(CAClient, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool ca_sig_unsubscribe(global::System.IntPtr handle, int type, int profileId, ushort screenId);
    }

    [Description("@So : Config.TizenNativeLibPath + libca-api.so" +
              "@Function : get_size_of_operator_application_info")]
    [StructLayout(LayoutKind.Sequential)]
    public struct OperatorApplicationsInfo
    {
        public unsafe char* applicationURL;
        public bool mustBeConnected;
    }


    [Description("@So : Config.TizenNativeLibPath + libca-api.so" +
              "@Function : get_size_of_operator_profile_data_v2")]
    [StructLayout(LayoutKind.Sequential)]
    public struct operator_profile_data
    {
        public byte profileId;
        public uint profileType;
        public unsafe ushort* name;
        public int name_length;
        /// <summary>
        /// Points to numberOfSupportedAntennaModes consecutive values.
        /// </summary>
        public unsafe uint* supportedAntennaModes;
        public int numberOfSupportedAntennaModes;
        public uint antennaMode;
        public uint serviceMode;
        public byte slotId;
        /// <summary>
        /// Embedded inline, not through a pointer, so both of its fields take space within this
        /// struct.
        /// </summary>
        public tv_mode_data tvMode;
        public int launcher_position;
        public unsafe char* launcher_logo_path;
        public unsafe char* guide_logo_path;
        public unsafe char* source_logo_path;
        public byte active;
        public unsafe char* UUID;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct tv_mode_data
    {
        public uint antennaMode;
        public uint serviceMode;
    }
}
