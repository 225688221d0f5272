/*
 * Exposes six logging delegates, one per level, that forward the message, tag and caller file,
 * member and line to Tizen's logging APIs. E and F write through InternalLog, while the other four
 * write through Log. The caller-info attributes sit on the delegate type, so the compiler fills
 * them in at each LOG call site.
 */
using System.Runtime.CompilerServices;
using Tizen;

namespace VisualController
{
    public class LOG
    {
        /// <summary>
        /// Because VCService.Tag is used as a default parameter value, it must be a compile-time
        /// constant.
        /// </summary>
        public delegate void DelegateLog(object errText, string tag = VCService.Tag,
            [CallerFilePath] string file = "",
            [CallerMemberName] string func = "",
            [CallerLineNumber] int line = 0);

        /// <summary>
        /// The "as string" cast turns any non-string message into null rather than its text. The
        /// fields are public and not readonly, so any of them can be reassigned.
        /// </summary>
        public static DelegateLog I = (str, tag, file, func, line) => Tizen.Log.Info(tag, str as string, file, func, line);
        public static DelegateLog W = (str, tag, file, func, line) => Tizen.Log.Warn(tag, str as string, file, func, line);
        public static DelegateLog D = (str, tag, file, func, line) => Tizen.Log.Debug(tag, str as string, file, func, line);
        public static DelegateLog E = (str, tag, file, func, line) => Tizen.InternalLog.Error(tag, str as string, file, func, line);
        public static DelegateLog F = (str, tag, file, func, line) => Tizen.InternalLog.Fatal(tag, str as string, file, func, line);
        public static DelegateLog V = (str, tag, file, func, line) => Tizen.Log.Verbose(tag, str as string, file, func, line);
    }
}
