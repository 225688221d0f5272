/*
 * Declares the native image utility, which New creates empty, from an image path, or from a caller
 * buffer with size, dimensions, pixel format, a release routine and a clone flag. Instance calls
 * take a SafeHandle, which is add-refed for the call. They read the URL, size, pixel format, bytes
 * per pixel, buffer or texture URL, and they flip, rotate, scale or encode the image. Delete takes
 * a raw pointer. RemoveTexture and GetBytesPerPixelFormat take no instance.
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
        /// The class is static and only declares externs, so all image state lives in the native
        /// object.
        /// </summary>
        static internal class ImageUtility
        {
            /// <summary>
            /// This creates an empty utility with no image and returns a raw pointer for wrapping.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_ImageUtility_New", CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr New();

            /// <summary>
            /// The path is marshaled with the default Ansi CharSet.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_ImageUtility_New_WithImageUrl", CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr NewWithUrl(string imagePath);

            /// <summary>
            /// The pixel data stays at the raw buffer pointer, with its byte size, dimensions and
            /// format passed alongside. The release routine and clone flag are handed to native
            /// code with it.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_ImageUtility_New_WithImageBuffer", CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr NewWithImageBuffer(IntPtr buffer, uint bufferSize, uint width, uint height, Tizen.NUI.PixelFormat pixelFormat,ReleaseFunction releaseFunction, bool clone);

            /// <summary>
            /// This takes a raw IntPtr, not the SafeHandle, so nothing add-refs a handle around the
            /// release. Its entry point uses the CSharp_Dali_ prefix unlike the rest.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_Dali_ImageUtility_delete", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Delete(IntPtr handle);

            /// <summary>
            /// This acts on a path rather than an instance, so it needs no handle.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_ImageUtility_RemoveTexture", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void RemoveTexture(string imagePath);

            /// <summary>
            /// This gives the bytes per pixel for a format without needing an image instance.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_ImageUtility_GetBytesPerPixelFormat", CallingConvention = CallingConvention.Cdecl)]
            internal static extern uint GetBytesPerPixelFormat(Tizen.NUI.PixelFormat pixelFormat);

            /// <summary>
            /// This replaces the image source on an existing instance and reports success as a
            /// bool.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_ImageUtility_SetImageUrl", CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool SetImageUrl(SafeHandle handle, string imagePath);

            /// <summary>
            /// The URL returns as a pointer to a native property value that the caller converts,
            /// not as a string.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_ImageUtility_GetImageUrlPropertyValue", CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr GetImageUrl(SafeHandle handle);

            /// <summary>
            /// The size returns as a raw pointer to a native object.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_ImageUtility_GetSize", CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr GetSize(SafeHandle handle);

            /// <summary>
            /// The format enum is read straight from the native int return.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_ImageUtility_GetPixelFormat", CallingConvention = CallingConvention.Cdecl)]
            internal static extern Tizen.NUI.PixelFormat GetPixelFormat(SafeHandle handle);


            /// <summary>
            /// Like GetImageUrl, this returns a pointer to a native property value.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_ImageUtility_GetTextureUrlPropertyValue", CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr GetTextureUrl(SafeHandle handle);

            /// <summary>
            /// This is the per-instance counterpart of GetBytesPerPixelFormat and needs a handle.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_ImageUtility_GetBytePerPixel", CallingConvention = CallingConvention.Cdecl)]
            internal static extern uint GetBytePerPixel(SafeHandle handle);

            /// <summary>
            /// The result is a raw pointer to native pixel memory. Reading it from managed code
            /// requires the size and bytes per pixel from the calls above.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_ImageUtility_GetBuffer", CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr GetBuffer(SafeHandle handle);

            /// <summary>
            /// The output path is marshaled with the default Ansi CharSet, and the bool reports
            /// success.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_ImageUtility_EncodeToFile", CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool EncodeToFile(SafeHandle handle, string imagePath);

            /// <summary>
            /// Flip, Rotate and Scale return void and work on the image held by the handle; each
            /// enum argument is marshaled as its integer.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_ImageUtility_Flip", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Flip(SafeHandle handle, FlipType flipType);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_ImageUtility_Rotate", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Rotate(SafeHandle handle, RotationType rotationType);

            /// <summary>
            /// The target width and height are unsigned, so a negative size cannot be passed.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_ImageUtility_Scale", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Scale(SafeHandle handle, uint scaledWidth, uint scaledHeight, Interpolation interpolation);

        }
    }
}
