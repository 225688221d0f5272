namespace Tizen.Tv.App.CoBA.Components.Hotel
{
    /// <summary>
    /// The tile types of the hotel launchers' UI JSON ("type"), by name: the mobile connection and
    /// URL launcher tiles are web app launchers (the home UI opens their URL).
    /// </summary>
    public enum ApplicationType
    {
        WebAppLauncher,
    }
}
