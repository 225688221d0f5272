/*
 * Handles app-control requests from a mobile mirroring caller: launch requests that carry a
 * resource ID and mirroring size, and later commands sent under the "MobileControl" extra. Both
 * interface entry points first store the resolved caller ID in the shared callerAppID field and
 * then route through CheckMobileRequestType. That method chooses launch handling, command dispatch
 * or a size-only update. Launch handling allocates the mirroring window to virtual screen VS2 and
 * then records the reported size and the default mobile layout. Commands map to state-machine,
 * focus and exit actions on shared singletons. A lazily created timer defers the PIP toggle, and
 * Terminate stops it.
 */
using System;
using System.Globalization;
using Tizen.Applications;
using Tizen.NUI;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;
using MSView.Common;
using MSView.Controls.Layout;
using MSView.Controls.MVLayout;
using MSView.Controls.Screen;
using MSView.Controls.StateChange;
using MSView.Controls.VirtualScreen;
using MSView.Models.Layout;
using MSView.Models.MVLayout;
using MSView.Models.Multiview;
using static MSView.Models.Screen.Screen;
using MVLaunchData = Tizen.TV.ScreenOnScreen.MVLaunchData;
using MSView.Controls.ExternalRequest.Interface;
using ScreenPos = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition;
using MSView.TextResource;
using MSViewTextResource = MSView.TextResource.TextResource.Resources;
using MSView.Controls.Common;

namespace MSView.Controls.ExternalRequest
{
    /// <summary>
    /// One instance keeps the caller of the latest request and the deferred PIP timer, so requests
    /// are handled one after another against that shared state.
    /// </summary>
    class MobileRequestControl : IExternalRequestControl
    {
        /// <summary>
        /// Extra-data keys read from incoming app controls. The resource ID, width and height are
        /// parsed as invariant-culture integers. The relaunch flag only counts when it equals the
        /// exact string "True".
        /// </summary>
        const string MOBILE_LAUNCH_RESOURCE_ID_KEY = "LaunchResourceID";
        const string MOBILE_LAUNCH_WIDTH = "MirroringWidth";
        const string MOBILE_LAUNCH_HEIGHT = "MirroringHeight";
        const string MOBILE_RELAUNCH = "MirroringRelaunch";
        /// <summary>
        /// Values accepted under the "MobileControl" key. ProcessMobileRequest matches them exactly
        /// and case-sensitively, and a value not listed here matches no case and causes no action.
        /// </summary>
        const string MOBILE_CONTROL_PIP_VALUE = "PIP";
        const string MOBILE_CONTROL_PAP_VALUE = "PAP";
        const string MOBILE_CONTROL_CONTROL_VALUE = "CONTROL_TOGGLE";
        const string MOBILE_CONTROL_CONTROL_ON_VALUE = "CONTROL_ON";
        const string MOBILE_CONTROL_CONTROL_OFF_VALUE = "CONTROL_OFF";
        const string MOBILE_CONTROL_DISCONNECT_VALUE = "MOBILE_SENT_DISCONNECT";
        const string MOBILE_CONTROL_TERMINATE_VALUE = "TERMINATE";
        const string MOBILE_CONTROL_SOUND_CONTROL_VALUE = "SOUND_TOGGLE";
        const string MOBILE_CONTROL_FOCUS_MIRRORING_VALUE = "FOCUS_MIRRORING";
        /// <summary>
        /// Both spellings of the not-supported-popup request get past the empty-Screen2 filter, but
        /// the dispatch only logs them.
        /// </summary>
        const string MOBILE_CONTROL_SHOW_RQUEST_NOT_SUPPORT_POPUP = "NOT_SUPPORT_POPUP";
        const string MOBILE_CONTROL_SHOW_RQUEST_NOT_SUPPORT_POPUP_VALUE = "SHOW_NOT_SUPPORT_POPUP";
        /// <summary>
        /// A non-empty value under this key takes precedence over the platform-reported caller
        /// application ID.
        /// </summary>
        const string MULTIVIEW_CALLER_KEY = "Caller";

        /// <summary>
        /// Used only to hand the mirroring window to virtual screen VS2.
        /// </summary>
        VSCommonController commonController;
        /// <summary>
        /// Created on the first StartFocusShadowHideTimer call and reused for later PIP requests.
        /// </summary>
        Timer focusShadowHideTimer = null;
        /// <summary>
        /// Overwritten at the start of every request and read by the helper methods, so each
        /// request's caller stays in effect until the next request arrives.
        /// </summary>
        string callerAppID = string.Empty;

        public MobileRequestControl()
        { 
            commonController = new VSCommonController();
        }

        public void Initialize()
        {
            MVLogger.Info(MVLogger.MVScenario.AC, MethodInfo.GetCurrentMethodName());
        }

        /// <summary>
        /// Stopping the timer here keeps a pending PIP toggle from firing after the control is shut
        /// down.
        /// </summary>
        public void Terminate()
        {
            MVLogger.Info(MVLogger.MVScenario.AC, MethodInfo.GetCurrentMethodName());
            StopFocusShadowHideTimer();
        }

        #region IExternalRequestControl interfaces

        /// <summary>
        /// The caller ID has to be stored before dispatch because launch, size and terminate
        /// handling read the field rather than taking it as an argument.
        /// </summary>
        public void ProcessAppControl(AppControlReceivedEventArgs e, bool isLaunchCase, bool isRelaunch, MVLaunchData.MVLaunchBy launchBy)
        {
            callerAppID = GetCallerAppID(e);
            MVLogger.Error(MVLogger.MVScenario.AC, string.Format("ProcessMobileAppControl  caller:[{0}] isLaunchCase:[{1}", callerAppID, isLaunchCase));
            CheckMobileRequestType(e.ReceivedAppControl.ExtraData, isLaunchCase);
        }

        /// <summary>
        /// Routes exactly like ProcessAppControl. The request is read again from the full extra
        /// data of the received app control.
        /// </summary>
        public void ProcessAppControlWithExtraData(AppControlReceivedEventArgs e, string key, string value, bool isLaunchCase, bool isRelaunch, MVLaunchData.MVLaunchBy launchBy)
        {
            callerAppID = GetCallerAppID(e);
            MVLogger.Error(MVLogger.MVScenario.AC, string.Format("ProcessAppControlWithExtraData  caller:[{0}] isLaunchCase:[{1}", callerAppID, isLaunchCase));
            CheckMobileRequestType(e.ReceivedAppControl.ExtraData, isLaunchCase);
        }
        #endregion

        #region supportive methods

        /// <summary>
        /// The checks run in priority order. A LaunchResourceID wins over a MobileControl command,
        /// and extras with neither are treated as a size update. For example, {MobileControl:
        /// "PIP"} goes to ProcessMobileRequest, while {MirroringWidth: "1080", MirroringHeight:
        /// "2340"} goes straight to CheckMirroringSize.
        /// </summary>
        void CheckMobileRequestType(AppControl.ExtraDataCollection extraDatas, bool isMultiviewLauch)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, MethodInfo.GetCurrentMethodName());
            string receivedResolution = string.Empty;
            if (extraDatas.TryGet(MOBILE_LAUNCH_RESOURCE_ID_KEY, out receivedResolution))
            {
                ProcessMobileLaunch(extraDatas, receivedResolution, callerAppID, isMultiviewLauch);
            }
            else
            {
                string receivedRequest = string.Empty;
                if (extraDatas.TryGet("MobileControl", out receivedRequest))
                {
                    ProcessMobileRequest(receivedRequest);
                }
                else
                {
                    CheckMirroringSize(extraDatas, callerAppID, isMultiviewLauch);
                }
            }
        }

        /// <summary>
        /// The window is assigned before the size check runs. This way the reported size and launch
        /// layout are recorded after the virtual-screen allocation has been attempted.
        /// </summary>
        void ProcessMobileLaunch(AppControl.ExtraDataCollection extraDatas, string resID, string callerAppID, bool isMultiviewLauch)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, MethodInfo.GetCurrentMethodName());
            AssignMirroringWindow(resID, callerAppID, isMultiviewLauch);
            CheckMirroringSize(extraDatas, callerAppID, isMultiviewLauch);
        }

        void ProcessMobileRequest(string value)
        {
            // In a two-view setup whose Screen2 holds no entries (count 0), every command is
            // dropped except terminate and the two not-supported-popup values.
            if (CommonConfig.NumOfViews == 2 && Singleton<ScreenListManager>.GetInstance().GetCurrentCnt(ScreenPos.Screen2) == 0)
            {
                if (!value.Equals(MOBILE_CONTROL_TERMINATE_VALUE) && !value.Equals(MOBILE_CONTROL_SHOW_RQUEST_NOT_SUPPORT_POPUP) && !value.Equals(MOBILE_CONTROL_SHOW_RQUEST_NOT_SUPPORT_POPUP_VALUE))
                {
                    MVLogger.Error(MVLogger.MVScenario.AC, "Screen2 is empty. Ignore this request. Request:[" + value + "]");
                    return;
                }
            }
            // The pending next state is preferred over the current one, so a command that arrives
            // during a transition is judged against the layout being entered.
            MVState curStyle = null;
            StateMachineControl statemachine = Singleton<StateMachineControl>.GetInstance();
            curStyle = statemachine.GetNextMVState();
            if (curStyle == null)
            {
                curStyle = statemachine.GetCurMVState();
            }
            MVLogger.Error(MVLogger.MVScenario.AC, "curStyle " + curStyle.Name);
            switch (value)
            {
                case MOBILE_CONTROL_PAP_VALUE:
                    ProcessChangePAPToggle();
                    break;
                case MOBILE_CONTROL_PIP_VALUE:
                    ProcessChangePIPMode(curStyle);
                    break;
                case MOBILE_CONTROL_CONTROL_VALUE:
                    ProcessControlMode(curStyle);
                    break;
                case MOBILE_CONTROL_CONTROL_ON_VALUE:
                    ProcessControlOn(curStyle);
                    break;
                case MOBILE_CONTROL_CONTROL_OFF_VALUE:
                    ProcessControlOff(curStyle);
                    break;
                case MOBILE_CONTROL_DISCONNECT_VALUE:
                    // Disconnect and terminate share a handler and differ only in the reason.
                    // ProcessTerminate gives disconnect its own handling.
                    ProcessTerminate(MultiViewOffReason.MOBILE_DISCONNECT);
                    break;
                case MOBILE_CONTROL_TERMINATE_VALUE:
                    ProcessTerminate(MultiViewOffReason.MOBILE_TERMINATE);
                    break;
                case MOBILE_CONTROL_SOUND_CONTROL_VALUE:
                    ProcessChangeSound();
                    break;
                case MOBILE_CONTROL_FOCUS_MIRRORING_VALUE:
                    // When no screen holds mobile content, GetMobileScreen returns MVnone and that
                    // value is what gets passed to MoveFocus.
                    Singleton<FocusControl>.GetInstance().MoveFocus(GetMobileScreen(curStyle));
                    break;
                case MOBILE_CONTROL_SHOW_RQUEST_NOT_SUPPORT_POPUP:
                case MOBILE_CONTROL_SHOW_RQUEST_NOT_SUPPORT_POPUP_VALUE:
                    MVLogger.Error(MVLogger.MVScenario.AC, "Ignore [NOT_SUPPORT_POPUP] data");
                    break;
            }
        }

        /// <summary>
        /// Any result other than Success leaves the layout as it is and shows the not-available
        /// toast.
        /// </summary>
        void ProcessChangePAPToggle()
        {
            MVLogger.Error(MVLogger.MVScenario.AC, MethodInfo.GetCurrentMethodName());
            var result = Singleton<StateChangeFacade>.GetInstance().ChangePAPToggle();
            if (result != ChangeLayoutResult.Success)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "Fail to change PAP Toggle");
                ShowNotAvailableToast();
            }
        }

        /// <summary>
        /// Ignored while the state machine is already changing. In control mode, PIP is refused
        /// with a toast unless the state to return to is of Screen2 type or already PIP. Otherwise,
        /// outside control mode the app first requests Viewing mode if it isn't already in it. The
        /// toggle itself then runs from the timer tick.
        /// </summary>
        void ProcessChangePIPMode(MVState curState)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, string.Format("ProcessChangePIPMode curState:[{0}]", curState));
            if (Singleton<StateMachineControl>.GetInstance().IsChangingStatus())
            {
                return;
            }
            if ((curState.IsControlMode())
                && Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl.GetScreenType() != ScreenType.Screen2
                && Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl.IsPIPMode() != true)
            {
                Singleton<ToastPopupControl>.GetInstance().ShowToastPopup(MSViewTextResource.COM_TV_SID_THIS_FUNCTION_ISNT_AVAILABLE, 3);
            }
            else
            {
                if (curState.IsControlMode() != true && Singleton<ModeControl>.GetInstance().GetCurrentMode() != MVMode.Viewing)
                {
                    Singleton<ModeControl>.GetInstance().RequestChangeMode(MVMode.Viewing, null);
                }
                StartFocusShadowHideTimer();
            }
        }

        /// <summary>
        /// Acts as a toggle. In control mode it leaves control mode by changing to viewing.
        /// Otherwise focus moves to Screen2 before control mode is requested for Screen2, so the
        /// focused and controlled screen match. A failure is only logged.
        /// </summary>
        void ProcessControlMode(MVState curState)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, "ProcessControlMode curState:[" + curState.ToString() + "]");
            bool result = false;

            if (curState.IsControlMode())
            {
                result = Singleton<StateChangeFacade>.GetInstance().ChangeControlModeOffByChangingViewing();
            }
            else
            {
                Singleton<FocusControl>.GetInstance().MoveFocus(ScreenPos.Screen2);
                result = Singleton<StateChangeFacade>.GetInstance().ChangeControlModeOnByMobile(ScreenPos.Screen2);
            }

            if (!result)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "Fail to change control mode");
            }
        }

        /// <summary>
        /// Same steps as the "on" branch of ProcessControlMode, applied whatever the current state
        /// is.
        /// </summary>
        void ProcessControlOn(MVState curState)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, "ProcessControlOn curState:[" + curState.ToString() + "]");
            Singleton<FocusControl>.GetInstance().MoveFocus(ScreenPos.Screen2);
            var result = Singleton<StateChangeFacade>.GetInstance().ChangeControlModeOnByMobile(ScreenPos.Screen2);
            if (!result)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "Fail to change control mode on");
            }
        }

        /// <summary>
        /// Leaves control mode through viewing whatever the current state is. A failure is only
        /// logged.
        /// </summary>
        void ProcessControlOff(MVState curState)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, "ProcessControlOff curState:[" + curState.ToString() + "]");
            var result = Singleton<StateChangeFacade>.GetInstance().ChangeControlModeOffByChangingViewing();
            if (!result)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "Fail to change control mode on");
            }
        }

        /// <summary>
        /// Does nothing while multi-view is off. Terminate always exits multi-view. Disconnect
        /// exits only when the effective layout is a single-screen Screen1 or Screen2 type.
        /// Otherwise it removes just the screen showing mobile content and keeps the others.
        /// </summary>
        void ProcessTerminate(MultiViewOffReason reason)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, string.Format("ProcessTerminate caller:[{0}] reason:[{1}]", callerAppID, reason));
            if (Singleton<MVInfoController>.GetInstance().GetMode() == MultiViewMode.off)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "MultiviewMode is off. Ignore this request");
                return;
            }
            if (reason == MultiViewOffReason.MOBILE_DISCONNECT)
            {
                MVState curState = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
                if (curState.IsControlMode())
                {
                    // In control mode the state that control mode returns to decides the layout
                    // type, not the control state itself.
                    curState = Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl;
                }
                // For these single-screen types the disconnect toast is skipped when
                // CommonConfig.IsDexMirroring is set. Exit is requested either way.
                if (curState.GetScreenType() == ScreenType.Screen1 || curState.GetScreenType() == ScreenType.Screen2)
                {
                    if (!CommonConfig.IsDexMirroring)
                    {
                        ShowToastPopup();
                    }
                    else
                    {
                        MVLogger.Error(MVLogger.MVScenario.AC, "This is Dex mirroring. Skip to show toast popup");
                    }
                    Singleton<Exiter>.GetInstance().RequestExit(reason);
                    return;
                }

                ScreenPos mobileScreen = GetMobileScreen(curState);
                // When no screen holds mobile content, the request is logged and no screen is
                // removed.
                if (mobileScreen != 0)
                {
                    Singleton<StateChangeFacade>.GetInstance().RemoveScreen(mobileScreen);
                }
                else
                {
                    FSLogger.Error("Can't not find mobile screen. Ignore this request.");
                }
            }
            else
            {
                Singleton<Exiter>.GetInstance().RequestExit(reason);
            }
        }

        /// <summary>
        /// Steps the enum upward from Screen1 up to and including the position whose value equals
        /// the state's screen count. It returns the first screen whose content type is Mobile, or
        /// MVnone if none is.
        /// </summary>
        ScreenPos GetMobileScreen(MVState curState)
        {
            for (ScreenPos screen = ScreenPos.Screen1; screen <= (ScreenPos)curState.GetScreenCount(); ++screen)
            {
                if (Singleton<ScreenManager>.GetInstance().GetContentType(screen) == ScreenContentType.Mobile)
                {
                    return screen;
                }
            }
            return ScreenPos.MVnone;
        }

        /// <summary>
        /// The sound command is handled as a focus toggle through FocusControl.
        /// </summary>
        void ProcessChangeSound()
        {
            MVLogger.Error(MVLogger.MVScenario.AC, MethodInfo.GetCurrentMethodName());
            Singleton<FocusControl>.GetInstance().MoveFocusbyToggle();
        }

        /// <summary>
        /// Fills the exit-service text with the multi-view name and shows it with duration argument
        /// 3, matching the other toasts here.
        /// </summary>
        void ShowToastPopup()
        {
            FSLogger.Error("ShowToastPopup");
            Singleton<ToastPopupControl>.GetInstance().ShowToastPopup(string.Format(MSViewTextResource.TV_SID_MVIEW_MIX_CANOV_EXIT_SERVICE_SLK_EXIT, MSViewTextResource.TV_SID_MULTI_VIEW_NAME_KR_REMOTE), 3);
        }

        /// <summary>
        /// Looks up the caller's process ID through ApplicationRunningContext, which the using
        /// block disposes. The parsed resource ID then goes to VS2 together with the caller. Any
        /// exception, such as the caller not running or a non-numeric resID, is logged and
        /// swallowed, so the window is then not allocated.
        /// </summary>
        void AllocMirroringWindowToVirtualScreen(string resID)
        {
            try
            {
                using (var runningAppInfo = new ApplicationRunningContext(callerAppID))
                {
                    commonController.AllocWindowToVirtualScreen(EnumVSName.VS2, int.Parse(resID, NumberStyles.Integer, CultureInfo.InvariantCulture), runningAppInfo.ProcessId, callerAppID, false, false);
                }
            }
            catch (Exception e)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, callerAppID + " is not running,  error: " + e.Message);
            }
        }

        /// <summary>
        /// Reads the callerAppID field, which the entry point set. On launch, a known caller gets
        /// the window allocated directly. An empty caller only records the resource ID as VS2's
        /// initial entry. VS2 is marked as Mobile content when the caller is in
        /// MVConfig.MobileAppList.
        /// </summary>
        void AssignMirroringWindow(string resID, string callerAppID1, bool isMultiviewLauch)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, MethodInfo.GetCurrentMethodName());
            if (isMultiviewLauch)
            {
                if (!string.IsNullOrEmpty(callerAppID))
                {
                    AllocMirroringWindowToVirtualScreen(resID);
                }
                else
                {
                    MVLogger.Error(MVLogger.MVScenario.AC, "CallerApplicationID is empty or null");
                    Singleton<VirtualScreenContext>.GetInstance().AddInitialResID(EnumVSName.VS2, int.Parse(resID, NumberStyles.Integer, CultureInfo.InvariantCulture), 24, callerAppID);
                }
                if (MVConfig.MobileAppList.Contains(callerAppID))
                {
                    Singleton<ScreenManager>.GetInstance().SetMobileScreenContentType(EnumVSName.VS2, MobileDetailType.Mobile);
                }
            }
            else
            {
                // For a request that isn't a launch from this caller ID, the resource is
                // remembered as the last not-supported app and multi-view exits with
                // NOT_SUPPORTED_APP instead of allocating.
                if (callerAppID == "org.tizen.ScreenMirroring-app-tv")
                {
                    MVLogger.Error(MVLogger.MVScenario.AC, "This is Dex launch case.");
                    Singleton<VirtualScreenContext>.GetInstance().LastNotSupportAppInfo = new VirtualScreenContext.VSContextAppInfo(callerAppID, int.Parse(resID, NumberStyles.Integer, CultureInfo.InvariantCulture), 0);
                    Singleton<Exiter>.GetInstance().RequestExit(MultiViewOffReason.NOT_SUPPORTED_APP);
                }
                else
                {
                    // For any other caller the window is allocated to VS2. If control mode is
                    // active with focus on Screen1, control mode is then left through viewing.
                    MVLogger.Error(MVLogger.MVScenario.AC, "MIRRORING resource Alloc");
                    AllocMirroringWindowToVirtualScreen(resID);
                    if (Singleton<StateMachineControl>.GetInstance().GetCurMVState().IsControlMode())
                    {
                        ScreenPos currentFocus = Singleton<FocusControl>.GetInstance().GetCurrentFocus();
                        if (currentFocus == ScreenPos.Screen1)
                        {
                            Singleton<StateChangeFacade>.GetInstance().ChangeControlModeOffByChangingViewing();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets the relaunch flag first, so it is true only for a request that carries "True". A
        /// relaunch skips every size step. Otherwise both width and height must be present and
        /// non-zero. If either is missing or zero, the method returns before any size, rotation or
        /// layout is changed.
        /// </summary>
        void CheckMirroringSize(AppControl.ExtraDataCollection extraDatas, string callerAppID, bool isMultiviewLauch)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, MethodInfo.GetCurrentMethodName());
            Singleton<VirtualScreenContext>.GetInstance().IsMirroringRelaunchState = false;
            string relaunchValue;
            if (extraDatas.TryGet(MOBILE_RELAUNCH, out relaunchValue) && !string.IsNullOrEmpty(relaunchValue) && relaunchValue == "True")
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "Mirroring Relaunch State");
                Singleton<VirtualScreenContext>.GetInstance().IsMirroringRelaunchState = true;
            }
            else
            {
                string width;
                if (!extraDatas.TryGet(MOBILE_LAUNCH_WIDTH, out width))
                {
                    MVLogger.Error(MVLogger.MVScenario.AC, "Fail to get Width");
                    return;
                }
                string height;
                if (!extraDatas.TryGet(MOBILE_LAUNCH_HEIGHT, out height))
                {
                    MVLogger.Error(MVLogger.MVScenario.AC, "Fail to get Height");
                    return;
                }
                int pixelWidth = int.Parse(width, NumberStyles.Integer, CultureInfo.InvariantCulture);
                int pixelHeight = int.Parse(height, NumberStyles.Integer, CultureInfo.InvariantCulture);
                if (pixelWidth == 0 || pixelHeight == 0)
                {
                    MVLogger.Error(MVLogger.MVScenario.AC, string.Format("Width or Height is Zero. Width:[{0}] Height:[{1}]", pixelWidth, pixelHeight));
                    return;
                }
                // Same next-then-current state choice as in ProcessMobileRequest.
                MVState curState = Singleton<StateMachineControl>.GetInstance().GetNextMVState() ?? Singleton<StateMachineControl>.GetInstance().GetCurMVState();
                // Landscape only when the width-to-height ratio exceeds 1. For example, 2340x1080
                // gives about 2.17 and is Landscape, 1080x2340 is Portrait, and a square 1000x1000
                // (ratio 1) is also Portrait.
                ScreenRotationType screenRotationType = (double)pixelWidth / (double)pixelHeight > 1d ? ScreenRotationType.Landscape : ScreenRotationType.Portrait;
                MVLogger.Error(MVLogger.MVScenario.AC, string.Format("CurState:{0}  screenRotationType:{1}", curState.Name, screenRotationType));

                // Evaluated before the launch-time sizes below are written, so it sees the screen
                // lists as they were when the request arrived.
                bool isSizeAppcontrol = CheckSizeAppControlUsing(callerAppID, pixelWidth, pixelHeight);
                MVLogger.Error(MVLogger.MVScenario.AC, "caller [" + callerAppID + "] current Top [" + Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(ScreenPos.Screen2).CurTopApp.AppID + "]");

                // On launch both the receive-zone and launch sizes of Screen2 take the reported
                // size. The KPI is sent only for callers in MobileAppList.
                if (isMultiviewLauch)
                {
                    Singleton<ScreenSizeManager>.GetInstance().SetReceiveZoneSize(ScreenPos.Screen2, pixelWidth, pixelHeight);
                    Singleton<ScreenSizeManager>.GetInstance().SetLaunchAppSize(ScreenPos.Screen2, pixelWidth, pixelHeight);
                    SendKPIConnectMobileData(pixelWidth, pixelHeight);
                }
                // Applies only when the caller is the top app of the mirroring screen. During a
                // launch whose caller sits on Screen2, the size just stored makes the comparison
                // below equal, and nothing further changes.
                if (isSizeAppcontrol)
                {
                    ScreenPos screenPos = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(callerAppID);
                    int currentWidth, currentHeight;
                    Singleton<ScreenSizeManager>.GetInstance().GetReceiveZoneSize(screenPos, out currentWidth, out currentHeight);
                    if (pixelWidth == currentWidth && pixelHeight == currentHeight)
                    {
                        MVLogger.Error(MVLogger.MVScenario.AC, "Same Size. Do Nothing");
                    }
                    else if (curState.IsPIPMode() || curState.IsControlMode())
                    {
                        MVLogger.Error(MVLogger.MVScenario.AC, string.Format("{0}", Singleton<StateMachineControl>.GetInstance().ReturnStateFromPIP.GetScreenRotationType(screenPos)));
                        LayoutChangeAction action = MVLayoutUtil.GetRotateActionByMVScreenPosition(screenPos);
                        if (Singleton<StateMachineControl>.GetInstance().ReturnStateFromPIP.GetScreenRotationType(screenPos) != screenRotationType)
                        {
                            Singleton<StateMachineControl>.GetInstance().SetReturnStateOfPIP(action);
                        }
                        if (Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl.GetScreenRotationType(screenPos) != screenRotationType)
                        {
                            Singleton<StateMachineControl>.GetInstance().SetReturnStateOfControl(action);
                        }
                        Singleton<ScreenSizeManager>.GetInstance().SetReceiveZoneSize(Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(callerAppID), pixelWidth, pixelHeight);
                    }
                }
                // Outside control mode, the launch state becomes the default mobile layout for the
                // computed orientation. For example, a 1080x2340 report picks the portrait
                // default.
                if (!curState.IsControlMode())
                {
                    Singleton<VirtualScreenContext>.GetInstance().LaunchState = new MVState(MVLayoutFactory.LayoutDataManager.GetMVDefaultMobileLayoutStyle(screenRotationType));
                    MVLogger.Error(MVLogger.MVScenario.AC, "LaunchStyle " + Singleton<VirtualScreenContext>.GetInstance().LaunchState.Name + " ");
                }
            }
        }

        /// <summary>
        /// Sends nothing for callers that are not in MVConfig.MobileAppList.
        /// </summary>
        void SendKPIConnectMobileData(int width, int height)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, string.Format("SendKPIConnectMobileData caller:[{0}] width:[{1}] height:[{2}]", callerAppID, width, height));
            if (!MVConfig.MobileAppList.Contains(callerAppID))
            {
                FSLogger.Error("Caller app is not mobile app.");
                return;
            }
            KPI.KPIManager.API.SendKPIConnectMobile(width, height);
        }

        /// <summary>
        /// Returns true only when a mirroring screen exists and the caller matches its top app. One
        /// case is an empty caller name with a non-zero size while that screen's top app has one
        /// specific fixed ID. The other is a non-empty caller equal to the top app's ID. All other
        /// cases return false.
        /// </summary>
        bool CheckSizeAppControlUsing(string callerAppName, int width, int height)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, MethodInfo.GetCurrentMethodName());
            ScreenPos mirroringScreenPos = Singleton<ScreenListManager>.GetInstance().GetScreenMirroringExist();
            if (mirroringScreenPos != 0)
            {
                if (string.IsNullOrEmpty(callerAppName))
                {
                    if (width != 0 && height != 0)
                    {
                        if (Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(mirroringScreenPos).CurTopApp.AppID == "com.quavilor.tv.airplay-app-2")
                        {
                            FSLogger.Error("Caller is NULL and give Size. maybe air-play. and same");
                            return true;
                        }
                    }
                }
                else
                {
                    if (callerAppName == Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(mirroringScreenPos).CurTopApp.AppID)
                    {
                        FSLogger.Error("Caller and top app is same [" + callerAppName + "]");
                        return true;
                    }
                }
            }
            FSLogger.Error("Caller and top app is NOT same");
            return false;
        }

        /// <summary>
        /// A missing or empty Caller extra falls back to the platform-reported CallerApplicationId.
        /// </summary>
        string GetCallerAppID(AppControlReceivedEventArgs e)
        {
            string tvApi = e.ReceivedAppControl.CallerApplicationId;
            AppControl.ExtraDataCollection extraDatas = e.ReceivedAppControl.ExtraData;
            string callerInfo = string.Empty;

            if (extraDatas.TryGet(MULTIVIEW_CALLER_KEY, out callerInfo))
            {
                if (!string.IsNullOrEmpty(callerInfo))
                {
                    return callerInfo;
                }
            }
            return tvApi;
        }

        /// <summary>
        /// Fills the function-not-available text with the multi-view name. Used whenever a PAP or
        /// PIP toggle does not return Success.
        /// </summary>
        void ShowNotAvailableToast()
        {
            Singleton<ToastPopupControl>.GetInstance().ShowToastPopup(string.Format(MSViewTextResource.TV_SID_MVIEW_MIX_CCSEP_FUNCTION_NOT_AVAIL_COMBINATION, MSViewTextResource.TV_SID_MULTI_VIEW_NAME_KR_REMOTE), 3);
        }

        /// <summary>
        /// The NUI timer interval is 1 ms, so the PIP toggle runs on a later main-loop tick instead
        /// of inside the request handler. The handler is attached only when the timer is created,
        /// and each call restarts the existing timer.
        /// </summary>
        void StartFocusShadowHideTimer()
        {
            MVLogger.Error(MVLogger.MVScenario.AC, MethodInfo.GetCurrentMethodName());
            if (focusShadowHideTimer == null)
            {
                focusShadowHideTimer = new Timer(1);
                focusShadowHideTimer.Tick += OnFocusShadowHideTimer;
            }
            focusShadowHideTimer.Start();
        }

        /// <summary>
        /// Detaches the handler and disposes the timer, so nothing fires after this point.
        /// </summary>
        void StopFocusShadowHideTimer()
        {
            MVLogger.Error(MVLogger.MVScenario.AC, MethodInfo.GetCurrentMethodName());
            if (focusShadowHideTimer != null)
            {
                focusShadowHideTimer.Stop();
                focusShadowHideTimer.Tick -= OnFocusShadowHideTimer;
                focusShadowHideTimer.Dispose();
            }
        }

        /// <summary>
        /// Returning false stops the NUI timer from repeating, so each start produces exactly one
        /// PIP toggle. A failed toggle shows the not-available toast.
        /// </summary>
        bool OnFocusShadowHideTimer(object source, Timer.TickEventArgs e)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, MethodInfo.GetCurrentMethodName());
            ScreenPos mobileFocus = Singleton<FocusControl>.GetInstance().GetCurrentFocus();
            var result = Singleton<StateChangeFacade>.GetInstance().ChangePIPToggle();
            if (result != ChangeLayoutResult.Success)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "Fail to change PIP Toggle");
                ShowNotAvailableToast();
            }
            return false;
        }
        #endregion
    }
}
