using Tizen.NUI;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// How far past its own area an NList still shows its items (so a focused, grown or morphing
    /// item is not cut): "Fixed" expands the clip by ClippingUnitArea (units) on each side.
    /// </summary>
    public class ClippingArea
    {
        public string ExpandingType { get; set; } = "Fixed";

        public Extents ClippingUnitArea { get; set; } = new Extents(0, 0, 0, 0);

        /// <summary>Sizes the clip root to the list plus the expansion and keeps the view area where the list is.</summary>
        internal void UpdateClippingArea(ComponentBase list, ComponentBase clipRoot, ComponentBase viewArea)
        {
            if (list == null || clipRoot == null || viewArea == null)
            {
                return;
            }
            var area = ClippingUnitArea ?? new Extents(0, 0, 0, 0);
            int start = DisplayMetrics.Instance.UnitToPixel(area.Start);
            int end = DisplayMetrics.Instance.UnitToPixel(area.End);
            int top = DisplayMetrics.Instance.UnitToPixel(area.Top);
            int bottom = DisplayMetrics.Instance.UnitToPixel(area.Bottom);

            clipRoot.ClippingMode = ClippingModeType.ClipChildren;
            clipRoot.PositionX = -start;
            clipRoot.PositionY = -top;
            clipRoot.SizeWidth = list.SizeWidth + start + end;
            clipRoot.SizeHeight = list.SizeHeight + top + bottom;
            viewArea.PositionX = start;
            viewArea.PositionY = top;
        }
    }
}
