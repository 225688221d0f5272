/*
 * Carries metadata for one image found on USB storage. The descriptive fields are fixed at
 * construction, and the thumbnail buffer pointer and its size are set afterwards.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class UsbContent
    {
        public string ImagePath { get; }
        public string PhotoDate { get; }
        public string FileName { get; }
        public string FileType { get; }
        public string FileSize { get; }
        public uint Width { get; }
        public uint Height { get; }

        /// <summary>
        /// Stays zero, and ThumbnailBuffer stays IntPtr.Zero, until a caller assigns them.
        /// </summary>
        public int ThumbnailBufferSize { get; set; }
        public IntPtr ThumbnailBuffer { get; set; }

        public UsbContent(string imagePath, string photoDate, string fileName, string fileType, string fileSize, uint width, uint height)
        {
            ImagePath = imagePath;
            PhotoDate = photoDate;
            FileName = fileName;
            FileType = fileType;
            FileSize = fileSize;
            Width = width;
            Height = height;
        }
    }
}
