// Stand-in for the TV's app manager extension (Tizen.TV.Application.AppManagerExtension): caller
// pids, process groups, installed check. Apps are known from the settings as in
// Tizen.Applications (app.<id>.*); the caller's pid is the setting caller.pid (0 when none).
using System;
using System.Linq;
using StubHost;

namespace Tizen.TV.Application
{
    public static class AppManagerExtension
    {
        public static int GetLastCallerPid(int pid)
        {
            return int.TryParse(Host.Setting("caller.pid"), out int callerPid) ? callerPid : 0;
        }

        /// <summary>Puts child in owner's process group (printed).</summary>
        public static int SetProcessGroup(int ownerPid, int childPid)
        {
            Host.Print("processgroup", ownerPid + " " + childPid);
            return 0;
        }

        public static bool IsApplicationInstalled(string appId)
        {
            return appId == Host.AppId || Tizen.Applications.ApplicationInfo.InstalledIds().Contains(appId);
        }
    }
}
