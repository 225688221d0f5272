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
        Android
    }
}
