/*
 * Declares a native video image view. New creates it, Delete frees it, and Upcast returns its base
 * type pointer. SetPlayerHandle attaches a player given as a raw pointer plus a type string, and
 * UnSetPlayerHandle detaches it.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The TV Gui namespace.
/// </summary>
namespace Tizen.TV.NUI
{
    /// <summary>
    /// Class holding all implementations of native methods through P/Invoke.
    /// </summary>
    static internal partial class Interop
    {
        /// <summary>
        /// VideoImageView class
        /// </summary>
        static internal class VideoImageView
        {
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_VideoImageView_New", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr New();

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_delete_VideoImageView", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Delete(HandleRef nativeHandle);

            /// <summary>
            /// The type string is marshaled as ANSI, and the player is a raw pointer that the view
            /// does not keep reachable on the managed side.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_VideoImageView_SetPlayerHandle", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void SetPlayerHandle(HandleRef nativeHandle, string type, IntPtr player);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_VideoImageView_SWIGUpcast", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr Upcast(IntPtr nativeHandle);

            /// <summary>
            /// This takes only the view handle, so it clears whatever player is attached.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_VideoImageView_UnSetPlayerHandle", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void UnSetPlayerHandle(HandleRef nativeHandle);
        }
    }
}
