using System;
using Tizen;
using Tizen.Multimedia;
using Tizen.TV.Application.Utility;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Multimedia;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using Log = Tizen.Log;
using Window = Tizen.NUI.Window;
using Timer = Tizen.NUI.Timer;
using Color = Tizen.NUI.Color;
using Tizen.TV.System;
using System.Linq;
using Tizen.TV.Multimedia.Aifw.Api;
using ESPlayerState = Tizen.TV.Multimedia.ESPlayerState;
using System.Threading;

namespace com.quavilor.tv.CameraLauncher
{
    public class CameraPlayer : Singleton<CameraPlayer>
    {
        private ESPlayerState playerState;                          //Variable that identify and contain esplayer's State
        private ESPlayer esPlayer = null;                            //ESPlayer used to play data
        private Camera camera = null;                                //Camera instance used to open and control camera hw
        private volatile bool wasPlayerStarted = false;              //Variable that indicate whether esPlayer was started
        private volatile bool bPlayerStarting = false;               //Variable that indicate whether esplayer are starting
        private VideoStreamInfo videostreamInfo;                     //Information relate to the video stream
        private Window playerWindow = null;                          //esPlayer use this window to show it's output
        private Timer mCameraRetryTimer = null;                      //Timer used to start and stop camera
        private SynchronizationContext uiSynchronizationContext = null;   //synchronization context of ui thread
        private Tizen.TV.FLUX.Component.Layout previewLayout;
        private int mPlayerX = 0;
        private int mPlayerY = 0;
        private int mPlayerW = 0;
        private int mPlayerH = 0;
        private float mCanvasX = 0f;
        private float mCanvasY = 0f;
        private float mCanvasW = 0f;
        private float mCanvasH = 0f;
        private CameraState mCurrentState;
        public Size mPreviewSize = new Size();
        public PreviewEventDelegate previewEventCallback = null;
        public CameraErrorDelegate cameraErrorCallback { get; set; } = null;
        private VideoCanvasView videoCanvasView = null;
        public bool bCreatePlayer { get; private set; } = false;
        public Rotation lastRotation = Rotation.None;
        private int tizenAPIVersion = -1;
        /// <summary>
        /// Create a Singleton for CameraPlayer, not allow create instance from out of class
        /// </summary>
        private CameraPlayer()
        {
            Log.Info("CameraLauncher_Player", $"Create - {this.GetHashCode()}");
            // The constructor must run on the UI thread. This context is later used to post all
            // player creation, teardown and display-rectangle updates from the camera thread.
            uiSynchronizationContext = SynchronizationContext.Current;
            CreatePlayerWindow();
            tizenAPIVersion = Tizen.Common.DotnetUtil.TizenAPIVersion;
            Log.Info("CameraLauncher_Player", $"tizenAPIVersion is : {tizenAPIVersion}");
        }
        /// <summary>
        /// Hide the playback of camera, Generally, the user input the bixby or other command to hide the
        /// playback from esPlayer
        /// </summary>
        public void Hide()
        {
            //Stop playback and destroy the player
            Stop();
            // Stop clears bCreatePlayer, so the next Show recreates both the camera and a new
            // canvas view.
            EraseUtil.DisposeAndErase(ref videoCanvasView);
        }
        /// <summary>
        /// Show the playback of camera, Generally, the user input the bixby or other command to show the
        /// playback from esPlayer
        /// </summary>
        public void Show()
        {
            Start();
        }
        /// <summary>
        /// Create a new window for esplayer playback, two independent window need be created
        /// for respectively controlling the show of esPlayer and main menu
        /// </summary>
        private void CreatePlayerWindow()
        {
            if (playerWindow == null)
            {
                Log.Info("CameraLauncher_Player", "Create camera window start!");
                //Create and prepare the new playback window
                playerWindow = new Window(null, false) { Title = "multi window for camera player", BackgroundColor = Color.Transparent};
                // The window is given orientation hints for all four orientations, so it can
                // follow the screen when it rotates.
                playerWindow.AddAuxiliaryHint("wm.video.flip.mode", "1");
                playerWindow.GetDefaultLayer();
                playerWindow.SetTransparency(false);
                playerWindow.SetAcceptFocus(false);
                playerWindow.AddAvailableOrientation(Window.WindowOrientation.Landscape);
                playerWindow.AddAvailableOrientation(Window.WindowOrientation.LandscapeInverse);
                playerWindow.AddAvailableOrientation(Window.WindowOrientation.Portrait);
                playerWindow.AddAvailableOrientation(Window.WindowOrientation.PortraitInverse);
                playerWindow.Show();
                // The video window is attached to the main window, and the main window is switched
                // to a transparent surface below.
                playerWindow.SetParent(Window.Instance);
                Log.Info("CameraLauncher_Player", "Create camera window end!");
            }
            //Set the window to transparent
            Log.Info("CameraLauncher_Player", "set as 32bit window!");
            // This runs on every call, even when the player window already exists.
            Window.Instance.SetTransparency(true);
        }
        /// <summary>
        /// Create a new camerahw instance, that means the acuqire of camera resource
        /// </summary>
        /// <returns></returns>
        private bool CreateCameraPlayer()
        {
            try
            {
                if (camera == null)
                {
                    //Create a new camerahw instance and register the callback function
                    camera = new Camera(CameraDevice.Rear);
                    Log.Info("CameraLauncher_Player", $"camera state : {camera?.State}");
                    // Creation is treated as failed unless the camera reports the Created state.
                    // The caller then schedules a retry.
                    if (camera.State != CameraState.Created)
                    {
                        Log.Info("CameraLauncher_Player", "camera is not created");
                        camera.Dispose();
                        camera = null;
                        return false;
                    }
                    camera.StateChanged += CameraStateChanged;
                    mCurrentState = camera.State;
                    // On this model only, the preview resolution is fixed at 1280x720 before the
                    // preview starts.
                    if (Utils.IsKantSU2E())
                    {
                        camera.Settings.PreviewResolution = new Size(1280, 720);
                    }
                    camera.Preview += PreviewEventHandler;
                    camera.Settings.ImageQuality = 100;
                    camera.ErrorOccurred += CameraErrorOccurred;
                }
                else
                {
                    Log.Info("CameraLauncher_Player", "camera instance is not null");
                }
                if (videoCanvasView == null)
                {
                    videoCanvasView = new VideoCanvasView();
                    videoCanvasView.Name = "camera canvas view";
                    videoCanvasView.WidthResizePolicy = Tizen.NUI.ResizePolicyType.FillToParent;
                    videoCanvasView.HeightResizePolicy = Tizen.NUI.ResizePolicyType.FillToParent;
                    videoCanvasView.BackgroundColor = Color.Transparent;
                }
            }
            catch (Exception ex)
            {
                Log.Info("CameraLauncher_Player", ex.ToString());
                return false;
            }
            return true;
        }
        /// <summary>
        /// Set the viewport where the preview display, all depended by the async programming features
        /// </summary>
        /// <param name="previewLayout"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void SetDisplaySize(Tizen.TV.FLUX.Component.Layout previewLayout, int width, int height)
        {
            Log.Info("CameraLauncher_Player", $"size {width}, {height}");
            this.previewLayout = previewLayout;
            videostreamInfo = new VideoStreamInfo();
            //Set specified video mime type that choose to convert preview data
            videostreamInfo.mimeType = VideoMimeType.H264;
            //Set frame to 30, command ignored by device
            videostreamInfo.num = 30;
            videostreamInfo.den = 1;

            //Set the width and height of the output window, here set UnitToPixel to adapt UI
            videostreamInfo.width = DisplayMetrics.Instance.UnitToPixel(width);
            videostreamInfo.height = DisplayMetrics.Instance.UnitToPixel(height);

            //Set max resolution for style_video, may just used in enlightenment
            videostreamInfo.maxWidth = DisplayMetrics.Instance.UnitToPixel(width);
            videostreamInfo.maxHeight = DisplayMetrics.Instance.UnitToPixel(height);
        }
        /// <summary>
        /// Return the VideoCanvasView that used to replace VideoLayout which used in UIFL
        /// deplicated
        /// </summary>
        public VideoCanvasView GetVideoCanvas()
        {
            return videoCanvasView;
        }
        /// <summary>
        /// Start the effect of camera live show, function will do nothing if playback is working
        /// otherwise, re-start the mirror function, prepare esplayer, the start camera generally
        /// </summary>
        public void Start()
        {
            Log.Info("CameraLauncher_Player", $"start bCreatePlayer:{bCreatePlayer}!");
            // The camera is created only once per start. On failure, Start returns and is
            // re-entered by the retry timer. Success is announced to listeners through
            // EventMediator.
            if (!bCreatePlayer)
            {
                Log.Info("CameraLauncher_Player", "camera not create, try create");
                bCreatePlayer = CreateCameraPlayer();
                if (!bCreatePlayer)
                {
                    StartRetryTimer();
                    return;
                }
                EventMediator.Trigger("CREATE_CAMERA_SUCCESS", null);
            }
            if (camera == null)
            {
                Log.Error("CameraLauncher_Player", "camera not valid, return");
                return;
            }
            // The canvas is added to the layout only once, found by its name. Its screen position
            // is read after UpdateLayout so that the position is current.
            if (previewLayout.FindChildByName(videoCanvasView?.Name) == null)
            {
                previewLayout.Add(videoCanvasView);
                previewLayout.UpdateLayout();
                //get video canvas in screen position
                GetCanvasPosition();
            }
            Log.Info("CameraLauncher_Player", "StartPreview");
            try
            {
                // Preview failures are only logged. Only creation failures trigger a retry.
                camera.StartPreview();
                mCurrentState = camera.State;
                Log.Info("CameraLauncher_Player", $"mCurrentState: {mCurrentState}");
            }
            catch (Exception e)
            {
                Log.Info("CameraLauncher_Player", e.ToString());
            }
            Log.Info("CameraLauncher_Player", "StartPreview end");
        }
        /// <summary>
        /// Stop the camera playback also stop the sync preview data and esplayer
        /// </summary>
        public void Stop()
        {
            Log.Info("CameraLauncher_Player", "Stop!");
            StopRetryTimer();
            if (camera != null)
            {
                // StopPreview is only called in the states where preview is running. In other
                // states the camera is simply released.
                if (mCurrentState == CameraState.Previewing || mCurrentState == CameraState.Capturing)
                {
                    //If camerahw is in preview state, just do stop and reset to false
                    Log.Info("CameraLauncher_Player", "Stop preview!");
                    try
                    {
                        camera.StopPreview();
                    }
                    catch (Exception ex)
                    {
                        Log.Info("CameraLauncher_Player", ex.ToString());
                    }
                }
                Log.Info("CameraLauncher_Player", "remove preview!");
                try
                {
                    //Destroy the preview event callback
                        camera.Preview -= PreviewEventHandler;
                        camera.ErrorOccurred -= CameraErrorOccurred;
                        camera.StateChanged -= CameraStateChanged;
                }
                catch (Exception ex)
                {
                    Log.Info("CameraLauncher_Player", ex.ToString());
                }
                finally
                {
                    camera.Dispose();
                    camera = null;
                    bCreatePlayer = false;
                }
                //Destroy the instance of camerahw
            }
            //Destroy esPlayer instance with multi judge
            StopEsPlayer();
        }
        /// <summary>
        /// Destroy the player, actually, destroy the VideoCanvasView and playerWindow
        /// used in normal meium player
        /// </summary>
        public void Destroy()
        {
            Log.Info("CameraLauncher", "DestroyCameraPlayer");
            // The canvas is hidden before the camera and player are stopped, and disposed only
            // after them.
            videoCanvasView?.Hide();
            Stop();
            if (videoCanvasView != null)
            {
                videoCanvasView.Dispose();
                videoCanvasView = null;
            }
            // The player window outlives Hide and Stop. Only Destroy releases it.
            if (playerWindow != null)
            {
                playerWindow.Dispose();
                playerWindow = null;
            }
        }
        /// <summary>
        /// Callback function for camera state changed, record current state
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CameraStateChanged(object sender, CameraStateChangedEventArgs e)
        {
            if (e != null)
            {
                mCurrentState = e.Current;
            }
            Log.Info("CameraLauncher_Player", $"camera state= {mCurrentState}");
        }
        /// <summary>
        /// Call back, when an error occurred behand the camerahw, call the FLUX thread to declare it
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CameraErrorOccurred(object sender, CameraErrorOccurredEventArgs e)
        {
            Log.Info("CameraLauncher_Player", $"[camera error] ErrorOccurred ! {e.Error}, e.State = {e.State}");
            // The camera raises errors on its own thread. They are forwarded at high priority to
            // the FLUX thread before listeners are called.
            FSEventManager.Send(CameraErrorCallback, e, FSEventManager.Priority.High);
        }
        /// <summary>
        /// Callback function on FLUX thread for error occurred, call back the listener
        /// relate from camera error occurred to closing camera instance
        /// </summary>
        /// <param name="obj"></param>
        private void CameraErrorCallback(object obj)
        {
            // Listeners are invoked on the FLUX thread. The event arguments are not passed on.
            cameraErrorCallback?.Invoke();
        }
        /// <summary>
        /// Receive the preview data from the camerahw, used to feed the esplayer synchronously,
        /// callback invoke from camerahw thread,where the time consumption need reduce(esplayerfeedPacket)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void PreviewEventHandler(object sender, PreviewEventArgs e)
        {
            // The handler runs on the camera thread and can still fire during a state change.
            // Frames are fed only while the last recorded state is Previewing or Capturing.
            if (mCurrentState != CameraState.Previewing && mCurrentState != CameraState.Capturing)
            {
                Log.Info("CameraLauncher_Player", "Camera is not working state, ignore preivew data");
                return;
            }
            //Check the validability of the data, since Camera resource is inside the license, no need to check
            if (e != null && e.Preview != null && e.Preview.PlaneType == PlaneType.EncodedPlane)
            {
                try
                {
                    //Cast the companion data into EncodedPlane which needed
                    EncodedPlane encodedPlane = e.Preview.Plane as EncodedPlane;
                    if (encodedPlane == null || encodedPlane.Data == null)
                    {
                        Log.Info("CameraLauncher_Player", "frame is null");
                        return;
                    }
                    // For this camera type, the rotation is read from the frame settings and
                    // recorded in lastRotation. The player is not rotated in CreateEsPlayer in
                    // this case.
                    if (Singleton<CameraDatas>.GetInstance().IsPogoCamera())
                    {
                        Rotation currentRotation = camera.Settings.GetExtraPreviewRotation(0);
                        if(!lastRotation.Equals(currentRotation))
                        {
                            Log.Info("CameraLauncher_Player", $"pogo camera lastRotation:{lastRotation}, currentRotation:{currentRotation}");
                            lastRotation = currentRotation;
                        }
                    }
                    VideoMimeType type = ConvertType(e.Preview.Format);
                    if (!bPlayerStarting)
                    {
                        bPlayerStarting = true;
                        if (!videostreamInfo.Equals(null) && !videostreamInfo.mimeType.Equals(type))
                        {
                            videostreamInfo.mimeType = type;
                        }
                        // The flag is set before posting so that frames arriving while creation is
                        // still pending on the UI thread do not queue a second create and start.
                        // It is cleared only by StopEsPlayer or by the format-change teardown
                        // below.
                        uiSynchronizationContext.Post((state) =>
                        {
                            CreateEsPlayer();
                            StartEsPlayer();
                        }, null);
                    }
                    // Frames are dropped until the PrepareAsync continuation in StartEsPlayer sets
                    // wasPlayerStarted. The first frames after a start therefore never reach the
                    // player.
                    if (!wasPlayerStarted)
                    {
                        Log.Info("CameraLauncher_Player", "esplayer dose not prepare");
                        return;
                    }

                    //when update information, just clear the thumbnail and call the painting function
                    if (!videostreamInfo.Equals(null) && !videostreamInfo.mimeType.Equals(type))
                    {
                        videostreamInfo.mimeType = type;
                        uiSynchronizationContext.Post((state) =>
                        {
                            try
                            {
                                esPlayer.Stop();
                                esPlayer.Close();
                                esPlayer.Dispose();
                                esPlayer = null;
                                bPlayerStarting = false;
                                wasPlayerStarted = false;
                            }
                            catch (Exception ex)
                            {
                                Log.Error("CameraLauncher_Player", $"{ex}");
                            }
                        }, null);
                    }
                    // Any change in preview resolution recomputes the display rectangle, because
                    // the aspect-fit math depends on the preview's width and height.
                    if (mPreviewSize != e.Preview.Resolution)
                    {
                        Log.Info("CameraLauncher_Player", $"mPreviewSize.Width:{mPreviewSize.Width},mPreviewSize.Height:{mPreviewSize.Height},e.Preview.Resolution.Width:{e.Preview.Resolution.Width},e.Preview.Resolution.Height:{e.Preview.Resolution.Height}");
                        mPreviewSize = e.Preview.Resolution;
                        UpdateEsplayerROI();
                    }
                    //Change the stuct from camera preview to ESplayer packet and feed to the esplayer 
                    ESPacket esPacket = new ESPacket()
                    {
                        type = StreamType.Video,
                        pts = (ulong)(e.Preview.TimeStamp * 1000 * 1000),
                        duration = 0,
                    };
                    // The packet refers to the camera's frame buffer, so it must be submitted
                    // before this handler returns.
                    esPacket.buffer = encodedPlane?.Data;//Attention: once this function out range, the Data may auto released
                    // buffer_size is only filled in when the Tizen API version is 10 or higher. On
                    // older versions the packet carries only the buffer.
                    if (tizenAPIVersion >= 10)
                    {
                        esPacket.buffer_size = (int)encodedPlane?.UsedSize;
                    }
                    Log.Info("CameraLauncher_Player", $"submit packet status : {esPlayer?.SubmitPacket(esPacket)}");
                }
                catch (Exception exception)
                {
                    Log.Info("CameraLauncher_Player", "Exception: " + exception.ToString());
                }
            }
            else
            {
                Log.Error("CameraLauncher_Player", "invalid preview data");
            }
        }
        public void UpdateEsplayerROI()
        {
            if (Singleton<CameraDatas>.GetInstance().IsPogoCamera())
            {
                UpdatePlayerRoiForPogo();
            }
            else
            {
                UpdatePlayerRoiForNoraml();
            }
        }
        /// <summary>
        /// Function used to convert Camera_Pixel_Format to Video_Mime
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        private VideoMimeType ConvertType(CameraPixelFormat format)
        {
            switch (format)
            {
                case CameraPixelFormat.H264: return VideoMimeType.H264;
                case CameraPixelFormat.HEVC: return VideoMimeType.HEVC;
                // Any format other than HEVC is treated as H264.
                default: return VideoMimeType.H264;
            }
        }
        /// <summary>
        /// Create an instance of esplayer which used to decode the preview data
        /// </summary>
        private void CreateEsPlayer()
        {
            try
            {
                if (esPlayer == null)
                {
                    Log.Info("CameraLauncher_Player", "create es player start");
                    esPlayer = new ESPlayer();
                    //Open playback module resource
                    esPlayer.Open();
                    // Audio is muted because only a video stream is configured.
                    esPlayer.SetAlternativeVideoResource(0);
                    //Set the esplayer display as playerWindow, and show it
                    esPlayer.SetDisplay(playerWindow);
                    esPlayer.SetDisplayVisible(true);
                    esPlayer.SetAudioMute(true);
                    esPlayer.EOSEmitted += (s, e) => { Log.Info("CameraLauncher_Player", "EOSEmitted"); };
                    esPlayer.ErrorOccurred += (s, e) => { Log.Info("CameraLauncher_Player", "ErrorOccurred"); };
                    esPlayer.BufferStatusChanged += (s, e) => { Log.Info("CameraLauncher_Player", "BufferStatusChanged"); };
                    esPlayer.ResourceConflicted += (s, e) => { Log.Info("CameraLauncher_Player", "ResourceConflicted"); };
                    Log.Info("CameraLauncher_Player", "create es player end");
                }
                //If there is no rotation information in preview data packet, we need use the Widow.Intance
                //to tell use the flip mode, in fact, the image from camerahw has been rotated, just set it
                //to negetive state
                if (!Singleton<CameraDatas>.GetInstance().IsPogoCamera())
                {
                    RotateVideo();
                }
            }
            catch (Exception ex)
            {
                Log.Error("CameraLauncher_Player", $"exception occured while starting camera player {ex}");
                StopEsPlayer();
            }
        }

        public bool IsPortraitMode(Window.WindowOrientation windowOrientation)
        {
            var isPortrait = false;
            if (windowOrientation == Window.WindowOrientation.Portrait ||windowOrientation == Window.WindowOrientation.PortraitInverse)
            {
                isPortrait = true;
            }
            var mode = isPortrait ? "Portrait":"Landscape";
            Log.Info("CameraLauncher_Player", $"Rotation mode : {mode},isPortrait : {isPortrait}");
            return isPortrait;
        }

        /// <summary>
        /// If user want to do rotation, we need also do here, simply revert the picture upsidedown
        /// </summary>
        public void RotateVideo()
        {
            Log.Info("CameraLauncher_Player", "[RotateVideo]");
            if (esPlayer == null)
            {
                Log.Info("CameraLauncher_Player", "[CameraPlayer] player has not exist! ");
                return;
            }
            // PortraitInverse maps to Rotate90, Portrait maps to Rotate270, and both landscape
            // orientations map to no rotation.
            if (IsPortraitMode(Window.Instance.GetCurrentOrientation()))
            {
                if (Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.PortraitInverse)
                {
                    Log.Info("CameraLauncher_Player", "Player need to portrait mode case");
                    esPlayer.SetDisplayRotate(DisplayRotation.Rotate90);
                }
                else
                {
                    Log.Info("CameraLauncher_Player", "Player need to PortraitReversed mode  case");
                    esPlayer.SetDisplayRotate(DisplayRotation.Rotate270);
                }
            }
            else
            {
                Log.Info("CameraLauncher_Player", "landscope mode");
                esPlayer.SetDisplayRotate(DisplayRotation.None);
            }
        }
        /// <summary>
        /// Function used to start the esplayer, use asynchronously invoke to do the prepare function
        /// </summary>
        private void StartEsPlayer()
        {
            try
            {
                //Tell the esplayer what kind of stream will be used
                esPlayer?.SetStream(videostreamInfo);
                //Set the inner functions in esplayer
                esPlayer?.SetLowLatencyMode(LowLatencyMode.DisableSync);
                esPlayer?.SetLowLatencyMode(LowLatencyMode.Video);
                Log.Info("CameraLauncher_Player", "SetStream");
                //call esplayer asyc prepare 
                esPlayer?.PrepareAsync(async stream =>
                {
                    Log.Info("CameraLauncher_Player", "prepareAsync");
                }).ContinueWith((task) =>
                {
                    try
                    {
                        Log.Info("CameraLauncher_Player", "prepare done! esPlayer Start!");
                        //After prepare complete, call start to do the play back
                        if (esPlayer != null && esPlayer.GetState() != 0)
                        {
                            esPlayer.Start();
                            wasPlayerStarted = true;
                            playerState = esPlayer.GetState();
                            Log.Info("CameraLauncher_Player", $"esPlayer State : {playerState}");
                            //Switch the playback on at FLUX thread, when the state is played
                            FSEventManager.Send<FSEventManager.Object>((unUsed) =>
                             {
                                 if (videoCanvasView != null && !videoCanvasView.Visibility)
                                 {
                                     videoCanvasView?.Show();
                                     Log.Info("CameraLauncher_Player", "Show VideoCanvasView!");
                                 }
                             }, null, FSEventManager.Priority.Normal);
                        }
                        else
                        {
                            Log.Error("CameraLauncher_Player", $"esPlayer status invalid: [{esPlayer?.GetState()}]");
                        }
                    }
                    //Call the stop function to clear the playback
                    catch (Exception ex)
                    {
                        Log.Error("CameraLauncher_Player", $"exception occured: {ex}");
                        // On failure the player is released and bPlayerStarting is cleared, so the
                        // next preview frame tries to create the player again.
                        StopEsPlayer();
                    }
                });
            }
            catch (Exception ex)
            {
                Log.Error("CameraLauncher_Player", $"exception occured while starting camera player {ex}");
            }
        }
        /// <summary>
        /// Used to stop the esplayer playback module
        /// </summary>
        private void StopEsPlayer()
        {
            Log.Error("CameraLauncher_Player", "StopEsPlayer..begin");
            try
            {
                // wasPlayerStarted is cleared first, so frames arriving during teardown stop being
                // submitted.
                wasPlayerStarted = false;
                if (esPlayer != null)
                {
                    esPlayer.Stop();
                    esPlayer.Close();
                    esPlayer.Dispose();
                }
            }
            catch (Exception ex)
            {
                Log.Error("CameraLauncher_Player", $"{ex}");
            }
            finally
            {
                // These are reset in finally so that a failed Stop, Close or Dispose still leaves
                // the object ready for a new create on the next frame.
                esPlayer = null;
                bPlayerStarting = false;
                Log.Error("CameraLauncher_Player", "StopEsPlayer..end");
            }
        }
        /// <summary>
        /// Used to stop the retry camera start timer
        /// </summary>
        private void StopRetryTimer()
        {
            if (mCameraRetryTimer != null)
            {
                Log.Info("CameraLauncher_Player", "StopRetryTimer");
                mCameraRetryTimer.Stop();
                mCameraRetryTimer.Tick -= mRetryOnTimer;
                mCameraRetryTimer.Dispose();
                mCameraRetryTimer = null;
            }
        }
        /// <summary>
        /// Start the counting time timer for the retry camera
        /// </summary>
        private void StartRetryTimer()
        {
            Log.Info("CameraLauncher_Player", "StartRetryTimer");
            // Any earlier timer is released first, so at most one retry timer is ever alive.
            StopRetryTimer();
            // The interval is 100 ms. The tick handler returns false and disposes the timer, so
            // each timer fires once. Start arms a new timer on every failed attempt, so the retry
            // continues until creation succeeds.
            mCameraRetryTimer = new Timer(100);
            mCameraRetryTimer.Tick += mRetryOnTimer;
            mCameraRetryTimer.Start();
        }
        /// <summary>
        /// Timer callback function used to start the preview of camera
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool mRetryOnTimer(object source, Timer.TickEventArgs e)
        {
            Log.Error("CameraLauncher_Player", $"mRetryOnTimer");
            // The timer is stopped before calling Start, because a failed Start calls
            // StartRetryTimer, which would otherwise replace this timer while its own tick is
            // still running.
            StopRetryTimer();
            Start();
            return false;
        }
        /// <summary>
        /// Udating the playback position and size when device in pogo mode
        /// </summary>
        public void UpdatePlayerRoiForPogo()
        {
            Log.Info("CameraLauncher", $"curRotation:{Window.Instance.GetCurrentOrientation()},windowW:{Window.Instance.WindowSize.Width},windowH:{Window.Instance.WindowSize.Height},preview w={mPreviewSize.Width}, h={mPreviewSize.Height}");
            GetCanvasPosition();
            // Each orientation uses its own fixed display rectangle in pixels. The canvas position
            // is refreshed here but does not affect these values.
            if (Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Portrait)
            {
                mPlayerX = 136;
                mPlayerY = 312;
                mPlayerW = 800;
                mPlayerH = 456;
            }
            else if (Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.LandscapeInverse)
            {
                mPlayerX = 512;
                mPlayerY = 520;
                mPlayerW = 896;
                mPlayerH = 504;
            }
            else if (Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.PortraitInverse)
            {
                mPlayerX = 984;
                mPlayerY = 312;
                mPlayerW = 800;
                mPlayerH = 456;
            }
            else
            {
                mPlayerX = 512;
                mPlayerY = 56;
                mPlayerW = 896;
                mPlayerH = 504;
            }
            // The position values are chosen here on the calling thread, which may be the camera
            // thread. SetDisplayRoi itself is always posted to the UI thread.
            uiSynchronizationContext.Post((state) =>
            {
                Log.Error("CameraLauncher_Player", $"mPlayerX:{mPlayerX},mPlayerY:{mPlayerY}，mPlayerW:{mPlayerW}，mPlayerH:{mPlayerH}");
                esPlayer?.SetDisplayRoi(mPlayerX, mPlayerY, mPlayerW, mPlayerH);
            }, null);
        }
        /// <summary>
        /// Update the esplayer position and size in normal mode
        /// </summary>
        public void UpdatePlayerRoiForNoraml()
        {
            GetCanvasPosition();
            CalculatePlayerRoi();
            // This runs on the UI thread for the same reason as the other display-rectangle
            // update. The values are read when the posted callback runs.
            uiSynchronizationContext.Post((state) =>
            {
                Log.Error("CameraLauncher_Player", $"mPlayerX: {mPlayerX},mPlayerY:{mPlayerY},mPlayerW:{mPlayerW},mPlayerH:{mPlayerH}");
                esPlayer?.SetDisplayRoi(mPlayerX, mPlayerY, mPlayerW, mPlayerH);
            }, null);
        }
        /// <summary>
        /// Calculate the ROI used to resize the window
        /// </summary>
        private void CalculatePlayerRoi()
        {
            Log.Info("CameraLauncher_Player", $"canvas x={mCanvasX}, y={mCanvasY}, w={mCanvasW}, H={mCanvasH}, preview w={mPreviewSize.Width}, h={mPreviewSize.Height}");
            // This is an aspect fit inside the canvas, centred on the longer axis. For example,
            // with a 1920x1080 canvas and a 640x480 preview, 1.78 is greater than 1.33, so H=1080,
            // W=640*1080/480=1440 and X=canvasX+240. The canvas height and the preview width and
            // height must be non-zero for the ratios to be meaningful.
            if (mCanvasW / mCanvasH > mPreviewSize.Width * 1.0f / mPreviewSize.Height)
            {
                mPlayerH = (int)mCanvasH;
                mPlayerW = (int)(mPreviewSize.Width * mCanvasH / mPreviewSize.Height);
                // Half of the unused width is put on each side. The result is truncated to int, so
                // it can be off by one pixel.
                mPlayerX = (int)(mCanvasX + (mCanvasW - mPlayerW) / 2);
                mPlayerY = (int)mCanvasY;
            }
            else
            {
                mPlayerW = (int)mCanvasW;
                mPlayerH = (int)(mPreviewSize.Height * mCanvasW / mPreviewSize.Width);
                mPlayerX = (int)mCanvasX;
                // Half of the unused height is put above and below, giving a letterbox when the
                // preview is relatively taller than the canvas.
                mPlayerY = (int)(mCanvasY + (mCanvasH - mPlayerH) / 2);
            }
            Log.Info("CameraLauncher_Player", $"player x={mPlayerX}, y={mPlayerY}, w={mPlayerW}, H={mPlayerH}");
        }
        /// <summary>
        /// Get the global position in main menu of the portion of view which store the data from camera
        /// </summary>
        private void GetCanvasPosition()
        {
            Tizen.NUI.Vector2 screenPosition = GetScreenPosition(previewLayout);
            if (screenPosition != null)
            {
                mCanvasX = screenPosition.X;
                mCanvasY = screenPosition.Y;
            }
            mCanvasW = DisplayMetrics.Instance.UnitToPixel(previewLayout.UnitSizeWidth);
            mCanvasH = DisplayMetrics.Instance.UnitToPixel(previewLayout.UnitSizeHeight);
            Log.Info("CameraLauncher_Player", $"canvas x={mCanvasX}, y={mCanvasY}, w={mCanvasW}, H={mCanvasH}");
        }
        /// <summary>
        /// Calculate the position of view
        /// </summary>
        /// <param name="child"></param>
        /// <returns></returns>
        private Tizen.NUI.Vector2 GetScreenPosition(Tizen.NUI.BaseComponents.View child)
        {
            if (child == null)
            {
                // A null view gives a zero vector and never null, so the caller's null check
                // always passes for this helper.
                return Tizen.NUI.Vector2.Zero;
            }
            // The screen position is the sum of this view's position and every ancestor's
            // position, up to the first parent that is not a View.
            Tizen.NUI.Vector2 screenPosition = new Tizen.NUI.Vector2(child.PositionX, child.PositionY);
            Tizen.NUI.BaseComponents.View parent = child?.GetParent() as Tizen.NUI.BaseComponents.View;
            while (parent != null)
            {
                screenPosition += new Tizen.NUI.Vector2(parent.PositionX, parent.PositionY);
                parent = parent.GetParent() as Tizen.NUI.BaseComponents.View;
            }
            return screenPosition;
        }
    }
}
