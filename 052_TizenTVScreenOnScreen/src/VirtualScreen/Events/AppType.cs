namespace Tizen.TV.ScreenOnScreen.VirtualScreen.Events
{
    /// <summary>
    /// The kind of app shown in a screen.
    /// </summary>
    public enum AppType
    {
        Normal,
        Ambient,
        System,
        Android,
        // The names MSView (037) uses: the same kinds in lower case, and a mobile's mirrored screen.
        system = System,
        android = Android,
        MOBILE,
    }
}
