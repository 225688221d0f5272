// Stand-in for the platform's resource manager CPU boosting (Tizen.System.Resource): a process's
// boost is kept and printed (`boost: set <pid> <level>` / `boost: clear <pid>`); the CPU is not
// touched.
using StubHost;

namespace Tizen.System
{
    public enum CpuBoostingLevel
    {
        None = 0,
        Weak,
        Medium,
        Strong,
        // The name the voice music player (068) uses: the first level.
        Lv1 = Weak,
        // names the art UI (067) uses
        FHD60FPS = 1,
        // The names the multi-view plug-in (037) uses. (a boost held longer)
        Enlonged = Strong,
    }

    public enum CpuBoostingFlag
    {
        None = 0,
        Instant = 1,
    }

    /// <summary>A process (and some of its threads), given by value: callers fill its fields in place.</summary>
    public struct ResourcePidInfo
    {
        public int Pid;
        public global::System.IntPtr Tid;
        public int TidCount;
    }

    public static class Resource
    {
        static readonly global::System.Collections.Generic.Dictionary<int, CpuBoostingLevel> boosted = new global::System.Collections.Generic.Dictionary<int, CpuBoostingLevel>();

        /// <summary>Boosts the process at <paramref name="level"/> (a timeout of -1 keeps it until cleared).</summary>
        public static void ResourceSetCpuBoosting(ResourcePidInfo pid, CpuBoostingLevel level, CpuBoostingFlag flags, int timeoutMsec)
        {
            lock (boosted)
            {
                boosted[pid.Pid] = level;
            }
            Host.Print("boost", "set " + pid.Pid + " " + level);
        }

        static readonly global::System.Collections.Generic.HashSet<string> inheritanceDestinations = new global::System.Collections.Generic.HashSet<string>();

        /// <summary>Registers <paramref name="destination"/> as a CPU inheritance destination (printed `boost: destination <name>`).</summary>
        public static void ResourceRegisterCpuInheritanceDestination(string destination, ResourcePidInfo pid)
        {
            lock (boosted)
            {
                inheritanceDestinations.Add(destination);
            }
            Host.Print("boost", "destination " + destination);
        }

        public static void ResourceUnregisterCpuInheritanceDestination(string destination)
        {
            lock (boosted)
            {
                inheritanceDestinations.Remove(destination);
            }
            Host.Print("boost", "destination removed " + destination);
        }

        /// <summary>Lends the CPU share of thread <paramref name="sourceTid"/> to a registered destination for a while (printed).</summary>
        public static void ResourceSetCpuInheritance(int sourceTid, string destination, int timeoutMsec)
        {
            Host.Print("boost", "inherit " + sourceTid + " " + destination + " " + timeoutMsec);
        }

        public static void ResourceClearCpuBoosting(ResourcePidInfo pid)
        {
            lock (boosted)
            {
                boosted.Remove(pid.Pid);
            }
            Host.Print("boost", "clear " + pid.Pid);
        }
    }
}
