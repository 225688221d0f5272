namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>
    /// Where the service keeps the files its notifications show (images), shared with the
    /// notification app.
    /// </summary>
    static class Resource
    {
        public static class Path
        {
            /// <summary>The shared folder (the platform's TZ_USER_SHARE), set at start.</summary>
            public static string SharedRes { get; set; }
        }
    }
}
