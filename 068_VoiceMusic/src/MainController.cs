/*
 * Routes events from the input, UI, app, TV-mode, MusicFlex and player managers to at most one
 * MusicSource at a time, creating or replacing it by content provider id. Sign-in, voice and
 * initial UI events choose the source: a source with a different CP is destroyed first, and the
 * voice and UI paths then call PrepareForPlay to decide whether a later ReadyToPlay must be
 * forwarded. Events that find no source, fatal player errors, pause timeouts, power off and the
 * end of several TV modes end in RequestDestroy, which only raises notifyDestroyRequestEvent for
 * the owner. Handlers share mySource, m_bNeedReadyToPlayEvent, IsPopupShown and the pause timer.
 * The manager properties and Init must be set up before events arrive, and PlayerMgr before a Bugs
 * source is created.
 */
using System;
using Tizen;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Applications;


namespace VoiceMusic
{
    // Controller that handles the life cycle of MusicSource
    class MainController
    {
        /// <summary>
        /// The single active source. It is null before the first sign-in, voice or initial UI
        /// event, and again after any destroy. Most forwarding handlers request app destruction
        /// rather than acting when it is null.
        /// </summary>
        private MusicSource mySource = null;
        private IInputManager _InputManager;
        /// <summary>
        /// This starts true and is cleared by the first ReadyToPlay that arrives, or earlier when
        /// PrepareForPlay reports the TV is already ready. A voice request that finds the TV not
        /// yet ready sets it back to true, so the next ReadyToPlay is forwarded to that source.
        /// </summary>
        private bool m_bNeedReadyToPlayEvent = true;
        /// <summary>
        /// The AoV pause length in milliseconds. It is read once at type initialisation, so a value
        /// of 30 in Dbg.AovPauseTimeoutSec gives 30000, and later changes to it are not seen.
        /// </summary>
        private readonly static int PauseTimeoutDurationAov = Dbg.AovPauseTimeoutSec * 1000;    //ms
        /// <summary>
        /// Used only by ProcessExternalUIEvent when the TV is not in AoV mode.
        /// ProcessPlayStateEvent never starts the timer outside AoV.
        /// </summary>
        private readonly static int PauseTimeoutDurationAmbient = 60000; // 60 sec
 
        /// <summary>
        /// Created in Init and destroyed in Destroy. When it expires, OnPauseTimeoutEvent requests
        /// app destruction. Callers start it only when it is not already running, so only the first
        /// PAUSED report since the last Stop begins a countdown.
        /// </summary>
        private TimeoutTimer m_pauseTimeout = null;
        /// <summary>
        /// Set by ProcessShowPopup for SignIn and Error popups and cleared by ProcessPopupEvent.
        /// While it is true, PLAYING reports neither stop the pause timer nor restore the
        /// MINIPLAYER state, and the Ambient mode-check poll does not exit the app.
        /// </summary>
        private bool IsPopupShown = false;
        /// <summary>
        /// Guards the player manager subscriptions. Without it, each new Bugs source would add the
        /// handlers again and every player event would run them repeatedly.
        /// </summary>
        private bool IsPlayerManagerAttached = false;
        /// <summary>
        /// Raised only by RequestDestroy. The controller never tears itself down on these paths;
        /// the subscriber decides what destruction means.
        /// </summary>
        public event EventHandler notifyDestroyRequestEvent;


        /// <summary>
        /// Each assignment subscribes twelve handlers to the given manager, so it should be
        /// assigned once, before any input event is expected.
        /// </summary>
        public IInputManager InputMgr
        {
            get { return _InputManager; }
            set
            {
                _InputManager = value;
                _InputManager.notifyKeyEvent += ProcessKeyEvent;
                _InputManager.notifyVoiceEvent += ProcessInitialEvent;
                _InputManager.notifyInitialUIEvent += ProcessInitialUiEvent;
                _InputManager.notifyBTConnectedEvent += ProcessBTConnectedEvent;
                _InputManager.notifyUIEvent += ProcessExternalUIEvent;
                _InputManager.notifySigninEvent += ProcessInitialSigninEvent;
                _InputManager.notifyNLGDoneEvent += ProcessNLGDoneEvent;
                _InputManager.notifyInvalidMessage += ProcessInvalidMessage;
                _InputManager.notifySearchMusicResult += ProcessSearchMusicResult;
                _InputManager.preloadAppEvent += OnPreloadAppEvent;
                _InputManager.uiVisibilityEvent += OnUiVisibilityEvent;
                _InputManager.defaultPlayerEvent += OnDefaultPlayerEvent;
            }
        }

        /// <summary>
        /// Only used to construct BugsMusicSource.
        /// </summary>
        private ICPManager _CPManager;

        public ICPManager CPMgr
        {
            get { return _CPManager; }
            set { _CPManager = value; }
        }

        /// <summary>
        /// Its events reach this controller only after AttachPlayerManager runs, which happens when
        /// a Bugs source is created. It must therefore be set before that point.
        /// </summary>
        private IMusicPlayerManager _PlayerManager;

        public IMusicPlayerManager PlayerMgr
        {
            get { return _PlayerManager; }
            set { _PlayerManager = value; }
        }

        UIManager _UIManager;

        /// <summary>
        /// Assigning it subscribes ProcessPopupEvent. The manager is also used directly for hiding
        /// popups and the mini player, and for visibility, and it is passed to most sources.
        /// </summary>
        public UIManager UIMgr
        {
            get { return _UIManager; }
            set
            {
                _UIManager = value;
                _UIManager.notifyPopup += ProcessPopupEvent;
            }
        }

        private IAppManager _AppManager;

        /// <summary>
        /// Subscribes the same ProcessBTConnectedEvent used for the input manager, so a connection
        /// reported by either manager requests the ambient background stop.
        /// </summary>
        public IAppManager appManager
        {
            get { return _AppManager; }
            set
            {
                _AppManager = value;
                _AppManager.notifyBTConnectedEvent += ProcessBTConnectedEvent;
            }
        }

        /// <summary>
        /// Subscribes the state and error handlers to the player manager once. The flag turns later
        /// calls into no-ops, so each newly created Bugs source does not add duplicates.
        /// </summary>
        private void AttachPlayerManager()
        {
            Log.Debug("VOICEMUSIC", "IsPlayerManagerAttached:" + IsPlayerManagerAttached.ToString());
            if (IsPlayerManagerAttached == false)
            {
                _PlayerManager.notifyPlayerState += ProcessPlayStateEvent;
                _PlayerManager.playerErrorEvent += OnPlayerErrorEvent;
                IsPlayerManagerAttached = true;
            }
        }

        /// <summary>
        /// Called whenever a source is replaced because the CP changed, whatever the old source
        /// type was. When nothing is attached the flag makes it a no-op, so non-Bugs replacements
        /// are harmless.
        /// </summary>
        private void DetachPlayerManager()
        {
            Log.Debug("VOICEMUSIC", "IsPlayerManagerAttached:" + IsPlayerManagerAttached.ToString());
            if (IsPlayerManagerAttached == true)
            {
                _PlayerManager.notifyPlayerState -= ProcessPlayStateEvent;
                _PlayerManager.playerErrorEvent -= OnPlayerErrorEvent;
                IsPlayerManagerAttached = false;
            }
        }

        /// <summary>
        /// Must run before any event that touches m_pauseTimeout. It subscribes to the static
        /// TvModeManager and MusicFlex events, which keep a reference to this controller until
        /// Destroy removes them. It also marks the app Running with playback Stopped.
        /// </summary>
        public void Init()
        {
            Log.Info("VOICEMUSIC", "");
            m_pauseTimeout = new TimeoutTimer("PauseTimeout");
            m_pauseTimeout.TimeoutEvent += OnPauseTimeoutEvent;
            TvModeManager.ModeEvent += OnTvModeEvent;
            TvModeManager.EndModeEvent += OnEndTvModeEvent;
            MusicFlex.MusicFlexEvent += OnMusicFlexEvent;
            VoiceMusicState.SetAppStatus(AppStatus.Running);
            VoiceMusicState.SetPlayingState(VoiceMusicState.PlayingState.Stopped);
        }

        /// <summary>
        /// The source's destroy notification is removed before source.Destroy, so any notification
        /// raised during teardown no longer reaches ProcessSourceDestroyEvent and does not trigger
        /// a second destroy request. Afterwards the timer is disposed and nulled, so Init has to
        /// run again before the handlers that use it.
        /// </summary>
        public void Destroy()
        {
            Log.Info("VOICEMUSIC", "");
            if (mySource != null)
            {
                mySource.notifySourceDestroy -= ProcessSourceDestroyEvent;
                mySource.Destroy();
                mySource = null;
            }
            VoiceMusicState.SetPlayingState(VoiceMusicState.PlayingState.Empty);
            VoiceMusicState.SetAppStatus(AppStatus.Stopped);
            TvModeManager.ModeEvent -= OnTvModeEvent;
            TvModeManager.EndModeEvent -= OnEndTvModeEvent;
            MusicFlex.MusicFlexEvent -= OnMusicFlexEvent;
            m_pauseTimeout.TimeoutEvent -= OnPauseTimeoutEvent;
            m_pauseTimeout.Destroy();
            m_pauseTimeout = null;
        }

        /// <summary>
        /// Only raises the event. With no subscriber the null-conditional invoke does nothing, and
        /// the app keeps running.
        /// </summary>
        private void RequestDestroy()
        {
            Log.Info("VOICEMUSIC", "");
            notifyDestroyRequestEvent?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Runs when the source itself asks to end. The controller destroys that source, clears the
        /// field, and then asks its owner to destroy the whole app.
        /// </summary>
        private void ProcessSourceDestroyEvent(object sender, EventArgs ea)
        {
            Log.Info("VOICEMUSIC", "");
            mySource.Destroy();
            mySource = null;

            RequestDestroy();
            Log.Info("VOICEMUSIC", "Finish");
        }

        /// <summary>
        /// Reached when a PAUSED state lasted for the full AoV or Ambient duration without a
        /// PLAYING report stopping the timer.
        /// </summary>
        private void OnPauseTimeoutEvent(object sender, EventArgs eventArgs)
        {
            Log.Info("VOICEMUSIC", "Means application should be destroyed");
            RequestDestroy();
        }

        /// <summary>
        /// ReadyToPlay and ReadyToPlayTimeout are handled in every TV mode, ModeCheckTimer only in
        /// Ambient, and PowerOff always. Any other event type is ignored.
        /// </summary>
        public void OnTvModeEvent(object sender, TvMode.TvModeEventArgs ea)
        {
            Log.Info("VOICEMUSIC", $"{ea}");

            //agent case,  ignore readytoplay event if agent action is not yet processed
            if (ea.EventType == TvMode.EventTypeEnum.ReadyToPlay)
            {
                if (m_bNeedReadyToPlayEvent)
                {
                    // The flag is cleared before forwarding, so each arming forwards at most one
                    // ReadyToPlay. For example, a voice request with PrepareForPlay false sets the
                    // flag, the next ReadyToPlay is forwarded and clears it, and a second one is
                    // dropped. If no source exists, the flag is still cleared and the event is
                    // lost.
                    m_bNeedReadyToPlayEvent = false;
                    mySource?.ProcessReadyToPlay(sender, new EventArgs());
                }
            }
            else if (ea.EventType == TvMode.EventTypeEnum.ReadyToPlayTimeout)
            {
                // Ambien bgm not stopped as expected.
                Log.Info("VOICEMUSIC", "Ambient Bgm not stopped as expected. App would be destroyed");
                RequestDestroy();
            }
            else if ((ea.TvMode == TvMode.TvModeEnum.Ambient) && (ea.EventType == TvMode.EventTypeEnum.ModeCheckTimer))
            {
                //polling check of ambient prevent state. 
                VoiceMusicState.PlayingState playingState = VoiceMusicState.GetPlayingState();
                Log.Info("VOICEMUSIC", "playingState:" + playingState.ToString());
                // Playing or Paused keeps the app alive through the poll. Only Stopped, Empty or
                // other states reach the exit below.
                if ((playingState == VoiceMusicState.PlayingState.Playing) || (playingState == VoiceMusicState.PlayingState.Paused))
                {
                    Log.Info("VOICEMUSIC", "playing, event ignored");
                    return;
                }
                Log.Info("VOICEMUSIC", "IsPopupShown:" + IsPopupShown.ToString());
                if (IsPopupShown)
                {
                    Log.Info("VOICEMUSIC", "Popup is shown, event ignored");
                    return;
                }
                Log.Info("VOICEMUSIC", "Request for terminating");
                // Lets an existing source run its own exit handling. With no source,
                // ProcessAppExitEvent requests destruction directly.
                ProcessAppExitEvent(this, new EventArgs());
            }
            else if (ea.EventType == TvMode.EventTypeEnum.PowerOff)
            {
                Log.Info("VOICEMUSIC", "Request for terminating");
                ProcessAppExitEvent(this, new EventArgs());
            }
        }

        private void OnMusicFlexEvent(object sender, MusicFlex.MusicFlexEventArgs ea)
        {
            Log.Info("VOICEMUSIC", "ea.State:" + ea.State.ToString());
            // Only the Paused state is acted on, and MusicFlex is terminated only while the TV is
            // in FullHomeMenu or Ambient mode. In any other mode the Paused state is left alone.
            if (ea.State == MusicFlex.MusicFlexStateEnum.Paused)
            {
                //MusicFlex empty state
                TvMode.TvModeEnum tvModeEnum = TvModeManager.GetTvModeEnum();
                if ((tvModeEnum == TvMode.TvModeEnum.FullHomeMenu) || (tvModeEnum == TvMode.TvModeEnum.Ambient))
                {
                    MusicFlex.TerminateMusicFlex();
                }
            }
        }

        /// <summary>
        /// Used here only to build log text. It reports NONE instead of throwing when no source
        /// exists.
        /// </summary>
        private MusicSource.SourceMode GetSourceMode()
        {
            if (mySource != null)
            {
                return mySource.GetSourceMode();
            }
            else
            {
                return MusicSource.SourceMode.NONE;
            }
        }

        /// <summary>
        /// Delegates the exit decision to the source, which may finish its own work before it
        /// raises notifySourceDestroy.
        /// </summary>
        private void ProcessAppExitEvent(object sender, EventArgs ea)
        {
            Log.Info("VOICEMUSIC", "SourceMode:" + GetSourceMode().ToString());

            if (mySource != null)
            {
                mySource.ProcessAppExitEvent(sender, ea);
            }
            else
            {
                RequestDestroy();
            }
        }

        /// <summary>
        /// Key presses are meaningful only to a source. A key that arrives before any source exists
        /// ends the app.
        /// </summary>
        private void ProcessKeyEvent(object sender, KeyEventArgs keyEa)
        {
            Log.Debug("VOICEMUSIC", keyEa?.ToString() ?? "");

            if (mySource != null)
            {
                mySource.ProcessKeyEvent(sender, keyEa);
            }
            else
            {
                RequestDestroy();
            }
        }

        /// <summary>
        /// Accepts only Melon, Spotify and Bugs. Any other CP, including YouTube and Bluetooth,
        /// produces a NOT_SUPPORTED NLG carrying that CP, followed by a destroy request. Unlike the
        /// voice path, it does not hide the mini player, leave MusicFlex mode, call PrepareForPlay
        /// or touch m_bNeedReadyToPlayEvent.
        /// </summary>
        private void ProcessInitialSigninEvent(object sender, SigninEventArgs e)
        {
            Log.Info("VOICEMUSIC", "ProcessSigninEvent  " + e.ToString() + "  SourceMode:" + GetSourceMode().ToString());

            // close popup
            HideAllPopup();
            // An unknown CP means no provider could be resolved. The user hears a SERVER_ERROR NLG
            // and the app ends before any source is touched.
            if (e.CP == CPId.CP_ID_UNKNOWN)
            {
                Log.Error("VOICEMUSIC", "This TV does not support voiceassistant music. check your TV has the same language and country on your settings");
                NlgArgs nlgArgs = new NlgArgs(NLGType.SERVER_ERROR);
                _InputManager.RequestNlg(nlgArgs);
                RequestDestroy();
                return;
            }
            else
            {
                // The app id is filled into the shared args before any source sees them. A source
                // reused for the same CP therefore gets the same data as a newly created one.
                e.CPAppId = CpInfoMap.GetByCpId(e.CP).GetAppId();
            }
            // For music source changed event
            if (mySource != null && mySource.GetCpId() != e.CP)
            {
                DetachPlayerManager();
                mySource.notifySourceDestroy -= ProcessSourceDestroyEvent;
                mySource.Destroy();
                mySource = null;
            }
            // Create new music source
            if (mySource == null)
            {
                if (e.CP == CPId.CP_ID_MELON)
                {
                    mySource = new MelonMusicSource(_AppManager, _InputManager, _UIManager);
                    mySource.notifySourceDestroy += ProcessSourceDestroyEvent;
                }
                else if (e.CP == CPId.CP_ID_SPOTIFY)
                {
                    mySource = new SpotifyMusicSource(_AppManager, _InputManager, _UIManager);
                    mySource.notifySourceDestroy += ProcessSourceDestroyEvent;
                }
                else if (e.CP == CPId.CP_ID_BUGS)
                {
                    // Only the Bugs source is driven through the player manager, so only this
                    // branch attaches the controller's player handlers.
                    AttachPlayerManager();
                    mySource = new BugsMusicSource(_AppManager, _InputManager, _CPManager, _PlayerManager, _UIManager);
                    mySource.notifySourceDestroy += ProcessSourceDestroyEvent;
                }
                else
                {
                    // Not Supported event
                    NlgArgs nlgArgs = new NlgArgs(NLGType.NOT_SUPPORTED);
                    nlgArgs.CurrentCpId = e.CP;
                    _InputManager.RequestNlg(nlgArgs);

                    RequestDestroy();
                    return;
                }
            }
            // Every branch above either assigns mySource or returns, so the source is non-null at
            // this point.
            mySource?.ProcessSigninEvent(this, e);
        }

        /// <summary>
        /// Handles a voice request. It adds YouTube to the CPs the sign-in path accepts, hides the
        /// mini player when it replaces a source, and leaves MusicFlex mode. It then records
        /// whether the TV is ready, so the source and OnTvModeEvent agree on whether a ReadyToPlay
        /// will follow.
        /// </summary>
        private void ProcessInitialEvent(object sender, MusicEventArgs s)
        {
            Log.Info("VOICEMUSIC", "SourceMode:" + GetSourceMode().ToString() + "  " + s.ToString());

            // close popup
            HideAllPopup();

            if (s.CP == CPId.CP_ID_UNKNOWN)
            {
                Log.Error("VOICEMUSIC", "This TV does not support voiceassistant music. check your TV has the same language and country on your settings");
                NlgArgs nlgArgs = new NlgArgs(NLGType.SERVER_ERROR);
                _InputManager.RequestNlg(nlgArgs);
                RequestDestroy();
                return;
            }
            else
            {
                s.CPAppId = CpInfoMap.GetByCpId(s.CP).GetAppId();
            }
            // For music source changed event
            if (mySource != null && mySource.GetCpId() != s.CP)
            {
                _UIManager.HideMiniPlayer();
                DetachPlayerManager();
                mySource.notifySourceDestroy -= ProcessSourceDestroyEvent;
                mySource.Destroy();
                mySource = null;
            }

            //exit from musicflex mode if active
            if (TvModeManager.GetTvModeEnum() == TvMode.TvModeEnum.MusicFlex)
            {
                TvModeManager.SetMode(TvMode.TvModeEnum.TV);
            }

            // Create new music source
            if (mySource == null)
            {
                if (s.CP == CPId.CP_ID_YOUTUBE)
                {
                    mySource = new YouTubeMusicSource(_AppManager, _InputManager);
                    mySource.notifySourceDestroy += ProcessSourceDestroyEvent;
                }
                else if (s.CP == CPId.CP_ID_MELON)
                {
                    mySource = new MelonMusicSource(_AppManager, _InputManager, _UIManager);
                    mySource.notifySourceDestroy += ProcessSourceDestroyEvent;
                }
                else if (s.CP == CPId.CP_ID_SPOTIFY)
                {
                    mySource = new SpotifyMusicSource(_AppManager, _InputManager, _UIManager);
                    mySource.notifySourceDestroy += ProcessSourceDestroyEvent;
                }
                else if (s.CP == CPId.CP_ID_BUGS)
                {
                    AttachPlayerManager();
                    mySource = new BugsMusicSource(_AppManager, _InputManager, _CPManager, _PlayerManager, _UIManager);
                    mySource.notifySourceDestroy += ProcessSourceDestroyEvent;
                }
                else
                {
                    Log.Info("VOICEMUSIC", "Unsupported CP in this condition");
                    // Not Supported event
                    NlgArgs nlgArgs = new NlgArgs(NLGType.NOT_SUPPORTED);
                    nlgArgs.CurrentCpId = s.CP;
                    _InputManager.RequestNlg(nlgArgs);

                    RequestDestroy();
                    return;
                }
            }
            bool readyToPlay = TvModeManager.PrepareForPlay();
            // If PrepareForPlay returns true, the source is told readyToPlay=true and a later
            // ReadyToPlay is ignored. If it returns false, the flag is armed, and OnTvModeEvent
            // forwards the next ReadyToPlay to this source.
            if (readyToPlay == true)
            {
                //it is not needed to wait readyToPlay event
                m_bNeedReadyToPlayEvent = false;
            }
            else
            {
                m_bNeedReadyToPlayEvent = true;
            }
            mySource?.ProcessInitialEvent(sender, s, readyToPlay);
        }

        /// <summary>
        /// Unlike the voice and sign-in paths, it has no unknown-CP check and gives no NLG or
        /// destroy request for unsupported CPs. In that case mySource stays null, PrepareForPlay is
        /// still called and the flag still set, and the final forward is skipped.
        /// </summary>
        private void ProcessInitialUiEvent(object sender, UIEventArgs s)
        {
            Log.Info("VOICEMUSIC", "SourceMode:" + GetSourceMode().ToString());

            TvModeManager.UpdateToActualTvMode(); //needed for bixby command with TURN OFF as if source not processed event need for proper NLG

            // close popup
            HideAllPopup();

            // For music source changed event
            if (mySource != null && mySource.GetCpId() != s.CP)
            {
                _UIManager.HideMiniPlayer();
                DetachPlayerManager();
                mySource.notifySourceDestroy -= ProcessSourceDestroyEvent;
                mySource.Destroy();
                mySource = null;
            }
            // Create new music source
            if (mySource == null)
            {
                // Without an agent, only Bluetooth is served, by BtMusicSource. With any other
                // agent mode, only Melon and Spotify are served, through MusicAgent, which is
                // given both the agent mode and the CP.
                if (s.Agent == UIEventArgs.AgentMode.OFF)
                {
                    if (s.CP == CPId.CP_ID_BLUETOOTH)
                    {
                        mySource = new BtMusicSource(_AppManager, _InputManager, _UIManager);
                        mySource.notifySourceDestroy += ProcessSourceDestroyEvent;
                    }
                    else
                    {
                        // Not Supported event
                        Log.Info("VOICEMUSIC", "Unsupported CP for non agent mode");
                    }
                }
                else if ((s.CP == CPId.CP_ID_MELON) || (s.CP == CPId.CP_ID_SPOTIFY))
                {
                    mySource = new MusicAgent(_AppManager, _InputManager, _UIManager, s.Agent, s.CP);
                    mySource.notifySourceDestroy += ProcessSourceDestroyEvent;
                    Log.Info("VOICEMUSIC", "NoMediaUI:" + s.NoMediaUI.ToString());

                    // With no media UI, the Bixby screen state is set to NONE and the UI manager
                    // receives the event directly, in addition to the source receiving it below.
                    if (s.NoMediaUI == true)
                    {
                        _InputManager.UpdateBixbyState(VoiceMusicScreenState.NONE);
                        _UIManager.ProcessEvent(s);
                    }
                }
                else
                {
                    // Not Supported event
                    Log.Info("VOICEMUSIC", "Unsupported CP for agent mode");
                }
            }
            // Same readiness handling as the voice path. It runs even when no source was created,
            // so an unsupported CP can still leave the flag armed.
            bool readyToPlay = TvModeManager.PrepareForPlay();
            if (readyToPlay == true)
            {
                //it is not needed to wait readyToPlay event
                m_bNeedReadyToPlayEvent = false;
            }
            else
            {
                m_bNeedReadyToPlayEvent = true;
            }
            mySource?.ProcessInitialUiEvent(sender, s, readyToPlay);
        }

        /// <summary>
        /// Only a connection is acted on. A disconnect (false) is logged and ignored.
        /// </summary>
        private void ProcessBTConnectedEvent(object sender, bool btConnectedState)
        {
            Log.Info("VOICEMUSIC", "btConnectedState:" + btConnectedState.ToString());
            if (btConnectedState == true)
            {
                //Request stop ambient background
                Log.Info("VOICEMUSIC", "Requesting Ambient BG Status stop");
                _AppManager.SetAmbientBgmMode(AmbientBgmMode.Stop);
            }
        }

        /// <summary>
        /// External UI events are accepted only for the current source's CP. With no source the app
        /// ends, and with a different CP the event is dropped. FINISH stops the player, except for
        /// a Spotify web app outside agent mode, which shows the error popup instead. Any other
        /// request updates the pause timer and the Bixby state from the State string and is then
        /// forwarded to the source.
        /// </summary>
        private void ProcessExternalUIEvent(object sender, UIEventArgs uiEvent)
        {
            Log.Info("VOICEMUSIC", "SourceMode:" + GetSourceMode().ToString() + "  " + uiEvent.ToString());

            if (mySource == null)
            {
                Log.Error("VOICEMUSIC", "No source not proceed event");
                RequestDestroy();
                return;
            }

            // Not same source
            if (mySource.GetCpId() != uiEvent.CP)
            {
                Log.Error("VOICEMUSIC", "mySource.GetCpId:" + mySource.GetCpId().ToString() + ", CP not matched, event would be ignored");
                return;
            }
            if (uiEvent.RequestType == UIEventArgs.EventType.FINISH)
            {
                Log.Debug("VOICEMUSIC", "");
                // Make sure web connection works 
                if (mySource.GetSourceMode() == MusicSource.SourceMode.WEBAPP && uiEvent.CP == CPId.CP_ID_SPOTIFY && uiEvent.Agent == UIEventArgs.AgentMode.OFF)
                {
                    //need to wait for some seconds for web destroy procedure, skip this routine
                    ProcessShowPopup(this, PopupUI.PopupTypeEnum.Error);
                }
                else
                {
                    mySource?.ProcessStopMusicPlayer(sender, uiEvent);
                }
            }
            else
            {
                Log.Debug("VOICEMUSIC", "");
                // The states are compared as exact, case-sensitive strings, so for example
                // "Paused" starts no timer. A PAUSED event starts the AoV length in AoV mode and
                // the 60000 ms Ambient length in every other mode.
                if (uiEvent.State == "PAUSED")
                {
                    if (m_pauseTimeout.IsRunning() == false)
                    {
                        if (TvModeManager.GetTvModeEnum() == TvMode.TvModeEnum.AoV)
                        {
                            m_pauseTimeout.Start(PauseTimeoutDurationAov);
                        }
                        else
                        {
                            m_pauseTimeout.Start(PauseTimeoutDurationAmbient);
                        }
                    }
                }
                else if ((uiEvent.State == "PLAYING") && (IsPopupShown == false))
                {
                    _InputManager.UpdateBixbyState(VoiceMusicScreenState.MINIPLAYER);
                    m_pauseTimeout.Stop();
                }

                mySource?.ProcessUIEvent(sender, uiEvent);
            }
        }

        /// <summary>
        /// Forwards to the source without the CP check, timer handling or FINISH handling that the
        /// external path applies.
        /// </summary>
        private void ProcessInternalUIEvent(object sender, UIEventArgs uiEvent)
        {
            mySource?.ProcessUIEvent(sender, uiEvent);
        }

        /// <summary>
        /// Lets the source react to the end of spoken feedback. With no source there is nothing
        /// left to do, so the app ends.
        /// </summary>
        private void ProcessNLGDoneEvent(object sender, NLGType nlgType)
        {
            Log.Info("VOICEMUSIC", "SourceMode:" + GetSourceMode().ToString() + "  nlgType:" + nlgType.ToString());

            if (mySource != null)
            {
                mySource.ProcessNLGDoneEvent(nlgType);
            }
            else
            {
                RequestDestroy();
            }
        }

        /// <summary>
        /// An empty event country is treated as the TV's own country. The stored default CP changes
        /// only when the countries match, but the Bixby menu default is always updated for the
        /// event's country. For example, with the TV set to country X, an event for X or an empty
        /// country updates both, while an event for country Y updates only Y's Bixby menu entry.
        /// </summary>
        private void OnDefaultPlayerEvent(object sender, DefaultPlayerEventArgs ea)
        {
            Log.Info("VOICEMUSIC", "SourceMode:" + GetSourceMode().ToString() + "  " + ea?.ToString());

            string myCountry = Settings.GetCountry();
            string eaCountry = ea.Country;
            if (string.IsNullOrEmpty(eaCountry))
            {
                eaCountry = myCountry;
            }
            if (myCountry == eaCountry)
            {
                CpInfoMap.SetDefaultCp(ea.CpId);
            }
            string bixbyServiceName = CpInfoMap.GetByCpId(ea.CpId).GetBixbyServiceName();

            BixbyMenu.SetBixbyMenuDefaultCp(eaCountry, bixbyServiceName);
        }

        /// <summary>
        /// Receives state reports only while the player manager is attached, which means a Bugs
        /// source was created. A pause starts the timer only in AoV mode, so outside AoV a paused
        /// Bugs player never times out through this path.
        /// </summary>
        private void ProcessPlayStateEvent(object sender, Player.PlayerState playerState)
        {
            Log.Info("VOICEMUSIC", "playerState:" + playerState.ToString());
            if (playerState == Player.PlayerState.PAUSED)
            {
                if (m_pauseTimeout.IsRunning() == false)
                {
                    if (TvModeManager.GetTvModeEnum() == TvMode.TvModeEnum.AoV)
                    {
                        m_pauseTimeout.Start(PauseTimeoutDurationAov);
                    }
                }
            }
            else if ((playerState == Player.PlayerState.PLAYING) && (IsPopupShown == false))
            {
                m_pauseTimeout.Stop();
                _InputManager.UpdateBixbyState(VoiceMusicScreenState.MINIPLAYER);
            }
        }

        /// <summary>
        /// Interruption always ends the app. Error ends it in AoV mode and shows the error popup in
        /// every other mode. Other error values are only logged.
        /// </summary>
        private void OnPlayerErrorEvent(object sender, PlayerErrorEventArgs ea)
        {
            Log.Info("VOICEMUSIC", "ea.PlayerError:" + ea.PlayerError.ToString());
            if (ea.PlayerError == PlayerErrorEnum.Interruption)
            {
                Log.Info("VOICEMUSIC", "Resource conflict, just terminate app");
                RequestDestroy();
            }
            else if (ea.PlayerError == PlayerErrorEnum.Error)
            {
                if (TvModeManager.GetTvModeEnum() == TvMode.TvModeEnum.AoV)
                {
                    Log.Info("VOICEMUSIC", "In AoV mode, by player error just terminate");
                    RequestDestroy();
                }
                else
                {
                    ProcessShowPopup(this, PopupUI.PopupTypeEnum.Error);
                }
            }
        }

        /// <summary>
        /// Search results are meaningful only to a source. A result that arrives before any source
        /// exists ends the app.
        /// </summary>
        private void ProcessSearchMusicResult(object sender, SearchMusicResultEventArgs msrEa)
        {
            Log.Info("VOICEMUSIC", "" + msrEa.ToString());

            if (mySource != null)
            {
                mySource.ProcessSearchMusicResult(sender, msrEa);
            }
            else
            {
                RequestDestroy();
            }
        }

        private void OnPreloadAppEvent(object sender, PreloadAppEventArgs eventArgs)
        {
            Log.Info("VOICEMUSIC", "Dbg.AovPreloading:" + Dbg.AovPreloading.ToString() + "  TvModeEnum:" + TvModeManager.GetTvModeEnum().ToString() + "  " + eventArgs?.ToString());
            // For Preload in a preloading TV mode, the default CP's web app is preloaded only if
            // that CP supports it, but bNeedPreloading becomes true either way, so the app stays
            // alive. Outside such a mode, TV mode returns quietly, and other modes end the app
            // unless a source already exists. Unload terminates the default CP's web app; other
            // operations are ignored.
            if (eventArgs.Operation == PreloadAppEventArgs.OperationE.Preload)
            {
                bool bNeedPreloading = false;

                if (PreloadingPlayerApp.IsPreloadingTvMode() == true)
                {
                    CpInfo defaultCp = CpInfoMap.GetDefaultCp();
                    if (PreloadingPlayerApp.IsSupportedPreloading(defaultCp.GetCpId()) == true)
                    {
                        WebApps.PreloadWebAppIfNotLoaded(defaultCp.GetAppId());
                    }
                    bNeedPreloading = true;
                }
                else
                {
                    if (TvModeManager.GetTvModeEnum() == TvMode.TvModeEnum.TV)
                    {
                        Log.Info("VOICEMUSIC", "Wrong mode - just return, not destroy");
                        return;
                    }
                }
                Log.Info("VOICEMUSIC", "mySource==null(" + (mySource == null).ToString() + ")  bNeedPreloading:" + bNeedPreloading.ToString());
                if (mySource == null && bNeedPreloading == false)
                {
                    //nothing toprocess
                    RequestDestroy();
                    return;
                }
            }
            else if (eventArgs.Operation == PreloadAppEventArgs.OperationE.Unload)
            {
                //unload
                WebApps.TerminateWebApp(CpInfoMap.GetDefaultCp().GetAppId());
            }
        }

        /// <summary>
        /// Only passes the visibility flag through to the UI manager. No source state or timer is
        /// changed here.
        /// </summary>
        private void OnUiVisibilityEvent(object sender, UiVisibilityEventArgs eventArgs)
        {
            Log.Info("VOICEMUSIC", "" + eventArgs?.ToString());

            _UIManager.SetUiVisibility(eventArgs.Visible);
        }

        private void HideAllPopup()
        {
            _UIManager.HidePopup();
        }

        /// <summary>
        /// SignIn and Error popups mark a popup as shown, set the Bixby state to NONE, and remove
        /// the input manager's window key handler, so keys do not reach it while the popup is
        /// visible. SoundWallExit changes nothing locally. All three are forwarded to the source;
        /// any other type returns without forwarding.
        /// </summary>
        private void ProcessShowPopup(object sender, PopupUI.PopupTypeEnum popupType)
        {
            Log.Info("VOICEMUSIC", "popupType:" + popupType.ToString());

            if (popupType == PopupUI.PopupTypeEnum.SignIn)
            {
                IsPopupShown = true;
                Window.Instance.KeyEvent -= _InputManager.KeyEvent;
                _InputManager.UpdateBixbyState(VoiceMusicScreenState.NONE);
            }
            else if (popupType == PopupUI.PopupTypeEnum.Error)
            {
                IsPopupShown = true;
                Window.Instance.KeyEvent -= _InputManager.KeyEvent;
                _InputManager.UpdateBixbyState(VoiceMusicScreenState.NONE);
            }
            else if (popupType == PopupUI.PopupTypeEnum.SoundWallExit)
            {
                //nothing to do
            }
            else
            {
                return;
            }
            mySource?.ProcessShowPopup(this, popupType);
        }

        /// <summary>
        /// Before a source exists, an invalid message ends the app. Once a source exists, the
        /// message is only logged and otherwise ignored.
        /// </summary>
        private void ProcessInvalidMessage(object sender, EventArgs e)
        {
            if (mySource == null)
            {
                Log.Error("VOICEMUSIC", "Source not created yet. Process will be terminated");
                RequestDestroy();
            }
            else
            {
                Log.Info("VOICEMUSIC", "Message ignored SourceMode:" + GetSourceMode().ToString());
            }
        }

        // send popup evnet to source
        private void ProcessPopupEvent(object sender, PopupUI.PopupEventArgs e)
        {
            Log.Info("VOICEMUSIC", "" + e?.ToString());

            if (e.PopupType == PopupUI.PopupTypeEnum.SignIn)
            {
                IsPopupShown = false;
                Window.Instance.KeyEvent += _InputManager.KeyEvent;
                _InputManager.UpdateBixbyState(VoiceMusicScreenState.MINIPLAYER);
            }
            else if (e.PopupType == PopupUI.PopupTypeEnum.Error)
            {
                IsPopupShown = false;
                Window.Instance.KeyEvent += _InputManager.KeyEvent;
                _InputManager.UpdateBixbyState(VoiceMusicScreenState.MINIPLAYER);
            }
            else if (e.PopupType == PopupUI.PopupTypeEnum.SoundWallExit)
            {
                //nothing to do
            }
            else
            {
                return;
            }
            mySource?.ProcessPopupEvent(this, e);
        }

        /// <summary>
        /// Ending FullHomeMenu, Ambient or MusicFlex mode ends the app. Ending AoV hides the window
        /// first and then ends the app. The end of any other mode, such as TV, is ignored.
        /// </summary>
        private void OnEndTvModeEvent(object sender, TvMode.TvModeEventArgs ea)
        {
            Log.Info("VOICEMUSIC", "" + ea?.ToString());
            if (ea.TvMode == TvMode.TvModeEnum.FullHomeMenu)
            {
                Log.Info("VOICEMUSIC", "End of FullHome reason to terminate");
                RequestDestroy();
            }
            else if (ea.TvMode == TvMode.TvModeEnum.AoV)
            {
                //end aov event handle as exit reason
                Log.Info("VOICEMUSIC", "End AoV mode event, handle as exit reason");
                UICommon.WindowHide();
                RequestDestroy();
            }
            else if (ea.TvMode == TvMode.TvModeEnum.Ambient)
            {
                RequestDestroy();
            }
            else if (ea.TvMode == TvMode.TvModeEnum.MusicFlex)
            {
                RequestDestroy();
            }
        }

    }


}
