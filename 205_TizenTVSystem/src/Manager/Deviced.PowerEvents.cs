using System;

namespace Tizen.TV.System.Manager
{
    public static partial class Deviced
    {
        /// <summary>The power state is about to change (kept; the state never changes during a run).</summary>
        public static event EventHandler<PowerStateChangingEventArgs> StateChanging;

        /// <summary>The TV is about to power off (kept; it never does during a run).</summary>
        public static event EventHandler<PowerOffEventArgs> EnteringPowerOff;

        /// <summary>The TV went into background standby (kept; it never does during a run).</summary>
        public static event EventHandler<PowerOffEventArgs> EnteredBackGroundStandby;
    }
}
