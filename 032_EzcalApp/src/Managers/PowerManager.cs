/*
 * Tracks the app's power state and pauses or exits the app when the device powers down. Initialize
 * subscribes to Deviced power events. ChangeState raises OnPowerStateChange only when the state
 * actually changes. PauseApp and ExitApp both stop TTS, send a content-out KPI with the
 * calibration duration, and post UI and picture teardown to FSEventManager. ExitApp also
 * disconnects MSF, disposes views and multimedia, and ends the application. The TERMINATE state
 * stops a second exit, and PAUSE or TERMINATE stops a second pause.
 */
using System;
using EzcalApp.Controls;
using EzcalApp.Service.MSF;
using EzcalApp.Service.Multimedia;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Manager;
using POWER_STATE = EzcalApp.Configs.Enums.POWER_STATE;
using DevicePowerState = Tizen.TV.System.Manager.PowerState;

namespace EzcalApp.Managers
{
    internal class PowerManager : Singleton<PowerManager>
    {
        public delegate void PowerStateHandler(POWER_STATE state);

        private PictureQulityControl picQulityCtrl;
        public POWER_STATE PowerState;

        public event PowerStateHandler OnPowerStateChange;

        public PowerManager()
        {
            FSLogger.Error("PowerManager created");
        }

        public void Initialize()
        {
            picQulityCtrl = new PictureQulityControl();

            Deviced.StateChanged += OnPowerStateChanged;
            Deviced.EnteringPowerOff += OnPowerOffEvent;
            Deviced.PowerResuming += OnPowerResumingEvent;
            ChangeState(POWER_STATE.NONE);
        }

        private void OnPowerStateChanged(object sender, PowerStateChangedEventArgs e)
        {
            FSLogger.Error(
                "Power changed: powreState[" + e.PrevState + " -> " + e.CurState
                + "] ambientMode[" + e.PrevMode + " -> " + e.CurMode + "] reason["
                + Deviced.DevicePowerGetWakeupReason() + "]");

            // Only LUX0 and PWROFF end the app; every other transition is just logged.
            if (e.CurState == DevicePowerState.LUX0 ||
                e.CurState == DevicePowerState.PWROFF)
            {
                ExitApp();
            }
        }

        private void OnPowerOffEvent(object sender, PowerOffEventArgs e)
        {
            FSLogger.Error("Power off: reason[" + e.Reason + "] type[" + e.OffType + "]");
            ExitApp();
        }

        private void OnPowerResumingEvent(object sender, WakeUpEventArgs e)
        {
            FSLogger.Error("Power resuming: reason[" + e.Reason + "]");
        }

        public void ChangeState(POWER_STATE state)
        {
            // Setting the current state again returns early, so subscribers hear each state once
            // per real change.
            if (PowerState == state)
            {
                return;
            }

            FSLogger.Error($"ChangeState from: {PowerState} to: {state}");
            PowerState = state;
            OnPowerStateChange?.Invoke(PowerState);
        }

        /// <summary>
        /// This function is only for power off (Pause state).
        /// Clear any temporary resources and record the state.
        /// Do not release any resources.
        /// </summary>
        public void PauseApp()
        {
            TTSControl.GetInstance().Terminate();
            // While an EWBS warning is active, a pause becomes a full exit unless the app is
            // already terminating.
            if (EWBSControl.GetInstance().IsEWBSWarning)
            {
                if (PowerState == POWER_STATE.TERMINATE)
                {
                    FSLogger.Error($"Ezcalapp status is already {PowerState}. skip PauseApp");
                    return;
                }
                FSLogger.Error($"IsEWBSWarning is {EWBSControl.GetInstance().IsEWBSWarning}. call ExitApp() instead of PauseApp()");
                ExitApp();
                return;
            }

            // A second pause, or a pause after an exit has started, does nothing.
            if (PowerState == POWER_STATE.TERMINATE ||
                PowerState == POWER_STATE.PAUSE)
            {
                FSLogger.Error($"Ezcalapp status is already {PowerState}. skip PauseApp");
                return;
            }

            // The state changes before the KPI and the posted work. A PauseApp or ExitApp call
            // made meanwhile therefore already sees PAUSE.
            ChangeState(POWER_STATE.PAUSE);

            // Duration is whole seconds since calibration start, truncated by the int cast; e.g.
            // 125.7 s is sent as 125.
            KPIManger.GetInstance().SendKpiContentOut(CalibraionDataControl.GetInstance().CalibrationMode,
                    CalibraionDataControl.GetInstance().CalibrateStatus,
                    (int)(DateTime.UtcNow - CalibraionDataControl.GetInstance().CalibrationStartTime).TotalSeconds);

            MSFCmdControl control = new MSFCmdControl();
            control.RequestExit();
        
            // Teardown is posted to FSEventManager at normal priority rather than run inline. A
            // failure while hiding patterns is logged and does not stop the picture adjustment or
            // the view and video shutdown.
            FSEventManager.Send(o =>
            {
                FSLogger.Error("PauseApp");

                PictureQulityControl tempPicControl = new PictureQulityControl();
                try
                {
                    tempPicControl.HideAllPattern();
                    
                }
                catch (Exception ex)
                {
                    FSLogger.Error($"err: {ex}");
                }

                tempPicControl.AdjustFinalPictureInfo();

                ViewControl.GetInstance().HideAll();
                MultimediaManager.GetInstance().StopVideo();
            }, new FSEventManager.Object(this), FSEventManager.Priority.NORMAL);
        }

        public void ExitApp()
        {
            TTSControl.GetInstance().Terminate();
            if (PowerState == POWER_STATE.TERMINATE)
            {
                FSLogger.Error($"Ezcalapp status is already {PowerState}. skip PauseApp");
                return;
            }

            // TERMINATE is set before any teardown, so later PauseApp or ExitApp calls return
            // early.
            ChangeState(POWER_STATE.TERMINATE);

            KPIManger.GetInstance().SendKpiContentOut(CalibraionDataControl.GetInstance().CalibrationMode,
                    CalibraionDataControl.GetInstance().CalibrateStatus,
                    (int)(DateTime.UtcNow - CalibraionDataControl.GetInstance().CalibrationStartTime).TotalSeconds);
            
            FSEventManager.Send(o =>
            {
                FSLogger.Error("ExitApp");

                PictureQulityControl tempPicControl = new PictureQulityControl();
                try
                {
                    tempPicControl.HideAllPattern();
                }
                catch (Exception ex)
                {
                    FSLogger.Error($"err: {ex}");
                }

                // Application.Current.Exit runs last, after MSF is disconnected, the picture is
                // adjusted, and views and multimedia are disposed.
                MSFManager.GetInstance().Disconnect();
                tempPicControl.AdjustFinalPictureInfo();

                ViewControl.GetInstance().DisposeAll();
                MultimediaManager.GetInstance().Dispose();
                Application.Current.Exit();
            }, new FSEventManager.Object(this), FSEventManager.Priority.NORMAL);
        }
    }
}
