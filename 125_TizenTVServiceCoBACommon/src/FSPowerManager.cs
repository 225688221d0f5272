using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Common {

    /// <summary>
    /// Control TV Power State
    /// </summary>
    public sealed class FSPowerManager {

        /// <summary>
        /// Set listener of Power Control
        /// </summary>
        /// <param name="listener"> listener class inherited interface IListener </param>
        public void SetListener(IListener listener) {
            st.AddListener(listener);
        }

        /// <summary>
        /// Remove listener of Power Control
        /// </summary>
        /// <param name="listener"> listener class inherited interface IListener </param>
        public void RemoveListener(IListener listener) {
            st.RemoveListener(listener);
        }

        /// <summary>
        /// Changes TV Power State.
        /// </summary>
        /// <param name="state"> Power State </param>
        public void SetPowerState(State state) {
            st.SetPowerState(state);
        }

        /// <summary>
        /// Enquire current TV Power State.
        /// </summary>
        /// <returns>Power State</returns>
        public State PowerState() {
            return st.PowerState();
        }

        /// <summary>
        /// Every instance shares one static PowerManagerST, so listeners and state are common to
        /// all managers. The privilege check runs only when the first instance creates it.
        /// </summary>
        public FSPowerManager() {
            lock (autolock) {
                if (stCnt == 0) {
                    FSPrivilegeUtil.PrivilegeChecker();
                    st = new PowerManagerST();
                }
                ++stCnt;
            }
        }

        /// <summary>
        /// The finalizer drops the shared object only once the last instance is collected.
        /// Finalizers run late and in no set order, so the shared state can outlive the instances
        /// that used it.
        /// </summary>
        ~FSPowerManager() {
            lock (autolock) {
                --stCnt;
                if (stCnt == 0) {
                    st = null;
                }
            }
        }

        private static PowerManagerST st = null;
        private static int stCnt = 0;
        private static readonly object autolock = new object();

        internal class PowerManagerST {
            private State curState = State.On;
            private State prevState = State.On;
            private List<IListener> listListener = new List<IListener>();
            private object stateLock = new object();

            /// <summary>
            /// The initial state is read on a worker thread with a 5000 value passed along, so
            /// construction does not wait on deviced. Until that read finishes, PowerState()
            /// reports On.
            /// </summary>
            public PowerManagerST() {
                FSParallelThread.Task(new WorkerTask((object o) => {
                    try {
                        GetCurrentState();
                    } catch (Exception e) {
                        FSLogger.Exception(e);
                    }
                    return null;
                }), null, false, 5000);
                // Subscribing after the read is queued means a change event can arrive before or
                // after the initial read. Both paths take stateLock, so neither leaves the two
                // fields half written.
                Tizen.TV.System.Manager.Deviced.StateChanged += InvokePowerStateEvent;
            }

            ~PowerManagerST() {
                Tizen.TV.System.Manager.Deviced.StateChanged -= InvokePowerStateEvent;
                lock (listListener) {
                    listListener.Clear();
                }
            }

            /// <summary>
            /// ScreenOff still counts as On because only the panel is dark. Any deviced state not
            /// listed here maps to Off.
            /// </summary>
            private static State ConvertState(Tizen.TV.System.Manager.PowerState devicedState) {
                switch (devicedState) {
                    case Tizen.TV.System.Manager.PowerState.Normal:
                    case Tizen.TV.System.Manager.PowerState.ScreenOff:
                        return State.On;
                    case Tizen.TV.System.Manager.PowerState.Standby:
                    case Tizen.TV.System.Manager.PowerState.DeepStandby:
                        return State.Standby;
                    default:
                        return State.Off;
                }
            }

            private void GetCurrentState() {
                using (new CheckTime("GetPowerState")) {
                    lock (stateLock) {
                        Tizen.TV.System.Manager.PowerState devicedState = Tizen.TV.System.Manager.Deviced.DevicePowerGetState();
                        State state = ConvertState(devicedState);
                        curState = state;
                        // Both fields are set to the same value, so the first real change event
                        // reports a previous state that matches what was read here.
                        prevState = state;
                        FSLogger.ErrorC("devicedPowerState %s1", s1: FSLogger.GetEnumName(devicedState));
                    }
                }
            }

            private void InvokePowerStateEvent(object sender, Tizen.TV.System.Manager.PowerStateChangedEventArgs e) {
                using (new CheckTime("InvokePowerStateEvent")) {
                    State newState = ConvertState(e.CurState);

                    lock (stateLock) {
                        FSLogger.ErrorC("PowerState %s1 => PowerManager %s2 -> %s3",
                            s1: FSLogger.GetEnumName(e.CurState),
                            s2: FSLogger.GetEnumName(curState),
                            s3: FSLogger.GetEnumName(newState));
                        // Repeated deviced events that map to the same State, for example Normal
                        // to ScreenOff, notify no one.
                        if (curState == newState) {
                            return;
                        }
                        prevState = curState;
                        curState = newState;
                    }

                    List<IListener> listeners;
                    lock (listListener) {
                        // Listeners are called on a copy taken outside the list lock. A listener
                        // can then add or remove listeners during its callback without deadlocking
                        // or breaking the enumeration.
                        listeners = new List<IListener>(listListener);
                    }

                    foreach (IListener listener in listeners) {
                        FSLogger.ErrorC("listener:BEGIN:%s1", s1: listener.GetType().Name);
                        // curState and prevState are read here after stateLock is released, so a
                        // concurrent change can make a listener see newer values than the ones
                        // that triggered this call.
                        listener.OnPowerChange(curState, prevState);
                        FSLogger.ErrorC("listener:END:%s2", s2: listener.GetType().Name);
                    }
                }
            }

            /// <summary>
            /// The state is changed only locally and no listeners are notified. The next deviced
            /// event compares against this value.
            /// </summary>
            public void SetPowerState(State s) {
                lock (stateLock) {
                    prevState = curState;
                    curState = s;
                }
            }

            public State PowerState() {
                lock (stateLock) {
                    return curState;
                }
            }

            public void AddListener(IListener listener) {
                FSLogger.DebugC("AddListener");
                lock (listListener) {
                    listListener.Add(listener);
                }
            }

            public void RemoveListener(IListener listener) {
                FSLogger.DebugC("RemoveListener");
                lock (listListener) {
                    // Only the first matching registration is removed. A listener added twice
                    // stays registered once and is then notified once per event.
                    listListener.Remove(listener);
                }
            }
        }

        /// <summary>
        /// Power State interface
        /// </summary>
        public enum State {
            /// <summary>
            /// TV power on
            /// </summary>
            On = 0,
            /// <summary>
            /// TV power standby
            /// </summary>
            Standby,
            /// <summary>
            /// TV power off
            /// </summary>
            Off,

            // The other names the callers use for the same states (instant-on is a standby).
            ON = On,
            STANDBY = Standby,
            OFF = Off,
            Active = On,
            ACTIVE = On,
            PowerActive = On,
            INSTANTON = Standby,
            // The name the contents browser plug-in (121) uses: the light sleep is a standby.
            Lightsleep = Standby,
            // The name the hotel auto-initialize (013) gives the previous state of a wake from standby.
            STANDBY_TO_ACTIVE = Standby,
            // The same previous state in the hotel first screen's auto-initialize (031).
            RESUME = Standby,
            // The names the lifestyle components (053) use for the TV being on.
            FS_POWER_MANAGER_STATE_ON = On,
            RUNNING = On,
            // The name the live-TV recent PIG (035) uses: on, by a person (not a timer or a wake-up).
            human = On,
            // The name the home's audio feedback (075) uses: the TV is on.
            Normal = On,
            // The name the PC-on-screen presentation (045) uses: the display is on.
            Display = On,
            // The names the contents browser (055) uses: a power-on, its standby mode, and the
            // suspend it wakes from as from standby (the TV off).
            POWERON = On,
            StandBy = Standby,
            SUSPEND = Off,
            // The name Multi View (037) uses: the suspend to memory, the TV off.
            Suspend_Mem = Off,
            // The names the page plug-in (130) uses: the TV is on / only the platform runs (screen off).
            PowerStateActive = On,
            Platform = Standby,
        }

        /// <summary>The state names as the page plug-in (130) writes them (FSPowerManager.PowerStates.X).</summary>
        public static class PowerStates
        {
            public const State PowerStateActive = State.On;
        }

        /// <summary>
        /// Interface class for power change notification
        /// </summary>
        public interface IListener {
            /// <summary>
            ///     Notify changing of power state.
            /// </summary>
            /// <param name="current">The state of TV changed</param>
            /// <param name="previous">The state of TV before event occured</param>
            void OnPowerChange(State current, State previous);
        }
    }
}
