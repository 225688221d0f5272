/*
 * Sends log messages to the platform's InternalLog at five levels under two fixed tags, one for
 * general messages and one for KPI messages. Each level is a public static delegate field whose
 * lambda forwards the text, file, member name and line to the matching InternalLog method. The
 * fields are not readonly, so an assignment elsewhere would replace a level's behavior.
 */
using Tizen;
using System.Runtime.CompilerServices;

namespace com.quavilor.tv.VoiceInstant
{
    internal partial class VoiceInstantLogger
    {
        private const string LogTag = "SI-VOICE-INSTANT" ;
        /// <summary>
        /// The caller-info attributes sit on the delegate's parameters. A call such as
        /// VoiceInstantLogger.E("OnCreate()") from Program.OnCreate therefore gets the calling
        /// file, "OnCreate" and its line filled in by the compiler, and the text itself defaults to
        /// empty.
        /// </summary>
        public delegate void VoiceInstantLog(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0);

        public static VoiceInstantLog D = (string str, string file, string func, int line) => { InternalLog.Debug(LogTag, str, file, func, line); };
        public static VoiceInstantLog I = (string str, string file, string func, int line) => { InternalLog.Info(LogTag, str, file, func, line); };
        public static VoiceInstantLog W = (string str, string file, string func, int line) => { InternalLog.Warn(LogTag, str, file, func, line); };
        public static VoiceInstantLog E = (string str, string file, string func, int line) => { InternalLog.Error(LogTag, str, file, func, line); };
        public static VoiceInstantLog F = (string str, string file, string func, int line) => { InternalLog.Fatal(LogTag, str, file, func, line); };
    }

    public class VoiceInstantKPILogger
    {
        private const string LogTagKPI = "SI-VOICE-INSTANT-KPI" ;
        /// <summary>
        /// Unlike the general logger, the text has no default and must be passed on every call.
        /// </summary>
        public delegate void VoiceInstantKPILog(string text, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0);

        public static VoiceInstantKPILog D = (string str, string file, string func, int line) => { InternalLog.Debug(LogTagKPI, str, file, func, line); };
        public static VoiceInstantKPILog I = (string str, string file, string func, int line) => { InternalLog.Info(LogTagKPI, str, file, func, line); };
        public static VoiceInstantKPILog W = (string str, string file, string func, int line) => { InternalLog.Warn(LogTagKPI, str, file, func, line); };
        public static VoiceInstantKPILog E = (string str, string file, string func, int line) => { InternalLog.Error(LogTagKPI, str, file, func, line); };
        public static VoiceInstantKPILog F = (string str, string file, string func, int line) => { InternalLog.Fatal(LogTagKPI, str, file, func, line); };
    }
}
