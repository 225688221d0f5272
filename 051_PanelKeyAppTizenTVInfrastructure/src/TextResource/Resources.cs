namespace PanelKeyAppTextResource
{
    /// <summary>The app's texts: each gives its string id (the platform ships the translations).</summary>
    public static class Resources
    {
        public static string COM_TV_SID_QUAVILOR_TV_PLUS => nameof(COM_TV_SID_QUAVILOR_TV_PLUS);
    }
}
