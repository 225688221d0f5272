/*
 * Declares cdecl entry points into the TV DALi extension library for the cursor module. It covers
 * module start and finish, per-window switches for the mouse pointer, touch events and
 * always-shown mode, and the cursor's type, theme, position and config. Window-scoped calls take a
 * raw ecore window pointer as IntPtr, so nothing on the managed side keeps that window alive
 * during the call. Most calls report success as a bool.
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
        /// Cursor class
        /// </summary>
        static internal class Cursor
        {
            /// <summary>
            /// This starts the cursor module and reports success as a bool. Deinitialize is its
            /// counterpart and returns nothing.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_CursorModuleInitialize", CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool Initialize();

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_CursorModuleFinalize", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Deinitialize();
            /// <summary>
            /// Each enable call has a matching disable call, and all of them take the window
            /// pointer and return success.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_EnableMousePointer", CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool EnableMousePointer(IntPtr ecoreWindow);
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_DisableMousePointer", CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool DisableMousePointer(IntPtr ecoreWindow);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_EnableTouchEvent", CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool EnableTouchEvent(IntPtr ecoreWindow);
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_DisableTouchEvent", CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool DisableTouchEvent(IntPtr ecoreWindow);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_CursorEnableShowAlways", CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool EnableShowAlways(IntPtr ecoreWindow);
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_CursorDisableShowAlways", CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool DisableShowAlways(IntPtr ecoreWindow);

            /// <summary>
            /// The cursor name is marshaled as an ANSI char pointer, and this call gives no success
            /// result.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_CursorSetType", CharSet =  CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void SetType(string cursorName);

            /// <summary>
            /// The x and y coordinates are signed ints in the window given as the first argument.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_CursorSetPosition", CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool SetPosition(IntPtr ecoreWindow, int x, int y);

            /// <summary>
            /// Unlike SetPosition, this takes no window. The native side writes both out
            /// parameters, so the caller gets x and y without allocating anything.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_CursorGetPosition", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void GetPosition(out int x,out int y);

            /// <summary>
            /// The config kind is a uint. The data is a raw pointer whose layout must match what
            /// native code expects for that kind.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_CursorSetConfig", CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool SetConfig(IntPtr ecoreWindow,uint configType, IntPtr data);

            /// <summary>
            /// This clears one config kind on the window and needs no data pointer.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_CursorUnSetConfig", CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool UnSetConfig(IntPtr ecoreWindow,uint configType);

            /// <summary>
            /// No CharSet is given here, so the C# default of Ansi applies, which is the same as
            /// the explicit setting on SetType.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_CursorSetTheme", CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool SetTheme(string cursorThemeName);
        }
    }
}
