using System;
using Tizen.NUI;

namespace Tizen.TV.NUI
{
    public static partial class TVWindow
    {
        /// <summary>The window's native handle (what the picture plane and key router take).</summary>
        public static IntPtr GetWindowHandle(Window window)
        {
            return window == null ? IntPtr.Zero : window.GetNativeWindowHandler();
        }

        /// <summary>The window's surface id at the window manager (another window follows it by this id).</summary>
        public static uint GetResourceID(Window window)
        {
            if (window == null)
            {
                return 0;
            }
            return (uint)Interop.WindowUtil.GetResourceId(window.GetNativeWindowHandler());
        }
    }
}
