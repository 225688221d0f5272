/*
 * Menu placements inside a screen, or around a large or small PIP.
 */
namespace MSView.Models.Layout
{
    public enum MenuPositionType
    {
        NotDefine,
        InsideBottom,
        InsideTop,
        InsidePIPLargeTop,
        InsidePIPLargeBottom,
        OutsidePIPSmallTop,
        OutsidePIPSmallBottom
    }
}
