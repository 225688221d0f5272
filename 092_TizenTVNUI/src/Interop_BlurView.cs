/*
 * Binds the native blur view of the TV DALi extension library: two constructor forms and three
 * factory forms, copy assignment, casts in both directions, child add and remove, activation,
 * render target and background color access, and a finished signal with its own connection calls.
 * Every declaration uses cdecl and ANSI string marshaling. Native objects go in as HandleRef
 * arguments, which keep the managed wrapper reachable for the duration of the call. They come back
 * as raw IntPtr values that the caller wraps.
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
        /// The class is static and only declares externs, so it holds no state and each call stands
        /// alone.
        /// </summary>
        static internal class BlurView
        {
            /// <summary>
            /// This native constructor takes no argument and returns a raw pointer for the caller
            /// to wrap.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_new_BlurView_0", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr new_BlurView_0();

            /// <summary>
            /// This takes an existing native object through HandleRef and returns a new raw
            /// pointer.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_new_BlurView_1", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr new_BlurView_1(HandleRef jarg1);

            /// <summary>
            /// Both operands go in as HandleRef. The result is a raw pointer that the caller wraps
            /// again.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_BlurView_Assign", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr BlurView_Assign(HandleRef jarg1, HandleRef jarg2);

            /// <summary>
            /// This releases the native object behind the handle, after which that handle must not
            /// be passed to any other call here.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_delete_BlurView", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void delete_BlurView(HandleRef jarg1);

            /// <summary>
            /// This takes a base handle and returns a raw pointer to be wrapped as a blur view.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_BlurView_DownCast", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr BlurView_DownCast(HandleRef jarg1);

            /// <summary>
            /// This factory takes no argument; the next two take the blur settings as positional
            /// values.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_BlurView_New_0", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr BlurView_New_0();

            /// <summary>
            /// The six arguments are unnamed (jarg1 to jarg6), so their order and types, uint,
            /// float, int, float, float, bool, must match the native function exactly.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_BlurView_New_1", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr BlurView_New_1(uint jarg1, float jarg2, int jarg3, float jarg4, float jarg5, bool jarg6);

            /// <summary>
            /// This has the same first five positional arguments as BlurView_New_1 without the
            /// trailing bool.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_BlurView_New_2", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr BlurView_New_2(uint jarg1, float jarg2, int jarg3, float jarg4, float jarg5);

            /// <summary>
            /// The child is passed as a second HandleRef, so both wrappers stay reachable until the
            /// call returns.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_BlurView_Add", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void BlurView_Add(HandleRef jarg1, HandleRef jarg2);

            /// <summary>
            /// This mirrors BlurView_Add with the same two handles.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_BlurView_Remove", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void BlurView_Remove(HandleRef jarg1, HandleRef jarg2);

            /// <summary>
            /// Activate, ActivateOnce and Deactivate take only the view handle and return nothing,
            /// so their outcome is not reported here.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_BlurView_Activate", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void BlurView_Activate(HandleRef jarg1);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_BlurView_ActivateOnce", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void BlurView_ActivateOnce(HandleRef jarg1);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_BlurView_Deactivate", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void BlurView_Deactivate(HandleRef jarg1);

            /// <summary>
            /// The string is marshaled as an ANSI char pointer. The render target follows as a
            /// HandleRef in the third position.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_BlurView_SetUserImageAndOutputRenderTarget", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void BlurView_SetUserImageAndOutputRenderTarget(HandleRef jarg1, string jarg2, HandleRef jarg3);

            /// <summary>
            /// This returns a bare int index rather than a value, and the caller uses it with
            /// generic property access.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_BlurView_GetBlurStrengthPropertyIndex", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern int BlurView_GetBlurStrengthPropertyIndex(HandleRef jarg1);

            /// <summary>
            /// The render target comes back as a raw pointer to be wrapped.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_BlurView_GetBlurredRenderTarget", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr BlurView_GetBlurredRenderTarget(HandleRef jarg1);

            /// <summary>
            /// The color is passed as a native object handle, not as separate channels.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_BlurView_SetBackgroundColor", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void BlurView_SetBackgroundColor(HandleRef jarg1, HandleRef jarg2);

            /// <summary>
            /// The color comes back as a raw pointer that the caller wraps to read it.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_BlurView_GetBackgroundColor", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr BlurView_GetBackgroundColor(HandleRef jarg1);

            /// <summary>
            /// This returns the view's finished signal as a raw pointer. The BlurViewSignal calls
            /// below take that wrapped signal as jarg1.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_BlurView_FinishedSignal", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr BlurView_FinishedSignal(HandleRef jarg1);

            /// <summary>
            /// Empty and GetConnectionCount both query the signal handle; the count is unsigned.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_BlurViewSignal_Empty", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool BlurViewSignal_Empty(HandleRef jarg1);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_BlurViewSignal_GetConnectionCount", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern uint BlurViewSignal_GetConnectionCount(HandleRef jarg1);

            /// <summary>
            /// Connect, Disconnect and Emit each take the signal handle first and a second handle
            /// after it.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_BlurViewSignal_Connect", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void BlurViewSignal_Connect(HandleRef jarg1, HandleRef jarg2);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_BlurViewSignal_Disconnect", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void BlurViewSignal_Disconnect(HandleRef jarg1, HandleRef jarg2);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_BlurViewSignal_Emit", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void BlurViewSignal_Emit(HandleRef jarg1, HandleRef jarg2);

            /// <summary>
            /// This builds a standalone signal object that is freed by delete_BlurViewSignal.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_new_BlurViewSignal", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr new_BlurViewSignal();

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_delete_BlurViewSignal", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void delete_BlurViewSignal(HandleRef jarg1);

            /// <summary>
            /// This takes a raw pointer, so no wrapper is kept alive, and returns the same object
            /// as a pointer to its native base type.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_BlurView_Upcast", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr BlurView_Upcast(IntPtr jarg1);
        }
    }
}
