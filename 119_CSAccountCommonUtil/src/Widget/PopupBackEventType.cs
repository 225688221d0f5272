namespace CSAccount.Common_Util.Widget
{

    /// <summary> popup back event type</summary>
    public enum PopupBackEventType
    {
        /// <summary>
        /// The first two values are remote-control keys, then button clicks, then closes that the
        /// popup triggers by itself.
        /// </summary>
        XF86Back,
        XF86Exit,
        Button1Click,
        Button2Click,
        Button3Click,
        Timeout,
        FocusLost,

        // The same values under the other names the account app uses.
        BackKey = XF86Back,
        ReturnKey = Button1Click,
        YesKey = Button1Click,
        NoKey = Button2Click,
        TimeOutTry = Timeout,
    }
}
