/*
 * Logger back end that passes only CKT-level events to Tizen.Tracer, and only when a marker file
 * existed when the logger was created.
 */
using System;
using System.IO;
using Tizen.TV.Service.CoBA.Common;
using Tracer = Tizen.Tracer;

namespace Tizen.TV.Service.CoBA.Common
{
    internal class HWLogger : FSLogger.IInternalLogger
    {
        private bool enable = false;

        public HWLogger()
        {
            try
            {
                // Checked once. On an exception, logging stays disabled and the error message is
                // traced instead.
                enable = File.Exists("/opt/etc/run_red_rabbit");
            }
            catch (Exception ex)
            {
                Tracer.TraceValue(0, "HWLogger Exception : " + ex.Message);
            }
        }

        public void Print(FSLogger.LogEvent ev)
        {
            if (!enable)
            {
                return;
            }

            if (ev.level == LogLevel.CKT)
            {
                // Traced as tag, slash, message.
                Tracer.TraceValue(0, ev.tag + "/" + ev.s);
            }
        }
    }
}
