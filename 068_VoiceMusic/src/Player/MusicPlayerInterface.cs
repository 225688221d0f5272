/*
 * Wraps an MMPlayerApi media player behind IMusicPlayer and turns its integer error codes into
 * PlayerResult values. The player is created lazily by SetUri or Play(uri), which then release any
 * previous source, set the URI and the optional cookie, and prepare it. Most public operations
 * raise a TRANSITIONING state event, call the player, and then raise a second event whose state is
 * read back through GetPlayerState. The Created flag guards every call into the player, and the
 * completion, interruption, error and buffering callbacks registered at creation are turned into
 * events on notifyPlayerEvent.
 */
using System;
using static Interop;
using Tizen.Applications;
using Tizen;

namespace VoiceMusic.Player
{
    // Music player interface implementation
    class MusicPlayerInterface : IMusicPlayer
    {
        // Members
        private const string LogTag = "VOICEMUSIC";
        /// <summary>
        /// Set only after a successful Create and cleared only by a successful Destroy; it decides
        /// whether SetUri and Play(uri) create the player first and whether the other methods touch
        /// the player at all.
        /// </summary>
        private bool Created = false;
        protected MMPlayerApi m_mmPlayerApi = null;
        /// <summary>
        /// Raised both by the public operations and by the player callbacks; with no subscribers,
        /// events are simply dropped.
        /// </summary>
        public event EventHandler<MusicPlayerEventArgs> notifyPlayerEvent = null;

        // Methods
        public MusicPlayerInterface()
        {
            Tizen.Log.Info(LogTag, "");
            // Only the API object exists after construction; Created stays false until Create
            // succeeds.
            m_mmPlayerApi = new MMPlayerApi();
        }

        /// <summary>
        /// Callbacks are registered only after the player is created successfully; on failure
        /// Created stays false, so the next SetUri or Play(uri) tries again. The closing
        /// GetPlayerState call only logs the state, and its result is discarded.
        /// </summary>
        private PlayerResult Create()
        {
            Tizen.Log.Info(LogTag, "");

            PlayerResult result = new PlayerResult();

            int mm_result = m_mmPlayerApi.Create();
            if (mm_result != MMError.None)
            {
                result.SetMmError(mm_result);
                Tizen.Log.Error(LogTag, "Create failed:"+result.AsString());
                return result;
            }
            Created = true;

            m_mmPlayerApi.SetCompletedCb(CompletedCallback);
            m_mmPlayerApi.SetInterruptedCb(InterruptedCallback);
            m_mmPlayerApi.SetErrorCb(ErrorCallback);
            m_mmPlayerApi.SetBufferingCb(BufferingCallback);

            PlayerState playerState = PlayerState.NO_MEDIA;
            GetPlayerState(ref playerState);

            return result;
        }
                
        /// <summary>
        /// Loads a source synchronously in a fixed order: unprepare, set URI, set cookie, prepare.
        /// Any failing step returns its result at once, so the final state event is skipped and
        /// listeners see TRANSITIONING last.
        /// </summary>
        public PlayerResult SetUri(string uri, string cookie = "")
        {
            Tizen.Log.Info(LogTag, "start uri:"+uri+"  cookie:"+cookie);
            
            PlayerResult result = new PlayerResult();

            if(Created == false) // create MMPlayer if it's null
            {
                result = Create();
                if(result.IsSuccess() == false)
                {
                    Tizen.Log.Error(LogTag, "failed:"+result.AsString());
                    return result;
                }
            }

            SendTransitioningEvent();

            // Unpreparing first releases any previously loaded source so that the player accepts a
            // new URI; one specific error from this step is tolerated inside m_unprepare.
            result = m_unprepare();
            if(result.Success == false)
                return result;

            result = m_setUri(uri);
            if(result.Success == false)
                return result;

            // An empty cookie is skipped inside m_setCookie, so the default argument sets nothing.
            result = m_setCookie(cookie);
            if(result.Success == false)
                return result;

            UpdatePlayerState();

            // After a successful synchronous Prepare, the state event normally reports READY,
            // which GetPlayerState maps to STOPPED.
            int mm_ret = m_mmPlayerApi.Prepare();
            if(mm_ret != MMError.None)
            {
                result.SetMmError(mm_ret);
                Tizen.Log.Error(LogTag, "Prepare failed:"+result.AsString());
                return result;
            }

            SendPlayerStateEvent();

            Tizen.Log.Info(LogTag, "finish");

            return result;
        }

        /// <summary>
        /// Starts the source that is already prepared. The state event is sent even when starting
        /// fails, so listeners still learn the actual state, and the caller receives m_start's
        /// result.
        /// </summary>
        public PlayerResult Play()
        {
            Tizen.Log.Info(LogTag, "start");
            Tracer.TraceValue(0,"[VOICE_PERF][MusicPlayerInterface.cs] Play()");

            
            PlayerResult result = new PlayerResult();

            // Unlike Stop, a missing player is reported as a failure here.
            if(Created == false)
            {
                Tizen.Log.Error(LogTag, "Player instance not exists");
                result.Success = false;
                return result;
            }

            SendTransitioningEvent();

            result = this.m_start();

            SendPlayerStateEvent();

            Tizen.Log.Info(LogTag, "finish");

            return result;
        }

        /// <summary>
        /// Uses the same load sequence as SetUri, but preparation is asynchronous and playback
        /// begins in PlayAsync once it completes.
        /// </summary>
        public PlayerResult Play(string uri, string cookie = "")
        {
            Tizen.Log.Info(LogTag, "start uri:"+uri);
            Tizen.Log.Info(LogTag, "cookie:"+cookie);
            Tracer.TraceValue(0,"[VOICE_PERF][MusicPlayerInterface.cs] Play(uri, cookie)");


            PlayerResult result=new PlayerResult();

            if(this.Created == false) // create MMPlayer if it's null
            {
                result = this.Create();
                if(result.IsSuccess() == false)
                {
                    Tizen.Log.Error(LogTag, "failed:"+result.AsString());
                    return result;
                }
            }

            SendTransitioningEvent();

            result = this.m_unprepare();
            if(result.Success == false)
                return result;

            result = this.m_setUri(uri);
            if(result.Success == false)
                return result;

            result = this.m_setCookie(cookie);
            if(result.Success == false)
                return result;

            UpdatePlayerState();
            
            // The call returns before preparation finishes, so the state event below reports
            // whatever state the player is in at that moment, and PlayAsync sends its own pair of
            // events later.
            int mm_ret = this.m_mmPlayerApi.PrepareAsync(PlayAsync);
            if(mm_ret != MMError.None)
            {
                result.SetMmError(mm_ret);
                Tizen.Log.Error(LogTag, "Prepare failed:"+result.AsString());
                return result;
            }

            SendPlayerStateEvent();

            Tizen.Log.Info(LogTag, "finish");

            return result;
        }

        /// <summary>
        /// Runs as the completion handler for PrepareAsync. A start failure is only logged inside
        /// m_start, and the caller learns of it only through the state event that follows.
        /// </summary>
        private void PlayAsync()
        {
            Tizen.Log.Info(LogTag, "start");
            Tracer.TraceValue(0,"[VOICE_PERF][MusicPlayerInterface.cs] PlayAsync");

            PlayerResult result = new PlayerResult();

            SendTransitioningEvent();

            this.m_start();

            SendPlayerStateEvent();

            Tizen.Log.Info(LogTag, "finish");

            return;
        }

        public PlayerResult Pause()
        {
            Tizen.Log.Info(LogTag, "");

            PlayerResult result = new PlayerResult();

            if(Created == false)
            {
                Tizen.Log.Error(LogTag, "Player instance not exists");
                result.Success = false;
                return result;
            }

            // The state event is sent whether or not the pause succeeded, so TRANSITIONING is
            // always followed by the real state.
            UpdatePlayerState();
            SendTransitioningEvent();

            int mm_ret = m_mmPlayerApi.Pause();
            if(mm_ret != MMError.None)
            {
                result.SetMmError(mm_ret);
                Tizen.Log.Error(LogTag, "Pause failed:"+result.AsString());
            }

            SendPlayerStateEvent();

            return result;
        }

        /// <summary>
        /// The long position is narrowed to int before it reaches the player, so values outside the
        /// int range arrive changed. SeekCompletedCallback only logs, so this method sends the
        /// state event itself.
        /// </summary>
        public PlayerResult Seek(long position)
        {
            Tizen.Log.Info(LogTag, "");

            PlayerResult result = new PlayerResult();

            if(Created == false)
            {
                Tizen.Log.Error(LogTag, "Player instance not exists");
                result.Success = false;
                return result;
            }

            UpdatePlayerState();
            SendTransitioningEvent();

            // This flag is passed to the player's Seek together with the completion callback.
            bool async = false;
            int mm_ret = m_mmPlayerApi.Seek((int)position, async, SeekCompletedCallback);
            if(mm_ret != MMError.None)
            {
                result.SetMmError(mm_ret);
                Tizen.Log.Error(LogTag, "Seek failed:"+result.AsString());
                return result;
            }

            // A successful seek is followed by a state event carrying the current state.
            UpdatePlayerState();
            SendPlayerStateEvent();

            return result;
        }

        /// <summary>
        /// Without a player, this returns an untouched PlayerResult rather than a failure, and no
        /// TRANSITIONING event is sent before stopping.
        /// </summary>
        public PlayerResult Stop()
        {
            Tizen.Log.Info(LogTag, "");

            PlayerResult result = new PlayerResult();
            if(Created == false)
            {
                Tizen.Log.Error(LogTag, "Player instance not exists, ignored");
                return result;
            }

            UpdatePlayerState();

            int mm_ret = m_mmPlayerApi.Stop();
            if(mm_ret != MMError.None)
            {
                result.SetMmError(mm_ret);
                Tizen.Log.Error(LogTag, "Stop failed:"+result.AsString());
                return result;
            }

            SendPlayerStateEvent();

            return result;
        }

        /// <summary>
        /// Maps player states as follows: NONE and IDLE become NO_MEDIA, READY becomes STOPPED,
        /// PLAYING becomes PLAYING, and PAUSED becomes PAUSED. For example, a prepared but
        /// unstarted source reads READY and is reported as STOPPED.
        /// </summary>
        public PlayerResult GetPlayerState(ref PlayerState playerState)
        {
            Tizen.Log.Info(LogTag, "");
            
            PlayerResult result = new PlayerResult();

            if(Created == false)
            {
                playerState = PlayerState.NO_MEDIA;
                return result;
            }

            // Reset before the query, so a failed query or an unknown state leaves NO_MEDIA in the
            // caller's variable.
            playerState = PlayerState.NO_MEDIA;

            MMPlayerLib.PlayerState mmPlayerState = MMPlayerLib.PlayerState.PLAYER_STATE_NONE;
            int mm_ret = m_mmPlayerApi.GetState(out mmPlayerState);
            if(mm_ret != MMError.None)
            {
                result.SetMmError(mm_ret);
                Tizen.Log.Error(LogTag, "GetState failed:"+result.AsString());
                return result;
            }

            switch(mmPlayerState)
            {
            case MMPlayerLib.PlayerState.PLAYER_STATE_NONE:
                playerState = PlayerState.NO_MEDIA;
                break;
            case MMPlayerLib.PlayerState.PLAYER_STATE_IDLE:
                playerState = PlayerState.NO_MEDIA;
                break;
            case MMPlayerLib.PlayerState.PLAYER_STATE_READY:
                playerState = PlayerState.STOPPED;
                break;
            case MMPlayerLib.PlayerState.PLAYER_STATE_PLAYING:
                playerState = PlayerState.PLAYING;
                break;
            case MMPlayerLib.PlayerState.PLAYER_STATE_PAUSED:
                playerState = PlayerState.PAUSED;
                break;
            default:
                Tizen.Log.Error(LogTag, "Unknown MMPlayer state");
                break;
            }

            Tizen.Log.Info(LogTag, "mmPlayerState:"+mmPlayerState.ToString()+"  playerState:"+playerState.ToString());

            return result;
        }

        public PlayerResult GetPlayingPosition(ref long position)
        {
            Tizen.Log.Info(LogTag, "");
            // Zeroed up front so that a missing player or a failed query yields position 0.
            position = 0;

            PlayerResult result = new PlayerResult();

            if(Created == false)
            {
                return result;
            }

            int mm_pos = 0;
            int mm_ret = m_mmPlayerApi.GetPosition(out mm_pos);
            if(mm_ret != MMError.None)
            {
                result.SetMmError(mm_ret);
                Tizen.Log.Error(LogTag, "GetPosition failed:"+result.AsString());
                return result;
            }
            position = mm_pos;
            Tizen.Log.Info(LogTag, "position:"+position.ToString());

            return result;
        }

        /// <summary>
        /// Tries the long-valued GetDurationEx first and falls back to the int-valued GetDuration.
        /// A failure of the first call is only logged, so the returned result reflects the fallback
        /// alone. Without a player, duration is 0.
        /// </summary>
        public PlayerResult GetDuration(ref long duration)
        {
            Tizen.Log.Info(LogTag, "");
            duration = 0;

            PlayerResult result = new PlayerResult();

            if(Created == false)
            {
                return result;
            }

            long mm_duration = 0;
            int mm_ret = m_mmPlayerApi.GetDurationEx(out mm_duration);
            if(mm_ret == MMError.None)
            {
                duration = mm_duration;
            }
            else
            {
                // A separate result is used here so that the first error does not stay in the
                // returned result when the fallback succeeds.
                PlayerResult tmp_result = new PlayerResult();
                tmp_result.SetMmError(mm_ret);
                Tizen.Log.Error(LogTag, "GetDurationEx failed:"+tmp_result.AsString());

                int mm_duration2 = 0;
                mm_ret = m_mmPlayerApi.GetDuration(out mm_duration2);
                if(mm_ret != MMError.None)
                {
                    result.SetMmError(mm_ret);
                    Tizen.Log.Error(LogTag, "GetDuration failed:"+result.AsString());
                    return result;
                }
                duration = mm_duration2;
            }
            Tizen.Log.Info(LogTag, "duration:"+duration.ToString());

            return result;
        }

        public PlayerResult Destroy()
        {
            Tizen.Log.Info(LogTag, "");

            PlayerResult result = new PlayerResult();
            // Destroying when no player exists does nothing. If Destroy fails, Created stays true,
            // so a later call can try again.
            if(Created == true)
            {
                int mret = m_mmPlayerApi.Destroy();
                if(mret != MMError.None)
                {
                    result.SetMmError(mret);
                    Tizen.Log.Error(LogTag, "Destroy failed:"+result.AsString());
                    return result;
                }
                // Clearing the flag lets the next SetUri or Play(uri) create a fresh player.
                Created = false;
            }

            return result;
        }

        /// <summary>
        /// Releases the currently prepared source before a new URI is set.
        /// </summary>
        private PlayerResult m_unprepare()
        {
            UpdatePlayerState();

            PlayerResult result = new PlayerResult();

            int mm_ret = m_mmPlayerApi.Unprepare();
            if(mm_ret != MMError.None)
            {
                result.SetMmError(mm_ret);
                Tizen.Log.Error(LogTag, "Unprepare failed:"+result.AsString());
                // This one native code is logged and then treated as success by returning a fresh
                // result, so loading continues.
                if(mm_ret == -26476510)  // ignore this error
                {
                    Tizen.Log.Info(LogTag, "not critical, ignored:"+result.AsString());
                    return new PlayerResult();
                }
                return result;
            }
            return result;
        }

        private PlayerResult m_setUri(string uri)
        {
            UpdatePlayerState();

            PlayerResult result = new PlayerResult();

            int mm_ret = m_mmPlayerApi.SetUri(uri);
            if(mm_ret != MMError.None)
            {
                result.SetMmError(mm_ret);
                Tizen.Log.Error(LogTag, "SetUri failed:"+result.AsString());
                return result;
            }

            return result;
        }

        /// <summary>
        /// Passes the cookie to the player only when it is non-empty.
        /// </summary>
        private PlayerResult m_setCookie(string cookie)
        {
            UpdatePlayerState();

            PlayerResult result = new PlayerResult();

            if(cookie.Length > 0)
            {
                UpdatePlayerState();

                int mm_ret = m_mmPlayerApi.SetCookie(cookie);
                if(mm_ret != MMError.None)
                {
                    result.SetMmError(mm_ret);
                    Tizen.Log.Error(LogTag, "SetCookie failed:"+result.AsString());
                    return result;
                }
            }

            return result;
        }

        /// <summary>
        /// A start failure is recorded in the result and logged, but callers still send their state
        /// event afterward.
        /// </summary>
        private PlayerResult m_start()
        {
            UpdatePlayerState();

            PlayerResult result = new PlayerResult();

            int mm_ret = m_mmPlayerApi.Start();
            if(mm_ret != MMError.None)
            {
                result.SetMmError(mm_ret);
                Tizen.Log.Error(LogTag, "Start failed:"+result.AsString());
            }
            return result;
        }

        /// <summary>
        /// Announces that a state change is under way before the player is called, so listeners can
        /// show an intermediate state.
        /// </summary>
        private void SendTransitioningEvent()
        {
            MusicPlayerEventArgs args = new MusicPlayerEventArgs();
            args.Type  = PlayerEventType.PLAYER_EVENT_STATE;
            args.State = PlayerState.TRANSITIONING;

            SendEvent(args);
        }

        /// <summary>
        /// Reads the real state instead of assuming one. If the query fails, NO_MEDIA is reported,
        /// because GetPlayerState leaves its reset value in place.
        /// </summary>
        private void SendPlayerStateEvent()
        {
            PlayerState state = PlayerState.NO_MEDIA;
            GetPlayerState(ref state);

            MusicPlayerEventArgs args = new MusicPlayerEventArgs();
            args.Type  = PlayerEventType.PLAYER_EVENT_STATE;
            args.State = state;
            SendEvent(args);
        }

        /// <summary>
        /// Every call to this method has no effect with MMPlayer.
        /// </summary>
        private void UpdatePlayerState()
        {
            //Nothing to do for MMPlayer
        }

        private void SendEvent(MusicPlayerEventArgs args)
        {
            // The null-conditional invoke makes sending a no-op when nothing is subscribed.
            notifyPlayerEvent?.Invoke(this, args);
        }

        // Callbacks
        private void CompletedCallback()
        {
            Tizen.Log.Info(LogTag, "");

            // End of stream is reported as STOPPED with EndOfMedia set, without querying the
            // player, so listeners can tell a natural end apart from an explicit Stop.
            MusicPlayerEventArgs args = new MusicPlayerEventArgs();
            args.Type  = PlayerEventType.PLAYER_EVENT_STATE;
            args.State = PlayerState.STOPPED;
            args.EndOfMedia = true;
            SendEvent(args);
        }

        private void InterruptedCallback(InterruptedCode interruptedCode)
        {
            Tizen.Log.Info(LogTag, "interruptedCode:"+interruptedCode.ToString());

            // Every interruption is reported as NO_MEDIA, whatever its code; the code is only
            // logged.
            MusicPlayerEventArgs args = new MusicPlayerEventArgs();
            args.Type  = PlayerEventType.PLAYER_EVENT_INTERRUPTED;
            args.State = PlayerState.NO_MEDIA;
            SendEvent(args);
        }

        private void ErrorCallback()
        {
            Tizen.Log.Info(LogTag, "");

            // Player errors carry no detail and are always reported as STOPPED.
            MusicPlayerEventArgs args = new MusicPlayerEventArgs();
            args.Type  = PlayerEventType.PLAYER_EVENT_ERROR;
            args.State = PlayerState.STOPPED;
            SendEvent(args);
        }

        private void BufferingCallback(int percent)
        {
            // The percentage is not forwarded; each buffering update is reported only as
            // TRANSITIONING.
            MusicPlayerEventArgs args = new MusicPlayerEventArgs();
            args.Type  = PlayerEventType.PLAYER_EVENT_BUFFERING;
            args.State = PlayerState.TRANSITIONING;
            SendEvent(args);
        }

        private void SeekCompletedCallback()
        {
            // Only logs; Seek has already sent the state event after the player call returned.
            Tizen.Log.Info(LogTag, "");
        }
    }
}
