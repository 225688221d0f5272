/*
 * Builds lists of the assemblies an app actually loads by relaunching apps and reading their open
 * files. The package ID "Framework" profiles a fixed set of apps against framework path filters
 * and writes Framework.txt; any other ID profiles that package against its own path and writes
 * <pkgID>.txt, both under HybridAOTDataPath. Each app is terminated, relaunched and scanned twice,
 * and the results are merged into one set. Progress and outcome are shown through toast and popup
 * messages, and failures are reported there rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Tizen.Applications;
namespace HybridAOTManager
{
    class ProfilingManager
    {
        /// <summary>
        /// Path fragments passed as filters to AppLauncher.ScanFdOfApp to select framework
        /// assemblies.
        /// </summary>
        private static string[] FWDllFilters = { "/Microsoft.NETCore.App/", "/csapi-tv-tizenfx/shared/lib/", "/dotnet.tizen/framework/" };
        /// <summary>
        /// App IDs launched during framework profiling to gather the framework assemblies they
        /// load.
        /// </summary>
        private static string[] InhouseApps = {"com.quavilor.tv.csfs", "com.quavilor.tv.store", "com.quavilor.tv.searchall", "com.quavilor.tv.UniversalBrowse"};

        /// <summary>
        /// The given parameters are logged, but only per-app profiling passes them to the launch;
        /// the framework branch builds its own.
        /// </summary>
        internal static void CreateProfilingData(string pkgID, List<AppLauncher.LaunchParameter> parameters)
        {
            Tizen.Log.Info(ComData.LogTag, "Create Profiling Data : " + pkgID);

            foreach(AppLauncher.LaunchParameter param in parameters)
            {
                Tizen.Log.Info(ComData.LogTag, "param : " + param.Key + " - " + param.Value);
            }

            if (pkgID == "Framework")
            {
                try
                {
                    AppLauncher.LaunchHybridAotToast("HYbridAOT", "Start Framework Profiling.");
                    CteateFWProfileData();
                    AppLauncher.LaunchHybridAotSyspopup("HYbridAOT", "Framework Profiling is finished.");
                }
                catch(Exception e)
                {
                    AppLauncher.LaunchHybridAotSyspopup("HYbridAOT", "Framework Profiling is failed." + e.Message);
                    Tizen.Log.Error(ComData.LogTag, e.Message + e.StackTrace);
                }
            }
            else
            {
                try
                {
                    AppLauncher.LaunchHybridAotToast("HYbridAOT", "Start App Profiling - " + pkgID + "\nWait for a minute");
                    CteateAppProfileData(pkgID, parameters);
                    AppLauncher.LaunchHybridAotSyspopup("HYbridAOT", "App Profiling  is Finished - " + pkgID);
                }
                catch (Exception e)
                {
                    AppLauncher.LaunchHybridAotSyspopup("HYbridAOT", "App Profiling  is Failed - " + e.Message);
                    Tizen.Log.Error(ComData.LogTag, e.Message + e.StackTrace);
                }
            }

        }

        private static void CteateFWProfileData()
        {
            Tizen.Log.Info(ComData.LogTag, "Cteate FW Profile Data");

            // Passed to LaunchRequestApp as the wait after each launch, before the scan.
            int waitTimeForLaunch = 6000;
            HashSet<string> dllHashSet = new HashSet<string>();

            foreach (string app in InhouseApps)
            {
                // Two rounds per app; the union keeps assemblies that were loaded in only one of
                // the runs.
                for (int i = 0; i < 2; i++)
                {
                    List<string> dllList = GetLoadedDlls(app, new List<AppLauncher.LaunchParameter>(), waitTimeForLaunch, FWDllFilters);
                    AddDllsToHashSet(ref dllHashSet, dllList);
                }
            }

            // This app is launched with one extra launch parameter, unlike the fixed apps above.
            List<AppLauncher.LaunchParameter> parameters = new List<AppLauncher.LaunchParameter>();
            parameters.Add(new AppLauncher.LaunchParameter("testtest", "send"));

            for (int i = 0; i < 2; i++)
            {
                List<string> dllList = GetLoadedDlls("com.quavilor.tv.notification-app", parameters, waitTimeForLaunch, FWDllFilters);
                AddDllsToHashSet(ref dllHashSet, dllList);
            }

            WriteProfilingData(ComData.HybridAOTDataPath + "Framework.txt", dllHashSet);
        }


        private static void CteateAppProfileData(string pkgID, List<AppLauncher.LaunchParameter> parameters)
        {
            Tizen.Log.Info(ComData.LogTag, "Cteate App Profile Data : " + pkgID);

            HashSet<string> dllHashSet = new HashSet<string>();
            // A single filter naming the package's own folder.
            string[] appFilter = { "/" + pkgID + "/" };

            for (int i = 0; i < 2; i++)
            {
                List<string> dllList = GetLoadedDlls(pkgID, parameters, 6000, appFilter);
                AddDllsToHashSet(ref dllHashSet, dllList);
            }

            WriteProfilingData(ComData.HybridAOTDataPath + pkgID + ".txt", dllHashSet);
        }

        /// <summary>
        /// Terminates and then relaunches the app so the scan sees a fresh process, finds its PID
        /// with Utils.GetPidOfApp, and scans its files with the filters. Returns an empty list when
        /// no PID is found after the launch (-1).
        /// </summary>
        private static List<string> GetLoadedDlls(string pkgID, List<AppLauncher.LaunchParameter> parameters, int waitTimeForLaunch = 6000, params string[] filters)
        {
            Tizen.Log.Info(ComData.LogTag, "Get Loaded Dlls : " + pkgID);

            List<string> resultList = new List<string>();

            AppLauncher.LaunchHybridAotToast("HybridAOTManager", "Terminating App... : " + pkgID);

            AppLauncher.TerminateApp(pkgID);

            AppLauncher.LaunchHybridAotToast("HybridAOTManager", "Launching App... - " + pkgID);

            AppLauncher.LaunchRequestApp(pkgID, parameters, waitTimeForLaunch);

            int TargetAppPID = Utils.GetPidOfApp(pkgID);
            if (TargetAppPID == -1)
            {
                Tizen.Log.Error(ComData.LogTag, "GetLoadedDlls - " + pkgID + " is not running");
                return resultList;
            }

            resultList = AppLauncher.ScanFdOfApp(TargetAppPID.ToString(), filters);

            return resultList;
        }

        private static void AddDllsToHashSet(ref HashSet<string> hashSet, List<string> list)
        {
            foreach (string dll in list)
            {
                hashSet.Add(dll);
            }
        }

        /// <summary>
        /// File.Create replaces any existing file. Lines end in CRLF and follow the HashSet's
        /// order, which is not guaranteed. GetBytes writes no byte-order mark, even though the
        /// encoding is built with one enabled.
        /// </summary>
        private static void WriteProfilingData(string Path, HashSet<string> dlls)
        {
            Tizen.Log.Info(ComData.LogTag, "Write Profiling Data : " + Path);

            using (FileStream sourceStream = System.IO.File.Create(Path))
            {
                foreach (string dll in dlls)
                {
                    Byte[] info = new UTF8Encoding(true).GetBytes(dll + "\r\n");
                    sourceStream.Write(info, 0, info.Length);
                }
                sourceStream.Flush();
            }
        }
    }
}
