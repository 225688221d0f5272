/*
 * Binds the native flatten view, which is created, cast, activated and deleted like the other
 * views here. It also lists its children and renderers by uint index and carries a render-complete
 * signal. Renderers can be added, read by index and removed either by handle or by index. The two
 * RemoveRenderer overloads are told apart by the type of their second argument and reach different
 * native entry points. The signal is fetched as a raw pointer and then connected, disconnected,
 * counted and deleted through its own handle.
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
        /// FlattenView class
        /// </summary>
        static internal class FlattenView
        {
            /// <summary>
            /// This takes no arguments and returns a raw pointer that the caller wraps for every
            /// later call.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_FlattenView_New", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr New();

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_FlattenView_Delete", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Delete(HandleRef flattenViewHandle);

            /// <summary>
            /// This turns a base handle into a flatten view pointer for wrapping.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_FlattenView_DownCast", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr DownCast(HandleRef baseHandle);

            /// <summary>
            /// Activate and Deactivate take only the view handle and report no result.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_FlattenView_Activate", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Activate(HandleRef flattenViewHandle);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_FlattenView_Deactivate", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Deactivate(HandleRef flattenViewHandle);

            /// <summary>
            /// The index is unsigned, so a negative value cannot be passed, and it is used together
            /// with GetChildCount.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_FlattenView_GetChildAt", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr GetChildAt(HandleRef flattenViewHandle, uint index);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_FlattenView_GetChildCount", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern uint GetChildCount(HandleRef flattenViewHandle);

            /// <summary>
            /// The renderer goes in as a second HandleRef, so its wrapper stays reachable during
            /// the call. The call returns a uint.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_FlattenView_AddRenderer", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern uint AddRenderer(HandleRef flattenViewHandle, HandleRef rendererHandle);

            /// <summary>
            /// This returns the renderer count as a uint, for use together with GetRendererAt and
            /// the index form of RemoveRenderer.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_FlattenView_GetRendererCount", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern uint GetRendererCount(HandleRef flattenViewHandle);

            /// <summary>
            /// The renderer comes back as a raw pointer that the caller wraps.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_FlattenView_GetRendererAt", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr GetRendererAt(HandleRef flattenViewHandle, uint index);

            /// <summary>
            /// This overload removes by renderer handle. Passing a uint as the second argument
            /// selects the index overload below instead.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_FlattenView_RemoveRenderer", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void RemoveRenderer(HandleRef flattenViewHandle, HandleRef rendererHandle);

            /// <summary>
            /// This is a separate native entry point (the _WithIndex form), reached only when the
            /// second argument is a uint.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_FlattenView_RemoveRenderer_WithIndex", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void RemoveRenderer(HandleRef flattenViewHandle, uint index);

            /// <summary>
            /// This takes a raw pointer and returns it as its native base type pointer. No wrapper
            /// is kept alive during the call.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint ="CSharp_DaliExt_FlattenView_SWIGUpcast", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr Upcast(IntPtr flattenViewHandle);

            /// <summary>
            /// This releases a wrapped signal object and takes the signal handle, not the view.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_FlattenView_delete_RenderCompleteSignal", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Delete_RenderCompleteSignal(HandleRef signalHandle);

            /// <summary>
            /// This returns the render-complete signal as a raw pointer, which the caller wraps
            /// before the Connect, Disconnect, Empty and count calls.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_FlattenView_RenderCompleteSignal", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr FlattenViewRenderCompleteSignal(HandleRef flattenviewHandle);

            /// <summary>
            /// The first handle is the signal and the second is the function holder; Disconnect
            /// takes the same pair.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_FlattenView_RenderCompleteSignal_Connect", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void RenderCompleteSignalConnect(HandleRef signalHandle, HandleRef funcHandle);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_FlattenView_RenderCompleteSignal_Disconnect", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void RenderCompleteSignalDisconnect(HandleRef signalHandle, HandleRef funcHandle);

            /// <summary>
            /// The result is a bool with default four-byte marshaling; the count call below gives
            /// the exact number.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_FlattenView_RenderCompleteSignal_Empty", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool IsRenderCompleteSignalEmpty(HandleRef signalHandle);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_FlattenView_RenderCompleteSignal_ConnectionCount", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern uint RenderCompleteSignalConnectionCount(HandleRef signalHandle);
        }
    }
}
