using System;
using System.Runtime.InteropServices;
using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    public static partial class TVWindow
    {
        [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_KeyRouterRegisterIgnoreAllKey", CallingConvention = CallingConvention.Cdecl)]
        static extern bool RegisterIgnoreAllKey(IntPtr ecoreWindow);

        /// <summary>Lets every remote key pass the window by (to the windows under it); false when the key router refuses.</summary>
        public static bool IgnoreKeyEvent(Window window)
        {
            window = window ?? Window.Instance;
            bool ignored = RegisterIgnoreAllKey(window.GetNativeWindowHandler());
            FluxLogger.Info("IgnoreKeyEvent" + (ignored ? "" : " (refused)"));
            return ignored;
        }
    }
}
