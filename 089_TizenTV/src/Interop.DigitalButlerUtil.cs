/*
 * Declares native helpers that build the dbf_string_t and dbf_bytes_t structs used as input by the
 * other calls.
 */
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class DigitalButlerUtil
    {
        /// <summary>
        /// The string uses default marshaling, which is UTF-8 on Unix, and the caller supplies the
        /// size separately.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_string_new")]
        public static extern Tizen.TV.GarvoTix.dbf_string_t DbfStringNew(string str, uint size);

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_string_set")]
        public static extern Tizen.TV.GarvoTix.dbf_string_t DbfStringSet(string str);

        /// <summary>
        /// The byte array is passed as a pointer to its data for the call, with its length given in
        /// size.
        /// </summary>
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_bytes_set")]
        public static extern Tizen.TV.GarvoTix.dbf_bytes_t DbfBytesSet(byte[] bytes, uint size);
    }
}
