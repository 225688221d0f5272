/*
 * Runs the MusicFlex mode: it follows MusicFlex and power-state events and uses a timeout timer
 * created with 1000 to report ReadyToShow once MusicFlex is active after a start. m_modeState
 * moves from NONE to STARTED on activation, from STARTED to READY_TO_SHOW on the first timeout
 * that finds MusicFlex active, and back to NONE on pause, standby or Destroy. Destroy detaches the
 * constructor's handlers and releases the timer.
 */
using Tizen.TV.System.Manager; //for deviced

namespace VoiceMusic
{
    class TvModeMusicFlex : TvMode
    {
        TimeoutTimer m_timeoutModeStartCheck;
        ModeStateE m_modeState;

        /// <summary>
        /// Guards ReadyToShow so it is sent once each time the state reaches STARTED.
        /// </summary>
        private enum ModeStateE
        {
            NONE,
            STARTED,
            READY_TO_SHOW
        }
      
        public TvModeMusicFlex(): base(TvModeEnum.MusicFlex)
        {
            Deviced.StateChanged += OnPowerStateChanged;

            MusicFlex.MusicFlexEvent += OnMusicFlexEvent;
            m_timeoutModeStartCheck = new TimeoutTimer(1000, "MusicFlexModeStartCheck");
            m_timeoutModeStartCheck.TimeoutEvent += OnModeStartCheckTimeout;

            // If MusicFlex is not yet active, the state keeps its default, NONE, the first enum
            // value; the timer starts either way.
            if (MusicFlex.IsMusicFlexActive() == true)
            {
                m_modeState = ModeStateE.STARTED;
            }
            m_timeoutModeStartCheck.Start();
        } 

        public override void Destroy()
        {
            Deviced.StateChanged -= OnPowerStateChanged;

            MusicFlex.MusicFlexEvent -= OnMusicFlexEvent;
            m_timeoutModeStartCheck.TimeoutEvent -= OnModeStartCheckTimeout;
            m_timeoutModeStartCheck.Destroy();
            m_timeoutModeStartCheck = null;
            m_modeState = ModeStateE.NONE;

            // The base cleanup runs last, after this class has detached its own handlers and
            // timer.
            base.Destroy();
        }

        public void OnPowerStateChanged(object sender, PowerStateChangedEventArgs ea)
        {
            try
            {
                Tizen.Log.Error("VOICEMUSIC", "AmbientMode:" + ea.CurMode.ToString() + "  ea.CurState:" + ea.CurState.ToString());

                // Power changes are acted on only while MusicFlex is active.
                if (MusicFlex.IsMusicFlexActive() == true)
                {
                    Tizen.Log.Info("VOICEMUSIC", "MusicFlex is Active");

                    if (ea.CurState == PowerState.PictureOff)
                    {
                        Tizen.Log.Info("VOICEMUSIC", "PictureOff case, do nothing");

                    }
                    else if (ea.CurState == PowerState.Normal)
                    {
                        //To refresh application window for Entering music eden first -> BG  
                        Tizen.Log.Info("VOICEMUSIC", "Normal case, do nothing");
                        SendModeEvent(EventTypeEnum.PictureOn); 
                    }
                    else if (ea.CurState == PowerState.StandBy)
                    {
                        Tizen.Log.Info("VOICEMUSIC", "Entering Standby while MusicFlex");
                        // Stopping the timer before the end event keeps a pending timeout from
                        // sending ReadyToShow after the mode has ended.
                        m_timeoutModeStartCheck.Stop();
                        SendEndModeEvent();
                        m_modeState = ModeStateE.NONE;
                    }
                    else
                    {
                        Tizen.Log.Info("VOICEMUSIC", "");
                    }
                }
                else
                {
                    Tizen.Log.Info("VOICEMUSIC", "");
                }

            }
            catch (System.Exception e)
            {
                Tizen.Log.Error("VOICEMUSIC", "exception:" + e);
            }
        }

        void OnMusicFlexEvent(object sender, MusicFlex.MusicFlexEventArgs ea)
        {
            Tizen.Log.Info("VOICEMUSIC", "ea.State:" + ea.State.ToString());

            if (ea.State == MusicFlex.MusicFlexStateEnum.Active)
            {
                SendStartModeEvent();
                
                // A new activation re-arms the ready check, so a later timeout sends ReadyToShow
                // again.
                m_modeState = ModeStateE.STARTED;
                m_timeoutModeStartCheck.Start();
            }
            else if (ea.State == MusicFlex.MusicFlexStateEnum.Paused)
            {
                m_timeoutModeStartCheck.Stop();
                SendEndModeEvent(); //TvModeManager change to proper 
                m_modeState = ModeStateE.NONE;
            }
        }

        //send ready only once 
        void OnModeStartCheckTimeout(object sender, System.EventArgs eventArgs)
        {
            Tizen.Log.Info("VOICEMUSIC", "m_modeState:" + m_modeState.ToString());

            // While MusicFlex is inactive the timer restarts to keep polling; once it is active
            // only the STARTED state sends ReadyToShow, and polling stops. For example, after
            // construction with MusicFlex inactive, timeouts repeat until an Active event sets
            // STARTED, and the next timeout then reports ReadyToShow.
            if (MusicFlex.IsMusicFlexActive() == true)
            {
                if (m_modeState == ModeStateE.STARTED)
                {
                    m_modeState = ModeStateE.READY_TO_SHOW;
                    SendModeEvent(EventTypeEnum.ReadyToShow);
                }
            }
            else
            {
                m_timeoutModeStartCheck.Start();
            }
        }

    }

}
