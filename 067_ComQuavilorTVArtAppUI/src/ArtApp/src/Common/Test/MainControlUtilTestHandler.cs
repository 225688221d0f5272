/*
 * Runs a fixed sequence of MainControlUtil calls and logs each result. It covers the power button
 * check timer, full screen mode, popup display and exit, and each step runs whatever the previous
 * one left behind.
 */
using Tizen.Applications;
using Com.Quavilor.TV.ArtApp.UI;

namespace ArtApp.src.Common.Test
{
    class MainControlUtilTestHandler : TestHandlerBase
    {
        public override void Invoke(ReceivedAppControl arg)
        {
            bool result = false;

            // This first reading shows the timer state before this handler starts or stops
            // anything.
            result = MainControlUtil.IsPowerButtonCheckTimerWorking();
            ArtLog.E($"IsPowerButtonCheckTimerWorking {result}");

            MainControlUtil.CheckPowerButtonGuideTimer();
            ArtLog.E($"CheckPowerButtonGuideTimer {MainControlUtil.powerButtonCheckStatus}");

            // The timer is started and then stopped, with a check after each step, so the two
            // logged values show its state on either side of StopPowerButtonCheckTimer.
            MainControlUtil.PlayPowerButtonCheckTimer();
            result = MainControlUtil.IsPowerButtonCheckTimerWorking();
            ArtLog.E($"IsPowerButtonCheckTimerWorking {result}");

            MainControlUtil.StopPowerButtonCheckTimer();
            result = MainControlUtil.IsPowerButtonCheckTimerWorking();
            ArtLog.E($"IsPowerButtonCheckTimerWorking {result}");

            result = MainControlUtil.UnSetFullScreenMode();
            ArtLog.E($"UnSetFullScreenMode {result}");



            result = MainControlUtil.ShowPopup(null);
            ArtLog.E($"ShowPopup {result}");

            // Exit is called after all the other checks. The log that follows reads
            // WindowControl's IsResumed, recording the window state after the exit call.
            MainControlUtil.Exit(Tizen.TV.System.Screen.ScreenManagerAmbientappTerminateReason.AMBIENTAPP_TERMINATE_REASON_USER_EXIT, ExitType.DefaultFocus);
            ArtLog.E($"Exit {WindowControl.Instance.IsResumed}");
        }
    }
}
