namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// How a <see cref="Layout"/> places its children: in a column (Vertical), in a row
    /// (Horizontal), on top of each other (Frame), or where each child's position puts it
    /// (Absolute). The other names are the same four under the names callers use.
    /// </summary>
    public enum LayoutTypes
    {
        Absolute,
        Vertical,
        Horizontal,
        Frame,

        None = Absolute,
        AbsoluteLayout = Absolute,
        LayoutAbsolute = Absolute,
        Relative = Absolute,
        RelativeLayout = Absolute,
        VERTICAL = Vertical,
        LinearVertical = Vertical,
        VerticalLayout = Vertical,
        VerticalBox = Vertical,
        FlexV = Vertical,
        LayoutVertical = Vertical,
        HORIZONTAL = Horizontal,
        Linear = Horizontal,
        LinearLayout = Horizontal,
        LayoutLinear = Horizontal,
        LinearHorizontal = Horizontal,
        HorizontalLayout = Horizontal,
        HorizontalBox = Horizontal,
        FlexH = Horizontal,
        Flex = Horizontal,
        LayoutHorizontal = Horizontal,
        LayoutFrame = Frame,
        FrameLayout = Frame,
    }
}
