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
            [DllImport("libc", EntryPoint = "setenv", CharSet = CharSet.Unicode)]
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
        /// <summary>it was none. No action was taken.</summary>
        None,
        /// <summary>It is fixed property.</summary>
        Fixed,
        /// <summary>It is a property reserved by a request from another organization.</summary>
        Reserved,
        /// <summary>It is a property that is shared with others.</summary>
        Shared,
        /// <summary>It is a property that is wrapped to a parent class.</summary>
        MatchParent,
        /// <summary>It is a property that is enclosed by latent class.</summary>
        Wrap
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
        OverFlow5
    }
    /// <summary>
    /// Sub focus change rule type #...# between which represent
    /// </summary>
    public enum SSORearrangeRules
    {
        /// <summary>#In the compiled Flex layout (or the latest modification), the rule re-arranges the focusable elements within the scope provided by the parent-element.	The user can only interact with the focusable elements placed within this scope. The selected focusable element is the first focusable element in the list. The Parent Deadlock mechanism is also applied.#</summary>
        Off = 1,
        /// <summary>#In the compiled Flex layout (or the latest modification), when the _priorityIndex value is updated, it rearranges the focusable elements of its descendant scopeso that the element contained within the _priorityIndex is set to the first element. The Parent deadlock mechanism is not applied.#</summary>
        On = 0,
    }
    /// <summary>
    /// Sub align type #...# between which represent
    /// </summary>
    public enum SSOAlignType
    {
        /// <summary>#It is null.#</summary>
        none = 0,
        /// <summary>
        /// Declared in row order, left to right, so TopLeft through BottomRight run from 1 to 9 and
        /// none stays 0.
        /// </summary>
        TopLeft = 1,
        TopCenter,
        TopRight,
        CenterLeft,
        Center,
        CenterRight,
        BottomLeft,
        BottomCenter,
        BottomRight,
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
        /// <summary>
        /// Explicit values keep stored or compared layout numbers stable if members are reordered.
        /// </summary>
        FlexV = 0,
        FlexH = 1,
        Linear = 2,
        Frame = 3,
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
    }

}
