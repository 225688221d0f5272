/*
 * Keeps the main virtual screen's position and scale in step across its on-screen components, the
 * VirtualScreenLinker native side and the shared ScreenViewModel, and switches among done, edit,
 * quick setting and mouse setting modes. The constructor builds the components and the animation
 * before it wires key handling and controller callbacks, then queues quick setting setup on the UI
 * context; later mode entries wait on that task before using the view. Keys, touch, wheel, timer
 * ticks and quick setting actions all lead into VirtualScreenAnimation calls or the Enter*Mode
 * methods, and every mode change goes through SetMode. Controller events pick the top app, the
 * output type and the fullscreen state, and any detected change ends in SetSizePositionByScale.
 */
namespace VisualController
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;
    using Tizen;
    using Tizen.Applications;
    using Tizen.NUI;
    using Tizen.NUI.BaseComponents;
    using Tizen.TV.Application.Window;
    using Tizen.TV.FLUX;
    using Tizen.TV.FLUX.Component;
    using Tizen.TV.System;
    using Window = Tizen.NUI.Window;

    /// <summary>
    /// Dispose stops and unhooks the edit timer, disposes the indicator view, the quick setting
    /// view and the controller it holds, and removes the native resize callback before the base
    /// disposal runs.
    /// </summary>
    internal class VirtualScreen : Disposable
    {
        private readonly int sizeparent = Marshal.SizeOf(typeof(VirtualScreenRect));
        /// <summary>
        /// State name passed to every geometry call, to each component and to
        /// RequestVirtualScreenStateChange, so the DEFAULT, UI and component geometries are all
        /// registered under one named state.
        /// </summary>
        private readonly string VirtualStateName = "FLUX";
        private readonly bool EnableCancelProcess = false;
        /// <summary>
        /// When true, EntryKey is grabbed in done mode and toggles edit and done just as Return
        /// does; InitFeatures or StartDebugMode set it, and the grab-list builders read it, so it
        /// must be settled before InitEvents runs.
        /// </summary>
        private bool EnableEntryKey = false;
        /// <summary>
        /// Key name used only while EnableEntryKey is true: it stays grabbed in done mode and is
        /// swapped out for the full grab list in the other modes.
        /// </summary>
        private string EntryKey = "XF86PlayBack";

        /// <summary>
        /// Cover layer raised and turned black by ShowCoverScreen, then returned to transparent at
        /// the bottom when an animation finishes.
        /// </summary>
        private Layout coverScreen = new Layout();
        private QuickSettingView quickSettingView;
        private RootLayout rootLayout = ScreenViewModel.Instance.Rootlayout;
        private VirtualScreenController virtualScreenController = VirtualScreenController.Instance;
        private VirtualScreenAnimation virtualScreenAnimation;
        private IndicatorView indicatorView = IndicatorView.Instance;
        /// <summary>
        /// Snapshot of the view info taken on entering edit mode, so CancelEditingScreen can put
        /// position and size back.
        /// </summary>
        private ViewInfo oldViewInfo = new ViewInfo();
        /// <summary>
        /// DEFAULT virtual screen rectangle in pixels, built once in CreateDefaultVSComponent from
        /// view info units.
        /// </summary>
        private VirtualScreenRect defaultVSRect;
        private IScreenViewModel screenViewModel = ScreenViewModel.Instance;
        private VirtualScreenComponent mainVSComponent;
        private VirtualScreenComponent foregroundVSComponent;
        private VirtualScreenComponent backgroundVSComponent;
        private VirtualScreenComponent aovVSComponent;
        /// <summary>
        /// Last touch point in screen pixels during a mouse drag; each Motion step moves the screen
        /// by the offset from this point and then replaces it, so every step applies only the new
        /// movement.
        /// </summary>
        private Position pivotPoint;
        /// <summary>
        /// Top app id captured when SetCustomFullscreenMode was called; empty means no request, and
        /// NeedKeepCustomFullscreen clears it as soon as a different app is on top.
        /// </summary>
        private string RequestedCustomFullscreenApp { get; set; } = "";
        /// <summary>
        /// Drag state across touch events: None, TouchDown, ReadyDrag or DraggingScreen, set on
        /// Down, advanced on Motion and reset to None on every Up.
        /// </summary>
        private MouseStatus mouseStatus = MouseStatus.None;
        /// <summary>
        /// Caller id set through SetLaunchCaller; RemoveMultiviewWindowDim acts on it once and then
        /// empties it.
        /// </summary>
        private string launchCaller = "";
        /// <summary>
        /// Set only after the native call to make the background opaque succeeds, so that call is
        /// retried on later client lists until it works and then skipped.
        /// </summary>
        private bool isHideDefaultVSRect = false;
        /// <summary>
        /// Mirrors whether the UI virtual screen is currently lowered, so
        /// UpdateStackVirtualScreenUI issues each lower or raise once per change.
        /// </summary>
        private bool isUIVirtualScreenLower = false;

        /// <summary>
        /// Quick setting setup queued by the constructor; EnterQuickSettingMode and
        /// EnterMouseSettingMode wait on it before touching quickSettingView.
        /// </summary>
        private Task quickSettingTask;

        /// <summary>
        /// Setup order matters: features decide key and scaling flags, layout builds the components
        /// and animation that events, focus and the quick setting view rely on, and controller
        /// callbacks are attached last.
        /// </summary>
        public VirtualScreen()
        {
            LOG.E("Start!");
            // Runs first so EnableEntryKey and SolutionScaling hold their final values before key
            // grabs and quick setting handling read them.
            this.InitFeatures();

            // Builds the components and the animation; InitEvents reads mainVSComponent to compute
            // the input region, so this call must come before it.
            this.InitLayout();

            this.InitEvents();

            this.UpdateVirtualScreenFocus();

            this.InitVirtualScreenController();

            // Each edit timer tick arrives as a VirtualScreenAction and is handled the same way as
            // a quick setting action.
            ScreenEditTimer.Instance.OnTickEditTimer += this.ControlVirtualScreen;

            // StartNew with a scheduler built from the current synchronization context posts the
            // setup to the UI loop rather than running it here, so quickSettingView stays null
            // until the loop runs it; code reaching the view earlier uses ?. or waits on this
            // task.
            this.quickSettingTask = new TaskFactory(TaskScheduler.FromCurrentSynchronizationContext()).StartNew(() => {
                this.InitQuickSettingView();
            });
        }

        /// <summary>
        /// Gives the animation the four components keyed by screen id, so they must already exist;
        /// InitLayout calls this right after InitVirtualScreenComponent.
        /// </summary>
        private void InitVirtualScreenAnimation()
        {
            var virtualScreenComponent = new Dictionary<int, VirtualScreenComponent>
            {
                { VirtualScreenId.MAIN, this.mainVSComponent },
                { VirtualScreenId.BACKGROUND, this.backgroundVSComponent },
                { VirtualScreenId.FOREGROUND, this.foregroundVSComponent },
                { VirtualScreenId.AOV, this.aovVSComponent },
            };
            this.virtualScreenAnimation = new VirtualScreenAnimation(virtualScreenComponent);
            // Each finished animation clears the cover and recomputes the input region against the
            // main component's new rectangle.
            this.virtualScreenAnimation.OnFinishedAnimationEvent += this.OnFinishedAnimation;
        }

        /// <summary>
        /// Runs after each animation: the cover goes back to transparent and the input region is
        /// recomputed because the main screen may have moved or resized.
        /// </summary>
        private void OnFinishedAnimation()
        {
            this.RemoveCoverScreen();
            this.SetInputRegionForMouseControl();
            // In mouse setting mode the indicator restarts its wait timer after every finished
            // motion.
            if (this.IsMouseSettingMode())
            {
                this.indicatorView.StartWaitTimer();
            }
        }

        /// <summary>
        /// Runs on the UI loop after the constructor returns; it subscribes to the animation
        /// created in InitLayout, so that animation must already exist, and quick setting move keys
        /// go straight to MoveScreen.
        /// </summary>
        private void InitQuickSettingView()
        {
            this.quickSettingView = QuickSettingView.Instance;
            this.quickSettingView.OnQuickSettingKeyEvent += this.ControlVirtualScreen;
            this.quickSettingView.OnMoveScreenKeyEvent += this.virtualScreenAnimation.MoveScreen;
        }

        /// <summary>
        /// Turns on debug mode at runtime: the full key grab is swapped for the entry key alone,
        /// debug text is shown and done mode is forced; DEFINE.DebugMode also enables the
        /// ratio-based output types and channel-key scaling.
        /// </summary>
        public void StartDebugMode()
        {
            DEFINE.DebugMode = true;
            this.EnableEntryKey = true;
            // Ungrab first, then grab only the entry key, leaving the same grab state that done
            // mode keeps when the entry key is enabled.
            TVWindow.UnGrabKeyList(Window.Instance, this.GetGrabKeyList());
            TVWindow.GrabKeyList(Window.Instance, this.GetEntryKeyList());
            this.indicatorView.ShowDebugText();
            this.indicatorView.Update();
            this.EnterDoneMode();
        }

        private void InitFeatures()
        {
            if (DEFINE.DebugMode)
            {
                this.EnableEntryKey = true;
            }

            LOG.E($"Set SOLUTION_SCALING as {DEFINE.SolutionScaling}");
            // Forces SolutionScaling on when the system reports the FMS_IS_ARK_MODEL custom flag;
            // the log before and after shows the value in both states.
            var isArkModel = Config.system_info.GetCustomBoolean(DEFINE.FMS_IS_ARK_MODEL);
            if (isArkModel)
            {
                DEFINE.SolutionScaling = true;
            }
            LOG.E($"Set SOLUTION_SCALING as {DEFINE.SolutionScaling}");

            // Publishes done as the initial running state and clears the cold boot flag before any
            // mode change.
            VconfControl.SetRunningState(RunningState.done);

            Utils.SetVconfBool(VconfKeys.IS_COLD_BOOT_STATE, false);
        }

        private void InitLayout()
        {
            // PIG viewer mode fixes landscape output before the components are created, so their
            // sizes follow the landscape view info.
            if (SystemConfig.IsPIGTvViewerMode())
            {
                LOG.E("Start PIG mode");
                this.screenViewModel.SetScreenOutputType(ScreenOutputType.Landscape);
            }

            this.InitVirtualScreenComponent();

            this.InitVirtualScreenAnimation();

            this.CreateCoverScreen();
        }

        public void SetLaunchCaller(string caller)
        {
            this.launchCaller = caller;
        }

        private void CreateCoverScreen()
        {
            // Starts transparent at the origin, 240 by 240 units, and stays invisible until
            // ShowCoverScreen turns it black and raises it.
            this.coverScreen = new Layout()
            {
                UnitPosition = new UnitPosition(0, 0),
                UnitSize = new UnitSize(240, 240),
                BackgroundColor = Color.Transparent,
            };

            this.rootLayout.Add(this.coverScreen);
        }

        /// <summary>
        /// Hides the outline and indicator and lays black over everything; only OnFinishedAnimation
        /// clears it, so the cover stays up until an animation completes.
        /// </summary>
        public void ShowCoverScreen()
        {
            this.virtualScreenAnimation.HideOutline();
            this.indicatorView.HideIndicator();
            this.coverScreen.RaiseToTop();
            this.coverScreen.BackgroundColor = Color.Black;
        }

        private void RemoveCoverScreen()
        {
            this.coverScreen.LowerToBottom();
            this.coverScreen.BackgroundColor = Color.Transparent;
        }

        private void InitEvents()
        {
            Window.Instance.KeyEvent += this.OnKeyEvent;
            // The window starts without accepting focus; EnterEditMode turns focus on and
            // EnterDoneMode turns it off again.
            Window.Instance.SetAcceptFocus(false);
            // The app starts in done mode, so the full grab list is released and at most the entry
            // key is grabbed.
            TVWindow.UnGrabKeyList(Window.Instance, this.GetGrabKeyList());
            if (this.EnableEntryKey)
            {
                TVWindow.GrabKeyList(Window.Instance, this.GetEntryKeyList());
            }

            // mainVSComponent already exists at this point, so the first input region can be
            // computed from it.
            this.SetInputRegionForMouseControl();

            // Resize notices for the MAIN virtual screen, for windows of every depth, arrive in
            // WindowResizeCallback.
            VirtualScreenLinker.Instance().SetVirtualScreenWindowResizeCallback(this.WindowResizeCallback, IntPtr.Zero);
            VirtualScreenLinker.Instance().EnableFluxResizeNotifyPolicy(VirtualScreenId.MAIN, TargetWindowDepth.ALL);
        }

        /// <summary>
        /// Makes the whole window take input, then in done mode cuts out the main component's
        /// rectangle, turning units into pixels by multiplying by 8; for example position (30, 20)
        /// and size (120, 68) units exclude the pixel rectangle (240, 160, 960, 544).
        /// </summary>
        private void SetInputRegionForMouseControl(bool fullscreen = false)
        {
            var view = this.mainVSComponent;
            var exWidth = Window.Instance.WindowSize.Width;
            var exHeight = Window.Instance.WindowSize.Height;

            var includedRect = new Rectangle(0, 0, exWidth, exHeight);
            var sizeInPixelX = view.UnitPositionX * 8;
            var sizeInPixelY = view.UnitPositionY * 8;
            var sizeInPixelWidth = view.UnitSizeWidth * 8;
            var sizeInPixelHeight = view.UnitSizeHeight * 8;
            var excludedRect = new Rectangle(sizeInPixelX, sizeInPixelY, sizeInPixelWidth, sizeInPixelHeight);
            // With fullscreen set the excluded area is the whole window, so in done mode no part
            // of the window keeps input.
            if (fullscreen)
            {
                excludedRect = includedRect;
            }

            LOG.E($"include rect : {includedRect.X}, {includedRect.Y}, {includedRect.Width}, {includedRect.Height}");
            LOG.E($"exclude rect : {excludedRect.X}, {excludedRect.Y}, {excludedRect.Width}, {excludedRect.Height}");

            Window.Instance.IncludeInputRegion(includedRect);
            // Outside done mode nothing is excluded, so the window keeps all input for editing
            // with keys or the mouse.
            if (this.IsDoneMode())
            {
                Window.Instance.ExcludeInputRegion(excludedRect);
            }
        }

        /// <summary>
        /// Native resize notice; only MAIN screen events with positive sizes for the current top
        /// app change the output type.
        /// </summary>
        private void WindowResizeCallback(int virtualScreenId, int pid, int windowId, int width, int height, IntPtr data)
        {
            if (virtualScreenId == VirtualScreenId.MAIN)
            {
                var appId = Utils.GetAppIdByProcessId(pid);
                LOG.E($"[ScreenCallback] virtualScreenId: {virtualScreenId}, pid: {pid}, windowId: {windowId}, width: {width}, height: {height}, appId: {appId}");

                if (width <= 0 || height <= 0)
                {
                    LOG.E($"[SKIP] Wrong width and height");
                    return;
                }

                // Skipping apps that are not on top keeps a background client's resize from
                // switching the layout.
                if (this.screenViewModel.GetTopAppId() != appId)
                {
                    LOG.E($"[SKIP] " + appId + " is not topapp(" + this.screenViewModel.GetTopAppId() + ")");
                    return;
                }

                var type = this.GetScreenOutputType(appId, width, height);

                this.UpdateScreenOutput(type);
            }
        }

        /// <summary>
        /// Picks the output type from the window size: taller than wide gives Portrait, then the
        /// 3:1 check runs before the 2:1 check because any size passing the first would also pass
        /// the second; 1920x1080 fails both and gives Landscape.
        /// </summary>
        private ScreenOutputType GetScreenOutputType(string appId, int width, int height)
        {
            ScreenOutputType type;
            if (height > width)
            {
                type = ScreenOutputType.Portrait;
            }
            else if (this.IsLandscape329Case(appId, width, height))
            {
                type = ScreenOutputType.Landscape_329;
            }
            else if (this.IsLandscape219Case(appId, width, height))
            {
                type = ScreenOutputType.Landscape_219;
            }
            else
            {
                type = ScreenOutputType.Landscape;
            }

            LOG.E($"OutputType: {type}, appId: {appId}, width: {width}, height: {height}");
            return type;
        }

        /// <summary>
        /// Only in debug mode and only for the TV viewer app; width / height is integer division,
        /// so 3840x1080 gives 3 and qualifies while 3800x1280 gives 2 and does not.
        /// </summary>
        private bool IsLandscape329Case(string appId, int width, int height)
        {
            if (!DEFINE.DebugMode)
            {
                return false;
            }

            if (appId == AppId.TV_VIEWER && (width / height) >= 3)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same gate as the 3:1 check; 2560x1080 gives 2 and qualifies, while 1920x1080 gives 1 and
        /// stays plain Landscape.
        /// </summary>
        private bool IsLandscape219Case(string appId, int width, int height)
        {
            if (!DEFINE.DebugMode)
            {
                return false;
            }

            if (appId == AppId.TV_VIEWER && (width / height) >= 2)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Attaches all four controller handlers before RegisterCallback is called, then enables
        /// the DEFAULT virtual screen whose geometry CreateDefaultVSComponent already sent.
        /// </summary>
        private void InitVirtualScreenController()
        {
            LOG.E("InitVirtualScreenController");
            this.virtualScreenController.OnVirtualScreenConflict += this.OnVirtualScreenConflict;
            this.virtualScreenController.OnVirtualScreenClientList += this.OnVirtualScreenClientList;
            this.virtualScreenController.OnVirtualScreenShowDelay += this.OnVirtualScreenShowDelay;
            this.virtualScreenController.OnVirtualScreenListChanged += this.OnVirtualScreenListChanged;
            this.virtualScreenController.RegisterCallback();

            VirtualScreenLinker.Instance().EnableVirtualScreen(VirtualScreenId.DEFAULT);
        }

        /// <summary>
        /// Re-runs the animation's screen update only while the view model reports portrait; in
        /// landscape the call does nothing.
        /// </summary>
        public void UpdatePortraitScreen()
        {
            if (this.screenViewModel.IsPortrait())
            {
                this.virtualScreenAnimation.UpdateScreen();
            }
        }

        /// <summary>
        /// Only mouse wheels count: a Z of -1 scales up and 1 scales down, other Z values change
        /// nothing but still restart the edit timer, while other wheel types return before the
        /// restart.
        /// </summary>
        private void OnWheelEvent(object sender, Window.WheelEventArgs e)
        {
            LOG.E("Window Wheel " + e.Wheel.Z);

            if (e.Wheel.Type != Wheel.WheelType.MouseWheel)
            {
                return;
            }

            switch (e.Wheel.Z)
            {
                case -1:
                    this.virtualScreenAnimation.UpScale();
                    this.indicatorView.OnWheelEvent(true);
                    break;
                case 1:
                    this.virtualScreenAnimation.DownScale();
                    this.indicatorView.OnWheelEvent(false);
                    break;
            }

            ScreenEditTimer.Instance.StartEditTimer();
        }

        /// <summary>
        /// Creation order: background, DEFAULT geometry, main, foreground, then the UI geometry
        /// with this window assigned to UI, and AOV last; the animation and input region code that
        /// follows needs these components to exist.
        /// </summary>
        private void InitVirtualScreenComponent()
        {
            this.CreateBackgroundVSComponent();
            this.CreateDefaultVSComponent();
            this.CreateMainVSComponent();
            this.CreateForegroundVSComponent();

            this.SetVirtualScreenGeometry(this.VirtualStateName, VirtualScreenId.UI);
            VirtualScreenLinker.Instance().AssignWindowToVirtualScreen(TVWindow.GetResourceID(Window.Instance), VirtualScreenId.UI);

            this.CreateAovVSComponent();
        }

        private void CreateAovVSComponent()
        {
            // Spans the max screen size, transparent and without inner line; UpdateVSComponentSize
            // later resizes it when the max size changes.
            this.aovVSComponent = new VirtualScreenComponent("C_VirtualScreenComponent_01", VirtualScreenId.AOV, this.VirtualStateName, true)
            {
                UnitPosition = new UnitPosition(0, 0),
                UnitSize = this.screenViewModel.GetMaxScreenSize(),
                BackgroundColor = Color.Transparent,
                Name = "aovAppVSComponent",
                InnerLineVisible = false
            };
            // ExceptFrame policies are set after the initializer, on the component's LayoutParam,
            // and the same pair is applied to every component.
            this.aovVSComponent.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ExceptFrame;
            this.aovVSComponent.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ExceptFrame;
            this.rootLayout.Add(this.aovVSComponent);
        }

        private void CreateBackgroundVSComponent()
        {
            // Same shape as the AOV component but bound to the BACKGROUND id;
            // EnableBackgroundColor and HideDefaultVSRect act on this screen id.
            this.backgroundVSComponent = new VirtualScreenComponent("C_VirtualScreenComponent_01", VirtualScreenId.BACKGROUND, this.VirtualStateName, true)
            {
                UnitPosition = new UnitPosition(0, 0),
                UnitSize = this.screenViewModel.GetMaxScreenSize(),
                BackgroundColor = Color.Transparent,
                Name = "ambientAppVSComponent",
                InnerLineVisible = false
            };
            this.backgroundVSComponent.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ExceptFrame;
            this.backgroundVSComponent.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ExceptFrame;
            this.rootLayout.Add(this.backgroundVSComponent);
        }

        private void CreateForegroundVSComponent()
        {
            // Same shape again for FOREGROUND; ShowDimLayerFullscreen paints this screen id black
            // and SetForeGroundOrBackGroundApp focuses it.
            this.foregroundVSComponent = new VirtualScreenComponent("C_VirtualScreenComponent_01", VirtualScreenId.FOREGROUND, this.VirtualStateName, true)
            {
                UnitPosition = new UnitPosition(0, 0),
                UnitSize = this.screenViewModel.GetMaxScreenSize(),
                BackgroundColor = Color.Transparent,
                Name = "partialAppVSComponent",
                InnerLineVisible = false
            };
            this.foregroundVSComponent.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ExceptFrame;
            this.foregroundVSComponent.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ExceptFrame;
            this.rootLayout.Add(this.foregroundVSComponent);
        }

        /// <summary>
        /// The only component sized and placed from ScreenViewInfo and drawn with a 4-wide inner
        /// line; every drag, input region and hit test in this class works on it.
        /// </summary>
        private void CreateMainVSComponent()
        {
            var width = this.screenViewModel.ScreenViewInfo.width;
            var height = this.screenViewModel.ScreenViewInfo.height;

            this.mainVSComponent = new VirtualScreenComponent("C_VirtualScreenComponent_01", VirtualScreenId.MAIN, this.VirtualStateName, true)
            {
                UnitSize = new UnitSize(width, height),
                BackgroundColor = Color.Transparent,
                InnerLineVisible = true,
                InnerLineColorChip = "CC_Point2100",
                InnerLineWidth = 4,
                Name = "mainVSComponent",
            };
            // Position is set after the initializer, from the same view info as the size, and then
            // logged by OnChangedMainVSComponent.
            this.mainVSComponent.UnitPosition = new UnitPosition(this.screenViewModel.ScreenViewInfo.x, this.screenViewModel.ScreenViewInfo.y);
            this.mainVSComponent.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ExceptFrame;
            this.mainVSComponent.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ExceptFrame;
            this.rootLayout.Add(this.mainVSComponent);

            this.OnChangedMainVSComponent();
        }

        /// <summary>
        /// Builds the DEFAULT geometry in pixels by multiplying view info units by
        /// DEFINE.PIXEL_UNIT; in landscape the default view info replaces the current one, while in
        /// portrait the current ScreenViewInfo stays.
        /// </summary>
        private void CreateDefaultVSComponent()
        {
            var width = this.screenViewModel.ScreenViewInfo.width;
            var height = this.screenViewModel.ScreenViewInfo.height;

            this.defaultVSRect = new VirtualScreenRect()
            {
                x = this.screenViewModel.ScreenViewInfo.x * DEFINE.PIXEL_UNIT,
                y = this.screenViewModel.ScreenViewInfo.y * DEFINE.PIXEL_UNIT,
                width = width * DEFINE.PIXEL_UNIT,
                height = height * DEFINE.PIXEL_UNIT,
            };

            if (!this.screenViewModel.IsPortrait())
            {
                var viewInfo = this.screenViewModel.GetDefaultViewInfo();
                this.defaultVSRect.x = viewInfo.x * DEFINE.PIXEL_UNIT;
                this.defaultVSRect.y = viewInfo.y * DEFINE.PIXEL_UNIT;
                this.defaultVSRect.width = viewInfo.width * DEFINE.PIXEL_UNIT;
                this.defaultVSRect.height = viewInfo.height * DEFINE.PIXEL_UNIT;
            }

            // The struct is marshalled into unmanaged memory for the native call and freed as soon
            // as the call returns, so the buffer exists only for that call.
            var size = Marshal.SizeOf(typeof(VirtualScreenRect));
            var ptr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(this.defaultVSRect, ptr, false);
            VirtualScreenLinker.Instance().SetVirtualScreenGeometry(this.VirtualStateName, VirtualScreenId.DEFAULT, ptr);
            Marshal.FreeHGlobal(ptr);
            ptr = IntPtr.Zero;
            // Asks the native side to apply the geometry registered under the FLUX state name.
            VirtualScreenLinker.Instance().RequestVirtualScreenStateChange(this.VirtualStateName);
            LOG.E($"DefaultVSComponent: x = {this.defaultVSRect.x}, y = {this.defaultVSRect.y}, width = {this.defaultVSRect.width}, height = {this.defaultVSRect.height}");
        }

        /// <summary>
        /// Secondary-button input is ignored. Down picks ReadyDrag when it lands inside the main
        /// component below max scale, else TouchDown; Motion turns ReadyDrag into DraggingScreen
        /// and TouchDown into None; Up on TouchDown or ReadyDrag, a press without movement, leaves
        /// mouse mode, Up after dragging commits the move, and the status then returns to None.
        /// </summary>
        private void OnTouchEvent(object source, Window.TouchEventArgs e)
        {
            if (e.Touch.GetMouseButton(0) == MouseButton.Secondary)
            {
                return;
            }

            var touchState = e.Touch.GetState(0);
            var touchX = e.Touch.GetScreenPosition(0).X;
            var touchY = e.Touch.GetScreenPosition(0).Y;

            switch (touchState)
            {
                case PointStateType.Down:
                    // A press during a scaling motion is dropped without touching mouseStatus.
                    if (this.virtualScreenAnimation.IsMotionInProgress)
                    {
                        LOG.E("[SKIP] Scaling motion in progress");
                        return;
                    }

                    // At max scale the screen is not draggable, so even a press inside it is
                    // treated as TouchDown.
                    if (this.IsComponentClicked(touchX, touchY) && !this.screenViewModel.IsCurrentMaxScale())
                    {
                        LOG.E("Ready to drag mouse");
                        this.mouseStatus = MouseStatus.ReadyDrag;
                        this.pivotPoint = new Position(touchX, touchY);
                    }
                    else
                    {
                        LOG.E("touch down mouse");
                        this.mouseStatus = MouseStatus.TouchDown;
                    }

                    break;
                case PointStateType.Motion:
                    this.SetMouseDraggingStatus();
                    if (this.mouseStatus == MouseStatus.DraggingScreen)
                    {
                        this.OnMouseDrag(touchX, touchY);
                    }

                    // Any motion, dragging or not, restarts the edit timer.
                    ScreenEditTimer.Instance.StartEditTimer();
                    break;
                case PointStateType.Up:
                    switch (this.mouseStatus)
                    {
                        case MouseStatus.TouchDown:
                        case MouseStatus.ReadyDrag:
                            LOG.E("Finish mouse mode");
                            this.EnterDoneMode();
                            break;
                        case MouseStatus.DraggingScreen:
                            LOG.E("Finish mouse dragging");
                            this.OnDragFinished(touchX, touchY);
                            break;
                        case MouseStatus.None:
                        default:
                            LOG.E("Finish mouse touch");
                            break;
                    }

                    this.mouseStatus = MouseStatus.None;
                    break;
            }

            return;
        }

        private void SetMouseDraggingStatus()
        {
            if (this.mouseStatus == MouseStatus.ReadyDrag)
            {
                LOG.E("Start dragging mouse");
                this.mouseStatus = MouseStatus.DraggingScreen;
                this.indicatorView.SetIsDragging(true);
            }
            else if (this.mouseStatus == MouseStatus.TouchDown)
            {
                LOG.E("Set mouse status to none");
                this.mouseStatus = MouseStatus.None;
            }
        }

        /// <summary>
        /// Hit test in units with inclusive edges: touches are divided by 8 and truncated, so a
        /// component at X 30 with width 120 accepts x 1200 (unit 150) and rejects x 1208 (unit
        /// 151).
        /// </summary>
        private bool IsComponentClicked(float touchX, float touchY)
        {
            int unitX = (int)(touchX / 8f);
            int unitY = (int)(touchY / 8f);

            if (this.mainVSComponent.UnitPositionX > unitX)
            {
                return false;
            }

            if (this.mainVSComponent.UnitPositionX + this.mainVSComponent.UnitSizeWidth < unitX)
            {
                return false;
            }

            if (this.mainVSComponent.UnitPositionY > unitY)
            {
                return false;
            }

            if (this.mainVSComponent.UnitPositionY + this.mainVSComponent.UnitSizeHeight < unitY)
            {
                return false;
            }

            return true;
        }

        private void OnDragFinished(float touchX, float touchY)
        {
            // Adds the last offset since the pivot to the live pixel position and truncates to
            // units, e.g. PositionX 260, touch 530, pivot 520 gives 270 / 8, which is unit 33.
            var toUnitX = (int)((this.mainVSComponent.PositionX + touchX - this.pivotPoint.X) / 8f);
            var toUnitY = (int)((this.mainVSComponent.PositionY + touchY - this.pivotPoint.Y) / 8f);
            this.mainVSComponent.UnitPosition = new UnitPosition(toUnitX, toUnitY);
            // Sync off ends the live native move started in OnMouseDrag; the position is read back
            // after the animation's check, so any adjustment that check makes is what the view
            // model saves.
            VirtualScreenLinker.Instance().SetVirtualScreenMoveResizeSyncOff(VirtualScreenId.MAIN);

            this.virtualScreenAnimation.CheckPositionInScreen();
            this.screenViewModel.SetViewPosition(this.mainVSComponent.UnitPosition.X, this.mainVSComponent.UnitPosition.Y);
            this.UpdateIndicator(Direction.None, true);
            this.indicatorView.OnDragFinished();
        }

        private void OnMouseDrag(float touchX, float touchY)
        {
            // Moves by the offset since the pivot, e.g. PositionX 240 with pivot 500 and touch 520
            // gives toX 260.
            var toX = this.mainVSComponent.PositionX + touchX - this.pivotPoint.X;
            var toY = this.mainVSComponent.PositionY + touchY - this.pivotPoint.Y;

            this.CheckPositionInScreen(ref toX, ref toY);
            // The native side follows the drag live with the clamped pixel position and the size
            // in pixels, units times 8.
            VirtualScreenLinker.Instance().SetVirtualScreenMoveResizeSyncOn(VirtualScreenId.MAIN, (int)toX, (int)toY, this.mainVSComponent.UnitSizeWidth * 8, this.mainVSComponent.UnitSizeHeight * 8);
            this.mainVSComponent.PositionX = toX;
            this.mainVSComponent.PositionY = toY;
            this.indicatorView.OnMouseDrag(toX, toY);

            // Update pivot
            this.pivotPoint = new Position(touchX, touchY);
        }

        /// <summary>
        /// Clamps a pixel position so the main component fits the max screen size; the right and
        /// bottom checks run last and win, so a view wider than the screen ends at a negative X.
        /// With screen 1920 and view 800, toX 1500 becomes 1120.
        /// </summary>
        private void CheckPositionInScreen(ref float toX, ref float toY)
        {
            var screenWidth = this.screenViewModel.GetMaxPixelWidth();
            var screenHeight = this.screenViewModel.GetMaxPixelHeight();

            var viewWidth = this.mainVSComponent.UnitSizeWidth * 8;
            var viewHeight = this.mainVSComponent.UnitSizeHeight * 8;

            if (toX < 0)
            {
                toX = 0;
            }

            if (toY < 0)
            {
                toY = 0;
            }

            if (viewWidth + toX > screenWidth)
            {
                toX = screenWidth - viewWidth;
            }

            if (viewHeight + toY > screenHeight)
            {
                toY = screenHeight - viewHeight;
            }
        }

        private UnitPosition GetCenterPosition(View.TouchEventArgs e)
        {
            var touchX = e.Touch.GetScreenPosition(0).X;
            var touchY = e.Touch.GetScreenPosition(0).Y;

            var viewInfo = this.screenViewModel.ScreenViewInfo;

            var toUnitX = (int)((touchX / 8f) - (viewInfo.width / 2f));
            var toUnitY = (int)((touchY / 8f) - (viewInfo.height / 2f));

            return new UnitPosition(toUnitX, toUnitY);
        }

        /// <summary>
        /// Sends a full-screen rectangle at (0, 0) with the max pixel size for the given screen id
        /// under StateName, using the same allocate, marshal and free sequence as the DEFAULT
        /// geometry.
        /// </summary>
        private void SetVirtualScreenGeometry(string StateName, int virtualScreenId)
        {
            VirtualScreenRect virtualScreenRect = new VirtualScreenRect()
            {
                x = 0,
                y = 0,
                width = this.screenViewModel.GetMaxPixelWidth(),
                height = this.screenViewModel.GetMaxPixelHeight(),
            };

            var size = Marshal.SizeOf(typeof(VirtualScreenRect));
            var ptr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(virtualScreenRect, ptr, false);
            VirtualScreenLinker.Instance().SetVirtualScreenGeometry(StateName, virtualScreenId, ptr);
            Marshal.FreeHGlobal(ptr);
            ptr = IntPtr.Zero;
        }

        /// <summary>
        /// Holds only the entry key, grabbed with TopmostPosition in done mode when the entry key
        /// is enabled.
        /// </summary>
        private List<KeyValuePair<string, TVKeyGrabModes>> GetEntryKeyList()
        {
            List<KeyValuePair<string, TVKeyGrabModes>> keyList = new List<KeyValuePair<string, TVKeyGrabModes>>();
            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>(this.EntryKey, TVKeyGrabModes.TopmostPosition));

            return keyList;
        }

        /// <summary>
        /// Keys grabbed in edit, quick setting and mouse setting modes: arrows, Return, channel
        /// keys and several remote keys with TopmostPosition, XF86More with Shared, plus the entry
        /// key when enabled; done mode ungrabs this same list, so a key added here is released on
        /// leaving those modes.
        /// </summary>
        private List<KeyValuePair<string, TVKeyGrabModes>> GetGrabKeyList()
        {
            List<KeyValuePair<string, TVKeyGrabModes>> keyList = new List<KeyValuePair<string, TVKeyGrabModes>>();

            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>("Left", TVKeyGrabModes.TopmostPosition));
            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>("Right", TVKeyGrabModes.TopmostPosition));
            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>("Up", TVKeyGrabModes.TopmostPosition));
            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>("Down", TVKeyGrabModes.TopmostPosition));

            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>("Return", TVKeyGrabModes.TopmostPosition));
            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>("XF86RaiseChannel", TVKeyGrabModes.TopmostPosition));
            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>("XF86LowerChannel", TVKeyGrabModes.TopmostPosition));
            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>("XF86MultiView", TVKeyGrabModes.TopmostPosition));
            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>("XF86Home", TVKeyGrabModes.TopmostPosition));
            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>("XF86ChannelList", TVKeyGrabModes.TopmostPosition));
            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>("XF86SysMenu", TVKeyGrabModes.TopmostPosition));
            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>("XF86Back", TVKeyGrabModes.TopmostPosition));
            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>("XF86More", TVKeyGrabModes.Shared));

            if (this.EnableEntryKey)
            {
                keyList.Add(new KeyValuePair<string, TVKeyGrabModes>(this.EntryKey, TVKeyGrabModes.TopmostPosition));
            }

            return keyList;
        }

        private void OnKeyEvent(object sender, Window.KeyEventArgs e)
        {
            // Only key presses are handled; releases return at once.
            if (e.Key.State != Key.StateType.Down)
            {
                return;
            }

            LOG.E($"Key: name[{e.Key.KeyPressedName}] DeviceName[{e.Key.DeviceName}]");

            // In quick setting mode every key goes to the quick setting view and nothing below
            // runs.
            if (this.IsQuickSettingMode())
            {
                this.quickSettingView?.OnKeyEvent(sender, e);
                return;
            }

            // In mouse setting mode any key press just returns to done mode.
            if (this.IsMouseSettingMode())
            {
                this.EnterDoneMode();
                this.indicatorView.Update();
                return;
            }

            // Return, or the enabled entry key, toggles edit and done before the cancel and edit
            // checks.
            if (this.IsEntryKey(e))
            {
                this.ToggleMode();
                return;
            }

            // Back in edit mode ends in done mode, so the edit branch below no longer runs for
            // that key.
            if (this.IsCancelKey(e) && this.IsEditMode())
            {
                this.CancelEditingScreen();
                this.EnterDoneMode();
            }

            // Every other key in edit mode restarts the timer and may move or scale the screen.
            if (this.IsEditMode())
            {
                ScreenEditTimer.Instance.StartEditTimer();
                this.MoveAndScaleScreen(e);
            }
        }

        private void CancelEditingScreen()
        {
            if (!this.EnableCancelProcess)
            {
                return;
            }

            this.mainVSComponent.UnitPosition = new UnitPosition(this.oldViewInfo.x, this.oldViewInfo.y);
            this.mainVSComponent.UnitSize = new UnitSize(this.oldViewInfo.width, this.oldViewInfo.height);
            this.OnChangedMainVSComponent();

            this.screenViewModel.SetViewInfo(this.oldViewInfo);
            this.UpdateIndicator(Direction.None, true);
        }

        /// <summary>
        /// Scale checks run before the move check because Left and Right from a wheel count as
        /// scaling; a plain Left or Right falls through to MoveScreen.
        /// </summary>
        private void MoveAndScaleScreen(Window.KeyEventArgs e)
        {
            if (this.IsDownScaleKey(e.Key))
            {
                this.virtualScreenAnimation.DownScale();
            }
            else if (this.IsUpScaleKey(e.Key))
            {
                this.virtualScreenAnimation.UpScale();
            }
            else if (this.IsMoveKey(e.Key))
            {
                this.virtualScreenAnimation.MoveScreen(e.Key.KeyPressedName);
            }
        }

        private bool IsEntryKey(Window.KeyEventArgs e)
        {
            // Return always toggles; the entry key only when EnableEntryKey is true.
            return e.Key.KeyPressedName == "Return" || (this.EnableEntryKey && e.Key.KeyPressedName == this.EntryKey);
        }

        private bool IsCancelKey(Window.KeyEventArgs e)
        {
            if (e.Key.KeyPressedName == "XF86Back")
            {
                return true;
            }

            return false;
        }

        private bool IsDownScaleKey(Key key)
        {
            // Channel down scales down only in debug mode, and Left scales down only when it
            // arrives as a wheel event.
            if (key.KeyPressedName == "XF86LowerChannel" && DEFINE.DebugMode)
            {
                return true;
            }

            if (key.KeyPressedName == "Left" && key.IsWheelEvent())
            {
                return true;
            }

            return false;
        }

        private bool IsUpScaleKey(Key key)
        {
            // Mirror of IsDownScaleKey: channel up in debug mode or Right from a wheel scales up.
            if (key.KeyPressedName == "XF86RaiseChannel" && DEFINE.DebugMode)
            {
                return true;
            }

            if (key.KeyPressedName == "Right" && key.IsWheelEvent())
            {
                return true;
            }

            return false;
        }

        private bool IsMoveKey(Key key)
        {
            switch (key.KeyPressedName)
            {
                case "Left":
                case "Right":
                case "Up":
                case "Down":
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Acts only from Normal scale mode; it records the current top app so
        /// OnVirtualScreenListChanged keeps fullscreen for it, dims the ambient app when installed,
        /// sets the flex move menu flag and animates to the fullscreen scale.
        /// </summary>
        public void SetCustomFullscreenMode()
        {
            if (this.screenViewModel.CurrentScreenScaleMode != ScreenScaleMode.Normal)
            {
                return;
            }

            this.RequestedCustomFullscreenApp = this.screenViewModel.GetTopAppId();
            this.ControlActiveAmbinet(true);
            VconfControl.SetFlexMoveMenu(true);
            this.ChangeCurrentScaleMode(ScreenScaleMode.FullScreen);
        }

        /// <summary>
        /// Acts only when the installed background app is ActiveAmbient; for other background apps
        /// nothing is sent.
        /// </summary>
        private void ControlActiveAmbinet(bool isDim)
        {
            if (this.screenViewModel.GetInstalledBGApp() != BackgroundApps.ActiveAmbient)
            {
                return;
            }

            VconfControl.ControlActiveAmbinet(isDim);
        }

        public void SetNormalMode()
        {
            // The custom fullscreen request is cleared before the early returns, so it is dropped
            // even when the scale stays unchanged.
            this.RequestedCustomFullscreenApp = "";

            if (this.screenViewModel.CurrentScreenScaleMode == ScreenScaleMode.Normal)
            {
                return;
            }

            // Top apps the controller marks as force-fullscreen keep fullscreen.
            if (this.virtualScreenController.IsForceFullscreenApp(this.screenViewModel.GetTopAppId()))
            {
                return;
            }

            this.ControlActiveAmbinet(false);
            VconfControl.SetFlexMoveMenu(false);
            this.ChangeCurrentScaleMode(ScreenScaleMode.Normal);
        }

        public void ChangeCurrentScaleMode(ScreenScaleMode mode)
        {
            // The scale type is read only after the mode is set, so the animation targets the
            // scale for the new mode.
            this.screenViewModel.CurrentScreenScaleMode = mode;
            var scale = this.screenViewModel.GetScreenScaleType();
            LOG.E($"Change Scale to {scale}");
            this.virtualScreenAnimation.SetSizePositionByScale(scale);
            this.indicatorView.Update();
        }

        /// <summary>
        /// SetMode runs first so the indicator and outline show quick setting; the entry key grab
        /// is swapped for the full list, and Wait makes sure InitQuickSettingView has run before
        /// quickSettingView is used.
        /// </summary>
        public void EnterQuickSettingMode()
        {
            LOG.E("Start QuickSetting mode");
            this.SetMode(RunningState.quicksetting);

            if (this.EnableEntryKey)
            {
                TVWindow.UnGrabKeyList(Window.Instance, this.GetEntryKeyList());
            }

            TVWindow.GrabKeyList(Window.Instance, this.GetGrabKeyList());

            this.quickSettingTask.Wait();
            this.quickSettingView.EnterQuickSettingView(false);
            ScreenEditTimer.Instance.StartEditTimer();
        }

        /// <summary>
        /// Like quick setting, but the view opens with true and touch and wheel handling is turned
        /// on; the input region is recomputed after SetMode, when the mode is no longer done, so
        /// nothing is excluded and the whole window takes mouse input.
        /// </summary>
        public void EnterMouseSettingMode()
        {
            LOG.E("Start MouseSetting mode");
            this.SetMode(RunningState.mousesetting);

            if (this.EnableEntryKey)
            {
                TVWindow.UnGrabKeyList(Window.Instance, this.GetEntryKeyList());
            }

            TVWindow.GrabKeyList(Window.Instance, this.GetGrabKeyList());

            this.EnableMouseEvent();

            this.quickSettingTask.Wait();
            this.quickSettingView.EnterQuickSettingView(true);
            ScreenEditTimer.Instance.StartEditTimer();
            this.indicatorView.UpdateText();
            this.indicatorView.Update();
            this.SetInputRegionForMouseControl();
        }

        private void EnableMouseEvent()
        {
            // With all four components insensitive, touches are handled by the window-level
            // handlers rather than by the component views.
            this.aovVSComponent.Sensitive = false;
            this.foregroundVSComponent.Sensitive = false;
            this.mainVSComponent.Sensitive = false;
            this.backgroundVSComponent.Sensitive = false;

            Window.Instance.TouchEvent += this.OnTouchEvent;
            Window.Instance.WheelEvent += this.OnWheelEvent;
        }

        private void DisableMouseEvent()
        {
            // Called from EnterDoneMode only while still in mouse setting mode; the components'
            // Sensitive flags stay false.
            Window.Instance.TouchEvent -= this.OnTouchEvent;
            Window.Instance.WheelEvent -= this.OnWheelEvent;
        }

        public void EnterExitMode()
        {
            LOG.E("Exit app by appcontrol");
            // Clears the running state string before disabling virtual screens and exiting.
            Utils.SetVconfString(VconfKeys.RUNNING_STATE, "");
            this.ExitApp();
        }

        public void EnterDoneMode()
        {
            // The edit timer stops even when already in done mode.
            ScreenEditTimer.Instance.StopEditTimer();
            LOG.E("start");

            if (this.IsDoneMode())
            {
                return;
            }

            // Checked before SetMode changes the mode; after that IsMouseSettingMode would be
            // false and the touch and wheel handlers would stay attached.
            if (this.IsMouseSettingMode())
            {
                this.DisableMouseEvent();
            }

            this.virtualScreenAnimation.SetBounceBack(false);
            this.quickSettingView?.ExitQuickSetting();
            // The edited view info is saved and the main screen's dim removed before the mode
            // switches.
            this.screenViewModel.SaveCurrentViewInfo();
            this.HideDimLayerMainVS();
            // Captured before SetMode so SendKPI can report which mode was left.
            var oldMode = this.screenViewModel.CurrentMode;
            this.SetMode(RunningState.done);
            this.UpdateVirtualScreenFocus();
            Window.Instance.SetAcceptFocus(false);

            TVWindow.UnGrabKeyList(Window.Instance, this.GetGrabKeyList());
            if (this.EnableEntryKey)
            {
                TVWindow.GrabKeyList(Window.Instance, this.GetEntryKeyList());
            }

            // Runs after SetMode, so IsDoneMode is true and the main screen's rectangle is cut out
            // of the input region.
            this.SetInputRegionForMouseControl();
            this.SendKPI(oldMode);

            // With solution scaling, done mode shows the quick setting buttons that EnterEditMode
            // hides.
            if (DEFINE.SolutionScaling)
            {
                QuickSettingView.Instance?.ShowButtons();
            }
        }

        /// <summary>
        /// Reports view info and the top app only when leaving edit or quick setting; leaving mouse
        /// setting sends nothing.
        /// </summary>
        private void SendKPI(RunningState oldMode)
        {
            if (oldMode == RunningState.edit)
            {
                KPIUtil.SendKPIValues("ark dial menu", this.screenViewModel.ScreenViewInfo, this.screenViewModel.GetTopAppId());
            }
            else if (oldMode == RunningState.quicksetting)
            {
                KPIUtil.SendKPIValues("quick settings", this.screenViewModel.ScreenViewInfo, this.screenViewModel.GetTopAppId());
            }
        }

        public void EnterEditMode()
        {
            LOG.E("start");
            // The ambient undim runs before the already-edit check, so it happens on every call.
            this.ControlActiveAmbinet(false);

            if (this.IsEditMode())
            {
                return;
            }

            // In a fixed scale mode editing is refused and done mode is entered instead.
            if (this.screenViewModel.IsFixedScaleMode())
            {
                this.EnterDoneMode();
                return;
            }

            this.quickSettingView?.ExitQuickSetting();
            // Snapshot for CancelEditingScreen taken before anything in edit mode changes the
            // view.
            this.KeepCurrentViewInfo();
            this.ShowDimLayerMainVS();
            this.SetMode(RunningState.edit);
            // Focus is accepted only while editing; EnterDoneMode turns it off.
            Window.Instance.SetAcceptFocus(true);

            if (this.EnableEntryKey)
            {
                TVWindow.UnGrabKeyList(Window.Instance, this.GetEntryKeyList());
            }

            TVWindow.GrabKeyList(Window.Instance, this.GetGrabKeyList());

            ScreenEditTimer.Instance.StartEditTimer();

            // With solution scaling, the quick setting view is opened and then its buttons and
            // content are hidden during editing.
            if (DEFINE.SolutionScaling)
            {
                QuickSettingView.Instance?.EnterQuickSettingView(false);
                QuickSettingView.Instance?.HideButtons();
                QuickSettingView.Instance?.HideAll();
            }
        }

        private void KeepCurrentViewInfo()
        {
            this.oldViewInfo.SetData(this.screenViewModel.ScreenViewInfo);
        }

        private bool IsQuickSettingMode()
        {
            return this.screenViewModel.CurrentMode == RunningState.quicksetting;
        }

        private bool IsMouseSettingMode()
        {
            return this.screenViewModel.CurrentMode == RunningState.mousesetting;
        }

        private bool IsEditMode()
        {
            return this.screenViewModel.CurrentMode == RunningState.edit;
        }

        private bool IsDoneMode()
        {
            return this.screenViewModel.CurrentMode == RunningState.done;
        }

        private void ShowDimLayerMainVS()
        {
            LOG.E("ShowDimeLayerMainVS");
            // Dims the main screen with a fixed colour at DEFINE.ALPHA_60 while editing;
            // HideDimLayerMainVS in EnterDoneMode removes it.
            VirtualScreenLinker.Instance().EnableVirtualScreenDim(VirtualScreenId.MAIN, 0,
                29, 32, 36, DEFINE.ALPHA_60);
        }

        private void HideDimLayerMainVS()
        {
            LOG.E("HIdeDimeLayerMainVS");
            VirtualScreenLinker.Instance().DisableVirtualScreenDim(VirtualScreenId.MAIN);
        }

        public void EnableBackgroundColor(int r, int g, int b)
        {
            // Fills BACKGROUND with the given colour at alpha 255, fully opaque.
            VirtualScreenLinker.Instance().EnableVirtualScreenDim(VirtualScreenId.BACKGROUND, 0,
                r, g, b, 255);
        }

        public void DisableBackgroundColor()
        {
            VirtualScreenLinker.Instance().DisableVirtualScreenDim(VirtualScreenId.BACKGROUND);
        }

        public void ShowDimLayerFullscreen()
        {
            LOG.E("ShowDimeLayerFullscreen");
            // Black at DEFINE.ALPHA_100 over the FOREGROUND screen; UpdateFullScreenDim picks
            // between this and hiding it.
            VirtualScreenLinker.Instance().EnableVirtualScreenDim(VirtualScreenId.FOREGROUND, 0,
                0, 0, 0, DEFINE.ALPHA_100);
        }

        public void HideDimLayerFullscreen()
        {
            LOG.E("HideDimLayerFullscreen");
            VirtualScreenLinker.Instance().DisableVirtualScreenDim(VirtualScreenId.FOREGROUND);
        }

        /// <summary>
        /// Sets focus on the five screens in a fixed order, background first and AOV last; it runs
        /// from the constructor, in done mode and after rotation or layout updates.
        /// </summary>
        private void UpdateVirtualScreenFocus()
        {
            LOG.E("UpdateVirtualScreenFocus");
            VirtualScreenLinker.Instance().SetVirtualScreenFocus(VirtualScreenId.BACKGROUND);
            VirtualScreenLinker.Instance().SetVirtualScreenFocus(VirtualScreenId.MAIN);
            VirtualScreenLinker.Instance().SetVirtualScreenFocus(VirtualScreenId.FOREGROUND);
            VirtualScreenLinker.Instance().SetVirtualScreenFocus(VirtualScreenId.UI);
            VirtualScreenLinker.Instance().SetVirtualScreenFocus(VirtualScreenId.AOV);
        }

        /// <summary>
        /// Refreshes the indicator at once with no direction, then animates it only in edit mode;
        /// SetMode calls this after changing the mode, so the check sees the new mode.
        /// </summary>
        private void UpdateIndicator()
        {
            this.indicatorView.Update();

            this.indicatorView.UpdateIndicatorWithAnimation(Direction.None, true);

            if (this.IsEditMode())
            {
                this.indicatorView.StartAnimation();
            }
            else
            {
                this.indicatorView.StopAnimation();
            }
        }

        private void UpdateIndicator(Direction direction, bool immediate)
        {
            this.indicatorView.UpdateIndicatorWithAnimation(direction, immediate);
        }

        /// <summary>
        /// Shared entry for quick setting key actions and edit timer ticks; size and move actions
        /// go straight to the animation, mode actions to the Enter*Mode methods, and any other
        /// action is ignored.
        /// </summary>
        public void ControlVirtualScreen(VirtualScreenAction action)
        {
            LOG.E($"Request Action: {action}");
            switch (action)
            {
                case VirtualScreenAction.SIZE_UP:
                    this.virtualScreenAnimation.UpScale();
                    break;
                case VirtualScreenAction.SIZE_DOWN:
                    this.virtualScreenAnimation.DownScale();
                    break;
                case VirtualScreenAction.MOVE_UP:
                    this.virtualScreenAnimation.MoveScreen("Up");
                    break;
                case VirtualScreenAction.MOVE_DOWN:
                    this.virtualScreenAnimation.MoveScreen("Down");
                    break;
                case VirtualScreenAction.MOVE_LEFT:
                    this.virtualScreenAnimation.MoveScreen("Left");
                    break;
                case VirtualScreenAction.MOVE_RIGHT:
                    this.virtualScreenAnimation.MoveScreen("Right");
                    break;
                case VirtualScreenAction.MODE_EDIT:
                    this.EnterEditMode();
                    break;
                case VirtualScreenAction.MODE_DONE:
                    this.EnterDoneMode();
                    break;
                case VirtualScreenAction.MODE_QUICKSETTING:
                    this.EnterQuickSettingMode();
                    break;
            }
        }

        /// <summary>
        /// Logs the main component's unit rectangle after a change; nothing is updated here.
        /// </summary>
        private void OnChangedMainVSComponent()
        {
            var pos = this.mainVSComponent.UnitPosition;
            var size = this.mainVSComponent.UnitSize;

            LOG.E($"Updated mainVSComponent to X: {pos.X}, Y: {pos.Y}, Width: {size.Width}, Height: {size.Height}");
        }

        /// <summary>
        /// Leaves any edit mode first, then refreshes the fullscreen dim, resizes the full-size
        /// components, recentres main, resends the UI geometry and window assignment for the new
        /// max size, and refreshes indicator, outline and focus.
        /// </summary>
        public void OnDisplayRotated()
        {
            LOG.E($"Load : position ({this.screenViewModel.ScreenViewInfo.x}, {this.screenViewModel.ScreenViewInfo.y}) {this.screenViewModel.ScreenViewInfo.scaleType}");
            this.EnterDoneMode();
            this.UpdateFullScreenDim();
            this.UpdateVSComponentSize();
            this.UpdateSizePosition();
            this.VSGeometrySetAndAssign();
            this.UpdateViewAndFocus();
        }

        private bool IsRunningMultiView()
        {
            bool ret = false;
            // Any exception from the query is logged and reported as not running.
            try
            {
                ret = ApplicationManager.IsRunning(AppId.MULTI_SCREEN);
            }
            catch (Exception e)
            {
                LOG.E($"Exception: " + e.Message);
            }

            LOG.E($"{AppId.MULTI_SCREEN} IsRunning: {ret}");
            return ret;
        }

        private void UpdateFullScreenDim()
        {
            // All three must hold for the black foreground layer: portrait output, the TV viewer
            // on top and the multi-screen app running; otherwise it is removed.
            if (this.screenViewModel.IsPortrait() && AppId.TV_VIEWER.Equals(this.screenViewModel.GetTopAppId()) && this.IsRunningMultiView())
            {
                this.ShowDimLayerFullscreen();
            }
            else
            {
                this.HideDimLayerFullscreen();
            }
        }

        /// <summary>
        /// Keeps background, foreground and AOV at the max screen size, which rotation or a layout
        /// update can change.
        /// </summary>
        private void UpdateVSComponentSize()
        {
            this.foregroundVSComponent.UnitSize = this.screenViewModel.GetMaxScreenSize();
            this.backgroundVSComponent.UnitSize = this.screenViewModel.GetMaxScreenSize();
            this.aovVSComponent.UnitSize = this.screenViewModel.GetMaxScreenSize();
        }

        /// <summary>
        /// Same sequence as OnDisplayRotated without the dim and UI geometry steps, ending with an
        /// animation screen update.
        /// </summary>
        public void UpdatedRootLayout()
        {
            LOG.E($"Load : position ({this.screenViewModel.ScreenViewInfo.x}, {this.screenViewModel.ScreenViewInfo.y}) {this.screenViewModel.ScreenViewInfo.scaleType}");
            this.EnterDoneMode();
            this.UpdateVSComponentSize();
            this.UpdateSizePosition();
            this.UpdateViewAndFocus();
            this.virtualScreenAnimation.UpdateScreen();
        }

        private void UpdateSizePosition()
        {
            // Fullscreen with a top app outside AppList.Vertical forces Landscape; portrait TV
            // viewer mode then forces Portrait and wins because it runs second.
            if (this.screenViewModel.CurrentScreenScaleMode == ScreenScaleMode.FullScreen
                && !AppList.Vertical.Contains(this.screenViewModel.GetTopAppId()))
            {
                this.screenViewModel.SetScreenOutputType(ScreenOutputType.Landscape);
            }

            if (SystemConfig.IsPortraitTvViewerMode())
            {
                this.screenViewModel.SetScreenOutputType(ScreenOutputType.Portrait);
            }

            // Centres main on the pivot position and clamps it in units: pivot (120, 68) with size
            // 80x44 gives (80, 46); with pivot X 220 and max width 240, 180 + 80 overflows and X
            // becomes 160.
            UnitPosition pivotPosition = this.screenViewModel.GetPivotPosition();
            UnitSize size = this.screenViewModel.GetViewSizeByType(this.screenViewModel.GetScreenScaleType());

            var oldUnitWidth = size.Width;
            var oldUnitHeight = size.Height;

            var newUnitX = pivotPosition.X - (oldUnitWidth / 2);
            var newUnitY = pivotPosition.Y - (oldUnitHeight / 2);

            var maxScreenUnitWidth = this.screenViewModel.GetMaxUnitWidth();
            var maxScreenUnitHeight = this.screenViewModel.GetMaxUnitHeight();

            if (newUnitX < 0)
            {
                newUnitX = 0;
            }

            if (oldUnitWidth + newUnitX > maxScreenUnitWidth)
            {
                newUnitX = maxScreenUnitWidth - oldUnitWidth;
            }

            if (newUnitY < 0)
            {
                newUnitY = 0;
            }

            if (oldUnitHeight + newUnitY > maxScreenUnitHeight)
            {
                newUnitY = maxScreenUnitHeight - oldUnitHeight;
            }

            this.mainVSComponent.UnitPosition = new UnitPosition(newUnitX, newUnitY);
            this.mainVSComponent.UnitSize = new UnitSize(oldUnitWidth, oldUnitHeight);
            this.OnChangedMainVSComponent();
        }

        /// <summary>
        /// Resends the full-screen UI geometry and reassigns this window to UI, needed after
        /// rotation changes the max pixel size.
        /// </summary>
        private void VSGeometrySetAndAssign()
        {
            this.SetVirtualScreenGeometry(this.VirtualStateName, VirtualScreenId.UI);
            VirtualScreenLinker.Instance().AssignWindowToVirtualScreen(TVWindow.GetResourceID(Window.Instance), VirtualScreenId.UI);
        }

        /// <summary>
        /// Indicator, outline and focus are refreshed together after a size or position reset.
        /// </summary>
        private void UpdateViewAndFocus()
        {
            this.UpdateIndicator();
            this.virtualScreenAnimation.ShowOutline();
            this.UpdateVirtualScreenFocus();
        }

        private void ToggleMode()
        {
            // Only edit and done switch; quick setting and mouse setting keys are handled earlier
            // in OnKeyEvent, and any other mode is left as it is.
            switch (this.screenViewModel.CurrentMode)
            {
                case RunningState.edit:
                    this.EnterDoneMode();
                    break;
                case RunningState.done:
                    this.EnterEditMode();
                    break;
            }
        }

        /// <summary>
        /// Writes the running state to vconf, then the view model, then refreshes the indicator and
        /// outline, which read the mode just set.
        /// </summary>
        private void SetMode(RunningState mode)
        {
            VconfControl.SetRunningState(mode);
            this.screenViewModel.CurrentMode = mode;
            this.UpdateIndicator();
            this.virtualScreenAnimation.SetOutline();
        }

        private void OnVirtualScreenConflict()
        {
            LOG.E("OnVirtualScreenConflict, Disable VirtualScreen and Exit Application");
            // Marks the running state as conflict before exiting, unlike EnterExitMode, which
            // clears it.
            VconfControl.SetRunningState(RunningState.conflict);

            this.ExitApp();
        }

        private void ExitApp()
        {
            // Virtual screens are disabled before the application exits.
            VirtualScreenLinker.Instance().DisableVirtualScreen();
            Tizen.Applications.Application.Current.Exit();
        }

        private void OnVirtualScreenClientList(List<VirtualScreenApplication> clientList)
        {
            // Every client is assigned and shown in the list's original order before the top app
            // search.
            clientList.ForEach(app =>
            {
                // Assign general apps to windows
                this.AssignAndShowAppToVirtualScreen(app);
            });

            // When the OnVirtualScreenListChanged event comes, all the windows are not yet created
            // We must call ShowVirtualScreenClient() for the top app later
            try
            {
                // List<T>.Reverse reverses the caller's list in place, so Find returns the last
                // 24-bit-depth client of the original order; if none matches, topApp is null, and
                // any exception in this block lands in the catch, skipping the indicator and
                // background updates.
                clientList.Reverse();
                VirtualScreenApplication topApp = clientList.Find(app => app.depth == DEFINE.WINDOW_24BIT);
                // vconf gets the new top app id only when SetTopAppId reports true.
                if (this.screenViewModel.SetTopAppId(topApp))
                {
                    Utils.SetVconfString(VconfKeys.VS_TOP_APP_ID, topApp.appId);
                }

                this.UpdateIndicator();
                this.HideDefaultVSRect();
            }
            catch
            {
                LOG.E("No topapp in ClientList");
            }
        }

        private void HideDefaultVSRect()
        {
            if (this.isHideDefaultVSRect)
            {
                return;
            }

            // Makes the background opaque once; on failure the flag stays false and the next
            // client list tries again.
            if (VirtualScreenLinker.Instance().SetOpaqueBackgroundOfVirtualScreen(VirtualScreenId.BACKGROUND, 1))
            {
                LOG.E($"Success SetOpaqueBackgroundOfVirtualScreen");
                this.isHideDefaultVSRect = true;
            }
            else
            {
                LOG.E($"Fail SetOpaqueBackgroundOfVirtualScreen");
            }
        }

        private void OnVirtualScreenShowDelay(VirtualScreenApplication app)
        {
            // Assign general apps to windows
            AssignAppToVirtualScreen(app);

            // Foreground and background list apps are shown at once and never become the top app
            // here.
            if (this.SetForeGroundOrBackGroundApp(app.appId))
            {
                ShowAppToVirtualScreen(app);
                return;
            }

            // Records whether the previous top app matched one specific app id constant, before
            // SetTopAppId replaces it.
            var isTopMigratedNetflix = false;
            if (this.screenViewModel.GetTopAppId() == AppId.NETFLIX)
            {
                isTopMigratedNetflix = true;
            }

            // A new top app forces done mode and defers showing it until its
            // OnVirtualScreenListChanged arrives; any other app is shown now.
            if (this.screenViewModel.SetTopAppId(app))
            {
                this.EnterDoneMode();
                LOG.E("NeedUpdateShowDelayTopApp = true");
                // OnVirtualScreenListChanged shows this app when the matching event comes and
                // clears the flag.
                VirtualScreenController.Instance.NeedUpdateShowDelayTopApp = true;

                // check "Netflix -> app -> Netflix" case
                if (isTopMigratedNetflix && app.appId != AppId.NETFLIX)
                {
                    // Raises the UI screen again if it was lowered for the previous top app.
                    this.UpdateStackVirtualScreenUI(false);
                }
            }
            else
            {
                // Show general app after wait RESOLUTION_TIME
                ShowAppToVirtualScreen(app);
            }
        }

        /// <summary>
        /// Foreground list apps take FOREGROUND focus and force done mode; background list apps are
        /// only reported. Returning true tells the caller to show the app at once.
        /// </summary>
        private bool SetForeGroundOrBackGroundApp(string appId)
        {
            if (AppList.ForeGround.Contains(appId))
            {
                VirtualScreenLinker.Instance().SetVirtualScreenFocus(VirtualScreenId.FOREGROUND);
                this.EnterDoneMode();
                return true;
            }

            if (AppList.BackGround.Contains(appId))
            {
                return true;
            }

            return false;
        }

        private void OnVirtualScreenListChanged(VirtualScreenApplication app, UnitSize size, bool forceFullScreen)
        {
            // In Oobe mode only the fixed portrait layout is applied and nothing else here runs.
            if (this.screenViewModel.CurrentScreenScaleMode == ScreenScaleMode.Oobe)
            {
                this.HandleFixedSizeScreen();
                return;
            }

            // While a delayed top app is pending, events for other apps are dropped; the matching
            // event shows the pending app and clears the flag.
            if (VirtualScreenController.Instance.NeedUpdateShowDelayTopApp)
            {
                // [SKIP] delayed OnVirtualScreenListChange... not for new top
                if (!this.screenViewModel.GetTopAppId().Equals(app.appId))
                {
                    LOG.E("[SKIP] " + app.appId + " is not newly launched topapp(" + this.screenViewModel.GetTopAppId() + ")");
                    return;
                }

                ShowAppToVirtualScreen(app);

                LOG.E("NeedUpdateShowDelayTopApp = false");
                VirtualScreenController.Instance.NeedUpdateShowDelayTopApp = false;
            }

            if (!Utils.GetVconfString(VconfKeys.VS_TOP_APP_ID).Equals(app.appId))
            {
                // To pretend before WindowResizeCallback
                Utils.SetVconfString(VconfKeys.VS_TOP_APP_ID, app.appId);
            }

            // A custom fullscreen request for the current top app overrides the incoming flag.
            if (this.NeedKeepCustomFullscreen())
            {
                forceFullScreen = true;
            }

            var type = this.GetScreenOutputType(app.appId, size.Width, size.Height);

            var updated = false;
            ScreenOutputType oldScreenOutputType = this.screenViewModel.GetScreenOutputType();
            ScreenScaleType oldScaleType = this.screenViewModel.GetScreenScaleType();
            // Counts as a change only when the type read back after SetScreenOutputType differs
            // from the old one, so a set that leaves the type as it was triggers nothing.
            if (type != oldScreenOutputType)
            {
                this.screenViewModel.SetScreenOutputType(type);
                ScreenOutputType newScreenOutputType = this.screenViewModel.GetScreenOutputType();
                if (oldScreenOutputType != newScreenOutputType)
                {
                    LOG.E($"Changed ScreenOutputType: {oldScreenOutputType} -> {newScreenOutputType}");
                    updated = true;
                }
            }

            // Entering fullscreen checks for the unsupported toast against the old scale and frees
            // the whole window's input in done mode; leaving it just returns the mode to Normal.
            if (forceFullScreen != this.screenViewModel.IsCurrentFullScreen())
            {
                LOG.E($"Changed forceFullScreen: {this.screenViewModel.IsCurrentFullScreen()} -> {forceFullScreen}");
                if (forceFullScreen)
                {
                    this.SetFullScreenMode(oldScaleType);
                    this.SetInputRegionForMouseControl(true);
                }
                else
                {
                    this.screenViewModel.CurrentScreenScaleMode = ScreenScaleMode.Normal;
                }

                updated = true;
            }

            // Only a real change restacks the UI screen, updates ambient and flex menu flags and
            // animates to the new scale; otherwise the scale is left untouched.
            if (updated)
            {
                this.UpdateStackVirtualScreenUI(forceFullScreen);
                this.ControlActiveAmbinet(forceFullScreen);
                VconfControl.SetFlexMoveMenu(forceFullScreen);
                var scale = this.screenViewModel.GetScreenScaleType();
                LOG.E($"Change Scale: {oldScaleType} -> {scale}");
                this.virtualScreenAnimation.SetSizePositionByScale(scale);
            }
            else
            {
                LOG.E($"[SKIP] No change : same scale({oldScaleType})");
            }

            // The indicator is refreshed and a pending multi-screen dim is stopped on every event
            // that gets this far.
            this.indicatorView.Update();
            this.RemoveMultiviewWindowDim();
        }

        private void UpdateStackVirtualScreenUI(bool forceFullScreen)
        {
            // if new Scale is portrait, lower must be NOT allowed - it makes background flickering
            if (this.screenViewModel.IsPortrait())
            {
                if (this.isUIVirtualScreenLower)
                {
                    LOG.E($"Raise VirtualScreen({VirtualScreenId.UI})");
                    VirtualScreenLinker.Instance().RaiseVirtualScreen(VirtualScreenId.UI);
                    this.isUIVirtualScreenLower = false;
                }

                return;
            }

            // Lowered only for fullscreen, when not already lowered and while one specific app id
            // constant is on top.
            if (forceFullScreen)
            {
                if (this.isUIVirtualScreenLower)
                {
                    return;
                }

                if (this.screenViewModel.GetTopAppId() != AppId.NETFLIX)
                {
                    return;
                }

                LOG.E($"Lower VirtualScreen({VirtualScreenId.UI}) for {this.screenViewModel.GetTopAppId()}");
                VirtualScreenLinker.Instance().LowerVirtualScreen(VirtualScreenId.UI);
                this.isUIVirtualScreenLower = true;
            }
            else
            {
                // Leaving fullscreen raises the UI screen only if this class lowered it.
                if (!this.isUIVirtualScreenLower)
                {
                    return;
                }

                LOG.E($"Raise VirtualScreen({VirtualScreenId.UI}) for {this.screenViewModel.GetTopAppId()}");
                VirtualScreenLinker.Instance().RaiseVirtualScreen(VirtualScreenId.UI);
                this.isUIVirtualScreenLower = false;
            }
        }

        /// <summary>
        /// Keeps fullscreen while the requested app is still on top; for example a request made
        /// with app A on top holds for A, and once B is on top the request is cleared and stays
        /// cleared even if A returns.
        /// </summary>
        private bool NeedKeepCustomFullscreen()
        {
            if (string.IsNullOrEmpty(this.RequestedCustomFullscreenApp))
            {
                return false;
            }

            if (this.RequestedCustomFullscreenApp == this.screenViewModel.GetTopAppId())
            {
                LOG.E($"Keep customFullscreen (" + this.RequestedCustomFullscreenApp + ")");
                return true;
            }
            else
            {
                LOG.E($"Clear customFullscreen - changed topapp (" + this.RequestedCustomFullscreenApp + " -> " + this.screenViewModel.GetTopAppId() + ")");
                this.RequestedCustomFullscreenApp = "";
                return false;
            }
        }

        private void RemoveMultiviewWindowDim()
        {
            // Stops the multi-screen app's effect once, when that app launched this one, by
            // launching it with the ScreenEffector stop arguments and then forgetting the caller.
            if (AppId.MULTI_SCREEN.Equals(this.launchCaller))
            {
                LOG.E($"Stop ScreenEffector of " + AppId.MULTI_SCREEN);
                Utils.LaunchApp(AppId.MULTI_SCREEN, "ScreenEffector", "stop");
                this.launchCaller = "";
            }
        }

        /// <summary>
        /// Decides whether to toast when fullscreen is entered: a semi-fullscreen screen moved off
        /// its default Y, a previous scale below max, or a scale the mode change itself alters each
        /// trigger it.
        /// </summary>
        private void SetFullScreenMode(ScreenScaleType oldScaleType)
        {
            var needShowToast = false;
            if (oldScaleType == ScreenScaleType.Semi_FullScreen)
            {
                LOG.E($"semiFullscreen current y: {this.mainVSComponent.UnitPositionY} (default: {this.screenViewModel.GetDefaultViewInfo().y})");
                if (this.screenViewModel.GetDefaultViewInfo().y != this.mainVSComponent.UnitPositionY)
                {
                    // The vpa user dragged the screen up / down
                    needShowToast = true;
                }
            }

            if (oldScaleType != this.screenViewModel.GetMaxScaleType())
            {
                // If views are pinched in / out, reset the view scale
                needShowToast = true;
            }

            // The mode is set before the third comparison so GetScreenScaleType returns the
            // fullscreen scale.
            this.screenViewModel.CurrentScreenScaleMode = ScreenScaleMode.FullScreen;
            if (oldScaleType != this.screenViewModel.GetScreenScaleType())
            {
                // If the scrren is automatically changed, reset the screen scale
                needShowToast = true;
            }

            if (needShowToast)
            {
                LOG.E($"Show Unsupported Toast");
                ShowUnsupportedToast();
            }
        }

        private static void ShowUnsupportedToast()
        {
            var text = TextResourcesVisualController.Resources.COM_TV_SID_MULTIVIEW_MIX_CAJAN_FEATURE_NOT_SUPPORTED;
            var flexMove = TextResourcesVisualController.Resources.TV_SID_ARK_CCMAR_FLEX_MOVE_SCREEN;
            // string.Format inserts the flex move screen text into the unsupported-feature text.
            ToastManager.Instance.ShowToast(string.Format(text, flexMove));
        }

        private void HandleFixedSizeScreen()
        {
            // Forces Portrait and animates only when the output type actually changed.
            var oldType = this.screenViewModel.GetScreenOutputType();
            if (ScreenOutputType.Portrait != this.screenViewModel.GetScreenOutputType())
            {
                this.screenViewModel.SetScreenOutputType(ScreenOutputType.Portrait);
            }

            if (oldType != this.screenViewModel.GetScreenOutputType())
            {
                var scale = this.screenViewModel.GetScreenScaleType();
                LOG.E($"Change Scale to {scale}");
                this.virtualScreenAnimation.SetSizePositionByScale(scale);
            }
        }

        public void UpdateScreenOutput(ScreenOutputType type)
        {
            // Same type returns early, so repeated resize notices for one shape cause no
            // animation.
            if (this.screenViewModel.GetScreenOutputType() == type)
            {
                LOG.E($"[SKIP] Same type: {this.screenViewModel.GetScreenOutputType()} -> {type}");
                return;
            }

            LOG.E($"Change Screen Output Type: {this.screenViewModel.GetScreenOutputType()} -> {type}");
            this.screenViewModel.SetScreenOutputType(type);
            // Read after SetScreenOutputType, so it holds the scale type for the new output type.
            ScreenScaleType oldScaletype = this.screenViewModel.GetScreenScaleType();
            this.virtualScreenAnimation.SetSizePositionByScale(oldScaletype);
        }

        private void AssignAndShowAppToVirtualScreen(VirtualScreenApplication app)
        {
            // Assignment to a screen comes before showing the client.
            AssignAppToVirtualScreen(app);
            ShowAppToVirtualScreen(app);
        }

        private static void ShowAppToVirtualScreen(VirtualScreenApplication app)
        {
            LOG.E($"ShowVirtualScreenClient (appId: {app.appId}, pid:{app.pid}, resid: {app.resId}, depth: {app.depth})");
            // Shows the client by its resource id.
            VirtualScreenLinker.Instance().ShowVirtualScreenClient(app.resId);
        }

        private static void AssignAppToVirtualScreen(VirtualScreenApplication app)
        {
            // The target screen id comes from the app itself; the pid is bound to that screen.
            int virtualScreenId = app.GetVirtualScreenIdForAssign();
            LOG.E($"VS [{virtualScreenId}] <- [{app.appId}] (pid:{app.pid}, resid: {app.resId}, depth: {app.depth})");
            VirtualScreenLinker.Instance().VirtualScreenAssignPID(app.pid, virtualScreenId);
        }

        protected override void Dispose(DisposeTypes type)
        {
            LOG.E("Start!");
            // A second Dispose returns at once.
            if (this.Disposed)
                return;

            ScreenEditTimer.Instance.StopEditTimer();
            // The timer is stopped before its handler is removed.
            ScreenEditTimer.Instance.OnTickEditTimer -= this.ControlVirtualScreen;

            this.DisposeIndicatorView();
            this.DisposeQuickSettingView();

            // Removes the native resize callback before the base disposal runs.
            VirtualScreenLinker.Instance().RemoveVirtualScreenWindowResizeCallback(this.WindowResizeCallback);

            base.Dispose(type);
        }

        private void DisposeQuickSettingView()
        {
            // The quick setting view may still be null if the queued setup never ran, hence ?.
            this.quickSettingView?.Dispose();
            this.quickSettingView = null;
        }

        private void DisposeIndicatorView()
        {
            // Disposes the indicator view and the controller together and nulls both fields.
            this.indicatorView.Dispose();
            this.indicatorView = null;

            this.virtualScreenController?.Dispose();
            this.virtualScreenController = null;
        }
    }
}
