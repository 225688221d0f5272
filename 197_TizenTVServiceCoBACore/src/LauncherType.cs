namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// The launcher types of LauncherListManager: the name a program registers its launcher
    /// manager by (the media home, 141, registers "Media") and its listeners listen on.
    /// </summary>
    public static class LauncherType
    {
        public const string Media = "Media";
    }
}
