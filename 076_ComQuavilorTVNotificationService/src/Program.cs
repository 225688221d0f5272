namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>
    /// Entry point of the notification service: runs the service application until it exits.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            ComUtil.LOGI("Start Main");
            var app = new NotificationServiceApp();
            app.Run(args);
            app.Dispose();
        }
    }
}
