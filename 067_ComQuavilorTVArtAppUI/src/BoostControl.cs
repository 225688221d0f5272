/*
 * Wraps Tizen CPU boosting for the current process. The singleton captures the process ID once at
 * construction. Start requests a boost level and records it in a BoostInfo, which lets a repeated
 * Start at the same level be skipped. Stop clears the boost and resets that record to not boosting
 * at Weak. Both log and swallow exceptions.
 */
using System;
using System.Diagnostics;
using Tizen.System;

namespace Com.Quavilor.TV.ArtApp.UI
{
    public class BoostInfo
    {
        public bool isBoosting = false;
        public CpuBoostingLevel level = CpuBoostingLevel.Weak;
    }

    public class BoostControl
    {
        public static BoostControl Instance { get; } = new BoostControl();
        private ResourcePidInfo pidInfo;

        private BoostInfo boostInfo = new BoostInfo();

        public BoostControl()
        {
            // The Process object is disposed right away, and only its Id is kept for all later
            // boost calls.
            using (var curruntProcess = Process.GetCurrentProcess())
            {
                pidInfo = new ResourcePidInfo()
                {
                    Pid = curruntProcess.Id
                };
            }
        }

        public void Start(CpuBoostingLevel level)
        {
            try
            {
                ArtLog.E($"Boost : {level}, {pidInfo.Pid}, current boost : {boostInfo.isBoosting}, {boostInfo.level}");
                // Skips only when already boosting at the same level. A different level issues a
                // new request over the current one.
                if (boostInfo.isBoosting && boostInfo.level == level) { return; }

                ArtLog.E($" START Boost ");
                Resource.ResourceSetCpuBoosting(pidInfo, level, CpuBoostingFlag.None, -1);
                // The record is updated only after the call returns, so a throwing request leaves
                // the previous state unchanged.
                boostInfo.level = level;
                boostInfo.isBoosting = true;
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        public void Stop()
        {
            try
            {
                ArtLog.E($"Boost Stop : {pidInfo.Pid}");
                // Clears without checking isBoosting. If the clear throws, the record still says
                // boosting at the old level.
                Resource.ResourceClearCpuBoosting(pidInfo);
                boostInfo.isBoosting = false;
                boostInfo.level = CpuBoostingLevel.Weak;
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }
    }
}
