/*
 * Declares native calls for a named list of property handles that follows the same pattern as the
 * endpoint list. Push stores a property with a DbfError, pop and find take properties out or look
 * them up, and get_first and get_next walk the list. A list handle built here is the property_list
 * argument that the client get, set and request-service calls take.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class DigitalButlerPropertyList
    {
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_property_list_create")]
        public static extern IntPtr DbfPropertyListCreate();

        /// <summary>
        /// Unlike the endpoint list, this list carries a name, which is set here and read back with
        /// DbfPropertyListGetName.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_property_list_set_name")]
        public static extern Tizen.TV.GarvoTix.DbfError DbfPropertyListSetName(IntPtr list, Tizen.TV.GarvoTix.dbf_string_t name);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_property_list_get_name")]
        public static extern IntPtr DbfPropertyListGetName(IntPtr list);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_property_list_copy")]
        public static extern IntPtr DbfPropertyListCopy(IntPtr list);

        /// <summary>
        /// Stores the error argument with the property and returns the push status separately.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_property_list_push_property")]
        public static extern Tizen.TV.GarvoTix.DbfError DbfPropertyListPushProperty(IntPtr list, IntPtr property, Tizen.TV.GarvoTix.DbfError error);

        /// <summary>
        /// Writes the property and its stored error through the ref parameters. The bool return
        /// uses default marshaling as a 4-byte value.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_property_list_pop")]
        public static extern bool DbfPropertyListPop(IntPtr list, ref IntPtr p_property, ref Tizen.TV.GarvoTix.DbfError p_error);

        /// <summary>
        /// Looks a property up by name and returns its handle as IntPtr.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_property_list_find")]
        public static extern IntPtr DbfPropertyListFind(IntPtr list, Tizen.TV.GarvoTix.dbf_string_t property_name);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_property_list_get_first")]
        public static extern IntPtr DbfPropertyListGetFirst(IntPtr list);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_property_list_get_next")]
        public static extern IntPtr DbfPropertyListGetNext(IntPtr list, IntPtr current);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_property_list_empty")]
        public static extern bool DbfPropertyListEmpty(IntPtr list);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_property_list_destroy")]
        public static extern void DbfPropertyListDestroy(IntPtr list);
    }
}
