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
        Error
    }
}
