/*
 * Routes every log call to Tizen.Log under the fixed SHORTCUT tag, with the compiler filling in
 * the caller's file, member and line. TimeLog measures durations with one shared stopwatch. A
 * start call first logs any timing still running under its earlier name, then restarts under the
 * new name. A stop call logs the elapsed milliseconds under the name it is given.
 */
using System.Runtime.CompilerServices;
using System.Diagnostics;

namespace Shortcut.Service
{
    internal static class Logger
    {
        private static readonly string Tag = "SHORTCUT";
        /// <summary>
        /// One stopwatch serves all callers, so only one measurement can run at a time.
        /// </summary>
        private static Stopwatch sw = new Stopwatch();
        private static string LogTitle = null;

        public static void Verbose(string message, [CallerFilePath] string file = "",
            [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Verbose(Tag, message, file, func, line);
        }

        public static void Debug(string message, [CallerFilePath] string file = "",
            [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Debug(Tag, message, file, func, line);
        }

        public static void Info(string message, [CallerFilePath] string file = "",
            [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Info(Tag, message, file, func, line);
        }

        public static void Warn(string message, [CallerFilePath] string file = "",
            [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Warn(Tag, message, file, func, line);
        }

        public static void Error(string message, [CallerFilePath] string file = "",
            [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Error(Tag, message, file, func, line);
        }

        public static void Fatal(string message, [CallerFilePath] string file = "",
            [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Tizen.Log.Fatal(Tag, message, file, func, line);
        }

        /// <summary>
        /// Example: TimeLog("A") followed by TimeLog("B") logs "A: &lt;n&gt;ms" and starts timing
        /// B, and TimeLog("B", false) then logs "B: &lt;m&gt;ms". The stop branch uses the name
        /// argument, not LogTitle.
        /// </summary>
        public static void TimeLog(string name, bool start=true)
        {
            if (start == true)
            {
                if (sw.IsRunning == true)
                {
                    sw.Stop();
                    Info(LogTitle + ": " + sw.ElapsedMilliseconds.ToString() + "ms");
                }

                sw.Reset();
                sw.Start();
                LogTitle = name;
            }
            else
            {
                sw.Stop();
                Info(name + ": " + sw.ElapsedMilliseconds.ToString() + "ms");
            }
        }
    }
}
