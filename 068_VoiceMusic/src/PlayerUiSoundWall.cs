/*
 * Manages a player UI that exists as either a full view or a minimized view, swapping between them
 * and tracking the current one in m_uiMode and m_playerUiP. Content from updateContent is kept in
 * m_playerUiArg and pushed into whichever view is created or current. When the full view is shown,
 * a window timer starts, and on expiry the full view is replaced by the minimized one; mouse
 * cursor and user activity events from the full view stop or restart that timer. View events
 * either switch views here, are forwarded to guiEvent subscribers, or both. Show permission and TV
 * mode events drive showing, hiding and focus, and Destroy undoes the constructor's subscriptions
 * and layout.
 */
using System;

namespace VoiceMusic
{
    internal class PlayerUiSoundWall
    {
        /// <summary>
        /// Starts as a default PlayerUiArg so RestartWindowTimeout and SimpleShow can read
        /// IsNoMediaUi before any updateContent call.
        /// </summary>
        private PlayerUiArg m_playerUiArg;

        public enum UiModeEnum
        {
            Unknown,
            Full,
            Mini
        }

        private enum UiSwitchTypeEnum
        {
            Unknown,
            ToFull,
            ToMini,
            ToHide
        }

        /// <summary>
        /// Defaults to Unknown, which also marks the hidden state after Hide; ShowFull branches on
        /// this value.
        /// </summary>
        private UiModeEnum m_uiMode;

        /// <summary>
        /// Points at whichever of m_uiFull or m_uiMini exists, so the public pass-through methods
        /// act on the current view; set to null when either view is destroyed.
        /// </summary>
        private PlayerUiParent m_playerUiP;
        private PlayerUiSoundWallFull m_uiFull;
        private PlayerUiSoundWallMinimized m_uiMini;

        /// <summary>
        /// On expiry OnWindowTimeoutEvent switches to the minimized view.
        /// </summary>
        private TimeoutTimer m_windowTimeout = new TimeoutTimer("SoundWallWindowTimeout");

        public event EventHandler<GuiEventArgs> guiEvent;

        /// <summary>
        /// 30 * 1000 = 30000 ms (30 s) normally, 10000 ms (10 s) when Dbg.UiDebugMode is set;
        /// getCurrentWindowTimeout picks one.
        /// </summary>
        private static readonly uint SoundWallWindowTimeout = 30 * 1000;
        private static readonly uint SoundWallWindowTimeoutDebug = 10 * 1000;

        /// <summary>
        /// Set only by NotifyPopupVisible; while true, newly created views are shown without key
        /// registration, focus or TTS, and MusicFlex ReadyToShow events are ignored.
        /// </summary>
        private bool m_bPopupVisible = false;

        /// <summary>
        /// The static events subscribed here hold references to this instance until Destroy removes
        /// them.
        /// </summary>
        public PlayerUiSoundWall()
        {
            Tizen.Log.Info(Globals.Tag, "");

            m_playerUiArg = new PlayerUiArg();

            UICommon.CreateRootLayout();

            m_windowTimeout.TimeoutEvent += OnWindowTimeoutEvent;
            TvModeManager.StartModeEvent += OnStartTvModeEvent;
            TvModeManager.ModeEvent += OnTvModeEvent;
            ExternalApi.PossibleToShowUIEvent += OnPossibleToShowUIEvent;

            AppWindowManager.SetAppWindowType(Tizen.NUI.WindowType.Normal);
            // Focus is requested only if showing UI is allowed now; otherwise
            // OnPossibleToShowUIEvent requests it when permission arrives.
            if (ExternalApi.IsPossibleToShowUI())
            {
                AppWindowManager.SetAppFocus(true);
            }

            UICommon.SubscribeKey();
        }

        /// <summary>
        /// Views are torn down, unregistering their keys and stopping the timer, before the key
        /// subscription and root layout are removed.
        /// </summary>
        public void Destroy()
        {
            Tizen.Log.Info(Globals.Tag, "");
            destroyScene();

            TvModeManager.StartModeEvent -= OnStartTvModeEvent;
            TvModeManager.ModeEvent -= OnTvModeEvent;
            ExternalApi.PossibleToShowUIEvent -= OnPossibleToShowUIEvent;

            UICommon.UnsubscribeKey();
            UICommon.DestroyRootLayout();
        }

        /// <summary>
        /// Works with no views present, since both destroy methods check for null first.
        /// </summary>
        private void destroyScene()
        {
            Tizen.Log.Info(Globals.Tag, "start");

            StopWindowTimeoutTimer();
            destroySceneFull();
            destroySceneMini();


            Tizen.Log.Info(Globals.Tag, "finish");
        }

        /// <summary>
        /// If the full view already exists only the mode is set. Callers destroy the minimized view
        /// first, because this replaces m_playerUiP without touching m_uiMini. bShow false creates
        /// the view without showing it.
        /// </summary>
        public void createSceneFull(bool bShow = true)
        {
            Tizen.Log.Info(Globals.Tag, "bShow:" + bShow);
            if (m_uiFull == null)
            {
                m_uiFull = new PlayerUiSoundWallFull();

                m_uiFull.guiEvent += GuiEventHandler;
                // Content is pushed before Show, so the view starts with the latest data.
                m_uiFull.UpdateContent(m_playerUiArg);

                if (ExternalApi.IsPossibleToShowUI())
                {
                    if (bShow)
                    {
                        m_uiFull.Show();

                        // While a popup is visible, key registration, focus and TTS are skipped;
                        // AfterShow performs them later.
                        if (!m_bPopupVisible)
                        {
                            afterShowSoundWallFull();
                        }
                    }
                }

                m_playerUiP = m_uiFull;
            }
            m_uiMode = UiModeEnum.Full;
        }

        /// <summary>
        /// Registers keys, restores focus, then speaks the view's TTS text, in that order.
        /// </summary>
        private void afterShowSoundWallFull()
        {
            Tizen.Log.Info(Globals.Tag, "");

            m_uiFull.RegisterKey();
            m_uiFull.RestoreFocus();

            UIUtils.playTTS(m_uiFull.getTts());
        }

        /// <summary>
        /// Also stops the window timer, so it cannot fire ShowMini once the full view is gone.
        /// </summary>
        private void destroySceneFull()
        {
            if (m_uiFull != null)
            {
                Tizen.Log.Info(Globals.Tag, "");
                m_uiFull.UnregisterKey();

                m_uiFull.guiEvent -= GuiEventHandler;
                m_uiFull.Destroy();
                m_uiFull = null;
                m_playerUiP = null;

                StopWindowTimeoutTimer();
            }
        }

        /// <summary>
        /// Mirrors createSceneFull, but with no hidden option, and m_uiMini must be gone, or it is
        /// reused, for m_playerUiP to point at it.
        /// </summary>
        private void createSceneMini()
        {
            Tizen.Log.Info(Globals.Tag, "");
            if (m_uiMini == null)
            {
                m_uiMini = new PlayerUiSoundWallMinimized();

                m_uiMini.guiEvent += GuiEventHandler;
                m_uiMini.UpdateContent(m_playerUiArg);

                if (ExternalApi.IsPossibleToShowUI())
                {
                    m_uiMini.Show();

                    if (!m_bPopupVisible)
                    {
                        afterShowSoundWallMini();
                    }
                }

                m_playerUiP = m_uiMini;
            }
            m_uiMode = UiModeEnum.Mini;
        }

        private void afterShowSoundWallMini()
        {
            m_uiMini.RegisterKey();
            m_uiMini.RestoreFocus();

            UIUtils.playTTS(m_uiMini.getTts());
        }

        /// <summary>
        /// Unlike destroySceneFull, leaves the window timer untouched.
        /// </summary>
        private void destroySceneMini()
        {
            if (m_uiMini != null)
            {
                Tizen.Log.Info(Globals.Tag, "");
                m_uiMini.UnregisterKey();

                m_uiMini.guiEvent -= GuiEventHandler;
                m_uiMini.Destroy();
                m_uiMini = null;
                m_playerUiP = null;
            }
        }

        /// <summary>
        /// Speaks the current view's TTS text; does nothing with no view or empty text.
        /// </summary>
        private void playTts()
        {
            string tts = "";
            if (m_playerUiP != null)
            {
                tts = m_playerUiP.getTts();
            }
            if (tts != "")
            {
                UIUtils.playTTS(tts);
            }
        }

        private void StopWindowTimeoutTimer()
        {
            Tizen.Log.Debug(Globals.Tag, "");

            m_windowTimeout.Stop();
        }

        private void StartWindowTimeoutTimer(uint timeoutMillis)
        {
            Tizen.Log.Info(Globals.Tag, "timeoutMillis:" + timeoutMillis);
            // The uint is cast to int; the timeouts used here, at most 30000, fit.
            m_windowTimeout.Start((int)timeoutMillis);
        }

        /// <summary>
        /// Calls ShowMini whatever the mode; if already minimized, destroySceneFull finds nothing
        /// and createSceneMini reuses the existing view.
        /// </summary>
        private void OnWindowTimeoutEvent(object sender, EventArgs ea)
        {
            Tizen.Log.Info(Globals.Tag, "m_uiMode:" + m_uiMode);
            ShowMini();
        }

        /// <summary>
        /// The argument is stored even with no view, so the next created view receives it.
        /// </summary>
        public void updateContent(PlayerUiArg playerUiArg)
        {
            Tizen.Log.Debug(Globals.Tag, "");

            m_playerUiArg = playerUiArg;

            m_playerUiP?.UpdateContent(m_playerUiArg);
        }

        public void updateTimingInfo()
        {
            m_playerUiP?.updateTimingInfo();
        }

        /// <summary>
        /// Example: with Dbg.UiDebugMode false this returns 30000.
        /// </summary>
        private uint getCurrentWindowTimeout()
        {
            return (!Dbg.UiDebugMode) ? SoundWallWindowTimeout : SoundWallWindowTimeoutDebug;
        }

        /// <summary>
        /// From Unknown it creates the full view and starts the timer; from Full it re-shows the
        /// existing view, restarting the timer and redoing keys, focus and TTS; from Mini it swaps
        /// views and starts the timer.
        /// </summary>
        public void ShowFull()
        {
            Tizen.Log.Info(Globals.Tag, "start m_uiMode:" + m_uiMode);
            if (m_uiMode == UiModeEnum.Unknown)
            {
                createSceneFull();
                UiSwitch(UiSwitchTypeEnum.ToFull);
            }
            else if (m_uiMode == UiModeEnum.Full)
            {
                SimpleShow();
                AfterShow();
            }
            else if (m_uiMode == UiModeEnum.Mini)
            {
                destroySceneMini();
                createSceneFull();
                UiSwitch(UiSwitchTypeEnum.ToFull);
            }

            Tizen.Log.Info(Globals.Tag, "finished");
        }

        /// <summary>
        /// Runs the same steps from any mode: the full view, if present, is destroyed, and the
        /// minimized view is created or reused.
        /// </summary>
        public void ShowMini()
        {
            Tizen.Log.Info(Globals.Tag, "start m_uiMode:" + m_uiMode);
            destroySceneFull();
            createSceneMini();
            UiSwitch(UiSwitchTypeEnum.ToMini);

            Tizen.Log.Info(Globals.Tag, "finished");
        }

        /// <summary>
        /// With a no-media UI the timer is stopped, so the full view is not replaced by the
        /// minimized one.
        /// </summary>
        private void RestartWindowTimeout()
        {
            if (!m_playerUiArg.IsNoMediaUi)
            {
                StartWindowTimeoutTimer(getCurrentWindowTimeout());
            }
            else
            {
                StopWindowTimeoutTimer();
            }
        }

        /// <summary>
        /// ToFull also starts the timer, ToMini only sets the mode, and ToHide resets the mode to
        /// Unknown and destroys both views.
        /// </summary>
        private void UiSwitch(UiSwitchTypeEnum uiSwitchType)
        {
            Tizen.Log.Info(Globals.Tag, "uiSwitchType:" + uiSwitchType);

            if (uiSwitchType == UiSwitchTypeEnum.ToFull)
            {
                m_uiMode = UiModeEnum.Full;
                RestartWindowTimeout();
            }
            else if (uiSwitchType == UiSwitchTypeEnum.ToMini)
            {
                m_uiMode = UiModeEnum.Mini;
            }
            else if (uiSwitchType == UiSwitchTypeEnum.ToHide)
            {
                m_uiMode = UiModeEnum.Unknown;
                destroyScene();
            }
        }

        /// <summary>
        /// Destroys both views and leaves the mode Unknown, so the next ShowFull creates a new full
        /// view.
        /// </summary>
        public void Hide()
        {
            Tizen.Log.Debug(Globals.Tag, "m_uiMode:" + m_uiMode);

            destroyScene();

            UiSwitch(UiSwitchTypeEnum.ToHide);
        }

        /// <summary>
        /// Hides the current view without destroying it and keeps m_uiMode, so SimpleShow and
        /// AfterShow can bring it back.
        /// </summary>
        public void SimpleHide()
        {
            Tizen.Log.Info(Globals.Tag, "m_uiMode:" + m_uiMode);
            StopWindowTimeoutTimer();
            m_playerUiP?.Hide();
        }

        /// <summary>
        /// Re-shows the existing view without recreating it; key registration, focus and TTS are
        /// left to AfterShow.
        /// </summary>
        public void SimpleShow()
        {
            Tizen.Log.Info(Globals.Tag, "m_uiMode:" + m_uiMode);

            // The same timer rule as RestartWindowTimeout, applied only while a view exists; this
            // applies even when the current view is the minimized one.
            if (m_playerUiP != null && !m_playerUiArg.IsNoMediaUi)
            {
                StartWindowTimeoutTimer(getCurrentWindowTimeout());
            }
            else
            {
                StopWindowTimeoutTimer();
            }

            m_playerUiP?.Show();
        }

        /// <summary>
        /// Does nothing in Unknown mode.
        /// </summary>
        public void AfterShow()
        {
            Tizen.Log.Info(Globals.Tag, "m_uiMode:" + m_uiMode);
            if (m_uiMode == UiModeEnum.Full)
            {
                afterShowSoundWallFull();
            }
            else if (m_uiMode == UiModeEnum.Mini)
            {
                afterShowSoundWallMini();
            }
        }

        /// <summary>
        /// Only the Info key is handled, e.g. in Mini mode it destroys the minimized view and opens
        /// the full one.
        /// </summary>
        public void ProcessKeyEvent(object sender, KeyEventArgs keyEa)
        {
            Tizen.Log.Debug(Globals.Tag, keyEa + "  m_uiMode:" + m_uiMode);
            if (keyEa.KeyName == "Info")
            {
                ShowFull();
            }
        }

        /// <summary>
        /// Keys are registered only while showing UI is allowed.
        /// </summary>
        public void RegisterKey()
        {
            bool isPossibleToShowUI = ExternalApi.IsPossibleToShowUI();
            Tizen.Log.Info(Globals.Tag, "m_uiMode:" + m_uiMode + "  isPossibleToShowUI:" + isPossibleToShowUI);

            if (isPossibleToShowUI)
            {
                m_playerUiP?.RegisterKey();
            }
        }

        public void UnregisterKey()
        {
            Tizen.Log.Info(Globals.Tag, "m_uiMode:" + m_uiMode);
            m_playerUiP?.UnregisterKey();
        }

        /// <summary>
        /// Only stores the flag; a view already on screen is left as it is.
        /// </summary>
        public void NotifyPopupVisible(bool bPopupVisible)
        {
            Tizen.Log.Info(Globals.Tag, "bPopupVisible:" + bPopupVisible);
            m_bPopupVisible = bPopupVisible;
        }

        /// <summary>
        /// Acts only in Full mode, and also refreshes the TTS info button.
        /// </summary>
        public void RestoreFocus()
        {
            Tizen.Log.Info(Globals.Tag, "m_uiMode:" + m_uiMode);
            if (m_uiMode == UiModeEnum.Full)
            {
                m_uiFull?.RestoreFocus();
                m_uiFull?.updateTtsInfoButton();
            }
        }

        private void ClearFocus()
        {
            Tizen.Log.Info(Globals.Tag, "");

            AppWindowManager.SetAppFocus(false);
        }

        private void SendEvent(GuiEventArgs ea)
        {
            Tizen.Log.Info(Globals.Tag, ea.ToString() ?? "");

            guiEvent?.Invoke(this, ea);
        }

        /// <summary>
        /// Events from the full view are checked in order: cursor state, user activity, then
        /// buttons; the first match decides.
        /// </summary>
        private void GuiEventHandler(object sender, GuiEventArgs ea)
        {
            Tizen.Log.Info(Globals.Tag, ea + "");

            if (ea.GuiType == GuiEventArgs.GuiTypeEnum.SoundWallFull)
            {
                // A cursor-state event only changes the timer and is not forwarded to subscribers.
                if (ea.MouseCursorState == GuiEventArgs.MouseCursorStateE.Invisible)
                {
                    Tizen.Log.Debug(Globals.Tag, "Mouse cursor invisible");

                    RestartWindowTimeout();
                }
                else if (ea.MouseCursorState == GuiEventArgs.MouseCursorStateE.Visible)
                {
                    Tizen.Log.Debug(Globals.Tag, "Mouse cursor visible");
                    // The timer stays stopped while the cursor is visible, so the full view is not
                    // replaced during mouse use.
                    StopWindowTimeoutTimer();
                }
                else if (ea.UserActivity)
                {
                    Tizen.Log.Debug(Globals.Tag, "UserActivity");
                    RestartWindowTimeout();
                }
                else if (ea.Button == GuiEventArgs.ButtonEnum.SoundWallMini ||
                    ea.Button == GuiEventArgs.ButtonEnum.Ambient)
                {
                    // The window is hidden before the event is forwarded.
                    UICommon.WindowHide();
                    SendEvent(ea);
                }
                else if (ea.Button == GuiEventArgs.ButtonEnum.PictureOff)
                {
                    Tizen.Log.Info(Globals.Tag, "");
                    // PictureOff swaps to the minimized view here and is also forwarded.
                    destroySceneFull();
                    createSceneMini();
                    UiSwitch(UiSwitchTypeEnum.ToMini);
                    SendEvent(ea);
                }
                else if (ea.Button == GuiEventArgs.ButtonEnum.Home)
                {
                    UICommon.WindowHide();
                    SendEvent(ea);
                }
                else
                {
                    Tizen.Log.Debug(Globals.Tag, "");
                    SendEvent(ea);
                }
            }
            else if (ea.GuiType == GuiEventArgs.GuiTypeEnum.SoundWallMini)
            {
                // The minimized view's full button is handled here and not forwarded.
                if (ea.Button == GuiEventArgs.ButtonEnum.SoundWallFull)
                {
                    Tizen.Log.Info(Globals.Tag, "Switch to Full !");

                    destroySceneMini();
                    createSceneFull();
                    UiSwitch(UiSwitchTypeEnum.ToFull);
                }
                else
                {
                    Tizen.Log.Debug(Globals.Tag, "");
                    SendEvent(ea);
                }
            }
            else
            {
                // Events from other GUI types are forwarded unchanged.
                Tizen.Log.Debug(Globals.Tag, "");
                SendEvent(ea);
            }
        }

        private void OnPossibleToShowUIEvent(object sender, ExternalApi.PossibleToShowUIEventArgs possibleToShowEa)
        {
            // Any exception from the show or hide steps is logged and not rethrown.
            try
            {
                Tizen.Log.Info(Globals.Tag, possibleToShowEa + "");

                if (possibleToShowEa.IsPossibleToShowUI)
                {
                    // Focus is taken first, then the existing view is re-shown and keys, focus and
                    // TTS are restored.
                    AppWindowManager.SetAppFocus(true);
                    SimpleShow();
                    AfterShow();
                }
                else
                {
                    // A full-view EventHideExitPopup event is sent to subscribers before focus is
                    // dropped and the view is hidden, not destroyed.
                    var ea = new GuiEventArgs();
                    ea.GuiType = GuiEventArgs.GuiTypeEnum.SoundWallFull;
                    ea.Button = GuiEventArgs.ButtonEnum.EventHideExitPopup;
                    SendEvent(ea);
                    ClearFocus();

                    SimpleHide();
                }
            }
            catch (Exception e)
            {
                Tizen.Log.Error(Globals.Tag, "exception:" + e);
            }
        }

        /// <summary>
        /// Only logs the mode.
        /// </summary>
        private void OnStartTvModeEvent(object sender, TvMode.TvModeEventArgs ea)
        {
            Tizen.Log.Info(Globals.Tag, "ea.TvMode:" + ea.TvMode);
        }

        private void OnTvModeEvent(object sender, TvMode.TvModeEventArgs ea)
        {
            Tizen.Log.Info(Globals.Tag, ea + "");
            // Only MusicFlex events are handled; other modes are ignored.
            if (ea.TvMode == TvMode.TvModeEnum.MusicFlex)
            {
                if (ea.EventType == TvMode.EventTypeEnum.ReadyToShow)
                {
                    // ReadyToShow is dropped while a popup is visible or showing UI is not
                    // allowed.
                    if (m_bPopupVisible)
                    {
                        // do not show music flex UI
                        return;
                    }
                    if (!ExternalApi.IsPossibleToShowUI())
                    {
                        return;
                    }

                    // The window is raised and UIExceptional.AmbientToMusicFlexFinished is called
                    // before the full view is shown.
                    AppWindowManager.RaiseWindow();

                    UIExceptional.AmbientToMusicFlexFinished();
                    ShowFull();
                }
                else if (ea.EventType == TvMode.EventTypeEnum.PictureOn)
                {
                    // PictureOn shows the full view without the popup or permission checks.
                    ShowFull();
                }
            }
        }
    }
}
