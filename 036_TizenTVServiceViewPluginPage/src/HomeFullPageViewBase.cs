/*
 * Drives a full-page content view by building a background and scroll view and handing layer
 * loading, focus moves and visibility checks to a LayerController built from the MultiViewModel
 * passed to the constructor. View model notifications, focus transitions, key presses, scroll
 * events and state strings feed into a few paths: ReloadContentView, LoadPage, AutoFocus and the
 * focus helpers. Four timers share state: updateTimer debounces reloads, reFocusTimer retries a
 * failed focus, onShowTimer polls while items stay unloaded, and keyEventInteval throttles keys.
 * CreateViews must run before Start, because Start ends in ResetScrollView, which uses the scroll
 * view and layer controller.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.FLUX;
using Tizen.TV.System;
using Tizen.NUI;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Keeps the index of the focused group in layerController.CurrentTileCount, and most methods
    /// here read or move that index before calling into the layer controller.
    /// </summary>
    internal class HomeFullPageViewBase : PageViewBase
    {
        /// <summary>
        /// Shared counter across all instances, so each view gets its own Serial for log tags.
        /// </summary>
        private static int lastSerial;
        /// <summary>
        /// Takes the counter value and then bumps it: the first instance gets 0 and a LogTag of
        /// "[ContentView_0]", the next gets 1.
        /// </summary>
        internal readonly int Serial = lastSerial++;

        protected MultiViewModel vm;
        protected Tizen.TV.FLUX.Component.Layout rootLayout;
        protected BaseScrollView scrollView;

        protected BaseBackground background;
        /// <summary>
        /// Stays null until CreateBackground runs, and CreateScrollView reads its frame, so the
        /// background must be built first.
        /// </summary>
        protected BackgroundView backgroundView = null;

        /// <summary>
        /// One-shot 1 ms timer whose running state marks a key as in progress, so KeyProcess drops
        /// a second key that arrives before it fires.
        /// </summary>
        private Timer keyEventInteval = new Timer(1);
        protected LayerController layerController = null;

        /// <summary>
        /// Set by OnShow and cleared by OnHide, and both return early when it already holds the
        /// value they would set, so repeated show or hide calls do nothing.
        /// </summary>
        private bool onShow = false;
        private bool vmStart = false;	// True if VMs are created and started
        /// <summary>
        /// Read by OnDestroy: when Stop was called with keepVM true, the view model is not removed.
        /// </summary>
        private bool keepVM = false;

        /// <summary>
        /// Debounce timer for content reloads. ReloadContentView restarts it, so a burst of group
        /// events leads to one UpdateContent when it finally fires.
        /// </summary>
        private Timer updateTimer = new Timer(200);

        /// <summary>
        /// Retry timer for focus requests that could not land at once; each tick retries with
        /// setFocusType, refocusFocusTile and refocusWithAni.
        /// </summary>
        private Timer reFocusTimer = new Timer(300);
        /// <summary>
        /// Polls while the view model still reports unloaded items, and stops once PageShown
        /// returns true.
        /// </summary>
        private Timer onShowTimer = new Timer(VPGUIConfig.ONSHOW_INTERVAL);
        /// <summary>
        /// Counts failed reFocusTimer ticks and is reset to 0 each time SetFocus starts the timer.
        /// </summary>
        private int retryNum = 0;

        /// <summary>
        /// Orientation seen at the last OnAngleChanged, so OnShow can tell whether the screen
        /// turned while the view was hidden.
        /// </summary>
        private bool currentPortraitMode = false;
        private SetFocusType setFocusType = SetFocusType.AutoFocus;
        private Tile refocusFocusTile = null;
        private bool refocusWithAni = false;
        /// <summary>
        /// Set from the "LowMemory" state; while true, UpdateContent does not restart onShowTimer.
        /// OnShow clears it.
        /// </summary>
        private bool lowMemory = false;
        /// <summary>
        /// True only while TrySetFocusToPageView is running; during that time UpdateContent and
        /// SetFocus skip RefocusToPage, so a pending retry is not used up.
        /// </summary>
        private bool isRunningToFocus = false;
        private FSPowerManager pm = new FSPowerManager();

        protected string LogTag;

        public HomeFullPageViewBase(MultiViewModel vm)
        {
            LogTag = string.Format("[ContentView_{0}]", Serial);
            FSLogger.DebugC("%s1.ctor", LogTag);

            this.vm = vm;
            layerController = new LayerController(vm);
            layerController.FocusToPage += FocusToPageView;

            // The tick only ends the timer; its running window is the throttle that KeyProcess
            // checks.
            keyEventInteval.Tick += delegate
            {
                return false;
            };

            // Returning true from a tick keeps the timer running. Each failed attempt increments
            // retryNum, and on the tick where retryNum is already 3 a reload event is sent and the
            // timer stops. This gives three failed retries, then a reload on the fourth tick,
            // about 1.2 s after the start at 300 ms per tick.
            reFocusTimer.Tick += delegate
            {
                FSLogger.ErrorC("[reFocus] Retry to focus to tile! Type = %s1 Tile = %s2 WithAni = %s3", FSLogger.GetEnumName(setFocusType), refocusFocusTile?.ID, refocusWithAni ? "T" : "F");
                if (retryNum == 3)
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.TAG_RELOAD_ITEMS);
                    return false;
                }
                if (SetFocusToPageView(setFocusType, refocusFocusTile, refocusWithAni) == false)
                {
                    retryNum++;
                    FSLogger.ErrorC("[reFocus] Wait..........(%d1)", retryNum);
                    return true;
                }
                return false;
            };
            updateTimer.Tick += delegate
            {
                UpdateContent(SetFocusType.AutoFocus, false, "None");
                return false;
            };

            // Ticks until the page reports it has been shown. While the window has focus and key
            // events are still pending or the menu is focused, the tick is skipped so layer
            // loading does not compete with input.
            onShowTimer.Tick += delegate
            {
                FSLogger.DebugC("onShowTimer");
                try
                {
                    SetOnShowTimerInterval();
                    if (CurrentState.WindowFocused)
                    {
                        if (KeyChecker.GetInstance().CheckNotArrivedKeyEvent() || CurrentState.IsFocused(FocusType.Menu))
                        {
                            FSLogger.DebugC("Skip Loadayer");
                            return true;
                        }
                    }

                    if (vm.PageShown() == true)
                    {
                        return false;
                    }

                    if (!CurrentState.IsFocused(FocusType.Content) || layerController.CreatedUsingTimer)
                    {
                        FSLogger.DebugC("Restart OnShowTimer");
                        return true;
                    }
                    return true;
                }
                catch (global::System.Exception e)
                {
                    FSLogger.Exception(new global::System.Exception(e.ToString()));
                    return true;
                }
            };
        }

        /// <summary>
        /// Uses VPGUIConfig.ONSHOW_INTERVAL while the content has focus and 1000 ms otherwise, and
        /// assigns only when the value would change.
        /// </summary>
        private void SetOnShowTimerInterval()
        {
			if (CurrentState.IsFocused(FocusType.Content))
			{
				if (onShowTimer.Interval != VPGUIConfig.ONSHOW_INTERVAL)
				{
					onShowTimer.Interval = VPGUIConfig.ONSHOW_INTERVAL;
				}
			}
			else
			{
				if (onShowTimer.Interval != 1000)
				{
					onShowTimer.Interval = 1000;
				}
			}
        }

        private void OnShowTimerStart()
        {
            SetOnShowTimerInterval();
			onShowTimer.Start();
        }

        /// <summary>
        /// Stops onShowTimer and loads the page, then restarts the timer if items are still
        /// unloaded. Focus is attempted only when the page is visibly focused and running, or when
        /// the caller forces it with trySetfocus and the view model has started. Otherwise it only
        /// scrolls the current group into view and reloads layers, and returns false.
        /// </summary>
        private bool UpdateContent(SetFocusType focusType, bool withAnimation, string direction, bool trySetfocus = false)
        {
            onShowTimer.Stop();
            LoadPage(false);

            if (!lowMemory && vm.HasUnloadItems && onShow && !CurrentState.IsFocused(FocusType.Menu))
            {
                FSLogger.InfoC("onShowTimer Start - %d1", onShowTimer.Interval);
                OnShowTimerStart();
            }

            FSLogger.InfoC("%s1.focusType : %s2, withAnimation : %s3", LogTag, FSLogger.GetEnumName(focusType), withAnimation ? "T" : "F");
            FSLogger.InfoC("%s1.vmStart :%s2, onShow: %s3, trySetfocus : %s4", LogTag, vmStart ? "T" : "F", onShow ? "T" : "F", trySetfocus ? "T" : "F");
            if ((CurrentState.IsFocused(FocusType.Content) && onShow && vmStart && CurrentState.WindowFocused && !CurrentState.ShowLoading) || (trySetfocus == true && vmStart == true))
            {
                // When no focus attempt is running, RefocusToPage first uses any retry queued on
                // reFocusTimer. Inside TrySetFocusToPageView the plain path is taken so that
                // pending retry is left alone.
                if (isRunningToFocus == false)
                {
                    return RefocusToPage(focusType, null, withAnimation);
                }
                else
                {
                    return SetFocusToPageView(focusType, null, withAnimation);
                }
            }
            else
            {
                RequestChildOnScreen(false);
                layerController.ControlLayer(Command.OnReloadLayer, null);
                scrollView.GetScrollView().UpdateLayout();
				return false;
            }
        }

        /// <summary>
        /// Routes the background layout's key events and the scroll view's visibility and scroll
        /// events to this class, then hands the frame, scroll view and background to the layer
        /// controller before the first layout pass.
        /// </summary>
        protected virtual void CreateScrollView()
        {
            var bgFrame = backgroundView.GetBGFrame();

            scrollView.GetBGLayout().KeyEvent += OnKeyEvent;
            scrollView.GetScrollView().ScrollEventOptions = new ScrollEventOptions { EnableVisibilityChangedEvent = true };
            //For scroll view's better detecting results:
            scrollView.GetScrollView().ScrollEventOptions.DetectingAreaUnitOffset.Top = 50;
            // The 50 unit offsets widen the area in which items count as visible, so
            // VisibilityChanged fires for items near the edges as well.
            scrollView.GetScrollView().ScrollEventOptions.DetectingAreaUnitOffset.Bottom = 50;
            scrollView.GetScrollView().ScrollEvent += ScrollEvent;

            layerController.SetLayerController(bgFrame, scrollView, background);

			ScrollViewUpdateLayout();
            bgFrame.UpdateLayout();
        }

        /// <summary>
        /// Handles only key-down. Up and Down move between groups. Left and Right are acted on only
        /// when they come from a wheel, and are then mapped to a vertical move. Every other key
        /// returns false, so it passes on to other handlers.
        /// </summary>
        protected bool OnKeyEvent(object sender, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down) {
                FSLogger.DebugC("Key : %s1", e.Key.KeyPressedName);

                switch (e.Key.KeyPressedName)
                {
                    case "Up":
					case "Down":
						CurrentState.SetWindowHintLimitFPS(false);
						return KeyProcess(SetFocusType.AutoFocus, e.Key.KeyPressedName);


                    case "Left":
                    case "Right":
                        if (e.Key.IsWheelEvent())
                        {
                            CurrentState.SetWindowHintLimitFPS(false);
                            var keyEvent = string.Empty;
                            var sfocusType = SetFocusType.AutoFocus;

                            // Wheel "back" depends on the reading direction: Right in RTL or Left
                            // in LTR becomes Up and focuses the last item of the group above. The
                            // opposite turn becomes Down and focuses the first item, and so does
                            // either key when UIDirection is neither value.
                            if ((SystemProperty.Instance.UIDirection == UIDirection.Rtl && e.Key.KeyPressedName == "Right") ||
                                (SystemProperty.Instance.UIDirection == UIDirection.Ltr && e.Key.KeyPressedName == "Left"))
                            {
                                keyEvent = "Up";
                                sfocusType = SetFocusType.LastItem;
                            }
                            else
                            {
                                keyEvent = "Down";
                                sfocusType = SetFocusType.FirstItem;
                            }

                            return KeyProcess(sfocusType, keyEvent);
                        }
                        break;
                }
            }

            return false;
        }
            
        /// <summary>
        /// Always returns true, so the key is consumed even when nothing moves.
        /// </summary>
        private bool KeyProcess(SetFocusType focusType ,string keyEvent)
        {
			// Edge keys are swallowed. With 5 groups and CurrentTileCount 4, Down is blocked
			// because 5 <= 4 + 1. At index 0, Up is blocked.
			if ((layerController.CurrentTileCount == 0 && keyEvent == "Up") || (vm.GetGroupList().Count <= layerController.CurrentTileCount + 1 && keyEvent == "Down"))
            {
                FSLogger.DebugC("OnKeyEvnet");
                return true;
            }
            if (keyEventInteval.IsRunning())
            {
                FSLogger.CheckTimeC("Ignore key event - %s1", keyEvent);
                return true;
            }
            keyEventInteval.Start();

            // The previous index is saved, so that if AutoFocus finds no focusable group the index
            // and the focus layer go back to where they were.
            layerController.SetPrePosition();
            int prevTileCount = layerController.CurrentTileCount;

            if (AutoFocus(focusType, true, keyEvent) == false)
            {
                layerController.CurrentTileCount = prevTileCount;
                layerController.MoveFocusLayer(false);
            }

            return true;
        }

        /// <summary>
        /// Makes the background frame the current focus view and announces the Content focus state,
        /// which lets OnFocusTransition and other listeners react.
        /// </summary>
        private void FocusToPageView()
        {
            FSLogger.DebugC("FocusToPage");
            FocusManager.Instance.SetCurrentFocusView(backgroundView.GetBGFrame());
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FOCUS_TRANSITION, new FocusState(FocusType.Content));
        }

        /// <summary>
        /// Scrolls the background layer of the current group into view. initState skips the
        /// visibility check that normally follows, which the "InitState" handler relies on.
        /// Exceptions are logged, not rethrown.
        /// </summary>
        private void RequestChildOnScreen(bool withAnimation, bool initState = false)
        {
            try{
                var item = layerController.GetBackground()?.GetBackgroundLayer(layerController.CurrentTileCount);

                if (item != null)
                {
                    FSLogger.InfoC("RequestChildOnScreen[%d1]", layerController.CurrentTileCount);
                    scrollView.RequestChildOnScreen(item, withAnimation);
                    if(!initState)
                        layerController.ControlLayer(Command.CheckVisibility, new CommandArgs(onShow));
                }
            }
            catch(global::System.Exception e)
            {
                FSLogger.Error(e);
            }
        }
        /// <summary>
        /// Tries to focus the group at CurrentTileCount. InitFocus resets the layer controller
        /// whether or not the attempt succeeds. After a successful InitFocus in standby, invisible
        /// layers are also unbound.
        /// </summary>
        internal bool TrySetFocus(SetFocusType focusType, bool withAnimation)
        {
            if (layerController.TrySetFocus(focusType))
            {
                RequestChildOnScreen(withAnimation);
                if (focusType == SetFocusType.InitFocus)
                {
                    layerController.OnReset();
                    // StandBy issue
                    if (pm.PowerState() == FSPowerManager.State.Standby)
                    {
                        FSLogger.InfoC("TrySetFocus - StandBy Mode");
                        //Unbind all bridges in TSFSLayer
                        layerController.ControlLayer(Command.UnbindingInvisibleLayer, null);
                    }
                }
                return true;
            }
            if (focusType == SetFocusType.InitFocus)
            {
                layerController.OnReset();
            }
            FSLogger.InfoC("%s1.TrySetFocus focusType : %s2", LogTag, FSLogger.GetEnumName(focusType));
            return false;
        }

        /// <summary>
        /// The scroll view is hidden only after the layers have been told and a layout pass has
        /// run.
        /// </summary>
        internal void OnHideAfterAnimation()
        {
            layerController.ControlLayer(Command.OnHideAfterAnimation, null);

            ScrollViewUpdateLayout();
            scrollView.Hide();
        }

        internal void UnSubscribeKeyEvent()
        {
            layerController.ControlLayer(Command.UnSubscribeKeyEvent, null);
        }
        /// <summary>
        /// Called for every group change. When the view model has started, it first moves the focus
        /// index back to its reset position and saves it. Then it restarts updateTimer at 200 ms
        /// when the screen is shown or at 30 s when it is not, so hidden pages reload much later.
        /// </summary>
        private void ReloadContentView()
        {
            updateTimer.Stop();

            if (vmStart)
            {
                FSLogger.InfoC("%s1.ReloadContentView", LogTag);
                layerController.ResetCurrentTileCount();
                layerController.SetPrePosition();
            }

            updateTimer.Interval = CurrentState.Shown ? (uint)200 : (uint)30000;
            updateTimer.Start();
        }

        /// <summary>
        /// Maps view model events to handlers: group changes lead to a reload, and LoadImage may
        /// restart onShowTimer. Other event types are logged and ignored.
        /// </summary>
        public override void OnNotify(PageViewModelEventArgs args)
        {
            FSLogger.DebugC("%s1.Content Get Notified: %s2 %s3 %s4 %s5 %d1", LogTag, args.ToString(),
                FSLogger.GetEnumName(args.Type), args.Parent?.Tile?.ID, args.Tile?.Tile?.ID, args.GroupIndex);

            switch (args.Type)
            {
                case PageEventArgs.PageEventType.UpdateGroup:
                    OnUpdateGroup(args.GroupIndex, args.Tile);
                    break;
                case PageEventArgs.PageEventType.InsertGroup:
                    OnInsertGroup(args.GroupIndex, args.Tile);
                    break;
                case PageEventArgs.PageEventType.RemoveGroup:
                    OnRemoveGroup(args.GroupIndex, args.Tile);
                    break;
                case PageEventArgs.PageEventType.LoadImage:
                    StartOnShowTimer();
                    break;
            }
        }

        /// <summary>
        /// Starts polling only when shown, when items remain unloaded and when the menu does not
        /// have focus. A timer that is already running keeps its current cycle.
        /// </summary>
        private void StartOnShowTimer()
        {
			if (onShow && vm.HasUnloadItems && !CurrentState.IsFocused(FocusType.Menu))
            {
				if (!onShowTimer.IsRunning())
                {
					FSLogger.DebugC("onShowTimer Start - %d1", onShowTimer.Interval);
                    OnShowTimerStart();
                }
            }
        }
        private void OnUpdateGroup(int groupIndex, TileViewModel tile)
        {
            ReloadContentView();
        }

        /// <summary>
        /// If a full reload is already pending, the insert is folded into it and the debounce is
        /// restarted. If not, the layer controller tries to insert in place, and if it cannot, a
        /// full reload is scheduled.
        /// </summary>
        private void OnInsertGroup(int groupIndex, TileViewModel tile)
        {
			if (updateTimer.IsRunning())
            {
                ReloadContentView();
                return;
            }
            if (layerController.OnInsertGroup(groupIndex, tile))
            {
                scrollView.GetScrollView().UpdateLayout();
                layerController.ControlLayer(Command.CheckVisibility, new CommandArgs(onShow));
            }
            else
            {
                ReloadContentView();
            }
        }

        private void OnRemoveGroup(int groupIndex, TileViewModel tile)
        {
            ReloadContentView();
        }

        internal void OnWindowUnfocused()
        {
            layerController.SetPrePosition();
        }

        internal void InitialLayerCount()
        {
            layerController.InitialLayerCount();
        }

        /// <summary>
        /// Does nothing until Start has set vmStart. initCount is passed to LoadLayer, and the
        /// second argument tells it whether the screen is hidden. A failed load schedules a
        /// debounced reload instead of updating the layout.
        /// </summary>
        internal void LoadPage(bool initCount)
        {
            using (new CheckTime(LogTag + ".ContentView.LoadContent"))
            {
                FSLogger.InfoC("LoadPage");
                if (vmStart == false)
                {
                    FSLogger.InfoC("Stop Loadpage");
                    return;
                }

                if (layerController.LoadLayer(initCount, !CurrentState.Shown) == true)
                    scrollView.UpdateLayout(BaseScrollView.Type.ScrollView);
                else
                    ReloadContentView();
            }
        }

        /// <summary>
        /// Restarts polling on return to content when items are still unloaded. Unlike
        /// StartOnShowTimer it does not check onShow.
        /// </summary>
        private void FocusedToContent()
        {
            FSLogger.DebugC("%s1.ContentView.FocusedToContent", LogTag);
            if (onShowTimer.IsRunning() == false && vm.HasUnloadItems)
            {
                FSLogger.DebugC("onShowTimer Start - %d1", onShowTimer.Interval);
                OnShowTimerStart();
            }
        }

        /// <summary>
        /// Polling pauses while the menu has focus and resumes through FocusedToContent.
        /// </summary>
        private void FocusedToSystem()
        {
            FSLogger.DebugC("%s1.ContentView.FocusedToSystem", LogTag);
            if (onShowTimer.IsRunning())
            {
                onShowTimer.Stop();
            }
        }

        private void ScrollViewUpdateLayout()
        {
			scrollView.UpdateLayout(BaseScrollView.Type.ScrollView);
        }

        /// <summary>
        /// A null view model or a HasVisibleLayer result of false both give false.
        /// </summary>
        internal bool IsFocusable()
        {
            if (vm?.HasVisibleLayer() == true)
                return true;

            return false;
        }
        /// <summary>
        /// If a reload is pending, it is run now through UpdateContent with trySetfocus true, which
        /// calls back into AutoFocus after updateTimer has stopped. The search then starts from the
        /// neighbour in the direction of travel and scans down, then up, then returns to the
        /// original index. If every step fails, a reload of items is requested and false is
        /// returned.
        /// </summary>
        internal bool AutoFocus(SetFocusType focusType, bool withAnimation, string direction, bool isDelay = false)
        {
            if (updateTimer.IsRunning())
            {
                updateTimer.Stop();
                FSLogger.InfoC("%s1.AutoFocus with UpdateTimer", LogTag);
                return UpdateContent(focusType, withAnimation, direction, true);
            }

            using (new CheckTime(string.Format("{0}.AutoFocus focusType : {1}, currentTileCount : {2} withAnimation: {3}, direction: {4}",
                                                LogTag, focusType, layerController.CurrentTileCount, withAnimation, direction)))
            {
                int t = layerController.CurrentTileCount;
                // With t = 2: "Down" gives 3, "Up" gives 1, and "None" gives 2.
                int loadingIndex = direction == "Down" ? t + 1 : direction == "Up" ? t - 1 : t;
                //1. check focused on this index => no action
                if (layerController.TrySetFocusMovingTile(loadingIndex))
                {
                    return true;
                }

                FSLogger.InfoC("%s1.AutoFocus [%d1] -> [%d2] ", LogTag, t, loadingIndex);
                
                //2. try to move down
                if (direction == "Down" || direction == "None")
                {
                    // Scans from loadingIndex to the last group and sets CurrentTileCount before
                    // each TrySetFocus. With 6 groups and t = 2 going Down, it tries 3, 4 and 5.
                    for (var i = loadingIndex; i < vm.GetGroupList().Count; ++i)
                    {
                        layerController.CurrentTileCount = i;
                        if (TrySetFocus(focusType, withAnimation))
                        {
                            FSLogger.InfoC("TrySetFocus currentTileCount: %d1", layerController.CurrentTileCount);
                            return true;
                        }
                    }
                }

                //3. try to move up
                if (direction == "Up" || direction == "None")
                {
                    // Scans from loadingIndex back to 0. With loadingIndex 2 it tries 2, 1 and 0.
                    // With "None" the down scan has already tried index 2, so it is tried again
                    // here. A negative loadingIndex runs no iterations.
                    for (var i = 0; i <= loadingIndex; ++i)
                    {
                        layerController.CurrentTileCount = loadingIndex - i;
                        if (TrySetFocus(focusType, withAnimation))
                        {
                            FSLogger.InfoC("TrySetFocus currentTileCount: %d1", layerController.CurrentTileCount);
                            return true;
                        }
                    }
                }
                // Neither scan found a target, so the original index is restored before the final
                // attempt.
                layerController.CurrentTileCount = t;

                //4. back to current focus position
                if (TrySetFocus(focusType, withAnimation))
                {
                    FSLogger.InfoC("TrySetFocus currentTileCount: %d1", layerController.CurrentTileCount);
                    return true;
                }
            }
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.TAG_RELOAD_ITEMS);
            return false;
        }

        /// <summary>
        /// Leaving the content for the side bar cancels a pending reload and any focus retry.
        /// animate is not used.
        /// </summary>
        private void FocusedToSideBarState(bool animate)
        {
            FSLogger.DebugC("%s1.ContentView.FocusedToPartial", LogTag);
            updateTimer.Stop();
            reFocusTimer.Stop();
        }

        /// <summary>
        /// Loads the layers with counts reset, makes the background fully opaque and scrolls to the
        /// first group's layer before the layer controller resets. Page-loading-completed is
        /// signalled last.
        /// </summary>
        internal void ResetScrollView(bool withAnimation)
        {
            FSLogger.DebugC("%s1.Reset", LogTag);

            // Stop updateTimer;
            updateTimer.Stop();

            LoadPage(true);
            backgroundView?.SetBGOpacity(1);

            var item = layerController.GetBackground()?.GetBackgroundLayer(0);
            if (item != null)
                scrollView.RequestChildOnScreen(item, withAnimation);

            layerController.OnReset();
			layerController.ScrollViewUpdateLayout(false);
			CurrentState.PageLoadingCompletedInvoke();
        }

        public override void CreateViews(object parent)
        {
            // A parent that is not a FLUX Layout leaves rootLayout null, and it is then passed to
            // the BackgroundView constructor as it is.
            rootLayout = parent as Tizen.TV.FLUX.Component.Layout;

            CreateBackground();
            CreateScrollView();
        }

        private void CreateBackground()
        {
            BackgroundView.BackgroundExtension bgExtension;
            BackgroundUtil.GetBackgroundResource(vm.GetRoot(), out bgExtension);
            backgroundView = new BackgroundView(rootLayout, bgExtension);
        }

        /// <summary>
        /// Unlike CreateBackground, this tolerates a null view model or background view, so it can
        /// run after teardown has started.
        /// </summary>
        public void UpdateBackGround()
        {
            BackgroundView.BackgroundExtension bgExtension;

            BackgroundUtil.GetBackgroundResource(vm?.GetRoot(), out bgExtension);
            backgroundView?.UpdateBackgroundColor(bgExtension);
        }

        /// <summary>
        /// Runs once per show. If the orientation changed while hidden, it relays out first and
        /// checks visibility right away. If not, the visibility check is posted through
        /// FSEventManager. A reload still waiting on updateTimer runs immediately, and onShowTimer
        /// starts a fresh cycle.
        /// </summary>
        public override void OnShow(bool withAni)
        {
            using (new CheckTime(LogTag + ".ContentView.OnShow, withAni = " + withAni))
            {
                if (onShow)
                    return;

                onShow = true;
				lowMemory = false;

                if (currentPortraitMode != CurrentState.PortraitMode)
                {
                    OnAngleChanged();

                    layerController.ControlLayer(Command.OnShow, null);
                    layerController.ControlLayer(Command.CheckVisibility, new CommandArgs(true));

                }
                else
                {
                    layerController.ControlLayer(Command.OnShow, null);
                    FSEventManager.Send(o =>
                    {
                        layerController.ControlLayer(Command.CheckVisibility, new CommandArgs(true));
                    });
                }

                scrollView.GetScrollView().Opacity = 1;

                //Start by show api
                scrollView.Show(); //Must exist!

                backgroundView.Show();
                if (updateTimer.IsRunning())
                {
                    FSLogger.InfoC("UpdateContent");
                    updateTimer.Stop();
                    UpdateContent(SetFocusType.AutoFocus, false, "None");
                }

                onShowTimer.Stop();
                StartOnShowTimer();
            }
        }

        /// <summary>
        /// Marks layer creation to go through the timer, tells the layers, and then hides the
        /// scroll view and background. Polling stops because nothing is on screen.
        /// </summary>
        public override void OnHide()
        {
            using (new CheckTime(LogTag + ".ContentView.OnHide"))
            {
                if (onShow == false)
                {
                    return;
                }
                
                onShow = false;
                onShowTimer.Stop();
				layerController.CreatedUsingTimer = true; // To load layer using timer

                // Stop by hide api
                layerController.ControlLayer(Command.OnHide, null);
                scrollView.GetScrollView().Opacity = 0;
                scrollView.Hide();     //Must exist!

                backgroundView.Hide();
            }
        }

        public override Tile GetFocusedTile()
        {
            return layerController.GetFocusedTile();
        }

        /// <summary>
        /// Event handlers are detached first. The rest of the teardown is handed to
        /// FSEventManager.Send as three jobs in this order: destroy the layer controller, then
        /// release the view model, scroll view and background, then dispose the timers. The second
        /// job sets layerController to null, so code that still runs after it must not use that
        /// field.
        /// </summary>
        public override void OnDestroy()
        {
            using (new CheckTime(LogTag + ".ContentView.OnDestroy"))
            {
                //flux recyler was created in fluxContentView so it should be released here where created.
                Recycler.Instance.ClearAll();

                //Remove ViewModel
                if (keepVM == false)
                    vm.RemoveViewModel();

                //Stop
                if (vmStart)
                    vm.RemoveObserver(this);                             // Reset Observer except VM

                layerController.FocusToPage -= FocusToPageView;

                FSEventManager.Send(o =>	// P1 == Highest Priority 0: Lowest Priority
                {
                    layerController.Destroy();
                });

                FSEventManager.Send(o =>	// P1 == Highest Priority 0: Lowest Priority
                {
                    //Destroy object
                    layerController = null;
					vm.Destroy(); //Destroy ViewModel

                    //Destroy UI
                    scrollView.GetBGLayout().KeyEvent -= OnKeyEvent;
                    scrollView.GetScrollView().ScrollEvent -= ScrollEvent;
                    scrollView.Destroy();
                    scrollView = null;

                    //Destory UI
                    backgroundView.Destroy();
                    backgroundView = null;
                });

                FSEventManager.Send(o =>
                {
                    EraseUtil.DisposeAndEraseTimer(ref keyEventInteval);
                    EraseUtil.DisposeAndEraseTimer(ref updateTimer);
                    EraseUtil.DisposeAndEraseTimer(ref reFocusTimer);
                    EraseUtil.DisposeAndEraseTimer(ref onShowTimer);
                });
            }
        }

        /// <summary>
        /// The observer, the view model start and the layer Start command happen only on the first
        /// call after construction or Stop. Every call recreates and resets the view model and then
        /// resets the scroll view without animation.
        /// </summary>
        public override void Start()
        {
            using (new CheckTime(LogTag + ".ContentView.start"))
            {
                if (vmStart == false)
                {
                    vm.AddObserver(this);
                    vm.Start(); 
                    layerController.ControlLayer(Command.Start, null);
                }
                vmStart = true;

                vm.CreateViewModel();
                vm.Reset();
                ResetScrollView(false);
            }
        }

        /// <summary>
        /// The layer controller always hears the transition first. The move-mode branch runs only
        /// for a new focus type other than Main, Content or Menu, and it saves the position before
        /// move mode changes it.
        /// </summary>
        public override void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            layerController.OnFocusTransition(oldFocus, newFocus, animate);
            if (newFocus.Type == FocusType.Main)
            {
                FocusedToSideBarState(animate);
            }
            else if (newFocus.Type == FocusType.Content)
            {
                FocusedToContent();
            }
            else if (newFocus.Type == FocusType.Menu)
            {
                FocusedToSystem();
            }
            else if(oldFocus.Type == FocusType.Content && newFocus.Type == FocusType.ContentMoveMode)
            {
                layerController.SetPrePosition();
            }
        }

        /// <summary>
        /// Cleanup runs only when the view model was started, so a second Stop only records keepVM
        /// and stops the timers.
        /// </summary>
        public override void Stop(bool keepVM)
        {
            using (new CheckTime(LogTag + ".ContentView.Stop"))
            {
                this.keepVM = keepVM; // Vm is reused in system basic layout
                updateTimer.Stop();
				layerController.CreatedUsingTimer = true; // To load layer using timer

				if (vmStart)
				{
					layerController.ControlLayer(Command.Stop, null);
					vm.Stop();
					vm.RemoveObserver(this); // Reset Observer except VM
				}
				vmStart = false;
            }
        }

        /// <summary>
        /// A retry already waiting on reFocusTimer is cancelled and run now with its stored
        /// parameters. The caller's request is then applied when that retry failed or none existed,
        /// and also when a specific tile was given, so an explicit tile wins over a stored one.
        /// </summary>
        private bool RefocusToPage(SetFocusType focusType, Tile curr, bool withAni)
        {
            bool ret = false;
            if (reFocusTimer.IsRunning())
            {
                reFocusTimer.Stop();
                ret = SetFocusToPageView(setFocusType, refocusFocusTile, refocusWithAni);
            }
            FSLogger.InfoC("refocusFocusTile = %s1 curr = %s2 ret = %s3", refocusFocusTile?.ID, curr?.ID, ret ? "T" : "F");

            if (!ret || curr != null) // last Focus tile is exist and is not allow focus
            {
                ret = SetFocusToPageView(focusType, curr, withAni);
            }
            return ret;
        }

        /// <summary>
        /// InitFocus is used when defaultFocus is set, and AutoFocus otherwise. If direct focus and
        /// the side-bar path both fail, the request is stored for reFocusTimer, the page takes
        /// focus, and true is returned even though the tile focus is still pending.
        /// </summary>
        public override bool SetFocus(bool defaultFocus, Tile curr, bool withAni)
        {
            SetFocusType focusType = defaultFocus ? SetFocusType.InitFocus : SetFocusType.AutoFocus;

            if (isRunningToFocus == false)
            {
                if (RefocusToPage(focusType, curr, withAni))
                {
                    FSLogger.InfoC("Success to focus to items of page. initFocus : %s1 curr : %s2 withAni : %s3", FSLogger.GetEnumName(focusType), curr?.ID, withAni ? "T" : "F");
                    return true;
                }
            }
            
            //First check current page is focusable state
            if (TrySetFocusToPageView(curr))
            {
                FSLogger.InfoC("Success to focus to items of page. initFocus : %s1 curr : %s2 withAni : %s3", FSLogger.GetEnumName(setFocusType), curr?.ID, withAni ? "T" : "F");
                return true;
            }

            if(reFocusTimer.IsRunning())
            {
                reFocusTimer.Stop();
            }
            setFocusType = focusType;
            refocusWithAni = withAni;
            retryNum = 0;
            reFocusTimer.Start();
            FocusToPageView();
            FSLogger.InfoC("Start ReFocusTimer. initFocus : %s1 curr : %s2 withAni : %s3", FSLogger.GetEnumName(setFocusType), curr?.ID, withAni ? "T" : "F");

            return true;
        }

        /// <summary>
        /// Applies only when the side bar has focus, the set is not in standby and this is not the
        /// first focus. The page takes focus first, and the condition then reads CurrentState again
        /// before focusing a tile. A failed tile focus returns false, and SetFocus then falls back
        /// to the retry timer.
        /// </summary>
        private bool TrySetFocusToPageView(Tile curr)
        {
                
                FSPowerManager pm = new FSPowerManager();
                //This case can happen when show to standby mode by Network quickstart
                if (CurrentState.IsFocused(FocusType.Main) &&
                    pm.PowerState() != FSPowerManager.State.Standby &&
                    CurrentState.FirstFocus == false)
                {
                    isRunningToFocus = true;
                    FocusToPageView();
                    refocusFocusTile = curr;

                    if (CurrentState.IsFocused(FocusType.Content) && onShow && CurrentState.WindowFocused && vmStart)
                    {
                        if(SetFocusToPageView(setFocusType, curr, refocusWithAni) == false)
                        {
                            FSLogger.ErrorC("Fail to focus to page view. Focus to side bar again.");
                            isRunningToFocus = false;
                            return false;
                        }
                    }
                    isRunningToFocus = false;
                    return true;
                }
            return false;
        }

        /// <summary>
        /// Null event args are ignored.
        /// </summary>
        private void ScrollEvent(object sender, ScrollEventArgs e)
        {
            if (e == null)
                return;

            FSLogger.DebugC("ScrollEvent [%s1]", FSLogger.GetEnumName(e.EventType));

            switch (e.EventType)
            {
                case ScrollEventArgs.ScrollEventType.VisibilityChanged:
                    FSLogger.InfoC("IncomingItems:%d1, outGoingItems:%d2", e.IncomingItems?.Count ?? -1, e.OutgoingItems?.Count ?? -1);
                    // Each incoming item is mapped to a group index through the background.
                    // Indexes outside the group list, or entries that are not a TileViewModel, are
                    // skipped. A visibility check runs for every VisibilityChanged event,
                    // including ones with no incoming items.
                    var tileList = vm.GetGroupList();
                    if (e.IncomingItems != null && e.IncomingItems.Count > 0)
                    {
                        foreach (var item in e.IncomingItems)
                        {
                            var i = background.GetCount(item);
                            if (i >= 0 && tileList.Count > i && tileList[i] is TileViewModel tvm)
                            {
                                FSLogger.DebugC("IncomingItem => [%d1]:%s1", i, tvm?.Tile?.ID);
                                layerController.ControlBridge(tvm,true);
                            }
                        }
                    }
                    layerController.ControlLayer(Command.CheckVisibility, new CommandArgs(onShow));
                    break;
                case ScrollEventArgs.ScrollEventType.ScrollStarted:
                    layerController.ControlLayer(Command.ScrollStarted, null);
                    break;
                case ScrollEventArgs.ScrollEventType.ScrollFinished:
                    layerController.ControlLayer(Command.ScrollFinished, null);
                    break;
            }
        }

        /// <summary>
        /// A null tile falls back to AutoFocus searching from the current index. A given tile is
        /// focused directly. If focus lands on its menu, the page is re-initialised, and if the
        /// tile cannot be focused, it falls back to AutoFocus.
        /// </summary>
        private bool SetFocusToPageView(SetFocusType focusType, Tile curr, bool withAni)
        {
            if (curr == null)
            {
                return AutoFocus(focusType, withAni, "None");
            }
            else
            {
                FSLogger.InfoC("%s1.TrySetFocus - %s2", LogTag, curr.ID);
                bool focusOnMenu;
                if (layerController.TrySetFocus(curr, out focusOnMenu))   // change focus tile to last
                {
                    if (focusOnMenu)
                    {
                        return AutoFocus(SetFocusType.InitFocus, withAni, "None");
                    }
                    RequestChildOnScreen(withAni);
                    return true;
                }
            }
            return AutoFocus(focusType, withAni, "None");
        }

        /// <summary>
        /// Records the new orientation, resizes the window config, background and layers, and posts
        /// a low-priority scroll to the current group. When hidden, the scroll view's unit size is
        /// copied from the background frame so the layout is correct before the next show.
        /// </summary>
        private void OnAngleChanged()
        {
            currentPortraitMode = CurrentState.PortraitMode;
            VPGUIConfig.ResetWindowSize();
            backgroundView.OnAngleChanged(onShow);
            UpdateBackGround();
            layerController.ControlLayer(Command.OnRelayout, null);

			FSEventManager.Send(o =>
			{
				RequestChildOnScreen(false);
			}, null, FSEventManager.Priority.Low);

			if (onShow == false)
			{
				scrollView.GetScrollView().UnitSize = backgroundView.GetBGFrame().UnitSize;
				ScrollViewUpdateLayout();
			}
		}

        /// <summary>
        /// Dispatches named state changes. "OnDimStateChanged" and "LowMemory" unbox param1 as a
        /// bool, so a caller must pass a boxed bool there. "OnAngleChanged" needs a UnitSize and
        /// ignores the call when param1 is not one.
        /// </summary>
        public override void OnStateChanged(string state, object param1, object param2 = null)
        {
            FSLogger.DebugC("OnStateChanged %s1", state);

            switch (state)
            {
                case "OnAngleChanged":
                    var u = param1 as UnitSize;
                    if (u != null)
                    {
                        FSLogger.InfoC("%s1.OnAngleChanged", LogTag);
                        OnAngleChanged();
                    }
                    break;
                case "OnHighcontrastChanged":
                    layerController.GetBackground()?.OnHighContrastChanged();
                    layerController.ControlLayer(Command.OnHighContrastChanged, null);
                    break;
                case "OnEnlargeChanged":
                    layerController.ControlLayer(Command.OnEnlargeChanged, null);
                    ScrollViewUpdateLayout();
                    break;
                case "OnMoveModeChanged":
                    break;
                case "OnDimStateChanged":
                    layerController.ControlLayer(Command.SetDim, new CommandArgs((bool)param1));
                    backgroundView.SetDim((bool)param1);
                    break;
                case "InitState":
                    LoadPage(true);
                    RequestChildOnScreen(false, true);
                    break;
                case "LowMemory":
                    lowMemory = (bool)param1;
                    //when panel don't use memory sensor, except above case -> this case is requested when SCT POS full / Game mode change
                    if ((bool)param1 == true && onShow == false)
                    {
                        vm.CreateViewModel();
                        vm.Reset();
                        layerController.LowMemory();
                    }
                    break;
            }
        }

        /// <summary>
        /// Focuses the tile first so it can be scrolled into view, with animation only when the
        /// page is shown, and then forwards the move request whether or not focusing worked.
        /// </summary>
        public override bool RequestMove(Tile tile, bool timeout = false)
        {
            if (layerController.TrySetFocus(tile, out var focusOnMenu))//Layout changed
            {
                if (focusOnMenu == false)
                {
                    RequestChildOnScreen(onShow);
                }
            }
            return layerController.RequestMove(tile, timeout);
        }
        public override bool RequestMenu(Tile tile)
        {
            return layerController.RequestMenu(tile);
        }

        public override bool CancelMoveMode()
        {
            return layerController.CancelMoveMode();
        }
        
    }
}
