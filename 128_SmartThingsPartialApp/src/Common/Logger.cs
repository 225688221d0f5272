/*
 * Wraps the Tizen platform log so that each message carries a tag, a terminal color and the
 * caller's location. Every logging method ends in one of the ...Tag methods. Each of those fills
 * in a default tag and color, then calls the matching Tizen Log level with the message between an
 * ANSI color prefix and a reset suffix. The object overloads turn their argument into text first,
 * and the untagged overloads supply the shared tag. Each forwarding call passes the caller's file,
 * member and line on explicitly, so the recorded location is the original call site and not this
 * class. Start and End write entry and exit markers for the calling method.
 */
using System.Runtime.CompilerServices;
using Tizen;

namespace SmartThingsPartialApp.Common
{
    /// <summary>
    /// Logger class helps developer use logging capability.
    /// The class contains static functions for developer logging.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Default tag for any message whose tag argument is null or empty, and the tag the
        /// untagged overloads pass in.
        /// </summary>
        private static readonly string logTag = "ST_PARTIAL_APP";
        /// <summary>
        /// ANSI terminal escape sequences. Codes can be concatenated, as the defaults below do, and
        /// each message ends with Reset so that a style does not carry over into the next log line.
        /// </summary>
        public static class LogColor
        {
            public static string Red
            {
                get
                {
                    return "\x1b[31m";
                }
            }
            public static string Green
            {
                get
                {
                    return "\x1b[32m";
                }
            }
            public static string Yellow
            {
                get
                {
                    return "\x1b[33m";
                }
            }
            public static string Blue
            {
                get
                {
                    return "\x1b[34m";
                }
            }
            public static string Magenta
            {
                get
                {
                    return "\x1b[35m";
                }
            }
            public static string Cyan
            {
                get
                {
                    return "\x1b[36m";
                }
            }
            public static string Bold
            {
                get
                {
                    return "\x1b[1m";
                }
            }
            public static string Underline
            {
                get
                {
                    return "\x1b[4m";
                }
            }
            public static string Reset
            {
                get
                {
                    return "\x1b[0m";
                }
            }
        }
        /// <summary>
        /// Read-only access to the default tag, so other code can log under the same tag.
        /// </summary>
        public static string LogTag
        {
            get
            {
                return logTag;
            }
        }

        /// <summary>
        /// The caller attributes are filled in at the call site. Passing them on explicitly keeps
        /// StartTag from recording Logger.Start itself. For example, a call inside OnButtonEvent
        /// logs "Start OnButtonEvent()" with that method's file and line.
        /// </summary>
        public static void Start(string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            StartTag(LogTag, color, file, func, line);
        }
        /// <summary>
        /// An empty color becomes magenta underline and an empty tag becomes LogTag; the marker is
        /// written at Info level.
        /// </summary>
        public static void StartTag(string tag = "", string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            if (string.IsNullOrEmpty(color))
            {
                // Magenta underline sets method markers apart from ordinary messages, which
                // default to underline, red or no color.
                color = LogColor.Magenta + LogColor.Underline;
            }
            if (string.IsNullOrEmpty(tag))
            {
                tag = LogTag;
            }
            Log.Info(tag, color + "Start " + func + "()" + LogColor.Reset, file, func, line);
        }

        /// <summary>
        /// Mirrors Start with an "End Name()" marker, using the same default color so entry and
        /// exit markers look alike.
        /// </summary>
        public static void End(string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            EndTag(LogTag, color, file, func, line);
        }
        public static void EndTag(string tag = "", string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            if (string.IsNullOrEmpty(color))
            {
                color = LogColor.Magenta + LogColor.Underline;
            }
            if (string.IsNullOrEmpty(tag))
            {
                tag = LogTag;
            }
            Log.Info(tag, color + "End " + func + "()" + LogColor.Reset, file, func, line);
        }

        /// <summary>
        /// The object overloads turn the argument into text with ToString. They log the fixed text
        /// "OBJECT IS NULL." for a null reference or a null ToString result.
        /// </summary>
        public static void Verbose(object @object, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            VerboseTag(LogTag, @object?.ToString() ?? "OBJECT IS NULL.", color, file, func, line);
        }
        /// <summary>
        /// A string argument binds here rather than to the object overload, so a null string is not
        /// replaced: it concatenates as empty and only the color codes are logged.
        /// </summary>
        public static void Verbose(string message, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            VerboseTag(LogTag, message, color, file, func, line);
        }
        /// <summary>
        /// Tagged object overload: converts exactly as Verbose(object) does, then logs under the
        /// given tag, which falls back to LogTag if empty.
        /// </summary>
        public static void VerboseTag(string tag, object @object, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            VerboseTag(tag, @object?.ToString() ?? "OBJECT IS NULL.", color, file, func, line);
        }
        /// <summary>
        /// Shared by every Verbose overload: an empty color defaults to underline, an empty tag to
        /// LogTag, and the text is framed as color + message + Reset.
        /// </summary>
        public static void VerboseTag(string tag, string message, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            if (string.IsNullOrEmpty(color))
            {
                color = LogColor.Underline;
            }
            if (string.IsNullOrEmpty(tag))
            {
                tag = LogTag;
            }
            // The Tizen Log call receives the caller's file, member and line as forwarded from the
            // public overload, not this method's own.
            Log.Verbose(tag, color + message + LogColor.Reset, file, func, line);
        }

        public static void Debug(object @object, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            DebugTag(LogTag, @object?.ToString() ?? "OBJECT IS NULL.", color, file, func, line);
        }
        public static void Debug(string message, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            DebugTag(LogTag, message, color, file, func, line);
        }
        public static void DebugTag(string tag, object @object, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            DebugTag(tag, @object?.ToString() ?? "OBJECT IS NULL.", color, file, func, line);
        }
        /// <summary>
        /// Same defaults as VerboseTag, but written at Debug level.
        /// </summary>
        public static void DebugTag(string tag, string message, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            if (string.IsNullOrEmpty(color))
            {
                color = LogColor.Underline;
            }
            if (string.IsNullOrEmpty(tag))
            {
                tag = LogTag;
            }
            Log.Debug(tag, color + message + LogColor.Reset, file, func, line);
        }

        public static void Info(object @object, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            InfoTag(LogTag, @object?.ToString() ?? "OBJECT IS NULL.", color, file, func, line);
        }
        public static void Info(string message, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            InfoTag(LogTag, message, color, file, func, line);
        }
        public static void InfoTag(string tag, object @object, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            InfoTag(tag, @object?.ToString() ?? "OBJECT IS NULL.", color, file, func, line);
        }
        /// <summary>
        /// Unlike the other levels there is no default color, so an empty color logs the message in
        /// the terminal's normal style, still followed by Reset.
        /// </summary>
        public static void InfoTag(string tag, string message, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            if (string.IsNullOrEmpty(tag))
            {
                tag = LogTag;
            }
            Log.Info(tag, color + message + LogColor.Reset, file, func, line);
        }

        public static void Warn(object @object, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            WarnTag(LogTag, @object?.ToString() ?? "OBJECT IS NULL.", color, file, func, line);
        }
        public static void Warn(string message, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            WarnTag(LogTag, message, color, file, func, line);
        }
        public static void WarnTag(string tag, object @object, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            WarnTag(tag, @object?.ToString() ?? "OBJECT IS NULL.", color, file, func, line);
        }
        public static void WarnTag(string tag, string message, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            if (string.IsNullOrEmpty(color))
            {
                // Plain red marks warnings; Error adds bold and Fatal adds bold and underline, so
                // severity shows in the color.
                color = LogColor.Red ?? "";
            }
            if (string.IsNullOrEmpty(tag))
            {
                tag = LogTag;
            }
            Log.Warn(tag, color + message + LogColor.Reset, file, func, line);
        }


        public static void Error(object @object, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            ErrorTag(LogTag, @object?.ToString() ?? "OBJECT IS NULL.", color, file, func, line);
        }
        public static void Error(string message, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            ErrorTag(LogTag, message, color, file, func, line);
        }
        public static void ErrorTag(string tag, object @object, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            ErrorTag(tag, @object?.ToString() ?? "OBJECT IS NULL.", color, file, func, line);
        }
        /// <summary>
        /// An explicit color replaces the default entirely: passing LogColor.Yellow, for example,
        /// logs an error in yellow with no bold.
        /// </summary>
        public static void ErrorTag(string tag, string message, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            if (string.IsNullOrEmpty(color))
            {
                color = LogColor.Red + LogColor.Bold;
            }
            if (string.IsNullOrEmpty(tag))
            {
                tag = LogTag;
            }
            Log.Error(tag, color + message + LogColor.Reset, file, func, line);
        }

        public static void Fatal(object @object, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            FatalTag(LogTag, @object?.ToString() ?? "OBJECT IS NULL.", color, file, func, line);
        }
        public static void Fatal(string message, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            FatalTag(LogTag, message, color, file, func, line);
        }
        public static void FatalTag(string tag, object @object, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            FatalTag(tag, @object?.ToString() ?? "OBJECT IS NULL.", color, file, func, line);
        }
        public static void FatalTag(string tag, string message, string color = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            if (string.IsNullOrEmpty(color))
            {
                color = LogColor.Red + LogColor.Bold + LogColor.Underline;
            }
            if (string.IsNullOrEmpty(tag))
            {
                tag = LogTag;
            }
            Log.Fatal(tag, color + message + LogColor.Reset, file, func, line);
        }
    }
}
