/*
 * Manages when the app's window hides and lowers itself, and routes remote keys while it is shown.
 * The constructor registers window-manager auxiliary hints and subscribes to focus changes and
 * window key events. Key presses and focus changes restart a one-minute one-shot auto-hide timer;
 * when it fires, a BPI event is sent and the parent app is asked to hide. After the parent
 * finishes hiding, OnHideFinished stops both timers, turns auto-hide off, and decides from show
 * mode and power state whether to lower the window.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.BPI;
// No part declares Tizen.TV.Service.CoBA.CommonType; the file names none of its types so far. using Tizen.TV.Service.CoBA.CommonType;
using Tizen.TV.Service.CoBA.Common;
namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Control window more than on.
    /// </summary>
    public class WindowHider
    {
        /// <summary>
        /// The window whose key events are handled and which is lowered on hide; the auxiliary
        /// hints are set on Window.Instance instead.
        /// </summary>
        Window window;
        private NUIApp parent;
        private Timer autoHideTimer = null;
        private bool autoHideEnabled = true;
        /// <summary>
        /// 1 * 60 * 1000 = 60000 ms, so the window auto-hides after one minute without a restart of
        /// the timer.
        /// </summary>
        private readonly int autoHideTime = 1 * 60 * 1000;
        /// <summary>
        /// The tile that was focused when Back sent FocusHome from the mpbar; the focus update
        /// timer compares it with the focus 100 ms later.
        /// </summary>
        private Tile preFocusedTile = null;
        private Timer focusUpdateTimer = null;
        uint hintIdBufferFlush = 0;
        uint hintIdDeiconifyUpdate = 0;
        /// <summary>
        /// Both cached values start at "1", matching the values the constructor registers, so a
        /// first request for "1" is not sent again.
        /// </summary>
        string lastValueBufferFlush = "1";
        string lastValueDeiconifyUpdate = "1";
        public WindowHider(Window window, NUIApp _parent)
        {
            this.window = window;
            parent = _parent;
            CurrentState.FocusChanged += FocusChanged;
            window.KeyEvent += OnWindowKeyEvent;

            Window.Instance.BackgroundColor = Color.Transparent;
            // Only the deiconify-update and buffer-flush hint IDs are kept, because they are the
            // only hints changed later through SetAuxiliaryHintValue.
            hintIdDeiconifyUpdate = Window.Instance.AddAuxiliaryHint("wm.policy.win.deiconify.update", "1");
            Window.Instance.AddAuxiliaryHint("wm.policy.win.iconify", "enable");
            hintIdBufferFlush = Window.Instance.AddAuxiliaryHint("wm.policy.win.iconify.buffer.flush", "1");

            if (!GUIDef.SERO_TV_FLAG)
            {
                Window.Instance.AddAuxiliaryHint("wm.ambient.app.type", "notsupport");
            }
            Window.Instance.AddAuxiliaryHint("wm.comp.win.effect.enable", "1");
            Window.Instance.AddAuxiliaryHint("wm.comp.win.effect.style", "fade_slow");
            Window.Instance.AddAuxiliaryHint("wm.hwc.window", "1");
            Window.Instance.AddAuxiliaryHint("wm.hwc.dynamic_opaque_window", "1");
        }

        /// <summary>
        /// Changes the hint only when the value differs from the cache. For example, "0" then "0"
        /// again sends one update and only logs the second time.
        /// </summary>
        public void SetDeiconifyUpdateHint(string value)
        {

            FSLogger.InfoC($"Set wm.policy.win.deiconify.update = {value}, current = {lastValueDeiconifyUpdate}");
            if (lastValueDeiconifyUpdate != value)
            {
                Window.Instance.SetAuxiliaryHintValue(hintIdDeiconifyUpdate, value);
                lastValueDeiconifyUpdate = value;
            }
        }

        public void SetBufferFlushHint(string value)
        {
            FSLogger.InfoC($"Set wm.policy.win.iconify.buffer.flush = {value}, current = {lastValueBufferFlush}");
            if (lastValueBufferFlush != value)
            {
                Window.Instance.SetAuxiliaryHintValue(hintIdBufferFlush, value);
                lastValueBufferFlush = value;
            }
        }

        /// <summary>
        /// Skipped while the parent reports Hidden, so repeated triggers such as the timer and a
        /// key press do not start a second hide.
        /// </summary>
        public void Hide(bool bySelf = false)
        {
            if (parent.Hidden)
            {
                FSLogger.DebugC($"WindowHider.Hide ignore, already hiding");
            }
            else
            {
                FSLogger.DebugC($"WindowHider.Hide");
                parent.Hide(bySelf, false);
            }
        }

        /// <summary>
        /// Runs after the parent finishes hiding. StopAutoHide also clears autoHideEnabled, so
        /// auto-hide stays off until SetAutoHideEnabled turns it back on.
        /// </summary>
        public void OnHideFinished(bool byRequest = false)
        {
            StopAutoHide();
            StopFocusUpdateTimer();

            if (!CurrentState.PausedWithShow)
            {
                var powerManager = new FSPowerManager();

                // to display time info overdraw on aod mode
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.INT_KEY_SERO_OPERATION_MODE, out int power_mode);

                // The window stays raised only when power is Normal, the operation mode is 1 and
                // the call was not byRequest. With byRequest = true the window is lowered in every
                // power state.
                if (!(powerManager.PowerState() == FSPowerManager.State.Normal
                   && power_mode == 1) // OPERATION_MODE_SERO
                   || byRequest)
                    window.Lower();
            }
            else if (CurrentState.CurrentMode == ShowMode.PartialWithAppProcess)
            {
                window.Lower();
            }
            FSLogger.CheckTimeC("OnHideFinished");
            // The FSHome event is sent on every path, whether or not the window was lowered.
            GUIDef.SendBpiEvent(BPIEvent.FSHome);
        }

        public void StartAutoHideIfEnabled()
        {
            FSLogger.DebugC($"enabled = {(autoHideEnabled ? "T" : "F")}");
            if (autoHideEnabled)
            {
                using (new CheckTime("StartAutoHide"))
                {
                    // The timer and its Tick handler are created once and reused. Start is called
                    // on each entry, so every key press or focus change calls it again.
                    if (autoHideTimer == null)
                    {
                        autoHideTimer = new Timer((uint)autoHideTime);
                        autoHideTimer.Tick += (object source, Timer.TickEventArgs e) =>
                        {
                            GUIDef.SendBpiEvent(BPIEvent.FSAutoHome);
                            Hide(true);
                            // Returning false makes the timer one-shot, so auto-hide fires once
                            // per start.
                            return false;
                        };
                    }
                    autoHideTimer.Start();

                }
            }
        }

        public void StopAutoHide()
        {
            FSLogger.InfoC("Stop autoHideTimer");
            if (autoHideTimer != null)
            {
                autoHideTimer.Stop();
                autoHideTimer.Dispose();
                autoHideTimer = null;
            }
            // Clearing the flag here means later key presses and focus changes do not restart the
            // timer.
            autoHideEnabled = false;
        }

        public void SetAutoHideEnabled(bool enable)
        {
            // Auto-hide can only be on in a Full show mode. In any other mode, a request to enable
            // it is forced to false.
            var newState = CurrentState.GetShowModeState(CurrentState.CurrentMode) == ShowModeState.Full ? enable : false;
            if (autoHideEnabled != newState)
            {
                FSLogger.InfoC($"AutoHide : {(autoHideEnabled ? "T" : "F")} -> {(newState ? "T" : "F")}");
                autoHideEnabled = newState;
                if (autoHideEnabled)
                {
                    StartAutoHideIfEnabled();
                }
                else
                {
                    StopAutoHide();
                }
            }
        }

        private void StartFocusUpdateTimer()
        {
            FSLogger.InfoC("");
            if (focusUpdateTimer == null)
            {
                // A one-shot 100 ms check after FocusHome. If focus is still on the tile captured
                // before the event, FocusCurrent is sent to refresh focus there.
                focusUpdateTimer = new Timer(100);
                focusUpdateTimer.Tick += (object source, Timer.TickEventArgs args) =>
                {
                    FSLogger.InfoC($"PreFocusedTile: {preFocusedTile?.ID} -> CurrentFocusedTile: {CurrentState.FocusedTile?.ID}");
                    // Nothing is sent if either tile is missing; a key press in between clears
                    // preFocusedTile.
                    if (preFocusedTile == null || CurrentState.FocusedTile == null)
                        return false;

                    if (preFocusedTile == CurrentState.FocusedTile)
                    {
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusCurrent);
                    }
                    return false;
                };
            }
            focusUpdateTimer.Start();
        }

        private void StopFocusUpdateTimer()
        {
            FSLogger.DebugC("");
            if (focusUpdateTimer != null)
            {
                focusUpdateTimer.Stop();
                focusUpdateTimer.Dispose();
                focusUpdateTimer = null;
            }
        }

        private bool IsKeyToStopTimer(string key)
        {
            // A null key name, for example from a null event, matches neither key and returns
            // false.
            return key == "XF86Home" || key == "XF86Back";
        }

        private void FocusChanged()
        {
            if (autoHideEnabled)
            {
                FSLogger.DebugC("FocusChanged");
                StartAutoHideIfEnabled();
            }
        }

        private void OnWindowKeyEvent(object source, Window.KeyEventArgs e)
        {
            // Only key-down events are dispatched. Every event, including key-up, still reaches
            // the auto-hide restart at the end unless a case returns early.
            if (e?.Key?.State == Key.StateType.Down)
            {
                FSLogger.InfoC($"Key={e.Key.KeyPressedName}, CurrentState.WindowFocused= {(CurrentState.WindowFocused ? "T" : "F")} {CurrentState.CurrentShowState} {CurrentState.FocusedViewType().GetEnumName()}");
                // Any new key press cancels a pending focus check from an earlier Back press.
                preFocusedTile = null;
                StopFocusUpdateTimer();
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                        // In Full mode, Back hides the window only from the partial show states.
                        // It then returns early, so the auto-hide timer is not restarted.
                        if (CurrentState.GetShowModeState(CurrentState.CurrentMode) == ShowModeState.Full)
                        {
                            if (CurrentState.CurrentShowState == "partial" || CurrentState.CurrentShowState == "partial_menu")
                            {
                                Hide(true);
                            }
                            return;
                        }
                        else if(CurrentState.IsFocused(FocusType.mpbar))
                        {
                            preFocusedTile = CurrentState.FocusedTile;
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusHome, true);
                            StartFocusUpdateTimer();
                        }
                        break;
                    case "XF86Home":
                        // While the window lacks focus, Home launches the app ID with an entry
                        // point. The full-screen modes also request focus on the page.
                        if (!CurrentState.WindowFocused)
                        {
                            var bundle = new Dictionary<string, string>();
                            bundle.Add("entry_point", "smarthub_key");
                            if ((CurrentState.CurrentMode == ShowMode.FullScreenWithAppProcess) ||
                                (CurrentState.CurrentMode == ShowMode.FullScreenWithPluginProcess))
                            {
                                bundle.Add("focus_to_page", "true");
                            }
                            AppLauncher.LaunchApp("com.quavilor.tv.csfs", bundle, false);
                            return;
                        }
                        else
                        {
                            // move mpbar focus to mpbar tile if remain focus
                            if (CurrentState.IsFocused(FocusType.mpbar))
                            {
                                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusHome, true);
                            }
                            else if (CurrentState.IsFocused(FocusType.actionbar) || CurrentState.IsFocused(FocusType.actionbarmenu))
                            {
                                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusActionBar);
                            }
                        }
                        break;
                    // The Display key dismisses any image toast before reporting the key to BPI.
                    case "XF86Display":
                        Singleton.Resolve<WidgetManager>().HideImageToastPopup();
                        GUIDef.SendBpiEvent(BPIEvent.FSOnOffWinKeyDown);
                        break;
                    case "XF86Exit":
                    case "XF86AndroidMenu":
                        // In the full-screen modes, Exit and AndroidMenu hide the window only from
                        // the partial states and return without restarting auto-hide. Otherwise
                        // AndroidMenu moves focus to the settings tile.
                        if (CurrentState.CurrentMode == ShowMode.FullScreenWithAppProcess ||
                            CurrentState.CurrentMode == ShowMode.FullScreenWithPluginProcess)
                        {
                            if (CurrentState.CurrentShowState == "partial" || CurrentState.CurrentShowState == "partial_menu")
                            {
                                Hide(true);
                            }
                            return;
                        }
                        else
                        {
                            if (e.Key.KeyPressedName == "XF86AndroidMenu")
                                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusCurrent, GUIDef.SETTING_TILE_ID);
                        }
                        break;
                }
            }
            // Home and Back never restart auto-hide, even on key-up. Every other key does, so the
            // window stays visible while the user is active.
            if (IsKeyToStopTimer(e?.Key?.KeyPressedName))
                return;
            StartAutoHideIfEnabled();
        }
    }
}
