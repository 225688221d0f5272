/*
 * Plays one video full screen from a deep link. Validation parses the link's JSON Extra into
 * videoPlayerInfo. The constructor then builds three layers inside a flow root: a video canvas, a
 * bottom banner (thumbnail, title, elapsed/total time, collection button) and a play/pause toggle,
 * and it prepares the player. Show starts playback and two timers: a 3-second auto-hide that fades
 * the banner and toggle to opacity 0, and a 1-second ticker that refreshes the time text. Banner
 * opacity is shared state: the key, touch and focus handlers read it to decide whether Back fades
 * the controls or closes the view. Player callbacks are posted through FSEventManager to open
 * loading or finish views.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using static Com.Quavilor.TV.ArtApp.DataManagement.Config;
using static Com.Quavilor.TV.ArtApp.DataManagement.KPIEV028;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.Multimedia;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Multimedia.Aifw.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.TV.UIFW.UIConfig.ResourceUtility;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Reports itself as returnable. Its ShowIfReturnableView and HideIfReturnableView overrides
    /// route into Show and Hide, and the player is re-initialised on the way back in.
    /// </summary>
    internal class FullScreenVideoView : ViewBase
    {
        // Hierarchy
        // RootLayout
        //      videoLayout
        //      Layout1_1_1
        //          Layout1_1_1_1 : back ground
        //                          imageThumbnail, Layout1_1_1_1_1, Layout1_1_1_1_2
        //      Layout1_1_2

        private VideoCanvasView videoView;
        /// <summary>
        /// Created lazily by InitializeVideoPlayer and set to null in Dispose; every other use goes
        /// through ?., so calls made after disposal do nothing.
        /// </summary>
        private VideoPlayer videoPlayer;

        // Division Layout
        private Layout Layout1_1_1;
        /// <summary>
        /// Banner background. Its Opacity, either 0 or 1, is the flag the timers and input handlers
        /// read to know whether the controls are showing.
        /// </summary>
        private Layout Layout1_1_1_1;
        private Layout Layout1_1_1_1_1;
        private Layout Layout1_1_1_1_2;
        private Layout Layout1_1_2;

        // Layout
        private Layout videoLayout;

        // Image
        private ButtonBasicText bannerBtn;
        private ImageBox imageThumbnail;
        // TextView
        private TextBox title;
        private TextBox remainTime;

        // Button
        private ButtonToggleIcon playPauseBtn;
        /// <summary>
        /// Flipped only by the hardware play/pause key; it chooses the order of the two icons in
        /// GetPlayPauseButtonResoureURLList.
        /// </summary>
        private bool playPauseToggleStatus = false;

        /// <summary>
        /// Set true at the end of Initialize and cleared by PlayFirstEnteredVoiceGuide, so the
        /// spoken intro runs on the first Show whose playback starts.
        /// </summary>
        private bool isFirstEntered = false;
        /// <summary>
        /// Lets BufferingProgressHanbler request the loading view once per buffering stretch and
        /// remove it once when progress reaches 100.
        /// </summary>
        private bool isLoading = false;

        private Timer autoHideTimer;
        /// <summary>
        /// Milliseconds the banner and toggle stay visible after the last interaction that restarts
        /// the timer.
        /// </summary>
        private const uint AutoHideTimeout = 3000;

        /// <summary>
        /// Deserialized from the deep link in ThrowIfViewInfoIsInvalid, then given the window,
        /// canvas and handlers here; it is passed to every VideoPlayer call.
        /// </summary>
        private VideoPlayer.VideoPlayerInfo videoPlayerInfo;

        /// <summary>
        /// One-second repeating timer that keeps remainTime current while the banner is visible.
        /// </summary>
        private Timer timeCheckTimer;

        protected override bool FlagReturnableView
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// videoPlayerInfo is used before Initialize, so it must already have been parsed from the
        /// view info; the two handlers attached here are detached in Dispose.
        /// </summary>
        public FullScreenVideoView(FullScreenVideoViewInfo info, Window uiWindow) : base(info, uiWindow)
        {
            videoPlayerInfo.Window = uiWindow;
            videoPlayerInfo.PlayBackCompleteHandler += PlaybackCompletedHanbler;
            videoPlayerInfo.BufferingProgressHandler += BufferingProgressHanbler;

            Initialize();
        }

        public override void Show()
        {
            base.Show();
            // Without a network the error popup replaces this view and playback is never
            // attempted, but the same delayed black-window call as the success path still runs.
            if (!DataAPI.IsNetworkConnected())
            {
                RequestSwitchView(new PopupViewInfo( ViewTypes.Popup, null, null, new NetworkErrorPopup() )
                );
                // setting black window
                FSParallelThread.Task(
                    (object o) => 
                    { 
                        // Runs on a parallel task, so the 500 ms sleep delays the black-window
                        // request without blocking the UI thread.
                        System.Threading.Thread.Sleep(500); 
                        RequestBlackWindHandling(false);
                        return true;
                    }
                    , null, syncflag: false, waitMs: 5000
                );
                return;
            }

            // Both control groups are reset to visible, since an earlier Back, auto-hide or failed
            // play may have left them faded or hidden.
            rootLayout.Show();
            Layout1_1_1_1.Show();
            Layout1_1_1_1.Opacity = 1;
            playPauseBtn.Show();
            playPauseBtn.Opacity = 1;

            // A false result or a null player both take the failure branch.
            if (videoPlayer?.PlayVideo(videoPlayerInfo) == true)
            {
                // setting black window
                FSParallelThread.Task(
                    (object o) =>
                    {
                        System.Threading.Thread.Sleep(500);
                        RequestBlackWindHandling(false);
                        return true;
                    }
                    , null, syncflag: false, waitMs: 5000
                );
                // Timers start only after playback succeeds; each Start method replaces any
                // instance already running.
                StartAutoHideTimer();
                StartTimeCheckTimer();
                FocusManager.Instance.SetCurrentFocusView(playPauseBtn);

                // Only the first successful Show since construction speaks the intro; a return
                // through ShowIfReturnableView does not.
                if (isFirstEntered)
                {
                    PlayFirstEnteredVoiceGuide();
                }
            }
            else
            {
                // On failure the controls are hidden, not just faded, and a failure popup is
                // created over this view.
                StopAutoHideTimer();
                // start : temporarily remove controller of full screen video view
                Layout1_1_1_1.Hide();
                playPauseBtn.Hide();
                // end : temporarily remove controller of full screen video view
                RequestCreateView(new PopupViewInfo(ViewTypes.Popup, null, null, new VideoPlayFailPopup(null)));
            }
        }
        /// <summary>
        /// Hide finished the video, so the player is re-initialised with the same info before Show
        /// plays it again.
        /// </summary>
        public override bool ShowIfReturnableView()
        {
            base.ShowIfReturnableView();
            InitializeVideoPlayer();
            Show();
            return true;
        }

        /// <summary>
        /// Both timers stop so neither ticks while hidden, then playback is finished; the player
        /// object is kept for ShowIfReturnableView.
        /// </summary>
        public override void Hide()
        {
            base.Hide();
            rootLayout.Hide();
            StopAutoHideTimer();
            StopTimeCheckTimer();
            videoPlayer?.FinishVideo(videoPlayerInfo);
        }

        public override void HideIfReturnableView()
        {
            base.HideIfReturnableView();
            Hide();
        }
        /// <summary>
        /// Handles two kinds of data: a string dictionary whose mode "restart" re-runs Show, and a
        /// window orientation that resizes the canvas and re-runs player setup.
        /// </summary>
        public override void Update(object data)
        {
            base.Update(data);
            Dictionary<string, string> param = data as Dictionary<string, string>;
            if (param != null)
            {
                string mode;
                // TryGetValue leaves mode null when the key is absent, which the IsNullOrEmpty
                // check below covers.
                param.TryGetValue("mode", out mode);

                ArtLog.I($"[DataUpdated] mode({mode})");
                if (!string.IsNullOrEmpty(mode) && mode.Equals("restart"))
                {
                    // When a deeplink app control is request from service side.
                    Show();
                }
            }
            else if (data is Window.WindowOrientation)
            {
                ArtLog.I("Display Rotated");
                // The canvas size depends on orientation, so it is recomputed before the player is
                // set up again.
                InitViewConfig();
                videoPlayer?.Setup();
            }

        }
        /// <summary>
        /// A second call only logs. Handlers are detached from each control before it is disposed.
        /// The player is finished and dropped before the canvas it renders into is disposed.
        /// </summary>
        public override void Dispose()
        {
            if (Disposed)
            {
                ArtLog.E("Already disposed");
                return;
            }

            StopAutoHideTimer();
            StopTimeCheckTimer();

            if (videoPlayerInfo != null)
            {
                videoPlayerInfo.PlayBackCompleteHandler -= PlaybackCompletedHanbler;
                videoPlayerInfo.BufferingProgressHandler -= BufferingProgressHanbler;
            }
            videoPlayer?.FinishVideo(videoPlayerInfo);
            // Nulling the player turns any later ?. call into a no-op.
            videoPlayer = null;

            if (bannerBtn != null)
            {
                bannerBtn.KeyEvent -= GoToCollectionBtnKeyEventCB;
            }
            UIUtil.DisposeAndErase(ref bannerBtn);

            UIUtil.DisposeAndErase(ref Layout1_1_1_1_2);
            UIUtil.DisposeAndErase(ref title);
            UIUtil.DisposeAndErase(ref remainTime);
            UIUtil.DisposeAndErase(ref Layout1_1_1_1_1);
            UIUtil.DisposeAndErase(ref imageThumbnail);
            UIUtil.DisposeAndErase(ref Layout1_1_1_1);
            UIUtil.DisposeAndErase(ref Layout1_1_1);

            UIUtil.DisposeAndErase(ref videoView);
            UIUtil.DisposeAndErase(ref videoLayout);

            if (playPauseBtn != null)
            {
                playPauseBtn.KeyEvent -= PlayPauseBtnKeyPressedCB;
                playPauseBtn.IndexChangedEvent -= IndexChangedCB;
            }

            UIUtil.DisposeAndErase(ref playPauseBtn);
            UIUtil.DisposeAndErase(ref Layout1_1_2);

            base.Dispose();
        }

        /// <summary>
        /// Fixed-size flow root with no item gap. Children stack in the order Initialize adds them:
        /// videoLayout, then Layout1_1_1, then Layout1_1_2.
        /// </summary>
        protected override void CreateRootLayout(Window window)
        {
            rootLayout = new RootLayout(window.GetDefaultLayer(), LayoutTypes.Flow)
            {
                Name = "FullScreenPhotoLayout",
                Focusable = true,
            };

            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            rootLayout.LayoutParam.MarginAreaPolicy = MarginAreaPolicy.MarginAreaOut;

            rootLayout.LayoutParam.ItemGap = 0;

            // Register RootLayout KeyEvent
            rootLayout.KeyEvent += RootLayoutKeyEventHandler;

            // The touch handler is attached only when a mouse is supported; DisposeRootLayout
            // checks the same condition to detach it.
            if (UIUtil.IsMouseSupportable())
            {
                rootLayout.TouchEvent += OnTouchEvent;
            }
        }
        /// <summary>
        /// Detaches the handlers CreateRootLayout attached, under the same mouse check, before
        /// disposing the root.
        /// </summary>
        protected override void DisposeRootLayout()
        {
            if (rootLayout != null)
            {
                // Unregister RootLayout KeyEvent
                rootLayout.KeyEvent -= RootLayoutKeyEventHandler;

                if (UIUtil.IsMouseSupportable())
                {
                    rootLayout.TouchEvent -= OnTouchEvent;
                }
            }

            UIUtil.DisposeAndErase(ref rootLayout);
        }

        /// <summary>
        /// Validation doubles as parsing. Extra is a JSON string whose launch_app_info member
        /// becomes videoPlayerInfo, main_text supplies the title, and the deep link ID is the URL.
        /// Missing data, a zero duration or UserData that isn't a DeepLinkInfo throws.
        /// </summary>
        protected override void ThrowIfViewInfoIsInvalid(ViewInfo viewInfo)
        {
            base.ThrowIfViewInfoIsInvalid(viewInfo);

            var sampleViewInfo = viewInfo.UserData as DeepLinkInfo;
            if (sampleViewInfo != null)
            {
                ArtLog.I("video info = " + sampleViewInfo.Extra);

                try
                {
                    // Parsing
                    string launch_app_info = GetInfo(sampleViewInfo.Extra, "launch_app_info");
                    // An empty string from GetInfo deserializes to null and hits the check below;
                    // a null one makes DeserializeObject throw; both end in the logged rethrow.
                    videoPlayerInfo = JsonConvert.DeserializeObject<VideoPlayer.VideoPlayerInfo>(launch_app_info);
                    
                    if (videoPlayerInfo == null)
                    {
                        throw new ArgumentException("Invalid param");
                    }

                    if (videoPlayerInfo != null)
                    {
                        videoPlayerInfo.Title =  GetInfo(sampleViewInfo.Extra, "main_text");
                        // The URL is taken from the deep link ID, not from any JSON member.
                        videoPlayerInfo.VideoUrl = sampleViewInfo.ID;

                        ArtLog.I(videoPlayerInfo.ToString());

                        // ThumbUrl and Duration come only from launch_app_info; for example, a
                        // Duration of 0 is rejected even when all three strings are present.
                        if (String.IsNullOrEmpty(videoPlayerInfo.VideoUrl) || 
                            String.IsNullOrEmpty(videoPlayerInfo.Title) || 
                            String.IsNullOrEmpty(videoPlayerInfo.ThumbUrl) || 
                            videoPlayerInfo.Duration == 0)
                        {
                            throw new ArgumentException("Invalid param");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Logged, then rethrown, so the caller still sees the failure.
                    ArtLog.E("Exception : " + ex.ToString());
                    throw ex;
                }
            }
            else
            {
                throw new ArgumentException("UserData is not DeepLinkInfo");
            }
        }

        /// <summary>
        /// Returns true with None, so appearing sets no particular app UI status.
        /// </summary>
        protected override bool TryGetUIStatusToSetWhenViewAppear(out AppUIStatus appUIStatus)
        {
            appUIStatus = AppUIStatus.None;
            return true;
        }

        /// <summary>
        /// Order matters. videoLayout is added first so it leads the root flow. Layout1_1_1_1 and
        /// Layout1_1_2 must exist before CreateBanner and CreatePlayPauseIcon add into them.
        /// CreateVideoView stores the canvas in videoPlayerInfo, which InitializeVideoPlayer then
        /// receives.
        /// </summary>
        private void Initialize()
        {
            CreateVideoLayout();
            CreateGraphicLayout();
            CreateVideoView();
            CreateBanner();
            CreatePlayPauseIcon();

            rootLayout.UpdateLayout();

            InitializeVideoPlayer();

            isFirstEntered = true;
        }

        /// <summary>
        /// Reuses an existing player and re-runs its initialisation with the current info; the
        /// result is always true.
        /// </summary>
        private bool InitializeVideoPlayer()
        {
            if (videoPlayer == null)
            {
                videoPlayer = new VideoPlayer();
            }

            videoPlayer.InitializeVideoPlayer(videoPlayerInfo);
            return true;
        }
        /// <summary>
        /// Layout1_1_1 holds the bottom-aligned banner background with a gap of 3 between its
        /// children; Layout1_1_2 holds the toggle, also bottom-aligned.
        /// </summary>
        private void CreateGraphicLayout()
        {
            Layout1_1_1 = new Layout()
            {
                Name = "Layout1_1_1",
            };
            Layout1_1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            Layout1_1_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            Layout1_1_1.LayoutParam.ExpandWidthToUIArea = true;
            rootLayout.Add(Layout1_1_1);

            Layout1_1_1_1 = new Layout()
            {
                Name = "Layout1_1_1_1",
                UnitSizeHeight = 23
            };
            Layout1_1_1_1.ThemeBackgroundColorChip = "CC_BG220";
            Layout1_1_1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            Layout1_1_1_1.LayoutParam.ExpandWidthToUIArea = true;
            Layout1_1_1_1.LayoutParam.Align = Aligns.Bottom;
            Layout1_1_1_1.LayoutParam.ItemGap = 3;
            Layout1_1_1.Add(Layout1_1_1_1);
            // The inner layout is updated before its parent so the parent measures the banner at
            // its final size.
            Layout1_1_1_1.UpdateLayout();

            Layout1_1_1.UpdateLayout();

            Layout1_1_2 = new Layout()
            {
                Name = "Layout1_1_2",
            };
            Layout1_1_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            Layout1_1_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            Layout1_1_2.LayoutParam.ExpandWidthToUIArea = true;
            Layout1_1_2.LayoutParam.Align = Aligns.Bottom;
            rootLayout.Add(Layout1_1_2);

            // graphic layout is raised.
            Layout1_1_1.RaiseToTop();
        }

        /// <summary>
        /// LayoutTypes.None: the canvas inside gets no automatic placement, and InitViewConfig sets
        /// its size and position explicitly.
        /// </summary>
        private void CreateVideoLayout()
        {
            videoLayout = new Layout(LayoutTypes.None)
            {
                Name = "videoLayout",
            };
            videoLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            videoLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            videoLayout.LayoutParam.ExpandWidthToUIArea = true;
            videoLayout.LayoutParam.Weight = 1;
            videoLayout.LayoutParam.ItemGap = 0;
            videoLayout.UpdateLayout();

            rootLayout.Add(videoLayout);
        }

        /// <summary>
        /// InitViewConfig needs videoView assigned, so it runs after construction; the canvas is
        /// then stored in videoPlayerInfo for later VideoPlayer calls.
        /// </summary>
        private void CreateVideoView()
        {
            videoView = new VideoCanvasView()
            {
                Name = "Video",
            };

            videoView.Show();
            
            InitViewConfig();
            
            videoPlayerInfo.VideoView = videoView;

            videoLayout.Add(videoView);
        }

        /// <summary>
        /// Two-state icon button. Its icons come from GetPlayPauseButtonResoureURLList, and an
        /// index change toggles playback through IndexChangedCB.
        /// </summary>
        private void CreatePlayPauseIcon()
        {
            playPauseBtn = new ButtonToggleIcon("C_ButtonToggleIcon_01", null)
            {
                Focusable = true,
                UnitSize = new UnitSize(16, 16),
                ResourceURLList = GetPlayPauseButtonResoureURLList()
            };
            playPauseBtn.IndexChangedEvent += IndexChangedCB;
            playPauseBtn.KeyEvent += PlayPauseBtnKeyPressedCB;

            Layout1_1_2.Add(playPauseBtn);
        }

        /// <summary>
        /// Order depends on playPauseToggleStatus: false gives pause then play, and true gives play
        /// then pause. Rebuilding the list after the hardware key swaps the two entries.
        /// </summary>
        private List<string> GetPlayPauseButtonResoureURLList()
        {
            List<string> resoureURLList = new List<string>();
            if (playPauseToggleStatus)
            {
                resoureURLList.Add(UIUtil.GetCommonResourcePath("i_icon_function_play", ResourceSizes.Size96x96));

                resoureURLList.Add(UIUtil.GetCommonResourcePath("i_icon_function_pause", ResourceSizes.Size96x96));
            }
            else
            {
                resoureURLList.Add(UIUtil.GetCommonResourcePath("i_icon_function_pause", ResourceSizes.Size96x96));

                resoureURLList.Add(UIUtil.GetCommonResourcePath("i_icon_function_play", ResourceSizes.Size96x96));
            }
            return resoureURLList;
        }

        /// <summary>
        /// Built once from videoPlayerInfo. The thumbnail is 32x18 units. The text column holds
        /// title and time, 142 units wide, shrinking to 47. The button column is 39x18 units,
        /// shrinking to 34.
        /// </summary>
        private void CreateBanner()
        {
            imageThumbnail = new ImageBox()
            {
                Name = "imageThumbnail",
                UnitSizeHeight = 18,
                UnitSizeWidth = 32,
                ResourceUrl = videoPlayerInfo.ThumbUrl,
            };
            Layout1_1_1_1.Add(imageThumbnail);

            Layout1_1_1_1_1 = new Layout(LayoutTypes.None)
            {
                Name = "Layout1_1_1_1_1",
                UnitSizeHeight = 18,
                UnitSizeWidth = 142,
                MaximumUnitSize = new UnitSize(142, 18),
                MinimumUnitSize = new UnitSize(47, 18)

            };
            Layout1_1_1_1.Add(Layout1_1_1_1_1);
            Layout1_1_1_1_1.LayoutParam.Align = Aligns.Left;
            Layout1_1_1_1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Auto;
            Layout1_1_1_1_1.LayoutParam.ItemGap = 1;

            // A long title is cut with a trailing ellipsis rather than wrapped, since the text
            // column width is bounded.
            title = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSizeHeight = 6,
                PointSize = Constant.T28,
                ThemeColor = { ["TextColor"] = { ColorChip = "CC_Basic1100" } },
                TextWeight = "QuavilorOneUI_400",
                Text = videoPlayerInfo.Title
            };
            title.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            title.OverflowOption = TextBox.ElideEnum.TrailingEllipsis;
            Layout1_1_1_1_1.Add(title);

            // Created before InitializeVideoPlayer runs, so videoPlayer is still null and the
            // first text shows 00:00 against the total.
            remainTime = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSizeHeight = 5,
                PointSize = Constant.T24,
                ThemeColor = { ["TextColor"] = { ColorChip = "CC_Basic170" } },
                TextWeight = "QuavilorOneUI_600",
                Text = GetRemainTime(),

            };

            remainTime.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            Layout1_1_1_1_1.Add(remainTime);

            Layout1_1_1_1_2 = new Layout(LayoutTypes.None)
            {
                Name = "Layout1_1_1_1_2",
                UnitSize = new UnitSize(39, 18),
                MaximumUnitSize = new UnitSize(39, 18),
                MinimumUnitSize = new UnitSize(34, 18)
            };
            Layout1_1_1_1.Add(Layout1_1_1_1_2);
            Layout1_1_1_1_2.LayoutParam.Align = Aligns.Bottom;
            Layout1_1_1_1_2.LayoutParam.ItemGap = 1;

            // Label comes from the deep link's ButtonText; Return on this button relaunches the
            // app's collection through GoToCollectionBtnKeyEventCB.
            bannerBtn = new ButtonBasicText("C_ButtonBasicText_01", "GoToCollectionButton")
            {
                Name = "Button",
                UnitSize = new UnitSize(39, 9),
                MaximumUnitSize = new UnitSize(39, 9),
                Text = videoPlayerInfo.ButtonText,
                SendKeyInsteadExecute = true,
                Focusable = true,
            };
            bannerBtn.KeyEvent += GoToCollectionBtnKeyEventCB;

            Layout1_1_1_1_2.Add(bannerBtn);
        }
        /// <summary>
        /// Only a secondary-button press acts, mirroring Back. The first press fades the controls;
        /// a press with them already faded closes the view and logs Back. Every touch returns true.
        /// </summary>
        private bool OnTouchEvent(object source, View.TouchEventArgs e)
        {
            ArtLog.E(String.Format("View_TouchEvent : {0} , state : {1}", e.Touch.GetMouseButton(0), e.Touch.GetState(0)));

            if (e.Touch.GetMouseButton(0) == MouseButton.Secondary && e.Touch.GetState(0) == PointStateType.Down)
            {
                if (Layout1_1_1_1.Opacity == 0)
                {
                    RequestDestroyView(true);
                    SendRelatedVideoKPI(KeywordEnum.Back.ToString());
                }
                else
                {
                    Layout1_1_1_1.Opacity = 0;
                    playPauseBtn.Opacity = 0;
                    StopAutoHideTimer();

                    FocusManager.Instance.SetCurrentFocusView(rootLayout);
                }

            }

            return true;
        }
        /// <summary>
        /// Only key-down events are handled. Key-up events and unlisted keys return false, which
        /// reports them as unhandled.
        /// </summary>
        private bool RootLayoutKeyEventHandler(object source, View.KeyEventArgs e)
        {
            ArtLog.E(String.Format("Key State : {0}, Name : {1}", e.Key.State, e.Key.KeyPressedName));
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }

            switch (e.Key.KeyPressedName)
            {
                // Back is two-step: with the controls visible it fades them and moves focus to the
                // root; with them faded it closes the view and logs Back.
                case "XF86Back":
                    if (Layout1_1_1_1.Opacity == 0)
                    {
                        RequestDestroyView(true);
                        SendRelatedVideoKPI(KeywordEnum.Back.ToString());
                    }
                    else
                    {
                        Layout1_1_1_1.Opacity = 0;
                        playPauseBtn.Opacity = 0;
                        StopAutoHideTimer();

                        FocusManager.Instance.SetCurrentFocusView(rootLayout);
                    }
                    return true;
                // Exit closes at once, whatever the controls' state.
                case "XF86Exit":
                    RequestDestroyView(true);
                    SendRelatedVideoKPI(KeywordEnum.Back.ToString());
                    return true;

                // Return shows both the banner and the toggle, refreshes the time first so stale
                // text never shows, and restarts the countdown.
                case "Return":
                    playPauseBtn.Opacity = 1;
                    remainTime.Text = GetRemainTime();
                    Layout1_1_1_1.Opacity = 1;
                    StartAutoHideTimer();

                    FocusManager.Instance.SetCurrentFocusView(playPauseBtn);

                    return true;

                // Arrows reveal only the banner and focus its button. The toggle keeps its
                // opacity, which is 0 after any fade. Arrows pressed while the banner is already
                // visible do nothing here.
                case "Right":
                case "Left":
                case "Up":
                case "Down":
                    if (Layout1_1_1_1.Opacity == 0)
                    {
                        remainTime.Text = GetRemainTime();
                        Layout1_1_1_1.Opacity = 1;
                        StartAutoHideTimer();

                        FocusManager.Instance.SetCurrentFocusView(bannerBtn);
                    }

                    return true;
                // The hardware key toggles the player and flips the icon order itself, bypassing
                // IndexChangedCB; it does not restart the auto-hide timer.
                case "XF86PlayBack":
                    videoPlayer?.ToggleVideoPlayerState();
                    playPauseToggleStatus = !playPauseToggleStatus;
                    playPauseBtn.ResourceURLList = GetPlayPauseButtonResoureURLList();
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// On Return, sends a launch request to ArtApp with the deep link's extra_info JSON, its
        /// group tag rewritten; Down moves focus to the toggle only while it is visible. Other keys
        /// return false.
        /// </summary>
        private bool GoToCollectionBtnKeyEventCB(object source, View.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }

            ArtLog.I("BtnBack key pressed : " + e.Key.KeyPressedName);

            if (e.Key.KeyPressedName == "Return")
            {
                SendRelatedVideoKPI(KeywordEnum.Collection.ToString());

                var sampleViewInfo = viewInfo.UserData as DeepLinkInfo;
                if (sampleViewInfo != null)
                {
                    AppControl appControl = new AppControl();
                    appControl.ApplicationId = Define.ApplicationID.ArtApp;

                    var info = GetInfo(sampleViewInfo.Extra, "extra_info");
                    ArtLog.I("info : " + info);

                    // need to set GroupTag in KPILog
                    // change group_tag info in info
                    try
                    {
                        // The previous tag, if any, is prefixed with a pipe: "Home" becomes
                        // "Home|Video", and no previous tag gives just "Video".
                        string groupTag = String.Empty;
                        string preGroupTag = KPILogUtil.GetPreviousGroupTag();
                        if (!String.IsNullOrEmpty(preGroupTag))
                        {
                            groupTag = preGroupTag + "|";
                        }
                        groupTag += "Video";

                        var img = JsonConvert.DeserializeObject<DeepLinkInfo>(info);
                        if (img != null)
                        {
                            img.GroupTag = groupTag;
                        }
                        info = JsonConvert.SerializeObject(img);

                        ArtLog.E("info with group_tag : " + info);
                    }
                    catch (Exception ex)
                    {
                        // A parse or serialize failure is only logged, so info keeps whatever
                        // value it had when the exception was raised.
                        ArtLog.E(ex.ToString());
                    }
                    
                    Dictionary<string, string> bundleValues = new Dictionary<string, string>();
                    bundleValues.Add("deeplink", info);
                    bundleValues.Add("mode", "deeplink");

                    foreach (KeyValuePair <string, string> item in bundleValues)
                    {
                        // ExtraData?. skips adding when the AppControl exposes no extra data.
                        appControl.ExtraData?.Add(item.Key, item.Value);
                    }

                    AppControl.SendLaunchRequest(appControl);

                    return true;
                }
            }
            else if (e.Key.KeyPressedName == "Down" && playPauseBtn.Opacity == 1)
            {
                FocusControl.Instance.SetCurrentFocusView(playPauseBtn);
                return true;
            }
            return false;
        }
        /// <summary>
        /// The UI work is posted through FSEventManager. It hides the controls, parks focus on the
        /// root and opens the finish view with the same deep link data.
        /// </summary>
        private void PlaybackCompletedHanbler(object source, EventArgs e)
        {
            ArtLog.E("video play is completed ");
            FSEventManager.Send<FSEventManager.Object>((FSEventManager.Object ob) =>
            {
                Layout1_1_1_1.Hide();
                playPauseBtn.Hide();
                StopAutoHideTimer();

                FocusManager.Instance.SetCurrentFocusView(rootLayout);

                RequestCreateView(new FullScreenVideoFinishViewInfo(ViewTypes.FullScreenVideoFinish, null, null, viewInfo.UserData));
            }, null, FSEventManager.Priority.Normal);
        }

        /// <summary>
        /// A loading view is posted when buffering is between 2 and 99 percent, and its removal at
        /// 100. isLoading is set right after posting, so later events in the same stretch don't
        /// post again. Example: 1 shows nothing, 40 posts the view, 70 is ignored, 100 posts
        /// removal.
        /// </summary>
        private void BufferingProgressHanbler(object source, BufferingProgressChangedEventArgs e)
        {
            try
            {
                int percent = e.Percent;
                ArtLog.I(string.Format("isLoading : {0}, video play is Buffering Progress : {1}", isLoading, percent));
                if (!isLoading && percent > 1 && percent < 100 )
                {
                    FSEventManager.Send<FSEventManager.Object>((FSEventManager.Object ob) =>
                    {
                        RequestCreateView(new LoadingViewInfo(ViewTypes.Loading, null, null, new LoadingInfo
                        {
                            LoadingType = LoadingTypes.Loading,
                            Timeout = 60,
                            BlockKey = true, 
                        }));
                    }, null, FSEventManager.Priority.Normal);

                    isLoading = true;
                }
                else if (isLoading && percent >= 100)
                {
                    FSEventManager.Send<FSEventManager.Object>((FSEventManager.Object ob) =>
                    {
                        RequestDestroyOtherView(new LoadingViewInfo(ViewTypes.Loading, null, null, new LoadingInfo()), false);

                        // Focus returns to the toggle only if it is still visible when the posted
                        // work runs.
                        if (playPauseBtn != null && playPauseBtn.Opacity == 1)
                        {
                            FocusControl.Instance.SetCurrentFocusView(playPauseBtn);
                        }
                    }, null, FSEventManager.Priority.Normal);

                    isLoading = false;
                }
                
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.ToString());
            }
            
        }

        /// <summary>
        /// Replacing any running timer restarts the countdown, so each call gives a fresh 3
        /// seconds.
        /// </summary>
        private void StartAutoHideTimer()
        {
            ArtLog.E("StartAutoHideTimer");
            if (autoHideTimer != null)
            {
                StopAutoHideTimer();
            }

            autoHideTimer = new Timer(AutoHideTimeout);
            autoHideTimer.Tick += AutoHideTimerCB;
            autoHideTimer.Start();
        }
        /// <summary>
        /// Safe to call repeatedly; once stopped, the null field is what StartAutoHideTimer checks.
        /// </summary>
        private void StopAutoHideTimer()
        {
            ArtLog.E("StopAutoHideTimer");
            if (autoHideTimer != null)
            {
                autoHideTimer.Stop();
                autoHideTimer.Tick -= AutoHideTimerCB;
                autoHideTimer = null;
            }
        }
        /// <summary>
        /// One-shot: it stops itself and returns false, fades both controls, and parks focus on
        /// rootLayout, whose key handler can bring them back.
        /// </summary>
        private bool AutoHideTimerCB(object source, Timer.TickEventArgs e)
        {
            ArtLog.E("AutoHideTimerCB");
            StopAutoHideTimer();

            Layout1_1_1_1.Opacity = 0;
            playPauseBtn.Opacity = 0;

            FocusManager.Instance.SetCurrentFocusView(rootLayout);
            return false;
        }

        private void StartTimeCheckTimer()
        {
            ArtLog.E("StartTimeCheckTimer");
            if (timeCheckTimer != null)
            {
                StopTimeCheckTimer();
            }

            // 1000 ms period; OnTicked returns true, so it repeats until StopTimeCheckTimer.
            timeCheckTimer = new Timer(1000);
            timeCheckTimer.Tick += OnTicked;
            timeCheckTimer.Start();
        }

        private void StopTimeCheckTimer()
        {
            ArtLog.E("StopTimeCheckTimer");
            if (timeCheckTimer != null)
            {
                timeCheckTimer.Stop();
                timeCheckTimer.Tick -= OnTicked;
                timeCheckTimer = null;
            }
        }

        /// <summary>
        /// Refreshes the text only while the banner is visible; Return and the arrow keys refresh
        /// it when the banner reappears.
        /// </summary>
        private bool OnTicked(object sender, global::Tizen.NUI.Timer.TickEventArgs e)
        {
            long currentPosition = videoPlayer?.GetPlaybackPosition() ?? 0;
            ArtLog.E("currentPosition : " + currentPosition.ToString() + ".");
            if (Layout1_1_1_1.Opacity == 1)
            {
                remainTime.Text = GetRemainTime();
            }

            return true;
        }
        private string GetRemainTime()
        {
            string str = "";
            long currentPosition = videoPlayer?.GetPlaybackPosition() ?? 0;
            ArtLog.E("currentPosition : " + currentPosition.ToString() + ".");

            string currentValue = ConvertLongTimeToString(currentPosition);
            string total = ConvertLongTimeToString(videoPlayerInfo.Duration);

            ArtLog.E("currentValue : " + currentValue + " , total : " + total);

            char charNbsp = '\u00A0';
            str = currentValue + charNbsp;
            if (SystemProperty.Instance.UIDirection == UIDirection.LeftToRight)
            {
                str += "/ " + total;
            }
            else
            {
                str = total + " / " + currentValue;
            }

            return str;
        }

        /// <summary>
        /// Negative input clamps to 0. Hours appear only when non-zero and are not padded, while
        /// minutes and seconds always have two digits; 0 gives "00:00" and 3725000 gives "1:02:05".
        /// </summary>
        private String ConvertLongTimeToString(long msTime)
        {
            if (msTime < 0)
            {
                msTime = 0;
            }

            long totalSeconds, seconds, totalMinutes, minutes, hours;
            totalSeconds = msTime / 1000;
            seconds = totalSeconds % 60;
            totalMinutes = totalSeconds / 60;
            minutes = totalMinutes % 60;
            hours = totalMinutes / 60;

            String str = "";
            if (hours > 0)
            {
                str += String.Format("{0}", hours) + ":";
            }
            str += String.Format("{0:00}", minutes) + ":"
                    + String.Format("{0:00}", seconds);
            ArtLog.E("arg:" + msTime + "   str:" + str);
            return str;
        }
        /// <summary>
        /// Fired when the toggle's index changes. It restarts the auto-hide countdown and toggles
        /// playback, leaving playPauseToggleStatus as is, unlike the hardware key path.
        /// </summary>
        private void IndexChangedCB(object sender, ButtonToggleIcon.IndexChangedArgs e)
        {
            ArtLog.E("OnIndexChangedEvent");
            if (sender == null || e == null)
            {
                ArtLog.E("index null");
                return;
            }

            StartAutoHideTimer();

            videoPlayer?.ToggleVideoPlayerState();
        }

        /// <summary>
        /// Any key-down restarts the auto-hide countdown. Up moves focus to the collection button
        /// while the banner is visible; everything else is returned unhandled.
        /// </summary>
        private bool PlayPauseBtnKeyPressedCB(object source, View.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }

            ArtLog.I("BtnBack key pressed : " + e.Key.KeyPressedName);

            StartAutoHideTimer();

            if (e.Key.KeyPressedName == "Up" && Layout1_1_1_1.Opacity == 1)
            {
                FocusControl.Instance.SetCurrentFocusView(bannerBtn);
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Returns the member's string form, or null when the key is absent. Unparsable input, null
        /// included, gives string.Empty after logging.
        /// </summary>
        private string GetInfo(string input, string key)
        {
            try
            {
                JObject json = JObject.Parse(input);
                string ret = json[key]?.ToString();

                ArtLog.I(key + ":" + ret);
                return ret;
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }

            return string.Empty;
        }

        /// <summary>
        /// Overwrites the keyword and page on the shared EV028 record before each send; the page is
        /// always Collection.
        /// </summary>
        private void SendRelatedVideoKPI(string keyword)
        {
            KPILog.Instance.EV028_RELATED_VIDEO.Keyword = keyword;
            KPILog.Instance.EV028_RELATED_VIDEO.CurrentPage = CurrentPageEnum.Collection.ToString();

            KPILog.Instance.EV028_RELATED_VIDEO.SendKPILog(KPIServiceType.ArtChina);
        }

        // voice guide
        private String ConvertLongTimeToVoiceGuideText(long msTime)
        {
            // Same split as ConvertLongTimeToString, but spoken. Exactly 1 uses a singular text
            // and more uses a format text. Zero hours and minutes are left out, and seconds always
            // appear. For example, 3725000 ms gives the 1-hour text, the minutes text with 2 and
            // the seconds text with 5, joined by ", ".
            if (msTime < 0)
            {
                msTime = 0;
            }

            long totalSeconds, seconds, totalMinutes, minutes, hours;
            totalSeconds = msTime / 1000;
            seconds = totalSeconds % 60;
            totalMinutes = totalSeconds / 60;
            minutes = totalMinutes % 60;
            hours = totalMinutes / 60;

            string str = String.Empty;
            if (hours == 1)
            {
                str += TextResourceHelper.GetText(TextTypes._1Hour) + ", ";
            }
            else if (hours > 1)
            {
                str += string.Format(TextResourceHelper.GetText(TextTypes.MixHours), hours) + ", ";
            }

            if (minutes == 1)
            {
                str += TextResourceHelper.GetText(TextTypes._1Min) + ", ";
            }
            else if (minutes > 1)
            {
                str += string.Format(TextResourceHelper.GetText(TextTypes.MixMins), minutes) + ", ";
            }

            if (seconds == 1)
            {
                str += TextResourceHelper.GetText(TextTypes._1Sec);
            }
            else
            {
                str += string.Format(TextResourceHelper.GetText(TextTypes.MixSecs), seconds);
            }

            ArtLog.E(string.Format("input : {0} ---> output : {1}", msTime, str));
            return str;
        }
        /// <summary>
        /// The flag is cleared first so the guide plays only once. The text reads play, title,
        /// current of total time, pause and button, in that order.
        /// </summary>
        private void PlayFirstEnteredVoiceGuide()
        {
            isFirstEntered = false;

            long currentPosition = videoPlayer?.GetPlaybackPosition() ?? 0;
            string currentValue = ConvertLongTimeToVoiceGuideText(currentPosition);
            string total = ConvertLongTimeToVoiceGuideText(videoPlayerInfo.Duration);

            string currentTimeOfTotalTime = string.Format(TextResourceHelper.GetText(TextTypes.CurTimeOfTotalTime), currentValue, total);
            string beginningVoiceGuide = TextResourceHelper.GetText(TextTypes.Play) + ", "
                + videoPlayerInfo.Title + ", "
                + currentTimeOfTotalTime + ", "
                + TextResourceHelper.GetText(TextTypes.Pause) + ", "
                + TextResourceHelper.GetText(TextTypes.Button);

            TTSControl.Instance.Play(beginningVoiceGuide);
        }

        /// <summary>
        /// In portrait the video keeps full window width, and its height is width×width/height,
        /// centred vertically. For a window of 100x178 units: 100×100/178 ≈ 56.18, which becomes
        /// 56, and Y = (178−56)/2 = 61. Any other orientation fills the window from the origin.
        /// </summary>
        private void InitViewConfig()
        {
            Window.WindowOrientation orientation = UIUtil.GetCurrentOrientationByAngle();

            if(orientation == Window.WindowOrientation.Portrait || orientation == Window.WindowOrientation.PortraitInverse)
            {
                
                UnitSize windowSize = GUIDefines.WINDOW_UNIT_SIZE;
                double unitSizeY = Convert.ToDouble(windowSize.Width) * (Convert.ToDouble(windowSize.Width) / Convert.ToDouble(windowSize.Height));
                ArtLog.E(string.Format("unitSizeY : {0}, {1}",unitSizeY, Convert.ToInt32(unitSizeY)));

                videoView.UnitSize = new UnitSize(windowSize.Width, Convert.ToInt32(unitSizeY));
                videoView.UnitPositionY = (windowSize.Height - Convert.ToInt32(unitSizeY))/2;
            }
            else
            {
                UnitSize windowSize = GUIDefines.WINDOW_UNIT_SIZE;
                videoView.UnitSize = windowSize;
                videoView.UnitPosition = new UnitPosition(0, 0);
            }
        }
    }
}
