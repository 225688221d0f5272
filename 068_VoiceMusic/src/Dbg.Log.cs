/*
 * Wraps the platform's InternalLog in four level methods that always log under APP_TAG. The
 * compiler fills in the caller's source file, member name and line through the Caller attributes,
 * so a caller passes only the message.
 */
using System.Runtime.CompilerServices;
using Tizen;

namespace VoiceMusic
{
    public partial class Dbg
    {
        /// <summary>
        /// Tag gives outside code the same APP_TAG value that the four methods log with.
        /// </summary>
        public const string Tag = APP_TAG;

        public static void Debug(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => InternalLog.Debug(APP_TAG, message, file, func, line);

        public static void Info(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => InternalLog.Info(APP_TAG, message, file, func, line);

        public static void Warn(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => InternalLog.Warn(APP_TAG, message, file, func, line);

        public static void Error(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => InternalLog.Error(APP_TAG, message, file, func, line);
    }
}
