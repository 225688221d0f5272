/*
 * Writes info-level log lines under one fixed tag, with the caller's file, member and line filled
 * in by the compiler through the caller-info attributes.
 */
namespace Tizen.TV.System.RscManCenter
{
    class Logger
    {
        private const string LogTag = "RSC_CENTER_API_CS";

        public static void Info(string log, [global::System.Runtime.CompilerServices.CallerFilePath] string file = null, [global::System.Runtime.CompilerServices.CallerMemberName] string member = null, [global::System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            InternalLog.Info(LogTag, log, file, member, line);
        }
    }
}
