/*
 * Sends info, warning, debug and error messages to Tizen internal logging, tagging each with a
 * default tag plus the caller's file, member and line number.
 */
using System.Runtime.CompilerServices;

namespace Common
{
    public class Log
    {
        private const string LOG_TAG = "LCC";
        public delegate void ContentLog(object errText, string tag = LOG_TAG, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0);
        /// <summary>
        /// The compiler fills in the caller details at each call site; the message is cast to
        /// string, so it must be a string or null.
        /// </summary>
        public static ContentLog I = (str, tag, file, func, line) => Tizen.InternalLog.Info(tag, (string)str, file, func, line);
        public static ContentLog W = (str, tag, file, func, line) => Tizen.InternalLog.Warn(tag, (string)str, file, func, line);
        public static ContentLog D = (str, tag, file, func, line) => Tizen.InternalLog.Debug(tag, (string)str, file, func, line);
        public static ContentLog E = (str, tag, file, func, line) => Tizen.InternalLog.Error(tag, (string)str, file, func, line);
    }
}
