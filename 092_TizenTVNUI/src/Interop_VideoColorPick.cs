using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Class holding all implementations of native use the c# interface.
    /// </summary>
    internal static partial class Interop
    {
        /// <summary>
        /// Interop for color pick
        /// </summary>
        internal class VideoColorPick
        {
            /// <summary>
            /// Subscribe Video Color Pick
            /// </summary>
            /// <param name="info">A pointer to the native event callback info</param>
            /// <returns>int id</returns>
            [DllImport("/usr/lib/libuifw_misc.so.0", EntryPoint = "ua_videocolorpick_subscribe", CallingConvention = CallingConvention.Cdecl)]
            public static extern int native_videocolorpick_subscribe(global::System.IntPtr info);

            /// <summary>
            /// UnSubscribe Video Color Pick
            /// </summary>
            /// <param name="id">int id</param>
            /// <returns>int rev value</returns>
            [DllImport("/usr/lib/libuifw_misc.so.0", EntryPoint = "ua_videocolorpick_unsubscribe", CallingConvention = CallingConvention.Cdecl)]
            public static extern int native_videocolorpick_unsubscribe(int id);
        }
    }
}
