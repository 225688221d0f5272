using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;


namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Decides whether a wallpaper file is usable by sniffing its first bytes as PNG or JPEG and
    /// falling back to parsing it as SVG XML.
    /// </summary>
    public class ImageChecker
    {
        /// <summary>
        /// check vaild wallpaper image with header data.
        /// </summary>
        /// <param name="path"> the image file path to check. </param>
        /// <returns> true(valid), false(invalid) </returns>
        public static bool CheckImageValidation(string path)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            if (File.Exists(path))
            {
                byte[] buf = new byte[24];
                long imgSize = 0;

                try
                {
                    using (FileStream stream = File.OpenRead(path))
                    {
                        imgSize = stream.Length;
                        // Files under 24 bytes cannot hold the PNG signature plus IHDR width and
                        // height, so they are rejected before any header test.
                        if (imgSize < 24)
                        {
                            FSLogger.DebugC("GetImageSize strange file size, len = %s1, %d1",
                                imgSize, path);
                            return false;
                        }

                        stream.Read(buf, 0, 24);
                        // The checks run in order PNG, JPEG, SVG; any failure in the SVG parse
                        // lands in the catch and the file is reported invalid.
                        if (IsPngHeader(buf) && CheckPngSize(stream))
                        {
                            return true;
                        }
                        if (IsJpegHeader(buf) && CheckJpegSize(stream))
                        {
                            return true;
                        }
                        // Anything that is neither PNG nor JPEG is handed to the XML loader, so
                        // binary files of other formats end up in the catch block.
                        return IsSvgHeader(path);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.DebugC(e.Message);
                }
            }

            FSLogger.ErrorC("%s1 is invalid", path);
            return false;

        }

        /// <summary>
        /// Check Png file with header data.
        /// </summary>
        /// <param name="buf"> head data of image file </param>
        /// <returns></returns>
        private static bool IsPngHeader(byte[] buf)
        {
            // Matches the eight byte PNG signature and the IHDR chunk type at offsets 12 to 15,
            // which the PNG standard requires as the first chunk.
            return (buf[0] == 137 && buf[1] == 80 && buf[2] == 78 && buf[3] == 71 && buf[4] == 13 && buf[5] == 10 && buf[6] == 26 && buf[7] == 10 && buf[12] == 73 && buf[13] == 72 && buf[14] == 68 && buf[15] == 82);
        }

        /// <summary>
        /// Check Png file with header data.
        /// </summary>
        /// <param name="stream"> the image file stream to check. </param>
        /// <returns></returns>
        private static bool CheckPngSize(FileStream stream)
        {
            // Rereads from the start, so this only confirms the first 24 bytes can be read again;
            // it does not inspect width or height.
            stream.Seek(0, SeekOrigin.Begin);
            byte[] rsp = new byte[24];
            int bRead = stream.Read(rsp, 0, rsp.Length);

            if (bRead < 24)
            {
                FSLogger.DebugC("GetImageSize, len = %d1", bRead);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Check Jpeg file with header data.
        /// </summary>
        /// <param name="buf"> head data of image file </param>
        /// <returns></returns>
        private static bool IsJpegHeader(byte[] buf)
        {
            return (buf[0] == 0xff && buf[1] == 0xd8 && buf[2] == 0xff);
        }

        /// <summary>
        /// Check Jpeg size with file stream.
        /// </summary>
        /// <param name="stream"> the image file stream to check. </param>
        /// <returns></returns>
        private static bool CheckJpegSize(FileStream stream)
        {
            // Skips the two byte SOI marker so the loop starts at the first segment marker.
            stream.Seek(2, SeekOrigin.Begin);
            bool isFound = false;
            int bRead = 0;
            byte[] rsp = new byte[10];

            bRead = stream.Read(rsp, 0, rsp.Length);
            while (bRead > 0)
            {
                if (rsp[0] != 0xff)
                    break;
                // Segment length is big endian and counts its own two length bytes, e.g. bytes
                // 0x00 0x10 give 16.
                int len = (rsp[2] << 8) | rsp[3];

                switch (rsp[1])
                {
                    // Start of frame markers, excluding C4, C8 and CC, which are not frames;
                    // finding one means the image declares its dimensions.
                    case 0xc0:
                    case 0xc1:
                    case 0xc2:
                    case 0xc3:
                    case 0xc5:
                    case 0xc6:
                    case 0xc7:
                    case 0xc9:
                    case 0xca:
                    case 0xcb:
                    case 0xcd:
                    case 0xce:
                    case 0xcf:
                        isFound = true;
                        break;

                    case 0xE1:
                        // EXIF FILE DCF
                        break;

                    case 0xC4:
                        // Huffman 
                        break;

                    case 0xC8:
                        break;

                    case 0xCC:
                        break;
                }
                // Moves from the end of the 10 bytes just read to the next marker: back bRead,
                // forward 2 marker bytes plus len, e.g. len 16 and bRead 10 seeks forward 8.
                stream.Seek(len - bRead + 2, SeekOrigin.Current);
                bRead = stream.Read(rsp, 0, rsp.Length);
            }
            return isFound;
        }

        private static bool IsSvgHeader(String path)
        {
            XDocument doc = XDocument.Load(path);
            IEnumerable<XElement> elements = doc.Elements();
            String viewbox = null;
            foreach (XElement element in elements)
            {
                // Throws if a root element has no viewBox attribute; the exception is caught by
                // the caller, which then rejects the file.
                viewbox = element.Attribute("viewBox").Value;
            }
            
            // An SVG counts as valid only when its root carries a non-empty viewBox.
            return !String.IsNullOrEmpty(viewbox);
        }
    }
}
