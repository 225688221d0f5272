namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// How a <see cref="Layout"/> places its children: in a column (Vertical), in a row
    /// (Horizontal), on top of each other (Frame), in the cells of a grid (Table), or where each
    /// child's position puts it (Absolute). The other names are the same under the names callers
    /// use.
    /// </summary>
    public enum LayoutTypes
    {
        Absolute,
        Vertical,
        Horizontal,
        Frame,
        Table,

        None = Absolute,
        AbsoluteLayout = Absolute,
        LayoutAbsolute = Absolute,
        Relative = Absolute,
        RelativeLayout = Absolute,
        LayoutRelative = Absolute,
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
        HBoxLayout = Horizontal,
        VBoxLayout = Vertical,
        BOX = Vertical,
        GridLayout = Horizontal,
        // Names the account app (100 and its modules) uses.
        Box = Vertical,
        BoxLayout = Vertical,
        HeightLinearLayout = Vertical,
        Flux = Frame,
        LAYOUT_STACK = Frame,
        OverLayLayout = Frame,
        // Names the MyContents part (099) uses.
        AverageMargin = Absolute,
        DEFAULT = Absolute,
        Stack = Frame,
        LayoutFlow = Horizontal,
        LINEAR = Horizontal,
        FIXED_HBOX = Horizontal,
        SIMPLE_VBOX = Vertical,
        HORIZONTAL_LEFT_TO_RIGHT = Horizontal,
        LAYOUT_HORIZONTAL = Horizontal,
        LAYOUT_VERTICAL = Vertical,
        LAYOUT_TYPE_LINEAR_HORIZONTAL = Horizontal,
        LAYOUT_TYPE_LINEAR_VERTICAL = Vertical,
        LAYOUT_LINEAR = Vertical,
        LAYOUT_LINEAR_LAYOUT = Vertical,
        LAYOUT_LINEAR_LAYOUT_STRETCHED = Vertical,
        LAYOUT_LINEAR_LAYOUT_LEFT_RIGHT = Horizontal,
        // Names the voice assistant setup app (073) uses.
        Linear_Horizontal = Horizontal,
        Linear_Vertical = Vertical,
        Horizon = Horizontal,
        // Names the ambient walkthrough (152) uses.
        FIT_CHILD_VERTICAL = Vertical,
        FIT_CHILD_HORIZONTAL = Horizontal,
        COLLAGE_RELATIVE = Absolute,
        // Name the visual controller (212) uses: children on top of each other.
        OVERLAY = Frame,
        // Names the camera launcher (003) uses.
        ABSOLUTE = Absolute,
        FREE_BOX = Absolute,
        Fixed = Absolute,
        HLAYOUT = Horizontal,
        HORIZONTAL_BOX = Horizontal,
        List = Horizontal,
        // Names the IoT app (071) uses.
        Hbox = Horizontal,
        HBox = Horizontal,
        // Name the calibration app (032) uses.
        HorizontalFlow = Horizontal,
        // Names the IoT apps (071, 087) use.
        FRAME = Frame,
        FlexHorizontal = Horizontal,
        FlexVertical = Vertical,
        FlexibleLayout = Horizontal,
        Grid = Table,
        HStack = Horizontal,
        LINEAR_BOX_LAYOUT = Vertical,
        LinearLayout_Vertical = Vertical,
        Liner = Horizontal,
        MaskLayout = Frame,
        OVERLAP = Frame,
        TableView_1x1 = Table,
        Type1 = Horizontal,
        Unknown = Absolute,
        Vbox = Vertical,
        XYLayout = Absolute,
        // Names the IR partial app (128) uses.
        BaseLayout = Horizontal,
        Normal = Absolute,
        // The name the digital butler plug-in (046) uses.
        RELATIVE = Absolute,
        // Names the multi-view setup app (102) uses: the picture-in-picture preview lays its
        // screens over each other, a zone frame centres its picture.
        Overlay = Frame,
        LayoutStack = Frame,
        LAYOUT_FLEX = Frame,
        LAYOUT_ABSOLUTE = Absolute,
        Basic = Absolute,
        // Names the view plug-ins (061, 113) use.
        VBox = Vertical,
        VBOX = Vertical,
        HBOX = Horizontal,
        StaticLayout = Absolute,
        FIXED = Absolute,
        LayoutFree = Absolute,
        LayoutLinearVertical = Vertical,
        Stacked = Frame,
        VERTICAL_ORIENTATION = Vertical,
        HORIZONTAL_ORIENTATION = Horizontal,
        FLOW_VERTICAL = Vertical,
        FLOW_HORIZONTAL = Horizontal,
        FixedGridLayout = Absolute,
        Resizable = Absolute,
        Boundary = Frame,
        V = Vertical,
        H = Horizontal,
        VLayout = Vertical,
        // Names the contents browser plug-in (121) uses.
        LAYOUT_CIRCULAR = Frame,
        LAYOUT_FLEX_V = Vertical,
        // Name the remote guide app (160) uses: children at their own positions.
        Xy = Absolute
    }
}
