using System;
using System.IO;
using Tizen.Applications;
using System.Collections.Generic;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// System Information
    /// </summary>
    class SystemInfo : FSLogger.IExceptionLog
    {
        /// <Summary>
        /// list for storing the terminated application and last 50 terminated apps
        /// </Summary>
        private List<string> listTerminatedApp = new List<string> ();

        // the semaphore is called for delay the serialized activity
        private Semaphore sem = new Semaphore(0, 50);
        private List<string> listDelFiles = new List<string> ();
  

        private void m_Main ()
        {
            FSThread.SetName ("SystemInfo"); 
            // delay to release
            sem.WaitOne (10000);
            // collect temp session files from coresvc
            try {
                // Files are only gathered here and deleted after the final wait.
                string[] filesToDel = Directory.GetFiles (FSLogger.SSM_PATH, "TEMP_*");
                foreach (var file in filesToDel) {
                    FileInfo fileToDel = new FileInfo (file);
                    if (fileToDel.Exists) {
                        listDelFiles.Add (file);
                    }
                }
            } catch (Exception e) {
                FSLogger.ErrorC ("MESSAGE:%s1", e.Message);
            }


            sem.WaitOne (20000);
            try {
                // Listen the Application Terminated event when SsmLogger turn on. 
                ApplicationManager.ApplicationTerminated += TerminateHandler;
            } catch (Exception e) {
                FSLogger.ErrorC ("MESSAGE:%s1", e.Message);
            }

            // delay to release
            sem.WaitOne (60000);
            // delete temp session files from coresvc
            try {
                foreach (var file in listDelFiles) {
                    FileInfo fileToDel = new FileInfo (file);
                    if (fileToDel.Exists) {
                        FSLogger.DebugC ("Remove file : %s1", file);
                        fileToDel.Delete ();
                    }
                }
            } catch (Exception e) {
                FSLogger.ErrorC ("MESSAGE:%s1", e.Message);
            }
        }
        /// <summary>
        /// System info constructor.
        /// </summary>
        public SystemInfo ()
        {
            FSLogger.RegisterException (this);
            
            Thread thread = new Thread(unused => m_Main ());
            thread.Start ();
        }
        ~SystemInfo()
        {
            Finish ();
        }
        public void Finish()
        {
            sem.Release ();
            sem.Release ();
            sem.Release ();
            // Can run before m_Main has subscribed; removing a handler that was never added has no
            // effect.
            ApplicationManager.ApplicationTerminated -= TerminateHandler;
            FSLogger.UnregisterException (this);
        }

        private void TerminateHandler (object sender, ApplicationTerminatedEventArgs arg)
        {
            // log the terminated applications to get a clue of the corednum
            string packageSys = String.Format ("Terminate:{0}:AppId:{1}, pid:{2}, {3}", FSLogger.CurrentTime (), arg.ApplicationRunningContext.ApplicationId, arg.ApplicationRunningContext.ProcessId, arg.ApplicationRunningContext.State);
            listTerminatedApp.Add (packageSys);

            // Keeps at most the 50 most recent entries by dropping the oldest first.
            if (listTerminatedApp.Count > 50) {
                listTerminatedApp.RemoveAt (0);  
            }
        }

        /// <summary>
        /// Debug Information in SsmLogger.
        /// </summary>
        /// <param name="writer">SSMLogger's Stream Writer.</param>
        /// <returns></returns>
        public string DebugInfo(ref StreamWriter writer)
        {
            if (FSSystemProperty.IsDevelopMode == false)
                return "";

            // for logging
            string strInfo = "";

            // log the terminated applications to get a clue of the corednum
            foreach (var appInfo in listTerminatedApp) {
                strInfo = strInfo + appInfo + "\n";
            }

            // Every entry under /proc is listed, and only names containing the keywords below are
            // read.
            string[] filesList = global::System.IO.Directory.GetFiles ("/proc/", "*");

            foreach (var file in filesList) {
                // Skipped before the keyword test, because "meminfo" would otherwise match this
                // name too.
                if (file.Contains ("vd_meminfo")) {
                    continue;
                }
                if (file.Contains ("uptime") || file.Contains ("cpuinfo") || file.Contains ("meminfo") || file.Contains ("mem_usage") || file.Contains ("coredump_in_progress")) {
                    try {
                        using (StreamReader reader = new StreamReader (file)) {
                            string readTxt = reader.ReadToEnd ();
                            strInfo = strInfo + "[" + file + "]\n" + readTxt;
                        }
                    } catch (Exception e) {
                        FSLogger.DebugC ("MESSAGE : %s1", e.Message);
                    }
                }
            }

            return strInfo;
        }
    }
}
