/*
 * Forwards log messages to Tizen.Log at four severity levels under one shared tag, with the
 * caller's source file, member name and line number filled in by the compiler through the
 * caller-info attributes.
 */
using System.Runtime.CompilerServices;

namespace WidgetContainer
{
    internal static class Logger
    {
        /// <summary>
        /// Every entry written through this class carries this tag, so filtering the system log by
        /// it picks out this container's messages.
        /// </summary>
        public const string LogTag = "WIDGET_CONTAINER";

        /// <summary>
        /// Callers pass only the message; leaving the optional parameters unset is what lets the
        /// compiler supply the call site.
        /// </summary>
        public static void Debug(string log, [CallerFilePath] string file = "",
                                 [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Debug(LogTag, log, file, func, line);
        }

        public static void Info(string log, [CallerFilePath] string file = "",
                                [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Info(LogTag, log, file, func, line);
        }

        public static void Warn(string log, [CallerFilePath] string file = "",
                                [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Warn(LogTag, log, file, func, line);
        }

        public static void Error(string log, [CallerFilePath] string file = "",
                                 [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Error(LogTag, log, file, func, line);
        }
    }
}
