namespace PanelKeyAppTextResource
{
    /// <summary>The app's texts.</summary>
    public static class Resources
    {
        public static string COM_TV_SID_QUAVILOR_TV_PLUS => "Quavilor TV Plus";
    }
}
