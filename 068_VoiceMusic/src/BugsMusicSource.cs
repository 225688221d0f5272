/*
 * Connects the voice-music pipeline for one content provider (CP). It relays events in both
 * directions between the CP manager and the player manager. Player requests for searches, item
 * details, station tracks and more IDs go to the CP manager. CP lists and item details go back to
 * the player. An initial voice request either prepares local playback when the HMP UI mode is
 * active or hands off to the provider's own app. Spoken feedback goes out through RequestNlg. The
 * constructor subscribes to both managers, and Destroy unsubscribes, stops playback if still
 * needed and logs the CP out.
 */
using System;

using Tizen.Multimedia;
using Tizen.TV.DownloadableApplications;

using Tizen.Uix.VoiceControl;
using Tizen.TV.NUI;
using Tizen.TV.Application.Window;
using Tizen.Applications;
using VoiceMusic.Player;

namespace VoiceMusic
{
    class BugsMusicSource : MusicSource
    {
        /// <summary>
        /// Collaborators are injected once by the constructor and never reassigned afterwards.
        /// </summary>
        IAppManager _AppManager;
        IInputManager _InputManager;
        ICPManager _CPManager;
        IMusicPlayerManager _PlayerManager;
        UIManager _UIManager;

        /// <summary>
        /// Becomes "not first time" after AlreadyRequested, so a second pending-URI request in this
        /// instance skips the PREPARING_TO_PLAY prompt and prepares the player directly.
        /// </summary>
        private PreparingPlay m_preparingPlay = new PreparingPlay();
        /// <summary>
        /// Holds the request state and the deferred pending action. UpdateRequestState returning
        /// true makes ProcessInitialEvent stop early.
        /// </summary>
        private SearchRequest m_searchRequest = new SearchRequest();
        /// <summary>
        /// Set only when ProcessInitialEvent runs in HMP UI mode with ReadyToPlay false.
        /// ProcessReadyToPlay later reads it to prepare the player.
        /// </summary>
        private MusicEventArgs m_musicEventArgs;
        private CpInfo m_cpInfo;
        /// <summary>
        /// Ensures the login-proposal prompt in OnCpEvent is spoken at most once per source
        /// instance.
        /// </summary>
        private bool m_nonLoginNlgAlready = false;
        /// <summary>
        /// Cleared after StopPlayer has already run on the app-launch and sign-in paths, so that
        /// Destroy does not send a second Stop.
        /// </summary>
        private bool m_bNeedStopPlayer = true;

        /// <summary>
        /// The CP id used for the CP info lookup, Settings and SelectCP is read back through
        /// GetCpId rather than taken from the base-constructor argument.
        /// </summary>
        public BugsMusicSource(IAppManager appManager, IInputManager inputManager, ICPManager cpManager, IMusicPlayerManager playerManager, UIManager uiManager) : base(SourceMode.NATIVE, CPId.CP_ID_BUGS)
        {
            CPId cpId = GetCpId();
            Tizen.Log.Info("VOICEMUSIC", "cpId:" + cpId);

            _AppManager = appManager;
            _InputManager = inputManager;
            _CPManager = cpManager;
            _PlayerManager = playerManager;
            _UIManager = uiManager;

            // CP info is looked up once here. The sign-in flow later checks SupportedCountries on
            // it.
            m_cpInfo = CpInfoMap.GetByCpId(cpId);
            Settings.CurrentCpId = cpId;

            // Handlers are subscribed before SelectCP, so they are already attached when the CP is
            // selected.
            AttachCpManager();
            AttachPlayerManager();

            _CPManager.SelectCP(cpId);
        }

        /// <summary>
        /// Teardown order is to stop playback, detach from both managers, log the CP out, then
        /// reset the global CP id to unknown.
        /// </summary>
        public override void Destroy()
        {
            Tizen.Log.Info("VOICEMUSIC", "");

            if(m_bNeedStopPlayer)
            {
                StopPlayer();
            }
            DetachCpManager();
            DetachPlayerManager();

            _CPManager.Logout();
            Settings.CurrentCpId = CPId.CP_ID_UNKNOWN;
            VMKPILogger.setEndTime();
        }

        /// <summary>
        /// Does not tear down directly; it asks for destruction through the base class, which keeps
        /// Destroy as the single cleanup point.
        /// </summary>
        public override void RequestDestroy()
        {
            Tizen.Log.Info("VOICEMUSIC", "");
            SendRequestSourceDestroy();
        }

        private void AttachCpManager()
        {
            _CPManager.RequestMediaItemListEvent += new EventHandler<MediaIDListEventArgs>(ProcessMediaItemListEvent);
            _CPManager.RequestMediaItemListAppendEvent += new EventHandler<MediaIDListEventArgs>(ProcessMediaItemListAppendEvent);
            _CPManager.RequestMediaItemInformationEvent += new EventHandler<MediaInformationEventArgs>(ProcessMediaItemInformationEvent);
            _CPManager.RequestSigninEvent += new EventHandler<SigninEventArgs>(ProcessSigninEvent);
            _CPManager.CpEvent += new EventHandler<CpEventArgs>(OnCpEvent);
        }

        /// <summary>
        /// Removing with a freshly created delegate works because delegate equality compares target
        /// and method. This list must mirror AttachCpManager, or the CP manager keeps calling into
        /// a destroyed source.
        /// </summary>
        private void DetachCpManager()
        {
            _CPManager.RequestMediaItemListEvent -= new EventHandler<MediaIDListEventArgs>(ProcessMediaItemListEvent);
            _CPManager.RequestMediaItemListAppendEvent -= new EventHandler<MediaIDListEventArgs>(ProcessMediaItemListAppendEvent);
            _CPManager.RequestMediaItemInformationEvent -= new EventHandler<MediaInformationEventArgs>(ProcessMediaItemInformationEvent);
            _CPManager.RequestSigninEvent -= new EventHandler<SigninEventArgs>(ProcessSigninEvent);
            _CPManager.CpEvent -= new EventHandler<CpEventArgs>(OnCpEvent);
        }

        private void AttachPlayerManager()
        {
            Tizen.Log.Debug("VOICEMUSIC", "" );
            _PlayerManager.requestSearch += new EventHandler<MusicEventArgs>(ProcessSearchEvent);
            _PlayerManager.notifyPlayTime += new EventHandler<PlayerStateEventArgs>(ProcessPlayTimeEvent);
            _PlayerManager.notifyPlayerState += new EventHandler<VoiceMusic.Player.PlayerState>(ProcessPlayStateEvent);
            _PlayerManager.requestUpdateUI += new EventHandler<UIEventArgs>(ProcessUIEvent);
            _PlayerManager.requestMediaItemInformation += new EventHandler<MediaIDEventArgs>(ProcessMediaIDEvent);
            _PlayerManager.requestStationInformation += new EventHandler(ProcessStationEvent);
            _PlayerManager.requestPreviousSongStationInformation += new EventHandler(ProcessPreviousSongStationEvent);
            _PlayerManager.requestAppendMediaID += new EventHandler(ProcessAppendMediaIDEvent);
            _PlayerManager.notifySearchMusicResult += new EventHandler<SearchMusicResultEventArgs>(ProcessSearchMusicResult);
            _PlayerManager.notifyStopMusicPlayer += new EventHandler(ProcessStopMusicPlayer);
        }

        /// <summary>
        /// Must stay in step with AttachPlayerManager for the same reason as DetachCpManager.
        /// </summary>
        private void DetachPlayerManager()
        {
            Tizen.Log.Debug("VOICEMUSIC", "" );
            _PlayerManager.requestSearch -= new EventHandler<MusicEventArgs>(ProcessSearchEvent);
            _PlayerManager.notifyPlayTime -= new EventHandler<PlayerStateEventArgs>(ProcessPlayTimeEvent);
            _PlayerManager.notifyPlayerState -= new EventHandler<VoiceMusic.Player.PlayerState>(ProcessPlayStateEvent);
            _PlayerManager.requestUpdateUI -= new EventHandler<UIEventArgs>(ProcessUIEvent);
            _PlayerManager.requestMediaItemInformation -= new EventHandler<MediaIDEventArgs>(ProcessMediaIDEvent);
            _PlayerManager.requestStationInformation -= new EventHandler(ProcessStationEvent);
            _PlayerManager.requestPreviousSongStationInformation -= new EventHandler(ProcessPreviousSongStationEvent);
            _PlayerManager.requestAppendMediaID -= new EventHandler(ProcessAppendMediaIDEvent);
            _PlayerManager.notifySearchMusicResult -= new EventHandler<SearchMusicResultEventArgs>(ProcessSearchMusicResult);
            _PlayerManager.notifyStopMusicPlayer -= new EventHandler(ProcessStopMusicPlayer);
        }

        /// <summary>
        /// Playback is stopped by sending a synthetic "Stop" key to the player manager, the same
        /// path remote keys take.
        /// </summary>
        public override void StopPlayer()
        {
            Tizen.Log.Info("VOICEMUSIC", "");
            _PlayerManager.SetKeyEvent(new KeyEventArgs("Stop"));
            VMKPILogger.setEndTime();
        }

        /// <summary>
        /// Stop, Exit and PowerOff are handled here and not forwarded to the player. Every other
        /// key goes to the player. The UI manager then sees every key, whichever branch ran.
        /// </summary>
        public override void ProcessKeyEvent(object sender, KeyEventArgs s)
        {
            Tizen.Log.Info("VOICEMUSIC", s?.ToString() ?? "");
            if (s.KeyName == "Stop" )
            {
                RequestDestroy();
            }
            else if(s.KeyName =="Exit")
            {
                MusicSourceUtil.HandleExitKey(this);
            }
            else if (s.KeyName == "PowerOff" )
            {
                UICommon.WindowHide();
                TvMode.TvModeEnum tvmodeEnum = TvModeManager.GetTvModeEnum();
                Tizen.Log.Info("VOICEMUSIC", "tvModeEnum:" + tvmodeEnum);
                // In AoV mode the window is hidden but the source is kept alive. In every other
                // mode, power-off destroys it.
                if (tvmodeEnum != TvMode.TvModeEnum.AoV) 
                {
                    RequestDestroy();
                }
            }
            else
            {
                _PlayerManager.SetKeyEvent(s);
            }

            _UIManager?.ProcessKeyEvent(sender, s);
        }

        public override void ProcessAppExitEvent(object sender, EventArgs ea)
        {
            Tizen.Log.Info("VOICEMUSIC", "");
            RequestDestroy();
        }

        /// <summary>
        /// Completes a start that ProcessInitialEvent deferred, using the arguments saved in
        /// m_musicEventArgs.
        /// </summary>
        public override void ProcessReadyToPlay(object sender, EventArgs ea)
        {
            Tizen.Log.Info("VOICEMUSIC", "");
            // For a pending-URI request, the player is not prepared yet. The prompt is spoken, and
            // the OK prompt plus PreparePlayer are stored as the pending action on
            // m_searchRequest.
            if ( m_musicEventArgs.RequestStateFlag == MusicEventArgs.RequestStateEnum.PendingUriSupported)
            {
                m_preparingPlay.AlreadyRequested();
                RequestNlg(NLGType.PREPARING_TO_PLAY);
                m_searchRequest.SetPendingAction( () => { 
                    Tizen.Log.Info("VOICEMUSIC", "Pending action");
                    RequestNlg(NLGType.OK);
                    _PlayerManager.PreparePlayer(m_musicEventArgs);
                });
            }
            else
            {
                RequestNlg(NLGType.OK);
                _PlayerManager.PreparePlayer(m_musicEventArgs);
            }
        }

        /// <summary>
        /// Entry point for a new voice request. HMP UI mode plays locally; any other mode stops
        /// local playback and launches, or offers to install, the provider app.
        /// </summary>
        public override void ProcessInitialEvent(object sender, MusicEventArgs musicEa, bool ReadyToPlay)
        {
            Tizen.Log.Info("VOICEMUSIC", musicEa?.ToString() + "  ReadyToPlay:" + ReadyToPlay);

            // When this returns true the request counts as finished by a pending update, and
            // nothing else in this method runs.
            if (m_searchRequest.UpdateRequestState(musicEa.RequestStateFlag))
            {
                Tizen.Log.Info("VOICEMUSIC", "Finished, Pending case");
                return;
            }

            if (Settings.IsThisModeForHmpUi())
            {
                Tizen.Log.Info("VOICEMUSIC", "");
                VMKPILogger.setStartTime();
                VMKPILogger.setCP(GetCpId());
                VMKPILogger.setMDE(false);

                if(ReadyToPlay) {
                    Tizen.Log.Info("VOICEMUSIC", "m_preparingPlay.IsFirstTime:" + m_preparingPlay.IsFirstTime());
                    // Only the first pending-URI request in this instance defers preparation. For
                    // example, a second pending-URI request falls to the else branch and prepares
                    // at once.
                    if ( musicEa.RequestStateFlag == MusicEventArgs.RequestStateEnum.PendingUriSupported && m_preparingPlay.IsFirstTime() )
                    {
                        m_preparingPlay.AlreadyRequested();
                        RequestNlg(NLGType.PREPARING_TO_PLAY);
                        m_searchRequest.SetPendingAction(() => { 
                            Tizen.Log.Info("VOICEMUSIC", "Pending action");
                            RequestNlg(NLGType.OK);
                            _PlayerManager.PreparePlayer(musicEa);
                        }); 
                    }
                    else
                    {
                        Tizen.Log.Info("VOICEMUSIC", "");
                        RequestNlg(NLGType.OK);
                        _PlayerManager.PreparePlayer(musicEa);
                    }
                }else{
                    // Not ready yet, so the arguments are kept until ProcessReadyToPlay arrives.
                    m_musicEventArgs = musicEa;
                }
            }
            else
            {
                VMKPILogger.setStartTime();
                VMKPILogger.setMDE(false);
                VMKPILogger.setCP(GetCpId());
                Tizen.Log.Info("VOICEMUSIC", "LiveTV Mode launch 3rd party App");
                // Local playback is stopped before the handoff, and the flag stops Destroy from
                // stopping it again.
                StopPlayer();
                m_bNeedStopPlayer = false;
                // If the app is installed, the request is passed to it and this source asks to be
                // destroyed. Otherwise the not-installed handling is delegated with the shared
                // search request.
                if (_AppManager.IsAppInstalled(GetCpId()))
                {
                    RequestNlg(NLGType.OK);    
                    _AppManager.LaunchApp(musicEa);
                    RequestDestroy();
                }
                else
                {
                    MusicSourceUtil.HandleCpAppNonInstalled(this, m_searchRequest, _AppManager);
                }
            }
        }

        /// <summary>
        /// The playing state is always updated. Events reach the UI manager only in HMP UI mode or
        /// when the TV is in FullHomeMenu mode.
        /// </summary>
        public override void ProcessUIEvent(object sender, UIEventArgs uiEvent)
        {
            Tizen.Log.Info("VOICEMUSIC", "");
            MusicSourceUtil.UpdatePlayingState(uiEvent);
            if (Settings.IsThisModeForHmpUi() || TvModeManager.GetTvModeEnum() == TvMode.TvModeEnum.FullHomeMenu)
            {
                _UIManager.ProcessEvent(uiEvent);
            }
        }

        /// <summary>
        /// This and the following Process handlers are plain relays. Player-manager requests go to
        /// the CP manager, and CP-manager results go to the player manager, with no state kept
        /// here.
        /// </summary>
        public void ProcessSearchEvent(object sender, MusicEventArgs s)
        {
            Tizen.Log.Info("VOICEMUSIC", "");
            _CPManager.Search(s);
        }

        public void  ProcessPlayTimeEvent(object sender, PlayerStateEventArgs s)
        {
            Tizen.Log.Info("VOICEMUSIC", "");
            _CPManager.SetPlayState(s);
        }

        /// <summary>
        /// Player state changes are only logged. No action is taken on them.
        /// </summary>
        public void ProcessPlayStateEvent(object sender, VoiceMusic.Player.PlayerState playerState)
        {
            Tizen.Log.Info("VOICEMUSIC", "playerState:" + playerState);
        }

        public void ProcessMediaItemListEvent(object sender, MediaIDListEventArgs mediaIdListEa)
        {
            Tizen.Log.Info("VOICEMUSIC", mediaIdListEa?.ToString() ?? "");
            _PlayerManager.SetMediaItemList(mediaIdListEa);
        }

        public void ProcessMediaItemListAppendEvent(object sender, MediaIDListEventArgs mediaIdListEa)
        {
            Tizen.Log.Info("VOICEMUSIC", mediaIdListEa?.ToString() ?? "");
            _PlayerManager.AppendMediaItemList(mediaIdListEa);
        }

        public void ProcessMediaIDEvent(object sender, MediaIDEventArgs e)
        {
            Tizen.Log.Info("VOICEMUSIC", "");
            _CPManager.GetItemInformation(e);
        }

        public void ProcessStationEvent(object sender, EventArgs e)
        {
            Tizen.Log.Info("VOICEMUSIC", "");
            _CPManager.GetNextTrackInfoForStation();
        }

        public void ProcessPreviousSongStationEvent(object sender, EventArgs e)
        {
            Tizen.Log.Info("VOICEMUSIC", "");
            _CPManager.GetPreviousTrackInfoForStation();
        }

        public void ProcessMediaItemInformationEvent(object sender, MediaInformationEventArgs e)
        {
            Tizen.Log.Info("VOICEMUSIC", "");
            _PlayerManager.SetMediaItemInformation(e);
        }

        public void ProcessAppendMediaIDEvent(object sender, EventArgs e)
        {
            Tizen.Log.Info("VOICEMUSIC", "");
            _CPManager.GetMoreMediaID();
        }

        /// <summary>
        /// The player asking to stop ends the whole source, not just playback.
        /// </summary>
        public override void ProcessStopMusicPlayer(object sender, EventArgs e)
        {
            Tizen.Log.Info("VOICEMUSIC", "");
            RequestDestroy();
        }

        /// <summary>
        /// Maps the CP result to a spoken response. CP errors and a missing content URI share the
        /// server-error prompt.
        /// </summary>
        public override void ProcessSearchMusicResult(object sender, SearchMusicResultEventArgs msrEa)
        {
            Tizen.Log.Info("VOICEMUSIC", msrEa?.ToString() ?? "");
            switch (msrEa.CpResponseResult)
            {
                case CPReponseResult.CP_RESPONSE_CP_ERROR:
                case CPReponseResult.CP_RESPONSE_NO_CONTENT_URI:
                    RequestNlg(NLGType.SERVER_ERROR);
                    break;
                case CPReponseResult.CP_RESPONSE_ADULT_NO_LOGIN:
                    RequestNlg(NLGType.ADULT_LOGOUT);
                    break;
                case CPReponseResult.CP_RESPONSE_ADULT_CONTENT:
                    RequestNlg(NLGType.ADULT_NEED_AUTH);
                    break;
                case CPReponseResult.CP_RESPONSE_NO_SEARCH_RESULT:
                    RequestNlg(NLGType.SEARCH_PARAM);
                    break;
                // A missing login still gets the plain OK prompt, the same as success.
                case CPReponseResult.CP_RESPONSE_NO_LOGIN:
                    RequestNlg(NLGType.OK);
                    break;
                // Running out of playable data, and any unlisted result, produces no prompt.
                case CPReponseResult.CP_RESPONSE_NO_MORE_PLAYABLE_DATA:
                    break;
                case CPReponseResult.CP_RESPONSE_OK:
                    RequestNlg(NLGType.OK);
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// A sign-in requested while in HMP UI mode but not forced only speaks a prompt and
        /// returns, leaving the source alive. Every other path hands off to the provider app and
        /// then destroys this source.
        /// </summary>
        public override void ProcessSigninEvent(object sender, SigninEventArgs e)
        {
            Tizen.Log.Info("VOICEMUSIC", e?.ToString() ?? "");

            if ( (!e.ForcedSignin) && Settings.IsThisModeForHmpUi())
            {
                RequestNlg(NLGType.ALREADY_INSTALLED);
                return;
            }

            // The window is hidden and playback stopped before handing off, and the flag keeps
            // Destroy from stopping it again.
            UICommon.WindowHide();
            StopPlayer();
            m_bNeedStopPlayer = false;
            if (_AppManager.IsAppInstalled(GetCpId()))
            {
                TvMode.TvModeEnum tvmodeEnum = MusicSourceUtil.GetTvModeEnum();
                // In AoV mode the generic OK prompt replaces the specific message. The TV is
                // prepared for a full app in both cases.
                if (tvmodeEnum == TvMode.TvModeEnum.AoV)
                {
                    RequestNlg(NLGType.OK);
                }
                else
                {
                    RequestNlg(NLGType.ALREADY_INSTALLED);
                }
                MusicSourceUtil.PrepareTvForFullApp(tvmodeEnum);
                _AppManager.LaunchAppLoginPage(GetCpId());
            }
            else
            {
                Tizen.Log.Error("VOICEMUSIC", "App Not Installed");
                string country = Settings.GetSmartHubCountry();
                // The install page is offered only when the Smart Hub country is in the provider's
                // supported list. Otherwise the not-supported prompt is spoken and nothing is
                // launched.
                if ( m_cpInfo.SupportedCountries.MatchedWith(country) )
                {
                    TvMode.TvModeEnum tvmodeEnum = MusicSourceUtil.GetTvModeEnum();
                    if (tvmodeEnum == TvMode.TvModeEnum.AoV)
                    {
                        RequestNlg(NLGType.OK);
                    }
                    else
                    {
                        RequestNlg(NLGType.NEED_INSTALL);
                    }
                    MusicSourceUtil.PrepareTvForFullApp(tvmodeEnum);
                    _AppManager.LaunchAppsInstallPage(GetCpId());
                }
                else
                {
                    RequestNlg(NLGType.NOT_SUPPORTED);
                }
            }

            RequestDestroy();
        }

        /// <summary>
        /// Only "NonLogin" events are acted on. The login proposal is spoken once, guarded by
        /// m_nonLoginNlgAlready, and other event types are only logged.
        /// </summary>
        public void OnCpEvent(Object sender, CpEventArgs eventArgs)
        {
            Tizen.Log.Info("VOICEMUSIC", eventArgs?.ToString() ?? "");
            if ( eventArgs.EventType == "NonLogin")
            {
                Tizen.Log.Info("VOICEMUSIC", "m_nonLoginNlgAlready:" + m_nonLoginNlgAlready);
                if (!m_nonLoginNlgAlready)
                {
                    m_nonLoginNlgAlready = true;
                    RequestNlg( NLGType.PROPOSE_LOGIN_BECAUSE_1_MIN_CONTENT );
                }
            }
        }

        /// <summary>
        /// Every spoken prompt from this class goes through here, with arguments built by the base
        /// PrepareNlgArgs.
        /// </summary>
        public override void RequestNlg(NLGType nlgType)
        {
            _InputManager.RequestNlg( PrepareNlgArgs(nlgType) );
        }

        /// <summary>
        /// Only Error and SignIn popups are shown. Any other popup type is ignored.
        /// </summary>
        public override void ProcessShowPopup(object sender, PopupUI.PopupTypeEnum popupType)
        {
            Tizen.Log.Info("VOICEMUSIC", "");
            if ( popupType.Equals( PopupUI.PopupTypeEnum.Error ) )
            {
                _UIManager.ShowErrorPopup();
            }
            else if ( popupType.Equals( PopupUI.PopupTypeEnum.SignIn ) )
            {
                _UIManager.ShowSignInPopup();
            }
        }

        public override void ProcessPopupEvent(object sender, PopupUI.PopupEventArgs popupEvent)
        {
            Tizen.Log.Info("VOICEMUSIC", popupEvent?.ToString() ?? "");
            // A confirmed SignIn popup ends the source. Every other popup event, including a
            // declined sign-in, is passed to the player manager.
            if ( (popupEvent.PopupType==PopupUI.PopupTypeEnum.SignIn) && popupEvent.SignIn )
            {
                Tizen.Log.Error("VOICEMUSIC", "App Not Installed");
                RequestDestroy();
            }
            else
            {
                _PlayerManager.HandlePopupEvent(popupEvent);
            }
        }

    }

}
