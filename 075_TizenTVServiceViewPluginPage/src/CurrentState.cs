using System;
using System.Collections.Generic;
using Tizen.TV.Application;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using RemoteType = Tizen.TV.Service.CoBA.BPI.RemoteType;
using Tizen.NUI;
using Tizen.TV.System;
using Tizen.TV.System.Config;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// This class is used to manage the state of the current pages. It holds the global states
    /// of the current app.
    /// </summary>
    public class CurrentState
    {
        /// <summary>
        /// When show is finished, call this method to trigger the ShowFinished event
        /// </summary>
        public static void ShowFinishedInvoke()
        {
            // Raising an event with no subscribers is a no-op, so this may be called before
            // anything has subscribed.
            if (ShowFinished != null)
            {
                ShowFinished();
            }
        }

        /// <summary>
        /// When a popup window becomes visible or its visibility changes, call this method to
        /// raise PopupVisibilityChanged event
        /// </summary>
        /// <param name="visible"></param>
        public static void PopupVisibilityChangedInvoke(bool visible)
        {
            if (PopupVisibilityChanged != null)
            {
                PopupVisibilityChanged(visible);
            }
        }

        /// <summary>
        /// When a page is finished loading, call this method to raise pageLoadingCompleted event
        /// </summary>
        public static void PageLoadingCompletedInvoke()
        {
            if (pageLoadingCompleted != null)
            {
                pageLoadingCompleted();
            }
        }

        /// <summary>
        /// A null value is read as false, so Shown starts as false until something sets it.
        /// </summary>
        private static bool? shown = null;
        /// <summary>
        /// Indicates whether the app has shown or not.
        /// </summary>
        public static bool Shown
        {
            get
            {
                if (!shown.HasValue)
                {
                    shown = false;
                }
                return (bool)shown;
            }
            set
            {
                shown = value;
            }
        }

        /// <summary>
        /// This is a plain public list, not an event, so callers add and remove handlers directly
        /// and must do their own invoking.
        /// </summary>
        public static List<Action<bool>> ContentVisibilityChanged = new List<Action<bool>>();

        /// <summary>
        /// track the mainThread at first.
        /// </summary>
        public static int MainThreadId { get; set; } = 0;

        private static Tile focusedTile = null;
        /// <summary>
        /// The <see cref="Tile"/> that currently has focus
        /// </summary>
        public static Tile FocusedTile {
            get
            {
                return focusedTile;
            }
            set
            {
                // The log runs on every assignment, including one that leaves the tile unchanged.
                FSLogger.InfoC("FocusedTile : %s1 to %s2", focusedTile?.ToString(), value?.ToString());

                // FocusChanged is raised only when the reference changes, so setting the same tile
                // again raises nothing.
                if (focusedTile != value)
                {
                    focusedTile = value;
                    // In full show state, focusing a tile whose current element is missing or not
                    // playable sets the frame-rate hint to "deny". Setting null skips this and
                    // leaves the hint as it was.
                    if (focusedTile != null && currShowState == "full")
                    {
                        if (!(focusedTile.CurrentElement?.Playable ?? false))
                            SetWindowHintLimitFPS(false);
                    }
                    // Subscribers see the new tile when they read FocusedTile, because the field
                    // is assigned before the event is raised.
                    FocusChanged?.Invoke();
                }
            }
        }

        private static FocusState focusedState = null;
        /// <summary>
        /// The <see cref="FocusState"/> current
        /// </summary>
        public static FocusState FocusedState
        {
            get
            {
                // The state is created on first read, so the getter never returns null and callers
                // can read Type directly. Assigning null only resets it to a fresh None state on
                // the next read.
                if (focusedState == null)
                {
                    focusedState = new FocusState(FocusType.None);
                }

                return focusedState;
            }

            set
            {
                focusedState = value;
            }
        }

        public static event Action ShowFinished = null;
        public static event Action<bool> PopupVisibilityChanged = null;
        /// <summary>
        /// This event name is lower camel case, unlike the others; subscribers must use it exactly
        /// as written.
        /// </summary>
        public static event Action pageLoadingCompleted = null;
        public static event Action FocusChanged = null;

        private static ShowMode? currentMode = ShowMode.None;
        /// <summary>
        /// The <see cref="ShowMode"/> current
        /// </summary>
        public static ShowMode CurrentMode
        {
            get
            {
                return (ShowMode)currentMode;
            }
            set
            {
                // The "current_showmode" key is written only when the mode crosses between the
                // Partial and Full groups. A change inside one group, such as System to PartialUI,
                // writes nothing.
                FSLogger.InfoC("request : %s1 -> %s2", FSLogger.GetEnumName(currentMode), FSLogger.GetEnumName(value));
                if(GetShowModeState(value) == ShowModeState.Partial)
                {
                    // currentMode starts as None, which maps to ShowModeState.None, so the first
                    // Partial or Full request always writes the key.
                    if(GetShowModeState(currentMode.Value) != ShowModeState.Partial)
                        Singleton<Vdb>.GetInstance().SetCustomKey("current_showmode", "partial");
                }
                else if (GetShowModeState(value) == ShowModeState.Full)
                {
                    if (GetShowModeState(currentMode.Value) != ShowModeState.Full)
                        Singleton<Vdb>.GetInstance().SetCustomKey("current_showmode", "full");
                }

                // The field is stored even when the new mode maps to None, and in that case the
                // key keeps its last value.
                currentMode = value;
            }
        }
        /// <summary>
        /// Get <see cref="ShowModeState"/> that changeed from ShowMode
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        public static ShowModeState GetShowModeState(ShowMode mode)
        {
            // Any mode not listed here maps to None, and the setter above then leaves the stored
            // key alone.
            switch (mode)
            {
                case ShowMode.System:
                case ShowMode.SystemLauncher:
                case ShowMode.PartialUI:
                    return CoBA.Common.ShowModeState.Partial;
                case ShowMode.Home:
                case ShowMode.PartialUIWithHome:
                    return CoBA.Common.ShowModeState.Full;
            }
            return CoBA.Common.ShowModeState.None;
        }

        private static string currShowState = null;
        /// <summary>
        /// The current show state
        /// </summary>
        public static string CurrentShowState
        {
            get
            {
                // The config value is read lazily and again on each access while the field is
                // still null or empty. If the config lookup fails, the getter returns null.
                if (string.IsNullOrEmpty(currShowState))
                {
                    string _tmp;
                    if (FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CURR_SHOW_STATE, out _tmp))
                    {
                        currShowState = _tmp;
                    }
                }

                return currShowState;
            }
            set
            {
                FSLogger.DebugC("request : %s1 -> %s2", currShowState, value);
                // Assigning the same string again has no effect, so the window hints and the UI
                // type are not sent twice.
                if (currShowState != value)
                {
                    try
                    {
                        // On the first assignment, only "partial_menu" selects partial. Any other
                        // value, even one that is not "full", selects full size.
                        if (string.IsNullOrEmpty(currShowState))
                        {
                            if(value== "partial_menu")
                            {
                                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.CURR_SHOW_STATE, "partial");
                                SetWindowHintWindowSize(false);
                                SetUITypeAsync(UIType.Basic);
                            }
                            else
                            {
                                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.CURR_SHOW_STATE, "full");
                                SetWindowHintWindowSize(true);
                            }
                        }
                        else
                        {
                            // Leaving "partial_menu" always goes back to full size and the Full
                            // UI. A move between two other non-empty values changes neither the
                            // config nor the window size.
                            if (currShowState == "partial_menu")
                            {
                                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.CURR_SHOW_STATE, "full");
                                SetWindowHintWindowSize(true);
                                SetUITypeAsync(UIType.Full);
                            }
                            else if (value == "partial_menu")
                            {
                                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.CURR_SHOW_STATE, "partial");
                                SetWindowHintWindowSize(false);
                                SetUITypeAsync(UIType.Basic);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e);
                    }
                    // This test uses the old value before it is replaced, so it runs when leaving
                    // "full": the window becomes transparent and non-opaque, and the frame-rate
                    // limit is allowed.
                    if (currShowState == "full")
                    {
                        Window.Instance.SetOpaqueState(false);
                        Window.Instance.SetTransparency(true);
                        SetWindowHintLimitFPS(true);
                    }
                    else if (value == "full")
                    {
                        Window.Instance.SetOpaqueState(true);
                        Window.Instance.SetTransparency(false);
                        SetWindowHintLimitFPS(false);
                    }

                    FSLogger.InfoC("set to -> %s1", value);
                    // The field is assigned last, so the branches above can compare the old and
                    // new values.
                    currShowState = value;
                }
            }
        }

        /// <summary>
        /// The hint id is created once and reused later. After the first call, only the value is
        /// changed and no second hint is added.
        /// </summary>
        private static uint? hintIdLimitFPS = null;
        private static string currentLimitFPS = null;
        /// <summary>
        /// set window hint for limiting fps
        /// </summary>
        /// <param name="enableLimitFPS"></param>
        public static void SetWindowHintLimitFPS(bool enableLimitFPS)
        {
            string limitFps = enableLimitFPS ? "accept" : "deny";
            // The first call always adds the hint. Later calls go to the window only when the
            // value actually changes.
            if (!hintIdLimitFPS.HasValue)
            {
                currentLimitFPS = limitFps;
                hintIdLimitFPS = Window.Instance.AddAuxiliaryHint("wm.monitor.limit.fps", limitFps);
                // The arguments are passed in the order (id, value), while the format string names
                // the value first.
                FSLogger.InfoC("wm.monitor.limit.fps -> %s1, hintId = %d1", (long)hintIdLimitFPS, limitFps);
            }
            else if (currentLimitFPS != limitFps)
            {
                currentLimitFPS = limitFps;
                Window.Instance.SetAuxiliaryHintValue(hintIdLimitFPS.Value, limitFps);
                FSLogger.InfoC("wm.monitor.limit.fps -> %s1, hintId = %d1", (long)hintIdLimitFPS, limitFps);
            }
        }

        private static uint? hintIdWindowSize = null;
        private static string currentWindowSize = null;
        private static void SetWindowHintWindowSize(bool full)
        {
            string size = full ? "full" : "partial";

            // This uses the same add-once, then update-on-change pattern as the frame-rate hint,
            // keyed on "full" or "partial".
            if (!hintIdWindowSize.HasValue)
            {
                currentWindowSize = size;
                hintIdWindowSize = Window.Instance.AddAuxiliaryHint("wm.policy.win.partial.content.size", size);
                FSLogger.InfoC("wm.policy.win.partial.content.size -> %s1, hintId = %d1", (long)hintIdWindowSize, size);
            }
            else if (currentWindowSize != size)
            {
                currentWindowSize = size;
                Window.Instance.SetAuxiliaryHintValue(hintIdWindowSize.Value, size);
                FSLogger.InfoC("wm.policy.win.partial.content.size -> %s1, hintId = %d1", (long)hintIdWindowSize, size);
            }
        }

        private static void SetUITypeAsync(UIType uIType)
        {
            try
            {
                // The UI-type change is timed under the "CT:SetUITypeAsync" label. Exceptions are
                // logged and not passed up, so show-state changes carry on.
                using (new CheckTime("CT:SetUITypeAsync"))
                {
                    AppContextExtension.SetUITypeAsync(uIType);
                }
            }
            catch(Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        private static bool? windowFocused = false;
        /// <summary>
        /// Indicates whether the app window is focused or not
        /// </summary>
        public static bool WindowFocused {
            get
            {
                if (!windowFocused.HasValue)
                {
                    windowFocused = false;
                }
                return (bool) windowFocused;
            }
            set => windowFocused = value;
        }

        private static bool? portraitMode = false;
        /// <summary>
        /// Indicates whether the app is in portrait mode or not
        /// </summary>
        public static bool PortraitMode
        {
            get
            {
                if (!portraitMode.HasValue)
                {
                    portraitMode = false;
                }
                return (bool)portraitMode ;
            }
            set => portraitMode = value;
        }

        private static bool? longPressed = false;
        /// <summary>
        /// Indicates whether a remote control button is being long-pressed
        /// </summary>
        public static bool LongPressed
        {
            get
            {
                if (!longPressed.HasValue)
                {
                    longPressed = false;
                }
                return (bool)longPressed;
            }
            set
            {
                longPressed = value;
            }
        }

        /// <summary>
        /// The type of the focus
        /// </summary>
        public enum FocusType
        {
            None,
            SideBar,
            Page,
            LauncherMenu,
            SystemPage,
            SystemMenu,
            PartialPage,
            PartialMenu,
            ExternalPage,
            // The PC-on-screen presentation's (045) focus places.
            Header,
            Menu,
            Popup,
            RCU,
            Generic,
            UIAuto,
            TILE,
            BUTTON,
            // Names the Edenview home (034) uses.
            MENU,
            Partial,
            PartialUI,
            System,
            Group,
            Edge,
            PopupVisible,
            SidePopup,
            SidePopupInSystem,
            TABPAGE,
            CATEGORY,
            actionbar,
            actionbarmenu,
            mpbar,
            SENTINEL,
            Sidebar = SideBar,
            // Names the PC-on-screen page plug-in (130) uses: the page's content, the launcher's and
            // the system's tile menus; the window (the app lost the focus) and Max, places no
            // view model sets here.
            Content = Page,
            list = LauncherMenu,
            system = SystemMenu,
            Memu = Menu,
            Window = 100,
            Max,
            // The page plug-in's (130) list layers: a list of the page has the focus / nothing has.
            FOCUS_LIST = Page,
            FOCUS_NONE = None,
            // Places the Edenview page plug-in (036) uses: its layers, tile menus, edit modes and popups.
            PAGE = Page,
            Main,
            Contents,
            Container,
            ContentMoveMode,
            FocusOnLayer,
            FocusOnMenu,
            Inner,
            Sub,
            Temp,
            KEY,
            EDIT1,
            EDIT3,
            APP_EDITMODE_ENTERED,
            APP_EDITMODE_MENUFOCUSED,
            MENU_CHANNEL,
            POPUP_MENU,
            // The focus on the Edenview page's full-width banner row (036's TopFullBannerLayerView).
            Banner,
        }

        private static bool? movingState = null;
        /// <summary>
        /// Indicates whether the app is in moving state or not
        /// </summary>
        public static bool MovingState
        {
            get
            {
                if(!movingState.HasValue)
                {
                    movingState = false;
                }
                return (bool)movingState;
            }
            set
            {
                movingState = value;

                // The move mode is mirrored to vconf as 1 or 0 on every set, even when the value
                // does not change. A non-zero return is only logged, and the property keeps the
                // new value.
                int ret = Vconf.SetInt("memory/eden/move_mode", (bool)movingState ? 1 : 0);
                if(ret != 0)
                {
                    FSLogger.ErrorC("Vconf.SetInt(memory/eden/move_mode) error. ret: %d1", ret);
                }

            }
        }

        private static bool? menuDisplayed = null;
        /// <summary>
        /// Indicates whether the system menu is shown.
        /// </summary>
        public static bool MenuDisplayed
        {
            get
            {
                if (!menuDisplayed.HasValue)
                {
                    menuDisplayed = false;
                }
                return (bool)menuDisplayed;
            }
            set
            {
                menuDisplayed = value;
            }
        }

        private static bool? externalPageDisplayed = null;
        /// <summary>
        /// Indicates whether an external page is displayed or not.
        /// </summary>
        public static bool ExternalPageDisplayed
        {
            get
            {
                if (!externalPageDisplayed.HasValue)
                {
                    externalPageDisplayed = false;
                }
                return (bool)externalPageDisplayed;
            }
            set
            {
                externalPageDisplayed = value;
            }
        }

        /// <summary>
        /// Type for auto play
        /// </summary>
        public enum AutoPlayType : int
        {
            Normal = 0,
            FromLayer,
            FromBottom,
            FromSidebar,
            Resume,
            // Names the Edenview home (034) uses.
            OnResume = Resume,
            BrowserTypeOn,
            // The Edenview page plug-in (036) plays the content again from its start.
            RESTART,
            // The auto-play delays the Edenview plug-in's (116) video tiles tell apart (each a
            // delay of its own, HomeVideoUtil.GetAutoPlayTimerForTV): none set, PRS, the TV
            // viewer, the home, an external source, a recent-app tile focused again.
            notSet,
            PRS,
            TVView,
            Home,
            External,
            AutoPlayReentry,
        }

        private static CurrentState.AutoPlayType? autoPlayTimeForTV = null;
        /// <summary>
        /// setting AutoPlay Time
        /// </summary>
        public static CurrentState.AutoPlayType AutoPlayTimeForTV
        {
            get
            {
                if (!autoPlayTimeForTV.HasValue)
                {
                    autoPlayTimeForTV = CurrentState.AutoPlayType.Normal;
                }
                return (CurrentState.AutoPlayType)autoPlayTimeForTV;
            }
            set
            {
                autoPlayTimeForTV = value;
            }
        }

        /// <summary>
        /// indecator for instant on
        /// </summary>
        public static bool IsInstantOn { get; set; } = false;

        private static bool? tvsSession = null;
        /// <summary>
        /// flag for tvs session
        /// </summary>
        public static bool TvsSession
        {
            get
            {
                if (!tvsSession.HasValue)
                {
                    tvsSession = false;
                }
                return (bool)tvsSession;
            }
            set
            {
                tvsSession = value;
            }
        }

        private static Timer checkTimer = null;
        private static bool? coldbootMode = null;
        /// <summary>
        /// indecator the app running on cold boot
        /// </summary>
        public static bool ColdbootMode
        {
            // An unset value reads as false but stays unset, so the first assignment can still
            // start the timer.
            get
            {
                if (!coldbootMode.HasValue)
                {
                    FSLogger.DebugC("no value!");
                    return false;
                }
                else
                {
                    // Reading the property once it is false stops and disposes of any pending
                    // timer. This also runs when the timer's own tick has set the field to false.
                    if (coldbootMode == false)
                    {
                        checkTimer?.Stop();
                        checkTimer?.Dispose();
                        checkTimer = null;
                    }

                    return (bool)coldbootMode;
                }
            }
            set
            {
                // The 60000 ms timer starts only when the very first assignment is true. Later
                // assignments never start it again.
                if (!coldbootMode.HasValue)
                {
                    if (value)
                    {
                        checkTimer = new Timer(60000);
                        // The tick sets the field directly and returns true, which keeps the timer
                        // running until the next getter read disposes of it.
                        checkTimer.Tick += (object obj, Timer.TickEventArgs args) =>
                        {
                            coldbootMode = false;
                            return true;
                        };
                        checkTimer.Start();
                    }
                }
                coldbootMode = value;
            }
        }

        private static bool pauseWithShow = false;
        /// <summary>
        /// indecator that app paused before show method
        /// </summary>
        public static bool PausedWithShow {
            get
            {
                return pauseWithShow;
            }
            set
            {
                // "need_return" is written only on a real change, so repeating the same value does
                // not touch Vdb.
                if(pauseWithShow != value)
                {
                    pauseWithShow = value;
                    Singleton<Vdb>.GetInstance().SetCustomKey("need_return", value);
                }
            }
        }

        /// <summary>
        /// waiting paused
        /// </summary>
        public static bool WaitingPause { get; set; } = false;

        private static bool? pigAutoplaySupport = null;
        /// <summary>
        /// system support for autoplay on partial
        /// </summary>
        public static bool PIGAutoplaySupport
        {
            get
            {
                if(!pigAutoplaySupport.HasValue)
                {
                    // The feature flag is read once and cached for the life of the process.
                    pigAutoplaySupport = system_info.GetCustomBoolean("com.quavilor/featureconf/eden.pig_autoplay_support");
                }
                return pigAutoplaySupport.Value;
            }
        }
        /// <summary>
        /// the current scroll type for now
        /// </summary>
        public static FLUX.Component.ScrollView.ScrollItemLayout.ScrollTypes CurrentScrollType { get; set; } = FLUX.Component.ScrollView.ScrollItemLayout.ScrollTypes.Repetition;
        /// <summary>
        /// indecator Low memory state. 
        /// </summary>
        public static bool LowMemory { get; set; } = false;

        private static uint window_hint_tvs_id = 0;
        private static uint WindowHintTvsId
        {
            get
            {
                // Zero means no hint has been added yet. Without PIG autoplay support, the id
                // stays 0 and every read tries again and logs again.
                if(window_hint_tvs_id == 0)
                {
                    if (PIGAutoplaySupport)
                        window_hint_tvs_id = Window.Instance.AddAuxiliaryHint("wm.tvs.win.use.tvs", "1");

                    FSLogger.InfoC("tvs hint id = %d1...", window_hint_tvs_id);
                }
                return window_hint_tvs_id;
            }
        }

        private static string windowHintTvsState = null;
        public static string WindowHintTvsState
        {
            // Without PIG autoplay support, the getter returns "0" and never touches the window.
            get => PIGAutoplaySupport ? Window.Instance.GetAuxiliaryHintValue(WindowHintTvsId) : "0";
            set
            {
                if (PIGAutoplaySupport)
                {
                    // The value is cached only after a successful send. A set made without support
                    // is dropped and not remembered.
                    if (windowHintTvsState != value)
                    {
                        Window.Instance.SetAuxiliaryHintValue(WindowHintTvsId, value);
                        FSLogger.InfoC("tvs hint change - %s1", value);
                        windowHintTvsState = value;
                    }
                }
            }
        }
        /// <summary>
        /// Indicate app is resumed
        /// </summary>
        public static bool IsResume { get; set; } = false;
        /// <summary>
        /// Indicate app is resumed from returned state
        /// </summary>
        public static bool IsResumeByReturnOrExit { get; set; } = false;

        private static bool? isWideWindow = null;
        /// <summary>
        /// indecator for window size 
        /// </summary>
        public static bool IsWideWindow
        {
            get
            {
                // The result is computed once and cached, including a false result from a missing
                // or zero-sized window.
                if (!isWideWindow.HasValue)
                {
                    isWideWindow = false;
                    var size = FLUX.TVWindow.GetWindowUnitSize(Window.Instance);
                    if (size != null && size.Height != 0 && size.Width != 0)
                    {
                        int max = size.Width > size.Height ? size.Width : size.Height;
                        int min = size.Width > size.Height ? size.Height : size.Width;
                        // Wide means the long side is at least 7/3 times the short side. For
                        // example, 2560x1080 gives 7680 >= 7560, which is wide. 1920x1080 gives
                        // 5760 < 7560, which is not.
                        if (max * 3 >= min * 7)
                        {
                            FSLogger.ErrorC("windowSize[%d1x%d2], isWideWindow[T]", size.Width, size.Height);
                            isWideWindow = true;
                        }
                    }
                }
                return (bool)isWideWindow;
            }
        }
        /// <summary>
        /// app show state
        /// </summary>
        public static bool ShowLoading { get; set; } = false;
        /// <summary>
        /// Indecator for recent app support 
        /// </summary>
        public enum RecentAppSupportType
        {
            None,
            Include,
            Only,
            // Names the Edenview home (034) uses.
            ON,
            Onhome,
            EdenView,
            AppAllowed,
            OtpAllowed,
            NotAllow,
            PENDING,
            Recent,
            NONE = None,
            // The Edenview page plug-in's (036) name for None.
            NotSupport = None,
            // The state the Edenview home (034) tests after a boot: the player is not running.
            BOOT_STATE_PLAYER_NOT_RUNNING,
            // The Edenview plug-in's (116) recent-app tiles: the home holds the recent app (its
            // show state goes back to full when the tile loses the focus), and the recent app
            // plays live in its tile (the virtual screen).
            TypeHold = Recent + 1,
            DYNAMIC_VIDEO_PREVIEW,
        }
        /// <summary>
        /// app show type
        /// </summary>
        public static RecentAppSupportType ShownWithRecentApp { get; set; } = RecentAppSupportType.None;
        /// <summary>
        /// Indicates latest concrete type of input device. For natural movement feedback
        /// </summary>
        public static RemoteType LastInputRemoteType { get; set; } = RemoteType.direction;
        /// <summary>
        /// Indicates latest focus move direction
        /// </summary>
        public static FocusMoveDirection CurrentFocusDirection { get; set; } = FocusMoveDirection.None;
        /// <summary>
        /// Indicates line effect state
        /// </summary>
        public static bool LineEffect { get; set; } = false;

        /// <summary>
        /// App title in short.
        /// </summary>
        public static string APP_TITLE { get; set; }

        /// <summary>
        /// disable automatic geometry update for video object
        /// </summary>
        public static bool DisableAutoUpdateVideoGeometry { get; set; } = false;

        /// <summary>
        /// enable internal change geometry for video object 
        /// </summary>
        public static bool ManualScreenGeometryUpdate { get; set; } = false;

        /// <summary>
        /// Check the TTS function is enabled or not.
        /// </summary>
        public static bool TtsEnabled { get; set; } = false;

        /// <summary>
        /// Indicates app gets focus first.
        /// </summary>
        public static bool FirstFocus { get; set; } = false;

        /// <summary>
        /// Indicates cold boot
        /// </summary>
        public static bool IsColdBoot { get; set; } = false;

        public static bool IsFocused(FocusType type)
        {
            return FocusedState.Type == type ? true : false;
        }

        public static FocusType FocusedViewType()
        {
            return FocusedState.Type;
        }

        public static FocusType ReturnFocusType()
        {
            // This collapses a focus type to the page-level type to return to. Menus map to their
            // page, and None maps to SideBar.
            switch (FocusedState.Type)
            {
                case FocusType.SideBar:
                    return FocusType.SideBar;
                case FocusType.Page:
                case FocusType.LauncherMenu:
                    return FocusType.Page;
                case FocusType.SystemPage:
                case FocusType.SystemMenu:
                    return FocusType.SystemPage;
                case FocusType.PartialPage:
                case FocusType.PartialMenu:
                    return FocusType.PartialPage;
                case FocusType.ExternalPage:
                    return FocusType.ExternalPage;
                default:
                    return FocusType.SideBar;
            }
        }

       /// <summary>
       /// overwrite focus direction
       /// this method should be called when page updated for keep the direction by pressed key
       /// </summary>
        public static void ReverseCurrentDireciton()
        {
            // Only Left and Right are swapped. Any other direction is left unchanged.
            if (CurrentFocusDirection == FocusMoveDirection.Left)
                CurrentFocusDirection = FocusMoveDirection.Right;
            else if (CurrentFocusDirection == FocusMoveDirection.Right)
                CurrentFocusDirection = FocusMoveDirection.Left;
        }

    }
}
