/*
 * Turns Return key events into a short press or a long press. A Down event records the start tick
 * and starts a one-second timer. An Up event measures how long the key was held and stops the
 * timer. If the timer fires while the key is still held, the callback raises the long press and
 * sets a flag so repeated Down events are ignored until release, and that release raises no short
 * press.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using ZenlaLix.Common;

namespace MimeVex.Scene3DMap.MapComponent
{
    /// <summary>
    /// 3D home > More device popup > More menu popup > Return long press
    /// </summary>
    public class DeviceMorePopupLongPress
    {
        private readonly uint longPressMiliseconds = 1000; // 1sec
        private Timer timerForPress = null;
        private long keyPressStart = 0;
        /// <summary>
        /// Set once the long press has fired and cleared on the next Return release, so a key that
        /// stays held cannot start a second timer.
        /// </summary>
        private bool longPressRaised = false;
        private EventHandler<EventArgs> longReturnPress;
        private EventHandler<EventArgs> returnPress;

        public event EventHandler<EventArgs> LongReturnPress
        {
            add
            {
                longReturnPress += value;
            }
            remove
            {
                longReturnPress -= value;
            }
        }

        public event EventHandler<EventArgs> ReturnPress
        {
            add
            {
                returnPress += value;
            }
            remove
            {
                returnPress -= value;
            }
        }

        protected bool OnDevicePressKeyEvent(object source, View.KeyEventArgs e)
        {
            Logger.Info(string.Format("Key {0}, {1}", e.Key.KeyPressedName, e.Key.State));
            if (e.Key.KeyPressedName == "Return" && e.Key.State == Key.StateType.Down)
            {
                // Key repeat sends more Down events while the key is held; only the first one,
                // when no start tick is recorded, starts timing.
                if (keyPressStart == 0 && !longPressRaised)
                {
                    keyPressStart = GetTick();
                    StartTimerForPress();
                }
                // Return events are consumed whether or not they raise anything; every other key
                // returns false.
                return true;
            }
            else if (e.Key.KeyPressedName == "Return" && e.Key.State == Key.StateType.Up)
            {
                UInt32 elapsedTime = 0;
                longPressRaised = false;
                if (keyPressStart != 0)
                {
                    // DateTime ticks are 100 ns, so 10000 ticks make 1 ms: a hold of 5,000,000
                    // ticks gives 500 ms.
                    elapsedTime = (UInt32)(GetTick() - keyPressStart) / 10000;
                    Logger.Info("E " + elapsedTime.ToString() + "msec");
                    keyPressStart = 0;
                    StopTimerForPress();
                }
                // elapsedTime stays 0 when the long-press callback has already reset
                // keyPressStart, so that release raises no short press; holds of 1000 ms or more
                // are excluded as well.
                if (0 < elapsedTime && elapsedTime < longPressMiliseconds)
                {
                    StopTimerForPress();
                    CheckReturnPress();
                }
                return true;
            }
            return false;
        }

        private long GetTick()
        {
            return DateTime.Now.Ticks;
        }

        private void StartTimerForPress()
        {
            if (null != timerForPress)
            {
                return;
            }

            uint delay = longPressMiliseconds;
            timerForPress = new Timer(delay);
            timerForPress.Tick += OnTimerForPress;
            timerForPress.Start();
        }

        private void StopTimerForPress()
        {
            if (null == timerForPress)
            {
                return;
            }
            Logger.Info("StopTimerForPress()");
            timerForPress.Stop();
            timerForPress.Tick -= OnTimerForPress;
            timerForPress.Dispose();
            timerForPress = null;
        }

        private bool OnTimerForPress(object source, Timer.TickEventArgs e)
        {
            CheckLongReturnPress();
            keyPressStart = 0;
            longPressRaised = true;
            StopTimerForPress();
            // Returning false asks the NUI timer not to repeat; the timer is also stopped and
            // disposed just above.
            return false;
        }

        private void CheckLongReturnPress()
        {
            longReturnPress?.Invoke(this, new EventArgs());
        }

        private void CheckReturnPress()
        {
            returnPress?.Invoke(this, new EventArgs());
        }
    }
}
