/*
 * Thin logging front end: each of the four level methods forwards the message to InternalLog under
 * one fixed tag, along with the caller's file path, member name and line number. The compiler
 * fills those three in through the caller-info attributes whenever the call site leaves them out.
 */
using System.Runtime.CompilerServices;

namespace Tizen.TV.VoiceAppConfig
{
    internal sealed class Logger
    {
        /// <summary>
        /// Tag attached to every message sent through this class.
        /// </summary>
        public const string LOGTAG = "voiceapp-config-api";
        public static void Debug(string log, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Debug(LOGTAG, log, file, func, line);
        }

        public static void Info(string log, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Info(LOGTAG, log, file, func, line);
        }

        public static void Warn(string log, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Warn(LOGTAG, log, file, func, line);
        }

        public static void Error(string log, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Error(LOGTAG, log, file, func, line);
        }
    }
}
