/*
 * Layout-change entry points for the multiview state machine, covering mobile and PC screens,
 * screen and column swaps, ultra-wide position, side-by-side mode, screen size and position, and
 * PIP on and off. Most methods follow one path: pick a LayoutChangeAction from the focus or a
 * position, ask MVLayoutFactory.LayoutDataManager for the next layout JSON, wrap it in an MVState,
 * and pass it to RequestChange with a reason, an effector flag and an action name. The current
 * state comes from StateMachineControl. When leaving PIP or control mode, the return states saved
 * there (ReturnStateFromPIP, ReturnStateFromControl) are reused instead of computing a new layout.
 * Several methods stop early when the layout lookup fails or the focused zone is empty.
 */
using Tizen.TV.ScreenOnScreen.Common;
using Tizen.TV.ScreenOnScreen.StateMachine;
using Tizen.TV.Service.CoBA.Common;
using MSView.Common;
using MSView.Controls.Common;
using MSView.Controls.Layout;
using MSView.Controls.MVLayout;
using MSView.Controls.Screen;
using MSView.Controls.System;
using MSView.Models.Layout;
using MSView.Models.MVLayout;
using MSView.Controls.ScreenSwitch;
using MSView.Controls.StateChange;

namespace MSView.Controls.StateChange
{
    internal partial class StateChangeFacade
{
        //Mobile
        public void ChangeToMobileScreen(MVInfo.MVScreenPosition screen)
        {
            FSLogger.Error($"ChangeToMobileScreen screen: {screen}");

            // The rotate action for this position gives the layout in which that zone has changed
            // orientation. That layout is requested only when it is a two-screen layout and the
            // device is not in PIP.
            LayoutChangeAction action = MVLayoutUtil.GetRotateActionByMVScreenPosition(screen);

            MVLayoutStyleJson nextLayoutJson;

            // Only Fail stops the method here. Other results, such as SameLayout, continue to the
            // emptying step and to a state request.
            ChangeLayoutResult result = MVLayoutFactory.LayoutDataManager.GetNextLayout(action, out nextLayoutJson);

            if (result == ChangeLayoutResult.Fail)
            {
                return;
            }

            // An occupied zone is first asked to empty itself through a virtual-screen request.
            // This happens before the zone's mobile detail type is set.
            if (!Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(screen))
            {
                FSLogger.Error("Screen is not empty. Remove app before changing mobile screen.");
                var vsRequestController = new VirtualScreen.VSRequestController();
                vsRequestController.RequestToChange(VirtualScreen.VSRequestType.ChangeScreenToEmpty, screen);
            }
            // Records the zone's detail type as Mobile. ChangeToPCScreen sets PC through the same
            // call.
            Singleton<ScreenManager>.GetInstance().SetMobileScreenContentType
                (screen, Models.Screen.Screen.MobileDetailType.Mobile); 

            MVState curStatus = Singleton<StateMachineControl>.GetInstance().GetCurMVState();

            // Two-screen targets outside PIP get the rotated layout with the full-screen effector.
            // Every other case re-requests the current layout without the effector, which keeps
            // the arrangement unchanged.
            if (nextLayoutJson.ScreenCount == ScreenType.Screen2 &&
                !curStatus.IsPIPMode())
            {
                MVState nextStatus = new MVState(nextLayoutJson);
                RequestChange(nextStatus, RequestReason.Navigation, true /* bEffector */);
            }
            else
            {
                MVState nextStatus = new MVState(MVLayoutFactory.LayoutDataManager.CurrentLayout);
                RequestChange(nextStatus, RequestReason.Navigation, false);
            }

            // Runs on every path after the state request, so it sees any emptying requested above.
            Singleton<ScreenListManager>.GetInstance().UpdateTopAppListAsync();
        }

        /// <summary>
        /// Works like ChangeToMobileScreen but without a layout lookup. An occupied zone is
        /// emptied, the zone is tagged PC, and the current layout is re-requested without the
        /// effector.
        /// </summary>
        public void ChangeToPCScreen(MVInfo.MVScreenPosition screen)
        {
            FSLogger.Error($"ChangeToPCScreen screen: {screen}");

            if (!Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(screen))
            {
                FSLogger.Error("Screen is not empty. Remove app before changing pc screen.");
                var vsRequestController = new VirtualScreen.VSRequestController();
                vsRequestController.RequestToChange(VirtualScreen.VSRequestType.ChangeScreenToEmpty, screen);
            }
            Singleton<ScreenManager>.GetInstance().SetMobileScreenContentType
                (screen, Models.Screen.Screen.MobileDetailType.PC);

            MVState nextStatus = new MVState(MVLayoutFactory.LayoutDataManager.CurrentLayout);
            RequestChange(nextStatus, RequestReason.Navigation, false);

            Singleton<ScreenListManager>.GetInstance().UpdateTopAppListAsync();
        }

        //Screen Switch
        public void ChangeScreenSwitch(MVInfo.MVScreenPosition src, MVInfo.MVScreenPosition dest)
        {
            FSLogger.Error($"ChangeScreenSwitchManually src:[{src}] -> dest:[{dest}]");
            // The two zones are swapped before the layout lookup, and the swap stays in place even
            // when the lookup below fails.
            Singleton<ScreenSwitchControl>.GetInstance().SwapScreen((ScreenInfo)src, (ScreenInfo)dest);

            MVLayoutStyleJson nextLayoutJson;
            // Screen_Switch asks for the layout that matches the swapped arrangement. Only a Fail
            // result skips the rest.
            ChangeLayoutResult result = MVLayoutFactory.LayoutDataManager.GetScreenSwitchNextLayout(LayoutChangeAction.Screen_Switch, out nextLayoutJson);

            if (result != ChangeLayoutResult.Fail)
            {
                MVState nextStatus = new MVState(nextLayoutJson);
                // Receive zone sizes are updated to the swapped full order from
                // ScreenSwitchControl. Focus is then marked as manually switched to dest before
                // the request is issued.
                Singleton<ScreenSizeManager>.GetInstance().UpdateReceiveZoneSize(Singleton<ScreenSwitchControl>.GetInstance().GetScreenSwitchFullOrder()); 
                Singleton<FocusControl>.GetInstance().SetSwitchedScreenByManually(dest);
                RequestChange(nextStatus, RequestReason.ScreenSwitch, false, LayoutChangeAction.Screen_Switch.ToString());
                // Unlike ChangeColumnSwitch, this method also tells the resource center about the
                // src/dest swap, after the state request.
                Singleton<MSView.Controls.Mobile.ResourceCenterControl>.GetInstance().SwitchScreen(src, dest);
            }
        }

        /// <summary>
        /// Swaps whole columns instead of the two positions. src appears only in the log, and dest
        /// becomes the manually switched focus.
        /// </summary>
        public void ChangeColumnSwitch(MVInfo.MVScreenPosition src, MVInfo.MVScreenPosition dest)
        {
            FSLogger.Error($"ChangeColumnSwitch src:[{src}] -> dest:[{dest}]");

            Singleton<ScreenSwitchControl>.GetInstance().SwapColumn();

            MVLayoutStyleJson nextLayoutJson;
            ChangeLayoutResult result = MVLayoutFactory.LayoutDataManager.GetScreenSwitchNextLayout(LayoutChangeAction.Column_Switch, out nextLayoutJson);
            if (result != ChangeLayoutResult.Fail)
            {
                MVState nextStatus = new MVState(nextLayoutJson);
                Singleton<ScreenSizeManager>.GetInstance().UpdateReceiveZoneSize(Singleton<ScreenSwitchControl>.GetInstance().GetScreenSwitchFullOrder());
                Singleton<FocusControl>.GetInstance().SetSwitchedScreenByManually(dest); 
                RequestChange(nextStatus, RequestReason.ScreenSwitch, false, LayoutChangeAction.Column_Switch.ToString());
            }
        }

        //Ultral Wide Mode
        public ChangeLayoutResult ChangeUltraWidePosition(UltraWidePositionType positionType)
        {
            // An Invalid position type is rejected before any state is read.
            if (positionType == UltraWidePositionType.Invalid)
            {
                FSLogger.Error("UltraWidePositionType is invalid.");
                return ChangeLayoutResult.Fail;
            }

            var curStatus = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
            FSLogger.Error("MVState:[" + curStatus.Name + "]");

            // The lookup below must return exactly Success to continue. SameLayout and any other
            // result is handed back to the caller unchanged.
            LayoutChangeAction actionRes = MVLayoutUtil.GetUltraWidePositionChangeActionByUltraWidePositionType(positionType);

            MVLayoutStyleJson nextLayoutJson;
            ChangeLayoutResult result = MVLayoutFactory.LayoutDataManager.GetNextLayout(actionRes, out nextLayoutJson);

            if (result != ChangeLayoutResult.Success)
            {
                FSLogger.Error("Fail to get Next Layout");
                return result;
            }

            MVState nextStatus = new MVState(nextLayoutJson);
            if (nextStatus == null)
            {
                FSLogger.Error("nextMSState is NULL");

                Singleton<ToastPopupControl>.GetInstance()
                    .ShowToastPopup(TextResource.TextResource.Resources.COM_TV_SID_THIS_FUNCTION_ISNT_AVAILABLE, 3);

                return ChangeLayoutResult.Fail;
            }
            else if (curStatus.Name == nextStatus.Name)
            {
                // A target with the same state name as the current one would change nothing, so
                // SameLayout is returned and no request is sent.
                FSLogger.Error("nextMSState is same with current State " + nextStatus.Name);
                return ChangeLayoutResult.SameLayout;
            }

            // Ultra-wide moves always use the full-screen effector and pass the action name on to
            // the state machine.
            RequestChange(nextStatus, RequestReason.Navigation, true /* bEffector */, actionRes.ToString());
            return ChangeLayoutResult.Success;
        }

        public bool ChangeSideBySideMode(LayoutChangeAction type, RequestReason reason = RequestReason.Navigation)
        {
            FSLogger.Error($"ChangeSideBySideMode {type}");

            var curStatus = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
            MVState nextState = null;

            // Leaving PIP or control mode restores the saved return state instead of looking up a
            // layout from type. In that case type is only used as the action name.
            if (curStatus.IsPIPMode())
            {
                nextState = Singleton<StateMachineControl>.GetInstance().ReturnStateFromPIP;
            }
            else if (curStatus.IsControlMode())
            {
                nextState = Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl;
            }
            else
            {
                MVLayoutStyleJson nextLayoutJson;
                ChangeLayoutResult result = MVLayoutFactory.LayoutDataManager.GetNextLayout(type, out nextLayoutJson);

                if (result != ChangeLayoutResult.Success)
                {
                    return false;
                }
                nextState = new MVState(nextLayoutJson);
            }
            // The animation check compares the current state with whichever target was chosen
            // above, including a restored return state.
            bool isAnimationSupport = false;
            if (IsSizeChangeAnimationCase(curStatus, nextState))
            {
                isAnimationSupport = true;
            }

            // nextState is null here only when the saved return state is null. That path logs and
            // returns false.
            if (nextState != null)
            {
                RequestChange(nextState, reason, !isAnimationSupport, type.ToString(),
                    isAnimationSupport); // bEffector = false when isAnimationSupport = true
                return true;
            }
            else
            {
                FSLogger.Error("Fail to change SideBySide mode");
                return false;
            }
        }

        public ChangeLayoutResult ChangeScreenSize(LayoutChangeAction action,
            RequestReason reason = RequestReason.ChangeScreenSize)
        {
            FSLogger.Error($"ChangeScreenSize {action}");
            // A size change needs content in the focused zone. An empty focused zone fails before
            // any layout lookup.
            if (Singleton<ScreenListManager>.GetInstance()
                .IsScreenEmpty(Singleton<FocusControl>.GetInstance().GetCurrentFocus()))
            {
                FSLogger.Error("Fail to change Screen Size because it's empty screen.");
                return ChangeLayoutResult.Fail;
            }

            MVLayoutStyleJson nextLayoutJson;
            // The size-specific lookup is used here. Any result other than Success, including
            // SameLayout, is returned unchanged.
            ChangeLayoutResult result =
                MVLayoutFactory.LayoutDataManager.GetScreenSizeChangeNextLayout(action, out nextLayoutJson);

            if (result != ChangeLayoutResult.Success)
            {
                return result;
            }

            var curStatus = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
            MVState nextState = new MVState(nextLayoutJson);
            bool isAnimationSupport = false;
            if (IsSizeChangeAnimationCase(curStatus, nextState))
            {
                isAnimationSupport = true;
            }


            if (nextState != null)
            {
                // As in ChangeSideBySideMode, the effector and animation flags are always
                // opposite: an animated change runs without the effector.
                RequestChange(nextState, RequestReason.ChangeScreenSize, !isAnimationSupport, action.ToString(), isAnimationSupport);
                return ChangeLayoutResult.Success;
            }
            else
            {
                FSLogger.Error("Fail to change Screen Size");
                return ChangeLayoutResult.Fail;
            }
        }

        public ChangeLayoutResult ChangeScreenPosition(ChangeScreenPositionAction type)
        {
            FSLogger.Error($"ChangeScreenPosition {type}");
            // A position change also needs content in the focused zone.
            if (Singleton<ScreenListManager>.GetInstance()
                .IsScreenEmpty(Singleton<FocusControl>.GetInstance().GetCurrentFocus()))
            {
                FSLogger.Error("Fail to change Screen Position because it's empty screen.");
                return ChangeLayoutResult.Fail;
            }


            // The action is built from the current focus and type; see GetLayoutChangeAction.
            var action = GetLayoutChangeAction(type);
            if (action == LayoutChangeAction.Invalid)
            {
                FSLogger.Error("Fail to get LayoutChangeAction.");
                return ChangeLayoutResult.Fail;
            }
            MVLayoutStyleJson nextLayoutJson;
            ChangeLayoutResult result = MVLayoutFactory.LayoutDataManager.GetNextLayout(action, out nextLayoutJson);
            // Only Fail stops here, so a SameLayout result still leads to a request.
            if (result == ChangeLayoutResult.Fail)
            {
                return result;
            }
            MVState nextState = new MVState(nextLayoutJson);
            // Unlike size changes, position moves use the model's animation flag directly, without
            // IsSizeChangeAnimationCase. A model with animation support always animates and never
            // uses the effector here.
            bool isAnimationSupport = CommonConfig.IsAnimationSupport;

            if (nextState != null)
            {
                RequestChange(nextState, RequestReason.ChangeScreenPosition, !isAnimationSupport, action.ToString(), isAnimationSupport);
                return ChangeLayoutResult.Success;
            }
            FSLogger.Error("Fail to change Screen Position");
            return ChangeLayoutResult.Fail;
        }

        /// <summary>
        /// Change screen switch in PIP mode
        /// </summary>
        public void ChangePIPScreenSwitch(MVInfo.MVScreenPosition pos)
        {
            // Gets the screen-switch action for pos and the layout it leads to from the current
            // layout.
            var layoutChangeAction = MVLayoutUtil.GetScreenSwitchActionByMVScreenPosition(pos);
            MVLayoutStyleJson nextLayoutJson;
            ChangeLayoutResult result = MVLayoutFactory.LayoutDataManager.GetNextLayout(layoutChangeAction, out nextLayoutJson);

            // The main PIP zone may be receiving content in an orientation different from the one
            // the current state gives it. In that case the switched layout is rotated at the main
            // position in a second lookup, which starts from the first result's LayoutID. Its
            // result replaces the first one.
            MVState curStatus = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
            MVInfo.MVScreenPosition mainPosition = curStatus.GetPIPMainPosition();
            if (curStatus.GetScreenRotationType(mainPosition) != Singleton<ScreenSizeManager>.GetInstance().GetReceiveScreenRotationType(mainPosition))
            {
                result = MVLayoutFactory.LayoutDataManager.GetNextLayout(nextLayoutJson.LayoutID, MVLayoutUtil.GetRotateActionByMVScreenPosition(mainPosition), out nextLayoutJson);
            }

            // Nothing is requested unless the last lookup succeeded. A request that is made always
            // uses the effector.
            if (result == ChangeLayoutResult.Success)
            {
                MVState nextState = new MVState(nextLayoutJson);
                RequestChange(nextState, RequestReason.ScreenSwitch, true);
            }


        }

        public bool ChangePIPModeOff(bool changeSameLayout = false)
        {
            FSLogger.Error("ChangePIPModeOff");
            // The pending next state is preferred over the current one, so a request made during a
            // transition acts on the state the machine is heading to.
            MVState curStatus = Singleton<StateMachineControl>.GetInstance().GetNextMVState();

            if (curStatus == null)
            {
                curStatus = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
            }

            MVState nextMVState = null;

            // Outside PIP, nextMVState stays null and no request is made.
            if (curStatus.IsPIPMode())
            {
                nextMVState = Singleton<StateMachineControl>.GetInstance().ReturnStateFromPIP;

                // changeSameLayout replaces the saved return state with the Screen2_ToMedium size
                // variant of that state's own layout.
                if (changeSameLayout)
                {
                    FSLogger.Error("Change ReturnStateFromPIP to Same Layout.");
                    MVLayoutStyleJson nextLayout;
                    MVLayoutFactory.LayoutDataManager.GetScreenSizeChangeNextLayout(
                        LayoutChangeAction.Screen2_ToMedium, out nextLayout,
                        nextMVState.GetLayoutData().LayoutID);
                    nextMVState = new MVState(nextLayout);
                }

                // An ultra-wide return state is not restored. The default multiview layout is
                // requested instead.
                if (nextMVState.IsUltraWideMode())
                {
                    FSLogger.Error("Change ReturnStateFromPIP to Default Layout.");
                    nextMVState = new MVState(MVLayoutFactory.LayoutDataManager.GetMVDefaultLayout());
                }
            }

            FSLogger.Error($"nextMSState:{nextMVState}");
            if (nextMVState != null)
            {
                RequestChange(nextMVState, RequestReason.Navigation);
                return true;
            }

            FSLogger.Error("Fail to change PIP mode OFF");
            return true;
        }

        public ChangeLayoutResult ChangePIPMode(PIPPositionType pipPositionType = PIPPositionType.TopLeft)
        {
            // PIP needs content in zone 2. Zone 1 is checked later, after the layout lookup.
            if (Singleton<ScreenListManager>.GetInstance()
                .IsScreenEmpty(MVInfo.MVScreenPosition.ZonePosition2))
            {
                FSLogger.Error("Zone2 is Empty. Cannot go PIP");
                return ChangeLayoutResult.Fail;
            }
            var curStatus = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
            FSLogger.Error("MVState:[" + curStatus.Name + "]");

            // The PIP action depends on which zone currently has focus.
            LayoutChangeAction actionRes = MVLayoutUtil.GetPIPActionByMVScreenPosition(
                Singleton<FocusControl>.GetInstance().GetCurrentFocus());



            MVLayoutStyleJson nextLayoutJson;
            ChangeLayoutResult result = MVLayoutFactory.LayoutDataManager.GetNextLayout(actionRes, out nextLayoutJson);

            // A corner other than TopLeft is applied as a second lookup that starts from the
            // TopLeft result's LayoutID. Its result replaces the first one.
            if (pipPositionType != PIPPositionType.TopLeft)
            {
                FSLogger.Error($"It's not default. position : {pipPositionType}");
                actionRes = MVLayoutUtil.GetPIPToggleActionByPIPPositionType(pipPositionType);
                result = MVLayoutFactory.LayoutDataManager.GetNextLayout(nextLayoutJson.LayoutID, actionRes,
                    out nextLayoutJson);
            }

            if (result != ChangeLayoutResult.Success)
            {
                return result;
            }

            MVState nextState = new MVState(nextLayoutJson);

            // An empty zone 1 sets the target to null. That shows the unavailable toast for 3 and
            // returns Fail.
            if (Singleton<ScreenListManager>.GetInstance()
                .IsScreenEmpty(MVInfo.MVScreenPosition.ZonePosition1))
            {
                nextState = null;
            }

            if (nextState == null)
            {
                FSLogger.Error("nextMSState is NULL");

                Singleton<ToastPopupControl>.GetInstance()
                    .ShowToastPopup(TextResource.TextResource.Resources.COM_TV_SID_THIS_FUNCTION_ISNT_AVAILABLE, 3);

                return ChangeLayoutResult.Fail;
            }
            else if (curStatus.Name == nextState.Name)
            {
                FSLogger.Error("nextMSState is same with current State " + nextState.Name);
                return ChangeLayoutResult.SameLayout;
            }

            // Moving the window while already in PIP is tagged PIPToggleByRemote and runs without
            // the effector. Entering PIP uses the effector.
            if (curStatus.IsPIPMode())
            {
                RequestChange(nextState, RequestReason.Navigation, false, "PIPToggleByRemote");
            }
            else
            {
                RequestChange(nextState, RequestReason.Navigation, true /* bEffector */);
            }

            return ChangeLayoutResult.Success;
        }

        /// <summary>
        /// Returns true only when all of these hold: the model supports animation, the device is
        /// not portrait, both states exist, they have the same screen type, the current state is
        /// not PIP, and the focused zone has content. The checks run in that order, and the first
        /// one that fails returns false.
        /// </summary>
        private static bool IsSizeChangeAnimationCase(MVState curState, MVState nextState)
        {
            if (!CommonConfig.IsAnimationSupport)
            {
                return false;
            }

            if (Singleton<AutoRotationControl>.GetInstance().GetRotationState() == RotationState.Portrait)
            {
                return false;
            }

            if (curState == null || nextState == null)
            {
                return false;
            }

            if (curState.GetScreenType() != nextState.GetScreenType())
            {
                return false;
            }

            if (curState.IsPIPMode())
            {
                return false;
            }

            if (Singleton<ScreenListManager>.GetInstance()
                .IsScreenEmpty(Singleton<FocusControl>.GetInstance().GetCurrentFocus()))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the enum member name as the current focus position, an underscore, and the
        /// position action; a focus X with type Y gives "X_Y". Enum.Parse throws ArgumentException
        /// when LayoutChangeAction has no member of that name. The caller's Invalid check therefore
        /// only catches a name that parses to Invalid.
        /// </summary>
        private LayoutChangeAction GetLayoutChangeAction(ChangeScreenPositionAction type)
        {
            string actionBase =
                $"{Singleton<FocusControl>.GetInstance().GetCurrentFocus()}_{type}";
            FSLogger.Error($"ChangeScreenPosition action:[{actionBase}]");

            return (LayoutChangeAction)global::System.Enum.Parse(typeof(LayoutChangeAction), actionBase);
        }
    }
}
