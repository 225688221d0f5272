/*
 * Runs a voice-requested Spotify session whose playback happens in a web app. It reacts to events
 * the base class delivers: initial, ready-to-play, key, UI, search-result, sign-in and popup
 * events. An initial event either launches the web app in the background for the ambient (HMP UI)
 * player, defers that launch behind a pending search action, or launches it in the foreground for
 * live TV. Later events forward keys to the app, speak NLG responses and usually end with
 * RequestDestroy. Shared fields record whether Destroy still has to stop the player, whether a
 * Previous key may need a resume, and the request arguments kept for ProcessReadyToPlay.
 */
using System;
using Tizen.Applications;
using Tizen.TV.System;
using Tizen.System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.Multimedia.Remoting;
using Tizen.Uix.Tts;
using System.Security.Cryptography;
using System.Web;
using Tizen.TV.FLUX;

namespace VoiceMusic
{
    class SpotifyMusicSource : MusicSource
    {
        private IAppManager _AppManager;
        private IInputManager _InputManager;
        private UIManager _UIManager;
        /// <summary>
        /// Gates the "preparing to play" path in ProcessInitialEvent so it is taken only while
        /// IsFirstTime holds. Both launch paths call AlreadyRequested before deferring.
        /// </summary>
        private PreparingPlay m_preparingPlay = new PreparingPlay();
        private CpInfo m_cpInfo;
        private SearchRequest m_searchRequest = new SearchRequest();
        /// <summary>
        /// Starts true and is cleared wherever the player has already been stopped, terminated or
        /// handed to the foreground, so Destroy does not stop it a second time.
        /// </summary>
        private bool m_bNeedStopPlayer = true;
        /// <summary>
        /// Set by a Previous key and consumed by the next HMP UI event, which sends Play if that
        /// event reports PAUSED.
        /// </summary>
        private bool isPreviousRequested = false;
        /// <summary>
        /// Null until ProcessInitialEvent stores the request, either on a not-yet-ready event or
        /// inside the pending action. ProcessReadyToPlay reads it, so it depends on an earlier
        /// initial event.
        /// </summary>
        private MusicEventArgs m_musicEventArgs = null;

        public SpotifyMusicSource(IAppManager appManager, IInputManager inputManager,
          UIManager uiManager) : base(SourceMode.WEBAPP, CPId.CP_ID_SPOTIFY)
        {
            CPId cpId = this.GetCpId();
            Log.Info(Settings.tag, "cpId:" + cpId);
            _AppManager = appManager;
            _InputManager = inputManager;
            _UIManager = uiManager;
            m_cpInfo = CpInfoMap.GetByCpId(cpId);
            // Marks Spotify as the active CP in shared settings until Destroy resets it to
            // CP_ID_UNKNOWN.
            Settings.CurrentCpId = cpId;
        }

        public override void Destroy()
        {
            Log.Info(Settings.tag);
            Settings.CurrentCpId = CPId.CP_ID_UNKNOWN;
            // False after a foreground launch, a power-off termination or a sign-in, where the
            // player was already dealt with.
            if (m_bNeedStopPlayer)
            {
                StopPlayer();
            }
            VMKPILogger.setEndTime();
        }

        public override void RequestDestroy()
        {
            Log.Info(Settings.tag);
            SendRequestSourceDestroy();
        }

        private void TerminatePlayerApp()
        {
            Log.Info(Settings.tag);
            _AppManager.TerminateWebApp(m_cpInfo.GetAppId());
        }

        public override void StopPlayer()
        {
            Log.Info(Settings.tag);
            // When the TV preloads this CP's app, the app is kept alive and only sent a Stop key;
            // otherwise the web app is terminated.
            if (PreloadingPlayerApp.IsPreloadingTvMode() && PreloadingPlayerApp.IsSupportedPreloading(m_cpInfo.GetCpId()))
            {
                _AppManager.HandleKey(GetSourceMode(), GetCpId(), new KeyEventArgs("Stop"));
            }
            else
            {
                TerminatePlayerApp();
            }
            VMKPILogger.setEndTime();
        }

        public override void ProcessKeyEvent(object sender, KeyEventArgs s)
        {
            Log.Info(Settings.tag, "" + s);
            if (s.KeyName == "Stop")
            {
                // Stop does not tear down directly; it asks for destruction through
                // SendRequestSourceDestroy, which later leads to Destroy.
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

                // A preloaded app would only receive Stop from StopPlayer, so on power-off it is
                // terminated outright and the flag is cleared to keep Destroy from acting again.
                if (PreloadingPlayerApp.IsPreloadingTvMode() && PreloadingPlayerApp.IsSupportedPreloading(m_cpInfo.GetCpId()))
                {
                    TerminatePlayerApp();
                    m_bNeedStopPlayer = false;
                }

                TvMode.TvModeEnum tvModeEnum = TvModeManager.GetTvModeEnum();
                Log.Info(Settings.tag, "tvModeEnum:" + tvModeEnum);

                // In AoV mode the source stays alive after power-off; in every other mode it asks
                // to be destroyed.
                if (tvModeEnum != TvMode.TvModeEnum.AoV) {
                    RequestDestroy();
                }
            }
            /* Commands for Web API */
            /* Info(Now Playing), Restart, Pause/Resume, Previous, Next */
            else if (s.KeyName == "Info" || s.KeyName == "Restart" || s.KeyName == "Pause"
                || s.KeyName == "Play" || s.KeyName == "Previous" || s.KeyName == "Next")
            {
                _AppManager.HandleKey(GetSourceMode(), GetCpId(), s);
                // The key is forwarded first; the flag lets ProcessUIEvent resume playback if
                // stepping back leaves the player paused.
                if(s.KeyName=="Previous") isPreviousRequested = true;
            }
            else
            {
                _AppManager.HandleKey(GetSourceMode(), GetCpId(), s);
            }

            // Every key, whatever branch handled it, is also passed to the UI manager when one
            // exists.
            _UIManager?.ProcessKeyEvent(sender, s);
        }

        public override void ProcessAppExitEvent(object sender, EventArgs ea)
        {
            Log.Info(Settings.tag);
            RequestDestroy();
        }

        public override void ProcessReadyToPlay(object sender, EventArgs ea)
        {
            Log.Info(Settings.tag);

            if(_AppManager.IsAppInstalled(GetCpId())) {
                // A pending-URI request speaks "preparing to play" now and defers the background
                // launch to the search request's pending action; any other state launches
                // immediately.
                if (m_musicEventArgs.RequestStateFlag == MusicEventArgs.RequestStateEnum.PendingUriSupported)
                {
                    m_preparingPlay.AlreadyRequested();
                    RequestNlg(NLGType.PREPARING_TO_PLAY);
                    m_searchRequest.SetPendingAction(() => {
                        Log.Info(Settings.tag, "Pending action");
                        RequestNlg(NLGType.OK);
                        _AppManager.LaunchWebApp(m_musicEventArgs, AppLaunchMode.Background);
                    });
                }
                else
                {
                    Log.Info(Settings.tag);
                    RequestNlg(NLGType.OK);
                    _AppManager.LaunchWebApp(m_musicEventArgs, AppLaunchMode.Background);
                }
            }
            else
            {
                MusicSourceUtil.HandleCpAppNonInstalled(this, m_searchRequest, _AppManager);
            }
        }

        public override void ProcessInitialEvent(object sender, MusicEventArgs musicEa, bool ReadyToPlay)
        {
            Log.Info(Settings.tag, musicEa + "  ReadyToPlay:" + ReadyToPlay);

            // A true result means this event only advanced an already pending request, so nothing
            // more is done here.
            if (m_searchRequest.UpdateRequestState(musicEa.RequestStateFlag))
            {
                Log.Info(Settings.tag, "Finished, Pending case");
                return;
            }

            if (Settings.IsThisModeForHmpUi())
            {
                Log.Info(Settings.tag, "Ambient Mode launch VM player");

                VMKPILogger.setCP(GetCpId());
                VMKPILogger.setMDE(false); //false for normal, true for mde
                VMKPILogger.setStartTime();

                if (ReadyToPlay)
                {
                    if(_AppManager.IsAppInstalled(GetCpId())) {
                        Log.Info(Settings.tag, "m_preparingPlay.IsFirstTime:" + m_preparingPlay.IsFirstTime());
                        // Only the first pending-URI request is deferred; a repeat, or any other
                        // state, launches right away with an OK response.
                        if (musicEa.RequestStateFlag == MusicEventArgs.RequestStateEnum.PendingUriSupported && m_preparingPlay.IsFirstTime())
                        {
                            m_preparingPlay.AlreadyRequested();
                            RequestNlg(NLGType.PREPARING_TO_PLAY);
                            m_searchRequest.SetPendingAction(() => {
                                Log.Info(Settings.tag, "Pending action");
                                RequestNlg(NLGType.OK);
                                _AppManager.LaunchWebApp(musicEa, AppLaunchMode.Background);
                                // Stored after the deferred launch so later ready-to-play handling
                                // sees the same request.
                                m_musicEventArgs = musicEa;
                            });
                        }
                        else
                        {
                            Log.Info(Settings.tag);
                            RequestNlg(NLGType.OK);
                            _AppManager.LaunchWebApp(musicEa, AppLaunchMode.Background);
                        }
                    }
                    else
                    {
                        MusicSourceUtil.HandleCpAppNonInstalled(this, m_searchRequest, _AppManager);
                    }
                }
                else
                {
                    m_musicEventArgs = musicEa;
                }
            }
            else
            {
                VMKPILogger.setCP(GetCpId());
                VMKPILogger.setMDE(false); //false for normal, true for mde
                VMKPILogger.setStartTime();

                Log.Info(Settings.tag, "LiveTV Mode launch 3rd party App");
                // Live-TV mode hands playback to the foreground app, so Destroy must not stop it.
                m_bNeedStopPlayer = false;
                if (_AppManager.IsAppInstalled(GetCpId())) {
                    RequestNlg(NLGType.OK);
                    _AppManager.LaunchWebApp(musicEa, AppLaunchMode.Foreground);
                }
                else
                {
                    MusicSourceUtil.HandleCpAppNonInstalled(this, m_searchRequest, _AppManager);
                }
            }
            Log.Info(Settings.tag, "Finished");
        }

        public override void ProcessUIEvent(object sender, UIEventArgs uiEvent)
        {
            Log.Info(Settings.tag);
            MusicSourceUtil.UpdatePlayingState(uiEvent);
            if (Settings.IsThisModeForHmpUi())
            {
                // UI state is forwarded to the UI manager before the Previous check below.
                _UIManager.ProcessEvent(uiEvent);

                if (uiEvent.State == "PLAYING")
                {
                }
                else if (uiEvent.State == "PAUSED")
                {
                    // Example: a Previous key is forwarded and the flag set; the next UI event
                    // reports PAUSED, so Play is sent. The flag is then cleared whatever state
                    // arrived.
                    if(isPreviousRequested==true)
                        _AppManager.HandleKey(GetSourceMode(), GetCpId(), new KeyEventArgs("Play"));
                }

                isPreviousRequested = false;
            }
        }

        public override void ProcessStopMusicPlayer(object sender, EventArgs e)
        {
            Log.Info(Settings.tag);
            _UIManager.ShowErrorPopup();
        }

        public override void ProcessSearchMusicResult(object sender, SearchMusicResultEventArgs msrEa)
        {
            Log.Info(Settings.tag, "" + msrEa);

            if(Settings.IsThisModeForHmpUi())
            {

                // In HMP mode, failures speak a matching message and end the session, while OK,
                // and any unlisted result, keeps the session playing.
                switch (msrEa.CpResponseResult)
                {
                    case CPReponseResult.CP_RESPONSE_CP_ERROR:
                    case CPReponseResult.CP_RESPONSE_NO_CONTENT_URI:
                        RequestNlg(NLGType.SERVER_ERROR);
                        RequestDestroy();
                        break;
                    case CPReponseResult.CP_RESPONSE_NO_SEARCH_RESULT:
                        RequestNlg(NLGType.SEARCH_PARAM);
                        RequestDestroy();
                        break;
                    case CPReponseResult.CP_RESPONSE_NO_LOGIN:
                        RequestNlg(NLGType.SPOTIFY_LOGIN);
                        RequestDestroy();
                        break;
                    case CPReponseResult.CP_RESPONSE_OK:
                    default:
                        RequestNlg(NLGType.OK);
                        break;
                }
            }
            else
            {
                // Outside HMP mode the session always ends after speaking, since the app plays on
                // its own in the foreground; only a missing login gets a specific message.
                switch(msrEa.CpResponseResult)
                {
                    case CPReponseResult.CP_RESPONSE_NO_LOGIN:
                        RequestNlg(NLGType.SPOTIFY_LOGIN);
                        break;
                    default:
                        RequestNlg(NLGType.OK);
                        break;
                }
                RequestDestroy();
            }

        }

        public override void ProcessSigninEvent(object sender, SigninEventArgs e)
        {
            Log.Info(Settings.tag, "" + e);

            // The window is hidden and the player stopped before the login or install page opens,
            // and the flag is cleared so Destroy does not stop it again.
            UICommon.WindowHide();
            StopPlayer();

            m_bNeedStopPlayer = false;

            if (_AppManager.IsAppInstalled(GetCpId())) {
                TvMode.TvModeEnum tvModeEnum = MusicSourceUtil.GetTvModeEnum();

                // AoV mode gets a plain OK, other modes the "already installed" message, before
                // the login page opens.
                if(tvModeEnum == TvMode.TvModeEnum.AoV) {
                    RequestNlg(NLGType.OK);
                }
                else {
                    RequestNlg(NLGType.ALREADY_INSTALLED);
                }

                MusicSourceUtil.PrepareTvForFullApp(tvModeEnum, false);
                _AppManager.LaunchAppLoginPage(GetCpId());
            }
            else
            {
                Log.Error(Settings.tag, "App Not Installed");

                string country = Settings.GetSmartHubCountry();

                // The install page is offered only when the Smart Hub country is among this CP's
                // supported countries; otherwise "not supported" is spoken and nothing is
                // launched.
                if (m_cpInfo.SupportedCountries.MatchedWith(country))
                {
                    TvMode.TvModeEnum tvModeEnum = MusicSourceUtil.GetTvModeEnum();

                    if (tvModeEnum == TvMode.TvModeEnum.AoV) { 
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
            // Every sign-in path ends by asking for this source to be destroyed.
            RequestDestroy();
        }

        public override void RequestNlg(NLGType nlgType)
        {
            // Builds the NLG arguments through the base class and passes them to the input
            // manager.
            _InputManager.RequestNlg(PrepareNlgArgs(nlgType));
        }

        public override void ProcessShowPopup(object sender, PopupUI.PopupTypeEnum popupType)
        {
            Log.Info(Settings.tag, "popupType:" + popupType);

            // Only Error and SignIn popups are shown; any other popup type is ignored.
            if (popupType.Equals(PopupUI.PopupTypeEnum.Error))
            {
                _UIManager.ShowErrorPopup();
            }
            else if (popupType.Equals(PopupUI.PopupTypeEnum.SignIn))
            {
                _UIManager.ShowSignInPopup();
            }
        }

        public override void ProcessPopupEvent(object sender, PopupUI.PopupEventArgs popupEvent)
        {
            Log.Info(Settings.tag, "" + popupEvent);
            // Any popup event ends the session.
            RequestDestroy();
        }
    }
}
