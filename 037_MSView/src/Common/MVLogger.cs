using System;
using System.Runtime.CompilerServices;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Common
{
    /// <summary>
    /// MSView's log: FSLogger lines tagged with the scenario they belong to, so one scenario can
    /// be followed through the log.
    /// </summary>
    internal static class MVLogger
    {
        /// <summary>The scenarios (combinable): app control, multi-view mode, placing apps on screens (PF), screen changes, show delay.</summary>
        [Flags]
        public enum MVScenario
        {
            NONE = 0,
            AC = 1,
            MM = 2,
            PF = 4,
            SC = 8,
            SD = 16,
        }

        static string Tag(MVScenario scenario, string message) => "[" + scenario + "] " + (message ?? "");

        public static void Error(MVScenario scenario, string message = "", [CallerMemberName] string func = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
            => FSLogger.Error(Tag(scenario, message), func, file, line);

        public static void Info(MVScenario scenario, string message = "", [CallerMemberName] string func = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
            => FSLogger.Info(Tag(scenario, message), func, file, line);

        public static void Debug(MVScenario scenario, string message = "", [CallerMemberName] string func = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
            => FSLogger.Debug(Tag(scenario, message), func, file, line);

        public static void CheckTime(MVScenario scenario, string message = "", [CallerMemberName] string func = "")
            => FSLogger.CheckTime(Tag(scenario, message), func);
    }
}
