using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Tizen.TV.Service.Ambient.Util
{
    /// <summary>
    /// A log class to log format message.
    /// This is a common log class. GUI log tag and data log tag is supported.
    /// </summary>
    /// <code>
    /// For using this class in C#, first you need import under code. 
    /// using Tizen.TV.Service.Ambient.Util; 
    /// </code>
    internal class StandardLog
    {
        public const string AMBIENT_LOG_GUI = "template-gui";
        public const string AMBIENT_LOG_DATA = "template-data";
        public const string AMBIENT_LOG_UNIT_TEST = "template-ut";

        /// <summary>
        /// The caller attributes fill in file, member and line at each call site, so callers pass
        /// only text and an optional tag.
        /// </summary>
        public delegate void TemplateLog(object errText,
            string tag = "template-app",
            [CallerFilePath] string file = "",
            [CallerMemberName] string func = "",
            [CallerLineNumber] int line = 0);

        /// <summary>
        /// The (string) cast throws if a non-string object is passed.
        /// </summary>
        public static TemplateLog I = (object str, string tag, string file, string func, int line) => Log.Info(tag, (string)str, file, func, line);
        public static TemplateLog W = (object str, string tag, string file, string func, int line) => Log.Warn(tag, (string)str, file, func, line);
        /// <summary>
        /// D and E write at warning level, the same as W.
        /// </summary>
        public static TemplateLog D = (object str, string tag, string file, string func, int line) => Log.Warn(tag, (string)str, file, func, line);
        public static TemplateLog E = (object str, string tag, string file, string func, int line) => Log.Warn(tag, (string)str, file, func, line);
    }

    /// <summary>
    /// A log class for debugging specific function only for test purpose.
    /// </summary>
    /// <code>
    /// For using this class in C#, first you need import under code. 
    /// using Tizen.TV.Service.Ambient.Util; 
    /// </code>
    internal class TestCaseLog : StandardLog
    {
        public static TemplateLog UT = (object str, string tag, string file, string func, int line) => InternalLog.Info(AMBIENT_LOG_UNIT_TEST, (string)str, file, func, line);
    }

    /// <summary>
    /// A log class for SerialLog purpose.
    /// </summary>
    /// <code>
    /// For using this class in C#, first you need import under code.
    /// using Tizen.TV.Service.Ambient.Util;
    /// </code>
    internal class SerialLog : StandardLog
    {
        /// <summary>
        /// Hides StandardLog.E. Calls written as SerialLog.E go to InternalLog at error level.
        /// </summary>
        public static TemplateLog E = (object str, string tag, string file, string func, int line) => InternalLog.Error(tag, (string)str, file, func, line);
    }

    internal class HWLog : StandardLog
    {
        /// <summary>
        /// Option code passed to prctl. It is used only by the extern declaration; nothing shown
        /// calls prctl.
        /// </summary>
        private const int PR_TASK_PERF_USER_TRACE = 666;
        private const string HW_LOG_TAG = "[template-app]";
        private const int defaultSerialLogTagSize = 13;
        private long startTime;

        [DllImport("libglib-2.0.so.0", EntryPoint = "prctl")]
        private static extern int prctl(int opt, [MarshalAs(UnmanagedType.LPStr)]string input, int size);

        /// <summary>
        /// Single shared instance, so SetStartHWTime and PrintHWTime use one start time across all
        /// callers.
        /// </summary>
        private static HWLog logTime = new HWLog();
        public static HWLog LogTime { get { return logTime; } }

        public void SetStartHWTime()
        {
            startTime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
        }

        /// <summary>
        /// Traces the milliseconds since the last SetStartHWTime. Without an earlier call,
        /// startTime is 0 and the value is the full wall-clock tick count.
        /// </summary>
        public void PrintHWTime(string msg)
        {
            long nowTime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
            Tracer.TraceValue(0, HW_LOG_TAG + "[Time : " + (nowTime - startTime) + " ] " + msg);
        }

        public static SerialLogHWClock H = (string msg) => Tracer.TraceValue(0, HW_LOG_TAG + msg);

        public delegate void SerialLogHWClock(string msg);
    }
}
