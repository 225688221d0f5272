/*
 * Times code sections with a stopwatch and logs the elapsed milliseconds under a
 * [STAPP_PERFORMANCE] tag; callers pair Start with End around the work being timed.
 */
using System.Diagnostics;
using ZenlaLix.Common;
using Tizen;

namespace RendaVan.Common
{
    public static class PerformanceChecker
    {
        public static Stopwatch Start()
        {
            return Stopwatch.StartNew();
        }

        public static void End(Stopwatch watch, string label)
        {
            // Stopping first fixes the elapsed time before the log line is built.
            watch.Stop();
            Logger.Info(string.Format("[STAPP_PERFORMANCE] {0}: {1}", label, watch.ElapsedMilliseconds), Logger.LogColor.Green, Logger.LogColor.Underline, Logger.LogColor.Bold);
        }

        public static void AddHwClockTrace(string label)
        {
            // Emits a start trace value under the given label.
            Tracer.TraceValue(TraceType.Start, label);
        }
    }
}
