/*
 * Builds and runs the full-screen page view: a layout tree is hung on the window's default layer
 * (root, bgFrame, bgLayout, then the sidebar, spread background and page, which holds the content
 * layout), and tile work is handed to a ContentViewController. CreateViews must run first, since
 * it builds every layout and the controller that the other methods use, and OnDestroy undoes it.
 * Page notifications, PS events, focus messages, rotation and UI direction changes all end in
 * focus moves or layout updates. In work mode the showTitle flag and one shared FluxAnimation
 * slide the spread background and page between the folded and spread sidebar states.
 */
using System;
using Tizen.NUI;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.FLUX;
using Globals = Tizen.Tv.App.CoBA.Components.PConScreen.ResourcePConScreen;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Application.Window;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
    /// <summary>
    /// Implements IPSEventChanged, so once CreateViews registers it with PSEventManager its
    /// OnPSEventChanged receives PS events until OnDestroy unregisters it.
    /// </summary>
    class FullView : PageViewBase, IPSEventChanged
    {
        // Model
        private FullViewModel vm = null;

        // ui view layout
        private FSRootLayout rootLayout = null;
        private Layout bgLayout = null;
        private Layout bgFrame = null;
        private Layout sideBarLayout = null;
        private Layout pageLayout = null;
        private Layout contentLayout = null;
        private Layout spreadBG = null;
        /// <summary>
        /// Invisible, focusable 1x1 component inside the sidebar, used by SetFocusToSideBar as the
        /// focus target so key focus leaves the page.
        /// </summary>
        private Component dummyView = null;

        private ContentViewController contentViewController = null;
        /// <summary>
        /// Created only in work mode; both slide animations return early while it is null.
        /// </summary>
        private FluxAnimation animation = null;

        /// <summary>
        /// Target sidebar state: it is set before each slide animation plays, so it gives the state
        /// being animated to, not the current progress, and PageLayoutAniPositionX reads it to
        /// choose the page X.
        /// </summary>
        private bool showTitle = false;

        /// <summary>
        /// Used by the root touch handler to send a return key press.
        /// </summary>
        private VirtualKey virtualKey = null;

        public FullView(FullViewModel vm)
        {
            this.vm = vm;
            virtualKey = new VirtualKey("WorkspaceKey");
        }

        public override void OnNotify(PageViewModelEventArgs args)
        {
            FSLogger.Debug("FullView Get Notified: " + args, "OnNotify");
            switch (args.Type)
            {
                // Only entry tile changes are handled: the controller is re-initialised with the
                // first group's tile, and a null or empty group list is ignored. This needs
                // CreateViews to have created the controller.
                case PageEventArgs.PageEventType.PATentrytile:   //entrytile has changed
                    global::System.Collections.Generic.IReadOnlyList<TileViewModel> groupList = vm.GetGroupList();
                    if (groupList != null && groupList.Count > 0)
                    {
                        contentViewController.Init(groupList[0].Tile);
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the root, bgFrame and bgLayout that CreateViews fills, so it must run before any
        /// child is added to bgLayout.
        /// </summary>
        void CreateBackground()
        {
            using (new CheckTime("CT:CreateBackground", "CreateBackground"))
            {
                // rootLayout
                rootLayout = new FSRootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.LINEAR)
                {
                    Name = "RootLayout",
                    UnitSize = new UnitSize(GUIDef.WINDOW_UNIT_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT),
                    ClippingMode = Tizen.NUI.ClippingModeType.ClipToBoundingBox,
                };
                rootLayout.LayoutParam.Margin.LeftMargin = 0; // reset Margin
                rootLayout.LayoutParam.Margin.RightMargin = 0;
                rootLayout.LayoutParam.ItemGap = 0;
                rootLayout.AngleChangeEventHandler += OnAngleChangedEvent;
                rootLayout.UpdateLayoutEventHandler += UpdateRootLayout;

                // Outside work mode the root takes touches and draws a background; in work mode
                // neither is enabled.
                if (!Globals.workMode)
                {
                    rootLayout.TouchEvent += RootLayoutTouchEvent;
                    //BG
                    rootLayout.BackgroundEnabled = true;
                }

                bgFrame = new Layout(LayoutTypes.VERTICAL)
                {
                    Name = "bgFrame",
                    UnitSize = new UnitSize(GUIDef.WINDOW_UNIT_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT),
                };
                bgFrame.LayoutParam.ExpandWidthToUIArea = true;
                bgFrame.LayoutParam.ItemGap = 0;
                bgFrame.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_NORMAL;
                bgFrame.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_NORMAL;
                bgFrame.LayoutParam.Rearrange = RearrangeRules.LINEAR;
                rootLayout.Add(bgFrame);

                // Made wider than the window by the spread width, so the sidebar, spread
                // background and page can sit side by side while the page slides.
                bgLayout = new Layout(LayoutTypes.NORMAL)
                {
                    Name = "backgroundLayout",
                    UnitSize = new UnitSize(GUIDef.WINDOW_UNIT_WIDTH + GUIDef.SIDEBAR_SPREAD_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT),
                };
                if (Globals.workMode)
                {
                    bgLayout.ThemeBackgroundColorChip = "CC_Workspace_Side_2";
                }
                bgLayout.LayoutParam.ItemGap = 0;
                bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_NORMAL;
                bgLayout.LayoutParam.Rearrange = RearrangeRules.LINEAR;
                bgFrame.Add(bgLayout);

                // Lays out the new tree once, before CreateViews adds the sidebar and page.
                rootLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// Recomputes bgLayout's width from the current window size plus the spread width.
        /// OnAngleChanged is called only once CreateViews has made pageLayout, since it resizes
        /// that layout and calls the controller.
        /// </summary>
        void UpdateRootLayout(object sender, EventArgs e)
        {
            FSLogger.Debug("UpdateRootLayout");

            bgLayout.UnitSize = new UnitSize(GUIDef.WINDOW_UNIT_WIDTH + GUIDef.SIDEBAR_SPREAD_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT);
            bgLayout.UpdateLayout();

            if (pageLayout != null)
            {
                OnAngleChanged();
            }
        }

        /// <summary>
        /// Reacts only when the sender is the root layout: the GUIDef window size is recomputed
        /// first, then bgLayout is set to exactly that size, without the spread width that
        /// UpdateRootLayout adds.
        /// </summary>
        void OnAngleChangedEvent(object sender, RootLayout.AngleChangeEventArgs e)
        {
            FluxView view = sender as FluxView;
            if (view != null)
            {
                FSLogger.Info("name = " + view.Name + ", width = " + view.UnitSize.Width + ", height = " + view.UnitSize.Height);

                if (view.Name == "RootLayout")
                {
                    GUIDef.ResetWindowSize();
                    FSLogger.Info(string.Format("GUIDef.WINDOW_UNIT_WIDTH = {0} GUIDef.WINDOW_UNIT_HEIGHT = {1}", GUIDef.WINDOW_UNIT_WIDTH,GUIDef.WINDOW_UNIT_HEIGHT));

                    bgLayout.UnitSizeWidth = GUIDef.WINDOW_UNIT_WIDTH;
                    bgLayout.UnitSizeHeight = GUIDef.WINDOW_UNIT_HEIGHT;

                }
            }
        }

        /// <summary>
        /// When a menu is shown and the first touch point goes up, a return key press is sent to
        /// close it; the event is reported as consumed in every case.
        /// </summary>
        bool RootLayoutTouchEvent(object source, View.TouchEventArgs e)
        {
            if (CurrentState.MenuDisplayed && e.Touch.GetState(0) == PointStateType.Up)
            {
                FSLogger.Debug("ViewEvent.PopFocus for finished EditMode");
                virtualKey.Send(KeyCode.KeyReturn, ActionType.KeyPress);
            }

            return true;
        }

        /// <summary>
        /// CreateViews
        /// </summary>
        /// <param name="parent"> parent is layout's reference </param>
        public override void CreateViews(object parent = null)
        {
            // Registered before the tree is built; OnDestroy removes the registration.
            Singleton<PSEventManager>.GetInstance().RegisterPSEventListener(this);

            //create ui layout
            CreateBackground();

            // Fixed width at the folded sidebar size, so the spread animation only resizes
            // spreadBG next to it.
            sideBarLayout = new Layout(LayoutTypes.LINEAR)
            {
                Name = "sideBarLayout",
                UnitSize = new UnitSize(GUIDef.SIDEBAR_FOLDED_WIDTH, GUIDef.WINDOW_HEIGHT_WORKSPACE),
            };
            sideBarLayout.LayoutParam.ItemGap = 0;
            sideBarLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIXED;
            sideBarLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_NORMAL;
            bgLayout.Add(sideBarLayout);

            // Its width is what the work-mode animations move between 0 and SIDEBAR_SPREAD_WIDTH.
            spreadBG = new Layout()
            {
                Name = "spreadBG",
                UnitSize = new UnitSize(GUIDef.SIDEBAR_SPREAD_WIDTH, GUIDef.WINDOW_HEIGHT_WORKSPACE),
                ThemeBackgroundColorChip = "CC_BG200",
            };
            spreadBG.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_NORMAL;
            bgLayout.Add(spreadBG);


            dummyView = new Component()
            {
                Focusable = true,
                Opacity = 0.0f,
                UnitSize = new UnitSize(1, 1)
            };
            sideBarLayout.Add(dummyView);
            // Hidden and fully transparent, but still focusable, so focus can rest in the sidebar
            // with nothing visible.
            dummyView.Hide();

            pageLayout = new Layout(LayoutTypes.NORMAL)
            {
                Name = "pageLayout",
                UnitSize = GUIDef.DEFAULT_CONTENT_VIEW_UNITSIZE,
            };
            pageLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_NORMAL;
            pageLayout.LayoutParam.Rearrange = RearrangeRules.LINEAR;
            pageLayout.LayoutParam.ItemGap = 0;
            bgLayout.Add(pageLayout);

            // Lowers the page below its siblings, so the sidebar and spread background, added
            // earlier, draw over it as it slides.
            pageLayout.LowerToBottom();

            contentLayout = new Layout(LayoutTypes.VERTICAL)
            {
                Name = "contentLayout",
                UnitSize = GUIDef.DEFAULT_CONTENT_VIEW_UNITSIZE
            };
            contentLayout.LayoutParam.ItemGap = 0;
            contentLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_NORMAL;
            contentLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_NORMAL;
            contentLayout.LayoutParam.Align = Aligns.HORIZONTAL_CENTER;

            // Both branches add the content layout; work mode also creates the animation,
            // subscribes to focus messages and collapses spreadBG to 0, which matches showTitle
            // starting as false.
            if (Globals.workMode)
            {
                pageLayout.Add(contentLayout);

                animation = new FluxAnimation() { DefaultAlphaFunction = GUIDef.ALPHAFUNCTION_FLUX_BASIC };
                animation.Finished += Animation_Finished;
                Singleton.Resolve<FocusMessageManager>().FocusMessageEvent += OnFocusMessageRecieved;
                spreadBG.UnitSizeWidth = 0;
            }
            else
            {
                pageLayout.Add(contentLayout);
            }

            // Created after contentLayout exists; every delegating method below needs this
            // instance.
            contentViewController = new ContentViewController(vm, contentLayout);

            bgLayout.UIDirectionChangedEvent += UIDirectionChangedEvent;
            bgLayout.UpdateLayout();

            // Sets the starting page X for the current UI direction and records the orientation.
            UpdateLayoutPosition();
            CheckPortraitMode();
        }

        /// <summary>
        /// Portrait and PortraitInverse set PortraitMode to true; any other orientation sets it to
        /// false.
        /// </summary>
        void CheckPortraitMode()
        {
            switch (Window.Instance.GetCurrentOrientation())
            {
                case Window.WindowOrientation.Portrait:
                case Window.WindowOrientation.PortraitInverse:
                    CurrentState.PortraitMode = true;
                    break;
                default:
                    CurrentState.PortraitMode = false;
                    break;
            }
            FSLogger.Debug(string.Format("CurrentState.PortraitMode = {0}" , CurrentState.PortraitMode));
        }

        void UIDirectionChangedEvent(object sender, FluxView.DirectionChangedEventArgs e)
        {
            UpdateLayoutPosition();
        }

        /// <summary>
        /// Lays the sidebar out again once a slide has ended.
        /// </summary>
        private void Animation_Finished(object sender, EventArgs e)
        {
            sideBarLayout.UpdateLayout();
        }

        /// <summary>
        /// GetFocusedTile
        /// </summary>
        public override Tile GetFocusedTile()
        {
            // No tile is reported as focused by this view.
            return null;
        }

        /// <summary>
        /// OnHide
        /// </summary>
        public override void OnHide()
        {
        }

        /// <summary>
        /// OnShow
        /// </summary>
        /// <param name="withAni"></param>
        public override void OnShow(bool withAni = true)
        {
            FSLogger.Debug("OnShow");
        }

        /// <summary>
        /// Moves key focus to the hidden dummy view, announces SideBar focus to view listeners,
        /// then spreads the sidebar.
        /// </summary>
        public void SetFocusToSideBar()
        {
            FocusManager.Instance.SetCurrentFocusView(dummyView);
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusChanged, new FocusState(FocusType.SideBar));

            FocusToSideBarAni();
        }

        /// <summary>
        /// With no tile given, defaultFocus picks the model's default item on the current page,
        /// otherwise the tile stays null. The sidebar folds back only when the controller's
        /// AutoFocus reports success.
        /// </summary>
        public void SetFocusToPage(bool defaultFocus = false, Tile focusTile = null, bool withAni = true)
        {
            if (focusTile == null)
            {
                focusTile = defaultFocus ? vm.DefaultFocusItemOnCurrentPage() : null;
            }

            FSLogger.Debug("found layer = " + focusTile?.ID);

            if (contentViewController.AutoFocus(focusTile, withAni))
            {
                FocusToPageAni();
            }
        }

        /// <summary>
        /// Skipped when already spread, outside work mode, or when spreadBG already has its full
        /// width.
        /// </summary>
        private void FocusToSideBarAni()
        {
            // if the title is already shown or spreadBG is already in the correct size, return.
            if (showTitle || animation == null || spreadBG.UnitSizeWidth == GUIDef.SIDEBAR_SPREAD_WIDTH)
            {
                return;
            }

            // A running slide is stopped and cleared first, so its targets do not fight the new
            // ones.
            if (animation.State == Animation.States.Playing)
            {
                animation.Stop();
                animation.Clear();
            }

            // Set before PageLayoutAniPositionX is called, so the position is worked out for the
            // spread state; in LTR that gives -SIDEBAR_SPREAD_WIDTH.
            showTitle = true;
            animation.AnimateTo(spreadBG, "UnitSizeWidth", GUIDef.SIDEBAR_SPREAD_WIDTH);
            animation.AnimateTo(pageLayout, "UnitPositionX", PageLayoutAniPositionX());
            animation.Play();
        }

        /// <summary>
        /// Mirror of FocusToSideBarAni: skipped when already folded, outside work mode, or when
        /// spreadBG is already 0 wide.
        /// </summary>
        private void FocusToPageAni()
        {
            if (!showTitle || animation == null || spreadBG.UnitSizeWidth == 0)
            {
                return;
            }

            if (animation.State == Animation.States.Playing)
            {
                animation.Stop();
                animation.Clear();
            }
            // Cleared first, so the page X is worked out for the folded state: 0 in LTR,
            // SIDEBAR_FOLDED_WIDTH in RTL.
            showTitle = false;
            animation.AnimateTo(spreadBG, "UnitSizeWidth", 0);
            animation.AnimateTo(pageLayout, "UnitPositionX", PageLayoutAniPositionX());
            animation.Play();
        }

        /// <summary>
        /// Subscribed only in work mode. Detach and close-without-focus fold the sidebar (detach
        /// also lowers the window), open-without-focus spreads it, and attach prepares the window
        /// and resets the controller's state.
        /// </summary>
        private void OnFocusMessageRecieved(object sender, FocuseMessageEventArgs e)
        {
            switch (e.Message)
            {
                case "OnStateChanged":
                    // An AttachWindow state change passes its param, and AttachApp passes its
                    // message name; each string equals the value just matched.
                    if (e.Param.Equals("AttachWindow"))
                    {
                        WorkspaceUtil.WindowShowForPreLoading(e.Param);
                    }
                    break;
                case "DetachApp":
                    Window.Instance.Lower();
                    FocusToPageAni();
                    break;
                case "CloseWithoutFocus":
                    FocusToPageAni();
                    break;
                case "AttachApp":
                    WorkspaceUtil.WindowShowForPreLoading(e.Message);
                    contentViewController.InitState();
                    break;
                case "OpenWithoutFocus":
                    FocusToSideBarAni();
                    break;
                default:
                    break;
            }
        }

        internal void ShowLoading()
        {
        }

        internal void HideLoading()
        {
        }

        /// <summary>
        /// RequestMove
        /// </summary>
        /// <param name="tile"></param>
        public override bool RequestMove(Tile tile, bool timeout = false)
        {
            // Movement is handled entirely by the controller.
            return contentViewController.RequestMove(tile, timeout);
        }

        /// <summary>
        /// RequestMenu
        /// </summary>
        /// <param name="tile"></param>
        public override bool RequestMenu(Tile tile)
        {
            return contentViewController.RequestMenu(tile);
        }

        /// <summary>
        /// cancelMoveMode
        /// </summary>
        public override bool CancelMoveMode()
        {
            // Returns false when there is no controller, as before CreateViews or after OnDestroy;
            // a FocusChanged PS event reaches this method.
            if (contentViewController == null)
            {
                return false;
            }
            return contentViewController.CancelMoveMode();
        }

        /// <summary>
        /// start
        /// </summary>
        public override void Start()
        {
        }

        /// <summary>
        /// OnFocusTransition
        /// </summary>
        public override void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            contentViewController.OnFocusTransition(oldFocus, newFocus, animate);
        }

        public override void Stop(bool keepVM)
        {
        }

        /// <summary>
        /// OnDestroy
        /// </summary>
        public override void OnDestroy()
        {
            // Listeners are removed first so no event reaches views being disposed. The controller
            // is destroyed before the layouts it uses, and the root leaves the layer before its
            // handlers are detached and it is disposed.
            Singleton<PSEventManager>.GetInstance().UnRegisterPSEventListener(this);
            Singleton.Resolve<FocusMessageManager>().FocusMessageEvent -= OnFocusMessageRecieved;

            contentViewController?.OnDestroy();
            contentViewController = null;

            EraseUtil.DisposeAndErase(ref sideBarLayout);
            EraseUtil.DisposeAndErase(ref pageLayout);
            EraseUtil.DisposeAndErase(ref spreadBG);
            EraseUtil.DisposeAndErase(ref contentLayout);
            EraseUtil.DisposeAndErase(ref dummyView);

            EraseUtil.DisposeAndEraseAni(ref animation);

            Window.Instance.GetDefaultLayer().Remove(rootLayout);

            rootLayout.AngleChangeEventHandler -= OnAngleChangedEvent;
            rootLayout.UpdateLayoutEventHandler -= UpdateRootLayout;

            EraseUtil.DisposeAndEraseLayout(ref rootLayout);

            EraseUtil.DisposeAndEraseLayout(ref bgLayout);
        }

        public override bool SetFocus(bool defaultFocus, Tile curr, bool withAni)
        {
            // The controller's own result is not used; this override returns false in every case.
            contentViewController.SetFocus(defaultFocus, curr, withAni);
            return false;
        }

        public override void OnStateChanged(string state, object param1, object param2 = null)
        {

        }

        public void OnHighContrastChanged()
        {
            contentViewController.OnHighContrastChanged();
        }

        public void OnEnlargeChanged()
        {
            contentViewController.OnEnlargeChanged();
        }

        /// <summary>
        /// Orientation is recorded first, then the page X is set and pageLayout is reset to the
        /// default content size before the controller re-lays its content for the new angle and
        /// enlarge setting.
        /// </summary>
        public void OnAngleChanged()
        {
            CheckPortraitMode();
            UpdateLayoutPosition();

            pageLayout.UnitSize = GUIDef.DEFAULT_CONTENT_VIEW_UNITSIZE;
            pageLayout.UpdateLayout();

            contentViewController.OnAngleChanged();
            contentViewController.OnEnlargeChanged();
        }
        
        /// <summary>
        /// Work mode places the page for the current showTitle state and UI direction; otherwise
        /// the page stays at X 0.
        /// </summary>
        private void UpdateLayoutPosition()
        {
            if (Globals.workMode)
            {
                pageLayout.UnitPositionX = PageLayoutAniPositionX();
            }
            else
            {
                // if it isn't workmode, sidebar is not used.
                pageLayout.UnitPositionX = 0;
            }
        }

        /// <summary>
        /// Page X for each state: spread LTR gives -SIDEBAR_SPREAD_WIDTH (page shifted left),
        /// spread RTL gives SIDEBAR_EXTENDED_WIDTH, folded RTL gives SIDEBAR_FOLDED_WIDTH, and
        /// folded LTR gives 0.
        /// </summary>
        private int PageLayoutAniPositionX()
        {
            int x = 0;

            if (showTitle)
            {
                if (SystemProperty.Instance.UIDirection == Tizen.TV.FLUX.UIDirection.RTL)
                {
                    x = GUIDef.SIDEBAR_EXTENDED_WIDTH;
                }
                else
                {
                    x = -GUIDef.SIDEBAR_SPREAD_WIDTH;
                }
            }
            else
            {
                if (SystemProperty.Instance.UIDirection == Tizen.TV.FLUX.UIDirection.RTL)
                {
                    x = GUIDef.SIDEBAR_FOLDED_WIDTH;
                }
                else
                {
                    x = 0;
                }
            }

            return x;
        }

        public void OnDimStateChanged(bool isDim)
        {
            contentViewController.OnDimStateChanged(isDim);
        }

        public void RequestHideMenu()
        {
            contentViewController.CancelMenuMode();
        }

        public void ShowRootLayout()
        {
            rootLayout.Show();
        }
        public void HideRootLayout()
        {
            rootLayout.Hide();
        }

        /// <summary>
        /// Sets whether the root takes pointer input; with no argument it is switched off.
        /// ShowWindow switches it off and HideWindow switches it on.
        /// </summary>
        public void SetMouseAbleRootLayout(bool isAble = false)
        {
            FSLogger.Debug($"SetMouseDisableRootLayout {isAble}");
            rootLayout.Sensitive = isAble;
        }

        /// <summary>
        /// Returns true for each event kind handled below and false for any other, so the caller
        /// can tell whether this view acted.
        /// </summary>
        public bool OnPSEventChanged(PSEvent e, PSEventArgs args)
        {
            FSLogger.Debug($"event={e}");

            bool ret = true;
            switch (e)
            {
                // show focus to workspace icon, remove saved state of pre-device
                case PSEvent.FocusOnWorkspacesIcon:
                case PSEvent.FocusOnSignageIcon:
                    FSLogger.Debug($"(OnPSEventChanged) args.param1 {args.param1}");
                    // Nothing happens unless param1 is a non-empty string tile id.
                    if (!string.IsNullOrEmpty(args.param1 as string))
                    {
                        CurrentState.FirstFocus = true;

                        Tile sourceTile = PageModel.GetInstance().GetTile(args.param1 as string);
                        FSLogger.Debug($"(OnPSEventChanged) sourceTile : {sourceTile}");
                        // Focuses the tile the event named, with no default fallback and no
                        // animation.
                        SetFocusToPage(false, sourceTile, false);
                    }
                    break;
                // button of remote is pressed in 'welcome to pconscreenapp' or 'user is not subscribed or Family account is cancelled'
                case PSEvent.WelcomeTileKeyDown:
                    FSLogger.Debug($"(OnPSEventChanged) args.param1 {args.param1}");
                    PconTvKPIManager.Instance.SetClickDevice(3);
                    // param1 is the tile id, passed to the model as given.
                    Tile targetTile = PageModel.GetInstance().GetTile(args.param1 as string);
                    FSLogger.Debug($"(OnPSEventChanged) tile  {targetTile}");
                    // Focus goes through the controller with animation, even when the model finds
                    // no tile for the id.
                    SetFocus(false, targetTile, true);
                    break;
                case PSEvent.ShowWindow:
                    SetMouseAbleRootLayout(false);
                    break;
                case PSEvent.HideWindow:
                    SetMouseAbleRootLayout(true);
                    break;
                // pconscreen.app receive locale changed event
                case PSEvent.LanguageChanged:
                    // The title is the app title and the top banner guide joined by a comma,
                    // re-read for the new locale.
                    CurrentState.APP_TITLE = Globals.GetAppTitle() + ", " + Globals.GetTopBannerGuide();
                    break;
                // pconscreen.app receive onPaused event
                case PSEvent.FocusChanged:
                    FSLogger.Debug($"(OnPSEventChanged) OnPaused fullView.CancelMoveMode()");
                    CancelMoveMode();
                    break;
                case PSEvent.FinishScreenChanged:
                    {
                        // Restores the first device's tile when AppControlUtil.FirstDevice is set,
                        // otherwise the fixed windows tile, and sends it with a RequestPantomime
                        // view event.
                        var restore = !String.IsNullOrEmpty(AppControlUtil.FirstDevice)
                            ? PageModel.GetInstance().GetTile(AppControlUtil.FirstDevice) 
                            : PageModel.GetInstance().GetTile("d/pconscreen.layer.tile@windows");
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.RequestPantomime, new ViewEventArgs(false, restore));
                    }
                    break;
                default:
                    ret = false;
                    break;

            }
            // The result is logged for every event, handled or not.
            FSLogger.Debug($"ret={ret}");
            return ret;
        }
    }
}
