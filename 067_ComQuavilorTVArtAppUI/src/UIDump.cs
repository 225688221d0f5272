using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class UIDump
    {
        private const string LOG_TAG = "DUMP";
        /// <summary>
        /// Plain log delegates tagged "DUMP". The object argument is cast to string, so any other
        /// type throws InvalidCastException.
        /// </summary>
        public delegate void Log(object errText, string tag = LOG_TAG);

        public static Log I = (object str, string tag) =>
                Tizen.InternalLog.Info(tag, (string)str);

        public static Log D = (object str, string tag) =>
                Tizen.InternalLog.Debug(tag, (string)str);

        public static Log W = (object str, string tag) =>
                Tizen.InternalLog.Warn(tag, (string)str);

        public static Log E = (object str, string tag) =>
                Tizen.InternalLog.Error(tag, (string)str);
    }
}
