namespace CSAccount.Common_Util.Widget
{
    /// <summary>
    /// The popups' standard button labels, in the menu language (the account app's texts).
    /// </summary>
    public static class LocaleTextConstantsString
    {
        public static string Valid_Labels_OK => MyAccountTextResources.MyAccountTextResources.Resources.SID_OK;

        public static string Valid_Labels_CANCEL_ABB => MyAccountTextResources.MyAccountTextResources.Resources.SID_CANCEL;
    }
}
