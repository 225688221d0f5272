/*
 * Connects voice music requests to an external web player app through a media controller client.
 * The constructor looks up the CP info, records the current CP id in Settings and starts the
 * McClientAdapter, whose UI, app and search-response events are handled by this class.
 * ProcessInitialEvent launches the web app and sends the search through the client, or
 * ProcessReadyToPlay does so later if launching was deferred. The app runs in the background under
 * the HMP UI mode and in the foreground otherwise. Key, popup, sign-in and controller events
 * mostly end in RequestDestroy, after which Destroy stops the player unless m_bNeedStopPlayer was
 * cleared, then stops the client and resets the CP id.
 */
using System;
using Tizen;
using Tizen.Applications;
using Tizen.Multimedia.Remoting;

namespace VoiceMusic
{
    internal class MelonMusicSource : MusicSource
    {
        #region Member Variables
        /// <summary>
        /// Arms the metadata check in OnMcUiEvent. It stays NotRequested by default,
        /// ProcessInitialEvent sets Requested in HMP mode, and a matching duration moves it to
        /// MetaChecked.
        /// </summary>
        private enum RequestState { NotRequested, Requested, MetaChecked }
        private IAppManager _AppManager;
        private IInputManager _InputManager;
        private UIManager _UIManager;
        /// <summary>
        /// Records whether the "preparing to play" NLG was already requested, so the pending-URI
        /// path in ProcessInitialEvent announces it only the first time.
        /// </summary>
        private PreparingPlay m_preparingPlay = new PreparingPlay();
        /// <summary>
        /// Holds the request state and a deferred action. When UpdateRequestState reports that a
        /// pending request has finished, ProcessInitialEvent returns early.
        /// </summary>
        private SearchRequest m_searchRequest = new SearchRequest();
        private CpInfo m_cpInfo;
        /// <summary>
        /// Set once the login proposal NLG has been requested, so this instance speaks it at most
        /// once.
        /// </summary>
        private bool m_nonLoginNlgAlready;

        private McClientAdapter m_mcClient;
        private MusicEventArgs m_musicEventArgs;
        /// <summary>
        /// Latest player UI event. The PlayBack key toggles playback based on its State, and the
        /// Info key reuses it when it exists.
        /// </summary>
        private UIEventArgs m_uieStored;
        /// <summary>
        /// Cleared on paths that already stopped or handed off the player (PowerOff with
        /// preloading, LiveTV launch, sign-in), so Destroy does not call StopPlayer again.
        /// </summary>
        private bool m_bNeedStopPlayer = true;

        private RequestState m_requestState;
        /// <summary>
        /// Counts the metadata events inspected while m_requestState is Requested; checking stops
        /// after four.
        /// </summary>
        private int m_metaCounter;

        #endregion Member Variables

        #region Constructor
        /// <summary>
        /// The base call fixes the CP id, so GetCpId already returns it here. m_cpInfo must be set
        /// before StartMediaControllerClient, because the client is built from its app id.
        /// </summary>
        public MelonMusicSource(IAppManager appManager, IInputManager inputManager,
            UIManager uiManager) : base(SourceMode.WEBAPP, CPId.CP_ID_MELON)
        {
            CPId cpId = GetCpId();
            Log.Info("VOICEMUSIC", "cpId:" + cpId.ToString());

            _AppManager = appManager;
            _InputManager = inputManager;
            _UIManager = uiManager;
            m_cpInfo = CpInfoMap.GetByCpId(cpId);
            Settings.CurrentCpId = cpId;

            StartMediaControllerClient();
        }
        #endregion Constructor 

        #region Public Functions
        /// <summary>
        /// Teardown order: the optional player stop, then the client stop, then the CP id reset and
        /// the KPI end time. StopPlayer also stops the client, so in that case the later
        /// StopMediaControllerClient call finds m_mcClient null and does nothing.
        /// </summary>
        public override void Destroy()
        {
            Log.Info("VOICEMUSIC", "");

            if (m_bNeedStopPlayer)
            {
                StopPlayer();
            }
            StopMediaControllerClient();
            Settings.CurrentCpId = CPId.CP_ID_UNKNOWN;
            VMKPILogger.setEndTime();
        }

        /// <summary>
        /// Only sends the teardown request; the actual cleanup happens in Destroy.
        /// </summary>
        public override void RequestDestroy()
        {
            Log.Info("VOICEMUSIC", "");
            SendRequestSourceDestroy();
        }
        #endregion Public Functions

        #region Private Functions
        /// <summary>
        /// Handlers are attached before Start so that events raised during start-up reach this
        /// class. Search responses go straight to ProcessSearchMusicResult.
        /// </summary>
        private void StartMediaControllerClient()
        {
            Log.Info("VOICEMUSIC", "");
            m_mcClient = new McClientAdapter(m_cpInfo.GetAppId());
            m_mcClient.McUiEvent += OnMcUiEvent;
            m_mcClient.McAppEvent += OnMcAppEvent;
            m_mcClient.McSearchResponseEvent += ProcessSearchMusicResult;
            m_mcClient.Start();
        }

        /// <summary>
        /// The null check makes repeated calls harmless. Handlers are detached before Stop and
        /// Destroy, and the field is nulled so later callers see that no client exists.
        /// </summary>
        private void StopMediaControllerClient()
        {
            if (m_mcClient != null)
            {
                Log.Info("VOICEMUSIC", "");
                m_mcClient.McUiEvent -= OnMcUiEvent;
                m_mcClient.McAppEvent -= OnMcAppEvent;
                m_mcClient.McSearchResponseEvent -= ProcessSearchMusicResult;

                m_mcClient.Stop();
                m_mcClient.Destroy();
                m_mcClient = null;
            }
        }

        private void TerminatePlayerApp()
        {
            Log.Info("VOICEMUSIC", "");
            _AppManager.TerminateWebApp(m_cpInfo.GetAppId());
        }
        #endregion Private Functions

        #region call from UIManager
        /// <summary>
        /// In preloading TV mode with a CP that supports preloading, the app is kept alive and only
        /// sent a Stop key; otherwise the web app is terminated. The client is stopped afterward,
        /// so the Stop key has to be sent first.
        /// </summary>
        public override void StopPlayer()
        {
            Log.Info("VOICEMUSIC", "");

            if (PreloadingPlayerApp.IsPreloadingTvMode()
            && PreloadingPlayerApp.IsSupportedPreloading(m_cpInfo.GetCpId()))
            {
                m_mcClient?.ProcessKeyEvent(new KeyEventArgs("Stop"));
            }
            else
            {
                TerminatePlayerApp();
            }

            StopMediaControllerClient();
            VMKPILogger.setEndTime();
        }

        #endregion

        #region Receive EventHandler
        /// <summary>
        /// Stop and Home request teardown, Exit is delegated, Info asks HMP to show the player GUI,
        /// PlayBack toggles play and pause, and any other key goes to the player through the
        /// client. Every key is then also passed to the UI manager.
        /// </summary>
        public override void ProcessKeyEvent(object sender, KeyEventArgs s)
        {
            Log.Info("VOICEMUSIC", s?.ToString() ?? "");

            if (s.KeyName == "Stop")
            {
                RequestDestroy();
            }
            else if (s.KeyName == "Exit")
            {
                MusicSourceUtil.HandleExitKey(this);
            }
            else if (s.KeyName == "Home")
            {
                _UIManager.HideMiniPlayer();
                RequestDestroy();
            }
            else if (s.KeyName == "PowerOff")
            {
                UICommon.WindowHide();
                // With preloading, the app that was kept alive is terminated here, and
                // m_bNeedStopPlayer is cleared so Destroy skips StopPlayer.
                if (PreloadingPlayerApp.IsPreloadingTvMode()
                    && PreloadingPlayerApp.IsSupportedPreloading(m_cpInfo.GetCpId()))
                {
                    TerminatePlayerApp();
                    m_bNeedStopPlayer = false;
                }

                TvMode.TvModeEnum tvModeEnum = TvModeManager.GetTvModeEnum();
                Log.Info("VOICEMUSIC", "tvModeEnum:" + tvModeEnum.ToString());
                // In AoV mode the source stays alive after power off; in any other mode it
                // requests teardown.
                if (tvModeEnum != TvMode.TvModeEnum.AoV)
                {
                    RequestDestroy();
                }
            }
            else if (s.KeyName == "Info")
            {
                // Reuses the last stored player state when there is one, so the GUI shows it. The
                // CP fields are overwritten each time.
                if (m_uieStored == null)
                {
                    m_uieStored = new UIEventArgs();
                }
                m_uieStored.RequestType = UIEventArgs.EventType.SHOW;
                m_uieStored.RequestID = GetCpId().ToString();
                m_uieStored.CP = GetCpId();
                var jarg = McClientAdapter.PrepareJson(m_uieStored, GetCpId(), "player_gui_show");
                _InputManager.AppControlEvent(jarg);
            }
            else if (s.KeyName == "PlayBack")
            {
                // Example: a stored State of "PAUSED" sends Play and "PLAYING" sends Pause. Any
                // other state, or no stored event at all, sends nothing.
                if (m_uieStored != null)
                {
                    if (m_uieStored.State == "PAUSED")
                    {
                        m_mcClient.ProcessKeyEvent(new KeyEventArgs("Play"));
                    }
                    else if (m_uieStored.State == "PLAYING")
                    {
                        m_mcClient.ProcessKeyEvent(new KeyEventArgs("Pause"));
                    }
                }
            }
            else
            {
                m_mcClient.ProcessKeyEvent(s);
            }
            _UIManager?.ProcessKeyEvent(sender, s);
        }

        public override void ProcessAppExitEvent(object sender, EventArgs ea)
        {
            Log.Info("VOICEMUSIC", "");
            RequestDestroy();
        }

        /// <summary>
        /// Performs the launch that was deferred when ProcessInitialEvent received ReadyToPlay
        /// false, using the args stored at that time. For a pending URI-supported request it only
        /// speaks the preparing NLG and leaves the launch to the pending action; otherwise it
        /// launches in the background and searches at once.
        /// </summary>
        public override void ProcessReadyToPlay(object sender, EventArgs ea)
        {
            Log.Info("VOICEMUSIC", "");

            if (_AppManager.IsAppInstalled(GetCpId()))
            {
                if (m_musicEventArgs.RequestStateFlag == MusicEventArgs.RequestStateEnum.PendingUriSupported)
                {
                    m_preparingPlay.AlreadyRequested();
                    RequestNlg(NLGType.PREPARING_TO_PLAY);
                    m_searchRequest.SetPendingAction(() =>
                    {
                        Log.Info("VOICEMUSIC", "Pending action");
                        RequestNlg(NLGType.OK);
                        _AppManager.LaunchWebApp(m_musicEventArgs, AppLaunchMode.Background);
                        m_mcClient.Search(m_musicEventArgs);
                    });
                }
                else
                {
					Log.Info("VOICEMUSIC", "");
                    RequestNlg(NLGType.OK);
                    _AppManager.LaunchWebApp(m_musicEventArgs, AppLaunchMode.Background);
                    m_mcClient.Search(m_musicEventArgs);
                }
            }
            else
            {
                MusicSourceUtil.HandleCpAppNonInstalled(this, m_searchRequest, _AppManager);
            }
        }

        public override void ProcessInitialEvent(object sender, MusicEventArgs musicEa, bool ReadyToPlay)
        {
            Log.Info("VOICEMUSIC", musicEa?.ToString() + "  ReadyToPlay:" + ReadyToPlay.ToString());

            // A true result means this event completes an earlier pending request, so its stored
            // action takes over and nothing more is done here.
            if (m_searchRequest.UpdateRequestState(musicEa.RequestStateFlag) == true)
            {
                Log.Info("VOICEMUSIC", "Finished, Pending case");
                return;
            }

            if (Settings.IsThisModeForHmpUi())   //HMP Mode 
            {
                Log.Info("VOICEMUSIC", "Ambient Mode launch VM player");
                VMKPILogger.setCP(GetCpId());
                VMKPILogger.setMDE(false);
                VMKPILogger.setStartTime();

                // Arms the metadata check in OnMcUiEvent for this request, with the count reset to
                // zero.
                m_requestState = RequestState.Requested;
                m_metaCounter = 0;

                if (ReadyToPlay)
                {
                    if (_AppManager.IsAppInstalled(GetCpId()))
                    {
                        Log.Info("VOICEMUSIC", "m_preparingPlay.IsFirstTime:" + m_preparingPlay.IsFirstTime().ToString());
                        // The deferred path is taken only for the first pending request; later
                        // requests launch immediately.
                        if (musicEa.RequestStateFlag == MusicEventArgs.RequestStateEnum.PendingUriSupported
                        && m_preparingPlay.IsFirstTime())
                        {
                            m_preparingPlay.AlreadyRequested();
                            RequestNlg(NLGType.PREPARING_TO_PLAY);
                            m_searchRequest.SetPendingAction(() =>
                            {
                                Log.Info("VOICEMUSIC", "Pending action");
                                RequestNlg(NLGType.OK);
                                _AppManager.LaunchWebApp(musicEa, AppLaunchMode.Background);
                                // Assigned inside the action so that the stored args match the
                                // launch that actually happens.
                                m_musicEventArgs = musicEa;
                                m_mcClient.Search(m_musicEventArgs);
                            });
                        }
                        else
                        {
							Log.Info("VOICEMUSIC", "");
                            RequestNlg(NLGType.OK);
                            _AppManager.LaunchWebApp(musicEa, AppLaunchMode.Background);
                            m_musicEventArgs = musicEa;
                            m_mcClient.Search(m_musicEventArgs);
                        }
                    }
                    else
                    {
                        MusicSourceUtil.HandleCpAppNonInstalled(this, m_searchRequest, _AppManager);
                    }
                }
                else
                {
                    // The player is not ready yet, so the args are kept for ProcessReadyToPlay.
                    m_musicEventArgs = musicEa;
                }
            }
            else    //LiveTV Mode => < From VM 3.0, support new 3rd party App Mode
            {
                VMKPILogger.setCP(GetCpId());
                VMKPILogger.setMDE(false);
                VMKPILogger.setStartTime();
                MusicSourceUtil.PrepareTvForFullAppFromAmbient();
                Log.Info("VOICEMUSIC", "LiveTV Mode launch 3rd party App");

                // The foreground app owns playback from here on, so Destroy must not stop it. The
                // metadata check is not armed on this path.
                m_bNeedStopPlayer = false;

                if (_AppManager.IsAppInstalled(GetCpId()))
                {
                    RequestNlg(NLGType.OK);
                    _AppManager.LaunchWebApp(musicEa, AppLaunchMode.Foreground);
                    m_musicEventArgs = musicEa;
                    m_mcClient.Search(m_musicEventArgs);
                }
                else
                {
                    MusicSourceUtil.HandleCpAppNonInstalled(this, m_searchRequest, _AppManager);
                }
            }
            Log.Info("VOICEMUSIC", "Finished");
        }

        /// <summary>
        /// Updates the playing state for every event, but forwards the event to the UI manager only
        /// in HMP mode.
        /// </summary>
        public override void ProcessUIEvent(object sender, UIEventArgs uiEvent)
        {
            Log.Info("VOICEMUSIC", "");
            MusicSourceUtil.UpdatePlayingState(uiEvent);
            if ( Settings.IsThisModeForHmpUi() )
            {
                _UIManager.ProcessEvent(uiEvent);
            }
        }

        public override void ProcessStopMusicPlayer(object sender, EventArgs e)
        {
            Log.Info("VOICEMUSIC", "");
            _UIManager.ShowErrorPopup();
        }

        /// <summary>
        /// In HMP mode, a CP error or an empty result speaks its own NLG and tears down, while OK
        /// or any other result speaks OK and keeps playing. In LiveTV mode the source speaks OK and
        /// tears down whatever the result.
        /// </summary>
        public override void ProcessSearchMusicResult(object sender, SearchMusicResultEventArgs msrEa)
        {
            Log.Info("VOICEMUSIC", msrEa?.ToString() ?? "");
            if ( Settings.IsThisModeForHmpUi() )  //Since VM 3.5, only Ambient MODE
            {
                switch (msrEa.CpResponseResult)
                {
                    case CPReponseResult.CP_RESPONSE_CP_ERROR:
                        RequestNlg(NLGType.SERVER_ERROR);
                        RequestDestroy();
                        break;

                    case CPReponseResult.CP_RESPONSE_NO_SEARCH_RESULT:
                        RequestNlg(NLGType.SEARCH_PARAM);
                        RequestDestroy();
                        break;

                    case CPReponseResult.CP_RESPONSE_OK:
                    default:
                        RequestNlg(NLGType.OK);
                        break;
                }
            }
            else    //LiveTV Mode
            {
                RequestNlg(NLGType.OK);
                RequestDestroy();
            }
        }

        /// <summary>
        /// Hides the window and stops the player first, then clears m_bNeedStopPlayer so Destroy
        /// does not repeat the stop. An installed app opens its login page; otherwise the install
        /// page opens if the country is supported, and NOT_SUPPORTED is spoken if it is not. AoV
        /// mode speaks OK instead of the specific message. Every path ends in RequestDestroy.
        /// </summary>
        public override void ProcessSigninEvent(object sender, SigninEventArgs e)
        {
            Log.Info("VOICEMUSIC", e?.ToString() ?? "");

            UICommon.WindowHide();
            StopPlayer();
            m_bNeedStopPlayer = false;

            if (_AppManager.IsAppInstalled(GetCpId()))
            {
                TvMode.TvModeEnum tvModeEnum = MusicSourceUtil.GetTvModeEnum();
                if (tvModeEnum == TvMode.TvModeEnum.AoV)
                {
                    RequestNlg(NLGType.OK);
                }
                else
                {
                    RequestNlg(NLGType.ALREADY_INSTALLED);
                }
                MusicSourceUtil.PrepareTvForFullApp(tvModeEnum, false);
                _AppManager.LaunchAppLoginPage(GetCpId());
            }
            else
            {
                Log.Error("VOICEMUSIC", "App Not Installed");
                string country = Settings.GetSmartHubCountry();
                Log.Info("VOICEMUSIC", "SmartHubCountry:" + country);
                if (m_cpInfo.SupportedCountries.MatchedWith(country))
                {
                    TvMode.TvModeEnum tvModeEnum = MusicSourceUtil.GetTvModeEnum();
                    if (tvModeEnum == TvMode.TvModeEnum.AoV)
                    {
                        RequestNlg(NLGType.OK);
                    }
                    else
                    {
                        RequestNlg(NLGType.NEED_INSTALL);
                    }
                    MusicSourceUtil.PrepareTvForFullApp(tvModeEnum, false);
                    _AppManager.LaunchAppsInstallPage(GetCpId());
                }
                else
                {
                    RequestNlg(NLGType.NOT_SUPPORTED);
                }
            }
            RequestDestroy();
        }
        #endregion Receive EventHandler

        #region Send InputManager Event
        /// <summary>
        /// Arguments are built by the base PrepareNlgArgs and sent through the input manager.
        /// </summary>
        public override void RequestNlg(NLGType nlgType)
        {
            _InputManager.RequestNlg(PrepareNlgArgs(nlgType));
        }
        #endregion Send InputManager Event

        #region Send UIManager event
        /// <summary>
        /// Only the Error and SignIn popup types show anything; any other type is ignored.
        /// </summary>
        public override void ProcessShowPopup(object sender, PopupUI.PopupTypeEnum popupType)
        {
            Log.Info("VOICEMUSIC", "popupType:" + popupType.ToString());
            //create and show popup
            if (popupType.Equals(PopupUI.PopupTypeEnum.Error))
            {
                _UIManager.ShowErrorPopup();
            }
            else if (popupType.Equals(PopupUI.PopupTypeEnum.SignIn))
            {
                _UIManager.ShowSignInPopup();
            }
        }

        /// <summary>
        /// Every popup event, whatever the user chose, ends in teardown.
        /// </summary>
        public override void ProcessPopupEvent(object sender, PopupUI.PopupEventArgs popupEvent)
        {
            Log.Info("VOICEMUSIC", popupEvent?.ToString() ?? "");

            // close all popups
            RequestDestroy();
        }
        #endregion Send EventHandler

        #region Mc Event
        private void OnMcUiEvent(object sender, McClientAdapter.McUiEventArgs mcUiEa)
        {
            Log.Info("VOICEMUSIC", "bMetaData:" + mcUiEa.bMetaData.ToString());

            if (mcUiEa.bMetaData == true)
            {
                Log.Info("VOICEMUSIC", "m_requestState:" + m_requestState.ToString() + "  m_metaCounter:" + m_metaCounter.ToString());
                // Example: while the state is Requested, the first four metadata events are
                // counted. If one of them reports a Duration of exactly 60000, the state becomes
                // MetaChecked and the login proposal is requested once. After a match, or after
                // four events without one, no further checks run until ProcessInitialEvent arms
                // the check again.
                if (m_requestState == RequestState.Requested && m_metaCounter < 4)
                {
                    m_metaCounter++;
                    if (mcUiEa.uiEventArgs.Duration.HasValue)
                    {
                        if (mcUiEa.uiEventArgs.Duration.Value == 60000)
                        {
                            m_requestState = RequestState.MetaChecked;
                            Log.Info("VOICEMUSIC", "m_nonLoginNlgAlready:" + m_nonLoginNlgAlready.ToString());
                            if (m_nonLoginNlgAlready == false)
                            {
                                m_nonLoginNlgAlready = true;
                                RequestNlg(NLGType.PROPOSE_LOGIN_BECAUSE_1_MIN_CONTENT);
                            }
                        }
                    }
                }
            }

            // The event is stored before its CP fields are set, but it is the same object, so
            // m_uieStored also gets the CP and RequestID. The event's cmd selects the JSON command
            // sent to HMP.
            m_uieStored = mcUiEa.uiEventArgs;
            mcUiEa.uiEventArgs.CP = GetCpId();
            mcUiEa.uiEventArgs.RequestID = GetCpId().ToString();
            var jarg = McClientAdapter.PrepareJson(mcUiEa.uiEventArgs, GetCpId(), mcUiEa.cmd);
            _InputManager.AppControlEvent(jarg);	// send to HMP
        }

        /// <summary>
        /// ModeFinish and ServerDisconnected request teardown, ErrorSignIn only logs a warning, and
        /// any other type is ignored.
        /// </summary>
        private void OnMcAppEvent(object sender, McClientAdapter.McAppEventArgs mcAppEa)
        {
            Log.Info("VOICEMUSIC", "");

            if (mcAppEa.AppEventType == McClientAdapter.McAppEventArgs.AppEventTypeE.ModeFinish)
            {
                RequestDestroy();
            }
            else if (mcAppEa.AppEventType == McClientAdapter.McAppEventArgs.AppEventTypeE.ErrorSignIn)
            {
                Log.Warn("VOICEMUSIC", "Scenario not yet clarifyed!");
            }
            else if (mcAppEa.AppEventType == McClientAdapter.McAppEventArgs.AppEventTypeE.ServerDisconnected)
            {
                Log.Info("VOICEMUSIC", "Terminating by MC server stop");
                RequestDestroy();
            }
        }
        #endregion Mc Event
    }
}
