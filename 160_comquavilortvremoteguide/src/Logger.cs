/*
 * Thin wrappers that forward a message to `Tizen.Log` under the app's log tag. The caller-info
 * attributes fill in the calling file, member and line at compile time, so callers pass only the
 * message. Passing those arguments explicitly overrides the captured values.
 */
using System.Runtime.CompilerServices;

namespace com.quavilor.tv.remoteguide
{
    public class Logger
    {
        public static void Debug(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Debug(Common.LOG_TAG, message, file, func, line);
        }

        public static void Error(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Error(Common.LOG_TAG, message, file, func, line);
        }

        public static void Fatal(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Fatal(Common.LOG_TAG, message, file, func, line);
        }

        public static void Info(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Error(Common.LOG_TAG, message, file, func, line);
        }

        public static void Verbose(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Verbose(Common.LOG_TAG, message, file, func, line);
        }

        public static void Warn(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Warn(Common.LOG_TAG, message, file, func, line);
        }
    }
}
