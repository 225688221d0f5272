/*
 * Thin wrapper over Tizen.Log that tags every message with ST_PRV. Each method passes on the
 * caller's file, member and line, which the caller-info attributes fill in automatically. Each
 * method maps to the matching Tizen.Log level, except Entry and Exit, which log fixed texts at
 * Info level.
 */
namespace Tizen.Tv.App.CoBA.Components.SmartThingsPreview
{
    using global::System.Runtime.CompilerServices;

    public static class PreviewLogger
    {
        private static readonly string logTag = "ST_PRV";
        public static string LogTag => logTag;

        /// <summary>
        /// ANSI escape sequences for coloured terminal output. Nothing in this class uses them. A
        /// caller can wrap message text in one and end with Reset.
        /// </summary>
        public static class LogColor
        {
            public static string Red => "\u001b[31m";
            public static string Green => "\u001b[32m";
            public static string Yellow => "\u001b[33m";
            public static string Blue => "\u001b[34m";
            public static string Magenta => "\u001b[35m";
            public static string Cyan => "\u001b[36m";
            public static string Bold => "\u001b[1m";
            public static string Underline => "\u001b[4m";
            public static string Reset => "\u001b[0m";
        }

        /// <summary>
        /// Callers should pass only the message. Passing file, func or line explicitly replaces the
        /// caller information.
        /// </summary>
        public static void Verbose(string message,
            [CallerFilePath] string file = "",
            [CallerMemberName] string func = "",
            [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Verbose(LogTag, message, file, func, line);
        }

        /// <summary>
        /// Logs "ENTRY" at Info level. The caller's member name in the log identifies which method
        /// was entered, which is why the preview methods call it first.
        /// </summary>
        public static void Entry(
            [CallerFilePath] string file = "",
            [CallerMemberName] string func = "",
            [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Info(LogTag, "ENTRY", file, func, line);
        }

        /// <summary>
        /// The counterpart of Entry, logging "Exit" at Info level.
        /// </summary>
        public static void Exit(
            [CallerFilePath] string file = "",
            [CallerMemberName] string func = "",
            [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Info(LogTag, "Exit", file, func, line);
        }

        public static void Debug(string message,
            [CallerFilePath] string file = "",
            [CallerMemberName] string func = "",
            [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Debug(LogTag, message, file, func, line);
        }

        public static void Info(string message,
            [CallerFilePath] string file = "",
            [CallerMemberName] string func = "",
            [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Info(LogTag, message, file, func, line);
        }

        public static void Warn(string message,
            [CallerFilePath] string file = "",
            [CallerMemberName] string func = "",
            [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Warn(LogTag, message, file, func, line);
        }

        public static void Error(string message,
            [CallerFilePath] string file = "",
            [CallerMemberName] string func = "",
            [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Error(LogTag, message, file, func, line);
        }

        /// <summary>
        /// Fatal is the highest severity and is passed to Tizen.Log.Fatal unchanged.
        /// </summary>
        public static void Fatal(string message,
            [CallerFilePath] string file = "",
            [CallerMemberName] string func = "",
            [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Fatal(LogTag, message, file, func, line);
        }
    }
}
