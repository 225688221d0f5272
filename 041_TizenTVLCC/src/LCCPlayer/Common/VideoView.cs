/*
 * Wraps a Tizen TV media player and a video canvas placed inside a parent NUI view, so the video
 * shows in a region of the screen. CreateVideo builds a muted, looping player with its audio
 * stream deactivated, then makes a canvas the size of the parent view and binds it to the player's
 * video window. SetVideoSource stores a URI, and Play prepares and starts from it. Stop and Pause
 * move the player between states, and DeleteVideo or Dispose release the canvas and the player.
 * Removing the canvas alone can be posted to the UI context captured at construction.
 */
using System;
using Tizen.TV.Multimedia;
using Tizen.TV.NUI;
using Tizen.Multimedia;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System.Threading;

namespace Tizen.TV.LCC.LCCPlayer.Common
{
    using Tizen.TV.LCC.Common;

    public class VideoView : IDisposable
    {
        /// <summary>
        /// Null until CreateVideo runs and again after DeleteVideo; most public methods log and
        /// return while it is null.
        /// </summary>
        private Tizen.TV.Multimedia.Player videoPlayer;
        /// <summary>
        /// Child of mainView that shows the player's output; its size, position and visibility
        /// decide where and whether video plays.
        /// </summary>
        private VideoCanvasView canvasView = null;
        private View mainView;
        /// <summary>
        /// Kept so Play can set the source again whenever the player is back in Idle.
        /// </summary>
        private string fileName;
        /// <summary>
        /// Captured from the constructing thread and used only by RemoveCanvaseView to post work
        /// back to it.
        /// </summary>
        private SynchronizationContext uiContext;
        /// <summary>
        /// Set by Dispose and cleared by CreateVideo, so a re-created instance can be disposed
        /// again.
        /// </summary>
        private Boolean disposed = false;

        public VideoView(View view)
        {
            this.mainView = view;
            this.videoPlayer = null;
            uiContext = SynchronizationContext.Current;
        }

        //Resource Release
        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose does nothing until CreateVideo clears the flag.
            if (disposed)
                return;
            if (disposing)
            {
                try
                {
                    // Any exception from teardown is logged and swallowed, so Dispose never
                    // throws.
                    DeleteVideo();
                }
                catch (Exception e)
                {
                    Log.E("Error:" + e.Message);
                }
            }
            disposed = true;
        }

        public void Dispose()
        {
            try
            {
                Log.E("Dispose Start");
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            catch (Exception e)
            {
                Log.E("Error:" + e.Message);
            }
            Log.E("Dispose Done");
        }

        /**
        * @brief Delete video and addview.
        * @return void
        */
        public void DeleteVideo()
        {
            Log.E("DeleteVideo Start");
            try
            {
                // The canvas is detached before it is disposed, so the parent never holds a
                // disposed child.
                mainView.Remove(canvasView);
                Log.E("  mainView.Remove(canvasView);!");
                // If CreateVideo was never called or the canvas was already released, canvasView
                // is null here; the player below is still torn down.
                canvasView?.Dispose();
                Log.E("canvasView.Dispose()");
                canvasView = null;

                if (videoPlayer != null)
                {
                    // The player is stopped only from Playing or Paused; from Ready or Idle it
                    // goes straight to Unprepare and Dispose.
                    if (videoPlayer.State == PlayerState.Playing || videoPlayer.State == PlayerState.Paused)
                    {
                        videoPlayer.Stop();
                    }
                    videoPlayer.Unprepare();
                    videoPlayer.Dispose();
                    videoPlayer = null;
                }
            }
            catch (Exception e)
            {
                Log.E("Error:" + e.Message);
            }
        }

        public void CreateVideo()
        {
            Log.E("CreateVideo Start");
            // An exception at any step is logged, and the later steps do not run.
            try
            {
                // Cleared before the early return, so calling CreateVideo on an existing player
                // also re-arms Dispose.
                disposed = false;
                Log.E(" new Player()");
                // Repeated calls keep the existing player and canvas instead of building a second
                // pair.
                if (videoPlayer != null)
                {
                    return;
                }
                videoPlayer = new Tizen.TV.Multimedia.Player();

                Log.E("   videoPlayer.Display = new Tizen.Multimedia.Display(Window.Instance);;");
                videoPlayer.Display = new Tizen.Multimedia.Display(Window.Instance);
                // The audio stream is turned off at creation; with Muted set as well, playback is
                // silent.
                videoPlayer.StreamControl.Audio.Deactivate();

                videoPlayer.IsLooping = true;
                videoPlayer.Muted = true;
                // Must follow player creation, because SetWindow reads the new player's
                // DisplaySettings.
                SetWindow();
                Log.E("Prepare Done");

            }
            catch (Exception e)
            {
                Log.E("Error:" + e.Message);
            }
        }

        public void Init()
        {
        }

        /// <summary>
        /// Needs CreateVideo first; with no canvas or player, the null access is caught and logged,
        /// and nothing changes.
        /// </summary>
        public void SetVideoGeometryInfo(int posX, int posY, int width, int height, int angle)
        {
            try
            {
                Position2D Bottom_Position = new Position2D(posX + width, posY + height);
                // Distance from the region's bottom edge to the bottom of mainView, or the full
                // height if the region goes past it. Example: mainView height 1080, posY 100,
                // height 300 gives bottom 400 and Height_Position 680.
                int Height_Position = (mainView.Size2D.Height - Bottom_Position.Y < 0) ? mainView.Size2D.Height : mainView.Size2D.Height - Bottom_Position.Y;
                switch (angle)
                {
                    case 0:
                        {
                            Log.E("Tizen.Multimedia.Rotation.Rotate0");
                            canvasView.Size2D = new Tizen.NUI.Size2D(width, height);
                            canvasView.Position2D = new Tizen.NUI.Position2D(posX, posY);
                            videoPlayer.DisplaySettings.Rotation = Tizen.Multimedia.Rotation.Rotate0;
                            break;
                        }
                    // The canvas takes swapped sizes, and its x becomes the bottom gap. Example:
                    // posX 200, width 600, height 300 and a gap of 680 give size (300, 600) at
                    // (680, 200), with the player rotated by Rotate270.
                    case 90:
                        {
                            Log.E("Tizen.Multimedia.Rotation.Rotate270");
                            canvasView.Size2D = new Tizen.NUI.Size2D(height, width);
                            canvasView.Position2D = new Tizen.NUI.Position2D(Height_Position, posX);
                            videoPlayer.DisplaySettings.Rotation = Tizen.Multimedia.Rotation.Rotate270;
                            break;
                        }
                    case 180:
                        {
                            Log.E("Tizen.Multimedia.Rotation.Rotate180");
                            canvasView.Size2D = new Tizen.NUI.Size2D(width, height);
                            canvasView.Position2D = new Tizen.NUI.Position2D(posX, posY);
                            videoPlayer.DisplaySettings.Rotation = Tizen.Multimedia.Rotation.Rotate180;
                            break;
                        }
                    // Laid out like the 90 case, but with Rotate90; a requested angle maps to the
                    // opposite rotation value.
                    case 270:
                        {
                            Log.E("Tizen.Multimedia.Rotation.Rotate90");
                            canvasView.Size2D = new Tizen.NUI.Size2D(height, width);
                            canvasView.Position2D = new Tizen.NUI.Position2D(Height_Position, posX);
                            videoPlayer.DisplaySettings.Rotation = Tizen.Multimedia.Rotation.Rotate90;
                            break;
                        }
                    // Any angle other than 0, 90, 180 or 270 is treated like 0.
                    default:
                        {
                            Log.E("Set Default as Rotate0");
                            canvasView.Size2D = new Tizen.NUI.Size2D(width, height);
                            canvasView.Position2D = new Tizen.NUI.Position2D(posX, posY);
                            videoPlayer.DisplaySettings.Rotation = Tizen.Multimedia.Rotation.Rotate0;
                            break;
                        }
                }
                Bottom_Position.Dispose();
            }
            catch (Exception e)
            {
                Log.E("Exception : " + e.Message);
            }
        }

        /// <summary>
        /// Only the canvas is toggled; the player state is left alone, and Play checks this
        /// visibility later.
        /// </summary>
        public void ShowVideo()
        {
            if (videoPlayer == null)
            {
                Log.E("videoPlayer is null! ");
                return;
            }

            try
            {
                canvasView?.Show();
                Log.E("Video Show!");
            }
            catch (Exception e)
            {
                Log.E("Error : " + e.Message);
            }
        }

        public void HideVideo()
        {
            if (videoPlayer == null)
            {
                Log.E("videoPlayer is null! ");
                return;
            }

            try
            {
                canvasView?.Hide();
                Log.E($"mainView Hide!, visibility : {canvasView?.Visibility}");
            }
            catch (Exception e)
            {
                Log.E("Error : " + e.Message);
            }
        }

        public void SetVideoRepetition(bool repeat)
        {
            if (videoPlayer == null)
            {
                Log.E("videoPlayer is null! ");
                return;
            }
            Log.E($"SetVideoRepetition is {repeat}! ");
            videoPlayer.IsLooping = repeat;
        }

        /// <summary>
        /// Throws if the player is not in a state that accepts a new source; unlike most methods
        /// here, this one has no try block.
        /// </summary>
        public void SetVideoSource(string path)
        {
            if (videoPlayer == null)
            {
                Log.E("videoPlayer is null! ");
                return;
            }
            Log.E("videoSource : " + path);
            fileName = path;
            videoPlayer.SetSource(new MediaUriSource(fileName));
        }

        /// <summary>
        /// Needs CreateVideo and SetVideoSource first; with no player it only logs.
        /// </summary>
        public void Play()
        {
            try
            {
                if (videoPlayer == null)
                {
                    Log.E("videoPlayer is NULL");
                    return;
                }
                // Comparing a null canvas gives false, so the player can still start without a
                // canvas. A hidden canvas instead stops any non-Idle player and returns without
                // playing.
                if (canvasView?.Visibility == false)
                {
                    Log.E("canvasView's visibility is false");
                    if (videoPlayer.State != PlayerState.Idle)
                    {
                        Log.E("videoPlayer is not idle!!");
                        videoPlayer.Stop();
                    }
                    return;
                }
                Log.E("PlayVideo Start");
                // Idle happens after creation and after Stop, which unprepares; the source is set
                // again from fileName before each prepare.
                if (videoPlayer.State == PlayerState.Idle)
                {
                    videoPlayer.SetSource(new MediaUriSource(fileName));
                    Log.E("Set  videoPlayer.SetSource");
                    Log.E("PlayerState is Idle");
                    // Blocks the calling thread until preparation finishes; if preparation fails,
                    // the wrapped exception is caught and logged below.
                    videoPlayer.PrepareAsync().Wait();
                    Log.E("PrepareAsync Wait");
                    videoPlayer.Start();
                    Log.E("Start Done");
                }
                else if (videoPlayer.State == PlayerState.Ready || videoPlayer.State == PlayerState.Paused)
                {
                    videoPlayer?.Start();
                    Log.E("Start Done");
                    Log.E($"VideoPlayer GetPlayPosition : {videoPlayer.GetPlayPosition()}");
                }
                else
                {
                    if (videoPlayer != null)
                    {
                        return;
                    }
                    else
                    {
                        Log.E("The state of video player is not valid.");
                    }
                }
            }
            catch (Exception e)
            {
                Log.E("Error:" + e.Message);
            }
        }
        public void Resume()
        {
            try
            {
                Log.E("ResumeVideo Start");
                // Starts only from Paused; in every other state, and when there is no player, it
                // does nothing.
                if (videoPlayer?.State == PlayerState.Paused)
                {
                    Log.E("PlayerState is Paused");
                    videoPlayer?.Start();
                    Log.E("Start Done");
                }
            }
            catch (Exception e)
            {
                Log.E("Error:" + e.Message);
            }
        }

        public void Stop()
        {
            try
            {
                if (videoPlayer == null)
                {
                    Log.E("VideoPlayer is not created!");
                    return;
                }

                // After Stop and Unprepare the player is no longer Ready, so the next check does
                // not unprepare it a second time.
                if (videoPlayer.State == PlayerState.Playing || videoPlayer.State == PlayerState.Paused)
                {
                    Log.E("StopVideo Start");
                    videoPlayer.Stop();
                    Log.E("videoPlayer.Unprepare");
                    videoPlayer.Unprepare();
                }
                // A prepared but unstarted player is also unprepared, so every path ends in Idle,
                // ready for Play to set the source and prepare again.
                if (videoPlayer.State == PlayerState.Ready)
                {
                    Log.E("videoPlayer.Unprepare");
                    videoPlayer.Unprepare();
                }
                Log.E("Video state: " + videoPlayer.State.ToString());
            }
            catch (Exception e)
            {
                Log.E("Error:" + e.Message);
            }
        }
        public void Pause()
        {
            Log.E("PauseVideo Start");
            // Pauses only from Playing, and has no try block, so an exception from the player
            // reaches the caller.
            if (videoPlayer?.State == PlayerState.Playing)
            {
                Log.E("Video state: " + videoPlayer.State.ToString());
                videoPlayer?.Pause();
                Log.E("Video state: " + videoPlayer.State.ToString());
            }
        }

        private void SetWindow()
        {
            try
            {
                Log.E("Set canvasView for Video");
                // The canvas starts with the same size and position as mainView, so
                // SetVideoGeometryInfo is needed to confine it to a smaller region.
                canvasView = new VideoCanvasView
                {
                    Size2D = mainView.Size2D,
                    Position2D = mainView.Position2D
                };
                mainView.Add(canvasView);

                // Binds the player's video window to this canvas.
                canvasView.SetPlayer(videoPlayer.DisplaySettings.GetVideoWindowControl());

            }
            catch (Exception e)
            {
                Log.E("Error:" + e.Message);
            }
        }
        public void RemoveCanvaseView()
        {
            try
            {
                // Removal is queued to the captured UI thread and runs later, so canvasView is
                // still set when this method returns; a canvas already released by then (a second
                // call, or DeleteVideo first) is skipped.
                uiContext.Post((object obj) =>
                {
                    mainView.Remove(canvasView);
                    canvasView?.Dispose();
                    canvasView = null;
                }, null);
            }
            catch (Exception e)
            {
                Log.E("Error:" + e.Message);
            }
            // Logged once the removal is queued, before it has run on the UI thread.
            Log.E("RemoveCanvaseView Done");
        }
    }
}
