/*
 * Declares the native frame callback object and the managed delegate type it calls with the
 * elapsed time as a float. New returns a raw pointer, and AddCallback and RemoveCallback attach
 * and detach one delegate on it. The Get and Bake calls read or write position, scale or color for
 * an object chosen by a uint id, passing the value through a HandleRef to a managed wrapper and
 * reporting success as a bool. Delete frees the native object. All handles here are plain IntPtr
 * values, so no call keeps a managed owner alive.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Class holding all implementations of native methods through P/Invoke.
    /// </summary>
    static internal partial class Interop
    {
        /// <summary>
        /// FrameCallback class
        /// </summary>
        static internal class FrameCallback
        {
            /// <summary>
            /// The Delegate of the callback to get the NativeFrameCallback.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void NativeFrameCallback(float elapsedSeconds);

            /// <summary>
            /// This creates the native frame callback and returns the raw pointer that every other
            /// call here takes.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_FrameCallback_New", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr New();

            /// <summary>
            /// This takes the raw pointer, not a HandleRef or SafeHandle, so nothing add-refs or
            /// keeps an owner alive during the release.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_FrameCallback_delete", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Delete(IntPtr nativeHandle);

            /// <summary>
            /// The delegate is marshaled to a function pointer that stays valid only while the
            /// delegate instance is reachable. The caller must keep a reference to it for as long
            /// as native code may call it.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_FrameCallback_AddCallback",  CharSet = CharSet.Ansi,CallingConvention = CallingConvention.Cdecl)]
            internal static extern void AddCallback(IntPtr nativeHandle, NativeFrameCallback frameCallback);

            /// <summary>
            /// This takes only the native handle, so it detaches whatever callback that object
            /// holds without naming the delegate.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_FrameCallback_RemoveCallback",CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void RemoveCallback(IntPtr nativeHandle);

            /// <summary>
            /// Position, scale and color each come as a Get and Bake pair with the same arguments.
            /// The id picks the object, the HandleRef carries the value, and the bool gives the
            /// result.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_FrameCallback_GetPosition", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool GetPosition(IntPtr nativeHandle, uint id, HandleRef jarg1);
            /// <summary>
            /// This has the same signature as GetPosition but a separate native entry point, so
            /// swapping the two declarations changes what is done.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_FrameCallback_BakePosition", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool BakePosition(IntPtr nativeHandle, uint id, HandleRef jarg1);

            /// <summary>
            /// This reads scale through the same id and HandleRef form as GetPosition.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_FrameCallback_GetScale", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool GetScale(IntPtr nativeHandle, uint id, HandleRef jarg1);
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_FrameCallback_BakeScale", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool BakeScale(IntPtr nativeHandle, uint id, HandleRef jarg1);

            /// <summary>
            /// Color follows the same id, HandleRef and bool pattern as position and scale.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_FrameCallback_GetColor", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool GetColor(IntPtr nativeHandle, uint id, HandleRef jarg1);
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_FrameCallback_BakeColor", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool BakeColor(IntPtr nativeHandle, uint id, HandleRef jarg1);
        }
    }
}
