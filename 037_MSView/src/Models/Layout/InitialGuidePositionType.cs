/*
 * Initial guide placements inside or outside a screen or PIP, at top or bottom; NotDefine is zero.
 */
namespace MSView.Models.Layout
{
    public enum InitialGuidePositionType
    {
        NotDefine,
        InsideBottomLeft,
        InsideBottomRight,
        InSideBottomCenter,
        OutSideTopLeft,
        OutSideTopRight,
        OutSideBottomLeft,
        OutSideBottomRight,
        OutSideBottomCenter,
        InSidePIPTopCenter,
        InSidePIPBottomCenter
    }
}
