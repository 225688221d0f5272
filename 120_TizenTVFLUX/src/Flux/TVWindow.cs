using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    /// <summary>FLUX helpers on the TV window.</summary>
    public static partial class TVWindow
    {
        /// <summary>The window's size in units (240x135 on a 16:9 landscape window).</summary>
        public static UnitSize GetWindowUnitSize(Window window)
        {
            var size = (window ?? Window.Instance).WindowSize;
            var metrics = DisplayMetrics.Instance;
            return new UnitSize(metrics.PixelToUnit(size.Width), metrics.PixelToUnit(size.Height));
        }
    }
}
