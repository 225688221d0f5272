/*
 * Thin wrappers over Tizen.Log that attach one fixed tag to every message. Caller file, member and
 * line are filled in by the compiler's caller-info attributes, so callers pass only a message.
 * Passing those optional arguments explicitly replaces the real call site in the log.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Tizen.Tv.App.ViewPlugin.DigitalButlerPreview
{
    public static class PreviewLogger
    {
        private readonly static String LogTag = "ST_PRV";

        public static void Verbose(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Verbose(LogTag, message, file, func, line);
        }

        /// <summary>
        /// Entry and Exit log fixed text at Info level. With the member name captured
        /// automatically, they mark where a method starts and ends.
        /// </summary>
        public static void Entry([CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Info(LogTag, "ENTRY", file, func, line);
        }

        public static void Exit([CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Info(LogTag, "Exit", file, func, line);
        }
        
        /// <summary>
        /// Debug writes at Info level, not Debug, so these messages appear wherever Info messages
        /// do.
        /// </summary>
        public static void Debug(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Info(LogTag, message, file, func, line);
        }

        public static void Info(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Info(LogTag, message, file, func, line);
        }

        public static void Warn(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Warn(LogTag, message, file, func, line);
        }

        public static void Error(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Error(LogTag, message, file, func, line);
        }

        public static void Fatal(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Fatal(LogTag, message, file, func, line);
        }
    }//end of class PreviewLogger
}
