// Stand-in for the TV window manager's virtual screens (Tizen.TV.Application.Window.VirtualScreenLinker):
// screens by id, each with a geometry per state, a dim colour, a focus and the windows and processes
// assigned to it. What an app asks of the window manager prints one line
// `virtualscreen: <request> ...` (enable, disable, geometry, state, dim, undim, raise, lower, assign,
// show, parent); focus, timeouts, policies and move/resize sync are kept. Enabling a screen answers the
// enable callbacks with true. The window manager's messages (client lists, new clients, conflicts:
// JSON) reach the message callbacks when another app writes the setting `virtualscreen.message`
// with the path of a JSON file (launcher: `setting virtualscreen.message=FILE`). Enabling a screen
// moves the windows of the other running apps (settings `app.<id>.running=<pid>`, one full-size
// 24-bit window each, res id = pid, the caller's on top) that no screen holds yet onto it, and the
// window manager reports that screen's client list (`{"clientList":{"virtualScreenId":..,
// "virtualScreenStackInfo":[..]}}`). Assigning a window to a screen is reported the same way: the
// client list of the windows assigned to that screen; so is an app launched while a screen is
// enabled, on the screen of the resource center's zone it was given (rc_set_app_zone_info).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using StubHost;
using Tizen.TV.System;

namespace Tizen.TV.Application.Window
{
    /// <summary>A screen's rectangle in pixels, as the window manager takes it (by pointer).</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct VirtualScreenRect
    {
        public int x;
        public int y;
        public int width;
        public int height;
    }

    /// <summary>Which windows' resizes the window manager reports for a screen.</summary>
    public enum TargetWindowDepth
    {
        ALL = 0,
        DEPTH_24 = 24,
        DEPTH_32 = 32,
    }

    public delegate void VirtualScreenEnableCallback(bool enableStatus, IntPtr data);

    /// <summary>The role the window manager gives a screen.</summary>
    public enum VirtualScreenType
    {
        Default = 0,
        MainScreen = 1,
        SubScreen = 2,
    }

    /// <summary>How a requested state change ended (0 = done).</summary>
    public enum StateChangeResult
    {
        Success = 0,
        Fail = 1,
    }

    public delegate void VirtualScreenStateChangeCallback(string previousStateName, string currentStateName, StateChangeResult result, IntPtr data);

    public delegate void VirtualScreenMessageCallback(string json, IntPtr data);

    public delegate void VirtualScreenWindowResizeCallback(int virtualScreenId, int pid, int windowId, int width, int height, IntPtr data);

    public class VirtualScreenLinker
    {
        const string MessageKey = "virtualscreen.message";
        static VirtualScreenLinker instance;

        readonly List<(VirtualScreenEnableCallback cb, IntPtr data)> enableCallbacks = new List<(VirtualScreenEnableCallback, IntPtr)>();
        readonly List<(VirtualScreenMessageCallback cb, IntPtr data)> messageCallbacks = new List<(VirtualScreenMessageCallback, IntPtr)>();
        readonly List<(VirtualScreenWindowResizeCallback cb, IntPtr data)> resizeCallbacks = new List<(VirtualScreenWindowResizeCallback, IntPtr)>();
        readonly List<(VirtualScreenStateChangeCallback cb, IntPtr data)> stateCallbacks = new List<(VirtualScreenStateChangeCallback, IntPtr)>();
        public Dictionary<int, VirtualScreenType> Types { get; } = new Dictionary<int, VirtualScreenType>();
        public Dictionary<int, int> FocusSkips { get; } = new Dictionary<int, int>();
        public int AnimationDuration { get; private set; }
        public int HighlightedScreen { get; private set; } = -1;

        /// <summary>Geometry of each screen, by state name then screen id.</summary>
        public Dictionary<string, Dictionary<int, VirtualScreenRect>> Geometries { get; } = new Dictionary<string, Dictionary<int, VirtualScreenRect>>();
        public Dictionary<int, int[]> Dims { get; } = new Dictionary<int, int[]>();
        public Dictionary<int, int> PidScreens { get; } = new Dictionary<int, int>();
        public Dictionary<int, int> WindowScreens { get; } = new Dictionary<int, int>();
        public Dictionary<int, TargetWindowDepth> ResizeNotifyPolicies { get; } = new Dictionary<int, TargetWindowDepth>();
        public Dictionary<int, VirtualScreenRect> MoveResizeSync { get; } = new Dictionary<int, VirtualScreenRect>();
        public int EnabledScreen { get; private set; } = -1;
        public int FocusedScreen { get; private set; } = -1;
        public string State { get; private set; } = "";
        public int BackgroundTimeout { get; private set; }

        VirtualScreenLinker()
        {
            Vconf.NotifyKeyChanged(MessageKey, (node, data) => SendMessageFile(Host.Setting(MessageKey)));
        }

        /// <summary>Whether a virtual screen goes by itself when another window is raised over it (kept).</summary>
        public bool AutoRemoveByRestack { get; private set; }

        public int EnableAutoRemoveByRestack()
        {
            AutoRemoveByRestack = true;
            return 0;
        }

        public static VirtualScreenLinker Instance()
        {
            return instance ??= new VirtualScreenLinker();
        }

        static void Print(string text) => Host.Print("virtualscreen", text);

        void SendMessageFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return;
            }
            string json = File.ReadAllText(path);
            foreach (var (cb, data) in messageCallbacks.ToArray())
            {
                cb(json, data);
            }
        }

        public bool EnableVirtualScreen(int virtualScreenId)
        {
            EnabledScreen = virtualScreenId;
            Print("enable " + virtualScreenId);
            Host.Loop.Post(() =>
            {
                foreach (var (cb, data) in enableCallbacks.ToArray())
                {
                    cb(true, data);
                }
                SendClientList(virtualScreenId);
            });
            return true;
        }

        /// <summary>The client list of a screen after the other running apps' windows moved onto it.</summary>
        void SendClientList(int virtualScreenId)
        {
            var pids = new List<int>();
            foreach (var id in Tizen.Applications.ApplicationInfo.InstalledIds())
            {
                if (id != Host.AppId && int.TryParse(Host.Setting("app." + id + ".running"), out int pid) && pid > 1
                    && !PidScreens.ContainsKey(pid) && !WindowScreens.ContainsKey(pid))
                {
                    PidScreens[pid] = virtualScreenId;
                    pids.Insert(id == Host.CallerAppId ? 0 : pids.Count, pid);
                }
            }
            SendClientList(virtualScreenId, pids);
        }

        /// <summary>A screen's client list: one full-size 24-bit window each, top first.</summary>
        void SendClientList(int virtualScreenId, IEnumerable<int> pids)
        {
            var stack = new List<string>();
            foreach (int pid in pids)
            {
                stack.Add("{\"pid\":" + pid + ",\"res_id\":" + pid + ",\"depth\":24,\"width\":1920,\"height\":1080}");
            }
            string json = "{\"clientList\":{\"virtualScreenId\":" + virtualScreenId + ",\"virtualScreenStackInfo\":[" + string.Join(",", stack) + "]}}";
            foreach (var (cb, data) in messageCallbacks.ToArray())
            {
                cb(json, data);
            }
        }

        public bool DisableVirtualScreen()
        {
            EnabledScreen = -1;
            Print("disable");
            return true;
        }

        public bool SetVirtualScreenEnableCallback(VirtualScreenEnableCallback callback, IntPtr data)
        {
            enableCallbacks.Add((callback, data));
            return true;
        }

        public bool RemoveVirtualScreenEnableCallback(VirtualScreenEnableCallback callback)
        {
            return enableCallbacks.RemoveAll(c => c.cb == callback) > 0;
        }

        public bool SetVirtualScreenMessageCallback(VirtualScreenMessageCallback callback, IntPtr data)
        {
            messageCallbacks.Add((callback, data));
            return true;
        }

        public bool RemoveVirtualScreenMessageCallback(VirtualScreenMessageCallback callback)
        {
            return messageCallbacks.RemoveAll(c => c.cb == callback) > 0;
        }

        public bool SetVirtualScreenWindowResizeCallback(VirtualScreenWindowResizeCallback callback, IntPtr data)
        {
            resizeCallbacks.Add((callback, data));
            return true;
        }

        public bool RemoveVirtualScreenWindowResizeCallback(VirtualScreenWindowResizeCallback callback)
        {
            return resizeCallbacks.RemoveAll(c => c.cb == callback) > 0;
        }

        public bool SetVirtualScreenBackgroundTimeout(int timeout)
        {
            BackgroundTimeout = timeout;
            return true;
        }

        public bool EnableFluxResizeNotifyPolicy(int virtualScreenId, TargetWindowDepth depth)
        {
            ResizeNotifyPolicies[virtualScreenId] = depth;
            return true;
        }

        /// <summary>The screen's rectangle in a state; rect points at a VirtualScreenRect.</summary>
        public bool SetVirtualScreenGeometry(string stateName, int virtualScreenId, IntPtr rect)
        {
            if (rect == IntPtr.Zero)
            {
                return false;
            }
            var r = Marshal.PtrToStructure<VirtualScreenRect>(rect);
            if (!Geometries.TryGetValue(stateName ?? "", out var screens))
            {
                Geometries[stateName ?? ""] = screens = new Dictionary<int, VirtualScreenRect>();
            }
            screens[virtualScreenId] = r;
            Print("geometry " + stateName + " " + virtualScreenId + " " + r.x + "," + r.y + " " + r.width + "x" + r.height);
            return true;
        }

        public bool RequestVirtualScreenStateChange(string stateName)
        {
            string previous = State;
            State = stateName ?? "";
            Print("state " + stateName);
            // The window manager answers a state change with its done callback.
            Host.Loop.Post(() =>
            {
                foreach (var (cb, data) in stateCallbacks.ToArray())
                {
                    cb(previous, State, StateChangeResult.Success, data);
                }
            });
            return true;
        }

        public bool SetVirtualScreenStateChangeCallback(VirtualScreenStateChangeCallback callback, IntPtr data)
        {
            stateCallbacks.Add((callback, data));
            return true;
        }

        /// <summary>Synchronous enable: the same as EnableVirtualScreen.</summary>
        public bool EnableVirtualScreenSync(int virtualScreenId) => EnableVirtualScreen(virtualScreenId);

        public bool DisableVirtualScreenSync() => DisableVirtualScreen();

        public bool SetVirtualScreenAnimationDuration(int duration)
        {
            AnimationDuration = duration;
            return true;
        }

        public bool SetVirtualScreenFocusSkip(int virtualScreenId, int onoff)
        {
            FocusSkips[virtualScreenId] = onoff;
            return true;
        }

        public bool SetVirtualScreenFocusVisibilitySkip(int virtualScreenId, int timeout)
        {
            return true;
        }

        public bool SetVirtualScreenHighLight(int virtualScreenId)
        {
            HighlightedScreen = virtualScreenId;
            Print("highlight " + virtualScreenId);
            return true;
        }

        public bool SetVirtualScreenType(int virtualScreenId, VirtualScreenType type)
        {
            Types[virtualScreenId] = type;
            return true;
        }

        /// <summary>The top window's process of a screen: the process assigned to it last, else -1.</summary>
        public bool GetVirtualScreenTopWindowPID(int virtualScreenId, ref int pid, ref int parentPid)
        {
            foreach (var pair in PidScreens)
            {
                if (pair.Value == virtualScreenId)
                {
                    pid = pair.Key;
                    parentPid = pair.Key;
                }
            }
            return pid != -1;
        }

        public bool EnableVirtualScreenDim(int virtualScreenId, int type, int r, int g, int b, int a)
        {
            Dims[virtualScreenId] = new[] { r, g, b, a };
            Print("dim " + virtualScreenId + " " + r + "," + g + "," + b + "," + a);
            return true;
        }

        public bool DisableVirtualScreenDim(int virtualScreenId)
        {
            Dims.Remove(virtualScreenId);
            Print("undim " + virtualScreenId);
            return true;
        }

        public bool RaiseVirtualScreen(int virtualScreenId)
        {
            Print("raise " + virtualScreenId);
            return true;
        }

        public bool LowerVirtualScreen(int virtualScreenId)
        {
            Print("lower " + virtualScreenId);
            return true;
        }

        public bool SetVirtualScreenFocus(int virtualScreenId)
        {
            FocusedScreen = virtualScreenId;
            return true;
        }

        public bool AssignWindowToVirtualScreen(int resourceId, int virtualScreenId)
        {
            Print("assign window " + resourceId + " " + virtualScreenId);
            PlaceWindow(resourceId, virtualScreenId);
            return true;
        }

        /// <summary>The process whose window holds each screen (its parent), by screen id.</summary>
        public Dictionary<int, int> ParentPids { get; } = new Dictionary<int, int>();

        public bool SetParentPID(int virtualScreenId, int pid)
        {
            ParentPids[virtualScreenId] = pid;
            Print("parent " + virtualScreenId + " " + pid);
            return true;
        }

        /// <summary>The window manager reports the screen's windows after the move (res id = pid here).</summary>
        void PlaceWindow(int resourceId, int virtualScreenId)
        {
            WindowScreens[resourceId] = virtualScreenId;
            Host.Loop.Post(() => SendClientList(virtualScreenId, WindowScreens.Where(w => w.Value == virtualScreenId).Select(w => w.Key)));
        }

        /// <summary>
        /// An app launched while a screen is enabled: its window goes to the virtual screen of the
        /// resource center's zone the app was placed in last (zone n is screen n), as an assigned
        /// window does. An app that does not run yet starts, with the pid after the highest running.
        /// </summary>
        internal static void AppLaunched(string appId)
        {
            int zone = instance == null || instance.EnabledScreen == -1 ? 0 : Native.AppZone(appId);
            if (zone <= 0)
            {
                return;
            }
            if (!int.TryParse(Host.Setting("app." + appId + ".running"), out int pid) || pid <= 1)
            {
                lock (Host.Settings)
                {
                    pid = Host.Settings.Where(s => s.Key.EndsWith(".running")).Select(s => int.TryParse(s.Value, out int n) ? n : 0).Append(Environment.ProcessId).Max() + 1;
                    Host.Settings["app." + appId + ".running"] = pid.ToString();
                }
            }
            instance.PlaceWindow(pid, zone);
        }

        public bool VirtualScreenAssignPID(int pid, int virtualScreenId)
        {
            PidScreens[pid] = virtualScreenId;
            Print("assign pid " + pid + " " + virtualScreenId);
            return true;
        }

        public bool ShowVirtualScreenClient(int resourceId)
        {
            Print("show " + resourceId);
            return true;
        }

        public bool SetOpaqueBackgroundOfVirtualScreen(int virtualScreenId, int opaque)
        {
            return true;
        }

        public bool SetVirtualScreenMoveResizeSyncOn(int virtualScreenId, int x, int y, int width, int height)
        {
            MoveResizeSync[virtualScreenId] = new VirtualScreenRect { x = x, y = y, width = width, height = height };
            return true;
        }

        public bool SetVirtualScreenMoveResizeSyncOff(int virtualScreenId)
        {
            return MoveResizeSync.Remove(virtualScreenId);
        }
    }
}
