/*
 * Registers itself with FSLogger as an exception-log source and, only in develop mode, builds a
 * text report of CPU and thread timing. CountingSpeed counts loop turns until FSLogger.CurrentTime
 * has advanced by 10000. The report runs it five times and labels each count as per 10 ms. It then
 * adds the current process id with its total and user processor times in milliseconds, followed by
 * one line per thread with its state and times.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Performance Information
    /// </summary>
    class PerformanceInfo : FSLogger.IExceptionLog
    {
        /// <summary>
        /// Performance Info constructor.
        /// </summary>
        public PerformanceInfo()
        {
            FSLogger.RegisterException (this);
        }
        ~PerformanceInfo()
        {
            // The finalizer removes the registration made in the constructor.
            FSLogger.UnregisterException (this);
        }

        /// <summary>
        /// Busy-waits for the whole interval, so the count drops when other work competes for the
        /// CPU.
        /// </summary>
        internal static long CountingSpeed()
        {
            long timeStamp = FSLogger.CurrentTime ();
            long ret = 0;
            do {
                ret++;
            } while(FSLogger.CurrentTime() - timeStamp < 10000);

            return ret;
        }

        /// <summary>
        /// Debug Information in SsmLogger.
        /// </summary>
        /// <param name="writer">SSMLogger's Stream Writer.</param>
        /// <returns></returns>
        public string DebugInfo(ref StreamWriter writer)
        {
            // Outside develop mode the report is empty and no timing is run.
            if (FSSystemProperty.IsDevelopMode == false)
                return "";

            Stopwatch performance = Stopwatch.StartNew();
            string strPerf="";

            for(int i=1;i<=5; i++)
            {
                strPerf = strPerf + String.Format ("PERF: count: {0} / 10 ms\n", CountingSpeed ());
            }

            try
            {
                using (Process proc = Process.GetCurrentProcess())
                {
                    ProcessThreadCollection threadCollections = proc.Threads;
                    // This line ends without a newline, so the first thread line follows it
                    // directly.
                    strPerf = strPerf + String.Format("PID:{0}, TotalProcessorTime:{1}, UserProcessorTime:{2}", proc.Id, proc.TotalProcessorTime.TotalMilliseconds, proc.UserProcessorTime.TotalMilliseconds);

                    foreach( ProcessThread t in threadCollections)
                    {
                        // Each thread is read in its own try, so one failing read, for example
                        // from a thread that has exited, is logged and the remaining threads are
                        // still reported.
                        try
                        {
                            strPerf = strPerf + String.Format ("TID:{0}, State:{1}, TotalProcessorTime:{2}, UserProcessorTime:{3}\n", t.Id, t.ThreadState, t.TotalProcessorTime.TotalMilliseconds, t.UserProcessorTime.TotalMilliseconds);
                        } 
                        catch (Exception e) { FSLogger.Error (e); }
                    }
                }
            } catch (Exception e) {
                FSLogger.Error (e);
            }


            return strPerf;
        }
    }

}
