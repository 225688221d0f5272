/*
 * Decides which virtual screen receives a newly shown application window when a show-delay event
 * arrives, or asks multiview to exit because of that window. The constructor subscribes to the
 * allocator events, so zone requests are recorded in allocRequestInfoList, but those handlers drop
 * events until Initialize sets the initialized flag. Initialize then subscribes to the show-delay
 * and state-completion events, and Terminate undoes that and resets the shared state. OnShowDelay
 * parses the event into a VSShowDelayParam and runs a fixed chain of Check* steps; the first step
 * that returns true has handled the window. Mobile, USB camera and casting windows share one
 * placement path, which picks a zone from the rotation, the view count and the current layout.
 */
using System;
using System.Collections.Generic;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.ScreenOnScreen.VirtualScreen.Events;
using AppType = Tizen.TV.ScreenOnScreen.VirtualScreen.Events.AppType;
using Tizen.TV.ScreenOnScreen.StateMachine;
using Tizen.TV.ScreenOnScreen.VirtualScreen;
using Tizen.TV.Service.CoBA.Common;
using MSView.Common;
using MSView.Controls.AppInfo;
using MSView.Controls.Common.Test;
using MSView.Controls.ExternalRequest;
using MSView.Controls.Layout;
using MSView.Controls.MVLayout;
using MSView.Controls.Screen;
using MSView.Controls.StateChange;
using MSView.Controls.System;
using MSView.Models;
using MSView.Models.AppInfo;
using MSView.Models.Layout;
using MSView.Models.MVLayout;
using MSView.Models.Multiview;
using MSView.Models.Screen;
using MSView.Models.VirtualScreeen;
using MSView.Models.VirtualScreeen.VSInfo;

namespace MSView.Controls.VirtualScreen
{
    using Screen = MSView.Models.Screen.Screen;
    using MVLayout = MSView.Models.MVLayout;

    /// <summary>
    /// Processes ShowDelay applications.
    /// </summary>
    /// <since_tizen> undefined </since_tizen>
    internal class VSShowDelayController
    {
        ///////////////////////////////////////////////////////////////////////////////////////////////
        /// ShowDelay extradata
        ///////////////////////////////////////////////////////////////////////////////////////////////
        private const string EXTARDATA_SOUND_FOLLOW = "soundfollow";
        /// <summary>
        /// Extradata tags are matched with exact, case-sensitive Equals against the parsed
        /// ExtraData; soundfollow and followfocus send a window through CheckFocusOrSoundFollowApp.
        /// </summary>
        private const string EXTARDATA_FOLLOW_FOCUS = "followfocus";
        private const string EXTARDATA_OVER_EDEN = "over_eden";
        /// <summary>
        /// IsCasting treats a window tagged multiview as casting only for one hard-coded app ID,
        /// and only if CommonConfig.IsSupportMultiviewCasting allows it.
        /// </summary>
        private const string EXTARDATA_MULTIVIEW = "multiview";

        ///////////////////////////////////////////////////////////////////////////////////////////////
        /// Member variables
        ///////////////////////////////////////////////////////////////////////////////////////////////
        private MSView.Controls.ExternalRequest.ExternalRequestControlFactory externalRequestControlFactory;
        /// <summary>
        /// Every window move in this class goes through this controller's
        /// AllocWindowToVirtualScreen, which takes the zone name, resource ID, PID (-1 where none
        /// is passed) and app ID.
        /// </summary>
        private VSCommonController commonController;

        /// <summary>
        /// List of VSAllocRequestInfo.
        /// </summary>
        /// <since_tizen> undefined </since_tizen>
        private List<VSAllocRequestInfo> allocRequestInfoList = new List<VSAllocRequestInfo>();

        /// <summary>
        /// -1 means no resource is held; AllocEdenAppToDefaultZone acts only for any other value,
        /// and Terminate puts it back to -1.
        /// </summary>
        private int csfsRes = -1;
        /// <summary>
        /// The allocator callbacks are subscribed from the constructor onward, so this flag is what
        /// makes them ignore events between construction and Initialize and again after Terminate.
        /// </summary>
        private bool initialized = false;

        ///////////////////////////////////////////////////////////////////////////////////////////////
        /// Constructor and Public interface function
        ///////////////////////////////////////////////////////////////////////////////////////////////
        public VSShowDelayController(ExternalRequestControlFactory externalRequestControlFactory)
        {
            // The factory is kept for its casting app info, which IsCasting and
            // GetTargetPositionForShowDelayLaunchCase read and clear.
            this.externalRequestControlFactory = externalRequestControlFactory;
            commonController = new VSCommonController();
            // Allocator subscriptions are made once, here, and are not removed by Terminate; the
            // other subscriptions follow the Initialize/Terminate cycle.
            RegisterCallbackOnPreinitialize();
        }

        public void Initialize()
        {
            FSLogger.Info("Initialize");
            // Callbacks are attached before the flag is set, so the allocator handlers never see
            // initialized true while the show-delay handlers are still missing.
            RegisterCallback();
            initialized = true;
        }

        public void Terminate()
        {
            FSLogger.Info("Terminate");
            // The flag is cleared first, so allocator events raised during teardown are dropped
            // instead of adding records to the list that is cleared next.
            initialized = false;
            csfsRes = -1;
            allocRequestInfoList.Clear();
            UnregisterCallback();
        }

        public void AllocEdenAppToDefaultZone()
        {
            MVLogger.Error(MVLogger.MVScenario.SD, "AllocEdenAppToDefaultZone");
            // The window is moved to the Default zone with PID -1 and the app ID from
            // CommonConfig.CSFSAppID.
            if (csfsRes != -1)
            {
                commonController.AllocWindowToVirtualScreen(EnumVSName.Default, csfsRes, -1, CommonConfig.CSFSAppID);
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////
        /// Member functions
        ///////////////////////////////////////////////////////////////////////////////////////////////
        private void RegisterCallbackOnPreinitialize()
        {
            // These handlers stay attached for the object's whole life; each one checks
            // initialized before doing anything.
            Singleton<AppAllocatorControl>.GetInstance().OnAllocRequest += OnAllocRequest;
            Singleton<AppAllocatorControl>.GetInstance().OnAllocAppDone += OnAllocAppDone;
            Singleton<AppAllocatorControl>.GetInstance().OnCancelAllocRequest += OnCancelAllocRequest;
        }

        private void RegisterCallback()
        {
            // VirtualScreenControl and DelayJobControl both feed OnShowDelay. Events that
            // SetDelayJob parks in DelayJobControl come back through this same handler and run the
            // whole chain again.
            Singleton<VirtualScreenControl>.GetInstance().OnShowDelay += OnShowDelay;
            Singleton<StateMachineControl>.GetInstance().OnCompleteStatus += OnStatusCompleted;
            Singleton<DelayJobControl>.GetInstance().OnShowDelay += OnShowDelay;
        }

        private void UnregisterCallback()
        {
            // Detaches the same three handlers that RegisterCallback attached, in reverse order.
            Singleton<DelayJobControl>.GetInstance().OnShowDelay -= OnShowDelay;
            Singleton<StateMachineControl>.GetInstance().OnCompleteStatus -= OnStatusCompleted;
            Singleton<VirtualScreenControl>.GetInstance().OnShowDelay -= OnShowDelay;
        }


        /////////////////////////////////////////////////////////////////////////////////////////////
        //
        //  Callback functions
        //
        /////////////////////////////////////////////////////////////////////////////////////////////
        private void OnAllocRequest(EnumVSName vsName, string appId)
        {
            if (!initialized)
            {
                MVLogger.Error(MVLogger.MVScenario.SD, "Not initialize yet");
                return;
            }

            MVLogger.Error(MVLogger.MVScenario.SD, "OnAllocRequest VSName:[" + vsName + "] AppID:[" + appId + "]");

            // If the app is already top on the zone that vsName maps to, no record is kept,
            // because there is nothing left to allocate for it.
            MVScreenPosition position = Singleton<ScreenManager>.GetInstance().GetZonePosition(vsName);
            VSTopInfo topInfo = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(position);
            if (topInfo?.CurTopApp?.AppID == appId)
            {
                MVLogger.Error(MVLogger.MVScenario.SD, "Already assigned.");
                return;
            }

            // In goSetting, CSFS will call allocateWIndow twice.
            VSAllocRequestInfo tmpInfo = allocRequestInfoList.Find(item => item.AppID.Equals(appId));
            // At most one record per app ID is kept, and the newest request wins. For example, a
            // request for VS2 followed by one for VS3 for the same app leaves only the VS3 record.
            if (tmpInfo != null)
            {
                FSLogger.Error("There is allocRequestInfo on " + vsName + ". Remove this info and add new one. Included info:[" + tmpInfo.AppID + "]");
                RemoveAllocRequestInfo(tmpInfo.AppID);
            }

            // The record is consumed by CheckLaunchedByMultiview when the window shows, or removed
            // by OnAllocAppDone or OnCancelAllocRequest.
            VSAllocRequestInfo newInfo = new VSAllocRequestInfo();
            newInfo.SetAllocRequestInfo(vsName, appId);
            allocRequestInfoList.Add(newInfo);
        }

        private void OnAllocAppDone(EnumVSName vsName, string appId)
        {
            if (!initialized)
            {
                MVLogger.Error(MVLogger.MVScenario.SD, "Not initialize yet");
                return;
            }

            MVLogger.Error(MVLogger.MVScenario.SD, "OnAllocAppDone VSName:[" + vsName + "] AppID:[" + appId + "]");
            // Removal is by app ID only; vsName is used just for the log line.
            RemoveAllocRequestInfo(appId);
        }

        private void OnCancelAllocRequest(EnumVSName vsName, string appId)
        {
            if (!initialized)
            {
                MVLogger.Error(MVLogger.MVScenario.SD, "Not initialize yet");
                return;
            }

            MVLogger.Error(MVLogger.MVScenario.SD, "OnCancelAllocRequest VSName:[" + vsName + "] AppID:[" + appId + "]");
            // A cancelled request drops the record so a later show-delay of that app is no longer
            // routed to the requested zone.
            RemoveAllocRequestInfo(appId);
        }

        private void OnStatusCompleted(MVState src, MVState dest, Status status, RequestInfo requestInfo)
        {
            using (new CheckTime("MSprofile VirtualScreen " + status.ToString() + " Completed"))
            {
                // Lock PIN popups are pushed to the Default zone after each completed state
                // change, except a device rotation. The action string is compared with the enum
                // member's name.
                if (status == Status.PostCondition && requestInfo.Action.Equals(LayoutChangeAction.Device_Rotate.ToString()) == false)
                {
                    MoveLockPopupToDefaultZoneIfExist();
                }
            }
        }

        private void OnShowDelay(object sender, EventArgs args)
        {
            MVLogger.Error(MVLogger.MVScenario.SD, "OnShowDelay");
            // Events that are not AppShowEventArgs, including null, are dropped here, so later
            // steps can read e without a null check.
            AppShowEventArgs e = args as AppShowEventArgs;
            if (e == null)
            {
                MVLogger.Error(MVLogger.MVScenario.SD, "args is NOT AppShowEventArgs");
                return;
            }

            VSShowDelayParam param;
            // A false result drops the event. When the app ID could not be resolved, parsing may
            // already have sent a 32-depth window to EdenAndFullOSD before returning false.
            if(ParsingShowDelayParam(e, out param) == false)
            {
                return;
            }

            if(param == null)
            {
                MVLogger.Error(MVLogger.MVScenario.SD, "param is null");
                return;
            }

            // This runs before the delay check, so the banner flag is set even for an event that
            // gets deferred, and it is set again when that event is replayed.
            ToggleTVBannerForTVViewer(param);

            // While a state change is running for an exit reason other than OTHERS, the event is
            // queued and replayed later through OnShowDelay.
            if (SetDelayJob(e, sender, args, param))
            {
                return;
            }

            // Specific app
            if (CheckSpecificApp(param))
            {
                return;
            }

            // Focus and sound-follow windows are placed before the ignore list is consulted, so an
            // ignored app tagged this way is still allocated.
            if (CheckFocusOrSoundFollowApp(param))
            {
                return;
            }

            // Ignored apps stop the chain without any allocation.
            if (CheckIgnoreApp(param))
            {
                return;
            }

            // From here on, only windows of depth 24 or of android type reach the later checks,
            // because every other non-android depth is handled or causes an exit in
            // CheckFullOSDApp.
            if (CheckFullOSDApp(param))
            {
                return;
            }

            // The scenario tracker is told only about windows that none of the earlier checks
            // took.
            Singleton<ScenarioTracker>.GetInstance().MVOnShowDelayOperationCall(param.AppID);

            // Checked before the alloc-request list, so a window whose caller is a current top app
            // goes to the caller's zone even if a request record exists.
            if (CheckLaunchedByCurrentTopApp(param))
            {
                return;
            }

            // This runs before the multiview-support check, so windows that multiview itself asked
            // for are placed even when their metadata says multiview is not supported.
            if (CheckLaunchedByMultiview(param))
            {
                return;
            }

            // Unsupported apps never get past this point: they are placed as a waiting screen or
            // trigger an exit.
            if (CheckMultiViewNotSupportedApp(param))
            {
                return;
            }

            // A window that is already top somewhere, or recorded in a zone's initial list for the
            // same resource, is left where it is.
            if (CheckIfAlreadyExistOnZone(param))
            {
                return;
            }

            // Launched by casting
            if (CheckMirroringApp(param))
            {
                return;
            }

            // Casting comes after mirroring, so an app on the mobile list is treated as mirroring
            // even if it also matches the casting info.
            if (CheckCasting(param))
            {
                return;
            }

            // ShowDelay Multi launch case
            if (CheckMultiLaunch(param))
            {
                return;
            }

            // Launched by usb camera. For logo-video case.
            if (CheckUSBCamApp(param))
            {
                return;
            }

            // Remaining apps exit multiview
            MVLogger.Error(MVLogger.MVScenario.SD, "Exit BY " + param.AppID);
            // Any window that reaches this point closes multiview with reason NOT_SUPPORTED_APP.
            ExitMultiView(param);
        }

        /// <summary>
        /// On invalid args, an unresolved app ID or any exception, param stays null and the method
        /// returns false. On success, param carries the resolved app ID, caller, extradata, PID,
        /// resource ID, depth, type and metadata.
        /// </summary>
        private bool ParsingShowDelayParam(AppShowEventArgs e, out VSShowDelayParam param)
        {
            param = null;
            if (CheckIfValidAppShowEventArgs(e) == false)
            {
                MVLogger.Error(MVLogger.MVScenario.SD, "AppShowEventArgs is invalid.");
                return false;
            }

            try
            {
                MVLogger.Error(MVLogger.MVScenario.SD, "json:[" + e.showdelayjson + "]");

                // Parsing parameters
                string appID = GetAppIDParsingShowDelayParam(e.showdelayjson.newclientdata);
                string extraData = e.showdelayjson.newclientdata.extradata;
                // The caller is the app of the last caller PID for the window's process, so
                // CallerID can be empty when no caller is found.
                string callerID = CommonExtension.GetAppIDByPID(CommonExtension.GetLastCallerPID(e.showdelayjson.newclientdata.processID));
                int pID = e.showdelayjson.newclientdata.processID;
                int resID = e.showdelayjson.newclientdata.resID;
                int depth = e.showdelayjson.newclientdata.windowDepth;
                AppType appType = e.showdelayjson.newclientdata.appType;

                // Check important parameter
                if (string.IsNullOrEmpty(appID))
                {
                    FSLogger.Error("Fail to get AppID.");
                    // Even without an app ID, a 32-depth window is still sent to EdenAndFullOSD;
                    // other depths are dropped.
                    CheckFullOSDApp(depth, resID, pID, appID);
                    return false;
                }

                // Parsing meta
                AppMetadata metaData = Singleton<AppInformationDataManager>.GetInstance().GetAppMetaData(appID);
               
                // Set vsContext
                SetVSContextByMeta(metaData, appID);
                // Metadata may be null here; the later checks test Meta for null themselves.
                // SetVSContextByMeta has already updated VirtualScreenContext before this point,
                // even if the chain later exits multiview.
                param = new VSShowDelayParam(appID, callerID, extraData, pID, resID, depth, appType, metaData);
                MVLogger.Error(MVLogger.MVScenario.SD, "appID:[" + appID + "]");
            }
            catch (Exception exx)
            {
                MVLogger.Error(MVLogger.MVScenario.SD, "Fail to parse ShowDelayParam. error:[" + exx.Message + "]");
                return false;
            }
            return true;
        }

        private void ToggleTVBannerForTVViewer(VSShowDelayParam param)
        {
            // Both the Channel and Source banner flags are switched off together, tagged with the
            // app ID, but only for a 24-depth window of an app on the tv-viewer sub-app list.
            if (MVConfig.TvViewerSubAppList.Contains(param.AppID) && param.Depth == 24)
            {
                Singleton<TVBannerManager>.GetInstance().SetBannerFlag(TVBannerManager.BannerType.Channel | TVBannerManager.BannerType.Source, false, param.AppID);
            }
        }

        private bool SetDelayJob(AppShowEventArgs e, object sender, EventArgs args, VSShowDelayParam param)
        {
            // Both conditions must hold: a status change is in progress, and the pending exit
            // reason is something other than OTHERS.
            if (Singleton<StateMachineControl>.GetInstance().IsChangingStatus()
                && Singleton<Exiter>.GetInstance().GetOffReason() != MultiViewOffReason.OTHERS)
            {
                MVLogger.Error(MVLogger.MVScenario.SD, "********************************************************************");
                MVLogger.Error(MVLogger.MVScenario.SD, "Current[" + Singleton<StateMachineControl>.GetInstance().GetCurStatus().ToString() + "] it is not PostCondition or Init. Ignore this request");
                MVLogger.Error(MVLogger.MVScenario.SD, "********************************************************************");

                // Apps listed in that config list get one immediate attempt through the mirroring
                // path; if it does not place them, they are deferred like everything else.
                if (MVConfig.AirplayAppList.Contains(param.AppID))
                {
                    if (CheckMirroringApp(param))
                    {
                        return true;
                    }
                }
                
                // Add delayjob
                Singleton<DelayJobControl>.GetInstance().AddDelayJob(DelayJobControl.DelayJobType.WindowShowDelay, sender, args);
                return true;
            }

            return false;
        }

        private bool CheckIfValidAppShowEventArgs(AppShowEventArgs e)
        {
            MVLogger.Error(MVLogger.MVScenario.SD, "CheckIfValidAppShowEventArgs");

            // e itself was already checked for null by the as-cast in OnShowDelay; here only the
            // nested JSON objects are checked.
            if (e.showdelayjson == null)
            {
                MVLogger.Error(MVLogger.MVScenario.SD, "showdelayjson is null");
                return false;
            }
            else if (e.showdelayjson.newclientdata == null)
            {
                MVLogger.Error(MVLogger.MVScenario.SD, "newclientdata is null");
                return false;
            }

            return true;
        }

        private bool CheckLaunchedByCurrentTopApp(VSShowDelayParam param)
        {
            // Applies only when there is a caller ID, metadata exists and that metadata supports
            // multiview. The window then goes to the virtual screen of the zone where the caller
            // is currently top.
            MVLogger.Error(MVLogger.MVScenario.SD, "CheckLaunchedByCurrentTopApp");

            // Available only for callerId exist app.
            if (string.IsNullOrEmpty(param.CallerID))
            {
                MVLogger.Error(MVLogger.MVScenario.SD, "Invalid CallerID");
                return false;
            }
            // Available only for multiview_supported:true app.
            else if (param.Meta == null)
            {
                MVLogger.Error(MVLogger.MVScenario.SD, "Meta is null");
                return false;
            }
            else if (param.Meta.MultiViewSupport == false)
            {
                MVLogger.Error(MVLogger.MVScenario.SD, "Available only for multiview_supported:true app");
                return false;
            }

            // Stays Invalid when no zone has the caller as top, and the second check rejects a
            // position that has no virtual screen name.
            MVScreenPosition lastMVPosition = MVScreenPosition.Invalid;

            // Check if multiview caller is still top
            if (IsLaunchByCurrentTopApp(param.CallerID, out lastMVPosition) == false)
            {
                return false;
            }
            else if (lastMVPosition == MVScreenPosition.Invalid || Singleton<ScreenManager>.GetInstance().GetVSName(lastMVPosition) == EnumVSName.Invalid)
            {
                MVLogger.Error(MVLogger.MVScenario.SD, "This app was not launched by current top app.");
                return false;
            }

            // The window goes to the caller's virtual screen with the window's own PID and app ID.
            commonController.AllocWindowToVirtualScreen(
                Singleton<ScreenManager>.GetInstance().GetVSName(lastMVPosition),
                param.ResID, param.PID, param.AppID);
            return true;
        }

        private bool CheckIfAlreadyExistOnZone(VSShowDelayParam param)
        {
            MVLogger.Error(MVLogger.MVScenario.SD, "CheckIfAlreadyExistOnZone");

            // The first check is whether the app is top on any zone. The second check covers
            // windows that were recorded in a zone's initial list but are not yet top.
            MVScreenPosition position = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(param.AppID);
            if (position != MVScreenPosition.Invalid)
            {
                MVLogger.Error(MVLogger.MVScenario.SD, "This app already exists on [" + position + "]");
                return true;
            }

            // VS1 through VS9 are scanned in enum order, and zones with a null or empty initial
            // list are skipped.
            for (EnumVSName vsName = EnumVSName.VS1; vsName <= EnumVSName.VS9; ++vsName)
            {
                List<VirtualScreenContext.VSContextAppInfo> initialAppList = Singleton<VirtualScreenContext>.GetInstance().GetInitialResIDList(vsName);
                if (initialAppList == null || initialAppList.Count == 0)
                {
                    MVLogger.Error(MVLogger.MVScenario.SD, "[" + vsName + "] list is null or empty");
                    continue;
                }

                // Find if the same resId is there.
                VirtualScreenContext.VSContextAppInfo initialAppInfo = initialAppList.Find(item => item.ResID.Equals(param.ResID));
                // Both resource ID and app ID must match, and the zone must map to a valid
                // position. For example, if VS3's list holds resID 7 for app A, a show-delay of A
                // with resID 7 returns true, while app B with resID 7 continues the scan.
                if (initialAppInfo != null && string.IsNullOrEmpty(initialAppInfo.AppID) == false)
                {
                    MVScreenPosition zone = Singleton<ScreenManager>.GetInstance().GetZonePosition(vsName);
                    // If there is resId on the suspend list and its appid must be equal for the input appid.
                    // Else, go to next.
                    if (zone != MVScreenPosition.Invalid && initialAppInfo.AppID.Equals(param.AppID))
                    {
                        MVLogger.Error(MVLogger.MVScenario.SD, param.AppID + " exists on " + vsName);
                        return true;
                    }
                }
            }

            MVLogger.Error(MVLogger.MVScenario.SD, "This app does not exist.");
            return false;
        }

        private bool CheckIfWaitingScreen(VSShowDelayParam param)
        {
            // A window with PID 0 and system type counts as a waiting screen. It is sent to
            // EdenAndFullOSD with PID -1 and no app ID, and the extradata is only logged.
            MVLogger.Error(MVLogger.MVScenario.SD, "CheckIfWaitingScreen resId:[" + param.ResID + "] extraData:[" + param.ExtraData + "]");

            // In this patch, waiting screen should be checked after check IfAlreadyExistOnZone.
            // However, CheckIfAlreadyExist only list extra data. So that we need to check waiting-screen state line.
            if (param.PID == 0 && param.AppType == AppType.system)
            {
                MVLogger.Error(MVLogger.MVScenario.SD, "This is waiting-screen of " + param.ExtraData);
                commonController.AllocWindowToVirtualScreen(EnumVSName.EdenAndFullOSD, param.ResID, -1);
                return true;
            }

            return false;
        }

        private bool CheckLaunchedByMultiview(VSShowDelayParam param)
        {
            MVLogger.Error(MVLogger.MVScenario.SD, "CheckLaunchedByMultiview");
            // With no outstanding requests, nothing can match, so the lookup is skipped.
            if (allocRequestInfoList.Count <= 0)
            {
                MVLogger.Error(MVLogger.MVScenario.SD, "AllocRequestInfo is empty");
                return false;
            }

            // Only the first record with the same app ID is used; OnAllocRequest keeps at most one
            // per ID.
            VSAllocRequestInfo info = allocRequestInfoList.Find(otherInfo => otherInfo.AppID.Equals(param.AppID));
            if (info == null)
            {
                MVLogger.Error(MVLogger.MVScenario.SD, param.AppID + " is not launched by Multiview or Bixby");
                return false;
            }

            MVLogger.Error(MVLogger.MVScenario.SD, "VSAllocRequestInfo VSName:[" + info.VSName + "] AppID:[" + info.AppID + "] AppType:[" + param.AppType + "]");             
            MVLogger.Error(MVLogger.MVScenario.SD, param.AppID + " is launched by Multiview or Bixby");
            // The last argument tells the controller whether the placement should switch to
            // control mode; see IsChangedToControlModeCase.
            commonController.AllocWindowToVirtualScreen(info.VSName, param.ResID, param.PID, param.AppID, false, IsChangedToControlModeCase(info.VSName, param.AppID));
            Singleton<ScreenManager>.GetInstance().SetZoneContentType(info.VSName, param.AppID);

            // Records for system-type apps stay in the list, so a later show-delay of the same app
            // is routed again, until OnAllocAppDone or OnCancelAllocRequest removes the record.
            // Records for other types are used once.
            if (param.AppType != AppType.system)
            {
                // Android apps needs pair_app of AllocAppRequest, so removes AppShowEvent handling.
                // With smart input panel, InputType should be set when it is displayed.
                // After this jira is applied, Native apps use OnAllocRequest. However Tizen launched apps do not use onAllocRequest except AndroidAPP.
                allocRequestInfoList.Remove(info);
            }
            return true;
        }

        private bool CheckMultiLaunch(VSShowDelayParam param)
        {
            MVLogger.Error(MVLogger.MVScenario.SD, "CheckMultiLaunch");
            // The multi-launch map is keyed by virtual screen; VS1 to VS9 are searched in order,
            // and the first matching entry decides the zone.
            Dictionary<EnumVSName, VirtualScreenContext.MultiLaunchAppInfo> dic = Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchList();
            for (EnumVSName vsname = EnumVSName.VS1; vsname <= EnumVSName.VS9; ++vsname)
            {
                VirtualScreenContext.MultiLaunchAppInfo vsInfo;
                if (dic.TryGetValue(vsname, out vsInfo) == false)
                {
                    MVLogger.Error(MVLogger.MVScenario.SD, "There is no info on " + vsname);
                    continue;
                }

                string multiAppID = vsInfo.GetAppID();
                MVLogger.Error(MVLogger.MVScenario.SD, "[" + param.AppID + "] / [" + multiAppID + "]");
                AppInformation metaData = Singleton<AppInformationDataManager>.GetInstance().GetAppInformation(multiAppID);
                MVLogger.Error(MVLogger.MVScenario.SD, "AppInfo NativeId:[" + metaData.NativeId + "] WebAppId:[" + metaData.WebAppId + "]");
                // An entry matches on its own app ID or on the native or web app ID from its app
                // information. Either form of the ID that the window reports will match.
                if (param.AppID == multiAppID || param.AppID == metaData.NativeId || param.AppID == metaData.WebAppId)
                {
                    MVLogger.Error(MVLogger.MVScenario.SD, param.AppID + " include in MultiLaunchList");

                    // ShowDelay multi launch case
                    if (param.AppType == AppType.system)
                    {
                        // System-type windows pass an extra true flag to the allocation; other
                        // types use the default.
                        commonController.AllocWindowToVirtualScreen(vsname, param.ResID, param.PID, param.AppID, true);
                    }
                    else
                    {
                        commonController.AllocWindowToVirtualScreen(vsname, param.ResID, param.PID, param.AppID);
                    }

                    // Non-system apps remove their multi-launch entry once placed. System apps
                    // keep theirs, so further windows of that app still match the same zone.
                    switch (param.AppType)
                    {
                        case AppType.system:
                            {
                                // If multi launch case, do not clear vsContext for android app.
                                MVLogger.Error(MVLogger.MVScenario.SD, "Do not clear vscontext");
                            }
                            break;
                        default:
                            {
                                // If controlmode setZone will be done.
                                // if viewmode vscontext is cleared after postscreen.
                                MVLogger.Error(MVLogger.MVScenario.SD, "clear vscontext");
                                Singleton<VirtualScreenContext>.GetInstance().RemoveMultiLaunchList(vsname);
                            }
                            break;
                    }
                    // After a multi-launch placement, control mode is left when the focus is on
                    // MainScreen.
                    if(Singleton<StateMachineControl>.GetInstance().GetCurMVState().IsControlMode()
                        && Singleton<FocusControl>.GetInstance().GetCurrentFocus() == MVScreenPosition.MainScreen)
                    {
                        Singleton<StateChangeFacade>.GetInstance().ChangeControlModeOffByChangingViewing();
                    }
                    return true;
                }
            }

            MVLogger.Error(MVLogger.MVScenario.SD, param.AppID + " does not include in MultiLaunchList");
            return false;
        }

        /// <summary>
        /// Processes the case that meta has multiview_supported false.
        /// - Logo-video app, Digital-butler-app.
        /// </summary>
        private bool CheckMultiViewNotSupportedApp(VSShowDelayParam param)
        {
            // This is special app. It has multiview_supported false in meta but need to launch on MultiView.
            if (param.AppID.Equals("com.quavilor.tv.digitalbutler-app"))
            {
                // This one app ID skips the metadata check entirely and continues down the chain.
                MVLogger.Error(MVLogger.MVScenario.SD, "This is " + param.AppID + ". Ignore to check meta.");
                return false;
            }

            // The context decides support from the app ID and metadata. If it says the app is
            // supported, the chain continues; otherwise the method always returns true, either as
            // a waiting screen or after requesting exit.
            if (Singleton<VirtualScreenContext>.GetInstance().IsMultiScreenMetaSupport(param.AppID, param.Meta))
            {
                return false;
            }

            MVLogger.Error(MVLogger.MVScenario.SD, param.AppID + " does not supported multiview");            
            if (CheckIfWaitingScreen(param))
            {
                return true;
            }

            ExitMultiView(param);
            return true;
        }

        private string GetAppIDParsingShowDelayParam(ClientData newclientdata)
        {
            // The app ID is first resolved from the window's PID. For a system-type window whose
            // PID gives no ID, the extradata is used instead. Finally, the android launcher ID
            // with android type is swapped for androidAppID.
            MVLogger.Error(MVLogger.MVScenario.SD, "GetAppIDParsingShowDelayParam");
            // system type app launched by system-server via aul_open_app or launch_app. So appid can be got by pid.
            string appId = CommonExtension.GetAppIDByPID(newclientdata.processID);
            // This is a special case on mobile.
            // System-server launches OSP app only with "move_to_front" bundle even if the app has not been launched. At this moment system-server's appId will be bind to AppShowEventArgs.
            // In this case, appType will be 2. If this app requests option to org.tizen.tv-viewer, appId will be different.
            // So that replace actual appId with extraData.
            if (string.IsNullOrEmpty(appId) && newclientdata.appType == AppType.system)
            {
                // Example: PID resolves to an empty string and the type is system, so the
                // extradata value becomes the app ID.
                MVLogger.Error(MVLogger.MVScenario.SD, "This is system type app launch by [" + newclientdata.extradata + "]");
                appId = newclientdata.extradata;
            }

            // When appType is android, app launch with toast show.
            // After key input, android launcher will be shown.
            // So that it needs to change appID from android-launcher to actual android appID.
            if (appId.Equals("com.quavilor.tv.android-launcher") && newclientdata.appType == AppType.android)
            {
                // The swap happens only when both the launcher ID and android type match;
                // otherwise the ID from the PID or extradata is kept.
                MVLogger.Error(MVLogger.MVScenario.SD, "This is android type app. Use android appID:[" + newclientdata.androidAppID + "]");
                appId = newclientdata.androidAppID;
            }

            return appId;
        }

        private bool HasFocusOrSoundFollowExtraData(string extraData)
        {
            MVLogger.Error(MVLogger.MVScenario.SD, "HasFocusOrSoundFollowExtraData extraData:[" + extraData + "]");
            // Only the exact strings soundfollow and followfocus count; any other extradata
            // returns false.
            if (extraData.Equals(EXTARDATA_SOUND_FOLLOW) || extraData.Equals(EXTARDATA_FOLLOW_FOCUS))
            {
                return true;
            }

            return false;
        }

        private bool IsLaunchByCurrentTopApp(string callerId, out MVScreenPosition pos)
        {
            MVLogger.Error(MVLogger.MVScenario.SD, "IsLaunchByCurrentTopApp lastCallerAppId:[" + callerId + "]");
            MVState curMVMode = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
            // Positions are walked from MainScreen while their integer value stays at or below the
            // integer value of the current state's screen type. The first zone whose top app
            // equals the caller wins.
            for (MVScreenPosition position = MVScreenPosition.MainScreen; (int)position <= (int)curMVMode.GetScreenType(); position++)
            {
                if (Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(position)?.CurTopApp.AppID == callerId)
                {
                    MVLogger.Error(MVLogger.MVScenario.SD, "Position:[" + position + "]");
                    pos = position;
                    return true;
                }
            }
            pos = MVScreenPosition.Invalid;
            return false;
        }

        private bool IsChangedToControlModeCase(EnumVSName vSName, string appID)
        {
            MVLogger.Info(MVLogger.MVScenario.SD, "IsChangedToControlModeCase vsName:[" + vSName + "] appID:[" + appID + "]");
            // Returns false when the virtual screen has no zone position; otherwise all four
            // listed conditions must hold at the same time.
            MVScreenPosition position = Singleton<ScreenManager>.GetInstance().GetZonePosition(vSName);
            if (position == MVScreenPosition.Invalid)
            {
                MVLogger.Error(MVLogger.MVScenario.SD, "MVScreenPosition is invalid.");
                return false;
            }

            // Do change to control mode when
            // 1. It was contents selected zone.
            // 2. It was current focused zone.
            // 3. New request is not OSD type app.
            // 4. Current zone type is app.
            if (Singleton<VirtualScreenContext>.GetInstance().IsContentSelectedZone == position
                && Singleton<VirtualScreenContext>.GetInstance().IsContentSelectedZone == Singleton<FocusControl>.GetInstance().GetCurrentFocus()
                && Singleton<VirtualScreenContext>.GetInstance().GetGraphicAppList().Contains(appID) == false
                && Singleton<ScreenManager>.GetInstance().GetContentType(position) == Screen.ScreenContentType.App)
            {
                // A true result is passed to the allocation call in CheckLaunchedByMultiview, so
                // only an app window replacing content in the selected, focused app zone switches
                // modes.
                FSLogger.Info("This is the case that need to switch to control mode.");
                return true;
            }

            return false;
        }

        private void RemoveAllocRequestInfo(string appId)
        {
            // Removes the first record with this app ID and logs when none exists. Allocator
            // events for apps without a record are therefore harmless.
            VSAllocRequestInfo info = allocRequestInfoList.Find(otherInfo => otherInfo.AppID.Equals(appId));
            if (info == null)
            {
                MVLogger.Error(MVLogger.MVScenario.SD, "Fail to find request info");
                return;
            }

            MVLogger.Error(MVLogger.MVScenario.SD, "Remove AllocRequestInfo VSName:[" + info.VSName + "] AppID:[" + info.AppID + "]");
            allocRequestInfoList.Remove(info);
        }

        private void ExitMultiView(VSShowDelayParam param)
        {
            // The app is recorded in the context before the exit request, so the app that caused
            // the exit is already known when exit handling reads it.
            Singleton<VirtualScreenContext>.GetInstance().LastNotSupportAppInfo = new VirtualScreenContext.VSContextAppInfo(param.AppID, param.ResID, param.Depth, param.PID);
            Singleton<Exiter>.GetInstance().RequestExit(MultiViewOffReason.NOT_SUPPORTED_APP);
        }

        /// <summary>
        ///   Check specific app and business logic.
        /// </summary>
        private bool CheckSpecificApp(VSShowDelayParam param)
        {
            MVLogger.Error(MVLogger.MVScenario.SD, "CheckSpecificApp");
            // A case that returns true ends the chain for that app. The two depth-checked IDs fall
            // through to the remaining checks unless their depth is 24.
            switch (param.AppID)
            {
                case "com.quavilor.tv.multiscreen":// Fake multiview app
                        // Fake multiview app must be alloc directly because it no window.
                        commonController.ShowWindowDirectly(param.ResID);
                        return true;

                case "org.tizen.sso":
                case "com.quavilor.tv.CSAccount":
                case "com.quavilor.tv.android-launcher":
                case "com.quavilor.tizen.autofill-app":
                    ExitMultiView(param);
                    return true;

                case "org.tizen.pvrrecorder":
                    CheckPVRRecoderApp(param);
                    return true;

                case "com.quavilor.tv.searchall":
                case "org.tizen.hbbtv":
                    if (param.Depth == 24)
                    {
                        ExitMultiView(param);
                        return true;
                    }
                    break;

                case "com.quavilor.tv.sboard-app":
                case "ise-default-tv":
                    // In control mode, the input panel goes to the virtual screen of the focused
                    // zone with the extra flag set; otherwise it goes to EdenAndFullOSD.
                    if (Singleton<StateMachineControl>.GetInstance().GetCurMVState().IsControlMode())
                    {
                        // When the app launches input panel in the control mode, alloc it to the focused zone.
                        commonController.AllocWindowToVirtualScreen(Singleton<ScreenManager>.GetInstance().GetVSName(Singleton<FocusControl>.GetInstance().GetCurrentFocus()),
                            param.ResID, param.PID, param.AppID, true);
                    }
                    else
                    {
                        commonController.AllocWindowToVirtualScreen(EnumVSName.EdenAndFullOSD, param.ResID, param.PID, param.AppID);
                    }
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Check focus or soundfollow appid in extra data and processes it.
        /// </summary>
        private bool CheckFocusOrSoundFollowApp(VSShowDelayParam param)
        {
            MVLogger.Error(MVLogger.MVScenario.SD, "CheckFocusAndSoundFollowApp");
            // Only tagged windows are handled here; untagged windows continue to the ignore check.
            if (HasFocusOrSoundFollowExtraData(param.ExtraData) == false)
            {
                return false;
            }

            MVLogger.Error(MVLogger.MVScenario.SD, "This app is focus/sound follow app");
            // Uses the next state if one is pending, otherwise the current one. Apps that are not
            // tv-viewer sub-apps follow the focused zone when that state is control mode.
            if (MVConfig.TvViewerSubAppList.Contains(param.AppID) == false && GetNextMVState().IsControlMode())
            {
                commonController.AllocWindowToVirtualScreen(Singleton<ScreenManager>.GetInstance().GetVSName(Singleton<FocusControl>.GetInstance().GetCurrentFocus()),
                    param.ResID, param.PID, param.AppID, true, true);
            }
            else
            {
                // TV-Viewer want to be allocated by given screen position.
                // In that time "volume" appid pass as extradata. So that we should change record to tv-viewer's record.
                string correctAppID = param.AppID.Equals(CommonConfig.VolumeAppID) ? "org.tizen.tv-viewer" : param.AppID;
                // Otherwise the window joins the zone where the (possibly remapped) app is top.
                // The allocation itself still uses the window's own app ID, and both optional
                // flags are true.
                commonController.AllocWindowToVirtualScreen(Singleton<ScreenManager>.GetInstance().GetVSName(Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(correctAppID)),
                    param.ResID, param.PID, param.AppID, true, true);
            }
            return true;
        }

        private bool CheckIgnoreApp(VSShowDelayParam param)
        {
            // The ignore decision belongs entirely to VirtualScreenContext; nothing is allocated
            // for ignored apps.
            if (Singleton<VirtualScreenContext>.GetInstance().IsIgnored(param.AppID))
            {
                MVLogger.Error(MVLogger.MVScenario.SD, param.AppID + " need to ignore.");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check if the app is 32bit partialUI case.
        /// </summary>
        /// <return>If is 32bit partialUI case return true. Else return false.</return>
        private bool CheckFullOSDApp(int depth, int resID, int pID, string appID)
        {
            // Only a depth of exactly 32 is placed, always on EdenAndFullOSD. This overload runs
            // only on the unresolved-app-ID path in ParsingShowDelayParam.
            if (depth == 32)
            {
                MVLogger.Error(MVLogger.MVScenario.SD, "This app is 32bit partial app. Alloc this window to FullOSD.");
                commonController.AllocWindowToVirtualScreen(EnumVSName.EdenAndFullOSD, resID, pID, appID);
                return true;
            }

            return false;
        }

        private bool CheckFullOSDApp(VSShowDelayParam param)
        {
            // Depth 24 and android-type windows pass through. Every other window is handled here,
            // so this method returns true for it.
            if (param.Depth == 24)
            {
                return false;
            }

            // Android app's depth is 24. If depth is 32, it might be Galaxy S club app.
            // In this patch, android app does not support delay source case.
            // So that if the app is android type, skip to check.
            if (param.AppType == AppType.android)
            {
                MVLogger.Error(MVLogger.MVScenario.SD, "This app is android app. Skip to check full osd app");
                return false;
            }

            // Apps on the configured not-supported partial list end multiview instead of being
            // placed.
            if (MVConfig.NotSupportedPartialAppList.Contains(param.AppID))
            {
                ExitMultiView(param);
                return true;
            }

            // If the OSD app's parent is current top app or isn't executed by user action, alloc it to where the caller app is.
            EnumVSName vsName;
            // The lookup uses the window's own app ID: if that app is already top on a zone, the
            // window joins that zone's virtual screen.
            if (CheckIfOSDLaunchedByCurrentTopApp(param.AppID, out vsName))
            {
                MVLogger.Error(MVLogger.MVScenario.SD, "This app is 32bit partial app launched by current top app. Alloc this window to " + vsName + ".");
                commonController.AllocWindowToVirtualScreen(vsName, param.ResID, param.PID, param.AppID);
                return true;
            }

            MVLogger.Error(MVLogger.MVScenario.SD, "This app is 32bit partial app. Alloc this window to FullOSD.");
            // Otherwise the partial window goes to the shared EdenAndFullOSD screen.
            commonController.AllocWindowToVirtualScreen(EnumVSName.EdenAndFullOSD, param.ResID, param.PID, param.AppID);
            return true;
        }

        private bool CheckIfOSDLaunchedByCurrentTopApp(string appId, out EnumVSName vsName)
        {
            MVScreenPosition position = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(appId);
            if (position != MVScreenPosition.Invalid)
            {
                vsName = Singleton<ScreenManager>.GetInstance().GetVSName(position);
                return true;
            }
            vsName = EnumVSName.Invalid;
            return false;
        }

        private bool CheckUSBCamApp(VSShowDelayParam param)
        {
            MVLogger.Error(MVLogger.MVScenario.SD, "CheckUSBCamApp AppID:[" + param.AppID + "]");

            // Only this one app ID is handled; all others return false and continue the chain.
            if ("com.quavilor.tv.UsbCameraApp".Equals(param.AppID) == false)
            {
                return false;
            }

            // During a state change whose request reason is on the configured multi-launch reason
            // list, the window is left to later handling.
            if (Singleton<StateMachineControl>.GetInstance().IsChangingStatus() && MVConfig.NeedToProcessMultiLaunchReasonList.Contains(
                    Singleton<StateMachineControl>.GetInstance().GetRequestInfo().Reason))
            {
                MVLogger.Error(MVLogger.MVScenario.SD, "Skip Relaunch case");
                return false;
            }

            return AssignWindowToProperScreenPositionByShowDelayLaunchType(ShowDelayLaunchType.Usbcam, param);
        }

        private bool CheckCasting(VSShowDelayParam param)
        {
            MVLogger.Error(MVLogger.MVScenario.SD, "CheckCasting");
            // isLaunchCase is set only when the window matches the stored casting app info; the
            // extradata path always leaves it false.
            bool isCasting = IsCasting(param, out bool isLaunchCase);
            if(isCasting == false)
            {
                return false;
            }

            // System letter-boxing app.
            // Do not control this app's window position. System letter-boxing app will be allocated as same option.
            // Because it only positioned at SCREEN1 and CSFS controls this user interface automatically.
            if (param.AppType == AppType.system)
            {
                // System-type casting windows are claimed without any allocation, so their
                // position is left as it is.
                return true;
            }
            // Not Mobile.
            // If new casting app after mobile case. We need to change screen content type mobile to app.
            // Else if it is launch of mobile, we should not change content type.
            // Else if it is launch of casting app after first casting app launch case, we should not change content type.
            else
            {
                bool isCollocatedApp;
                List<VirtualScreenContext.VSContextAppInfo> vsContextList = Singleton<VirtualScreenContext>.GetInstance().GetInitialResIDList(EnumVSName.VS1);
                if (isLaunchCase)
                {
                    // In the launch case, a window whose resource ID is already in VS1's initial
                    // list is treated as placed and is not reassigned.
                    isCollocatedApp = (vsContextList != null) && (vsContextList.Find(item => item.ResID == param.ResID) != null);
                }
                else
                {
                    isCollocatedApp = false;
                }

                if (isCollocatedApp)
                {
                    MVLogger.Error(MVLogger.MVScenario.SD, param.AppID + " is already assigned to " + EnumVSName.VS1);
                    return true;
                }
            }

            return AssignWindowToProperScreenPositionByShowDelayLaunchType(ShowDelayLaunchType.Casting, param);
        }

        private bool CheckMirroringApp(VSShowDelayParam param)
        {
            MVLogger.Error(MVLogger.MVScenario.SD, "CheckMirroringApp AppID:[" + param.AppID + "]");

            if (MVConfig.MobileAppList.Contains(param.AppID) == false)
            {
                return false;
            }

            return AssignWindowToProperScreenPositionByShowDelayLaunchType(ShowDelayLaunchType.Mobile, param);
        }

        /// <summary>
        /// Processes pvr recorder.
        /// - pvr recorder's caller is TV-Viewer, it should be assigned to current focus.
        /// </summary>
        private void CheckPVRRecoderApp(VSShowDelayParam param)
        {
            // With a caller, the recorder follows that caller's zone, or goes to EdenAndFullOSD in
            // control mode. Without a caller, it follows the tv-viewer zone.
            if (string.IsNullOrEmpty(param.CallerID) == false)
            {
                CheckPVRRecoderAppCallerExistCase(param);
            }
            else
            {
                CheckPVRRecoderAppCallerNotExistCase(param);
            }
        }

        private void CheckPVRRecoderAppCallerExistCase(VSShowDelayParam param)
        {
            MVState mvState = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
            if (mvState.IsControlMode())
            {
                commonController.AllocWindowToVirtualScreen(EnumVSName.EdenAndFullOSD, param.ResID, param.PID, param.AppID, true);
            }
            else
            {
                // If the caller is not top anywhere, only an error is logged and the window is not
                // allocated, although CheckSpecificApp still reports it as handled.
                EnumVSName vsName = Singleton<ScreenManager>.GetInstance().GetVSName(Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(param.CallerID));
                if (vsName == EnumVSName.Invalid)
                {
                    FSLogger.Error("Could not find " + param.CallerID + " zone position.");
                }
                else
                    commonController.AllocWindowToVirtualScreen(vsName, param.ResID, param.PID, param.AppID, true);
            }
        }

        private void CheckPVRRecoderAppCallerNotExistCase(VSShowDelayParam param)
        {
            FSLogger.Error("CallerID is empty.");
            // The tv-viewer's current top zone is tried first; the initial lists are searched only
            // when that gives no virtual screen name.
            EnumVSName vsName = Singleton<ScreenManager>.GetInstance().GetVSName(Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition("org.tizen.tv-viewer"));
            if (vsName != EnumVSName.Invalid)
            {
                commonController.AllocWindowToVirtualScreen(vsName, param.ResID, param.PID, param.AppID, true);
                return;
            }

            FSLogger.Error("Could not find TV-Viewer zone position.");
            bool isFoundAllocVS = false;
            // VS1 to VS9 are searched in order, and the first list holding a tv-viewer entry gets
            // the window. If no list has one, nothing is allocated.
            for (vsName = EnumVSName.VS1; vsName <= EnumVSName.VS9; vsName++)
            {
                foreach (VirtualScreenContext.VSContextAppInfo tmpInfo in Singleton<VirtualScreenContext>.GetInstance().GetInitialResIDList(vsName).OrEmptyIfNull())
                {
                    if (tmpInfo.AppID.Equals("org.tizen.tv-viewer"))
                    {
                        FSLogger.Error(string.Format("Find TV-Viewer zone position in InitialAllocAppList. VSName:[{0}]", vsName));
                        commonController.AllocWindowToVirtualScreen(vsName, param.ResID, param.PID, param.AppID, true);
                        isFoundAllocVS = true;
                        break;
                    }
                }

                if (isFoundAllocVS)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Positions come from the viewing-mode state, so a pending or control-mode state is mapped
        /// to the layout actually shown. The out position stays Invalid unless a match is found.
        /// </summary>
        private bool CheckIfExistScreenOfShowDelayLaunchType(ShowDelayLaunchType type, string appID, out MVScreenPosition position)
        {
            FSLogger.Error("CheckIfExistScreenOfShowDelayLaunchType type:[" + type.ToString() + "]");
            position = MVScreenPosition.Invalid;
            MVState curMvState = GetCurMVStateOfViewingMode();
            for (MVScreenPosition tmpPosition = MVScreenPosition.MainScreen; (int)tmpPosition <= (int)curMvState.GetScreenType(); ++tmpPosition)
            {
                // The table maps the launch type to the content type to look for; a type missing
                // from the table matches nothing.
                if(showDelayLaunchTypeTable.TryGetValue(type, out Screen.ScreenContentType screenContentType) == false)
                {
                    continue;
                }

                // Normal case
                if(Singleton<ScreenManager>.GetInstance().GetContentType(tmpPosition) == screenContentType)
                {
                    switch(screenContentType)
                    {
                        case Screen.ScreenContentType.Mobile:
                        case Screen.ScreenContentType.UsbCam:
                            {
                                position = tmpPosition;
                                // Mobile and USB camera return at the first zone with their
                                // content type. AddDeviceScreen is set to that zone if it is
                                // occupied, or to Invalid if it is empty.
                                Singleton<VirtualScreenContext>.GetInstance().AddDeviceScreen = Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(tmpPosition) ? MVScreenPosition.Invalid : tmpPosition;
                                return true;
                            }
                    }
                }
                // Locked app case
                else
                {
                    // Casting maps to App, which has no case in the switch above, so casting finds
                    // only locked zones here. A later locked match overwrites an earlier one, so
                    // the last one wins.
                    if(CheckIfExistLockedScreen(tmpPosition, screenContentType, appID))
                    {
                        position = tmpPosition;
                    }
                }
            }

            return position != MVScreenPosition.Invalid;
        }

        /// <summary>
        /// If there is a locked screen that has same appID, move to that position.
        /// </summary>
        /// <param name="pos">position</param>
        /// <param name="value">screenContentType to find</param>
        /// <returns>If find desired position return true, else return false.</returns>
        private bool CheckIfExistLockedScreen(MVScreenPosition pos, Screen.ScreenContentType value, string appID)
        {
            FSLogger.Error("CheckIfExistLockedScreen");
            // Only a search for App content on a zone whose type is LockedApp can match, so Mobile
            // and USB camera searches always get false.
            if(value != Screen.ScreenContentType.App || Singleton<ScreenManager>.GetInstance().GetContentType(pos) != Screen.ScreenContentType.LockedApp)
            {
                return false;
            }

            AppInformation metaData;
            // The window's app ID must equal the locked app's web app ID or native ID.
            if(Singleton<ScreenListManager>.GetInstance().GetLockedAppInformation(pos, out metaData)
                && (appID.Equals(metaData.WebAppId) || appID.Equals(metaData.NativeId)))
            {
                FSLogger.Error("This app is locked on " + pos + ". Assign to " + pos + ".");
                return true;
            }

            return false;
        }

        private bool CheckIfExistMaximumVideoApp(MVState curState, out MVScreenPosition lastPositionOfVideoApp)
        {
            // Counts zones holding video. A zone counts when it is occupied by a top app that is
            // not on the graphic list, or when it is empty but locked.
            int numOfVideoApp = 0;
            lastPositionOfVideoApp = MVScreenPosition.Invalid;

            // Check MV4K supported position.
            int maxNumOfVSZone = 4;
            // At most four zones can hold video; portrait and ultra-wide layouts allow three.
            if (curState.GetDeviceRotationType() == DeviceRotationType.Portrait)
            {
                maxNumOfVSZone = 3;
            }
            else if (curState.IsUltraWideMode())
            {
                maxNumOfVSZone = 3;
            }

            for (MVScreenPosition tmpPosition = MVScreenPosition.MainScreen; (int)tmpPosition <= curState.GetScreenCount(); ++tmpPosition)
            {
                bool isScreenEmpty = Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(tmpPosition);
                // An occupied zone whose top app is on the graphic app list is not counted.
                if (isScreenEmpty == false
                    && Singleton<VirtualScreenContext>.GetInstance().GetGraphicAppList().Contains(Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(tmpPosition).CurTopApp.AppID) == false)
                {
                    ++numOfVideoApp;
                    lastPositionOfVideoApp = tmpPosition;
                }
                else if(isScreenEmpty && Singleton<ScreenManager>.GetInstance().GetContentType(tmpPosition) == Screen.ScreenContentType.LockedApp)
                {
                    ++numOfVideoApp; 
                    lastPositionOfVideoApp = tmpPosition;
                }
            }

            // True only when the count equals the limit exactly. For example, in landscape with
            // four video zones it returns true, and the out value is the last counted position in
            // scan order.
            if (numOfVideoApp == maxNumOfVSZone)
            {
                FSLogger.Error("Last position of video app:[" + lastPositionOfVideoApp + "]");
                return true;
            }
            return false;
        }

        private MVScreenPosition CheckIfExistMobileGuideScreen(MVState curState, out bool isEmpty)
        {
            isEmpty = false;
            for (MVScreenPosition pos = MVScreenPosition.MainScreen; (int)pos <= curState.GetScreenCount(); pos++)
            {
                // Returns the first Mobile zone in scan order and reports whether that zone is
                // empty, or returns Invalid with isEmpty false.
                if (Singleton<ScreenManager>.GetInstance().GetContentType(pos) == Screen.ScreenContentType.Mobile)
                {
                    isEmpty = Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(pos);
                    return pos;
                }
            }
            return MVScreenPosition.Invalid;
        }

        private MVScreenPosition CheckIfExistSpecificScreenContentType(MVScreenPosition screen, Screen.ScreenContentType type)
        {
            // The first pass returns the first zone of the requested type. The second pass returns
            // the first empty zone that is neither USB camera nor Mobile. With neither, the result
            // is the position just after screen.
            for (MVScreenPosition iScreen = MVScreenPosition.MainScreen; iScreen <= screen; iScreen++)
            {
                if (Singleton<ScreenManager>.GetInstance().GetContentType(iScreen) == type)
                {
                    return iScreen;
                }
            }
            for (MVScreenPosition iScreen = MVScreenPosition.MainScreen; iScreen <= screen; iScreen++)
            {
                if (Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(iScreen) && Singleton<ScreenManager>.GetInstance().GetContentType(iScreen) != Screen.ScreenContentType.UsbCam
                    && Singleton<ScreenManager>.GetInstance().GetContentType(iScreen) != Screen.ScreenContentType.Mobile)
                {
                    return iScreen;
                }
            }
            return screen+1;
        }

        /// <summary>
        /// Launch kinds for the shared placement path; each is mapped to a zone content type
        /// through the table below.
        /// </summary>
        private enum ShowDelayLaunchType
        {
            Invalid,
            Mobile,
            Usbcam,
            Casting,
        }

        /// <summary>
        /// Casting maps to App content, which is why casting searches find only locked App zones
        /// and why AssignWindow sets App as the zone type.
        /// </summary>
        private static Dictionary<ShowDelayLaunchType, Screen.ScreenContentType> showDelayLaunchTypeTable = new Dictionary<ShowDelayLaunchType, Screen.ScreenContentType>()
        {
            { ShowDelayLaunchType.Invalid, Screen.ScreenContentType.Invalid},
            { ShowDelayLaunchType.Mobile, Screen.ScreenContentType.Mobile },
            { ShowDelayLaunchType.Usbcam, Screen.ScreenContentType.UsbCam},
            { ShowDelayLaunchType.Casting, Screen.ScreenContentType.App}
        };

        /// <summary>
        /// It changes proper screen position.
        /// Existing order
        ///   Existed -> Maximum -> Empty
        /// </summary>
        private bool AssignWindowToProperScreenPositionByShowDelayLaunchType(ShowDelayLaunchType type, VSShowDelayParam param)
        {
            // Get target position
            EnumVSName targetVSName = EnumVSName.Invalid;
            // Placement runs in a fixed order: pick the target, set the zone's content type,
            // allocate the window, move lock popups away, then change state. It returns false only
            // when no target virtual screen can be found.
            MVState nextMVState = null;
            GetTargetPositionForShowDelayLaunchCase(type, param, out nextMVState, out targetVSName);
            if (targetVSName == EnumVSName.Invalid)
            {
                FSLogger.Error("Fail to get target position");
                return false;
            }

            // Check existing position and move app
            if (showDelayLaunchTypeTable[type] == Screen.ScreenContentType.Mobile)
            {
                // Mobile zones get the Mobile detail type through a separate call; the other types
                // set the mapped content type directly.
                Singleton<ScreenManager>.GetInstance().SetMobileScreenContentType(targetVSName, Screen.MobileDetailType.Mobile);
            }
            else
            {
                Singleton<ScreenManager>.GetInstance().SetZoneContentType(targetVSName, showDelayLaunchTypeTable[type]);
            }
            commonController.AllocWindowToVirtualScreen(targetVSName, param.ResID, param.PID, param.AppID);
            MoveLockPopupToDefaultZoneIfExist();

            // Request change, if Mobile it does not require change state.
            if(nextMVState == null)
            {
                // When no layout change is pending, control mode is left after the placement.
                if (Singleton<StateMachineControl>.GetInstance().GetCurMVState().IsControlMode())
                {
                    Singleton<StateChangeFacade>.GetInstance().ChangeControlModeOffByChangingViewing();
                }
            }
            else
            {
                RequestChangeAddScreen(type, nextMVState, targetVSName);
            }
            return true;
        }

        /// <summary>
        /// Casting and USB camera request a real add-screen change to the new state. Mobile only
        /// records the target zone in AddMobileScreen.
        /// </summary>
        private void RequestChangeAddScreen(ShowDelayLaunchType type, MVState nextMVState, EnumVSName targetVSName)
        {
            switch(type)
            {
                // USBCam, Casting cases are relaunch actually.
                case ShowDelayLaunchType.Casting:
                case ShowDelayLaunchType.Usbcam:
                    Singleton<StateChangeFacade>.GetInstance().ChangeAddScreen(nextMVState, targetVSName, false);
                    break;
                case ShowDelayLaunchType.Mobile:
                    Singleton<VirtualScreenContext>.GetInstance().AddMobileScreen = Singleton<ScreenManager>.GetInstance().GetZonePosition(targetVSName);
                    break;
            }
        }

        /// <summary>
        /// Prefers the first empty zone that is neither Mobile nor LockedApp. It falls back to the
        /// first empty zone of any type, and returns Invalid when none is empty.
        /// </summary>
        private MVScreenPosition GetFirstEmptyScreen()
        {
            MVState curState = GetCurMVStateOfViewingMode();
            MVScreenPosition firstEmpty = MVScreenPosition.Invalid;
            for (MVScreenPosition pos = MVScreenPosition.MainScreen; (int)pos <= curState.GetScreenCount(); pos++)
            {
                if (Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(pos))
                {
                    // Example: if SubScreen1 is empty but Mobile and SubScreen2 is empty App,
                    // SubScreen2 is returned; if SubScreen2 were occupied, SubScreen1 would be
                    // returned.
                    firstEmpty = firstEmpty == MVScreenPosition.Invalid ? pos : firstEmpty;
                    // Skip if it currently has mobile app.
                    Screen.ScreenContentType contentType = Singleton<ScreenManager>.GetInstance().GetContentType(pos);
                    if(contentType != Screen.ScreenContentType.Mobile && contentType != Screen.ScreenContentType.LockedApp)
                    {
                        return pos;
                    }
                }
            }
            return firstEmpty;
        }

        private MVScreenPosition GetFirstGrapicAppScreen()
        {
            MVState curState = GetCurMVStateOfViewingMode();
            for (MVScreenPosition pos = MVScreenPosition.MainScreen; (int)pos <= curState.GetScreenCount(); pos++)
            {
                VSTopInfo topInfo = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(pos);
                // Zones without top info are skipped; the first zone whose top app is on the
                // graphic list is returned.
                if (topInfo != null && Singleton<VirtualScreenContext>.GetInstance().GetGraphicAppList().Contains(topInfo.CurTopApp.AppID))
                {
                    return pos;
                }
            }
            return MVScreenPosition.Invalid;
        }

        /// <summary>
        /// Both outputs start as null and Invalid. nextMVState is set only when the layout must
        /// change, and targetVSName is set only when a position is found.
        /// </summary>
        private void GetTargetPositionForShowDelayLaunchCase(ShowDelayLaunchType type, VSShowDelayParam param, out MVState nextMVState, out EnumVSName targetVSName)
        {
            FSLogger.Error("GetTargetPositionForShowDelayLaunchCase type:[" + type.ToString() + "] appID:[" + param.AppID + "]");
            nextMVState = null;
            targetVSName = EnumVSName.Invalid;
            MVScreenPosition targetPosition = MVScreenPosition.Invalid;
            RotationState rotationState = Singleton<AutoRotationControl>.GetInstance().GetRotationState();
            MVState curState = GetCurMVStateOfViewingMode();

            // A casting launch goes straight to SubScreen1's virtual screen. The stored casting
            // info is cleared here, so the launch shortcut applies only once.
            if (type == ShowDelayLaunchType.Casting && externalRequestControlFactory.GetCastingAppInfo().IsLaunchCase)
            {
                externalRequestControlFactory.GetCastingAppInfo().Clear();
                targetVSName = Singleton<ScreenManager>.GetInstance().GetVSName(MVScreenPosition.SubScreen1);
                return;
            }


            // Portrait placement is handled by its own method, then shares the final step below
            // that moves occupying apps out.
            if(rotationState == RotationState.Portrait)
            {
                targetPosition = GetTargetPositionForShowDelayLaunchCaseOnPortraitScreen(type, param, curState, ref nextMVState);
            }
            else
            {
                // 2VIEW or 4Screen wall
                if(CommonConfig.NumOfViews == 2)
                {
                    // With two views, the target is the zone that already holds screen mirroring,
                    // or SubScreen1.
                    targetPosition = Singleton<ScreenListManager>.GetInstance().GetScreenMirroringExist();
                    if(targetPosition == MVScreenPosition.Invalid)
                    {
                        targetPosition = MVScreenPosition.SubScreen1;
                    }

                    if(Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(targetPosition) == false)
                    {
                        // Apps already on the target are moved to the Default zone, and the zone
                        // is recorded as a device screen.
                        MoveAppsToDefaultZone(targetPosition);
                        Singleton<VirtualScreenContext>.GetInstance().AddDeviceScreen = targetPosition;
                    }

                    if(Singleton<ScreenManager>.GetInstance().GetContentType(targetPosition) == Screen.ScreenContentType.Mobile && type != ShowDelayLaunchType.Mobile)
                    {
                        // A non-mobile window replacing a Mobile zone resets SubScreen1's receive
                        // size and asks for the default layout as the next state.
                        Singleton<ScreenSizeManager>.GetInstance().SetReceiveZoneSize(MVScreenPosition.SubScreen1, 1920, 1080);
                        nextMVState = new MVState(MVLayoutFactory.LayoutDataManager.GetMVDefaultLayout());
                    }
                    targetVSName = Singleton<ScreenManager>.GetInstance().GetVSName(targetPosition);
                    return;
                }

                // First replace logic. If the video app is already there, that position should be replaced.
                bool existVideoApp = CheckIfExistMaximumVideoApp(curState, out MVScreenPosition pos);
                // The video count is computed once and used by both the ultra-wide and normal
                // branches.
                if (curState.IsUltraWideMode())
                {
                    // In ultra-wide mode, two screens use an existing matching zone or add a
                    // screen. Three screens use an existing zone, else SubScreen2 when video is at
                    // the limit, else the first empty zone. This branch returns without moving
                    // apps off the target.
                    if (curState.GetScreenType() == MVLayout.ScreenType.Screen2)
                    {
                        MVScreenPosition screen1;
                        if(CheckIfExistScreenOfShowDelayLaunchType(type, param.AppID, out screen1))
                        {
                            targetPosition = screen1;
                        }
                        else
                        {
                            EnumVSName target;
                            if(AddScreen(out nextMVState, out target))
                            {
                                targetPosition = Singleton<ScreenManager>.GetInstance().GetZonePosition(target);
                            }
                        }
                    }
                    else if (curState.GetScreenType() == MVLayout.ScreenType.Screen3)
                    {
                        MVScreenPosition screen1or2;
                        if (CheckIfExistScreenOfShowDelayLaunchType(type, param.AppID, out screen1or2))
                        {
                            targetPosition = screen1or2;
                        }
                        else
                        {
                            if (existVideoApp)
                            {
                                targetPosition = MVScreenPosition.SubScreen2;
                                Singleton<VirtualScreenContext>.GetInstance().AddDeviceScreen = MVScreenPosition.SubScreen2;
                            }
                            else
                            {
                                targetPosition = GetFirstEmptyScreen();
                            }
                        }                
                    }
                    targetVSName = Singleton<ScreenManager>.GetInstance().GetVSName(targetPosition);
                    return;
                }
                else
                {
                    // Without a full set of video zones, an existing matching zone is used first.
                    // Otherwise a five-screen layout takes the first empty or graphic-app zone,
                    // and other layouts try to add a screen before taking the first empty zone.
                    if (existVideoApp == false)
                    {
                        MVScreenPosition screen;
                        if (CheckIfExistScreenOfShowDelayLaunchType(type, param.AppID, out screen))
                        {
                            targetPosition = screen;
                        }
                        else
                        {
                            // -- Add logic --
                            // 77″ has wall screen but max screen position is 5screen.
                            if (curState.GetScreenType() == MVLayout.ScreenType.Screen5)
                            {
                                targetPosition = GetFirstEmptyScreen();

                                // If screenlist location is full, then unlocked graphic app will be replaced.
                                if (targetPosition == MVScreenPosition.Invalid)
                                {
                                    targetPosition = GetFirstGrapicAppScreen();
                                }
                            }
                            else
                            {
                                EnumVSName target;
                                if (AddScreen(out nextMVState, out target))
                                {
                                    targetPosition = Singleton<ScreenManager>.GetInstance().GetZonePosition(target);
                                }
                                else
                                {
                                    targetPosition = GetFirstEmptyScreen();
                                }
                            }
                        }
                    }
                    // -- Replace logic --
                    else
                    {
                        // With video at the limit, the last video zone is replaced, unless a
                        // matching zone already exists.
                        FSLogger.Error(string.Format("This is replace case. LastPositionOfVideoApp:[{0}]", pos));
                        targetPosition = pos;
                        MVScreenPosition screen;
                        if (CheckIfExistScreenOfShowDelayLaunchType(type, param.AppID, out screen))
                        {
                            targetPosition = screen;
                            FSLogger.Error(string.Format("Assign to {0}.", screen));
                            // Need to remove screen because being reassigned
                            if (curState.GetScreenType() == MVLayout.ScreenType.Screen5 && Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(screen))
                            {
                                // In a five-screen layout, if the matching zone is empty, the
                                // video zone picked for replacement is removed.
                                FSLogger.Error(string.Format("Remove {0}", pos));
                                Singleton<StateChangeFacade>.GetInstance().RemoveScreen(pos);
                            }
                        }
                       
                        // The chosen zone is always recorded as the device screen in the replace
                        // case.
                        Singleton<VirtualScreenContext>.GetInstance().AddDeviceScreen = targetPosition;
                    }
                }
            }

            if (targetPosition != MVScreenPosition.Invalid)
            {
                // Set and move
                FSLogger.Error(string.Format("Target position:[{0}]", targetPosition));
                targetVSName = Singleton<ScreenManager>.GetInstance().GetVSName(targetPosition);

                // Whatever already occupies the target is moved to the Default zone before the new
                // window is allocated there.
                if (Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(targetPosition) == false)
                {
                    MoveAppsToDefaultZone(targetPosition);
                }
            }
            else
            {
                FSLogger.Error("Fail to decide target position.");
            }
        }

        private MVScreenPosition GetTargetPositionForShowDelayLaunchCaseOnPortraitScreen(ShowDelayLaunchType type, VSShowDelayParam param, MVState curState, ref MVState nextMVState)
        {
            // Two views in portrait: an existing matching zone wins. Otherwise casting gets
            // MainScreen only when MV4K position is NONE, and every other case gets SubScreen1.
            if (CommonConfig.NumOfViews == 2)
            {
                MVScreenPosition screen;
                if (CheckIfExistScreenOfShowDelayLaunchType(type, param.AppID, out screen))
                {
                    return screen;
                }
                else
                {
                    MVScreenPosition tmpMVScreenPosition = MVScreenPosition.Invalid;
                    if (CommonConfig.MV4KSupportPosition == MVConfig.MV4KScreenPosition.NONE)
                    {
                        if (type == ShowDelayLaunchType.Casting)
                        {
                            tmpMVScreenPosition = MVScreenPosition.MainScreen;
                        }
                        else
                        {
                            tmpMVScreenPosition = MVScreenPosition.SubScreen1;
                        }
                    }
                    else
                    {
                        tmpMVScreenPosition = MVScreenPosition.SubScreen1;
                    }

                    // An occupied chosen zone is recorded as the device screen; its apps are moved
                    // later by the caller's final step.
                    if (Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(tmpMVScreenPosition) == false)
                    {
                        Singleton<VirtualScreenContext>.GetInstance().AddDeviceScreen = tmpMVScreenPosition;
                    }

                    return tmpMVScreenPosition;
                }
            }

            // Otherwise the order is: an existing matching zone, then an added screen when the
            // layout has two screens, then the first empty zone, then SubScreen2.
            MVScreenPosition screen1;
            if (CheckIfExistScreenOfShowDelayLaunchType(type, param.AppID, out screen1))
            {
                return screen1;
            }

            // From 1Screen to 2Screen
            else if (curState.GetScreenCount() == 2 && AddScreen(out nextMVState, out EnumVSName tar))
            {
                // nextMVState is filled by AddScreen here, so the caller will request the
                // add-screen change.
                return Singleton<ScreenManager>.GetInstance().GetZonePosition(tar);
            }

            MVScreenPosition pos = GetFirstEmptyScreen();
            if (pos != MVScreenPosition.Invalid)
            {
                return pos;
            }


            // With no empty zone, SubScreen2 is taken and recorded as the device screen it
            // replaces.
            Singleton<VirtualScreenContext>.GetInstance().AddDeviceScreen = MVScreenPosition.SubScreen2;
            return MVScreenPosition.SubScreen2;
        }

        /// <summary>
        /// 1) Casting could not the very first call. CSFS always show 'empty zone' first.
        /// When casting' first calling comes from CSFS, 'empty zone' is displayed. So that empty zone actually is casting zone.
        /// WPS or MSRP can be a casting case.
        /// 2) WPS or MSRP's shortable panel option is not same as cobalt.
        /// In that time casting case is processed as preprocessing case. So that it checks here again.
        /// </summary>
        /// <param name="param">VSShowDelayParam object</param>
        /// <param name="isLaunchCase">Out variable. If it is launch case return true.</param>
        private bool IsCasting(VSShowDelayParam param, out bool isLaunchCase)
        {
            // isLaunchCase starts false and is only copied from the stored casting info when that
            // info matches this app.
            MVLogger.Error(MVLogger.MVScenario.SD, "IsCasting extraData:[" + param.ExtraData + "]");
            isLaunchCase = false;

            // Stored casting info for a non-launch case is used once and cleared here. Launch-case
            // info is kept and later cleared in GetTargetPositionForShowDelayLaunchCase.
            if (externalRequestControlFactory.GetCastingAppInfo().IsSet && param.AppID.Equals(externalRequestControlFactory.GetCastingAppInfo().AppID))
            {
                MVLogger.Error(MVLogger.MVScenario.SD, "This is casting app. [" + param.AppID + "]=>Don't need to check extradata");
                isLaunchCase = externalRequestControlFactory.GetCastingAppInfo().IsLaunchCase;
                if(externalRequestControlFactory.GetCastingAppInfo().IsLaunchCase == false)
                {
                    externalRequestControlFactory.GetCastingAppInfo().Clear();
                }
                return true;
            }

            // Without stored info, only a window tagged multiview from the one hard-coded app
            // counts as casting, and only when configuration allows multiview casting.
            if (param.ExtraData.Equals(EXTARDATA_MULTIVIEW))
            {
                if (param.AppID.Equals("com.quavilor.tv.cobalt-yt"))
                {
                    return CommonConfig.IsSupportMultiviewCasting;
                }
            }

            return false;
        }

        private void MoveAppsToDefaultZone(MVScreenPosition zone)
        {
            // Each window on the zone is sent to the Default zone with PID -1 and its own app ID;
            // a null list moves nothing.
            MVLogger.Error(MVLogger.MVScenario.SD, string.Format("MoveAppsToDefaultZone MVScreenPosition:[{0}]", zone));
            List<VSScreenInfo> screenInfoList = Singleton<ScreenListManager>.GetInstance().GetScreenInfoListOnZone(zone);
            if (screenInfoList != null)
            {
                foreach (VSScreenInfo info in screenInfoList)
                {
                    commonController.AllocWindowToVirtualScreen(EnumVSName.Default, info.ResID, -1, info.AppID);
                }
            }
        }

        private bool AddScreen(out MVState nextMVState, out EnumVSName target)
        {
            target = EnumVSName.Invalid;
            nextMVState = null;

            // Adds a screen without the two optional behaviours. The from-state is discarded, and
            // on failure both outputs stay null and Invalid.
            bool result = Singleton<StateChangeFacade>.GetInstance().AddScreen(false, false, out MVState fromMVState, out MVState toMVState, out EnumVSName addedVSName);
            if (result == false)
            {
                MVLogger.Error(MVLogger.MVScenario.SD, "Fail to add screen");
                return false;
            }

            target = addedVSName;
            nextMVState = toMVState;
            return true;
        }

        private void MoveLockPopupToDefaultZoneIfExist()
        {
            MVLogger.Error(MVLogger.MVScenario.SD, "MoveLockPopupToDefaultZoneIfExist");
            List<VSScreenInfo> eAndFullInfoList = Singleton<ScreenListManager>.GetInstance().GetEdenAndFullOSDInfoList();
            // Only windows on the shared Eden/FullOSD screen whose app is on the lock PIN popup
            // list move to Default, with the extra flag set.
            foreach (VSScreenInfo info in eAndFullInfoList.OrEmptyIfNull())
            {
                if (MVConfig.LockPinPopupAppList.Contains(info.AppID))
                {
                    commonController.AllocWindowToVirtualScreen(EnumVSName.Default, info.ResID, info.PID, info.AppID, true);
                }
            }
        }

        private MVState GetNextMVState()
        {
            // The pending target state is preferred; the current state is used only when no change
            // is in progress.
            MVState mvState = Singleton<StateMachineControl>.GetInstance().GetNextMVState();
            if (mvState == null)
            {
                return Singleton<StateMachineControl>.GetInstance().GetCurMVState();
            }
            return mvState;
        }

        /// <summary>
        /// Like GetNextMVState, but a control-mode result is replaced by the state control mode
        /// will return to, so the zone-scanning loops see the viewing layout.
        /// </summary>
        private MVState GetCurMVStateOfViewingMode()
        {
            MVState mvState = Singleton<StateMachineControl>.GetInstance().GetNextMVState();
            if (mvState == null)
            {
                mvState = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
            }

            if(mvState.IsControlMode())
            {
                FSLogger.Error("Current mode is Control mode. Get return state. return state:[" + mvState.Name + "]");
                mvState = Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl;
            }
            return mvState;
        }

        private void SetVSContextByMeta(AppMetadata meta, string appID)
        {
            MVLogger.Error(MVLogger.MVScenario.SD, "SetVSContextByMeta appID:[" + appID + "]");
            // Missing metadata leaves the context unchanged.
            if(meta == null)
            {
                MVLogger.Error(MVLogger.MVScenario.SD, "meta is null");
                return;
            }

            // The strings terminate and graphic are compared exactly. Graphic apps are skipped
            // when counting video zones, are preferred for replacement, and do not trigger a
            // switch to control mode.
            if (meta.MultiViewExitMode.Equals("terminate"))
            {
                Singleton<VirtualScreenContext>.GetInstance().AddTerminateExitMetaApp(appID);
            }

            if (meta.MultiviewMinResource.Equals("graphic"))
            {
                Singleton<VirtualScreenContext>.GetInstance().AddGraphicApp(appID);
            }
        }

    }

}
