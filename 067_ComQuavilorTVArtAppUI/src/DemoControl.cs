/*
 * Runs a demo cycle that relaunches the app through ExApplicationControl on two one-shot timers.
 * ChangeDemoModeState toggles the cycle: turning it on calls SetDemoMode, which arms destroyTimer.
 * When that fires, the app is launched with mode "exit" and LaunchDemoMode arms the second timer,
 * which launches it again with the stored mode. All state is static, and both callbacks return
 * early while demoModeState is false, so a timer that fires after the cycle is switched off does
 * nothing.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using System.Collections.Generic;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class DemoControl
    {
        /// <summary>
        /// In milliseconds, so each stage waits 30 s and the relaunch comes about 60 s after
        /// SetDemoMode.
        /// </summary>
        private static readonly int demoIntervalTime = 30000;
        private static Timer destroyTimer = null;
        private static Timer launchDemoAlarm = null;
        private static string launchDemoMode = null;
        private static bool demoModeState = false;

        public static void ChangeDemoModeState()
        {
            if (demoModeState)
            {
                demoModeState = false;
                if (launchDemoAlarm != null)
                {
                    launchDemoAlarm.Dispose();
                    launchDemoAlarm = null;
                }

                if (destroyTimer != null)
                {
                    destroyTimer.Dispose();
                    destroyTimer = null;
                }
            }
            else
            {
                demoModeState = true;
                SetDemoMode("demo");
            }
        }

        /// <summary>
        /// Calling this again disposes and re-arms destroyTimer, restarting the 30 s countdown. It
        /// does not set demoModeState, so the callback acts only while the state is on.
        /// </summary>
        public static void SetDemoMode(string mode = "demo")
        {
            launchDemoMode = mode;

            if (destroyTimer != null)
            {
                destroyTimer.Dispose();
                destroyTimer = null;
            }

            // A period of Timeout.Infinite makes the timer fire once.
            destroyTimer = new Timer(new TimerCallback(OnDestoryCallback), null, demoIntervalTime, Timeout.Infinite);
        }

        private static void LaunchDemoMode()
        {
            if (launchDemoAlarm != null)
            {
                launchDemoAlarm.Dispose();
                launchDemoAlarm = null;
            }

            launchDemoAlarm = new Timer(new TimerCallback(OnLaunchDemoAlarmCallback), null, demoIntervalTime, Timeout.Infinite);
        }

        private static void OnDestoryCallback(object state)
        {
            if (demoModeState == false) return;

            ArtLog.I("OnServerSyncCallback+");
            ExApplicationControl.LaunchApp(
                   "org.tizen.art-app",
                   new List<KeyValuePair<string, string>>() { new KeyValuePair<string, string>("mode", "exit") },
                   isNeedLowerWindow: false
                );
            // The stage disposes its own timer before arming the launch stage. After that stage
            // fires, nothing here re-arms the first stage.
            destroyTimer.Dispose();
            destroyTimer = null;
            LaunchDemoMode();
        }

        private static void OnLaunchDemoAlarmCallback(object state)
        {
            if (demoModeState == false) return;

            ArtLog.I("OnLaunchDemoAlarmCallback+");
            ExApplicationControl.LaunchApp(
                   "org.tizen.art-app",
                   new List<KeyValuePair<string, string>>() { new KeyValuePair<string, string>("mode", launchDemoMode) },
                   isNeedLowerWindow: false
                );

            launchDemoAlarm.Dispose();
            launchDemoAlarm = null;
        }
    }
}
