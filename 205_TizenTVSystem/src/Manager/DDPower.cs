using System;

namespace Tizen.TV.System.Manager
{
    /// <summary>
    /// Contains the event data for the PowerStateChanged event.
    /// </summary>
    /// <see cref="Tizen.TV.System.Manager.DDPower.PowerStateChanged"/>
    /// <since_tizen> 4 </since_tizen>
    public class PowerStateChangedEventArgs : EventArgs
    {
        /// <value>
        /// Gets the previous power state.
        /// </value>
        /// <since_tizen> 4 </since_tizen>
        public PowerState PrevState { get; internal set; }

        /// <value>
        /// Gets the current power state.
        /// </value>
        /// <since_tizen> 4 </since_tizen>
        public PowerState CurState { get; internal set; }

        /// <value>
        /// Gets the previous ambient mode.
        /// </value>
        /// <since_tizen> 4 </since_tizen>
        public AmbientMode PrevMode { get; internal set; }

        /// <value>
        /// Gets the current ambient mode.
        /// </value>
        /// <since_tizen> 4 </since_tizen>
        public AmbientMode CurMode { get; internal set; }
    }

    /// <summary>
    /// Contains the event data for the PowerStateChanging event.
    /// </summary>
    /// <see cref="Tizen.TV.System.Manager.DDPower.PowerStateChanging"/>
    /// <since_tizen> 4 </since_tizen>
    public class PowerStateChangingEventArgs : EventArgs
    {
        /// <value>
        /// Gets the next power state.
        /// </value>
        /// <since_tizen> 4 </since_tizen>
        public PowerState NextState { get; internal set; }

        /// <value>
        /// Gets the power off type.
        /// </value>
        /// <since_tizen> 4 </since_tizen>
        public PowerOffType OffType { get; internal set; }
    }

    /// <summary>
    /// Contains the event data for the WakeUp event.
    /// </summary>
    /// <see cref="Tizen.TV.System.Manager.DDPower.WakeUp"/>
    /// <since_tizen> 4 </since_tizen>
    public class WakeUpEventArgs : EventArgs
    {
        /// <since_tizen> 4 </since_tizen>
        public BootInfo Info;

        /// <value>
        /// Gets the wakeup reason.
        /// </value>
        /// <since_tizen> 4 </since_tizen>
        public PowerWakeupReason Reason { get; internal set; }
    }

    /// <summary>
    /// Contains the event data for the PowerOff event.
    /// </summary>
    /// <see cref="Tizen.TV.System.Manager.DDPower.PowerOff"/>
    /// <since_tizen> 4 </since_tizen>
    public class PowerOffEventArgs : EventArgs
    {
        /// <value>
        /// Gets the power off reason.
        /// </value>
        /// <since_tizen> 4 </since_tizen>
        public PowerOffReason Reason { get; internal set; }

        /// <value>
        /// Gets the power off type.
        /// </value>
        /// <since_tizen> 4 </since_tizen>
        public PowerOffType OffType { get; internal set; }

        /// <value>
        /// Gets the value in standby mode.
        /// </value>
        /// <since_tizen> 4 </since_tizen>
        public bool InActiveMode { get; internal set; }
    }

    /// <summary>
    /// Provides the BootInfo.
    /// </summary>
    /// <remarks> All Device which uses Tizen TV Profile has other kind of boot status.\n
    ///   Reason | SubReason | ReasonID | PowerState | Lowpower | StandbyReboot | Description\n
    ///   cold boot\n
    ///  - POWER ON | - | 0 | POWER ON | FALSE | FALSE | Productive boot(mechanical switch is turned on by user)\n
    ///  - PRODUCTIVE | - | 1 | POWER ON | FALSE | FALSE | Productive boot(mechanical switch is turned on by user)\n
    ///  - WATCHDOG | - | 3 | POWER ON | FALSE | FALSE | Rebooted by watchdog timer(Improper Termination of watchdog daemon or H/W or S/W failure)\n
    ///  - IN ACTIVE | - | 4 | POWER ON | TRUE | FALSE | Booted in standby OFF mode by some trigger (Ex - Power-Standby LED blinks)\n
    ///  - STANDBY | - | 2 | POWER ON | FALSE | FALSE | Rebooted by timer or some trigger in standby ON state (Ex - PowerStandby LED blinks & Button Press) or Watchdog triggers is standby mode which results in device restart. \n
    ///  - NETFLIX | - | 5 | POWER ON | FALSE | FALSE | Booted for the first time or continously using standby mode of netflix application.\n
    ///\n
    ///  warm reboot\n
    ///  - REBOOT | 0 | 2 | POWER ON | FALSE | FALSE | Device is Rebooted explicitly using bootargs bsp_android_reboot=warm in U-boot\n
    ///  - REBOOT | 1 | 2 | POWER ON | FALSE | FALSE | Device is Rebooted explicitly using bootargs bsp_linux_reboot=warm in U-boot\n
    ///  - REBOOT | 2 | 2 | POWER ON | FALSE | FALSE | Device is Rebooted because of HDMI hot plug event.\n
    ///  - REBOOT | 3 | 2 | POWER ON | FALSE | FALSE | Device is Rebooted because of 0 millisecond RTC wakeup\n
    ///  - OVERTEMP | - | 4 | POWER ON | FALSE | FALSE | Overtemperature warning occurs\n
    ///  - ENG_MODE_ENABLE | - | 5 | POWER ON | FALSE | FALSE | Engineering mode enabled\n
    ///  - CDFLASH | - | 6 | POWER ON | FALSE | FALSE | Device is Rebooted because of package install or firmware upgrade\n
    ///  - ENG_MODE_DISABLE | - | 7 | POWER ON | FALSE | FALSE | Engineering mode disabled\n
    ///  - DISP_OFF_BY_OVERTEMP | - | 8 | POWER ON | FALSE | FALSE | Overheat panic occurs\n
    ///  - BATCHING_WIFIEN | - | 9 | POWER ON | FALSE | FALSE | Wifi Enabled\n
    ///  - FATORYMODE_ENABLE | - | 10 | POWER ON | FALSE | FALSE | SmartCallAgent Engineering Mode Enabled using Factory Reset\n
    ///  - FATORYMODE_DISABLE | - | 11 | POWER ON | FALSE | FALSE | SmartCallAgent Engineering Mode Disabled using Factory Reset\n
    ///  - WATCHDOG | - | 12 | POWER ON | FALSE | FALSE | Warm rebooted by watchdog timer(Improper Termination of watchdog daemon or H/W or S/W failure)
    /// </remarks>
    public class BootInfo
    {
        /// <summary>
        /// Read-only after construction; values are taken as given, with no checks against the
        /// table above.
        /// </summary>
        public string Reason { get; }
        public string SubReason { get; }
        public string Description { get; }
        /// <summary>
        /// The ReasonId values in the table are not unique, for example 2 means both STANDBY and
        /// REBOOT, so Reason is needed together with ReasonId to tell the cases apart.
        /// </summary>
        public int ReasonId { get; }
        /// <summary>
        /// This is a raw int here, not the PowerState enum used by the event args classes.
        /// </summary>
        public int PowerState { get; }
        public bool LowPower { get; }
        public bool StandbyReboot { get; }

        /// <summary>
        /// The argument order is not the property order: description comes last, after the two
        /// flags.
        /// </summary>
        public BootInfo(string reason, string subreason, int reasonid,
                            int powerstate, bool lowpower, bool standby_reboot,
                            string description)
        {
            Reason = reason;
            SubReason = subreason;
            ReasonId = reasonid;
            PowerState = powerstate;
            LowPower = lowpower;
            StandbyReboot = standby_reboot;
            Description = description;
        }
    }

}
