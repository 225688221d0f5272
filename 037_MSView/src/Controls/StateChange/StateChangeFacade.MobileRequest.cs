/*
 * PIP and PAP toggles and per-zone orientation changes requested from the mobile side, plus a
 * one-shot timer that defers one PIP state request. ChangeRatioType either requests a state
 * directly, or takes a deferred path: when the current and next states are both PIP and neither a
 * rotation nor a delayed job is running, it switches the mode to Viewing, starts
 * focusShadowHideTimer and stores the target in nextPIPState. The timer's tick then requests that
 * stored state once. StopFocusShadowTimer is called from Terminate in the main facade file.
 */
using MSView.Common;
using Tizen.NUI;
using Tizen.TV.ScreenOnScreen.Common;
using Tizen.TV.ScreenOnScreen.StateMachine;
using Tizen.TV.Service.CoBA.Common;
using MSView.Controls.Layout;
using MSView.Controls.MVLayout;
using MSView.Controls.Screen;
using MSView.Controls.System;
using MSView.Controls.VirtualScreen;
using MSView.Models.Layout;
using MSView.Models.Multiview;
using MSView.Models.MVLayout;
using MSView.Controls.ScreenSwitch;

namespace MSView.Controls.StateChange
{
    internal partial class StateChangeFacade
    {
        /// <summary>
        /// A new timer is created by each StartFocusShadowHideTimer call. StopFocusShadowTimer
        /// stops and disposes the instance held here.
        /// </summary>
        private Timer focusShadowHideTimer;
        /// <summary>
        /// Assigned right after the timer is started and read by OnFocusShadowHideTimer when the
        /// timer ticks.
        /// </summary>
        private MVState nextPIPState;

        /// <summary>
        /// change from pap to pip or from pip to pap
        /// </summary>
        public ChangeLayoutResult ChangePAPToggle()
        {
            MVLogger.Error(MVLogger.MVScenario.SC | MVLogger.MVScenario.AC,"ChangePAPToggle","ChangePAPToggle");
            var curStatus = Singleton<StateMachineControl>.GetInstance().GetCurMVState();

            // Only two-screen states can toggle between PAP and PIP.
            if (curStatus.GetScreenType() != ScreenType.Screen2)
            {
                return ChangeLayoutResult.Fail;
            }

            // action stays Invalid on the PIP and control branches, which gives the request an
            // empty action name.
            bool isAnimationSupport = false;
            LayoutChangeAction action = LayoutChangeAction.Invalid;


            // In the request below, isAnimationSupport is passed as the effector flag and its
            // negation as the animation flag. Leaving PIP therefore uses the effector, while the
            // other two branches ask for animation.
            if (curStatus.IsPIPMode())
            {
                curStatus = Singleton<StateMachineControl>.GetInstance().ReturnStateFromPIP;
                isAnimationSupport = true;
            }
            else if (curStatus.IsControlMode())
            {
                curStatus = Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl;
            }
            else
            {
                // From a normal two-screen layout, the toggle action is derived from the current
                // layout size type. Invalid means that size type has no toggle.
                action = MVLayoutUtil.GetPAPToggleActionByLayoutSizeType(curStatus);

                if (action == LayoutChangeAction.Invalid)
                {
                    MVLogger.Error(MVLogger.MVScenario.SC | MVLogger.MVScenario.AC, $"Fail to get PAPToggle action. Result:[{action.ToString()}][{curStatus.GetLayoutSizeType()}]");
                    return ChangeLayoutResult.Fail;
                }
                MVLogger.Error(MVLogger.MVScenario.SC | MVLogger.MVScenario.AC, "Action:[" + action.ToString() + "]");
                MVLayoutStyleJson nextlayout;
                ChangeLayoutResult changeResult =
                        MVLayoutFactory.LayoutDataManager.GetScreenSizeChangeNextLayout(action, out nextlayout);

                if (changeResult != ChangeLayoutResult.Success)
                {
                    MVLogger.Error(MVLogger.MVScenario.SC | MVLogger.MVScenario.AC, "Fail to get NextLayout. Result:["+ changeResult.ToString()+ "]");
                    return changeResult;
                }

                curStatus = new MVState(nextlayout);

                // The mode is set to Viewing only on this branch, before the state request.
                Singleton<ModeControl>.GetInstance()
                        .RequestChangeMode(Models.Multiview.MVMode.Viewing, null, MVInfo.MVScreenPosition.Default);
            }

            RequestChange(curStatus, RequestReason.Navigation, isAnimationSupport, action == LayoutChangeAction.Invalid ? "" : action.ToString(),
                !isAnimationSupport);
            return ChangeLayoutResult.Success;
        }

        public ChangeLayoutResult ChangePIPToggle()
        {
            MVLogger.Error(MVLogger.MVScenario.SC | MVLogger.MVScenario.AC, "ChangePIPToggle", "ChangePIPToggle");
            var curStatus = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
            ChangeLayoutResult result = ChangeLayoutResult.Fail;
            MVLayoutStyleJson nextLayoutJson;

            bool isAnimationSupport = false;

            // Entering PIP always picks the top-left variant for the focused zone: Screen1_PIP_TL
            // when zone 1 has focus, and Screen2_PIP_TL otherwise.
            if (curStatus.IsPIPMode() == false)
            {
                LayoutChangeAction action =
                    (Singleton<FocusControl>.GetInstance().GetCurrentFocus() ==
                                 MVInfo.MVScreenPosition.ZonePosition1)
                    ? LayoutChangeAction.Screen1_PIP_TL : LayoutChangeAction.Screen2_PIP_TL;
                result =
                    MVLayoutFactory.LayoutDataManager.GetNextLayout(
                        action,
                        out nextLayoutJson);
                // As in ChangePAPToggle, this flag becomes the effector and its negation the
                // animation. Entering PIP uses the effector, and cycling the corner asks for
                // animation.
                isAnimationSupport = true;
            }
            else
            {
                // Cycles the window corner. BottomLeft, or any later member, wraps to TopLeft; any
                // earlier member advances to the next enum member.
                PIPPositionType curPIPPosType = curStatus.GetPIPPositionType();

                if (curPIPPosType >= PIPPositionType.BottomLeft)
                {
                    curPIPPosType = PIPPositionType.TopLeft;
                }
                else
                {
                    curPIPPosType++;
                }

                var actionRes = MVLayoutUtil.GetPIPToggleActionByPIPPositionType(curPIPPosType);
                MVLogger.Error(MVLogger.MVScenario.SC | MVLogger.MVScenario.AC, $"Action:[{actionRes}] NextPos:[{curPIPPosType}]");

                if (actionRes == LayoutChangeAction.Invalid)
                {
                    MVLogger.Error(MVLogger.MVScenario.SC | MVLogger.MVScenario.AC, "Fail to get action.");
                    return ChangeLayoutResult.Fail;
                }

                result = MVLayoutFactory.LayoutDataManager.GetNextLayout(actionRes, out nextLayoutJson);
            }

            if (result != ChangeLayoutResult.Success)
            {
                MVLogger.Error(MVLogger.MVScenario.SC | MVLogger.MVScenario.AC, "Fail to get next layout.");
                return result;
            }
            else
            {
                MVState nextState = new MVState(nextLayoutJson);
                // Both branches tag the request PIPToggleByMobile.
                RequestChange(nextState, RequestReason.Navigation, isAnimationSupport, "PIPToggleByMobile",
                    !isAnimationSupport);
                return ChangeLayoutResult.Success;
            }
        }

        public bool ChangeRatioType(MVInfo.MVScreenPosition pos,
            ScreenRotationType screentype = ScreenRotationType.Invalid)
        {
            FSLogger.Error("ChangeRatioType");
            var curState = Singleton<StateMachineControl>.GetInstance()
                .GetCurMVState();
            FSLogger.Error("MVState:[" + curState.Name + "]");

            // nextLayoutJson stays null when no branch chooses a layout. The method then falls
            // through to the end, where the current state is re-requested.
            MVLayoutStyleJson nextLayoutJson = null;
            LayoutChangeAction action = LayoutChangeAction.Invalid;

            // PIP
            if (curState.IsPIPMode())
            {
                // In PIP, only a position other than the sub position updates the saved return
                // states here. Each saved state is rotated only if its orientation at pos differs
                // from screentype, and the default Invalid differs from any real orientation.
                if (curState.GetPIPSubPosition() != pos)
                {
                    var rotateAction = MVLayoutUtil.GetRotateActionByMVScreenPosition(pos);

                    if (Singleton<StateMachineControl>.GetInstance().ReturnStateFromPIP
                            .GetScreenRotationType(pos) != screentype)
                    {
                        Singleton<StateMachineControl>.GetInstance()
                            .SetReturnStateOfPIP(rotateAction);
                    }

                    if (Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl
                            .GetScreenRotationType(pos) != screentype)
                    {
                        Singleton<StateMachineControl>.GetInstance()
                            .SetReturnStateOfControl(rotateAction);
                    }

                    // Outside the game-monitor config, with a device that is not portrait, this
                    // case ends here: only the saved return states changed and no request is made.
                    if (!CommonConfig.IsGameScreenMonitor &&
                        Singleton<AutoRotationControl>.GetInstance()
                            .GetRotationState() != RotationState.Portrait)
                    {
                        return true;
                    }
                    // In the game-monitor config, control mode whose return state is PIP also ends
                    // here.
                    if (CommonConfig.IsGameScreenMonitor && curState.IsControlMode() && Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl.IsPIPMode())
                    {
                        return true;
                    }
                }
                //else PIP main screen
            }

            //Control mode on
            if (curState.IsControlMode())
            {
                // In control mode, orientation is compared against ReturnStateFromControl rather
                // than against the visible control layout.
                var rotateAction = LayoutChangeAction.Invalid;

                if (Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl
                        .GetScreenRotationType(pos) != screentype)
                {
                    rotateAction = MVLayoutUtil.GetRotateActionByMVScreenPosition(pos);
                }

                if (rotateAction != LayoutChangeAction.Invalid)
                {
                    action = rotateAction;
                    // The next layout is computed from the current layout with the rotate action.
                    // The control return state is rotated too when its screen info at pos still
                    // differs from screentype.
                    MVLayoutFactory.LayoutDataManager.GetNextLayout(rotateAction, out nextLayoutJson);

                    if (Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl.GetLayoutData()
                            .ScreenInfo[(ScreenInfo)pos]
                            .ScreenRotationType != screentype)
                    {
                        Singleton<StateMachineControl>.GetInstance().SetReturnStateOfControl(rotateAction);
                    }
                    else
                    {
                        FSLogger.Error("Don't change ReturnStateFromControl");
                    }
                }
                else
                {
                    // When orientations already match, a request that is not portrait fails. A
                    // portrait request for a maximized zone 2 switches to the default portrait
                    // mobile layout; otherwise nextLayoutJson stays null.
                    if (screentype != ScreenRotationType.Portrait)
                    {
                        return false;
                    }
                    else
                    {
                        if (screentype == ScreenRotationType.Portrait &&
                            curState.IsMaximizationScreen(pos) &&
                            pos == MVInfo.MVScreenPosition.ZonePosition2)
                        {
                            nextLayoutJson = MVLayoutFactory.LayoutDataManager.GetMVDefaultMobileLayoutStyle(ScreenRotationType.Portrait);
                        }
                    }
                }
            }

            else
            {
                // Outside control mode, the current state's orientation at pos is compared. A
                // difference rotates the current layout, and also rotates the PIP return state
                // when that state differs too.
                if (curState.GetScreenRotationType(pos) != screentype)
                {
                    var rotateAction = MVLayoutUtil.GetRotateActionByMVScreenPosition(pos);
                    if (rotateAction != LayoutChangeAction.Invalid)
                    {
                        action = rotateAction;
                        MVLayoutFactory.LayoutDataManager.GetNextLayout(rotateAction, out nextLayoutJson);

                        if (Singleton<StateMachineControl>.GetInstance().ReturnStateFromPIP
                                .GetScreenRotationType(pos) != screentype)
                        {
                            Singleton<StateMachineControl>.GetInstance().SetReturnState(
                                Singleton<StateMachineControl>.GetInstance().ReturnStateFromPIP.GetLayoutData().LayoutID,
                                rotateAction);
                        }
                    }
                }
                else
                {
                    // As in control mode, except that a portrait request which is not for a
                    // maximized zone 2 reuses the current layout, so a layout is always chosen on
                    // this path.
                    if (screentype != ScreenRotationType.Portrait)
                    {
                        return false;
                    }
                    else
                    {
                        if (screentype == ScreenRotationType.Portrait && curState.IsMaximizationScreen(pos) && pos == MVInfo.MVScreenPosition.ZonePosition2)
                            nextLayoutJson =
                                MVLayoutFactory.LayoutDataManager.GetMVDefaultMobileLayoutStyle(ScreenRotationType.Portrait);
                        else
                            nextLayoutJson = MVLayoutFactory.LayoutDataManager.CurrentLayout;
                    }
                }
            }

            if (nextLayoutJson != null)
            {
                // A landscape layout chosen while the device is portrait is converted with
                // Device_Rotate, starting from its own LayoutID.
                if ((Singleton<AutoRotationControl>.GetInstance().GetRotationState() == RotationState.Portrait)
                    && nextLayoutJson.RotationType == DeviceRotationType.Landscape)
                {
                    MVLayoutFactory.LayoutDataManager.GetNextLayout(nextLayoutJson.LayoutID, LayoutChangeAction.Device_Rotate, out nextLayoutJson);
                }

                MVState nextMVState = new MVState(nextLayoutJson);

                FSLogger.Error("RequestChangeState");

                // PIP-to-PIP changes made outside a rotation or delayed job go through Viewing
                // mode and the timer instead of a direct request.
                if (!Singleton<AutoRotationControl>.GetInstance().CheckRotatingState() && nextMVState.IsPIPMode() && curState.IsPIPMode()
                    && !Singleton<DelayJobControl>.GetInstance().IsProcessingDelayJob())
                {
                    Singleton<ModeControl>.GetInstance().RequestChangeMode(Models.Multiview.MVMode.Viewing, null, MVInfo.MVScreenPosition.Default);

                    StartFocusShadowHideTimer();
                    nextPIPState = nextMVState;
                }
                else
                {
                    // Direct requests use the effector and carry the rotate action name, or an
                    // empty name when no rotate action was set.
                    RequestChange(nextMVState, RequestReason.Navigation, true,
                        action == LayoutChangeAction.Invalid ? "" : action.ToString());
                }

                return true;
            }

            // Fallback when no layout was chosen: the current state is re-requested, without the
            // effector in PIP and with the default effector otherwise. The method still returns
            // true.
            if (curState.IsPIPMode())
            {
                RequestChange(curState, RequestReason.Navigation, false);
            }
            else
            {
                RequestChange(curState, RequestReason.Navigation);
            }

            return true;
        }

        private void StartFocusShadowHideTimer()
        {
            FSLogger.Error("StartFocusShadowHideTimer");
            // The NUI Timer interval is in milliseconds, so the tick comes 1 ms later. The handler
            // is attached before Start.
            focusShadowHideTimer = new Timer(1);
            focusShadowHideTimer.Tick += OnFocusShadowHideTimer;
            focusShadowHideTimer.Start();
        }

        /// <summary>
        /// Returning false stops the NUI timer, so the stored PIP state is requested once for each
        /// timer start.
        /// </summary>
        private bool OnFocusShadowHideTimer(object source, Timer.TickEventArgs e)
        {
            FSLogger.Error("OnFocusShadowHideTimer");
            RequestChange(nextPIPState, RequestReason.Navigation, false);
            return false;
        }

        private void StopFocusShadowTimer()
        {
            FSLogger.Error("StopAndDisposeFocusShadowTimer");

            // Does nothing when no timer has been started. Otherwise it stops the last timer,
            // detaches the handler, and disposes it.
            if (focusShadowHideTimer != null)
            {
                focusShadowHideTimer.Stop();
                focusShadowHideTimer.Tick -= OnFocusShadowHideTimer;
                focusShadowHideTimer.Dispose();
            }
        }
    }
}
