/*
 * Declares the native calls that build and read an endpoint record. DbfEndpointCreate returns a
 * handle, the set calls store string fields and keyed extra data on it, and the matching get calls
 * read those values back. Getters return raw IntPtr values rather than managed strings, so callers
 * convert them themselves. DbfEndpointCopy yields a second handle, and DbfEndpointDestroy releases
 * a handle.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class DigitalButlerEndpoint
    {
        /// <summary>
        /// Returns the handle directly with no DbfError, so the IntPtr is the only result.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_create")]
        public static extern IntPtr DbfEndpointCreate();

        /// <summary>
        /// Setters return void, so no status comes back for a bad handle or value. Each value goes
        /// in as a dbf_string_t, such as one built with DbfStringSet.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_set_device_name")]
        public static extern void DbfEndpointSetDeviceName(IntPtr endpoint_h, Tizen.TV.GarvoTix.dbf_string_t device_name);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_set_device_type")]
        public static extern void DbfEndpointSetDeviceType(IntPtr endpoint_h, Tizen.TV.GarvoTix.dbf_string_t device_type);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_set_sub_device_type")]
        public static extern void DbfEndpointSetSubDeviceType(IntPtr endpoint_h, Tizen.TV.GarvoTix.dbf_string_t sub_device_type);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_set_device_id")]
        public static extern void DbfEndpointSetDeviceId(IntPtr endpoint_h, Tizen.TV.GarvoTix.dbf_string_t device_id);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_set_service_name")]
        public static extern void DbfEndpointSetServiceName(IntPtr endpoint_h, Tizen.TV.GarvoTix.dbf_string_t service_name);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_set_interface_type")]
        public static extern void DbfEndpointSetInterfaceType(IntPtr endpoint_h, Tizen.TV.GarvoTix.dbf_string_t interface_type);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_set_interface_name")]
        public static extern void DbfEndpointSetInterfaceName(IntPtr endpoint_h, Tizen.TV.GarvoTix.dbf_string_t interface_name);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_set_address")]
        public static extern void DbfEndpointSetAddress(IntPtr endpoint_h, Tizen.TV.GarvoTix.dbf_string_t address);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_set_ui_meta")]
        public static extern void DbfEndpointSetUiMeta(IntPtr endpoint_h, Tizen.TV.GarvoTix.dbf_string_t ui_meta);

        /// <summary>
        /// Stores a string value under a string key. The int variant below stores an int, and each
        /// is read back with the get call of the same kind for the same key.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_set_extra_data")]
        public static extern void DbfEndpointSetExtraData(IntPtr endpoint_h, Tizen.TV.GarvoTix.dbf_string_t key, Tizen.TV.GarvoTix.dbf_string_t data);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_set_extra_data_int")]
        public static extern void DbfEndpointSetExtraDataInt(IntPtr endpoint_h, Tizen.TV.GarvoTix.dbf_string_t key, int data);

        /// <summary>
        /// Returns a native pointer as IntPtr, which callers must convert with Marshal, for example
        /// Marshal.PtrToStringAnsi, to get a managed string.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_get_device_name")]
        public static extern IntPtr DbfEndpointGetDeviceName(IntPtr endpoint_h);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_get_device_type")]
        public static extern IntPtr DbfEndpointGetDeviceType(IntPtr endpoint_h);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_get_sub_device_type")]
        public static extern IntPtr DbfEndpointGetSubDeviceType(IntPtr endpoint_h);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_get_device_id")]
        public static extern IntPtr DbfEndpointGetDeviceId(IntPtr endpoint_h);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_get_service_name")]
        public static extern IntPtr DbfEndpointGetServiceName(IntPtr endpoint_h);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_get_interface_type")]
        public static extern IntPtr DbfEndpointGetInterfaceType(IntPtr endpoint_h);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_get_interface_name")]
        public static extern IntPtr DbfEndpointGetInterfaceName(IntPtr endpoint_h);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_get_address")]
        public static extern IntPtr DbfEndpointGetAddress(IntPtr endpoint_h);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_get_ui_meta")]
        public static extern IntPtr DbfEndpointGetUiMeta(IntPtr endpoint_h);

        /// <summary>
        /// Looks the value up by the same dbf_string_t key that was given to
        /// DbfEndpointSetExtraData.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_get_extra_data")]
        public static extern IntPtr DbfEndpointGetExtraData(IntPtr endpoint_h, Tizen.TV.GarvoTix.dbf_string_t key);

        /// <summary>
        /// Returns a plain int, so no separate status is reported alongside the value.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_get_extra_data_int")]
        public static extern int DbfEndpointGetExtraDataInt(IntPtr endpoint_h, Tizen.TV.GarvoTix.dbf_string_t key);

        /// <summary>
        /// Produces a new handle from an existing one. Each handle is later given to
        /// DbfEndpointDestroy on its own.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_copy")]
        public static extern IntPtr DbfEndpointCopy(IntPtr endpoint);

        /// <summary>
        /// Of the calls in this class, only destroy returns a DbfError.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_destroy")]
        public static extern Tizen.TV.GarvoTix.DbfError DbfEndpointDestroy(IntPtr endpoint);
    }
}
