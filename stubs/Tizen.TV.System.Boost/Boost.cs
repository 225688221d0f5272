// Stand-in for the TV's CPU boost service (Tizen.TV.System.Boost): a boost request for an app
// being launched is printed (`boost: <appId>`, by process id `boost: pid <pid>`); the boost info
// written back is the request's.
using StubHost;

namespace Tizen.TV.System.Boost
{
    public enum BoostTypeFramework
    {
        App,
        UiNotification,
        CSFS,
        Multiview,
        // The name the multi-view component (080) uses.
        FrameCallChapi = CSFS,
    }

    public enum BoostCsfsEvent
    {
        ChGo,
        Increase,
        // An app being launched (080).
        Launch,
        // The home's (034) events: an app icon chosen, a key pressed, a hot key.
        APP_ICON_SELECT,
        KEY_PRESS_EVENT,
        KEY_HOTKEY,
    }

    public enum BoostMultiviewEvent
    {
        Normal,
    }

    public class BoostInfo
    {
        public BoostTypeFramework frameworkType;
    }

    /// <summary>The name the multi-view component (080) gives the boost info.</summary>
    public class BoostTypeFrameInfo : BoostInfo
    {
    }

    /// <summary>The name the home (034) gives the boost info.</summary>
    public class BoostFrameworkInfo : BoostInfo
    {
    }

    public class BoostCsfsInfo
    {
        public BoostInfo parent = new BoostInfo();
        public BoostCsfsEvent csfsEvent;
        public int boostingTimeMs;
    }

    public class BoostMultiviewInfo
    {
        public BoostInfo parent = new BoostInfo();
        public BoostMultiviewEvent multiviewEvent;
        public int boostingTimeMs;
    }

    public class Boost
    {
        public int BoostRequestByAppId(string appId, int pid, out BoostCsfsInfo info)
        {
            Host.Print("boost", appId);
            info = new BoostCsfsInfo { parent = new BoostInfo { frameworkType = BoostTypeFramework.App }, csfsEvent = BoostCsfsEvent.ChGo, boostingTimeMs = 0 };
            return 0;
        }

        public int BoostRequestByAppId(string appId, int pid, out BoostMultiviewInfo info)
        {
            Host.Print("boost", appId);
            info = new BoostMultiviewInfo { parent = new BoostInfo { frameworkType = BoostTypeFramework.Multiview }, multiviewEvent = BoostMultiviewEvent.Normal, boostingTimeMs = 0 };
            return 0;
        }

        /// <summary>A boost request for a process with the home's info (printed `boost: pid <pid>`); the info written back is the request's.</summary>
        public int BoostRequestByPid(int pid, out BoostCsfsInfo info)
        {
            Host.Print("boost", "pid " + pid);
            info = new BoostCsfsInfo { parent = new BoostInfo { frameworkType = BoostTypeFramework.CSFS }, csfsEvent = BoostCsfsEvent.KEY_PRESS_EVENT, boostingTimeMs = 0 };
            return 0;
        }

        /// <summary>A boost request for a process (printed `boost: pid <pid>`); the info written back is a fresh one.</summary>
        public int BoostRequestByPid(int pid, out BoostGenericInfo info)
        {
            Host.Print("boost", "pid " + pid);
            info = new BoostGenericInfo();
            return 0;
        }
    }
}
