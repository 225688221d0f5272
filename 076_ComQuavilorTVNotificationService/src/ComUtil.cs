using System.Runtime.CompilerServices;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>
    /// Logging helpers of the service: every line carries the service's tag and the caller's file,
    /// member and line.
    /// </summary>
    static class ComUtil
    {
        public const string LogTag = "NOTIFICATION_SERVICE";

        public static void LOGI(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Info(LogTag, message, file, func, line);
        }

        public static void LOGE(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Error(LogTag, message, file, func, line);
        }
    }
}
