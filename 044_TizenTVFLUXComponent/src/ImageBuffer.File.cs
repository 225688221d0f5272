using System.IO;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>Which way an image buffer is mirrored.</summary>
    public enum FlipType
    {
        Horizontal,
        Vertical,
    }

    public partial class ImageBuffer
    {
        /// <summary>The pixels of an image file (its bytes as they are; an absent file gives none).</summary>
        public ImageBuffer(string imagePath) : this(Read(imagePath), (uint)Read(imagePath).Length, 0, 0, PixelFormat.RGBA8888)
        {
            ImagePath = imagePath;
        }

        static byte[] Read(string path) => File.Exists(path ?? "") ? File.ReadAllBytes(path) : new byte[0];

        /// <summary>The file the pixels came from (null for pixels given as bytes).</summary>
        public string ImagePath { get; }

        public bool FlippedHorizontally { get; private set; }

        public bool FlippedVertically { get; private set; }

        /// <summary>Mirrors the image (again: back).</summary>
        public void Flip(FlipType type)
        {
            if (type == FlipType.Horizontal)
            {
                FlippedHorizontally = !FlippedHorizontally;
            }
            else
            {
                FlippedVertically = !FlippedVertically;
            }
        }
    }
}
