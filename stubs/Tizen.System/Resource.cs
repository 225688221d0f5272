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
    }

    public enum CpuBoostingFlag
    {
        None = 0,
    }

    public class ResourcePidInfo
    {
        public int Pid { get; set; }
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
