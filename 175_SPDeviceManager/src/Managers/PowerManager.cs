/*
 * Tracks the app's power state as a singleton and turns device power events into app exit.
 * Initialize must be called once to subscribe to Deviced events; a second call subscribes the
 * handlers again. ChangeState raises OnPowerStateChange only when the state actually differs.
 * PauseApp and ExitApp set the state first, then queue their work through FSEventManager. Because
 * of that order, a repeated request is skipped even before the queued delegate runs.
 */
using System;
using Tizen.TV.System.Manager;
using Tizen.TV.Service.CoBA.Common;
using SPDeviceManager.Configs;
using Tizen.Applications;
using static SPDeviceManager.Configs.Enums;

namespace SPDeviceManager.Managers
{
    internal class PowerManager: Singleton<PowerManager>
    {
        public POWER_STATE PowerState;
        public delegate void PowerStateHandler(POWER_STATE state);
        public event PowerStateHandler OnPowerStateChange;

        public PowerManager()
        {
            FSLogger.Error("PowerManager created");
        }

        public void Initialize()
        {
            Deviced.StateChanged += OnPowerStateChanged;
            Deviced.EnteringPowerOff += OnPowerOffEvent;
            Deviced.PowerResuming += OnPowerResumingEvent;
            ChangeState(POWER_STATE.NONE);
        }

        void OnPowerStateChanged(object sender, PowerStateChangedEventArgs e)
        {
            FSLogger.Error("Power changed: state[" + e.PrevState + "|" + e.CurState
                    + "] mode[" + e.PrevMode + "|" + e.CurMode
                    + "] reason[" + Deviced.DevicePowerGetWakeupReason() + "]");

            // Only the PowerOff and Shutdown states lead to exit; every other transition is logged
            // only.
            if (e.CurState == Tizen.TV.System.Manager.PowerState.PowerOff ||
                e.CurState == Tizen.TV.System.Manager.PowerState.Shutdown)
            {
                ExitApp();
            }
        }

        void OnPowerOffEvent(object sender, PowerOffEventArgs e)
        {
            FSLogger.Error("Power off: reason[" + e.Reason + "] type[" + e.OffType + "]");
            // This and the PowerOff/Shutdown state change can both arrive; the TERMINATE guard in
            // ExitApp makes the second call a no-op.
            ExitApp();
        }

        void OnPowerResumingEvent(object sender, WakeUpEventArgs e)
        {
            // Resuming is logged only and does not change PowerState.
            FSLogger.Error("Power resuming: reason[" + e.Reason +"]");
        }

        public void ChangeState(POWER_STATE state)
        {
            if(PowerState == state)
            {
                return;
            }

            FSLogger.Error($"ChangeState from: {PowerState} to: {state}");
            PowerState = state;
            OnPowerStateChange?.Invoke(PowerState);
        }

        public void PauseApp()
        {
            // A pause is refused once terminating, so the app can never move back from TERMINATE
            // to PAUSE here.
            if(PowerState == POWER_STATE.TERMINATE || PowerState == POWER_STATE.PAUSE)
            {
                FSLogger.Error($"SDM status is already {PowerState}. skip PauseApp");
                return;
            }

            ChangeState(POWER_STATE.PAUSE);
            FSEventManager.Send(delegate {
                FSLogger.Error($"PauseApp");
            }, new FSEventManager.Object(this));
        }

        public void ExitApp()
        {
            if(PowerState == POWER_STATE.TERMINATE)
            {
                FSLogger.Error($"SDM status is already {PowerState}. skip PauseApp");
                return;
            }

            ChangeState(POWER_STATE.TERMINATE);
            FSEventManager.Send(delegate {
                FSLogger.Error($"ExitApp");
                // The actual exit runs inside the queued delegate, after TERMINATE has already
                // been published to subscribers.
                Application.Current.Exit();
            }, new FSEventManager.Object(this));
        }
    } // End of PowerManager
} // End of namespace
