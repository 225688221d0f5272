/*
 * Forwards each log call to FSLogger with the caller's member name, file path and line number.
 * These are filled in at the call site by the caller-info attributes, so the log shows where
 * CommLogger was called, not this class.
 */
using System.Runtime.CompilerServices;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    /// <summary>
    /// The virtual remote's log: each line goes to the CoBA log (FSLogger) with the caller's
    /// member, file and line.
    /// </summary>
    internal static class CommLogger
    {
        /// <summary>
        /// Callers pass only msg; the other three parameters should be left to their defaults.
        /// </summary>
        public static void Error(string msg = "", [CallerMemberName] string func = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
        {
            FSLogger.Error(msg, func, file, line);
        }

        public static void Info(string msg = "", [CallerMemberName] string func = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
        {
            FSLogger.Info(msg, func, file, line);
        }

        /// <summary>
        /// Writes at the same level as Info.
        /// </summary>
        public static void InfoC(string msg = "", [CallerMemberName] string func = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
        {
            FSLogger.Info(msg, func, file, line);
        }

        /// <summary>
        /// Maps to FSLogger.Warning.
        /// </summary>
        public static void Warn(string msg = "", [CallerMemberName] string func = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
        {
            FSLogger.Warning(msg, func, file, line);
        }

        public static void Debug(string msg = "", [CallerMemberName] string func = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
        {
            FSLogger.Debug(msg, func, file, line);
        }
    }
}
