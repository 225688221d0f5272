using MSView.Models.MVLayout;

namespace MSView.Common
{
    /// <summary>Sizes of the screens of a layout.</summary>
    internal static class ResolutionUtil
    {
        /// <summary>True when the screen fills the window (its size in units is the window's).</summary>
        public static bool IsFullScreenSize(MVScreenInfoJson screen)
        {
            return screen?.size != null && screen.size.Width >= ResolutionConfig.MaximumUnitWidth && screen.size.Height >= ResolutionConfig.MaximumUnitHeight;
        }
    }
}
