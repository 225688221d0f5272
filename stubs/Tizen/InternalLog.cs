// Stand-in for the platform's internal log (dlog for platform libraries): prints like Tizen.Log.
using System.Runtime.CompilerServices;

namespace Tizen
{
    /// <summary>
    /// Each level forwards to this stub's Log, which drops the caller's file, function and line.
    /// The platform's internal log writes these along with the message.
    /// </summary>
    public static class InternalLog
    {
        public static void Verbose(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Log.Verbose(tag, message, file, func, line);
        public static void Debug(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Log.Debug(tag, message, file, func, line);
        public static void Info(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Log.Info(tag, message, file, func, line);
        public static void Warn(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Log.Warn(tag, message, file, func, line);
        public static void Error(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Log.Error(tag, message, file, func, line);
        public static void Fatal(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Log.Fatal(tag, message, file, func, line);
    }
}
