/*
 * Bridges Bixby voice actions to the music app. The constructor registers an application-state
 * callback and one callback per action name on the Bixby singleton. Each action callback turns the
 * request parameters into an event for subscribers. Every action handler records the request's
 * handler key and sets a processing flag, and SendCapsuleResponse answers that key once, as a
 * one-element JSON array, then clears the flag. Title display, the transport commands and the two
 * default-player actions answer at once, while search and sign-in wait for a later RequestNlg
 * call. Application state is only cached by UpdateApplicationState and handed over when Bixby asks
 * for it.
 */
using System;
using Tizen;
using Tizen.Bixby;
using Tizen.NUI.BaseComponents;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VoiceMusic
{
    class BixbyClient
    {
        /// <summary>
        /// Shared Bixby singleton; set in the constructor and disposed by the finalizer.
        /// </summary>
        private Bixby m_bixby = null;
        /// <summary>
        /// Last state text given to UpdateApplicationState; starts empty and is returned unchanged
        /// on each state request.
        /// </summary>
        private string m_applicationState = null;
        /// <summary>
        /// Handler key of the most recent action request; every handler overwrites it, so a
        /// response always goes to whichever request arrived last.
        /// </summary>
        private int m_actionHandlerKey = 0;
        /// <summary>
        /// Raised for play-music requests with the parsed search fields and resolved CP.
        /// </summary>
        public event EventHandler<MusicEventArgs> notifyEvent;
        public event EventHandler<KeyEventArgs> notifyKeyEvent;
        public event EventHandler<SigninEventArgs> notifySigninEvent;
        public event EventHandler<NLGType> notifyNLGDoneEvent;
        public event EventHandler<DefaultPlayerEventArgs> defaultPlayerEvent;
        /// <summary>
        /// True between an action request arriving and its single response; SendCapsuleResponse
        /// checks and clears it, so a second response for the same request is not sent to Bixby.
        /// </summary>
        private bool m_bProcessing = false;

        /// <summary>
        /// Handlers are keyed by the exact action names the capsule sends. A failure part-way is
        /// only logged, which leaves just the handlers registered before the exception.
        /// </summary>
        public BixbyClient()
        {
            try
            {
                Tizen.Log.Info(TAG.VOICEMUSIC, "");
                m_applicationState = "";
                m_bixby = Bixby.Instance;

                m_bixby.ApplicationStateRequestedEventHandler = OnApplicationStateRequested;
                m_bixby.ActionExecutionRequestedEventHandler["tvHeadlessMusic.PlayMusic"] = OnSearchMusic;
                m_bixby.ActionExecutionRequestedEventHandler["tvHeadlessMusic.CPLogin"] = OnCPLogin;
                m_bixby.ActionExecutionRequestedEventHandler["tvHeadlessMusic.ShowTitle"] = OnShowTitle;
                m_bixby.ActionExecutionRequestedEventHandler["tvHeadlessMusic.GetDefaultPlayer"] = OnGetDefaultPlayer;
                m_bixby.ActionExecutionRequestedEventHandler["tvHeadlessMusic.SetDefaultPlayer"] = OnSetDefaultPlayer;

                m_bixby.ActionExecutionRequestedEventHandler["tvMediaControl.TrackPrevious"] = OnHandlePrevious;
                m_bixby.ActionExecutionRequestedEventHandler["tvMediaControl.TrackNext"] = OnHandleNext;
                m_bixby.ActionExecutionRequestedEventHandler["tvMediaControl.Restart"] = OnHandleRestart;
            }
            catch (Exception e)
            {
                Tizen.Log.Error(TAG.VOICEMUSIC, "exception:" + e);
            }
        }

        /// <summary>
        /// Detaches the state callback before disposing the Bixby instance, so no state request
        /// reaches this object during disposal.
        /// </summary>
        ~BixbyClient()
        {
            Tizen.Log.Info(TAG.VOICEMUSIC, "");
            if (m_bixby != null)
            {
                m_bixby.ApplicationStateRequestedEventHandler = null;
                m_bixby.Dispose();
            }
        }

        /// <summary>
        /// Answers a state request with the cached state, setting it on the event args and
        /// completing the request's key with it.
        /// </summary>
        private void OnApplicationStateRequested(object sender, StateRequestEventArgs e)
        {
            try
            {
                int stateKey = e.AppStateHandlerKey;
                Tizen.Log.Info(TAG.VOICEMUSIC, "m_applicationState:" + m_applicationState);
                // send application state to Bixby
                e.ApplicationState = m_applicationState;
                m_bixby.CompleteApplicationStateRequestHandler(e.AppStateHandlerKey, m_applicationState);
            }
            catch (Exception ex)
            {
                Tizen.Log.Error(TAG.VOICEMUSIC, "exception:" + ex);
            }
        }

        /// <summary>
        /// Reads the optional search fields, falls back to the default CP's service name when none
        /// is given, maps that name to a CPId and raises notifyEvent. No response is sent here;
        /// m_bProcessing stays true until RequestNlg answers.
        /// </summary>
        private void OnSearchMusic(object sender, ActionRequestEventArgs e)
        {
            try
            {
                Tizen.Tracer.TraceValue(0, "[VOICE_PERF][BixbyClient.cs]SearchMusic");
                m_actionHandlerKey = e.ActionHandlerKey;
                m_bProcessing = true;
                Tizen.Log.Info(TAG.VOICEMUSIC, "m_actionHandlerKey:" + m_actionHandlerKey.ToString());

                string artistName = string.Empty;
                e.Parameters.TryGetItem("artistName", out artistName);
                string songTitle = string.Empty;
                e.Parameters.TryGetItem("songTitle", out songTitle);
                string genre = string.Empty;
                e.Parameters.TryGetItem("genre", out genre);
                string tpo = string.Empty;
                e.Parameters.TryGetItem("tpo", out tpo);
                string natural_language = string.Empty;
                e.Parameters.TryGetItem("nl", out natural_language);

                string serviceName = string.Empty;
                e.Parameters.TryGetItem("serviceName", out serviceName);
                string requestStateFlag = "";
                e.Parameters.TryGetItem("state", out requestStateFlag);
                string pendingUri = "";
                e.Parameters.TryGetItem("pendingUri", out pendingUri);

                Tizen.Log.Info(TAG.VOICEMUSIC, "serviceName:" + serviceName + "  requestStateFlag:" + requestStateFlag + "  pendingUri:" + pendingUri + "  artistName[" + artistName + "]  songTitle[" + songTitle + "]  genre[" + genre + "]  tpo[" + tpo + "]  natural_language[" + natural_language + "]");

                // A missing or empty service name means the default CP is used, so the CP lookup
                // below normally runs.
                if (string.IsNullOrEmpty(serviceName))
                {
                    // default
                    serviceName = CpInfoMap.GetDefaultCp().GetBixbyServiceName();
                }
                Tizen.Log.Info(TAG.VOICEMUSIC, "serviceName:" + serviceName);

                // Only non-empty fields are copied, so absent parameters leave the matching
                // properties at whatever MusicEventArgs starts with.
                MusicEventArgs obj = new MusicEventArgs();    // event part

                if (!string.IsNullOrEmpty(artistName))
                {
                    obj.Artist = artistName;
                }

                if (!string.IsNullOrEmpty(songTitle))
                {
                    obj.Title = songTitle;
                }

                if (!string.IsNullOrEmpty(genre))
                {
                    obj.Genre = genre;
                }

                if (!string.IsNullOrEmpty(tpo))
                {
                    obj.Mood = tpo;
                }

                if (!string.IsNullOrEmpty(natural_language))
                {
                    obj.NaturalLanguage = natural_language;
                }

                if (!string.IsNullOrEmpty(serviceName))
                {
                    CPId cp = CpInfoMap.GetByBixbyServiceName(serviceName).GetCpId();
                    obj.CP = cp;
                }

                // Request-state flags are read only in test mode. The order sets the priority: a
                // state of pendingUriSupported wins, then a state of allowToProcess, and only then
                // a pendingUri parameter equal to allowToProcess. Any other combination leaves the
                // flag unset.
                bool isTestMode;
                BixbyMenu.GetVoiceResponse(out isTestMode);

                if (isTestMode)
                {
                    Tizen.Log.Info(TAG.VOICEMUSIC, "requestStateFlag:" + requestStateFlag);
                    
                    if (requestStateFlag == "pendingUriSupported")
                    {
                        obj.RequestStateFlag = MusicEventArgs.RequestStateEnum.PendingUriSupported;
                    }
                    else if (requestStateFlag == "allowToProcess")
                    {
                        obj.RequestStateFlag = MusicEventArgs.RequestStateEnum.AllowToProcess;
                    }
                    else if (pendingUri == "allowToProcess")
                    {
                        obj.RequestStateFlag = MusicEventArgs.RequestStateEnum.AllowToProcess;
                    }
                }

                // Action info is logged before subscribers run, using the CP resolved above.
                VMKPILogger.setActionInfo("1", obj, obj.CP);
                notifyEvent?.Invoke(this, obj);
                Tizen.Log.Debug(TAG.VOICEMUSIC, "finish");
            }
            catch (Exception ex)
            {
                Tizen.Log.Error(TAG.VOICEMUSIC, "exception:" + ex);
            }
        }

        /// <summary>
        /// Resolves the optional service name to a CPId and raises notifySigninEvent with
        /// ForcedSignin set. Like search, it leaves the response pending for RequestNlg.
        /// </summary>
        private void OnCPLogin(object sender, ActionRequestEventArgs e)
        {
            try
            {
                m_actionHandlerKey = e.ActionHandlerKey;
                m_bProcessing = true;
                Log.Info(TAG.VOICEMUSIC, "m_actionHandlerKey:" + m_actionHandlerKey.ToString());

                string serviceName = string.Empty;
                e.Parameters.TryGetItem("serviceName", out serviceName);
                Tizen.Log.Info(TAG.VOICEMUSIC, "serviceName:" + serviceName);

                SigninEventArgs obj = new SigninEventArgs();    // event part

                if (!string.IsNullOrEmpty(serviceName))
                {
                    CPId cp = CpInfoMap.GetByBixbyServiceName(serviceName).GetCpId();
                    obj.CP = cp;
                }

                obj.ForcedSignin = true;
                notifySigninEvent?.Invoke(this, obj);
                Tizen.Log.Debug(TAG.VOICEMUSIC, "finish");
            }
            catch (Exception ex)
            {
                Tizen.Log.Error(TAG.VOICEMUSIC, "exception:" + ex);
            }
        }

        /// <summary>
        /// Raises an Info key event, then answers at once through CommandCompleted.
        /// </summary>
        private void OnShowTitle(object sender, ActionRequestEventArgs e)
        {
            try
            {
                m_actionHandlerKey = e.ActionHandlerKey;
                m_bProcessing = true;
                Log.Info(TAG.VOICEMUSIC, "m_actionHandlerKey:" + m_actionHandlerKey.ToString());
                notifyKeyEvent?.Invoke(this, new KeyEventArgs("Info"));

                CommandCompleted();
            }
            catch (Exception ex)
            {
                Tizen.Log.Error(TAG.VOICEMUSIC, "exception:" + ex);
            }
        }

        /// <summary>
        /// Answers immediately with the current and default player service names. The voice music
        /// package version is added only when the package lookup returns true. The current player
        /// here is looked up with CP_ID_UNKNOWN. Response ID None still becomes the responseSID
        /// "None".
        /// </summary>
        private void OnGetDefaultPlayer(object sender, ActionRequestEventArgs e)
        {
            try
            {
                m_actionHandlerKey = e.ActionHandlerKey;
                m_bProcessing = true;
                Log.Info(TAG.VOICEMUSIC, "m_actionHandlerKey:" + m_actionHandlerKey.ToString());

                JObject description = new JObject();
                description.Add("current_player", CpInfoMap.GetByCpId(CPId.CP_ID_UNKNOWN).GetBixbyServiceName());
                description.Add("default_player", CpInfoMap.GetDefaultCp().GetBixbyServiceName());

                string voiceVersion;
                if (ExternalApi.GetPackageInfo("com.quavilor.tv.voiceassistant-music", out voiceVersion))
                {
                    description.Add("voice_music_version", voiceVersion);
                }

                SendCapsuleResponse(ResponseType.SUCCESS, ResponseIdEnum.None, description);
            }
            catch (Exception ex)
            {
                Tizen.Log.Error(TAG.VOICEMUSIC, "exception:" + ex);
            }
        }

        /// <summary>
        /// Maps cpName to a CPId and lets subscribers apply it before answering. The answer is
        /// SUCCESS for a known CP and FAILURE when the name resolved to CP_ID_UNKNOWN; both carry
        /// an empty description object.
        /// </summary>
        private void OnSetDefaultPlayer(object sender, ActionRequestEventArgs e)
        {
            try
            {
                m_actionHandlerKey = e.ActionHandlerKey;
                m_bProcessing = true;
                Log.Info(TAG.VOICEMUSIC, "m_actionHandlerKey:" + m_actionHandlerKey.ToString());

                string cpName = "";
                e.Parameters.TryGetItem("cpName", out cpName);
                Tizen.Log.Info(TAG.VOICEMUSIC, "cpName:" + cpName);

                DefaultPlayerEventArgs obj = new DefaultPlayerEventArgs();    // event part
                obj.CpId = CpInfoMap.GetByCpName(cpName).GetCpId();
                defaultPlayerEvent?.Invoke(this, obj);

                if (obj.CpId != CPId.CP_ID_UNKNOWN)
                {
                    JObject description = new JObject();
                    SendCapsuleResponse(ResponseType.SUCCESS, ResponseIdEnum.None, description);
                }
                else
                {
                    JObject description = new JObject();
                    SendCapsuleResponse(ResponseType.FAILURE, ResponseIdEnum.None, description);
                }
            }
            catch (Exception ex)
            {
                Tizen.Log.Error(TAG.VOICEMUSIC, "exception:" + ex);
            }
        }

        /// <summary>
        /// Previous, Next and Restart share one pattern: raise the matching key event, then answer
        /// OK through CommandCompleted. The answer is sent only after subscribers return, so an
        /// exception from a subscriber skips it and is only logged.
        /// </summary>
        private void OnHandlePrevious(object sender, ActionRequestEventArgs e)
        {
            try
            {
                m_actionHandlerKey = e.ActionHandlerKey;
                m_bProcessing = true;
                Log.Info(TAG.VOICEMUSIC, "m_actionHandlerKey:" + m_actionHandlerKey.ToString());

                notifyKeyEvent?.Invoke(this, new KeyEventArgs("Previous"));

                CommandCompleted();
            }
            catch (Exception ex)
            {
                Tizen.Log.Error(TAG.VOICEMUSIC, "exception:" + ex);
            }
        }

        private void OnHandleNext(object sender, ActionRequestEventArgs e)
        {
            try
            {
                m_actionHandlerKey = e.ActionHandlerKey;
                m_bProcessing = true;
                Log.Info(TAG.VOICEMUSIC, "m_actionHandlerKey:" + m_actionHandlerKey.ToString());

                notifyKeyEvent?.Invoke(this, new KeyEventArgs("Next"));

                CommandCompleted();
            }
            catch (Exception ex)
            {
                Tizen.Log.Error(TAG.VOICEMUSIC, "exception:" + ex);
            }
        }

        private void OnHandleRestart(object sender, ActionRequestEventArgs e)
        {
            try
            {
                m_actionHandlerKey = e.ActionHandlerKey;
                m_bProcessing = true;
                Log.Info(TAG.VOICEMUSIC, "m_actionHandlerKey:" + m_actionHandlerKey.ToString());

                notifyKeyEvent?.Invoke(this, new KeyEventArgs("Restart"));

                CommandCompleted();
            }
            catch (Exception ex)
            {
                Tizen.Log.Error(TAG.VOICEMUSIC, "exception:" + ex);
            }
        }

        /// <summary>
        /// Builds the standard success reply for immediate commands: the current player (looked up
        /// with CP_ID_UNKNOWN), the default player and response ID OK.
        /// </summary>
        private void CommandCompleted()
        {
            Tizen.Log.Info(TAG.VOICEMUSIC, "");

            JObject description = new JObject();
            description.Add("current_player", CpInfoMap.GetByCpId(CPId.CP_ID_UNKNOWN).GetBixbyServiceName());
            description.Add("default_player", CpInfoMap.GetDefaultCp().GetBixbyServiceName());
            SendCapsuleResponse(ResponseType.SUCCESS, ResponseIdEnum.OK, description);
        }

        /// <summary>
        /// Example: result SUCCESS, an empty description and responseSID "OK" serialize to an array
        /// holding {"result_code":"SUCCESS","description":{},"user_response":{"responseSID":"OK"}}.
        /// A null or empty result code yields only result_code FAILURE, with no description or
        /// user_response. A null description becomes the string "none".
        /// </summary>
        private string CreateResponse(string result_code, JObject jDescription, string responseSID = null)
        {
            JObject jsonBody = new JObject();

            if (string.IsNullOrEmpty(result_code))
            {
                jsonBody.Add("result_code", "FAILURE"); // FAILURE, EXCEPTION
            }
            else
            {
                jsonBody.Add("result_code", result_code);
                if (jDescription != null)
                {
                    jsonBody.Add("description", jDescription);
                }
                else
                {
                    jsonBody.Add("description", "none");
                }

                if (!string.IsNullOrEmpty(responseSID))
                {
                    JObject userResponse = new JObject();
                    userResponse.Add("responseSID", responseSID);
                    jsonBody.Add("user_response", userResponse);
                }
            }

            JArray finalJson = new JArray();
            finalJson.Add(jsonBody);
            return finalJson.ToString();
        }

        /// <summary>
        /// Any value outside these three cases returns null, which CreateResponse turns into a bare
        /// FAILURE.
        /// </summary>
        private string GetResultCode(ResponseType responseType)
        {
            string resultCode = null;
            switch (responseType)
            {
                case ResponseType.SUCCESS:
                    resultCode = "SUCCESS";
                    break;
                case ResponseType.FAILURE:
                    resultCode = "FAILURE";
                    break;
                case ResponseType.EXCEPTION:
                    resultCode = "EXCEPTION";
                    break;
            }

            return resultCode;
        }

        /// <summary>
        /// Sends at most one response per request. When a request is pending, it clears the flag
        /// first and completes the stored handler key with the JSON from CreateResponse. With
        /// nothing pending, test mode voices the response locally through LocalNlg; otherwise
        /// nothing is sent.
        /// </summary>
        private void SendCapsuleResponse(ResponseType response_type, ResponseIdEnum responseID, JObject jDescription = null)
        {
            Log.Info(TAG.VOICEMUSIC, "m_bProcessing:" + m_bProcessing + "  responseID:" + responseID.ToString());

            if (m_bProcessing)
            {
                m_bProcessing = false;
                string response = CreateResponse(GetResultCode(response_type), jDescription, responseID.ToString());
                Log.Info(TAG.VOICEMUSIC, "m_actionHandlerKey:" + m_actionHandlerKey.ToString() + "  " + response);
                m_bixby.CompleteExecutionRequestHandler(m_actionHandlerKey, response);
            }
            else
            {
                bool isTestMode;
                BixbyMenu.GetVoiceResponse(out isTestMode);

                if (isTestMode)
                {
                    Tizen.Log.Error(TAG.VOICEMUSIC, "\nThis request not paired with previous utterance, handle locally");
                    LocalNlg.RequestNlg(responseID);
                }
            }
        }

        /// <summary>
        /// Called once a search or sign-in outcome is known. It maps the NLG type to a result code
        /// and response ID, sends that, and raises notifyNLGDoneEvent whatever was sent. Example:
        /// PROPOSE_LOGIN_BECAUSE_1_MIN_CONTENT reports SUCCESS with ProposeLoginBecause1MinContent;
        /// any type not listed reports FAILURE with CannotPlay.
        /// </summary>
        public void RequestNlg(NlgArgs nlgArgs)
        {
            Log.Info(TAG.VOICEMUSIC, "" + nlgArgs);

            JObject description = new JObject();
            // Unlike CommandCompleted, the current player comes from the caller's CurrentCpId.
            description.Add("current_player", CpInfoMap.GetByCpId(nlgArgs.CurrentCpId).GetBixbyServiceName());
            description.Add("default_player", CpInfoMap.GetDefaultCp().GetBixbyServiceName());

            NLGType nlgType = nlgArgs.NlgType;
            switch (nlgType)
            {
                case NLGType.OK:
                    SendCapsuleResponse(ResponseType.SUCCESS, ResponseIdEnum.OK, description);
                    break;
                case NLGType.SEARCH_PARAM:
                    SendCapsuleResponse(ResponseType.FAILURE, ResponseIdEnum.CannotFindMusic, description);
                    break;
                case NLGType.SPOTIFY_LOGIN:
                    SendCapsuleResponse(ResponseType.FAILURE, ResponseIdEnum.EnjoyAmbAfterLoginSpotify, description);
                    break;
                case NLGType.ALREADY_INSTALLED:
                    // already installed
                    SendCapsuleResponse(ResponseType.FAILURE, ResponseIdEnum.PlayMusicAmbAfterLogin, description);
                    break;
                case NLGType.NEED_INSTALL:
                    SendCapsuleResponse(ResponseType.FAILURE, ResponseIdEnum.NeedInstallCP, description);
                    break;
                case NLGType.NOT_SUPPORTED:
                    SendCapsuleResponse(ResponseType.FAILURE, ResponseIdEnum.OutofDomain, description);
                    break;
                case NLGType.ADULT_LOGOUT:
                    // singin required to play adult songs
                    SendCapsuleResponse(ResponseType.FAILURE, ResponseIdEnum.AdultSongNeedLogin, description);
                    break;
                case NLGType.ADULT_NEED_AUTH:
                    SendCapsuleResponse(ResponseType.FAILURE, ResponseIdEnum.AdultSongNeedAuth, description);
                    break;
                case NLGType.PROPOSE_LOGIN_BECAUSE_1_MIN_CONTENT:
                    // play 1 min content. propose login
                    SendCapsuleResponse(ResponseType.SUCCESS, ResponseIdEnum.ProposeLoginBecause1MinContent, description);
                    break;
                case NLGType.PREPARING_TO_PLAY:
                    SendCapsuleResponse(ResponseType.SUCCESS, ResponseIdEnum.PreparingPleaseWaitPlaying, description);
                    break;
                default:
                    SendCapsuleResponse(ResponseType.FAILURE, ResponseIdEnum.CannotPlay, description);
                    break;
            }
            notifyNLGDoneEvent?.Invoke(this, nlgType);
        }

        /// <summary>
        /// Only caches the state; nothing goes to Bixby until it next requests state.
        /// </summary>
        public void UpdateApplicationState(string applicationState)
        {
            Log.Info(TAG.VOICEMUSIC, "prev m_applicationState:" + m_applicationState + "  applicationState:" + applicationState);

            // later, application state will be sent when Bixby requests
            m_applicationState = applicationState;
        }
    }
}
