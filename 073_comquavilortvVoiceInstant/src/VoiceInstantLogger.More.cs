using Tizen;
using System.Runtime.CompilerServices;

namespace com.quavilor.tv.VoiceInstant
{
    /// <summary>
    /// The named forms the onboarding and popup code calls: Info for popup bookkeeping, Msg for
    /// page-controller messages and Log for a bare "entered" trace, all under the same tag.
    /// </summary>
    internal partial class VoiceInstantLogger
    {
        public static void Info(string text, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Info(LogTag, text, file, func, line);
        }

        public static void Msg(string text, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Error(LogTag, text, file, func, line);
        }

        public static void Log([CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Error(LogTag, "Enter", file, func, line);
        }
    }
}
