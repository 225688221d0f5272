using System.Runtime.CompilerServices;

namespace Tizen.TV.LCC.Common
{
    public class Log
    {
        private const string LOG_TAG = "LCC";
        /// <summary>
        /// Caller attributes fill in file, member and line at each call site, so log entries point
        /// to the caller rather than to this class.
        /// </summary>
        public delegate void ContentLog(object errText, string tag = LOG_TAG, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0);

        /// <summary>
        /// The message is cast to string, so passing a non-string object throws
        /// InvalidCastException. A null message passes through.
        /// </summary>
        public static ContentLog I = (object str, string tag, string file, string func, int line) => InternalLog.Info(tag, (string)str, file, func, line);
        public static ContentLog W = (object str, string tag, string file, string func, int line) => InternalLog.Warn(tag, (string)str, file, func, line);
        public static ContentLog D = (object str, string tag, string file, string func, int line) => InternalLog.Debug(tag, (string)str, file, func, line);
        public static ContentLog E = (object str, string tag, string file, string func, int line) => InternalLog.Error(tag, (string)str, file, func, line);

        /// <summary>The tag the logs go out under, for callers that pass it themselves.</summary>
        public const string LOGTAG = LOG_TAG;

        /// <summary>The same as <see cref="I"/>, under the name some callers use.</summary>
        public static ContentLog Info = I;

        public Log()
        {
        }
    }
}
