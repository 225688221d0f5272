/*
 * Declares P/Invoke bindings into a native shared library that lists TV input sources, reads and
 * sets their names and device types, switches the active source, and registers for source-list
 * change notifications. SourceList wraps every call here. It parses the JSON strings returned by
 * get_source_list and get_usb_data. It also passes each registered delegate's own function pointer
 * as userData, so the register and unregister pair share one key.
 */
using System;
using System.Runtime.InteropServices;

using static Interop.Libraries;

internal static class Interop
{
    internal static class Libraries
    {
        /// <summary>
        /// An absolute path, so every binding below loads the library from this exact file.
        /// </summary>
        public const string SourceAPI = "/usr/lib/libsource-api.so";
    }

    internal static class SourceAPI
    {
        [DllImport(Libraries.SourceAPI, EntryPoint = "get_source_list")]
        internal static extern string get_source_list();

        [DllImport(Libraries.SourceAPI, EntryPoint = "get_usb_data")]
        internal static extern string get_usb_data(string strUniqueKey);

        /// <summary>
        /// The index picks one instance of a multi-instance source; SourceList passes -2 when the
        /// caller omits it.
        /// </summary>
        [DllImport(Libraries.SourceAPI, EntryPoint = "get_edit_name")]
        internal static extern string get_edit_name(int nSourceType, int nMbrActivityIndex);

        [DllImport(Libraries.SourceAPI, EntryPoint = "get_device_type")]
        internal static extern int get_device_type(int nSourceType, int nMbrActivityIndex);

        [DllImport(Libraries.SourceAPI, EntryPoint = "set_edit_name")]
        internal static extern bool set_edit_name(int nSourceType, string strSourceName, int nMbrActivityIndex);

        [DllImport(Libraries.SourceAPI, EntryPoint = "set_device_type")]
        internal static extern bool set_device_type(int nSourceType, int nDeviceType, int nMbrActivityIndex);

        [DllImport(Libraries.SourceAPI, EntryPoint = "connect_source")]
        internal static extern bool connect_source(int nSourceType);

        [DllImport(Libraries.SourceAPI, EntryPoint = "connect_source_with_uniquekey")]
        internal static extern bool connect_source_with_uniquekey(int nSourceType, string strUniqueKey);

        /// <summary>
        /// SourceList keeps the delegate in a static list so it stays reachable while native code
        /// can call it.
        /// </summary>
        [DllImport(Libraries.SourceAPI, EntryPoint = "register_sourcelist_changed_callback")]
        internal static extern void register_sourcelist_changed_callback(Tizen.TV.Service.SourceList.SourceListChanged callback, IntPtr userData);

        [DllImport(Libraries.SourceAPI, EntryPoint = "unregister_sourcelist_changed_callback")]
        internal static extern void unregister_sourcelist_changed_callback(IntPtr userData);

        [DllImport(Libraries.SourceAPI, EntryPoint = "get_source_osd_text")]
        internal static extern string get_source_osd_text(int nSourceType);

        /// <summary>
        /// The EntryPoint string must match the library's exported symbol exactly, spelling
        /// included.
        /// </summary>
        [DllImport(Libraries.SourceAPI, EntryPoint = "set_source_detetedname_and_devicetype")]
        internal static extern bool set_source_detetedname_and_devicetype(int nSourceType, String strDetectedName, uint nDetectedDeviceType, int nMbrActivityIndex);
    }
}
