/*
 * Logging helpers that send messages under one fixed tag to InternalLog, with the caller's source
 * file, member name and line number filled in by the CallerInfo attributes. Callers normally pass
 * only the text.
 */
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.Cms
{
    static class CSLogger
    {
        static string TAG = "CMS_API_DOT_NET";

        public static void Info(string text = "",
            [CallerFilePath] string file = "",
            [CallerMemberName] string member = "",
            [CallerLineNumber] int line = 0)
        {
            InternalLog.Info(TAG, text, file, member, line);
        }

        /// <summary>
        /// Debug messages are written through InternalLog.Info, so they show up at the same level
        /// as Info messages.
        /// </summary>
        public static void Debug(string text, 
            [CallerFilePath] string file = "", 
            [CallerMemberName] string member = "", 
            [CallerLineNumber] int line = 0)
        {
            InternalLog.Info(TAG, text, file, member, line);
        }

        /// <summary>
        /// Warn messages are written through InternalLog.Error, so they show up at the same level
        /// as Error messages.
        /// </summary>
        public static void Warn(string text, 
            [CallerFilePath] string file = "", 
            [CallerMemberName] string member = "", 
            [CallerLineNumber] int line = 0)
        {
            InternalLog.Error(TAG, text, file, member, line);
        }

        public static void Error(string text, 
            [CallerFilePath] string file = "", 
            [CallerMemberName] string member = "", 
            [CallerLineNumber] int line = 0)
        {
            InternalLog.Error(TAG, text, file, member, line);
        }

        public static void Fatal(string text, 
            [CallerFilePath] string file = "", 
            [CallerMemberName] string member = "", 
            [CallerLineNumber] int line = 0)
        {
            InternalLog.Fatal(TAG, text, file, member, line);
        }
    }
}
