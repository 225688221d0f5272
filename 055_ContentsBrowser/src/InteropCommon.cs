/*
 * Declares a P/Invoke binding to a native prctl entry point and two delegate types for vconf
 * watcher callbacks.
 */
using System;
using System.Runtime.InteropServices;

namespace ContentsBrowser
{
    internal static class Interop
    {
        internal static class HWClockLog
        {
            /// <summary>
            /// The string argument is marshaled as a null-terminated ANSI character pointer.
            /// </summary>
            [DllImport("libglib-2.0.so.0", EntryPoint = "prctl")]
            public static extern int prctl(int opt, [MarshalAs(UnmanagedType.LPStr)]string input, int size);
        }
    }

    // vconf Watcher
    public delegate void OnVconfChanged();
    public delegate void OnVconfProcess(IntPtr node, IntPtr userData);
}
