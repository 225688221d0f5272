/*
 * Declares native calls for a list of endpoint handles, where each pushed endpoint carries a
 * DbfError beside it. A list can be drained with pop or walked with get_first and get_next, and
 * DbfEndpointListDestroy releases it.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class DigitalButlerEndpointList
    {
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_list_create")]
        public static extern IntPtr DbfEndpointListCreate();

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_list_copy")]
        public static extern IntPtr DbfEndpointListCopy(IntPtr list);

        /// <summary>
        /// The error argument is stored with the endpoint, and the call's own status is the return
        /// value.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_list_push_endpoint")]
        public static extern Tizen.TV.GarvoTix.DbfError DbfEndpointListPushEndpoint(IntPtr list, IntPtr endpoint, Tizen.TV.GarvoTix.DbfError error);

        /// <summary>
        /// Writes the endpoint and its stored error through the two ref parameters. The bool return
        /// uses default P/Invoke marshaling, which reads a 4-byte value.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_list_pop")]
        public static extern bool DbfEndpointListPop(IntPtr list, ref IntPtr p_endpoint, ref Tizen.TV.GarvoTix.DbfError p_error);

        /// <summary>
        /// Looks an endpoint up by its device id string and returns its handle as IntPtr.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_list_find")]
        public static extern IntPtr DbfEndpointListFind(IntPtr list, Tizen.TV.GarvoTix.dbf_string_t endpoint_device_id);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_list_get_first")]
        public static extern IntPtr DbfEndpointListGetFirst(IntPtr list);

        /// <summary>
        /// Takes the element returned by DbfEndpointListGetFirst or by a previous
        /// DbfEndpointListGetNext as current.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_list_get_next")]
        public static extern IntPtr DbfEndpointListGetNext(IntPtr list, IntPtr current);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_list_empty")]
        public static extern bool DbfEndpointListEmpty(IntPtr list);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_endpoint_list_destroy")]
        public static extern void DbfEndpointListDestroy(IntPtr list);
    }
}
