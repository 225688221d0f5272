/*
 * P/Invoke binding that reads one metadata value by key for an app id; success is an int result
 * equal to WAS_TRUE (0).
 */
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static class WasManagerLib
    {
        public const int WAS_TRUE = 0;

        public const int WAS_FALSE = -1;

        [DllImport(Libraries.WasManagerLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int was_get_metadata_key(string key, string appId, out string value);
    }
}
