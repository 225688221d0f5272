/*
 * Turns app-control requests from other apps into multiview launch state. ProcessAppControl sends
 * first launches to ProcessLaunchCase and relaunches to ProcessRelaunchCase. Both read a JSON
 * "LaunchData" extra, which ParsingExternalRequestData turns into MVLaunchData. A first launch
 * fills the shared VirtualScreenContext singleton with the layout, per-zone apps, launch
 * parameters and source info, and also sets initial focus and PBP mode; an Add relaunch puts one
 * app into a new zone or relaunches it where it already runs. ProcessAppControlWithExtraData
 * handles two keyed requests: one exits multiview for a running app, and the other prepares a
 * fixed default layout.
 */
namespace MSView.Controls.ExternalRequest
{
    using global::MSView.Common;
    using global::MSView.Models.Multiview;
    using global::Newtonsoft.Json;
    using System;
    using global::System.Collections.Generic;
    using Tizen.Applications;
    using Tizen.TV.ScreenOnScreen.MMOSaveData;
    using MVLaunchData = global::Tizen.TV.ScreenOnScreen.MVLaunchData;
    using Tizen.TV.Service.CoBA.Common;
    using MSView.TextResource;
    using static Tizen.TV.ScreenOnScreen.Common.MVInfo;

    /// <summary>
    /// Keeps no state of its own other than LaunchByEdenAppId; every other effect of a request is
    /// written into app-wide singletons such as VirtualScreenContext, ScreenManager, FocusControl
    /// and MVMultiHDMIController.
    /// </summary>
    internal class ExternalRequestControl : MSView.Controls.ExternalRequest.Interface.IExternalRequestControl
    {
        /// <summary>
        /// Id of a running app named by an EDen notify request, stored just before multiview is
        /// asked to exit. It is empty at construction and again after Terminate.
        /// </summary>
        public string LaunchByEdenAppId { get; set; } = string.Empty;

        public ExternalRequestControl()
        {
        }

        /// <summary>
        /// Only logs; nothing has to be prepared before requests are processed.
        /// </summary>
        public void Initialize()
        {
            FSLogger.Info();
        }

        public void Terminate()
        {
            FSLogger.Info();
            // Clears the id recorded by ProcessLaunchByEdenNotifyCase, returning the property to
            // its initial empty value.
            LaunchByEdenAppId = string.Empty;
        }

        /// <summary>
        /// isLaunchCase is not read; isRelaunch alone picks the path, and launchBy is passed on so
        /// that each path can accept or reject it.
        /// </summary>
        public void ProcessAppControl(AppControlReceivedEventArgs e, bool isLaunchCase, bool isRelaunch, MVLaunchData.MVLaunchBy launchBy)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, $"ProcessExternalAppControl Caller:[{e.ReceivedAppControl.CallerApplicationId}] LaunchBy:[{launchBy}] IsRelaunch:[{isRelaunch}]");
            if (!isRelaunch)
            {
                ProcessLaunchCase(e, launchBy);
            }
            else
            {
                ProcessRelaunchCase(e, launchBy);
            }
        }

        /// <summary>
        /// Dispatches on key only. The value is used by the requested-app-id key and ignored by the
        /// fullscreen-app key, and unknown keys are dropped after logging. isLaunchCase, isRelaunch
        /// and launchBy are not read.
        /// </summary>
        public void ProcessAppControlWithExtraData(AppControlReceivedEventArgs e, string key, string value, bool isLaunchCase, bool isRelaunch, MVLaunchData.MVLaunchBy launchBy)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, $"ProcessExternalAppControlByExtraData Caller:[{e.ReceivedAppControl.CallerApplicationId}] Key:[{key}]/Value:[{value}]");
            switch (key)
            {
                case "__K_EX_LAUNCH_REQUESTED_APPID":
                    ProcessLaunchByEdenNotifyCase(value);
                    break;
                case "__K_EX_FULLSCREEN_APP":
                    ProcessLaunchByAutoRotation();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// First-launch path. It needs a "LaunchData" extra and accepts only FSSound and EDen,
        /// which share one handler; any other launchBy is logged and nothing changes.
        /// </summary>
        private void ProcessLaunchCase(AppControlReceivedEventArgs e, MVLaunchData.MVLaunchBy launchBy)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, $"ProcessLaunchCase LaunchBy:[{launchBy}]");

            if (!e.ReceivedAppControl.ExtraData.TryGet("LaunchData", out string value))
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "Fail to get LaunchData");
            }
            else
            {
                switch (launchBy)
                {
                    case MVLaunchData.MVLaunchBy.FSSound:
                    case MVLaunchData.MVLaunchBy.EDen:
                        ProcessLaunchExteralRequest(launchBy, value);
                        break;
                    default:
                        MVLogger.Error(MVLogger.MVScenario.AC, "Invalid LaunchBy");
                        break;
                }
            }
        }

        /// <summary>
        /// Applies a parsed first-launch request in a fixed order: store the raw MVLaunchData, pick
        /// the launch layout, set initial focus, fill the per-zone launch lists, then set PBP mode
        /// from how many zones got a PBP-capable viewer. Data that fails to parse returns before
        /// anything is changed.
        /// </summary>
        private void ProcessLaunchExteralRequest(MVLaunchData.MVLaunchBy launchBy, string value)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, $"ProcessLaunchExteralRequest");
            if (!ParsingExternalRequestData(value, out MVLaunchData.MVLaunchData launchInfo))
            {
                return;
            }

            // The whole parsed request is kept in MVInfoController before any derived state is
            // built from it.
            Singleton<Common.MVInfoController>.GetInstance().SetMVLaunchData(launchInfo);

            // style holds either a legacy MMOStyle name or a layout id. If it parses as MMOStyle,
            // MVLayoutLegacyStyleMap first maps it to a layout id; otherwise the string itself is
            // the layout id. Enum.TryParse also accepts numeric strings, so a purely numeric style
            // takes the legacy path.
            if (Enum.TryParse(launchInfo.style, out MMOStyle style))
            {
                MVLogger.Error(MVLogger.MVScenario.AC, $"launchInfo has a MMOStyle :[{launchInfo.style}]");
                var newLayoutId = Singleton<Models.MVLayout.MVLayoutLegacyStyleMap>.GetInstance().GetLayouID(launchInfo.style);
                Singleton<VirtualScreen.VirtualScreenContext>.GetInstance().LaunchState =
                    new Models.Layout.MVState(Controls.MVLayout.MVLayoutFactory.LayoutDataManager.GetMVLayoutStyle(newLayoutId));
            }
            else
            {
                MVLogger.Error(MVLogger.MVScenario.AC, $"launchInfo has a new LayoutId :[{launchInfo.style}]");
                Singleton<VirtualScreen.VirtualScreenContext>.GetInstance().LaunchState =
                    new Models.Layout.MVState(Controls.MVLayout.MVLayoutFactory.LayoutDataManager.GetMVLayoutStyle(launchInfo.style));
            }

            // A request whose initialFocus is none falls back to the main position, so this method
            // always sets InitialFocus.
            if (launchInfo.initialFocus != MVScreenPosition.none)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, $"Set InitialFocus:[{launchInfo.initialFocus}]");
                Layout.FocusControl fc = Singleton<Layout.FocusControl>.GetInstance();
                fc.InitialFocus = launchInfo.initialFocus;
            }
            else
            {
                Singleton<Layout.FocusControl>.GetInstance().InitialFocus = MVScreenPosition.main;
            }

            MVLogger.Error(MVLogger.MVScenario.AC, $"LaunchState {Singleton<VirtualScreen.VirtualScreenContext>.GetInstance().LaunchState.Name}");
            // Zones that got a TV viewer sub app with a PBP or multi-HDMI source; the count
            // decides PBP mode after the loop.
            var launchedAppList = new List<Screen.EnumVSName>();
            foreach (MVLaunchData.MVLaunchAppInfo item in launchInfo.app_list)
            {
                // Each entry names its zone by zone_pos, and ScreenManager turns it into the
                // virtual screen key used by every list below.
                var vsName = Singleton<Screen.ScreenManager>.GetInstance().GetVSName(item.zone_pos);

                string source = string.Empty;
                if (item.source_info != null && !string.IsNullOrEmpty(item.source_info.change_source))
                {
                    // A change_source of "TVPLUS" is stored as "TV", and any other non-empty value
                    // is kept as is. The result must parse as a TVService Source name to count as
                    // a source launch; a name that is not a Source member falls through to the
                    // app_id branch.
                    source = item.source_info.change_source.Equals("TVPLUS") ? "TV" : item.source_info.change_source;
                }

                if (!string.IsNullOrEmpty(source) && Enum.TryParse(source, out Tizen.TV.Broadcast.TVService.Types.Source sourceType))
                {
                    // For a source launch the zone gets the viewer app id picked for that source
                    // and position instead of item.app_id, and the source info is stored under
                    // that viewer id.
                    var a4aAppID = Singleton<SourceInfo.MVMultiHDMIController>.GetInstance().GetTVViewerAppID(sourceType, item.zone_pos);

                    MVLogger.Error(MVLogger.MVScenario.AC, $"SourceType:[{sourceType}] AppID:[{a4aAppID}]");
                    Singleton<VirtualScreen.VirtualScreenContext>.GetInstance().AddMultiLaunchList(vsName, a4aAppID);
                    Singleton<VirtualScreen.VirtualScreenContext>.GetInstance().AddMultiLaunchSourceInfo(a4aAppID, new VirtualScreen.VirtualScreenContext.LaunchSourceInfo(item.source_info));

                    // Only viewer sub apps whose source is a PBP source or a multi-HDMI source on
                    // a supporting device are counted toward PBP mode.
                    if (MVConfig.TvViewerSubAppList.Contains(a4aAppID))
                    {
                        if (Singleton<SourceInfo.MVMultiHDMIController>.GetInstance().IsPBPSource(sourceType.ToString())
                            || Singleton<SourceInfo.MVMultiHDMIController>.GetInstance().IsDeviceMultiHDMISupportAndMultiHDMISource(sourceType))
                        {
                            launchedAppList.Add(vsName);
                        }
                    }
                }
                else
                {
                    // Without a usable source an entry needs its own app_id. Entries with neither
                    // are skipped, so they get no parameters and no zone content type.
                    if (string.IsNullOrEmpty(item.app_id))
                    {
                        FSLogger.Error("AppID is null or empty. Skip to add multilaunch list.");
                        continue;
                    }

                    Singleton<VirtualScreen.VirtualScreenContext>.GetInstance().AddMultiLaunchList(vsName, item.app_id);
                }

                // Checks item.app_id, not the viewer id picked above. An entry listed in
                // MVConfig.YoutubeAppIDList or YoutubeStoreIDList that has a deeplink gets the
                // deeplink as the PAYLOAD launch parameter.
                if ((MVConfig.YoutubeAppIDList.Contains(item.app_id) || MVConfig.YoutubeStoreIDList.Contains(item.app_id)) && !string.IsNullOrEmpty(item.deeplink))
                {
                    Dictionary<string, string> payload = new Dictionary<string, string>();
                    payload.Add("PAYLOAD", item.deeplink);
                    Singleton<VirtualScreen.VirtualScreenContext>.GetInstance().AddMultiLaunchParamList(vsName, payload);
                }

                // For the screen mirroring app, a source_info.app_id that differs from the entry's
                // own app_id is passed as the UniqueId parameter.
                if ((item.app_id == "org.tizen.ScreenMirroring-app-tv") && (item.source_info != null)
                    && !string.IsNullOrEmpty(item.source_info.app_id) && (item.source_info.app_id != item.app_id))
                {
                    Dictionary<string, string> smPayload = new Dictionary<string, string>();
                    smPayload.Add("UniqueId", item.source_info.app_id);
                    Singleton<VirtualScreen.VirtualScreenContext>.GetInstance().AddMultiLaunchParamList(vsName, smPayload);
                }

                // Any launchParams from the request are added after the built-in payloads for the
                // same zone.
                if (item.launchParams != null && item.launchParams.Count > 0)
                {
                    Singleton<VirtualScreen.VirtualScreenContext>.GetInstance().AddMultiLaunchParamList(vsName, item.launchParams);
                }

                // The content type comes from item.app_id even when a source launch filled the
                // zone with a viewer app.
                Singleton<Screen.ScreenManager>.GetInstance().SetZoneContentType(vsName, item.app_id);
            }

            // Two or more counted zones turn PBP mode on. With zero or one, PBP mode is turned off
            // only if it is on now. For example, two counted zones enable it, while one counted
            // zone leaves it off.
            if (launchedAppList.Count > 1)
            {
                Singleton<SourceInfo.MVMultiHDMIController>.GetInstance().SetPBPMode(true, true);
            }
            else
            {
                if (Singleton<SourceInfo.MVMultiHDMIController>.GetInstance().IsPBPModeOn)
                {
                    Singleton<SourceInfo.MVMultiHDMIController>.GetInstance().SetPBPMode(false, false);
                }
            }
        }

        /// <summary>
        /// Relaunch path. Unlike the first launch it also rejects an empty LaunchData, and it
        /// accepts only launchBy Add.
        /// </summary>
        private void ProcessRelaunchCase(AppControlReceivedEventArgs e, MVLaunchData.MVLaunchBy launchBy)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, "ProcessRelaunchCase LaunchBy:[" + launchBy.ToString() + "]");

            if (!e.ReceivedAppControl.ExtraData.TryGet("LaunchData", out string value)
                || string.IsNullOrEmpty(value))
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "Fail to get LaunchData or LaunchData is empty or null");
            }
            else
            {
                switch (launchBy)
                {
                    case MVLaunchData.MVLaunchBy.Add:
                        ProcessAddExteranlRequest(value);
                        break;
                    default:
                        MVLogger.Error(MVLogger.MVScenario.AC, "Invalid LaunchBy.");
                        break;
                }
            }
        }

        /// <summary>
        /// Adds one app to the running multiview. Only the first app_list entry is used, and the
        /// request is dropped when parsing fails, the list is null or empty, or that entry has no
        /// app_id.
        /// </summary>
        private void ProcessAddExteranlRequest(string value)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, "ProcessAddExteranlRequest. Add app or source by external request");

            if (!ParsingExternalRequestData(value, out MVLaunchData.MVLaunchData launchInfo))
            {
                return;
            }
            else if (launchInfo.app_list == null || launchInfo.app_list.Count <= 0)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "AppList is null or empty");
                return;
            }

            string appId = launchInfo.app_list[0].app_id;
            if (string.IsNullOrEmpty(appId))
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "AppID is null or empty");
                return;
            }

            // Cleared only after the request is known to be usable, so the list holds at most the
            // zone added further down.
            Singleton<VirtualScreen.VirtualScreenContext>.GetInstance().ClearMultiLaunchList();

            var extraData = launchInfo.app_list[0].launchParams;
            MVScreenPosition movingPos = MVScreenPosition.none;
            // If the app already shows in some zone, it is relaunched there with the request's
            // launchParams and the layout stays the same.
            movingPos = Singleton<Screen.ScreenListManager>.GetInstance().GetTopAppScreenPosition(appId);

            if (movingPos != MVScreenPosition.none)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, $"This app already exists. pos:[{movingPos}] AppID:[{appId}]. Launch app with extra datas");
                Singleton<Controls.Common.AppLauncher>.GetInstance().LaunchApp(appId, Controls.Common.AppLauncher.LaunchType.Normal, extraData);
                return;
            }
            else
            {
                MVLogger.Error(MVLogger.MVScenario.AC, $"{appId} does not exist in any zone. Need to launch");
            }

            // Asks the state facade for a zone to add. On failure a toast popup is shown and the
            // layout stays as it is.
            bool result = Singleton<StateChange.StateChangeFacade>.GetInstance().AddScreen(false, true, out Models.Layout.MVState currentState, out Models.Layout.MVState nextMVState, out Screen.EnumVSName launchZone);
            if (!result)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, $"Fail to process add screen");
                Singleton<Common.ToastPopupControl>.GetInstance().ShowToastPopup(
                           string.Format(MSView.TextResource.TextResource.Resources.TV_SID_MULTIVIEW_MIX_CAJAN_UV_REACHED_MAX_MORE_DEL_FROM_SAVED, MSView.TextResource.TextResource.Resources.TV_SID_MULTI_VIEW_NAME_KR_REMOTE), 3);
                return;
            }

            Models.AppInfo.AppInformation info = Singleton<AppInfo.AppInformationDataManager>.GetInstance().GetAppInformation(appId);
            // A null next state, or one that is the same as the current state, means no layout
            // change, so the app is registered for launchZone and launched directly. Otherwise the
            // raw request is kept as preview launch data for launchZone before ChangeAddScreen
            // switches the layout.
            if (nextMVState == null || currentState == nextMVState)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, $"NextMVState is null or App Replace case. Just launch app with contents info.");
                Singleton<VirtualScreen.VirtualScreenContext>.GetInstance().AddMultiLaunchList(launchZone, appId);
                Singleton<Controls.Common.AppLauncher>.GetInstance().LaunchApp(appId, Controls.Common.AppLauncher.LaunchType.Normal, extraData);
            }
            else
            {
                Singleton<VirtualScreen.VirtualScreenContext>.GetInstance().AddMultiLaunchList(launchZone, appId);
                Singleton<VirtualScreen.VirtualScreenContext>.GetInstance().PreviewLaunchDataInfo.SetLaunchDataInfo(MVLaunchData.MVLaunchBy.Add, value, launchZone);
                Singleton<StateChange.StateChangeFacade>.GetInstance().ChangeAddScreen(nextMVState, launchZone);
            }
        }

        /// <summary>
        /// value is an app id. The request is ignored unless that app shows in some zone now; if it
        /// does, the id is stored before the exit is requested with LAUNCH_BY_EDEN.
        /// </summary>
        private void ProcessLaunchByEdenNotifyCase(string value)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, $"ProcessLaunchByEdenNotifyCase");

            if (Singleton<MSView.Controls.Screen.ScreenListManager>.GetInstance().GetTopAppScreenPosition(value) == MVScreenPosition.none)
            {
                FSLogger.Error("It is not a currently running app. Ignore this event. appId:[" + value + "]");
                return;
            }

            LaunchByEdenAppId = value;
            Singleton<StateChange.Exiter>.GetInstance().RequestExit(MultiViewOffReason.LAUNCH_BY_EDEN);
        }

        /// <summary>
        /// Builds a fixed default launch: a TV viewer app plus the browser, and a third app when
        /// there are more than two views. The layout, zone order and focus depend on the view count
        /// and the monitor type.
        /// </summary>
        private void ProcessLaunchByAutoRotation()
        {
            MVLogger.Error(MVLogger.MVScenario.AC, $"ProcessLaunchByAutoRotation");
            // Default viewer id, kept when the current source cannot be read or parsed. Otherwise
            // it is replaced by the viewer id for that source, and the source type is recorded for
            // it.
            string a4aAppID = "org.tizen.tv-viewer";
            var extSourceInfoHandler = new SourceInfo.ExtSourceInfoHandler(a4aAppID);
            if (extSourceInfoHandler.GetCurrentSourceInfo(out SourceInfo.CurrentSourceInfo info)
                && Enum.TryParse(info.Type, out Tizen.TV.Broadcast.TVService.Types.Source targetSource))
            {
                a4aAppID = Singleton<SourceInfo.MVMultiHDMIController>.GetInstance().GetTVViewerAppID(targetSource);
                var launchSourceInfo = new VirtualScreen.VirtualScreenContext.LaunchSourceInfo(info.Type);
                Singleton<VirtualScreen.VirtualScreenContext>.GetInstance().AddMultiLaunchSourceInfo(a4aAppID, launchSourceInfo);
            }

            // With two views the viewer goes in VS1, the browser in VS2, and focus goes to main.
            // Any other count uses the three-zone layout set next, which only the ultra-wide game
            // case replaces.
            if (CommonConfig.NumOfViews == 2)
            {
                // launch state
                Singleton<MSView.Controls.Layout.FocusControl>.GetInstance().InitialFocus = MVScreenPosition.main;
                Singleton<VirtualScreen.VirtualScreenContext>.GetInstance().LaunchState = new Models.Layout.MVState(MSView.Controls.MVLayout.MVLayoutFactory.LayoutDataManager.GetMVLayoutStyle("P_Maximization_Screen2_SL_LP"));

                Singleton<VirtualScreen.VirtualScreenContext>.GetInstance().AddMultiLaunchList(Screen.EnumVSName.VS1, a4aAppID);
                Singleton<VirtualScreen.VirtualScreenContext>.GetInstance().AddMultiLaunchList(Screen.EnumVSName.VS2, "org.tizen.browser");

                Singleton<Screen.ScreenManager>.GetInstance().SetZoneContentType(Screen.EnumVSName.VS1, a4aAppID);
                Singleton<Screen.ScreenManager>.GetInstance().SetZoneContentType(Screen.EnumVSName.VS2, "org.tizen.browser");
            }
            else
            {
                // launch state
                Singleton<VirtualScreen.VirtualScreenContext>.GetInstance().LaunchState = new Models.Layout.MVState(MSView.Controls.MVLayout.MVLayoutFactory.LayoutDataManager.GetMVLayoutStyle("P_Screen3_DEFAULT_LLL"));

                // On a game screen monitor the viewer takes VS1 with main focus; the ultra-wide
                // game case swaps the other two apps and uses its bottom layout. On other monitors
                // the viewer takes VS2 and focus goes to sub1.
                if (CommonConfig.IsGameScreenMonitor)
                {
                    if (CheckIfUltraWideGameMode())
                    {
                        Singleton<MSView.Controls.Layout.FocusControl>.GetInstance().InitialFocus = MVScreenPosition.main;
                        Singleton<VirtualScreen.VirtualScreenContext>.GetInstance().LaunchState = new Models.Layout.MVState(MSView.Controls.MVLayout.MVLayoutFactory.LayoutDataManager.GetMVLayoutStyle("P_ULTRAWIDE_SCREEN3_BOTTOM_LLL"));

                        Singleton<VirtualScreen.VirtualScreenContext>.GetInstance().AddMultiLaunchList(Screen.EnumVSName.VS1, a4aAppID);
                        Singleton<VirtualScreen.VirtualScreenContext>.GetInstance().AddMultiLaunchList(Screen.EnumVSName.VS2, "com.quavilor.tv.cobalt-yt");
                        Singleton<VirtualScreen.VirtualScreenContext>.GetInstance().AddMultiLaunchList(Screen.EnumVSName.VS3, "org.tizen.browser");

                        Singleton<Screen.ScreenManager>.GetInstance().SetZoneContentType(Screen.EnumVSName.VS1, a4aAppID);
                        Singleton<Screen.ScreenManager>.GetInstance().SetZoneContentType(Screen.EnumVSName.VS2, "com.quavilor.tv.cobalt-yt");
                        Singleton<Screen.ScreenManager>.GetInstance().SetZoneContentType(Screen.EnumVSName.VS3, "org.tizen.browser");
                    }
                    else
                    {
                        Singleton<MSView.Controls.Layout.FocusControl>.GetInstance().InitialFocus = MVScreenPosition.main;
                        Singleton<VirtualScreen.VirtualScreenContext>.GetInstance().AddMultiLaunchList(Screen.EnumVSName.VS1, a4aAppID);
                        Singleton<VirtualScreen.VirtualScreenContext>.GetInstance().AddMultiLaunchList(Screen.EnumVSName.VS2, "org.tizen.browser");
                        Singleton<VirtualScreen.VirtualScreenContext>.GetInstance().AddMultiLaunchList(Screen.EnumVSName.VS3, "com.quavilor.tv.cobalt-yt");

                        Singleton<Screen.ScreenManager>.GetInstance().SetZoneContentType(Screen.EnumVSName.VS1, a4aAppID);
                        Singleton<Screen.ScreenManager>.GetInstance().SetZoneContentType(Screen.EnumVSName.VS2, "org.tizen.browser");
                        Singleton<Screen.ScreenManager>.GetInstance().SetZoneContentType(Screen.EnumVSName.VS3, "com.quavilor.tv.cobalt-yt");
                    }
                }
                else
                {
                    Singleton<MSView.Controls.Layout.FocusControl>.GetInstance().InitialFocus = MVScreenPosition.sub1;
                    Singleton<VirtualScreen.VirtualScreenContext>.GetInstance().AddMultiLaunchList(Screen.EnumVSName.VS1, "com.quavilor.tv.cobalt-yt");
                    Singleton<VirtualScreen.VirtualScreenContext>.GetInstance().AddMultiLaunchList(Screen.EnumVSName.VS2, a4aAppID);
                    Singleton<VirtualScreen.VirtualScreenContext>.GetInstance().AddMultiLaunchList(Screen.EnumVSName.VS3, "org.tizen.browser");

                    Singleton<Screen.ScreenManager>.GetInstance().SetZoneContentType(Screen.EnumVSName.VS1, "com.quavilor.tv.cobalt-yt");
                    Singleton<Screen.ScreenManager>.GetInstance().SetZoneContentType(Screen.EnumVSName.VS2, a4aAppID);
                    Singleton<Screen.ScreenManager>.GetInstance().SetZoneContentType(Screen.EnumVSName.VS3, "org.tizen.browser");
                }
            }
        }

        /// <summary>
        /// True only when Game Bar is supported, PBP mode is off and game mode is on. The checks
        /// run in that order and stop at the first one that fails.
        /// </summary>
        private bool CheckIfUltraWideGameMode()
        {
            if (!CommonConfig.IsGameBarSupport)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "This TV does not support Game Bar.");
                return false;
            }

            if (Singleton<SourceInfo.MVMultiHDMIController>.GetInstance().IsPBPModeOn)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "PBP On -> SKIP");
                return false;
            }

            if (!Singleton<MoveToSoS.GameBar.MVGameModeControl>.GetInstance().IsGameModeOn())
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "Game mode is OFF");
                return false;
            }

            return true;
        }

        private bool ParsingExternalRequestData(string value, out MVLaunchData.MVLaunchData launchInfo)
        {
            // Returns false only when deserialization yields null, as for empty input or the JSON
            // literal null.
            launchInfo = JsonConvert.DeserializeObject<MVLaunchData.MVLaunchData>(value);
            if (launchInfo == null)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "Fail to deserialize. MVLaunchData is null");
                return false;
            }

            return true;
        }
    }
}
