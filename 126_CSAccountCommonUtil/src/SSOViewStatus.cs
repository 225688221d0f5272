namespace CSAccount.Common_Util
{
    /// <summary>
    /// Whether a page of the account app is on screen, as SSOUtil.SetSSOViewStatus records it: 0
    /// when the app leaves, 1 while a page shows.
    /// </summary>
    public enum SSOViewStatus
    {
        INVISIBLE = 0,
        VISIBLE = 1,
    }
}
