/*
 * Declares native calls that load a plugin by name, unload one or all plugins, and send a load
 * result. Loading reports through a delegate, which must stay referenced while native code may
 * still call it.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class DigitalButlerPlugin
    {
        /// <summary>
        /// Completion is reported through plugin_loaded_cb, with user_data passed alongside.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_plugin_load")]
        public static extern Tizen.TV.GarvoTix.DbfError DbfPluginLoad(Tizen.TV.GarvoTix.dbf_string_t plugin_name, Tizen.TV.GarvoTix.DbfPluginImpl.DbfPluginLoadedCb plugin_loaded_cb, IntPtr user_data);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_plugin_unload")]
        public static extern Tizen.TV.GarvoTix.DbfError DbfPluginUnload(Tizen.TV.GarvoTix.dbf_string_t plugin_name);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_plugin_unload_all")]
        public static extern Tizen.TV.GarvoTix.DbfError DbfPluginUnloadAll();

        /// <summary>
        /// Sends a DbfPluginLoadResult for the named plugin, keyed by the same name given to
        /// DbfPluginLoad.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_plugin_send_load_result")]
        public static extern Tizen.TV.GarvoTix.DbfError DbfPluginSendLoadResult(Tizen.TV.GarvoTix.dbf_string_t plugin_name, Tizen.TV.GarvoTix.DbfPluginLoadResult result);
    }
}
