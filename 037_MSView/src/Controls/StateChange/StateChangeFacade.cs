/*
 * Core of the state-change facade. This singleton passes layout requests to StateMachineControl
 * and handles control mode, device rotation, adding and removing screens, and control-mode KPI
 * reporting. RequestChange is the shared sink: it builds the effect and wait status list and
 * attaches the control-mode return state. It then does one of three things: parks the request with
 * DelayJobControl, sets it as the delayed state during a rotation, or forwards it after
 * CheckScreenMaximizationType has adjusted the layout for apps that have a maximization type.
 * Initialize subscribes to DelayJobControl's state-change and remove-screen events and Terminate
 * unsubscribes, so delayed jobs reach the facade only between those calls.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.ScreenOnScreen.Common;
using Tizen.TV.ScreenOnScreen.StateMachine;
using Tizen.TV.Service.CoBA.Common;
using MSView.Common;
using MSView.Models.StateChange;
using MSView.Controls.AppInfo;
using MSView.Controls.Common;
using MSView.Controls.Effector;
using MSView.Controls.KPI;
using static MSView.Controls.KPI.KPIData;
using MSView.Controls.Layout;
using MSView.Controls.MVLayout;
using MSView.Controls.Mobile;
using MSView.Controls.Screen;
using MSView.Controls.System;
using MSView.Controls.VirtualScreen;
using MSView.Models.Layout;
using MSView.Models.MVLayout;
using MSView.Models.Multiview;

using MSView.Controls.ScreenSwitch;

namespace MSView.Controls.StateChange
{
    internal partial class StateChangeFacade : Singleton<StateChangeFacade>
    {
        /// <summary>The one instance (Singleton.GetInstance), as callers name it.</summary>
        public static StateChangeFacade Instance => GetInstance();

        /// <summary>
        /// Holds one control-mode session. SetKPIControlInType fills it on entry, and
        /// SendKPIChangeControlStatus sends it only when IsSet is true, then clears it.
        /// </summary>
        private KPIControlInData kpiControlInData = new KPIControlInData();

        private StateChangeFacade()
        {
            FSLogger.Info("Constructor StateChangerFacade");
        }

        public void Initialize()
        {
            FSLogger.Info("Initialize");
            // Delayed jobs call back into RequestChange and RemoveScreen through these two
            // handlers.
            Singleton<DelayJobControl>.GetInstance().OnRequestStateChange += OnRequestStateChangeEvent;
            Singleton<DelayJobControl>.GetInstance().OnRemoveScreen += OnRemoveScreenEvent;
            kpiControlInData.Clear();
        }

        public void Terminate()
        {
            FSLogger.Info("Terminate");
            // The deferred PIP timer is stopped before the handlers are removed. A control-mode
            // KPI record that is still open is sent as TERMINATE.
            StopFocusShadowTimer();
            Singleton<DelayJobControl>.GetInstance().OnRemoveScreen -= OnRemoveScreenEvent;
            Singleton<DelayJobControl>.GetInstance().OnRequestStateChange -= OnRequestStateChangeEvent;
            SendKPIChangeControlStatus(KPIControlOutType.TERMINATE);
        }

        private void RequestChange(MVState dest, RequestReason reason, bool withEffector = true, string action = "", bool withAnimation = false, State returnState = null, List<MVInfo.MVScreenPosition> order = null, MVInfo.MVScreenPosition changeFocus = MVInfo.MVScreenPosition.Default)
        {
            FSLogger.Error($"RequestChange State:[{dest.Name}] Reason:[{reason}] WithEffector:[{withEffector}] Action:[{action}] WithAnimation:[{withAnimation}] ChangeFocus:[{changeFocus}]");

            // A request for the full-screen layout ID is dropped. This check runs before any flag,
            // delay or rotation handling.
            if (dest.Name == MVLayoutFactory.LayoutDataManager.GetMVFullScreenLayout().LayoutID)
            {
                FSLogger.Error("The current multiview is ending, it does not handle State Change.");
                return;
            }

            // On a model without animation, an animated request is turned into a non-animated one.
            // It also falls back to the effector unless its action name is listed in
            // PIPActionList. A listed action that arrives with the effector off therefore ends up
            // with an empty status list.
            if (withAnimation == true && CommonConfig.IsAnimationSupport == false)
            {
                FSLogger.Error("This model does not support Animation");
                withAnimation = false;

                if (!StateChangeConfig.Action.PIPActionList.Contains(action))
                {
                    withEffector = true;
                }
                FSLogger.Error($"withAnimation:[{withAnimation}] withEffector:[{withEffector}]");
            }

            // With the effector, the list waits for effect start, app launch and effect end.
            // Animation without the effector waits only for app launch, and neither flag leaves
            // the list empty.
            var statusList = new List<Status>();
            if (withEffector)
            {
                statusList.Add(Status.WAIT_RESULT_EFFECT_START);
                statusList.Add(Status.WAIT_RESULT_APP_LAUNCH);
                statusList.Add(Status.WAIT_RESULT_EFFECT_END);

                // The wind effect mode is set here, before the request is queued or sent.
                new EffectorManagerHandler ().SetEffectMode (EffectType.FullScreenAnimation_Wind);
            }
            else if (!withEffector && withAnimation)
            {
                statusList.Add(Status.WAIT_RESULT_APP_LAUNCH);
            }

            // A control-mode destination always carries ReturnStateFromControl as its return
            // state, replacing any returnState argument.
            if (dest.IsControlMode())
            {
                returnState = Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl;
            }

            var requestInfo = new RequestInfo(reason, statusList, action, withAnimation, returnState, order, changeFocus);

            // There are three outcomes. While a delayed job runs, the destination and request info
            // are stored with DelayJobControl and the destination is marked delayed. During a
            // rotation, the request is either kept as the delayed state or sent as the rotate
            // request. Otherwise the delayed state is cleared and the request is sent.
            if (Singleton<DelayJobControl>.GetInstance().IsProcessingDelayJob())
            {
                FSLogger.Error("DelayJob is processing now");
                Singleton<DelayJobControl>.GetInstance().SetStateChangeInfo(dest, requestInfo);
                Singleton<StateMachineControl>.GetInstance().SetDelayedState(dest);
            }
            else if (Singleton<AutoRotationControl>.GetInstance().CheckRotatingState() && Singleton<AutoRotationControl>.GetInstance().CheckDeviceRotateStart() != RotationState.Invalid)
            {
                FSLogger.Error("Rotating now.");
                // A destination whose device orientation matches both the current state and the
                // orientation being rotated to becomes the delayed state, without its request
                // info. RotationState and DeviceRotationType are compared by underlying value.
                if (dest.GetDeviceRotationType() == Singleton<StateMachineControl>.GetInstance().GetCurMVState().GetDeviceRotationType() &&
                (DeviceRotationType)Singleton<AutoRotationControl>.GetInstance().CheckDeviceRotateStart() == dest.GetDeviceRotationType())
                {
                    FSLogger.Error("Rotating now. Set delayed state.");
                    Singleton<StateMachineControl>.GetInstance().SetDelayedState(dest);
                }
                else
                {
                    FSLogger.Error("This reqeust is Device Rotate.");
                    Singleton<StateMachineControl>.GetInstance().ClearDelayedState();
                    // LaunchApp requests skip the maximization adjustment. Every other reason goes
                    // through CheckScreenMaximizationType with the action name.
                    Singleton<StateMachineControl>.GetInstance().RequestChange(reason == RequestReason.LaunchApp ? dest : CheckScreenMaximizationType(dest, action), requestInfo);
                }
            }
            else
            {
                Singleton<StateMachineControl>.GetInstance().ClearDelayedState();
                Singleton<StateMachineControl>.GetInstance().RequestChange(reason == RequestReason.LaunchApp ? dest : CheckScreenMaximizationType(dest, action), requestInfo);
            }
        }

        private MVState CheckScreenMaximizationType(MVState dest, string action = "")
        {
            FSLogger.Error($"CheckScreenMaximizationType {dest} {action}");
            // Ultra-wide targets, and panels whose ratio type is not 16:9, pass through unchanged.
            if (dest.IsUltraWideMode() || ResolutionConfig.PanelResolutionRatioType != ResolutionRatioType.Ratio_16_9)
            {
                return dest;
            }

            var destState = dest.GetLayoutData();
            var curState = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
            // maximizationType accumulates over zones through GetNextMaximizationType. If it ends
            // as anything other than None, the target is replaced by a maximization layout near
            // the end of the method.
            var maximizationType = MaximizationType.None;

            // First branch: targets with a screen count other than two, reached from a two-screen
            // state that is in control or PIP mode.
            if (destState.ScreenCount != ScreenType.Screen2)
            {
                if (curState.GetScreenType() == ScreenType.Screen2 &&
                    (curState.IsControlMode() || curState.IsPIPMode()))
                {
                    // The bound casts the ScreenType to a position, so the loop runs up to the
                    // position with the same underlying value. Each zone whose top app has a
                    // maximization type and is portrait in the target gets a 1920x1080 receive
                    // size and is rotated at that position in the target.
                    for (var index = MVInfo.MVScreenPosition.ZonePosition1;
                        index <= (MVInfo.MVScreenPosition)destState.ScreenCount;
                        index++)
                    {
                        var appId = Singleton<ScreenListManager>.GetInstance()
                            .GetTopAppInfo(index)?.CurTopApp.AppID;
                        var appInfo = Singleton<AppInformationDataManager>.GetInstance()
                            .GetAppInformation(appId);
                        if (appInfo != null &&
                            appInfo.AppMeta.MultiviewScreenMaximizationType !=
                            Models.AppInfo.AppMetadata.ScreenMaximizationType.None &&
                            destState.ScreenInfo[(ScreenInfo)index].ScreenRotationType ==
                            ScreenRotationType.Portrait)
                        {
                            Singleton<ScreenSizeManager>.GetInstance().SetReceiveZoneSize(index, 1920, 1080);
                            MVLayoutFactory.LayoutDataManager.GetNextLayout(destState.LayoutID,
                                MVLayoutUtil.GetRotateActionByMVScreenPosition(index), out destState);
                        }
                    }
                }
            }
            else if (action.Contains("Remove"))
            {
                // Second branch: two-screen targets reached by a remove action. The loop walks the
                // current state, or the saved control return state, and deletePosition tracks
                // where each kept zone lands after the removal.
                if (curState.IsControlMode())
                {
                    curState = Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl;
                }

                var deletePosition = MVInfo.MVScreenPosition.ZonePosition1;
                for (var curPosition = MVInfo.MVScreenPosition.ZonePosition1;
                    curPosition <= (MVInfo.MVScreenPosition)curState.GetLayoutData().ScreenCount;
                    curPosition++)
                {
                    var appId = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(curPosition)?.CurTopApp
                        .AppID;;

                    // Empty zones advance deletePosition. The zone whose position name appears in
                    // the action string is skipped without advancing it.
                    if (string.IsNullOrEmpty(appId))
                    {
                        deletePosition++;
                        continue;
                    }

                    if (action.Contains(curPosition.ToString()))
                    {
                        continue;
                    }
                    var appInfo = Singleton<AppInformationDataManager>.GetInstance().GetAppInformation(appId);
                    if (appInfo != null &&
                        appInfo.AppMeta.MultiviewScreenMaximizationType != Models.AppInfo.AppMetadata.ScreenMaximizationType.None)
                    {
                        // For example, removing zone 1 of three filled zones leaves deletePosition
                        // at 1 for zone 2 and at 2 for zone 3. A maximizable app in zone 3
                        // therefore gets its size set at position 2 and adds position 2 to the
                        // maximization type.
                        Singleton<ScreenSizeManager>.GetInstance().SetReceiveZoneSize(deletePosition, 1920, 1080);
                        maximizationType =
                            MVLayoutFactory.LayoutDataManager.GetNextMaximizationType(maximizationType,
                                (ScreenInfo)deletePosition);
                    }
                    deletePosition++;
                }
            }
            else if (destState.LayoutMode != LayoutMode.Control)
            {
                // Third branch: two-screen targets that are not in control mode and not reached by
                // a remove action.
                for (var curPosition = MVInfo.MVScreenPosition.ZonePosition1;
                    curPosition <= (MVInfo.MVScreenPosition)destState.ScreenCount;
                    curPosition++)
                {
                    var curAppId = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(curPosition)?.CurTopApp
                        .AppID;

                    if (string.IsNullOrEmpty(curAppId))
                    {
                        continue;
                    }

                    // The loop stops at the first occupied zone that meets this test. That happens
                    // on a rotate action for that same zone, on any ToBottom or ToTop move, or on
                    // a screen switch, and later zones are then left unadjusted.
                    if ((action == LayoutChangeAction.Screen1_Rotate.ToString() &&
                        curPosition == MVInfo.MVScreenPosition.ZonePosition1) ||
                        (action == LayoutChangeAction.Screen2_Rotate.ToString() &&
                        curPosition == MVInfo.MVScreenPosition.ZonePosition2) ||
                        action.Contains("ToBottom") ||
                        action.Contains("ToTop") ||
                        action == LayoutChangeAction.Screen_Switch.ToString())
                    {
                        FSLogger.Error("ignore rotate case.");
                        break;
                    }

                    var curAppInfo = Singleton<AppInformationDataManager>.GetInstance().GetAppInformation(curAppId);
                    if (curAppInfo != null && curAppInfo.AppMeta.MultiviewScreenMaximizationType !=
                        Models.AppInfo.AppMetadata.ScreenMaximizationType.None)
                    {
                        // The zone currently being added as a device screen is left untouched.
                        if (Singleton<VirtualScreenContext>.GetInstance().AddDeviceScreen == curPosition)
                        {
                            continue;
                        }
                        // Every other maximizable zone first gets a 1920x1080 receive size.
                        Singleton<ScreenSizeManager>.GetInstance().SetReceiveZoneSize(curPosition, 1920, 1080);

                        if (destState.LayoutSizeType == LayoutSizeType.DEFAULT &&
                            destState.ScreenCount == ScreenType.Screen3)
                        {
                            continue;
                        }

                        // In a PIP target, a landscape zone is rotated. A portrait device, or the
                        // PIP sub position, then gets a 1080x1920 receive size. PIP zones never
                        // add to the maximization type.
                        if (destState.LayoutMode == LayoutMode.PIP)
                        {
                            if (destState.ScreenInfo[(ScreenInfo)curPosition].ScreenRotationType ==
                                    ScreenRotationType.Landscape)
                            {
                                var result = MVLayoutFactory.LayoutDataManager.GetNextLayout(destState.LayoutID, MVLayoutUtil.GetRotateActionByMVScreenPosition(curPosition), out destState);
                            }

                            if (destState.RotationType == DeviceRotationType.Portrait ||
                                    dest.GetPIPSubPosition() == curPosition)
                            {
                                Singleton<ScreenSizeManager>.GetInstance().SetReceiveZoneSize(curPosition, 1080, 1920);
                            }

                            continue;
                        }
                        FSLogger.Error("MaximizationTypeLayout");
                        maximizationType =
                            MVLayoutFactory.LayoutDataManager.GetNextMaximizationType(maximizationType,
                                (ScreenInfo)curPosition);
                    }
                }
            }
            else if (destState.LayoutMode == LayoutMode.Control &&
                     action.Equals(LayoutChangeAction.Device_Rotate.ToString()))
            {
                // Fourth branch: control-mode targets reached by Device_Rotate. The same per-zone
                // adjustment is applied to the saved control return state instead of destState,
                // and the result is stored back through SetReturnStateOfControl.
                var returnState =
                    Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl.GetLayoutData();
                for (var curPosition = MVInfo.MVScreenPosition.ZonePosition1;
                    curPosition <= (MVInfo.MVScreenPosition)returnState.ScreenCount;
                    curPosition++)
                {
                    var appId = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(curPosition)?
                        .CurTopApp.AppID;

                    FSLogger.Error(appId ?? "");
                    if (string.IsNullOrEmpty(appId))
                    {
                        continue;
                    }
                    var appInfo = Singleton<AppInformationDataManager>.GetInstance().GetAppInformation(appId);
                    if (appInfo != null &&
                        appInfo.AppMeta.MultiviewScreenMaximizationType !=
                        Models.AppInfo.AppMetadata.ScreenMaximizationType.None)
                    {
                        Singleton<ScreenSizeManager>.GetInstance().SetReceiveZoneSize(curPosition, 1920, 1080);

                        // A default-size three-screen return state keeps its layout: the receive
                        // size is reset, but nothing is added to the maximization type.
                        if (returnState.LayoutSizeType == LayoutSizeType.DEFAULT &&
                            returnState.ScreenCount == ScreenType.Screen3)
                        {
                            continue;
                        }

                        if (returnState.LayoutMode == LayoutMode.PIP)
                        {
                            if (returnState.ScreenInfo[(ScreenInfo)curPosition].ScreenRotationType ==
                                    ScreenRotationType.Landscape)
                            {
                                var result = MVLayoutFactory.LayoutDataManager.GetNextLayout(returnState.LayoutID,
                                    MVLayoutUtil.GetRotateActionByMVScreenPosition(curPosition), out returnState);
                            }
                            // A PIP return state stops after the first maximizable zone, rotating
                            // that zone first if it is landscape.
                            break;
                        }
                        maximizationType =
                            MVLayoutFactory.LayoutDataManager.GetNextMaximizationType(maximizationType,
                                (ScreenInfo)curPosition);
                    }
                }
                Singleton<StateMachineControl>.GetInstance().SetReturnStateOfControl(returnState);
            }

            if (maximizationType != MaximizationType.None)
            {
                // CheckPortraitScreen is passed the target from before maximization, so zones that
                // were portrait there are rotated back to portrait in the maximization layout
                // chosen for the target's device orientation.
                destState = CheckPortraitScreen(destState,
                    MVLayoutFactory.LayoutDataManager.GetMVScreenMaximizationTypeLayout(
                        dest.GetDeviceRotationType(),
                        maximizationType));
            }

            return new MVState(destState);
        }

        /// <summary>
        /// For each zone of curstate that is portrait there but landscape in destState, applies
        /// that zone's rotate action to the running result. For example, zone 2 portrait before and
        /// landscape in the maximization layout gets the zone 2 rotate action. Each lookup starts
        /// from the previous result's LayoutID.
        /// </summary>
        private MVLayoutStyleJson CheckPortraitScreen(MVLayoutStyleJson curstate, MVLayoutStyleJson destState)
        {
            FSLogger.Error("CheckPortraitScreen " + curstate.LayoutID + " " + destState.LayoutID);
            var nextState = destState;
            for (var i = MVInfo.MVScreenPosition.ZonePosition1; i <= (MVInfo.MVScreenPosition)curstate.ScreenCount; i++)
            {
                if (curstate.ScreenInfo[(ScreenInfo)i].ScreenRotationType == ScreenRotationType.Portrait &&
                    nextState.ScreenInfo[(ScreenInfo)i].ScreenRotationType == ScreenRotationType.Landscape)
                {
                    MVLayoutFactory.LayoutDataManager.GetNextLayout(nextState.LayoutID, MVLayoutUtil.GetRotateActionByMVScreenPosition(i), out nextState);
                }
            }
            return nextState;
        }

        public void ChangeDeviceRotate(RotationState curRotationState)
        {
            FSLogger.Error("ChangeDeviceRotate");
            var curState = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
            FSLogger.Error("MVState:[" + curState.Name + "]");

            // RotationState and DeviceRotationType are compared by underlying integer value. Equal
            // values mean the orientation did not change, and the current state is re-requested
            // only when AutoRotationControl asks for an update.
            if ((int)curState.GetDeviceRotationType() == (int)curRotationState)
            {
                FSLogger.Error("Same DeviceRotationType. curRotationState : " + curRotationState);

                if (Singleton<AutoRotationControl>.GetInstance().CheckUpdatForSameLayout())
                {
                    RequestChange(curState, RequestReason.Navigation, true, LayoutChangeAction.Device_Rotate.ToString());
                }
            }
            else
            {
                MVLayoutStyleJson nextLayoutJson = null;
                var result = ChangeLayoutResult.Fail;

                // CheckLandscapeOnlyApp may already have removed the zones of landscape-only apps
                // from nextLayoutJson and recorded those apps in the landscape-only list.
                if (CheckLandscapeOnlyApp(out nextLayoutJson))
                {
                    // Multiview ends here when only one screen remains, or when a two-view model
                    // has any landscape-only app. If every screen holds such an app (the screen
                    // type value equals the list count), the configured CSFSAppID app is launched;
                    // otherwise multiview exits.
                    if (nextLayoutJson.ScreenCount == ScreenType.Screen1 ||
                        CommonConfig.NumOfViews == 2 && Singleton<VirtualScreenContext>.GetInstance().GetLandScapeOnlyListCount() > 0)
                    {
                        if ((int)curState.GetScreenType() == Singleton<VirtualScreenContext>.GetInstance().GetLandScapeOnlyListCount())
                        {
                            Singleton<AppLauncher>.GetInstance().LaunchApp(CommonConfig.CSFSAppID);
                        }
                        else
                        {
                            Singleton<Exiter>.GetInstance().RequestExit(MultiViewOffReason.LANDSCAPE_ONLY_APP);
                        }
                        return;
                    }

                    // Otherwise the reduced layout becomes the saved return state before rotation.
                    Singleton<StateMachineControl>.GetInstance().SetReturnState(new MVState(nextLayoutJson));
                }

                // Layouts with more than three screens, directly or through the control return
                // state, only take this path when rotating to portrait: the target comes from
                // GetDeviceRotateState and carries the control return state's name as its return
                // state. Rotating such a layout to landscape falls through to the general rotate
                // below, and skips the PIP and control return-state updates.
                if (curState.GetScreenCount() > 3 ||
                    curState.IsControlMode() &&
                    Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl
                        .GetScreenCount() > 3)
                {
                    if (curRotationState == RotationState.Portrait)
                    {
                        MVState deviceRotateState = GetDeviceRotateState();
                        Singleton<StateMachineControl>.GetInstance().SetReturnState(
                            Singleton<StateMachineControl>.GetInstance().ReturnStateFromPIP
                                .GetLayoutData().LayoutID, LayoutChangeAction.Device_Rotate);
                        RequestChange(deviceRotateState, RequestReason.Navigation, true,
                            LayoutChangeAction.Device_Rotate.ToString(),
                            false,
                            new State(Singleton<StateMachineControl>.GetInstance()
                                .ReturnStateFromControl.Name));
                        return;
                    }
                }else if (curState.IsPIPMode())
                {
                    // PIP saves a rotated copy of the PIP return state. Control mode rotates both
                    // saved return states.
                    Singleton<StateMachineControl>.GetInstance().SetReturnState(
                        Singleton<StateMachineControl>.GetInstance().ReturnStateFromPIP
                            .GetLayoutData().LayoutID, LayoutChangeAction.Device_Rotate);
                }else if (curState.IsControlMode())
                {
                    Singleton<StateMachineControl>.GetInstance().SetReturnStateOfControl(LayoutChangeAction.Device_Rotate);
                    Singleton<StateMachineControl>.GetInstance().SetReturnStateOfPIP(LayoutChangeAction.Device_Rotate);
                }

                // Rotates nextLayoutJson, which is the current layout or its reduced form, with
                // Device_Rotate. A failed lookup ends the method without a request.
                result = MVLayoutFactory.LayoutDataManager.GetNextLayout(nextLayoutJson.LayoutID, LayoutChangeAction.Device_Rotate, out nextLayoutJson);
                if (result != ChangeLayoutResult.Success)
                {
                    return;
                }

                var nextState = new MVState(nextLayoutJson);
                MVInfo.MVScreenPosition mobileScreen;
                // When a mobile column layout applies, it replaces the rotated state. In control
                // mode it becomes the control return state instead, and the rotated control layout
                // is requested. A new zone order is sent as a separate request with no action
                // name.
                if (CheckIfMobileOnlyColumnCase(false, out mobileScreen) &&
                    TryGetMobileOnlyColumnLayout(
                        RequestReason.Navigation,
                        nextState,
                        mobileScreen,
                        out MVState mobileOnlyColumnState,
                        out bool useNewOrder,
                        out List<MVInfo.MVScreenPosition> newOrder,
						out MVInfo.MVScreenPosition changeFocus))
                {
                    FSLogger.Error("Mobile screen already exist. Keep mobile only column layout and rotate device. layout:[" + mobileOnlyColumnState.GetLayoutData().LayoutID + "]");

                    if (nextState.IsControlMode())
                    {
                        Singleton<StateMachineControl>.GetInstance().SetReturnStateOfControl(mobileOnlyColumnState.GetLayoutData());
                    }
                    else
                    {
                        nextState = mobileOnlyColumnState;

                        if (useNewOrder)
                        {
                            RequestChange(nextState, RequestReason.Navigation, true, string.Empty, false, null, newOrder, changeFocus);
                            return;
                        }
                    }
                }

                RequestChange(nextState, RequestReason.Navigation, true, LayoutChangeAction.Device_Rotate.ToString());
            }
        }

        /// <summary>
        /// Starts from the current state, or the control return state, and removes each
        /// landscape-only app's zone from nextLayoutJson. Positions are shifted down by the list
        /// count. For example, with landscape-only apps in zones 2 and 3 and an empty list, zone 2
        /// is removed first, then zone 3 is removed as position 3 - 1 = 2. A one-screen layout only
        /// records its app and returns true at once. The result is true whenever the list is
        /// non-empty, including entries that were there before this call.
        /// </summary>
        private bool CheckLandscapeOnlyApp(out MVLayoutStyleJson nextLayoutJson)
        {
            var curState = Singleton<StateMachineControl>.GetInstance().GetCurMVState();

            if (curState.IsControlMode())
            {
                curState = Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl;
            }

            nextLayoutJson = curState.GetLayoutData();

            for (var curPosition = MVInfo.MVScreenPosition.ZonePosition1;
                (int)curPosition <= curState.GetScreenCount();
                curPosition++)
            {
                var appId = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(curPosition)?.CurTopApp
                        .AppID;
                var appInfo = Singleton<AppInformationDataManager>.GetInstance().GetAppInformation(appId);
                if (appInfo != null && appInfo.AppMeta.IsLandscapeOnly)
                {
                    if (nextLayoutJson.ScreenCount == ScreenType.Screen1)
                    {
                        Singleton<VirtualScreenContext>.GetInstance().AddLandScapeOnlyList(Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(curPosition)?.CurTopApp.AppName, curPosition);
                        return true;
                    }
                    Singleton<ScreenSizeManager>.GetInstance().RemoveReceiveScreenSize(curPosition-Singleton<VirtualScreenContext>.GetInstance().GetLandScapeOnlyListCount(), (MVInfo.MVScreenPosition)nextLayoutJson.ScreenCount);

                    MVLayoutFactory.LayoutDataManager.GetNextLayout(nextLayoutJson.LayoutID, MVLayoutUtil.GetRemoveActionByMVScreenPosition(curPosition - Singleton<VirtualScreenContext>.GetInstance().GetLandScapeOnlyListCount()), out nextLayoutJson);
                    Singleton<VirtualScreenContext>.GetInstance().AddLandScapeOnlyList(Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(curPosition)?.CurTopApp.AppName, curPosition);
                }
            }
            return Singleton<VirtualScreenContext>.GetInstance().GetLandScapeOnlyListCount() > 0 ? true : false;
        }

        /// <summary>
        /// Builds the portrait target for layouts with more than three screens from the fixed
        /// layout ID, then walks positions 1 to 5. Each occupied zone takes the next compact
        /// position. If its receive size is taller than wide, for example 1080 by 1920 gives
        /// 0.5625, which is below 1, the layout is rotated at that compact position.
        /// </summary>
        private MVState GetDeviceRotateState()
        {
            MVLayoutStyleJson nextStateJson = MVLayoutFactory.LayoutDataManager.GetMVLayoutStyle("P_Screen3_DEFAULT_LLL");

            MVInfo.MVScreenPosition curPosition = MVInfo.MVScreenPosition.ZonePosition1;
            for (ScreenInfo i = ScreenInfo.ScreenInfo1; (int)i <= 5; i++)
            {
                if (!Singleton<ScreenListManager>.GetInstance().IsScreenEmpty((MVInfo.MVScreenPosition)i))
                {
                    int screenReceiveWidth, screenReceiveHeight;
                    Singleton<ScreenSizeManager>.GetInstance().GetReceiveZoneSize((MVInfo.MVScreenPosition)i, out screenReceiveWidth, out screenReceiveHeight);

                    if ((float)screenReceiveWidth / (float)screenReceiveHeight < 1)
                    {
                        MVLayoutFactory.LayoutDataManager.GetNextLayout(nextStateJson.LayoutID, MVLayoutUtil.GetRotateActionByMVScreenPosition(curPosition), out nextStateJson);
                    }

                    curPosition++;

                    FSLogger.Error(nextStateJson.LayoutID ?? "");
                }
            }


            return new MVState(nextStateJson);
        }

        public bool ChangeControlModeOnByMobile(MVInfo.MVScreenPosition pos)
        {
            // The mobile entry records KPI type NONE and never counts as a mouse entry.
            return ChangeControlModeOn(pos, KPIControlInType.NONE, false);
        }

        public bool ChangeControlModeOnByRCLongPress(MVInfo.MVScreenPosition pos, bool byMouse = false)
        {
            return ChangeControlModeOn(pos, KPIControlInType.RC_LONG_PRESS, byMouse);
        }

        public bool ChangeControlModeOnByContextualMenu(MVInfo.MVScreenPosition pos, bool byMouse = false)
        {
            // While a content-selected zone is set, the entry is recorded as AUTO and the byMouse
            // argument is replaced with false.
            if (Singleton<VirtualScreenContext>.GetInstance().IsContentSelectedZone != MVInfo.MVScreenPosition.Default)
            {
                return ChangeControlModeOn(pos, KPIControlInType.AUTO, false);
            }
            return ChangeControlModeOn(pos, KPIControlInType.RC_CONTEXTUAL_MENU, byMouse);
        }

        public bool ChangeControlModeOnByAuto(MVInfo.MVScreenPosition pos, bool byMouse = false)
        {
            return ChangeControlModeOn(pos, KPIControlInType.AUTO, false);
        }

        public bool ChangeControlModeOffByChangingViewing()
        {
            return ChangeControlModeOff(KPIControlOutType.VIEWING);
        }

        private bool ChangeControlModeOn(MVInfo.MVScreenPosition pos, KPIControlInType kpiContolInType, bool byMouse = false)
        {
            FSLogger.Error($"ChangeControlModeOn pos:[{pos}]");
            // A pending next state means a transition is in progress. curState is then null and
            // the request is refused.
            MVState curState = Singleton<StateMachineControl>.GetInstance().GetNextMVState() == null
                                    ? Singleton<StateMachineControl>.GetInstance().GetCurMVState()
                                    : null;
            if (curState == null)
            {
                FSLogger.Error("curState is null");
                return false;
            }

            MVState nextState = null;

            if (!Singleton<ScreenListManager>.GetInstance().IsPossibleToChangeControlMode(pos))
            {
                return false;
            }

            // Already being in control mode returns false without a request.
            if (curState.IsControlMode())
            {
                FSLogger.Error("do nothing");
                return false;
            }
            else
            {
                // An empty zone is accepted only while a content-selected zone is set.
                if (Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(pos))
                {
                    if (Singleton<VirtualScreenContext>.GetInstance().IsContentSelectedZone != MVInfo.MVScreenPosition.Default)
                    {
                        FSLogger.Error("Control mode switching scenario when content is selected");
                    }
                    else
                    {
                        FSLogger.Error($"Fail to set control mode, zone:{pos} is empty");
                        return false;
                    }
                }

                var layoutChangeAction = MVLayoutUtil.GetControlModeOnActionByMVScreenPosition(pos);

                // With content selected and a top app that has a maximization type, the control
                // return state is replaced by the maximization-adjusted current state before
                // control mode is entered.
                if (Singleton<VirtualScreenContext>.GetInstance().IsContentSelectedZone != MVInfo.MVScreenPosition.Default)
                {
                    var appId = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(pos)?.CurTopApp.AppID;
                    var appInfo =
                        Singleton<AppInformationDataManager>.GetInstance().GetAppInformation(appId);
                    if (appInfo != null && appInfo.AppMeta.MultiviewScreenMaximizationType !=
                        Models.AppInfo.AppMetadata.ScreenMaximizationType.None)
                    {
                        var changeMaximizationState = CheckScreenMaximizationType(curState);
                        Singleton<StateMachineControl>.GetInstance().SetReturnStateOfControl(changeMaximizationState.GetLayoutData());
                    }
                }

                MVLayoutStyleJson nextLayoutJson;
                if (nextState == null && MVLayoutFactory.LayoutDataManager.GetNextLayout(layoutChangeAction, out nextLayoutJson) == ChangeLayoutResult.Success)
                {
                    nextState = new MVState(nextLayoutJson);
                }

                if (nextState != null)
                {
                    Singleton<VirtualScreenContext>.GetInstance().ControlModeByMouse = byMouse;
                    // The effector decision compares against the state being left. RequestChange
                    // then replaces the curState passed as returnState with
                    // ReturnStateFromControl, because the target is in control mode.
                    RequestChange(nextState, RequestReason.Navigation, CheckIfNeedToShowWindWhenEnterControlMode(nextState, curState), layoutChangeAction.ToString(), false, curState);
                    // KPI entry data is recorded only after the request is issued.
                    SetKPIControlInType(pos, kpiContolInType);
                    return true;
                }
                FSLogger.Error("Fail to change Control mode ON");
                return false;
            }
        }

        private bool ChangeControlModeOff(KPIControlOutType type)
        {
            FSLogger.Error("ChangeControlModeOff");
            // As with entering control mode, a transition in progress makes curState null and
            // refuses the request.
            MVState curState = Singleton<StateMachineControl>.GetInstance().GetNextMVState() == null
                                    ? Singleton<StateMachineControl>.GetInstance().GetCurMVState()
                                    : null;
            if (curState == null)
            {
                FSLogger.Error("curState is null");
                return false;
            }

            MVState nextState = null;

            // Outside control mode, nextState stays null and no request is sent.
            if (curState.IsControlMode())
            {
                nextState = Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl;
            }

            if (nextState != null)
            {
                RequestChange(nextState, RequestReason.Navigation, CheckIfNeedToShowWindWhenEnterControlMode(curState, nextState));
                // The KPI record is closed with the given out type after the request.
                SendKPIChangeControlStatus(type);
                return true;
            }
            FSLogger.Error("Fail to change Control mode OFF");
            return true;
        }

        /// <summary>
        /// Returns true when returnState is in PIP with its main position focused, or when
        /// ReturnStateFromControl and returnState differ in maximization mode. When leaving control
        /// mode, the caller passes ReturnStateFromControl itself as returnState, so only the PIP
        /// main-focus test can be true there.
        /// </summary>
        private bool CheckIfNeedToShowWindWhenEnterControlMode(MVState nextMVState, MVState returnState)
        {
            if ((returnState.IsPIPMode()
                 && returnState.GetPIPMainPosition() == Singleton<FocusControl>.GetInstance().GetCurrentFocus())
                 ||Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl.IsMaximizationMode() != returnState.IsMaximizationMode())
            {
                return true;
            }
            return false;
        }

        public ChangeLayoutResult ChangePIPPosition(LayoutChangeAction type)
        {
            var curState = Singleton<StateMachineControl>.GetInstance().GetCurMVState();

            // Only valid in PIP. The request is tagged PIPToggleByRemote without the effector, and
            // animates when the model supports it.
            if (!curState.IsPIPMode())
            {
                return ChangeLayoutResult.Fail;
            }

            MVLayoutStyleJson changeNextLayout;
            var result = MVLayoutFactory.LayoutDataManager.GetNextLayout(type, out changeNextLayout);

            if (result != ChangeLayoutResult.Success)
            {
                return result;
            }

            var nextState = new MVState(changeNextLayout);
            RequestChange(nextState, RequestReason.Navigation, false, "PIPToggleByRemote", CommonConfig.IsAnimationSupport);

            return ChangeLayoutResult.Success;
        }

        public bool ChangeAddScreen(MVState nextMVState, EnumVSName vsName, bool isMobileAddCase = false)
        {
            MVLogger.Error(MVLogger.MVScenario.SC | MVLogger.MVScenario.AC, $"ChangeAddScreen isMobileAddCase:[{isMobileAddCase}]");
            if (nextMVState == null)
            {
                FSLogger.Error("NextMSState is null");
                return false;
            }
            else
            {
                // For a valid screen virtual screen, the initial focus moves to that screen's zone
                // before the request.
                if (VSUtil.IsValidScreenVS(vsName))
                {
                    Singleton<FocusControl>.GetInstance().InitialFocus = Singleton<ScreenManager>.GetInstance().GetZonePosition(vsName);
                }

                MVInfo.MVScreenPosition mobileScreen;
                MVState mobileOnlyColumnState;
                bool useNewOrder;
                List<MVInfo.MVScreenPosition> newOrder;
                MVInfo.MVScreenPosition changeFocus;
                // When a mobile column layout applies and needs a new order, it is requested with
                // that order and focus. Otherwise the possibly replaced state is requested with
                // default flags.
                if (CheckIfMobileOnlyColumnCase(isMobileAddCase, out mobileScreen) &&
                    TryGetMobileOnlyColumnLayout(RequestReason.AddScreen, nextMVState, mobileScreen, out mobileOnlyColumnState, out useNewOrder, out newOrder, out changeFocus))
                {
                    nextMVState = mobileOnlyColumnState;

                    if (useNewOrder)
                    {
                        RequestChange(nextMVState, RequestReason.AddScreen, true, string.Empty, false, null, newOrder, changeFocus);

                        return true;
                    }
                }

                RequestChange(nextMVState, RequestReason.AddScreen);
                return true;
            }
        }

        private bool CheckIfMobileOnlyColumnCase(bool isMobileAddCase,
            out MVInfo.MVScreenPosition mobileScreen)
        {
            FSLogger.Error($"CheckIfMobileOnlyColumnCase isMobileAddCase:[{isMobileAddCase}]");
            // A mobile add always qualifies, with Default as the mobile position.
            if (isMobileAddCase)
            {
                mobileScreen = MVInfo.MVScreenPosition.Default;
                return true;
            }

            var curState = Singleton<StateMachineControl>.GetInstance().GetCurMVState();

            if (curState.IsControlMode())
            {
                curState = Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl;
            }

            // Otherwise a mobile screen must exist at the last position, the one whose value
            // equals the screen type; for example, zone 3 of a three-screen layout. In landscape,
            // the Second column order list must also hold exactly one entry.
            if (curState.GetDeviceRotationType() == DeviceRotationType.Landscape &&
                CheckIfMobileScreenExist(out mobileScreen) &&
                Singleton<ScreenColumnManager>.GetInstance().GetOrderList(DataType.Second).Count == 1 &&
                mobileScreen == (MVInfo.MVScreenPosition)curState.GetScreenType())
            {
                return true;
            }

            if (curState.GetDeviceRotationType() == DeviceRotationType.Portrait &&
                CheckIfMobileScreenExist(out mobileScreen) &&
                mobileScreen == (MVInfo.MVScreenPosition)curState.GetScreenType())
            {
                return true;
            }

            mobileScreen = MVInfo.MVScreenPosition.Default;

            return false;
        }

        private bool TryGetMobileOnlyColumnLayout(RequestReason reason, MVState nextMVState,
            MVInfo.MVScreenPosition mobileScreen,
            out MVState mobileOnlyColumnLayout,
            out bool useNewOrder,
            out List<MVInfo.MVScreenPosition> newOrder,
            out MVInfo.MVScreenPosition changeFocus)
        {
            FSLogger.Error($"TryGetMobileOnlyColumnLayout RequestReason:[{reason}] nextMVState:[{nextMVState.GetLayoutData().LayoutID}] mobileScreen:[{mobileScreen}]");
            // For a removal, the mobile position is moved down by one: mobile in zone 4 becomes
            // zone 3.
            if (reason == RequestReason.RemoveScreen && mobileScreen != MVInfo.MVScreenPosition.Default)
            {
                mobileScreen--;
                FSLogger.Error($"Change mobile screen because it is remove screen case. mobileScreen:[{mobileScreen}]");
            }

            // A control-mode target is replaced by the control return state, and the result
            // describes that state.
            if (nextMVState.IsControlMode())
            {
                nextMVState = Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl;
                FSLogger.Error("NextMVState is Control mode. Get RetrunStateFromControl:[" + nextMVState.GetLayoutData().LayoutID + "]");
            }

            // Defaults for the out values: the target unchanged, no new order, the order 1 to 5
            // and Default focus.
            mobileOnlyColumnLayout = nextMVState;

            useNewOrder = false;
            newOrder = GetDefaultOrder();
            changeFocus = MVInfo.MVScreenPosition.Default;

            // Only landscape, non-PIP, non-ultra-wide layouts with three or four screens have a
            // mobile column variant.
            if (nextMVState.GetDeviceRotationType() == DeviceRotationType.Portrait)
            {
                return false;
            }

            if (nextMVState.IsPIPMode() || nextMVState.IsUltraWideMode())
            {
                FSLogger.Error("Current Layout is PIP or UltraWide.");
                return false;
            }

            var curScreenType = nextMVState.GetScreenType();

            if (curScreenType != ScreenType.Screen3 && curScreenType != ScreenType.Screen4)
            {
                FSLogger.Error("Only Screen3 and Screen4 have mobile only layout.");
                return false;
            }

            // The large-size action targets the last position when the mobile position is Default,
            // and the mobile position otherwise.
            var action = mobileScreen == MVInfo.MVScreenPosition.Default
                ? MVLayoutUtil.GetLargeActionByMVScreenPosition((MVInfo.MVScreenPosition)curScreenType)
                : MVLayoutUtil.GetLargeActionByMVScreenPosition(mobileScreen);
            FSLogger.Error($"Action : [{action}]");
            MVLayoutStyleJson changeLayoutJson;
            if (MVLayoutFactory.LayoutDataManager.GetScreenSizeChangeNextLayout(action, out changeLayoutJson,
                    nextMVState.GetLayoutData().LayoutID) == ChangeLayoutResult.Success)
            {
                mobileOnlyColumnLayout = new MVState(changeLayoutJson);
                FSLogger.Error("Change to mobile only column layout. layout:[" + changeLayoutJson.LayoutID + "]");
            }
            else
            {
                FSLogger.Error("Fail to get mobile only column layout.");
                return false;
            }

            if (mobileOnlyColumnLayout == null)
            {
                FSLogger.Error("MobileOnlyColumnLayout is null.");
                return false;
            }

            // When the mobile zone is not already last, a switched layout moves it there. The
            // default order swaps the two positions, so mobile in zone 2 of a four-screen layout
            // gives 1,4,3,2,5. Receive sizes follow that order, and focus moves to the mobile
            // zone.
            if (mobileScreen != MVInfo.MVScreenPosition.Default &&
                mobileScreen != (MVInfo.MVScreenPosition)curScreenType)
            {
                var layoutIDForScreenSwitchAction = MVLayoutUtil.GetLayoutIDForScreenSwitchActionByMVScreenPosition(changeLayoutJson.LayoutID, mobileScreen, (MVInfo.MVScreenPosition)curScreenType);

                MVLayoutStyleJson screenSwitchLayout = MVLayoutFactory.LayoutDataManager.GetMVLayoutStyle(layoutIDForScreenSwitchAction);

                if (screenSwitchLayout != null)
                {
                    mobileOnlyColumnLayout = new MVState(screenSwitchLayout);
                    FSLogger.Error("Mobile screen already exist. Keep mobile only column layout. layout:[" + screenSwitchLayout.LayoutID + "]");

                    useNewOrder = true;
					
					CommonUtil.Swap<MVInfo.MVScreenPosition>(newOrder,
                        newOrder.FindIndex(item => item.Equals(mobileScreen)),
                        newOrder.FindIndex(item => item.Equals((MVInfo.MVScreenPosition)curScreenType)));

                    Singleton<ScreenSizeManager>.GetInstance().UpdateReceiveZoneSize(newOrder);

                    changeFocus = mobileScreen;
                }
                else
                {
                    FSLogger.Error("Fail to get switch layout id.");
                    return false;
                }
            }

            return true;
        }

        public bool AddScreen(bool isGraphic, bool isAppReplaceCase, out MVState curState, out MVState nextState, out EnumVSName vsName)
        {
            FSLogger.Error($"AddScreen isGraphic:[{isGraphic}], isAppReplaceCase:[{isAppReplaceCase}]");
            vsName = EnumVSName.Invalid;
            MVInfo.MVScreenPosition zonePosition = MVInfo.MVScreenPosition.Default;
            nextState = null;
            // Computes the state and virtual screen for an add without requesting anything. A
            // transition in progress gives a null curState and returns false.
            curState = Singleton<StateMachineControl>.GetInstance().GetNextMVState() == null
                            ? Singleton<StateMachineControl>.GetInstance().GetCurMVState()
                            : null;

            if (curState == null)
            {
                FSLogger.Error("curState is null");
                return false;
            }

            if (curState.IsControlMode())
            {
                curState = Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl;
                if (curState == null)
                {
                    FSLogger.Error("PreState is null");
                    return false;
                }
                FSLogger.Error("Control Mode. Check PreState, preState:[" + curState.Name.ToString() + "]");
            }

            switch (CommonConfig.NumOfViews)
            {
                case 2:
                    // Two-view models only allow the replace case, which keeps the current state
                    // and returns before vsName is set, so it stays Invalid.
                    if (isAppReplaceCase)
                    {
                        FSLogger.Error("The case is the replace case.");
                        nextState = curState;
                        return true;
                    }
                    return false;
                case 4:
                case 5:
                    // On four- and five-view models, states with one to four screens add a
                    // landscape screen at the next position (Screen1 adds zone 2, up to Screen4
                    // adding zone 5). A failed lookup leaves nextState null, but the method still
                    // returns true.
                    switch (curState.GetScreenType())
                    {
                        case ScreenType.Screen1:
                            MVLayoutStyleJson nextState1Json;
                            if (MVLayoutFactory.LayoutDataManager.GetNextLayout(curState.GetLayoutData().LayoutID, LayoutChangeAction.LandScapeScreen_Add, out nextState1Json) == ChangeLayoutResult.Success)
                            {
                                nextState = new MVState(nextState1Json);
                                zonePosition = MVInfo.MVScreenPosition.ZonePosition2;
                            }
                            break;
                        case ScreenType.Screen2:
                            MVLayoutStyleJson nextState2Json;
                            if (MVLayoutFactory.LayoutDataManager.GetNextLayout(curState.GetLayoutData().LayoutID, LayoutChangeAction.LandScapeScreen_Add, out nextState2Json) == ChangeLayoutResult.Success)
                            {
                                nextState = new MVState(nextState2Json);
                                zonePosition = MVInfo.MVScreenPosition.ZonePosition3;
                            }
                            break;

                        case ScreenType.Screen3:
                            MVLayoutStyleJson nextState3Json;
                            if (MVLayoutFactory.LayoutDataManager.GetNextLayout(curState.GetLayoutData().LayoutID, LayoutChangeAction.LandScapeScreen_Add, out nextState3Json) == ChangeLayoutResult.Success)
                            {
                                nextState = new MVState(nextState3Json);
                                zonePosition = MVInfo.MVScreenPosition.ZonePosition4;
                            }
                            break;

                        case ScreenType.Screen4:
                            MVLayoutStyleJson nextState4Json;
                            if (MVLayoutFactory.LayoutDataManager.GetNextLayout(curState.GetLayoutData().LayoutID, LayoutChangeAction.LandScapeScreen_Add, out nextState4Json) == ChangeLayoutResult.Success)
                            {
                                nextState = new MVState(nextState4Json);
                                zonePosition = MVInfo.MVScreenPosition.ZonePosition5;
                            }
                            break;

                        case ScreenType.Screen5:
                            // A five-screen state is kept and a zone is chosen. Without graphic
                            // apps, zone 4 is chosen when at most one zone is empty and zone 5 is
                            // empty, otherwise zone 5. With graphic apps, zone 4 is chosen when
                            // zone 5's top app is in the graphic list, otherwise zone 5.
                            if (Singleton<ScreenListManager>.GetInstance().CheckGraphicAppLaunched(curState) == false)
                            {
                                FSLogger.Error("No Graphic App");
                                if (GetEmptyZoneCount(curState) <= 1 &&
                                    Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(MVInfo.MVScreenPosition.ZonePosition5))
                                {
                                    zonePosition = MVInfo.MVScreenPosition.ZonePosition4;
                                }
                                else
                                {
                                    zonePosition = MVInfo.MVScreenPosition.ZonePosition5;
                                }
                            }
                            else
                            {
                                FSLogger.Error("Exist Graphic App");
                                var graphicAppList =
                                Singleton<VirtualScreenContext>.GetInstance().GetGraphicAppList();
                                var topApp = Singleton<ScreenListManager>.GetInstance()
                                    .GetTopAppInfo(MVInfo.MVScreenPosition.ZonePosition5)?
                                    .CurTopApp.AppID;
                                if (!string.IsNullOrEmpty(topApp) &&
                                    graphicAppList.Contains(topApp))
                                {
                                    zonePosition = MVInfo.MVScreenPosition.ZonePosition4;
                                }
                                else
                                {
                                    zonePosition = MVInfo.MVScreenPosition.ZonePosition5;
                                }
                            }
                            nextState = curState;
                            break;
                    }
                    break;
                default:
                    break;
            }

            // Other view counts leave zonePosition at Default, so vsName is the name looked up for
            // Default.
            vsName = Singleton<ScreenManager>.GetInstance().GetVSName(zonePosition);

            return true;
        }

        private bool CheckIfMobileScreenExist(out MVInfo.MVScreenPosition mobileScreen)
        {
            // A mirrored screen reported by ScreenListManager takes precedence. Otherwise the
            // first zone, up to the current screen type, whose content type is Mobile is used.
            mobileScreen = Singleton<ScreenListManager>.GetInstance().GetScreenMirroringExist();
            if (mobileScreen == MVInfo.MVScreenPosition.Default)
            {
                for (MVInfo.MVScreenPosition zonePosition = MVInfo.MVScreenPosition.ZonePosition1;
                    zonePosition <= (MVInfo.MVScreenPosition)Singleton<StateMachineControl>.GetInstance().GetCurMVState().GetScreenType();
                    zonePosition++)
                {
                    if (Singleton<ScreenManager>.GetInstance().GetContentType(zonePosition) ==
                        Models.Screen.Screen.ScreenContentType.Mobile)
                    {
                        mobileScreen = zonePosition;
                        break;
                    }
                }
            }
            return mobileScreen != MVInfo.MVScreenPosition.Default;
        }

        public bool AddScreen(LayoutChangeAction type = LayoutChangeAction.LandScapeScreen_Add, bool isMobileAddCase = false)
        {
            FSLogger.Error($"AddScreen LayoutChangeAction : {type}");
            MVState nextState = null;
            var curState = Singleton<StateMachineControl>.GetInstance().GetNextMVState() == null
                            ? Singleton<StateMachineControl>.GetInstance().GetCurMVState()
                            : null;

            if (curState == null)
            {
                FSLogger.Error("curState is null");
                return false;
            }

            // Two-view models never add a screen here.
            if (CommonConfig.NumOfViews == 2)
            {
                return false;
            }

            bool isControlState = false;
            // From control mode, the add is computed from the control return state's LayoutID. The
            // KPI control record is then closed as VIEWING after the request.
            if (curState.IsControlMode())
            {
                curState = Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl;
                isControlState = true;

                FSLogger.Error($"Current State is Control. Set curState to RetrunStateFromControl. ReturnState:[{curState}]");

                MVLayoutStyleJson nextStateJson;
                if (MVLayoutFactory.LayoutDataManager.GetNextLayout(curState.GetLayoutData().LayoutID, type, out nextStateJson) == ChangeLayoutResult.Success)
                {
                    nextState = new MVState(nextStateJson);
                }
            }
            else
            {
                MVLayoutStyleJson nextStateJson;
                if (MVLayoutFactory.LayoutDataManager.GetNextLayout(type, out nextStateJson) == ChangeLayoutResult.Success)
                {
                    nextState = new MVState(nextStateJson);
                }
            }
            if (nextState != null)
            {
                MVInfo.MVScreenPosition mobileScreen;
                MVState mobileOnlyColumnState;
                bool useNewOrder;
                List<MVInfo.MVScreenPosition> newOrder;
                MVInfo.MVScreenPosition changeFocus;
                if (CheckIfMobileOnlyColumnCase(isMobileAddCase, out mobileScreen) &&
                    TryGetMobileOnlyColumnLayout(RequestReason.AddScreen, nextState, mobileScreen, out mobileOnlyColumnState, out useNewOrder, out newOrder, out changeFocus))
                {
                    nextState = mobileOnlyColumnState;

                    if (useNewOrder)
                    {
                        RequestChange(nextState, RequestReason.AddScreen, true, string.Empty, false, null, newOrder, changeFocus);
                        return true;
                    }
                    else
                    {
                        RequestChange(nextState, RequestReason.AddScreen);
                        return true;
                    }
                }
                else
                {
                    // Without a device screen being added, the new last zone, numbered by the new
                    // screen count, is tagged as AddScreen content.
                    if (Singleton<VirtualScreenContext>.GetInstance().AddDeviceScreen == MVInfo.MVScreenPosition.Default)
                    {
                        Singleton<ScreenManager>.GetInstance().SetZoneContentType((MVInfo.MVScreenPosition)nextState.GetScreenCount(),
                                                                              Models.Screen.Screen.ScreenContentType.AddScreen);
                    }
                    RequestChange(nextState, RequestReason.AddScreen);
                    if (isControlState)
                    {
                        SendKPIChangeControlStatus(KPIControlOutType.VIEWING);
                    }
                    return true;
                }
            }
            FSLogger.Error("Fail to Add screen");
            return false;
        }

        public void RemoveScreen(MVInfo.MVScreenPosition zonePosition, bool fromDeleteView = false)
        {
            FSLogger.Error($"RemoveScreen zonePosition {zonePosition}");
            // During a state change, the removal is queued as a delay job. DelayJobControl later
            // raises OnRemoveScreen, which calls back into this method.
            if (Singleton<StateMachineControl>.GetInstance().IsChangingStatus())
            {
                FSLogger.Error("Impossible to remove screen during state changing");
                Singleton<DelayJobControl>.GetInstance().AddDelayJob(DelayJobControl.DelayJobType.RemoveScreen, zonePosition);
                return;
            }

            var curState = Singleton<StateMachineControl>.GetInstance().GetNextMVState() == null
                            ? Singleton<StateMachineControl>.GetInstance().GetCurMVState()
                            : null;

            if (curState == null)
            {
                FSLogger.Error("curState is null");
                return;
            }

            if (curState.IsControlMode())
            {
                curState = Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl;
                FSLogger.Error($"curState is Control Mode. Change to {curState}");
            }

            // Every app resource of the removed zone is queued to move to Default before any size
            // or content-type change.
            MakeMoveAppList(zonePosition);

            // A mobile zone's receive size is reset to 1920x1080. If the zone is occupied, it is
            // also flagged as removed by menu.
            if (Singleton<ScreenManager>.GetInstance().GetContentType(zonePosition) == Models.Screen.Screen.ScreenContentType.Mobile)
            {
                Singleton<ScreenSizeManager>.GetInstance().SetReceiveZoneSize(zonePosition, 1920, 1080);

                if (!Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(zonePosition))
                {
                    Singleton<VirtualScreenContext>.GetInstance().IsRemoveScreenByMenu = true;
                }
            }

            Singleton<ScreenSizeManager>.GetInstance().RemoveReceiveScreenSize(zonePosition, (MVInfo.MVScreenPosition)curState.GetScreenType());

            Singleton<ScreenManager>.GetInstance().SetZoneContentType(zonePosition, Models.Screen.Screen.ScreenContentType.Invalid);

            // Removing a zone from a two-screen layout shows a toast and exits multiview, unless
            // the call comes from the delete view. With fromDeleteView, a two-screen layout goes
            // through the normal removal path.
            if (curState.GetScreenType() == ScreenType.Screen2 && !fromDeleteView)
            {
                Singleton<ToastPopupControl>.GetInstance()
                    .ShowToastPopup(string.Format(TextResource.TextResource.Resources.TV_SID_MVIEW_MIX_CANOV_EXIT_SERVICE_SLK_EXIT, TextResource.TextResource.Resources.TV_SID_MULTI_VIEW_NAME_KR_REMOTE), 3);
                Singleton<VirtualScreenContext>.GetInstance().RemoveScreenPosition = zonePosition;
                Singleton<Exiter>.GetInstance().RequestExit(MultiViewOffReason.REMOVE_SCREEN);
            }
            else
            {
                var nextLayoutResult = ChangeLayoutResult.SameLayout;
                MVLayoutStyleJson nextLayoutJson = null;
                var action = MVLayoutUtil.GetRemoveActionByMVScreenPosition(zonePosition);
                nextLayoutResult = MVLayoutFactory.LayoutDataManager.GetNextLayout(curState.GetLayoutData().LayoutID, action, out nextLayoutJson);
                MVState nextState = null;
                if (nextLayoutResult == ChangeLayoutResult.Success && nextLayoutJson != null)
                {
                    nextState = new MVState(nextLayoutJson);
                }

                if (nextState != null)
                {
                    MVInfo.MVScreenPosition mobileScreen;
                    MVState mobileOnlyColumnState;
                    bool useNewOrder;
                    List<MVInfo.MVScreenPosition> newOrder;
                    MVInfo.MVScreenPosition changeFocus;
                    // The mobile column adjustment is skipped when the removed zone is the mobile
                    // one.
                    if (CheckIfMobileOnlyColumnCase(false, out mobileScreen) &&
                        mobileScreen != zonePosition &&
                        TryGetMobileOnlyColumnLayout(RequestReason.RemoveScreen, nextState, mobileScreen, out mobileOnlyColumnState, out useNewOrder, out newOrder, out changeFocus))
                    {
                        FSLogger.Error("Mobile screen already exist. Keep mobile only column layout and change to add screen. layout:[" + mobileOnlyColumnState.GetLayoutData().LayoutID + "]");
                        nextState = mobileOnlyColumnState;
                    }
                    // The resource center is given the state from before the removal.
                    Singleton<ResourceCenterControl>.GetInstance().RemoveScreen(curState, zonePosition);

                    RequestChange(nextState, RequestReason.RemoveScreen, true, action.ToString());

                    if (Singleton<ScreenManager>.GetInstance().GetContentType(zonePosition) ==
                        Models.Screen.Screen.ScreenContentType.LockedApp)
                    {
                        Singleton<ScreenListManager>.GetInstance().RemoveLockedAppInformation(zonePosition);
                    }
                }
                else
                {
                    FSLogger.Error("Fail to Remove screen");
                }
            }
        }

        /// <summary>
        /// Counts empty zones from zone 1 up to the state's screen count.
        /// </summary>
        private int GetEmptyZoneCount(MVState curState)
        {
            var emptyZoneCount = 0;
            for (var i = MVInfo.MVScreenPosition.ZonePosition1; (int)i <= curState.GetScreenCount(); i++)
            {
                if (Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(i))
                {
                    emptyZoneCount++;
                }
            }

            FSLogger.Error("No Graphic App");
            return emptyZoneCount;
        }

        private void MakeMoveAppList(MVInfo.MVScreenPosition removeZone)
        {
            var removeZoneEnum = Singleton<ScreenManager>.GetInstance().GetVSName(removeZone);
            FSLogger.Error($"MakeMoveAppList target : {removeZone} {removeZoneEnum}");

            List<int> appResList = null;
            appResList = Singleton<ScreenListManager>.GetInstance().GetAppResList(removeZoneEnum);
            // Reverse works in place on the returned list, so resources are queued last entry
            // first.
            appResList.Reverse();
            foreach (int appRes in appResList)
            {
                FSLogger.Error($"MakeMoveAppList {appRes} is moved to Default");
                Singleton<VirtualScreenContext>.GetInstance().AddMoveAppList(appRes, EnumVSName.Default);
            }
        }

        /// <summary>
        /// Builds a new list on every call, so a caller can swap entries without affecting other
        /// callers.
        /// </summary>
        private List<MVInfo.MVScreenPosition> GetDefaultOrder()
        {
            return new List<MVInfo.MVScreenPosition>()
            {
                MVInfo.MVScreenPosition.ZonePosition1,
                MVInfo.MVScreenPosition.ZonePosition2,
                MVInfo.MVScreenPosition.ZonePosition3,
                MVInfo.MVScreenPosition.ZonePosition4,
                MVInfo.MVScreenPosition.ZonePosition5
            };
        }

        public void RequestRelaunch(MVState launchState)
        {
            FSLogger.Error($"RequestRelaunch MSState:[" + launchState.ToString() + "]");
            // Relaunch uses LaunchApp, which skips the maximization adjustment, with the effector
            // and the saved relaunch order.
            RequestChange(launchState, RequestReason.LaunchApp, true, string.Empty, false, null, Singleton<VirtualScreenContext>.GetInstance().RelaunchOrder);
        }

        private void SetKPIControlInType(MVInfo.MVScreenPosition pos, KPIControlInType type)
        {
            FSLogger.Error($"SetKPIControlInType type:[{type}]");

            var topApp = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(pos);
            // Only a zone with a top app ID starts a KPI record. Otherwise an earlier record is
            // left as it was.
            if (topApp != null && topApp.CurTopApp != null && !string.IsNullOrEmpty(topApp.CurTopApp.AppID))
            {
                kpiControlInData.IsSet = true;
                kpiControlInData.InType = type;
                kpiControlInData.StartTime = DateTime.Now;
                kpiControlInData.ControledAppId = topApp.CurTopApp.AppID;
                kpiControlInData.FocusedScreenPosition = pos;
            }
            else
            {
                FSLogger.Error("Fail to get Controled AppID.");
            }
        }

        private void SendKPIChangeControlStatus(KPIControlOutType type)
        {
            FSLogger.Error($"SendKPIChangeControlStatus type:[{type}]");

            // Without an open record nothing is sent, so repeated exits report once.
            if (!kpiControlInData.IsSet)
            {
                FSLogger.Error("KPIControlInData does not set.");
                return;
            }

            kpiControlInData.OutType = type;

            KPI.KPIManager.API.SendKPIChangeControlStatus(kpiControlInData);

            kpiControlInData.Clear();
        }

        private void OnRequestStateChangeEvent(MVState dest)
        {
            FSLogger.Error("OnRequestSizeChangeEvent dest:[" + dest.Name + "]");
            // Delayed state changes are sent again as Navigation with default flags, which means
            // with the effector.
            RequestChange(dest, RequestReason.Navigation);
        }

        private void OnRemoveScreenEvent(MVInfo.MVScreenPosition acreenPosition)
        {
            FSLogger.Error($"OnRemoveScreenEvent ScreenPosition:[{acreenPosition}]");
            // Calls RemoveScreen again, which queues the job once more if a state change is still
            // running.
            RemoveScreen(acreenPosition);
        }
    }
}
