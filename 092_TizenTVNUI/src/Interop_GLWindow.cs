/*
 * Declares the TV GL window binding. New creates a native window from a pointer to a
 * size-and-position object, a title, a class name, a sample count and a transparency flag. Later
 * calls take the window as a SafeHandle, which the marshaler add-refs for each call and rejects
 * once it is closed. Three Register calls hand resize, transition and focus delegates to native
 * code. The other calls query or change size, position, orientation, focus, visibility, auxiliary
 * hints, input region, brightness, transparency and stacking. Geometry crosses as raw pointers to
 * native objects, and text results return as pointers to native property values.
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
        /// GLWindow class
        /// </summary>
        static internal class GLWindow
        {
            /// <summary>
            /// The delegate of the callback to receive size change from server.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void ResizeCallback(int width, int height);

            /// <summary>
            /// The delegate of the callback to receive focus from server.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void FocusCallback(bool focus);

            /// <summary>
            /// The delegate of the callback to receive transition from server.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void TransitionCallback(TVGLWindow.TransitionEffectState state, TVGLWindow.TransitionEffectType type);

            /// <summary>
            /// The size and position go in together as one native object pointer. The result is a
            /// raw pointer that the caller wraps in the SafeHandle the rest of the class takes.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_New", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr New(IntPtr windowSizePosition, string windowTitle, string windowClassName,int sample, bool transparent);

            /// <summary>
            /// The three Register calls set no CallingConvention or CharSet, unlike the other
            /// declarations here, so platform defaults apply. The delegate must stay reachable
            /// while native code may call it.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_SetGLWindowResizeCallback")]
            internal static extern void RegisterResizeCallback(SafeHandle glWindowHandle, ResizeCallback resizeCallback);

            /// <summary>
            /// The two enum arguments of the transition delegate arrive as their underlying
            /// integers.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_SetGLWindowTransitionCallback")]
            internal static extern void RegisterTransitionCallback(SafeHandle glWindowHandle, TransitionCallback transitionCallback);

            /// <summary>
            /// The focus delegate receives a bool with the default four-byte marshaling.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_SetGLWindowFocusCallback")]
            internal static extern void RegisterFocusCallback(SafeHandle glWindowHandle, FocusCallback focusCallback);

            /// <summary>
            /// Title and class are marshaled as ANSI char pointers.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_SetWindowTitleAndClass", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void SetWindowTitleAndClass(SafeHandle glWindowHandle, string windowTitle, string windowClassName);

            /// <summary>
            /// The size goes in as a pointer to a native object, not as two ints.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_SetSize", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void SetSize(SafeHandle glWindowHandle, IntPtr size);

            /// <summary>
            /// The size comes back as a raw pointer to a native object, which the caller wraps to
            /// read width and height.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_GetSize", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr GetSize(SafeHandle glWindowHandle);

            /// <summary>
            /// Orientations are plain ints. Adding and removing change the set of allowed
            /// orientations one value at a time.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_AddAvailableOrientation", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void AddAvailableOrientation(SafeHandle glWindowHandle, int orientation);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_RemoveAvailableOrientation", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void RemoveAvailableOrientation(SafeHandle glWindowHandle, int orientation);

            /// <summary>
            /// The preferred orientation is set as a single int, separate from the set that
            /// AddAvailableOrientation builds.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_SetPreferredOrientation", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void SetPreferredOrientation(SafeHandle glWindowHandle, int orientation);

            /// <summary>
            /// This reads back the preferred value; GetCurrentOrientation is a separate query for
            /// the current one.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_GetPreferredOrientation", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern int GetPreferredOrientation(SafeHandle glWindowHandle);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_GetCurrentOrientation", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern int GetCurrentOrientation(SafeHandle glWindowHandle);

            /// <summary>
            /// This exposes the underlying native window as a raw pointer that is not tied to the
            /// SafeHandle's lifetime.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_GetNativeHandle", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr GetNativeHandle(SafeHandle glWindowHandle);

            /// <summary>
            /// SetAcceptFocus and IsFocusAcceptable are a set and query pair over one bool.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_SetAcceptFocus", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void SetAcceptFocus(SafeHandle glWindowHandle, bool accept);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_IsFocusAcceptable", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool IsFocusAcceptable(SafeHandle glWindowHandle);

            /// <summary>
            /// Show, Hide and IsVisible take only the window handle; only IsVisible returns a
            /// result.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_Show", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Show(SafeHandle glWindowHandle);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_Hide", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Hide(SafeHandle glWindowHandle);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_IsVisible", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool IsVisible(SafeHandle glWindowHandle);

            /// <summary>
            /// The count bounds the index that GetSupportedAuxiliaryHint takes.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_GetSupportedAuxiliaryHintCount", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern uint GetSupportedAuxiliaryHintCount(SafeHandle glWindowHandle);

            /// <summary>
            /// The hint comes back as a pointer to a native property value rather than a string, so
            /// the caller extracts the text from it.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_GetSupportedAuxiliaryHintPropertyValue", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr GetSupportedAuxiliaryHint(SafeHandle glWindowHandle, uint index);

            /// <summary>
            /// The returned uint is the same type of id that SetAuxiliaryHintValue,
            /// GetAuxiliaryHintValue and GetAuxiliaryHintId use.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_AddAuxiliaryHint", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern uint AddAuxiliaryHint(SafeHandle glWindowHandle, string hint, string value);

            /// <summary>
            /// Removal names the hint and value as strings rather than by id, and the bool reports
            /// the outcome.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_RemoveAuxiliaryHint", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool RemoveAuxiliaryHint(SafeHandle glWindowHandle, string hint, string value);

            /// <summary>
            /// This changes a hint's value by id and reports success as a bool.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_SetAuxiliaryHintValue", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool SetAuxiliaryHintValue(SafeHandle glWindowHandle, uint id, string value);

            /// <summary>
            /// Like GetSupportedAuxiliaryHint, this returns a pointer to a native property value,
            /// not a string.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_GetAuxiliaryHintValuePropertyValue", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr GetAuxiliaryHintValue(SafeHandle glWindowHandle, uint id);

            /// <summary>
            /// This looks up the uint id for a hint name.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_GetAuxiliaryHintId", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern uint GetAuxiliaryHintId(SafeHandle glWindowHandle, string hint);

            /// <summary>
            /// The region goes in as a pointer to a native rectangle object.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_SetInputRegion", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void SetInputRegion(SafeHandle glWindowHandle, IntPtr rect);

            /// <summary>
            /// Brightness is a signed int, and the setter reports success as a bool.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_SetBrightness", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool SetBrightness(SafeHandle glWindowHandle, int brightness);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_GetBrightness", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern int GetBrightness(SafeHandle glWindowHandle);

            /// <summary>
            /// Position uses native object pointers in both directions, like SetSize and GetSize.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_SetPosition", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void SetPosition(SafeHandle glWindowHandle, IntPtr position);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_GetPosition", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr GetPosition(SafeHandle glWindowHandle);

            /// <summary>
            /// SetTransparency and IsTransparent are a set and query pair over one bool.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_SetTransparency", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void SetTransparency(SafeHandle glWindowHandle, bool transparent);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_IsTransparent", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool IsTransparent(SafeHandle glWindowHandle);

            /// <summary>
            /// Raise, Lower and Activate take only the window handle and return nothing.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_Raise", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Raise(SafeHandle glWindowHandle);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_Lower", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Lower(SafeHandle glWindowHandle);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_Activate", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Activate(SafeHandle glWindowHandle);

            /// <summary>
            /// Delete goes through the same SafeHandle marshaling as the other calls, so it is
            /// refused if the handle is already closed.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWindow_Delete", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Delete(SafeHandle glWindowHandle);
        }
    }
}
