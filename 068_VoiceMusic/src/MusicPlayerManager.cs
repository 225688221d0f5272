/*
 * Coordinates voice-requested music playback. A search request goes out as an event, and a
 * returned media ID list is wrapped in a station or item information object that decides which
 * item comes next. Each item-details response sets the current item, updates the UI and starts the
 * player. Player events then drive the state, the duration and a one-second position timer, and
 * reaching the end of the last item asks for more IDs. All content-provider result codes pass
 * through one handler, which reports the first result after a search or skip to listeners and
 * decides whether playback can go on.
 */
using System;
using System.Collections.Concurrent;
using Tizen.NUI;
using VoiceMusic.Player;

namespace VoiceMusic {
    /// <summary>
    /// Outgoing requests and notifications leave only through the events below, and the private
    /// Process handlers forward the UI's and the media information object's events onto them.
    /// </summary>
    internal class MusicPlayerManager : IMusicPlayerManager {
        public event EventHandler<MusicEventArgs> requestSearch;
        public event EventHandler<PlayerState> notifyPlayerState;
        public event EventHandler<PlayerStateEventArgs> notifyPlayTime;
        public event EventHandler<UIEventArgs> requestUpdateUI;
        public event EventHandler<PlayerPositionEventArgs> notifyCurrentPosition;
        public event EventHandler<MediaIDEventArgs> requestMediaItemInformation;
        public event EventHandler requestStationInformation;
        public event EventHandler requestPreviousSongStationInformation;
        public event EventHandler requestAppendMediaID;
        public event EventHandler notifyStopMusicPlayer;
        public event EventHandler<SearchMusicResultEventArgs> notifySearchMusicResult;
        public event EventHandler<PlayerErrorEventArgs> playerErrorEvent;

        /// <summary>
        /// Null after Deinit, for example once Stop has run, and recreated by PreparePlayer. Each
        /// method here that uses it checks for null first.
        /// </summary>
        private IMusicPlayer myMusicPlayerInterface;
        /// <summary>
        /// Fires every 1000 ms while running, and its Tick handler's return value decides whether
        /// it keeps running.
        /// </summary>
        private Timer currentPositionTimer;
        /// <summary>
        /// Starts as an empty item, so the ContentURI checks in Play, Pause, Next and the others
        /// fail gracefully before any song arrives. Each successful SetMediaItemInformation
        /// replaces it.
        /// </summary>
        private MusicItem  myCurrentMusicItem;
        /// <summary>
        /// Mirrors the last state the player reported. PlayBack and the timer tick read it.
        /// </summary>
        private PlayerState myCurrentPlayerState;
        private MusicPlayerUI myMusicPlayerUI;
        /// <summary>
        /// Assigned by SetMediaItemList and replaced by each new list. Next, Previous and the
        /// end-of-media handling ask it for the next or previous item.
        /// </summary>
        private MediaInformation myMediaInformation;
        /// <summary>
        /// Set again for every new list and cleared after the first item's information reaches the
        /// UI. This makes the UI show itself automatically once per list.
        /// </summary>
        private bool isFirstMedia;
        /// <summary>
        /// Armed by PreparePlayer and by the Next and Previous keys. HandleCPServerError reports
        /// only the first provider result after arming and then clears it, so later results are
        /// handled silently.
        /// </summary>
        private bool needReponseCPError;
        /// <summary>
        /// Last position read from the player. Play resets it to 0, so the UI for a new song starts
        /// at zero.
        /// </summary>
        private long currentPosition;

        public MusicPlayerManager() {
            Tizen.Log.Info("VOICEMUSIC", "");

            Init();
        }

        private void Init() {
            Tizen.Log.Info("VOICEMUSIC", "");

            myMusicPlayerInterface = new MusicPlayerInterfaceAsync();
            myMusicPlayerInterface.notifyPlayerEvent += ProcessPlayerEvent;

            /* Set timer for current position */
            currentPositionTimer = new Timer(1000);
            // Registered once here. Start and Stop calls later only toggle the same timer.
            currentPositionTimer.Tick += PositionUpdateTimerTick;
            myCurrentPlayerState = PlayerState.NO_MEDIA;

            myCurrentMusicItem = new MusicItem();

            myMusicPlayerUI = new MusicPlayerUI();
            // UI events are forwarded unchanged through requestUpdateUI.
            myMusicPlayerUI.notifyUIEvent += ProcessUIEvent;

            isFirstMedia = true;
            needReponseCPError = false;
        }

        /// <summary>
        /// Destroys and detaches only the player. The timer, the UI and the media information stay,
        /// so PreparePlayer can rebuild just the player.
        /// </summary>
        private void Deinit() {
            Tizen.Log.Info("VOICEMUSIC", "");

            // The null check makes a repeated call do nothing.
            if (myMusicPlayerInterface != null) {
                myMusicPlayerInterface.Destroy();
                myMusicPlayerInterface.notifyPlayerEvent -= ProcessPlayerEvent;
                myMusicPlayerInterface = null;
            }
        }

        /// <summary>
        /// Records the mood and genre for KPI logging, recreates the player if an earlier Stop
        /// destroyed it, arms the one-time result report and raises requestSearch. A null argument
        /// is logged and ignored.
        /// </summary>
        public void PreparePlayer(MusicEventArgs musicEvent) {
            if (musicEvent == null) {
                Tizen.Log.Error("VOICEMUSIC", "Event argument is null!!");
                return;
            }

            Tizen.Log.Info("VOICEMUSIC", musicEvent?.ToString()??"");

            VMKPILogger.setTPOUsage(musicEvent.Mood);
            VMKPILogger.setGenreInfo(musicEvent.Genre);

            if (myMusicPlayerInterface == null) {
                myMusicPlayerInterface = new MusicPlayerInterfaceAsync();
                myMusicPlayerInterface.notifyPlayerEvent += ProcessPlayerEvent;
            }
            // Set before requestSearch is raised, so a response delivered while that event is
            // still being handled is still reported.
            needReponseCPError = true;
            requestSearch?.Invoke(this, musicEvent);
        }

        public void SetKeyEvent(KeyEventArgs keyevent) {
            Tizen.Log.Info("VOICEMUSIC", keyevent?.ToString()??"");

            // Most keys stop the position timer and show the UI before acting. The timer restarts
            // on the next PLAYING or PAUSED state event, or at once for Info. Chooser does
            // nothing, and an unknown key only hides the UI.
            switch (keyevent.KeyName) {
                case "PlayBack":
                    StopGetCurrentPosition();
                    myMusicPlayerUI.SetShowUI(true);
                    PlayBack();
                break;
                case "Play":
                    StopGetCurrentPosition();
                    myMusicPlayerUI.SetShowUI(true);
                    Resume();
                    VMKPILogger.setResumeControl();
                break;
                case "Pause":
                    StopGetCurrentPosition();
                    myMusicPlayerUI.SetShowUI(true);
                    Pause();
                    VMKPILogger.setPauseControl();
                break;
                case "Next":
                    // A skip arms the report, so a provider failure for the new item is announced
                    // once instead of silently raising playerErrorEvent.
                    needReponseCPError = true;
                    StopGetCurrentPosition();
                    myMusicPlayerUI.SetShowUI(true);
                    Next();
                    VMKPILogger.setNextSongControl();
                break;
                case "Previous":
                    needReponseCPError = true;
                    StopGetCurrentPosition();
                    myMusicPlayerUI.SetShowUI(true);
                    Previous();
                    VMKPILogger.setPrevSongControl();
                break;
                case "Stop":
                    // Passing false stops and tears down the player without raising
                    // notifyStopMusicPlayer.
                    Stop(false);
                    VMKPILogger.setStopControl();
                break;
                case "Info":
                    StopGetCurrentPosition();
                    myMusicPlayerUI.SetShowUI(true);
                    // Restarting the timer pushes the cached position to the UI at once, then
                    // refreshes it each second.
                    StartGetCurrentPosition();
                break;
                case "Restart":
                    StopGetCurrentPosition();
                    myMusicPlayerUI.SetShowUI(true);
                    // Play reloads the current item's URI from position zero rather than resuming.
                    Play();
                    VMKPILogger.setRestartControl();
                break;
                case "Chooser":
                break;
                default:
                    myMusicPlayerUI.SetShowUI(false);
                break;
            }
        }

        public void SetMediaItemList(MediaIDListEventArgs e) {
            Tizen.Log.Info("VOICEMUSIC", e?.ToString()??"");

            // A non-OK result goes to HandleCPServerError. CP_RESPONSE_NO_LOGIN makes it return
            // false, so the list is still used, while error and adult codes end here.
            if (e.ResponseResult != CPReponseResult.CP_RESPONSE_OK) {
                if (HandleCPServerError(e.ResponseResult)) {
                    Tizen.Log.Error("VOICEMUSIC", "Cannot play anymore");
                    return;
                }
            }

            if (e.MediaIDList == null) {
                Tizen.Log.Error("VOICEMUSIC", "No MediaID");
                return;
            }

            Tizen.Log.Info("VOICEMUSIC", "[0].contentType:"+ e.MediaIDList[0].contentType.ToString());

            // The first entry's content type alone chooses the station or item variant. Both
            // variants are wired to the same handlers.
            if (e.MediaIDList[0].contentType == CPContentType.CONTENT_TYPE_STATION) {
                myMediaInformation = new MediaStationInformation();
                myMediaInformation.requestMediaItemInformation += ProcessMediaItemInformation;
                myMediaInformation.requestStationInformation += ProcessStationInformation;
                myMediaInformation.requestPreviousSongStationInformation += ProcessPreviousSongStationInformation;
                myMediaInformation.notifyPlayTime += ProcessReportPlayTime;
                myMediaInformation.notifyMusicResult += ProcessMusicResult;
            }
            else {
                myMediaInformation = new MediaItemInformation();
                myMediaInformation.requestMediaItemInformation += ProcessMediaItemInformation;
                myMediaInformation.requestStationInformation += ProcessStationInformation;
                myMediaInformation.requestPreviousSongStationInformation += ProcessPreviousSongStationInformation;
                myMediaInformation.notifyPlayTime += ProcessReportPlayTime;
                myMediaInformation.notifyMusicResult += ProcessMusicResult;
            }

            myMediaInformation.SetMediaItemList(e.MediaIDList);
            // Re-armed, so the first item of this new list shows the UI again.
            isFirstMedia = true;
        }

        /// <summary>
        /// Handles the response to requestAppendMediaID, which is raised when the last item ends.
        /// After the new IDs are appended, Next moves playback into them.
        /// </summary>
        public void AppendMediaItemList(MediaIDListEventArgs e) {
            Tizen.Log.Info("VOICEMUSIC", e?.ToString()??"");

            if (e.MediaIDList == null) {
                Tizen.Log.Error("VOICEMUSIC", "No itemlist");
                return;
            }

            myMediaInformation.AppendMediaItemList(e.MediaIDList);

            Next();
        }

        /// <summary>
        /// The checks run in order. A missing content URI silently drops that ID and asks for the
        /// next one. Adult content without a provider login is recoded as
        /// CP_RESPONSE_ADULT_NO_LOGIN, so that code is what gets reported. Any code
        /// HandleCPServerError rejects stops here, and an empty MediaID stops playback with a
        /// notification. Only then does the item become current and start playing.
        /// </summary>
        public void SetMediaItemInformation(MediaInformationEventArgs e) {
            if (e.ResponseResult.Equals(CPReponseResult.CP_RESPONSE_NO_CONTENT_URI)) {
                Tizen.Log.Error("VOICEMUSIC", e.ResponseResult.ToString()+"=> Skip ["+ e.MediaID + "] song!!");

                myMediaInformation.RemoveMediaItemFromList(e.MediaID);
                myMediaInformation.RequestPlayNextMedia();
                return;
            }

            if (!e.ItemInformation.CpLogin && e.ResponseResult == CPReponseResult.CP_RESPONSE_ADULT_CONTENT) {
                Tizen.Log.Error("VOICEMUSIC", "Adult Content but not logged in");
                e.ResponseResult = CPReponseResult.CP_RESPONSE_ADULT_NO_LOGIN;
            }

            if (HandleCPServerError(e.ResponseResult)) {
                Tizen.Log.Error("VOICEMUSIC", "Cannot play anymore");
                return;
            }

            if (string.IsNullOrEmpty(e.MediaID)) {
                Tizen.Log.Error("VOICEMUSIC", "No MediaInformation!");
                Stop(true);
                return;
            }

            Tizen.Log.Info("VOICEMUSIC", e.ItemInformation?.ToString()??"");

            myCurrentMusicItem = e.ItemInformation;
            // Start time in whole Unix seconds, stored on the item itself.
            myCurrentMusicItem.PlayStartTime = (ulong)DateTimeOffset.Now.ToUnixTimeSeconds();
            SetPlayerInformation(myCurrentMusicItem);
            Play();
            VMKPILogger.setSongPlay();
        }

        public void HandlePopupEvent(PopupUI.PopupEventArgs e) {
            Tizen.Log.Info("VOICEMUSIC", "popupType:"+e.PopupType.ToString());

            // Only error popups stop the player and raise notifyStopMusicPlayer. Other popup types
            // are only logged.
            if (e.PopupType == PopupUI.PopupTypeEnum.Error) {
                Stop(true);
            }
        }

        private void ProcessPlayerEvent(object sender, MusicPlayerEventArgs e) {
            Tizen.Log.Info("VOICEMUSIC", e?.ToString() ?? "");

            // At the end of the last item, the state is recorded, the UI updated and more IDs
            // requested, and the method returns without running the switch. At the end of any
            // other item, Next is called and the event still falls through to the switch.
            if (e.EndOfMedia) {
                if (myMediaInformation.IsLastMediaItem()) {
                    Tizen.Log.Info("VOICEMUSIC", "LastMediaItem");

                    myCurrentPlayerState = e.State;
                    myMusicPlayerUI.SetUICurrentState(myCurrentPlayerState);
                    myMusicPlayerUI.UpdateUI();

                    /* Request for more media items */
                    Tizen.Log.Info("VOICEMUSIC", "Request for more media items");

                    requestAppendMediaID?.Invoke(this, null);
                    return;
                }
                else {
                    Next();
                }
            }

            switch (e.Type) {
                case PlayerEventType.PLAYER_EVENT_STATE:

                    Tizen.Log.Info("VOICEMUSIC", "state:"+e.State.ToString());
                    myCurrentPlayerState = e.State;

                    if (myMusicPlayerInterface == null) {
                        Tizen.Log.Error("VOICEMUSIC", "Player is not created!!");
                        break;
                    }

                    // The duration is filled in only when the item had none. For example, an item
                    // with Duration 0 and a player reporting 215000 gets 215000 on both the item
                    // and the UI. A nonzero item duration is never overwritten.
                    long duration = 0;
                    myMusicPlayerInterface.GetDuration(ref duration);
                    if (myCurrentMusicItem.Duration == 0 && duration > 0) {
                        myCurrentMusicItem.Duration = duration;
                        myMusicPlayerUI.SetDuration(duration);
                    }

                    myMusicPlayerUI.SetUICurrentState(myCurrentPlayerState);

                    /* Bugs need to receive PlayingPosition to set current position per player state */
                    if (myCurrentMusicItem.CpIdEnum == CPId.CP_ID_BUGS) {
                        // This local hides the field, so reading a fresh position here leaves the
                        // timer's cached value untouched.
                        long currentPosition = 0;
                        myMusicPlayerInterface.GetPlayingPosition(ref currentPosition);

                        myMediaInformation.SetPlayerStatus(myCurrentMusicItem, myCurrentPlayerState, currentPosition);
                    }

                    // Other states do not start the timer, but they do not stop it either.
                    if (e.State == PlayerState.PLAYING || e.State == PlayerState.PAUSED) {
                        StartGetCurrentPosition();
                    }

                    notifyPlayerState?.Invoke(this, myCurrentPlayerState);
                break;
                // Interruption and error reach listeners as distinct PlayerErrorEnum values
                // through the same event.
                case PlayerEventType.PLAYER_EVENT_INTERRUPTED:
                    PlayerErrorEventArgs interEvent = new PlayerErrorEventArgs();
                    interEvent.PlayerError = PlayerErrorEnum.Interruption;
                    playerErrorEvent?.Invoke(this, interEvent);
                break;
                case PlayerEventType.PLAYER_EVENT_ERROR:
                    PlayerErrorEventArgs evt = new PlayerErrorEventArgs();
                    evt.PlayerError = PlayerErrorEnum.Error;
                    playerErrorEvent?.Invoke(this, evt);
                break;
            }
        }

        /// <summary>
        /// Always returns true. The UI is forced visible only for the first item of a list, so
        /// later track changes update it without popping it up.
        /// </summary>
        private bool SetPlayerInformation(MusicItem musicItem) {
            myMusicPlayerUI.SetUIInformation(musicItem);

            if (isFirstMedia) {
                myMusicPlayerUI.SetShowUI(true);
                isFirstMedia = false;
            }

            return true;
        }

        /// <summary>
        /// Toggles playback. PLAYING pauses, and PAUSED or STOPPED resumes. Any other state, such
        /// as NO_MEDIA, is left alone.
        /// </summary>
        private void PlayBack() {
            Tizen.Log.Info("VOICEMUSIC", "Current PlayerState:"+myCurrentPlayerState.ToString());

            if (myCurrentPlayerState.Equals(PlayerState.PLAYING)) {
                Pause();
            }
            else if (myCurrentPlayerState.Equals(PlayerState.PAUSED) || myCurrentPlayerState.Equals(PlayerState.STOPPED)) {
                Resume();
            }
            return;
        }

        /// <summary>
        /// Starts the current item's URI from the beginning, passing its cookies or an empty
        /// string. The result is only logged, and the state change arrives later through
        /// ProcessPlayerEvent.
        /// </summary>
        private void Play() {
            if (string.IsNullOrEmpty(myCurrentMusicItem.ContentURI)) {
                Tizen.Log.Error("VOICEMUSIC", "No current music item");
                return;
            }

            if (myMusicPlayerInterface == null) {
                Tizen.Log.Error("VOICEMUSIC", "Player is not created!!");
                return;
            }

            currentPosition = 0;

            PlayerResult result;
            if (string.IsNullOrEmpty(myCurrentMusicItem.Cookies)) {
                result = myMusicPlayerInterface.Play(myCurrentMusicItem.ContentURI, "");
            } else {
                result = myMusicPlayerInterface.Play(myCurrentMusicItem.ContentURI, myCurrentMusicItem.Cookies);
            }

            Tizen.Tracer.TraceValue(0, "[VOICE_PERF][MusicPlayerManager.cs]Play");

            Tizen.Log.Info("VOICEMUSIC", result.IsSuccess().ToString());
        }

        /// <summary>
        /// Calls the interface's Play with no URI, unlike Play above, which passes the item's URI
        /// and cookies.
        /// </summary>
        private void Resume() {
            if (string.IsNullOrEmpty(myCurrentMusicItem.ContentURI)) {
                Tizen.Log.Error("VOICEMUSIC", "No current music item");
                return;
            }

            Tizen.Log.Info("VOICEMUSIC", "Resume Request");

            if (myMusicPlayerInterface == null) {
                Tizen.Log.Error("VOICEMUSIC", "Player is not created!!");
                return;
            }

            myMusicPlayerInterface.Play();
        }

        private void Pause() {
            if (string.IsNullOrEmpty(myCurrentMusicItem.ContentURI)) {
                Tizen.Log.Error("VOICEMUSIC", "No current music item");
                return;
            }

            if (myMusicPlayerInterface == null) {
                Tizen.Log.Error("VOICEMUSIC", "Player is not created!!");
                return;
            }

            myMusicPlayerInterface.Pause();
        }

        /// <summary>
        /// Without a current item nothing happens, not even the notification. If the player is
        /// already gone, only the notification is sent. Otherwise the player stops, the timer stops
        /// and Deinit destroys the player, so Play and Resume only log errors until PreparePlayer
        /// recreates it.
        /// </summary>
        private void Stop(bool notifyStopEvent) {
            if (string.IsNullOrEmpty(myCurrentMusicItem.ContentURI)) {
                Tizen.Log.Error("VOICEMUSIC", "No current music item");
                return;
            }

            if (myMusicPlayerInterface == null) {
                Tizen.Log.Error("VOICEMUSIC", "Player is not created!!");
                if (notifyStopEvent) {
                    Tizen.Log.Info("VOICEMUSIC", "");
                    notifyStopMusicPlayer?.Invoke(this, null);
                }
                return;
            }

            myMusicPlayerInterface.Stop();

            StopGetCurrentPosition();

            Deinit();

            Tizen.Log.Info("VOICEMUSIC", "notifyStopEvent:" + notifyStopEvent.ToString());
            if (notifyStopEvent) {
                notifyStopMusicPlayer?.Invoke(this, null);
            }
        }

        /// <summary>
        /// Having no current item is treated as CP_RESPONSE_CP_ERROR. The chosen item only starts
        /// playing once SetMediaItemInformation receives its details.
        /// </summary>
        private void Next() {
            if (string.IsNullOrEmpty(myCurrentMusicItem.ContentURI)) {
                Tizen.Log.Error("VOICEMUSIC", "No current music item");
                HandleCPServerError(CPReponseResult.CP_RESPONSE_CP_ERROR);
                return;
            }

            myMediaInformation.RequestPlayNextMedia();
        }

        /// <summary>
        /// Mirrors Next, including the treatment of a missing current item.
        /// </summary>
        private void Previous() {
            if (string.IsNullOrEmpty(myCurrentMusicItem.ContentURI)) {
                Tizen.Log.Error("VOICEMUSIC", "No current music item");
                HandleCPServerError(CPReponseResult.CP_RESPONSE_CP_ERROR);
                return;
            }

            myMediaInformation.RequestPlayPreviousMedia();
        }

        /// <summary>
        /// Returning true keeps the timer running. Returning false when the player is gone stops
        /// it. In states other than PAUSED, PLAYING and STOPPED, a tick does nothing but the timer
        /// stays alive.
        /// </summary>
        private bool PositionUpdateTimerTick(object source, Timer.TickEventArgs e) {
            Tizen.Log.Info("VOICEMUSIC", "myCurrentPlayerState:"+ myCurrentPlayerState.ToString());

            /* GetCurrentPosition when player state is PAUSED, PLAYING or STOPPED. */
            if (myCurrentPlayerState == PlayerState.PAUSED|| myCurrentPlayerState == PlayerState.PLAYING
                || myCurrentPlayerState == PlayerState.STOPPED) {

                if (myMusicPlayerInterface == null) {
                    Tizen.Log.Error("VOICEMUSIC", "Player is not created!!");
                    return false;
                }

                currentPosition = 0;
                myMusicPlayerInterface.GetPlayingPosition(ref currentPosition);

                PlayerPositionEventArgs args = new PlayerPositionEventArgs();
                args.position = currentPosition;
                notifyCurrentPosition?.Invoke(this, args);

                /* updateUI */
                myMusicPlayerUI.SetUICurrentPosition(currentPosition);
            }

            return true;
        }

        /// <summary>
        /// Pushes the cached position to the UI immediately, so it does not wait up to a second for
        /// the first tick. A running timer is not restarted.
        /// </summary>
        private void StartGetCurrentPosition() {
            if (!currentPositionTimer.IsRunning()) {
                myMusicPlayerUI.SetUICurrentPosition(currentPosition);
                currentPositionTimer.Start();
            }
        }

        private void  StopGetCurrentPosition() {
            if (currentPositionTimer.IsRunning()) {
                currentPositionTimer.Stop();
            }
        }

        /// <summary>
        /// Returns true when the result means playback cannot continue with this response. OK and
        /// NO_LOGIN return false. Adult codes return true: when armed, the result is reported and a
        /// stop is notified if nothing is playing or paused; otherwise the item is skipped with
        /// Next. Every other code returns true and, when armed, is reported the same way; otherwise
        /// it raises playerErrorEvent and shows the UI.
        /// </summary>
        private bool HandleCPServerError(CPReponseResult result) {
            Tizen.Log.Error("VOICEMUSIC", "cpResponseResult:"+result.ToString());
            bool ret = false;

            PlayerState playerState = PlayerState.NO_MEDIA;
            switch (result) {
                case CPReponseResult.CP_RESPONSE_OK:
                case CPReponseResult.CP_RESPONSE_NO_LOGIN:
                    ret = false;
                    if (needReponseCPError) {
                        notifySearchMusicResult?.Invoke(this, new SearchMusicResultEventArgs(result));
                        needReponseCPError = false;
                    }
                break;

                case CPReponseResult.CP_RESPONSE_ADULT_NO_LOGIN:
                case CPReponseResult.CP_RESPONSE_ADULT_CONTENT:
                ret = true;
                // For example, after the user says Next and the next item is adult, listeners get
                // the adult code once. If the old song is still PLAYING, no stop is notified.
                if (needReponseCPError) {
                    notifySearchMusicResult?.Invoke(this, new SearchMusicResultEventArgs(result));
                    needReponseCPError = false;

                    // When the player is missing, this returns false even though the result is an
                    // error.
                    if (myMusicPlayerInterface == null) {
                        Tizen.Log.Error("VOICEMUSIC", "Player is not created!!");
                        return false;
                    }

                    playerState = PlayerState.NO_MEDIA;
                    myMusicPlayerInterface.GetPlayerState(ref playerState);
                    Tizen.Log.Info("VOICEMUSIC", "playerState:" + playerState.ToString());
                    if (playerState != PlayerState.PLAYING && playerState != PlayerState.PAUSED) {
                        notifyStopMusicPlayer?.Invoke(this, null);
                    }
                }
                else {
                    // If no current item exists, Next routes back here with CP_RESPONSE_CP_ERROR
                    // and, with the flag cleared, raises playerErrorEvent.
                    Next();
                    Tizen.Log.Error("VOICEMUSIC", "skip playing because of adult content!!");
                }
                break;

                case CPReponseResult.CP_RESPONSE_CP_ERROR:
                case CPReponseResult.CP_RESPONSE_NO_SEARCH_RESULT:
                case CPReponseResult.CP_RESPONSE_NO_MORE_PLAYABLE_DATA:
                default:
                    ret = true;
                    if (needReponseCPError) {
                        notifySearchMusicResult?.Invoke(this, new SearchMusicResultEventArgs(result));
                        needReponseCPError = false;

                        playerState = PlayerState.NO_MEDIA;
                        // Same early false return as in the adult branch when the player is
                        // missing.
                        if (myMusicPlayerInterface == null) {
                            Tizen.Log.Error("VOICEMUSIC", "Player is not created!!");
                            return false;
                        }
                        myMusicPlayerInterface.GetPlayerState(ref playerState);
                        Tizen.Log.Info("VOICEMUSIC", "playerState:" + playerState.ToString());
                        if (playerState != PlayerState.PLAYING && playerState != PlayerState.PAUSED) {
                            notifyStopMusicPlayer?.Invoke(this, null);
                        }
                    }
                    else {
                        PlayerErrorEventArgs args = new PlayerErrorEventArgs();
                        args.PlayerError = PlayerErrorEnum.Error;
                        playerErrorEvent?.Invoke(this, args);
                        myMusicPlayerUI?.SetShowUI(true);
                    }
                break;
            }

            return ret;
        }

        /// <summary>
        /// Forwards the original sender, not this manager.
        /// </summary>
        private void ProcessUIEvent(object obj, UIEventArgs e) {
            requestUpdateUI?.Invoke(obj, e);
        }

        private void ProcessMediaItemInformation(object obj, MediaIDEventArgs e) {
            Tizen.Log.Info("VOICEMUSIC", "");

            requestMediaItemInformation?.Invoke(obj, e);
        }

        private void ProcessStationInformation(object obj, EventArgs e) {
            requestStationInformation?.Invoke(obj, e);
        }

        private void ProcessPreviousSongStationInformation(object obj, EventArgs e) {
            requestPreviousSongStationInformation?.Invoke(obj, e);
        }

        private void ProcessReportPlayTime(object obj, PlayerStateEventArgs e) {
            notifyPlayTime?.Invoke(obj, e);
        }

        /// <summary>
        /// Result codes raised by the media information object take the same path as direct
        /// responses, and the returned flag is ignored.
        /// </summary>
        private void ProcessMusicResult(object obj, CPReponseResult e) {
            Tizen.Log.Info("VOICEMUSIC", needReponseCPError.ToString());
            HandleCPServerError(e);
        }
    }
}
