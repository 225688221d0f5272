using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class UIDump
    {
        private const string LOG_TAG = "DUMP";
        /// <summary>
        /// Plain log delegates tagged "DUMP". The object argument is converted with ToString, so
        /// any message type is accepted.
        /// </summary>
        public delegate void Log(object errText, string tag = LOG_TAG);

        public static Log I = (object str, string tag) =>
                Tizen.InternalLog.Info(tag, str?.ToString());

        public static Log D = (object str, string tag) =>
                Tizen.InternalLog.Debug(tag, str?.ToString());

        public static Log W = (object str, string tag) =>
                Tizen.InternalLog.Warn(tag, str?.ToString());

        public static Log E = (object str, string tag) =>
                Tizen.InternalLog.Error(tag, str?.ToString());
    }
}
