/*
 * Four static logging delegates, one per level, each forwarding to Tizen.InternalLog under the tag
 * "ambient-fte" unless a caller passes another tag.
 */
using System.Runtime.CompilerServices;

namespace Com.Quavilor.TV.AmbientFTE.Common
{
    class SerialLog
    {
        private const string LOG_TAG = "ambient-fte";
        /// <summary>
        /// The caller attributes fill in file, member and line at each call site, so callers
        /// normally pass only the text.
        /// </summary>
        public delegate void Log(object errText, string tag = LOG_TAG,
        [CallerFilePath] string file = "",
        [CallerMemberName] string func = "",
        [CallerLineNumber] int line = 0);

        /// <summary>
        /// errText is cast to string rather than converted, so it must be a string or null.
        /// </summary>
        public static Log I = (str, tag, file, func, line) => { Tizen.InternalLog.Info(tag, (string)str, file, func, line); };
        public static Log D = (str, tag, file, func, line) => { Tizen.InternalLog.Debug(tag, (string)str, file, func, line); };
        public static Log W = (str, tag, file, func, line) => { Tizen.InternalLog.Warn(tag, (string)str, file, func, line); };
        public static Log E = (str, tag, file, func, line) => { Tizen.InternalLog.Error(tag, (string)str, file, func, line); };
    }
}
