using System;
using StubHost;

namespace Tizen.TV.System.Manager
{
    public static partial class Deviced
    {
        /// <summary>The TV is waking up (kept; it never sleeps during a run).</summary>
        public static event EventHandler<WakeUpEventArgs> PowerResuming;

        /// <summary>Why the TV last woke up: the setting power.wakeupreason (a PowerWakeupReason name), else none (0).</summary>
        public static PowerWakeupReason DevicePowerGetWakeupReason()
        {
            return Enum.TryParse<PowerWakeupReason>(Host.Setting("power.wakeupreason", ""), true, out var reason) ? reason : 0;
        }
    }
}
