namespace Com.Quavilor.TV.NotificationApp
{
    /// <summary>
    /// The app's folders.
    /// </summary>
    internal static class Resource
    {
        /// <summary>The app's shared resource folder (files it shares with other apps).</summary>
        public static string SharedResPath => Tizen.Applications.Application.Current.DirectoryInfo.SharedResource;
    }
}
