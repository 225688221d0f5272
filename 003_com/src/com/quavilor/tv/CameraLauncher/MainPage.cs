/*
 * Builds and drives the camera launcher's main screen: a root layout holding one main layout that
 * stacks a body area (camera preview or no-camera view) above a foot area. The page reacts to
 * mediator events for focus, the first-time-experience (FTE) timer and stopping the camera. It
 * also reacts to window resizes and layout passes to keep the shared camera player's video
 * aligned. UpdateRoot is the refresh entry point: it picks the body content from whether a camera
 * exists, shows or hides the player, adjusts a BLE advertise value, sets focus and speaks the
 * screen by TTS. DestoryView undoes every subscription and releases the views.
 */
using System;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.CoBA.Common;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Multimedia;
namespace com.quavilor.tv.CameraLauncher
{
    internal class MainPage : Component
    {
        private RootLayout rootLayout;
        private Layout mainLayout;

        private BodyLayout bodyLayout;
        public FootLayout footLayout;

        private CameraPlayer cameraPlayer;
        /// <summary>
        /// True until the first UpdateRoot call; gates the one-time BLE advertise check, and
        /// Initialize and DestoryView set it back to true.
        /// </summary>
        private bool firstShow = true;

        /// <summary>
        /// Null whenever no FTE countdown exists; OnStartTimeForFTEPage creates it lazily, and
        /// stopTimeForFTEPage disposes and clears it.
        /// </summary>
        private Timer timerJumpToFTE;

        public MainPage():base()
        { 
            Tizen.Log.Info("CameraLauncher", string.Format("MainPage. Create - {0}", GetHashCode()));
            EventMediator.On("START_TIMER_FOR_JUMP_TO_FTE_PAGE", OnStartTimeForFTEPage);
            EventMediator.On("STOP_TIMER_FOR_JUMP_TO_FTE_PAGE", OnStopTimeForFTEPage);

            EventMediator.On("SET_FOCUS_ON_FOOT_LAYOUT_IN_MAIN_PAGE", OnSetFootLayoutFocus);
            EventMediator.On("STOP_CAMERA_AND_CLEAR_PREVIEWSIZE", OnStopCameraAndClearPreviewsize); 
            // Body and foot must be built before Initialize, which adds their layout views into
            // mainLayout.
            bodyLayout = new BodyLayout();
            footLayout = new FootLayout();
            Initialize();
        }
        private void Initialize()
        {
            firstShow = true;
            rootLayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.LayoutLinear, false)
            {
                Name="1"
            };
            rootLayout.LayoutParam.ItemGap = 0;

            mainLayout = new Layout(LayoutTypes.LayoutLinear)
            {
                Name = "1-main",
                BackgroundImage = ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, "cam_bg_full.png")
            };
            mainLayout.LayoutParam.ItemGap = 0;
            mainLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            mainLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            mainLayout.LayoutParam.ExpandWidthToUIArea = true;

            rootLayout.Add(mainLayout);
            mainLayout.Add(bodyLayout.layout);
            mainLayout.Add(footLayout.layout);

            // Subscribed before the first UpdateLayout call so that pass can already reach
            // AfterRotate and adjust the foot tiles and player ROI.
            rootLayout.UpdateLayoutFinished += this.AfterRotate;
            this.rootLayout.UpdateLayout();

            // The player is a shared singleton, so Pause, Destroy and the handlers here all act on
            // the same instance that other code may hold.
            cameraPlayer = Singleton<CameraPlayer>.GetInstance();
            Window.Instance.Resized += this.WindowChanged;
        }
        /// <summary>
        /// Resize handling splits by camera kind: a pogo camera re-lays out the preview for
        /// Utils.orientation and updates its ROI here, while a normal camera only rotates the video
        /// here and gets its ROI update later in AfterRotate.
        /// </summary>
        private void WindowChanged(object o, Window.ResizedEventArgs e)
        {
            Tizen.Log.Info("CameraLauncher", string.Format("Utils.orientation: {0},windowOrientation: {1}，IsWindowRotating():{2}", Utils.orientation, Window.Instance.GetCurrentOrientation(), Window.Instance.IsWindowRotating()));
            if (Singleton<CameraDatas>.GetInstance().IsPogoCamera()){
                Tizen.Log.Info("CameraLauncher", "current camera is pogo camera");
                bodyLayout?.cameraPreviewLayout.UpdatePreviewLayout(Utils.orientation);
                cameraPlayer?.UpdatePlayerRoiForPogo();
            }else{
                Tizen.Log.Info("CameraLauncher", "current camera is normal camera");
                cameraPlayer?.RotateVideo();
            }
        }
        /// <summary>
        /// Runs after each root layout pass; the foot tiles are readjusted for any camera, but the
        /// normal-camera ROI is set only here because the pogo path handles its ROI on resize.
        /// </summary>
        private void AfterRotate(object sender, RootLayout.UpdateLayoutFinishedEventArgs e)
        {
            Tizen.Log.Info("CameraLauncher", string.Format("AfterRotate..., WindowOrientation: {0}", Window.Instance.GetCurrentOrientation()));            
            footLayout?.footTileLayout?.AdjustAfterRotating();
            if (!Singleton<CameraDatas>.GetInstance().IsPogoCamera()){
                cameraPlayer?.UpdatePlayerRoiForNoraml();
            }
        }
      
        private void OnStopCameraAndClearPreviewsize(System.Object obj)
        {
            Tizen.Log.Info("CameraLauncher", "OnStopCameraAndClearPreviewsize...");
            if (null != cameraPlayer)
            {
                // Resetting to the default Size (zero width and height) before hiding clears the
                // stored preview size.
                cameraPlayer.mPreviewSize = default(Tizen.Multimedia.Size);
                cameraPlayer.Hide();
            }
        }

        private void OnSetFootLayoutFocus(System.Object obj)
        {
            // Focus falls back to the body area whenever the foot tiles cannot take it.
            if (!footLayout.footTileLayout.TryOwnFocus())
            {
                bodyLayout.OwnFocus();
            }
        }
        public void HidePopup()
        {
            footLayout.footTileLayout.HidePopup();
        }

        private void SetDefaultFocus()
        {
            // Cases run in order: a first-time user gets the FTE button. Otherwise focus stays on
            // the FTE button when either body view reports its experience button focused. Only in
            // the remaining case does the foot layout take focus, via OnSetFootLayoutFocus with
            // its body fallback.
            if (Singleton<IsFirstTimeComeIn>.GetInstance().IsFirstIn())
            {
                EventMediator.Trigger("SET_FOCUS_ON_FTE_BUTTON_IN_MAIN_PAGE", null);
            }
            else if ((bodyLayout?.noCameraLayout != null && bodyLayout.noCameraLayout.IsbuttonExperienceFocused)
             || (bodyLayout?.cameraPreviewLayout != null) && bodyLayout.cameraPreviewLayout.IsbuttonExperienceFocused)
            {
                // Both logs read bodyLayout members through null checks, so either body view may
                // be absent, as the condition above allows.
                Tizen.Log.Info("CameraLauncher", string.Format("bodyLayout.noCameraLayout.IsbuttonExperienceFocused={0}", bodyLayout?.noCameraLayout?.IsbuttonExperienceFocused));
                
                Tizen.Log.Info("CameraLauncher", string.Format("bodyLayout.cameraPreviewLayout.IsbuttonExperienceFocused={0}", bodyLayout?.cameraPreviewLayout?.IsbuttonExperienceFocused));                
                EventMediator.Trigger("SET_FOCUS_ON_FTE_BUTTON_IN_MAIN_PAGE", null);
            } else  {
                EventMediator.Trigger("SET_FOCUS_ON_FOOT_LAYOUT_IN_MAIN_PAGE", null);
            }
        }
        public void UpdateRoot(bool cameraExist)
        {
            Tizen.Log.Info("CameraLauncher", string.Format("UpdateRoot, cameraExist={0}", cameraExist));
            // Tiles are refreshed on every call, before the first-show and camera checks.
            footLayout.footTileLayout.UpdateTileLayout();
            if (firstShow)
            {
                // Runs only on the first call after construction or DestoryView: with no camera,
                // mobile support and the value not already 1, advertising is set to 1. Example: a
                // first call with cameraExist false and the value at 0 sets it to 1; a second such
                // call changes nothing here.
                if (1 != Utils.GetBleAdvertiseMobile()
                    && !cameraExist
                    && Utils.IsMobileSupport())
                {
                    Utils.SetBleAdvertiseMobile(1);
                }
                firstShow = false;
            }
            if (cameraExist)    
            {
                mainLayout.BackgroundImage = ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, "cam_bg_full.png");
                bodyLayout.ShowLayout(BodyLayout.LayoutContent.CAMERA_PREVIEW);
                mainLayout.UpdateLayout();
                // The player is shown only after the body switches to the preview layout and
                // mainLayout is relaid; a found camera also turns the advertise value back to 0.
                cameraPlayer?.Show();                
                if (0 != Utils.GetBleAdvertiseMobile())
                    Utils.SetBleAdvertiseMobile(0);
            }
            else
            {
                mainLayout.BackgroundImage = ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, "cam_bg_full.png");
                // Only the no-camera branch sets the background color to transparent; the camera
                // branch leaves BackgroundColor as it was.
                mainLayout.BackgroundColor = Color.Transparent;
                cameraPlayer?.Hide();
                bodyLayout.ShowLayout(BodyLayout.LayoutContent.NO_CAMERA);
                mainLayout.UpdateLayout();
            } 
            Tizen.Log.Info("CameraLauncher", string.Format("IsFirstIn()={0}", Singleton<IsFirstTimeComeIn>.GetInstance().IsFirstIn()));
            SetDefaultFocus();

            // TTS is skipped for first-time users; otherwise the body text followed by the foot
            // text is spoken as one string.
            if (!Singleton<IsFirstTimeComeIn>.GetInstance().IsFirstIn())
            {
                string text = bodyLayout.GetTtsString();
                text += footLayout.GetTtsString();
                Singleton<TtsService>.GetInstance().TtsPlay(text);

            }
        }
        /// <summary>
        /// Polls on each tick; once IsFirstIn turns true the timer is torn down and the FTE page is
        /// requested, otherwise returning true keeps it ticking.
        /// </summary>
        private bool OnJumpToFTETimerTick(object source, EventArgs e)
        {
            Tizen.Log.Info("CameraLauncher", "[MainPage.cs] OnJumpToFTETimerTick IsFirstTimeComeIn.GetInstance().IsFirstIn ==" + Singleton<IsFirstTimeComeIn>.GetInstance().IsFirstIn().ToString());
            if (Singleton<IsFirstTimeComeIn>.GetInstance().IsFirstIn())
            {                
                stopTimeForFTEPage();
                EventMediator.Trigger("SHOW_FIRST_TIME_EXPERIENCE_PAGE", null);
            }
            return true;
        }

        private void OnStartTimeForFTEPage(System.Object obj)
        {
            Tizen.Log.Info("CameraLauncher", "[MainPage.cs] OnStartTimeForFTEPage");
            // The timer and its Tick handler are created only once, so repeated start events reuse
            // it instead of attaching the handler again.
            if (timerJumpToFTE==null)
            {
                timerJumpToFTE = new Timer(1000);
                this.timerJumpToFTE.Tick += OnJumpToFTETimerTick;
            }
            this.timerJumpToFTE?.Start();
        }

        private void OnStopTimeForFTEPage(System.Object obj)
        {
            Tizen.Log.Info("CameraLauncher", "[MainPage.cs] OnStopTimeForFTEPage");
            stopTimeForFTEPage();
        }
        private void stopTimeForFTEPage()
        {
            Tizen.Log.Info("CameraLauncher", "[MainPage.cs] stopTimeForFTEPage timerJumpToFTE=="+ timerJumpToFTE);
            // The handler is detached before Stop and Dispose, and the field is nulled so the next
            // start event builds a fresh timer; with no timer this does nothing.
            if(null!=timerJumpToFTE){
                this.timerJumpToFTE.Tick -= OnJumpToFTETimerTick;
                this.timerJumpToFTE?.Stop();
                this.timerJumpToFTE.Dispose();
                this.timerJumpToFTE=null;
            }
        }
        /// <summary>
        /// Pausing only hides the player; layouts, subscriptions and the timer stay as they are.
        /// </summary>
        public void Pause()
        {
            cameraPlayer?.Hide();
        }

        /// <summary>
        /// Subscriptions are removed first so no resize, layout or mediator event reaches a
        /// half-destroyed page; body and foot are destroyed before the root that holds them.
        /// </summary>
        public  void DestoryView()
        {
            Tizen.Log.Info("CameraLauncher", "DestoryView...");
            rootLayout.UpdateLayoutFinished -= this.AfterRotate;
            Window.Instance.Resized -= this.WindowChanged;

            EventMediator.Remove("START_TIMER_FOR_JUMP_TO_FTE_PAGE", OnStartTimeForFTEPage);
            EventMediator.Remove("STOP_TIMER_FOR_JUMP_TO_FTE_PAGE", OnStopTimeForFTEPage);
            EventMediator.Remove("SET_FOCUS_ON_FOOT_LAYOUT_IN_MAIN_PAGE", OnSetFootLayoutFocus);
            EventMediator.Remove("STOP_CAMERA_AND_CLEAR_PREVIEWSIZE", OnStopCameraAndClearPreviewsize);
            cameraPlayer?.Destroy();
            bodyLayout?.DestoryView();
            rootLayout?.Remove(bodyLayout);            
            Utils.DestroyView<BodyLayout>(ref this.bodyLayout);
            rootLayout?.Remove(footLayout);
            footLayout?.DestoryView();
            Utils.DestroyView<FootLayout>(ref this.footLayout);
            Window.Instance.GetDefaultLayer()?.Remove(rootLayout);
            Utils.DestroyView <RootLayout>(ref this.rootLayout);
            
            // Reset so a page rebuilt later repeats the first-show BLE check; the advertise value
            // is also cleared on the way out.
            firstShow = true;
            if (0 != Utils.GetBleAdvertiseMobile())
                Utils.SetBleAdvertiseMobile(0);
        }
    }
}
