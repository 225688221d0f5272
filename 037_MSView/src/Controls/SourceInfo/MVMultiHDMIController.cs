/*
 * Wraps the MVMultiHDMIManager singleton for multiview: it forwards source and TV viewer app ID
 * queries and PBP mode changes, and reacts to PBP mode, PBP status and screen count events. When
 * PBP mode flips, TV viewer sub apps on each screen are launched again with their current source,
 * unless relaunch info from an app configuration change is set. When the screen count changes, the
 * event is either absorbed as part of a pending app configuration change, or used to decide
 * whether PBP mode must be switched off. Pending relaunch state lives in relaunchInfo; it is
 * filled by NotifyAppConfigurationChange and cleared once the listed zones show their expected
 * apps. Initialize registers the handlers, and Terminate removes them and forces PBP off.
 */
using System.Collections.Generic;
using System.Linq;
using MSView.Common;
using MSView.Controls.AppInfo;
using MSView.Controls.Common;
using MSView.Controls.Screen;
using MSView.Controls.StateChange;
using MSView.Controls.VirtualScreen;
using MSView.Models.AppInfo;
using MSView.Models.Layout;
using MSView.Models.VirtualScreeen.VSInfo;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.ScreenOnScreen.MVMultiHDMI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Avoc;

namespace MSView.Controls.SourceInfo
{
    class MVMultiHDMIController : Singleton<MVMultiHDMIController>
    {
        public MVMultiHDMIController()
        {
            // Touches the manager singleton so that it exists before any call or callback
            // registration goes through it.
            Singleton<MVMultiHDMIManager>.GetInstance();
        }

        public void Initialize()
        {
            FSLogger.Info("Initialize");
            // Handlers are registered only when PBP or multi-HDMI is supported; Terminate checks
            // the same condition, so registration and removal stay paired.
            if (CommonConfig.IsPBPSupport || MVMultiHDMIManager.IsDeviceMultiHDMISupport()) RegisterCallback();
        }

        public void Terminate()
        {
            FSLogger.Info("Terminate");
            if (CommonConfig.IsPBPSupport || MVMultiHDMIManager.IsDeviceMultiHDMISupport())
            {
                UnregisterCallback();
                // PBP is forced off on shutdown, and the local flag is reset by hand because the
                // mode-change handler has already been removed and will not update it.
                Singleton<MVMultiHDMIManager>.GetInstance().SetPBPMode(false);
                IsPBPModeOn = false;
            }
        }

        internal bool IsDeviceMultiHDMISupport()
        {
            return MVMultiHDMIManager.IsDeviceMultiHDMISupport();
        }

        internal bool IsDevicePBPSupport()
        {
            return MVMultiHDMIManager.IsDevicePBPSupport();
        }

        internal bool IsPBPSource(string sourceType)
        {
            return Singleton<MVMultiHDMIManager>.GetInstance().IsPBPSource(sourceType);
        }

        internal bool IsMultiHDMISource(string source)
        {
            return Singleton<MVMultiHDMIManager>.GetInstance().IsMultiHDMISupportSource(source);
        }

        internal bool IsMultiHDMISource(Tizen.TV.Broadcast.TVService.Types.Source source)
        {
            return Singleton<MVMultiHDMIManager>.GetInstance().IsMultiHDMISupportSource(source);
        }

        /// <summary>
        /// Checks device support first, so an unsupported device gives false without asking the
        /// manager about the source.
        /// </summary>
        internal bool IsDeviceMultiHDMISupportAndMultiHDMISource(string source)
        {
            return MVMultiHDMIManager.IsDeviceMultiHDMISupport()
                ? Singleton<MVMultiHDMIManager>.GetInstance().IsMultiHDMISupportSource(source) : false;
        }

        internal bool IsDeviceMultiHDMISupportAndMultiHDMISource(Tizen.TV.Broadcast.TVService.Types.Source source)
        {
            return MVMultiHDMIManager.IsDeviceMultiHDMISupport()
                ? Singleton<MVMultiHDMIManager>.GetInstance().IsMultiHDMISupportSource(source) : false;
        }

        /// <summary>
        /// With the flag set, the current multi-HDMI source list is handed to the manager before
        /// the context copy is cleared; reversing these steps would pass an empty list. A failing
        /// Avocd call is only logged, and the manager mode is still changed.
        /// </summary>
        internal void SetPBPMode(bool isOn, bool needToSetAppConfigurationBeforeChangePBPMode = false)
        {
            if (needToSetAppConfigurationBeforeChangePBPMode)
            {
                Singleton<MVMultiHDMIManager>.GetInstance()
                    .SetMultiHDMISourceInfoBeforeChangePBPMode(
                        Singleton<VirtualScreenContext>.GetInstance().MultiHDMISourceInfoList);

                Singleton<VirtualScreenContext>.GetInstance().ClearMultiHDMISourceInfoList();
                if (Avocd.AvocSetMultipbpOnOffInMultiview(isOn ? 1 : 0) != 0)
                  FSLogger.Error($"Fail to set AvocSetMultipbpOnOffInMultiview. isOn:[{isOn}]");
            }

            Singleton<MVMultiHDMIManager>.GetInstance().SetPBPMode(isOn);
        }

        /// <summary>
        /// Same preparation as SetPBPMode, but the final step calls the manager's forcing variant
        /// instead.
        /// </summary>
        internal void ForceToSetPBPMode(bool isOn, bool needToSetAppConfigurationBeforeChangePBPMode = false)
        {
            if (needToSetAppConfigurationBeforeChangePBPMode)
            {
                Singleton<MVMultiHDMIManager>.GetInstance()
                    .SetMultiHDMISourceInfoBeforeChangePBPMode(
                        Singleton<VirtualScreenContext>.GetInstance().MultiHDMISourceInfoList);

                Singleton<VirtualScreenContext>.GetInstance().ClearMultiHDMISourceInfoList();
                if (Avocd.AvocSetMultipbpOnOffInMultiview(isOn ? 1 : 0) != 0)
                  FSLogger.Error($"Fail to set AvocSetMultipbpOnOffInMultiview. isOn:[{isOn}]");
            }
            
            Singleton<MVMultiHDMIManager>.GetInstance().ForceToSetPBPMode(isOn);
        }

        /// <summary>
        /// The position defaults to default(MVScreenPosition) when the caller does not name a
        /// screen.
        /// </summary>
        internal string GetTVViewerAppID(Tizen.TV.Broadcast.TVService.Types.Source source,
                                         MVScreenPosition pos = default(MVScreenPosition))
        {
            return Singleton<MVMultiHDMIManager>.GetInstance().GetTVViewerAppID(source, pos);
        }

        internal string GetTVViewerAppID(int sourceTypeNum)
        {
            return Singleton<MVMultiHDMIManager>.GetInstance().GetTVViewerAppID(sourceTypeNum,
                                                                                default(MVScreenPosition));
        }

        private void RegisterCallback()
        {
            Singleton<MVMultiHDMIManager>.GetInstance().OnChangedPBPMode += OnChangedPBPMode;
            Singleton<ScreenListManager>.GetInstance().OnScreenCountChange += OnScreenCntChanged;
            Singleton<MVMultiHDMIManager>.GetInstance().OnChangedPBPStatus += OnChangedPBPStatusEvent;
        }

        private void UnregisterCallback()
        {
            Singleton<MVMultiHDMIManager>.GetInstance().OnChangedPBPMode -= OnChangedPBPMode;
            Singleton<ScreenListManager>.GetInstance().OnScreenCountChange -= OnScreenCntChanged;
            Singleton<MVMultiHDMIManager>.GetInstance().OnChangedPBPStatus -= OnChangedPBPStatusEvent;
        }

        private void OnChangedPBPMode(bool isOn)
        {
            FSLogger.Error("OnChangedPBPMode");
            // Sources are reapplied only on a real change of state; while relaunch info is set,
            // IsRelaunchCase returns true and the relaunch is skipped. The flag is updated in
            // every case.
            if (IsPBPModeOn != isOn && !IsRelaunchCase(isOn)) ProcessToSetSourceAgain();
            IsPBPModeOn = isOn;
        }

        /// <summary>
        /// Three branches, tried in order: events that belong to a pending app configuration change
        /// are absorbed; devices with multi-HDMI but no PBP check for a single remaining HDMI app;
        /// other devices act only when the manager reports ExistPBPModeApp.
        /// </summary>
        private void OnScreenCntChanged(MVScreenPosition pos, int preCount, int curCount,
                                        VSScreenInfo preTopApp, VSScreenInfo curTopApp)
        {
            if (CheckIfAppConfigurationChange(pos, curTopApp))
            {
                FSLogger.Error("Ignore this callback because this event is an app configuration change event");
                CheckIfAppConfigurationChangeDone();
                return;
            }
            else if (IsDeviceMultiHDMISupport() && !IsDevicePBPSupport())
            {
                CheckIfNeedToOffMultiHDMIMode(preTopApp, curTopApp);
                return;
            }
            else
            {
                if (MVMultiHDMIConstants.PBPStatus.ExistPBPModeApp
                        != Singleton<MVMultiHDMIManager>.GetInstance().GetPBPStatus()) return;

                CheckIfNeedToOffPBPMode(preTopApp);
            }
        }

        public delegate void DelegateOnChangedPBPStatusEvent(MVMultiHDMIConstants.PBPStatus status);
        /// <summary>
        /// Relays the manager's status event to this class's own subscribers.
        /// </summary>
        private void OnChangedPBPStatusEvent(MVMultiHDMIConstants.PBPStatus status)
        {
            OnChangedPBPStatus(status);
        }

        /// <summary>
        /// Maps HDMI source names to their port number; the code here consults only whether a name
        /// is a key.
        /// </summary>
        internal static Dictionary<string, int> PBPSourceMap
            = new Dictionary<string, int> { { "HDMI1", 1 },
                                            { "HDMI2", 2 },
                                            { "HDMI3", 3 },
                                            { "HDMI4", 4 },
                                            { "HDMI5", 5 },
                                            { "HDMI6", 6 },
                                            { "HDMI7", 7 },
                                            { "HDMI8", 8 } };

        /// <summary>
        /// Starts with an empty handler so raising the event needs no null check.
        /// </summary>
        public event DelegateOnChangedPBPStatusEvent OnChangedPBPStatus
            = (MVMultiHDMIConstants.PBPStatus e)=> {};
        public bool IsPBPModeOn { get; private set; } = false;

        /// <summary>
        /// Snapshot of the apps expected after an app configuration change; IsSet marks whether one
        /// is pending.
        /// </summary>
        private RelaunchInfo relaunchInfo = new RelaunchInfo();

        private void CheckIfNeedToOffMultiHDMIMode(VSScreenInfo preTopApp, VSScreenInfo curTopApp)
        {
            FSLogger.Error("CheckIfNeedToOffMultiHDMIMode");

            // PBP is turned off only on the transition from a TV viewer sub app to a different
            // kind of app as the top app.
            if (IsPBPModeOn && MVConfig.TvViewerSubAppList.Contains(preTopApp.AppID)
                && !MVConfig.TvViewerSubAppList.Contains(curTopApp.AppID))
            {
                FSLogger.Error("There is only one HDMI!!!!");
                Singleton<MVMultiHDMIManager>.GetInstance().SetPBPMode(false);
            }
        }

        private void CheckIfNeedToOffPBPMode(VSScreenInfo preTopApp)
        {
            FSLogger.Error("CheckIfNeedToOffPBPMode");

            // Only reacts when the app that left was a TV viewer sub app, then predicts the status
            // from the remaining top apps.
            if (IsPBPModeOn && MVConfig.TvViewerSubAppList.Contains(preTopApp.AppID))
            {
                MVMultiHDMIConstants.PBPStatus nextPBPStatus = GetNextExpectedPBPStatus();
                // If just one PBP-capable source would remain, multi-PBP cannot continue, so the
                // mode is switched off.
                if (nextPBPStatus == MVMultiHDMIConstants.PBPStatus.ExistOnePBPApp)
                {
                    FSLogger.Error("MultiPBP -> OnePBP : PBPMode OFF !!");
                    Singleton<MVMultiHDMIManager>.GetInstance().SetPBPMode(false);
                }
            }
        }

        private void ProcessToSetSourceAgain()
        {
            FSLogger.Error("ProcessToSetSourceAgain");

            MVState curMVState = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
            // Walks screen positions from Main upward while the position's int value stays within
            // the current state's screen count.
            for (MVScreenPosition scrPos = MVScreenPosition.Main; (int)scrPos <= curMVState.GetScreenCount(); ++scrPos)
            {
                VSTopInfo topVSInfo = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(scrPos);
                if (MVConfig.TvViewerSubAppList.Contains(topVSInfo.CurTopApp.AppID))
                {
                    FSLogger.Error($"Need to set source again [{scrPos}][{topVSInfo.CurTopApp.AppID}][{topVSInfo.CurTopApp.SourceType}]");
                    // Launching the sub app again with its own source type makes it pick up the
                    // new PBP mode.
                    Singleton<AppLauncher>.GetInstance().LaunchTVViewerSubAppWithSource(topVSInfo.CurTopApp.AppID, topVSInfo.CurTopApp.SourceType);
                }
            }
        }

        /// <summary>
        /// Classifies the current top app sources. Names that are neither in PBPSourceMap nor DP or
        /// USB-C sources are skipped. The first non-PBP candidate stops the scan with
        /// ExistTVViewerSubApp. Otherwise one PBP source gives ExistOnePBPApp, two or more give
        /// ExistPBPModeApp, and none gives NoneTVViewerSubApp. Example: ["HDMI1", "HDMI2"], both
        /// PBP sources, gives ExistOnePBPApp after the first and ExistPBPModeApp after the second.
        /// </summary>
        private MVMultiHDMIConstants.PBPStatus GetNextExpectedPBPStatus()
        {
            List<string> mvSourceTypeList = Singleton<ScreenListManager>.GetInstance().GetTopAppSourceTypeList();
            MVMultiHDMIConstants.PBPStatus pbpStatus = MVMultiHDMIConstants.PBPStatus.NoneTVViewerSubApp;
            bool isPBPAppFound = false;

            // A null list is treated as empty, giving NoneTVViewerSubApp.
            foreach (string sourceType in mvSourceTypeList.OrEmptyIfNull())
            {
                if (!PBPSourceMap.ContainsKey(sourceType) && !Singleton<MVMultiHDMIManager>.GetInstance().IsDPSourceOrUSBCTypeSource(sourceType)) continue;

                if (!Singleton<MVMultiHDMIManager>.GetInstance().IsPBPSource(sourceType))
                {
                    pbpStatus = MVMultiHDMIConstants.PBPStatus.ExistTVViewerSubApp;
                    break;
                }

                if (isPBPAppFound)
                {
                    pbpStatus = MVMultiHDMIConstants.PBPStatus.ExistPBPModeApp;
                }
                else
                {
                    pbpStatus = MVMultiHDMIConstants.PBPStatus.ExistOnePBPApp;
                    isPBPAppFound = true;
                }
            }
            FSLogger.Error($"NextPBPStatus:[{pbpStatus}]");
            return pbpStatus;
        }

        /// <summary>
        /// Stores the apps expected per virtual screen so that the screen count events caused by
        /// relaunching them can be recognised and ignored.
        /// </summary>
        internal void NotifyAppConfigurationChange(Dictionary<EnumVSName, VirtualScreenContext.MultiLaunchAppInfo> list, bool isPBPModeOn)
        {
            relaunchInfo.SetInfo(list, isPBPModeOn);

            foreach (KeyValuePair<EnumVSName, VirtualScreenContext.MultiLaunchAppInfo> kvp in list)
                FSLogger.Error($"{kvp.Key} {kvp.Value.GetAppID()}");
        }

        class RelaunchInfo
        {
            public bool IsSet { get; private set; } = false;
            public bool IsPBPModeOn { get; private set; } = false;
            public Dictionary<EnumVSName, VirtualScreenContext.MultiLaunchAppInfo> ChangedAppList { get; private set; }
                = new Dictionary<EnumVSName, VirtualScreenContext.MultiLaunchAppInfo>();

            /// <summary>
            /// Replaces any earlier snapshot rather than merging with it; because the source is a
            /// dictionary, the copied keys cannot collide.
            /// </summary>
            public void SetInfo(Dictionary<EnumVSName, VirtualScreenContext.MultiLaunchAppInfo> list, bool isPBPModeOn)
            {
                ChangedAppList.Clear();

                IsSet = true;
                IsPBPModeOn = isPBPModeOn;
                foreach (KeyValuePair<EnumVSName, VirtualScreenContext.MultiLaunchAppInfo> kvp in list)
                    ChangedAppList.Add(kvp.Key, kvp.Value);
            }

            public void ClearInfo()
            {
                IsSet = false;
                IsPBPModeOn = false;
                ChangedAppList.Clear();
            }
        }

        private void CheckIfAppConfigurationChangeDone()
        {
            FSLogger.Error("CheckIfAppConfigurationChangeDone");

            // With no snapshot there is nothing to confirm, so the pending state is left as it is.
            if (!relaunchInfo.IsSet || relaunchInfo.ChangedAppList.Count <= 0)
            {
                FSLogger.Error("There is no RelaunchInfo or empty app list.");
                return;
            }

            foreach (KeyValuePair<EnumVSName, VirtualScreenContext.MultiLaunchAppInfo> kvp in relaunchInfo.ChangedAppList)
            {
                // Entries without an app ID, and zones whose top app or app information cannot be
                // resolved, do not block completion.
                if (string.IsNullOrEmpty(kvp.Value.GetAppID())) continue;

                MVScreenPosition pos = Singleton<ScreenManager>.GetInstance().GetZonePosition(kvp.Key);
                VSTopInfo topInfo = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(pos);
                AppInformation appInfo;
                if (topInfo == null || (appInfo = Singleton<AppInformationDataManager>.GetInstance().GetAppInformation(topInfo.CurTopApp.AppID)) == null)
                    continue;

                string beforeAppID = kvp.Value.GetAppID();
                FSLogger.Error($"{beforeAppID} : {appInfo.NativeId}|{appInfo.WebAppId}|{appInfo.StoreId}");
                // The stored ID may be any of the native, web or store ID. One zone that does not
                // yet show its expected app returns early and keeps the snapshot pending for a
                // later event.
                if (!appInfo.NativeId.Equals(beforeAppID)
                        && !appInfo.WebAppId.Equals(beforeAppID)
                        && !appInfo.StoreId.Equals(beforeAppID)) return;
            }

            FSLogger.Error("App Configuration is completed.");
            // Every checked zone matched, so the snapshot is dropped and later screen count events
            // are handled normally again.
            relaunchInfo.ClearInfo();
        }
        
        private bool CheckIfAppConfigurationChange(MVScreenPosition pos, VSScreenInfo curTopApp)
        {
            FSLogger.Error($"CheckIfAppConfigurationChange pos:[{pos}] curTopApp:[{curTopApp.AppID}]");

            if (!relaunchInfo.IsSet || relaunchInfo.ChangedAppList.Count <= 0)
            {
                FSLogger.Error("There is no RelaunchInfo or empty app list.");
                return false;
            }

            // With a snapshot pending, an empty current app ID is taken as the old app closing
            // during the relaunch, so the event counts as part of the change.
            if (string.IsNullOrEmpty(curTopApp.AppID)) return true; // Closed

            VirtualScreenContext.MultiLaunchAppInfo launchInfo;
            AppInformation appInfo;
            // Looks up the expected app for this position's virtual screen name; if no entry or no
            // app information is found, the event is not part of the change.
            if (!relaunchInfo.ChangedAppList.TryGetValue(Singleton<ScreenManager>.GetInstance().GetVSName(pos), out launchInfo) || (appInfo = Singleton<AppInformationDataManager>.GetInstance().GetAppInformation(launchInfo.GetAppID())) == null)
                return false;

            string appID = curTopApp.AppID;
            // Matches when the current app ID equals any of the expected app's native, web or
            // store IDs.
            if (appInfo.NativeId.Equals(appID) || appInfo.WebAppId.Equals(appID) || appInfo.StoreId.Equals(appID))
                return true;
            return false;
        }

        private bool IsRelaunchCase(bool isOn)
        {
            // Returns false only when no relaunch snapshot is pending.
            if (!relaunchInfo.IsSet) return false;

            if (relaunchInfo.IsPBPModeOn == isOn)
            {
                FSLogger.Error("This event is changing PBP Mode on Relaunch case.");
                return true;
            }
            return true;
        }
    }
}
