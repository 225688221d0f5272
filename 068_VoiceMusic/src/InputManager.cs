/*
 * Turns app-control JSON messages, window key presses and voice-client callbacks into this app's
 * own events. AppControlEvent reads the "cmd" field and walks a fixed chain of checks. Some checks
 * are bool helpers that claim their own commands and return false otherwise, so the chain goes on
 * to the next check. The remote key manager is created in the constructor, and its keyEvent flows
 * back through OnKeyEvent. The Bixby client exists only after a "voice-client" command runs
 * InitBixby, so RequestNlg and UpdateBixbyState do nothing before then. Destroy detaches every
 * handler this class attached.
 */
using System;
using Tizen;
using Newtonsoft.Json.Linq;

namespace VoiceMusic
{
    /// <summary>
    /// Class IManager for processing events from Bixby, Remote keys
    /// </summary>
    partial class InputManager : IInputManager
    {
        /// <summary>
        /// Key event object
        /// </summary>
        public event EventHandler<KeyEventArgs> notifyKeyEvent;
        /// <summary>
        /// ProcessEvent event object
        /// </summary>
        public event EventHandler<MusicEventArgs> notifyVoiceEvent;
        /// <summary>
        /// Raised only by "mode_start", with RequestType START; the FINISH, SHOW and UPDATE
        /// requests go out on notifyUIEvent instead.
        /// </summary>
        public event EventHandler<UIEventArgs> notifyInitialUIEvent;
        /// <summary>
        /// Carries true for "bt_connected" and false for "bt_disconnected", and is raised only when
        /// gui_cp_id resolves to the Bluetooth CP.
        /// </summary>
        public event EventHandler<bool> notifyBTConnectedEvent;

        /// <summary>
        /// notifyUIEvent event object
        /// </summary>
        public event EventHandler<UIEventArgs> notifyUIEvent;

        /// <summary>
        /// notifySigninEvent event object
        /// </summary>
        public event EventHandler<SigninEventArgs> notifySigninEvent;

        public event EventHandler<NLGType> notifyNLGDoneEvent;
        /// <summary>
        /// Raised with null arguments when a message lacks a field this class requires or names an
        /// unsupported CP; unknown commands and a missing key_value do not raise it.
        /// </summary>
        public event EventHandler notifyInvalidMessage;
        public event EventHandler<SearchMusicResultEventArgs> notifySearchMusicResult;
        /// <summary>
        /// "boot_time_launch" and "player_preload" send Preload; "player_unload" sends Unload.
        /// </summary>
        public event EventHandler<PreloadAppEventArgs> preloadAppEvent;
        public event EventHandler<UiVisibilityEventArgs> uiVisibilityEvent;
        /// <summary>
        /// Raised both for "set_default_cp" messages and when the Bixby client reports a default
        /// player, so the sender is the only way to tell the two sources apart.
        /// </summary>
        public event EventHandler<DefaultPlayerEventArgs> defaultPlayerEvent;

        /// <summary>
        /// Window keys and "key" commands both pass through this manager, and its keyEvent returns
        /// through OnKeyEvent as notifyKeyEvent.
        /// </summary>
        private RemoteKeyManager myRemoteKeyManager;
        /// <summary>
        /// Stays null until InitBixby runs; every Bixby-facing call uses ?. so it is skipped while
        /// this is null.
        /// </summary>
        private BixbyClient myBixbyClient;


        /// <summary>
        /// Subscribes only to remote keys here; the voice client is created later, on demand.
        /// </summary>
        public InputManager()
        {
            myRemoteKeyManager = new RemoteKeyManager();
            myRemoteKeyManager.keyEvent += OnKeyEvent;
        }

        /// <summary>
        /// Detaches the same five Bixby handlers InitBixby attached, so the dropped client can no
        /// longer call back into this object; the remote key manager is detached and dropped as
        /// well.
        /// </summary>
        public void Destroy()
        {
            Log.Info(Config.LogTag, "");
            if (myBixbyClient != null)
            {
                myBixbyClient.notifyEvent -= ProcessEvent;
                myBixbyClient.notifyKeyEvent -= OnKeyEvent;
                myBixbyClient.notifySigninEvent -= ProcessSigninEvent;
                myBixbyClient.notifyNLGDoneEvent -= ProcessNLGDoneEvent;
                myBixbyClient.defaultPlayerEvent -= OnDefaultPlayerEvent;
                myBixbyClient = null;
            }
            myRemoteKeyManager.keyEvent -= OnKeyEvent;
            myRemoteKeyManager = null;
        }

        /// <summary>
        /// Initialization method for Bixby Client
        /// </summary>
        private void InitBixby()
        {
            // Without this guard a repeated "voice-client" command would attach every handler a
            // second time, and each Bixby event would then be raised twice; the second call only
            // logs.
            if (myBixbyClient == null)
            {
                myBixbyClient = new BixbyClient();
                myBixbyClient.notifyEvent += ProcessEvent;
                myBixbyClient.notifyKeyEvent += OnKeyEvent;
                myBixbyClient.notifySigninEvent += ProcessSigninEvent;
                myBixbyClient.notifyNLGDoneEvent += ProcessNLGDoneEvent;
                myBixbyClient.defaultPlayerEvent += OnDefaultPlayerEvent;
                // Tells the new client the screen state is NONE right after it is wired up.
                UpdateBixbyState(VoiceMusicScreenState.NONE);
            }
            else
            {
                Log.Info(Config.LogTag, "Already initialized");
            }
        }

        public void RequestNlg(NlgArgs nlgArgs)
        {
            // A null argument is logged as an empty string, and the request is skipped if Bixby
            // has not been initialized.
            Log.Info(Config.LogTag, nlgArgs?.ToString() ?? "");
            myBixbyClient?.RequestNlg (nlgArgs);
        }
        public void UpdateBixbyState(VoiceMusicScreenState screenState)
        {
            // Sends the enum name as text, e.g. VoiceMusicScreenState.NONE becomes "NONE".
            myBixbyClient?.UpdateApplicationState(screenState.ToString());
        }

        public void KeyEvent(object sender, Tizen.NUI.Window.KeyEventArgs s)
        {
            Log.Info(Config.LogTag, "Key.State:" + s.Key.State + "  Key.KeyPressedName:" + s.Key.KeyPressedName);

            // The raw NUI key arguments go to the remote key manager; any resulting key event
            // reaches subscribers through OnKeyEvent.
            myRemoteKeyManager.HandleKey(s);

            Log.Debug(Config.LogTag, "Finish  Key.State:" + s.Key.State + "  Key.KeyPressedName:" + s.Key.KeyPressedName);
        }

        private CPId getCpIdByGuiCpId(string guiCpId)
        {
            // Any id containing "Spotify" is folded to plain "Spotify" before the lookup, so a
            // value such as "SpotifyApp" resolves to the same CP as "Spotify". getStringItem never
            // yields null, so guiCpId is at least an empty string here.
            if (guiCpId.Contains("Spotify"))
            {
                guiCpId = "Spotify";
            }
            return CpInfoMap.GetByCpName(guiCpId).GetCpId();
        }

        private CPId getCpIdByPlayRequestCp(string playRequestCpName)
        {
            // Unlike getCpIdByGuiCpId, play-request names are looked up as given, with no Spotify
            // folding.
            return CpInfoMap.GetByCpName(playRequestCpName).GetCpId();
        }

        /// <summary>
        /// The order of the checks below matters, because each bool helper claims only its own
        /// commands. A command that matches nothing falls off the end silently, with no
        /// invalid-message event.
        /// </summary>
        public void AppControlEvent(JObject json)
        {
            // Newlines are replaced so a multi-line JSON payload is logged on a single line.
            Log.Info(Config.LogTag, json.ToString().Replace('\n', ' '));

            if (!getStringItem(json, "cmd", out string cmd))
            {
                Log.Error(Config.LogTag, "No 'cmd' argument, ignored");
                notifyInvalidMessage?.Invoke(this, null);
            }
            else if (cmd == "boot_time_launch" || cmd == "player_preload")
            {
                preloadAppEvent?.Invoke(this, new PreloadAppEventArgs(PreloadAppEventArgs.OperationE.Preload));
            }
            else if (cmd == "player_unload")
            {
                preloadAppEvent?.Invoke(this, new PreloadAppEventArgs(PreloadAppEventArgs.OperationE.Unload));
            }
            else if (cmd == "voice-client")
            {
                InitBixby();
            }
            else if (HandleBtConnectingCommand(cmd, json))
            {
            }
            else if (cmd == "mode_start")
            {
                HandleModeStartCommand(json);
            }
            else if (cmd == "mode_finish")
            {
                HandleModeFinishCommand(json);
            }
            else if (cmd == "signin_request")
            {
                HandleSigninRequestCommand(json);
            }
            else if (HandleMusicSearchResultCommand(cmd, json))
            {
            }
            else if (cmd == "key")
            {
                HandleKeyCommand(json);
            }
            else if (cmd == "play_request")
            {
                HandleVoiceCommand(json);
            }
            else if (cmd == "player_gui_show")
            {
                HandlePlayerUIRequest(UIEventArgs.EventType.SHOW, json);
            }
            else if (cmd == "player_gui_update")
            {
                HandlePlayerUIRequest(UIEventArgs.EventType.UPDATE, json);
            }
            else if (HandleUiShowHideCommand(cmd, json))
            {
            }
            else if (cmd == "set_default_cp")
            {
                HandleSetDefaultCp(json);
            }
        }

        /// <summary>
        /// Returns true for "bt_connected" and "bt_disconnected" even when the message is then
        /// rejected, which stops AppControlEvent from trying later handlers. For any other command
        /// it returns false at once and reads nothing from the JSON.
        /// </summary>
        private bool HandleBtConnectingCommand(string command, JObject json)
        {
            bool result = false;
            bool isConnecting = false;
            if (command == "bt_connected")
            {
                isConnecting = true;
            }
            else if (command == "bt_disconnected")
            {
                isConnecting = false;
            }
            else
            {
                return result;
            }

            result = true;

            if (!getStringItem(json, "gui_cp_id", out string guiCpId))
            {
                Log.Warn(Config.LogTag, "No mandatory argument gui_cp_id");
                notifyInvalidMessage?.Invoke(this, null);
                return result;
            }

            CPId cpIdE = getCpIdByGuiCpId(guiCpId);
            // Only the Bluetooth CP is accepted; any other resolved CP, including an unknown one,
            // is reported as an invalid message.
            if (cpIdE != CPId.CP_ID_BLUETOOTH)
            {
                Log.Error(Config.LogTag, "not supported cpIdE:" + cpIdE);
                notifyInvalidMessage?.Invoke(this, null);
                return result;
            }
            notifyBTConnectedEvent?.Invoke(this, isConnecting);
            return result;
        }

        /// <summary>
        /// gui_cp_id is required; a missing value or one that resolves to CP_ID_UNKNOWN is reported
        /// through notifyInvalidMessage.
        /// </summary>
        private void HandleModeStartCommand(JObject json)
        {
            if (!getStringItem(json, "gui_cp_id", out string guiCpId))
            {
                Log.Error(Config.LogTag, "gui_cp_id MUST be in the AppControl message");
                notifyInvalidMessage?.Invoke(this, null);
                return;
            }

            CPId cpIdE = getCpIdByGuiCpId(guiCpId);

            CPId agentIdE = CPId.CP_ID_UNKNOWN;
            // Only the exact, case-sensitive value "Continuity" sets the agent; any other agent_id
            // leaves Agent as CP_ID_UNKNOWN.
            if (getStringItem(json, "agent_id", out string agentId))
                if (agentId == "Continuity")
                    agentIdE = CPId.CP_ID_CONTINUITY; // Special case - if the agent_id == "Continuity", the switch is Agent->CP

            bool bNoMediaUI = false;
            // Only "yes" sets NoMediaUI; "true" or "1" leave it false, unlike
            // gui_position_auto_increment.
            if (getStringItem(json, "no_media_ui", out string noMediaUI))
                bNoMediaUI = (noMediaUI == "yes");

            // starting_from is handed to StartingFromParameter before the CP check, so it is
            // parsed even when the message is rejected below.
            if (getStringItem(json, "starting_from", out string startingFrom))
                StartingFromParameter.ParseParameter(startingFrom);

            if (cpIdE != CPId.CP_ID_UNKNOWN)
            {
                UIEventArgs args = new UIEventArgs() {
                    Agent = agentIdE,
                    CP = cpIdE,
                    NoMediaUI = bNoMediaUI,
                    RequestType = UIEventArgs.EventType.START };

                // Goes out on notifyInitialUIEvent, not notifyUIEvent.
                notifyInitialUIEvent?.Invoke(this, args);
            }
            else
            {
                Log.Error(Config.LogTag, $"gui_cp_id:{guiCpId} is not supported");
                notifyInvalidMessage?.Invoke(this, null);
            }
        }

        /// <summary>
        /// Validates the same way as mode_start but reads neither no_media_ui nor starting_from,
        /// and reports FINISH on notifyUIEvent.
        /// </summary>
        private void HandleModeFinishCommand(JObject json)
        {
            if (!getStringItem(json, "gui_cp_id", out string guiCpId))
            {
                Log.Error(Config.LogTag, "gui_cp_id MUST be in the AppControl message");
                notifyInvalidMessage?.Invoke(this, null);
                return;
            }

            CPId cpIdE = getCpIdByGuiCpId(guiCpId);

            CPId agentIdE = CPId.CP_ID_UNKNOWN;
            if (getStringItem(json, "agent_id", out string agentId))
                if (agentId == "Continuity")
                    agentIdE = CPId.CP_ID_CONTINUITY; // Special case - if the agent_id == "Continuity", the switch is Agent->CP

            if (cpIdE != CPId.CP_ID_UNKNOWN)
            {
                UIEventArgs e = new UIEventArgs() {
                    CP = cpIdE,
                    Agent = agentIdE,
                    RequestType = UIEventArgs.EventType.FINISH };

                notifyUIEvent?.Invoke(this, e);
            }
            else
            {
                Log.Error(Config.LogTag, $"gui_cp_id:{guiCpId} is not supported");
                notifyInvalidMessage?.Invoke(this, null);
            }
        }

        /// <summary>
        /// Never rejects a message: a missing app id or gui_cp_id leaves that field at its default,
        /// and ForcedSignin is always set.
        /// </summary>
        private void HandleSigninRequestCommand(JObject json)
        {
            SigninEventArgs args = new SigninEventArgs();
            args.ForcedSignin = true;

            if (getStringItem(json, "signin_request_cp_app_id", out string cpAppId))
            {
                args.CPAppId = cpAppId;
            }

            if (getStringItem(json, "gui_cp_id", out string guiCpId))
            {
                args.CP = getCpIdByGuiCpId(guiCpId);
            }

            notifySigninEvent?.Invoke(this, args);
        }

        /// <summary>
        /// Claims the three search-result commands in the same way the Bluetooth helper claims its
        /// two, returning true even when gui_cp_id is missing.
        /// </summary>
        private bool HandleMusicSearchResultCommand(string command, JObject json)
        {
            bool result = false;

            SearchMusicResultEventArgs args = new SearchMusicResultEventArgs();

            if (command == "error_signin")
            {
                args.CpResponseResult = CPReponseResult.CP_RESPONSE_NO_LOGIN;
            }
            else if (command == "error_searchitem")
            {
                args.CpResponseResult = CPReponseResult.CP_RESPONSE_NO_SEARCH_RESULT;
            }
            else if (command == "success_searchitem")
            {
                args.CpResponseResult = CPReponseResult.CP_RESPONSE_OK;
            }
            else
            {
                return result;
            }
            result = true;

            if (!getStringItem(json, "gui_cp_id", out string guiCpId))
            {
                Log.Warn(Config.LogTag, "No mandatory argument gui_cp_id");
                notifyInvalidMessage?.Invoke(this, null);
                return result;
            }
            // The CP is not checked against CP_ID_UNKNOWN here, so an unrecognised gui_cp_id still
            // raises the result event.
            args.CpIdE = getCpIdByGuiCpId(guiCpId);

            notifySearchMusicResult?.Invoke(this, args);
            return result;
        }

        /// <summary>
        /// A missing key_value only logs a warning and raises no invalid-message event.
        /// </summary>
        private void HandleKeyCommand(JObject json)
        {
            Log.Info(Config.LogTag, json.ToString());
            string keyValueName = "key_value";
            if (!getStringItem(json, keyValueName, out string keyValue))
            {
                Log.Warn(Config.LogTag, "No '" + keyValueName + "' argument");
                return;
            }

            // Each row maps an incoming key_value to the key name passed to
            // RemoteKeyManager.HandleKey; matching is case-sensitive, so "Play" matches no row.
            string[,] keymap =
            {
                { "play",  "Play"     },
                { "pause", "Pause"    },
                { "stop",  "Stop"     },
                { "next",  "Next"     },
                { "previous", "Previous"  },
                { "info",  "Info"     },
                { "restart", "Restart"  },
            };

            // GetLength(0) is the row count, seven here; break stops at the first match, and a
            // value with no row is dropped silently.
            for (int i = 0; i < keymap.GetLength(0); ++i)
            {
                if (keyValue == keymap[i, 0])
                {
                    myRemoteKeyManager.HandleKey(keymap[i, 1]);
                    break;
                }
            }
        }

        /// <summary>
        /// Every field is optional; getStringItem leaves absent ones as empty strings, not null.
        /// </summary>
        private void HandleVoiceCommand(JObject json)
        {
            Log.Info(Config.LogTag, json.ToString());

            MusicEventArgs args = new MusicEventArgs();
            getStringItem(json, "play_request_title",   out string title);
            args.Title = title;
            getStringItem(json, "play_request_artist",  out string artist);
            args.Artist = artist;
            getStringItem(json, "play_request_album",   out string album);
            args.Album = album;
            getStringItem(json, "play_request_mood",    out string mood);
            args.Mood = mood;
            getStringItem(json, "play_request_genre",   out string genre);
            args.Genre = genre;

            // The default CP is updated before play_request_cp is resolved, so when the same
            // message also names an unknown CP, the fallback below uses this new default.
            if (getStringItem(json, "play_request_cp_select", out string playRequestCpSelect))
            {
                Log.Info(Config.LogTag, "play_request_cp_select: " + playRequestCpSelect);
                CpInfoMap.SetDefaultCp(playRequestCpSelect);
            }
            getStringItem(json, "play_request_cp", out string playRequestCpName);
            // A missing play_request_cp is looked up as an empty string and, if that resolves to
            // unknown, replaced by the default CP.
            args.CP = getCpIdByPlayRequestCp(playRequestCpName);
            if (args.CP == CPId.CP_ID_UNKNOWN)
            {
                Log.Info(Config.LogTag, "play_request_cp:" + playRequestCpName + "  unknown, use default value");
                args.CP = CpInfoMap.GetDefaultCp().GetCpId();
            }
            getStringItem(json, "play_request_cp_app_id",   out string cpAppId);
            args.CPAppId = cpAppId;
            getStringItem(json, "play_request_nlp",    out string naturalLanguage);
            args.NaturalLanguage = naturalLanguage;
            getStringItem(json, "play_request_tpo",    out string Tpo);
            args.Tpo = Tpo;

            // The presence of cp_login, whatever its value, turns the message into a sign-in
            // request for the default CP, and the voice event is then not raised.
            if (getStringItem(json, "cp_login", out string isCpLogin))
            {
                Log.Info(Config.LogTag, "cp_login:" + isCpLogin);
                SigninEventArgs eventArgs = new SigninEventArgs();
                eventArgs.ForcedSignin = true;
                eventArgs.CP = CpInfoMap.GetDefaultCp().GetCpId();
                if (args.CPAppId != null)
                {
                    eventArgs.CPAppId = args.CPAppId;
                }
                notifySigninEvent?.Invoke(this, eventArgs);
            }
            else
            {
                Log.Info(Config.LogTag, "");
                notifyVoiceEvent?.Invoke(this, args);
            }
        }

        /// <summary>
        /// value is always non-null: "" when the key is absent or the lookup throws, for example
        /// when json is null. The method returns true only when the key exists, so callers can tell
        /// a missing field from an empty one.
        /// </summary>
        private bool getStringItem(JObject json, string name, out string value)
        {
            value = "";
            try
            {
                var jToken = json.GetValue(name);
                if (jToken != null)
                {
                    // For a non-string token such as a number or an object, this yields the
                    // token's JSON text.
                    value = jToken.ToString();
                    return true;
                }
            }
            catch (Exception)
            {
                // Do nothing - (this where "no item" exception is handled)
            }
            return false;
        }

        /// <summary>
        /// Agent is always unknown for player GUI requests, and CP keeps its default when gui_cp_id
        /// is absent.
        /// </summary>
        private void HandlePlayerUIRequest(UIEventArgs.EventType state, JObject json)
        {
            Log.Info(Config.LogTag, json.ToString().Replace('\n', ' '));

            UIEventArgs eventArgs = new UIEventArgs();
            eventArgs.Agent = CPId.CP_ID_UNKNOWN;
            eventArgs.RequestType = state;

            getStringItem(json, "gui_player_request_id", out string id);
            eventArgs.RequestID = id;

            if (getStringItem(json, "gui_cp_id", out string guiCpId))
            {
                eventArgs.CP = getCpIdByGuiCpId(guiCpId);
            }

            if (state == UIEventArgs.EventType.SHOW || state == UIEventArgs.EventType.UPDATE)
            {
                getStringItem(json, "gui_player_album_art", out string albumArt);
                eventArgs.AlbumArt = albumArt;
                getStringItem(json, "gui_player_state", out string playerState);
                eventArgs.State = playerState;
                getStringItem(json, "gui_player_title", out string title);
                eventArgs.Title = title;
                getStringItem(json, "gui_player_artist", out string artist);
                eventArgs.Artist = artist;
                getStringItem(json, "gui_player_album", out string album);
                eventArgs.Album = album;
                // A duration such as "215000" becomes 215000; empty, fractional or overflowing
                // text throws, is logged, and leaves Duration unchanged.
                if (getStringItem(json, "gui_player_duration", out string duration))
                {
                    try
                    {
                        eventArgs.Duration = Convert.ToInt64(duration);
                    }
                    catch (Exception e)
                    {
                        Log.Info(Config.LogTag, "Exception while parsing Duration: " + e);
                    }
                }
                // Position is parsed the same way as duration and is likewise left unchanged when
                // parsing fails.
                if (getStringItem(json, "gui_player_position", out string currentPosition))
                {
                    try
                    {
                        eventArgs.Position = Convert.ToInt64(currentPosition);
                    }
                    catch (Exception e)
                    {
                        Log.Info(Config.LogTag, "Exception while parsing CurrentPosition: " + e);
                    }
                }
                if (getStringItem(json, "gui_position_auto_increment", out string increment))
                {
                    // Accepts "yes", "true" or "1", case-sensitive; when the field is absent
                    // PositionAutoIncrement is left untouched.
                    eventArgs.PositionAutoIncrement = (increment == "yes" || increment == "true" || increment == "1");
                }
                getStringItem(json, "gui_cp_icon", out string cpIcon);
                eventArgs.cpIcon = cpIcon;
                getStringItem(json, "gui_cp_login", out string cpLogin);
                // An absent gui_cp_login reads as "", so CPLogin becomes false rather than being
                // left at its default.
                eventArgs.CPLogin = (cpLogin == "yes");
            }

            notifyUIEvent?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// Returns false for any command other than "ui_show" or "ui_hide", so AppControlEvent
        /// keeps searching; no payload fields are read.
        /// </summary>
        private bool HandleUiShowHideCommand(string command, JObject json)
        {
            bool uiVisible = true;
            if (command == "ui_show")
            {
                uiVisible = true;
            }
            else if (command == "ui_hide")
            {
                uiVisible = false;
            }
            else
            {
                return false;
            }

            UiVisibilityEventArgs args = new UiVisibilityEventArgs();
            args.Visible = uiVisible;
            uiVisibilityEvent?.Invoke(this, args);
            return true;
        }

        private void HandleSetDefaultCp(JObject json)
        {
            Log.Info(Config.LogTag, json.ToString().Replace('\n', ' '));
            DefaultPlayerEventArgs args = new DefaultPlayerEventArgs();
            // Without default_cp nothing is raised and no invalid-message event is sent; the name
            // is looked up with no Spotify folding, and country is optional.
            if (getStringItem(json, "default_cp", out string defaultCp))
            {
                args.CpId = CpInfoMap.GetByCpName(defaultCp).GetCpId();
                if (getStringItem(json, "country", out string country))
                {
                    args.Country = country;
                }
                defaultPlayerEvent?.Invoke(this, args);
            }
        }

        /// <summary>
        /// Notification method of ProcessEvent for Bixby voice command
        /// </summary>
        /// <param name="e">Event Args</param>
        public void ProcessEvent(object sender, MusicEventArgs e)
        {
            // The original sender is forwarded, so subscribers see the Bixby client, not this
            // InputManager, as the source.
            Log.Info(Config.LogTag, sender.ToString());
            notifyVoiceEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// Notification method of key for Bixby or Remote Key command
        /// </summary>
        /// <param name="e">Event Args</param>
        private void OnKeyEvent(object sender, KeyEventArgs e)
        {
            Log.Info(Config.LogTag, sender.ToString());
            // The sender is whichever object raised the key event, either the remote key manager
            // or the Bixby client.
            notifyKeyEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// Notification method of sigin for Bixby or Remote Key command
        /// </summary>
        /// <param name="e">Event Args</param>
        public void ProcessSigninEvent(object sender, SigninEventArgs e)
        {
            Log.Info(Config.LogTag, sender.ToString());
            // The incoming arguments object itself is changed before forwarding, so the sender's
            // instance also ends up with ForcedSignin set.
            e.ForcedSignin = true;
            notifySigninEvent?.Invoke(sender, e);
        }

        public void ProcessNLGDoneEvent(object sender, NLGType e)
        {
            Log.Info(Config.LogTag, sender.ToString());
            // Passes the NLG completion type through unchanged, together with the Bixby client as
            // sender.
            notifyNLGDoneEvent?.Invoke(sender, e);
        }

        public void OnDefaultPlayerEvent(object sender, DefaultPlayerEventArgs e)
        {
            // Shares defaultPlayerEvent with the "set_default_cp" path.
            Log.Info(Config.LogTag, "sender:" + sender);
            defaultPlayerEvent?.Invoke(sender, e);
        }

    }
}
