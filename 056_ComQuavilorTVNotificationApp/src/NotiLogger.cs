/*
 * Writes log lines at four levels to the Tizen log under one fixed tag, passing on the caller's
 * file, member and line, which C# fills in at each call site.
 */
using System.Runtime.CompilerServices;

namespace Com.Quavilor.TV.NotificationApp
{
    /// <summary>
    /// The app's log: every line carries the app's tag and the caller's file, member and line.
    /// </summary>
    internal static class NotiLogger
    {
        /// <summary>
        /// Every line from the app is filed under this tag, so filtering the platform log by it
        /// shows only this app.
        /// </summary>
        public const string LogTag = "NOTIFICATION_APP";

        public static void Debug(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            // The caller information is passed on unchanged, so the log shows where NotiLogger was
            // called, not this method.
            Tizen.Log.Debug(LogTag, message, file, func, line);
        }

        public static void Info(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Info(LogTag, message, file, func, line);
        }

        public static void Warn(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Warn(LogTag, message, file, func, line);
        }

        public static void Error(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Error(LogTag, message, file, func, line);
        }
    }
}
