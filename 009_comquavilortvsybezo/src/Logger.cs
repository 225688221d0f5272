/*
 * Wraps the Tizen Log calls under one fixed tag, and lets the compiler fill in the caller's file,
 * member and line so each entry records where it was logged.
 */
using System.Runtime.CompilerServices;
using Tizen;

namespace com.quavilor.tv.sybezo
{
    public class Logger
    {
        private static readonly string LogTag = "sybezo";

        /// <summary>
        /// Callers pass only the message; passing file, func or line by hand replaces the captured
        /// location.
        /// </summary>
        public static void Debug(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Log.Debug(LogTag, message, file, func, line);
        }

        public static void Error(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Log.Error(LogTag, message, file, func, line);
        }

        public static void Info(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Log.Info(LogTag, message, file, func, line);
        }
    }
}
