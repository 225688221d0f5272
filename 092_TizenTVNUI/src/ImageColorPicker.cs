using System;
using System.Runtime.InteropServices;
using Tizen.NUI;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// The colour that stands for an image (Interop.ImageColorPick): the native picker answers with
    /// the colour's four components (red, green, blue, alpha, 0 to 1); no answer is transparent
    /// black.
    /// </summary>
    public class ImageColorPicker
    {
        public static ImageColorPicker Instance { get; } = new ImageColorPicker();

        public Color GetImageColorPick(string imagePath)
        {
            IntPtr value = Interop.ImageColorPick.GetColorPickValueSync(imagePath);
            if (value == IntPtr.Zero)
            {
                return new Color(0, 0, 0, 0);
            }
            float[] rgba = new float[4];
            Marshal.Copy(value, rgba, 0, 4);
            return new Color(rgba[0], rgba[1], rgba[2], rgba[3]);
        }
    }
}
