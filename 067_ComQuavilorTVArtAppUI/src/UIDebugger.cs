using System.Runtime.CompilerServices;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class UIDebugger
    {
        private const string LOG_TAG = "DEBUGGER";
        /// <summary>
        /// The caller attributes fill in the file, member and line at each call site. This works
        /// because the delegate's Invoke carries the attributes, and it breaks if those arguments
        /// are passed explicitly.
        /// </summary>
        public delegate void Log(object errText, string tag = LOG_TAG, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0);

        /// <summary>
        /// The object argument is converted with ToString, so any message type is accepted. A call with
        /// four strings instead sets tag, file and func.
        /// </summary>
        public static Log I = (object str, string tag, string file, string func, int line) =>
                Tizen.InternalLog.Info(tag, str?.ToString(), file, func, line);

        public static Log D = (object str, string tag, string file, string func, int line) =>
                Tizen.InternalLog.Debug(tag, str?.ToString(), file, func, line);

        public static Log W = (object str, string tag, string file, string func, int line) =>
                Tizen.InternalLog.Warn(tag, str?.ToString(), file, func, line);

        public static Log E = (object str, string tag, string file, string func, int line) =>
                Tizen.InternalLog.Error(tag, str?.ToString(), file, func, line);
    }
}
