// Stand-in for the platform's barcode generator (Tizen.Multimedia.Vision): a QR code of a text
// comes back as an RGB888 source whose size grows with the text; nothing is encoded or drawn, the
// source keeps the text it stands for.
using System;

namespace Tizen.Multimedia.Vision
{
    public enum QrMode
    {
        Numeric,
        AlphaNumeric,
        Alphanumeric = AlphaNumeric,
        Byte,
        Utf8,
    }

    public enum ErrorCorrectionLevel
    {
        Low,
        Medium,
        Quartile,
        High,
    }

    public class QrConfiguration
    {
        public QrConfiguration(QrMode qrMode, ErrorCorrectionLevel ecc, int version)
        {
            Mode = qrMode;
            ErrorCorrectionLevel = ecc;
            Version = version;
        }

        public QrMode Mode { get; }

        public ErrorCorrectionLevel ErrorCorrectionLevel { get; }

        public int Version { get; }
    }

    public class MediaVisionSource : IDisposable
    {
        internal MediaVisionSource(string text, uint width, uint height)
        {
            Text = text;
            Width = width;
            Height = height;
            Buffer = new byte[width * height * 3];
        }

        /// <summary>The text the code stands for.</summary>
        public string Text { get; }

        public byte[] Buffer { get; }

        public uint Width { get; }

        public uint Height { get; }

        public void Dispose()
        {
        }
    }

    public static partial class BarcodeGenerator
    {
        /// <summary>A square code: 17 + 4 x version modules a side (version from the configuration, at least 1).</summary>
        public static MediaVisionSource GenerateSource(string message, QrConfiguration qrConfig)
        {
            if (message == null || qrConfig == null)
            {
                throw new ArgumentNullException(message == null ? nameof(message) : nameof(qrConfig));
            }
            uint side = (uint)(17 + 4 * Math.Max(1, qrConfig.Version));
            return new MediaVisionSource(message, side, side);
        }
    }
}
