/*
 * Coordinates virtual-screen work with each step of the multiview state machine. The constructor
 * subscribes to StateMachineControl's change and complete events. Each handler then branches on
 * Status and RequestReason to allocate app windows to virtual screens, launch queued apps, set
 * screen types, focus and background, and pass zone and audio data to ResourceCenterControl. Both
 * handlers do nothing until Initialize sets `initialized`. VSFirstCheckDone hooks the window
 * side's OnStateChangeDone, whose handler calls StateMachineControl.OnDone so the machine can move
 * on. Most working data lives in singletons such as VirtualScreenContext, which these methods read
 * and then clear.
 */
using MSView.Common;
using MSView.Controls.AppInfo;
using MSView.Controls.Common;
using MSView.Controls.Common.Test;
using MSView.Controls.Layout;
using MSView.Controls.Mobile;
using MSView.Controls.MVLayout;
using MSView.Controls.Screen;
using MSView.Controls.StateChange;
using MSView.Controls.System;
using MSView.Models.AppInfo;
using MSView.Models.Layout;
using MSView.Models.Multiview;
using MSView.Models.MVLayout;
using MSView.Models.Screen;
using MSView.Models.VirtualScreeen.VSInfo;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.ScreenOnScreen.MVLaunchData;
using Tizen.TV.ScreenOnScreen.StateMachine;
using Tizen.TV.ScreenOnScreen.VirtualScreen;
using Tizen.TV.ScreenOnScreen.VirtualScreen.Events;
using Tizen.TV.Service.CoBA.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Web;

namespace MSView.Controls.VirtualScreen
{
    /// <summary>
    /// Only the constructor and the public methods are called from outside; every private method
    /// runs from a state-machine event or from ProcessVS1InitialListFirstForPerformance.
    /// </summary>
    internal class VSStateChangeController
    {
        /// <summary>
        /// Signature of OnMVTerminate, which takes no arguments and is raised when FocusArrangement
        /// completes for a Terminate request.
        /// </summary>
        public delegate void DelegateOnMVTerminate();

        /// <summary>
        /// Every window move in this class goes through this controller's
        /// AllocWindowToVirtualScreen, whether to a numbered screen or to Default.
        /// </summary>
        private VSCommonController commonController;
        /// <summary>
        /// Starting with an empty delegate lets OnCompleteStatusEvent raise the event without
        /// checking for null when nobody has subscribed.
        /// </summary>
        public event DelegateOnMVTerminate OnMVTerminate = delegate { };
        /// <summary>
        /// Gates both status handlers. It also decides whether UIControl.PostInit runs when the
        /// initializing state change finishes. It stays false from construction until Initialize
        /// and again after Terminate.
        /// </summary>
        private bool initialized = false;
        /// <summary>
        /// Becomes true only when PostCondition completes for an Initializing request.
        /// CheckInitStateChangeDone reports it, and Terminate resets it.
        /// </summary>
        private bool initStateChangeDone = false;
        /// <summary>
        /// Makes SetBackground act once per run, so the initial path and
        /// ProcessVS1InitialListFirstForPerformance can both call it without repeating the request.
        /// Terminate clears it.
        /// </summary>
        private bool setBackgroundOnce = false;
        /// <summary>
        /// The callback is set before the status handlers are registered. Events that arrive before
        /// Initialize reach the handlers but are dropped by the `initialized` check.
        /// </summary>
        public VSStateChangeController()
        {
            // Register for VirtualScreen state callback
            Singleton<Tizen.TV.ScreenOnScreen.VirtualScreen.VirtualScreenControl>.GetInstance().SetStateChangeCallback(IntPtr.Zero);
            commonController = new VSCommonController();
            RegisterCallbackOnPreinitialize();
        }

        /// <summary>
        /// Only sets the flag. Events received earlier are not replayed, so a state change already
        /// in progress is handled only from its next status onward.
        /// </summary>
        public void Initialize()
        {
            initialized = true;
        }

        /// <summary>
        /// Unhooks only OnStateChangeDone. The status handlers registered in the constructor stay
        /// subscribed and return early while `initialized` is false. Clearing setBackgroundOnce
        /// lets the next run set the background again.
        /// </summary>
        public void Terminate()
        {
            initialized = false;
            initStateChangeDone = false;
            setBackgroundOnce = false;
            Singleton<Tizen.TV.ScreenOnScreen.VirtualScreen.VirtualScreenControl>.GetInstance().OnStateChangeDone -= OnVSStateChangeDone;
        }
        /// <summary>
        /// Each call adds another subscription, so a second call without a Terminate in between
        /// would run OnVSStateChangeDone twice per event.
        /// </summary>
        public void VSFirstCheckDone()
        {
            Singleton<Tizen.TV.ScreenOnScreen.VirtualScreen.VirtualScreenControl>.GetInstance().OnStateChangeDone += OnVSStateChangeDone;
        }

        public bool CheckInitStateChangeDone()
        {
            return initStateChangeDone;
        }

        /// <summary>
        /// Runs from the constructor, so the handlers exist for the object's whole lifetime.
        /// </summary>
        private void RegisterCallbackOnPreinitialize()
        {
            Singleton<StateMachineControl>.GetInstance().OnChangeStatus += OnChangeStatusEvent;
            Singleton<StateMachineControl>.GetInstance().OnCompleteStatus += OnCompleteStatusEvent;
        }

        /// <summary>
        /// Moves the windows recorded for one virtual screen at start-up onto that screen and marks
        /// the screen as MainScreen, except for EdenAndFullOSD. For VS1, an entry that also appears
        /// in VS2's list is skipped here and left for the VS2 pass.
        /// </summary>
        private void ProcessInitialList(EnumVSName vsName)
        {
            MVLogger.Error(MVLogger.MVScenario.PF, string.Format("ProcessInitialList vsName:[{0}]", vsName));

            List<VirtualScreenContext.VSContextAppInfo> initialResIDList = Singleton<VirtualScreenContext>.GetInstance().GetInitialResIDList(vsName);
            // A null list means nothing was recorded for this screen, and nothing is allocated.
            if (initialResIDList == null)
            {
                return;
            }
            // List.Reverse reorders the returned list in place, so windows are allocated from the
            // last stored entry to the first.
            initialResIDList.Reverse();
            foreach (var resIDApp in initialResIDList)
            {
                // The overlap check applies only to VS1. Other screens allocate every entry in
                // their list even if it also appears elsewhere.
                if (vsName == EnumVSName.VS1)
                {
                    List<VirtualScreenContext.VSContextAppInfo> initialResIDListVS2 = Singleton<VirtualScreenContext>.GetInstance().GetInitialResIDList(EnumVSName.VS2);
                    // Contains compares entries with the element type's equality, so the match
                    // depends on how VSContextAppInfo compares.
                    if (initialResIDListVS2 != null && initialResIDListVS2.Contains(resIDApp) == true)
                    {
                        MVLogger.Error(MVLogger.MVScenario.PF, string.Format("{0} this item is for VS2", resIDApp));
                        continue;
                    }
                }

                MVLogger.Error(MVLogger.MVScenario.PF, string.Format("{0} {1}  resource Alloc", resIDApp.AppID, vsName));
                commonController.AllocWindowToVirtualScreen(vsName, resIDApp.ResID, -1 , resIDApp.AppID, false, false);

                // The Eden/full-OSD screen only receives windows. Its screen type is never changed
                // here.
                if (vsName != EnumVSName.EdenAndFullOSD)
                {
                    ChangeVirtualScreenType(vsName, resIDApp.AppID);
                }
            }
        }
        /// <summary>
        /// Launches the app queued for each screen slot VS1 to VS8 in the multi-launch list, each
        /// slot at most once. It also sets the zone content type that the UI shows for the slot. TV
        /// viewer apps, the mirroring app and all other apps take separate paths. The list is
        /// updated at the end, but only when it was not empty.
        /// </summary>
        private void ProcessMultiLaunchList(RequestReason reason)
        {
            FSLogger.Error(string.Format("ProcessMultiLaunchList reason:[{0}]", reason));
            // CheckTime is disposed when the using block ends, including on the early return. Each
            // Check call marks an intermediate point.
            using (var check = new CheckTime("MSprofileMajor ProcessMultiLaunchList"))
            {
                if (Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchList().Count == 0)
                {
                    FSLogger.Error("MultiLaunchList is empty");
                    return;
                }

                check.Check();
                var multiLaunchList = Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchList();
                var isBatchLaunch = false;
                // The loop steps the enum value by one from VS1 to VS8, so every value in that
                // range is visited whether or not the list has an entry for it.
                for (EnumVSName vsName = EnumVSName.VS1; vsName <= EnumVSName.VS8; vsName++)
                {
                    VirtualScreenContext.MultiLaunchAppInfo info;
                    if (!multiLaunchList.TryGetValue(vsName, out info))
                    {
                        FSLogger.Error(string.Format("There is no info on {0}", vsName));
                        continue;
                    }

                    var appId = info.GetAppID();
                    if (string.IsNullOrEmpty(appId))
                    {
                        FSLogger.Error("AppID is null or Empty. Skip to launch this app.");
                        continue;
                    }

                    check.Check();
                    // The first pass over a slot sets the flag and launches. A later call that
                    // still finds the same info in the list skips it, which stops duplicate
                    // launches when several state changes process the list.
                    if (!info.IsLaunchOnce())
                    {
                        info.SetLaunchOnce();
                    }
                    else
                    {
                        FSLogger.Error(appId + " was already launched before.");
                        continue;
                    }

                    FSLogger.Error(string.Format("{0} {1}", vsName, appId));
                    // This content type is provisional. Later branches may replace it with the top
                    // app, LockedApp, UsbCam or AppNotInstalled.
                    Singleton<ScreenManager>.GetInstance().SetZoneContentType(vsName, appId);

                    // TV viewer apps launch with the saved source info at the slot's zone
                    // position. The final argument is true only when the request reason is Move.
                    if (MVConfig.TvViewerList.Contains(appId))
                    {
                        VirtualScreenContext.LaunchSourceInfo multiLaunchSourceInfo = Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchSourceInfo(appId);
                        if (multiLaunchSourceInfo != null)
                        {
                            Singleton<AppLauncher>.GetInstance().LaunchTVViewerAppWithSourceInfo(
                                Singleton<ScreenManager>.GetInstance().GetZonePosition(vsName),
                                multiLaunchSourceInfo.SourceInfo, appId, true, reason == RequestReason.Move);
                        }
                        else
                        {
                            FSLogger.Error("SourceInfo is null. appId:[" + appId + "]");

                            // In cloud service, changing MV state will cause window manager cb : del old vstv, create new vstv.
                            // this path should be applied only when
                            // 1. changing state
                            // 2. multiLaunchSourceInfo is null
                            // 3. same appId was already allocated.
                            VirtualScreenContext.MultiLaunchAppInfo appInfo = Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchAppInfoInMultiLaunchList(vsName);
                            // Without source info, a slot whose queued app equals this appId is
                            // dropped from the list. The zone content type then falls back to
                            // whatever app is on top at that position, if any.
                            if (appInfo != null && appInfo.GetAppID() == appId)
                            {
                                FSLogger.Error("This App is already allocated.");
                                Singleton<VirtualScreenContext>.GetInstance().RemoveMultiLaunchList(vsName);

                                VSTopInfo topInfo = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(
                                    Singleton<ScreenManager>.GetInstance().GetZonePosition(vsName));
                                if (topInfo != null)
                                {
                                    Singleton<ScreenManager>.GetInstance().SetZoneContentType(vsName, topInfo.CurTopApp.AppID);
                                }
                            }
                        }
                        // The saved source info is removed in both branches, so each saved source
                        // info is used by at most one TV viewer launch.
                        Singleton<VirtualScreenContext>.GetInstance().RemovewMultiLaunchSourceInfo(appId);
                    }
                    else if (appId == "org.tizen.ScreenMirroring-app-tv")
                    {
                        Dictionary<string, string> dicMirroring = Singleton<VirtualScreenContext>.GetInstance().GetLaunchParam(vsName);
                        if (dicMirroring != null)
                        {
                            if (dicMirroring.ContainsKey("UniqueId"))
                            {
                                FSLogger.Error("TV Initiating Mirroring scan and start in Background if UniqueId is Exist");
                                Singleton<ReversedMirroringControl>.GetInstance().RequestScanAndInitiating(dicMirroring["UniqueId"]);
                            }
                        }
                        else
                        {
                            FSLogger.Error("Skip ScreenMirroring, do not launch");
                        }
                    }
                    else
                    {
                        var appInfomation = Singleton<AppInformationDataManager>.GetInstance().GetAppInformation(appId);
                        // Installed state decides between launching and marking the zone as not
                        // installed. Nothing is launched for an app that is not installed.
                        if (appInfomation.IsInstalled())
                        {
                            // Default
                            switch (Singleton<VirtualScreenContext>.GetInstance().PreviewLaunchDataInfo.LaunchBy)
                            {
                                // This path launches from LaunchData alone and does not pass
                                // appId.
                                case MVLaunchBy.WEB_URL:
                                    try
                                    {
                                        Singleton<AppLauncher>.GetInstance().LaunchWebAppWithContents(Singleton<VirtualScreenContext>.GetInstance().PreviewLaunchDataInfo.LaunchData);
                                        Singleton<VirtualScreenContext>.GetInstance().PreviewLaunchDataInfo.Clear();
                                    }
                                    catch (Exception ex)
                                    {
                                        FSLogger.Error(string.Format("{0}", ex));
                                    }
                                    break;

                                case MVLaunchBy.SERVICE_ID:
                                    try
                                    {
                                        Singleton<AppLauncher>.GetInstance().LaunchAppWithLaunchDataInfo(appId, Singleton<VirtualScreenContext>.GetInstance().PreviewLaunchDataInfo, false);
                                        Singleton<VirtualScreenContext>.GetInstance().PreviewLaunchDataInfo.Clear();
                                    }
                                    catch (Exception ex)
                                    {
                                        FSLogger.Error(string.Format("{0}", ex));
                                    }
                                    break;

                                // Normal launch with the slot's own parameters. isBatchLaunch
                                // makes the ScenarioTracker call happen only for the first default
                                // launch in one invocation, even when several slots launch.
                                default:
                                    Singleton<AppLauncher>.GetInstance().LaunchAppAsync(appId, Singleton<VirtualScreenContext>.GetInstance().GetLaunchParam(vsName));
                                    if (!isBatchLaunch)
                                    {
                                        Singleton<ScenarioTracker>.GetInstance().MVLaunchAppSourceStartOperationCall();
                                        isBatchLaunch = true;
                                    }
                                    break;
                            }

                            // The web app id and lock state are recorded after the switch, so they
                            // apply whichever launch path was taken.
                            if (appInfomation.WebAppId != null)
                            {
                                Singleton<VirtualScreenContext>.GetInstance().SaveWebAppId(vsName, appInfomation.WebAppId);
                            }
                            // A locked app overrides the zone content type set earlier.
                            // ExistLockedScreenOnNextState later reads this LockedApp type.
                            if (appInfomation.IsLocked())
                            {
                                Singleton<ScreenManager>.GetInstance().SetZoneContentType(vsName, Models.Screen.Screen.ScreenContentType.LockedApp);
                                Singleton<ScreenListManager>.GetInstance().AddLockedAppInformation(vsName, appInfomation);
                            }
                        }
                        else
                        {
                            FSLogger.Error(appId + " is not installed.");
                            // Only this one app id gets the UsbCam content type. Every other app
                            // that is not installed gets AppNotInstalled.
                            if (appId == "com.quavilor.tv.UsbCameraApp")
                            {
                                Singleton<ScreenManager>.GetInstance().SetZoneContentType(vsName, Models.Screen.Screen.ScreenContentType.UsbCam);
                            }
                            else
                            {
                                Singleton<ScreenManager>.GetInstance().SetZoneContentType(vsName, Models.Screen.Screen.ScreenContentType.AppNotInstalled);
                            }
                        }
                    }
                }
                // Runs once after all eight slots. It is not reached when the list was empty,
                // because of the early return above.
                Singleton<VirtualScreenContext>.GetInstance().UpdateMultiLaunchList();
                check.Check();
            }
        }
        /// <summary>
        /// Each MoveAppList entry maps a window resource id to a target virtual screen. The list is
        /// cleared after the moves, so a later state change does not repeat them.
        /// </summary>
        private void ProcessMoveAppList()
        {
            FSLogger.Error(string.Format("ProcessMoveAppList"));
            MoveApps(Singleton<VirtualScreenContext>.GetInstance().MoveAppList);
            Singleton<VirtualScreenContext>.GetInstance().ClearMoveAppList();
        }
        /// <summary>
        /// Sends every window in MoveToDefaultAppList to the Default screen and then empties the
        /// list. It runs when SetVirtualScreen completes for Move or VSChange requests.
        /// </summary>
        private void ProcessMoveToDefaultAppList()
        {
            FSLogger.Error(string.Format("ProcessMoveToDefaultAppList:{0}", Singleton<VirtualScreenContext>.GetInstance().MoveToDefaultAppList.Count));
            foreach (var resIDApp in Singleton<VirtualScreenContext>.GetInstance().MoveToDefaultAppList)
            {
                FSLogger.Error("MoveToDefault:[" + resIDApp.ToString() + "]");
                commonController.AllocWindowToVirtualScreen(EnumVSName.Default, resIDApp.ResID);
            }
            Singleton<VirtualScreenContext>.GetInstance().ClearMoveToDefaultAppList();
        }
        /// <summary>
        /// Frees the screen positions beyond the last one the new state uses. Each window on those
        /// positions' virtual screens moves to Default, and the position's zone info is removed
        /// from ResourceCenterControl. For example, with NumOfViews 4 and a last used position cast
        /// from 2, positions 3 and 4 are cleared. When the last used position already equals
        /// NumOfViews, nothing is done.
        /// </summary>
        private void ProcessUnusedScreenClear(MVScreenPosition lastUseScreenPosition)
        {
            FSLogger.Error(string.Format("ProcessUnusedScreenClear:{0}", lastUseScreenPosition));
            if ((int)lastUseScreenPosition == CommonConfig.NumOfViews)
            {
            }
            else
            {
                // The enum is stepped by one and compared as an int, so each position value up to
                // NumOfViews is visited.
                for (MVScreenPosition screenPosition = lastUseScreenPosition + 1; (int)screenPosition <= CommonConfig.NumOfViews; screenPosition = screenPosition + 1)
                {
                    List<int> removeResIdList = null;
                    removeResIdList = Singleton <ScreenListManager>.GetInstance().GetAppResList(Singleton<ScreenManager>.GetInstance().GetVSName(screenPosition));
                    foreach (var resId in removeResIdList)
                    {
                        FSLogger.Error(string.Format("{0} is moved to Default", resId));
                        commonController.AllocWindowToVirtualScreen(EnumVSName.Default, resId);
                    }
                    Singleton<ResourceCenterControl>.GetInstance().RemoveAppZoneInfo(screenPosition);
                }
            }
        }
        /// <summary>
        /// Sets screen types around PIP. When the destination is PIP, the main position's screen is
        /// set to SubScreen and the sub position's screen to MainScreen, as written. When leaving
        /// PIP, the old main position's screen is set back to MainScreen. When neither state is
        /// PIP, nothing changes.
        /// </summary>
        private void CheckVirtualScreenTypeChange(MVState src, MVState dest, RequestReason reason)
        {
            FSLogger.Error("CheckVirtualScreenTypeChange src:[" + src.Name + "]");

            if (dest.IsPIPMode() == true)
            {
                MVScreenPosition mainPosition = dest.GetPIPMainPosition();
                MVScreenPosition subPosition = dest.GetPIPSubPosition();

                // For a Move request, the main and sub positions come from the relaunch order at
                // indexes 0 and 1 instead of from the destination layout.
                if (reason == RequestReason.Move)
                {
                    mainPosition = Singleton<VirtualScreenContext>.GetInstance().GetScreenPositionOfRelaunchOrder(0);
                    subPosition = Singleton<VirtualScreenContext>.GetInstance().GetScreenPositionOfRelaunchOrder(1);
                }
                Singleton<VirtualScreenControl>.GetInstance().SetVirtualScreenType(
                    Singleton<VirtualScreenMap>.GetInstance().VirtualScreenIndex(Singleton<ScreenManager>.GetInstance().GetVSName(mainPosition).ToString()),
                    Tizen.TV.Application.Window.VirtualScreenType.SubScreen);

                Singleton<VirtualScreenControl>.GetInstance().SetVirtualScreenType(
                    Singleton<VirtualScreenMap>.GetInstance().VirtualScreenIndex(Singleton<ScreenManager>.GetInstance().GetVSName(subPosition).ToString()),
                    Tizen.TV.Application.Window.VirtualScreenType.MainScreen);
            }
            else if (src.IsPIPMode() == true)
            {
                // Going from PIP to control mode with focus on the old PIP sub position leaves the
                // types untouched.
                if (dest.IsControlMode() == true &&
                    src.GetPIPSubPosition() == Singleton<FocusControl>.GetInstance().GetCurrentFocus())
                {
                    return;
                }

                Singleton<VirtualScreenControl>.GetInstance().SetVirtualScreenType(
                Singleton<VirtualScreenMap>.GetInstance().VirtualScreenIndex(Singleton<ScreenManager>.GetInstance().GetVSName(src.GetPIPMainPosition()).ToString()),
                Tizen.TV.Application.Window.VirtualScreenType.MainScreen);
            }
        }

        /// <summary>
        /// Records the top app of the first screen position at start-up, only for Eden or
        /// AppBooting launches. It tries the real top window PID first. Next it tries the VS1
        /// initial entry with Depth 24 and an app id. Last, if VS1's queued app is a TV viewer, it
        /// records an empty app id with PID -1.
        /// </summary>
        private void CheckInitTopAppInfo()
        {
            VirtualScreenContext.VSContextAppInfo initialApp = null;
            FSLogger.Error("CheckInitTopAppInfo");
            if (Singleton<MVInfoController>.GetInstance().LaunchInfo.LaunchType != LaunchInfo.LaunchTypeEnum.Eden &&
                Singleton<MVInfoController>.GetInstance().LaunchInfo.LaunchType != LaunchInfo.LaunchTypeEnum.AppBooting)
            {
                return;
            }

            int topWindowPid, topWindowParentPID;
            // The virtual screen number comes from the first position, so the PID is read from
            // whichever screen that position maps to.
            if (GetVirtualScreenTopWindowPID(Singleton<ScreenManager>.GetInstance().GetVSNum(MVScreenPosition.First), out topWindowPid, out topWindowParentPID) == false)
            {
                FSLogger.Error("Fail to get top window PID");
                return;
            }

            // -1 is treated as "no top window". Any other PID is recorded with an empty app id and
            // ends the search.
            if (topWindowPid != -1)
            {
                Singleton<ScreenListManager>.GetInstance().InitTopAppInfo(MVScreenPosition.First, string.Empty, topWindowPid);
                return;
            }

            FSLogger.Error("TopWindowPid is invalid");
            bool foundApp = false;

            // SbAs have been started before MediaPlayer and mobile app (TV viewer, settings)
            // If there are two tvviewer or a SbA installed on VS1, and SbA is on the top of VS1 before media player and PSFs
            // TopWindowPID == -1 ->> return
            // In this case, do not set this SbA. If so, strange app can be on the top of VS1
            List<VirtualScreenContext.VSContextAppInfo> initialResIDList = Singleton<VirtualScreenContext>.GetInstance().GetInitialResIDList(EnumVSName.VS1);
            if (initialResIDList != null)    // can be null in specific case during resume.(e.g. send eden key -> stay in 1FO -> press home key - > push back -> back to the stop point, check the topwindow pid -1 )
            {
                // Find returns the first entry with Depth 24. Entries with other depths are not
                // considered.
                initialApp = initialResIDList.Find(item => item.Depth == 24);
                if (initialApp != null && !string.IsNullOrEmpty(initialApp.AppID))
                {
                    foundApp = true;
                    Singleton<ScreenListManager>.GetInstance().InitTopAppInfo(MVScreenPosition.First, initialApp.AppID, -1);
                }
            }
            if (foundApp == true)
            {
                return;
            }

            // Do not set appId if tvviewer isn't top window.
            string appId = string.Empty;
            VirtualScreenContext.MultiLaunchAppInfo multiInfo = Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchAppInfoInMultiLaunchList(EnumVSName.VS1);
            // In this fallback appId is never filled, so the top info is set with an empty id and
            // PID -1.
            if (multiInfo != null && MVConfig.TvViewerList.Contains(multiInfo.GetAppID()))
            {
                Singleton<ScreenListManager>.GetInstance().InitTopAppInfo(MVScreenPosition.First, appId, -1);
            }
        }

        /// <summary>
        /// Moves lock PIN popup windows from the Eden/full-OSD screen to Default after a device
        /// rotation. This happens only when no screen position of the destination state currently
        /// shows a locked app. If one does, the popups stay where they are.
        /// </summary>
        private void CheckIfLockPopupShouldBeMovedToDefault(MVState dest)
        {
            MVLogger.Error(MVLogger.MVScenario.SC, "CheckIfLockPopupShouldBeMovedToDefault");

            if (ExistLockedScreenOnNextState(dest) == true)
            {
                FSLogger.Error("There is a Locked screen.");
                return;
            }

            List<VSScreenInfo> edenAppInfoDataList = Singleton<ScreenListManager>.GetInstance().GetEdenAndFullOSDInfoList();
            foreach (var app in edenAppInfoDataList.OrEmptyIfNull())
            {
                if (MVConfig.LockPinPopupAppList.Contains(app.AppID))
                {
                    // Unlike the other moves in this class, the popup keeps its PID and app id in
                    // the allocation call.
                    commonController.AllocWindowToVirtualScreen(EnumVSName.Default, app.ResID, app.PID, app.AppID, true);
                }
            }
        }
        /// <summary>
        /// Moves to Default each Eden/full-OSD window whose app is in the configured partial-app
        /// list. This runs at the end of every FocusArrangement completion, whatever the request
        /// reason.
        /// </summary>
        private void CheckIfPartialAppShouldBeMovedToDefaultWhenChangeState()
        {
            MVLogger.Error(MVLogger.MVScenario.SC, "CheckIfPartialAppShouldBeMovedToDefaultWhenChangeState");
            List<VSScreenInfo> edenAppInfoDataList = Singleton<ScreenListManager>.GetInstance().GetEdenAndFullOSDInfoList();
            // The null-conditional operator yields null when the Eden list is null, and that null
            // is passed on to OrEmptyIfNull.
            var needToMoveAppList = edenAppInfoDataList?.FindAll(app => MVConfig.NeedToAllocDefaultPartialAppListWhenChangingState.Contains(app.AppID));
            foreach (var app in needToMoveAppList.OrEmptyIfNull())
            {
                FSLogger.Error(string.Format("Move {0} to DefaultZone resID:[{1}]", app.AppID, app.ResID));
                commonController.AllocWindowToVirtualScreen(EnumVSName.Default, app.ResID, -1, string.Empty, true);
            }
        }

        /// <summary>
        /// Checks whether every screen's initial list except VS1's is empty. With NumOfViews 2 the
        /// scan stops at VS5, otherwise at VS8. It returns false at the first list that has
        /// entries.
        /// </summary>
        private bool CheckIfInitialResIDIsEmptyExceptVS1()
        {
            EnumVSName endVSName = CommonConfig.NumOfViews == 2 ? EnumVSName.VS5 : EnumVSName.VS8;
            // The loop steps the enum numerically from EdenAndFullOSD to the end value, so which
            // screens are checked depends on the enum's numeric order.
            for (EnumVSName vsName = EnumVSName.EdenAndFullOSD; vsName <= endVSName; vsName++)
            {
                if (vsName == EnumVSName.VS1)
                    continue;

                if (Singleton<VirtualScreenContext>.GetInstance().GetInitialResIDList(vsName).OrEmptyIfNull().Count() != 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the content type ScreenManager currently holds for positions 1 to the
        /// destination's screen count. Only the count comes from the destination state.
        /// </summary>
        private bool ExistLockedScreenOnNextState(MVState dest)
        {
            MVLogger.Error(MVLogger.MVScenario.SC, "ExistLockedScreenOnNextState");

            for (MVScreenPosition i = MVScreenPosition.First; (int)i <= dest.GetScreenCount();  i++)
            {
                if(Singleton<ScreenManager>.GetInstance().GetContentType(i) ==  Models.Screen.Screen.ScreenContentType.LockedApp)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The dictionary key is the window resource id and the value is the target screen. Moves
        /// happen in the dictionary's enumeration order.
        /// </summary>
        private void MoveApps(Dictionary<int, EnumVSName> dic)
        {
            foreach (KeyValuePair<int, EnumVSName> kvp in dic)
            {
                FSLogger.Error(string.Format("MoveApps {0} => {1}", kvp.Key, kvp.Value));
                commonController.AllocWindowToVirtualScreen(kvp.Value, kvp.Key);
            }
        }

        /// <summary>
        /// Scans every position of the current state and sends TV viewer windows whose Depth equals
        /// 32 to Default. With no current state it logs and does nothing.
        /// </summary>
        private void MoveTVViewer32BitWindowToDefaultZone()
        {
            FSLogger.Error("MoveTVViewer32BitWindowToDefaultZone");

            var curState = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
            if (curState == null)
            {
                FSLogger.Error("curState is null. Fail to move tv-viewer 32bit window to default zone.");
                return;
            }

            for (MVScreenPosition i = MVScreenPosition.First; (int)i <= curState.GetScreenCount(); i++)
            {
                var appInfoList = Singleton<ScreenListManager>.GetInstance().GetScreenInfoListOnZone(i);
                foreach (var appInfo in appInfoList.OrEmptyIfNull())
                {
                    if (MVConfig.TvViewerList.Contains(appInfo.AppID) && appInfo.Depth.Equals(32))
                    {
                        FSLogger.Error(string.Format("Find {0} 32bit window. resId:[{1}]", appInfo.AppID, appInfo.ResID));
                        commonController.AllocWindowToVirtualScreen(EnumVSName.Default, appInfo.ResID);
                    }
                }
            }
        }
        /// <summary>
        /// Always sets MainScreen for the screen named by vsName. The appId argument does not
        /// change the call.
        /// </summary>
        private void ChangeVirtualScreenType(EnumVSName vsName, string appId)
        {
            FSLogger.Error("ChangeVirtualScreenType");
            Singleton<VirtualScreenControl>.GetInstance().SetVirtualScreenType(
                Singleton<VirtualScreenMap>.GetInstance().VirtualScreenIndex(vsName.ToString()),
                Tizen.TV.Application.Window.VirtualScreenType.MainScreen);
        }
        /// <summary>
        /// Returns whatever SetFocusToVirtualScreen reports for the mapped index.
        /// </summary>
        private bool SetFocus(EnumVSName vsName)
        {
            FSLogger.Error(string.Format("SetFocus VSName:[{0}]", vsName));
            return Singleton<VirtualScreenControl>.GetInstance().SetFocusToVirtualScreen(Singleton<VirtualScreenMap>.GetInstance().VirtualScreenIndex(vsName.ToString()));
        }
        /// <summary>
        /// Sets the background on the Root virtual screen the first time only. Later calls log and
        /// return until Terminate resets the flag.
        /// </summary>
        private void SetBackground()
        {
            if (setBackgroundOnce == true)
            {
                FSLogger.Error("Background already set");
                return;
            }

            Singleton<VirtualScreenControl>.GetInstance().SetBackground(
            Singleton<VirtualScreenMap>.GetInstance().VirtualScreenIndex(EnumVSName.Root.ToString()), true);
            setBackgroundOnce = true;
        }

        /// <summary>
        /// Thin wrapper. The out PIDs are whatever VirtualScreenControl returns, and the bool
        /// reports whether the query succeeded.
        /// </summary>
        private bool GetVirtualScreenTopWindowPID(int vsId, out int topWindowPid, out int topWindowParentPID)
        {
            var result = Singleton<VirtualScreenControl>.GetInstance().GetVirtualScreenTopWindowPID(vsId, out topWindowPid, out topWindowParentPID);
            return result;
        }

        /// <summary>
        /// Runs when the window side reports a finished virtual-screen change, and advances the
        /// state machine by calling OnDone. For Initializing requests it always calls OnDone, then
        /// PostInit if initialized. Otherwise it calls OnDone only during SetVirtualScreen for
        /// requests without animation. Arguments that are not WCEventArgs are ignored.
        /// </summary>
        private void OnVSStateChangeDone(object sender, EventArgs args)
        {
            // Do NOT handle postCondition because VS State change will be done after Post is done just in case of Vertical Lock on Fixed Cam source or basic Vertical mode.
            if (Singleton<StateMachineControl>.GetInstance().GetCurStatus() == Status.PostCondition)
            {
                FSLogger.Error("Do NOT handle PostCondition!!!");
                return;
            }

            FSLogger.Error("OnVSStateChangeDone");
            var wcArgs = args as WCEventArgs;
            if (wcArgs != null)
            {
                FSLogger.Error(string.Format("CbResult = {0}", wcArgs.CbResult));
                FSLogger.Error("StateDest = " + wcArgs.CurState);
                FSLogger.Error("MSprofileMajor StateChangeDone from WM");

                if (Singleton<StateMachineControl>.GetInstance().GetRequestInfo().Reason == RequestReason.Initializing)
                {
                    Singleton<StateMachineControl>.GetInstance().OnDone();
                    if (initialized == true)
                    {
                        Singleton<UIControl>.GetInstance().PostInit();
                    }
                }
                else
                {
                    //for efflux setWindow with 4k video optimize performance
                    if (Singleton<StateMachineControl>.GetInstance().GetCurStatus() == Status.SetVirtualScreen && !Singleton<StateMachineControl>.GetInstance().GetRequestInfo().WithAnimation)
                    {
                        //just have to sleep for a while, even though 0 minisecond is ok, but having enough time to complete interanl things of virtualScreen.
                        Thread.Sleep(100);
                        Singleton<StateMachineControl>.GetInstance().OnDone();
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the state machine enters a status. StateArrangement during initializing
        /// records the top app. SetVirtualScreen sets screen types before moving windows, so types
        /// are in place when windows arrive. FocusArrangement in control mode focuses the screen at
        /// the current focus position. PostCondition may refresh the top app list.
        /// </summary>
        private void OnChangeStatusEvent(MVState src, MVState dest, Status status, RequestInfo info)
        {
            FSLogger.Error(string.Format("OnChangeStatus [{0}]", status));
            if (!initialized)
            {
                FSLogger.Error("VirtualScreenManager is not initialized");
                return;
            }

            // The CheckTime label includes the status name, so each status gets its own timing
            // entry.
            using (new CheckTime("MSprofile VirtualScreen " + status.ToString()))
            {

                FSLogger.Error(string.Format("reason = [{0}]", info.Reason));
                switch (status)
                {
                    case Status.StateArrangement:
                        if (info.Reason == RequestReason.Initializing)
                        {
                            CheckInitTopAppInfo();
                        }
                        break;

                    case Status.SetVirtualScreen:
                        if (info.Reason == RequestReason.Initializing)
                        {
                            // During initializing, SetVirtualScreen does no type changes or moves
                            // here. Initial placement happens when StateArrangement completes.
                            break;
                        }

                        CheckVirtualScreenTypeChange(src, dest, info.Reason);
                        ProcessMoveAppList();
                        break;

                    case Status.FocusArrangement:
                        if (dest.IsControlMode() == true)
                        {
                            SetFocus(Singleton<ScreenManager>.GetInstance().GetVSName(Singleton<FocusControl>.GetInstance().GetCurrentFocus()));
                        }
                        break;

                    case Status.PostCondition:
                        if (info.Reason == RequestReason.Initializing)
                        {
                            break;
                        }
                        // The top app list is refreshed for VSChange, AppRotation or Update
                        // requests. It is also refreshed when a layout goes from EVEN to another
                        // size type outside control mode, for example EVEN to non-EVEN in a normal
                        // view.
                        if (info.Reason == RequestReason.VSChange ||
                            info.Reason == RequestReason.AppRotation ||
                            info.Reason == RequestReason.Update ||
                            (src.GetLayoutSizeType() == LayoutSizeType.EVEN &&
                             dest.GetLayoutSizeType() != LayoutSizeType.EVEN &&
                             !dest.IsControlMode()))
                        {
                            FSLogger.Error(string.Format("Update TopAppList : {0}", info.Reason));
                            Singleton<ScreenListManager>.GetInstance().UpdateTopAppListAsync();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Runs when a status completes. This is where most work happens: initial launches and
        /// placement, moves to Default, rotation clean-up, the terminate event, and the
        /// resource-center update for each request reason.
        /// </summary>
        private void OnCompleteStatusEvent(MVState src, MVState dest, Status status, RequestInfo info)
        {
            if (!initialized)
            {
                FSLogger.Error("VirtualScreenManager is not initialized");
                return;
            }

            using (new CheckTime("MSprofile VirtualScreen " + status.ToString() + " Completed"))
            {
                switch (status)
                {
                    case Status.StateArrangement:
                        switch (info.Reason)
                        {
                            case RequestReason.Initializing:
                                // Initial order: queued apps launch first, then start-up windows
                                // are placed screen by screen from VS1 to VS8, then Eden/full-OSD,
                                // and the background is set last. VS1 runs before VS2, which is
                                // why VS1 skips entries that also belong to VS2.
                                ProcessMultiLaunchList(info.Reason);
                                ProcessInitialList(EnumVSName.VS1);
                                ProcessInitialList(EnumVSName.VS2);
                                ProcessInitialList(EnumVSName.VS3);
                                ProcessInitialList(EnumVSName.VS4);
                                ProcessInitialList(EnumVSName.VS5);
                                ProcessInitialList(EnumVSName.VS6);
                                ProcessInitialList(EnumVSName.VS7);
                                ProcessInitialList(EnumVSName.VS8);
                                ProcessInitialList(EnumVSName.EdenAndFullOSD);
                                SetBackground();
                                break;

                            //Move ResPositionInMove while changing state
                            default:
                                // Outside initializing, the multi-launch list is processed only
                                // for reasons in the configured list. The next-state check below
                                // only logs.
                                if (MVConfig.NeedToProcessMultiLaunchReasonList.Contains(info.Reason))
                                {
                                    ProcessMultiLaunchList(info.Reason);
                                }
                                MVState dstMVState = Singleton<StateMachineControl>.GetInstance().GetNextMVState();
                                if (dstMVState != null &&
                                    dstMVState.IsControlMode())
                                {
                                    FSLogger.Error("NextMVState is Control mode.");
                                }
                                break;
                        }
                        break;

                    case Status.SetVirtualScreen:
                        // This switch reads the reason from StateMachineControl's current request
                        // rather than from the info argument.
                        switch (Singleton<StateMachineControl>.GetInstance().GetRequestInfo().Reason)
                        {
                            case RequestReason.Initializing:
                                break;

                            case RequestReason.Move:
                                // After a Move, the screen-removal info is set to -1, focus
                                // returns to the first position, and queued windows go to Default.
                                Singleton<ResourceCenterControl>.GetInstance().SetMultiScreenRemoveScreenInfo(-1);
                                Singleton<FocusControl>.GetInstance().MoveFocus(MVScreenPosition.First);
                                ProcessMoveToDefaultAppList();
                                break;

                            case RequestReason.VSChange:
                                ProcessMoveToDefaultAppList();
                                break;
                        }

                        break;
                    case Status.FocusArrangement:
                        // Raising the event does not end this case. The rotation, popup, Move and
                        // partial-app steps below still run for a Terminate request.
                        if (info.Reason == RequestReason.Terminate)
                            OnMVTerminate();

                        // Clean-up runs only when the rotation type actually changed. In a normal
                        // multi-view, positions beyond the new screen count are freed, and focus
                        // past the third position returns to the first. A non-empty landscape-only
                        // list also sends focus to the first position. Last, the default state
                        // size is requested.
                        if (info.Reason == RequestReason.DeviceRotation &&
                            src.GetDeviceRotationType() != dest.GetDeviceRotationType())
                        {
                            if (dest.IsControlMode() == false &&
                                dest.IsPIPMode() == false)
                            {
                                ProcessUnusedScreenClear((MVScreenPosition)dest.GetScreenCount());
                                if (Singleton<FocusControl>.GetInstance().GetCurrentFocus() > MVScreenPosition.Third)
                                {
                                    Singleton<FocusControl>.GetInstance().MoveFocus(MVScreenPosition.First);
                                }
                            }
                            if (Singleton<VirtualScreenContext>.GetInstance().GetLandScapeOnlyListCount() != 0)
                            {
                                Singleton<FocusControl>.GetInstance().MoveFocus(MVScreenPosition.First);
                            }
                            SetDefaultStateSize();
                        }

                        // Action is a string, so it is compared with the enum member's name.
                        if (info.Action.Equals(LayoutChangeAction.Device_Rotate.ToString()))
                        {
                            CheckIfLockPopupShouldBeMovedToDefault(dest);
                        }

                        if (info.Reason == RequestReason.Move)
                        {
                            UpdateNewCompositionToRSCCenter(dest);
                        }

                        // Runs last in every FocusArrangement completion, after any popup move, so
                        // partial apps also go to Default on each state change.
                        CheckIfPartialAppShouldBeMovedToDefaultWhenChangeState();
                        break;

                    case Status.PostCondition:
                        switch (info.Reason)
                        {
                            case RequestReason.Initializing:
                                // CheckInitStateChangeDone starts returning true only from this
                                // point, when initializing reaches PostCondition completion.
                                initStateChangeDone = true;
                                Singleton<ScenarioTracker>.GetInstance().MVLaunchDoneOperationCall();
                                break;
                            case RequestReason.Move:
                                Singleton<ResourceCenterControl>.GetInstance().NotifyLayoutChangeDone();
                                break;
                            case RequestReason.VSChange:
                                break;
                            case RequestReason.Update:
                                // Reapplies the audio focus ResourceCenterControl already holds,
                                // so it is sent again after the update.
                                Singleton<ResourceCenterControl>.GetInstance().SetAudioFocus(Singleton<ResourceCenterControl>.GetInstance().CurrentAudioFocus);
                                break;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// After a Move, tells ResourceCenterControl which app is on top for each reallocated
        /// position in the new layout. Positions not in ReAllocScreenPositionList, or without a top
        /// app id, are skipped. The focused position has its audio focus forced.
        /// </summary>
        private void UpdateNewCompositionToRSCCenter(MVState dest)
        {
            FSLogger.Error("UpdateNewCompositionToRSCCenter");

            MVScreenPosition curr = Singleton<FocusControl>.GetInstance().GetCurrentFocus();
            for (MVScreenPosition screenPosition = MVScreenPosition.First; (int)screenPosition <= dest.GetScreenCount(); screenPosition = screenPosition + 1)
            {
                if (!Singleton<VirtualScreenContext>.GetInstance().ReAllocScreenPositionList.Contains(screenPosition))
                {
                    continue;
                }

                VSTopInfo topInfo = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(screenPosition);
                if (topInfo != null && topInfo.CurTopApp != null && !string.IsNullOrEmpty(topInfo.CurTopApp.AppID))
                {
                    Singleton<ResourceCenterControl>.GetInstance().SetAppToRscZone(screenPosition, topInfo.CurTopApp.AppID);
                    if (curr == screenPosition)
                    {
                        FSLogger.Error("Update to new composition. Set audio focus again.");
                        Singleton<ResourceCenterControl>.GetInstance().ForceToSetAudioFocus(screenPosition);
                    }
                }
            }

            // Runs after the loop, so forced audio focus is applied before the current focus is
            // reset. The reallocation and relaunch-order lists are cleared so the next Move starts
            // empty.
            Singleton<ResourceCenterControl>.GetInstance().ResetCurrentAudioFocus();
            Singleton<VirtualScreenContext>.GetInstance().ClearReAllocScreenPositionList();
            Singleton<VirtualScreenContext>.GetInstance().ClearRelaunchOrder();
        }

        /// <summary>
        /// Requests a full-screen layout state. Default is shrunk to 0,0,1,1, and VS1 to VS3 get
        /// the full clip rectangle. All four are set to SubScreen, and the other screens keep their
        /// geometry. Enum values are walked from Default up to, but not including, Root.
        /// </summary>
        public void SetDefaultStateSize()
        {
            FSLogger.Error("SetDefaultStateSize");
            MVState state = new MVState(MVLayoutFactory.LayoutDataManager.GetMVFullScreenLayout());
            var rectClip = new VSRect(0, 0, ResolutionConfig.MaximumPixelWidth, ResolutionConfig.MaximumPixelHeight);
            // In portrait the clip swaps width and height. For a 3840 by 2160 maximum the clip
            // becomes 2160 wide by 3840 high.
            if (Singleton<AutoRotationControl>.GetInstance().GetRotationState() == RotationState.Portrait)
            {
                rectClip = new VSRect(0, 0, ResolutionConfig.MaximumPixelHeight, ResolutionConfig.MaximumPixelWidth);
            }
            for (EnumVSName vsName = EnumVSName.Default; vsName < EnumVSName.Root; vsName++)
            {
                switch (vsName)
                {
                    case EnumVSName.Default:
                        Singleton<VirtualScreenControl>.GetInstance().SetVSGeometry(state.Name, Singleton<VirtualScreenMap>.GetInstance().VirtualScreenIndex(vsName.ToString()), 0, 0, 1, 1);
                        Singleton<VirtualScreenControl>.GetInstance().SetVirtualScreenType(
                            Singleton<VirtualScreenMap>.GetInstance().VirtualScreenIndex(vsName.ToString()),
                            Tizen.TV.Application.Window.VirtualScreenType.SubScreen);
                        break;
                    case EnumVSName.VS1:
                    case EnumVSName.VS2:
                    case EnumVSName.VS3:
                        Singleton<VirtualScreenControl>.GetInstance().SetVSGeometry(state.Name, Singleton<VirtualScreenMap>.GetInstance().VirtualScreenIndex(vsName.ToString()), rectClip.x, rectClip.y, rectClip.w, rectClip.h);
                        Singleton<VirtualScreenControl>.GetInstance().SetVirtualScreenType(
                            Singleton<VirtualScreenMap>.GetInstance().VirtualScreenIndex(vsName.ToString()),
                            Tizen.TV.Application.Window.VirtualScreenType.SubScreen);
                        break;
                    default:
                        break;
                }
            }
            // The geometry calls above are tied to this state's name, and the change is requested
            // only after all of them are set.
            Singleton<VirtualScreenControl>.GetInstance().RequestStateChange(state.Name);
        }

        /// <summary>
        /// Start-up shortcut that places VS1's initial windows before the state machine's own pass.
        /// It does nothing if a multi-launch app is queued on VS1. It sets the background early
        /// only when no other screen has initial windows; otherwise the background waits for
        /// StateArrangement completion.
        /// </summary>
        public void ProcessVS1InitialListFirstForPerformance()
        {
            FSLogger.Info("ProcessVS1InitialListFirstForPerformance");
            VirtualScreenContext.MultiLaunchAppInfo appInfo = Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchAppInfoInMultiLaunchList(EnumVSName.VS1);
            if (appInfo != null && !string.IsNullOrEmpty(appInfo.GetAppID()))
            {
                FSLogger.Error("Skip to process InitialiList first because there is a MultiLaunchInfo on VS1.");
                return;
            }

            ProcessInitialList(EnumVSName.VS1);
            if (CheckIfInitialResIDIsEmptyExceptVS1())
            {
                SetBackground();
            }
        }
    }
}
