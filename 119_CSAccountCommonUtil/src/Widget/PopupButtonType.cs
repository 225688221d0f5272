namespace CSAccount.Common_Util.Widget
{

    /// <summary> popup button type</summary>
    public enum PopupButtonType
    {
        /// <summary>
        /// Values are zero-based button indexes; Button1Click in PopupBackEventType corresponds to
        /// Button1 here.
        /// </summary>
        Button1 = 0,
        Button2 = 1,
        Button3 = 2,

        // The same values under the other names the account app uses.
        No = Button2,
        BUTTON_NO = Button2,
        POPUP_BUTTONTYPE_INFO_2BUTTON = Button2,
    }
}
