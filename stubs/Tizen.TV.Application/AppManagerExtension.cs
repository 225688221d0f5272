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

        /// <summary>Puts an app's window below another app's (printed).</summary>
        public static int RelocateBelow(string appId, string belowAppId)
        {
            Host.Print("relocatebelow", appId + " " + belowAppId);
            return 0;
        }

        /// <summary>Pauses the app (printed).</summary>
        public static int PauseApp(string appId)
        {
            Host.Print("pauseapp", appId);
            return 0;
        }

        /// <summary>Puts child in owner's process group (printed).</summary>
        public static int SetProcessGroup(int ownerPid, int childPid)
        {
            Host.Print("processgroup", ownerPid + " " + childPid);
            return 0;
        }

        /// <summary>An app's state changed (raised by `message AppManagerExtension.appStateChanged appid=<id> pid=<n> state=<s>`).</summary>
        public static event EventHandler<AppStateChangedEventArgs> appStateChanged
        {
            add
            {
                appStateChangedHandlers += value;
                if (appStatePort == null)
                {
                    appStatePort = new Tizen.Applications.Messages.MessagePort("AppManagerExtension.appStateChanged", false);
                    appStatePort.MessageReceived += (s, e) =>
                    {
                        e.Message.TryGetItem("appid", out string appId);
                        e.Message.TryGetItem("pid", out string pid);
                        e.Message.TryGetItem("state", out string state);
                        int.TryParse(pid, out int processId);
                        appStateChangedHandlers?.Invoke(null, new AppStateChangedEventArgs { AppId = appId, Pid = processId, State = state });
                    };
                    appStatePort.Listen();
                }
            }
            remove => appStateChangedHandlers -= value;
        }

        static EventHandler<AppStateChangedEventArgs> appStateChangedHandlers;
        static Tizen.Applications.Messages.MessagePort appStatePort;

        public static bool IsApplicationInstalled(string appId)
        {
            return appId == Host.AppId || Tizen.Applications.ApplicationInfo.InstalledIds().Contains(appId);
        }
    }

    /// <summary>The state as the message gave it (its AppStateExtension name, when it is one, is the base's State).</summary>
    public class AppStateChangedEventArgs : AppStateChangeEventArgs
    {
        private string state;

        public string AppId { get; set; }
        public new string State
        {
            get => state;
            set
            {
                state = value;
                base.State = (int)(Enum.TryParse(value, true, out AppStateExtension parsed) ? parsed : AppStateExtension.Undefined);
            }
        }
    }
}
