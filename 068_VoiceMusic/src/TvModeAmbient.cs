/*
 * Tracks the TV's ambient mode and turns its signals into mode events through the TvMode base.
 * When ambient starts, a start-mode event is sent. When it terminates, a BeforeEndMode event is
 * sent and the end-mode event follows once a delay timer fires, unless ReInit cancels it first.
 * Playback may only begin once the ambient background-music mode is Stop. PrepareForPlay asks for
 * that and then waits for either the settings callback (ReadyToPlay) or the BGM-off timer
 * (ReadyToPlayTimeout). Two timers run from construction: a self-restarting periodic mode check,
 * and a start-check poll that reports ReadyToShow once the ambient app is active or its retries
 * run out.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.TV.System.Information;
using Tizen.TV.System;
using static Tizen.TV.System.Vconf;
using Tizen.Applications;

namespace VoiceMusic
{
    class TvModeAmbient : TvMode
    {
        /// <summary>
        /// Vconf key whose changes trigger OnAmbientAppTerminateReasonChanged; the handler reads
        /// its integer value.
        /// </summary>
        const string AmbientAppTerminateReasonKey = "memory/screend/ambientapp_terminate_reason";
        /// <summary>
        /// Kept in a field so the same delegate given to NotifyKeyChanged can be handed to
        /// IgnoreKeyChanged in Destroy.
        /// </summary>
        VconfCallBack m_ambientAppTerminateReasonCallback;
        const SystemSettingsKey AmbientBgmStatusKey = SystemSettingsKey.AmbientBgmStatus;
        /// <summary>
        /// Held for the same reason as the vconf callback: it stays registered with SystemSettings
        /// until Destroy unsets the key.
        /// </summary>
        system_settings_changed_cb AmbientBgmStatusCallback;
        /// <summary>
        /// Started by PrepareForPlay when BGM is not yet stopped; stopped by the settings callback
        /// once BGM reports Stop.
        /// </summary>
        TimeoutTimer m_timeoutAmbientBgmOff;

        TimeoutTimer  m_timeoutForModeCheck;
        TimeoutTimer  m_timeoutModeStartCheck;
        /// <summary>
        /// Counts start-check retries; it starts at 0 and climbs to at most 5.
        /// </summary>
        int           m_modeStartCheckNum;

        TimeoutTimer  m_timeoutEndModeDelay;
        /// <summary>
        /// True from the BeforeEndMode event until the end timer fires or ReInit cancels it.
        /// </summary>
        bool          m_bEndModeDelay;

        /// <summary>
        /// Registers every event source and starts the mode-check and start-check timers at once;
        /// the end-delay timer is only armed when ambient terminates.
        /// </summary>
        public TvModeAmbient()
        : base(TvModeEnum.Ambient)
        {
            AmbientModeApi.AmbientModeEvent += OnAmbientModeEvent;
            m_ambientAppTerminateReasonCallback += OnAmbientAppTerminateReasonChanged;
            Vconf.NotifyKeyChanged(AmbientAppTerminateReasonKey, m_ambientAppTerminateReasonCallback, IntPtr.Zero);
            AmbientBgmStatusCallback += OnAmbientBgmStatusChanged;
            SystemSettings.SetChangedCb(AmbientBgmStatusKey, AmbientBgmStatusCallback, IntPtr.Zero);
            m_timeoutAmbientBgmOff = new TimeoutTimer(20000, "AmbientBgmOffTimeout");
            m_timeoutAmbientBgmOff.TimeoutEvent += OnAmbientBgmOffTimeout;
            m_timeoutForModeCheck = new TimeoutTimer(120000, "TimeoutForModeCheck");
            m_timeoutForModeCheck.TimeoutEvent += OnModeCheckTimeout;
            m_timeoutForModeCheck.Start();
            m_timeoutModeStartCheck = new TimeoutTimer(1000, "ModeStartCheck");
            m_timeoutModeStartCheck.TimeoutEvent += OnModeStartCheckTimeout;
            m_timeoutModeStartCheck.Start();
            m_timeoutEndModeDelay = new TimeoutTimer(1000, "AmbientEndModeDelay");
            m_timeoutEndModeDelay.TimeoutEvent += OnEndModeDelayTimeout;
        }

        /// <summary>
        /// Undoes each registration made in the constructor and destroys and clears every timer,
        /// then lets the base class clean up last.
        /// </summary>
        public override void Destroy()
        {
            AmbientModeApi.AmbientModeEvent -= OnAmbientModeEvent;
            Vconf.IgnoreKeyChanged(AmbientAppTerminateReasonKey, m_ambientAppTerminateReasonCallback);
            m_ambientAppTerminateReasonCallback -= OnAmbientAppTerminateReasonChanged;
            AmbientBgmStatusCallback -= OnAmbientBgmStatusChanged;
            SystemSettings.UnsetChangedCb(AmbientBgmStatusKey);

            m_timeoutAmbientBgmOff.TimeoutEvent -= OnAmbientBgmOffTimeout;
            m_timeoutAmbientBgmOff.Destroy();
            m_timeoutAmbientBgmOff = null;

            m_timeoutForModeCheck.TimeoutEvent -= OnModeCheckTimeout;
            m_timeoutForModeCheck.Destroy();
            m_timeoutForModeCheck = null;

            m_timeoutModeStartCheck.TimeoutEvent -= OnModeStartCheckTimeout;
            m_timeoutModeStartCheck.Destroy();
            m_timeoutModeStartCheck = null;

            m_timeoutEndModeDelay.TimeoutEvent -= OnEndModeDelayTimeout;
            m_timeoutEndModeDelay.Destroy();
            m_timeoutEndModeDelay = null;

            base.Destroy();
        }

        /// <summary>
        /// Re-entering the mode during the end delay cancels the pending end and restarts both
        /// checks; if no end is pending, nothing changes.
        /// </summary>
        public override void ReInit()
        {
            VLog.Info("m_bEndModeDelay:" + m_bEndModeDelay);
            if (m_bEndModeDelay)
            {
                m_bEndModeDelay = false;
                m_timeoutEndModeDelay.Stop();
                m_timeoutForModeCheck.Start();
                m_timeoutModeStartCheck.Start();
            }
        }

        /// <summary>
        /// Only the Started and Terminated states are acted on; any other state is only logged.
        /// </summary>
        void OnAmbientModeEvent(object sender, AmbientModeApi.AmbientEventArgs ea)
        {
            VLog.Error(""+ea);
            if (ea.State == AmbientModeApi.AmbientStateEnum.Started)
            {
                VLog.Info("Entering ambient -> event for UI show");
                SendStartModeEvent();
            }
            else if (ea.State == AmbientModeApi.AmbientStateEnum.Terminated)
            {
                // While the rotate key is held, a termination is ignored and the mode stays
                // active.
                if (SeroApi.IsRotateKeyPressed)
                {
                    VLog.Info("do not exit vm app though power state is ambient off");
                    return;
                }
                VLog.Info("Change to TV Mode, End of Mode");
                SendModeEvent(EventTypeEnum.BeforeEndMode);
                // The flag is set before the timer starts, so a ReInit during the delay can find
                // it and cancel the end.
                m_bEndModeDelay = true;
                m_timeoutEndModeDelay.Start();
            }
        }

        /// <summary>
        /// Reads the termination reason and leaves early for a held rotate key or an
        /// ambient-to-music-flex transition; any exception is logged rather than thrown out of the
        /// callback.
        /// </summary>
        void OnAmbientAppTerminateReasonChanged(IntPtr node, IntPtr userData)
        {
            try {
                Vconf.GetInt(AmbientAppTerminateReasonKey, out int ambientAppTerminateReason);
                VLog.Info("ambientAppTerminateReason:" + ambientAppTerminateReason);
                if (SeroApi.IsRotateKeyPressed)
                {
                    VLog.Info("do not exit vm app though ambient app terminated");
                    return;
                }
                if (UIExceptional.IsAmbientToMusicFlexTransition())
                {
                    VLog.Info("AmbientToMusicFlexTransition, do nothing");
                    return;
                }
                if(ambientAppTerminateReason == 0) // It is terminated by other app.
                {
                    VLog.Info("ambient app termination (terminated by other app) handle as exit reason");
                    VLog.Info("Temporary disabled because seems this code is not working correctly in 22Y OneMain");
                }
            }
            catch (Exception e) {
                VLog.Error("exception:" + e);
            }
        }

        /// <summary>
        /// Ready means the ambient background-music mode reads Stop; every other mode counts as not
        /// ready.
        /// </summary>
        public override bool IsReadyToPlay()
        {
            return(AmbientModeApi.GetAmbientBgmMode() == AmbientBgmMode.Stop);
        }

        /// <summary>
        /// Returns true at once if BGM is already stopped. Otherwise it requests Stop, arms the
        /// 20000 timer and returns false, so the caller waits for a ReadyToPlay or
        /// ReadyToPlayTimeout event.
        /// </summary>
        public override bool PrepareForPlay()
        {
            Boolean bReadyToPlay = IsReadyToPlay();
            VLog.Info("bReadyToPlay:" + bReadyToPlay);
            if(bReadyToPlay)
            {
                return(true);
            }
            AmbientModeApi.SetAmbientBgmMode(AmbientBgmMode.Stop);
            m_timeoutAmbientBgmOff.Start();
            return(false);
        }

        /// <summary>
        /// Fires on each BGM status change. Only a Stop reading cancels the timeout and sends
        /// ReadyToPlay; other readings leave the timer running.
        /// </summary>
        void OnAmbientBgmStatusChanged(SystemSettingsKey key, IntPtr userData)
        {
            try {
                Boolean bIsReadyToPlay = IsReadyToPlay();
                VLog.Info("bIsReadyToPlay:" + bIsReadyToPlay);
                if(bIsReadyToPlay)
                {
                    m_timeoutAmbientBgmOff.Stop();
                    SendModeEvent(EventTypeEnum.ReadyToPlay);
                }
            }
            catch (Exception e) {
                VLog.Error("exception:" + e);
            }
        }

        /// <summary>
        /// Reached when BGM did not report Stop before the timer elapsed.
        /// </summary>
        void OnAmbientBgmOffTimeout(object sender, EventArgs eventArgs)
        {
            SendModeEvent(EventTypeEnum.ReadyToPlayTimeout);
        }

        void OnModeCheckTimeout(object sender, EventArgs eventArgs)
        {
            SendModeEvent(EventTypeEnum.ModeCheckTimer);
            // Restarting here is what makes the check repeat for as long as the mode lives.
            m_timeoutForModeCheck.Start();
        }

        /// <summary>
        /// Polls for an active ambient app. Timeouts one to five each bump the counter from 0 up to
        /// 5 and restart the timer. The sixth timeout sees 5 and sends ReadyToShow anyway, so
        /// ReadyToShow is sent at most once per poll run.
        /// </summary>
        void OnModeStartCheckTimeout(object sender, EventArgs eventArgs)
        {
            VLog.Info("m_modeStartCheckNum:" + m_modeStartCheckNum);
            if(AmbientModeApi.IsAmbientAppActive())
            {
                VLog.Info("active");
                SendModeEvent(EventTypeEnum.ReadyToShow);
            }
            else if(m_modeStartCheckNum < 5)
            {
                m_modeStartCheckNum++;
                m_timeoutModeStartCheck.Start();
            }
            else
            {
                VLog.Info("over 5 sec");
                SendModeEvent(EventTypeEnum.ReadyToShow);
            }
        }

        /// <summary>
        /// Ends the mode only if ReInit did not stop this timer during the delay.
        /// </summary>
        void OnEndModeDelayTimeout(object sender, EventArgs eventArgs)
        {
            VLog.Info("");
            SendEndModeEvent();
        }
    }
}
