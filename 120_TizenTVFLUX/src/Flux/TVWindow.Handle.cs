using System;
using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    public static partial class TVWindow
    {
        /// <summary>The native handle of a UI window (what a video player draws into).</summary>
        public static IntPtr GetWindowHandle(Window window) => window?.GetNativeWindowHandler() ?? IntPtr.Zero;
    }
}
