/*
 * Collects log lines from static calls, formats them, and passes each line to the built-in outputs
 * and to caller-registered receivers. Every public logging method ends in Write. Write stamps the
 * line with the thread and a microsecond steady clock, records it in a rolling buffer and the
 * per-thread last-log time, and then prints it outside the lock. Initialize and SetLogTag replace
 * the output list as a whole instead of editing it, so Write can iterate its snapshot without
 * holding the gate. Text is built by FormatC for the named-argument C methods and by FormatArgs
 * for value lists, and WriteS handles values that land in the caller-info parameters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// The CoBA log. Each line goes to the internal loggers (the system log under the app's tag, the
    /// log file that Initialize names, the hardware trace) and to the registered ILoggers.
    ///
    /// The C methods (DebugC, InfoC, ...) take a format with numbered marks that name their value:
    /// %d1..%d5 the whole numbers d1..d5, %s1..%s5 the strings s1..s5, %f1..%f5 the real numbers
    /// f1..f5; an unnumbered %d, %s or %f takes the next value of its kind. Called with plain values
    /// instead, each mark takes the value of its kind in turn (%d1 the first whole number, %s1 the
    /// first other value); a format with {0} marks is formatted as string.Format does.
    /// </summary>
    public static class FSLogger
    {
        /// <summary>The "no value" of the number and string arguments of the C methods.</summary>
        public const long UNDEF_INT = 9999999;
        /// <summary>
        /// Because this is null, an omitted string argument prints as the text null in FormatC.
        /// </summary>
        public const string UNDEF_STR = null;
        public const double UNDEF_DBL = 9999999.0;
        public const long EMPTY_TIMESTAMP = UNDEF_INT;

        public const int MAX_STR_BUFFER = 1024;

        /// <summary>Where the session logger keeps its files; exception reports are written there.</summary>
        public const string SSM_PATH = "/opt/usr/home/owner/share/ssmlog/";

        /// <summary>
        /// Adds the debug information of the object to an exception report.
        /// </summary>
        public interface IExceptionLog
        {
            /// <summary>
            /// Called once per registered object while a report is written; the returned text goes
            /// on its own line after anything the object wrote through the writer itself.
            /// </summary>
            string DebugInfo(ref StreamWriter writer);
        }

        /// <summary>
        /// Receives every log line.
        /// </summary>
        public interface ILogger
        {
            /// <summary>
            /// Gets the same values as LogEvent, with time in CurrentTime microseconds; Write calls
            /// it outside the gate, after the internal outputs, on the thread that logged.
            /// </summary>
            void Print(LogLevel level, string tag, string message, string member, string file, int line, int threadId, long time);
        }

        /// <summary>
        /// An output of the log.
        /// </summary>
        public interface IInternalLogger
        {
            /// <summary>
            /// All outputs of one line receive the same LogEvent instance.
            /// </summary>
            void Print(LogEvent ev);
        }

        /// <summary>
        /// One log line: its level, tag, text, caller, thread and time (microseconds).
        /// </summary>
        public class LogEvent
        {
            public LogLevel level;
            public string tag;
            public string s;
            public string func;
            public string file;
            public int line;
            public int threadId;
            public long time;
        }

        /// <summary>
        /// Guards every mutable static here: the logger lists, lastTime, latestLines, the package
        /// strings and TAG changes; outputs and receivers are called only after it is released.
        /// </summary>
        private static readonly object gate = new object();
        /// <summary>
        /// Null until Initialize or the first Write; after that it is only replaced by a new list
        /// and never edited in place, which lets Write iterate a snapshot outside the lock.
        /// </summary>
        private static List<IInternalLogger> internalLoggers = null;
        private static readonly List<ILogger> loggers = new List<ILogger>();
        private static readonly List<IExceptionLog> exceptionLogs = new List<IExceptionLog>();
        /// <summary>
        /// Keyed by ManagedThreadId; Write adds and overwrites entries, and nothing here removes
        /// them.
        /// </summary>
        private static readonly Dictionary<int, long> lastTime = new Dictionary<int, long>();
        /// <summary>
        /// Formatted lines kept for SaveLatestLog; Write trims it to LATEST_LINES, dropping the
        /// oldest lines first.
        /// </summary>
        private static readonly Queue<string> latestLines = new Queue<string>();
        private const int LATEST_LINES = 1000;

        private static string packageName = "";
        private static string ownerEmail = "";

        /// <summary>The tag of the app's log lines.</summary>
        public static string TAG { get; private set; } = "COBA";

        /// <summary>The call stack where it is read.</summary>
        public static string StackTrace => Environment.StackTrace;

        /// <summary>
        /// Sets the package, the log tag, the log file (none when null or empty) and the address that
        /// exception reports name.
        /// </summary>
        public static void Initialize(string packageName, string logTag, string fileLogPath, string packageOwnerEmail = "")
        {
            // The new output list is built outside the lock and swapped in whole, so lines logged
            // in the meantime still go to the previous list.
            var list = new List<IInternalLogger>();
            lock (gate)
            {
                FSLogger.packageName = packageName ?? "";
                FSLogger.ownerEmail = packageOwnerEmail ?? "";
                if (!string.IsNullOrEmpty(logTag))
                {
                    TAG = logTag;
                }
            }
            // TAG is read after the first lock, so a null or empty logTag keeps the previous tag,
            // which starts as COBA.
            list.Add(new DlogLogger(TAG));
            if (!string.IsNullOrEmpty(fileLogPath))
            {
                list.Add(new FileLogger(fileLogPath));
            }
            // Outputs print in list order: the system log, then the file when a path was given,
            // then the hardware trace.
            list.Add(new HWLogger());
            lock (gate)
            {
                internalLoggers = list;
            }
        }

        public static void SetLogTag(string tag)
        {
            if (string.IsNullOrEmpty(tag))
            {
                return;
            }
            lock (gate)
            {
                TAG = tag;
                // Before Initialize there is no list: only TAG changes, and the first Write then
                // creates its system logger with the new tag.
                if (internalLoggers != null)
                {
                    // Copies instead of editing, so a Write that already holds the old list keeps
                    // iterating an unchanged list.
                    var list = new List<IInternalLogger>(internalLoggers);
                    int i = list.FindIndex(l => l is DlogLogger);
                    if (i >= 0)
                    {
                        list[i] = new DlogLogger(tag);
                    }
                    internalLoggers = list;
                }
            }
        }

        public static string PackageName() => packageName;
        public static string OwnerEmail() => ownerEmail;

        public static void Finish()
        {
            lock (gate)
            {
                // Only the exception objects are dropped; registered ILoggers and the outputs stay
                // active.
                exceptionLogs.Clear();
            }
        }

        public static void RegisterLogger(ILogger logger)
        {
            lock (gate)
            {
                // Null and already-registered loggers are ignored, so each receiver gets every
                // line once.
                if (logger != null && !loggers.Contains(logger))
                {
                    loggers.Add(logger);
                }
            }
        }

        public static void UnregisterLogger(ILogger logger)
        {
            lock (gate)
            {
                // Removing a logger that was never registered does nothing.
                loggers.Remove(logger);
            }
        }

        public static void RegisterException(IExceptionLog log)
        {
            lock (gate)
            {
                if (log != null && !exceptionLogs.Contains(log))
                {
                    exceptionLogs.Add(log);
                }
            }
        }

        public static void UnregisterException(IExceptionLog log)
        {
            lock (gate)
            {
                exceptionLogs.Remove(log);
            }
        }

        #region Time
        /// <summary>A steady clock in microseconds.</summary>
        public static long CurrentTime()
        {
            // Converts ticks to microseconds through a double factor: with a Frequency of
            // 1,000,000,000 ticks per second the factor is 0.001, so 5,000,000,000 ticks give
            // 5,000,000.
            return (long)(Stopwatch.GetTimestamp() * (1000000.0 / Stopwatch.Frequency));
        }

        /// <summary>Seconds since 1970-01-01 UTC.</summary>
        public static int CurrentUTC()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        public static long CurrentUTCLong()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>CurrentTime of the thread's last log line; 0 when it has logged none.</summary>
        public static long LastTime(int threadId)
        {
            lock (gate)
            {
                // An id that has never logged yields 0.
                return lastTime.TryGetValue(threadId, out var t) ? t : 0;
            }
        }
        #endregion

        /// <summary>
        /// Writes the last lines of the log (at most lineNum) to the file.
        /// </summary>
        public static void SaveLatestLog(string path, int lineNum)
        {
            string[] lines;
            lock (gate)
            {
                // Copied under the lock so the file is written without blocking Write.
                lines = latestLines.ToArray();
            }
            // Takes the tail: with 1000 buffered lines and lineNum 200, from is 800. A lineNum
            // above the count starts at 0, and zero or a negative lineNum writes an empty file.
            int from = Math.Max(0, lines.Length - Math.Max(0, lineNum));
            try
            {
                File.WriteAllLines(path, lines[from..]);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                // ErrorC ends in Write and never calls SaveLatestLog, so a failed save cannot
                // recurse.
                ErrorC("SaveLatestLog failed: %s1", s1: e.Message);
            }
        }

        /// <summary>The name of an enum value (also as value.GetEnumName()).</summary>
        public static string GetEnumName(this Enum value)
        {
            // Null prints as the text null instead of throwing.
            return value?.ToString() ?? "null";
        }

        public static string GetEnumName(object value)
        {
            return value?.ToString() ?? "null";
        }

        public static void Assert(bool condition, string message = null, [CallerMemberName] string func = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
        {
            if (!condition)
            {
                // Only logs at FATAL level with the caller's place; execution continues whatever
                // the condition.
                Write(LogLevel.FATAL, "ASSERT: " + message, func, file, line);
            }
        }

        /// <summary>
        /// Logs the exception with its stack (and the watched call that it is about, from the
        /// watchdog); where the session log folder exists, also writes a report with the debug
        /// information of the registered objects.
        /// </summary>
        // Callers pass a null option (AppLauncher: FSLogger.Exception(e, null)): logged without a place.
        public static void Exception(Exception e, LogOption option) => Exception(e, option?.Function ?? "", option?.File ?? "", option?.Line ?? 0);

        public static void Exception(Exception e, [CallerMemberName] string func = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0, object call = null)
        {
            // A null exception is still logged but skips the report below.
            string text = e?.ToString() ?? "null exception";
            // call is used only when it is a CallObject; any other object is ignored, and a null
            // th prints an empty thread number.
            if (call is FSThreadWatchdog.CallObject watched)
            {
                text += string.Format(CultureInfo.InvariantCulture, " [watched call {0} by {1}, thread {2}]", watched.name, watched.caller, watched.th?.ManagedThreadId);
            }
            Write(LogLevel.EXCEPTION, text, func, file, line);
            // Reports are written only when the session log folder already exists; this code never
            // creates it.
            if (e != null && Directory.Exists(SSM_PATH))
            {
                WriteExceptionReport(e);
            }
        }

        private static void WriteExceptionReport(Exception e)
        {
            IExceptionLog[] logs;
            lock (gate)
            {
                // A snapshot, so DebugInfo runs without the gate held and registrations made
                // meanwhile do not change the loop.
                logs = exceptionLogs.ToArray();
            }
            try
            {
                // The name is Exception_<package>_<UTC seconds>.txt in the session log folder.
                string path = Path.Combine(SSM_PATH, string.Format(CultureInfo.InvariantCulture, "Exception_{0}_{1}.txt", packageName, CurrentUTCLong()));
                using (var writer = new StreamWriter(path))
                {
                    writer.WriteLine("PackageName: " + packageName + " Owner: " + ownerEmail);
                    writer.WriteLine(e.ToString());
                    // A using variable cannot be passed by ref, so DebugInfo gets a copy;
                    // reassigning it there does not change the writer this loop writes to.
                    var w = writer;
                    foreach (var log in logs)
                    {
                        writer.WriteLine(log.DebugInfo(ref w));
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                // Calls Write directly, not Exception, so a failed report does not try to write
                // another report.
                Write(LogLevel.ERR, "Exception report not written: " + ex.Message, nameof(WriteExceptionReport), "", 0);
            }
        }

        #region Plain methods
        /// <summary>
        /// Extra string values bind to func and file and so reach WriteS; values of other types
        /// select the params overload, which logs with no caller place.
        /// </summary>
        public static void Debug(string s = null, [CallerMemberName] string func = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0) => WriteS(LogLevel.DBG, s, func, file, line);
        public static void Debug(object o, [CallerMemberName] string func = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0) => Write(LogLevel.DBG, ValueText(o), func, file, line);
        public static void Debug(string format, params object[] args) => Write(LogLevel.DBG, FormatArgs(format, args), "", "", 0);

        public static void Info(string s = null, [CallerMemberName] string func = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0) => WriteS(LogLevel.INF, s, func, file, line);
        public static void Info(object o, [CallerMemberName] string func = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0) => Write(LogLevel.INF, ValueText(o), func, file, line);
        public static void Info(string format, params object[] args) => Write(LogLevel.INF, FormatArgs(format, args), "", "", 0);

        public static void Warning(string s = null, [CallerMemberName] string func = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0) => WriteS(LogLevel.WRN, s, func, file, line);
        public static void Warning(object o, [CallerMemberName] string func = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0) => Write(LogLevel.WRN, ValueText(o), func, file, line);
        public static void Warning(string format, params object[] args) => Write(LogLevel.WRN, FormatArgs(format, args), "", "", 0);

        public static void Error(string s = null, [CallerMemberName] string func = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0) => WriteS(LogLevel.ERR, s, func, file, line);
        public static void Error(object o, [CallerMemberName] string func = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0) => Write(LogLevel.ERR, ValueText(o), func, file, line);
        /// <summary>
        /// A null option logs without a place, as the Exception overload does.
        /// </summary>
        public static void Error(object o, LogOption option) => Write(LogLevel.ERR, ValueText(o), option?.Function ?? "", option?.File ?? "", option?.Line ?? 0);
        public static void Error(string format, params object[] args) => Write(LogLevel.ERR, FormatArgs(format, args), "", "", 0);

        /// <summary>
        /// E logs exactly as Error does, at ERR level.
        /// </summary>
        public static void E(string s = null, [CallerMemberName] string func = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0) => WriteS(LogLevel.ERR, s, func, file, line);
        public static void E(object o, [CallerMemberName] string func = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0) => Write(LogLevel.ERR, ValueText(o), func, file, line);
        public static void E(string format, params object[] args) => Write(LogLevel.ERR, FormatArgs(format, args), "", "", 0);

        public static void CheckTime(string s = null, [CallerMemberName] string func = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0) => WriteS(LogLevel.CKT, s, func, file, line);
        public static void CheckTime(object o, [CallerMemberName] string func = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0) => Write(LogLevel.CKT, ValueText(o), func, file, line);
        public static void CheckTime(string format, params object[] args) => Write(LogLevel.CKT, FormatArgs(format, args), "", "", 0);
        #endregion

        #region C methods
        /// <summary>
        /// Values are given by name, as in s1: name or d2: count; a call whose positional values do
        /// not fit these parameters falls to the params overload and FormatArgs.
        /// </summary>
        public static void DebugC(string format = null, long d1 = UNDEF_INT, long d2 = UNDEF_INT, long d3 = UNDEF_INT, long d4 = UNDEF_INT, long d5 = UNDEF_INT,
            string s1 = UNDEF_STR, string s2 = UNDEF_STR, string s3 = UNDEF_STR, string s4 = UNDEF_STR, string s5 = UNDEF_STR,
            double f1 = UNDEF_DBL, double f2 = UNDEF_DBL, double f3 = UNDEF_DBL, double f4 = UNDEF_DBL, double f5 = UNDEF_DBL,
            [CallerMemberName] string func = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
            => Write(LogLevel.DBG, FormatC(format, d1, d2, d3, d4, d5, s1, s2, s3, s4, s5, f1, f2, f3, f4, f5), func, file, line);
        public static void DebugC(string format, params object[] args) => Write(LogLevel.DBG, FormatArgs(format, args), "", "", 0);

        public static void InfoC(string format = null, long d1 = UNDEF_INT, long d2 = UNDEF_INT, long d3 = UNDEF_INT, long d4 = UNDEF_INT, long d5 = UNDEF_INT,
            string s1 = UNDEF_STR, string s2 = UNDEF_STR, string s3 = UNDEF_STR, string s4 = UNDEF_STR, string s5 = UNDEF_STR,
            double f1 = UNDEF_DBL, double f2 = UNDEF_DBL, double f3 = UNDEF_DBL, double f4 = UNDEF_DBL, double f5 = UNDEF_DBL,
            [CallerMemberName] string func = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
            => Write(LogLevel.INF, FormatC(format, d1, d2, d3, d4, d5, s1, s2, s3, s4, s5, f1, f2, f3, f4, f5), func, file, line);
        public static void InfoC(string format, params object[] args) => Write(LogLevel.INF, FormatArgs(format, args), "", "", 0);

        public static void WarningC(string format = null, long d1 = UNDEF_INT, long d2 = UNDEF_INT, long d3 = UNDEF_INT, long d4 = UNDEF_INT, long d5 = UNDEF_INT,
            string s1 = UNDEF_STR, string s2 = UNDEF_STR, string s3 = UNDEF_STR, string s4 = UNDEF_STR, string s5 = UNDEF_STR,
            double f1 = UNDEF_DBL, double f2 = UNDEF_DBL, double f3 = UNDEF_DBL, double f4 = UNDEF_DBL, double f5 = UNDEF_DBL,
            [CallerMemberName] string func = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
            => Write(LogLevel.WRN, FormatC(format, d1, d2, d3, d4, d5, s1, s2, s3, s4, s5, f1, f2, f3, f4, f5), func, file, line);
        public static void WarningC(string format, params object[] args) => Write(LogLevel.WRN, FormatArgs(format, args), "", "", 0);

        public static void ErrorC(string format = null, long d1 = UNDEF_INT, long d2 = UNDEF_INT, long d3 = UNDEF_INT, long d4 = UNDEF_INT, long d5 = UNDEF_INT,
            string s1 = UNDEF_STR, string s2 = UNDEF_STR, string s3 = UNDEF_STR, string s4 = UNDEF_STR, string s5 = UNDEF_STR,
            double f1 = UNDEF_DBL, double f2 = UNDEF_DBL, double f3 = UNDEF_DBL, double f4 = UNDEF_DBL, double f5 = UNDEF_DBL,
            [CallerMemberName] string func = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
            => Write(LogLevel.ERR, FormatC(format, d1, d2, d3, d4, d5, s1, s2, s3, s4, s5, f1, f2, f3, f4, f5), func, file, line);
        public static void ErrorC(string format, params object[] args) => Write(LogLevel.ERR, FormatArgs(format, args), "", "", 0);

        public static void CheckTimeC(string format = null, long d1 = UNDEF_INT, long d2 = UNDEF_INT, long d3 = UNDEF_INT, long d4 = UNDEF_INT, long d5 = UNDEF_INT,
            string s1 = UNDEF_STR, string s2 = UNDEF_STR, string s3 = UNDEF_STR, string s4 = UNDEF_STR, string s5 = UNDEF_STR,
            double f1 = UNDEF_DBL, double f2 = UNDEF_DBL, double f3 = UNDEF_DBL, double f4 = UNDEF_DBL, double f5 = UNDEF_DBL,
            [CallerMemberName] string func = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
            => Write(LogLevel.CKT, FormatC(format, d1, d2, d3, d4, d5, s1, s2, s3, s4, s5, f1, f2, f3, f4, f5), func, file, line);
        public static void CheckTimeC(string format, params object[] args) => Write(LogLevel.CKT, FormatArgs(format, args), "", "", 0);
        #endregion

        #region Formatting
        /// <summary>
        /// Matches % plus a kind and an optional digit 1 to 9; a 0 or a second digit stays as text
        /// after the mark, so %d12 is %d1 followed by 2.
        /// </summary>
        private static readonly Regex markPattern = new Regex(@"%([sdf])([1-9]?)", RegexOptions.Compiled);
        /// <summary>
        /// Matches string.Format items such as {0}, {1,5} or {2:F2}.
        /// </summary>
        private static readonly Regex indexPattern = new Regex(@"\{\d+(,[^}]*)?(:[^}]*)?\}", RegexOptions.Compiled);

        /// <summary>
        /// Replaces each %dN, %sN and %fN of the format with the argument of that name.
        /// </summary>
        public static string FormatC(string format, long d1, long d2, long d3, long d4, long d5,
            string s1, string s2, string s3, string s4, string s5,
            double f1, double f2, double f3, double f4, double f5)
        {
            if (format == null)
            {
                return "";
            }
            // Without any % no mark can match, so the format is returned as is.
            if (format.IndexOf('%') < 0)
            {
                return format;
            }
            long[] d = { d1, d2, d3, d4, d5 };
            string[] s = { s1, s2, s3, s4, s5 };
            double[] f = { f1, f2, f3, f4, f5 };
            var unnumbered = new Dictionary<char, int> { ['d'] = 0, ['f'] = 0, ['s'] = 0 };
            return markPattern.Replace(format, m =>
            {
                char kind = m.Groups[1].Value[0];
                // A numbered mark uses its digit minus one. An unnumbered mark uses its kind's own
                // counter, which ignores numbered marks, so "%d %d2 %d" prints d1, d2, then d2
                // again.
                int n = m.Groups[2].Length > 0 ? m.Groups[2].Value[0] - '1' : unnumbered[kind]++;
                // An index beyond the fifth, from %d6 or a sixth unnumbered mark, leaves the mark
                // in the output.
                if (n > 4)
                {
                    return m.Value;
                }
                switch (kind)
                {
                    case 'd':
                        // Invariant culture keeps 1.5 as 1.5; omitted numbers print their UNDEF
                        // default, and omitted strings print null.
                        return d[n].ToString(CultureInfo.InvariantCulture);
                    case 'f':
                        return f[n].ToString(CultureInfo.InvariantCulture);
                    default:
                        return s[n] ?? "null";
                }
            });
        }

        /// <summary>
        /// Formats plain values: by numbered marks, each mark taking the value of its kind in turn;
        /// by {0} marks as string.Format; a format without marks gets the values after it. A null
        /// format takes the first value as the format.
        /// </summary>
        public static string FormatArgs(string format, object[] args)
        {
            // LogOption values are removed first so they never count as values.
            if (args != null && global::System.Array.Exists(args, a => a is LogOption))
            {
                args = global::System.Array.FindAll(args, a => !(a is LogOption));
            }
            if (args == null || args.Length == 0)
            {
                // Without values the format is returned as is, marks included; a null format gives
                // empty text.
                return format ?? "";
            }
            // (null, "a %s1", x) uses the first string as the format and the rest as values; a
            // null format with a non-string first value ends up as the values, each preceded by a
            // space.
            if (format == null && args[0] is string first)
            {
                format = first;
                args = args[1..];
            }
            format = format ?? "";

            if (markPattern.IsMatch(format))
            {
                // Values are grouped by KindOf, so %d1 means the first whole number among the
                // values wherever it sits: ("%s1 took %d1 ms", "load", 42) gives "load took 42
                // ms".
                var byKind = new Dictionary<char, List<object>> { ['d'] = new List<object>(), ['f'] = new List<object>(), ['s'] = new List<object>() };
                foreach (var a in args)
                {
                    byKind[KindOf(a)].Add(a);
                }
                int order = 0;
                var unnumbered = new Dictionary<char, int> { ['d'] = 0, ['f'] = 0, ['s'] = 0 };
                return markPattern.Replace(format, m =>
                {
                    char kind = m.Groups[1].Value[0];
                    int n = m.Groups[2].Length > 0 ? m.Groups[2].Value[0] - '1' : unnumbered[kind]++;
                    var list = byKind[kind];
                    int at = order++;
                    if (n < list.Count)
                    {
                        return ValueText(list[n]);
                    }
                    // When the kind has too few values, the mark takes the value at its own
                    // position among all marks: ("%d1 %d2", 5, "x") gives "5 x". Past the last
                    // value the mark stays as written.
                    return at < args.Length ? ValueText(args[at]) : m.Value;
                });
            }
            if (indexPattern.IsMatch(format))
            {
                try
                {
                    // Items that do not fit the values, such as {1} with one value, throw
                    // FormatException, and the format then falls through to appending.
                    return string.Format(CultureInfo.InvariantCulture, format, args);
                }
                catch (FormatException)
                {
                }
            }
            // Plain text gets each value after a space: ("started", 3) gives "started 3".
            var sb = new StringBuilder(format);
            foreach (var a in args)
            {
                sb.Append(' ').Append(ValueText(a));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Every integer type counts as d, float, double and decimal count as f, and anything else,
        /// strings, bool and char included, counts as s.
        /// </summary>
        private static char KindOf(object value)
        {
            switch (value)
            {
                case sbyte _:
                case byte _:
                case short _:
                case ushort _:
                case int _:
                case uint _:
                case long _:
                case ulong _:
                    return 'd';
                case float _:
                case double _:
                case decimal _:
                    return 'f';
                default:
                    return 's';
            }
        }

        private static string ValueText(object value)
        {
            if (value == null)
            {
                return "null";
            }
            // Formattable values print with the invariant culture, so 1.5 never becomes 1,5; enums
            // are excluded and print their name through ToString.
            if (value is IFormattable formattable && !(value is Enum))
            {
                return formattable.ToString(null, CultureInfo.InvariantCulture);
            }
            return value.ToString();
        }

        /// <summary>
        /// The text of a plain method's line. The values of a format with marks come in the places
        /// of the caller information: FSLogger.Debug("copied %s1 to %s2", from, to). With no text
        /// the function's name (or the text given in its place) is the line.
        /// </summary>
        private static void WriteS(LogLevel level, string s, string func, string file, int line)
        {
            // file counts as real caller data when it is empty or a rooted .cs path; anything else
            // means the caller passed a value in its place.
            bool callerFile = string.IsNullOrEmpty(file) || (Path.IsPathRooted(file) && file.EndsWith(".cs", StringComparison.Ordinal));
            string message;
            if (s == null)
            {
                // With no text the line is the member name. If a value sits in file, func is used
                // as a format over it: E(null, "x=%s1", "5") logs x=5.
                message = callerFile ? func : FormatArgs(func, new object[] { file });
            }
            else if (!string.IsNullOrEmpty(func) && (markPattern.IsMatch(s) || indexPattern.IsMatch(s)))
            {
                // Debug("copied %s1 to %s2", "a", "b") formats with {"a", "b"} into "copied a to
                // b". With a real caller file only func is passed, so %s1 prints the member name.
                // The raw func and file still go to Write as the line's place.
                message = FormatArgs(s, callerFile ? new object[] { func } : new object[] { func, file });
            }
            else
            {
                message = s;
            }
            Write(level, message, func, file, line);
        }
        #endregion

        private static void Write(LogLevel level, string message, string func, string file, int line)
        {
            int threadId = Thread.CurrentThread.ManagedThreadId;
            // The time is taken before the gate, so lines from different threads can enter the
            // buffer slightly out of time order.
            long time = CurrentTime();
            var ev = new LogEvent
            {
                level = level,
                tag = TAG,
                s = message ?? "",
                func = func ?? "",
                file = file ?? "",
                line = line,
                threadId = threadId,
                time = time,
            };

            List<IInternalLogger> outputs;
            ILogger[] receivers;
            lock (gate)
            {
                lastTime[threadId] = time;
                // Buffered text is time, thread, level, function and message, for example 123456
                // T7 DBG Load: started.
                latestLines.Enqueue(string.Format(CultureInfo.InvariantCulture, "{0} T{1} {2} {3}: {4}", time, threadId, level, ev.func, ev.s));
                while (latestLines.Count > LATEST_LINES)
                {
                    latestLines.Dequeue();
                }
                if (internalLoggers == null)
                {
                    // Logging before Initialize creates only a system-log output with the current
                    // TAG; Initialize later replaces it.
                    internalLoggers = new List<IInternalLogger> { new DlogLogger(TAG) };
                }
                outputs = internalLoggers;
                // Receivers are copied only when some exist, so unregistering from inside Print
                // does not disturb this loop.
                receivers = loggers.Count > 0 ? loggers.ToArray() : null;
            }

            // Called outside the gate, so a slow output does not block logging on other threads.
            foreach (var output in outputs)
            {
                output.Print(ev);
            }
            if (receivers != null)
            {
                foreach (var receiver in receivers)
                {
                    // tag comes from the event, as read when the line was made, even if SetLogTag
                    // changed TAG meanwhile.
                    receiver.Print(level, ev.tag, ev.s, ev.func, ev.file, line, threadId, time);
                }
            }
        }
    }
}
