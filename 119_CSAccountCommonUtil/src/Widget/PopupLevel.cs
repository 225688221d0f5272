namespace CSAccount.Common_Util.Widget
{
    /// <summary> popup level </summary>
    public enum PopupLevel
    {
        /// <summary> Infomation level popup  </summary> 
        Information,
        /// <summary> Warning level popup </summary> 
        Warning,
        /// <summary> Error level popup </summary> 
        Error,

        // The same values under the other names the account app uses.
        Normal = Information,
        Level_0 = Information,
        PopupWithMessage = Information,
        PopupWithMessageTitle = Information,
        System = Warning,
        Level2 = Warning,
        Level_2 = Warning,
        POPUP_LEVEL_2 = Warning,
        P1_WARRING = Warning,
        MAJOR = Error,
        P1_ERROR = Error,
        Blocking = Error,
    }
}
