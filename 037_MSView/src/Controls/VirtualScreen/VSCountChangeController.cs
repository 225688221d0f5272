/*
 * Reacts to virtual-screen app-count callbacks and zone window-count changes to decide where app
 * windows belong while multiview runs. The first count callback for the Default virtual screen
 * runs ProcessFirstCondition once. That scan walks the window stack, records the top usable app,
 * and fills initial ResIDs and multi-launch entries in the shared VirtualScreenContext singleton,
 * then raises OnFirstCheckDone. Later callbacks for VS1–VS5 and Eden/full-OSD are either queued to
 * DelayJobControl while a state change or delay job runs, or pushed to ScreenListManager and
 * shown. Initialize must run before any callback is acted on, and Terminate re-arms the first
 * check for the next session.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Tizen.Applications;
using Tizen.TV.Android.Utils;
using Tizen.TV.Application;
using Tizen.TV.Application.Android;
using Tizen.TV.Application.Utility;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Logger;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.ScreenOnScreen.MVLaunchData;
using Tizen.TV.ScreenOnScreen.StateMachine;
using Tizen.TV.ScreenOnScreen.VirtualScreen;
using Tizen.TV.ScreenOnScreen.VirtualScreen.Events;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.GameBar;

using static MSView.Common.MVConfig;
using static MSView.Controls.MVLayout.MVLayoutFactory;

using MSView.Common;
using MSView.Controls.Common;
using MSView.Controls.Common.Test;
using MSView.Controls.StateChange;
using MSView.Controls.AppInfo;
using MSView.Controls.MVLayout;
using MSView.Controls.Screen;
using MSView.Models.AppInfo;
using MSView.Models.Layout;
using MSView.Models.MVLayout;
using MSView.Models.Multiview;
using static MSView.Models.Screen.Screen;
using MSView.Models.VirtualScreeen.VSInfo;
using MSView.Controls.SourceInfo;

namespace MSView.Controls.VirtualScreen
{
    internal class VSCountChangeController
    {
        /// <summary>
        /// App IDs skipped as Screen 1 candidates during the first scan. The multiview setup app
        /// among them is still noted through isTopAppMVSetupApp when it lies above the first
        /// accepted window.
        /// </summary>
        private static readonly List<string> IgnoreAppListWhenCheckingFirstCondition = new List<string>() { "com.quavilor.tv.multiscreen",
                                                                                                            "com.quavilor.tv.multiviewsetupapp" };

        /// <summary>
        /// Used only to move windows into the Default virtual screen; every call passes -1 and an
        /// empty string as the trailing arguments.
        /// </summary>
        private VSCommonController commonController;

        /// <summary>
        /// True until the first Default-VS count callback is taken. While true, callbacks for
        /// VS1–VS5 and Eden/full-OSD are dropped. Terminate sets it back so a new session repeats
        /// the first check.
        /// </summary>
        private bool needToCheckDefaultVS = true;
        /// <summary>
        /// Gate for every handler. The constructor subscribes to events at once, but events that
        /// arrive before Initialize sets this are dropped, not queued.
        /// </summary>
        private bool isInitDone = false;


        /// <summary>
        /// Raised with false when the first scan finds no usable window outside an app-booting
        /// launch, otherwise with true. The empty delegate initializer lets it be raised with no
        /// subscribers and no null check.
        /// </summary>
        public delegate void NotifyFirstCheckDone(bool success);
        public event NotifyFirstCheckDone OnFirstCheckDone = delegate { };
        /// <summary>
        /// Window depths in bits as reported in stack info. During the first scan 32-bit windows
        /// are skipped except the Android launcher's. A 24-bit top window counts as a full-screen
        /// app.
        /// </summary>
        private const int Window32Bit = 32;
        private const int Window24Bit = 24;
        public VSCountChangeController()
        {
            VirtualScreenControl.GetInstance().SetMessageCallback(IntPtr.Zero);
            // Live path for app-count callbacks. A callback that has to be deferred comes back
            // later through the DelayJobControl ZoneCntChange event subscribed in Initialize.
            VirtualScreenControl.GetInstance().OnChangeAppCntOnVS += new EventHandler(OnChangeAppCntOnVS);

            //For Post Condition
            ScreenListManager.GetInstance().OnScreenCountChange += new ScreenListManager.NotifyScreenCountChange(OnScreenCountChanged);
            ScreenListManager.GetInstance().OnEdenAndFullOSDVSChange += new ScreenListManager.EdenAndFullOSDVSChange(OnEdenAndFullOSDVSChanged);

            //For Precondition
            needToCheckDefaultVS = true;

            //For Common
            commonController = new VSCommonController();
        }

        /// <summary>
        /// Opens the isInitDone gate and subscribes to replayed ZoneCntChange delay jobs. Calling
        /// it twice without Terminate would subscribe the handler twice, so each replayed job would
        /// then be processed twice.
        /// </summary>
        public void Initialize()
        {
            FSLogger.Info();

            isInitDone = true;
            Singleton<DelayJobControl>.GetInstance().OnZoneCntChange += OnChangeAppCntOnVSDelayedEvent;
        }

        public void Terminate()
        {
            FSLogger.Info();

            isInitDone = false;

            // Reset so that, after the next Initialize, the first Default-VS callback runs
            // ProcessFirstCondition again.
            needToCheckDefaultVS = true;

            Singleton<DelayJobControl>.GetInstance().OnZoneCntChange -= OnChangeAppCntOnVSDelayedEvent;

            // Clears the same three CHANGE_APP skips (FULL, SCREEN_1 and 200) that
            // ProcessFirstCondition sets, keeping the two calls paired.
            VirtualScreenControl.GetInstance().UnsetCallbackSkip(VirtualScreenControl.CallbackSkipType.CHANGE_APP, (int)MVScreenPosition.FULL);
            VirtualScreenControl.GetInstance().UnsetCallbackSkip(VirtualScreenControl.CallbackSkipType.CHANGE_APP, (int)MVScreenPosition.SCREEN_1);
            VirtualScreenControl.GetInstance().UnsetCallbackSkip(VirtualScreenControl.CallbackSkipType.CHANGE_APP, 200);
        }

        /// <summary>
        /// Handles a change in the number of windows on one zone. A rise with a 24-bit top window
        /// pulls the Eden and listed partial apps back to the Default VS. Two or more windows with
        /// a full-screen top move the windows beneath it there too. When the zone empties and the
        /// previous top was a mobile or USB camera app, several skip checks run first. After them,
        /// the code either exits multiview or removes that screen.
        /// </summary>
        private void OnScreenCountChanged(MVScreenPosition zoneType, int preCount, int curCount, VSScreenInfo preTopApp, VSScreenInfo curTopApp)
        {
            FSLogger.Error($"OnScreenCountChanged screenPos:[{zoneType}] [{preCount}][{preTopApp.AppID}] -> [{curCount}][{curTopApp.AppID}]");

            if (!isInitDone)
            {
                FSLogger.Error("VirtualScreenManager is not initialized");
                return;
            }

            // Example: preCount 1 → curCount 2 with curTopApp depth 24 means a new full-screen
            // window arrived, so both move steps run. A drop from 2 to 1, or a 32-bit top, skips
            // them.
            if (preCount < curCount && curTopApp.Depth == Window24Bit)
            {
                MoveEdenAppToDefaultZone();
                MovePartialAppToDefualtZoneWhenAssignApp();
            }

            // Independent of the block above, so a rise to two with a 24-bit top runs both blocks.
            // An Android app of any depth also counts as full-screen here.
            if (curCount >= 2 && IsWindowFullscreenApp(curTopApp))
            {
                MoveBelowAppsToDefaultZone(zoneType, curTopApp);
            }
            FSLogger.Error($"OnScreenCountChanged preCount[{preCount}] curCount[{curCount}]");
            FSLogger.Error($"preTopApp [{preTopApp.AppID}][{preTopApp.Depth}][{preTopApp.PID}][{preTopApp.ResID}][{preTopApp.Width}][{preTopApp.Height}]");
            FSLogger.Error($"curTopApp [{curTopApp.AppID}][{curTopApp.Depth}][{curTopApp.PID}][{curTopApp.ResID}][{curTopApp.Width}][{curTopApp.Height}]");

            // If the previous top app was queued to move to Default after an app combination
            // change, this count change comes from that move. The entry is consumed by its ResID
            // and the event ends here, so each queued move suppresses one event.
            VirtualScreenContext.VSContextAppInfo moveToDefaultApp = Singleton<VirtualScreenContext>.GetInstance().MoveToDefaultAppList.Find(app => app.AppID.Equals(preTopApp.AppID));
            if (moveToDefaultApp != null)
            {
                FSLogger.Error("Ignore this event due to app combination change.");
                Singleton<VirtualScreenContext>.GetInstance().RemoveMoveAppFromDefaultAppList(moveToDefaultApp.ResID);
                return;
            }

            // Prefers the pending next state while a transition is under way and falls back to the
            // current state; with neither, nothing further is done.
            MVState currState = Singleton<StateMachineControl>.GetInstance().GetNextMVState() ?? Singleton<StateMachineControl>.GetInstance().GetCurMVState();
            if (currState == null)
            {
                FSLogger.Error("NextState is null");
                return;
            }

            // Only an emptied zone can lead to exit or screen removal. Any other count ends here,
            // after the move steps above.
            if (curCount == 0)
            {
                // Only a mobile app or the USB camera app as the previous top is handled when the
                // zone empties. For any other app the screen stays as it is.
                if (!MobileAppList.Contains(preTopApp.AppID) && !"com.quavilor.tv.UsbCameraApp".Contains(preTopApp.AppID))
                {
                    return;
                }

                // A removal started from the contextual menu is not handled here unless the zone
                // holds mobile content. The flag is cleared so it covers one event only.
                if (Singleton<VirtualScreenContext>.GetInstance().IsRemoveScreenByMenu && Singleton<ScreenManager>.GetInstance().GetContentType(zoneType) != ScreenContentType.Mobile)
                {
                    FSLogger.Error("Remove screen by contextualMenu");
                    Singleton<VirtualScreenContext>.GetInstance().IsRemoveScreenByMenu = false;
                    return;
                }

                // Without a menu removal, a zone whose content type is already Mobile is switching
                // to mobile content. It is kept, not removed.
                if (!Singleton<VirtualScreenContext>.GetInstance().IsRemoveScreenByMenu && Singleton<ScreenManager>.GetInstance().GetContentType(zoneType) == ScreenContentType.Mobile)
                {
                    FSLogger.Error("Change Screen to mobile");
                    return;
                }

                // Events raised while the state machine's change request is a relaunch are
                // ignored.
                if (Singleton<Tizen.TV.ScreenOnScreen.StateMachine.StateMachine>.GetInstance().ChangeRequestInfo.Reason == RequestReason.RELAUNCH)
                {
                    FSLogger.Error("Skip this event. reason:[Relaunch]");
                    return;
                }

                // For the Screen2 screen type the whole multiview exits, with USBCAM for the
                // camera app and MOBILE_DISCONNECT otherwise. Any other screen type removes only
                // this zone through StateChangeFacade.
                switch (currState.GetScreenType())
                {
                    case ScreenType.Screen2:
                        // An Invalid content type for the zone skips the exit request; the log
                        // names this case RemoveScreen.
                        if (Singleton<ScreenManager>.GetInstance().GetContentType(zoneType) == ScreenContentType.Invalid)
                        {
                            FSLogger.Error("Skip this event. reason:[RemoveScreen]");
                            return;
                        }

                        if ("com.quavilor.tv.UsbCameraApp".Contains(preTopApp.AppID))
                        {
                            Singleton<Exiter>.GetInstance().RequestExit(MultiViewOffReason.USBCAM, false);
                        }
                        else
                        {
                            Singleton<Exiter>.GetInstance().RequestExit(MultiViewOffReason.MOBILE_DISCONNECT, false);
                        }
                        break;
                    default:
                        Singleton<StateChangeFacade>.GetInstance().RemoveScreen(zoneType, false);
                        break;
                }
            }
        }

        /// <summary>
        /// Watches the Eden/full-OSD virtual screen. An empty screen (curCount 0) is ignored. If
        /// the remaining top window is 24-bit, it is recorded as the last unsupported app and
        /// multiview exits with NOT_SUPPORTED_APP.
        /// </summary>
        private void OnEdenAndFullOSDVSChanged(int preCount, int curCount, VSScreenInfo preTopApp, VSScreenInfo curTopApp)
        {
            FSLogger.Error($"OnScreenCountChanged preCount:[{preCount}] -> curCount:[{curCount}] preTopApp:[{preTopApp.AppID}] curTopApp:[{curTopApp.AppID}][{curTopApp.Depth}]");

            if (curCount < 1)
            {
                return;
            }

            if (curTopApp.Depth == Window24Bit)
            {
                FSLogger.Error("Alpha has been changed to 24bit. Exit Multiview");
                Singleton<VirtualScreenContext>.GetInstance().LastNotSupportAppInfo = new VirtualScreenContext.VSContextAppInfo(curTopApp.AppID, curTopApp.ResID, curTopApp.Depth, curTopApp.PID);
                Singleton<Exiter>.GetInstance().RequestExit(MultiViewOffReason.NOT_SUPPORTED_APP, false);
            }
        }

        /// <summary>
        /// Replay path from DelayJobControl. isDelayJob true keeps CheckIfDelayJob from deferring
        /// the job it is replaying.
        /// </summary>
        private void OnChangeAppCntOnVSDelayedEvent(object sender, EventArgs args)
        {
            UpdateAppList(sender, args, true);
        }

        /// <summary>
        /// Live callback path. isDelayJob false lets the update be deferred while a delay job is
        /// being processed.
        /// </summary>
        private void OnChangeAppCntOnVS(object sender, EventArgs args)
        {
            UpdateAppList(sender, args, false);
        }

        /// <summary>
        /// Dispatches an app-count callback by the VS that its vsid maps to. The first Default-VS
        /// callback runs the first-condition scan, and later ones are only logged. VS1–VS5 and
        /// Eden/full-OSD callbacks are dropped before that scan and queued as delay jobs when the
        /// state machine or DelayJobControl is busy. Otherwise they update ScreenListManager and
        /// show the windows. Arguments that are not AppCntEventArgs are ignored.
        /// </summary>
        private void UpdateAppList(object sender, EventArgs args, bool isDelayJob = false)
        {
            // CheckTime times the whole handler; chk.Check marks the point after the windows were
            // shown.
            using (CheckTime chk = new CheckTime($"OnChangeAppCntOnVS UpdateAppList isDelayJob:[{isDelayJob}]"))
            {
                if (!isInitDone)
                {
                    FSLogger.Error("VSCountChangeManager is not initialized yet.");
                    return;
                }

                if (args is AppCntEventArgs)
                {
                    AppCntEventArgs e = args as AppCntEventArgs;
                    // The vsid from the callback JSON is mapped through ScreenManager; names
                    // outside the listed cases fall to default and do nothing.
                    EnumVSName vsName = Singleton<ScreenManager>.GetInstance().GetVSName(e.json.clientlist.vsid);

                    switch (vsName)
                    {
                        case EnumVSName.Default:
                            {
                                // The flag is cleared before processing, so a failed first check
                                // that raises OnFirstCheckDone(false) is not retried until
                                // Terminate.
                                if (needToCheckDefaultVS)
                                {
                                    needToCheckDefaultVS = false;
                                    ProcessFirstCondition(e);
                                }
                                else
                                {
                                    FSLogger.Error("Do not handle vs0 cnt callback during multiview working");
                                }
                            }
                            break;
                        case EnumVSName.VS1:
                        case EnumVSName.VS2:
                        case EnumVSName.VS3:
                        case EnumVSName.VS4:
                        case EnumVSName.VS5:
                        case EnumVSName.EdenAndFullOSD:
                            {
                                // Before the first check, these callbacks are dropped outright
                                // rather than queued as delay jobs.
                                if (needToCheckDefaultVS)
                                {
                                    FSLogger.Error($"Do not handle {vsName} cnt callback during before process first condition.");
                                    return;
                                }

                                // Deferred when the state machine is changing with a reason other
                                // than NONE, or when a delay job is in progress and this call is
                                // not the replay. The job is queued with the original sender and
                                // args, so it returns intact through
                                // OnChangeAppCntOnVSDelayedEvent.
                                if ((Singleton<StateMachineControl>.GetInstance().IsChangingStatus() &&
                                     Singleton<StateMachineControl>.GetInstance().GetRequestInfo().Reason != RequestReason.NONE)
                                     || CheckIfDelayJob(isDelayJob))
                                {
                                    FSLogger.Error("********************************************************************");
                                    FSLogger.Error("Current[" + Singleton<StateMachineControl>.GetInstance().GetCurStatus().ToString() + "] it is not PostCondition or Init. Delay this request");
                                    FSLogger.Error("********************************************************************");
                                    Singleton<DelayJobControl>.GetInstance().AddDelayJob(DelayJobControl.DelayJobType.ZoneCntChange, sender, args, MultiViewOffReason.OTHERS);
                                    return;
                                }

                                // The list is updated before windows are shown. SetWindowShow then
                                // removes each window's ResID from this VS's initial ResID list.
                                Singleton<ScreenListManager>.GetInstance().UpdateAppList(e);
                                SetWindowShow(vsName, e.json.clientlist.infoList);

                                chk.Check();
                            }
                            break;
                        default:
                            {
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Example: a delay job is running and the live callback arrives, so the result is true and
        /// the callback is deferred. The same state on the replay path gives false.
        /// </summary>
        private bool CheckIfDelayJob(bool isDelayJob)
        {
            return Singleton<DelayJobControl>.GetInstance().IsProcessingDelayJob() && !isDelayJob;
        }

        /// <summary>
        /// Decides the initial Screen 1/Screen 2 assignment from the window stack. It collects
        /// candidate windows and records the tv-viewer window. Then it either trusts a VS1
        /// multi-launch entry already set, or derives the assignment from the top candidate. After
        /// deriving, it fills Screen 1 if still empty, adjusts the launch state for ultra-wide game
        /// mode and ratio info, and sets the CHANGE_APP skips. Each path raises OnFirstCheckDone
        /// exactly once.
        /// </summary>
        private void ProcessFirstCondition(AppCntEventArgs e)
        {
            MVLogger.Error(MVLogger.MVScenario.PF, "ProcessFirstCondition");

            List<VSStackInfo> appList = GetMultiviewSupported24bitWindowList(e, out bool isTopAppMLED, out bool isTopAppMVSetupApp, out bool isTopAppNotSupportedAppCase);

            bool isMVRunningByAppBooting = Singleton<MVInfoController>.GetInstance().LaunchInfo.LaunchType == LaunchInfo.LaunchTypeEnum.AppBooting;
            // An app-booting launch may go on with an empty list, because the multi-launch path
            // below does not need a top app. Any other launch fails here at once.
            if (appList.Count < 1 && !isMVRunningByAppBooting)
            {
                MVLogger.Error(MVLogger.MVScenario.PF, "Fail to get appList.");
                OnFirstCheckDone(false);
                return;
            }

            // Runs before any assignment so TVViewerAppInfo matches this stack. The tv-viewer
            // steps below read it to give VS1 the existing window.
            CheckTVViewerAppInfo(appList);

            if (CheckIfMultiLaunchCase())
            {
                MVLogger.Error(MVLogger.MVScenario.PF, "Screen1 app is already determined.");
                // appList.First() is read only when the setup app is not on top and the launch is
                // not app booting. That also keeps First() away from the empty list an app-booting
                // launch may bring.
                if (!(isTopAppMVSetupApp || isMVRunningByAppBooting))
                {
                    CheckIfTopAppIncludeMultiLaunchAppList(appList.First(), isTopAppNotSupportedAppCase);
                    OnFirstCheckDone(true);
                }
                else
                {
                    MVLogger.Error(MVLogger.MVScenario.PF, "Don't need to check if top app include in MultiLaunchList. Because FullHome exists on Top.");
                    OnFirstCheckDone(true);
                }
                return;
            }

            // An empty list reaching this point can only come from an app-booting launch that is
            // not a multi-launch case.
            if (appList.Count < 1)
            {
                MVLogger.Error(MVLogger.MVScenario.PF, "Fail to get appList.");
                OnFirstCheckDone(false);
                return;
            }

            VSStackInfo topApp = appList.First();

            // The order of these calls matters. The top app is assigned first, then VS1 is filled
            // only if still empty. The ultra-wide and ratio steps read the VS1 initial ResIDs,
            // multi-launch entry and launch state that the earlier steps set.
            CheckTopAppInfoToDetermineScreenToAssign(topApp, isTopAppMLED, isTopAppMVSetupApp);
            CheckIfScreen1AppIsDetermined();
            CheckIfUltraWideGameMode(topApp);
            CheckIfRequiredRatioInformationDelivery();

            // These three skips are set only on this path; Terminate unsets the same positions.
            VirtualScreenControl.GetInstance().SetCallbackSkip(VirtualScreenControl.CallbackSkipType.CHANGE_APP, (int)MVScreenPosition.FULL);
            VirtualScreenControl.GetInstance().SetCallbackSkip(VirtualScreenControl.CallbackSkipType.CHANGE_APP, (int)MVScreenPosition.SCREEN_1);
            VirtualScreenControl.GetInstance().SetCallbackSkip(VirtualScreenControl.CallbackSkipType.CHANGE_APP, 200);

            OnFirstCheckDone(true);
        }

        /// <summary>
        /// Hands the top window's ResID to the first multi-launch entry whose app matches the top
        /// app, or where both apps are mobile. The Android launcher is first resolved to the
        /// foreground Android app ID. A tv-viewer app keeps its entry; other apps have the entry
        /// replaced by the initial ResID. The exception is a not-supported top case whose matched
        /// app is locked: that entry is kept so the app is launched again. Only the first match is
        /// processed.
        /// </summary>
        private void CheckIfTopAppIncludeMultiLaunchAppList(VSStackInfo topAppInfo, bool isTopAppNotSupportedAppCase)
        {
            MVLogger.Error(MVLogger.MVScenario.PF, $"CheckIfTopAppIncludeMultiLaunchAppList topAppInfo:[{topAppInfo.AppID}] isTopAppNotSupportedAppCase:[{isTopAppNotSupportedAppCase}]");

            string appID = topAppInfo.AppID.Equals("com.quavilor.tv.android-launcher") ? Tizen.TV.Application.Android.AppContext.GetCurrentAndroidApplicationId() : topAppInfo.AppID;
            MVLogger.Error(MVLogger.MVScenario.PF, "TopAppID:[" + appID + "]");

            foreach (KeyValuePair<EnumVSName, VirtualScreenContext.MultiLaunchAppInfo> item in (Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchList()).OrEmptyIfNull())
            {
                // Example: the top app is a mobile app and VS2 holds a different mobile app. The
                // IDs differ, but both are in MobileAppList, so VS2 matches and receives the top
                // window.
                if ((!appID.Equals(item.Value.GetAppID())) &&
                    (!( MobileAppList.Contains(item.Value.GetAppID()) && MobileAppList.Contains(appID) ))
                )
                {
                    continue;
                }

                MVLogger.Error(MVLogger.MVScenario.PF, $"{appID} exist in MultiLaunchList. EnumVSName:[{item.Key}]");
                if (TvViewerList.Contains(appID))
                {
                    Singleton<VirtualScreenContext>.GetInstance().AddInitialResID(item.Key, topAppInfo.ResID, topAppInfo.Depth, appID);
                }
                else
                {
                    AppInformation info = Singleton<AppInformationDataManager>.GetInstance().GetAppInformation(item.Value.GetAppID());
                    if (isTopAppNotSupportedAppCase && info != null && info.IsLocked())
                    {
                        FSLogger.Error("This app is locked. Need to launch again to show lock popup.");
                    }
                    else
                    {
                        Singleton<VirtualScreenContext>.GetInstance().RemoveMultiLaunchList(item.Key);
                        Singleton<VirtualScreenContext>.GetInstance().AddInitialResID(item.Key, topAppInfo.ResID, topAppInfo.Depth, appID);
                    }
                }
                break;
            }
        }

        /// <summary>
        /// Walks the stack entries in the order received and returns the windows that can take
        /// Screen 1; the first is treated as the top app later. Three flags describe windows above
        /// the first accepted one. Unresolvable, ignored, unsupported and resource-blocked windows
        /// are not added, though some still seed initial ResIDs for multi-launch entries. The scan
        /// stops once tv-viewer is added.
        /// </summary>
        private List<VSStackInfo> GetMultiviewSupported24bitWindowList(AppCntEventArgs e, out bool isTopAppMLED, out bool isTopAppMVSetupApp, out bool isTopAppNotSupportedAppCase)
        {
            MVLogger.Error(MVLogger.MVScenario.PF, "GetMultiviewSupported24bitWindowList START");
            List<VSStackInfo> appList = new List<VSStackInfo>();
            bool isAlreadyFind24Bit = false;
            isTopAppMLED = false;
            isTopAppMVSetupApp = false;
            isTopAppNotSupportedAppCase = false;

            // Stays 0 when Android-on-Tizen is unsupported or the launcher has no process, which
            // disables the launcher match below.
            int pidOfAndroidLauncherApp = 0;

            if (CommonConfig.IsAndroidOnTizenSupport)
            {
                ApplicationRunningContext androidAppContext = new ApplicationRunningContext("com.quavilor.tv.android-launcher");
                pidOfAndroidLauncherApp = androidAppContext.ProcessId;
                MVLogger.Error(MVLogger.MVScenario.PF, $"com.quavilor.tv.android-launcher's PID:[{pidOfAndroidLauncherApp}]");
            }

            foreach (StackInfo info in e.json.clientlist.infoList)
            {
                MVLogger.Error(MVLogger.MVScenario.PF, $"StackInfo Depth:[{info.depth}] PID:[{info.pid}] ResID:[{info.res_id}]");

                string appID = string.Empty;
                bool isAndroidApp = false;
                // A 32-bit window passes only as the Android launcher's process before any window
                // is accepted. The MLED check runs first and does not change that, so an MLED
                // window is flagged and then skipped by continue.
                if (info.depth == Window32Bit)
                {
                    if (CommonConfig.IsSupportMLEDMultiview && !isAlreadyFind24Bit && GetValidAppIDByPID(info.pid, out appID) && appID.Equals("com.quavilor.tv.mledmultiview"))
                    {
                        MVLogger.Error(MVLogger.MVScenario.PF, "com.quavilor.tv.mledmultiview exists");

                        isTopAppMLED = true;
                    }

                    if (CommonConfig.IsAndroidOnTizenSupport && pidOfAndroidLauncherApp != 0 &&
                        !isAlreadyFind24Bit && GetValidAppIDByPID(info.pid, out appID) && info.pid.Equals(pidOfAndroidLauncherApp))
                    {
                        MVLogger.Error(MVLogger.MVScenario.PF, $"This window is {appID}");
                        isAndroidApp = true;
                    }
                    else
                    {
                        continue;
                    }
                }

                // For the Android launcher window appID was already resolved by the 32-bit check
                // and is not looked up again.
                if (!isAndroidApp && !GetValidAppIDByPID(info.pid, out appID))
                {
                    MVLogger.Error(MVLogger.MVScenario.PF, "AppID is null or empty.");
                }
                else if (IgnoreAppListWhenCheckingFirstCondition.Contains(appID))
                {
                    if (!isAlreadyFind24Bit && appID.Equals("com.quavilor.tv.multiviewsetupapp"))
                    {
                        MVLogger.Error(MVLogger.MVScenario.PF, "com.quavilor.tv.multiviewsetupapp exists");
                        isTopAppMVSetupApp = true;
                    }
                }
                else if (!CheckIfSupportMultiview(appID))
                {
                    MVLogger.Error(MVLogger.MVScenario.PF, $"[{appID}] is multiview not supported app.");
                    if (!isAlreadyFind24Bit)
                    {
                        isTopAppNotSupportedAppCase = true;
                    }
                }
                else
                {
                    // An Android app that is already in the multi-launch list gets that VS seeded
                    // with this window and its entry removed. The window is still evaluated below
                    // for Screen 1.
                    if (isAndroidApp && IsAndroidAppIncludedOnMultiLaunchList(appID, out EnumVSName vsName))
                    {
                        AddInitialInfoAndRemoveMultiLaunchInfo(info, vsName, appID);
                    }

                    // Example: an app that cannot get Screen 1 resources is not added. If it has a
                    // multi-launch entry, its window is given to that VS. A mobile app falls back
                    // to the screen-mirroring app's entry.
                    if (!Singleton<ScreenResourceControl>.GetInstance().IsAppCanBeLaunchedOnScreen(MVScreenPosition.SCREEN_1, appID))
                    {
                        MVLogger.Error(MVLogger.MVScenario.PF, $"[{appID}] can not be executed on Screen1 due to resource issue.");
                        if (Singleton<VirtualScreenContext>.GetInstance().TryGetMultiLaunchAppInfoInMultiLaunchListByAppID(appID, out EnumVSName key, out VirtualScreenContext.MultiLaunchAppInfo app))
                        {
                            Singleton<VirtualScreenContext>.GetInstance().AddInitialResID(key, info.res_id, info.depth, appID);
                        }
                        else if (MobileAppList.Contains(appID) && Singleton<VirtualScreenContext>.GetInstance().TryGetMultiLaunchAppInfoInMultiLaunchListByAppID("org.tizen.ScreenMirroring-app-tv", out EnumVSName vsName2, out VirtualScreenContext.MultiLaunchAppInfo app2))
                        {
                            Singleton<VirtualScreenContext>.GetInstance().AddInitialResID(vsName2, info.res_id, info.depth, appID);
                        }
                    }
                    else if (appID.Equals("org.tizen.ScreenMirroring-app-tv") && CommonConfig.IsDexMirroring)
                    {
                        MVLogger.Error(MVLogger.MVScenario.PF, "This is dex mirroring. Show toast popup");
                    }
                    else
                    {
                        // isAlreadyFind24Bit turns true on the first added window. From then on,
                        // flags can no longer change, and 32-bit windows, the Android launcher
                        // included, are skipped.
                        appList.Add(new VSStackInfo(info, appID));
                        if (!isAlreadyFind24Bit)
                        {
                            isAlreadyFind24Bit = true;
                        }

                        // Example: stack [32-bit overlay, app A, tv-viewer, app B], all other
                        // windows 24-bit and supported, yields [A, tv-viewer]. B is never reached.
                        if (isAlreadyFind24Bit && appID.Equals("org.tizen.tv-viewer"))
                        {
                            MVLogger.Error(MVLogger.MVScenario.PF, "Find the lowest 24bit app window.");
                            break;
                        }
                    }
                }
            }

            MVLogger.Error(MVLogger.MVScenario.PF, "GetMultiviewSupported24bitWindowList END");
            return appList;
        }

        /// <summary>
        /// Full-screen means a 24-bit window or any window of an Android app.
        /// </summary>
        private static bool IsWindowFullscreenApp(VSScreenInfo curTopApp)
        {
            return curTopApp.Depth == Window24Bit || Singleton<AppInformationDataManager>.GetInstance().IsAndroidApp(curTopApp.AppID);
        }

        /// <summary>
        /// Only the Android launcher ID is looked up, through the foreground Android app ID. vsName
        /// is Invalid whenever false is returned.
        /// </summary>
        private bool IsAndroidAppIncludedOnMultiLaunchList(string appID, out EnumVSName vsName)
        {
            FSLogger.Error();

            vsName = EnumVSName.Invalid;
            if (appID.Equals("com.quavilor.tv.android-launcher"))
            {
                string androidAppId = Tizen.TV.Application.Android.AppContext.GetCurrentAndroidApplicationId();
                if (Singleton<VirtualScreenContext>.GetInstance().TryGetMultiLaunchAppInfoInMultiLaunchListByAppID(androidAppId, out vsName, out VirtualScreenContext.MultiLaunchAppInfo app))
                {
                    FSLogger.Error($"IsAndroidAppIncludedOnMultiLaunchList appID:[{androidAppId}] vsName:[{vsName}]");
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Seeds the VS with this existing window and then drops its multi-launch entry, so the
        /// entry is replaced by the window.
        /// </summary>
        private void AddInitialInfoAndRemoveMultiLaunchInfo(StackInfo info, EnumVSName vsName, string appID)
        {
            FSLogger.Error($"AddInitialInfoAndRemoveMultiLaunchInfo appID:[{appID}] vsName:[{vsName}]");
            Singleton<VirtualScreenContext>.GetInstance().AddInitialResID(vsName, info.res_id, info.depth, appID);
            Singleton<VirtualScreenContext>.GetInstance().RemoveMultiLaunchList(vsName);
        }

        /// <summary>
        /// PID 0 is rejected up front with an empty appid. Otherwise true means the PID resolved to
        /// a non-empty app ID.
        /// </summary>
        private bool GetValidAppIDByPID(int pid, out string appid)
        {
            if (pid == 0)
            {
                FSLogger.Error("Skip to check pid 0. pid 0 is not an app.");
                appid = string.Empty;
                return false;
            }

            appid = CommonExtension.GetAppIDByPID(pid);
            return !string.IsNullOrEmpty(appid);
        }
        /// <summary>
        /// True only when launch info is set, its LaunchBy is in MultiLaunchCaseList, and VS1
        /// already has a multi-launch entry with a non-empty app ID.
        /// </summary>
        private bool CheckIfMultiLaunchCase()
        {
            if (!Singleton<MVInfoController>.GetInstance().LaunchInfo.IsSet)
            {
                MVLogger.Error(MVLogger.MVScenario.PF, "LaunchInfo is not set.");
                return false;
            }

            if (!MVConfig.MultiLaunchCaseList.Contains(Singleton<MVInfoController>.GetInstance().LaunchInfo.LaunchBy))
            {
                MVLogger.Error(MVLogger.MVScenario.PF, "This is not MultiLaunch case.");
                return false;
            }

            VirtualScreenContext.MultiLaunchAppInfo result = Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchAppInfoInMultiLaunchList(EnumVSName.VS1);
            if (result != null && !string.IsNullOrEmpty(result.GetAppID()))
            {
                MVLogger.Error(MVLogger.MVScenario.PF, "Screen1 MultiLaunch AppInfo is determined. AppID:[" + result.GetAppID() + "]");
                return true;
            }

            MVLogger.Error(MVLogger.MVScenario.PF, "Screen1 MultiLaunch AppInfo is empty or AppID is empty.");
            return false;
        }

        /// <summary>
        /// Stores the first tv-viewer window of the list as TVViewerAppInfo with PID 0, or sets it
        /// to null, so no value from an earlier scan is left behind.
        /// </summary>
        private void CheckTVViewerAppInfo(List<VSStackInfo> appList)
        {
            MVLogger.Error(MVLogger.MVScenario.PF, "CheckTVViewerAppInfo");

            VSStackInfo info = appList.Find(app => app.AppID.Equals("org.tizen.tv-viewer"));
            if (info != null)
            {
                Singleton<VirtualScreenContext>.GetInstance().TVViewerAppInfo = new VirtualScreenContext.VSContextAppInfo(info.AppID, info.ResID, info.Depth, 0);
            }
            else
            {
                Singleton<VirtualScreenContext>.GetInstance().TVViewerAppInfo = null;
            }
        }

        /// <summary>
        /// Assigns the top window. Mobile apps go to VS2 and set a mobile launch state, and a
        /// tv-viewer top uses the source-based logic. Any other app becomes VS1's initial window.
        /// </summary>
        private void CheckTopAppInfoToDetermineScreenToAssign(VSStackInfo app, bool isTopAppMLED, bool isTopAppMVSetupApp)
        {
            MVLogger.Error(MVLogger.MVScenario.PF, $"CheckTopAppInfo isTopAppMLED:[{isTopAppMLED}] isTopAppMVSetupApp:[{isTopAppMVSetupApp}]");
            MVLogger.Error(MVLogger.MVScenario.PF, $"TopAppInfo AppID:[{app.AppID}] Depth:[{app.Depth}] PID:[{app.PID}] ResID:[{app.ResID}]");

            // Mobile case
            if (MobileAppList.Contains(app.AppID))
            {
                MVLogger.Error(MVLogger.MVScenario.PF, app.AppID + " will be assigned to Screen2");
                CheckTopAppMobileCase(app);
                SetLaunchStateMobileCase();
                return;
            }

            if ("org.tizen.tv-viewer".Equals(app.AppID))
            {
                CheckTopAppTVViewerCase(isTopAppMLED, isTopAppMVSetupApp);
            }
            else
            {
                Singleton<VirtualScreenContext>.GetInstance().AddInitialResID(EnumVSName.VS1, app.ResID, app.Depth, app.AppID);
                VirtualScreenContext.MultiLaunchAppInfo vs2Item = Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchAppInfoInMultiLaunchList(EnumVSName.VS2);
                // A VS2 multi-launch entry for the same app as the top is dropped, unless it is
                // tv-viewer or its metadata asks for Auto maximization. Example: app A on top with
                // VS2 also queued for A and non-Auto metadata ends with only VS1 holding A.
                if (vs2Item != null && app.AppID.Equals(vs2Item.GetAppID()) && !"org.tizen.tv-viewer".Equals(vs2Item.GetAppID()) &&
                    (Singleton<AppInformationDataManager>.GetInstance().GetAppMetaData(vs2Item.GetAppID())?.MultiviewScreenMaximizationType != AppMetadata.ScreenMaximizationType.Auto))
                {
                    Singleton<VirtualScreenContext>.GetInstance().RemoveMultiLaunchList(EnumVSName.VS2);
                }
            }
        }

        /// <summary>
        /// Chooses VS1's viewer from the current source. If the mapped viewer is tv-viewer itself,
        /// the existing window goes to VS1. Otherwise another viewer app is queued for VS1 with
        /// that source, and the PBP combination is checked.
        /// </summary>
        private void CheckTopAppTVViewerCase(bool isTopAppMLED, bool isTopAppMVSetupApp)
        {
            MVLogger.Error(MVLogger.MVScenario.PF, "CheckTopAppTVViewerCase");
            Source sourceType = GetCurrentSourceType();

            MVLogger.Error(MVLogger.MVScenario.PF, $"SourceType:[{sourceType}]");

            // An EXT45 source, an MLED window on top, or the setup app on an MLED-capable model
            // replaces the source with the last focused MLED multiview source.
            if (sourceType == Source.EXT45 || isTopAppMLED || (isTopAppMVSetupApp && CommonConfig.IsSupportMLEDMultiview))
            {
                Source source = ExtSourceInfoHandler.GetMledMultiviewLastFocusedSource();

                MVLogger.Error(MVLogger.MVScenario.PF, $"Cannot process {sourceType} -> change to {source}");
                sourceType = source;
            }

            string appID = Singleton<MVMultiHDMIController>.GetInstance().GetTVViewerAppID(sourceType, MVScreenPosition.FULL);
            VirtualScreenContext.VSContextAppInfo tvViewerAppInfo = Singleton<VirtualScreenContext>.GetInstance().TVViewerAppInfo;
            if ("org.tizen.tv-viewer".Equals(appID))
            {
                MVLogger.Error(MVLogger.MVScenario.PF, "Assign tv-viewer app first");
                Singleton<VirtualScreenContext>.GetInstance().AddInitialResID(EnumVSName.VS1, tvViewerAppInfo.ResID, tvViewerAppInfo.Depth, tvViewerAppInfo.AppID);
                VirtualScreenContext.MultiLaunchAppInfo vs2Item = Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchAppInfoInMultiLaunchList(EnumVSName.VS2);
                if (vs2Item != null && "org.tizen.tv-viewer".Equals(vs2Item.GetAppID()) &&
                    Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchSourceInfo(vs2Item.GetAppID()) != null)
                {
                    VirtualScreenContext.LaunchSourceInfo sourceInfo = Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchSourceInfo(vs2Item.GetAppID());

                    // The source info is read before the entry is removed, so VS2's tv-viewer
                    // launch moves to VS1 along with its source.
                    Singleton<VirtualScreenContext>.GetInstance().RemoveMultiLaunchList(EnumVSName.VS2);
                    Singleton<VirtualScreenContext>.GetInstance().AddMultiLaunchList(EnumVSName.VS1, vs2Item.GetAppID());
                    Singleton<VirtualScreenContext>.GetInstance().AddMultiLaunchSourceInfo(vs2Item.GetAppID(), new VirtualScreenContext.LaunchSourceInfo(sourceInfo.SourceInfo, sourceInfo.SourceType));
                    return;
                }
            }
            else
            {
                MVLogger.Error(MVLogger.MVScenario.PF, $" Need to launch {appID} and Set source to {sourceType}");
                Singleton<VirtualScreenContext>.GetInstance().AddMultiLaunchList(EnumVSName.VS1, appID);
                Singleton<VirtualScreenContext>.GetInstance().AddMultiLaunchSourceInfo(appID, new VirtualScreenContext.LaunchSourceInfo(sourceType.ToString(), string.Empty, string.Empty, string.Empty));
                CheckIfPossibleCombinationInPBPMode(sourceType);
            }
        }

        /// <summary>
        /// Sends ratio info to tv-viewer only when VS1's initial windows include tv-viewer. It is
        /// skipped when the launch state is ultra-wide on a model with TV/HDMI separation. Example:
        /// ultra-wide without separation support still sends it, with isUltraWideMode true.
        /// </summary>
        private void CheckIfRequiredRatioInformationDelivery()
        {
            FSLogger.Error($"CheckIfRequiredRatioInformationDelivery LaunchState:[{Singleton<VirtualScreenContext>.GetInstance().LaunchState}]");

            Source sourceType = GetCurrentSourceType();
            bool isUltraWideMode = Singleton<VirtualScreenContext>.GetInstance().LaunchState.IsUltraWideMode();
            bool isContainTvViewerAppInVS1Info = Singleton<VirtualScreenContext>.GetInstance().GetInitialResIDList(EnumVSName.VS1)?.Find(item => item.AppID.Equals("org.tizen.tv-viewer")) != null;

            if (isContainTvViewerAppInVS1Info)
            {
                if (!Singleton<VirtualScreenContext>.GetInstance().LaunchState.IsUltraWideMode() || !CommonConfig.IsTvHdmiSeparationSupport)
                {
                    Singleton<AppLauncher>.GetInstance().LaunchTVViewerAppWithRatioInfo("org.tizen.tv-viewer", sourceType, isUltraWideMode);
                }
            }
        }

        /// <summary>
        /// Checks whether Screen 1's source can pair with the source-based viewer queued for Screen
        /// 2. It returns early without PBP or multi-HDMI support, for the TV source, or when VS2
        /// has no viewer entry with a source type. On multi-HDMI models without PBP, PBP mode is
        /// turned on only if both sources are multi-HDMI.
        /// </summary>
        private void CheckIfPossibleCombinationInPBPMode(Source sourceType)
        {
            FSLogger.Error();
            if (!CommonConfig.IsPBPSupport && !Singleton<MVMultiHDMIController>.GetInstance().IsDeviceMultiHDMISupport())
            {
                FSLogger.Error("This model does not support PBP mode and Multi HDMI");
                return;
            }

            if (sourceType == Source.TV)
            {
                FSLogger.Error("This is TV source type. Skip to check PBP Mode.");
                return;
            }


            // Screen2 -> TV-VIEWER
            string screen2source = string.Empty;
            VirtualScreenContext.MultiLaunchAppInfo targetAppInfo = Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchAppInfoInMultiLaunchList(EnumVSName.VS2);
            if (targetAppInfo != null && MSView.Common.MVConfig.TvViewerSubAppList.Contains(targetAppInfo.GetAppID()) &&
                Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchSourceInfo(targetAppInfo.GetAppID()) != null)
            {
                screen2source = Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchSourceInfo(targetAppInfo.GetAppID()).SourceType;
                if (string.IsNullOrEmpty(screen2source))
                {
                    FSLogger.Error("Fail to get Screen2 source type");
                    return;
                }
            }
            else
            {
                FSLogger.Error("Screen2 is not a source type");
                return;
            }

            // If this model is Multi HDMI supported.
            if (Singleton<MVMultiHDMIController>.GetInstance().IsDeviceMultiHDMISupport() && !CommonConfig.IsPBPSupport)
            {
                if (Singleton<MVMultiHDMIController>.GetInstance().IsMultiHDMISource(sourceType) && Singleton<MVMultiHDMIController>.GetInstance().IsMultiHDMISource(screen2source))
                {
                    Singleton<MVMultiHDMIController>.GetInstance().SetPBPMode(true, true);
                }

                return;
            }

            bool screen1SourceSupportSeparation = Singleton<MVMultiHDMIController>.GetInstance().IsPBPSource(sourceType.ToString());
            bool screen2SourceSupportSeparation = Singleton<MVMultiHDMIController>.GetInstance().IsPBPSource(screen2source);
            // Example: Screen 1 on a non-separable source gives VS1 Screen 2's viewer app and
            // source. It does the same when only Screen 1 is separable. Both separable turns PBP
            // mode on instead.
            if (!screen1SourceSupportSeparation || (screen1SourceSupportSeparation && !screen2SourceSupportSeparation))
            {
                Singleton<VirtualScreenContext>.GetInstance().RemoveMultiLaunchList(EnumVSName.VS1);
                Singleton<VirtualScreenContext>.GetInstance().AddMultiLaunchList(EnumVSName.VS1, targetAppInfo.GetAppID());
                Singleton<VirtualScreenContext>.GetInstance().AddMultiLaunchSourceInfo(targetAppInfo.GetAppID(), new VirtualScreenContext.LaunchSourceInfo(screen2source, string.Empty, string.Empty, string.Empty));
            }
            else if (screen1SourceSupportSeparation && screen2SourceSupportSeparation)
            {
                Singleton<MVMultiHDMIController>.GetInstance().SetPBPMode(true, true);
            }
        }

        /// <summary>
        /// Places the top mobile window in VS2. When LaunchBy is Casting, it is assigned directly.
        /// Otherwise a LaunchType of Mobile or Casting leaves VS2 unassigned here. A VS2
        /// multi-launch entry is moved to VS1 before the mobile window takes VS2.
        /// </summary>
        private void CheckTopAppMobileCase(VSStackInfo app)
        {
            MVLogger.Error(MVLogger.MVScenario.PF, "CheckTopAppMobileCase");

            MVLaunchBy launchType = Singleton<MVInfoController>.GetInstance().LaunchInfo.LaunchBy;
            bool launchByUserRequest = launchType != MVLaunchBy.Casting ? true : false;
            if (!launchByUserRequest)
            {
                Singleton<VirtualScreenContext>.GetInstance().AddInitialResID(EnumVSName.VS2, app.ResID, app.Depth, app.AppID);
                return;
            }

            VirtualScreenContext.MultiLaunchAppInfo result = Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchAppInfoInMultiLaunchList(EnumVSName.VS2);
            if (Singleton<MVInfoController>.GetInstance().LaunchInfo.LaunchType == LaunchInfo.LaunchTypeEnum.Mobile)
            {
                MVLogger.Error(MVLogger.MVScenario.PF, "This is two mobile case. Ignore full mobile app and assign last launched mobile app.");
            }
            else if (Singleton<MVInfoController>.GetInstance().LaunchInfo.LaunchType == LaunchInfo.LaunchTypeEnum.Casting)
            {
                MVLogger.Error(MVLogger.MVScenario.PF, "This is casting launch. Do not assign mobile app to Screen2");
            }
            else if (result != null)
            {
                Singleton<VirtualScreenContext>.GetInstance().AddMultiLaunchList(EnumVSName.VS1, result.GetAppID());
                Singleton<VirtualScreenContext>.GetInstance().RemoveMultiLaunchList(EnumVSName.VS2);
                Singleton<VirtualScreenContext>.GetInstance().AddInitialResID(EnumVSName.VS2, app.ResID, app.Depth, app.AppID);
            }
            else
            {
                Singleton<VirtualScreenContext>.GetInstance().AddInitialResID(EnumVSName.VS2, app.ResID, app.Depth, app.AppID);
            }
        }

        /// <summary>
        /// Launch data "PC" selects the default multiview layout. Anything else picks the default
        /// mobile layout for the rotation reported for Screen 2.
        /// </summary>
        private void SetLaunchStateMobileCase()
        {
            MVLogger.Error(MVLogger.MVScenario.PF, "SetLaunchStateMobileCase");
            if (Singleton<MVInfoController>.GetInstance().LaunchInfo.LaunchData == "PC")
            {
                Singleton<VirtualScreenContext>.GetInstance().LaunchState = new MVState(LayoutDataManager.GetMVDefaultLayout());
            }
            else
            {
                ScreenRotationType rotationType = Singleton<ScreenSizeManager>.GetInstance().GetReceiveScreenRotationType(MVScreenPosition.SCREEN_2);
                Singleton<VirtualScreenContext>.GetInstance().LaunchState = new MVState(LayoutDataManager.GetMVDefaultMobileLayoutStyle(rotationType));
            }
        }

        /// <summary>
        /// Fills VS1 only when it has neither an initial window nor a multi-launch entry. It maps
        /// the current source like CheckTopAppTVViewerCase, without the EXT45/MLED substitution. A
        /// null TVViewerAppInfo leads to queuing a launch even when the mapped app is tv-viewer.
        /// </summary>
        private void CheckIfScreen1AppIsDetermined()
        {
            MVLogger.Error(MVLogger.MVScenario.PF, "CheckIfScreen1AppIsDetermined");
            if (!(Singleton<VirtualScreenContext>.GetInstance().GetInitialResIDList(EnumVSName.VS1).Count == 0 &&
                  Singleton<VirtualScreenContext>.GetInstance().GetAppIdInMultiLaunchList(EnumVSName.VS1) == null))
            {
                return;
            }

            FSLogger.Error("Screen1 is empty. Assign tv-viewer app.");
            VirtualScreenContext.VSContextAppInfo tvViewerAppInfo = Singleton<VirtualScreenContext>.GetInstance().TVViewerAppInfo;

            Source sourceType = GetCurrentSourceType();
            string appID = Singleton<MVMultiHDMIController>.GetInstance().GetTVViewerAppID(sourceType, MVScreenPosition.FULL);
            if ("org.tizen.tv-viewer".Equals(appID) && tvViewerAppInfo != null)
            {
                Singleton<VirtualScreenContext>.GetInstance().AddInitialResID(EnumVSName.VS1, tvViewerAppInfo.ResID, tvViewerAppInfo.Depth, tvViewerAppInfo.AppID);
                VirtualScreenContext.MultiLaunchAppInfo vs2Item = Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchAppInfoInMultiLaunchList(EnumVSName.VS2);
                if (vs2Item != null && "org.tizen.tv-viewer".Equals(vs2Item.GetAppID()) &&
                    Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchSourceInfo(vs2Item.GetAppID()) != null)
                {
                    VirtualScreenContext.LaunchSourceInfo sourceInfo = Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchSourceInfo(vs2Item.GetAppID());

                    Singleton<VirtualScreenContext>.GetInstance().RemoveMultiLaunchList(EnumVSName.VS2);
                    Singleton<VirtualScreenContext>.GetInstance().AddMultiLaunchList(EnumVSName.VS1, vs2Item.GetAppID());
                    Singleton<VirtualScreenContext>.GetInstance().AddMultiLaunchSourceInfo(vs2Item.GetAppID(), new VirtualScreenContext.LaunchSourceInfo(sourceInfo.SourceInfo, sourceInfo.SourceType));
                }
            }
            else
            {
                MVLogger.Error(MVLogger.MVScenario.PF, "Need to launch " + appID + " app instead tv-viewer");
                Singleton<VirtualScreenContext>.GetInstance().AddMultiLaunchList(EnumVSName.VS1, appID);
                Singleton<VirtualScreenContext>.GetInstance().AddMultiLaunchSourceInfo(appID, new VirtualScreenContext.LaunchSourceInfo(sourceType.ToString(), string.Empty, string.Empty, string.Empty));
                CheckIfPossibleCombinationInPBPMode(sourceType);
            }
        }

        /// <summary>
        /// Switches the launch state to an ultra-wide layout. Conditions: Game Bar support, PBP not
        /// active, tv-viewer on top with a non-TV source, and game mode on. The layout is chosen by
        /// Game Bar position (Top or else Bottom) and by Screen 2's rotation in the current launch
        /// state (Portrait gives LP, else LL).
        /// </summary>
        private void CheckIfUltraWideGameMode(VSStackInfo topAppInfo)
        {
            MVLogger.Error(MVLogger.MVScenario.PF, "CheckIfUltraWideGameMode");
            if (!CommonConfig.IsGameBarSupport)
            {
                MVLogger.Error(MVLogger.MVScenario.PF, "This TV does not support Game Bar.");
                return;
            }

            if (CommonConfig.IsPBPSupport && Singleton<MVMultiHDMIController>.GetInstance().IsPBPModeOn)
            {
                MVLogger.Error(MVLogger.MVScenario.PF, "PBP On -> SKIP");
                return;
            }

            if (!"org.tizen.tv-viewer".Equals(topAppInfo.AppID) || (GetCurrentSourceType() == Source.TV))
            {
                FSLogger.Error("The top app is not a tv-viewer app or Current source is TV");
                return;
            }

            if (!Singleton<MVGameModeControl>.GetInstance().IsGameModeOn())
            {
                MVLogger.Error(MVLogger.MVScenario.PF, "Game mode is OFF");
                return;
            }

            List<VirtualScreenContext.VSContextAppInfo> initialResInfoListInVS1 = Singleton<VirtualScreenContext>.GetInstance().GetInitialResIDList(EnumVSName.VS1);
            // First check: a tv-viewer-family window among VS1's initial windows.
            if (initialResInfoListInVS1 != null && initialResInfoListInVS1.Find(item => TvViewerList.Contains(item.AppID)) != null)
            {
                Tizen.TV.Service.GameBar.ScreenPositionType position;
                if (Singleton<MVGameModeControl>.GetInstance().GetScreenPosition(out position))
                {
                    if (Singleton<VirtualScreenContext>.GetInstance().LaunchState.GetScreenRotationType(MVScreenPosition.SCREEN_2) == ScreenRotationType.Portrait)
                    {
                        Singleton<VirtualScreenContext>.GetInstance().LaunchState = (position == ScreenPositionType.Top) ? new MVState(LayoutDataManager.GetMVLayoutStyle("L_ULTRAWIDE_SCREEN2_LS_TOP_LP")) :
                                                                                                           new MVState(LayoutDataManager.GetMVLayoutStyle("L_ULTRAWIDE_SCREEN2_LS_BOTTOM_LP"));
                    }
                    else
                    {
                        Singleton<VirtualScreenContext>.GetInstance().LaunchState = (position == ScreenPositionType.Top) ? new MVState(LayoutDataManager.GetMVLayoutStyle("L_ULTRAWIDE_SCREEN2_LS_TOP_LL")) :
                                                                                                           new MVState(LayoutDataManager.GetMVLayoutStyle("L_ULTRAWIDE_SCREEN2_LS_BOTTOM_LL"));
                    }
                    MVLogger.Error(MVLogger.MVScenario.PF, "Current Game mode is On. Change LaunchState to " + Singleton<VirtualScreenContext>.GetInstance().LaunchState.ToString() + " Pos:[" + position + "]");
                }
            }

            // Second check: VS1's multi-launch entry. If both match, this one reads the launch
            // state the first check may have just set.
            VirtualScreenContext.MultiLaunchAppInfo info = Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchAppInfoInMultiLaunchList(EnumVSName.VS1);
            if (info != null && TvViewerList.Contains(info.GetAppID()))
            {
                Tizen.TV.Service.GameBar.ScreenPositionType position;
                if (Singleton<MVGameModeControl>.GetInstance().GetScreenPosition(out position))
                {
                    if (Singleton<VirtualScreenContext>.GetInstance().LaunchState.GetScreenRotationType(MVScreenPosition.SCREEN_2) == ScreenRotationType.Portrait)
                    {
                        Singleton<VirtualScreenContext>.GetInstance().LaunchState = (position == ScreenPositionType.Top) ? new MVState(LayoutDataManager.GetMVLayoutStyle("L_ULTRAWIDE_SCREEN2_LS_TOP_LP")) :
                                                                                                           new MVState(LayoutDataManager.GetMVLayoutStyle("L_ULTRAWIDE_SCREEN2_LS_BOTTOM_LP"));
                    }
                    else
                    {
                        Singleton<VirtualScreenContext>.GetInstance().LaunchState = (position == ScreenPositionType.Top) ? new MVState(LayoutDataManager.GetMVLayoutStyle("L_ULTRAWIDE_SCREEN2_LS_TOP_LL")) :
                                                                                                           new MVState(LayoutDataManager.GetMVLayoutStyle("L_ULTRAWIDE_SCREEN2_LS_BOTTOM_LL"));
                    }
                    MVLogger.Error(MVLogger.MVScenario.PF, "Current Game mode is On. Change LaunchState to " + Singleton<VirtualScreenContext>.GetInstance().LaunchState.ToString() + " Pos:[" + position + "]");
                }
            }
        }

        /// <summary>
        /// The Android launcher window's answer depends on the foreground Android app and is false
        /// unless the service-provider check passes. Other apps need multiview metadata or a
        /// white-list entry. AirPlay apps also need model support.
        /// </summary>
        private bool CheckIfSupportMultiview(string appID)
        {
            MVLogger.Error(MVLogger.MVScenario.PF, "CheckIfSupportMultiview AppID:[" + appID + "]");
            if (CommonConfig.IsAndroidOnTizenSupport && appID.Equals("com.quavilor.tv.android-launcher"))
            {
                MVLogger.Error(MVLogger.MVScenario.PF, "This window is " + appID);
                string androidAppId = Tizen.TV.Application.Android.AppContext.GetCurrentAndroidApplicationId();

                bool isMultiviewSupport = CommonConfig.IsAndroidServiceProviderPass ? ConfigManager.IsMultiviewSupportAndroidApp(androidAppId) : false;
                MVLogger.Error(MVLogger.MVScenario.PF, $"AndroidAppId:[{androidAppId}] IsIsMultiviewSupportAndroidApp:[{isMultiviewSupport}]");

                return isMultiviewSupport;
            }

            if (!appID.CheckIfSupportMultiviewMeta())
            {
                if (CommonExtension.CheckIfExistInWhiteList(appID))
                {
                    MVLogger.Error(MVLogger.MVScenario.PF, "This app does not support Multiview meta but it exists in White List.");
                }
                else
                {
                    return false;
                }
            }

            if (MVConfig.AirplayAppList.Contains(appID) && !CommonConfig.IsSupportAirplayApp)
            {
                FSLogger.Error($"Airplay app does not support this model. IsSupportAirplayApp:[{CommonConfig.IsSupportAirplayApp}]");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only the first window with the CSFS app ID in the Eden/full-OSD list is moved; a null
        /// list is tolerated.
        /// </summary>
        private void MoveEdenAppToDefaultZone()
        {
            FSLogger.Error();

            List<VSScreenInfo> appInfoList = Singleton<ScreenListManager>.GetInstance().GetEdenAndFullOSDInfoList();
            VSScreenInfo csfsAppInfo = appInfoList?.Find(app => app.AppID == CommonConfig.CSFSAppID);
            if (csfsAppInfo != null)
            {
                FSLogger.Error($"Move Eden app to DefaultZone resID:[{csfsAppInfo.ResID}]");
                commonController.AllocWindowToVirtualScreen(EnumVSName.Default, csfsAppInfo.ResID, -1, string.Empty);
            }
        }

        /// <summary>
        /// Moves each Eden/full-OSD window whose app is in
        /// NeedToAllocDefaultPartialAppListWhenAssignApp. A null list becomes empty through
        /// OrEmptyIfNull.
        /// </summary>
        private void MovePartialAppToDefualtZoneWhenAssignApp()
        {
            FSLogger.Error();

            List<VSScreenInfo> appInfoList = Singleton<ScreenListManager>.GetInstance().GetEdenAndFullOSDInfoList();
            List<VSScreenInfo> partialAppInfoList = appInfoList?.FindAll(app => NeedToAllocDefaultPartialAppListWhenAssignApp.Contains(app.AppID));

            foreach (var app in partialAppInfoList.OrEmptyIfNull())
            {
                FSLogger.Error($"Move {app.AppID} to DefaultZone resID:[{app.ResID}]");
                commonController.AllocWindowToVirtualScreen(EnumVSName.Default, app.ResID, -1, string.Empty);
            }
        }

        /// <summary>
        /// Moves the zone's windows, except the top app's, to the Default VS. Non-mobile 32-bit
        /// windows stay. The top app's own windows stay, and so do all AirPlay windows when the top
        /// is AirPlay. If the matched window is mobile, later mobile windows also stay.
        /// </summary>
        private void MoveBelowAppsToDefaultZone(MVScreenPosition screenPos, VSScreenInfo curTopApp)
        {
            FSLogger.Error($"MoveBelowAppsToDefaultZone screenPos:[{screenPos}] curTopApp:[{curTopApp.AppID}]");

            List<VSScreenInfo> appInfoList = Singleton<ScreenListManager>.GetInstance().GetScreenInfoListOnZone(screenPos);
            if (appInfoList == null)
            {
                FSLogger.Error("appInfoList is null");
            }
            else
            {
                bool needToIgnoreAppList = MVConfig.AirplayAppList.Contains(curTopApp.AppID) ? true : false;
                bool alreadyFind24bitApp = false;

                EnumVSName vsName = Singleton<ScreenManager>.GetInstance().GetVSName(screenPos);

                foreach (var app in appInfoList)
                {
                    if (app.Depth == Window32Bit && app.AppType != Tizen.TV.ScreenOnScreen.VirtualScreen.Events.AppType.MOBILE)
                    {
                        FSLogger.Error("This window is 32bit window. Skip to move below. appID:[" + app.AppID + "]");
                        continue;
                    }

                    if (app.AppID == curTopApp.AppID || (needToIgnoreAppList && MVConfig.AirplayAppList.Contains(app.AppID)))
                    {
                        FSLogger.Error("Current top app is " + curTopApp.AppID + ". Do not move " + app.AppID + " to Default zone");
                        // Reassigned on every match, so a later non-mobile match clears it again.
                        // Example: top mobile app X with [X mobile, Y mobile, Z 24-bit] moves only
                        // Z.
                        alreadyFind24bitApp = app.AppType == Tizen.TV.ScreenOnScreen.VirtualScreen.Events.AppType.MOBILE ? true : false;
                        continue;
                    }

                    if (alreadyFind24bitApp && app.AppType == Tizen.TV.ScreenOnScreen.VirtualScreen.Events.AppType.MOBILE)
                    {
                        FSLogger.Error("Android app is top app. Skip to move below.");
                        continue;
                    }

                    FSLogger.Error("Move " + app.AppID + " to Default zone");
                    commonController.AllocWindowToVirtualScreen(EnumVSName.Default, app.ResID, -1, string.Empty);
                }
            }
        }

        /// <summary>
        /// Shows each window of the callback and removes its ResID from the VS's initial ResID
        /// list, shown or not. In maximization mode the browser window is not shown. Shown windows
        /// with a resolved app ID are reported to ScenarioTracker, except on the Eden/full-OSD VS.
        /// </summary>
        private void SetWindowShow(EnumVSName vsName, List<StackInfo> infoList)
        {
            foreach (StackInfo info in infoList)
            {
                FSLogger.Error($"SetWindowShow VSName:[{vsName}] ResID:[{info.res_id}]");

                string appid;
                bool isValidAppID = GetValidAppIDByPID(info.pid, out appid);

                if (CheckMaximizationMode() && isValidAppID && appid.Equals("org.tizen.browser"))
                {
                    FSLogger.Error("MaximizationMode Case appID:[" + appid + "]");
                }
                else
                {
                    VirtualScreenControl.GetInstance().SetWindowShow(info.res_id);
                    if ((vsName != EnumVSName.EdenAndFullOSD) && isValidAppID && !string.IsNullOrEmpty(appid))
                    {
                        Singleton<ScenarioTracker>.GetInstance().MVShowWindowOperationCall(appid);
                    }
                }

                Singleton<VirtualScreenContext>.GetInstance().RemoveInitialResID(vsName, info.res_id);
            }
        }

        private bool CheckMaximizationMode()
        {
            MVState curState = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
            MVState nextState = Singleton<StateMachineControl>.GetInstance().GetNextMVState();

            // True if either the current or the pending state is in maximization mode. && binds
            // tighter than ||, so each null check guards its own state.
            if (curState != null && curState.IsMaximizationMode() ||
                nextState != null && nextState.IsMaximizationMode())
            {
                return true;
            }

            return false;
        }

        private Source GetCurrentSourceType()
        {
            FSLogger.Error();

            // A new handler for tv-viewer is created on every call to read the current source.
            ExtSourceInfoHandler extSourceInfoHandler = new ExtSourceInfoHandler("org.tizen.tv-viewer");
            return extSourceInfoHandler.GetCurrentSourceType();
        }
    }
}
