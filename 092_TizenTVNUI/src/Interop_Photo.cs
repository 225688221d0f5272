/*
 * Declares a native photo object in the TV photo library. New creates it and Delete frees it. It
 * is sized and placed with int values, cropped with a float view area, timed with a float
 * duration, given an int opacity and a float orientation, shown or hidden, and moved to a new
 * image by Transit. Most setters return a bool. A render-finished signal is fetched as a raw
 * pointer and connected or disconnected through its own handle, and Upcast gives the base type
 * pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Class holding all implementations of native methods through P/Invoke.
    /// </summary>
    static internal partial class Interop
    {
        /// <summary>
        /// Photo class
        /// </summary>
        static internal class Photo
        {
            /// <summary>
            /// This takes no argument and returns a raw pointer for the caller to wrap.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv-photo.so.0", EntryPoint = "CSharp_DaliExt_Photo_New", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr New();

            [DllImport("/usr/lib/libdali-extension-tv-photo.so.0", EntryPoint = "CSharp_DaliExt_delete_Photo", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Delete(HandleRef nativeHandle);

            /// <summary>
            /// The URL is marshaled as an ANSI char pointer. The int type is passed through to
            /// native code, which decides what it means.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv-photo.so.0", EntryPoint = "CSharp_DaliExt_Photo_Transit", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool Transit(HandleRef nativeHandle, string imageUrl,int type);

            /// <summary>
            /// Size and position are signed ints, and each call reports success as a bool.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv-photo.so.0", EntryPoint = "CSharp_DaliExt_Photo_SetSize", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool SetSize(HandleRef nativeHandle, int width, int height);

            [DllImport("/usr/lib/libdali-extension-tv-photo.so.0", EntryPoint = "CSharp_DaliExt_Photo_SetPosition", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool SetPosition(HandleRef nativeHandle, int x, int y);

            /// <summary>
            /// The four floats go in the order left, top, right, bottom, so swapping any two
            /// changes the area.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv-photo.so.0", EntryPoint = "CSharp_DaliExt_Photo_SetViewArea", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool SetViewArea(HandleRef nativeHandle, float left, float top, float right, float bottom);

            /// <summary>
            /// The setter reports success as a bool, and GetDuration reads the float back.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv-photo.so.0", EntryPoint = "CSharp_DaliExt_Photo_SetDuration", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool SetDuration(HandleRef nativeHandle, float time);

            [DllImport("/usr/lib/libdali-extension-tv-photo.so.0", EntryPoint = "CSharp_DaliExt_Photo_GetDuration", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern float GetDuration(HandleRef nativeHandle);

            /// <summary>
            /// Opacity is an int in both directions, and only the setter reports success.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv-photo.so.0", EntryPoint = "CSharp_DaliExt_Photo_SetOpacity", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool SetOpacity(HandleRef nativeHandle, int opacity);

            /// <summary>
            /// Unlike most setters here, this returns void, so no success result comes back.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv-photo.so.0", EntryPoint = "CSharp_DaliExt_Photo_SetOrientation", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void SetOrientation(HandleRef nativeHandle, float orientation);

            [DllImport("/usr/lib/libdali-extension-tv-photo.so.0", EntryPoint = "CSharp_DaliExt_Photo_GetOpacity", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern int GetOpacity(HandleRef nativeHandle);

            /// <summary>
            /// Show and Hide both report success as a bool.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv-photo.so.0", EntryPoint = "CSharp_DaliExt_Photo_Show", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool Show(HandleRef nativeHandle);

            [DllImport("/usr/lib/libdali-extension-tv-photo.so.0", EntryPoint = "CSharp_DaliExt_Photo_Hide", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool Hide(HandleRef nativeHandle);

            /// <summary>
            /// The parameter is named vgHandle but takes the photo's handle, and the signal returns
            /// as a raw pointer for wrapping.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv-photo.so.0", EntryPoint = "CSharp_DaliExt_Photo_RenderFinishedSignal", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr RenderFinishedSignal(HandleRef vgHandle);

            /// <summary>
            /// The signal handle comes first and the function handle second; Disconnect takes the
            /// same pair.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv-photo.so.0", EntryPoint = "CSharp_DaliExt_Photo_RenderFinishedSignal_Connect", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void RenderFinishedSignalConnect(HandleRef signalHandle, HandleRef funcHandle);

            [DllImport("/usr/lib/libdali-extension-tv-photo.so.0", EntryPoint = "CSharp_DaliExt_Photo_RenderFinishedSignal_Disconnect", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void RenderFinishedSignalDisconnect(HandleRef signalHandle, HandleRef funcHandle);

            /// <summary>
            /// This takes and returns raw pointers, so no wrapper is kept alive during the call.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv-photo.so.0", EntryPoint = "CSharp_DaliExt_Photo_SWIGUpcast", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr Upcast(IntPtr nativeHandle);
        }
    }
}
