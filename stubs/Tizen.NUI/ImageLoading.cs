// Stand-in for the UI toolkit's image loading: the size of an image file, read from a PNG file's
// header; any other file (or none) is 0x0, as nothing is decoded.
using System.IO;

namespace Tizen.NUI
{
    public static class ImageLoading
    {
        public static Size2D GetOriginalImageSize(string filename)
        {
            try
            {
                byte[] header = new byte[24];
                using (var file = File.OpenRead(filename))
                {
                    if (file.Read(header, 0, 24) == 24 && header[1] == 'P' && header[2] == 'N' && header[3] == 'G')
                    {
                        int width = header[16] << 24 | header[17] << 16 | header[18] << 8 | header[19];
                        int height = header[20] << 24 | header[21] << 16 | header[22] << 8 | header[23];
                        return new Size2D(width, height);
                    }
                }
            }
            catch (IOException)
            {
            }
            return new Size2D(0, 0);
        }
    }
}
