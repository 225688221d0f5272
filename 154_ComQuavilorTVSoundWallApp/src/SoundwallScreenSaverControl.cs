/*
 * Singleton that pushes back the TV screensaver timeout while deactivated. Deactivate sets the
 * window hint to "true" and restarts a repeating 30-second System.Timers timer, whose Elapsed
 * handler resets the timeout on a thread-pool thread. Activate sets the hint to "false", stops the
 * timer and resets the timeout one last time.
 */
using System;
using System.Timers;
using Tizen.NUI;
using Tizen.TV.Application.Window;
using Window = Tizen.NUI.Window;
using Timer = System.Timers.Timer;

namespace Com.Quavilor.TV.SoundWallApp
{
    internal sealed class SoundwallScreenSaverControl
    {

        public static SoundwallScreenSaverControl Instance { get; } = new SoundwallScreenSaverControl();

        private const double Interval = 30 * 1000;
        private const string windowHintKey = "wm.screensaver.reset.allowed";
        /// <summary>
        /// Zero means no hint has been added yet: the first SetWindowHint call adds it and keeps
        /// the returned ID, and later calls only change its value.
        /// </summary>
        private uint windowHintID;
        private Timer timer;

        public void Reset()
        {
            Logger.Debug("Screensaver Reset !!");
            Screensaver.Reset();
        }

        public void Activate()
        {
            Logger.Debug("Activate screen saver");
            SetWindowHint(false);
            timer.Stop();
            ScreenSaverResetTimeout();
        }

        public void Deactivate()
        {
            Logger.Debug("Deactivate screen saver");
            SetWindowHint(true);
            timer.Stop();
            // Stopping and then starting restarts the 30-second count, so repeated calls delay the
            // next reset.
            timer.Start();
        }

        private SoundwallScreenSaverControl()
        {
            timer = new Timer(Interval);
            // AutoReset keeps Elapsed firing every 30 seconds until Stop is called.
            timer.AutoReset = true;
            timer.Elapsed += OnTimerElapsed;
            timer.Stop();
        }

        ~SoundwallScreenSaverControl()
        {
            timer.Stop();
            timer.Elapsed -= OnTimerElapsed;
            timer.Dispose();
            timer = null;
        }

        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            ScreenSaverResetTimeout();
        }

        private void ScreenSaverResetTimeout()
        {
            try
            {
                Logger.Debug("Reset screen saver timeout !!!!!");
                Screensaver.ResetTimeout();
            }
            catch (Exception e)
            {
                Logger.Error(e.ToString());
            }
        }

        private void SetWindowHint(bool value)
        {
            var newStatus = value ? "true" : "false";
            if (windowHintID == 0)
            {
                windowHintID = Window.Instance.AddAuxiliaryHint(windowHintKey, newStatus);
            }
            else
            {
                Window.Instance.SetAuxiliaryHintValue(windowHintID, newStatus);
            }

            Logger.Debug($"Set [{windowHintKey}] to [{newStatus}] ---> HintID : {windowHintID}");
        }
    }
}
