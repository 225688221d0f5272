/*
 * Plays a looping video from a URL inside a parent component view. Subclasses supply the on-screen
 * video view through the abstract hooks. Play stores the request and then does one of two things:
 * if there is no player yet, it creates one on a worker thread, which posts PlayVideo back through
 * FSEventManager; if the player already exists, it calls PlayVideo directly. PlayVideo sets up the
 * view and display once, applies the rotation and restarts a 500 ms timer. The timer tick prepares
 * the source, starts playback, reads the stream size and posts ShowVideoView. Stop sets
 * cancelPlayTag, which the posted steps check, then stops, unprepares and unparents the view.
 */
using System;
using System.Threading.Tasks;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Multimedia;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    /// <summary>
    /// Subclasses implement the seven abstract hooks around the one shared player; the base decides
    /// when each hook runs.
    /// </summary>
    abstract class VideoPlayUtilBase
    {
        public delegate void VideoPlayProgressCallback(float progress);

        /// <summary>
        /// Set by Stop and cleared by Play; the posted PlayVideo, the delayed start and the resize
        /// handler all check it, so work queued before a Stop does not start or re-orient playback.
        /// </summary>
        private bool cancelPlayTag = false;
        private bool registerRotationTag = false;
        /// <summary>
        /// True only between InitPlayer and DestroyPlayer; UpdatePlayerWindowOrientation does
        /// nothing while it is false.
        /// </summary>
        private bool playerSetDisplayAlready = false;
        private Task prepareTask;
        private string videoUrl = null;
        private Window.WindowOrientation currentOrientation = Window.WindowOrientation.Landscape;
        private int videoDuration = 0;
        /// <summary>
        /// Filled from the stream after playback reaches Playing; subclasses use them to size the
        /// view to the video's aspect ratio.
        /// </summary>
        protected int videoResWidth = 0;
        protected int videoResHeight = 0;
        /// <summary>
        /// Created once on the first PlayVideo and reused for every later request.
        /// </summary>
        private Timer playDelayTimer = null;
        private Timer tickTimer = null;

        protected Player player = null;

        protected ComponentBase parentView;

        private VideoPlayType videoType = VideoPlayType.HW_CANVAS;
        /// <summary>
        /// Moves NONE to CREATING to DONE on the worker thread; Play uses CREATING to skip
        /// duplicate creation, and it returns to NONE after three failed attempts.
        /// </summary>
        private PlayerInitProgressType playerCreateState = PlayerInitProgressType.NONE;

        protected abstract bool VideoViewAvailable();
        protected abstract void CreateVideoView();
        protected abstract void InitVideoViewPlayer();
        protected abstract void SetPlayerHandler();
        protected abstract void DestroyVideoViewPlayer();
        protected abstract void ShowVideoView();
        protected abstract void UnparentVideoView();

        public VideoPlayUtilBase(VideoPlayType type = VideoPlayType.HW_CANVAS)
        {
            this.videoType = type;
        }

        /// <summary>
        /// Attaches the player to the NUI window, turns on looping, lets the subclass bind its view
        /// and subscribes to completion; afterwards the display flag allows rotation updates.
        /// </summary>
        private void InitPlayer()
        {
            using (var ct =new CheckTime("InitPlayer"))
            {
                player.Display = new Tizen.Multimedia.Display(Tizen.NUI.Window.Instance);

                player.IsLooping = true;

                ct.Check();

                InitVideoViewPlayer();

                player.PlaybackCompleted += PlayerOnPlaybackCompleted;

                playerSetDisplayAlready = true;
            }
            
        }

        /// <summary>
        /// Reverses InitPlayer; with a null player it only clears the display flag.
        /// </summary>
        private void DestroyPlayer()
        {
            if (player != null)
            {
                DestroyVideoViewPlayer();
                player.PlaybackCompleted -= PlayerOnPlaybackCompleted;
                player.Dispose();
                player = null;
            }
            playerSetDisplayAlready = false;
        }

        /// <summary>
        /// Errors are logged and not rethrown, so the caller's continuation still runs and decides
        /// what to do from the player state.
        /// </summary>
        private async Task PreparePlayerImpl(string videoUrl)
        {
            try
            {
                // Set player sw/hw mode with resource selection API
                if (videoType == VideoPlayType.SW_VIDEOIMAGE)
                {
                    player.StreamControl.Video.UseAlternativeResource();
                }

                Tizen.Multimedia.MediaUriSource source = new Tizen.Multimedia.MediaUriSource(videoUrl);
                FSLogger.ErrorC("Player.SetSource(%s1)", source.Uri);
                player.SetSource(source);

                // Called after SetSource and before PrepareAsync so the subclass can re-bind the
                // video window control for the new source.
                SetPlayerHandler();

                await player.PrepareAsync();
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Couldn't prepare player: {%s1}", e.Message);
            }
        }

        /// <summary>
        /// Prepares only when the state reads Idle, which also covers a null player or a failed
        /// state read; a player already Ready or Paused is reused. An empty or blank URL returns
        /// early, leaving the player Idle so nothing is started.
        /// </summary>
        private async Task Prepare()
        {
            if (string.IsNullOrWhiteSpace(videoUrl))
            {
                FSLogger.DebugC("video url is null");
                return;
            }

            if (GetPlayerState() == Tizen.Multimedia.PlayerState.Idle)
            {
                try
                {
                    prepareTask = PreparePlayerImpl(videoUrl);
                    await prepareTask;
                }
                finally
                {
                    // Cleared in finally so a faulted prepare does not leave a stale task behind.
                    prepareTask = null;
                }
            }
        }

        private void CreatePlayerAsync()
        {
            // Creation runs on a worker thread; only the final PlayVideo call is posted back to
            // the event loop.
            FSParallelThread.Task(new WorkerTask((object o) =>
            {
                if (player != null || playerCreateState == PlayerInitProgressType.DONE)
                {
                    FSLogger.DebugC("player instance is ready!");
                    return null;
                }
                // After a success the break leaves the counter above zero, e.g. the first attempt
                // succeeding leaves 3. Three exceptions count it down 3, 2, 1 to 0, which the
                // check below treats as failure.
                int retryCreatePlayerCount = 3;
                for (; retryCreatePlayerCount > 0; retryCreatePlayerCount--)
                {
                    try
                    {
                        using (var ct = new CheckTime("CreatePlayerSync"))
                        {
                            playerCreateState = PlayerInitProgressType.CREATING;
                            player = new Player();
                            playerCreateState = PlayerInitProgressType.DONE;
                            break;
                        }
                    }
                    catch (InvalidOperationException e)
                    {
                        FSLogger.DebugC("InvalidOperationException %s1", e.Message);
                        // Discards any partly created player before the next attempt.
                        DestroyPlayer();
                    }
                }
                if (retryCreatePlayerCount == 0)
                {
                    FSLogger.Error("[Critical Issue] Retry to create player instance for 3 times, but still failed!");
                    playerCreateState = PlayerInitProgressType.NONE;
                    return null;
                }
                // Uses the URL, view and orientation most recently stored by Play, even if they
                // were set while creation was in progress.
                FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>((FSEventManager.Object oo) =>
                {
                    if (!cancelPlayTag)
                    {
                        this.PlayVideo();
                    }
                }));

                return null;
            }));
        }

        /// <summary>
        /// Null player and InvalidOperationException are both reported as Idle, so callers treat
        /// them as "not prepared".
        /// </summary>
        private Tizen.Multimedia.PlayerState GetPlayerState()
        {
            FSLogger.ErrorC("GetPlayerState");
            try
            {
                if (player == null)
                {
                    FSLogger.ErrorC("Player is null!");
                    return Tizen.Multimedia.PlayerState.Idle;
                }
                return player.State;
            }
            catch (InvalidOperationException e)
            {
                FSLogger.ErrorC("Can't get player state from player: %s1", e.Message);
                return Tizen.Multimedia.PlayerState.Idle;
            }
        }

        private void PlayerOnPlaybackCompleted(object o, EventArgs eventArgs)
        {
            FSLogger.ErrorC("PlayerOnPlaybackCompleted");
            FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>((FSEventManager.Object unused) =>
            {
                UnparentVideoView();
            }));
        }

        /// <summary>
        /// Tick handler for the delay timer; returning false stops the timer after one tick, so
        /// each Start yields one play attempt.
        /// </summary>
        private bool PlayWithDelay(object source, Timer.TickEventArgs e)
        {
            try
            {
                using (CheckTime ct = new CheckTime("[VPLifestyleLog] Play"))
                {
                    ct.Check("[VPLifestyleLog]1. before prepare");
                    // The continuation runs whether or not preparation succeeded and acts only on
                    // the resulting state.
                    Prepare().ContinueWith((Task state) =>
                    {
                        ct.Check("[VPLifestyleLog]2. after prepare");
                        //player status should be ready or paused
                        Tizen.Multimedia.PlayerState playerState = this.GetPlayerState();
                        if (playerState == Tizen.Multimedia.PlayerState.Ready || playerState == Tizen.Multimedia.PlayerState.Paused)
                        {
                            // If Stop ran while preparing, the prepared player is returned to Idle
                            // instead of being started.
                            if (!cancelPlayTag)
                            {
                                player.Start();
                                ct.Check("[VPLifestyleLog]3. after start");
                                //Update video info
                                if (this.GetPlayerState() == Tizen.Multimedia.PlayerState.Playing)
                                {
                                    this.videoDuration = player.StreamInfo.GetDuration();
                                    this.videoResWidth = player.StreamInfo.GetVideoProperties().Size.Width;
                                    this.videoResHeight = player.StreamInfo.GetVideoProperties().Size.Height;

                                    FSLogger.ErrorC("Duration:  {%d1}   Width : {%d2} Height : {%d3}", this.videoDuration, this.videoResWidth, this.videoResHeight);
                                    // Showing the view and relaying out the parent are posted
                                    // through FSEventManager like the other view steps.
                                    FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>((FSEventManager.Object unused) =>
                                    {
                                        this.ShowVideoView();
                                        this.parentView.UpdateLayout();
                                    }));
                                }
                            }
                            else
                            {
                                if (playerState == Tizen.Multimedia.PlayerState.Paused) player.Stop();
                                player.Unprepare();
                            }
                        }
                    });
                }
            }
            catch (Exception e2)
            {
                FSLogger.ErrorC(e2.Message);
            }
            return false;
        }

        private void RegisterWindowOrientationEvent()
        {
            // The flag keeps the Resized handler from being added twice across repeated PlayVideo
            // calls.
            if (registerRotationTag == false)
            {
                Tizen.NUI.Window.Instance.Resized += WindowOrientationUpdateCallback;
                registerRotationTag = true;
            }
        }

        private void UnregisterWindowOrientationEvent()
        {
            if (registerRotationTag == true)
            {
                Tizen.NUI.Window.Instance.Resized -= WindowOrientationUpdateCallback;
                registerRotationTag = false;
            }
        }

        //Avoid avplayer have black issue during OrientationChange
        private void WindowOrientationUpdateCallback(object sender, Window.ResizedEventArgs e)
        {
            // Uses the window's current orientation rather than the one passed to Play.
            FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>((FSEventManager.Object unused) =>
            {// Do update window display orientation when Art Home request video play, others never update this.
                if (this.cancelPlayTag == true)
                {
                    FSLogger.ErrorC("No video play request from Art Home, no need to update Video Window display orientation!");
                    return;
                }

                this.UpdatePlayerWindowOrientation(Tizen.NUI.Window.Instance.GetCurrentOrientation());
            }));
        }

        /// <summary>
        /// The view and display are created only while VideoViewAvailable is false. Rotation is
        /// applied after InitPlayer, so the display flag is already set.
        /// </summary>
        private void PlayVideo()
        {
            RegisterWindowOrientationEvent();

            //create window & play back info, show window & add window to parentView after Resolution got
            if (!VideoViewAvailable())
            {
                CreateVideoView();

                InitPlayer();
            }

            UpdatePlayerWindowOrientation(currentOrientation);

            if (playDelayTimer == null)
            {
                playDelayTimer = new Timer(500);
                playDelayTimer.Tick += PlayWithDelay;
            }

            // Restarting a running timer means repeated Play calls within 500 ms collapse into one
            // delayed start.
            if (playDelayTimer.IsRunning())
            {
                playDelayTimer.Stop();
            }
            playDelayTimer.Start();
        }

        /// <summary>
        /// Maps window orientation to player rotation: Landscape 0, PortraitInverse 90,
        /// LandscapeInverse 180, Portrait 270, anything else 0. It is skipped until a player exists
        /// and its display is set.
        /// </summary>
        public void UpdatePlayerWindowOrientation(Window.WindowOrientation orientation)
        {
            if (player == null)
            {
                FSLogger.ErrorC("Player Instance was null!");
                return;
            }

            if (playerSetDisplayAlready == false)
            {
                FSLogger.ErrorC("Player related Display was not set!");
                return;
            }

            try
            {
                switch (orientation)
                {
                    case Window.WindowOrientation.Landscape:
                        player.DisplaySettings.Rotation = Tizen.Multimedia.Rotation.Rotate0;
                        break;
                    case Window.WindowOrientation.PortraitInverse:
                        player.DisplaySettings.Rotation = Tizen.Multimedia.Rotation.Rotate90;
                        break;
                    case Window.WindowOrientation.LandscapeInverse:
                        player.DisplaySettings.Rotation = Tizen.Multimedia.Rotation.Rotate180;
                        break;
                    case Window.WindowOrientation.Portrait:
                        player.DisplaySettings.Rotation = Tizen.Multimedia.Rotation.Rotate270;
                        break;
                    default:
                        player.DisplaySettings.Rotation = Tizen.Multimedia.Rotation.Rotate0;
                        break;
                }
            }
            catch (InvalidOperationException e)
            {
                FSLogger.ErrorC("Update Player Display Rotation >> InvalidOperationException %s1", e.Message);
            }
        }

        /// <summary>
        /// A null view is ignored. Otherwise the url, view and orientation replace any earlier
        /// request, and the cancel flag is cleared before playback is routed.
        /// </summary>
        public void Play(string url, ComponentBase view, Window.WindowOrientation orientation)
        {
            if (view == null)
            {
                FSLogger.ErrorC("Target View was null!");
                return;
            }
            videoUrl = url;
            parentView = view;
            currentOrientation = orientation;
            cancelPlayTag = false;

            if (player == null)
            {
                // The request's values are already stored, so the creation in progress will play
                // them when it posts PlayVideo.
                if (playerCreateState == PlayerInitProgressType.CREATING)
                {
                    FSLogger.ErrorC("Playe is creating, no need to request creat API again!");
                    return;
                }
                FSLogger.ErrorC("Playe is not ready, wait player side init!");

                CreatePlayerAsync();
            }
            else if (player != null && playerCreateState == PlayerInitProgressType.DONE)
            {
                this.PlayVideo();
            }
        }

        public void Stop()
        {
            try
            {
                // Set first so callbacks already posted or pending see the cancellation.
                cancelPlayTag = true;
                EraseUtil.DisposeAndEraseTimer(ref tickTimer);
                UnregisterWindowOrientationEvent();

                if (playDelayTimer.IsRunning())
                {
                    playDelayTimer.Stop();
                }

                Tizen.Multimedia.PlayerState playerState = this.GetPlayerState();
                FSLogger.ErrorC("Stop playerState : {%s1}", FSLogger.GetEnumName(playerState));

                // Playing or Paused is stopped and then treated as Ready, so the next check
                // unprepares it without reading the state again; Idle skips both calls.
                if (playerState == Tizen.Multimedia.PlayerState.Playing || playerState == Tizen.Multimedia.PlayerState.Paused)
                {
                    player.Stop();
                    playerState = Tizen.Multimedia.PlayerState.Ready;
                }
                if (playerState == Tizen.Multimedia.PlayerState.Ready)
                {
                    player.Unprepare();
                }

                UnparentVideoView();

                FSLogger.DebugC("Stop END");
            }
            catch(Exception e)
            {
                FSLogger.ErrorC(e.Message);
            }
        }
    }
}
