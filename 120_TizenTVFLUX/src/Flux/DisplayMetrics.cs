using System;
using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    /// <summary>
    /// Converts FLUX units to pixels and back. The window's long side is 240 units, so one unit is
    /// that side / 240 pixels: 8 px on a 1920x1080 window, 16 px on 3840x2160.
    /// </summary>
    public partial class DisplayMetrics
    {
        /// <summary>Units across the window's long side.</summary>
        public const int WindowUnitWidth = 240;

        static DisplayMetrics instance;

        DisplayMetrics()
        {
        }

        public static DisplayMetrics Instance => instance ??= new DisplayMetrics();

        /// <summary>Pixels in one unit, from the window's current size.</summary>
        public float PixelPerUnit
        {
            get
            {
                var size = Window.Instance.WindowSize;
                int longSide = Math.Max(size.Width, size.Height);
                return longSide <= 0 ? 8f : longSide / (float)WindowUnitWidth;
            }
        }

        public int UnitToPixel(int unit) => (int)Math.Round(unit * PixelPerUnit);

        public float UnitToPixel(float unit) => unit * PixelPerUnit;

        public int PixelToUnit(int pixel) => (int)Math.Round(pixel / PixelPerUnit);

        public int PixelToUnit(float pixel) => (int)Math.Round(pixel / PixelPerUnit);
    }
}
