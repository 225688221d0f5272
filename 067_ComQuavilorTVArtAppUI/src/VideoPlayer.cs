/*
 * Wraps one Tizen TV media player that plays a single video URL onto a window and keeps its
 * picture rotated to match the screen orientation. Call InitializeVideoPlayer first: it creates or
 * reuses the player and attaches the caller's completion and buffering handlers. PlayVideo then
 * resets the player to Idle, applies rotation through Setup, prepares the source and queues the
 * actual Start through FSEventManager. FinishVideo stops and disposes the player; after that every
 * call except InitializeVideoPlayer finds it null. The last applied orientation is cached in
 * currentViewOrientation, and the value -1 forces the next Setup to set rotation again.
 */
using System;
using Tizen.Applications;
using Tizen.Multimedia;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class VideoPlayer
    {
        /// <summary>
        /// Last orientation applied to the player's display; -1 matches no real orientation, so the
        /// first Setup after this value is stored always applies a rotation.
        /// </summary>
        private Window.WindowOrientation currentViewOrientation = (Window.WindowOrientation)(-1);

        /// <summary>
        /// Carries what one playback needs: the media URL, the target window and canvas, and the
        /// event handlers to attach. Duration, ButtonText and ThumbUrl read the JSON keys
        /// "duration", "text" and "thumb_url"; the other properties use Newtonsoft's default name
        /// mapping.
        /// </summary>
        internal class VideoPlayerInfo
        {
            [Newtonsoft.Json.JsonProperty("duration")]
            public int Duration { get; set; }

            [Newtonsoft.Json.JsonProperty("text")]
            public string ButtonText { get; set; }

            [Newtonsoft.Json.JsonProperty("thumb_url")]
            public string ThumbUrl { get; set; }

            public string Title { get; set; }

            public string VideoUrl { get; set; }

            public Window Window { get; set; }

            public VideoCanvasView VideoView { get; set; }

            public EventHandler<EventArgs> PlayBackCompleteHandler { get; set; }
            public EventHandler<BufferingProgressChangedEventArgs> BufferingProgressHandler { get; set; }

            public override string ToString()
            {
                return string.Format("Title({0}),ButtonText({1}),Duration({2}),VideoUrl({3}),ThumbUrl({4})",
                    Title, ButtonText, Duration, VideoUrl, ThumbUrl);
            }
        }

        private Tizen.TV.Multimedia.Player videoPlayer;

        /// <summary>
        /// Needs a non-null player. It returns early when the screen orientation has not changed. A
        /// playing video is paused while its rotation changes and is started again afterwards; a
        /// paused or idle player keeps its state.
        /// </summary>
        internal void Setup()
        {
            ArtLog.E("Setup");
            ArtLog.E($"videoPlayer.State: {videoPlayer.State}");            

            var currentRotation = UIUtil.GetCurrentOrientationByAngle();
            if(currentViewOrientation == currentRotation)
            {
                ArtLog.E($"same ori : {currentViewOrientation}");
                return;
            }

            bool needRestart = false;
            if(videoPlayer.State == PlayerState.Playing)
            {
                needRestart = true;
                videoPlayer.Pause();
            }
            currentViewOrientation = currentRotation;

            // Portrait maps to Rotate270 and PortraitInverse to Rotate90. Landscape maps to
            // Rotate0 and LandscapeInverse to Rotate180. An orientation outside these cases falls
            // back to Rotate270 or Rotate0, depending on which branch it reaches.
            if (currentRotation == Window.WindowOrientation.Portrait || currentRotation == Window.WindowOrientation.PortraitInverse)
            {
                Tizen.TV.Service.CoBA.Common.FSLogger.Error($"CurrentRotationStatus: {currentRotation}");
                switch (currentRotation)
                {
                    case Window.WindowOrientation.Portrait:
                        videoPlayer.DisplaySettings.Rotation = Tizen.Multimedia.Rotation.Rotate270;
                        break;
                    case Window.WindowOrientation.PortraitInverse:
                        videoPlayer.DisplaySettings.Rotation = Tizen.Multimedia.Rotation.Rotate90;
                        break;
                    default:
                        videoPlayer.DisplaySettings.Rotation = Tizen.Multimedia.Rotation.Rotate270;
                        break;
                }
            }
            else
            {
                switch (currentRotation)
                {
                    case Window.WindowOrientation.Landscape:
                        videoPlayer.DisplaySettings.Rotation = Tizen.Multimedia.Rotation.Rotate0;
                        break;
                    case Window.WindowOrientation.LandscapeInverse:
                        videoPlayer.DisplaySettings.Rotation = Tizen.Multimedia.Rotation.Rotate180;
                        break;
                    default:
                        videoPlayer.DisplaySettings.Rotation = Tizen.Multimedia.Rotation.Rotate0;
                        break;
                }
            }

            if(needRestart)
            {
                videoPlayer.Start();
            }
        }   

        /// <summary>
        /// Returns false at once when there is no player or the URL is null or empty. A true result
        /// means the player reached Ready and a Start was queued, not that frames are already
        /// showing.
        /// </summary>
        internal bool PlayVideo(VideoPlayerInfo info, double scale = 1.0, bool useAlternativeResource = false)
        {
            var filePath = info?.VideoUrl;
            ArtLog.E("PlayVideo");

            if (videoPlayer == null)
            {
                 ArtLog.E("videoPlayer is null. Skip play video. filePath: " + filePath);
                 return false;
            }

            ArtLog.E($"useAlternativeResource: {useAlternativeResource}, filePath: {filePath})");

            if (string.IsNullOrEmpty(filePath))
            {
                ArtLog.E(" File Fail "); 
                return false;
            }
                     
            using (new CheckTime("PlayVideo checkTime"))
            {
                // Allows two attempts. A not-ready state or an exception each use up one: 2
                // becomes 1 after the first failure and 0 after the second, and then the method
                // returns false.
                int retryCnt = 2;
                while (retryCnt > 0)
                {
                    try
                    {
                        ArtLog.E($"videoPlayer.State: {videoPlayer.State}");
                        // Brings the player back to Idle, recreating it if it was Destroyed.
                        // SetSource and PrepareAsync below depend on that starting state.
                        SetDefaultState(info);

                        // Runs after SetDefaultState because that call may have swapped in a new
                        // player whose orientation cache is -1, which makes Setup apply the
                        // rotation again.
                        Setup();

                        MediaUriSource source = new MediaUriSource(filePath);

                        videoPlayer.SetSource(source);

                        if (useAlternativeResource)
                        {
                            videoPlayer.StreamControl.Video.UseAlternativeResource();
                        }

                        if (videoPlayer.State == PlayerState.Idle)
                        {
                            // Blocks for at most 12000 ms. On timeout nothing is thrown, and the
                            // state check below decides whether to retry.
                            if (videoPlayer.PrepareAsync().Wait(12000))
                            {
                                ArtLog.E($"prepare done. videoPlayer.State: {videoPlayer.State}");
                            }
                        }
                        ArtLog.E($"videoPlayer.State: {videoPlayer.State}");
                        if (videoPlayer.State != PlayerState.Ready)
                        {
                            if (retryCnt <= 0)
                            {
                                ArtLog.E($"Fail to start play video. state is not ready , current : {videoPlayer.State}");
                                throw new Exception($"Fail to prepare videoPlayer {videoPlayer.State}");
                            }
                            --retryCnt;
                            ArtLog.E($"fail start play video. state is not ready. current state : {videoPlayer.State}. retry again. retryCnt: {retryCnt}");
                            continue;
                        }

                        ArtLog.E($"start to play video. videoPlayer.State: {videoPlayer.State}");
                        // Start runs later inside the callback, so the player is checked again
                        // there. FinishVideo or SetDefaultState may have replaced or nulled it, or
                        // moved it out of Ready, before the callback ran.
                        FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>((ob) =>
                        {
                            if (videoPlayer == null || videoPlayer.State != PlayerState.Ready)
                            {
                                ArtLog.E("PLAY FAIL. VideoPlayer is null or not ready");
                                return;
                            }
                            else
                            {
                                videoPlayer.Start();
                            }
                        }));
                        // Reads the stream's video size only to log it. An exception here is
                        // caught below and counts as a failed attempt, even though Start has
                        // already been queued.
                        var size = videoPlayer.StreamInfo.GetVideoProperties().Size;
                        ArtLog.E(string.Format("Success to play video. videoSize. Width:{0}, Height: {1}", size.Width, size.Height));
                        return true;
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"Fail to play movie. retryCnt: {retryCnt}");
                        retryCnt--;
                        if (retryCnt == 0)
                        {
                            ArtLog.E("Fail to play video. " + e.Message);
                            return false;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Tears the player down fully: Stop from Playing or Paused, then Unprepare from Ready,
        /// Playing or Paused, then detach info's handlers and dispose. After this, PlayVideo
        /// returns false until InitializeVideoPlayer runs again. Always returns true.
        /// </summary>
        internal bool FinishVideo(VideoPlayerInfo info)
        {
            ArtLog.E($"Stop Video. state : {videoPlayer?.State}");
            if (videoPlayer != null)
            {
                if (videoPlayer.State == PlayerState.Playing || videoPlayer.State == PlayerState.Paused)
                {
                    videoPlayer.Stop();
                }
                if (videoPlayer.State == PlayerState.Ready || videoPlayer.State == PlayerState.Playing || videoPlayer.State == PlayerState.Paused)
                {
                    videoPlayer.Unprepare();
                }


                videoPlayer.PlaybackCompleted -= info?.PlayBackCompleteHandler;
                videoPlayer.BufferingProgressChanged -= info?.BufferingProgressHandler;
                videoPlayer.Dispose();
                videoPlayer = null;
            }

            return true;
        }

        /// <summary>
        /// Reuses an existing player by bringing it back to Idle, or creates one on info's window.
        /// Creating a new player resets the orientation cache so Setup rotates it again.
        /// </summary>
        internal bool InitializeVideoPlayer(VideoPlayerInfo info)
        {
            if (videoPlayer != null && videoPlayer.State != PlayerState.Idle)
            {
                if (videoPlayer.State == PlayerState.Playing || videoPlayer.State == PlayerState.Paused)
                {
                    videoPlayer.Stop();
                }
                videoPlayer.Unprepare();
                ArtLog.E("Stop Video");
            }

            if (videoPlayer == null)
            {
                currentViewOrientation = (Window.WindowOrientation)(-1);
                videoPlayer = new Tizen.TV.Multimedia.Player()
                {
                    Display = new Display(info?.Window),
                };
                
            }
            videoPlayer.DisplaySettings.SetVisibleAtPreparing(true);

            // Removing before adding keeps a handler from being attached twice when this method is
            // called again with the same info; removing a handler that is not attached does
            // nothing.
            videoPlayer.PlaybackCompleted -= info?.PlayBackCompleteHandler;
            videoPlayer.BufferingProgressChanged -= info?.BufferingProgressHandler;
            videoPlayer.PlaybackCompleted += info?.PlayBackCompleteHandler;
            videoPlayer.BufferingProgressChanged += info?.BufferingProgressHandler;
            // Hands the player's video window control to the canvas view so the video is drawn
            // inside it.
            info?.VideoView?.SetPlayer(videoPlayer.DisplaySettings.GetVideoWindowControl());

            return true;
        }

        /// <summary>
        /// Returns 0 when the player is missing, Idle or Destroyed, or when reading the position
        /// throws.
        /// </summary>
        internal long GetPlaybackPosition()
        {
            try
            {
                if (IsPreparedState())
                {
                    return videoPlayer.GetPlayPosition();
                }
                return 0;
            }
            catch (Exception e)
            {
                ArtLog.E("Exception : " + e.ToString());
                return 0;
            }
        }

        /// <summary>
        /// Expects the player to exist, so call it only between InitializeVideoPlayer and
        /// FinishVideo. It speaks the Pause or Play text through TTS and switches Playing to
        /// Paused, or Paused or Ready to Playing; other states are left unchanged.
        /// </summary>
        internal void ToggleVideoPlayerState()
        {
            ArtLog.I(string.Format("VideoPlayer state : {0}", videoPlayer.State));

            if (videoPlayer.State == PlayerState.Playing)
            {
                videoPlayer.Pause();
                TTSControl.Instance.Play(TextResourceHelper.GetText(TextTypes.Pause));
            }
            else if (videoPlayer.State == PlayerState.Paused || videoPlayer.State == PlayerState.Ready)
            {
                TTSControl.Instance.Play(TextResourceHelper.GetText(TextTypes.Play));
                videoPlayer.Start();
            }
        }

        /// <summary>
        /// Treats every state except Idle and Destroyed as prepared, and returns false if the
        /// player is null or reading its state throws.
        /// </summary>
        private bool IsPreparedState()
        {
            try
            {
                if (videoPlayer == null)
                {
                    ArtLog.E("player is null.");
                    return false;
                }
                return videoPlayer.State != PlayerState.Idle && videoPlayer.State != PlayerState.Destroyed;
            }
            catch (Exception e)
            {
                ArtLog.E("Exception : " + e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Needs a non-null player. A Destroyed player is replaced with a new one on info's window,
        /// with handlers and canvas attached as InitializeVideoPlayer does. The player then drops
        /// to Idle through Stop and Unprepare, so a new source can be set.
        /// </summary>
        private void SetDefaultState(VideoPlayerInfo info)
        {
            if (videoPlayer.State == PlayerState.Destroyed)
            {
                ArtLog.E("reset videoPlayer");
                if (info?.PlayBackCompleteHandler != null)
                {
                    videoPlayer.PlaybackCompleted -= info?.PlayBackCompleteHandler;
                }
                if (info?.BufferingProgressHandler != null)
                {
                    videoPlayer.BufferingProgressChanged -= info?.BufferingProgressHandler;
                }
                videoPlayer.Dispose();
                videoPlayer = null;
                currentViewOrientation = (Window.WindowOrientation)(-1);

                videoPlayer = new Tizen.TV.Multimedia.Player()
                {
                    Display = new Display(info?.Window),
                };
                videoPlayer.DisplaySettings.SetVisibleAtPreparing(true);
                if (info?.PlayBackCompleteHandler != null)
                {
                    videoPlayer.PlaybackCompleted += info?.PlayBackCompleteHandler;
                }
                if (info?.BufferingProgressHandler != null)
                {
                    videoPlayer.BufferingProgressChanged += info?.BufferingProgressHandler;
                }
                info?.VideoView?.SetPlayer(videoPlayer.DisplaySettings.GetVideoWindowControl());
            }
            if (videoPlayer.State == PlayerState.Playing || videoPlayer.State == PlayerState.Paused)
            {
                videoPlayer.Stop();
            }

            if (videoPlayer.State == PlayerState.Ready || videoPlayer.State == PlayerState.Playing || videoPlayer.State == PlayerState.Paused)
            {
                videoPlayer.Unprepare();
            }
        }
    }
}
