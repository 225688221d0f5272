/*
 * Binds the C library free call so native-allocated strings can be released.
 */
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static class Libc
    {
        [DllImport(Interop.Libraries.Libc, EntryPoint = "free")]
        public static extern void free(System.IntPtr ptr);
    }
}
