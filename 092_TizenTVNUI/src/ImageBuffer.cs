using System;
using System.IO;
using Tizen.NUI;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// The pixels of an image file (Interop.ImageUtility), to be scaled, shown in an image view
    /// (<see cref="TVImageView.SetImageBuffer"/>) or saved. The native image utility is not here:
    /// the buffer keeps the file it was made from and the size it is scaled to (0x0 until scaled,
    /// as nothing is decoded), and saving writes the file's bytes as they are.
    /// </summary>
    public class ImageBuffer : IDisposable
    {
        private Size2D size = new Size2D(0, 0);

        public ImageBuffer(string imagePath)
        {
            ImageUrl = imagePath;
        }

        /// <summary>The image file the buffer was made from.</summary>
        public string ImageUrl { get; }

        public Size2D GetSize() => new Size2D(size.Width, size.Height);

        public void Scale(uint scaledWidth, uint scaledHeight, Interpolation interpolation)
        {
            size = new Size2D((int)scaledWidth, (int)scaledHeight);
        }

        public bool SaveToFile(string imagePath)
        {
            if (!File.Exists(ImageUrl))
            {
                return false;
            }
            File.Copy(ImageUrl, imagePath, true);
            return true;
        }

        public void Dispose()
        {
        }
    }
}
