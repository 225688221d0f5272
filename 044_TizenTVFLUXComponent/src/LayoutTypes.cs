namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// How a <see cref="Layout"/> places its children: in a column (Vertical), in a row
    /// (Horizontal), on top of each other (Frame), in the cells of a grid (Table), or where each
    /// child's position puts it (Absolute, Relative; unless its Rearrange is Horizontal: then its
    /// children run in a row; a Relative layout's run in a column when its Rearrange is Vertical
    /// or, setting none, it sits in a Relative layout that does so). The other names are the same
    /// under the names callers use.
    /// </summary>
    public enum LayoutTypes
    {
        Absolute,
        Vertical,
        Horizontal,
        Frame,
        Table,
        Relative,

        None = Absolute,
        // The name the PC-on-screen presentation (045) uses.
        FrameLayoutType = Frame,
        AbsoluteLayout = Absolute,
        LayoutAbsolute = Absolute,
        RelativeLayout = Relative,
        LayoutRelative = Relative,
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
        // The contents browser widget's (112) name.
        NullLayout = Absolute,
        // The lifestyle widget's (138) name for a box of two columns.
        LayoutBox = Horizontal,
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
        RELATIVE = Relative,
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
        // A flow: children in rows that wrap downwards (113's banner puts its halves side by side
        // in a FLOW_VERTICAL layout and a title over its text in a FLOW_HORIZONTAL one).
        FLOW_VERTICAL = Horizontal,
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
        Xy = Absolute,
        // Names the PC-on-screen plug-in (210) uses.
        LINEAR_VERTICAL = Vertical,
        LINEAR_HORIZONTAL = Horizontal,
        LAYOUT_TYPE_VERTICAL_FLOW = Vertical,
        LAYOUT_TYPE_HORIZONTAL_FLOW = Horizontal,
        LAYOUT_TYPE_ABSOLUTE = Absolute,
        // names the art UI (067) uses
        Absolut,
        Column,
        DirectionHorizontal,
        EmptyLayout,
        FillToParent,
        FlexLayout,
        Flow,
        Free,
        GridView,
        HLinear,
        HorizontalArrayFixSize,
        Layout,
        Layout_None,
        Manual,
        Round,
        Row,
        VLinear,
        VerticalArrayAutoSize,
        VerticalArrayFixSize,
        // Names the Edenview page plug-in (036) uses.
        LAYOUT_TABLE = Table,
        LayoutNone = Absolute,
        VerticalLinear,
        // The names the multi-view plug-in (037) uses.
        DefaultLayout = Absolute,
        FlexboxLayout = Horizontal,
        INACTIVE = Absolute,
        LINEARVIEW_VERTICAL = Vertical,
        LayoutRelativeLayout = Relative,
        ListLayout = Vertical,
        NONE = Absolute,
        NORMAL = Absolute,
        Simple = Absolute,
        // The name the wizard (204) uses: children on top of each other at the Align point.
        CenterLayout = Frame,
        // Names the Edenview plug-in (116) uses: a box of one column / children at their Align point.
        LAYOUT_BOX_VERTICAL = Vertical,
        LAYOUTTYPE_DUMMY = Frame,
        LayoutCenter = Frame,
        FLEX_LAYOUT = Frame,
        AnchorLayout = Frame,
        // Names the Edenview home (034) uses.
        FLEX_H = Horizontal,
        FLEX_V = Vertical,
        FREE = Absolute,
    }
}
