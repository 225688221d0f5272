using System;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>How a scaled image buffer picks its pixels.</summary>
    public enum Interpolation
    {
        NearestNeighbour,
        /// <summary>The same as NearestNeighbour.</summary>
        Point = NearestNeighbour,
        Linear,
        Cubic,
    }

    /// <summary>
    /// Pixels an image box shows instead of a file (ImageBox.ImageBuffer): the bytes, their size
    /// and pixel format. Scale changes the size the buffer is shown at (nothing is resampled).
    /// </summary>
    public partial class ImageBuffer : IDisposable
    {
        public ImageBuffer(byte[] buffer, uint bufferSize, uint width, uint height, PixelFormat pixelFormat)
        {
            Buffer = buffer ?? throw new ArgumentNullException(nameof(buffer));
            BufferSize = bufferSize;
            Width = width;
            Height = height;
            PixelFormat = pixelFormat;
        }

        public byte[] Buffer { get; }

        public uint BufferSize { get; }

        public uint Width { get; private set; }

        public uint Height { get; private set; }

        public PixelFormat PixelFormat { get; }

        public void Scale(uint width, uint height, Interpolation interpolation)
        {
            Width = width;
            Height = height;
        }

        public void Dispose()
        {
        }
    }

    public partial class ImageBox
    {
        ImageBuffer imageBuffer;

        /// <summary>Pixels to show in place of ResourceUrl; shown as "buffer:WxH" (no drawing).</summary>
        public ImageBuffer ImageBuffer
        {
            get => imageBuffer;
            set => imageBuffer = value;
        }

        /// <summary>Loads the image again: the buffer when one is set.</summary>
        public void Reload()
        {
            if (imageBuffer != null)
            {
                ResourceUrl = "buffer:" + imageBuffer.Width + "x" + imageBuffer.Height;
            }
        }
    }
}
