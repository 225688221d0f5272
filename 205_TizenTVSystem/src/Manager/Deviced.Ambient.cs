using System;
using StubHost;

namespace Tizen.TV.System.Manager
{
    /// <summary>
    /// The ambient side of the device daemon stand-in: the ambient mode and type come from the
    /// run's settings, ambient.mode=&lt;AmbientMode name&gt; (default Off) and ambient.type=&lt;number&gt;
    /// (default 0). A power state an app asks for prints `power: &lt;state&gt;`.
    /// </summary>
    public static partial class Deviced
    {
        public static AmbientMode GetAmbientMode()
        {
            return Enum.TryParse<AmbientMode>(Host.Setting("ambient.mode", "Off"), true, out var mode) ? mode : AmbientMode.Off;
        }

        public static int GetAmbientType()
        {
            return int.TryParse(Host.Setting("ambient.type", "0"), out int type) ? type : 0;
        }

        public static int DevicePowerSetState(PowerState state, int flag)
        {
            Host.Print("power", state + " " + flag);
            return 0;
        }
    }
}
