/*
 * Calls the TV key router's native unregister entry point with the window's native handle, the
 * counterpart of RegisterIgnoreAllKey, then logs and returns the router's answer.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    public static partial class TVWindow
    {
        [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_KeyRouterUnRegisterIgnoreAllKey", CallingConvention = CallingConvention.Cdecl)]
        static extern bool UnRegisterIgnoreAllKey(IntPtr ecoreWindow);

        /// <summary>The window gets its remote keys again after IgnoreKeyEvent; false when the key router refuses.</summary>
        public static bool ReceiveKeyEvent(Window window)
        {
            // A null window falls back to Window.Instance, as in IgnoreKeyEvent, so passing null
            // to both calls addresses the same window.
            window = window ?? Window.Instance;
            bool received = UnRegisterIgnoreAllKey(window.GetNativeWindowHandler());
            FluxLogger.Info("ReceiveKeyEvent" + (received ? "" : " (refused)"));
            return received;
        }
    }
}
