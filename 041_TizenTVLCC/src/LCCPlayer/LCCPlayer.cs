/*
 * Hosts the photo, video and mobile-download player inside an LCC renderer, driven by app-control,
 * setting and key events from the host. The constructor hooks the renderer's pre-render step,
 * which runs a one-time late setup of the weather server and TV settings. Create must run before
 * the first app control, because Init reads the rotation manager it builds. Init is called lazily
 * from AppControlReceived and starts a 16 ms timer whose OnUpdate pumps the video controller,
 * photo downloader, popups and notifications each tick. Terminate tears this down in reverse, and
 * only when Init completed.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.LCC.Common;
using Tizen.TV.LCC.Common.Mobile;
using Tizen.TV.LCC.Common.Weather;
using Tizen.TV.LCC.LCCPlayer.Common;
using Tizen.TV.LCC.LCCPlayer.Interop;
using Tizen.TV.LCC.LCCPlayer.Photo;

namespace Tizen.TV.LCC.LCCPlayer
{
    using Log = Tizen.TV.LCC.Common.Log;

    public class LCCPlayer : IPlayer
    {
        /// <summary>
        /// Set once in the constructor; its pre-render event drives AfterInit, and its IsRunVideo
        /// and IsFirstRenderDone flags are polled every tick in OnUpdate.
        /// </summary>
        private readonly LCCRenderer renderer = null;
        /// <summary>
        /// True only after every step in Init succeeded; most public entry points check it and do
        /// nothing or take a shorter path until then.
        /// </summary>
        private bool isInit = false;
        private bool isAfterInit = false;
        /// <summary>
        /// Set only when a video view was really created, so Terminate restores the video plane
        /// order just in that case.
        /// </summary>
        private bool isVideoInit = false;
        /// <summary>
        /// Requested by a first-render-pause app control; OnUpdate consumes it once the renderer
        /// reports its first frame.
        /// </summary>
        private bool needPause = false;
        private VideoController videoController = null;
        private PopupUtil popupUtil = null;
        private Timer updateTimer = null;
        private Downloader photoDownloader = null;
        private TVSetting tvSettingMng = null;

        /// <summary>
        /// Starts empty, which AppControlReceived treats as "no user data", so nothing is pushed to
        /// the downloader until SetUserData supplies a value.
        /// </summary>
        private String userData = "";
        /// <summary>
        /// Stays null until SetAmbientVersion is called; InitPhotoDownloader dereferences it, and
        /// the resulting exception is caught there, leaving no downloader.
        /// </summary>
        private global::System.Version ambientVersion;

        private PlayerRotateManager rotateManager = null;
        private PlayerNotificationManager notificationManager = null;
        private USBInstaller usbInstaller = null;
        private int updateLogCount = 0;

        /// <summary>
        /// Host callbacks are multicast delegates combined with +=, so each registration adds a
        /// listener, and registering the same delegate twice makes it run twice per invoke.
        /// </summary>
        private Command exitCommand = null;
        private Command pauseCommand = null;
        private Command resumeCommand = null;
        private Command startSyncUpdateCommand = null;
        private GetGLViewSize getGLViewSize = null;
        private SetGLViewPosition setGLViewPosition = null;
        private SetGLViewOrientation setGLViewOrientation = null;

        public void RegisterExitCommand(Command command)
        {
            exitCommand += command;
        }

        public void RegisterPauseCommand(Command command)
        {
            pauseCommand += command;
        }

        public void RegisterResumeCommand(Command command)
        {
            resumeCommand += command;
        }

        public void RegisterStartSyncUpdateCommand(Command command)
        {
            startSyncUpdateCommand += command;
        }

        public void RegisterGLViewInfo(SetGLViewPosition setPosition, SetGLViewOrientation setOrientation)
        {
            setGLViewPosition += setPosition;
            setGLViewOrientation += setOrientation;
        }

        public void RegisterGetGLViewSize(GetGLViewSize getSize)
        {
            getGLViewSize += getSize;
        }

        public LCCPlayer(LCCRenderer renderer)
        {
            Log.E("New LCCPlayer!!!");
            this.renderer = renderer;
            // Every pre-render pass calls AfterInit, which returns at once after its first
            // successful run.
            this.renderer.OnPreRender += PreRender;
        }

        /// <summary>
        /// Must precede the first AppControlReceived: Init reads rotateManager.WindowAngle, and
        /// without it that read throws inside Init's catch and isInit stays false.
        /// </summary>
        public void Create(string resPath, string configPath, DeviceType deviceType)
        {
            Log.E("Create - Start");

            rotateManager = new PlayerRotateManager();
            // Orientation changes reported by the rotation manager flow through
            // OnWindowOrientationChanged to both the GL view and the renderer.
            rotateManager.WindowOrientationChanged += OnWindowOrientationChanged;

            notificationManager = new PlayerNotificationManager();
            // The USB installer shares the notification manager so it can show its prompts through
            // the same channel.
            usbInstaller = new USBInstaller(notificationManager);
            Log.E("Tizen Year : " + Util.GetTizenYear());
        }

        /// <summary>
        /// Order matters: the host's GL view is repositioned first, then the renderer gets the new
        /// orientation under its rotate lock, then the host is asked to start a synchronized
        /// update. Any exception is logged and swallowed, so a failed rotation leaves the previous
        /// state.
        /// </summary>
        private void OnWindowOrientationChanged(int orientation)
        {
            try
            {
                Log.E("OnWindowOrientationChanged : " + orientation);

                ChangeGLViewOrientation(orientation);

                // The lock object comes from the renderer, so this update is serialized with any
                // other code that locks the same object.
                lock (renderer?.GetRotateLock())
                {
                    renderer?.SetWindowOrientation(orientation);
                }

                Log.E("Resized ===============>  Resume - StartSynchronizedUpdate");
                startSyncUpdateCommand?.Invoke();
                Log.E("Resized ===============> Resume - StartSynchronizedUpdate END");
            } catch (Exception e)
            {
                Log.E(e.ToString());
            }
        }

        /// <summary>
        /// Turns a rotation in degrees into an orientation quaternion about the Z axis and a
        /// position for the host's GL view, both passed back through the registered delegates. Only
        /// 90, 180 and 270 pick a special corner; any other value rotates the origin corner.
        /// </summary>
        public void ChangeGLViewOrientation(Int32 orientation)
        {
            Log.E("ChangeGLViewOrientation : " + orientation);

            try
            {
                float radian = orientation * (float)Math.PI / 180;

                Vector2 leftTopPoint = new Vector2(0.0f, 0.0f);
                // Falls back to the current window size; the registered size getter, when it
                // returns a value, replaces it.
                Size2D currentGLViewSize = new Size2D(Window.Instance.WindowSize.Width, Window.Instance.WindowSize.Height);

                if (getGLViewSize?.Invoke() == null)
                {
                    Log.E("gl view size set default[1920, 1080]");
                }
                else
                {
                    currentGLViewSize = getGLViewSize?.Invoke();
                }

                Log.E(String.Format("gl View Width : {0}, gl View Height : {1}",
                    currentGLViewSize.Width, currentGLViewSize.Height));

                // Calculate GLView current left-top point
                // Set current left-top point to new left-top point for rotate
                if (orientation == 90)
                {
                    leftTopPoint = new Vector2(0.0f, currentGLViewSize.Height);
                }
                else if (orientation == 270)
                {
                    leftTopPoint = new Vector2(currentGLViewSize.Width, 0.0f);
                }
                else if (orientation == 180)
                {
                    leftTopPoint = new Vector2(currentGLViewSize.Width, currentGLViewSize.Height);
                }

                Vector2 center = new Vector2(currentGLViewSize.Width, currentGLViewSize.Height) / 2;
                // Rotation is about the view center, so the corner's new place depends on both
                // width and height.
                Vector2 newLeftTopPoint = RotateVec2(leftTopPoint, center, radian);

                // Calculate orientation
                Rotation orientationQuaternion = new Rotation(
                    new Radian(radian), new Vector3(0.0f, 0.0f, 1.0f));

                // Calculate position
                Position2D newGLViewPos = new Position2D(
                    -(int)newLeftTopPoint.X,
                    -(int)newLeftTopPoint.Y);

                // Notify to app glview about orientation/position change
                setGLViewOrientation?.Invoke(orientationQuaternion);
                setGLViewPosition?.Invoke(newGLViewPos);

                Log.E(String.Format("angle = {0}", radian));
                Log.E(String.Format("RotatedLTPos = {0}, {1}",
                    newLeftTopPoint.X, newLeftTopPoint.Y));
            } catch (Exception er)
            {
                Log.E(er.ToString());
            }
        }

        /// <summary>
        /// Rotates pt around center by angle radians with the usual 2D rotation matrix: shift to
        /// center, rotate, shift back. A null input yields the origin instead of throwing.
        /// </summary>
        private Vector2 RotateVec2(Vector2 pt, Vector2 center, float angle)
        {
            if (pt == null || center == null)
            {
                return new Vector2(0.0f, 0.0f);
            }

            Vector2 convertedPt = pt - center;

            float cosAngle = (float)Math.Cos(angle);
            float sinAngle = (float)Math.Sin(angle);

            Vector2 newPos = new Vector2(
                convertedPt.X * cosAngle - convertedPt.Y * sinAngle,
                convertedPt.X * sinAngle + convertedPt.Y * cosAngle);
            return center + newPos;
        }

        public void SetUserData(string userData)
        {
            this.userData = userData;
        }

        public void SetAmbientVersion(global::System.Version version)
        {
            Log.E("Set AmbientVersion : " + version);
            ambientVersion = version;
        }
        /// <summary>
        /// Entry point for app controls; the first one normally triggers Init. Rotation and
        /// notification managers see the control only once Init has run, so the control that causes
        /// Init is not forwarded to them.
        /// </summary>
        public void AppControlReceived(AppControlReceivedEventArgs e)
        {
            Log.E("OnAppControlReceived - Start");

            if (isInit)
            {
                rotateManager?.OnAppControlReceived(e);
                notificationManager?.OnAppControlReceived(e);
            }

            // A photo reset before Init means the player is not running: cached mobile photos are
            // deleted, the host is told to exit, and Init is skipped by the early return.
            if (Util.CheckPhotoReset(e))
            {
                Log.E("Reset Command");
                if (isInit)
                {
                    Log.E("Reset Command - OnRun");

                    photoDownloader?.Reset();
                }
                else
                {
                    Log.E("Reset Command - OnExit");

                    PhotoFileManager.RemoveAllPhotoMobile(true);
                    exitCommand?.Invoke();
                    return;
                }
            }
            if (Util.CheckFirstRenderPause(e))
            {
                Log.E("FirstRenderPause Command");
                needPause = true;
            }

            if (!isInit)
            {
                Init();
            }

            // Pushed on every app control, not only the first, so a value set later still reaches
            // the downloader.
            if (!string.IsNullOrEmpty(userData))
            {
                photoDownloader?.SetD2DUserData(userData);
            }

            Log.E("OnAppControlReceived - End");
        }

        public void Update()
        {
        }

        public void Update(IntPtr eglDisplay, IntPtr eglSurface)
        {
        }

        /// <summary>
        /// Only resets the photo downloader, and only after Init; the configuration path is not
        /// read.
        /// </summary>
        public void ConfigUpdate(string configPath)
        {
            Log.E("OnConfigUpdated Start");

            Log.E("OnConfigUpdated base.OnConfigUpdate Start");

            Log.E("OnConfigUpdated base.OnConfigUpdate End");

            if (isInit)
            {
                photoDownloader?.Reset();
            }

            Log.E("OnConfigUpdated - End");
        }

        /// <summary>
        /// Does nothing unless Init completed. If a step throws, the rest are skipped and isInit
        /// stays true, so the remaining objects are left as they are.
        /// </summary>
        public void Terminate()
        {
            Log.E("OnTerminate Start");

            if (isInit)
            {
                try
                {
                    rotateManager?.Dispose();
                    rotateManager = null;

                    {
                        Log.E("Delete Update Timer");

                        // The update timer stops before the video controller and downloader are
                        // torn down, so no later tick calls into them after they are released.
                        updateTimer?.Stop();
                        updateTimer?.Dispose();
                        updateTimer = null;
                    }

                    {
                        Log.E("Deinit VideoView");

                        DeinitVideoView();
                    }

                    if (photoDownloader != null)
                    {
                        Log.E("OnTerminate PhotoDownloader - Start");

                        photoDownloader.DeInit();
                        photoDownloader = null;

                        Log.E("OnTerminate PhotoDownloader - End");
                    }

                    {
                        Log.E("OnTerminate IoTNotificationControl - Start");

                        MobileControl.Instance.ReleaseInstance();

                        Log.E("OnTerminate IoTNotificationControl - End");
                    }

                    UtilManager.Instance.TerminateWeatherServer();

                    if (isVideoInit)
                    {
                        // Has its own catch so a failure to restore the plane order still lets
                        // isVideoInit and isInit be cleared.
                        try
                        {
                            Log.E("OnTerminate - ScreenManagerRestoreVideoPlaneOrder");

                            Tizen.TV.System.Screen.ScreenAPI.ScreenManagerRestoreVideoPlaneOrder();
                        } catch (Exception e)
                        {
                            Log.E(e.ToString());
                        }
                        isVideoInit = false;
                    }

                    isInit = false;
                } catch (Exception e)
                {
                    Log.E("OnTerminate Fail");
                    Log.E(e.ToString());
                }
            }

            Log.E("OnTerminate End");
        }

        public void InformationCallback(string information)
        {
        }

        public void RegisterAudioPlay(PlayBgAudio playAudio)
        {
        }

        public void RegisterAudioStop(StopBgAudio stopAudio)
        {
        }

        public void SetCountryCode(string countryCode)
        {
        }

        public void SetRotationInfo(RotationInfo rotationInfo)
        {
        }

        public void SettingChanged(string information)
        {
        }

        /// <summary>
        /// Each setting first goes to the TV setting manager, which is null until AfterInit has
        /// run. Two pairs also ask the user for confirmation, and the USB copy or app reset runs
        /// only from the notification's callback.
        /// </summary>
        public void SettingChanged(string type, string value)
        {
            Log.E("OnSettingChanged item[" + type + "] value[" + value + "]");
            tvSettingMng?.OnChangeTVSetting(type, value);

            if (type == "USB" && value == "copy")
            {
                notificationManager?.ShowNotification("Copy USB", "Do you want to copy your App?              Please press OK and restart App", true, (title, content) =>
                {
                    usbInstaller?.CopyUSBRes();
                });
            }
            else if (type == "RESET" && value == "reset")
            {
                notificationManager?.ShowNotification("Reset", "Do you want to Reset?              Please press OK and restart App", true, (title, content) =>
                {
                    usbInstaller?.ResetLCCApp();
                });
            }
            else
            {
                // Do nothing
            }
        }

        /// <summary>
        /// Ignored before Init. Each direction name is translated to a fixed key code for the
        /// player, and unknown names fall through with no effect.
        /// </summary>
        public void EventReceived(string eventValue)
        {
            Log.E("OnEvent Start");

            if (!isInit)
            {
                return;
            }

            switch (eventValue)
            {
                case "Left":
                    PlayerApi.Key(105);
                    break;
                case "Right":
                    PlayerApi.Key(106);
                    break;
                case "Up":
                    PlayerApi.Key(103);
                    break;
                case "Down":
                    PlayerApi.Key(108);
                    break;
                case "Return":
                    // Open popups are cleared before the Return key reaches the player.
                    popupUtil?.ClearPopups();
                    PlayerApi.Key(1);
                    break;
            }

            Log.E("OnEvent End");
        }

        public void PreTerminate()
        {
        }

        public void PreRender()
        {
            AfterInit();
        }

        public void AfterRender()
        {
        }

        /// <summary>
        /// The player receives the enum member's name as a string.
        /// </summary>
        public void SetFontColor(Fontcolor fontStyle)
        {
            PlayerApi.FontColor(fontStyle.ToString());
        }

        /// <summary>
        /// Guarded so a second call is a no-op. Steps run in order, and an exception in any step
        /// skips the rest, including the timer and isInit = true, so the next app control tries
        /// Init again.
        /// </summary>
        protected void Init()
        {
            if (isInit)
            {
                return;
            }

            Log.E("Init - Start LCCPlayer Version : " + PlayerApi.Version());

            {
                usbInstaller?.InitializeResourcePath();
            }

            try
            {
                // Throws if Create was not called, since rotateManager would be null.
                AppInformation.Instance.WindowOrientationAngle = rotateManager.WindowAngle;
                AppInformation.Instance.LoadDataFromLayoutFile();
                AppInformation.Instance.PrintLog();

                {
                    Log.E("Init IOTControl");
                    MobileControl.Instance.Initialize();
                }

                {
                    Log.E("Init ApiToPlayer");
                    RemoteFunction.SetApiToBackendPlayer();
                }

                {
                    Log.E("Init AmbientPolicy");
                    // Errors from photo file manager setup are swallowed so the remaining steps
                    // still run.
                    try
                    {
                        PhotoFileManager.Init();
                    }
                    catch
                    {

                    }
                }

                {
                    Log.E("InitPhotoDownloader");
                    InitPhotoDownloader();
                }

                {
                    Log.E("InitUpdateTimer");

                    // Ticks every 16 ms, about 60 times a second; OnUpdate returns true to keep it
                    // running.
                    updateTimer = new Timer(16);
                    updateTimer.Tick += OnUpdate;
                    updateTimer.Start();
                }

                {
                    Log.E("Init Popup Util");
                    popupUtil = new PopupUtil();
                }

                isInit = true;

                Log.E("OnCreate - End");
            }
            catch (Exception e)
            {
                Log.E("OnCreate Error");
                Log.E(e.ToString());
            }
        }

        /// <summary>
        /// Runs from the first pre-render pass and retries on every later pass until it finishes
        /// without throwing.
        /// </summary>
        private void AfterInit()
        {
            if (isAfterInit)
            {
                return;
            }

            try
            {
                // The player's weather setter is passed as the callback for weather data.
                UtilManager.Instance.InitWeatherServer(PlayerApi.SetWeatherInfo);

                {
                    Log.E("Init TVSetting");
                    tvSettingMng = new TVSetting();
                    tvSettingMng.tvSettingChanged += OnTVSettingChanged;
                    tvSettingMng.Init();
                }

                isAfterInit = true;
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
            }
        }

        /// <summary>
        /// Creates the video controller only when the renderer wants video, attaching its main view
        /// to the default layer and lowering it to the bottom so other views draw above the video.
        /// A second call returns early once the controller exists.
        /// </summary>
        private void InitVideoView()
        {
            if (videoController != null)
            {
                return;
            }

            if (renderer != null && renderer.IsRunVideo)
            {
                Log.E("InitVideoView");

                videoController = new VideoController();
                videoController.Init();

                View view = videoController.GetMainView();
                Window.Instance.GetDefaultLayer().Add(view);
                view?.LowerToBottom();
                isVideoInit = true;
            }
            else
            {
                Log.E("InitVideoView - Cancel - Video is not used");
            }
        }

        /// <summary>
        /// The view is removed from the layer before the controller is disposed, so the layer never
        /// holds a view whose owner is gone.
        /// </summary>
        private void DeinitVideoView()
        {
            if (videoController == null)
            {
                Log.E("videoController is null ");
                return;
            }

            View view = videoController.GetMainView();
            Window.Instance.GetDefaultLayer().Remove(view);
            videoController.Dispose();
            videoController = null;
        }

        /// <summary>
        /// Creates the downloader only when mobile photos are enabled and the ambient version's
        /// major number is 3 or higher. Any failure, including a missing version, leaves
        /// photoDownloader null, and the tick loop then simply skips it.
        /// </summary>
        private void InitPhotoDownloader()
        {
            if (photoDownloader != null)
            {
                return;
            }

            if (AppInformation.Instance.UseMobilePhoto == false)
            {
                Log.E("ProjectInfo.EnableMobilePhoto == false Skip Init PhotoDownloader");
                return;
            }

            try
            {
                Log.E("InitPhotoDownloader - Start");

                if (!(ambientVersion.Major < 3))
                {
                    photoDownloader = new Downloader();
                    photoDownloader.EventPhotoReset += OnPhotoReset;
                    photoDownloader.EventPhotoDownloadStart += OnPhotoDownloadStart;
                    photoDownloader.EventPhotoDownloadDone += OnPhotoDownloadDone;
                    photoDownloader.EventPhotoDownloadCancel += OnPhotoDownloadCancel;
                    // Handlers are attached before Init so no event raised during setup is lost;
                    // the downloader is then shared with the remote function layer.
                    photoDownloader.Init(Downloader.DownloadMode.D2D);
                    RemoteFunction.SetMobilePhotoDownloader(photoDownloader);
                }
                else
                {
                    throw new Exception("AmbientBrowser version must be more then 3.0, curr = " + ambientVersion.ToString());
                }

                Log.E("InitPhotoDownloader - End");
            }
            catch (Exception e)
            {
                photoDownloader = null;

                Log.E("InitPhotoDownloader - Fail");
                Log.E(e.ToString());
            }
        }

        /// <summary>
        /// Only the video controller reacts; photo and popup updates keep running on the timer.
        /// </summary>
        public void Pause()
        {
            videoController?.Pause();
        }

        public void Resume()
        {
            videoController?.Resume();
        }

        /// <summary>
        /// Per-tick pump. Video setup is retried here because the renderer may switch video on
        /// after Init; a pending first-render pause fires the host's pause command exactly once.
        /// Exceptions are logged so one bad tick does not stop the timer.
        /// </summary>
        protected bool OnUpdate(object source, Timer.TickEventArgs e)
        {
            try
            {
                if (renderer != null && renderer.IsRunVideo && !isVideoInit)
                {
                    Log.E("InitVideoView!!!!!!!");
                    InitVideoView();
                }

                // need pause with first frame rendering done
                if (renderer != null && renderer.IsFirstRenderDone && needPause == true)
                {
                    Log.E("Pause With needPause");
                    pauseCommand?.Invoke();
                    needPause = false;
                }

                videoController?.UpdateJob();
                photoDownloader?.Update();

                popupUtil?.Update();

                notificationManager?.Update();

                // Throttled heartbeat: with a skip count of N the post-increment logs once every
                // N+2 ticks; with N = 2 the counter reads 0, 1, 2, 3 and the fourth tick logs.
                if (Define.ENABLE_UPDATE_LOG == true)
                {
                    if (updateLogCount++ > Define.UPDATE_LOG_SKIP_COUNT)
                    {
                        Log.E("Main::OnUpdate");
                        updateLogCount = 0;
                    }
                }
            } catch (Exception error)
            {
                Log.E("Exception raised in OnUpdateTimer: " + error.Message);
                Log.E(error.ToString());
            }

            return true;
        }

        /// <summary>
        /// Clears both the player's mobile photo state and the cached files on disk.
        /// </summary>
        protected void OnPhotoReset()
        {
            Log.E("OnPhotoReset");
            PlayerApi.ResetMobilePhoto();
            PhotoFileManager.RemoveAllPhotoMobile(true);
        }

        protected void OnPhotoDownloadStart()
        {
            Log.E("OnPhotoDownloadStart");
            PlayerApi.SendPhotoDownloadStartEvent();
        }

        /// <summary>
        /// Converts downloaded entries into the photo file manager's records, then hands the
        /// original list to the player. The source type sent is that of the first entry whose type
        /// is not Unknown. An empty list sends "Unknown".
        /// </summary>
        protected void OnPhotoDownloadDone(List<DownloadInfo> photos)
        {
            Log.E("OnPhotoDownloadDone");

            PlayerApi.SendPhotoDownloadEndEvent(true);

            foreach (DownloadInfo info in photos)
            {
                Log.E("Download List : source : " + Enum.GetName(info.type.GetType(), info.type) + " path : " + info.path);
            }

            //
            // Convert photo information from D2D to Ambient Policy
            //

            List<PhotoFileManager.PhotoInfo> photoList = new List<PhotoFileManager.PhotoInfo>();
            DownloadInfo.SourceType newType = DownloadInfo.SourceType.Unknown;

            foreach (DownloadInfo info in photos)
            {
                PhotoFileManager.PhotoInfo newInfo;
                newInfo.file = info.path;
                newInfo.id = info.id;
                photoList.Add(newInfo);

                if (newType == DownloadInfo.SourceType.Unknown)
                {
                    newType = info.type;
                }
            }

            //
            // Update Photo List
            //

            Log.E("OnPhotoDownloadDone : AmbientPolicy.PhotoFileManager - Start");
            PhotoFileManager.AddMobilePhotoFile(photoList);

            PlayerApi.SetMobilePhoto(photos, newType.ToString());
        }

        /// <summary>
        /// Signals an unsuccessful end, refreshes the stored photo files, and for a size-limit
        /// cancel shows a popup with the photo's size and the current window angle.
        /// </summary>
        protected void OnPhotoDownloadCancel(DownloadCancelInfo info)
        {
            Log.E(String.Format("OnPhotoDownloadCancel {0}", info.cause));

            PlayerApi.SendPhotoDownloadEndEvent(false);
            PhotoFileManager.UpdateRemovePhotoFiles();

            if (info.cause == DownloadCancelInfo.Cause.PhotoSizeLimit)
            {
                popupUtil?.ShowSizeLimitPopup(info.photoWidth, info.photoHeight, rotateManager.WindowAngle);
            }
        }

        /// <summary>
        /// Changes seen by the TV setting manager are passed to the player as item/value pairs.
        /// </summary>
        protected void OnTVSettingChanged(string item, string value)
        {
            Log.E("OnTVSettingChanged item[" + item + "] value[" + value + "]");
            PlayerApi.TVSetting(item, value);
        }
    }
}
