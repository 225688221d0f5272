/*
 * Builds and drives the virtual-screen controllers for multiview. The constructor creates the
 * implementation object, PreInitializeAsync creates each controller and hooks the count-check and
 * terminate callbacks, Initialize starts the controllers and several singletons, and Terminate
 * stops them and resets the shared context. When the first count check reports back,
 * OnFirstCheckDone rewrites the launch state held in the shared VirtualScreenContext from stored
 * size settings, app maximization metadata and device rotation. It then starts the remaining
 * controllers, raises OnInitDone and asks the state machine to move to that state.
 * PreInitializeAsync must run before Initialize, Terminate or any forwarding method, because the
 * controllers are null until then.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;

using Tizen.TV.ScreenOnScreen;
using Tizen.TV.ScreenOnScreen.Common;
using Tizen.TV.ScreenOnScreen.StateMachine;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

using MSView.Common;
using MSView.Controls.ExternalRequest;
using MSView.Controls.System;
using MSView.Controls.MVLayout;
using MSView.Controls.Screen;
using MSView.Controls.StateChange;
using MSView.Controls.AppInfo;
using MSView.Models.Layout;
using MSView.Models.MVLayout;
using MSView.Models.Multiview;

namespace MSView.Controls.VirtualScreen
{
    // VirtualScreenFactory은 MSView에서 Virtual Screen을 관리하는 최상위 클래스이다
    // 관련작업
    // Window생성 등의 초기화 작업
    internal class VirtualScreenFactory
    {
        /// <summary>
        /// Created in the constructor and replaced with a fresh instance in Terminate.
        /// </summary>
        private VirtualScreenFactoryImpl factory;

        /// <summary>
        /// The controller fields stay null until PreInitializeAsync and are not cleared by
        /// Terminate, so a later PreInitializeAsync keeps the same instances.
        /// </summary>
        private VSEnableController enableController;
        private VSShowDelayController showDelayController;
        private VSCountChangeController countChangeController;
        private VSResizeController resizeController;
        private VSStateChangeController stateChangeController;
        private VSResourceCenterController resourceCenterController;
        private VSRotationController rotationController;
        private VSAlphaChangeController alphaChangeController;

        /// <summary>
        /// Carries the result of the first count check: false when it failed, true once the launch
        /// state is prepared.
        /// </summary>
        public delegate void InitDone(bool done);
        /// <summary>
        /// Starts with an empty handler, so it can be raised without a null check even when nobody
        /// has subscribed.
        /// </summary>
        public event InitDone OnInitDone = delegate { };

        /// <summary>
        /// Creates only the implementation object; the controllers come later from
        /// PreInitializeAsync.
        /// </summary>
        public VirtualScreenFactory()
        {
            PreInitialize();
        }

        private void PreInitialize()
        {
            FSLogger.Info("PreInitialize", "PreInitialize");
            factory = new VirtualScreenFactoryImpl();
        }

        /// <summary>
        /// Each null check creates a controller only once per instance, so repeat calls, including
        /// calls after Terminate, reuse the existing controllers; only the enable and show-delay
        /// controllers receive the external-request factory.
        /// </summary>
        public void PreInitializeAsync(ExternalRequestControlFactory externalRequestControlFactory)
        {
            FSLogger.Info("PreInitializeAsync", "PreInitializeAsync");
            if(enableController == null)
            {
                enableController = new VSEnableController(externalRequestControlFactory);
            }

            if(countChangeController == null)
            {
                countChangeController = new VSCountChangeController();
            }

            if(showDelayController == null)
            {
                showDelayController = new VSShowDelayController(externalRequestControlFactory);
            }

            if(resourceCenterController == null)
            {
                resourceCenterController = new VSResourceCenterController();
            }

            if(resizeController == null)
            {
                resizeController = new VSResizeController();
            }

            if(stateChangeController == null)
            {
                stateChangeController = new VSStateChangeController();
            }

            if(rotationController == null)
            {
                rotationController = new VSRotationController();
            }

            if(alphaChangeController == null)
            {
                alphaChangeController = new VSAlphaChangeController();
            }

            // Runs on every call; RegisterCallbackOnPreinitialize removes the handlers before
            // adding them, so repeat calls do not stack subscriptions.
            RegisterCallbackOnPreinitialize();
        }

        /// <summary>
        /// Requires PreInitializeAsync first, otherwise the controller fields are null and the
        /// first call throws. The default state size is set before the enable controller starts and
        /// the windows are allocated. The show-delay and resize controllers are not started here;
        /// OnFirstCheckDone starts them after a successful first check.
        /// </summary>
        public void Initialize()
        {
            stateChangeController.SetDefaultStateSize();
            enableController.Initialize();

            AllocMVWindowOnInitialize();

            countChangeController.Initialize();
            stateChangeController.Initialize();
            resourceCenterController.Initialize();
            rotationController.Initialize();
            alphaChangeController.Initialize();

            Singleton<DelayJobControl>.GetInstance().Initialize();
            Singleton<StateChangeFacade>.GetInstance().Initialize();
            Singleton<ScreenSizeManager>.GetInstance().Initialize();
        }

        /// <summary>
        /// The resize controller is not stopped here; OnMVTerminate stops it when the state-change
        /// controller raises its terminate event.
        /// </summary>
        public void Terminate()
        {
            enableController.Terminate();
            showDelayController.Terminate();
            countChangeController.Terminate();
            stateChangeController.Terminate();
            resourceCenterController.Terminate();
            rotationController.Terminate();
            alphaChangeController.Terminate();

            factory = null;
            factory = new VirtualScreenFactoryImpl();

            // The context is cleared first, and then its launch state is set back to the default
            // layout, so the next launch starts from that default rather than a layout left over
            // from this run.
            Singleton<VirtualScreenContext>.GetInstance().ClearContext();

            Singleton<DelayJobControl>.GetInstance().Terminate();
            Singleton<StateChangeFacade>.GetInstance().Terminate();

            Singleton<Common.MVInfoController>.GetInstance().Terminate();

            Singleton<VirtualScreenContext>.GetInstance().LaunchState = new MVState(MVLayoutFactory.LayoutDataManager.GetMVDefaultLayout());
        }

        public void DisableVirtualScreen()
        {
            enableController.DisableVirtualScreen();
        }

        public void ReallocAppByOffReason(MultiViewOffReason offReason)
        {
            enableController.ReallocAppByOffReason(offReason);
        }

        /// <summary>
        /// This and the neighbouring Alloc and SetMVWindowShow methods forward to the enable
        /// controller, so they only work after PreInitializeAsync; Initialize calls this one
        /// itself.
        /// </summary>
        public void AllocMVWindowOnInitialize()
        {
            enableController.AllocMVWindowOnInitialize();
        }

        public void AllocMVWindowOnInternalStart()
        {
            enableController.AllocMVWindowOnInternalStart();
        }

        public void AllocMVWindowOnTerminate()
        {
            enableController.AllocMVWindowOnTerminate();
        }

        public void SetMVWindowShowOnInitialize()
        {
            enableController.SetMVWindowShowOnInitialize();
        }


        public bool CheckInitStateChangeDone()
        {
            bool done = false;
            done = stateChangeController.CheckInitStateChangeDone();
            return done;
        }

        /// <summary>
        /// Asks the enable controller which app the stored off reason points to and stores that id
        /// in MVInfoController.
        /// </summary>
        public void CheckOffReason()
        {
            MultiViewOffReason offReason = Singleton<Exiter>.GetInstance().GetOffReason();
            // On a default VS conflict it returns early, so no off app id is stored.
            if(offReason == MultiViewOffReason.DEFAULT_VS_CONFLICT)
            {
                FSLogger.Error("MV terminated by Default VS Conflict. Don't need to check off reason.","CheckOffReason");
                return;
            }

            FSLogger.Error(string.Format("{0} START OffReason:{1}", "MSprofileMajor0", offReason),"CheckOffReason");
            string offAppId = enableController.CheckOffReason(offReason);

            Singleton<Common.MVInfoController>.GetInstance().SetOffAppId(offAppId);
            FSLogger.Error("MSprofileMajor0 END OffAppId:" + offAppId,"CheckOffReason");
        }

        private void RegisterCallbackOnPreinitialize()
        {
            FSLogger.Error("RegisterCallbackOnPreinitialize","RegisterCallbackOnPreinitialize");
            // Removing before adding leaves exactly one subscription per handler, however many
            // times PreInitializeAsync runs.
            countChangeController.OnFirstCheckDone -= OnFirstCheckDone;
            stateChangeController.OnMVTerminate -= OnMVTerminate;

            countChangeController.OnFirstCheckDone += OnFirstCheckDone;
            stateChangeController.OnMVTerminate += OnMVTerminate;
        }

        /// <summary>
        /// Stops the resize controller when the state-change controller reports termination, since
        /// Terminate does not stop it.
        /// </summary>
        private void OnMVTerminate()
        {
            FSLogger.Error("OnMVTerminate","OnMVTerminate");
            resizeController.Terminate();
        }
        /// <summary>
        /// Handles the first count check. On success it adjusts the shared LaunchState in several
        /// passes: from the stored video and app sizes for the fast launch types, then from app
        /// maximization metadata, then from device rotation. After that it starts the remaining
        /// controllers, raises OnInitDone(true) and requests the launch state change.
        /// </summary>
        private void OnFirstCheckDone(bool success)
        {
            FSLogger.Error("MSprofileMajor0 First Count Callback after enable vs","OnFirstCheckDone");
            // On failure only OnInitDone(false) runs, and the show-delay and resize controllers
            // stay uninitialized.
            if(!success)
            {
                FSLogger.Error(string.Format("something wrong[{0}]", success),"OnFirstCheckDone");
                OnInitDone?.Invoke(false);
                return;
            }

            // [MV Launch FAST] (for FIRST CHECK)
            if(Singleton<Common.MVInfoController>.GetInstance().LaunchInfo.LaunchType == MSView.Models.Multiview.LaunchInfo.LaunchTypeEnum.Eden ||
               Singleton<Common.MVInfoController>.GetInstance().LaunchInfo.LaunchType == MSView.Models.Multiview.LaunchInfo.LaunchTypeEnum.AppBooting ||
               Singleton<Common.MVInfoController>.GetInstance().LaunchInfo.LaunchType == MSView.Models.Multiview.LaunchInfo.LaunchTypeEnum.Mobile ||
               Singleton<Common.MVInfoController>.GetInstance().LaunchInfo.LaunchType == MSView.Models.Multiview.LaunchInfo.LaunchTypeEnum.Casting ||
               Singleton<Common.MVInfoController>.GetInstance().LaunchInfo.LaunchType == MSView.Models.Multiview.LaunchInfo.LaunchTypeEnum.MVSetupApp)
            {
                // [MV Launch FAST] (for VS2)
                List<VirtualScreenContext.VSContextAppInfo> prevVS2List = Singleton<VirtualScreenContext>.GetInstance().GetInitialResIDList(EnumVSName.VS2);
                // Each matching VS2 app makes another pass through GetLaunchStateThroughVconf with
                // the state returned by the pass before, so two matches can rotate the PIP screen
                // twice.
                foreach (VirtualScreenContext.VSContextAppInfo appInfo in prevVS2List)
                {
                    switch (appInfo.AppID)
                    {
                        // Only these two app ids read the mirroring size key, and they always
                        // apply it to the PIP position.
                        case "org.tizen.ScreenMirroring-app-tv":
                        case "com.quavilor.tv.airplay-app-2":
                            Singleton<VirtualScreenContext>.GetInstance().LaunchState = GetLaunchStateThroughVconf(Singleton<VirtualScreenContext>.GetInstance().LaunchState, MVScreenPosition.MV_SCREEN_POSITION_VIDEO_PIP, "memory/multiscreen/mirroring_size");
                            break;
                        default:
                            break;
                    }
                }

                // [MV Launch FAST] (for SCREEN1~4)
                for (MVScreenPosition screenPosition = MVScreenPosition.MV_SCREEN_POSITION_MAIN; (int)screenPosition <= Singleton<VirtualScreenContext>.GetInstance().LaunchState.GetScreenCount(); screenPosition++)
                {
                    // The loop bound reads GetScreenCount from the current LaunchState on every
                    // pass, and a pass can replace that state, so a rotation that changes the
                    // screen count changes how many positions are visited.
                    List<VirtualScreenContext.VSContextAppInfo> prevVSList = Singleton<VirtualScreenContext>.GetInstance().GetInitialResIDList(Singleton<ScreenManager>.GetInstance().GetVSName(screenPosition));
                    // Find returns null when the id is absent from this screen's initial list, and
                    // the size key is then skipped.
                    VirtualScreenContext.VSContextAppInfo youtube = prevVSList.Find(item => item.AppID == "com.quavilor.tv.cobalt-yt");
                    if(youtube != null)
                    {
                        // For this app id, the app size key is applied to the position where the
                        // app was found.
                        Singleton<VirtualScreenContext>.GetInstance().LaunchState = GetLaunchStateThroughVconf(Singleton<VirtualScreenContext>.GetInstance().LaunchState, screenPosition, "memory/multiscreen/app_size");
                    }
                }
                // The maximization check runs after the size-based rotations, so it sees the state
                // they produced.
                Singleton<VirtualScreenContext>.GetInstance().LaunchState = CheckScreenMaximizationType(Singleton<VirtualScreenContext>.GetInstance().LaunchState);
            }

            // [MV Launch FAST] (for device rotation)
            if (Singleton<AutoRotationControl>.GetInstance().GetRotationState() != RotationState.Not_Support)
            {
                // With the device in portrait and a landscape layout, the Device_Rotate action
                // picks the matching portrait layout and replaces the launch state.
                if(Singleton<AutoRotationControl>.GetInstance().GetRotationState() == RotationState.Portrait
                   && Singleton<VirtualScreenContext>.GetInstance().LaunchState.GetLayoutData().RotationType == DeviceRotationType.Landscape)
                {
                    MVLayoutStyleJson nextState;
                    MVLayoutFactory.LayoutDataManager.GetNextLayout(
                        Singleton<VirtualScreenContext>.GetInstance().LaunchState.GetLayoutData().LayoutID,
                        LayoutChangeAction.Device_Rotate, out nextState);
                    Singleton<VirtualScreenContext>.GetInstance().LaunchState = new MVState(nextState);
                }

                // This check sees any state the previous block swapped in, so a layout rotated
                // there can still lead to rotating the PIP return state.
                if (Singleton<AutoRotationControl>.GetInstance().GetRotationState() == RotationState.Portrait
                    && Singleton<VirtualScreenContext>.GetInstance().LaunchState.IsPIPMode())
                {
                    Singleton<StateMachineControl>.GetInstance().SetReturnState(
                        Singleton<StateMachineControl>.GetInstance().ReturnStateFromPIP.GetLayoutData().LayoutID,
                        LayoutChangeAction.Device_Rotate);
                }
            }

            // Everything below works from this snapshot; it is also passed to the state machine as
            // the target.
            MVState initState = Singleton<VirtualScreenContext>.GetInstance().LaunchState;

            FSLogger.Error("InitState:[" + initState.Name + "]", "OnFirstCheckDone");
            // [2016.4.18] add to make receive zone size fixed
            Singleton<ScreenSizeManager>.GetInstance().UpdateReceiveZoneSizes(initState);
            // Receive zone sizes and pre-assigned apps are set from the final state before the
            // controllers that depend on them start.
            resourceCenterController.SetPreAssignedAppList(initState);
            stateChangeController.VSFirstCheckDone();
            showDelayController.Initialize();
            resizeController.Initialize();

            // Subscribers hear that init is done before the launch change is requested below.
            OnInitDone(true);

            List<Status> initialStatus = new List<Status>() { Status.SHOW };

            FSLogger.Error("MSprofileMajor0 RequestChange Init", "OnFirstCheckDone");
            // The VS1 initial list is processed before the state change request.
            stateChangeController.ProcessVS1InitialListFirstForPerformance();

            // Asks for the launch transition with SHOW as the only initial status.
            Singleton<StateMachineControl>.GetInstance().RequestChange(initState, new RequestInfo(RequestReason.LAUNCH, initialStatus));
        }
        /// <summary>
        /// Returns true for any maximization type other than None.
        /// </summary>
        private bool IsMaximizationType(MSView.Models.AppInfo.AppInformation appInfo)
        {
            return appInfo.AppMeta.MultiviewScreenMaximizationType != Models.AppInfo.AppMetadata.ScreenMaximizationType.None;
        }

        /// <summary>
        /// Applies only to a two-screen, non-ultrawide layout on a 16:9 panel; otherwise the state
        /// comes back unchanged. For PIP, the first maximizable app found at the PIP sub position
        /// returns a rotated layout at once. Otherwise, maximizable apps at each position are
        /// merged into one maximization type, which selects a new layout.
        /// </summary>
        private MVState CheckScreenMaximizationType(MVState launchState)
        {
            FSLogger.Error("CheckScreenMaximizationType", "CheckScreenMaximizationType");
            // The state is returned as is unless it is Screen2 and not ultrawide and the panel
            // ratio is 16:9.
            if (!(launchState.GetScreenType() == MSView.Models.MVLayout.ScreenType.Screen2 && launchState.IsUltraWideMode() == false) ||
                ResolutionConfig.PanelResolutionRatioType != ResolutionRatioType.Ratio_16_9)
            {
                return launchState;
            }

            MSView.Models.AppInfo.AppInformation appInfo = null;
            MaximizationType viewType = MaximizationType.None;
            // The bound comes from the context's LaunchState rather than the parameter; at the
            // only call site in this class they are the same object.
            for (MVScreenPosition screenPosition = MVScreenPosition.MV_SCREEN_POSITION_MAIN; (int)screenPosition <= Singleton<VirtualScreenContext>.GetInstance().LaunchState.GetScreenCount(); screenPosition++)
            {
                List<VirtualScreenContext.VSContextAppInfo> prevVSList = Singleton<VirtualScreenContext>.GetInstance().GetInitialResIDList(Singleton<ScreenManager>.GetInstance().GetVSName(screenPosition));
                foreach (VirtualScreenContext.VSContextAppInfo info in prevVSList)
                {
                    // Entries with no app id are skipped, because there is nothing to look up.
                    if (string.IsNullOrEmpty(info.AppID))
                    {
                        FSLogger.Error("appId is empty or null", "CheckScreenMaximizationType");
                        continue;
                    }

                    // A missing app-information entry gives null, which the check below treats as
                    // not maximizable.
                    appInfo = Singleton<AppInfo.AppInformationDataManager>.GetInstance().GetAppInformation(info.AppID);
                    if (appInfo != null && IsMaximizationType(appInfo))
                    {
                        // In PIP mode only the sub position matters, and it returns immediately
                        // without looking at later positions or the multi-launch list.
                        if (launchState.IsPIPMode() == true)
                        {
                            if (launchState.GetPIPSubPosition() == screenPosition)
                            {
                                // change _S to _L
                                MVLayoutStyleJson nextStyle;
                                MVLayoutFactory.LayoutDataManager.GetNextLayout(
                                    launchState.GetLayoutData().LayoutID,
                                    MVLayoutUtil.GetRotateActionByMVScreenPosition(screenPosition), out nextStyle);
                                return new MVState(nextStyle);
                            }
                        }
                        else
                        {
                            // GetNextMaximizationType combines the type found so far with this
                            // position, so the result reflects every maximizable position seen.
                            viewType = MVLayoutFactory.LayoutDataManager.GetNextMaximizationType(viewType, (MSView.Models.MVLayout.ScreenInfo)screenPosition);
                        }
                    }
                }

                // The multi-launch app for the position gets the same check as the initial list
                // apps.
                if (Singleton<VirtualScreenContext>.GetInstance().GetAppIdInMultiLaunchList(Singleton<ScreenManager>.GetInstance().GetVSName(screenPosition)) != null)
                {
                    appInfo = Singleton<AppInfo.AppInformationDataManager>.GetInstance().GetAppInformation(Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchAppInfoInMultiLaunchList(Singleton<ScreenManager>.GetInstance().GetVSName(screenPosition)).GetAppID());
                    if (appInfo != null && IsMaximizationType(appInfo))
                    {
                        if (launchState.IsPIPMode() == true)
                        {
                            if (launchState.GetPIPSubPosition() == screenPosition)
                            {
                                // change _S to _L
                                MVLayoutStyleJson nextStyle;
                                MVLayoutFactory.LayoutDataManager.GetNextLayout(
                                    launchState.GetLayoutData().LayoutID,
                                    MVLayoutUtil.GetRotateActionByMVScreenPosition(screenPosition), out nextStyle);
                                return new MVState(nextStyle);
                            }
                        }
                        else
                        {
                            viewType = MVLayoutFactory.LayoutDataManager.GetNextMaximizationType(viewType, (MSView.Models.MVLayout.ScreenInfo)screenPosition);
                        }
                    }
                }
            }

            // When no maximizable app was found, viewType is still None and the launch state is
            // returned unchanged.
            if (viewType != MaximizationType.None)
            {
                // The maximization layout is chosen by the context state's rotation type, then
                // passed through CheckPortraitScreen so portrait screens of the current layout
                // stay portrait.
                return new MVState(CheckPortraitScreen(launchState.GetLayoutData(), MVLayoutFactory.LayoutDataManager.GetMVScreenMaximizationTypeLayout(Singleton<VirtualScreenContext>.GetInstance().LaunchState.GetLayoutData().RotationType, viewType)));
            }

            return launchState;
        }

        /// <summary>
        /// Walks the positions up to the current layout's screen count and, for each screen that is
        /// portrait now but landscape in the destination, applies that screen's rotate action to
        /// the destination. Each rotation feeds the next, so with screens 1 and 2 both portrait now
        /// and landscape in the destination, two rotations are applied in turn.
        /// </summary>
        private MVLayoutStyleJson CheckPortraitScreen(MVLayoutStyleJson curstate, MVLayoutStyleJson destState)
        {
            FSLogger.Error("CheckPortraitScreen " + curstate.LayoutID + " " + destState.LayoutID, "CheckPortraitScreen");
            MVLayoutStyleJson nextStyle = destState;
            for (MVScreenPosition screenPosition = MVScreenPosition.MV_SCREEN_POSITION_MAIN; (int)screenPosition <= (int)curstate.ScreenCount; screenPosition++)
            {
                // Only the portrait-to-landscape case triggers a rotation; a landscape screen that
                // becomes portrait is left alone.
                if(curstate.ScreenInfo[(MSView.Models.MVLayout.ScreenInfo)screenPosition].ScreenRotationType == ScreenRotationType.Portrait &&
                    nextStyle.ScreenInfo[(MSView.Models.MVLayout.ScreenInfo)screenPosition].ScreenRotationType == ScreenRotationType.Landscape)
                {
                    MVLayoutFactory.LayoutDataManager.GetNextLayout(
                        nextStyle.LayoutID,
                        MVLayoutUtil.GetRotateActionByMVScreenPosition(screenPosition), out nextStyle);
                }
            }

            // Returns destState unchanged when no screen needed rotating.
            return nextStyle;
        }

        /// <summary>
        /// Reads a JSON setting with "type" and "size" fields, where size is "width,height", and
        /// records the size for the position. It rotates that screen to match the video's
        /// orientation. On an empty value or any exception, the state is returned as it was at that
        /// point.
        /// </summary>
        private MVState GetLaunchStateThroughVconf(MVState launchState, MVScreenPosition screenPosition, string vconf)
        {
            try
            {
                // An empty or null value returns the state untouched.
                string videoSize = Vconf.GetString(vconf);

                if (string.IsNullOrEmpty(videoSize))
                {
                    FSLogger.Error("Fail to get " + vconf, "GetLaunchStateThroughVconf");
                    return launchState;
                }
                else
                {
                    // A malformed value, or a missing "type" or "size" key, throws here and is
                    // caught below.
                    JObject Json = JObject.Parse(videoSize);

                    string strType = Json["type"].ToString();
                    string strSize = Json["size"].ToString();

                    FSLogger.Error(string.Format("{0}", Json), "GetLaunchStateThroughVconf");
                    FSLogger.Error("type : " + strType + " size : " + strSize, "GetLaunchStateThroughVconf");

                    // Only a size with exactly two comma-separated parts is used; "1920,1080,1"
                    // would be ignored.
                    if (strSize.Split(',').Length == 2)
                    {
                        // TryParse leaves 0 on failure. A width and height of 0 give NaN below,
                        // which is not greater than 1.0, so the portrait branch runs. A height of
                        // 0 with a positive width gives infinity, which takes the landscape
                        // branch.
                        int.TryParse(strSize.Split(',')[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out int width);
                        int.TryParse(strSize.Split(',')[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out int height);
                        FSLogger.Error(string.Format("videoSize screenPosition = {0} width = {1}, height = {2}", screenPosition, width, height), "GetLaunchStateThroughVconf");

                        Singleton<ScreenSizeManager>.GetInstance().SetReceiveZoneSize(screenPosition, width, height);

                        // A ratio above 1.0 is a landscape video; for example "1920,1080" gives
                        // about 1.78, and "1080,1920" gives 0.5625, which takes the else branch.
                        if ((double)width / (double)height > 1.0)
                        {
                            // A landscape video on a portrait screen rotates that screen, but only
                            // in a non-ultrawide, non-PIP layout.
                            if (launchState.IsUltraWideMode() == false &&
                                launchState.IsPIPMode() == false &&
                                launchState.GetLayoutData().ScreenInfo[(MSView.Models.MVLayout.ScreenInfo)screenPosition].ScreenRotationType == ScreenRotationType.Portrait)
                            {
                                MVLayoutStyleJson nextStyle;
                                MVLayoutFactory.LayoutDataManager.GetNextLayout(launchState.GetLayoutData().LayoutID,
                                    MVLayoutUtil.GetRotateActionByMVScreenPosition(screenPosition), out nextStyle);
                                launchState = new MVState(nextStyle);
                                // If the rotated layout is PIP, the return state from PIP is
                                // rotated too when its screen is still portrait, so leaving PIP
                                // keeps the same orientation.
                                if (launchState.IsPIPMode() &&
                                    Singleton<StateMachineControl>.GetInstance().ReturnStateFromPIP.GetLayoutData().ScreenInfo[(MSView.Models.MVLayout.ScreenInfo)screenPosition].ScreenRotationType == ScreenRotationType.Portrait)
                                {
                                    Singleton<StateMachineControl>.GetInstance().SetReturnState(
                                        Singleton<StateMachineControl>.GetInstance().ReturnStateFromPIP.GetLayoutData().LayoutID,
                                        MVLayoutUtil.GetRotateActionByMVScreenPosition(screenPosition));
                                }
                            }
                        }
                        else
                        {
                            // A portrait or square video on a landscape screen rotates that screen
                            // in any layout mode.
                            if (launchState.GetLayoutData().ScreenInfo[(MSView.Models.MVLayout.ScreenInfo)screenPosition].ScreenRotationType == ScreenRotationType.Landscape)
                            {
                                MVLayoutStyleJson nextStyle;
                                MVLayoutFactory.LayoutDataManager.GetNextLayout(launchState.GetLayoutData().LayoutID,
                                    MVLayoutUtil.GetRotateActionByMVScreenPosition(screenPosition), out nextStyle);
                                launchState = new MVState(nextStyle);
                                // Mirrors the landscape branch: a landscape screen in the PIP
                                // return state is also rotated.
                                if (launchState.IsPIPMode() &&
                                    Singleton<StateMachineControl>.GetInstance().ReturnStateFromPIP.GetLayoutData().ScreenInfo[(MSView.Models.MVLayout.ScreenInfo)screenPosition].ScreenRotationType == ScreenRotationType.Landscape)
                                {
                                    Singleton<StateMachineControl>.GetInstance().SetReturnState(
                                        Singleton<StateMachineControl>.GetInstance().ReturnStateFromPIP.GetLayoutData().LayoutID,
                                        MVLayoutUtil.GetRotateActionByMVScreenPosition(screenPosition));
                                }
                            }
                            Singleton<ScreenSizeManager>.GetInstance().SetReceiveZoneSize(screenPosition, width, height);
                        }
                        // The launch app size is recorded for every parsed size, whichever branch
                        // ran.
                        Singleton<ScreenSizeManager>.GetInstance().SetLaunchAppSize(screenPosition, width, height);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure in parsing or in the layout calls is logged, and the last assigned
                // launch state is returned.
                FSLogger.Error("Fail to get MULTISCREEN_SCREEN_APP_SIZE = " + e.Message, "GetLaunchStateThroughVconf");
            }

            FSLogger.Error(string.Format("ReturnLaunchState = {0}", launchState), "GetLaunchStateThroughVconf");
            return launchState;
        }

        /// <summary>
        /// Forwards to the resize controller, which PreInitializeAsync must already have created.
        /// </summary>
        internal void CheckResizeCallback()
        {
            this.resizeController.CheckResizeCallback();
        }

        /// <summary>
        /// Builds a layout from the context's launch state in which screen 2 is portrait. PIP and
        /// layouts whose screen 2 is already portrait come back unchanged. Ultrawide layouts are
        /// replaced by a fixed layout chosen by the ultrawide position.
        /// </summary>
        private static MVState GetPortraitLayout()
        {
            MVState state = Singleton<VirtualScreenContext>.GetInstance().LaunchState;
            // In a non-ultrawide layout, only a landscape screen 2 is rotated, using the
            // Screen2_Rotate action.
            if (state.IsUltraWideMode() == false)
            {
                if (state.IsPIPMode() == true)
                {
                    return state;
                }
                else if (state.GetLayoutData().ScreenInfo[MSView.Models.MVLayout.ScreenInfo.ScreenInfo2].ScreenRotationType == ScreenRotationType.Landscape)
                {
                    MVLayoutStyleJson nextLayout;
                    MVLayoutFactory.LayoutDataManager.GetNextLayout(state.GetLayoutData().LayoutID, LayoutChangeAction.Screen2_Rotate, out nextLayout);
                    return new MVState(nextLayout);
                }
                else
                {
                    return state;
                }
            }
            else
            {
                // Top selects the top variant; any other position, not only Bottom, selects the
                // bottom one.
                if (state.GetUltraWidePositionType() == UltraWidePositionType.Top)
                {
                    return new MVState(MVLayoutFactory.LayoutDataManager.GetMVLayoutStyle("L_ULTRAWIDE_SCREEN2_LS_TOP_LP"));
                }
                else
                {
                    return new MVState(MVLayoutFactory.LayoutDataManager.GetMVLayoutStyle("L_ULTRAWIDE_SCREEN2_LS_BOTTOM_LP"));
                }
            }
        }
    }
}
