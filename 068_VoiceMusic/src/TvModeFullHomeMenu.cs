/*
 * Maps the home menu's full-screen visibility to mode events. Becoming visible sends start-mode
 * and starts polling. Once the Eden screen shows, the poll sends ReadyToShow. Becoming hidden
 * sends BeforeEndMode, then end-mode after a delay that ReInit can cancel. Events with any other
 * show status are ignored.
 */
using System;
using Tizen.TV.FLUX;

namespace VoiceMusic
{
    class TvModeFullHomeMenu : TvMode
    {
        TimeoutTimer m_timeoutModeStartCheck;
        TimeoutTimer m_timeoutEndModeDelay;
        /// <summary>
        /// True between the hide event and the end timer firing; ReInit clears it to cancel the
        /// end.
        /// </summary>
        bool         m_bEndModeDelay;

        public TvModeFullHomeMenu()
        : base(TvModeEnum.FullHomeMenu)
        {
            FirstScreen.FirstScreenStateEvent += OnFirstScreenStateEvent;
            m_timeoutModeStartCheck = new TimeoutTimer(1000, "FullHomeModeStartCheck");
            m_timeoutModeStartCheck.TimeoutEvent += OnModeStartCheckTimeout;
            // The poll starts at construction as well as on each visible event.
            m_timeoutModeStartCheck.Start();
            m_timeoutEndModeDelay = new TimeoutTimer(1000, "FullHomeEndModeDelay");
            m_timeoutEndModeDelay.TimeoutEvent += OnEndModeDelayTimeout;
        }

        public override void Destroy()
        {
            FirstScreen.FirstScreenStateEvent -= OnFirstScreenStateEvent;
            m_timeoutModeStartCheck.TimeoutEvent -= OnModeStartCheckTimeout;
            m_timeoutModeStartCheck.Destroy();
            m_timeoutModeStartCheck = null;
            m_timeoutEndModeDelay.TimeoutEvent -= OnEndModeDelayTimeout;
            m_timeoutEndModeDelay.Destroy();
            m_timeoutEndModeDelay = null;
            base.Destroy();
        }

        /// <summary>
        /// Cancels a pending end and resumes polling; with no end pending it does nothing.
        /// </summary>
        public override void ReInit()
        {
            VLog.Info("m_bEndModeDelay:" + m_bEndModeDelay);
            if (m_bEndModeDelay)
            {
                m_bEndModeDelay = false;
                m_timeoutEndModeDelay.Stop();
                m_timeoutModeStartCheck.Start();
            }
        }

        void OnFirstScreenStateEvent(object sender, FirstScreen.FirstScreenStateEventArgs ea)
        {
            VLog.Info(""+ea);
            if (ea.ShowStatus == FirstScreen.ShowStatus.Full)
            {
                if (ea.IsVisible)
                {
                    SendStartModeEvent();
                    m_timeoutModeStartCheck.Start();
                }
                else
                {
                    // The poll stops first so no ReadyToShow is sent while the mode is ending.
                    m_timeoutModeStartCheck.Stop();
                    SendModeEvent(EventTypeEnum.BeforeEndMode);
                    m_bEndModeDelay = true;
                    m_timeoutEndModeDelay.Start();
                }
            }
        }

        /// <summary>
        /// Has no retry limit: it keeps restarting until Eden becomes visible or the timer is
        /// stopped.
        /// </summary>
        void OnModeStartCheckTimeout(object sender, EventArgs eventArgs)
        {
            VLog.Info("");
            if (FirstScreen.IsEdenVisible())
            {
                SendModeEvent(EventTypeEnum.ReadyToShow);
            }
            else
            {
                m_timeoutModeStartCheck.Start();
            }
        }

        void OnEndModeDelayTimeout(object sender, EventArgs eventArgs)
        {
            VLog.Info("");
            SendEndModeEvent();
        }
    }
}
