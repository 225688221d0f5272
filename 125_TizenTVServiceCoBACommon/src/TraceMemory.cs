/*
 * Samples this process's memory use on a dedicated thread, which the constructor starts. The
 * thread reads its settings from /var/tmp/memory, builds the vd_memstat path for the current
 * process id, and then logs one sample per interval until the escape flag is set. Each sample sums
 * two columns of the memstat data row. A sample above 300000 gets extra logging, and on Image2K
 * devices it is re-read several times before being reported. The escape flag and the semaphore are
 * the only link between the sampling thread and callers of Finish or SetExit.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Globalization;
using System.Collections.Generic;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Common
{    
    ///@cond
    /// <summary>
    /// Class to trace Memory usage
    /// </summary>
    internal class TraceMemory: Singleton<TraceMemory>
    {        
        /// <summary>
        /// Set exit flag
        /// </summary>
        public void SetExit()
        {
            // Only the flag is set and the semaphore is not released, so the loop stops after its
            // current wait, which can take up to gap milliseconds.
            escape = true;
        }

        /// <summary>
        /// Escape
        /// </summary>
        private bool escape = false;

        /// <summary>
        /// Interval
        /// </summary>
        private int gap = 10;

        /// <summary>
        /// Read from the second line of the settings file; any nonzero value forces a GC.Collect
        /// before every sample.
        /// </summary>
        private int gcFlag = 0;

        /// <summary>
        /// Set to true after the settings file has been opened and read, or when the file is
        /// absent; if reading throws first, it stays false and the thread ends without sampling.
        /// </summary>
        private bool startFlag = false;

        /// <summary>
        /// Filled by MonitorMemory before the loop starts, so ReadTotalMemoryFromMemStat must not
        /// run before that.
        /// </summary>
        private string statFile = "";

        /// <summary>
        /// Gates the over-threshold handling. It is cleared on non-Eden profiles, and cleared again
        /// after one Image2K report so that report is not repeated.
        /// </summary>
        private bool exceptionFlag = true;

        /// <summary>
        /// Semaphore for monitoring Memory thread
        /// </summary>
        private Semaphore sem = new Semaphore(0, 50);

        /// <summary>
        /// Constructor
        /// </summary>
        protected TraceMemory()
        {
            // Runs on every construction; the sampling thread starts right away, and its settings
            // are read on that thread.
            InitializeAsync();
        }

        ~TraceMemory()
        {
            Finish();
        }

        /// <summary>
        /// Finish monitoring Memory
        /// </summary>
        public void Finish()
        {
            FSLogger.DebugC("STEP");
            escape = true;
            // Releasing wakes the loop out of WaitOne, so it sees escape at once instead of
            // waiting out the interval.
            sem.Release();
            FSLogger.DebugC("STEP");
        }

        private async void InitializeAsync()
        {
            FSLazyThread.Initialize();

            Thread th = new Thread(delegate (object unused) {
                MonitorMemory();
            });
            th.Start(); // Start
        }

        private void InitializeStartFlag()
        {
            try
            {
                if (!FSSystemProperty.IsEdenProfile)
                {
                    exceptionFlag = false;
                }

                FileInfo fileInfo = new FileInfo("/var/tmp/memory");
                if (fileInfo.Exists)
                {
                    using (FileStream fileStreamRd = fileInfo.Open(FileMode.Open))
                    {
                        using (StreamReader sr = new StreamReader(fileStreamRd))
                        {
                            string line = sr.ReadLine();
                            // A missing or non-numeric line makes TryParse store 0, which the
                            // clamp raises to 10. For example, "3" becomes 10 ms and "2000" stays
                            // 2000 ms.
                            int.TryParse(line, NumberStyles.Any, CultureInfo.InvariantCulture, out gap);
                            if (gap < 10)
                            {
                                gap = 10;
                            }
                            // Sampling is enabled even when the interval line did not parse.
                            startFlag = true;

                            line = sr.ReadLine();
                            // If the second line is absent, TryParse stores 0 and no GC is forced.
                            int.TryParse(line, NumberStyles.Any, CultureInfo.InvariantCulture, out gcFlag);
                        }
                    }
                }
                else
                {
                    //File is absent : default monitoring interval
                    gap = 5000;
                    // With no settings file, sampling runs every 5000 ms.
                    startFlag = true;
                }
            }
            catch (Exception e)
            {
                // Any failure leaves startFlag as it was at that point, so an error before the
                // file is read keeps sampling off.
                FSLogger.DebugC("Can't read memory file : %s1", s1: e.Message);
            }
        }

        /// <summary>
        /// Monitoring Memory thread
        /// </summary>
        private void MonitorMemory()
        {
            FSThread.SetName("MonitorMem");
            InitializeStartFlag();
            FSLogger.DebugC("MEMORY FLAG:%s1", s1: startFlag ? "T" : "F");

            if (!startFlag)
            {
                FSLogger.DebugC("Finish TraceMemory thread");
                return;
            }

            using (Process currentProcess = Process.GetCurrentProcess())
            {
                statFile = "/proc/" + currentProcess.Id.ToString() + "/vd_memstat";
            }
            FSLogger.InfoC("vd_memstat file : %s1", s1: statFile);

            uint count = 0;
            while (!escape)
            {
                try
                {
                    // Count is pre-incremented, so the first sample is logged as 1.
                    FSLogger.ErrorC("[MEMORY][%s1][%d1] %d2", s1: FSLogger.TAG, d1: ++count, d2: GetTotalMemory(gcFlag != 0));

                    // Returns early when Finish releases the semaphore; otherwise it times out
                    // after gap milliseconds and the next sample follows.
                    sem.WaitOne(gap);
                }
                catch (Exception e)
                {
                    // A failed sample is only logged, and the loop keeps running.
                    FSLogger.Exception(e);
                }
            }
            FSLogger.DebugC("Finish TraceMemory thread");
        }

        /// <summary>
        /// Get Total Memory
        /// </summary>
        /// <param name="gc">true - GC Collect</param>
        /// <returns></returns>
        private long GetTotalMemory(bool gc)
        {
            long totalMemory = 0;
            try
            {
                if (gc)
                {
                    GC.Collect();
                }
                // A failed read yields 0, which stays below the threshold.
                totalMemory = ReadTotalMemoryFromMemStat();
            } 
            catch(Exception e)
            {
                FSLogger.Exception(e);
            }

            if (totalMemory > 300000 && exceptionFlag)
            {
                // CSFS memory is over 300MB
                int state;
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FirstScreenState, out state);
                FSLogger.InfoC("Total Memory = %d1, CSFS state = %d2", totalMemory, state);
                GC.Collect();

                if (FSSystemProperty.Resolution == FSSystemProperty.ImageResolution.Image2K)
                {
                    if(state != 1)
                    {
                        // Up to five re-reads, 100 ms apart, return the first value under 300000.
                        // For example, if the third read gives 290000, that value is returned and
                        // no report is made.
                        for (int count = 0; count < 5; count++)
                        {
                            Thread.Sleep(100);
                            totalMemory = ReadTotalMemoryFromMemStat();
                            FSLogger.InfoC("%d1. Total Memory = %d2", count, totalMemory);
                            if (totalMemory < 300000)
                            {
                                return totalMemory;
                            }
                        }
                        // Clearing the flag makes later samples skip this whole block, so the
                        // report is raised once per instance.
                        exceptionFlag = false;
                        FSLogger.Exception(new Exception(string.Format("CSFS Memory is over 300MB !!!!!!!!!!!! : {0}", totalMemory)));
                    }
                }
                else
                {
                    // On other resolutions every sample over the threshold is logged, and the flag
                    // stays set.
                    FSLogger.ErrorC("CSFS Memory is over 300MB !!!!!!!!!!!! : %d1", totalMemory);
                }
            }

            return totalMemory;
        }

        /// <summary>
        /// Read MemoryFrom MemeryStat File
        /// </summary>
        /// <returns></returns>
        private long ReadTotalMemoryFromMemStat()
        {
            long result = 0;
            try
            {
                FileInfo fileInfo = new FileInfo(statFile);
                if (fileInfo.Exists)
                {
                    using (FileStream fileStreamRd = fileInfo.Open(FileMode.Open, FileAccess.Read))
                    {
                        using (StreamReader sr = new StreamReader(fileStreamRd))
                        {
                            // The first two lines are skipped; only the third line is parsed as
                            // the data row.
                            string line = sr.ReadLine();
                            line = sr.ReadLine();
                            line = sr.ReadLine();
                            // Splitting on single spaces leaves empty entries wherever spaces
                            // repeat; the loop below drops them.
                            string[] memInfo = line.Split(' ');
                            List<string> memList = new List<string>();
                            foreach (string info in memInfo)
                            {
                                if (string.IsNullOrEmpty(info) == false)
                                {
                                    //RssInButos(7) + RssInShared(8)
                                    memList.Add(info);
                                }
                            }
                            // Only a row with exactly 10 tokens is used; any other shape returns
                            // 0.
                            if (memList.Count == 10)
                            {
                                long RssInButos = Convert.ToInt64(memList[7]);
                                long RssInShared = Convert.ToInt64(memList[8]);
                                result = RssInButos + RssInShared;
                            }
                        }
                    }
                }
            }
            catch (IOException e)
            {
                FSLogger.ErrorC("IOException : %s1", s1: e.Message);
                // IO errors return 0, which the caller treats as a normal, under-threshold sample.
                return 0;
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return 0;
            }
            return result;
        }
    }
    ///@endcond
}
