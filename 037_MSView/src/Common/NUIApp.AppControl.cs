/*
 * Handles each app-control request sent to the multiview application and decides whether it starts
 * a session, reaches a running one, or is consumed or dropped. OnAppControlReceived runs a chain
 * of early-exit checks: parameters, screen-effector commands, the ProcessBixbyInit hook, the
 * system popup answer, power state, background preload, finalize in progress, rotation and
 * magnification. ParseAppControlEvent then records the launch type in the shared MVInfoController
 * LaunchInfo. When isFinalizeDone is true the request starts a session through Initialize;
 * otherwise it is treated as a relaunch. The parsed map then goes to every registered BPIMain and
 * to the external request factory.
 */
using MVLaunchData = Tizen.TV.ScreenOnScreen.MVLaunchData;
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.ScreenOnScreen;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Manager;
using MSView.Controls.Common;
using MSView.Controls.Effector;
using MSView.Controls.KPI;
using MSView.Controls.Layout;
using MSView.Controls.Screen;
using MSView.Controls.StateChange;
using MSView.Controls.System;
using MSView.Models.Multiview;
using Vconf = Tizen.TV.System.Vconf;

namespace MSView.Common
{
    partial class NUIApp
    {
        /// <summary>
        ///  The incoming events need to be processed corresponding to the argument(e)
        /// </summary>
        /// <param name="e">appControl. This is extra data which sent from caller apps</param>
        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            // Filled by ParseAppControlEvent; its receivedApp is set just before the map is
            // dispatched to the registered apps.
            AppControlEventArgs eventArgs;

            // Every later step dereferences e.ReceivedAppControl and its ExtraData, so a null
            // event, app control, extra data or key set stops processing here.
            if (!CheckParamValid(e)) return;

            MVLogger.CheckTime(MVLogger.MVScenario.AC | MVLogger.MVScenario.MM,
                "MSprofileMajor0 OnAppControlReceived CallerId:" + e.ReceivedAppControl?.CallerApplicationId,
                "OnAppControlReceived");

            // A visual-controller request that carries a ScreenEffector key is consumed entirely.
            // One without that key falls through to normal handling.
            if (ProcessScreenEffectorCmd(e)) return;

            // ProcessBixbyInit returns true only when the caller ID is non-empty and
            // PreInitiallizeBixby accepts it; such a request never reaches the launch path.
            if (ProcessBixbyInit(e))
            {
                FSLogger.Error("bixbyControl Initiallize");
                return;
            }

            string mobileRequestValue, launchStyle;

            // An answer from the system alert popup continues only for button "0". A missing
            // button key leaves buttonNumber null, which also differs from "0" and cancels. For
            // "0" the boot file is written and the start KPI is sent as BigNoti before the normal
            // flow goes on.
            if (e.ReceivedAppControl?.CallerApplicationId == "org.tizen.alert-syspopup")
            {
                e.ReceivedAppControl.ExtraData.TryGet("button", out string buttonNumber);
                if (buttonNumber != "0")
                {
                    FSLogger.Error("Cancel syspopup");
                    return;
                }
                else
                {
                    CreateMultiviewBootFile();
                    KPIManager.API.SendKPIStartMultiview(MVLaunchData.MVLaunchBy.BigNoti,
                        string.Empty, e.ReceivedAppControl.ExtraData);
                }
            }

            // The base handler runs only for requests that passed the checks above.
            base.OnAppControlReceived(e);

            // Parsing also updates LaunchInfo (except for preloading), so the LaunchBy read
            // further down comes from this request.
            eventArgs = ParseAppControlEvent(e, out mobileRequestValue, out launchStyle);

            // This check comes after parsing, so a request dropped for power state may already
            // have changed LaunchInfo.
            if (!CheckPowerStateValid()) return;

            // A background launch starts no session; it only schedules a one-time render of the
            // main window 30 seconds later.
            if (IsBackgroundLaunch(launchStyle))
            {
                StartWindowRenderTimer();
                return;
            }

            // Set by InternalFinalize and cleared when the queued Finalize has run; requests
            // arriving in between are dropped.
            if (isProcessingFinalize)
            {
                FSLogger.Error("It is being finalized. Ignore this event");
                return;
            }
            // A VerticalState value is forwarded to AutoRotationControl as the preview launch
            // state, and nothing else is done.
            e.ReceivedAppControl.ExtraData.TryGet("VerticalState", out string verticalState);
            if (!string.IsNullOrEmpty(verticalState)) //when vertical launch, it went to it
            {
                Singleton<AutoRotationControl>.GetInstance().SetPreviewLaunchState(verticalState);
                return;
            }
            // Only when both the target orientation and the fullscreen app are non-empty is the
            // request treated as rotation-driven.
            e.ReceivedAppControl.ExtraData.TryGet("__K_EX_ROTATING_TO", out string rotationInfo);
            e.ReceivedAppControl.ExtraData.TryGet("__K_EX_FULLSCREEN_APP", out string rotationFullScreenApp);
            if (!string.IsNullOrEmpty(rotationInfo) && !string.IsNullOrEmpty(rotationFullScreenApp))//from rotation framework call, it will have this data
            {
                // Without auto-run support, a rotation request is dropped unless this is a
                // game-screen-monitor model and CheckAutoRunforfirsttime returns true.
                if (!CommonConfig.IsAutoRunSupport)
                {
                    if (CommonConfig.IsGameScreenMonitor
                        && Singleton<AutoRotationControl>.GetInstance().CheckAutoRunforfirsttime())
                        FSLogger.Error("In case of Ark model, AutoRun is executed for the first time");
                    else
                    {
                        FSLogger.Error($"Do not handle launch before rotation: {rotationInfo}.");
                        return;
                    }
                }

                // With magnification on, a rotation request only sets the graphic-zoom state in
                // AutoRotationControl.
                if (CheckIfEnableGraphicZoom())
                {
                    Singleton<AutoRotationControl>.GetInstance().SetGraphicZoomState();
                    return;
                }

                //if launch multiview by eden notify and rotation OP comes, launch multiview first.
                e.ReceivedAppControl.ExtraData.TryGet("CallerID", out string launchCallerID);
                // Without a CallerID, auto-run proceeds only when rotating to a value other than
                // landscape, the fullscreen app is org.tizen.tv-viewer, and no session is active.
                // The launch is then handed to AutoRotationControl with the extra data. With a
                // CallerID the request falls through to the normal launch path below.
                if (string.IsNullOrEmpty(launchCallerID))
                {
                    if (rotationInfo == "landscape" || rotationFullScreenApp != "org.tizen.tv-viewer" || !isFinalizeDone)
                    {
                        FSLogger.Error("MultiView execution by AutoRun is not performed.");
                        return;
                    }

                    Singleton<AutoRotationControl>.GetInstance().SetLaunchMultiview(e.ReceivedAppControl.ExtraData);
                    return;
                }
            }

            //In case of reLaunched during graphiczoom session
            if (isFinalizeDone && CheckIfEnableGraphicZoom())
            {
                // With magnification on, a fresh launch is refused and a toast built from three
                // text resources is shown instead.
                FSLogger.Error("GraphicZoom is on. Don't launch multiview");
                string resourceString = string.Format(TextResource.TextResource.Resources.TV_SID_ACC_MIX_CAOCT_FUNCTION_NOT_AVAIL_USING_KR_MULTIVIEW,
                    TextResource.TextResource.Resources.TV_SID_MULTI_VIEW_NAME_KR_REMOTE, TextResource.TextResource.Resources.TV_SID_SETTINGS_CCJUL_MAGNIFICATION);
                Singleton<ToastPopupControl>.GetInstance().ShowToastPopup(resourceString);
                return;
            }

            // A launch-requested app ID that arrives while no session is active is dropped.
            e.ReceivedAppControl.ExtraData.TryGet("__K_EX_LAUNCH_REQUESTED_APPID", out string appID);
            if (isFinalizeDone && !string.IsNullOrEmpty(appID))
            {
                FSLogger.Error("LAUNCH_BY_EDEN_NOTIFY_KEY: " + appID + ". But It is finalizing. Don't launch multiview");
                return;
            }

            FSLogger.Error($"Multiview isFinalizeDone {isFinalizeDone}");

            // Both flags go to ProcessAppControl. isRelaunch marks a request with extra data to a
            // running session; isMultiviewLauch marks a fresh start.
            bool isRelaunch = false;

            bool isMultiviewLauch = false;

            // isFinalizeDone true means no session is active, so this branch starts one.
            if (isFinalizeDone)
            {
                // A MOBILE_SENT_DISCONNECT request or an active ambient mode never starts a new
                // session.
                if (IsDisconnectRequest(mobileRequestValue)) return;

                if (IsAmbientMode()) return;

                // Makes OnTimerForRenderWindow skip the deferred render scheduled by a background
                // launch.
                isLaunchingMultiview = true;
                // Initialize relies on the singletons created by PreInitializePhase2. If that
                // worker task has not finished, this blocks for it or reruns it synchronously.
                if (!isPreInitializePhase2Done) CheckIfPreInitializePhase2Performed();
                FSLogger.Info("Set vconf(memory/multiscreen/ui_mode, on)");
                // Finalize switches this key back to off.
                Vconf.SetString("memory/multiscreen/ui_mode", "on");
                // Initialize clears isFinalizeDone, so later requests take the relaunch branch
                // until the session is finalized.
                Initialize();
                isMultiviewLauch = true;
                // A launch by BigNoti marks zone VS2 as add-screen content.
                if (Singleton<MVInfoController>.GetInstance().LaunchInfo.LaunchBy == MVLaunchData.MVLaunchBy.BigNoti)
                {
                    Singleton<ScreenManager>.GetInstance().SetZoneContentType(EnumVSName.VS2, Models.Screen.Screen.ScreenContentType.AddScreen);
                }
                CreateMultiviewBootFile();

                SendKPIStartMultiview(Singleton<MVInfoController>.GetInstance().LaunchInfo.LaunchBy, e.ReceivedAppControl.CallerApplicationId,
                e.ReceivedAppControl.ExtraData);
            }
            else
            {
                // A relaunch while vsFactory has not finished its Init state change is dropped.
                if (!vsFactory.CheckInitStateChangeDone())
                {
                    FSLogger.Error("Multiview is changing 'Init' state.");
                    return;
                }

                AppControl.ExtraDataCollection extraData = e.ReceivedAppControl.ExtraData;

                // A running session ignores requests with no extra data.
                if (extraData.Count() == 0)
                {
                    FSLogger.Error("Multi view is already running");
                    return;
                }

                isRelaunch = true;

                // Every key is logged. A TerminateBy key, whatever its value, requests exit with
                // reason OTHERS and stops processing.
                foreach (string key in extraData.GetKeys())
                {
                    extraData.TryGet(key, out string value);

                    FSLogger.Error("Key " + key + "  Value: " + value);

                    if (key == "TerminateBy")
                    {
                        Singleton<Exiter>.GetInstance().RequestExit(MultiViewOffReason.OTHERS, false);
                        return;
                    }
                }
            }

            eventArgs.receivedApp = e.ReceivedAppControl;

            // Each registered BPIMain receives the parsed key/value map before the launch type is
            // acted on.
            apps.ForEach(s => s.OnAppControlReceived(eventArgs));

            ProcessAppControl(e, isMultiviewLauch, isRelaunch);

            FSLogger.CheckTime("MSprofileMajor0 CallerId:" + e.ReceivedAppControl.CallerApplicationId, "OnAppControlReceived");
        }

        /// <summary>
        /// Copies every extra-data pair into args.control and derives the launch parameters from
        /// known keys. controlType is overwritten by each matching key, so when both "casting" and
        /// "Caller"="usbcam" are present the result depends on key order. If no key sets it,
        /// GetLaunchType decides. Example: only launchstyle="preset" gives Preset, and
        /// SetLaunchInfo(Preset, Unknown, "") is stored.
        /// </summary>
        private AppControlEventArgs ParseAppControlEvent(AppControlReceivedEventArgs e, out string mobileRequestValue, out string launchStyle)
        {
            AppControlEventArgs args = new AppControlEventArgs();
            MVLaunchData.MVLaunchBy launchBy = MVLaunchData.MVLaunchBy.Unknown;
            LaunchInfo.LaunchTypeEnum controlType = LaunchInfo.LaunchTypeEnum.Invalid;
            string launchData = string.Empty;
            mobileRequestValue = "";
            launchStyle = "";

            AppControl.ExtraDataCollection extraData = e.ReceivedAppControl.ExtraData;

            args.control = new Dictionary<string, string>();

            // OrEmptyIfNull turns a null key set into an empty loop, leaving args.control empty.
            foreach (string key in extraData.GetKeys().OrEmptyIfNull())
            {
                extraData.TryGet(key, out string value);

                MVLogger.Error(MVLogger.MVScenario.AC, "OnAppControl InputData =========> [" + key + "] [" + value + "]",
                    "ParseAppControlEvent");

                switch (key)
                {
                    case "launchstyle":
                        launchStyle = value;
                        break;
                    case "MobileControl":
                    case "MultiViewControl":
                        mobileRequestValue = value;
                        break;
                    case "LaunchBy":
                        // A value that is not a MVLaunchBy name leaves launchBy as Unknown.
                        if (Enum.TryParse(value, out MVLaunchData.MVLaunchBy parsedLaunchBy))
                        {
                            launchBy = parsedLaunchBy;
                        }
                        break;
                    case "LaunchData":
                        launchData = value;
                        break;
                    case "casting":
                    case "CastingControl":
                        controlType = LaunchInfo.LaunchTypeEnum.Casting;
                        break;
                    // A Caller value other than usbcam leaves controlType unchanged.
                    case "Caller":
                        if (value.Equals("usbcam"))
                        {
                            controlType = LaunchInfo.LaunchTypeEnum.UsbCam;
                        }
                        break;
                    // The presence of this key alone marks an auto-rotation launch, whatever its
                    // value.
                    case "__K_EX_FULLSCREEN_APP":
                        controlType = LaunchInfo.LaunchTypeEnum.AutoRotation;
                        break;
                    default:
                        break;
                }

                // Dictionary.Add throws if the same key is added twice.
                args.control.Add(key, value);
            }

            if (controlType == LaunchInfo.LaunchTypeEnum.Invalid)
            {
                controlType = GetLaunchType(launchStyle, e.ReceivedAppControl.CallerApplicationId, launchBy);
            }

            // A preloading launch leaves the stored LaunchInfo untouched.
            if(controlType != LaunchInfo.LaunchTypeEnum.Preloading)
            {
                Singleton<MVInfoController>.GetInstance().LaunchInfo.SetLaunchInfo(controlType, launchBy, launchData);
            }
            return args;
        }

        /// <summary>
        /// Resolves the launch type in strict precedence. A non-empty launchStyle wins first:
        /// background gives Preloading, appbooting gives AppBooting, preset gives Preset, and
        /// anything else gives Normal. Next comes launchBy, then the caller table, then the CSFS
        /// app ID. Example: empty launchStyle, launchBy BigNoti and caller org.tizen.voice-app give
        /// Eden, not Voice, because launchBy is checked first. No match returns Invalid.
        /// </summary>
        private LaunchInfo.LaunchTypeEnum GetLaunchType(string launchStyle, string appID, MVLaunchData.MVLaunchBy launchBy)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, $"GetLaunchType LaunchStyle:[{launchStyle}] CallerAppID:[{appID}]", "GetLaunchType");

            if (!string.IsNullOrEmpty(launchStyle))
            {
                if (launchStyle == "background")
                {
                    return LaunchInfo.LaunchTypeEnum.Preloading;
                }
                if (launchStyle == "appbooting")
                {
                    return LaunchInfo.LaunchTypeEnum.AppBooting;
                }
                return launchStyle == "preset" ? LaunchInfo.LaunchTypeEnum.Preset : LaunchInfo.LaunchTypeEnum.Normal;
            }

            // Normalised to empty so the switch and the Equals call below never see null.
            if (string.IsNullOrEmpty(appID))
            {
                appID = string.Empty;
            }

            if (launchBy == MVLaunchData.MVLaunchBy.Launcher ||
                launchBy == MVLaunchData.MVLaunchBy.BigAppDesk)
            {
                return LaunchInfo.LaunchTypeEnum.External;
            }
            else if (launchBy == MVLaunchData.MVLaunchBy.BigNoti)
            {
                return LaunchInfo.LaunchTypeEnum.Eden;
            }
            switch (appID)
            {
                case "com.quavilor.tv.mybixby":
                case "org.tizen.alert-syspopup":
                case "com.quavilor.tv.home.sidebar":
                    FSLogger.Error("CallerApp is " + appID + ". set LaunchType to Eden");
                    return LaunchInfo.LaunchTypeEnum.Eden;

                case "org.tizen.voice-app":
                case "org.tizen.voice-client":
                    FSLogger.Error("CallerApp is " + appID + ". set LaunchType to Voice");
                    return LaunchInfo.LaunchTypeEnum.Voice;

                case "com.quavilor.tv.multiviewsetupapp":
                    return LaunchInfo.LaunchTypeEnum.MVSetupApp;

                case "com.quavilor.tv.UsbCameraApp":
                // The caller ID usbcam is matched here as well as the Caller=usbcam key handled in
                // ParseAppControlEvent.
                case "usbcam":
                    return LaunchInfo.LaunchTypeEnum.UsbCam;

                case "org.tizen.ScreenMirroring-app-tv":
                case "com.quavilor.tv.airplay-app-2":
                    return LaunchInfo.LaunchTypeEnum.Mobile;
                default:
                    break;
            }

            if (appID.Equals(CommonConfig.CSFSAppID))
            {
                return LaunchInfo.LaunchTypeEnum.Eden;
            }

            return LaunchInfo.LaunchTypeEnum.Invalid;
        }

        /// <summary>
        /// Only null checks are made; an empty key set passes.
        /// </summary>
        private bool CheckParamValid(AppControlReceivedEventArgs e)
        {
            if (e == null)
            {
                FSLogger.Error("AppControlReceivedEventArgs should not be null");
                return false;
            }
            else if (e.ReceivedAppControl == null)
            {
                FSLogger.Error("e.ReceivedAppControl is null");
                return false;
            }

            AppControl.ExtraDataCollection extraData = e.ReceivedAppControl.ExtraData;
            if (extraData == null || extraData.GetKeys() == null)
            {
                FSLogger.Error("data or keys are null");
                return false;
            }

            return true;
        }

        /// <summary>
        /// With app-booting support every power state is accepted; otherwise only ON and
        /// PowerOffByWifi pass.
        /// </summary>
        private bool CheckPowerStateValid()
        {
            FSLogger.Error($"Current PowerStaet: {powerManager.CurPowerState}");

            if (CommonConfig.IsAppBootingSupport)
            {
                return true;
            }

            if (powerManager.CurPowerState == PowerState.ON ||
                powerManager.CurPowerState == PowerState.PowerOffByWifi)
            {
                FSLogger.Error("Current PowerState is Ok.");
                return true;
            }

            FSLogger.Error("Current PowerState is not Ok.");
            return false;
        }

        /// <summary>
        /// Any non-zero value of the graphiczoom key counts as on. A read failure counts as off, so
        /// a failed read never blocks a launch.
        /// </summary>
        private bool CheckIfEnableGraphicZoom()
        {
            FSLogger.Error("CheckIfEnableGraphicZoom");
            try
            {
                Vconf.GetInt("memory/menu/system/accessibility/graphiczoom", out int isEnable);
                if (isEnable == 0)
                {
                    FSLogger.Error($"GraphicZoom is Off. isEnable:[{isEnable}]");
                    return false;
                }
                else
                {
                    FSLogger.Error($"GraphicZoom is On. isEnable:[{isEnable}]");
                    return true;
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error("Fail to get memory/menu/system/accessibility/graphiczoom. error " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Blocks the calling thread for up to PREINITIALIZE_ASYNC_TIMEOUT (60000 ms) waiting for
        /// the Phase2 task. Task.Wait throws if the task faulted or was canceled; that is only
        /// logged, and the completion check below decides what happens next.
        /// </summary>
        private void CheckIfPreInitializePhase2Performed()
        {
            FSLogger.Error("Multiview launches too fast. Wait for Task.");
            using (new CheckTime("Wait for PreInitialize phase2"))
            {
                try
                {
                    asyncTask.Wait(PREINITIALIZE_ASYNC_TIMEOUT);
                }
                catch (Exception ex)
                {
                    FSLogger.Error("Error: " + ex.Message);
                }

                // On timeout, fault or cancellation, Phase2 runs again synchronously on this
                // thread.
                if (!asyncTask.IsCompletedSuccessfully)
                {
                    FSLogger.Error("PreInitializePhase2 async task is incompleted. Retry PreInitializePhase2");
                    PreInitializePhase2();
                }
            }
        }

        /// <summary>
        /// Only the exact value "background" counts; null and empty return false.
        /// </summary>
        private bool IsBackgroundLaunch(string launchStyle)
        {
            switch (launchStyle)
            {
                case "background":
                    FSLogger.Error("Background Launch");
                    return true;
                default:
                    return false;
            }
        }

        private bool IsDisconnectRequest(string mobileRequestValue)
        {
            if (mobileRequestValue == "MOBILE_SENT_DISCONNECT")
            {
                FSLogger.Error("Multiview is already Terminated");
                return true;
            }
            return false;
        }

        private bool IsAmbientMode()
        {
            //In Ambient Launcher Multiview Application is not launched because need to reduce power consumption
            if (Deviced.GetAmbientMode() != AmbientMode.Off)
            {
                FSLogger.Error("Multiview Cannot Processs when Ambient Mode");
                return true;
            }
            else
            {
                FSLogger.Error("Do NOT handle AmbientMode");
                return false;
            }
        }

        /// <summary>
        /// For the visual controller, any ScreenEffector value returns true and consumes the
        /// request, but only "stop" has an effect.
        /// </summary>
        private bool ProcessScreenEffectorCmd(AppControlReceivedEventArgs e)
        {
            string callerId = e.ReceivedAppControl?.CallerApplicationId;

            if (callerId != "com.quavilor.tv.visualcontroller")
            {
                return false;
            }

            if (!e.ReceivedAppControl.ExtraData.TryGet("ScreenEffector", out string value))
            {
                FSLogger.Error("Invalid Request from " + callerId);
                return false;
            }

            switch (value)
            {
                case "stop":
                    FSLogger.Error("Request to stop ScreenEffector");
                    EffectorManager.StopScreenEffector("ProcessScreenEffectorCmd");
                    break;
            }

            return true;
        }

        /// <summary>
        /// bixbyControl is normally created by the parallel task in PreInitializePhase1; it is
        /// created here if this request arrives first.
        /// </summary>
        private bool ProcessBixbyInit(AppControlReceivedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.ReceivedAppControl.CallerApplicationId))
            {
                return false;
            }

            if (bixbyControl == null)
            {
                bixbyControl = new Controls.Bixby.BixbyControl();
            }

            if (bixbyControl.PreInitiallizeBixby(e.ReceivedAppControl.CallerApplicationId))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// For Mobile launches the virtual-screen resize callback is checked first. The external
        /// request factory then gets the request with the current LaunchInfo type and LaunchBy.
        /// </summary>
        private void ProcessAppControl(AppControlReceivedEventArgs e, bool isMultiviewLauch, bool isRelaunch)
        {
            MVLogger.Error(MVLogger.MVScenario.AC,
                $"ProcessAppControl LaunchType:[{(Singleton<MVInfoController>.GetInstance().LaunchInfo.LaunchType)}] " +
                $"LaunchBy:[{(Singleton<MVInfoController>.GetInstance().LaunchInfo.LaunchBy)}]", "ProcessAppControl");

            if (Singleton<MVInfoController>.GetInstance().LaunchInfo.LaunchType == LaunchInfo.LaunchTypeEnum.Mobile)
            {
                vsFactory.CheckResizeCallback();
            }
            externalRequestControlFactory.ProcessAppControl(e, isMultiviewLauch, isRelaunch,
                Singleton<MVInfoController>.GetInstance().LaunchInfo.LaunchType, Singleton<MVInfoController>.GetInstance().LaunchInfo.LaunchBy);
        }

        private void SendKPIStartMultiview(MVLaunchData.MVLaunchBy launchBy, string callerApplicationId,
            AppControl.ExtraDataCollection extraData)
        {
            FSLogger.Error($"SendKPIStartMultiview launchBy:[{launchBy}] caller:[{callerApplicationId}]");
            KPIManager.API.SendKPIStartMultiview(launchBy, callerApplicationId, extraData);
        }

        /// <summary>
        /// Each call replaces timerForRenderWindow with a new 30000 ms timer.
        /// </summary>
        private void StartWindowRenderTimer()
        {
            FSLogger.Error("StartWindowRenderTimer");
            timerForRenderWindow = new Timer(30000);
            timerForRenderWindow.Tick += OnTimerForRenderWindow;
            timerForRenderWindow.Start();
        }

        /// <summary>
        /// Returning false stops the NUI timer, so this runs once per StartWindowRenderTimer call.
        /// The render is skipped once a real launch has set isLaunchingMultiview.
        /// </summary>
        private bool OnTimerForRenderWindow(object source, Timer.TickEventArgs e)
        {
            FSLogger.Error("OnTimerForRenderWindow");
            if (isLaunchingMultiview)
            {
                FSLogger.Error("Multiview is launching now. Do not render window once.");
                return false;
            }

            FSLogger.Info("Main window RenderOnce START");
            Window.Instance.Lower();
            Window.Instance.Show();
            FSLogger.Info("Main window RenderOnce END");
            Singleton<ContainerControl>.GetInstance().RenderOnce();

            return false;
        }
    }
}
