using global::System;
using global::System.Runtime.InteropServices;
using OpenCvSharp;

namespace Tizen.TV.System.EzblendingControl
{
    /// <summary>
    /// Reads 8-bit pixels of a Mat into a managed array, as the capture code asks for them.
    /// </summary>
    internal static class MatExtensions
    {
        /// <summary>
        /// Copies the pixels from (row, col) on, row by row, until data is full.
        /// </summary>
        internal static void GetArray(this Mat mat, int row, int col, byte[,] data)
        {
            using (Mat continuous = mat.IsContinuous() ? null : mat.Clone())
            {
                Mat source = continuous ?? mat;
                byte[] pixels = new byte[data.Length];
                Marshal.Copy(source.Ptr(row, col), pixels, 0, pixels.Length);
                Buffer.BlockCopy(pixels, 0, data, 0, pixels.Length);
            }
        }
    }
}
