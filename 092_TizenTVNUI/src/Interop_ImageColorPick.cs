using System;
using System.Runtime.InteropServices;

/// <summary>
/// Namespace of NUI extention TVs
/// </summary>
namespace Tizen.TV.NUI
{
    /// <summary>
    /// Class holding all implementations of native methods through P/Invoke.
    /// </summary>
    internal static partial class Interop
    {
        /// <summary>
        /// Class for ImageColorPick
        /// </summary>
        internal class ImageColorPick
        {
            /// <summary>
            /// The Delegate of the callback to get the NativeColorPickValueAsyncCallBack.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void NativeColorPickValueAsyncCallback(IntPtr imagePath, IntPtr colorValue);

            /// <summary>
            /// P/Invoke to get colorPickValue
            /// </summary>
            /// <returns>native handle</returns>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GetColorpickValue", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)] public static extern global::System.IntPtr GetColorPickValueSync(string imagePath);

            /// <summary>
            /// P/Invoke to get colorPickValue is aysnc
            /// </summary>
            /// <returns>void</returns>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GetColorpickValueAsync", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)] public static extern void GetColorPickValueAsync(string imagePath, NativeColorPickValueAsyncCallback colorPickValueCallback);

            /// <summary>
            /// P/Invoke to get colorPickValue
            /// </summary>
            /// <returns>native handle</returns>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GetColorpickValueRectSync", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)] public static extern global::System.IntPtr GetColorPickValueSync(string imagePath, global::System.IntPtr rectHandle);

            /// <summary>
            /// P/Invoke to get colorPickValue is aysnc
            /// </summary>
            /// <returns>void</returns>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GetColorpickValueRectAsync", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)] public static extern void GetColorPickValueAsync(string imagePath, NativeColorPickValueAsyncCallback colorPickValueCallback, global::System.IntPtr rectHandle);
        }
    }
}
