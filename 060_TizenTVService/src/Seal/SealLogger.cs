/*
 * Sends log text to InternalLog under one fixed tag, and the caller-info attributes let the
 * compiler fill in each caller's file, member and line.
 */
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.Seal {
    public static class SealLogger {
        private static string TAG = "sealayer_client#";

        public static void D(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Info(TAG, text, file, member, line);
        }

        public static void E(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Error(TAG, text, file, member, line);
        }

        /// <summary>
        /// Log writes at error level exactly like E, while D writes at info level.
        /// </summary>
        public static void Log(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Error(TAG, text, file, member, line);
        }
    }
}
