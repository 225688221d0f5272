/*
 * Declares a native extended shadow view. New takes an int shadow type, and later calls take a
 * HandleRef. It can be cast down from a base handle and up to its base type, and it is activated,
 * deactivated and deleted. Five calls with no arguments return the int property indices for image,
 * color, offset, spread and blur.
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
        /// Interop class of ShadowViewEx
        /// </summary>
        static internal class ShadowViewEx
        {
            /// <summary>
            /// The shadow type is a plain int, and the result is a raw pointer to wrap.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_ShadowViewEx_New_1", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr New(int shadowType);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_ShadowViewEx_delete", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Delete(HandleRef shadowViewExHandle);

            /// <summary>
            /// This turns a base handle into a pointer for wrapping as a shadow view.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_ShadowViewEx_DownCast", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr DownCast(HandleRef baseHandle);

            /// <summary>
            /// Activate and Deactivate take only the view handle and report nothing.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_ShadowViewEx_Activate", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Activate(HandleRef shadowViewExHandle);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_ShadowViewEx_Deactivate", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Deactivate(HandleRef shadowViewExHandle);

            /// <summary>
            /// The five property getters take no instance, so each index cannot depend on any one
            /// view.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_ShadowViewEx_Property_IMAGE_get", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern int Property_IMAGE_get();
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_ShadowViewEx_Property_COLOR_get", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern int Property_COLOR_get();
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_ShadowViewEx_Property_OFFSET_get", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern int Property_OFFSET_get();
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_ShadowViewEx_Property_SPREAD_get", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern int Property_SPREAD_get();
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_ShadowViewEx_Property_BLUR_get", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern int Property_BLUR_get();

            /// <summary>
            /// This takes and returns raw pointers and keeps no wrapper alive.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_ShadowViewEx_Upcast", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr Upcast(IntPtr shadowViewExHandle);
        }
    }
}
