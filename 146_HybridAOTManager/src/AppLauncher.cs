/*
 * Controls other applications and inspects their open files. LaunchRequestApp sends a Tizen
 * AppControl launch request carrying key/value extra data, and the two popup helpers use it, or
 * build the same request directly, to show messages through the alert syspopup app. TerminateApp
 * finds a process ID through Utils.GetPidOfApp and kills it with an external kill -9. ScanFdOfApp
 * reads /proc/<pid>/fd, resolves each descriptor to a real path and returns the distinct .dll/.exe
 * paths that match a filter, with image names mapped back to their .dll name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Process = System.Diagnostics.Process;
using System.Runtime.InteropServices;
using Tizen;

namespace HybridAOTManager
{
    internal class AppLauncher
    {
        /// <summary>
        /// One extra-data entry for an AppControl launch request; LaunchRequestApp adds each one to
        /// ExtraData as a key/value pair.
        /// </summary>
        internal struct LaunchParameter
        {
            internal string Key;
            internal string Value;
            internal LaunchParameter(string key, string value)
            {
                Key = key;
                Value = value;
            }
        }

        // get realpath from fd
        [DllImport("System.Native", EntryPoint = "SystemNative_RealPath", SetLastError = true)]
        internal static extern string RealPath(string path);

        /// <summary>
        /// Sends the request without waiting for a reply, then blocks the calling thread for
        /// sleepMs; the default of 0 only yields the time slice.
        /// </summary>
        internal static void LaunchRequestApp(string pkgID, List<LaunchParameter> parameters, int sleepMs = 0)
        {
            Log.Debug(ComData.LogTag, "Launch App : " + pkgID);
            var appControl = new Tizen.Applications.AppControl();
            appControl.ApplicationId = pkgID;
            appControl.Operation = Tizen.Applications.AppControlOperations.Default;
            foreach (LaunchParameter param in parameters)
            {
                appControl.ExtraData.Add(param.Key, param.Value);
            }
            Tizen.Applications.AppControl.SendLaunchRequest(appControl);
            Thread.Sleep(sleepMs);
        }

        // Terminate process
        internal static void TerminateApp(string pkgID)
        {
            Log.Debug(ComData.LogTag, "Terminate App : " + pkgID);
            int pid = Utils.GetPidOfApp(pkgID);

            // GetPidOfApp returns -1 both when the app is not running and when the ID is rejected,
            // so both cases only log.
            if (pid == -1)
            {
                Log.Debug(ComData.LogTag, "TerminateApp - " + pkgID + " is not running");
            }
            else
            {
                ProcessStartInfo procStartInfo = new ProcessStartInfo();
                procStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                procStartInfo.CreateNoWindow = true;
                procStartInfo.UseShellExecute = false;
                procStartInfo.FileName = "/usr/bin/kill";
                procStartInfo.Arguments = "-9 " + pid.ToString();        // #define SIGKILL 9
                Log.Info(ComData.LogTag, procStartInfo.FileName + " " + procStartInfo.Arguments);
                // The kill process is disposed at once without waiting for it to exit. The fixed
                // 10-second sleep below is the only wait for the target to end, and it blocks the
                // caller.
                using (Process.Start(procStartInfo))
                {
                }
                Thread.Sleep(10000);   // Wait until Process is terminated
            }
        }

        // Launch syspopup
        internal static void LaunchHybridAotToast(string title, string message)
        {
            // Sent through LaunchRequestApp as a toast with the message prefixed and a 4-second
            // timeout.
            LaunchParameter extra1 = new LaunchParameter("type", "toast");
            LaunchParameter extra3 = new LaunchParameter("text", "HybirdAOT : " + message);
            LaunchParameter extra4 = new LaunchParameter("timeout", "4");

            List<LaunchParameter> parameters = new List<LaunchParameter>();
            parameters.Add(extra1);
            parameters.Add(extra3);
            parameters.Add(extra4);

            LaunchRequestApp("org.tizen.alert-syspopup", parameters);
        }

        // Launch syspopup
        internal static void LaunchHybridAotSyspopup(string title, string message)
        {
            // Builds the AppControl directly rather than through LaunchRequestApp: a one-button
            // popup with title and text that closes after 15 seconds.
            var appControl = new Tizen.Applications.AppControl();
            appControl.ApplicationId = "org.tizen.alert-syspopup";
            appControl.Operation = Tizen.Applications.AppControlOperations.Default;
            appControl.ExtraData.Add("type", "title_message_1button");
            appControl.ExtraData.Add("title", title);
            appControl.ExtraData.Add("text", message);
            appControl.ExtraData.Add("timeout", "15");
            appControl.ExtraData.Add("btn1_txt", "OK");
            Tizen.Applications.AppControl.SendLaunchRequest(appControl);
        }

        internal static List<string> ScanFdOfApp(string pid, params string[] filters)
        {
            List<string> files = new List<string>();
            // Each entry under /proc/<pid>/fd is a link to one open file of that process; pid is
            // inserted as the given string.
            string path = "/proc/" + pid + "/fd/";
            Log.Debug(ComData.LogTag, "ScanFdOfApp - FD Path : " + path);
            if (Directory.Exists(path))
            {
                DirectoryInfo d = new DirectoryInfo(path);
                foreach (var file in d.GetFiles())
                {
                    // To get realpath from fd
                    string realPath = RealPath(file.FullName);
                    // Entries that do not resolve to a path are skipped.
                    if (String.IsNullOrWhiteSpace(realPath))
                    {
                        continue;
                    }
                    // A path is kept only if it contains at least one filter string and ends in
                    // .dll or .exe, ignoring case; with no filters nothing is kept. Image paths
                    // map to their .dll name, e.g. "/x/bin/a.ni.dll" to "/x/bin/a.dll", and
                    // duplicates are dropped, so an assembly and its image appear once.
                    if (Utils.CheckFilter(realPath, filters) && (realPath.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) || realPath.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)))
                    {
                        string finalLib = Utils.RemoveStringNiInPath(realPath);
                        finalLib = finalLib.Trim();
                        if (!files.Contains(finalLib))
                        {
                            Log.Debug(ComData.LogTag, "finalLib : " + finalLib);
                            files.Add(finalLib);
                        }
                    }
                }
            }
            else
            {
                // A missing fd directory, e.g. after the process has exited, ends the scan with a
                // plain Exception instead of an empty list.
                throw new Exception("Fail to find fd directory");
            }
            return files;
        }
    }
}
