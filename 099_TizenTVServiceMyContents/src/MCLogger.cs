/*
 * Thin wrappers that write every message under one fixed tag through InternalLog. Start, End, Log
 * and E all use the error level, while D, I, F, V and W use the debug, info, fatal, verbose and
 * warning levels. Apart from Start and End, each method forwards the caller's file, member and
 * line, which the compiler fills in through the Caller attributes when the caller leaves them out.
 */
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.MyContents
{
    public static class MCLogger
    {
        static string mycontentLogTag = "MYCONTENTS";

        /// <summary>
        /// Prefixes the text with "Start: " and, like End, sends no caller location.
        /// </summary>
        public static void Start(string text)
        {
            InternalLog.Error(mycontentLogTag, "Start: " + text);
        }

        public static void End(string text)
        {
            InternalLog.Error(mycontentLogTag, "End: " + text);
        }

        /// <summary>
        /// Makes the same call as E. The text may be omitted, giving an empty message that still
        /// carries the caller location.
        /// </summary>
        public static void Log(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Error(mycontentLogTag, text, file, member, line);
        }

        public static void D(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Debug(mycontentLogTag, text, file, member, line);
        }

        public static void I(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Info(mycontentLogTag, text, file, member, line);
        }

        public static void E(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Error(mycontentLogTag, text, file, member, line);
        }

        public static void F(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Fatal(mycontentLogTag, text, file, member, line);
        }

        public static void V(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Verbose(mycontentLogTag, text, file, member, line);
        }

        public static void W(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Warn(mycontentLogTag, text, file, member, line);
        }
    }
}
