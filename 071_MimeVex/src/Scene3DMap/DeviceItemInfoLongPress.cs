/*
 * Tells a short press of the Return key from a long one on this view and raises ReturnPress or
 * LongReturnPress to match. A Down event stores the start tick and starts a one-shot timer. If the
 * timer fires before release, the long press is raised and keyPressStart is set to -1. If the Up
 * event comes first, the elapsed milliseconds decide whether a short press is raised.
 * keyPressStart is the shared state: 0 means idle, a positive value means held, and -1 means the
 * long press was already reported. Return events are reported as handled, and other keys are not.
 */
using System;
using Tizen.NUI.BaseComponents;
using RendaVan.Common;
using ZenlaLix.Common;
using MimeVex;
using Tizen.NUI;
using Tizen.NUI.Components;
using ZenlaLix.AppCoreData;

namespace MimeVex.Scene3DMap
{
    public class DeviceItemInfoLongPress : View
    {
        /// <summary>
        /// The 1000 ms value is both the timer interval and the exclusive upper bound for a short
        /// press.
        /// </summary>
        private readonly uint longPressMiliseconds = 1000;
        private Timer timerForPress;
        /// <summary>
        /// Holds DateTime ticks of 100 ns each.
        /// </summary>
        private long keyPressStart;
        private EventHandler<EventArgs> longReturnPress;
        private EventHandler<EventArgs> returnPress;

        public event EventHandler<EventArgs> LongReturnPress
        {
            add
            {
                this.longReturnPress += value;
            }
            remove
            {
                this.longReturnPress -= value;
            }
        }

        public event EventHandler<EventArgs> ReturnPress
        {
            add
            {
                this.returnPress += value;
            }
            remove
            {
                this.returnPress -= value;
            }
        }

        protected bool OnDevicePressKeyEvent(object source, KeyEventArgs e)
        {
            Logger.Info($"Key {e.Key.KeyPressedName}, {e.Key.State}");

            if (e.Key.KeyPressedName == "Return")
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    // Later Down events while the key is still held find a non-zero start, so they
                    // neither move the start nor restart the timer, but they are still consumed.
                    if (0 == this.keyPressStart)
                    {
                        this.keyPressStart = this.GetTick();

                        this.StartTimerForPress();
                    }
                    return true;
                }
                else if (e.Key.State == Key.StateType.Up)
                {
                    uint elapsedTick = 0;
                    if (0 < this.keyPressStart)
                    {
                        // The tick difference is in 100 ns units, so dividing by 10000 gives
                        // milliseconds. For example, 4,500,000 ticks becomes 450 ms, which counts
                        // as a short press.
                        elapsedTick = (uint)(this.GetTick() - this.keyPressStart) / 10000;

                        Logger.Info("E " + elapsedTick + "msec");

                        this.keyPressStart = 0;
                        this.StopTimerForPress();
                    }

                    this.keyPressStart = 0;

                    // A release after the timer already fired finds keyPressStart set to -1, so
                    // elapsedTick stays 0 and no short press is raised after a long one. A release
                    // of exactly 0 ms or of 1000 ms or more also raises nothing.
                    if ((uint)0 < elapsedTick && elapsedTick < this.longPressMiliseconds)
                    {
                        this.StopTimerForPress();
                        this.CheckReturnPress();
                    }

                    return true;
                }
            }
            return false;
        }

        private long GetTick()
        {
            return System.DateTime.Now.Ticks;
        }

        private void StartTimerForPress()
        {
            // This guard keeps at most one timer alive per view.
            if (this.timerForPress != null) {
                return;
            }

            uint millisenonds = this.longPressMiliseconds;
            this.timerForPress = new Timer(millisenonds);
            this.timerForPress.Tick += this.OnTimerForPress;
            this.timerForPress.Start();
        }

        private void StopTimerForPress()
        {
            if (this.timerForPress == null) {
                return;
            }
            Logger.Info("StopTimerForPress()");
            // The handler is detached and the timer disposed, and the field is nulled so the next
            // StartTimerForPress builds a fresh timer.
            this.timerForPress.Stop();
            this.timerForPress.Tick -= this.OnTimerForPress;
            this.timerForPress.Dispose();
            this.timerForPress = null;
        }

        /// <summary>
        /// Returning false stops the timer from repeating. Setting keyPressStart to -1 here makes the
        /// later Up event skip the short-press path.
        /// </summary>
        private bool OnTimerForPress(object source, Timer.TickEventArgs e)
        {
            this.CheckLongReturnPress();
            this.keyPressStart = -1;
            this.StopTimerForPress();
            return false;
        }

        private void CheckLongReturnPress()
        {
            // With no subscribers the null-conditional call raises nothing.
            this.longReturnPress?.Invoke(this, new EventArgs());
        }

        private void CheckReturnPress()
        {
            this.returnPress?.Invoke(this, new EventArgs());
        }
    }
}
