/*
 * Thin logging facade that sends every message to the platform's internal log under one fixed tag.
 * Each method takes optional caller-info parameters, so the call site's file, member and line are
 * attached automatically and callers pass only the text.
 */
using System.Runtime.CompilerServices;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.SAFSdk
{
    public class SAFLogger
    {
        /// <summary>
        /// Shared tag for every message. It is a mutable static, so changing it affects all later
        /// log lines.
        /// </summary>
        static string TAG = "SAFSDK";

        public static void Log(string text = "", [CallerFilePath]string file = "", [CallerMemberName]string member = "", [CallerLineNumber]int line = 0)
        {
            InternalLog.Info(TAG, text, file, member, line);
        }
        public static void D(string text = "", [CallerFilePath]string file = "", [CallerMemberName]string member = "", [CallerLineNumber]int line = 0)
        {
            InternalLog.Info(TAG, text, file, member, line);
        }
        public static void I(string text = "", [CallerFilePath]string file = "", [CallerMemberName]string member = "", [CallerLineNumber]int line = 0)
        {
            InternalLog.Info(TAG, text, file, member, line);
        }
        public static void W(string text = "", [CallerFilePath]string file = "", [CallerMemberName]string member = "", [CallerLineNumber]int line = 0)
        {
            InternalLog.Warn(TAG, text, file, member, line);
        }
        public static void E(string text = "", [CallerFilePath]string file = "", [CallerMemberName]string member = "", [CallerLineNumber]int line = 0)
        {
            InternalLog.Error(TAG, text, file, member, line);
        }
        public static void F(string text = "", [CallerFilePath]string file = "", [CallerMemberName]string member = "", [CallerLineNumber]int line = 0)
        {
            InternalLog.Fatal(TAG, text, file, member, line);
        }
    }
}
