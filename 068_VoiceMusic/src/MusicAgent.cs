/*
 * Runs music playback for an agent-mode source. Key, UI and lifecycle events come in through the
 * MusicSource overrides. Most are passed to the app manager as key events, but when the content
 * provider is Melon they become media-controller commands instead. For Melon, an McClient watches
 * the Melon media control server. Its started, metadata, playback-state and custom-command events
 * refill one cached UIEventArgs, which PrepareJson turns into a JSON command for the player GUI
 * sent through the input manager. Teardown is requested through RequestDestroy and carried out by
 * Destroy.
 */
using System;
using Tizen;
using Tizen.Applications;
using Tizen.Applications.Messages;
using Tizen.Multimedia.Remoting;

namespace VoiceMusic
{
    internal class MusicAgent : MusicSource
    {
        private IAppManager _AppManager;
        private IInputManager _InputManager;
        /// <summary>
        /// Used only by ProcessUIEvent, and only when Settings reports HMP UI mode.
        /// </summary>
        private UIManager _UIManager;
        /// <summary>
        /// CurrentCP selects the key path in ProcessKeyEvent and fills the request id and CP name
        /// in every GUI JSON; CurrentAgent is the target of the agent commands "terminate_agent",
        /// "terminate" and "can_play".
        /// </summary>
        public CPId CurrentCP;
        public CPId CurrentAgent;


        /// <summary>
        /// Null unless the source was built for Melon, and set back to null by
        /// StopMediaControllerClient.
        /// </summary>
        private McClient m_mmClient;
        /// <summary>
        /// Last known player GUI state shared by the media-controller handlers, the Info and
        /// PlayBack keys and PrepareJson; it is created lazily, and the metadata handler replaces
        /// it with a fresh instance.
        /// </summary>
        private UIEventArgs m_uieStored;
        string MelonAppId;

        public MusicAgent(
            IAppManager appManager,
            IInputManager inputManager,
            UIManager uiManager, CPId Agent, CPId cpId) : base(SourceMode.AGENT, cpId)
        {
            Log.Debug("VOICEMUSIC", "cpId:" + cpId.ToString());
            this._AppManager = appManager;
            this._InputManager = inputManager;
            this._UIManager = uiManager;
            CurrentAgent = Agent;
            CurrentCP = cpId;
            // The Melon app id is looked up for every source, because the server handlers compare
            // incoming server ids against it.
            MelonAppId = CpInfoMap.GetByCpId(CPId.CP_ID_MELON).GetAppId();
             
            // Only a Melon source listens to the media control server; other providers are driven
            // purely through _AppManager.HandleKey.
            if(cpId == CPId.CP_ID_MELON)
            {
                StartMediaControllerClient();
            }
        }

        public override void Destroy()
        {
            Log.Info("VOICEMUSIC", "");
            // StopPlayer also stops the controller client, so the StopMediaControllerClient call
            // after it finds m_mmClient null and does nothing.
            StopAgent();
            StopPlayer();
            StopMediaControllerClient();
            // Closes the KPI timing opened by setStartTime in ProcessInitialUiEvent.
            VMKPILogger.setEndTime();
        }

        public override void RequestDestroy()
        {
            Log.Info("VOICEMUSIC", "");
            // Only asks for destruction; the actual cleanup happens when Destroy is later invoked
            // on this source.
            SendRequestSourceDestroy();
        }

        private void StartMediaControllerClient()
        {
            Log.Info("VOICEMUSIC", "");
            m_mmClient = new McClient(MelonAppId);
            // Handlers are attached before Start so that events raised as soon as the client
            // starts are not missed.
            m_mmClient.ServerStarted += ServerStartedHandler;
            m_mmClient.ServerStopped += ServerStoppedHandler;
            m_mmClient.MetadataUpdated += ServerMetadataUpdatedHandler;
            m_mmClient.PlaybackStateUpdated += ServerPlaybackStateUpdatedHandler;
            m_mmClient.CustomCommandReceived += ServerCustomCommandReceivedHandler;
            m_mmClient.Start();
        }

        private void StopMediaControllerClient()
        {

            // The null check plus the reset to null at the end make repeated calls harmless, which
            // Destroy relies on after StopPlayer.
            if(m_mmClient != null)
            {
                Log.Info("VOICEMUSIC", "");
                // Each handler subscribed in StartMediaControllerClient is removed before Destroy
                // so none of them fires on a released client.
                m_mmClient.ServerStarted -= ServerStartedHandler;
                m_mmClient.ServerStopped -= ServerStoppedHandler;
                m_mmClient.MetadataUpdated -= ServerMetadataUpdatedHandler;
                m_mmClient.PlaybackStateUpdated -= ServerPlaybackStateUpdatedHandler;
                m_mmClient.CustomCommandReceived -= ServerCustomCommandReceivedHandler;
                m_mmClient.Destroy();
                m_mmClient = null;
            }            
        }

        public override void StopAgent()
        {
            Log.Info("VOICEMUSIC", "");
            _AppManager.HandleKey(GetSourceMode(), CurrentAgent, new KeyEventArgs("terminate_agent"));
        }

        public override void StopPlayer()
        {
            // Any exception from the app manager or the client teardown is logged and swallowed,
            // so Destroy still goes on to stop the controller client and record the end time.
            try
            {
                Log.Info("VOICEMUSIC", "");
                _AppManager.HandleKey(GetSourceMode(), CurrentAgent, new KeyEventArgs("terminate"));
                StopMediaControllerClient();
            }catch(Exception e)
            {
                Log.Error("VOICEMUSIC", "exception:" + e);
            }
        }

        public override void ProcessKeyEvent(object sender, KeyEventArgs s)
        {
            Log.Info("VOICEMUSIC", "ProcessKeyEvent : " + s.KeyName);
            // For Melon, every key is handled here and the method returns before the app manager
            // path below.
            if(CurrentCP == CPId.CP_ID_MELON)
            {
                if (s.KeyName == "Stop")
                {
                    // Stop ends the session without sending a command to the Melon player.
                    RequestDestroy();
                } 
                else if (s.KeyName == "Exit")
                {
                    MusicSourceUtil.HandleExitKey(this);
                }
                else if (s.KeyName == "Info")
                {
                    // PrepareJson reads m_uieStored without a null check, so it must exist before
                    // the show request is built.
                    if (null == m_uieStored)
                    {
                        m_uieStored = new UIEventArgs();
                    }
                    m_uieStored.RequestType = UIEventArgs.EventType.SHOW;
                    m_uieStored.RequestID = CurrentCP.ToString();
                    m_uieStored.CP = CurrentCP;
                    var json = PrepareJson("player_gui_show");
                    _InputManager.AppControlEvent(json);
                }
                else if (s.KeyName == "PlayBack") {
                    // PlayBack toggles from the cached state: "PAUSED" sends Play and "PLAYING"
                    // sends Pause. If no state has arrived yet (for example right after a metadata
                    // update replaced the cache), nothing is sent.
                    if (null != m_uieStored)
                    {
                        if (m_uieStored.State == "PAUSED")
                        {
                            m_mmClient.ProcessKeyEvent("Play");
                        }
                        else if (m_uieStored.State == "PLAYING")
                        {
                            m_mmClient.ProcessKeyEvent("Pause");
                        }
                    }
                }
                else
                {
                    // Any other key name, such as Next or Previous, is passed unchanged to the
                    // media controller client.
                    m_mmClient.ProcessKeyEvent(s.KeyName);
                }
                return;
            }
            if(s.KeyName == "Stop")
            {
                // For other providers, Stop is forwarded to the app first and the source is then
                // torn down.
                _AppManager.HandleKey(GetSourceMode(), CurrentCP, s);
                RequestDestroy();
            }
            else if (s.KeyName == "Exit")
            {   
                // Exit is turned into a Stop key for the app before the shared exit handling runs.
                _AppManager.HandleKey(GetSourceMode(), CurrentCP, new KeyEventArgs("Stop"));
                MusicSourceUtil.HandleExitKey(this);
            }
            else if (s.KeyName == "Info" || s.KeyName == "Restart" || s.KeyName == "Pause"
                || s.KeyName == "Play" || s.KeyName == "Previous" || s.KeyName == "Next")
            {
                _AppManager.HandleKey(GetSourceMode(), CurrentCP, s);
            }
            else
            {
                _AppManager.HandleKey(GetSourceMode(), CurrentCP, s);
            }
        }

        public override void ProcessAppExitEvent(object sender, EventArgs ea)
        {
            Log.Info("VOICEMUSIC", "");
            RequestDestroy();
        }

        public override void ProcessReadyToPlay(object sender, EventArgs ea)
        {
            Log.Info("VOICEMUSIC", "");
            _AppManager.HandleKey(GetSourceMode(), CurrentAgent, new KeyEventArgs("can_play"));
        }

        public override void ProcessInitialUiEvent(object sender, UIEventArgs s, bool ReadyToPlay)
        {
            Log.Info("VOICEMUSIC", "ReadyToPlay:" + ReadyToPlay.ToString());
            // Adopts the agent named by the UI event, so later can_play, terminate and
            // terminate_agent commands go to it.
            CurrentAgent = s.Agent;
            VMKPILogger.setCP(CurrentCP);
            VMKPILogger.setMDE(true);
            VMKPILogger.setStartTime();
            // If playback is not ready yet, can_play is sent later by ProcessReadyToPlay instead.
            if (ReadyToPlay)
            {
                _AppManager.HandleKey(GetSourceMode(), CurrentAgent, new KeyEventArgs("can_play"));
            }
        }

        public override void ProcessUIEvent(object sender, UIEventArgs uiEvent)
        {
            Log.Info("VOICEMUSIC", "");
            MusicSourceUtil.UpdatePlayingState(uiEvent);

            if (Settings.IsThisModeForHmpUi())
            {
                _UIManager.ProcessEvent(uiEvent);
            }
        }

        public override void ProcessStopMusicPlayer(object sender, EventArgs e)
        {
            Log.Info("VOICEMUSIC", "ProcessStopMusicPlayer");
            RequestDestroy();
        }

        public override void ProcessShowPopup(object sender, PopupUI.PopupTypeEnum popupType)
        {
            Log.Info("VOICEMUSIC", "popupType:" + popupType.ToString());
            // This source shows no popups, so any popup request ends the session.
            Log.Info("VOICEMUSIC", "There is no Showing Popups on UI mode. VMApp will be destoryed");
            RequestDestroy();
        }

        //MC event handler

        private void ServerStartedHandler(object sender, MediaControlServerStartedEventArgs ea)
        {
            Log.Info("VOICEMUSIC", "ea.Controller.serverAppId:" + ea.Controller.ServerAppId + "   ea.Controller.IsStopped:" + ea.Controller.IsStopped.ToString());
            // Events from any server other than Melon's are ignored.
            if (ea.Controller.ServerAppId == MelonAppId)
            {
                Log.Info("VOICEMUSIC", "Reflect current MC server info to UI");
                //check playback state
                var playback_state = ea.Controller.GetPlaybackState();
                // A server that is neither playing nor paused (for example stopped) leaves the
                // cache and GUI untouched.
                if (playback_state == MediaControlPlaybackState.Paused || playback_state == MediaControlPlaybackState.Playing)
                {
                    if (null == m_uieStored)
                    {
                        m_uieStored = new UIEventArgs();
                    }

                    m_uieStored.RequestType = UIEventArgs.EventType.SHOW;
                    m_uieStored.RequestID = CurrentCP.ToString();
                    m_uieStored.CP = CurrentCP;

                    var mcm = ea.Controller.GetMetadata();
                    m_uieStored.Title = mcm.Title;
                    m_uieStored.Artist = mcm.Artist;
                    m_uieStored.Album = mcm.Album;
                    m_uieStored.AlbumArt = mcm.AlbumArtPath;
                    // Position starts at -1 and is overwritten with the live position further
                    // down, after the state is set.
                    m_uieStored.Position = -1L;

                    try
                    {
                        // Duration is multiplied by 1000, so a metadata Duration of 215 becomes
                        // 215000. If conversion fails, the cached value keeps whatever Duration it
                        // already had.
                        m_uieStored.Duration = Convert.ToInt64(mcm.Duration) * 1000;
                    }catch(Exception e)
                    {
                        Log.Info("VOICEMUSIC", "Exception while parsing Duration: " + e);
                    }
         

                    if (playback_state == MediaControlPlaybackState.Playing)
                    {
                        m_uieStored.State = "PLAYING";
                    }
                    else
                    {
                        m_uieStored.State = "PAUSED";
                    }
                    m_uieStored.Position = ea.Controller.GetPlaybackPosition();
                    var json = PrepareJson("player_gui_update");
                    _InputManager.AppControlEvent(json);
                }
            }
        }

        private void ServerStoppedHandler(object sender, MediaControlServerStoppedEventArgs ea)
        {
            Log.Info("VOICEMUSIC", "ea.ServerAppId:" + ea.ServerAppId);
            if(ea.ServerAppId == MelonAppId)
            {
                Log.Info("VOICEMUSIC", "Terminating by Melon MC server stop");
                // Losing the Melon server ends this source, in the same way as the Stop key.
                RequestDestroy();
            }
        }

        /// <summary>
        /// Builds the GUI command from CurrentCP and the cached state. Every caller creates
        /// m_uieStored beforehand. Null fields are left out of the JSON, so an update with no state
        /// yet carries no gui_player_state.
        /// </summary>
        private Newtonsoft.Json.Linq.JObject PrepareJson(string cmd)
        {
            Log.Info("VOICEMUSIC", "cmd:" + cmd);
            Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
            json.Add("cmd", cmd);
            json.Add("gui_player_request_id", CurrentCP.ToString());
            // The provider's display name comes from CpInfoMap, while the request id uses the
            // enum's string form.
            json.Add("gui_cp_id", CpInfoMap.GetByCpId(CurrentCP).GetCpName());
            if (null != m_uieStored.Title)
            {
                json.Add("gui_player_title", m_uieStored.Title);
            }
            if (null != m_uieStored.Artist)
            {
                json.Add("gui_player_artist", m_uieStored.Artist);
            }
            if (null != m_uieStored.Album)
            {
                json.Add("gui_player_album", m_uieStored.Album);
            }
            if (null != m_uieStored.AlbumArt)
            {
                json.Add("gui_player_album_art", m_uieStored.AlbumArt);
            }
            if (null != m_uieStored.Duration)
            {
                json.Add("gui_player_duration", m_uieStored.Duration);
            }
            if (null != m_uieStored.State)
            {
                json.Add("gui_player_state", m_uieStored.State);
            }
            if (null != m_uieStored.Position)
            {
                json.Add("gui_player_position", m_uieStored.Position);
            }
            return json;
        }

        private void ServerPlaybackStateUpdatedHandler(object sender, PlaybackStateUpdatedEventArgs ea)
        {
            try
            {
                Log.Info("VOICEMUSIC", "ea.State:" + ea.State.ToString() + "  ea.Position:" + ea.Position.ToString());
                if (null == m_uieStored)
                {
                    m_uieStored = new UIEventArgs();
                }

                m_uieStored.RequestType = UIEventArgs.EventType.UPDATE;
                m_uieStored.RequestID = CurrentCP.ToString();
                m_uieStored.CP = CurrentCP;

                // Any state other than Playing, including stopped states, is reported to the GUI
                // as "PAUSED".
                if (ea.State == MediaControlPlaybackState.Playing)
                {
                    m_uieStored.State = "PLAYING";
                }
                else
                {
                    m_uieStored.State = "PAUSED";
                }
                // Only state and position change here; title, artist and other metadata from the
                // cache are resent unchanged.
                m_uieStored.Position = ea.Position;

                var json = PrepareJson("player_gui_update");
                _InputManager.AppControlEvent(json);
            }catch(Exception e)
            {
                Log.Error("VOICEMUSIC", "exception:" + e);
            }
        }

        private void ServerMetadataUpdatedHandler(object sender, MetadataUpdatedEventArgs ea)
        {
            try
            {
                Log.Info("VOICEMUSIC", "");
                MediaControlMetadata mcm = ea.Metadata;
                Log.Info("VOICEMUSIC", "mcm.Title:" + mcm.Title);
                Log.Info("VOICEMUSIC", "  mcm.Artist:" + mcm.Artist);
                Log.Info("VOICEMUSIC", "  mcm.Album:" + mcm.Album);
                Log.Info("VOICEMUSIC", "  mcm.Duration:" + mcm.Duration);
                Log.Info("VOICEMUSIC", "  mcm.AlbumArtPath:" + mcm.AlbumArtPath);

                // A new object replaces the cache, so the previous State is dropped until the next
                // playback-state event. Position -1 stands until a real position arrives.
                m_uieStored = new UIEventArgs();
                m_uieStored.RequestType = UIEventArgs.EventType.UPDATE;
                m_uieStored.RequestID = CurrentCP.ToString();
                m_uieStored.CP = CurrentCP;

                m_uieStored.Title = mcm.Title;
                m_uieStored.Artist = mcm.Artist;
                m_uieStored.Album = mcm.Album;
                m_uieStored.AlbumArt = mcm.AlbumArtPath;
                m_uieStored.Position = -1;
                try
                {
                    // Same conversion as in ServerStartedHandler, for example 215 becomes 215000.
                    // On failure Duration stays at the fresh object's default.
                    m_uieStored.Duration = Convert.ToInt64(mcm.Duration) * 1000;
                }catch(Exception e)
                {
                    Log.Info("VOICEMUSIC", "Exception while parsing Duration: " + e);
                }

                var json = PrepareJson("player_gui_update");
                _InputManager.AppControlEvent(json);
            }catch(Exception e)
            {
                Log.Error("VOICEMUSIC", "exception:" + e);
            }
        }

        private void ServerCustomCommandReceivedHandler(object sender, CustomCommandReceivedEventArgs ea)
        {
            Log.Info("VOICEMUSIC", "");
            CustomCommand command = ea.Command;
            Log.Info("VOICEMUSIC", "command.Action:" + command.Action);
            Tizen.Applications.Bundle bundle = command.Bundle;
            // Every bundle entry is read as a string purely for the debug log.
            foreach (string key in bundle.Keys)
            {
                string value = bundle.GetItem<string>(key);
                Log.Debug("VOICEMUSIC", "key:" + key + " value:" + value);
            }

            if (command.Action == "customevent")
            {
                // ui_event is checked before app_event, so a bundle carrying both keys only
                // triggers the GUI show.
                if (bundle.Contains("ui_event"))
                {
                    if (bundle.GetItem<string>("ui_event") == "player_gui_show")
                    {
                        if (null == m_uieStored)
                        {
                            // The cache may still be empty if no server event has arrived, and
                            // PrepareJson needs it.
                            m_uieStored = new UIEventArgs();
                        }
                        m_uieStored.RequestType = UIEventArgs.EventType.SHOW;
                        m_uieStored.RequestID = CurrentCP.ToString();
                        m_uieStored.CP = CurrentCP;

                        var json = PrepareJson("player_gui_show");
                        _InputManager.AppControlEvent(json);
                    }
                }
                else if (bundle.Contains("app_event"))
                {
                    var appEventItem = bundle.GetItem<string>("app_event");
                    Log.Debug("VOICEMUSIC", "appEventItem:" + appEventItem);
                    // Only "mode_finish" is acted on; other app_event values are logged and
                    // ignored.
                    if (appEventItem == "mode_finish")
                    {
                        RequestDestroy();
                    }
                }
            }
            Log.Debug("VOICEMUSIC", "Finished");
        }
    }
}
