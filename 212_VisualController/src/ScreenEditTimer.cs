/*
 * Keeps one shared timer that raises OnTickEditTimer with VirtualScreenAction.MODE_DONE after
 * DEFINE.EDIT_TIMEOUT, and calling StartEditTimer again restarts the countdown.
 */
using System;
using Tizen;
using Tizen.NUI;

namespace VisualController
{
    internal class ScreenEditTimer
    {
        private static ScreenEditTimer instance;
        public static ScreenEditTimer Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ScreenEditTimer();
                }
                return instance;
            }
        }

        private Timer editTimer = null;

        public void StartEditTimer()
        {
            // Tearing down any existing timer first keeps only one timer subscribed, so a restart
            // resets the countdown instead of stacking ticks.
            StopEditTimer();

            editTimer = new Timer(DEFINE.EDIT_TIMEOUT);
            editTimer.Tick += TickEditTimer;
            editTimer.Start();
        }

        public void StopEditTimer()
        {
            if (editTimer != null)
            {
                editTimer.Stop();
                editTimer.Tick -= TickEditTimer;
                editTimer.Dispose();
                editTimer = null;
            }
        }

        private bool TickEditTimer(object source, EventArgs e)
        {
            if (this.OnTickEditTimer != null)
            {
                this.OnTickEditTimer(VirtualScreenAction.MODE_DONE);
            }
            // Returning false stops the NUI Timer after this tick, so the event fires once per
            // start.
            return false;
        }
        public event EditTimerEvent OnTickEditTimer = null;

        public delegate void EditTimerEvent(VirtualScreenAction action);
    }
}
