using System;
using System.Globalization;
using Tizen.TV.Service.CoBA.Common;

namespace ContentsBrowser
{
    /// <summary>
    /// The contents browser's logger for lines written with string.Format placeholders ({0} ...):
    /// each line is formatted, tagged as the app's other lines are ("[CBHome]") and written to the
    /// CoBA log.
    /// </summary>
    internal sealed class CBLogger
    {
        public static CBLogger Instance { get; } = new CBLogger();

        private CBLogger()
        {
        }

        public void Debug(string format, params object[] args)
        {
            FSLogger.DebugC(Line(format, args));
        }

        public void Info(string format, params object[] args)
        {
            FSLogger.InfoC(Line(format, args));
        }

        public void Error(string format, params object[] args)
        {
            FSLogger.ErrorC(Line(format, args));
        }

        private static string Line(string format, object[] args)
        {
            string text = args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
            return LogClass.CB_APP + LogClass.END + text;
        }
    }
}
