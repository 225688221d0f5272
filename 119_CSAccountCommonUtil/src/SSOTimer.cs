/*
 * Wraps a Tizen NUI timer in two separate ways that store it in the same field. Start, Stop and
 * Reset run a caller-supplied tick callback at a given interval, keeping that callback so it can
 * later be unsubscribed or restarted. StartTimer, StopTimer and Restart instead run a one-second
 * countdown from ExpiredTime, invoking ActionInTimerRunning on every tick and ActionInTimerExpire
 * once the count reaches zero. In each way, a stop call disposes the timer and nulls the field
 * before a new one is created.
 */
using System;
using Tizen.NUI;
using System.Threading;
using timer = Tizen.NUI.Timer;

namespace CSAccount.Common_Util
{
    public class SSOTimer
    {
        /// <summary>
        /// Null until a start call creates a timer, and set back to null by every stop method.
        /// </summary>
        private timer timer = null;
        public string Name { get; set; } = string.Empty;
        public ActionInTimer ActionInTimerRunning { get; set; }
        public ActionInTimer ActionInTimerExpire { get; set; }
        public int ExpiredTime { get; set; }
        public int PollingIntervel { get; set; }
        public bool UpdateStatus { get; set; }         //flag for handle the timer expived

        /// <summary>
        /// Kept so Stop can unsubscribe the same delegate and Reset can restart with it.
        /// </summary>
        private EventHandlerWithReturnType<object, Tizen.NUI.Timer.TickEventArgs, bool> _localTimerTick;
        public void Start(uint milliSec, EventHandlerWithReturnType<object, Tizen.NUI.Timer.TickEventArgs, bool> tickTimerCb)
        {
            SSOLogger.Start();

            // A null callback returns early and leaves any running timer untouched.
            if (tickTimerCb == null)
            {
                return;
            }
            // Disposes any previous timer first so it does not keep ticking once the field is
            // replaced.
            this.Stop();
            _localTimerTick = tickTimerCb;
            timer = new timer(milliSec);
            timer.Tick += _localTimerTick;
            timer.Start();

            SSOLogger.End();
        }
        public void Stop()
        {
            SSOLogger.Start();

            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= _localTimerTick;
                timer.Dispose();
                timer = null;
                _localTimerTick = null;
            }

            SSOLogger.End();
        }
        /// <summary>
        /// Unsubscribes the given delegate instead of the stored one and leaves _localTimerTick as
        /// it was.
        /// </summary>
        public void Stop(EventHandlerWithReturnType<object, Tizen.NUI.Timer.TickEventArgs, bool> tickTimerCb)
        {
            SSOLogger.Start();

            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= tickTimerCb;
                timer.Dispose();
                timer = null;
            }

            SSOLogger.End();
        }
        public void Reset(uint milliSec)
        {
            SSOLogger.Start();

            // Nothing to restart if Start never ran or Stop has already cleared the callback.
            if (_localTimerTick == null)
            {
                return;
            }
            // Copied before Stop, because Stop sets _localTimerTick to null.
            var storedTick = _localTimerTick;
            this.Stop();
            Start(milliSec, storedTick);

            SSOLogger.End();
        }
        public void Reset(uint milliSec, EventHandlerWithReturnType<object, Tizen.NUI.Timer.TickEventArgs, bool> tickTimerCb)
        {
            SSOLogger.Start();

            if (tickTimerCb == null)
            {
                return;
            }
            this.Stop(tickTimerCb);
            Start(milliSec, tickTimerCb);

            SSOLogger.End();
        }
        public SSOTimer StartTimer() //return itself for fast
        {
            SSOLogger.Start();

            // Ticks every 1000 ms, so ExpiredTime counts seconds; with zero or less no timer
            // starts, but this is still returned.
            if (ExpiredTime > 0)
            {
                timer = new timer(1000);
                timer.Tick += this.ExpiredTask;
                timer.Start();
            }

            return this;
        }

        public SSOTimer StartTimer(int expire)
        {
            SSOLogger.Start();

            ExpiredTime = expire;
            UpdateStatus = false;

            return StartTimer();
        }

        public void StopTimer()
        {
            SSOLogger.Start();

            UpdateStatus = false;

            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= this.ExpiredTask;

                timer.Dispose();
                timer = null;
            }
        }

        private bool ExpiredTask(object e, Tizen.NUI.Timer.TickEventArgs arg)
        {
            try
            {
                // With ExpiredTime at 3, the running action fires on three ticks, and the third
                // tick also stops the timer and fires the expire action.
                ExpiredTime--;
                ActionInTimerRunning?.Invoke(this);
                SSOLogger.Info("<<<<<<<<<<<<<<ActionInTimerRunning");

                if (ExpiredTime <= 0)
                {
                    (e as timer)?.Stop();
                    SSOLogger.Info("ActionInTimerExpire>>>>>>>>>>>>>>>>>");
                    ActionInTimerExpire?.Invoke(this);
                    // Returning false tells the NUI timer not to tick again.
                    return false;
                }
            }
            catch (Exception ex)
            {
                SSOLogger.Err(ex.Message + " " + ex.StackTrace);
                // An exception from either action is logged and ends the ticking.
                return false;
            }

            return true;
        }

        public void Restart(int expire)
        {
            // Removes the old countdown timer before StartTimer creates a new one.
            this.StopTimer();
            this.StartTimer(expire);
        }
    }
}
