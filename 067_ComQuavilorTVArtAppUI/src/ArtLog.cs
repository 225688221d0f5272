/*
 * Wraps FSLogger behind static delegate fields, so a call such as ArtLog.E("...") has the caller's
 * member, file and line filled in by the Caller attributes. The long names return the same
 * delegates, and H sends a tagged message through a native prctl call. Initialize prepares the DB
 * with the package name and an eight-thread parallel pool; Finish stops that pool and the debug
 * output.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.TV.Service.CoBA.Common;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class ArtLog{
        private const string PACKAGE_NAME = "org.tizen.art-app";
        private const string LOG_TAG = "art-app";

        /// <summary>
        /// Caller attributes on delegate parameters take effect at each call site, so the logged
        /// location is the code calling ArtLog, not this class.
        /// </summary>
        public delegate void Log(string message = "", [CallerMemberName]  string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        public delegate void ExceptionLog(Exception e, [CallerMemberName]  string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);

        // Log Severity & func Ptr
        public static Log I = (string message, string memberName, string sourceFilePath, int sourceLineNumber) => {
            FSLogger.Info(message, memberName, sourceFilePath, sourceLineNumber);
        };
        public static Log D = (string message, string memberName, string sourceFilePath, int sourceLineNumber) => {
            FSLogger.Debug(message, memberName, sourceFilePath, sourceLineNumber);
        };
        public static Log W = (string message, string memberName, string sourceFilePath, int sourceLineNumber) => {
            FSLogger.Warning(message, memberName, sourceFilePath, sourceLineNumber);
        };
        public static Log E = (string message, string memberName, string sourceFilePath, int sourceLineNumber) => {
            FSLogger.Error(message, memberName, sourceFilePath, sourceLineNumber);
        };
        /// <summary>
        /// Sends the message to FSLogger.CheckTime. ArtApp uses it at lifecycle points such as the
        /// constructor, OnCreate and OnPause.
        /// </summary>
        public static Log C = (string message, string memberName, string sourceFilePath, int sourceLineNumber) => {
            FSLogger.CheckTime( message, memberName, sourceFilePath, sourceLineNumber);
        };
        // The same severities under the long names some files use.
        public static Log Error => E;
        public static Log Info => I;
        public static Log Debug => D;
        public static Log Warn => W;
        /// <summary>Logs the calling member's name (a trace of the call).</summary>
        public static void TraceFunction([CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => D(memberName, memberName, sourceFilePath, sourceLineNumber);
        /// <summary>
        /// Sends the exception and the caller location to FSLogger.Exception.
        /// </summary>
        public static ExceptionLog Exception = (Exception e, string memberName, string sourceFilePath, int sourceLineNumber) => {
            FSLogger.Exception( e, memberName, sourceFilePath, sourceLineNumber);
        };

        private const int PR_TASK_PERF_USER_TRACE = 666;
        private const string HW_LOG_TAG = "[art]";


        [DllImport("libglib-2.0.so.0", EntryPoint = "prctl")]
        private static extern int prctl(int opt, [MarshalAs(UnmanagedType.LPStr)] string input, int size);

        public delegate void SerialLogHWClock(string msg);
        /// <summary>
        /// Prefixes "[art]" to the message and passes the text and its length to prctl.
        /// </summary>
        public static SerialLogHWClock H = (string msg) => {
            prctl(PR_TASK_PERF_USER_TRACE, HW_LOG_TAG + msg, (HW_LOG_TAG + msg).Length);
        };

        /// <summary>
        /// Exceptions from DB or thread pool setup are logged and not rethrown, so the ArtApp
        /// constructor still completes.
        /// </summary>
        public static void Initialize()
        {
            try
            {
                DB.Initialize(PACKAGE_NAME);
                FSParallelThread.Initialize(8);
            }
            catch (Exception e)
            {
                FSLogger.Exception( e );
            }
        }

        public static void Finish()
        {
            // Stops the pool that Initialize started with eight threads, then finishes debug
            // output.
            FSParallelThread.Finish();

            FSDebug.Finish();
        }
    }
}
