/*
 * Declares the app's logging contract: messages at six levels plus a pair of trace marks. Every
 * method also takes the caller's file path, member name and line, which C# fills in at the call
 * site.
 */
using System.Runtime.CompilerServices;

namespace PanelKeyApp.Core.Infrastructures
{
    /// <summary>The app's log, by level; each line carries the caller's file, member and line.</summary>
    public interface ILogger
    {
        /// <summary>
        /// Callers pass only the message; the three defaults are replaced at every call site.
        /// </summary>
        void Debug(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0);
        void Error(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0);
        void Fatal(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0);
        void Info(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0);
        /// <summary>
        /// TraceBegin and TraceEnd take only the caller information; a pair of them marks a span of
        /// work.
        /// </summary>
        void TraceBegin([CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0);
        void TraceEnd([CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0);
        void Verbose(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0);
        void Warn(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0);
    }
}
