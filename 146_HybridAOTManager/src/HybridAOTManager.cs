/*
 * Runs the service's request loop. Other processes signal a request by creating a directory under
 * /tmp/hybridAOT whose name is the request, and the watcher (plus a sweep at startup) routes each
 * name by its prefix. An "[AppLaunched]" request starts a background monitor that samples the
 * app's open assemblies until it exits, then updates the usage counts, hands them to
 * AOTManager.StartAotTask and saves them. An "[AppAotCheck]" request is answered with a status
 * file. Counters of active monitors and checks feed a timer that exits the application after about
 * 20 seconds with nothing active.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen;
using Tizen.Applications;
using System.IO;
using DirectoryInfo = System.IO.DirectoryInfo;

namespace HybridAOTManager
{
    class HybridAOTManager
    {
        /// <summary>
        /// Raised at the start and lowered at the end of each monitor or check task; ExitTimerTask
        /// treats any nonzero value as busy.
        /// </summary>
        int NumOfMonitoringApp = 0;
        int NumOfAotCheckingApp = 0;
        FileSystemWatcher watcher = new FileSystemWatcher(); 
        /// <summary>
        /// Counts idle polls of 2 seconds in ExitTimerTask; every new request sets it back to 0.
        /// </summary>
        int TimeoutTime = 0;

        /// <summary>
        /// Starts the exit timer, then the watcher, then handles directories that already exist, so
        /// requests made before startup are still served. /tmp/hybridAOT must exist, because both
        /// the watcher's Path setter and GetDirectories throw when it is missing.
        /// </summary>
        internal HybridAOTManager()
        {
            Task.Run(() => ExitTimerTask());
            AddFileSystemWatcherForHybridAOT();
            var dir = new DirectoryInfo("/tmp/hybridAOT/");

            foreach (var directory in dir.GetDirectories())
            {
                string directoryName = directory.Name;
                Log.Info(ComData.LogTag, "Directory is created : " + directoryName);
                HandleHybridAotTask(directoryName, directory.FullName);
            }
        }

        /// <summary>
        /// Releases the watcher when the manager is finalized.
        /// </summary>
        ~HybridAOTManager()
        {
            if (watcher != null)
            {
                watcher.Dispose();
            }
        }

        /// <summary>
        /// Only directory creation raises events here; files placed in the folder are ignored.
        /// </summary>
        void AddFileSystemWatcherForHybridAOT()
        {
            watcher.Path = "/tmp/hybridAOT";
            watcher.NotifyFilter = NotifyFilters.DirectoryName;
            watcher.Created += new FileSystemEventHandler(OnFileSystemChanged);
            watcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Runs on a watcher thread. Resetting TimeoutTime gives the service a fresh idle window
        /// after each new request.
        /// </summary>
        void OnFileSystemChanged(object sender, FileSystemEventArgs e)
        {
            Log.Info(ComData.LogTag, "OnChanged!");

            if (e.ChangeType == WatcherChangeTypes.Created)
            {
                TimeoutTime = 0;
                string directoryName = e.Name;
                Log.Info(ComData.LogTag, "Directory is created : " + directoryName);
                HandleHybridAotTask(directoryName, e.FullPath);
            }
        }

        /// <summary>
        /// Polls every 2 seconds: each idle poll adds 1 and any busy poll resets the count to 0.
        /// Ten idle polls in a row, about 20 seconds, break the loop and exit the current
        /// application. The second check resets the count if work started between the increment and
        /// the test.
        /// </summary>
        void ExitTimerTask()
        {
            TimeoutTime = 0;
            while (true)
            {
                Tizen.Log.Debug(ComData.LogTag, "Num Of Monitoring / Aot Checking App : " + NumOfMonitoringApp.ToString() + "/" + NumOfAotCheckingApp.ToString() + " Exit timer time : " + TimeoutTime.ToString());
                System.Threading.Thread.Sleep(2000);
                if (NumOfMonitoringApp == 0 && NumOfAotCheckingApp == 0) { TimeoutTime++; }
                else { TimeoutTime = 0; }

                if (TimeoutTime >= 10) //Timeout is 20 secs
                {
                    if((TimeoutTime != 0 && NumOfMonitoringApp == 0) && NumOfAotCheckingApp == 0)
                    {
                        Tizen.Log.Info(ComData.LogTag, "Exit HybridAOTManager because of timeout!");
                        break;
                    }
                    else { TimeoutTime = 0; }
                }
            }

            var currnetAppInstance = Tizen.Applications.Application.Current;
            if (currnetAppInstance != null)
            {
                currnetAppInstance.Exit();
            }
        }

        /// <summary>
        /// The directory name carries the whole request. The directory is deleted before the work
        /// starts, so a restart does not replay it; if deletion throws, the request is logged and
        /// dropped. Launch requests run on the calling thread, including the one-second wait, while
        /// status checks go to the thread pool. Names with any other prefix are ignored, and their
        /// directories stay in place.
        /// </summary>
        void HandleHybridAotTask(string message, string dirPath)
        {
            if (message.StartsWith("[AppLaunched]"))
            {
                try
                {
                    if (Directory.Exists(dirPath))
                    {
                        Directory.Delete(dirPath);
                        TaskForAppLaunched(message);
                    }
                }
                catch (Exception fileException)
                {
                    Log.Error(ComData.LogTag, "Deleting Directory is failed." + dirPath + "-" + fileException.Message + " - " + fileException.StackTrace);
                }
            }
            else if (message.StartsWith("[AppAotCheck]"))
            {
                try
                {
                    if (Directory.Exists(dirPath))
                    {
                        Directory.Delete(dirPath);
                        Task.Run(() => TaskForAOTCheck(message));
                    }
                }
                catch (Exception fileException)
                {
                    Log.Error(ComData.LogTag, "Deleting Directory is failed." + dirPath + "-" + fileException.Message + " - " + fileException.StackTrace);
                }
            }
        }

        /// <summary>
        /// Expects "[AppLaunched]pkgId:appId:pid". Splitting on the tag and ':' with empty entries
        /// removed turns "[AppLaunched]pkg:pkg.app:1234" into [pkg, pkg.app, 1234]; any other
        /// number of fields is ignored without a log entry.
        /// </summary>
        void TaskForAppLaunched(string message)
        {
            string[] appData = message.Split(new string[]{"[AppLaunched]", ":"}, StringSplitOptions.RemoveEmptyEntries);

            Log.Debug(ComData.LogTag, "appData.Length : " + appData.Length);

            if (appData.Length == 3 && !string.IsNullOrWhiteSpace(appData[1]))
            {
                string pkgId = appData[0];
                string appId = appData[1];
                string pid = appData[2];

                if (string.IsNullOrWhiteSpace(pkgId) || string.IsNullOrWhiteSpace(appId) || string.IsNullOrWhiteSpace(pid))
                {
                    Log.Error(ComData.LogTag, "TaskForAppLaunched : Wrong Input!");
                    return;
                }

                try
                {
                    DataManager.CreateDataDirectory();

                    // Only valid packages whose app passes Utils.CheckDynamicAppByAppID are
                    // monitored, and any data file for other packages is removed. An existing data
                    // file is reused across launches.
                    if (Utils.IsPackageIdValid(pkgId) && Utils.CheckDynamicAppByAppID(appId) )
                    {
                        if (DataManager.IsDataFileExist(pkgId) == false)
                        {
                            DataManager.CreateNewDataFile(pkgId);
                        }

                        // Waits one second, then runs the monitor on the thread pool so this
                        // request returns.
                        System.Threading.Thread.Sleep(1000);
                        Task.Run(() => StartMonitoringApp(pkgId, appId, pid));
                    }
                    else
                    {
                        DataManager.RemoveDataFile(pkgId);
                    }
                }
                catch (ArgumentException argException)
                {
                    Log.Error(ComData.LogTag, argException.Message);
                }
            }
        }

        /// <summary>
        /// Expects "[AppAotCheck]pkgId:token". The token names the reply file, HybridAOTDataPath +
        /// pkgId + "_" + token. A success reply is "SUCCESS::" followed by AOTManager.GetAotStatus
        /// for the package root; a failure is "FAIL:&lt;reason&gt;:0:0".
        /// </summary>
        void TaskForAOTCheck(string message)
        {
            Log.Debug(ComData.LogTag, "TaskForAOTCheck!!");

            string[] appData = message.Split(new string[] { "[AppAotCheck]", ":" }, StringSplitOptions.RemoveEmptyEntries);

            string pkgId = appData[0];
            string appPath = appData[1];

            if (string.IsNullOrWhiteSpace(pkgId) || string.IsNullOrWhiteSpace(appPath))
            {
                SendAOTCheckResult(pkgId, appPath, "FAIL:Wrong package ID:0:0");
                return;
            }

            Log.Debug(ComData.LogTag, "TaskForAOTCheck - Start! - pkgId : " + pkgId + "appPath : " + appPath);

            // The task counts as active only after the input checks pass, so a rejected request
            // never holds off the exit timer.
            NumOfAotCheckingApp++;
            string result = "FAIL::0:0";

            try
            {
                string rootPath = Tizen.Applications.PackageManager.GetPackage(pkgId).RootPath;
                Log.Debug(ComData.LogTag, "TaskForAOTCheck - pkgId : " + pkgId + "appPath : " + rootPath);
                result = "SUCCESS::" + AOTManager.GetAotStatus(rootPath);
            }
            catch (Exception e)
            {
                Log.Error(ComData.LogTag, "Getting AotStatus is failed : " + e.Message + e.StackTrace);

                result = "FAIL:Getting AotStatus is failed - " + e.Message + ":0:0";
            }

            SendAOTCheckResult(pkgId, appPath, result);
            NumOfAotCheckingApp--;
        }

        /// <summary>
        /// Samples the app's open assemblies every ComData.MonitorInterval while ApplicationManager
        /// reports it running, and the set grows across samples. After the app exits the order
        /// matters: counts are updated first, AOTManager.StartAotTask acts on the new counts, and
        /// then the counts are saved for the next launch.
        /// </summary>
        void StartMonitoringApp(string pkgId, string appId, string pid)
        {
            NumOfMonitoringApp++;
            Log.Debug(ComData.LogTag, "Monitoring App : " + appId);

            HashSet<string> finalUsedDllList = new HashSet<string>();
            while (ApplicationManager.IsRunning(appId))
            {
                Log.Debug(ComData.LogTag, "App is running : " + appId);
                List<string> curUsedDlls = DataManager.ScanFdOfApp(pid, pkgId);
                DataManager.RefreshFinalUsedDllList(ref finalUsedDllList, curUsedDlls);
                System.Threading.Thread.Sleep(ComData.MonitorInterval);
            }
            Log.Debug(ComData.LogTag, "App is closed. : " + appId);

            List<DllData> updatedDllData = DataManager.GetUpdatedAppDllData(pkgId, ref finalUsedDllList);
            AOTManager.StartAotTask(updatedDllData, appId);
            DataManager.WriteAppDLLData(pkgId, updatedDllData);
            NumOfMonitoringApp--;
        }

        /// <summary>
        /// Writes the reply, replacing any earlier file with the same name; randNum receives the
        /// token from the request.
        /// </summary>
        void SendAOTCheckResult(string pkgId, string randNum, string message = "")
        {
            string outputFile = ComData.HybridAOTDataPath + pkgId + "_" + randNum;
            Tizen.Log.Debug(ComData.LogTag, "OutputFile : " + outputFile.ToString());
            Tizen.Log.Debug(ComData.LogTag, "Write : " + message);
            System.IO.File.WriteAllText(outputFile, message);
        }
    }
}
