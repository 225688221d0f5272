/*
 * Adapts the core ILogger interface to the Tizen Log API and tags every line with the tag given at
 * construction. Each method forwards the message together with the caller's file, member and line.
 * The compiler fills these in at the call site through the Caller attributes.
 */
using PanelKeyApp.Core.Infrastructures;
using System.Runtime.CompilerServices;
using Tizen;

namespace PanelKeyApp.TizenTV.Infrastructures
{
    public class TizenTVLogger : ILogger
    {
        /*/
        Info：~/logs/system/messages
        warning：~/logs/system/messages
           verbose：~/logs/dlog_file_log
           error：~/logs/extended
           debug：~/logs/dlog_file_log
           fatal：~/logs/crash
        /*/
        private string _tag;
        public TizenTVLogger(string tag)
        {
            _tag = tag;
        }

        /// <summary>
        /// Debug messages are forwarded to Log.Info, so they are written at Info level.
        /// </summary>
        public void Debug(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {            
            Log.Info(_tag, message, file, func, line);
        }

        public void Error(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Log.Error(_tag, message, file, func, line);
        }

        public void Fatal(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Log.Fatal(_tag, message, file, func, line);
        }

        public void Info(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Log.Info(_tag, message, file, func, line);
        }

        public void TraceBegin([CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            // Passes the received caller info through explicitly; otherwise the log would name
            // this method instead of the traced one.
            Info("BEGIN", file, func, line);
        }

        public void TraceEnd([CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Info("END", file, func, line);
        }

        public void Verbose(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Log.Verbose(_tag, message, file, func, line);
        }

        public void Warn(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            Log.Warn(_tag, message, file, func, line);
        }
    }
}
