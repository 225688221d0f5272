using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    public partial class UnitPosition
    {
        /// <summary>A position in pixels (e.g. a list item's screen position) as units.</summary>
        public static implicit operator UnitPosition(Vector2 pixels)
        {
            return pixels == null ? null : new UnitPosition(DisplayMetrics.Instance.PixelToUnit(pixels.X), DisplayMetrics.Instance.PixelToUnit(pixels.Y));
        }
    }
}
