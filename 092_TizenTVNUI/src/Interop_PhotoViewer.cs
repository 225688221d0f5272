/*
 * Declares a native photo viewer that holds photo objects. New and Delete create and free it, and
 * Initialize takes an int type. PreFinalize and Finalize take only the handle. Add and Remove take
 * each photo as a raw pointer. Opacity is set and read as an int, the video plane mute state comes
 * back through a ref bool next to an int result, and Show, Hide and Upcast complete the set.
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
        /// PhotoViewer class
        /// </summary>
        static internal class PhotoViewer
        {
            /// <summary>
            /// This creates the viewer and returns a raw pointer for wrapping.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv-photo.so.0", EntryPoint = "CSharp_DaliExt_PhotoViewer_New", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr New();

            [DllImport("/usr/lib/libdali-extension-tv-photo.so.0", EntryPoint = "CSharp_DaliExt_delete_PhotoViewer", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Delete(HandleRef nativeHandle);

            /// <summary>
            /// The type is a plain int handed to native code.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv-photo.so.0", EntryPoint = "CSharp_DaliExt_PhotoViewer_Initialize", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Initialize(HandleRef nativeHandle, int type);

            /// <summary>
            /// This is an ordinary static extern method, not a destructor, so it runs only when
            /// called.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv-photo.so.0", EntryPoint = "CSharp_DaliExt_PhotoViewer_Finalize", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Finalize(HandleRef nativeHandle);

            /// <summary>
            /// Like Finalize, this takes only the viewer handle and returns nothing.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv-photo.so.0", EntryPoint = "CSharp_DaliExt_PhotoViewer_PreFinalize", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void PreFinalize(HandleRef nativeHandle);

            /// <summary>
            /// The photo goes in as a raw IntPtr, not a HandleRef, so this call does not keep the
            /// photo's wrapper reachable.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv-photo.so.0", EntryPoint = "CSharp_DaliExt_PhotoViewer_Add", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Add(HandleRef nativeHandle, IntPtr photoHandle);

            /// <summary>
            /// Removal takes the same raw photo pointer form as Add.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv-photo.so.0", EntryPoint = "CSharp_DaliExt_PhotoViewer_Remove", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Remove(HandleRef nativeHandle, IntPtr photoHandle);

            /// <summary>
            /// The setter reports success as a bool, and GetOpacity returns the int.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv-photo.so.0", EntryPoint = "CSharp_DaliExt_PhotoViewer_SetOpacity", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool SetOpacity(HandleRef nativeHandle, int opacity);

            /// <summary>
            /// Native code writes the mute state into the ref bool, marshaled as four bytes by
            /// default, and returns a separate int result.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv-photo.so.0", EntryPoint = "CSharp_DaliExt_PhotoViewer_GetVideoPlaneMuteStatus", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern int GetVideoPlaneMuteStatus(HandleRef nativeHandle, ref bool muteOnOff);

            [DllImport("/usr/lib/libdali-extension-tv-photo.so.0", EntryPoint = "CSharp_DaliExt_PhotoViewer_GetOpacity", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern int GetOpacity(HandleRef nativeHandle);

            /// <summary>
            /// Show and Hide report nothing back.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv-photo.so.0", EntryPoint = "CSharp_DaliExt_PhotoViewer_Show", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Show(HandleRef nativeHandle);

            [DllImport("/usr/lib/libdali-extension-tv-photo.so.0", EntryPoint = "CSharp_DaliExt_PhotoViewer_Hide", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Hide(HandleRef nativeHandle);

            /// <summary>
            /// This takes and returns raw pointers without keeping any wrapper alive.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv-photo.so.0", EntryPoint = "CSharp_DaliExt_PhotoViewer_SWIGUpcast", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr Upcast(IntPtr nativeHandle);
        }
    }
}
