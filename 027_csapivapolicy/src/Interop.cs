/*
 * Declares P/Invoke bindings for two GLib list functions and two native policy wrappers that
 * return a GList head through an out pointer, which the GLib functions then measure and index.
 */
using System;
using System.Runtime.InteropServices;

namespace csapi_va_policy
{
internal static partial class Interop
{
     internal static partial class VAPolicyApi
     {
        /// <summary>
        /// The library is named by its full versioned file name, so it loads only if a file with
        /// exactly that name exists.
        /// </summary>
        private const string GLibName = "libglib-2.0.so.0.7000.0";
        [DllImport(GLibName)]
        /// <summary> g_list_length </summary>
        internal static extern int g_list_length(IntPtr list);

        [DllImport(GLibName)]
        /// <summary> g_list_nth </summary>
        internal static extern IntPtr g_list_nth(IntPtr list, int pos);

        /// <summary>
        /// The policy wrappers are bound to this versioned library file.
        /// </summary>
        private const string VALibName = "libcapi-va-policy-tv.so.0.1";
        [DllImport(VALibName)]
        /// <summary> get_VA_settings_policy_wrapper </summary>
        public static extern int get_VA_settings_policy_wrapper(out IntPtr list);

        [DllImport(VALibName)]
        /// <summary> get_VA_oobe_policy_wrapper </summary>
        public static extern int get_VA_oobe_policy_wrapper(out IntPtr list);
     }
}
}
