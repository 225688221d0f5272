/*
 * Declares the native system-info getters as P/Invoke entry points: platform and custom keys by
 * name, and the device keys of SystemInfoKeye by enum value. Each writes its result into the out
 * parameter, which should be read only when the call returns 0.
 */
using System.Runtime.InteropServices;
using Tizen.TV.System.Config;

public static partial class Interop
{
    /// <summary>
    /// System information: platform and custom keys by name, the device's own keys by number.
    /// Each returns 0 on success and -1 for an unknown key.
    /// </summary>
    internal static partial class SystemInfo
    {
        /// <summary>
        /// The value is marshalled as a one-byte native bool.
        /// </summary>
        [DllImport(Libraries.SystemInfo, EntryPoint = "system_info_get_platform_bool")]
        internal static extern int system_info_get_platform_bool(string key, [MarshalAs(UnmanagedType.I1)] out bool value);

        [DllImport(Libraries.SystemInfo, EntryPoint = "system_info_get_platform_int")]
        internal static extern int system_info_get_platform_int(string key, out int value);

        /// <summary>
        /// The native string is marshalled into a managed string through the out parameter.
        /// </summary>
        [DllImport(Libraries.SystemInfo, EntryPoint = "system_info_get_platform_string")]
        internal static extern int system_info_get_platform_string(string key, out string value);

        [DllImport(Libraries.SystemInfo, EntryPoint = "system_info_get_custom_bool")]
        internal static extern int system_info_get_custom_bool(string key, [MarshalAs(UnmanagedType.I1)] out bool value);

        [DllImport(Libraries.SystemInfo, EntryPoint = "system_info_get_custom_int")]
        internal static extern int system_info_get_custom_int(string key, out int value);

        [DllImport(Libraries.SystemInfo, EntryPoint = "system_info_get_custom_string")]
        internal static extern int system_info_get_custom_string(string key, out string value);

        /// <summary>
        /// The key is a SystemInfoKeye value rather than a name.
        /// </summary>
        [DllImport(Libraries.SystemInfo, EntryPoint = "system_info_get_value_int")]
        internal static extern int system_info_get_value_int(SystemInfoKeye key, out int value);

        [DllImport(Libraries.SystemInfo, EntryPoint = "system_info_get_value_bool")]
        internal static extern int system_info_get_value_bool(SystemInfoKeye key, [MarshalAs(UnmanagedType.I1)] out bool value);

        [DllImport(Libraries.SystemInfo, EntryPoint = "system_info_get_value_string")]
        internal static extern int system_info_get_value_string(SystemInfoKeye key, out string value);

        /// <summary>
        /// An array result is written into a system_info_value_array structure.
        /// </summary>
        [DllImport(Libraries.SystemInfo, EntryPoint = "system_info_get_value_int_array")]
        internal static extern int system_info_get_value_int_array(SystemInfoKeye key, out system_info_value_array value);
    }
}
