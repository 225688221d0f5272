/*
 * Sends log lines to the Tizen internal log under one shared tag, with the caller's file, member
 * and line filled in automatically by the caller-info attributes. Debug, Info and Err log at their
 * own levels, while Start and End put a marker before the text and log at error level.
 */
using System.Runtime.CompilerServices;

namespace NudgeService.Common
{
    public class Common_Log
    {
        /// <summary>
        /// Every Logger method uses this tag, so all messages from this service can be filtered
        /// together.
        /// </summary>
        public static readonly string LOG_TAG = "ACCOUNTNUDGE";
    }

    public class Logger
    {
        public static void Debug(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Tizen.InternalLog.Debug(Common_Log.LOG_TAG, text, file, member, line);
        }

        public static void Err(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Tizen.InternalLog.Error(Common_Log.LOG_TAG, text, file, member, line);
        }

        public static void Info(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Tizen.InternalLog.Info(Common_Log.LOG_TAG, text, file, member, line);
        }

        public static void Start(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Tizen.InternalLog.Error(Common_Log.LOG_TAG, "[Start]" + text, file, member, line);
        }

        public static void End(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Tizen.InternalLog.Error(Common_Log.LOG_TAG, "[End]" + text, file, member, line);
        }
    }
}
