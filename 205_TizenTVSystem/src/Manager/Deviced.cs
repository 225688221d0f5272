using System;
using StubHost;

namespace Tizen.TV.System.Manager
{
    /// <summary>
    /// Stand-in for the TV's device daemon (deviced) power interface, beside its types in this
    /// part: the daemon is not here, so the power state comes from the run's settings,
    /// power.state=&lt;PowerState name&gt; (default Normal). No state change is raised.
    /// </summary>
    public static partial class Deviced
    {
        public static event EventHandler<PowerStateChangedEventArgs> StateChanged;

        public static PowerState DevicePowerGetState()
        {
            return Enum.TryParse<PowerState>(Host.Setting("power.state", "Normal"), true, out var state) ? state : PowerState.Normal;
        }
    }
}
