namespace MSView.Models.MVLayout
{
    /// <summary>
    /// Screen slots 1 to 5; Invalid sits at 0, so the slot numbers line up with ScreenType.
    /// </summary>
    public enum ScreenInfo
    {
        Invalid,
        ScreenInfo1,
        ScreenInfo2,
        ScreenInfo3,
        ScreenInfo4,
        ScreenInfo5
    }

    /// <summary>
    /// Explicit values make each member equal its screen count, so casting the number of screens to
    /// this type gives the member.
    /// </summary>
    public enum ScreenType
    {
        Invalid = 0,
        Screen1 = 1,
        Screen2 = 2,
        Screen3 = 3,
        Screen4 = 4,
        Screen5 = 5,
        // Further values MSView's files use, each its own.
        BottomLeftScreen3 = 6,
        BottomRightScreen3 = 7,
        DOUBLE_OUTER_POP = 8,
        TRIPLE_OUTER_POP = 9,
        QUADRUPLE_OUTER_POP = 10,
    }

    /// <summary>
    /// Size steps in ascending order; ScreenSizeAction lists the same steps as targets.
    /// </summary>
    public enum ScreenSizeType
    {
        Invalid,
        Small,
        MediumSmall,
        Medium,
        MediumLarge,
        Large
    }

    public enum ScreenRotationType
    {
        Invalid,
        Landscape,
        Portrait
    }

    /// <summary>
    /// None means nothing is maximized, and Default is a separate member of its own.
    /// </summary>
    public enum MaximizationType
    {
        None,
        Screen1,
        Screen2,
        Default
    }

    public enum UltraWidePositionType
    {
        Invalid,
        Top,
        Middle,
        Bottom,
    }

    public enum Column
    {
        Left,
        Right,
        // The first column is the left one.
        First = Left,
    }

    public enum ChangeScreenPositionAction
    {
        ToTop,
        ToBottom,
    }

    /// <summary>
    /// Each per-screen group lists screens 1 to 5 in order, and the size entries follow the
    /// ScreenSizeType order, so code that indexes by offset depends on this order; inserting a
    /// member shifts every later value. MAX must stay last.
    /// </summary>
    public enum LayoutChangeAction
    {
        Invalid,
        Device_Rotate,
        Screen_Switch,
        Column_Switch,
        Screen1_ToSmall,
        Screen1_ToMediumSmall,
        Screen1_ToMedium,
        Screen1_ToMediumLarge,
        Screen1_ToLarge,
        Screen2_ToSmall,
        Screen2_ToMediumSmall,
        Screen2_ToMedium,
        Screen2_ToMediumLarge,
        Screen2_ToLarge,
        Screen3_ToSmall,
        Screen3_ToMediumSmall,
        Screen3_ToMedium,
        Screen3_ToMediumLarge,
        Screen3_ToLarge,
        Screen4_ToSmall,
        Screen4_ToMediumSmall,
        Screen4_ToMedium,
        Screen4_ToMediumLarge,
        Screen4_ToLarge,
        Screen5_ToSmall,
        Screen5_ToMediumSmall,
        Screen5_ToMedium,
        Screen5_ToMediumLarge,
        Screen5_ToLarge,
        /// <summary>
        /// Rotate, Switch, ToControl and Remove have one entry per screen for all five screens.
        /// </summary>
        Screen1_Rotate,
        Screen2_Rotate,
        Screen3_Rotate,
        Screen4_Rotate,
        Screen5_Rotate,
        Screen1_Switch,
        Screen2_Switch,
        Screen3_Switch,
        Screen4_Switch,
        Screen5_Switch,
        ToEven,
        /// <summary>
        /// ToPIP exists only for screens 1 and 2.
        /// </summary>
        Screen1_ToPIP,
        Screen2_ToPIP,
        Screen1_ToControl,
        Screen2_ToControl,
        Screen3_ToControl,
        Screen4_ToControl,
        Screen5_ToControl,
        LandScapeScreen_Add,
        PortraitScreen_Add,
        Screen1_Remove,
        Screen2_Remove,
        Screen3_Remove,
        Screen4_Remove,
        Screen5_Remove,
        /// <summary>
        /// These directional and corner actions do not name a screen.
        /// </summary>
        Right,
        Left,
        Up,
        Down,
        Return,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        ToTop,
        ToMiddle,
        ToBottom,
        ToPAP,
        /// <summary>
        /// ToTop and ToBottom entries exist only for screens 1 to 3.
        /// </summary>
        Screen1_ToTop,
        Screen2_ToTop,
        Screen3_ToTop,
        Screen1_ToBottom,
        Screen2_ToBottom,
        Screen3_ToBottom,
        MAX,
        // Further values MSView's files use, each its own.
        Screen1_PIP_TL,
        Screen2_PIP_TL,
    }

    /// <summary>
    /// Enum type of changing animation item (for UltraWide Device)
    /// </summary>
    public enum LayoutChangeAnimationType
    {
        Invalid,
        SizeChange,
        PositionChange,
        PIPToggle
    }

    /// <summary>
    /// Normal is the default mode.
    /// </summary>
    public enum LayoutMode
    {
        Normal,
        PIP,
        Control,
        UltraWide,
        // Further values MSView's files use, each its own.
        DualView = 4,
    }

    /// <summary>
    /// A PIP that is either normal or reversed; None means no PIP.
    /// </summary>
    public enum PIPType
    {
        None,
        Normal,
        Reverse
    }

    /// <summary>
    /// Corner for the PIP window; None means no corner is set.
    /// </summary>
    public enum PIPPositionType
    {
        None,
        TopLeft,
        BottomLeft,
        BottomRight,
        TopRight
    }

    /// <summary>
    /// Enum type of layout size
    /// </summary>
    public enum LayoutSizeType
    {
        /// <summary>
        /// Invalid
        /// </summary>
        Invalid,
        /// <summary>
        /// 0:4 (1 full)
        /// </summary>
        DEFAULT,
        /// <summary>
        /// 1:3 Large : Small (large screen first)
        /// </summary>
        LS,
        /// <summary>
        /// 1:3 Small : Large (Small screen first)
        /// </summary>
        SL,
        /// <summary>
        /// 2:2 Half : Half
        /// </summary>
        EVEN,
        /// <summary>
        /// 3:1 (1 bigger)
        /// </summary>
        ONEBIG,
        /// <summary>
        /// 0:4 (1 full), Arrangement is reversed.
        /// </summary>
        DEFAULT_REVERSE,
        /// <summary>
        /// 2:2 Half : Half, Arrangement is reversed.
        /// </summary>
        EVEN_REVERSE,
        /// <summary>
        /// 3:1 (1 bigger), Arrangement is reversed.
        /// </summary>
        ONEBIG_REVERSE
    }

    /// <summary>
    /// #3 section
    /// 1 - 3 : MV Layout Screens [Type: MVLayoutScreenType]
    /// </summary>
    public enum MVLayoutFocus
    {
        /// <summary>
        /// Invalid
        /// </summary>
        Invalid,
        /// <summary>
        /// Screen1, Type: MVLayoutScreenType
        /// </summary>
        Screen1,
        /// <summary>
        /// Screen2, Type: MVLayoutScreenType
        /// </summary>
        Screen2,
        /// <summary>
        /// Screen3, Type: MVLayoutScreenType
        /// </summary>
        Screen3,
        /// <summary>
        /// Screen4, Type: MVLayoutScreenType
        /// </summary>
        Screen4,
        /// <summary>
        /// Screen5, Type: MVLayoutScreenType
        /// </summary>
        Screen5,

        /// <summary>
        /// The add-view button takes focus after the five screens.
        /// </summary>
        AddViewButton
    }

    /// <summary>
    /// Action Type in MV Layout
    /// </summary>
    public enum MVLayoutFocusChangeEvent
    {
        /// <summary>
        /// Up Action is occurred.
        /// </summary>
        Up,
        /// <summary>
        /// Down Action is occurred.
        /// </summary>
        Down,
        /// <summary>
        /// Left Action is occurred.
        /// </summary>
        Left,
        /// <summary>
        /// Right Action is occurred.
        /// </summary>
        Right
    }

    /// <summary>
    /// SameLayout means the request worked but left the layout unchanged.
    /// </summary>
    public enum ChangeLayoutResult
    {
        Fail,
        SameLayout,
        Success
    }

    public enum DeviceRotationType
    {
        Invalid,
        Landscape,
        Portrait
    }

    /// <summary>
    /// Links a screen slot to its virtual screen ID, name, top app and resource ID.
    /// </summary>
    public interface IMVScreenViewVSModel
    {
        ScreenInfo ScreenInfo { get; }
        int VSID { get; }
        Controls.Screen.EnumVSName VSName { get; }
        string TopAppId { get; }
        int ResourceId { get; }

        void UpdateScreenInfo(ScreenInfo screenInfo);
        void UpdateResourceId(int rscID);
    }
}
