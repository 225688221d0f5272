/*
 * Declares the video canvas view, which lives in its own native library, and its
 * update-display-area signal. The view is created and deleted through raw and HandleRef pointers.
 * A separate signal type object has its own New and Delete, and the view's signal is fetched as a
 * raw pointer, then connected or disconnected with two handles. The corner radius goes in as a
 * native object handle and comes back as a raw pointer.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Namespace of NUI TVs
/// </summary>
namespace Tizen.TV.NUI
{
    /// <summary>
    /// Class holding all implementations of native methods through P/Invoke.
    /// </summary>
    internal static partial class Interop
    {
        /// <summary>
        /// VideoCanvasView class
        /// </summary>
        internal static class VideoCanvasView
        {
            /// <summary>
            /// This takes no argument and returns a raw pointer for wrapping.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv-video-canvas.so.0", EntryPoint = "CSharp_DaliExt_VideoCanvasView_New", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr VideoCanvasViewNew();

            [DllImport("/usr/lib/libdali-extension-tv-video-canvas.so.0", EntryPoint = "CSharp_DaliExt_delete_VideoCanvasView", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void VideoCanvasViewDelete(HandleRef jarg);

            /// <summary>
            /// This creates a standalone signal type object that VideoCanvasViewSignalTypeDelete
            /// frees.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv-video-canvas.so.0", EntryPoint = "CSharp_Dali_new_VideoCanvasViewSignalType", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr VideoCanvasViewSignalTypeNew();

            /// <summary>
            /// Both arguments are HandleRef, so both wrappers stay reachable until the call
            /// returns.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv-video-canvas.so.0", EntryPoint = "CSharp_DaliExt_VideoCanvasView_UpdateDisplayAreaSignal_Connect", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void VideoCanvasViewUpdateDisplayAreaSignalConnect(HandleRef jarg1, HandleRef jarg2);

            [DllImport("/usr/lib/libdali-extension-tv-video-canvas.so.0", EntryPoint = "CSharp_DaliExt_delete_VideoCanvasViewSignalType", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void VideoCanvasViewSignalTypeDelete(HandleRef jarg);

            [DllImport("/usr/lib/libdali-extension-tv-video-canvas.so.0", EntryPoint = "CSharp_DaliExt_VideoCanvasView_UpdateDisplayAreaSignal__Disconnect", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void VideoCanvasViewUpdateDisplayAreaSignalDisconnect(HandleRef jarg1, HandleRef jarg2);

            /// <summary>
            /// This takes and returns raw pointers and keeps no wrapper alive.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv-video-canvas.so.0", EntryPoint = "CSharp_DaliExt_VideoCanvasView_SWIGUpcast", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr VideoCanvasViewUpcast(IntPtr jarg);

            /// <summary>
            /// The signal returns as a raw pointer that the caller wraps before connecting.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv-video-canvas.so.0", EntryPoint = "CSharp_DaliExt_VideoCanvasView_UpdateDisplayAreaSignal", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr VideoCanvasViewUpdateDisplayAreaSignal(HandleRef jarg1);

            /// <summary>
            /// The radius goes in as a native object handle, not as a float.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv-video-canvas.so.0", EntryPoint = "CSharp_DaliExt_VideoCanvasView_SetCornerRadius", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void SetCornerRadius(HandleRef jarg1, HandleRef jarg2);

            /// <summary>
            /// The radius returns as a raw pointer to a native object that the caller wraps.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv-video-canvas.so.0", EntryPoint = "CSharp_DaliExt_VideoCanvasView_GetCornerRadius", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr GetCornerRadius(HandleRef jarg1);
        }


    }
}
