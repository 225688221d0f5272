/*
 * Plays a video URL through the TV media player inside a NUI view that fills its parent, muted
 * unless sound was requested. Callers set a URL with SetVideoUrl, then call Prepare and Play.
 * While Prepare runs, its task is kept in prepareTask, so Play, Pause, Stop and the buffering
 * handler can await it before touching the player. Playback starts either in Play or when
 * buffering reaches 100 percent, and the video surface is shown only once the player reports
 * Playing. Player errors, interruptions and completion are posted through FSEventManager.Send to
 * callbacks that either rebuild the player or record progress. The watched percentage is kept in
 * Vdb as a running maximum, and a light-sleep power change tears down both the view and the
 * player.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.Multimedia;
using Tizen.TV.Multimedia;
using TVPlayer = Tizen.TV.Multimedia.Player;
using Timer = Tizen.NUI.Timer;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Registers itself as its own power listener in the constructor and removes itself in Dispose.
    /// </summary>
    class FSVideoView : View, FSPowerManager.IListener
    {
        /// <summary>
        /// Null before InitPlayer and after DestroyPlayer; GetPlayerState reports Idle when it is
        /// null, which keeps the state-gated calls from reaching it.
        /// </summary>
        private TVPlayer player;
        /// <summary>
        /// Set to null by Dispose and by light sleep; Stop and CbPlaybackInterrupted treat null as
        /// already torn down and return early.
        /// </summary>
        private VideoImageView videoView;
        private string videoUrl;
        /// <summary>
        /// Non-null only while Prepare is awaiting PreparePlayerImpl; Prepare clears it in a
        /// finally block.
        /// </summary>
        private Task prepareTask;
        /// <summary>
        /// Raised from CbPlaybackCompleted after the percent has been stored as 100.
        /// </summary>
        internal Action PlayBackCompleted;
        /// <summary>
        /// Created lazily by Play with a 1000 ms interval; its tick returns false, so it fires once
        /// per Start.
        /// </summary>
        private Timer showVideoViewTimer;
        /// <summary>
        /// Repeats only while the player is Playing; Stop and Pause dispose it and set it to null,
        /// so the next start creates a new one.
        /// </summary>
        private Timer notiIntervalTimer;
        /// <summary>
        /// Saved by Prepare and read only on the buffering path; Play uses its own notiInterval
        /// argument instead.
        /// </summary>
        private uint notiIntervalTime;
        private FSPowerManager powerManager;
        /// <summary>
        /// When false, the player is muted and its audio stream is deactivated before the source is
        /// set.
        /// </summary>
        bool onSound;
        /// <summary>
        /// Checked only on the buffering path; when true, the video is paused right after it
        /// starts.
        /// </summary>
        public bool PausePlayer { get; set; }
        /// <summary>
        /// Used only to tag timing scopes and log lines.
        /// </summary>
        private int label = -1;
        public FSVideoView(int label, bool sound=false):base()
        {
            this.label = label;
            FSLogger.InfoC("create");
            powerManager = new FSPowerManager();
            powerManager.SetListener(this);
            videoView = new VideoImageView();
            videoView.WidthResizePolicy = ResizePolicyType.FillToParent;
            videoView.HeightResizePolicy = ResizePolicyType.FillToParent;
            videoView.PositionUsesPivotPoint = true;
            videoView.PivotPoint = PivotPoint.TopLeft;
            videoView.Position2D = new Position2D(0,0);
            Add(videoView);
            onSound = sound;
            try
            {
                // If creating the player throws InvalidOperationException, any partial player is
                // destroyed and creation is retried once; a second failure propagates out of the
                // constructor.
                InitPlayer();
            }
            catch (InvalidOperationException e)
            {
                FSLogger.ErrorC("InvalidOperationException occured when invoking API, need check : %s1",e.Message);
                DestroyPlayer();
                InitPlayer();
            }
            FSLogger.DebugC("end");
        }

        private void InitPlayer()
        {
            using (var _ = new CheckTime($"[{label}] InitPlayer"))
            {
                // Keeps this method idempotent: a repeated call reuses the existing player and
                // does not subscribe the handlers twice.
                if (player != null)
                {
                    FSLogger.InfoC("player exist!");
                    return;
                }

                player = new TVPlayer();
                player.IsLooping = false;
                if(!onSound) player.Muted = true;
                _.Check();

                // Kept hidden until playback is confirmed, so the surface never shows an empty or
                // stale frame.
                videoView.Hide();

                // Binds the player output to the view's surface; PreparePlayerImpl binds it again
                // after the source is set.
                videoView.SetPlayerHandle(player.GetType(), player.Handle);
                player.ErrorOccurred += PlayerOnErrorOccurred;
                player.PlaybackCompleted += PlayerOnPlaybackCompleted;
                player.PlaybackInterrupted += PlayerOnPlaybackInterrupted;
                player.BufferingProgressChanged += BufferingProgressChanged;
                player.VideoStreamChanged += VideoStreamChanged;
                player.VideoFrameDecoded += VideoFrameDecoded;
                player.AudioDataDecoded += AudioDataDecoded;
            }
        }

        /// <summary>
        /// Releases the surface handle first, then detaches all seven handlers so a disposed player
        /// cannot call back, and finally disposes the player and sets it to null.
        /// </summary>
        private void DestroyPlayer()
        {
            using (var _ = new CheckTime($"[{label}] DestroyPlayer"))
            {
                if (player != null)
                {
                    videoView?.UnSetPlayerHandle();
                    player.ErrorOccurred -= PlayerOnErrorOccurred;
                    player.PlaybackCompleted -= PlayerOnPlaybackCompleted;
                    player.PlaybackInterrupted -= PlayerOnPlaybackInterrupted;
                    player.BufferingProgressChanged -= BufferingProgressChanged;
                    player.VideoStreamChanged -= VideoStreamChanged;
                    player.VideoFrameDecoded -= VideoFrameDecoded;
                    player.AudioDataDecoded -= AudioDataDecoded;
                    player.Dispose();
                    player = null;
                }
            }
        }

        /// <summary>
        /// Clearing videoUrl makes Prepare return early until SetVideoUrl supplies a URL again. It
        /// also means the old URL is no longer treated as a repeat by SetVideoUrl.
        /// </summary>
        private void PlayerOnPlaybackInterrupted(object sender,
            PlaybackInterruptedEventArgs playbackInterruptedEventArgs)
        {
            FSLogger.InfoC("PlayerOnPlaybackInterrupted");
            videoUrl = null;
            FSEventManager.Send(CbPlaybackInterrupted, sender);

        }
        
        /// <summary>
        /// Nothing here consumes decoded data; each packet is disposed as soon as it arrives.
        /// </summary>
        private void AudioDataDecoded(object sender, AudioDataDecodedEventArgs audioDataDecodedEventArgs)
        {
            FSLogger.InfoC("AudioDataDecoded");
            audioDataDecodedEventArgs.Packet.Dispose();
        }
        
        /// <summary>
        /// Same as the audio handler: each decoded video packet is disposed right away.
        /// </summary>
        private void VideoFrameDecoded(object sender, VideoFrameDecodedEventArgs videoFrameDecodedEventArgs)
        {
            FSLogger.InfoC("VideoFrameDecoded");
            videoFrameDecodedEventArgs.Packet.Dispose();
        }
        
        private void VideoStreamChanged(object sender, VideoStreamChangedEventArgs videoStreamChangedEventArgs)
        {
            FSLogger.InfoC("VideoStreamChanged");
        }
        
        private void BufferingProgressChanged(object sender, BufferingProgressChangedEventArgs bufferingProgressChangedEventArgs)
        {
            // Only a full buffer starts playback; any other percentage is ignored.
            if (bufferingProgressChangedEventArgs.Percent == 100)
            {
                FSLogger.InfoC("BufferingProgressChanged bufferingProgressChangedEventArgs %d2", bufferingProgressChangedEventArgs.Percent);
                // The start runs later through FSEventManager, and it first waits for any prepare
                // still in progress.
                FSEventManager.Send<FSEventManager.Object>(async o =>
                {
                    try
                    {
                        await AwaitPrepareIfNeeded();
                        PlayerState playerState;
                        FSLogger.InfoC($"playerState = {FSLogger.GetEnumName(playerState = GetPlayerState())}");
                        // Starts only from Ready or Paused; in any other state the posted work
                        // does nothing.
                        if (playerState == PlayerState.Ready || playerState == PlayerState.Paused)
                        {
                            FSLogger.InfoC("Start");
                            using (var _ = new CheckTime($"[{label}] videoView.Play"))
                                if (player != null && videoView != null)
                                {
                                    player.Start();
                                    // Unlike Play, this path shows the view at once instead of
                                    // waiting for the one-second timer.
                                    videoView.Show();
                                    // Uses the interval saved by Prepare; zero means no periodic
                                    // progress writes.
                                    if (notiIntervalTime > 0)
                                    {
                                        if (notiIntervalTimer == null)
                                        {
                                            notiIntervalTimer = new Timer(notiIntervalTime);
                                            notiIntervalTimer.Tick += NotiIntervalTimerTick;
                                        }

                                        notiIntervalTimer.Start();
                                    }

                                    if (PausePlayer) await Pause();
                                }

                            FSLogger.InfoC("Success");
                        }
                    }
                    catch (Exception e)
                    {
                        videoView?.Hide();
                        FSLogger.InfoC("Exception: %s1", e.Message);
                    }
                }, null);
            }
        }

        /// <summary>
        /// Rebuilds the player after an interruption or error, but does nothing once the view has
        /// been torn down.
        /// </summary>
        private void CbPlaybackInterrupted(object o)
        {
            if (videoView == null)
            {
                FSLogger.InfoC("this is already disposed.");
                return;
            }

            // Leaves a fresh Idle player with no source, so playback resumes only after a new
            // Prepare.
            DestroyPlayer();

            try
            {
                InitPlayer();
            }
            catch (InvalidOperationException e)
            {
                FSLogger.InfoC("InvalidOperationException occured when invoking API, need check : %s1", e.Message);
                DestroyPlayer();
                InitPlayer();
            }
        }

        /// <summary>
        /// Hops from the player callback to the event loop before recording progress.
        /// </summary>
        private void PlayerOnPlaybackCompleted(object o, EventArgs eventArgs)
        {
            FSLogger.InfoC("PlayerOnPlaybackCompleted");
            FSEventManager.Send(CbPlaybackCompleted, o);
        }

        private void CbPlaybackCompleted(object o)
        {
            // Completion always counts as 100 percent, whatever the last reported position was.
            WritePlayPercent(isPlayCompleted: true);
            PlayBackCompleted?.Invoke();
        }
        
        private void PlayerOnErrorOccurred(object o, PlayerErrorOccurredEventArgs playerErrorOccurredEventArgs)
        {
            // Shares the rebuild path with an interruption, except that videoUrl is kept, so a
            // later Prepare can reuse it.
            FSLogger.InfoC("PlayerOnErrorOccurred");
            // After an error the player is rebuilt from scratch, which leaves it Idle without a
            // source. The rebuild runs on the event loop instead of inside the player's callback.
            FSEventManager.Send(CbPlaybackInterrupted, o);
        }

        /// <summary>
        /// Stop must run while videoView is still set, because it returns immediately when
        /// videoView is null. After it, the view, both timers, the player and the power listener
        /// are released in turn.
        /// </summary>
        protected override async void Dispose(DisposeTypes type)
        {
            FSLogger.InfoC("Dispose");
            await Stop();
            if (videoView != null)
            {
                Remove(videoView);
                videoView.UnSetPlayerHandle();
                videoView.Dispose();
            }
            if (showVideoViewTimer != null)
            {
                showVideoViewTimer.Stop();
                showVideoViewTimer.Tick -= ShowVideoViewTimerTick;
                showVideoViewTimer.Dispose();
                showVideoViewTimer = null;
            }
            if (notiIntervalTimer != null)
            {
                notiIntervalTimer.Stop();
                notiIntervalTimer.Tick -= NotiIntervalTimerTick;
                notiIntervalTimer.Dispose();
                notiIntervalTimer = null;
            }
            // Set to null before DestroyPlayer, so its videoView?.UnSetPlayerHandle is skipped;
            // the handle was already unset above.
            videoView = null;
            DestroyPlayer();
            powerManager.RemoveListener(this);
            powerManager = null;
            base.Dispose(type);
            FSLogger.InfoC("Dispose End");
        }

        /// <summary>
        /// Shows the view only when it should be visible and the player is actually Playing; every
        /// other combination hides it.
        /// </summary>
        internal void UpdateCanvasVisibility(bool isVisible)
        {
            FSLogger.InfoC($" Canvas visibility change : {(isVisible ? "TRUE" : "FALSE")}, isPlaying : {(IsVideoPlaying() ? "TRUE" : "FALSE")}");
            if (isVisible && IsVideoPlaying())
            {
                videoView.Show();
            }
            else
            {
                videoView.Hide();
            }
        }

        /// <summary>
        /// Reports Idle when there is no player. If reading State throws, the player is rebuilt and
        /// Idle is reported, so callers should expect this call to replace the player; a failure
        /// during the rebuild is only logged.
        /// </summary>
        public PlayerState GetPlayerState()
        {
            FSLogger.InfoC("GetPlayerState");
            try
            {
                if (player == null)
                {
                    FSLogger.ErrorC("Player is null!");
                    return PlayerState.Idle;
                }
                return player.State;
            }
            catch (InvalidOperationException e)
            {
                FSLogger.ErrorC("Can't get player state from player: %s1", e.Message);

                try
                {
                    DestroyPlayer();
                    InitPlayer();
                }
                catch (Exception)
                {
                    FSLogger.ErrorC("error : %s1", e.Message);
                }
                return PlayerState.Idle;
            }
        }

        private bool IsVideoPlaying()
        {
            return GetPlayerState() == PlayerState.Playing;
        }

        public string VideoUrl
        {
            get { return videoUrl; }
        }

        /// <summary>
        /// A different URL first stops the current playback, which records progress and sends the
        /// KPI, before the new URL is stored. The same URL does nothing. Neither case prepares the
        /// player.
        /// </summary>
        public async Task SetVideoUrl(string videoUrl)
        {
            if (this.videoUrl != videoUrl)
            {
                FSLogger.InfoC("FSVideoView.SetVideoUrl : %s1", videoUrl);
                await Stop();
                this.videoUrl = videoUrl;
            }
            else
            {
                FSLogger.InfoC("video url are same");
            }
        }

        /// <summary>
        /// Prepares only from Idle, so a second call on a Ready player returns without work. An
        /// empty or whitespace URL returns silently. Cancellation is rethrown after the prepare
        /// task has finished.
        /// </summary>
        public async Task Prepare(CancellationToken ct, uint notiInterval = 0)
        {
            FSLogger.InfoC("Try Preparing, state = %s1", FSLogger.GetEnumName(GetPlayerState()));
            if (string.IsNullOrWhiteSpace(videoUrl))
            {
                FSLogger.ErrorC("video url is null");
                return;
            }

            if (GetPlayerState() == PlayerState.Idle)
            {
                try
                {
                    notiIntervalTime = notiInterval;
                    // Stored before it is awaited, so Play, Stop, Pause and the buffering handler
                    // can wait on the same prepare.
                    prepareTask = PreparePlayerImpl(videoUrl, ct);
                    await prepareTask;
                    ct.ThrowIfCancellationRequested();
                }
                finally
                {
                    prepareTask = null;
                }
            }
            FSLogger.InfoC("Prepare End");
        }

        /// <summary>
        /// Returns false for any state other than Ready or Paused, such as Idle when Prepare was
        /// never called or its errors were swallowed in PreparePlayerImpl. On success, the video is
        /// shown later by the one-second timer.
        /// </summary>
        public async Task<bool> Play(CancellationToken ct, uint notiInterval=0)
        {
            FSLogger.ErrorC("Play");
            await AwaitPrepareIfNeeded();
            ct.ThrowIfCancellationRequested();
            PlayerState playerState;
            FSLogger.InfoC($"playerState = {FSLogger.GetEnumName(playerState = GetPlayerState())}");
            if (playerState == PlayerState.Ready || playerState == PlayerState.Paused)
            {
                FSLogger.InfoC("Start");
                player.Start();
                // If cancellation arrives during this delay, the player has already been started,
                // but neither timer is started.
                await Task.Delay(150, ct);
                ct.ThrowIfCancellationRequested();
                if (showVideoViewTimer == null)
                {
                    showVideoViewTimer = new Timer(1000);
                    showVideoViewTimer.Tick += ShowVideoViewTimerTick;
                }

                // A zero argument starts no progress timer, even if Prepare saved a nonzero
                // interval.
                if (notiInterval != 0)
                {
                    if (notiIntervalTimer == null)
                    {
                        notiIntervalTimer = new Timer(notiInterval);
                        notiIntervalTimer.Tick += NotiIntervalTimerTick;
                    }

                    notiIntervalTimer.Start();
                }
                showVideoViewTimer.Start();
               
                FSLogger.InfoC("Success");
                return true;
            }
            else
            {
                FSLogger.InfoC("Fail");
                return false;
            }
        }

        /// <summary>
        /// Returning false stops the timer after this tick; if the player is not Playing yet, the
        /// view stays hidden until another Play.
        /// </summary>
        private bool ShowVideoViewTimerTick(object source, Timer.TickEventArgs e)
        {
            FSLogger.InfoC("ShowVideoViewTimerTick");
            if (GetPlayerState() == PlayerState.Playing)
            {
                FSLogger.DebugC("VideoView.Show");
                videoView.Show();
            }

            FSLogger.DebugC("End ");
            return false;
        }

        /// <summary>
        /// Returning true keeps the timer repeating while the player is Playing; the first tick in
        /// another state stops it.
        /// </summary>
        private bool NotiIntervalTimerTick(object source, Timer.TickEventArgs e)
        {
            FSLogger.InfoC("NotiIntervalTimerTick");

            if (GetPlayerState() == PlayerState.Playing)
            {
                WritePlayPercent(false);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stops both timers and records progress. It then waits for any prepare, hides the view
        /// and sends the KPI, and finally brings the player back to Idle so Prepare can run again.
        /// </summary>
        public async Task Stop(CancellationToken? ct = null)
        {
            FSLogger.InfoC("Stop");
            if (videoView == null)
            {
                FSLogger.ErrorC("Already videoView was disposed.");
                return;
            }
            if(showVideoViewTimer!=null)
                showVideoViewTimer.Stop();
            if (notiIntervalTimer != null)
            {
                notiIntervalTimer.Stop();
                notiIntervalTimer.Tick -= NotiIntervalTimerTick;
                notiIntervalTimer.Dispose();
                notiIntervalTimer = null;
            }

            // Progress is written first, while the play position is still valid.
            var playerState = GetPlayerState();
            if (playerState == PlayerState.Playing || playerState == PlayerState.Paused)
            {
                WritePlayPercent(false);
            }

            // Waiting here keeps the player from being stopped in the middle of a prepare. The
            // view is checked again because a Dispose or light sleep during the await may have
            // cleared it.
            var isPrepared = await AwaitPrepareIfNeeded(); 
            ct?.ThrowIfCancellationRequested();
            if (videoView == null)
            {
                FSLogger.ErrorC("Already videoView was disposed.");
                return;
            }
            // isHidden holds the Visibility from before Hide; the later cancellation check runs
            // only when it was true.
            var isHidden = videoView.Visibility;
            FSLogger.InfoC($"VideoView.Hide, before hide its visibility = {(isHidden?"TRUE":"FALSE")}");
            videoView.Hide();
            try
            {
                // Sends the extra data stored for this URL in kpiDataStorage, with the play
                // position added in whole seconds under "duration"; for example, 45300 ms becomes
                // 45. Any error is only logged.
                var dictionary = new Dictionary<string, string>();
                VPContentVideoView.kpiDataStorage.TryGetValue(videoUrl, out dictionary);

                var duration = player.GetPlayPosition() / 1000;

                dictionary.TryAdd("duration", duration.ToString());

                FSLogger.InfoC("[%d1] videoUrl = %s1, duration = %d2", label, videoUrl, duration);
                VPCommonFunctions.SendTrailerKPI(dictionary);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("%s1", e.Message);
            }
            if(isHidden) ct?.ThrowIfCancellationRequested();

            try
            {
                // The state is read again because it may have changed during the awaits. Playing
                // or Paused moves through Stop to Ready, and Ready is unprepared to reach Idle.
                playerState = GetPlayerState();
                if (playerState == PlayerState.Playing || playerState == PlayerState.Paused)
                {
                    using (var _ = new CheckTime($"[{label}] player.Stop"))
                        player.Stop();
                    playerState = PlayerState.Ready;
                }

                if (playerState == PlayerState.Ready)
                {
                    using (var _ = new CheckTime($"[{label}] player.Unprepare"))
                        player.Unprepare();
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("%s1", e.Message);
            }

            FSLogger.InfoC("%d1");
        }

        /// <summary>
        /// Completion stores 100. Otherwise the percent is position divided by duration times 100,
        /// truncated and capped at 100; for example, 30000 of 120000 gives 25. An unknown or zero
        /// duration returns without storing, and an exception leaves percent at 0.
        /// </summary>
        private void WritePlayPercent(bool isPlayCompleted = false)
        {
            FSLogger.InfoC("WritePlayPercent");
            int percent = 0;
            if (isPlayCompleted)
            {
                FSLogger.InfoC("Video play is completed, percent: 100");
                percent = 100;
            }
            else
            {
                try
                {
                    int totalDuration = player.StreamInfo?.GetDuration() ?? 0;
                    if (totalDuration <= 0)
                    {
                        return;
                    }

                    double duration = player.GetPlayPosition();
                    percent = (int) (duration / totalDuration * 100);
                    FSLogger.DebugC("[%d1] totalDuration: %d2, duration: %f1, percent: %d4", label, totalDuration,
                        duration, percent);
                    percent = percent > 100 ? 100 : percent;
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("%s1", e.Message);
                }
            }

            // Only a higher percent replaces the stored value, so it keeps the maximum reached.
            if (percent > Vdb.GetInstance().Data(Vdb.IntegerKey.Trailer_Play_Duration_In_Sec))
            {
                Vdb.GetInstance().Set(Vdb.IntegerKey.Trailer_Play_Duration_In_Sec, percent);
            }

            FSLogger.InfoC("End");
        }

        /// <summary>
        /// Stops the timers and records progress like Stop, but pauses only when the player is
        /// Playing. With updateCanvans false, the view is not hidden, so the paused frame stays on
        /// screen.
        /// </summary>
        public async Task Pause(bool updateCanvans=true)
        {
            FSLogger.InfoC("Pause");
            if(showVideoViewTimer != null)
                showVideoViewTimer.Stop();
            if (notiIntervalTimer != null)
            {
                notiIntervalTimer.Stop();
                notiIntervalTimer.Tick -= NotiIntervalTimerTick;
                notiIntervalTimer.Dispose();
                notiIntervalTimer = null;
            }

            var playerState = GetPlayerState();
            if (playerState == PlayerState.Playing || playerState == PlayerState.Paused)
            {
                WritePlayPercent(false);
            }

            var isPrepared = await AwaitPrepareIfNeeded();
            if (GetPlayerState() == PlayerState.Playing)
            {
                FSLogger.InfoC("Player.Pause");
                if(updateCanvans) UpdateCanvasVisibility(false);
                player.Pause();
            }

            FSLogger.InfoC("End");
        }

        /// <summary>
        /// Configures alternative video resources, disables audio when muted, sets the source,
        /// rebinds the surface and sets buffering times before PrepareAsync. Errors are logged and
        /// swallowed, so a failed prepare shows up later as a state other than Ready.
        /// </summary>
        private async Task PreparePlayerImpl(string videoUrl, CancellationToken ct)
        {
            FSLogger.InfoC("PreparePlayerImpl");
            try
            {
                player.StreamControl.Video.UseAlternativeResource();
                if (!onSound)
                {
                    player.StreamControl.Audio.Deactivate();
                }
                MediaUriSource mediaUri = new MediaUriSource(videoUrl);
                FSLogger.InfoC("Player.SetSource(%s1)", mediaUri.Uri);
                player.SetSource(mediaUri);
                videoView.SetPlayerHandle(player.GetType(), player.Handle);
                player.BufferingTime = new PlayerBufferingTime(3000,5000);
                FSLogger.DebugC("Player.PrepareAsync");
                await player.PrepareAsync();
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Couldn't prepare player: %s1", e.Message);
            }
            // The only exception that can escape this method, which makes it the only one
            // AwaitPrepareIfNeeded has to catch.
            ct.ThrowIfCancellationRequested();
            FSLogger.InfoC("End");
        }

        /// <summary>
        /// Returns true when a prepare was in progress, even if it was cancelled, and false when
        /// there was none.
        /// </summary>
        public async Task<bool> AwaitPrepareIfNeeded()
        {
            FSLogger.InfoC("AwaitPrepareIfNeeded");
            if (prepareTask != null)
            {
                try
                {
                    await prepareTask;
                }
                catch (OperationCanceledException)
                {
                    FSLogger.ErrorC("Prepare was cancelled");
                    prepareTask = null;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Other power states are ignored. On light sleep, playback is stopped and the view and
        /// player are released; nothing here recreates them, and later Stop or interruption calls
        /// return early because videoView is null.
        /// </summary>
        public async void OnPowerChange(FSPowerManager.State curState, FSPowerManager.State prevState)
        {
            FSLogger.InfoC($"OnPowerChange, curState= {FSLogger.GetEnumName(curState)}");
            if (curState == FSPowerManager.State.Lightsleep)
            {
                await Stop();
                if (videoView != null)
                {
                    Remove(videoView);
                    videoView.UnSetPlayerHandle();
                    videoView.Dispose();
                }
                videoView = null;
                DestroyPlayer();
            }
        }
    }
}
