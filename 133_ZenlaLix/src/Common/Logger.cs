/*
 * Wraps Tizen.Log with one entry point for each level (verbose, debug, info, warn, error and
 * fatal), plus start, end and timestamp markers. Each plain method forwards to its Tag twin with
 * the default tag. Each object overload turns its argument into text first, so all formatting
 * happens in the string Tag methods. The compiler fills the caller's file, member and line at the
 * outer call, and these are passed on explicitly so that Tizen.Log records the caller's location
 * rather than Logger's. Level messages are wrapped in ANSI color codes and end with a reset code.
 */
using System;
using System.Runtime.CompilerServices;
using Log = Tizen.Log;

namespace ZenlaLix.Common
{
    public static class Logger
    {
        /// <summary>
        /// Default tag, used whenever a caller passes no tag or an empty one.
        /// </summary>
        private static readonly string logTag = "ST_APP";
        public static string LogTag => logTag;

        /// <summary>
        /// ANSI escape sequences. They show as colors or styles only in a terminal that reads them.
        /// The level methods append Reset after the message, so a color does not spill into later
        /// lines.
        /// </summary>
        public static class LogColor
        {
            public static string Red { get => "\u001b[31m"; }
            public static string Green { get => "\u001b[32m"; }
            public static string Yellow { get => "\u001b[33m"; }
            public static string Blue { get => "\u001b[34m"; }
            public static string Magenta { get => "\u001b[35m"; }
            public static string Cyan { get => "\u001b[36m"; }
            public static string Bold { get => "\u001b[1m"; }
            public static string Underline { get => "\u001b[4m"; }
            public static string Reset { get => "\u001b[0m"; }
        }

        /// <summary>
        /// Marks entry into the calling method. Leave file, func and line unset so the compiler
        /// fills them with the caller's values; passing them here would mislabel the log line.
        /// </summary>
        public static void Start(string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            StartTag(LogTag, color, file, func, line);
        }

        /// <summary>
        /// An empty color falls back to underlined magenta, and an empty tag to the default. The
        /// line reads "Start Name()" followed by the local time as year-month-day and 24-hour time
        /// to hundredths of a second, and is logged at Info level.
        /// </summary>
        public static void StartTag(string tag = "", string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            if (color.IsNullOrEmpty())
                color = LogColor.Magenta + LogColor.Underline;
            if (tag.IsNullOrEmpty())
                tag = LogTag;
            Log.Info(tag, $"{color}Start {func}() [T:{DateTime.Now:yyyy-MM-dd HH:mm:ss.ff}]{LogColor.Reset}", file, func, line);
        }

        /// <summary>
        /// Counterpart of Start for the end of the calling method. A matching pair brackets one run
        /// of a method in the log, and the two timestamps give its rough duration.
        /// </summary>
        public static void End(string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            EndTag(LogTag, color, file, func, line);
        }

        /// <summary>
        /// Same defaults, format and Info level as StartTag, with End in place of Start.
        /// </summary>
        public static void EndTag(string tag = "", string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            if (color.IsNullOrEmpty())
                color = LogColor.Magenta + LogColor.Underline;
            if (tag.IsNullOrEmpty())
                tag = LogTag;
            Log.Info(tag, $"{color}End {func}() [T:{DateTime.Now:yyyy-MM-dd HH:mm:ss.ff}]{LogColor.Reset}", file, func, line);
        }

        /// <summary>
        /// Logs a message with a round-trip ISO 8601 timestamp. That timestamp carries seven
        /// fractional digits of seconds and the local time-zone offset, finer than the hundredths
        /// that Start and End give.
        /// </summary>
        public static void Time(string msg = "", string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            TimeTag(LogTag, msg, color, file, func, line);
        }

        /// <summary>
        /// Writes at Debug level as "[T:timestamp] message", with no color codes around the text.
        /// An empty tag falls back to the default.
        /// </summary>
        public static void TimeTag(string tag = "", string msg = "", string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            if (color.IsNullOrEmpty())
                color = LogColor.Green + LogColor.Underline;
            if (tag.IsNullOrEmpty())
                tag = LogTag;
            Log.Debug(tag, $"[T:{DateTime.Now:o}] {msg}", file, func, line);
        }

        /// <summary>
        /// Object overloads print null as "OBJECT IS NULL.", so callers need not null-check before
        /// logging. A string argument binds to the string overload instead, because it is the
        /// closer match.
        /// </summary>
        public static void Verbose(object @object, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            VerboseTag(LogTag, @object?.ToString() ?? "OBJECT IS NULL.", color, file, func, line);
        }
        /// <summary>
        /// Because every argument has a default, Verbose() with no arguments logs an empty
        /// underlined line that still carries the caller's location.
        /// </summary>
        public static void Verbose(string message = "", string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            VerboseTag(LogTag, message, color, file, func, line);
        }

        /// <summary>
        /// Turns the object into text with the same null wording, then goes through the string
        /// VerboseTag.
        /// </summary>
        public static void VerboseTag(string tag, object @object, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            VerboseTag(tag, @object?.ToString() ?? "OBJECT IS NULL.", color, file, func, line);
        }

        /// <summary>
        /// Core of the verbose level. An empty color becomes underline alone, and the text is sent
        /// as color, then message, then reset.
        /// </summary>
        public static void VerboseTag(string tag, string message, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            if (color.IsNullOrEmpty())
                color = LogColor.Underline;
            if (tag.IsNullOrEmpty())
                tag = LogTag;
            Log.Verbose(tag, $"{color}{message}{LogColor.Reset}", file, func, line);
        }

        /// <summary>
        /// Object form of Debug, with the same null text as Verbose.
        /// </summary>
        public static void Debug(object @object, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            DebugTag(LogTag, @object?.ToString() ?? "OBJECT IS NULL.", color, file, func, line);
        }
        public static void Debug(string message = "", string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            DebugTag(LogTag, message, color, file, func, line);
        }

        public static void DebugTag(string tag, object @object, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            DebugTag(tag, @object?.ToString() ?? "OBJECT IS NULL.", color, file, func, line);
        }

        /// <summary>
        /// Same defaults as VerboseTag, sent at Debug level.
        /// </summary>
        public static void DebugTag(string tag, string message, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            if (color.IsNullOrEmpty())
                color = LogColor.Underline;
            if (tag.IsNullOrEmpty())
                tag = LogTag;
            Log.Debug(tag, $"{color}{message}{LogColor.Reset}", file, func, line);
        }

        public static void Info(object @object, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            InfoTag(LogTag, @object?.ToString() ?? "OBJECT IS NULL.", color, file, func, line);
        }
        public static void Info(string message = "", string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            InfoTag(LogTag, message, color, file, func, line);
        }

        public static void InfoTag(string tag, object @object, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            InfoTag(tag, @object?.ToString() ?? "OBJECT IS NULL.", color, file, func, line);
        }

        /// <summary>
        /// Unlike the other levels, Info has no default color: an empty color leaves the message
        /// plain, followed only by the reset code.
        /// </summary>
        public static void InfoTag(string tag, string message, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            if (tag.IsNullOrEmpty())
                tag = LogTag;
            Log.Info(tag, $"{color}{message}{LogColor.Reset}", file, func, line);
        }

        public static void Warn(object @object, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            WarnTag(LogTag, @object?.ToString() ?? "OBJECT IS NULL.", color, file, func, line);
        }

        public static void Warn(string message = "", string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            WarnTag(LogTag, message, color, file, func, line);
        }

        public static void WarnTag(string tag, object @object, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            WarnTag(tag, @object?.ToString() ?? "OBJECT IS NULL.", color, file, func, line);
        }

        /// <summary>
        /// An empty color defaults to red, so warnings stand out from debug and info lines.
        /// </summary>
        public static void WarnTag(string tag, string message, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            if (color.IsNullOrEmpty())
                color = LogColor.Red ?? "";
            if (tag.IsNullOrEmpty())
                tag = LogTag;
            Log.Warn(tag, $"{color}{message}{LogColor.Reset}", file, func, line);
        }

        public static void Error(object @object, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            ErrorTag(LogTag, @object?.ToString() ?? "OBJECT IS NULL.", color, file, func, line);
        }
        public static void Error(string message = "", string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            ErrorTag(LogTag, message, color, file, func, line);
        }

        public static void ErrorTag(string tag, object @object, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            ErrorTag(tag, @object?.ToString() ?? "OBJECT IS NULL.", color, file, func, line);
        }

        /// <summary>
        /// An empty color defaults to bold red, which sets errors apart from plain red warnings.
        /// </summary>
        public static void ErrorTag(string tag, string message, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            if (color.IsNullOrEmpty())
                color = LogColor.Red + LogColor.Bold;
            if (tag.IsNullOrEmpty())
                tag = LogTag;
            Log.Error(tag, $"{color}{message}{LogColor.Reset}", file, func, line);
        }

        public static void Fatal(object @object, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            FatalTag(LogTag, @object?.ToString() ?? "OBJECT IS NULL.", color, file, func, line);
        }
        public static void Fatal(string message = "", string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            FatalTag(LogTag, message, color, file, func, line);
        }

        public static void FatalTag(string tag, object @object, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            FatalTag(tag, @object?.ToString() ?? "OBJECT IS NULL.", color, file, func, line);
        }

        /// <summary>
        /// An empty color defaults to bold, underlined red, the strongest style in this class, kept
        /// for fatal messages.
        /// </summary>
        public static void FatalTag(string tag, string message, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            if (color.IsNullOrEmpty())
                color = LogColor.Red + LogColor.Bold + LogColor.Underline;
            if (tag.IsNullOrEmpty())
                tag = LogTag;
            Log.Fatal(tag, $"{color}{message}{LogColor.Reset}", file, func, line);
        }
    }
}
