/*
 * Declares native calls for typed name and value properties. Each create call builds a handle from
 * a name and one kind of value, get_type reports which kind a handle holds, and the matching typed
 * getter reads the value. The bool and numeric getters write through a ref parameter and return a
 * DbfError, while the string and bytes getters return their struct directly. Copy and destroy
 * manage the handle's lifetime.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class DigitalButlerProperty
    {
        /// <summary>
        /// The bool is sent with default P/Invoke marshaling as a 4-byte value.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_property_create_bool")]
        public static extern IntPtr DbfPropertyCreateBool(Tizen.TV.GarvoTix.dbf_string_t name, bool value);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_property_create_int")]
        public static extern IntPtr DbfPropertyCreateInt(Tizen.TV.GarvoTix.dbf_string_t name, int value);

        /// <summary>
        /// long marshals as a 64-bit integer, while int in the call above marshals as 32-bit.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_property_create_int64")]
        public static extern IntPtr DbfPropertyCreateInt64(Tizen.TV.GarvoTix.dbf_string_t name, long value);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_property_create_double")]
        public static extern IntPtr DbfPropertyCreateDouble(Tizen.TV.GarvoTix.dbf_string_t name, double value);

        /// <summary>
        /// String and JSON string take the same pair of dbf_string_t arguments and differ only in
        /// their entry point.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_property_create_string")]
        public static extern IntPtr DbfPropertyCreateString(Tizen.TV.GarvoTix.dbf_string_t name, Tizen.TV.GarvoTix.dbf_string_t str);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_property_create_json_string")]
        public static extern IntPtr DbfPropertyCreateJsonString(Tizen.TV.GarvoTix.dbf_string_t name, Tizen.TV.GarvoTix.dbf_string_t str);

        /// <summary>
        /// Takes a dbf_bytes_t struct, such as one returned by DbfBytesSet.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_property_create_bytes")]
        public static extern IntPtr DbfPropertyCreateBytes(Tizen.TV.GarvoTix.dbf_string_t name, Tizen.TV.GarvoTix.dbf_bytes_t bytes);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_property_copy")]
        public static extern IntPtr DbfPropertyCopy(IntPtr property_h);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_property_get_name")]
        public static extern IntPtr DbfPropertyGetName(IntPtr property);

        /// <summary>
        /// Read this type before choosing which getter to call for a handle.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_property_get_type")]
        public static extern Tizen.TV.GarvoTix.DbfPropertyType DbfPropertyGetType(IntPtr property);

        /// <summary>
        /// The value comes back through p_value and the status as the return value, so callers
        /// should check the DbfError before using p_value.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_property_get_bool")]
        public static extern Tizen.TV.GarvoTix.DbfError DbfPropertyGetBool(IntPtr property, ref bool p_value);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_property_get_int")]
        public static extern Tizen.TV.GarvoTix.DbfError DbfPropertyGetInt(IntPtr property, ref int p_value);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_property_get_int64")]
        public static extern Tizen.TV.GarvoTix.DbfError DbfPropertyGetInt64(IntPtr property, ref long p_value);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_property_get_double")]
        public static extern Tizen.TV.GarvoTix.DbfError DbfPropertyGetDouble(IntPtr property, ref double p_value);

        /// <summary>
        /// Returns a dbf_c_string_t by value, which is a different struct from the dbf_string_t
        /// used for input.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_property_get_string")]
        public static extern Tizen.TV.GarvoTix.dbf_c_string_t DbfPropertyGetString(IntPtr property);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_property_get_json_string")]
        public static extern Tizen.TV.GarvoTix.dbf_c_string_t DbfPropertyGetJsonString(IntPtr property);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_property_get_bytes")]
        public static extern Tizen.TV.GarvoTix.dbf_bytes_t DbfPropertyGetBytes(IntPtr property);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_property_destroy")]
        public static extern void DbfPropertyDestroy(IntPtr property);
    }
}
