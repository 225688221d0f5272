// Stand-in for the UI toolkit's enumerations that views, text and images take.
namespace Tizen.NUI
{
    public enum ResizePolicyType
    {
        Fixed,
        UseNaturalSize,
        FillToParent,
        SizeRelativeToParent,
        SizeFixedOffsetFromParent,
        FitToChildren,
        DimensionDependency,
        UseAssignedSize,
    }

    public enum HorizontalAlignment
    {
        Begin,
        Center,
        End,
    }

    public enum VerticalAlignment
    {
        Top,
        Center,
        Bottom,
    }

    public enum HorizontalAlignmentType
    {
        Left,
        Center,
        Right,
        Begin = Left,
    }

    public enum VerticalAlignmentType
    {
        Top,
        Center,
        Bottom,
    }

    public enum ClippingModeType
    {
        Disabled,
        ClipChildren,
        ClipToBoundingBox,
        // The name the lifestyle plug-in (113) uses.
        ConstrainChildren = ClipChildren
    }

    public enum PointStateType
    {
        Started = 0,
        Down = Started,
        Finished = 1,
        Up = Finished,
        Motion = 2,
        Leave = 3,
        Stationary = 4,
        Interrupted = 5,
    }

    /// <summary>
    /// Only three formats are listed, so RGB888 and RGBA8888 have other numbers than in the
    /// toolkit, which lists many formats before them.
    /// </summary>
    public enum PixelFormat
    {
        INVALID,
        RGB888,
        RGBA8888,
    }
}
