/*
 * Samples aggregate CPU time from the first line of /proc/stat and returns, through out
 * parameters, the tick total across all CPUs and the busy part of it; the bool tells whether
 * parsing succeeded.
 */
using System;
using System.IO;

namespace Tizen.TV.Service.CoBA.Common
{
    public sealed class CPUUsageInfo{

        /// <summary>
        /// Both out values are zeroed before the read, so a missing file or any exception gives
        /// false with total and use still 0.
        /// </summary>
        public static bool GetCpuUsage(out long total, out long use){
            FSPrivilegeUtil.PrivilegeChecker();
            bool bRet = false;
            total = 0;
            use = 0;

            try{
                FileInfo m_statFile = new FileInfo ("/proc/stat");
                if (m_statFile.Exists){
                    using (FileStream statProc = m_statFile.Open(FileMode.Open, FileAccess.Read)){
                        using (StreamReader statReader = new StreamReader(statProc)){
                            string strCpu = statReader.ReadLine ();

                            // The aggregate line starts with "cpu" and two spaces, so splitting on
                            // one space leaves an empty entry at index 1 and the counters start at
                            // index 2; for "cpu  10 2 5 80 3 0 1", total is 101 and use is 18.
                            string[] m_statExplode = strCpu.Split(' ');
                            long user = Convert.ToInt64 (m_statExplode [2]);
                            long nice = Convert.ToInt64 (m_statExplode [3]);
                            long system = Convert.ToInt64 (m_statExplode [4]);
                            long idle = Convert.ToInt64 (m_statExplode [5]);
                            long iowait = Convert.ToInt64 (m_statExplode [6]);
                            long irq = Convert.ToInt64 (m_statExplode [7]);
                            long softirq = Convert.ToInt64 (m_statExplode [8]);
                            total = user + nice + system + idle + iowait + irq + softirq;
                            // Busy time leaves out idle and iowait, and fields after softirq on
                            // the line are counted in neither value.
                            use = user + nice + system + irq + softirq;

                            bRet = true;
                        }
                    }
                }
            }catch (Exception e){
                FSLogger.Error (e);
            }

            return bRet;
        }
    }//CPU
}
