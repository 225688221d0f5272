using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    /// <summary>
    /// C library wrappers.
    /// </summary>
    internal static partial class Libc
    {
        /// <summary>
        /// Frees memory allocated by the native side.
        /// </summary>
        /// <param name="ptr">The pointer to free</param>
        [DllImport(Interop.Libraries.Libc, EntryPoint = "free", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Free(IntPtr ptr);
    }
}
