/*
 * Keeps the process registered with a native deadlock watchdog by sending periodic heartbeats. The
 * constructor registers with a time value of 60, and only when registration returns 0 does it
 * start a timer with period TIMER_WATCHDOG, with this object as its handler. OnTimer then calls
 * the native notify function on each tick.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;

namespace Com.Quavilor.TV.Home.Sidebar
{
    class WatchDog : Singleton<WatchDog>, ITimer
    {
        private static readonly uint TIMER_WATCHDOG = 20000;

        private CSTimer watchDogTimer = null;

        [DllImport("/usr/lib/libsmart-deadlock.so", EntryPoint = "smart_deadlock_register_watchdog_service")]
        private static extern int smart_deadlock_register_watchdog_service(int time);

        [DllImport("/usr/lib/libsmart-deadlock.so", EntryPoint = "smart_deadlock_watchdog_notify")]
        private static extern int smart_deadlock_watchdog_notify();

        private WatchDog()
        {
            try
            {
                int registered = smart_deadlock_register_watchdog_service(60);
                FSLogger.Error($"register watchdog {registered}");

                // A nonzero result leaves the timer unstarted, so this instance sends no
                // heartbeats.
                if (registered != 0)
                    return;

                if (watchDogTimer == null)
                {
                    watchDogTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_WATCHDOG);
                    watchDogTimer.SetHandler(this);
                }
                else
                {
                    watchDogTimer.Stop(true);
                }

                watchDogTimer.Start();
            }
            catch(Exception ex)
            {
                // Exceptions such as the native library failing to load are logged here, and the
                // timer stays unstarted.
                FSLogger.Error(ex);
            }
        }

        ~WatchDog()
        {
            watchDogTimer?.Stop(true);
            watchDogTimer = null;
        }

        /// <summary>
        /// Returns true once the native call completes, even when its nonzero result is only
        /// logged; an exception returns false to the timer.
        /// </summary>
        public bool OnTimer()
        {
            try
            {
                int ret = smart_deadlock_watchdog_notify();
                if (ret != 0) FSLogger.Error($"watchdog notify returns error: {ret}");
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
                return false;
            }

            return true;
        }
    }
}
