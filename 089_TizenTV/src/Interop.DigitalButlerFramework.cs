/*
 * Declares the native calls that initialize and finalize the framework library, each returning a
 * DbfError status.
 */
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class DigitalButlerFramework
    {
        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_initialize")]
        public static extern Tizen.TV.GarvoTix.DbfError DbfInitialize();

        [DllImport(Libraries.DigitalButlerLib, EntryPoint = "dbf_finalize")]
        public static extern Tizen.TV.GarvoTix.DbfError DbfFinalize();
    }
}
