namespace Com.Quavilor.TV.NotificationApp.Common
{
    /// <summary>
    /// The ids of the apps the notification app works with.
    /// </summary>
    internal static class AppIds
    {
        /// <summary>The notification service: it keeps the senders' on/off options for their consumers.</summary>
        public const string NotificationService = "com.quavilor.tv.notification-serviceapp";

        /// <summary>The art app: while it is in front, other apps' banners stay hidden.</summary>
        public const string ArtApp = "org.tizen.art-app";
    }
}
