/*
 * Connects a single full-screen FullView to the app lifecycle, window focus changes, accessibility
 * config changes and the view events broadcast through ViewEventHandler. Start registers this
 * object for view events, installs a key-check break handler and the window focus handler, builds
 * FullView and its model, then requests the first screen and initializes widgets; Stop undoes
 * these registrations. Most runtime work arrives through OnViewEvent, which forwards to fullView
 * and updates shared CurrentState flags such as Shown, WindowFocused, FocusedState, MovingState
 * and TtsEnabled. Focus state changes pass through DoFocusTransition, while GUIDef.DUMMY_FOCUS
 * holds focus requests back until the window first gains focus. Start must run before any method
 * that uses fullView.
 */
using System;
using System.Runtime;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Implements both config-change callbacks (OnChange) and view-event callbacks (OnViewEvent),
    /// so it is registered with FSConfigAdapter and ViewEventHandler in Start and removed from both
    /// in Stop.
    /// </summary>
    class ViewController : IConfigIntListener, IViewListener
    {
        /// <summary>
        /// Assigned in CreateFullView and set to null in Stop; nearly every method dereferences it
        /// directly, so they must run between those two calls.
        /// </summary>
        private FullView fullView = null;
        /// <summary>
        /// Holds the last FocusToSideBar, FocusToPage, FocusToSystem or FocusToPartialUI event
        /// received while GUIDef.DUMMY_FOCUS is set; a later event overwrites an earlier one, so
        /// only the newest request is replayed.
        /// </summary>
        private ViewEvent? initFocusViewEvent = null;
        private ViewEventArgs initFocusViewEventArgs = null;
        /// <summary>
        /// Set by RequestMenu and consumed by the next NotifyFocusModel carrying a Popup MenuState,
        /// which decides whether the menu_hidden BPI event is sent.
        /// </summary>
        private bool menuRequested = false;
        /// <summary>
        /// Passed through to fullView.SwitchPage on every ShowPage and BACK_TO_ROOT_PAGE event.
        /// </summary>
        private bool callByResume = false;

        /// <summary>
        /// Safety timeout for the on-select loading indicator; its interval is in milliseconds and
        /// is reset each time ShowOnSelectLoading arrives.
        /// </summary>
        private Tizen.NUI.Timer LoadingTimer = null;

        public ViewController()
        {
            // Field initializers run before the constructor body, so the timer is always null here
            // and is created exactly once per instance.
            if (LoadingTimer == null)
            {
                LoadingTimer = new Tizen.NUI.Timer(10000); // set default timeout 10s
                // On expiry the loading indicator is dismissed and focus is reapplied to the
                // current focus type; returning false stops the NUI timer so it does not tick
                // again.
                LoadingTimer.Tick += (object source, Tizen.NUI.Timer.TickEventArgs e) =>
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.DismissOnSelectLoading, null);
                    FocusTo(CurrentState.FocusedState.Type);
                    return false;
                };
            }
        }

        /// <summary>
        /// The timing points logged through checkTime split start-up into the steps below; an
        /// exception inside the try block is only logged, so later steps are skipped and, for
        /// example, fullView stays null if CreateFullView throws.
        /// </summary>
        public void Start()
        {
            using (var checkTime = new CheckTime("Start"))
            {
                // Registration happens outside the try block, so this object receives view events
                // even when a later start-up step fails.
                ViewEventHandler.GetInstance().RegisterEvent(this);
                try
                {
                    // NUI's keypress event for detecting not arrived event
                    FSEventManager.EventBreakHandler checkNotArrivedKeyEvent = new FSEventManager.EventBreakHandler(CheckNotArrivedKeyEvent);
                    // FSEventManager calls CheckNotArrivedKeyEvent through this handler; the
                    // handler stays installed after Stop.
                    FSEventManager.SetEventBreakHandler(checkNotArrivedKeyEvent);

                    // window focus changed event
                    Window.Instance.FocusChanged += WindowFocusChanged;
                    // Runs before CreateFullView so the transparent focus indicator is in place
                    // before any view can take key focus.
                    SetFocusStyle();
                    checkTime.Check("step0");
                    CreateFullView();
                    checkTime.Check("CreateFullView");

                    // Requested only after fullView exists, so page data arriving for the first
                    // screen has a view and model to land in.
                    RequestManager.GetInstance().RequestCreate("s/firstscreen");

                    Singleton.Resolve<WidgetManager>().InitWidget();
                    // Only these two keys are registered; OnChange throws for any other key it
                    // receives.
                    FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.HIGH_CONTRAST_TEXT, this);
                    FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.ENLARGE, this);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                checkTime.Check("step1");
            }
        }


        /// <summary>
        /// Returns true without consulting KeyChecker while the window is unfocused, the KeyChecker
        /// result while focused, and false if that check throws.
        /// </summary>
        bool CheckNotArrivedKeyEvent()
        {
            try
            {
                bool ret = true;
                if (CurrentState.WindowFocused)
                {
                    ret = KeyChecker.GetInstance().CheckNotArrivedKeyEvent();
                }
                return ret;
            }
            catch (Exception e)
            {
                FSLogger.Exception(new Exception($"{e}"));
                return false;
            }
        }

        /// <summary>
        /// Guards the deferral in WindowFocusChanged: a focus gain while not shown is re-posted
        /// once, and the re-posted call sees this flag set and processes the gain.
        /// </summary>
        private bool preWindowFocusGained = false;

        /// <summary>
        /// Has two branches keyed on CurrentState.Shown: while hidden it only records window focus,
        /// while shown it restores or tears down focus, TTS and AV mute state.
        /// </summary>
        void WindowFocusChanged(object sender, Window.FocusChangedEventArgs focusChangedEventArgs)
        {
            using (var checkTime = new CheckTime("CT:WindowFocusChanged"))
            {
                FSLogger.InfoC("FocusGained=%s1, shown=%s2, preWindowFocusGained=%s3", focusChangedEventArgs.FocusGained ? "T" : "F", CurrentState.Shown ? "T" : "F", preWindowFocusGained ? "T" : "F");
                if (!CurrentState.Shown)
                {
                    // AD will intercept fs's suspended state during deep slepp.
                    if (focusChangedEventArgs.FocusGained && !preWindowFocusGained)
                    {
                        // Trace: a gain arrives with the flag false, so the flag becomes true, the
                        // same handler is queued at HIGHER priority and this call returns; the
                        // queued call finds the flag true, records WindowFocused = true and clears
                        // the flag.
                        preWindowFocusGained = true;
                        FSEventManager.Send((FSEventManager.Object o) =>
                        {
                            WindowFocusChanged(sender, focusChangedEventArgs);
                        }, null, FSEventManager.Priority.HIGHER);
                        return;
                    }
                    // A loss while hidden also reaches here directly, since the deferral only
                    // applies to gains.
                    CurrentState.WindowFocused = focusChangedEventArgs.FocusGained;
                    if (CurrentState.WindowFocused == false)
                    {
                        // when window focus lose, FS get 'not arrived' key event.
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.DismissOnSelectLoading, null);
                    }
                    preWindowFocusGained = false;
                }
                else
                {

                    // While shown, TTS follows window focus: enabled on gain, disabled on loss.
                    CurrentState.TtsEnabled = focusChangedEventArgs.FocusGained;

                    if (focusChangedEventArgs.FocusGained)
                    {
                        FSLogger.InfoC("dummy:%s1 viewType:%s2 window:%s3 init:%s4", GUIDef.DUMMY_FOCUS ? "T" : "F", FSLogger.GetEnumName(CurrentState.FocusedViewType()), CurrentState.WindowFocused ? "T" : "F", !initFocusViewEvent.HasValue? "" : FSLogger.GetEnumName(initFocusViewEvent));

                        // Only the first gain after a loss restores state; a gain while
                        // WindowFocused is already true changes nothing beyond TtsEnabled.
                        if (CurrentState.WindowFocused == false)
                        {
                            CurrentState.WindowFocused = true;

                            // AV mute is adjusted only when the current show mode is in the Full
                            // state; partial modes leave audio and video as they are.
                            if (CurrentState.GetShowModeState(CurrentState.CurrentMode) == ShowModeState.Full)
                            {
                                ControlAVMuteByFocused();
                            }
                            if (GUIDef.DUMMY_FOCUS  && (CurrentState.FocusedViewType() != FocusType.PopupVisible)) // display off/on, popup만 visible일 경우 focus_to하면 sideBar가 보임
                            {
                                GUIDef.DUMMY_FOCUS = false;
                                // DUMMY_FOCUS was cleared just above, so the replayed event
                                // reaches OnViewEvent's normal branch instead of being parked
                                // again; the parked event and args are cleared so they are
                                // replayed only once.
                                if (initFocusViewEvent != null)
                                {
                                    ViewEventHandler.GetInstance().SendViewEvent((ViewEvent)initFocusViewEvent, initFocusViewEventArgs);
                                    initFocusViewEvent = null;
                                    initFocusViewEventArgs = null;
                                }
                                else
                                {
                                    // cold boot인 상황에서는 먼저 불렀던 OnShow가 리턴되기전에 SetFocus가 호출되므로 위에있는 FocusTo가 무시되므로 따로 호출해준다.
                                    fullView.SetFocusToPage(true);
                                }
                            }
                            else
                            {
                                GUIDef.DUMMY_FOCUS = false;
                                // With the power state ON the page takes its default focus; any
                                // other power state reapplies the current focus view type through
                                // FocusTo.
                                var powerMgr = new FSPowerManager();
                                if (powerMgr.PowerState() == FSPowerManager.State.ON)
                                {
                                    fullView.SetFocusToPage(true);
                                }
                                else
                                {
                                    // <fix> #258438 Unexpected focus position
                                    FocusTo(CurrentState.FocusedViewType());
                                }
                            }

                            // IsColdBoot is left set on Android TV builds, while IsInstantOn and
                            // PausedWithShow are always cleared after the first restored gain.
                            if (!GUIDef.ANDROID_TV_FLAG)
                            {
                                CurrentState.IsColdBoot = false;
                            }
                            CurrentState.IsInstantOn = false;
                            CurrentState.PausedWithShow = false;
                        }
                    }
                    else
                    {
                        // Focus loss while shown: loading is dismissed, the deferral flag is reset
                        // and an active move mode is cancelled before any temporary focus is
                        // popped.
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.DismissOnSelectLoading, null);
                        preWindowFocusGained = false;
                        if (CurrentState.MovingState)
                        {
                            fullView.CancelMoveMode();
                        }

                        // A visible popup is popped only when WidgetManager reports no external
                        // widget; otherwise focus state is left as is.
                        if (CurrentState.IsFocused(FocusType.PopupVisible))
                        {
                            // 외부앱 popup은 visible popup 대신 외부 앱으로 바로 focus전환되므로, pop하면 홈으로 불필요한 exit가 날아가서 예외처리한다.
                            var external = Singleton.Resolve<WidgetManager>().IsExternalMangoWidgetExist();
                            FSLogger.DebugC("external mango widget %s1", external ? "T" : "F");
                            if (!external)
                            {
                                PopFocus();
                            }
                        }
                        else if (CurrentState.CurrentMode != ShowMode.Partial
                          && (CurrentState.IsFocused(FocusType.Popup) || CurrentState.IsFocused(FocusType.SidePopupInSystem)
                          || CurrentState.IsFocused(FocusType.Group))
                          )
                        {
                            // In Partial mode Popup, SidePopupInSystem and Group focus are kept
                            // across the focus loss; in other modes they are popped back to their
                            // return state.
                            PopFocus();
                        }

                        checkTime.Check();
                        // Runs after PopFocus, so any NUI key focus that PopFocus's FocusTo may
                        // have set is cleared while the window is unfocused.
                        CurrentState.WindowFocused = false;
                        FocusManager.Instance.ClearFocus();
                    }
                }
            }
        }

        /// <summary>
        /// Decision order: Android TV always mutes AV; with no focused tile it mutes AV when paused
        /// with show or when a non-media page tile is selected, skips muting during instant-on or
        /// cold boot, and otherwise mutes video only; with a focused tile it checks the layer tile.
        /// </summary>
        private void ControlAVMuteByFocused()
        {
            FSLogger.InfoC("%s1 is focused tile", CurrentState.FocusedTile?.ID);
            if (GUIDef.ANDROID_TV_FLAG)
            {
                Singleton<TVServiceController>.GetInstance().MuteAV();
            }
            else if (CurrentState.FocusedTile == null)
            {
                if (CurrentState.PausedWithShow == true)
                {
                    Singleton<TVServiceController>.GetInstance().MuteAV();
                }
                else if (!string.IsNullOrEmpty(CurrentStateManager.SelectedPageTile?.ID) && CurrentStateManager.SelectedPageTile.ID != GUIDef.MEDIA_TILE_ID)
                {
                    Singleton<TVServiceController>.GetInstance().MuteAV();
                }
                else if (CurrentState.IsInstantOn || CurrentState.IsColdBoot)
                {
                    FSLogger.InfoC("Skip MuteVideo");
                }
                else
                {
                    Singleton<TVServiceController>.GetInstance().MuteVideo();
                }
            }
            else
            {

                // The ancestor returned by GetParent with depth 2 is compared against the three
                // layer IDs below; when it is null nothing is muted or connected.
                var layerTile = NewPageModel.GetInstance().GetParent(CurrentState.FocusedTile, 2);
                if (layerTile != null)
                {
                    FSLogger.InfoC("%s1 is current layer", layerTile.ID);
                    if (( layerTile.ID == "s/livetv.row@OnNow") ||
                        (layerTile.ID == "d/dhcategory@WelrolorCategory_GROUP_ID_ONNOW") ||
                        (layerTile.ID == "d/dhcategory@WelrolorCategory_GROUP_ID_LIVETV_SETUP"))
                    {
                        // Inside these layers AV stays unmuted; the hint is "0" unless the
                        // recent-app state says the player was not running at boot, in which case
                        // the hint is "1" and video is connected.
                        if (CurrentState.ShownWithRecentApp != RecentAppSupportType.BOOT_STATE_PLAYER_NOT_RUNNING)
                        {
                            CurrentState.WindowHintTvsState = "0";
                        }
                        else
                        {
                            CurrentState.WindowHintTvsState = "1";
                            Singleton<TVServiceController>.GetInstance().ConnectToVideo(true, false);
                        }
                    }
                    else
                    {
                        Singleton<TVServiceController>.GetInstance().MuteAV();
                    }
                }
            }
        }

        /// <summary>
        /// A transparent indicator view replaces NUI's default focus indicator, so NUI draws no
        /// visible focus frame of its own.
        /// </summary>
        private void SetFocusStyle()
        {
            var indicator = new View();
            indicator.BackgroundColor = Color.Transparent;
            FocusManager.Instance.FocusIndicator = indicator;
        }

        public void SetCallByResume(bool callByResume)
        {
            this.callByResume = callByResume;
        }

        /// <summary>
        /// Reuses a FullViewModel already registered in Singleton, so the model and its
        /// NewPageModel observer are created once even across repeated Start calls; a fresh
        /// FullView is always built and then attached as the model's observer.
        /// </summary>
        private void CreateFullView()
        {
            FullViewModel fullViewModel = Singleton.Resolve<FullViewModel>();
            if (fullViewModel == null)
            {
                fullViewModel = new FullViewModel(NewPageModel.GetInstance());
                NewPageModel.GetInstance().AddObserver(fullViewModel);
                Singleton.Register(fullViewModel);
            }

            if (fullViewModel != null)
            {
                this.fullView = new FullView(fullViewModel);
                this.fullView.CreateViews();
                // The view subscribes to the model only after CreateViews has built its child
                // views.
                fullViewModel.AddObserver(fullView);
            }
            else
            {
                FSLogger.Exception(new Exception("FullViewModel is NULL"));
            }
        }

        /// <summary>
        /// Leaves fullView null, so calls that dereference it, such as Hide or OnViewEvent, must
        /// not follow Stop without another Start.
        /// </summary>
        public void Stop()
        {
            fullView.OnDestroy();
            fullView = null;

            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.HIGH_CONTRAST_TEXT, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.ENLARGE, this);
            Singleton.Resolve<WidgetManager>().DisposeWidget();
            Singleton.Resolve<WidgetManager>().HideExternalWidget();

            Window.Instance.FocusChanged -= WindowFocusChanged;

            ViewEventHandler.GetInstance().UnregisterEvent(this);
        }

        public void OnAppControlReceived()
        {
            CurrentState.TtsEnabled = true;
        }

        /// <summary>
        /// Prepares shared state before resuming: TTS on, FirstFocus set and LowMemory cleared; on
        /// cold boot the widget manager's boot recovery popup is shown.
        /// </summary>
        public void OnPreResume()
        {
            CurrentState.TtsEnabled = true;
            CurrentState.FirstFocus = true;
            if (CurrentState.IsColdBoot)
            {
                Singleton.Resolve<WidgetManager>().ShowPopupForAppRecorveryAtBoot();
            }
            CurrentState.LowMemory = false;
        }

        /// <summary>
        /// Calls fullView.OnShow only on the hidden-to-shown transition; the OnShow view event
        /// calls it unconditionally.
        /// </summary>
        public void OnShow()
        {
            FSLogger.DebugC("ViewController.OnShow");
            if (!CurrentState.Shown)
            {
                CurrentState.Shown = true;
                fullView.OnShow();
            }
            FSLogger.DebugC("ViewController.OnShow done");
        }

        /// <summary>
        /// Order matters: loading and move mode end first, widgets and the view are hidden,
        /// temporary focus is popped while Shown is still true, then Shown and WindowFocused are
        /// cleared and preloading starts.
        /// </summary>
        public void Hide()
        {
            LoadingTimer.Stop();
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.DismissOnSelectLoading, null);
            if (CurrentState.MovingState)
            {
                fullView.CancelMoveMode();
            }

            Singleton.Resolve<WidgetManager>().HideAll();

            SetOpacity(0);

            using (new CheckTime("fullView OnHide"))
            {
                fullView.OnHide();
            }

            if (CurrentState.IsFocused(FocusType.PopupVisible) || CurrentState.IsFocused(FocusType.Popup) || CurrentState.IsFocused(FocusType.SidePopupInSystem) || CurrentState.IsFocused(FocusType.Group) )
            {
                // Popup-like focus types are all popped on hide, unlike window focus loss, which
                // keeps some of them in Partial mode.
                PopFocus();
            }

            CurrentState.Shown = false;
            CurrentState.WindowFocused = false;

            RequestPreloading(true);

            // Only a mode whose state is Full is reset to None; partial modes survive the hide.
            if (CurrentState.GetShowModeState(CurrentState.CurrentMode) == ShowModeState.Full)
            {
                CurrentState.CurrentMode = ShowMode.None;
            }

            CurrentState.IsColdBoot = false;
        }

        /// <summary>
        /// A null tile is ignored; otherwise the page is asked to focus that tile ID without
        /// default focus.
        /// </summary>
        public void SetFocus(Tile focusTile)
        {
            if (focusTile != null)
            {
                fullView.SetFocusToPage(false, focusTile.ID, false);
            }
        }

        /// <summary>
        /// Maps each focus type to a FullView focus call; PartialUI and Group go to the partial UI
        /// only in AllAppsPartial or Partial mode and to the page's default focus otherwise;
        /// unknown types are only logged and focus is left unchanged.
        /// </summary>
        public void FocusTo(FocusType focusType, bool defaultFocus = false)
        {
            using (new CheckTime("CT:FocusTo"))
            {
                FSLogger.InfoC("FocusTo current type = %s1, new type = %s2 ", FSLogger.GetEnumName(CurrentState.FocusedState.Type), FSLogger.GetEnumName(focusType));
                switch (focusType)
                {
                    case FocusType.None:
                    case FocusType.SidePopup:
                        fullView.SetFocusToSideBar(null);
                        break;
                    case FocusType.Partial:
                    case FocusType.Popup:
                    case FocusType.Menu:
                        fullView.SetFocusToPage(defaultFocus);
                        break;
                    case FocusType.System:
                    case FocusType.SidePopupInSystem:
                        fullView.SetFocusToSystem(defaultFocus);
                        break;
                    case FocusType.PartialUI:
                    case FocusType.Group:
                        if ((CurrentState.CurrentMode == ShowMode.AllAppsPartial) || (CurrentState.CurrentMode == ShowMode.Partial))
                        {
                            fullView.SetFocusToPartialUI(defaultFocus);
                        }
                        else
                        {
                            fullView.SetFocusToPage(true);
                        }
                        break;
                    case FocusType.PopupVisible:
                        FocusToVisiblePopup();
                        break;
                    default:
                        FSLogger.ErrorC("Error focusing to %s1, return to launcher", FSLogger.GetEnumName(focusType));
                        break;
                }
            }
        }

        /// <summary>
        /// A visible message box takes focus; otherwise, unless the current state is already
        /// PopupVisible, the error is logged and the page takes focus; if the state is PopupVisible
        /// with no message box shown, nothing happens.
        /// </summary>
        private void FocusToVisiblePopup()
        {
            if (MessageBoxView.Instance.IsVisible())
            {
                MessageBoxView.Instance.FocusToSelf();
            }
            else if (!CurrentState.IsFocused(FocusType.PopupVisible))
            {
                FSLogger.ErrorC("Tried to focus to popup, but no visible popup found");
                fullView.SetFocusToPage();
            }
        }

        /// <summary>
        /// Skips a transition to a state equal to the current one unless forced; OnChange forces it
        /// to reapply the same state after restyling.
        /// </summary>
        private void DoFocusTransition(FocusState newFocus, bool forceOnSame = false)
        {
            if (!forceOnSame && newFocus.Equals(CurrentState.FocusedState))
            {
                FSLogger.InfoC("Focus transition: ignore, same focus type %s1", FSLogger.GetEnumName(newFocus.Type));
                return;
            }

            // Transitions animate only while the view is shown.
            var animate = CurrentState.Shown;
            FSLogger.InfoC("Focus transition: [%s1] -> [%s2], animate = %s3", FSLogger.GetEnumName(CurrentState.FocusedState.Type), FSLogger.GetEnumName(newFocus.Type), animate ? "T" : "F");
            using (new CheckTime("DoFocusTransition"))
            {

                FocusState oldFocus = CurrentState.FocusedState;
                // CurrentState is updated before fullView and OnFocusTransition run, so both see
                // the new state when they read CurrentState.
                CurrentState.FocusedState = newFocus;

                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.DismissOnSelectLoading, null);

                // The null-conditional call skips the view when fullView is null, as after Stop,
                // while this class's own OnFocusTransition still runs.
                fullView?.OnFocusTransition(oldFocus, newFocus, animate);
                OnFocusTransition(oldFocus, newFocus, animate);
            }
        }

        /// <summary>
        /// Acts only when the current focus state is a TemporaryState; it does not assign
        /// CurrentState.FocusedState itself but asks the view, through FocusTo, to focus the
        /// state's ReturnToState.
        /// </summary>
        private void PopFocus()
        {
            if (CurrentState.FocusedState is TemporaryState curTemporaryState)
            {
                bool defaultFocus = false;

                // reset to first tile after popup close
                if (curTemporaryState is PopupState popupState && popupState.ReturnToDefaultFocus)
                {
                    FSLogger.DebugC("popup return to default focus case ");
                    defaultFocus = true;
                }
                FocusTo(curTemporaryState.ReturnToState, defaultFocus);
            }
        }

        /// <summary>
        /// Both keys follow the same sequence: TTS is muted while temporary focus is popped and the
        /// view restyles, the saved TTS flag is restored, then a forced transition reapplies the
        /// current focus state.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.IntKey.HIGH_CONTRAST_TEXT:
                    {
                        // remove unnecessary TTS from FocusTo()
                        var state = CurrentState.TtsEnabled;
                        CurrentState.TtsEnabled = false;
                        PopFocus();
                        this.fullView.OnHighContrastChanged();

                        CurrentState.TtsEnabled = state;

                        // force transition to set focus on view itself
                        DoFocusTransition(CurrentState.FocusedState, true);
                        break;
                    }
                case FSConfigAdapter.IntKey.ENLARGE:
                    {
                        var state = CurrentState.TtsEnabled;
                        CurrentState.TtsEnabled = false;
                        PopFocus();
                        this.fullView.OnEnlargeChanged();
                        CurrentState.TtsEnabled = state;

                        DoFocusTransition(CurrentState.FocusedState, true);
                        break;
                    }
                default:
                    // Any key other than the two registered in Start throws from this callback.
                    throw new Exception($"Unknown key:{key}");
            }
        }

        public void EnableUiUpdate()
        {
        }

        public void DisableUiUpdate()
        {
        }

        public void PageInitState()
        {
            fullView.PageInitState();
        }

        private void SetOpacity(float opacity)
        {
            FSLogger.DebugC("set opacity value = %f1", opacity);
        }

        /// <summary>
        /// Only transitions into or out of PopupVisible do anything; moving between two
        /// PopupVisible states or between two non-popup states leaves widgets, BPI events and
        /// opacity untouched.
        /// </summary>
        private void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            if (oldFocus.Type == FocusType.PopupVisible &&
                newFocus.Type != FocusType.PopupVisible)
            {
                Singleton.Resolve<WidgetManager>().HideAll();

                GUIDef.SendBpiEvent(BPIEvent.popup_hidden);

                if (CurrentState.Shown)
                {
                    SetOpacity(1);
                }
            }

            if (oldFocus.Type != FocusType.PopupVisible &&
                newFocus.Type == FocusType.PopupVisible)
            {
                GUIDef.SendBpiEvent(BPIEvent.popup_shown);
                // dim changed only if this is change to popup from other's
                if (newFocus is PopupState popupState)
                {
                    // Opacity is 0 for DimType.NONE and 1 for SOFT, FULL and any other value.
                    switch (popupState.DimType)
                    {
                        case DimType.NONE:
                            SetOpacity(0);
                            break;
                        case DimType.SOFT:
                            SetOpacity(1);
                            break;
                        case DimType.FULL:
                        default:
                            SetOpacity(1);
                            break;
                    }
                }
                else
                {
                    SetOpacity(1);
                }
            }
        }

        /// <summary>
        /// With directFocus the system tile is looked up and sent even if the lookup returns null,
        /// and true is returned; otherwise an explicit tile ID is used, or the first visible child
        /// in the layer's focus-priority list, and false is returned when no tile is found.
        /// </summary>
        private bool SetFocusToSystem(bool directFocus, string focusSystem, string focusSystemLayer = null, string focusSystemTile = null)
        {
            using (new CheckTime("SetFocusToSystem"))
            {

                if (directFocus)
                {
                    var tile = NewPageModel.GetInstance().GetTile(focusSystem, GUIDef.SYSTEM_TILE_ID);
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusToSystem,
                            new ViewEventArgs(false, tile)
                            );
                    return true;
                }
                else
                {
                    Tile focusTile = null;
                    // A null, empty or whitespace tile ID counts as no explicit tile, so the
                    // priority list decides; for example source_key with no tile looks up
                    // s/source.layer under s/source and takes its first visible priority child.
                    if (String.IsNullOrWhiteSpace(focusSystemTile))
                    {
                        Tile layer = NewPageModel.GetInstance().GetTile(focusSystemLayer, focusSystem);
                        if (layer != null)
                        {
                            var priorityTile = NewPageModel.GetInstance().FindFocusPriorityChildList(layer);
                            if ( (priorityTile !=null) && (priorityTile.Count > 0) )
                            {
                                foreach(var child in priorityTile)
                                {
                                    // check visible
                                    if ((child == null) || (!child.IsVisible()))
                                    {
                                        // Null and invisible children are logged and skipped; if
                                        // every child is skipped, focusTile stays null and the
                                        // method returns false.
                                        FSLogger.ErrorC("skip invalid tile %s1", child?.ID);
                                        continue;
                                    }
                                    else
                                    {
                                        focusTile = child;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        focusTile = NewPageModel.GetInstance().GetTile(focusSystemTile, focusSystemLayer);
                    }

                    if (focusTile != null)
                    {
                        FSLogger.DebugC("SetFocusToSystem focusTile = %s1", focusTile.ID);
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusToSystem,
                                new ViewEventArgs(false, focusTile)
                                );

                        FSLogger.DebugC("SetFocusToSystem !!!");
                        return true;
                    }
                    else
                    {
                        FSLogger.ErrorC("focusTile is null");
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Maps key names to focus requests; androidmenu_key always ignores the given tile and uses
        /// the settings layer's priority list, and unknown keys return false, which OnViewEvent
        /// logs as a failed event.
        /// </summary>
        private bool OnKeyEvent(String key, String focusTile = null)
        {
            switch (key)
            {
                case "source_key":
                case "no_sign_popup":
                    return SetFocusToSystem(false, "s/source", "s/source.layer", focusTile);
                case "multiview_key":
                    return ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusToPartialUI, new ViewEventArgs(false, NewPageModel.GetInstance().GetTile(focusTile)));
                case "settings":
                    return SetFocusToSystem(false, GUIDef.SETTING_TILE_ID, "s/setting.layer", focusTile);
                case "androidmenu_key":
                    return SetFocusToSystem(false, GUIDef.SETTING_TILE_ID, "s/setting.layer", null);
                default:
                    return false;
            }
        }

        public void RequestPreloading(bool start, bool forced = false)
        {
            FSLogger.DebugC("RequestPreloading = %s1, %s2", start ? "T" : "F", forced ? "T" : "F");
            fullView.RequestPreloading(start, forced);
        }

        /// <summary>
        /// A successful move dismisses loading; a refused move sends a FocusToPage event, but only
        /// while shown.
        /// </summary>
        public bool RequestMove(Entity entity, bool timeout = false)
        {
            if (fullView.RequestMove(NewPageModel.GetInstance().GetTile(entity), timeout))
            {
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.DismissOnSelectLoading, null);
                return true;
            }
            else
            {
                if (CurrentState.Shown)
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusToPage, true);
                }
                return false;
            }
        }

        public bool RequestMenu(Entity entity)
        {
            // Consumed in OnViewEvent's NotifyFocusModel branch, where it suppresses one
            // menu_hidden BPI event.
            menuRequested = true; // support android menu KEY
            return fullView.RequestMenu(NewPageModel.GetInstance().GetTile(entity));
        }

        /// <summary>
        /// ON enters move mode; OFF and KEY_NOT_ARRIVED both leave it and reset the focus direction
        /// to Right; any other value is ignored.
        /// </summary>
        private void MoveModeUpdated(MoveMode moveMode)
        {
            FSLogger.DebugC("%s1", FSLogger.GetEnumName(moveMode));
            switch (moveMode)
            {
                case MoveMode.ON:
                    CurrentState.MovingState = true;
                    fullView.OnMoveModeChanged(true);
                    break;
                case MoveMode.OFF:
                case MoveMode.KEY_NOT_ARRIVED:
                    {
                        // Apps key changes mode.
                        CurrentState.CurrentFocusDirection = FocusMoveDirection.Right;
                        CurrentState.MovingState = false;
                        fullView.OnMoveModeChanged(false);
                        break;
                    }
            }
        }

        public void HandlePartialKey(string entryPoint, ShowMode mode)
        {
            fullView.HandlePartialKey(entryPoint, mode);
        }

        /// <summary>
        /// Returns true for handled events and false for unknown events or a failed OnKeyEvent;
        /// cases that read args.param1 without a null-conditional need non-null args, and each cast
        /// needs a parameter of exactly that type.
        /// </summary>
        public bool OnViewEvent(ViewEvent e, ViewEventArgs args)
        {
            FSLogger.InfoC("event=%s1", FSLogger.GetEnumName(e));
            bool ret = true;
            switch (e)
            {
                case ViewEvent.OnShow:
                    fullView.OnShow();
                    break;
                case ViewEvent.OnHide:
                    // When shown, Hide does the full teardown; otherwise only the view is hidden,
                    // and preloading is requested in both cases.
                    if (CurrentState.Shown)
                    {
                        Hide();
                    }
                    else
                    {
                        fullView.OnHide();
                    }
                    RequestPreloading(true);
                    break;
                case ViewEvent.FocusToSideBar:
                    // While DUMMY_FOCUS is set, focus requests are stored here instead of applied;
                    // WindowFocusChanged replays the stored one on the first focus gain.
                    if (GUIDef.DUMMY_FOCUS)
                    {
                        // wait for ANDROID_TV_FLAG
                        initFocusViewEvent = e;
                        initFocusViewEventArgs = args;
                    }
                    else
                    {
                        // A missing second parameter means true. SendViewEvent(e, null) comes with no args.
                        fullView.SetFocusToSideBar((string)args?.param1, (bool)(args?.param2 ?? true));
                    }
                    break;
                case ViewEvent.FocusToPage:
                    if (GUIDef.DUMMY_FOCUS)
                    {
                        // wait for ANDROID_TV_FLAG
                        initFocusViewEvent = e;
                        initFocusViewEventArgs = args;
                    }
                    else
                    {
                        // An empty or whitespace tile ID makes the page fall back to its default
                        // tile; SendViewEvent(e, null) (a focus request back to the content) comes
                        // with no args.
                        fullView.SetFocusToPage((bool)(args?.param1 ?? false), (string)args?.param2, string.IsNullOrWhiteSpace((string)args?.param2));
                    }
                    break;
                case ViewEvent.ReturnToPrevState:
                    PopFocus();
                    break;
                case ViewEvent.NotifyFocusModel:
                    // A Popup MenuState not preceded by RequestMenu sends menu_hidden; the flag is
                    // cleared either way, so it covers a single menu.
                    if ((args.param1 is MenuState ms) && (ms.Type == FocusType.Popup))
                    {
                        if (menuRequested == false)
                        {
                            GUIDef.SendBpiEvent(BPIEvent.menu_hidden);
                        }
                        menuRequested = false;
                    }

                    DoFocusTransition((FocusState)args.param1);
                    break;
                case ViewEvent.SwitchMoveMode:
                    MoveModeUpdated((MoveMode)args.param1);
                    break;
                case ViewEvent.ShowOnSelectLoading:
                    {
                        // param1 is the tile to show loading on and param2 a timeout in seconds: 3
                        // gives 3 * 1000 = 3000 ms, while null, 0 or a negative value gives the
                        // 10000 ms default; the timer is stopped before Start so a new request
                        // restarts the countdown.
                        CurrentState.ShowLoading = true;
                        LoadingTimer.Stop();
                        Tile tile = (Tile)args.param1;
                        fullView.ShowOnSelectLoading(tile);
                        if ((args.param2 != null) && ((int)args.param2 > 0))
                        {
                            LoadingTimer.Interval = (uint)((int)args.param2 * 1000);
                        }
                        else
                        {
                            LoadingTimer.Interval = 10000;
                        }
                        LoadingTimer.Start();
                    }
                    break;
                case ViewEvent.DismissOnSelectLoading:
                    // Stopping the timer here keeps its Tick from firing for loading that has
                    // already been dismissed.
                    CurrentState.ShowLoading = false;
                    LoadingTimer.Stop();
                    fullView.HideOnSelectLoading();
                    break;
                case ViewEvent.PageChanged:
                    fullView.PageChanged((Newtonsoft.Json.Linq.JObject)args.param1);
                    break;
                case ViewEvent.FocusToSystem:
                    if (GUIDef.DUMMY_FOCUS)
                    {
                        // wait for ANDROID_TV_FLAG
                        initFocusViewEvent = e;
                        initFocusViewEventArgs = args;
                    }
                    else
                    {
                        Singleton<PresentationData>.GetInstance().SyncSystemViewModel();

                        // A null tile in param2 makes the third argument true; a null param1 means
                        // false.
                        fullView.SetFocusToSystem((bool)(args.param1 ?? false), (Tile)args.param2, args.param2 == null);
                    }
                    break;
                case ViewEvent.FocusToPartialUI:
                    if (GUIDef.DUMMY_FOCUS)
                    {
                        // wait for ANDROID_TV_FLAG
                        initFocusViewEvent = e;
                        initFocusViewEventArgs = args;
                    }
                    else
                    {
                        Singleton<PresentationData>.GetInstance().SyncSystemViewModel();

                        fullView.SetFocusToPartialUI((bool)(args.param1 ?? false), (Tile)args.param2, args.param2 == null);
                    }
                    break;
                // param1 is the new display visibility and param2 the DimType; on display-on a
                // parked FocusToPage during dummy focus produces a Partial PopupState using the
                // parked default flag, otherwise a PopupState for CurrentState's return focus
                // type; display-off pops temporary focus.
                case ViewEvent.DisplayStatusChanged:
                    FSLogger.ErrorC("visible = %s1 %s2", (bool)args.param1 ? "T" : "F", GUIDef.DUMMY_FOCUS ? "T" : "F");
                    if ((bool)args.param1) // display off->on
                    {
                        if (GUIDef.DUMMY_FOCUS && initFocusViewEvent == ViewEvent.FocusToPage)
                        {
                            bool ket = (bool)(initFocusViewEventArgs.param1 ?? false);
                            FSLogger.DebugC("boot popup case default:%s1", ket ? "T" : "F" );
                            DoFocusTransition(new PopupState(FocusType.Partial, (DimType)args.param2, ket));// for fast boot
                        }
                        else
                        {
                            DoFocusTransition(new PopupState(CurrentState.ReturnFocusType(), (DimType)args.param2));
                        }
                    }
                    else // display on->off
                    {
                        PopFocus();
                    }
                    break;
                case ViewEvent.BACK_TO_ROOT_PAGE:
                case ViewEvent.ShowPage:
                    {
                        // param1 is the entry point and param2 an optional immediate flag, false
                        // when null.
                        string entryPoint = (string)args.param1;
                        bool immediate = (bool)(args.param2 ?? false);
                        fullView.SwitchPage(entryPoint, immediate, callByResume);

                        if (immediate)
                        {
                            // The 10 here is read as seconds by the ShowOnSelectLoading branch,
                            // giving a 10000 ms timeout with no tile.
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ShowOnSelectLoading, new ViewEventArgs(null, 10));
                            // 바로 넘어가면 nfy resume이 안 불리니, 여기서 직접 처리
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.PartialState, new ViewEventArgs("HideSideBar", null));
                        }
                        break;
                    }
                case ViewEvent.OnKeyEvent:
                    // The system view model is synced before the key is mapped, since
                    // SetFocusToSystem looks tiles up in NewPageModel.
                    Singleton<PresentationData>.GetInstance().SyncSystemViewModel();
                    ret = OnKeyEvent((string)args.param1, (string)args.param2);
                    break;
                case ViewEvent.PartialState:
                    {
                        var which = (string)args.param1;
                        var state = (string)args.param2;

                        switch (which)
                        {
                            case "Dim":
                                // Only the exact string "On" turns dimming on; any other value,
                                // including null, turns it off.
                                this.fullView.OnDimStateChanged(state == "On" ? true : false);
                                break;
                            case "HideSideBar":
                                // menu -> hide
                                fullView.HideSideBar();
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                case ViewEvent.RequestPreloading:
                    // Both parameters are cast to bool without defaults, so the sender must supply
                    // both.
                    RequestPreloading((bool)args.param1, (bool)args.param2);
                    break;
                default:
                    ret = false;
                    break;
            }
            // A false result is logged as an error; the result is also returned to the event
            // sender.
            if (ret == false)
            {
                FSLogger.ErrorC("event=%s1 is failed.", FSLogger.GetEnumName(e));
            }
            else
            {
                FSLogger.DebugC("ret=%s1", ret ? "TRUE" : "FALSE");
            }
            return ret;
        }
    }

}
