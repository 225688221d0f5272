using System;
using System.Runtime.InteropServices;
namespace CSAccount.Common_Util.Widget
{
    //import system function
    internal static class Interop
    {
        /// <summary>
        /// Thin bindings to native C library calls.
        /// </summary>
        internal static class CAPI
        {
            /// <summary>
            /// setenv returns 0 on success and -1 on failure; overwrite set to false leaves an
            /// existing variable unchanged.
            /// </summary>
            [DllImport("libc", EntryPoint = "setenv", CharSet = CharSet.Ansi)]
            public static extern Int32 setenv(string name, string value, bool overwrite);
        }
    }

    /// <summary> custom styleType for ssoEventHandler of slide focus change event</summary>
    public enum SelectType
    {
        /// <summary>
        /// Values are explicit from zero so that Select is always 1.
        /// </summary>
        Check = 0,
        Select
    };
    /// <summary> delegate method to call when specific key is clicked</summary>
    public delegate void HandleExtendKeyAction(string key);
    /// <summary> delegate method to call when user input pin</summary>
    public delegate bool CheckPinInput(string pinCode);
    /// <summary> delegate method to call to get the pincode check count</summary>
    public delegate int GetPinCodeCheckCount();
    /// <summary>
    /// class SSOResize Policy
    /// </summary>
    public enum SSOResizePolicy
    {
        // Each value is the FLUX ResizePolicyTypes value it stands for: the widgets hand it to
        // FLUX layout parameters as that number.
        /// <summary>it was none. No action was taken.</summary>
        None = (int)Tizen.TV.FLUX.Component.ResizePolicyTypes.Fixed,
        /// <summary>It is fixed property.</summary>
        Fixed = (int)Tizen.TV.FLUX.Component.ResizePolicyTypes.Fixed,
        /// <summary>It is a property reserved by a request from another organization.</summary>
        Reserved = (int)Tizen.TV.FLUX.Component.ResizePolicyTypes.Reserved,
        /// <summary>It is a property that is shared with others.</summary>
        Shared = (int)Tizen.TV.FLUX.Component.ResizePolicyTypes.Shared,
        /// <summary>It is a property that is wrapped to a parent class.</summary>
        MatchParent = (int)Tizen.TV.FLUX.Component.ResizePolicyTypes.FillToParent,
        /// <summary>It is a property that is enclosed by latent class.</summary>
        Wrap = (int)Tizen.TV.FLUX.Component.ResizePolicyTypes.FitToChildren,
        UseNaturalSize = (int)Tizen.TV.FLUX.Component.ResizePolicyTypes.UseNaturalSize,
        SizeRelativeToParent = (int)Tizen.TV.FLUX.Component.ResizePolicyTypes.SizeRelativeToParent,

        // The same policies under the other names the account app uses.
        AddToSelf = Wrap,
        AllShrink = Wrap,
        Auto = UseNaturalSize,
        FILI = MatchParent,
        FILL_TO_PARENT = MatchParent,
        FIT_TO_CHILDREN = Wrap,
        FIW = Wrap,
        FIXED = Fixed,
        FULL_SIZE = MatchParent,
        FillToParent = MatchParent,
        FitToChild = Wrap,
        FitToParent = MatchParent,
        KEEP_SIZE = Fixed,
        NO_RESIZE = Fixed,
        RESIZE_FILL_CONTENT = MatchParent,
        RESIZE_MATCH_PARENT = MatchParent,
        RESIZE_WRAP_CONTENT = Wrap,
        SSO_RESIZE_BOTH = MatchParent,
        SSO_RESIZE_EMPTY = None,
        SSO_RESIZE_WIDTH = MatchParent,
        SizeFixedOffsetFromParent = MatchParent,
        USE_ACTUAL = Fixed,
        USE_ALL_ALLOCATED_SIZE_DIVIDED = Shared,
        USE_NATURAL_SIZE = UseNaturalSize,
        USE_OWN_SIZE = Fixed,
    }
    /// <summary>
    /// SSO Text cut off type #...# between which represent
    /// </summary>
    public enum SSOTextOverflow
    {
        /// <summary>#Cut by 1 lines.#</summary>
        OverFlow1 = 1,
        /// <summary>#Cut by 2 lines.#</summary>
        OverFlow2,
        /// <summary>#Cut by 3 lines.#</summary>
        OverFlow3,
        /// <summary>#Cut by 4 lines.#</summary>
        OverFlow4,
        /// <summary>#Cut by 5 lines.#</summary>
        OverFlow5,

        // The FLUX text box overflow options (TextBox.OverflowOptions) under the names the account
        // app uses, with the numbers the text box reads.
        Ellipsis = Tizen.TV.FLUX.Component.TextBox.OverflowOptions.Ellipsis,
        Elipsis = Ellipsis,
        TEXT_ELLIPSIS = Ellipsis,
        SplitToNewLine = Tizen.TV.FLUX.Component.TextBox.OverflowOptions.Wrap,
        SSO_ELLIPSIS_WITH_ELLIPSIS_LAST_LINE = Tizen.TV.FLUX.Component.TextBox.OverflowOptions.WrapEllipsis,
    }
    /// <summary>
    /// Sub focus change rule type #...# between which represent
    /// </summary>
    public enum SSORearrangeRules
    {
        /// <summary>#In the compiled Flex layout (or the latest modification), the rule re-arranges the focusable elements within the scope provided by the parent-element.	The user can only interact with the focusable elements placed within this scope. The selected focusable element is the first focusable element in the list. The Parent Deadlock mechanism is also applied.#</summary>
        Off = (int)Tizen.TV.FLUX.Component.RearrangeRules.Off,
        /// <summary>#In the compiled Flex layout (or the latest modification), when the _priorityIndex value is updated, it rearranges the focusable elements of its descendant scopeso that the element contained within the _priorityIndex is set to the first element. The Parent deadlock mechanism is not applied.#</summary>
        On = (int)Tizen.TV.FLUX.Component.RearrangeRules.RearrangeToPrevious,

        // The same values under the other names the account app uses.
        RETURN_CURRENT_IF_SUCCESSED = On,
    }
    /// <summary>
    /// Sub align type #...# between which represent
    /// </summary>
    public enum SSOAlignType
    {
        // Each value is the FLUX Aligns value it stands for: layouts take it as that number.
        none = (int)Tizen.TV.FLUX.Component.Aligns.TopLeft,
        TopLeft = (int)Tizen.TV.FLUX.Component.Aligns.TopLeft,
        TopCenter = (int)Tizen.TV.FLUX.Component.Aligns.TopCenter,
        TopRight = (int)Tizen.TV.FLUX.Component.Aligns.TopRight,
        CenterLeft = (int)Tizen.TV.FLUX.Component.Aligns.CenterLeft,
        Center = (int)Tizen.TV.FLUX.Component.Aligns.Center,
        CenterRight = (int)Tizen.TV.FLUX.Component.Aligns.CenterRight,
        BottomLeft = (int)Tizen.TV.FLUX.Component.Aligns.BottomLeft,
        BottomCenter = (int)Tizen.TV.FLUX.Component.Aligns.BottomCenter,
        BottomRight = (int)Tizen.TV.FLUX.Component.Aligns.BottomRight,

        // The same alignments under the other names the account app uses.
        BaseCenter = Center,
        Bottom = BottomLeft,
        CENTER = Center,
        CenterHorizontal = TopCenter,
        HCenter = TopCenter,
        HCenterLeft = CenterLeft,
        HORIZONTAL_CENTER = TopCenter,
        HORIZONTAL_LEFT = TopLeft,
        LEFT = TopLeft,
        Left = TopLeft,
        MIDDLECENTER = Center,
        MiddleCenter = Center,
        RIGHT = TopRight,
        SSO_ALIGN_CENTER = Center,
        SSO_ALIGN_MIDDLE = Center,
        TOPCENTER = TopCenter,
        Top = TopLeft,
        VCENTER = CenterLeft,
        VCenter = CenterLeft,
        VERTICAL_BOTTOM = BottomLeft,
        VERTICAL_CENTER = CenterLeft,
        VERTICAL_TOP = TopLeft,
        X_AXIS_CENTER = TopCenter,
        Y_AXIS_CENTER = CenterLeft,
    }
    /// <summary>
    /// Padding type
    /// </summary>
    public enum LayoutPadding
    {
        /// <summary>
        /// Values index a four-slot padding array in the order top, bottom, left, right, which
        /// differs from the usual left, right, top, bottom.
        /// </summary>
        Top = 0,
        Bottom = 1,
        Left = 2,
        Right = 3
    }

    /// <summary>
    /// SSO Layout type #...# between which represent
    /// </summary>
    public enum SSOLayoutTypes
    {
        // Each value is the FLUX LayoutTypes value it stands for: SSOLayout hands it to Layout
        // as that number.
        FlexV = (int)Tizen.TV.FLUX.Component.LayoutTypes.Vertical,
        FlexH = (int)Tizen.TV.FLUX.Component.LayoutTypes.Horizontal,
        Linear = (int)Tizen.TV.FLUX.Component.LayoutTypes.Horizontal,
        Frame = (int)Tizen.TV.FLUX.Component.LayoutTypes.Frame,
        Position = (int)Tizen.TV.FLUX.Component.LayoutTypes.Absolute,

        // The same layouts under the other names the account app uses.
        Base = Position,
        Box = FlexV,
        BoxLayout = FlexV,
        FIXED = Position,
        Flex = FlexH,
        Flow = FlexH,
        HORIZONTAL = FlexH,
        Horizontal = FlexH,
        LAYOUT1 = FlexV,
        LAYOUT2 = FlexH,
        LinearHorizontal = FlexH,
        RowFlex = FlexH,
        SSO_LAYOUT_HORIZONTAL = FlexH,
        SSO_LAYOUT_VERTICAL = FlexV,
        VERTICAL = FlexV,
        Vertical = FlexV,
    }

    /// <summary>
    /// Ime type definition
    /// </summary>
    public enum ImeType
    {
        /// <summary>
        /// Values 0 to 5 are explicit so that keyboard type numbers stay fixed when the enum is
        /// edited.
        /// </summary>
        eImeNormal = 0,
        eImeNormalEmail = 1,
        eImeNumberPad = 2,
        eImeNormalPwd = 3,
        eImeDatePickerY = 4,
        eImeDatePickerYMD = 5,

        // The same values under the other names the account app uses.
        Email = eImeNormalEmail,
        Number = eImeNumberPad,
        Password = eImeNormalPwd,
    }

}
