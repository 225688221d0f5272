namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Where a layout puts its children inside its padding: the horizontal part (left, centre,
    /// right) and the vertical part (top, middle, bottom); Fill stretches them across the layout.
    /// A name with one side (Left, Bottom ...) keeps the other side at its start.
    /// </summary>
    public enum Aligns
    {
        TopLeft,
        TopCenter,
        TopRight,
        CenterLeft,
        Center,
        CenterRight,
        BottomLeft,
        BottomCenter,
        BottomRight,
        Fill,

        Left = TopLeft,
        Top = TopLeft,
        Right = TopRight,
        Bottom = BottomLeft,
        MiddleLeft = CenterLeft,
        MiddleCenter = Center,
        MiddleRight = CenterRight,
        CENTER = Center,
        Middle = Center,
        CenterHorizontal = TopCenter,
        HorizontalCenter = TopCenter,
        HCenter = TopCenter,
        VerticalCenter = CenterLeft,
        CenterVertical = CenterLeft,
        VCenter = CenterLeft,
    }
}
