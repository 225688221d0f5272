/*
 * Binds the native monotonic clock through P/Invoke with the cdecl convention, returning
 * nanoseconds and milliseconds; SteadyClock forwards to these two functions.
 */
using global::System;
using global::System.Runtime.InteropServices;

namespace Tizen.TV.FLUX.Component.Extension.Interop
{
    internal class DaliExtensionTV
    {
        private const string Library = "libdali-extension-tv.so.0";

        [DllImport("libdali-extension-tv.so.0", EntryPoint="CSharp_DaliExt_GetNanoseconds", CallingConvention = CallingConvention.Cdecl)]
        public static extern ulong GetNanoseconds();

        [DllImport("libdali-extension-tv.so.0", EntryPoint="CSharp_DaliExt_GetMilliseconds", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GetMilliseconds();
    }
}
