/*
 * Bridges one media-control server app, identified by its app id, to this app's UI and app logic.
 * It forwards search requests and key events to the McClient, and turns the client's server
 * callbacks into three events. Start opens the client and looks for a server that is already
 * running. When the target server starts later, a one-shot 50 ms timer re-sends the last search
 * request. Metadata and playback-state callbacks both write into one shared UIEventArgs that
 * travels with every UI event. Search keeps the response id returned by the server so that a later
 * "searchresponseevent" can be checked against it.
 */
using System;
using System.Diagnostics;
using Tizen;
using Tizen.Applications;
using Tizen.Multimedia;
using Tizen.Multimedia.Remoting;

using MyMediaControlPlaybackState = Tizen.Multimedia.Remoting.MediaControlPlaybackState;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace VoiceMusic
{
    public class McClientAdapter
    {
        /// <summary>
        /// Raised with cmd "player_gui_update" or "player_gui_show". Its uiEventArgs is always the
        /// shared m_uieStored instance, so handlers that keep it will see later changes.
        /// </summary>
        public event EventHandler<McUiEventArgs> McUiEvent;
        /// <summary>
        /// Raised once for every "searchresponseevent" custom command, whether it matched or not.
        /// </summary>
        public event EventHandler<SearchMusicResultEventArgs> McSearchResponseEvent;
        public event EventHandler<McAppEventArgs> McAppEvent;

        /// <summary>
        /// Set to null by Destroy; Search and the timer tick check for null before using it.
        /// </summary>
        private McClient m_mmClient;
        private string m_mcServerAppId;
        /// <summary>
        /// True between a ServerStarted and a ServerStopped for m_mcServerAppId; Search sends
        /// nothing while it is false.
        /// </summary>
        private bool m_bMcConnected;

        /// <summary>
        /// Metadata updates fill title, artist, album, art and duration, while playback updates
        /// fill state and position, so each UI event carries the latest of both.
        /// </summary>
        private UIEventArgs m_uieStored = new UIEventArgs();

        /// <summary>
        /// Used as a one-shot timer: the tick handler returns false, and the timer is re-armed only
        /// by OnServerStarted or by the tick itself while the server is not connected.
        /// </summary>
        private Tizen.NUI.Timer m_searchDelayTimer = new Tizen.NUI.Timer(0);
        private const int SearchDelay = 50; // ms
        /// <summary>
        /// True only during Start's own SearchForExistingServer call, so a server found there does
        /// not also schedule the delayed search.
        /// </summary>
        private bool m_bPreExistingServer = false;

        /// <summary>
        /// Id from the reply to the last Search. It is empty if that reply had no id, and it is
        /// kept unchanged if the search threw or returned null.
        /// </summary>
        private string m_searchResponseId = "";

        /// <summary>
        /// Last non-null request given to Search, stored even when not connected, so the timer can
        /// send it once the server starts.
        /// </summary>
        private MusicEventArgs m_musicEventArgs;

        public McClientAdapter(string mcServerAppId)
        {
            Log.Info ("VOICEMUSIC", "mcServerAppId:" + mcServerAppId);
            m_mcServerAppId = mcServerAppId;
            m_mmClient = new McClient (mcServerAppId);
            m_mmClient.ServerStarted += OnServerStarted;
            m_mmClient.ServerStopped += OnServerStopped;
            m_mmClient.MetadataUpdated += ServerMetadataUpdatedHandler;
            m_mmClient.PlaybackStateUpdated += ServerPlaybackStateUpdatedHandler;
            m_mmClient.CustomCommandReceived += ServerCustomCommandReceivedHandler;
        }

        public void Destroy()
        {
            Log.Info ("VOICEMUSIC", "Start");
            m_mmClient.ServerStarted -= OnServerStarted;
            m_mmClient.ServerStopped -= OnServerStopped;
            m_mmClient.MetadataUpdated -= ServerMetadataUpdatedHandler;
            m_mmClient.PlaybackStateUpdated -= ServerPlaybackStateUpdatedHandler;
            m_mmClient.CustomCommandReceived -= ServerCustomCommandReceivedHandler;
            // The client is stopped before it is destroyed, and the handlers are removed first so
            // that no callback reaches this object during teardown.
            m_mmClient.Stop ();
            m_mmClient.Destroy ();
            m_mmClient = null;
            Log.Debug ("VOICEMUSIC", "Finish");
        }

        public void SearchForExistingServer()
        {
            Log.Info ("VOICEMUSIC", "");
            m_mmClient.SearchForExistingServer ();
        }

        public void Start()
        {
            Log.Info("VOICEMUSIC", "");
            m_mmClient.Start ();
            // Add
            m_searchDelayTimer.Tick += SearchDelayTimer_Tick;
            // Search
            m_bPreExistingServer = true;
            // The flag brackets the call: if OnServerStarted runs while it is set, the delayed
            // search is not scheduled.
            m_mmClient.SearchForExistingServer ();
            // Cleared so that a server starting after this point does trigger the delayed search.
            m_bPreExistingServer = false;
        }

        public void Stop()
        {
            Log.Info ("VOICEMUSIC", "");
            m_mmClient.Stop ();
            // Remove
            m_searchDelayTimer.Tick -= SearchDelayTimer_Tick;
            // Stopping the timer too keeps a pending delayed search from firing after Stop.
            m_searchDelayTimer.Stop ();
        }

        public class McUiEventArgs : EventArgs
        {
            public McUiEventArgs ()
            {
                bMetaData = false;
                cmd = "";
            }
            public UIEventArgs uiEventArgs { get; set; }
            public bool bMetaData { get; set; }
            public string cmd { get; set; }
        }

        public class McAppEventArgs : EventArgs
        {
            /// <summary>
            /// Unknown (0) is the default, so it is what callers get for an unrecognised
            /// "app_event" value.
            /// </summary>
            public enum AppEventTypeE
            {
                Unknown = 0,
                ModeFinish = 1,
                ErrorSignIn = 2,
                ServerDisconnected = 3
            }
            public AppEventTypeE AppEventType { get; set; }
        }

        /// <summary>
        /// Passes six fields of the request to the client. Search only calls this with a non-null
        /// argument, and any exception from the await propagates back to Search.
        /// </summary>
        private async Task<Bundle> SearchMc(MusicEventArgs mEA)
        {
            Log.Info("VOICEMUSIC", mEA?.ToString() ?? "");
            Bundle returnValue = await m_mmClient.Search(mEA.Artist, mEA.Album, mEA.Genre, mEA.Title, mEA.Mood, mEA.Tpo);
            Log.Info("VOICEMUSIC", "");
            return returnValue;
        }

        public void ProcessKeyEvent(KeyEventArgs s)
        {
            Log.Info ("VOICEMUSIC", "s.KeyName: " + s.KeyName);
            m_mmClient.ProcessKeyEvent (s.KeyName);
        }

        private void OnServerStarted(object sender, MediaControlServerStartedEventArgs ea)
        {
            Log.Info ("VOICEMUSIC", "ea.Controller.serverAppId:" + ea.Controller.ServerAppId +
                "   ea.Controller.IsStopped:" + ea.Controller.IsStopped.ToString());
            // Starts of other servers are ignored; only the configured app id changes the
            // connection state.
            if (ea.Controller.ServerAppId == m_mcServerAppId) {
                m_bMcConnected = true;
                if (m_bPreExistingServer == false) {
                    Log.Info ("VOICEMUSIC", "Start search delay timer");
                    m_searchDelayTimer.Interval = SearchDelay;
                    m_searchDelayTimer.Start ();
                }
            }
        }

        private void OnServerStopped(object sender, MediaControlServerStoppedEventArgs ea)
        {
            Log.Info ("VOICEMUSIC", "ea.ServerAppId:" + ea.ServerAppId);
            // Only the configured server's stop clears the connection and raises
            // ServerDisconnected.
            if (ea.ServerAppId == m_mcServerAppId) {
                m_bMcConnected = false;

                McAppEventArgs a = new McAppEventArgs();
                a.AppEventType = McAppEventArgs.AppEventTypeE.ServerDisconnected;
                McAppEvent?.Invoke (this, a);
            }
        }

        private bool SearchDelayTimer_Tick(object source, Tizen.NUI.Timer.TickEventArgs a)
        {
            try {
                Log.Info ("VOICEMUSIC", "");
                if (m_mmClient != null) {
                    if (m_bMcConnected) {
                        // Search is async void, so this returns at its first await. Exceptions
                        // after that are handled inside Search, not by this catch. If no request
                        // was stored yet, Search just logs and returns.
                        Search (m_musicEventArgs);
                        Log.Info ("VOICEMUSIC", "");
                    } else {
                        // Not connected yet, so the check is retried every 50 ms until connected.
                        m_searchDelayTimer.Interval = SearchDelay;
                        m_searchDelayTimer.Start ();
                    }
                }
            } catch (Exception e) {
                Log.Warn ("VOICEMUSIC", "exception: " + e);
            }
            Log.Info ("VOICEMUSIC", "");
            // Returning false stops the NUI timer; a re-arm above restarts it.
            return false; // Stop timer
        }

        /// <summary>
        /// Fire-and-forget: the caller cannot await the result, and the search reply is only read
        /// here for its ids. Example: a call while disconnected stores the request, logs, and sends
        /// nothing until the server starts.
        /// </summary>
        public async void Search(MusicEventArgs musicEventArgs)
        {
            Log.Info ("VOICEMUSIC", "");
            if (musicEventArgs == null) {
                Log.Info ("VOICEMUSIC", "musicEventArgs==null, ignored");
                return;
            }
            if (m_mmClient != null) {
                m_musicEventArgs = musicEventArgs;
                if (m_bMcConnected == true) {
                    Bundle b = null;
                    try {
                        b = await SearchMc (musicEventArgs);
                    } catch (Exception e) {
                        Log.Warn ("VOICEMUSIC", "exception: " + e);
                    }
                    Log.Info ("VOICEMUSIC", "");
                    if (b != null) {
                        Log.Debug ("VOICEMUSIC", "");
                        string searchResponseIdItem = "";
                        // A missing key yields an empty id, so a later response carrying any id
                        // will not match.
                        if (b.Contains ("search_response_id") == true) {
                            searchResponseIdItem = b.GetItem<string> ("search_response_id");
                        }
                        m_searchResponseId = searchResponseIdItem;
                        // gui_cp_id is read only for logging.
                        string guiCpIdItem = "";
                        if (b.Contains ("gui_cp_id") == true) {
                            guiCpIdItem = b.GetItem<string> ("gui_cp_id");
                        }
                        Log.Info ("VOICEMUSIC", "searchResponseIdItem:" + searchResponseIdItem + "  guiCpIdItem:" + guiCpIdItem);
                    }
                    Log.Info ("VOICEMUSIC", "");
                } else {
                    Log.Info ("VOICEMUSIC", "m_bMcConnected==false");
                }
            } else {
                Log.Info ("VOICEMUSIC", "m_mmClient==null");
            }
            Log.Info ("VOICEMUSIC", "");
        }

        /// <summary>
        /// Always writes cmd, request id and CP name, then each UI field only when it is non-null.
        /// Example: Title "A" with a null Artist adds gui_player_title but no gui_player_artist.
        /// The CP name comes from the CpInfoMap entry for cpId.
        /// </summary>
        public static JObject PrepareJson(UIEventArgs uiEventArgs, CPId cpId, string cmd)
        {
            Log.Info ("VOICEMUSIC", "cmd:" + cmd);

            JObject jo = new JObject ();
            jo.Add ("cmd", cmd);
            jo.Add ("gui_player_request_id", cpId.ToString ());
            jo.Add ("gui_cp_id", CpInfoMap.GetByCpId(cpId).GetCpName ());
            // Add UI Parameters
            if (uiEventArgs.Title != null) {
                jo.Add ("gui_player_title", uiEventArgs.Title);
            }
            if (uiEventArgs.Artist != null) {
                jo.Add ("gui_player_artist", uiEventArgs.Artist);
            }
            if (uiEventArgs.Album != null) {
                jo.Add ("gui_player_album", uiEventArgs.Album);
            }
            if (uiEventArgs.AlbumArt != null) {
                jo.Add ("gui_player_album_art", uiEventArgs.AlbumArt);
            }
            if (uiEventArgs.Duration != null) {
                jo.Add ("gui_player_duration", uiEventArgs.Duration);
            }
            if (uiEventArgs.State != null) {
                jo.Add ("gui_player_state", uiEventArgs.State);
            }
            if (uiEventArgs.Position != null) {
                jo.Add ("gui_player_position", uiEventArgs.Position);
            }
            
            return jo;
        }

        private void ServerPlaybackStateUpdatedHandler(object sender, PlaybackStateUpdatedEventArgs ea)
        {
            try {
                Log.Info ("VOICEMUSIC", "ea.State:" + ea.State.ToString() + 
                    "  ea.Position:" + ea.Position.ToString());
                m_uieStored.RequestType = UIEventArgs.EventType.UPDATE;
                // Every state other than Playing, such as Stopped, is reported as "PAUSED".
                if (ea.State == MyMediaControlPlaybackState.Playing) {
                    m_uieStored.State = "PLAYING";
                } else {
                    m_uieStored.State = "PAUSED";
                }
                m_uieStored.Position = ea.Position;
                McUiEventArgs a = new McUiEventArgs();
                a.uiEventArgs = m_uieStored;
                a.cmd = "player_gui_update";
                McUiEvent?.Invoke (this, a);
            } catch (Exception e) {
                Log.Error ("VOICEMUSIC", "exception:" + e);
            }
        }

        private void ServerMetadataUpdatedHandler(object sender, MetadataUpdatedEventArgs ea)
        {
            try {
                Log.Info ("VOICEMUSIC", "");
                MediaControlMetadata mcm = ea.Metadata;
                Log.Info ("VOICEMUSIC", "mcm.Title:" + mcm.Title);
                Log.Info ("VOICEMUSIC", "  mcm.Artist:" + mcm.Artist);
                Log.Info ("VOICEMUSIC", "  mcm.Album:" + mcm.Album);
                Log.Info ("VOICEMUSIC", "  mcm.Duration:" + mcm.Duration);
                Log.Info ("VOICEMUSIC", "  mcm.AlbumArtPath:" + mcm.AlbumArtPath);
                m_uieStored.RequestType = UIEventArgs.EventType.UPDATE; 
                m_uieStored.Title = mcm.Title;
                m_uieStored.Artist = mcm.Artist;
                m_uieStored.Album = mcm.Album;
                m_uieStored.AlbumArt = mcm.AlbumArtPath;
                // -1 resets the position for the new metadata until the next playback-state update
                // sets it.
                m_uieStored.Position = -1;
                try {
                    // Converted and multiplied by 1000 (e.g. 215 becomes 215000). If conversion
                    // fails, the previous Duration stays and the event is still raised.
                    m_uieStored.Duration = (Convert.ToInt64(mcm.Duration) * 1000); // ms
                } catch (Exception e) {
                    Log.Info ("VOICEMUSIC", "Exception while parsing Duration: " + e);
                }
                string cmd = "player_gui_update";
                Log.Info ("VOICEMUSIC", "Dbg.MelonMetadataUpdateAsShow:" + Dbg.MelonMetadataUpdateAsShow.ToString ());
                // A debug switch turns metadata updates into show requests instead of updates.
                if (Dbg.MelonMetadataUpdateAsShow) {
                    cmd = "player_gui_show";
                }
                McUiEventArgs a = new McUiEventArgs();
                a.uiEventArgs = m_uieStored;
                // Marks this event as coming from metadata, unlike playback-state updates.
                a.bMetaData = true;
                a.cmd = cmd;
                McUiEvent?.Invoke (this, a);
            } catch (Exception e) {
                Log.Error ("VOICEMUSIC", "exception:" + e);
            }
        }

        private void ServerCustomCommandReceivedHandler(object sender, CustomCommandReceivedEventArgs ea)
        {
            Log.Info ("VOICEMUSIC", "");
            CustomCommand c = ea.Command;
            Log.Info ("VOICEMUSIC", "command.Action:" + c.Action);
            Bundle b = c.Bundle;
            // Every value is read as a string, for logging only.
            foreach (var key in b.Keys) {
                string value = b.GetItem<string> (key);
                Log.Debug ("VOICEMUSIC", "key:" + key + "  value:" + value);
            }

            if (c.Action == "customevent") {
                // ui_event is checked before app_event, and only "player_gui_show" is acted on.
                // Other ui_event values raise nothing.
                if (b.Contains ("ui_event") == true) {
                    string uiEventItem = b.GetItem<string> ("ui_event");
                    if (uiEventItem == "player_gui_show") {
                        // Turns the shared args into a show request; later metadata or playback
                        // updates set it back to UPDATE.
                        m_uieStored.RequestType = UIEventArgs.EventType.SHOW;
                        McUiEventArgs a = new McUiEventArgs();
                        a.uiEventArgs = m_uieStored;
                        a.cmd = "player_gui_show";
                        McUiEvent?.Invoke (this, a);
                    }
                } else if (b.Contains ("app_event") == true) {
                    string appEventItem = b.GetItem<string> ("app_event");
                    Log.Debug ("VOICEMUSIC", "appEventItem:" + appEventItem);
                    McAppEventArgs a = new McAppEventArgs();
                    if (appEventItem == "mode_finish") {
                        a.AppEventType = McAppEventArgs.AppEventTypeE.ModeFinish;
                    } else if (appEventItem == "error_signin") {
                        a.AppEventType = McAppEventArgs.AppEventTypeE.ErrorSignIn;
                    }
                    McAppEvent?.Invoke (this, a);
                }
            } else if (c.Action == "searchresponseevent") {
                SearchMusicResultEventArgs a = new SearchMusicResultEventArgs();
                bool bUseSearchResponseId = false;
                if (b.Contains ("search_response_id") == true) {
                    string searchResposeIdItem = b.GetItem<string> ("search_response_id");
                    if (searchResposeIdItem == m_searchResponseId) {
                        bUseSearchResponseId = true;
                    } else {
                        Log.Warn ("VOICEMUSIC", "search_response_id from request and response not matched!");
                        a.CpResponseResult = CPReponseResult.CP_RESPONSE_CP_ERROR;
                    }
                }
                if (b.Contains ("search_result") == true) {
                    string searchResultItem = b.GetItem<string> ("search_result");
                    Log.Info ("VOICEMUSIC", "searchResultItem:" + searchResultItem + "  bUseSearchResponseId:" + bUseSearchResponseId);
                    if (searchResultItem == "success_searchitem") {
                        if (bUseSearchResponseId == true) {
                            a.CpResponseResult = CPReponseResult.CP_RESPONSE_OK;
                        } else {
                            Log.Warn ("VOICEMUSIC", "Not expected response, ignored!");
                            a.CpResponseResult = CPReponseResult.CP_RESPONSE_CP_ERROR;
                        }
                    } else if (searchResultItem == "error_searchitem") {
                        a.CpResponseResult = CPReponseResult.CP_RESPONSE_NO_SEARCH_RESULT;
                    }
                }
                // Raised even when neither key was present, with CpResponseResult left at its
                // default.
                McSearchResponseEvent?.Invoke (this, a);
            }
            Log.Debug ("VOICEMUSIC", "Finished");
        }
    }
}
