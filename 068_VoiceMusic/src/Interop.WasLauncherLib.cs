/*
 * P/Invoke bindings that launch a web app by id with a payload and caller id, in a normal or a
 * forced variant. Progress and results are reported through a cdecl callback with user data.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static class WasLauncherLib
    {
        /// <summary>
        /// Success is 0 and failure is -1, so results must be compared with these constants;
        /// treating a nonzero result as true inverts the meaning.
        /// </summary>
        public const int WAS_TRUE = 0;

        public const int WAS_FALSE = -1;

        [DllImport(Libraries.WasLauncherLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int was_launch_webapp(string appId, string payload, string callerId, WasAppNotifyCallback callback, IntPtr user_data);

        [DllImport(Libraries.WasLauncherLib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int was_force_launch_webapp(string appId, string payload, string callerId, WasAppNotifyCallback callback, IntPtr user_data);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void WasAppNotifyCallback(string app_id, int type, int progress, int result, IntPtr user_data);
    }
}
