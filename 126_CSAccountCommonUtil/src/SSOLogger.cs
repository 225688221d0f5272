/*
 * Wraps Tizen internal logging under the tag from Common_Log, using caller-info attributes so the
 * compiler fills in the calling file, member and line and call sites pass only the text. Only
 * Debug writes at debug level; Err, Info, Start and End all write at error level, and Start and
 * End add a "[Start]" or "[End]" prefix. Excep formats an exception's type, message and stack
 * trace into one Err line.
 */
using System;

namespace CSAccount.Common_Util
{
    public class SSOLogger
    {
        /// <summary>
        /// Callers should leave file, member and line out; passing them by hand replaces the
        /// call-site details the compiler would supply.
        /// </summary>
        public static void Debug(string text, [System.Runtime.CompilerServices.CallerFilePath] string file = "", [System.Runtime.CompilerServices.CallerMemberName] string member = "", [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            Tizen.InternalLog.Debug(Common_Log.LOG_TAG, text, file, member, line);
        }

        public static void Err(string text, [System.Runtime.CompilerServices.CallerFilePath] string file = "", [System.Runtime.CompilerServices.CallerMemberName] string member = "", [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            Tizen.InternalLog.Error(Common_Log.LOG_TAG, text, file, member, line);
        }

        public static void Info(string text = "", [System.Runtime.CompilerServices.CallerFilePath] string file = "", [System.Runtime.CompilerServices.CallerMemberName] string member = "", [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            Tizen.InternalLog.Error(Common_Log.LOG_TAG, text, file, member, line);
        }

        public static void Start(string text = "", [System.Runtime.CompilerServices.CallerFilePath] string file = "", [System.Runtime.CompilerServices.CallerMemberName] string member = "", [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            Tizen.InternalLog.Error(Common_Log.LOG_TAG, "[Start]" + text, file, member, line);
        }

        public static void End(string text = "", [System.Runtime.CompilerServices.CallerFilePath] string file = "", [System.Runtime.CompilerServices.CallerMemberName] string member = "", [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            Tizen.InternalLog.Error(Common_Log.LOG_TAG, "[End]" + text, file, member, line);
        }

        public static void Excep(Exception e)
        {
            // The null-conditional access makes a null exception log with empty fields instead of
            // throwing. Because Err is called from here, the logged file, member and line are
            // those of Excep, not of the code that caught the exception.
            Err(string.Format("{0} : {1} : {2}", e?.GetType(), e?.Message, e?.StackTrace));
        }
    }
}
