/*
 * Wraps a NUI Timer that starts as soon as the object is built and raises TimeoutEvent on its
 * tick; the tick handler returns false, so each start gives one timeout. The delay is given in
 * seconds.
 */
using System;
using Tizen.NUI;

namespace com.quavilor.tv.VoiceInstant.Widget
{
    class TimerWidget
    {
        public event System.EventHandler TimeoutEvent;
        private Timer timer;
        private uint interval;
        public bool StopState { get; set; }

        public TimerWidget(uint t = 10)
        {
            Initialize(t);
        }

        private void Initialize(uint t)
        {
            if(timer != null)
            {
                VoiceInstant.Common.CommonFunc.TimerDestroy(timer, Timer_Tick);
            }

            if (VoiceInstant.Control.AccessibilityControl.IsVoiceGuide())
            {
                // Voice guide doubles the delay: the default t = 10 gives 10000 ms, or 20000 ms
                // with the voice guide on.
                interval = (t * 2) * 1000;
            }
            else
            {
                interval = t * 1000;
            }

            timer = new Timer(interval);
            timer.Tick += Timer_Tick;
            timer.Start();
        }

        private bool Timer_Tick(object source, Timer.TickEventArgs e)
        {
            TimeoutEvent?.Invoke(this, EventArgs.Empty);

            return false;
        }
        public void StartTimer()
        {
            timer.Start();
            StopState = false;
        }

        public void StopTimer()
        {
            // The interval is written back only while StopState is false, so a second StopTimer in
            // a row skips it.
            RresetTimerInterval();
            timer.Stop();

            StopState = true;
        }

        public void RresetTimerInterval()
        {
            if (StopState == false)
            {
                timer.Interval = interval;
            }
        }

        public void Dispose()
        {             
            VoiceInstant.Common.CommonFunc.TimerDestroy(timer, Timer_Tick);
        }
    }
}
