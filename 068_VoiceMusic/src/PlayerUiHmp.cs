/*
 * Decides which player view is on screen: a full view, a generic mini icon or a Spotify mini icon.
 * updateContent keeps the latest PlayerUiArg and pushes it to the current view, m_playerUiP; each
 * view also gets it when it is created. ShowFull, ShowMini, key presses and TV mode events destroy
 * one view and build the other. UiSwitch then records the mode and restarts a single auto-hide
 * timer. When that timer fires, full mode drops to a hidden mini and mini mode hides. The
 * constructor attaches to static TV-mode and rotation events, and Destroy detaches them, so
 * Destroy must run before the instance is dropped.
 */
using System;

using Tizen;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Emitter = System.ValueTuple<uint, System.IntPtr>;

namespace VoiceMusic
{
    class PlayerUiHmp
    {
        public enum UiModeEnum
        {
            Unknown = 0,
            Full = 1,
            Mini = 2,
        };
        private enum UiSwitchTypeEnum
        {
            Unknown = 0,
            ToFull = 1,
            ToHide = 2,
            ToMini = 3,
        };

        /// <summary>
        /// Latest content, replaced by updateContent and handed to every view built afterwards.
        /// </summary>
        private PlayerUiArg m_playerUiArg;

        /// <summary>
        /// Unknown before any scene is built and after Hide; in that state ShowFull and ShowMini do
        /// nothing, and only createSceneMini or createSceneFull starts the UI again.
        /// </summary>
        private PlayerUiHmp.UiModeEnum m_uiMode = PlayerUiHmp.UiModeEnum.Unknown;

        /// <summary>
        /// Points at whichever view was created last. Destroying that view sets it to null, so the
        /// null-conditional calls on it below do nothing when no view exists.
        /// </summary>
        private PlayerUiParent m_playerUiP = null;

        private PlayerUiModeIcon m_uiMini = null;
        private PlayerUiModeSpotifyIcon m_uiMiniSpotify = null;
        private PlayerUiModeNormal m_uiFull = null;

        /// <summary>
        /// Full-mode auto-hide delay in milliseconds. Mini mode uses 3000, set in
        /// getCurrentWindowTimeout.
        /// </summary>
        private const int ShortWindowTimeout = 10000; //temp 10sec changed

        private TimeoutTimer m_windowTimeout = new TimeoutTimer("HmpWindowTimeout");

        /// <summary>
        /// Sets up the root layout and input region first, then hooks the timer, TV mode, key and
        /// rotation sources. The window is a dialog without focus.
        /// </summary>
        public PlayerUiHmp()
        {
            Log.Info(UIDef.LOG_TAG, "");

            m_playerUiArg = new PlayerUiArg();

            UICommon.CreateRootLayout();
            UICommon.SetMouseInputRegionHmpMode();

            m_windowTimeout.TimeoutEvent += OnWindowTimeoutEvent;

            TvModeManager.StartModeEvent += OnStartTvModeEvent;
            TvModeManager.ModeEvent += OnTvModeEvent;
            AppWindowManager.SetAppWindowType(WindowType.Dialog);
            AppWindowManager.SetAppFocus(false);
            UICommon.SubscribeKey();
            UICommon.SubscribeKeyHMP();

            SeroApi.notifyRotation += OnRotation;
        }
        public void Destroy()
        {
            Log.Info(UIDef.LOG_TAG, "");

            // Views are torn down before the root layout they live in is destroyed.
            destroyScene();

            m_windowTimeout.TimeoutEvent -= OnWindowTimeoutEvent;
            m_windowTimeout.Destroy();

            TvModeManager.StartModeEvent -= OnStartTvModeEvent;
            TvModeManager.ModeEvent -= OnTvModeEvent;
            UICommon.UnsubscribeKey();
            UICommon.UnsubscribeKeyHMP();
            UICommon.ResetMouseInputRegionHmpMode();

            UICommon.DestroyRootLayout();

            SeroApi.notifyRotation -= OnRotation;
        }
        void destroyScene()
        {
            Log.Info(UIDef.LOG_TAG, "start");

            // The timer stops first, so a pending timeout cannot call ShowMini or Hide on views
            // being destroyed.
            StopWindowTimeoutTimer();

            destroySceneMini();
            destroySceneFull();

            Log.Info(UIDef.LOG_TAG, "finish");
        }
        /// <summary>
        /// Chooses the Spotify icon when the provider is Spotify or the debug flag forces it. An
        /// existing instance is reused and refreshed. With bShow false the content is updated but
        /// not shown and no timer starts, yet the mode still becomes Mini.
        /// </summary>
        public void createSceneMini(bool bShow = true)
        {
            Log.Info(UIDef.LOG_TAG, "m_playerUiArg.CpId:" + m_playerUiArg.CpId.ToString() + "  bShow:" + bShow.ToString());
            if (m_playerUiArg.CpId == CPId.CP_ID_SPOTIFY || Dbg.ForceSpotifyIcon)
            {
                if (m_uiMiniSpotify == null)
                {
                    m_uiMiniSpotify = new PlayerUiModeSpotifyIcon();
                }
                m_uiMiniSpotify.UpdateContent(m_playerUiArg);

                if (bShow)
                {
                    m_uiMiniSpotify.Show();
                    UiSwitch(UiSwitchTypeEnum.ToMini);
                }
                // Set even when the view stays hidden, so SimpleShow can reveal it later.
                m_playerUiP = m_uiMiniSpotify;
            }
            else
            {
                if (m_uiMini == null)
                {
                    m_uiMini = new PlayerUiModeIcon();
                }
                m_uiMini.UpdateContent(m_playerUiArg);

                if (bShow)
                {
                    m_uiMini.Show();
                    UiSwitch(UiSwitchTypeEnum.ToMini);
                }
                m_playerUiP = m_uiMini;
            }
            m_uiMode = UiModeEnum.Mini;
        }
        void destroySceneMini()
        {
            if (m_uiMini != null)
            {
                Log.Info(UIDef.LOG_TAG, "");
                m_uiMini.Destroy();
                m_uiMini = null;
                m_playerUiP = null;
            }
            if (m_uiMiniSpotify != null)
            {
                Log.Info(UIDef.LOG_TAG, "");
                m_uiMiniSpotify.Destroy();
                m_uiMiniSpotify = null;
                m_playerUiP = null;
            }
        }
        /// <summary>
        /// Builds, fills and voices a view only when none exists. If a full view already exists,
        /// only the mode is set, with no content refresh, show or speech.
        /// </summary>
        public void createSceneFull(bool bShow = true)
        {
            Log.Info(UIDef.LOG_TAG, "");
            if (m_uiFull ==  null)
            {
                m_uiFull = new PlayerUiModeNormal();
                m_uiFull.UpdateContent(m_playerUiArg);

                if (bShow)
                {
                    m_uiFull.Show();
                    UiSwitch(UiSwitchTypeEnum.ToFull);
                }

                m_playerUiP = m_uiFull;
                // Speaks the new view's text even when bShow is false.
                UIUtils.playTTS(m_uiFull.getTts());
            }
            m_uiMode = UiModeEnum.Full;
        }
        void destroySceneFull()
        {
            if (m_uiFull != null)
            {
                Log.Info(UIDef.LOG_TAG, "");
                m_uiFull.Destroy();
                m_uiFull = null;
                m_playerUiP = null;

                StopWindowTimeoutTimer();
            }
        }
        /// <summary>
        /// Empty or missing view text skips speech.
        /// </summary>
        private void playTts()
        {
            string ttsMsg = "";
            if (m_playerUiP != null)
            {
                ttsMsg = m_playerUiP.getTts();
            }

            if (ttsMsg != "")
            {
                UIUtils.playTTS(ttsMsg);
            }
        }
        private void StopWindowTimeoutTimer()
        {
            Log.Debug(UIDef.LOG_TAG, "");
            m_windowTimeout.Stop();
        }
        private void StartWindowTimeoutTimer(uint timeoutMillis)
        {
            Log.Info(UIDef.LOG_TAG, "timeoutMillis:" + timeoutMillis.ToString());
            // getCurrentWindowTimeout returns at most 10000, so the cast to int cannot overflow.
            m_windowTimeout.Start((int)timeoutMillis);
        }
        /// <summary>
        /// Full mode falls back to a hidden mini through ShowMini(false), which restarts the timer
        /// at 3000 ms. When that expires in Mini mode, the view is hidden but kept, and the mode
        /// stays Mini. For example, the full view stays 10 s, then the hidden mini stays 3 s more.
        /// </summary>
        private void OnWindowTimeoutEvent(object sender, EventArgs ea)
        {
            Log.Info(UIDef.LOG_TAG, "m_uiMode:" + m_uiMode.ToString());
            if (m_uiMode == UiModeEnum.Full)
            {
                ShowMini(false);
            }
            else if (m_uiMode == UiModeEnum.Mini)
            {
                m_playerUiP?.Hide();
            }
        }
        public void updateContent(PlayerUiArg playerUiArg)
        {
            Log.Debug(UIDef.LOG_TAG, "");
            // Stores the caller's object itself, so later changes the caller makes to it are seen
            // by views built from it.
            m_playerUiArg = playerUiArg;
            m_playerUiP?.UpdateContent(m_playerUiArg);
        }
        public void updateTimingInfo()
        {
            m_playerUiP?.updateTimingInfo();
        }
        /// <summary>
        /// Full gives 10000, Mini gives 3000, and any other mode gives 0.
        /// </summary>
        uint getCurrentWindowTimeout()
        {
            uint timeout = 0;
            if (m_uiMode == UiModeEnum.Full)
            {
                timeout = ShortWindowTimeout;//temp
            }
            else if (m_uiMode == UiModeEnum.Mini)
            {
                timeout = 3000;
            }
            return timeout;
        }

        //show ui to full mode
        public void ShowFull()
        {
            //check current mode
            Log.Info(UIDef.LOG_TAG, "start m_uiMode:" + m_uiMode.ToString());
            // In Full the view is re-shown and the timer restarts. In Mini the mini view is
            // replaced by a shown full view. In Unknown nothing happens.
            if (m_uiMode == UiModeEnum.Full)
            {
                //just show
                m_uiFull?.Show();
                UiSwitch(UiSwitchTypeEnum.ToFull);
            }
            else if (m_uiMode == UiModeEnum.Mini)
            {
                //destroy mini and show full
                destroySceneMini();
                createSceneFull(true);
                UiSwitch(UiSwitchTypeEnum.ToFull);
            }
            Log.Info(UIDef.LOG_TAG, "finished");
        }
        //show ui to mini mode
        //bShow =false is supposed to use only in profile notification
        public void ShowMini(bool bShow = true)
        {
            //check chane of mode
            Log.Info(UIDef.LOG_TAG, "start m_uiMode:" + m_uiMode.ToString());
            // From Full, the full view is replaced by a mini built with bShow, and the 3000 ms
            // timer runs either way. From Mini, the existing icons are re-shown only when bShow is
            // true.
            if (m_uiMode == UiModeEnum.Full)
            {
                //destoy full and create mini
                destroySceneFull();
                createSceneMini(bShow);
                UiSwitch(UiSwitchTypeEnum.ToMini);
            }
            else if (m_uiMode == UiModeEnum.Mini)
            {
                //just show mini
                if(bShow)
                {
                    m_uiMini?.Show();
                    m_uiMiniSpotify?.Show();
                }
                UiSwitch(UiSwitchTypeEnum.ToMini);
            }
            Log.Info(UIDef.LOG_TAG, "finished");
        }
        private void UiSwitch(UiSwitchTypeEnum uiSwitchType)
        {
            Log.Info(UIDef.LOG_TAG, "uiSwitchType:" + uiSwitchType.ToString());

            if (uiSwitchType == UiSwitchTypeEnum.ToFull)
            {
                m_uiMode = UiModeEnum.Full;

                // A no-media full screen gets no timeout and stays until something else switches
                // it.
                if (!m_playerUiArg.IsNoMediaUi)
                {
                    //apply timeout
                    StartWindowTimeoutTimer(getCurrentWindowTimeout());
                }
                else
                {
                    StopWindowTimeoutTimer();
                }
            }
            else if (uiSwitchType == UiSwitchTypeEnum.ToMini)
            {
                m_uiMode = UiModeEnum.Mini;

                //apply timeout
                StartWindowTimeoutTimer(getCurrentWindowTimeout());
            }
            else if (uiSwitchType == UiSwitchTypeEnum.ToHide)
            {
                // Clearing the mode here is what makes later ShowFull or ShowMini calls do
                // nothing.
                m_uiMode = UiModeEnum.Unknown;
                destroyScene();
            }
        }
        /// <summary>
        /// Removes both views and the timer and leaves the mode Unknown.
        /// </summary>
        public void Hide()
        {
            Log.Debug(UIDef.LOG_TAG, "m_uiMode:" + m_uiMode.ToString());
            destroyScene();
            UiSwitch(UiSwitchTypeEnum.ToHide);
        }
        /// <summary>
        /// Hides without destroying anything or changing the mode, so SimpleShow can bring back the
        /// same view.
        /// </summary>
        public void SimpleHide()
        {
            Log.Info(UIDef.LOG_TAG, "m_uiMode:" + m_uiMode.ToString());
            StopWindowTimeoutTimer();
            m_playerUiP?.Hide();
        }
        public void SimpleShow()
        {
            Log.Info(UIDef.LOG_TAG, "m_uiMode:" + m_uiMode.ToString());

            // Uses the same timer rule as UiSwitch: no timeout for the no-media screen, otherwise
            // the delay for the current mode.
            if (!m_playerUiArg.IsNoMediaUi)
            {
                //apply timeout
                StartWindowTimeoutTimer(getCurrentWindowTimeout());
            }
            else
            {
                StopWindowTimeoutTimer();
            }

            m_playerUiP?.Show();
        }
        public void AfterShow()
        {
            Log.Info(UIDef.LOG_TAG, "m_uiMode:" + m_uiMode.ToString());
        }

        /// <summary>
        /// In Mini, play keys re-show the mini and restart its 3 s timer, and Info swaps to the
        /// full view. In Full, Info only restarts the timer. In Unknown, keys are ignored.
        /// </summary>
        public void ProcessKeyEvent(object sender, KeyEventArgs s)
        {
            Log.Debug(UIDef.LOG_TAG, "s.KeyName:" + s.KeyName + "  m_uiMode:" + m_uiMode.ToString());
            if (m_uiMode == UiModeEnum.Mini)
            {
                if (s.KeyName == "Pause" || s.KeyName == "Play" || s.KeyName == "PlayBack")
                {
                    ShowMini(true);
                }
                else if (s.KeyName == "Info")
                {
                    destroySceneMini();
                    createSceneFull(true);
                    UiSwitch(UiSwitchTypeEnum.ToFull);
                }
            }
            else if (m_uiMode == UiModeEnum.Full)
            {
                if (s.KeyName == "Info")
                {
                    UiSwitch(UiSwitchTypeEnum.ToFull);
                }
            }
        }
        public void RegisterKey()
        {
            // Keys are forwarded to the current view only while the external check allows the UI
            // to show.
            bool isPossibleToShowUI = ExternalApi.IsPossibleToShowUI();
            Log.Info(UIDef.LOG_TAG, "m_uiMode:" + m_uiMode.ToString() + "  isPossibleToShowUI:" + isPossibleToShowUI.ToString());
            if (isPossibleToShowUI)
            {
                m_playerUiP?.RegisterKey();
            }
        }
        public void UnregisterKey()
        {
            Log.Info(UIDef.LOG_TAG, "m_uiMode:" + m_uiMode.ToString());
            m_playerUiP?.UnregisterKey();
        }
        private void OnStartTvModeEvent(object sender, TvMode.TvModeEventArgs ea)
        {
            Log.Info(UIDef.LOG_TAG, "ea.TvMode:" + ea.TvMode.ToString());
        }
        private void OnTvModeEvent(object sender, TvMode.TvModeEventArgs ea)
        {
            Log.Info(UIDef.LOG_TAG, ea?.ToString() ?? "");

            // ReadyToShow makes the window visible before a view is chosen.
            if (ea.EventType == TvMode.EventTypeEnum.ReadyToShow)
            {
                UICommon.WindowShow();

                if (ea.TvMode == TvMode.TvModeEnum.Ambient)
                {
                    UIExceptional.MusicFlexToAmbientFinished();

                    // In ambient mode a no-media state or an existing full view gets the full
                    // view. Otherwise the mini is kept hidden with its timer running.
                    if (m_playerUiArg.IsNoMediaUi)
                    {
                        ShowFull();
                        return;
                    }
                    else if (m_uiMode == UiModeEnum.Full)
                    {
                        ShowFull();
                        return;
                    }
                    else
                    {
                        ShowMini(false);
                        return;
                    }
                }
                else if (ea.TvMode == TvMode.TvModeEnum.FullHomeMenu)
                {
                    UICommon.WindowShow();
                    ShowMini(true);

                    return;
                }
            }
            else if (ea.EventType == TvMode.EventTypeEnum.BeforeEndMode)
            {
                // The window is hidden before the mode ends, without destroying any view.
                UICommon.WindowHide();
            }
        }

        private void OnRotation(object sender, ScreenRotationEventArgs screenRotation)
        {
            Log.Info(UIDef.LOG_TAG, screenRotation?.ToString() ?? "");
            // Reapplies the input region after the screen turns.
            UICommon.SetMouseInputRegionHmpMode();
        }
    };
}
