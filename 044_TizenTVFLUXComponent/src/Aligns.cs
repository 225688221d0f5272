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
        TOP = Top,
        MIDDLE = Middle,
        BOTTOM = Bottom,
        // Names the MyContents part (099) uses.
        ALIGN_BOTTOM = Bottom,
        ALIGN_CENTER = Center,
        ALIGN_CENTER_HORIZONTAL = TopCenter,
        AlignCenter = Center,
        AlignCenterLeft = CenterLeft,
        AlignRight = Right,
        // The contents browser widget's (112) name: a layout param's default align.
        Default = TopLeft,
        // The lifestyle widget's (138) name for a view laid behind the others over the whole layout.
        Background = Fill,
        BOTTOM_RIGHT = BottomRight,
        CenterCenter = Center,
        HORIZONTAL_CENTER = TopCenter,
        LEFT = Left,
        MidCenter = Center,
        MidRight = CenterRight,
        TOP_CENTER = TopCenter,
        VCENTER = CenterLeft,
        // Names the account app (100 and its modules) uses.
        BELOW_LEFT = BottomLeft,
        BottomFill = Fill,
        // Names the voice assistant setup app (073) uses.
        CENTER_VERTICAL = CenterLeft,
        BOTTOM_CENTER = BottomCenter,
        Start = TopLeft,
        // Names the ambient walkthrough (152) uses.
        RIGHT = Right,
        ContentsAlignCenter = Center,
        // Name the visual controller (212) uses.
        FILL = Fill,
        // Names the camera launcher (003) uses.
        MIDDLE_CENTER = Center,
        TOP_RIGHT = TopRight,
        // Names the voice music player (068) uses.
        VCenterRight = CenterRight,
        CenterHorizontally = TopCenter,
        // Names the IoT app (071) uses.
        AllBase = TopLeft,
        AlignTopRight = TopRight,
        // Names the IoT apps (071, 087) use.
        CENTER_VERTICAL_LEFT = CenterLeft,
        CenterBottom = BottomCenter,
        CenterTop = TopCenter,
        HeaderCenter = Center,
        TL = TopLeft,
        // Names the IR partial app (128) uses.
        FROM_RIGHT_EDGE = CenterRight,
        VerticalFill = Fill,
        // Names the multi-view setup app (102) uses.
        RIGHT_TOP = TopRight,
        VerticalAndHorizontalCenter = Center,
        CENTER_HORIZONTAL = TopCenter,
        BOTTOM_HORIZONTAL = BottomCenter,
        // Names the view plug-ins (061, 113) use.
        RightBottom = BottomRight,
        RowCenter = Center,
        TOP_LEFT = TopLeft,
        BOTTOM_LEFT = BottomLeft,
        TopBegin = TopLeft,
        CenterVBottomH = BottomCenter,
        // Names the lifestyle plug-in (113) uses.
        CenterVCenterH = Center,
        TopVCenterH = TopCenter,
        // Names the remote guide app (160) uses.
        RightCenter = CenterRight,
        VerticalCenterLeft = CenterLeft,
        // Names the PC-on-screen plug-in (210) uses (Forward: the start side).
        CENTER_V = CenterLeft,
        HORIZENTAL_CENTER = TopCenter,
        VERTICAL_CENTER = CenterLeft,
        MidForward = CenterLeft,
        CenterForward = TopCenter,
        // names the art UI (067) uses
        BOTTOMMIDDLE,
        Begin,
        BottomEdge,
        CenterMiddle,
        CenterStart,
        HCenterVertical,
        LAYOUT_CENTER,
        ParentCenterHorizontal,
        TOPMIDDLE,
        TopEdge,
        // The names the multi-view plug-in (037) uses.
        BL = BottomLeft,
        BR = BottomRight,
        BaseLine = BottomLeft,
        CENTER_LEFT = CenterLeft,
        CENTER_RIGHT = CenterRight,
        CenterBegin = CenterLeft,
        Full = Fill,
        HL = TopLeft,
        HR = TopRight,
        // Names the Edenview plug-in (116) uses.
        South = BottomCenter,
        HORIZONTAL_CENTER_VERTICAL_BOTTOM = BottomCenter,
        END_BOTTOM = BottomRight,
    }
}
