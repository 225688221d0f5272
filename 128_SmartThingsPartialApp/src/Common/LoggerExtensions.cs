using System.Runtime.CompilerServices;

namespace SmartThingsPartialApp.Common
{
    // Written for the build: FrwkManager logs with "".Start() and "text".Info(), which no file of
    // the part held; they are Logger.Start (the string is its colour) and Logger.Info.
    internal static class LoggerExtensions
    {
        public static void Start(this string color, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Logger.Start(color, file, func, line);

        public static void Info(this string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Logger.Info(message, "", file, func, line);
    }
}
