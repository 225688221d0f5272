/*
 * Tracks which multiview screen, or the add-view button, holds focus, and tells listeners when
 * that focus changes or its on-screen timers run out. Focus is set in three ways: state-machine
 * PostCondition updates (OnChangeStatus → GetNextFocus and its helpers), mode changes
 * (OnChangeMode), and user input (MoveFocusByKeyEvent, MoveFocusbyToggle, MoveFocus). All of these
 * go through SetFocus. SetFocus updates currFocus and currFocusScreen, pushes the screen to
 * AppAllocatorControl, raises the change events and restarts a two-stage timer chain with
 * text-to-speech. PreInitialize must run before any focus is set, because it creates the timers.
 * Initialize subscribes to mode and status events, and Terminate unsubscribes them.
 */
using MSView.Common;
using MSView.Controls.Screen;
using MSView.Controls.StateChange;
using MSView.Controls.VirtualScreen;
using MSView.Controls.Voice;
using MSView.Models.Layout;
using MSView.Models.Multiview;
using MSView.Models.MVLayout;
using MSView.Views.PopupState;
using System;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.ScreenOnScreen.StateMachine;

using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Controls.Layout
{
    public class FocusControl : Singleton<FocusControl>
    {
        /// <summary>The one instance (Singleton.GetInstance), as callers name it.</summary>
        public static FocusControl Instance => GetInstance();

        const string TOGGLE = "Toggle";

        /// <summary>
        /// Read only for Relaunch and LayoutChange_Toggle requests. A value equal to the enum's
        /// zero value is replaced by Screen2 there.
        /// </summary>
        public MVScreenPosition InitialFocus { get; set; } = MVScreenPosition.Invalid;
        /// <summary>
        /// Finest-grained focus, which can also be AddViewButton. currFocusScreen below follows it
        /// only when the focus names a screen, so while the button is focused it keeps the last
        /// screen.
        /// </summary>
        MVLayoutFocus currFocus = MVLayoutFocus.Invalid;
        /// <summary>
        /// One-shot target set by SetSwitchedScreenByManually. It is consumed and reset to Invalid
        /// on the next ReservePIP PostCondition.
        /// </summary>
        MVScreenPosition switchedScreen = MVScreenPosition.Invalid;
        /// <summary>
        /// memorized focus screen area position
        /// </summary>
        MVScreenPosition memorizedFocusScreen = MVScreenPosition.Invalid;
        /// <summary>
        /// Screen focused before the last real screen change. It is passed as the first argument of
        /// OnChangeFocus and OnSoundDistributionChangeFocus.
        /// </summary>
        MVScreenPosition prevFocusScreen = MVScreenPosition.Invalid;
        MVScreenPosition currFocusScreen = MVScreenPosition.Invalid;
        /// <summary>
        /// Screen stored by SetDualSoundFocusScreen for SetFocusToDualSoundScreen. It is reset to
        /// Invalid on Initialize and Terminate.
        /// </summary>
        MVScreenPosition dualSoundFocusScreen = MVScreenPosition.Invalid;
        /// <summary>
        /// Assigned at the end of OnChangeMode. While it is Control, the timer starts, timer-expiry
        /// events and TTS are all suppressed.
        /// </summary>
        MVMode currentMode = MVMode.Invalid;
        /// <summary>
        /// Layout state from the most recent PostCondition. The key and toggle navigation read
        /// screen type, reverse-layout and ultra-wide flags from it.
        /// </summary>
        MVState currentState = null;
        bool initDone = false;
        /// <summary>
        /// Two chained timers: focusTimer (3000 ms) raises FocusOnScreenTimeout and then starts
        /// focusTimerToHide (7000 ms), which raises FocusOnScreenTimeoutToHide.
        /// </summary>
        Timer focusTimer = null;
        Timer focusTimerToHide = null;

        /// <summary>
        /// Key that leads back out of the add-view button, stored as the opposite of the key that
        /// moved focus onto it.
        /// </summary>
        MVLayoutFocusChangeEvent addViewReturnKey;
        /// <summary>
        /// Last focus other than AddViewButton that was passed to SetFocus.
        /// FocusBackFromAddViewButton restores it.
        /// </summary>
        MVLayoutFocus addViewReturnFocus;

        #region FocusHideOnStateChange
        /// <summary>
        /// Raised when the state machine reports UiDrawing, before the new layout's focus is
        /// decided.
        /// </summary>
        public delegate void DelegateFocusHideOnStateChange();
        public event DelegateFocusHideOnStateChange FocusHideOnStateChange;
        #endregion

        #region FocusOnScreenTimeIn
        /// <summary>
        /// Raised from StartFocusTimer each time a focus is applied, unless the change is a
        /// PIP-to-PIP switch or the mode is Control.
        /// </summary>
        public delegate void DelegateFocusOnScreenTimeIn(MVLayoutFocus focus);
        public event DelegateFocusOnScreenTimeIn FocusOnScreenTimein;
        #endregion

        #region FocusOnScreenTimeOut
        public delegate void DelegateFocusOnScreenTimeOut(MVLayoutFocus focus);
        public event DelegateFocusOnScreenTimeOut FocusOnScreenTimeout;
        #endregion

        #region FocusOnScreenTimeOutToHide
        public delegate void DelegateFocusOnScreenTimeOutToHide(MVLayoutFocus focus);
        public event DelegateFocusOnScreenTimeOutToHide FocusOnScreenTimeoutToHide;
        #endregion

        #region OnChangeFocus
        /// <summary>
        /// Raised only when the focused screen position actually changes, with the old and new
        /// positions.
        /// </summary>
        public delegate void DelegateOnChangeFocus(MVScreenPosition preFocus, MVScreenPosition curFocus);
        public event DelegateOnChangeFocus OnChangeFocus;
        #endregion

        /// <summary>
        /// Raised right after OnChangeFocus with the same arguments, once the virtual screen's
        /// content-selected zone has been cleared.
        /// </summary>
        public delegate void DelegateOnSoundDistributionChangeFocus(MVScreenPosition preFocus, MVScreenPosition curFocus);
        public event DelegateOnSoundDistributionChangeFocus OnSoundDistributionChangeFocus;

        public delegate void DelegateOnFocusBackFromAddViewButton();
        public event DelegateOnFocusBackFromAddViewButton OnFocusBackFromAddViewButton;

        ~FocusControl()
        {
        }

        /// <summary>
        /// Creates the timers on first call. On later calls it removes and re-adds each Tick
        /// handler, so repeated calls leave exactly one subscription per timer.
        /// </summary>
        public void PreInitialize()
        {
            FSLogger.Info("PreInitialize");
            if (null == focusTimer)
            {
                focusTimer = new Timer(3000);
                focusTimer.Tick += OnFocusTimerExpired;
            }
            else
            {
                focusTimer.Tick -= OnFocusTimerExpired;
                focusTimer.Tick += OnFocusTimerExpired;
            }
            if (null == focusTimerToHide)
            {
                focusTimerToHide = new Timer(7000);
                focusTimerToHide.Tick += OnToHideFocusTimerExpired;
            }
            else
            {
                focusTimerToHide.Tick -= OnToHideFocusTimerExpired;
                focusTimerToHide.Tick += OnToHideFocusTimerExpired;
            }
        }

        /// <summary>
        /// Starts focus on Screen1 and registers for mode and status changes. Terminate removes the
        /// same two handlers, so the two calls should be paired.
        /// </summary>
        public bool Initialize()
        {
            FSLogger.Info("Initialize");
            currFocusScreen = MVScreenPosition.Screen1;
            dualSoundFocusScreen = MVScreenPosition.Invalid;

            Singleton<AppAllocatorControl>.GetInstance().SetFocusedScreenPosition(currFocusScreen);
            Singleton<ModeControl>.GetInstance().OnChangeMode += OnChangeMode;
            Singleton<StateMachineControl>.GetInstance().OnChangeStatus += OnChangeStatus;

            return true;
        }

        /// <summary>
        /// Resets mode and focus bookkeeping, but currFocus, currFocusScreen and the timers are
        /// left as they are.
        /// </summary>
        public void Terminate()
        {
            FSLogger.Info("Terminate");
            initDone = false;
            InitialFocus = MVScreenPosition.Invalid;
            currentMode = MVMode.Invalid;

            dualSoundFocusScreen = MVScreenPosition.Invalid;

            Singleton<ModeControl>.GetInstance().OnChangeMode -= OnChangeMode;
            Singleton<StateMachineControl>.GetInstance().OnChangeStatus -= OnChangeStatus;
        }

        /// <summary>
        /// Central focus setter used by every other path. An Invalid focus is ignored entirely. The
        /// focus name is parsed as an MVScreenPosition, so Screen3 maps to the Screen3 position,
        /// while a focus with no matching position name leaves currFocusScreen untouched. Events
        /// fire only when the screen differs, but the timer chain and TTS restart on every valid
        /// call, even when the screen is the same.
        /// </summary>
        void SetFocus(MVLayoutFocus focus, bool isPIPChange = false)
        {
            if (focus == MVLayoutFocus.Invalid)
            {
                return;
            }

            // Keeps the add-view button out of the return target, so leaving the button always
            // goes back to a real focus.
            if (focus != MVLayoutFocus.AddViewButton)
            {
                addViewReturnFocus = focus;
            }

            FSLogger.Error($"SetFocus[{focus}] isPIPChange:[{isPIPChange}]");

            currFocus = focus;

            if (Enum.TryParse(focus.ToString(), out MVScreenPosition resultEnum))
            {
                if (currFocusScreen == resultEnum)
                {
                    FSLogger.Error("Same. Do nothing.");
                }
                else
                {
                    prevFocusScreen = currFocusScreen;
                    currFocusScreen = resultEnum;
                    Singleton<AppAllocatorControl>.GetInstance().SetFocusedScreenPosition(currFocusScreen);
                    OnChangeFocus?.Invoke(prevFocusScreen, currFocusScreen);

                    // The content-selected zone is cleared before the sound-distribution listeners
                    // are notified.
                    Singleton<VirtualScreenContext>.GetInstance().IsContentSelectedZone = MVScreenPosition.Invalid;
                    OnSoundDistributionChangeFocus?.Invoke(prevFocusScreen, currFocusScreen);
                }
            }

            // Runs even when the screen did not change, so re-applying the current focus re-arms
            // the timers and repeats the spoken announcement.
            StartFocusTimer(isPIPChange);
        }

        /// <summary>
        /// Both this and SetFocusOneScreenCase put focus on Screen1 through the normal SetFocus
        /// path.
        /// </summary>
        public void SetFocusRelaunchCase()
        {
            FSLogger.Error("SetFocusRelaunchCase");

            SetFocus(MVLayoutFocus.Screen1);
        }

        public void SetFocusOneScreenCase()
        {
            FSLogger.Error("SetFocusOneScreenCase");
            SetFocus(MVLayoutFocus.Screen1);
        }
        public void SetDualSoundFocusScreen(MVScreenPosition currentScreen)
        {
            dualSoundFocusScreen = currentScreen;
        }
        /// <summary>
        /// Does nothing until SetDualSoundFocusScreen has stored a position. The cast relies on
        /// screen positions and layout focuses sharing numeric values.
        /// </summary>
        public void SetFocusToDualSoundScreen()
        {
            FSLogger.Error($"SetFocusToDualSoundScreen {dualSoundFocusScreen}");
            if (dualSoundFocusScreen == MVScreenPosition.Invalid) return;
            SetFocus((MVLayoutFocus)(dualSoundFocusScreen));
        }
        /// <summary>
        /// With isPIPChange set, the time-in event is skipped but the timers still run. Focus on
        /// the add-view button raises time-in only, with no timer or TTS.
        /// </summary>
        void StartFocusTimer(bool isPIPChange)
        {
            if (currentMode == MVMode.Control) return;
            if (!isPIPChange)
            {
                FocusOnScreenTimein?.Invoke(currFocus);
            }

            if (currFocus != MVLayoutFocus.AddViewButton)
            {
                FSLogger.Error($"FocusTimer Started [{currFocus}]");
                // Stops the hide countdown so it restarts only after the next 3 s expiry rather
                // than continuing from an earlier focus.
                StopFocusTimerToHide();
                focusTimer.Start();
                PlayTTS();
            }
        }
        void StartFocusTimerToHide()
        {
            if (currentMode == MVMode.Control) return;
            FSLogger.Error($"Hide Focus Timer Started [{currFocus}]");
            focusTimerToHide.Start();
        }
        void StopFocusTimerToHide()
        {
            FSLogger.Error($"Hide Focus Timer Stopped [{currFocus}]");
            focusTimerToHide.Stop();
        }

        /// <summary>
        /// Returning false from a NUI Tick handler stops the timer from repeating, so each Start
        /// yields a single expiry.
        /// </summary>
        bool OnFocusTimerExpired(object source, Timer.TickEventArgs e)
        {
            if (currentMode == MVMode.Control) return false;
            FSLogger.Error($"FocusTimer Expired [{currFocus}]");
            FocusOnScreenTimeout?.Invoke(currFocus);
            // Starts the second 7 s stage, after which FocusOnScreenTimeoutToHide fires.
            if (currFocus != MVLayoutFocus.Invalid)
            {
                StartFocusTimerToHide();
            }
            return false;
        }

        bool OnToHideFocusTimerExpired(object source, Timer.TickEventArgs e)
        {
            if (currentMode == MVMode.Control) return false;
            FSLogger.Error($"FocusTimer Expired [{currFocus}]");
            FocusOnScreenTimeoutToHide?.Invoke(currFocus);
            return false;
        }

        /// <summary>
        /// Announces the focused screen, using the empty-screen message when ScreenListManager
        /// reports no content at currFocusScreen.
        /// </summary>
        void PlayTTS()
        {
            FSLogger.Error($"PlayTTS currFocus : [{currFocus}]");
            if (Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(currFocusScreen))
            {
                Singleton<TTSControl>.GetInstance().NotifyEmptyScreenFocused(currentState, currFocusScreen);
            }
            else
            {
                Singleton<TTSControl>.GetInstance().NotifyScreenFocused(currentState, currFocusScreen, false);
            }
        }

        /// <summary>
        /// Chooses the focus after a state transition from the request reason. Reasons not listed,
        /// including ShowAddViewButton, keep currFocus.
        /// </summary>
        MVLayoutFocus GetNextFocus(MVState src, MVState desrcst, RequestReason reason, string action)
        {
            FSLogger.Error($"GetNextFocus reason: {reason} InitialFocus: {InitialFocus}");

            switch (reason)
            {
                case RequestReason.Relaunch:
                case RequestReason.LayoutChange_Toggle:
                    // For example, if InitialFocus holds the zero value, this returns the focus
                    // cast from Screen2. Otherwise it returns InitialFocus cast to a layout focus.
                    return (MVLayoutFocus)(InitialFocus == 0 ? MVScreenPosition.Screen2 : InitialFocus);
                case RequestReason.AddScreen:
                    return GetNextFocusForAddScreen(desrcst);
                case RequestReason.RemoveScreen:
                    return GetNextFocusForRemoveScreen(desrcst);
                case RequestReason.ReservePIP:
                    // A reserved PIP keeps the current focus when the destination is in PIP mode,
                    // and falls back to Screen1 otherwise.
                    return desrcst.IsPIPMode() ? currFocus : MVLayoutFocus.Screen1;
                case RequestReason.MoveScreen:
                    return desrcst.IsUltraWideMode() ? GetNextFocusForUltraWideScreenPositionChange(src, desrcst, action) : GetNextFocusForScreenPositionChange(action);
                case RequestReason.LayoutChange:
                    // Device rotation arrives as a LayoutChange, identified by its action string.
                    if (action == LayoutChangeAction.Device_Rotate.ToString())
                    {
                        return GetNextFocusForDeviceRotate(src, desrcst, action);
                    }
                    return GetNextFocusForLayoutChange(desrcst, action);
                case RequestReason.ShowAddViewButton:
                    // Nothing
                    break;
            }
            return currFocus;
        }

        /// <summary>
        /// Expects actions shaped like "Screen2_ToBottom": the first part is parsed as a
        /// MVLayoutFocus name, the second as a ChangeScreenPositionAction name. Enum.Parse throws
        /// on names that are not members.
        /// </summary>
        MVLayoutFocus GetNextFocusForScreenPositionChange(string action)
        {
            FSLogger.Error("GetNextFocusForScreenPositionChange action:[" + action + "]");
            string[] splitedActions = action.Split("_");
            if (splitedActions.Length < 1)
            {
                FSLogger.Error("Fail to split action.");
                return currFocus;
            }
            MVLayoutFocus currScreen = (MVLayoutFocus)Enum.Parse(typeof(MVLayoutFocus), splitedActions[0]);
            if (currScreen == MVLayoutFocus.Invalid)
            {
                FSLogger.Error("Fail to get curFocus");
                return currFocus;
            }

            ChangeScreenPositionAction moveAction = (ChangeScreenPositionAction)Enum.Parse(typeof(ChangeScreenPositionAction), splitedActions[1]);
            // Focus follows the moved screen by one enum step, with the direction reversed on a
            // game screen monitor. For example, Screen2_ToBottom gives Screen2 + 1 normally and
            // Screen2 - 1 on that monitor.
            if (CommonConfig.IsGameScreenMonitor)
            {
                if (moveAction == ChangeScreenPositionAction.ToBottom)
                {
                    return (MVLayoutFocus)((int)currScreen - 1);
                }
                else if (moveAction == ChangeScreenPositionAction.ToTop)
                {
                    return (MVLayoutFocus)((int)currScreen + 1);
                }
            }
            else
            {
                if (moveAction == ChangeScreenPositionAction.ToBottom)
                {
                    return (MVLayoutFocus)((int)currScreen + 1);
                }
                else if (moveAction == ChangeScreenPositionAction.ToTop)
                {
                    return (MVLayoutFocus)((int)currScreen - 1);
                }
            }

            // Reached for any move action other than ToBottom or ToTop, leaving focus unchanged.
            FSLogger.Error("Fail to get ScreenPositionAction. action:[" + splitedActions[1] + "]");
            return currFocus;
        }

        /// <summary>
        /// Ultra-wide variant of the position change. The cases it does not handle directly go to
        /// the ToBottom or ToTop helper, which apply the source state's ultra-wide position type.
        /// </summary>
        MVLayoutFocus GetNextFocusForUltraWideScreenPositionChange(MVState src, MVState dest, string action)
        {
            FSLogger.Error("GetNextFocusForUltraWideScreenPositionChange action:[" + action + "]");
            string[] splitedActions = action.Split("_");
            if (splitedActions.Length < 1)
            {
                FSLogger.Error("Fail to split action.");
                return currFocus;
            }
            MVLayoutFocus currScreen = (MVLayoutFocus)Enum.Parse(typeof(MVLayoutFocus), splitedActions[0]);
            if (currScreen == MVLayoutFocus.Invalid)
            {
                FSLogger.Error("Fail to get curFocus");
                return currFocus;
            }

            // Focus simply stays on the moved screen when the moved screen is the ultra-wide one
            // itself, or when the source layout is a two-screen type.
            if (currScreen == (MVLayoutFocus)src.GetUltraWideScreenPosition() || src.GetScreenType() == ScreenType.Screen2)
            {
                FSLogger.Error($"UltraWide screen is moved. focus:[{currScreen}] (MVLayoutFocus)dest.GetUltraWideScreenPosition()[{(MVLayoutFocus)dest.GetUltraWideScreenPosition()}] ");
                return currScreen;
            }

            ChangeScreenPositionAction moveAction = (ChangeScreenPositionAction)Enum.Parse(typeof(ChangeScreenPositionAction), splitedActions[1]);
            if (moveAction == ChangeScreenPositionAction.ToBottom)
            {
                return GetNextFocusForUltraWideScreenPositionChangeInToBottomCase(src, currScreen, splitedActions[0]);
            }
            else if (moveAction == ChangeScreenPositionAction.ToTop)
            {
                return GetNextFocusForUltraWideScreenPositionChangeInToTopCase(src, currScreen, splitedActions[0]);
            }
            FSLogger.Error("Fail to get ScreenPositionAction. action:[" + splitedActions[1] + "]");
            return currFocus;
        }

        /// <summary>
        /// Moves focus to the highest-numbered screen of the destination layout. For Screen3 that
        /// is Screen3, the slot a new screen would fill.
        /// </summary>
        MVLayoutFocus GetNextFocusForAddScreen(MVState dest)
        {
            FSLogger.Error("GetNextFocusForAddScreen : " + dest.Name);
            switch (dest.GetScreenType())
            {
                case ScreenType.Screen2:
                    return MVLayoutFocus.Screen2;
                case ScreenType.Screen3:
                    return MVLayoutFocus.Screen3;
                case ScreenType.Screen4:
                    return MVLayoutFocus.Screen4;
                case ScreenType.Screen5:
                    return MVLayoutFocus.Screen5;
                default:
                    return currFocus;
            }
        }

        /// <summary>
        /// When the destination has fewer screens than the focused index, focus is moved down to
        /// the nearest non-empty zone at or below the new last slot. For example, with a Screen3
        /// destination and focus on Screen4, the search starts at Screen3. A single-screen
        /// destination sends focus to the add-view button.
        /// </summary>
        MVLayoutFocus GetNextFocusForRemoveScreen(MVState dest)
        {
            FSLogger.Error("GetNextFocusForRemoveScreen : " + dest.Name);
            switch (dest.GetScreenType())
            {
                case ScreenType.Screen4:
                    if (currFocusScreen >= MVScreenPosition.Screen5)
                    {
                        return GetAvailableZonePosition(MVScreenPosition.Screen4);
                    }
                    break;
                case ScreenType.Screen3:
                    if (currFocusScreen >= MVScreenPosition.Screen4)
                    {
                        return GetAvailableZonePosition(MVScreenPosition.Screen3);
                    }
                    break;
                case ScreenType.Screen2:
                    if (currFocusScreen >= MVScreenPosition.Screen3)
                    {
                        return GetAvailableZonePosition(MVScreenPosition.Screen2);
                    }
                    break;
                case ScreenType.Screen1:
                    {
                        return MVLayoutFocus.AddViewButton;
                    }
                default:
                    break;
            }
            // If focus is still within the remaining screens, it stays where it is.
            return (MVLayoutFocus)(currFocusScreen);
        }

        /// <summary>
        /// After rotation, a single-screen layout sends focus to the add-view button. A layout with
        /// a lower screen type than before resets focus to Screen1, and otherwise the focused
        /// screen is kept.
        /// </summary>
        MVLayoutFocus GetNextFocusForDeviceRotate(MVState src, MVState dest, string action)
        {
            FSLogger.Error("GetNextFocusForLayoutChange : " + src.Name + " " + dest.Name + " : action : " + action);

            if (dest.IsOneScreen())
            {
                return MVLayoutFocus.AddViewButton;
            }
            else if (src.GetScreenType() > dest.GetScreenType())
            {
                return MVLayoutFocus.Screen1;
            }
            return (MVLayoutFocus)(currFocusScreen);
        }

        /// <summary>
        /// An enlarge action (ScreenN_ToLarge) in a layout of two or more screens moves focus to
        /// Screen1. The remaining cases compare the destination's screen count with
        /// currFocusScreen's numeric value.
        /// </summary>
        MVLayoutFocus GetNextFocusForLayoutChange(MVState dest, string action)
        {
            FSLogger.Error($"GetNextFocusForLayoutChange : {dest.Name} : action : {action} curFocusScreen: {currFocusScreen}");

            if (dest.GetScreenType() >= ScreenType.Screen2)
            {
                if (action == LayoutChangeAction.Screen2_ToLarge.ToString() ||
                    action == LayoutChangeAction.Screen3_ToLarge.ToString() ||
                    action == LayoutChangeAction.Screen4_ToLarge.ToString() ||
                    action == LayoutChangeAction.Screen5_ToLarge.ToString())
                {
                    return MVLayoutFocus.Screen1;
                }
            }

            if (1 == dest.GetScreenCount())
            {
                return MVLayoutFocus.AddViewButton;
            }
            else if (dest.GetScreenCount() < (int)currFocusScreen)
            {
                return GetNextFocusForRemoveScreen(dest);
            }
            return (MVLayoutFocus)(currFocusScreen);
        }

        /// <summary>
        /// Shifts focus by one step when a screen moves downward next to an ultra-wide screen. The
        /// direction depends on whether the ultra-wide sits at the top or bottom, and a Middle
        /// position never changes focus. On a game screen monitor the shifts are mirrored, and in
        /// the Bottom case only a move of Screen3 shifts there, against Screen2 otherwise.
        /// </summary>
        MVLayoutFocus GetNextFocusForUltraWideScreenPositionChangeInToBottomCase(MVState src, MVLayoutFocus focus, string moveScreen)
        {
            if (CommonConfig.IsGameScreenMonitor)
            {
                if (src.GetUltraWidePositionType() == UltraWidePositionType.Top)
                {
                    return (MVLayoutFocus)((int)focus - 1);
                }
                else if (src.GetUltraWidePositionType() == UltraWidePositionType.Middle)
                {
                    return focus; // ignore
                }
                else
                {
                    // Case for Bottom
                    return (moveScreen == MVScreenPosition.Screen3.ToString()) ? (MVLayoutFocus)((int)focus - 1) : focus;
                }
            }
            else
            {
                if (src.GetUltraWidePositionType() == UltraWidePositionType.Top)
                {
                    return (MVLayoutFocus)((int)focus + 1);
                }
                else if (src.GetUltraWidePositionType() == UltraWidePositionType.Middle)
                {
                    return focus; // ignore
                }
                else
                {
                    // Case for Bottom
                    return (moveScreen == MVScreenPosition.Screen2.ToString()) ? (MVLayoutFocus)((int)focus + 1) : focus;
                }
            }
        }

        /// <summary>
        /// Counterpart for upward moves. On a game screen monitor, a Top ultra-wide shifts focus up
        /// one only when Screen2 moves, and a Bottom one always shifts it up one. Otherwise, Top
        /// shifts focus down one unless Screen2 moved, and Bottom always shifts it down one.
        /// </summary>
        MVLayoutFocus GetNextFocusForUltraWideScreenPositionChangeInToTopCase(MVState src, MVLayoutFocus focus, string moveScreen)
        {
            if (CommonConfig.IsGameScreenMonitor)
            {
                if (src.GetUltraWidePositionType() == UltraWidePositionType.Top)
                {
                    // Case for Top
                    return (moveScreen == MVScreenPosition.Screen2.ToString()) ? (MVLayoutFocus)((int)focus + 1) : focus;
                }
                else if (src.GetUltraWidePositionType() == UltraWidePositionType.Middle)
                {
                    return focus; // ignore
                }
                else
                {
                    return (MVLayoutFocus)((int)focus + 1);
                }
            }
            else
            {
                if (src.GetUltraWidePositionType() == UltraWidePositionType.Top)
                {
                    // Case for Top
                    return (MVLayoutFocus)(moveScreen == MVScreenPosition.Screen2.ToString() ? (int)focus : (int)focus - 1);
                }
                else if (src.GetUltraWidePositionType() == UltraWidePositionType.Middle)
                {
                    return focus; // ignore
                }
                else
                {
                    return (MVLayoutFocus)((int)focus - 1);
                }
            }
        }

        /// <summary>
        /// Walks positions downward from zone while the value stays above zero, returning the first
        /// one whose screen is not empty. If every position is empty, the result is Screen1.
        /// </summary>
        MVLayoutFocus GetAvailableZonePosition(MVScreenPosition zone)
        {
            for (MVScreenPosition pos = zone; pos > 0; pos--)
            {
                if (false == Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(pos))
                {
                    return (MVLayoutFocus)pos;
                }
            }
            return MVLayoutFocus.Screen1;
        }

        /// <summary>
        /// Stored rather than applied, so the focus moves only once the next ReservePIP transition
        /// reaches PostCondition.
        /// </summary>
        public void SetSwitchedScreenByManually(MVScreenPosition destination)
        {
            FSLogger.Error($"SetSwitchedScreenByManually destination: {destination}");
            switchedScreen = destination;
        }

        /// <summary>
        /// Status callback from the state machine. UiDrawing hides focus, and PostCondition decides
        /// and applies the new focus. Other statuses are ignored.
        /// </summary>
        void OnChangeStatus(MVState src, MVState dest, Status status, RequestInfo requestInfo)
        {
            if (status == Status.UiDrawing)
            {
                FocusHideOnStateChange?.Invoke(); // state change
            }
            else if (status == Status.PostCondition)
            {
                FSLogger.Error($"OnChangeStatus[{status}] {src} -> {dest} : {requestInfo.Reason}");
                currentState = dest;

                // Any real state change drops the remembered return screen, since it belonged to
                // the old layout.
                if (src != dest)
                {
                    memorizedFocusScreen = MVScreenPosition.Invalid;
                }

                if (requestInfo.Reason == RequestReason.ReservePIP && switchedScreen != MVScreenPosition.Invalid)
                {
                    MoveFocus(switchedScreen);
                    switchedScreen = MVScreenPosition.Invalid;
                }
                else if (!dest.IsControlMode() && Singleton<PopupControl>.GetInstance().GetCurrentPopupType() == PopupType.None)
                {
                    bool isPIPChange = false;
                    // A PIP-to-PIP change with the same rotation, and not caused by ReservePIP, is
                    // flagged so SetFocus skips the time-in event while the timers still run.
                    if (src.IsPIPMode() && dest.IsPIPMode() && requestInfo.Reason != RequestReason.ReservePIP && src.GetDeviceRotationType() == dest.GetDeviceRotationType())
                    {
                        FSLogger.Error($"Switch from PIP mode to PIP mode");
                        // Handle as the PIP change event and the GoldenFocus event need to be called simultaneously
                        // but sometimes, the GoldenFocus sound event call is delayed about 1s
                        // so PlayAudio of currFocusScreen is started while playing PIPChange event
                        isPIPChange = true;
                    }

                    // An explicit ChangeFocus on the request takes priority over the reason-based
                    // choice.
                    if (requestInfo.ChangeFocus != 0)
                    {
                        FSLogger.Error($"ChangeFocus exists on RequestInfo. changeFocus:[{requestInfo.ChangeFocus}]");
                        SetFocus((MVLayoutFocus)requestInfo.ChangeFocus, isPIPChange);
                    }
                    else
                    {

                        MVLayoutFocus focus = GetNextFocus(src, dest, requestInfo.Reason, requestInfo.Action);
                        SetFocus(focus, isPIPChange);
                    }
                }
            }
        }

        /// <summary>
        /// Re-applies the current focus when entering a viewing or setting mode with no popup and
        /// no state change in progress, which restarts the timers and TTS. currentMode is updated
        /// only afterwards, so that SetFocus still checks the previous mode. For example, on
        /// Control → Viewing the timer start is skipped.
        /// </summary>
        void OnChangeMode(MVMode pre, MVMode cur, MVState curState, MVScreenPosition curZone, MVScreenPosition soundDistributionPos)
        {
            FSLogger.Error($"OnChangeMode[{pre}->{cur}] state:{curState} zone:{curZone}");

            if (pre == MVMode.Invalid)
            {
                initDone = true;
            }
            switch (cur)
            {
                case MVMode.Viewing:
                case MVMode.SoundDistributionView:
                case MVMode.PIPSetting:
                case MVMode.ScreenPositionSetting:
                case MVMode.ScreenSwitchSetting:
                case MVMode.ScreenSizeSetting:
                    if (Singleton<PopupControl>.GetInstance().GetCurrentPopupType() == PopupType.None &&
                        Singleton<StateMachineControl>.GetInstance().IsChangingStatus() == false)
                    {
                        SetFocus(currFocus);
                    }
                    break;
            }
            currentMode = cur;
        }

        /// <summary>
        /// Returns the last focused screen position, which still holds its value while the add-view
        /// button is focused.
        /// </summary>
        public MVScreenPosition GetCurrentFocus()
        {
            return currFocusScreen;
        }

        public bool IsFocusOnAddViewButton()
        {
            return currFocus == MVLayoutFocus.AddViewButton;
        }

        /// <summary>
        /// Listeners are told first, then focus returns to the last non-button target.
        /// </summary>
        public void FocusBackFromAddViewButton()
        {
            OnFocusBackFromAddViewButton?.Invoke();
            SetFocus(addViewReturnFocus);
        }

        public void SetFocusToAddViewButton()
        {
            SetFocus(MVLayoutFocus.AddViewButton);
        }

        /// <summary>
        /// The position is cast directly to a layout focus, so it relies on the two enums sharing
        /// screen values.
        /// </summary>
        public void MoveFocus(MVScreenPosition nextfocus)
        {
            FSLogger.Error($"MoveFocus {nextfocus}");
            SetFocus((MVLayoutFocus)nextfocus);
        }

        /// <summary>
        /// Switches to Viewing mode if needed and then cycles focus through the screens. Focus
        /// wraps to Screen1 after the last screen of the current layout, after Screen5, or when the
        /// state's screen type is Invalid.
        /// </summary>
        public void MoveFocusbyToggle()
        {
            FSLogger.Error($"MoveFocusbyToggle {currFocus}");

            if (currentMode == MVMode.Control)
            {
                Singleton<StateChangeFacade>.GetInstance().ChangeControlModeOffByChangingViewing();
            }
            else if (currentMode != MVMode.Viewing)
            {
                Singleton<ModeControl>.GetInstance().RequestChangeMode(MVMode.Viewing);
            }

            // Leaving the add-view button first lands on Screen1, and the check below then
            // advances again. For example, in a three-screen layout the toggle ends on Screen2,
            // with SetFocus called twice.
            if (currFocus == MVLayoutFocus.AddViewButton)
            {
                SetFocus(MVLayoutFocus.Screen1);
            }

            if (((currFocus == MVLayoutFocus.Screen1 && currentState.GetScreenType() == ScreenType.Screen1) ||
               (currFocus == MVLayoutFocus.Screen2 && currentState.GetScreenType() == ScreenType.Screen2) ||
               (currFocus == MVLayoutFocus.Screen3 && currentState.GetScreenType() == ScreenType.Screen3) ||
               (currFocus == MVLayoutFocus.Screen4 && currentState.GetScreenType() == ScreenType.Screen4) ||
               (currFocus == MVLayoutFocus.Screen5)) ||
                currentState.GetScreenType() == ScreenType.Invalid)
            {
                SetFocus(MVLayoutFocus.Screen1);
            }
            else
            {
                // Advances one enum step, which in the screen range is the next screen.
                SetFocus(currFocus + 1);
            }
        }

        /// <summary>
        /// memorized : after changing next screen we need to showing memorized previous screen<para/>
        /// it is work when user change one screen to multivew by movinge screen focus
        /// </summary>
        /// <param name="index">Keyevent</param>
        public void MoveFocusByKeyEvent(MVLayoutFocusChangeEvent index, bool addviewButtonVisible)
        {
            // On the add-view button, only the key opposite to the one that entered it does
            // anything, and it returns focus. Other keys are ignored.
            if (currFocus == MVLayoutFocus.AddViewButton)
            {
                if (index == addViewReturnKey)
                {
                    FSLogger.Error($"MoveFocusByKeyEvent[{index}] Curr[{currFocus}] -> Next[{memorizedFocusScreen}]. Return focus to Screen.");
                    FocusBackFromAddViewButton();
                }
            }
            else if (!currentState.IsUltraWideMode() && memorizedFocusScreen != MVScreenPosition.Invalid &&
                (!currentState.IsReverseLayout() && index == MVLayoutFocusChangeEvent.Right || currentState.IsReverseLayout() && index == MVLayoutFocusChangeEvent.Left))
            {
                FSLogger.Error($"MoveFocusByKeyEvent[{index}] Curr[{currFocus}] -> Next[{memorizedFocusScreen}] is MemorizedFocus");
                SetFocus((MVLayoutFocus)(memorizedFocusScreen));
                // momorize only one time, next focus is memorized screen then reset (memorized - only one time)
                memorizedFocusScreen = MVScreenPosition.Invalid;
            }
            else
            {
                // Ultra-wide layouts restore with Down at a Top ultra-wide, or with Up at a Bottom
                // one, pairing with the memorization rules further below.
                if (currentState.IsUltraWideMode() && memorizedFocusScreen != MVScreenPosition.Invalid)
                {
                    if ((index == MVLayoutFocusChangeEvent.Down && currentState.GetUltraWidePositionType() == UltraWidePositionType.Top) ||
                        (index == MVLayoutFocusChangeEvent.Up && currentState.GetUltraWidePositionType() == UltraWidePositionType.Bottom))
                    {
                        FSLogger.Error($"MoveFocusByKeyEvent[{index}] Curr[{currFocus}] -> Next[{memorizedFocusScreen}] is MemorizedFocus");
                        SetFocus((MVLayoutFocus)(memorizedFocusScreen));
                        memorizedFocusScreen = MVScreenPosition.Invalid;
                        return;
                    }
                }

                // Any other movement is looked up in the layout's focus map using the current
                // state, focus and key.
                MVLayoutFocus nextFocus = Singleton<MVLayoutFocusMap>.GetInstance().GetNextFocus(currentState, currFocus, (int)index);

                if (nextFocus == MVLayoutFocus.Invalid)
                {
                    FSLogger.Error($"MoveFocusByKeyEvent[{index}] NextFocus is Invalid");
                }
                else if (nextFocus == MVLayoutFocus.AddViewButton && addviewButtonVisible == false)
                {
                    FSLogger.Error($"MoveFocusByKeyEvent[{index}] Curr[{currFocus}] -> Next[{nextFocus}]. But AddView is Unavailable.");
                    SetFocus(currFocus);
                }
                else
                {
                    FSLogger.Error($"MoveFocusByKeyEvent[{index}] Curr[{currFocus}] -> Next[{nextFocus}] AddviewButtonVisible : {addviewButtonVisible}");
                    // Only real moves between two different screens update the memory. Each such
                    // move either stores the screen just left or clears the memory.
                    if ((nextFocus != MVLayoutFocus.AddViewButton) && (currFocus != nextFocus))
                    {
                        if (!currentState.IsUltraWideMode())
                        {
                            // lefet -left screen, right - ringht screen
                            if (!currentState.IsReverseLayout() && index == MVLayoutFocusChangeEvent.Left ||
                                    currentState.IsReverseLayout() && index == MVLayoutFocusChangeEvent.Right)
                            {
                                FSLogger.Error($"MoveFocusByKeyEvent[{index}] Memorized Screen {currFocus}");
                                memorizedFocusScreen = (MVScreenPosition)currFocus;
                            }
                            else
                            {
                                memorizedFocusScreen = MVScreenPosition.Invalid;
                            }
                        }
                        else
                        //ultrawide memorized only from below selected condition
                        {
                            if ((index == MVLayoutFocusChangeEvent.Up && currentState.GetUltraWidePositionType() == UltraWidePositionType.Top) ||
                                (index == MVLayoutFocusChangeEvent.Down && currentState.GetUltraWidePositionType() == UltraWidePositionType.Bottom))
                            {
                                FSLogger.Error($"MoveFocusByKeyEvent[{index}] Memorized Screen {currFocus}");
                                memorizedFocusScreen = (MVScreenPosition)currFocus;
                            }
                            else
                            {
                                memorizedFocusScreen = MVScreenPosition.Invalid;
                            }
                        }
                    }
                    // Records the reverse key so that pressing it on the button leads back out.
                    if (nextFocus == MVLayoutFocus.AddViewButton)
                    {
                        addViewReturnKey = GetOpposite(index);
                    }
                    SetFocus(nextFocus);
                }
           }
        }

        /// <summary>
        /// Maps each arrow to its reverse. Any other event value maps to Up.
        /// </summary>
        MVLayoutFocusChangeEvent GetOpposite(MVLayoutFocusChangeEvent index)
        {
            switch (index)
            {
                case MVLayoutFocusChangeEvent.Up:
                    return MVLayoutFocusChangeEvent.Down;
                case MVLayoutFocusChangeEvent.Down:
                    return MVLayoutFocusChangeEvent.Up;
                case MVLayoutFocusChangeEvent.Left:
                    return MVLayoutFocusChangeEvent.Right;
                case MVLayoutFocusChangeEvent.Right:
                    return MVLayoutFocusChangeEvent.Left;
                default:
                    return MVLayoutFocusChangeEvent.Up;
            }
        }

    }
}
