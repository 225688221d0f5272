/*
 * Drives a full-screen home page that shows a stack of group layers over a background and keeps
 * key focus on a tile inside it. View model changes arrive in OnNotify, which debounces reloads
 * through updateTimer. UpdateContent then reloads layers via LoadPage and, when the page is shown
 * and content-focused, restores focus through SetFocusToPageView and AutoFocus. Up and Down keys
 * step layerController.CurrentTileCount one group at a time, and AutoFocus scans groups from that
 * index until one accepts focus. An invisible dummy view holds focus while a deferred refocus
 * waits on reFocusTimer; CreateViews must run before Start, and OnDestroy comes last.
 */
using System;
using System.Linq;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using static Tizen.TV.FLUX.Component.ComponentBase;
using Tizen.TV.FLUX;

using PSystemUtil = Tizen.Tv.App.CoBA.Components.PConScreen.ResourcePConScreen;
using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Page view that owns the layer controller, scroll view, background and five NUI timers; every
    /// timer handler returns false to run once, except onShowTimer, which repeats until the view
    /// model reports the page shown.
    /// </summary>
    internal class HomeFullPageViewBase : PageViewBase
    {
        protected BackgroundView backgroundView = null;
        protected MultiViewModel vm;
        /// <summary>
        /// Field initializers run before the constructor body, so Serial is already set when LogTag
        /// is built; the first instance gets 0, the next 1, and so on.
        /// </summary>
        internal readonly int Serial = lastSerial++;
        protected Layout rootLayout;
        protected BaseScrollView scrollView;
        protected BaseBackground background;
        /// <summary>
        /// Throttle for Up/Down keys: KeyProcess starts it and drops any key that arrives while it
        /// is still running, and its handler returns false so it fires once.
        /// </summary>
        private Timer keyEventInteval = new Timer(1);
        protected string LogTag;
        protected LayerController layerController = null;
        private Component dummyView = null;
        /// <summary>
        /// True between OnShow and OnHide; both methods return early when the flag already has the
        /// target value, so repeated calls are no-ops.
        /// </summary>
        private bool onShow = false;
        /// <summary>
        /// Set by Start and cleared at the start of Stop; focus is only restored and the
        /// low-performance timers only run while it is true.
        /// </summary>
        private bool vmStart = false;
        /// <summary>
        /// Debounce for reloads: ReloadContentView restarts it, so several notifications inside one
        /// interval produce a single UpdateContent.
        /// </summary>
        private Timer updateTimer = new Timer(200);
        /// <summary>
        /// Delay before a deferred SetFocus runs; while it is pending, the requested focus type,
        /// tile and animation flag sit in the refocus fields below.
        /// </summary>
        private Timer reFocusTimer = new Timer(450);
        /// <summary>
        /// Restarted on every focus change in low-performance mode, so onShowTimer is only resumed
        /// after focus has stayed put for this long.
        /// </summary>
        private Timer keyTimer = new Timer(1000);
        /// <summary>
        /// Repeating timer that calls vm.PageShown until it returns true.
        /// </summary>
        private Timer onShowTimer = new Timer(VPGUIConfig.ONSHOW_INTERVAL);

        /// <summary>
        /// Orientation the layout was last built for; OnShow compares it with
        /// CurrentState.PortraitMode to decide whether to relayout.
        /// </summary>
        private bool currentPortraitMode = false;

        /// <summary>
        /// Arguments saved by SetFocus when focus is deferred; reFocusTimer and RefocusToPage
        /// replay them.
        /// </summary>
        private SetFocusType refocusType = SetFocusType.AutoFocus;
        private Tile refocusFocusTile = null;
        private bool refocusWithAni = false;
        /// <summary>
        /// Set by the "LowMemory" state; while true, UpdateContent does not restart onShowTimer.
        /// </summary>
        private bool lowMemory = false;

        private static int lastSerial;

        public HomeFullPageViewBase(MultiViewModel vm)
        {
            LogTag = string.Format("[ContentView_{0}]", Serial);
            FSLogger.Debug($"{LogTag}.ctor");
            this.vm = vm;
            // The layer controller raises FocusToDummy when focus should be parked on the
            // invisible dummy view.
            layerController = new LayerController(vm);
            layerController.FocusToDummy += FocusToDummyView;

            // Handler does nothing but end the timer, so the timer only marks a short window in
            // which keys are ignored.
            keyEventInteval.Tick += (source, args) =>
            {                  
				return false;
			};

            CurrentState.FocusChanged += FocusChanged;

            // After the delay, the saved focus is applied only if content still has focus, the
            // page is shown, the window is focused and the view model is started; if that fails,
            // an ExitPartial view event is sent instead.
            reFocusTimer.Tick += (source, args) =>
            {
                if (CurrentState.IsFocused(FocusType.Content) && onShow && CurrentState.WindowFocused && vmStart)
                {
                    if (!SetFocusToPageView(refocusType, refocusFocusTile, refocusWithAni))
                    {
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ExitPartial);
                    }
                }
                return false;
            };

            updateTimer.Tick += (source, args) =>
            {
                UpdateContent(SetFocusType.AutoFocus, false, "None");
                return false;
            };

            // Returning true keeps the timer repeating, so PageShown is called every interval
            // until it reports success.
            onShowTimer.Tick += (source, args) =>
            {
                FSLogger.Debug("onShowTimer");
                if (!vm.PageShown())
                {
                    return true;
                }
                return false;
            };

            // Fires after focus has been still for a second; in low-performance mode it resumes
            // onShowTimer if the page is shown, items are still unloaded and the system area is
            // not focused.
            keyTimer.Tick += (source, args) =>
            {
                FSLogger.Debug("keyTimer");
                if (VPGUIConfig.LOW_PERF_MODEL && onShow && vm.HasUnloadItems
                   && !CurrentState.IsFocused(FocusType.System))
                {
                    if (!onShowTimer.IsRunning())
                    {
                        onShowTimer.Start();
                    }
                }
                return false;
            };
        }


        /// <summary>
        /// Each focus change in low-performance mode pauses onShowTimer and restarts keyTimer, so
        /// the pending-item work waits while the user keeps moving focus.
        /// </summary>
        private void FocusChanged()
        {
            FSLogger.Debug("Focused Changed");
            if (VPGUIConfig.LOW_PERF_MODEL && keyTimer != null && vmStart)
            {
                keyTimer.Stop();
                if (onShowTimer?.IsRunning() ?? false)
                {
                    onShowTimer.Stop();
                }
                keyTimer.Start();
            }            
        }

        /// <summary>
        /// Runs a reload: loads layers, restarts onShowTimer when items are still unloaded, then
        /// either restores focus or only repositions the view. Focus is restored when content is
        /// focused, the page is shown, the view model is started and the window is focused, or when
        /// trySetfocus is set and the view model is started. Returns whether focus was placed.
        /// </summary>
        private bool UpdateContent(SetFocusType focusType, bool withAnimation, string direction, bool trySetfocus = false)
        {
            // Stopped first so a pending PageShown loop does not overlap the layer load; it is
            // restarted below if still needed.
            onShowTimer.Stop();
            LoadPage(false);
            // In low-performance mode the timer is not restarted while the system area has focus;
            // on other models that focus check is skipped.
            if (!lowMemory && vm.HasUnloadItems && onShow && (!CurrentState.IsFocused(FocusType.System) || !VPGUIConfig.LOW_PERF_MODEL))
            {
                FSLogger.Debug("onShowTimer Start");
                onShowTimer.Start();
            }

            FSLogger.Debug($"{LogTag}.focusType : {focusType}, withAnimation : {withAnimation}, vmStart :{vmStart}, onShow: {onShow}, trySetfocus : {trySetfocus}");
            if ((CurrentState.IsFocused(FocusType.Content) && onShow && vmStart && CurrentState.WindowFocused)
                || (trySetfocus && vmStart))
            {
                bool s;
                // A pending deferred SetFocus wins over this reload: it is cancelled and replayed
                // now, with no explicit tile.
                if (reFocusTimer.IsRunning())
                {
                    reFocusTimer.Stop();
                    s = RefocusToPage(focusType, null, withAnimation);
                }
                else
                {
                    s = SetFocusToPageView(focusType, null, withAnimation);
                }
                // When AppControlUtil.addedSourceID is non-empty, the focus just placed is cleared
                // again.
                if (!string.IsNullOrEmpty(AppControlUtil.addedSourceID))
				{
                    FSLogger.Info($" AutoFocus >  FocusManager.Instance.ClearFocus() ");
                    FocusManager.Instance.ClearFocus();
                }
                return s;
            }
            else
            {
                // Without focus to restore, the current layer is still scrolled on screen, layers
                // reloaded and the scroll layout refreshed; the result is always false here.
                RequestChildOnScreen(false);
                layerController.ControlLayer(Command.OnReloadLayer);
                scrollView.GetScrollView().UpdateLayout();
                return false;
            }
        }

        /// <summary>
        /// Needs backgroundView from CreateBackground, so CreateViews calls CreateBackground first;
        /// scrollView and background must already be set when this runs.
        /// </summary>
        protected virtual void CreateScrollView()
        {
            Layout bgFrame = backgroundView.GetBGFrame();
            scrollView.GetBGLayout().KeyEvent += OnKeyEvent;
            layerController.SetLayerController(bgFrame, scrollView, background);

            // Invisible focusable view used as a place to hold focus while the real target is not
            // yet ready.
            dummyView = new Component()
            {
                Focusable = true,
                Opacity = 0,
            };
            dummyView.KeyEvent += OnDummyViewKeyEvent;
            bgFrame.Add(dummyView);

            ScrollViewUpdateLayout();
            bgFrame.UpdateLayout();
        }

        /// <summary>
        /// Handles keys that reach the dummy view: in left-to-right layout Left, and in
        /// right-to-left layout Right, cancels a pending refocus and returns false so the key is
        /// not consumed. Every other key-down is consumed, and key-up or null keys are not.
        /// </summary>
        private bool OnDummyViewKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key != null)
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    switch (e.Key.KeyPressedName)
                    {
                        case "Left":
                            // Inside this case the key name is "Left", so only the left-to-right
                            // clause can match.
                            if (reFocusTimer.IsRunning()
                                && ((SystemProperty.Instance.UIDirection == UIDirection.RTL && e.Key.KeyPressedName == "Right")
                                || ((SystemProperty.Instance.UIDirection == UIDirection.LTR && e.Key.KeyPressedName == "Left"))))
                            {
                                reFocusTimer.Stop();
                                return false;
                            }
                            return true;
                        case "Right":
                            // Inside this case the key name is "Right", so only the right-to-left
                            // clause can match.
                            if (reFocusTimer.IsRunning()
                                && ((SystemProperty.Instance.UIDirection == UIDirection.RTL && e.Key.KeyPressedName == "Right")
                                || ((SystemProperty.Instance.UIDirection == UIDirection.LTR && e.Key.KeyPressedName == "Left"))))
                            {
                                reFocusTimer.Stop();
                                return false;
                            }
                            return true;
                        default:
                            return true;
                    }
                }
            }
            return false;
        }


        private void HideAnimationFinished(object sender, EventArgs args)
        {
            FSLogger.Debug(LogTag + ".HideAnimationFinished");

        }

        /// <summary>
        /// Attached to the scroll view's background layout; only Up and Down key-downs are acted
        /// on, and Left, Right and all other keys return false.
        /// </summary>
        protected bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key != null)
            {
                FSLogger.Debug("csm OnKeyEvent " + e.Key.KeyPressedName);
                if (e.Key.State == Key.StateType.Down)
                {
                    FSLogger.Debug("Key : " + e.Key.KeyPressedName);

                    switch (e.Key.KeyPressedName)
                    {
                        case "Up":
                        case "Down":
                            return KeyProcess(SetFocusType.AutoFocus, e.Key.KeyPressedName);
                        case "Left":
                        case "Right":
                            break;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Moves focus one group up or down. At either end of the list it returns
        /// PSystemUtil.workMode instead of moving. For example, with 5 groups and CurrentTileCount
        /// 4, Down gives 5 &lt;= 5, so nothing moves. Otherwise the result is true once the key
        /// passes the throttle, even if focus could not move.
        /// </summary>
        private bool KeyProcess(SetFocusType focusType, string keyEvent)
        {
            // Any earlier dummy-parking is undone so the dummy view cannot take focus from real
            // tiles.
            DummyViewFocusable(false);
            // The && pairs bind before ||, so this reads as (first group and Up) or (last group
            // and Down).
            if (layerController.CurrentTileCount == 0 && keyEvent == "Up" ||
                vm.GetGroupList().Count <= (layerController.CurrentTileCount + 1) && keyEvent == "Down")
            {
                FSLogger.Debug("OnKeyEvnet");
                if (PSystemUtil.workMode)
                {
                    return true;
                }
                return false;
            }
            if (keyEventInteval.IsRunning())
            {
                FSLogger.CheckTime("Ignore key event - " + keyEvent);
                return true;
            }
            keyEventInteval.Start();



            // Position and index are saved before the step so a failed move can restore them.
            layerController.SetPrePosition();
            int currentTileCount = layerController.CurrentTileCount;
            layerController.CurrentTileCount = keyEvent == "Down" ?
                 layerController.CurrentTileCount + 1 : layerController.CurrentTileCount - 1;

            // AutoFocus scans onward from the new index in the key direction; on failure it leaves
            // CurrentTileCount at the last index tried, so the saved value is put back.
            if (!AutoFocus(focusType, true, keyEvent))
            {
                layerController.CurrentTileCount = currentTileCount;
                layerController.MoveFocusLayer(false);
            }

            return true;
        }

        /// <summary>
        /// Makes the dummy view focusable, gives it focus and reports focus as being in the content
        /// area, so other parts still treat content as focused.
        /// </summary>
        private void FocusToDummyView()
        {
            DummyViewFocusable(true);
            FSLogger.Debug("FocusToDummy");
            FocusManager.Instance.SetCurrentFocusView(dummyView);
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusMoved, new FocusState(FocusType.Content));
        }

        /// <summary>
        /// Scrolls the background layer for the current group index into view and re-checks layer
        /// visibility; a missing layer is skipped, and exceptions are logged and swallowed.
        /// </summary>
        private void RequestChildOnScreen(bool withAnimation)
        {
            try
            {
                Layout childLayout = layerController.GetBackground()?.GetBackgroundLayer(layerController.CurrentTileCount);
                if (childLayout != null)
                {
                    scrollView.RequestChildOnScreen(childLayout, withAnimation);
                    layerController.ControlLayer(Command.CheckVisibility, new CommandArgs(true));
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Writes the property only when it changes.
        /// </summary>
        private void DummyViewFocusable(bool focusable)
        {
            if (dummyView.Focusable != focusable)
            {
                dummyView.Focusable = focusable;
            }
        }

        /// <summary>
        /// Tries to focus the group at the current index; InitFocus also resets the layer
        /// controller, and on success the group is scrolled into view.
        /// </summary>
        internal bool TrySetFocus(SetFocusType focusType, bool withAnimation)
        {
            if (layerController.TrySetFocus(focusType))
            {
                if (focusType == SetFocusType.InitFocus)
                {
                    layerController.OnReset();
                }
                RequestChildOnScreen(withAnimation);
                return true;
            }
            FSLogger.Debug($"{LogTag}.TrySetFocus focusType : {focusType}");
            return false;
        }
        internal void OnHideAfterAnimation()
        {
            layerController.ControlLayer(Command.OnHideAfterAnimation);

            ScrollViewUpdateLayout();
            scrollView.Hide();
        }

        internal void UnSubscribeKeyEvent()
        {
            layerController.ControlLayer(Command.UnSubscribeKeyEvent, null);
        }

        /// <summary>
        /// Restarts the reload debounce. When content is focused, the view model is started and the
        /// page is shown, the group index is reset first so the reload starts from the top. The
        /// delay is 200 ms while CurrentState.Shown is true and 30 s otherwise, so hidden pages
        /// reload far less often.
        /// </summary>
        private void ReloadContentView()
        {
            updateTimer.Stop();
            if (CurrentState.IsFocused(FocusType.Content) && vmStart && onShow)
            {
                FSLogger.Info(LogTag + ".ReloadContentView");

                layerController.ResetCurrentTileCount();
                layerController.SetPrePosition();
            }
            updateTimer.Interval = (uint)(CurrentState.Shown ? 200 : 30 * 1000);
            updateTimer.Start();
        }

        /// <summary>
        /// Tile additions, tile removals and group resets all go through the same debounced reload;
        /// other event types are ignored.
        /// </summary>
        public override void OnNotify(PageViewModelEventArgs args)
        {
            FSLogger.Debug($"{LogTag}.Content Get Notified: {args.ToString()} {args.Type.ToString()} {args.Parent?.Tile} {args.Tile?.Tile}");
            switch (args.Type)
            {
                case PageEventArgs.PageEventType.TileAdded:
                case PageEventArgs.PageEventType.TileRemoved:
                    ReloadContentView();
                    break;
                case PageEventArgs.PageEventType.GroupReset:
                    ReloadContentView();
                    break;
            }
        }

        private void OnUpdateGroup(int groupIndex, TileViewModel tile)
        {
            layerController.OnUpdateGroup(groupIndex, tile);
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
        /// Loads layers, with initCount passed through and the second argument true when the page
        /// is not shown. On failure it schedules ReloadContentView, and since that ends in
        /// UpdateContent, which calls LoadPage again, loading is retried each interval until it
        /// succeeds.
        /// </summary>
        internal void LoadPage(bool initCount)
        {
            using (CheckTime t = new CheckTime(LogTag + ".ContentView.LoadContent"))
            {
                if (layerController.LoadLayer(initCount, !CurrentState.Shown))
                {
                    scrollView.UpdateLayout(BaseScrollView.Type.ScrollView);

                }
                else
                {
                    ReloadContentView();
                }

            }
        }

        /// <summary>
        /// In low-performance mode, focus entering content resumes the PageShown loop when items
        /// are still unloaded.
        /// </summary>
        private void FocusedToContent()
        {
            FSLogger.Debug(LogTag + ".ContentView.FocusedToContent");
            if (VPGUIConfig.LOW_PERF_MODEL && !onShowTimer.IsRunning() && vm.HasUnloadItems)
            {
                onShowTimer.Start();
            }
        }

        /// <summary>
        /// In low-performance mode, focus moving to the system area pauses the PageShown loop.
        /// </summary>
        private void FocusedToSystem()
        {
            FSLogger.Debug(LogTag + ".ContentView.FocusedToSystem");

            if (VPGUIConfig.LOW_PERF_MODEL && onShowTimer.IsRunning())
            {
                onShowTimer.Stop();
            }
        }

        private void ScrollViewUpdateLayout()
        {
            scrollView.UpdateLayout(BaseScrollView.Type.ScrollView);
        }

        /// <summary>
        /// False when vm is null or it has no visible layer.
        /// </summary>
        internal bool IsFocusable()
        {
            if (vm?.HasVisibleLayer() ?? false)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Finds a group that accepts focus, starting at CurrentTileCount. "Down" scans toward the
        /// end, "Up" toward index 0, and "None" does both. With groups 0-4, current 2 and "None",
        /// it tries 2, 3, 4, then 2, 1, 0. A pending reload is run first instead, with focus
        /// forced.
        /// </summary>
        internal bool AutoFocus(SetFocusType focusType, bool withAnimation, string direction, bool isDelay = false)
        {
            // Layers may be stale while a reload is pending, so the reload is run now and focus is
            // set inside it.
            if (updateTimer.IsRunning())
            {
                updateTimer.Stop();
                FSLogger.Info(LogTag + ".AutoFocus with UpdateTimer");
                return UpdateContent(focusType, withAnimation, direction, true);
            }

            using (CheckTime t = new CheckTime($"{LogTag}.AutoFocus focusType : {focusType}, " +
                $"currentTileCount : {layerController.CurrentTileCount} withAnimation: {withAnimation}, direction: {direction}"))
            {
                int currentCount = layerController.CurrentTileCount;

                // Focus moving group layer
                if (layerController.TrySetFocusMovingTile(currentCount))
                {
                    return true;
                }

                DummyViewFocusable(false);

                if (direction == "Down" || direction == "None")
                {
                    for (int i = currentCount; i < vm.GetGroupList().Count; i++)
                    {
                        layerController.CurrentTileCount = i;
                        if (TrySetFocus(focusType, withAnimation))
                        {
                            FSLogger.Info($"TrySetFocus currentTileCount: {layerController.CurrentTileCount}");
                            return true;
                        }
                    }
                }
                // The upward scan counts from the saved currentCount, not from where the downward
                // scan stopped.
                if (direction == "Up" || direction == "None")
                {
                    for (int i = 0; i <= currentCount; i++)
                    {
                        layerController.CurrentTileCount = currentCount - i;
                        if (TrySetFocus(focusType, withAnimation))
                        {
                            FSLogger.Info($"TrySetFocus currentTileCount: {layerController.CurrentTileCount}");
                            return true;
                        }
                        // Reaching group 0 without success ends the search with false.
                        if (layerController.CurrentTileCount == 0)
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Focus moving to the side bar cancels any pending reload and any deferred refocus.
        /// </summary>
        private void FocusedToSideBarState(bool animate)
        {
            FSLogger.Debug(LogTag + ".ContentView.FocusedToPartial");

            updateTimer.Stop();
            reFocusTimer.Stop();
        }

        /// <summary>
        /// Rebuilds the page from the first group: clears the layer controller's focus flag,
        /// reloads with the count reset, makes the background fully opaque, scrolls group 0 into
        /// view and resets the layer controller.
        /// </summary>
        internal void ResetScrollView(bool withAnimation)
        {
            FSLogger.Debug($"{LogTag}.Reset");

            layerController.HasFocus = false;

            LoadPage(true);

            backgroundView?.SetBGOpacity(1f);

            Layout childLayout = layerController.GetBackground()?.GetBackgroundLayer(0);

            if (childLayout != null)
            {
                scrollView.RequestChildOnScreen(childLayout, withAnimation);
            }
            layerController.OnReset();

        }

        /// <summary>
        /// Must be called before Start; parent is read with "as", so rootLayout is null when parent
        /// is not a Layout.
        /// </summary>
        public override void CreateViews(object parent)
        {
            rootLayout = parent as Layout;
            CreateBackground();
            CreateScrollView();
        }

        /// <summary>
        /// Background colours and images come from the view model root; the high-contrast colour,
        /// high-contrast image and dim values are fetched alongside the defaults.
        /// </summary>
        private void CreateBackground()
        {
            BackgroundUtil.GetBackgroundResource(vm.GetRoot(),
                out string defColor, out string defImage, out string hCColor, out string hCImage, out string bgDim);
            backgroundView = new BackgroundView(rootLayout, defColor, defImage, hCColor, hCImage, bgDim);
        }

        /// <summary>
        /// Makes the page visible, relayouting first if the orientation changed while hidden, runs
        /// any pending reload at once, and restarts the PageShown loop when items are still
        /// unloaded.
        /// </summary>
        public override void OnShow(bool withAni)
        {
            using (CheckTime t = new CheckTime($"{LogTag}.ContentView.OnShow, withAni = {withAni}"))
            {
                if (onShow)
                {
                    return;
                }
                onShow = true;
                // Showing clears the low-memory state, so onShowTimer may run again.
                lowMemory = false;

                if (currentPortraitMode != CurrentState.PortraitMode)
                {
                    OnAngleChanged();
                }

                layerController.ControlLayer(Command.OnShow);
                layerController.ControlLayer(Command.CheckVisibility, new CommandArgs(true));

                scrollView.GetScrollView().Opacity = 1.0f;
                scrollView.Show();
                backgroundView.Show();
                // A reload debounced while hidden (up to 30 s) is run immediately rather than
                // waiting.
                if (updateTimer.IsRunning())
                {
                    FSLogger.Info("UpdateContent");
                    updateTimer.Stop();
                    UpdateContent(SetFocusType.AutoFocus, false, "None");
                }

                onShowTimer.Stop();
                if (!lowMemory && vm.HasUnloadItems)
                {
                    FSLogger.Debug("onShowTimer Start");
                    onShowTimer.Start();
                }
            }

        }

        /// <summary>
        /// Hides the page, stops the PageShown loop and sets the scroll view opacity to 0 before
        /// hiding it.
        /// </summary>
        public override void OnHide()
        {
            using (CheckTime t = new CheckTime(LogTag + ".ContentView.OnHide"))
            {
                if (!onShow)
                {
                    return;
                }
                onShow = false;
                onShowTimer.Stop();

                layerController.ControlLayer(Command.OnHide);

                scrollView.GetScrollView().Opacity = 0.0f;
                scrollView.Hide();
                backgroundView.Hide();
            }
        }

        public override Tile GetFocusedTile()
        {
            return layerController.GetFocusedTile();
        }

        /// <summary>
        /// Final teardown: unhooks observers and events before destroying each object, then sets
        /// the fields to null, so no other member should be called afterwards.
        /// </summary>
        public override void OnDestroy()
        {
            using (CheckTime t = new CheckTime(LogTag + ".ContentView.OnDestroy"))
            {
                vm.RemoveObserver(this);

                layerController.FocusToDummy -= FocusToDummyView;
                layerController.Destroy();
                layerController = null;

                vm.Destroy();

                scrollView.GetBGLayout().KeyEvent -= OnKeyEvent;
                scrollView.Destroy();
				scrollView = null;

                backgroundView.Destroy();
                backgroundView = null;

                EraseUtil.DisposeAndEraseTimer(ref keyEventInteval);
                EraseUtil.DisposeAndEraseTimer(ref updateTimer);
                EraseUtil.DisposeAndEraseTimer(ref reFocusTimer);
                EraseUtil.DisposeAndEraseTimer(ref onShowTimer);
                EraseUtil.DisposeAndEraseTimer(ref keyTimer);

                dummyView.KeyEvent -= OnDummyViewKeyEvent;
                EraseUtil.DisposeAndErase(ref dummyView);
            }
        }

        /// <summary>
        /// Marks the view model started, subscribes to it, builds and resets it, then rebuilds the
        /// scroll view from the first group without animation.
        /// </summary>
        public override void Start()
        {
            using (CheckTime t = new CheckTime(LogTag + ".ContentView.start"))
            {
                vmStart = true;
                vm.AddObserver(this);
                vm.CreateViewModel();
                vm.Reset();
                ResetScrollView(false);
            }
        }

        /// <summary>
        /// The layer controller always sees the transition first; then side bar, content and system
        /// focus each get their own handling. Leaving content for the window only saves the layer
        /// position.
        /// </summary>
        public override void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            layerController.OnFocusTransition(oldFocus, newFocus, animate);

            if (newFocus.Type == FocusType.SideBar)
            {
                FocusedToSideBarState(animate);
            }
            else if (newFocus.Type == FocusType.Content)
            {
                FocusedToContent();
            }
            else if (newFocus.Type == FocusType.System)
            {
                FocusedToSystem();
            }
            else if (oldFocus.Type == FocusType.Content && newFocus.Type == FocusType.Window)
            {
                layerController.SetPrePosition();
            }
        }

        /// <summary>
        /// vmStart is cleared at once so timers stop restoring focus, while removing the view model
        /// and the observer is handed to FSEventManager.Send; keepVM keeps the view model data.
        /// </summary>
        public override void Stop(bool keepVM)
        {
            using (CheckTime t = new CheckTime(LogTag + ".ContentView.Stop"))
            {
                vmStart = false;
                FSEventManager.Send(o =>
                {
                    if (!keepVM)
                    {
                        vm.RemoveViewModel();
                    }
                    vm.RemoveObserver(this);
                });
            }
        }

        /// <summary>
        /// Replays the saved refocus request first; if that fails, or an explicit tile was passed,
        /// the caller's own request is applied and its result returned.
        /// </summary>
        private bool RefocusToPage(SetFocusType focusType, Tile curr, bool withAni)
        {
            bool ret = SetFocusToPageView(refocusType, refocusFocusTile, refocusWithAni);
            FSLogger.Debug("refocusFocusTile = " + refocusFocusTile?.ID + " curr = " + curr?.ID);
            if (!ret || curr != null)
            {
                ret = SetFocusToPageView(focusType, curr, withAni);
            }
            return ret;
        }

        /// <summary>
        /// defaultFocus true maps to InitFocus and false to Tile. While the side bar holds focus
        /// (unless the power state is Platform or this is the first focus), the request is saved,
        /// focus is parked on the dummy view and reFocusTimer applies it later; true is returned in
        /// that case.
        /// </summary>
        public override bool SetFocus(bool defaultFocus, Tile curr, bool withAni)
        {
            bool initFocus = !defaultFocus;
            SetFocusType focusType = initFocus ? SetFocusType.Tile : SetFocusType.InitFocus;
            // A refocus already pending is cancelled and run now together with this request; the
            // result is ignored and true returned.
            if (reFocusTimer.IsRunning())
            {
                reFocusTimer.Stop();
                RefocusToPage(focusType, curr, withAni);
                return true;
            }
            FSPowerManager p = new FSPowerManager();
            if (CurrentState.IsFocused(FocusType.SideBar) && p.PowerState() != FSPowerManager.State.Platform && !CurrentState.FirstFocus)
            {
                refocusType = focusType;
                refocusFocusTile = curr;
                refocusWithAni = withAni;
                reFocusTimer.Start();
                FocusToDummyView();
                FSLogger.Debug($"Start ReFocusTimer. initFocus : {refocusType} curr : {curr?.ID} withAni : {withAni}");
                return true;
            }
            FSLogger.Debug($"SetFocus initFocus : {initFocus} curr : {curr?.ID} withAni : {withAni}");

            return SetFocusToPageView(focusType, curr, withAni);
        }

        /// <summary>
        /// Focuses a given tile, or falls back to AutoFocus from the current group when the tile is
        /// null or cannot take focus. If the tile took focus but its layer needs updating, the page
        /// is refocused with InitFocus instead of scrolling to it.
        /// </summary>
        private bool SetFocusToPageView(SetFocusType focusType, Tile curr, bool withAni)
        {
            if (curr == null)
            {
                return AutoFocus(focusType, withAni, "None");
            }
            FSLogger.Debug(LogTag + ".TrySetFocus - " + curr.ID);
            if (layerController.TrySetFocus(curr, out bool needLayerUpdate))
            {
                if (needLayerUpdate)
                {
                    return AutoFocus(SetFocusType.InitFocus, withAni, "None");
                }
                else
                {
                    RequestChildOnScreen(withAni);
                    return true;
                }
            }
            return AutoFocus(focusType, withAni, "None");
        }

        /// <summary>
        /// Records the new orientation, recomputes window size, relayouts the background and
        /// layers, then scrolls and lays out everything in a callback passed to
        /// FSEventManager.Send.
        /// </summary>
        private void OnAngleChanged()
        {
            currentPortraitMode = CurrentState.PortraitMode;
            VPGUIConfig.ResetWindowSize();
            backgroundView.OnAngleChanged();
            layerController.ControlLayer(Command.OnRelayout);
            FSEventManager.Send(o =>
             {
                 RequestChildOnScreen(false);
                 scrollView.UpdateLayout(BaseScrollView.Type.All);
             });
        }

        /// <summary>
        /// Dispatches named state changes; "OnDimStateChanged" and "LowMemory" cast param1 to bool,
        /// which throws if it holds another type.
        /// </summary>
        public override void OnStateChanged(string state, object param1, object param2 = null)
        {
            switch (state)
            {
                case "OnAngleChanged":
                    // The relayout only happens when param1 is a UnitSize.
                    if (param1 is UnitSize)
                    {
                        FSLogger.Info(LogTag + ".OnAngleChanged");
                        OnAngleChanged();
                    }
                    break;
                case "OnHighContrastChanged":
                    layerController.GetBackground()?.OnHighContrastChanged();
                    layerController.ControlLayer(Command.OnHighContrastChanged);
                    break;
                case "OnEnlargeChanged":
                    layerController.ControlLayer(Command.OnEnlargeChanged);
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
                    RequestChildOnScreen(false);
                    break;
                // The low-memory flag is always stored; when set while the page is hidden, the
                // view model is rebuilt and the layer controller releases resources through
                // LowMemory.
                case "LowMemory":
                    lowMemory = (bool)param1;
                    if ((bool)param1 && !onShow)
                    {
                        vm.CreateViewModel();
                        vm.Reset();
                        layerController.LowMemory();
                    }
                    break;
                case "CancelMenuMode":
                    layerController.CancelEditMode();
                    break;
            }
        }

        /// <summary>
        /// Tries to focus the tile first and, when no layer update is needed, scrolls it into view
        /// with animation only while the page is shown; the move request itself is always passed to
        /// the layer controller.
        /// </summary>
        public override bool RequestMove(Tile tile, bool timeout = false)
        {
            if (layerController.TrySetFocus(tile, out bool needLayerUpdate))
            {
                if (!needLayerUpdate)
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

        /// <summary>
        /// Asks the layers to leave edit mode, then returns the layer controller's move-mode cancel
        /// result.
        /// </summary>
        public override bool CancelMoveMode()
        {
            layerController.ControlLayer(Command.RequestCancelEditMode);
            return layerController.CancelMoveMode();
        }
        /// <summary>
        /// Sends the same edit-mode cancel command as CancelMoveMode but always returns true.
        /// </summary>
        public bool CancelMenuMode()
        {
            layerController.ControlLayer(Command.RequestCancelEditMode);
            return true;
        }

    }
}
