using System;
using System.Runtime.InteropServices;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public partial class ImageBuffer
    {
        /// <summary>
        /// A buffer of native pixels: bufferSize bytes are copied from the pointer (a copy is always
        /// made here, whatever copy says); the native memory stays its owner's (release is kept).
        /// </summary>
        public ImageBuffer(IntPtr buffer, uint bufferSize, uint width, uint height, PixelFormat pixelFormat, ReleaseFunction release, bool copy)
            : this(Copy(buffer, bufferSize), bufferSize, width, height, pixelFormat)
        {
            Release = release;
        }

        public ReleaseFunction Release { get; }

        static byte[] Copy(IntPtr buffer, uint size)
        {
            var bytes = new byte[size];
            if (buffer != IntPtr.Zero && size > 0)
            {
                Marshal.Copy(buffer, bytes, 0, (int)size);
            }
            return bytes;
        }
    }
}
