/*
 * Keeps the screensaver from starting while the app wants it held off, and lets it run again
 * otherwise. Deactivate sets the window auxiliary hint to true and starts a repeating 30-second
 * timer. Each tick resets the screensaver timeout. Activate sets the hint to false, stops the
 * timer, and resets the timeout once.
 */
using System;
using System.Timers;
using Tizen.TV.Application.Window;

namespace Com.Quavilor.TV.ArtApp.UI
{
    ///<summary>
    /// Control reset function of Screensaver to prevent while ART Mode is played.
    ///</summary> 
    internal sealed class ScreenSaverControl
    {
        public static ScreenSaverControl Instance { get; } = new ScreenSaverControl();

        /// <summary>
        /// 30 × 1000 = 30000 ms between timeout resets while deactivated.
        /// </summary>
        private const double Interval = 30 * 1000; // every 30 seconds
        private const string windowHintKey = "wm.screensaver.reset.allowed";
        /// <summary>
        /// Zero means the hint has not been added to the window yet; SetWindowHint stores the
        /// returned ID here.
        /// </summary>
        private uint windowHintID = 0;
        private Timer timer;

        public void Reset()
        {
            ArtLog.Error("Reset !!");
            Screensaver.Reset();
        }

        public void Activate()
        {
            ArtLog.Error("Activate screen saver");

            // After this reset, no further resets happen, so the normal screensaver timeout counts
            // down from this point.
            SetWindowHint(false);
            timer.Stop();
            ScreenSaverResetTimeout();
        }

        public void Deactivate()
        {
            ArtLog.Error("Deactivate screen saver");

            SetWindowHint(true);
            // Stopping before starting restarts the 30-second interval from now when the timer was
            // already running.
            timer.Stop();
            timer.Start();
        }

        private ScreenSaverControl()
        {
            // AutoReset makes the timer fire repeatedly, and it stays stopped until Deactivate
            // starts it.
            timer = new Timer(Interval) { AutoReset = true };
            timer.Elapsed += OnTimerElapsed;
            timer.Stop();
        }

        ~ScreenSaverControl()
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

        /// <summary>
        /// Exceptions from the platform call are logged and swallowed, so a failure does not escape
        /// the timer callback.
        /// </summary>
        private void ScreenSaverResetTimeout()
        {
            try
            {
                ArtLog.Info("Reset screen saver timeout !!!!!");
                Screensaver.ResetTimeout();
            }
            catch (Exception e)
            {
                ArtLog.Info(e.ToString());
            }
        }

        private void SetWindowHint(bool value)
        {
            string valueStr = value ? "true" : "false";

            // The first call adds the hint and keeps its ID. Later calls change the value through
            // that ID instead of adding a second hint.
            if (windowHintID == 0)
            {
                windowHintID = Tizen.NUI.Window.Instance.AddAuxiliaryHint(windowHintKey, valueStr);
            }
            else
            {
                Tizen.NUI.Window.Instance.SetAuxiliaryHintValue(windowHintID, valueStr);
            }

            ArtLog.Info("Set ["+windowHintKey+"] to [" + valueStr + "] ---> HintID : " + windowHintID);
        }
    }
}
