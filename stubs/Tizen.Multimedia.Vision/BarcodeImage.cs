// Stand-in for the platform's barcode image output (Tizen.Multimedia.Vision): GenerateImage
// writes the file the configuration names (its path plus the format's extension), holding the
// text the code stands for; nothing is encoded or drawn.
using System;
using System.IO;

namespace Tizen.Multimedia.Vision
{
    public enum BarcodeImageFormat
    {
        Bmp,
        Jpeg,
        Png,
    }

    public class BarcodeImageConfiguration
    {
        public BarcodeImageConfiguration(int width, int height, string path, BarcodeImageFormat imageFormat)
        {
            if (width < 0 || height < 0)
            {
                throw new ArgumentOutOfRangeException(width < 0 ? nameof(width) : nameof(height));
            }
            Width = width;
            Height = height;
            Path = path ?? throw new ArgumentNullException(nameof(path));
            Format = imageFormat;
        }

        public int Width { get; }

        public int Height { get; }

        public string Path { get; }

        public BarcodeImageFormat Format { get; }
    }

    public static partial class BarcodeGenerator
    {
        public static void GenerateImage(string message, QrConfiguration qrConfig, BarcodeImageConfiguration imageConfig)
        {
            if (message == null || qrConfig == null || imageConfig == null)
            {
                throw new ArgumentNullException(message == null ? nameof(message) : qrConfig == null ? nameof(qrConfig) : nameof(imageConfig));
            }
            string extension = imageConfig.Format == BarcodeImageFormat.Bmp ? ".bmp" : imageConfig.Format == BarcodeImageFormat.Jpeg ? ".jpg" : ".png";
            File.WriteAllText(imageConfig.Path + extension, message);
        }
    }
}
