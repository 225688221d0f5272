/*
 * Turns an incoming request to open a multiview preview into a launch plan kept in the shared
 * VirtualScreenContext singleton. The plan says which app goes on which virtual screen, with what
 * source info, and under which layout state. A first launch only fills that plan, from LaunchData
 * JSON for saved compositions, apps, contents or sources, or from a fixed mirroring app, and
 * starts nothing itself. A relaunch either rebuilds the whole plan from a saved composition or
 * adds one screen through StateChangeFacade. Most steps read and write singletons, so order
 * matters: the plan is built, then compared with the screen, then matched and reallocated.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MSView.Common;
using MSView.Controls.AppInfo;
using MSView.Controls.Common;
using MSView.Controls.ExternalRequest.Interface;
using MSView.Controls.Layout;
using MSView.Controls.MVLayout;
using MSView.Controls.Mobile;
using MSView.Controls.Screen;
using MSView.Controls.SourceInfo;
using MSView.Controls.StateChange;
using MSView.Controls.System;
using MSView.Controls.VirtualScreen;
using MSView.Models.AppInfo;
using MSView.Models.Layout;
using MSView.Models.MVLayout;
using MSView.Models.VirtualScreeen.VSInfo;
using Newtonsoft.Json;
using Tizen.Applications;
using Tizen.TV.Broadcast.TVService.Types;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using Tizen.TV.ScreenOnScreen.MVLaunchData;
using Tizen.TV.Service.CoBA.Common;
using StateMachineStatus = Tizen.TV.ScreenOnScreen.StateMachine.Status;

namespace MSView.Controls.ExternalRequest
{
    /// <summary>
    /// preview launch
    /// </summary>
    internal class MVPreviewRequestControl : IExternalRequestControl
    {
        #region const variables

        /// <summary>
        /// Saved-slot index that ParsingSavedData keeps out of UpdateSavedData, and for which
        /// GetLaunchStateFromSavedData queues no rotation toast.
        /// </summary>
        private const int RECENT_DATA_INDEX = 100;
        /// <summary>
        /// Saved-slot index that is checked next to RECENT_DATA_INDEX only in
        /// GetLaunchStateFromSavedData: an orientation mismatch still switches to the rotation
        /// layout, but no toast is queued. Unlike index 100, it still goes through UpdateSavedData.
        /// </summary>
        private const int LAST_COMPOSITION_DATA_INDEX = 200;

        #endregion

        #region public method

        /// <summary>
        /// Ctor
        /// </summary>
        public MVPreviewRequestControl() { }

        /// <summary>
        /// initialize
        /// </summary>
        public void Initialize()
        {
            // Holds no resources; Initialize and Terminate only log.
            FSLogger.Info("Initialize");
        }

        /// <summary>
        /// terminate
        /// </summary>
        public void Terminate()
        {
            FSLogger.Info("Terminate");
        }

        /// <summary>
        /// Process Appcontrol data
        /// </summary>
        /// <param name="e"></param>
        /// <param name="isLaunchCase"></param>
        /// <param name="isRelaunch"></param>
        /// <param name="launchBy"></param>
        public void ProcessAppControl(AppControlReceivedEventArgs e, bool isLaunchCase, bool isRelaunch, MVLaunchBy launchBy)
        {
            // isLaunchCase is not read. Only isRelaunch picks the path: a first launch fills the
            // launch plan, while a relaunch edits a multiview that is already running.
            MVLogger.Error(MVLogger.MVScenario.AC, $"ProcessExternalAppControl LaunchBy:[{launchBy}] IsRelaunch:[{isRelaunch}]");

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
        /// Process Appcontrol data
        /// </summary>
        /// <param name="e"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="isLaunchCase"></param>
        /// <param name="isRelaunch"></param>
        /// <param name="launchBy"></param>
        public void ProcessAppControlWithExtraData(AppControlReceivedEventArgs e, string key, string value, bool isLaunchCase, bool isRelaunch, MVLaunchBy launchBy)
        {
            // Requests that carry an extra key/value pair are logged and otherwise ignored here.
            FSLogger.Error("Nothing to do yet");
        }

        #endregion

        #region private method

        #region LaunchCase

        private void ProcessLaunchCase(AppControlReceivedEventArgs e, MVLaunchBy launchBy)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, $"ProcessLaunchCase LaunchBy:[{launchBy}]");

            // The mobile preview needs no payload. Every other kind requires the LaunchData extra,
            // and a kind with no case in the inner switch is dropped without a log once that extra
            // has been read.
            switch (launchBy)
            {
                case MVLaunchBy.MVLaunchBy_Preview_Mobile:
                    ProcessLaunchMobilePreview();
                    break;
                default:
                    string value;
                    if (e.ReceivedAppControl.ExtraData.TryGet("LaunchData", out value) == false)
                    {
                        MVLogger.Error(MVLogger.MVScenario.AC, "Fail to get LaunchData");
                    }
                    else
                    {
                        switch (launchBy)
                        {
                            case MVLaunchBy.MVLaunchBy_Preview_SavedData:
                                ProcessLaunchSavedPreview(value);
                                break;
                            case MVLaunchBy.MVLaunchBy_Preview_Apps:
                                ProcessLaunchAppPreview(value);
                                break;
                            case MVLaunchBy.MVLaunchBy_Preview_Contents:
                                ProcessLaunchContentsPreview(value);
                                break;
                            case MVLaunchBy.MVLaunchBy_Preview_Source_ChangeSource:
                            case MVLaunchBy.MVLaunchBy_Preview_Source_Other:
                                ProcessLaunchSourcePreview(launchBy, value);
                                break;
                        }
                    }

                    break;
            }
        }

        private void ProcessLaunchMobilePreview()
        {
            MVLogger.Error(MVLogger.MVScenario.AC, "ProcessLaunchMobilePreview");

            // The mirroring app is put on VS2. The layout depends only on the LaunchData value
            // held by MVInfoController, not on this request: "PC" picks the fixed
            // L_Screen2_DEFAULT_LL style, and any other value picks the default portrait mobile
            // layout.
            Singleton<VirtualScreenContext>.GetInstance().AddMultiLaunchList(EnumVSName.VS2, "org.tizen.ScreenMirroring-app-tv");
            if (Singleton<MVInfoController>.GetInstance().LaunchInfo.LaunchData == "PC")
            {
                Singleton<VirtualScreenContext>.GetInstance().LaunchState = new MVState(MVLayoutFactory.LayoutDataManager.GetMVLayoutStyle("L_Screen2_DEFAULT_LL"));
            }
            else
            {
                Singleton<VirtualScreenContext>.GetInstance().LaunchState = new MVState(MVLayoutFactory.LayoutDataManager.GetMVDefaultMobileLayoutStyle(ScreenRotationType.Portrait));
            }
        }

        private void ProcessLaunchSavedPreview(string value)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, "ProcessLaunchSavedPreview Index:[" + value + "]");

            ParsingSavedData(value, false);
        }

        /// <summary>
        /// Shared by the first launch and the saved-composition relaunch. It reads only the index
        /// field of the JSON, reloads the save file, resolves LaunchState from the slot, then walks
        /// the saved app list to fill per-VS launch entries. Any exception is logged by the catch
        /// at the end, such as bad JSON, a non-numeric index or a throwing callee. Entries added
        /// before the exception stay in the context.
        /// </summary>
        private void ParsingSavedData(string value, bool isRelaunch)
        {
            try
            {
                MVLaunchSavedInfo savedInfo = JsonConvert.DeserializeObject<MVLaunchSavedInfo>(value);

                if (savedInfo == null)
                {
                    MVLogger.Error(MVLogger.MVScenario.AC, "Saved is null");
                    return;
                }

                Singleton<SaveDataManager>.GetInstance().LoadFromFile();

                // The index arrives as text and is parsed with the invariant culture. A
                // non-numeric value throws into the catch below before LaunchState is touched.
                int index = int.Parse(savedInfo.index, CultureInfo.InvariantCulture);

                MMOSaveData saveData = Singleton<SaveDataManager>.GetInstance().GetSaveDataByIndex(index);
                if (saveData == null)
                {
                    MVLogger.Error(MVLogger.MVScenario.AC, "Fail to get Saved data. Saved data is null");
                    return;
                }


                // Only RECENT_DATA_INDEX is excluded here. Slot 200 and user slots reach
                // UpdateSavedData, which itself writes nothing while auto rotation is on.
                if (index != RECENT_DATA_INDEX)
                {
                    // Recent index 는 마지막 composition 이기 때문에 업데이트하지 않도록 한다.
                    UpdateSavedData(saveData);
                }

                // The layout comes from the slot: a legacy style, the rotation layout or the
                // stored layout id. It may then be swapped for the ToMiddle layout when it is
                // ultra-wide and game mode is off. The loop below reads the screen count of this
                // final state.
                MVState launchState = GetLaunchStateFromSavedData(index, saveData);
                Singleton<VirtualScreenContext>.GetInstance().LaunchState = GetNextLayoutIfUltraWideMode(launchState);

                MVLogger.Error(MVLogger.MVScenario.AC, "LaunchState " + Singleton<VirtualScreenContext>.GetInstance().LaunchState.Name);

                // Focus starts on Screen_1 in both cases. The relaunch branch also opens a layout
                // change, which ProcessRelaunchWithSavedPreview closes with NotifyLayoutChangeDone
                // when no state change follows.
                Singleton<FocusControl>.GetInstance().InitialFocus = MVScreenPosition.Screen_1;
                if (isRelaunch)
                {
                    MVLogger.Error(MVLogger.MVScenario.AC, "It is Saved Relaunch case");
                    Singleton<FocusControl>.GetInstance().SetFocusRelaunchCase();
                    Singleton<ResourceCenterControl>.GetInstance().NotifyLayoutChangeStart();
                }

                EnumVSName vsName = EnumVSName.VS1;
                List<EnumVSName> tvViewerList = new List<EnumVSName>();
                MVScreenPosition pos = MVScreenPosition.Screen_1;
                // Saved items are placed in list order on Screen_1, Screen_2 and so on, each
                // mapped to its VS by ScreenManager. The loop stops after Screen_5, or once the
                // position passes the layout's screen count. Example: a three-screen layout with
                // five saved items uses only the first three, because after the third item pos
                // becomes Screen_4 and 4 > 3 ends the loop.
                foreach (MMOSaveItem item in saveData.applist)
                {
                    vsName = Singleton<ScreenManager>.GetInstance().GetVSName(pos);
                    Singleton<VirtualScreenContext>.GetInstance().AddMultiLaunchList(vsName, item.appid);
                    Singleton<VirtualScreenContext>.GetInstance().AddMultiLaunchParamList(vsName, item.launchParam);

                    // Zone content types are set here only on a first launch. On relaunch,
                    // CheckIfAppAlreadyExistOnTop sets them after the zones are reassigned.
                    if (!isRelaunch)
                    {
                        Singleton<ScreenManager>.GetInstance().SetZoneContentType(vsName, item.appid);
                    }

                    MVLogger.Error(MVLogger.MVScenario.AC, string.Format("pos:{0} vsname:{1} appid:{2}", pos, vsName, item.appid));

                    // For a TV viewer app, the saved source (type, service id, major, minor) is
                    // recorded under its app id for the later source-setting launch. A notice is
                    // also flagged for the VS when ExtSourceInfoHandler reports that the saved
                    // item for that source type has changed. If no saved item matches that source
                    // type, no notice is flagged.
                    if (MVConfig.TvViewerList.Contains(item.appid))
                    {
                        //Saved 에서의 TVViewer 리스트
                        ExtSourceInfoHandler extHandler = new ExtSourceInfoHandler(item.appid);
                        MMOSaveItem saveItem = saveData.GetSaveItembySourceType(item.sourcetype);
                        if (saveItem != null && extHandler.IsSourceChanged(saveItem))
                        {
                            Singleton<UIControl>.GetInstance().SetNeedToShowNoticeScreen(vsName);
                        }

                        Singleton<VirtualScreenContext>.GetInstance().AddMultiLaunchSourceInfo(
                            item.appid,
                            new VirtualScreenContext.LaunchSourceInfo(item.sourcetype, item.serviceid, item.major, item.minor));

                        MVLogger.Error(MVLogger.MVScenario.AC, "sourceType:"+item.sourcetype+", serviceId:"+item.serviceid+", major:"+item.major+", minor:"+item.minor);
                    }

                    // Counts the sub-viewer zones whose saved source is a PBP source, or a
                    // multi-HDMI source on a device that supports it. ChangePBPModeBySavedData
                    // then turns this count into a PBP on/off decision.
                    if (MVConfig.TvViewerSubAppList.Contains(item.appid)
                        && string.IsNullOrEmpty(item.sourcetype) == false
                        && (Singleton<MVMultiHDMIController>.GetInstance().IsPBPSource(item.sourcetype) || Singleton<MVMultiHDMIController>.GetInstance().IsDeviceMultiHDMISupportAndMultiHDMISource(item.sourcetype)))
                    {
                        tvViewerList.Add(vsName);
                    }

                    if(pos == MVScreenPosition.Screen_5)
                    {
                        break;
                    }
                    pos++;
                    if((int)pos > Singleton<VirtualScreenContext>.GetInstance().LaunchState.GetScreenCount())
                    {
                        break;
                    }
                }

                ChangePBPModeBySavedData(tvViewerList.Count, isRelaunch);
            }
            catch (Exception ex)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "Fail to get data err:" + ex.Message);
            }
        }

        /// <summary>
        /// With more than one counted zone PBP is turned on, through the forcing call on relaunch.
        /// With one or none it is turned off, but only if it is currently on. Examples: count 2 on
        /// relaunch calls ForceToSetPBPMode(true, true), and count 0 with PBP on calls
        /// SetPBPMode(false, false). On relaunch the controller first receives the new launch list
        /// and whether count exceeds 1.
        /// </summary>
        private void ChangePBPModeBySavedData(int count, bool isRelaunch)
        {
            FSLogger.Error($"ChangePBPModeBySavedData count:[{count}] isRelaunch:[{isRelaunch}]");

            if (isRelaunch)
            {
                //RPDM AppList Update
                Singleton<MVMultiHDMIController>.GetInstance().NotifyAppConfigurationChange(Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchList(), count > 1);
            }

            if (count > 1)
            {
                if (isRelaunch)
                {
                    Singleton<MVMultiHDMIController>.GetInstance().ForceToSetPBPMode(true, true);
                }
                else
                {
                    Singleton<MVMultiHDMIController>.GetInstance().SetPBPMode(true, true);
                }
            }
            else if (Singleton<MVMultiHDMIController>.GetInstance().IsPBPModeOn)
            {
                Singleton<MVMultiHDMIController>.GetInstance().SetPBPMode(false, false);
            }
        }

        /// <summary>
        /// Puts the store id from the JSON on VS2. A payload that deserializes to null only logs,
        /// and the store id itself is not checked.
        /// </summary>
        private void ProcessLaunchAppPreview(string value)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, "ProcessLaunchAppPreview AppID:[" + value + "]");

            MVLaunchAppsInfo appInfo = JsonConvert.DeserializeObject<MVLaunchAppsInfo>(value);
            if (appInfo == null)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "AppInfo is null");
            }
            else
            {
                Singleton<VirtualScreenContext>.GetInstance().AddMultiLaunchList(EnumVSName.VS2, appInfo.store_id);
            }
        }

        private void ProcessLaunchContentsPreview(string value)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, "ProcessLaunchContentsPreview");

            // Besides the VS2 entry, the raw JSON is kept in PreviewLaunchDataInfo for VS2, tagged
            // with the Contents launch kind.
            MVLaunchContentsInfo content = JsonConvert.DeserializeObject<MVLaunchContentsInfo>(value);
            if (content == null)
            {
                FSLogger.Error("contents is null");
            }
            else
            {
                Singleton<VirtualScreenContext>.GetInstance().AddMultiLaunchList(EnumVSName.VS2, content.stored_id);
                Singleton<VirtualScreenContext>.GetInstance().PreviewLaunchDataInfo.SetLaunchDataInfo(MVLaunchBy.MVLaunchBy_Preview_Contents, value, EnumVSName.VS2);
            }
        }

        /// <summary>
        /// change_source must be integer text: it is compared numerically with Source.USBCam, and
        /// int.Parse throws otherwise. The USB camera gets its fixed app on VS2 with no source
        /// info. Any other value goes through Enum.Parse, which also accepts numeric text;
        /// UNDEFINED is logged and dropped. The app id comes from the payload or, when empty, from
        /// the TV viewer chosen for Screen_2, matching the VS2 entry. The source info is stored
        /// under that app id with the enum name.
        /// </summary>
        private void ProcessLaunchSourcePreview(MVLaunchBy launchBy, string value)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, "ProcessLaunchSourcePreview");

            MVLaunchSourceInfo sourceInfo = JsonConvert.DeserializeObject<MVLaunchSourceInfo>(value);
            if (sourceInfo == null)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "sourceInfo is null");
            }
            else if (int.Parse(sourceInfo.change_source, NumberStyles.Integer, CultureInfo.InvariantCulture) == (int)Source.USBCam)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "SourceType is USBCam. Launch com.quavilor.tv.UsbCameraApp");
                Singleton<VirtualScreenContext>.GetInstance().AddMultiLaunchList(EnumVSName.VS2, "com.quavilor.tv.UsbCameraApp");
            }
            else
            {
                Source sourceType = (Source)Enum.Parse(typeof(Source), sourceInfo.change_source);
                if (sourceType == Source.UNDEFINED)
                {
                    MVLogger.Error(MVLogger.MVScenario.AC, "SourceType is Undefined.");
                }
                else
                {
                    string appId = string.IsNullOrEmpty(sourceInfo.app_id) ? Singleton<MVMultiHDMIController>.GetInstance().GetTVViewerAppID(sourceType, MVScreenPosition.Screen_2) : sourceInfo.app_id;
                    MVLogger.Error(MVLogger.MVScenario.AC, "------------ AppID:[" + appId + "], SourceType:[" + sourceInfo.change_source + "]");
                    Singleton<VirtualScreenContext>.GetInstance().AddMultiLaunchList(EnumVSName.VS2, appId);
                    Singleton<VirtualScreenContext>.GetInstance().AddMultiLaunchSourceInfo(appId, new VirtualScreenContext.LaunchSourceInfo(sourceInfo, sourceType.ToString()));
                    Singleton<VirtualScreenContext>.GetInstance().PreviewLaunchDataInfo.SetLaunchDataInfo(launchBy, value, EnumVSName.VS2);
                }
            }
        }

        #endregion

        #region relaunch

        /// <summary>
        /// Only a saved-composition request rebuilds the whole multiview. Every other kind goes
        /// through ProcessAddScreen, which logs kinds it has no case for.
        /// </summary>
        private void ProcessRelaunchCase(AppControlReceivedEventArgs e, MVLaunchBy launchBy)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, "ProcessRelaunchCase");

            if (launchBy == MVLaunchBy.MVLaunchBy_Preview_SavedData)
            {
                ProcessRelaunchWithSavedPreview(e);
            }
            else
            {
                ProcessAddScreen(e, launchBy);
            }

        }

        /// <summary>
        /// Clears the locked-app info, rebuilds the plan from the saved slot, then compares it with
        /// the screen. When layout and top apps already match, only TV viewer sources and the
        /// Android app are patched, and the layout change opened in ParsingSavedData is closed.
        /// Otherwise zones are reassigned against the unadjusted LaunchState in the context, while
        /// the relaunch is requested with the rotation-adjusted state from
        /// CheckVerticalScreenOnRelaunch.
        /// </summary>
        private void ProcessRelaunchWithSavedPreview(AppControlReceivedEventArgs e)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, "ProcessRelaunchWithSavedPreview");

            Singleton<ScreenListManager>.GetInstance().ClearLockedAppInformation();

            MakeMultiLaunchList(e.ReceivedAppControl.ExtraData);

            if (!CheckIfNeedToStateChange(Singleton<VirtualScreenContext>.GetInstance().LaunchState, out bool isExistTVViewer, out bool isExistAndroidApp))
            {
                if (isExistTVViewer)
                {
                    ProcessSetSourceIfNecessary();
                }

                if (isExistAndroidApp)
                {
                    ProcessAndroidAppLaunchIfNecessary();
                }

                Singleton<ResourceCenterControl>.GetInstance().NotifyLayoutChangeDone();
            }
            else
            {
                MVState launchState = CheckVerticalScreenOnRelaunch(Singleton<VirtualScreenContext>.GetInstance().LaunchState);

                Singleton<FocusControl>.GetInstance().InitialFocus = MVScreenPosition.Screen_1;
                MakeAllocList(Singleton<VirtualScreenContext>.GetInstance().LaunchState);
                Singleton<StateChangeFacade>.GetInstance().RequestRelaunch(launchState);
            }
        }

        /// <summary>
        /// Derives the relaunch layout from the planned state and from per-app orientation. For a
        /// two-screen, non-ultra-wide plan, apps whose metadata asks for screen maximization either
        /// rotate the PIP sub position or combine into a maximization layout. Each planned app's
        /// receive zone size is then set against the state the screen returns to. Where
        /// orientations differ and the app has no maximization type, the layout is rotated for that
        /// zone. Returns the planned state unchanged when no new style was produced.
        /// </summary>
        private MVState CheckVerticalScreenOnRelaunch(MVState launchState)
        {
            FSLogger.Error("CheckVerticalScreenOnRelaunch");
            Dictionary<EnumVSName, VirtualScreenContext.MultiLaunchAppInfo> multiLaunchListInfo = Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchList();

            MVLayoutStyleJson newStyle = null;

            var sizeList = Singleton<ScreenSizeManager>.GetInstance().GetReceiveZoneSizeList();

            MaximizationType maxType = MaximizationType.None;

            if (launchState.GetScreenType() == ScreenType.Screen2 && !launchState.IsUltraWideMode())
            {
                //701773 - [W604 승인] MV 72 4열빈셀-2열3열-AllocNew 재시도 하면 만들어 지지 않음
                foreach (var multiLaunchInfo in multiLaunchListInfo)
                {
                    // Outside PIP mode, GetNextMaximizationType folds each maximizing app's zone
                    // into maxType, starting from None. In PIP mode, only the app sitting on the
                    // PIP sub position rotates the layout.
                    AppInformation appInfo = Singleton<AppInformationDataManager>.GetInstance().GetAppInformation(multiLaunchInfo.Value.GetAppID());
                    if (appInfo != null && appInfo.AppMeta.MultiviewScreenMaximizationType != AppMetadata.ScreenMaximizationType.None)
                    {
                        if (launchState.IsPIPMode())
                        {
                            if (launchState.GetPIPSubPosition() == Singleton<ScreenManager>.GetInstance().GetZonePosition(multiLaunchInfo.Key))
                            {
                                MVLayoutFactory.LayoutDataManager.GetNextLayout(
                                    launchState.GetLayoutData().LayoutID,
                                    MVLayoutUtil.GetRotateActionByMVScreenPosition(Singleton<ScreenManager>.GetInstance().GetZonePosition(multiLaunchInfo.Key)),
                                    out newStyle);
                            }
                        }
                        else
                            maxType = MVLayoutFactory.LayoutDataManager.GetNextMaximizationType(maxType, (ScreenInfo)Singleton<ScreenManager>.GetInstance().GetZonePosition(multiLaunchInfo.Key));

                    }
                }

                // The PIP branch never changes maxType, so a PIP rotation and a maximization
                // layout never both apply to the same plan.
                if (maxType != MaximizationType.None)
                    newStyle = MVLayoutFactory.LayoutDataManager.GetMVScreenMaximizationTypeLayout(launchState.GetDeviceRotationType(), maxType);


            }

            // The orientation target is the state the screen returns to: in control or PIP mode
            // that is the remembered return state, not the overlay itself.
            MVState destState = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
            if (destState.IsControlMode())
            {
                destState = Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl;
            }
            else if (destState.IsPIPMode())
            {
                destState = Singleton<StateMachineControl>.GetInstance().ReturnStateFromPIP;
            }

            //[네이티브][Timing][Relaunch][debug]W703 세로 상태에서 CT 띄웠다가 Altab-Timing으로 W702로 돌아오면 2,3분할로 이전 사이즈로 보여진다
            foreach (var multiLaunchInfo in multiLaunchListInfo)
            {
                // Portrait zones take the size already recorded for the app's current top
                // position, and all others are reset to 1920x1080. This happens before the skips
                // below, so every planned app gets a size even when its layout is left alone.
                MVScreenPosition appPos = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(multiLaunchInfo.Value.GetAppID());

                if (destState.GetScreenRotationType(appPos) == ScreenRotationType.Portrait)
                {
                    Singleton<ScreenSizeManager>.GetInstance().SetReceiveZoneSize(Singleton<ScreenManager>.GetInstance().GetZonePosition(multiLaunchInfo.Key), sizeList[appPos]["width"], sizeList[appPos]["height"]);
                }
                else
                {
                    Singleton<ScreenSizeManager>.GetInstance().SetReceiveZoneSize(Singleton<ScreenManager>.GetInstance().GetZonePosition(multiLaunchInfo.Key), 1920, 1080);
                }

                // Zones without a valid rotation in the planned state or in the target state keep
                // their layout.
                if (launchState.GetScreenRotationType(Singleton<ScreenManager>.GetInstance().GetZonePosition(multiLaunchInfo.Key)) == ScreenRotationType.Invalid)
                    continue;
                ScreenRotationType desiredOrientation = destState.GetScreenRotationType(appPos);
                if (desiredOrientation == ScreenRotationType.Invalid)
                {
                    continue;
                }
                // Rotations chain: when a style was already produced, the next mismatching zone
                // starts from it rather than from the planned layout, so earlier adjustments are
                // not lost.
                if (launchState.GetScreenRotationType(Singleton<ScreenManager>.GetInstance().GetZonePosition(multiLaunchInfo.Key)) != desiredOrientation)
                {
                    AppInformation appInfo = Singleton<AppInformationDataManager>.GetInstance().GetAppInformation(multiLaunchInfo.Value.GetAppID());
                    if (appInfo != null && appInfo.AppMeta.MultiviewScreenMaximizationType != AppMetadata.ScreenMaximizationType.None)
                    {
                        continue;
                    }

                    //이 app이 top이 아닌 현재 VS에서 실행되고 있거나, 이쪽 rotation type이랑 다른 회전변환 app이 있다... 이 app만 전용으로 다른 화면 보여줄 필요가 있다.
                    if(newStyle != null)
                        MVLayoutFactory.LayoutDataManager.GetNextLayout(newStyle.LayoutID, MVLayoutUtil.GetRotateActionByMVScreenPosition(Singleton<ScreenManager>.GetInstance().GetZonePosition(multiLaunchInfo.Key)), out newStyle);
                    else
                        MVLayoutFactory.LayoutDataManager.GetNextLayout(launchState.GetLayoutData().LayoutID, MVLayoutUtil.GetRotateActionByMVScreenPosition(Singleton<ScreenManager>.GetInstance().GetZonePosition(multiLaunchInfo.Key)), out newStyle);
                }

                FSLogger.Error("Relaunch State : " + newStyle?.LayoutID);
            }

            if (newStyle == null)
            {
                return launchState;
            }


            return new MVState(newStyle);
        }

        /// <summary>
        /// Returns true when a relaunch state change is needed: the current state name differs from
        /// the plan, or a planned app is not the top app of its zone. The out flags are complete
        /// only on false: isExistTVViewer marks any planned TV viewer, and isExistAndroidApp any
        /// Android app on screen. An early true can leave isExistTVViewer set from earlier zones,
        /// so the caller reads the flags only on false.
        /// </summary>
        private bool CheckIfNeedToStateChange(MVState launchState, out bool isExistTVViewer, out bool isExistAndroidApp)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, "CheckIfNeedToStateChange LaunchState:[" + launchState.ToString() + "]");

            isExistTVViewer = false;
            isExistAndroidApp = false;

            // 1) 이전의 상태와 다른 경우
            if (Singleton<StateMachineControl>.GetInstance().GetCurMVState().Name != launchState.Name)
            {
                return true;
            }

            Dictionary<EnumVSName, VirtualScreenContext.MultiLaunchAppInfo> multiLaunchInfoList = Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchList();

            // VS1 to VS9 are all scanned and absent entries skipped. An empty plan whose state
            // name matches the current state therefore returns false.
            for (EnumVSName vsName = EnumVSName.VS1; vsName <= EnumVSName.VS9; vsName++)
            {
                VirtualScreenContext.MultiLaunchAppInfo launchInfo;
                if (multiLaunchInfoList.TryGetValue(vsName, out launchInfo) == false)
                {
                    MVLogger.Error(MVLogger.MVScenario.AC, $"There is no info on {vsName}");
                    continue;
                }

                string appId = launchInfo.GetAppID();
                MVScreenPosition pos = Singleton<ScreenManager>.GetInstance().GetZonePosition(vsName);

                // 2) launch list 에 저장된 app 이 화면에 나타나는지 여부
                if (!Singleton<ScreenListManager>.GetInstance().ExistTopAppOnScreen(pos, appId))
                {
                    return true;
                }

                // 3) TVViewer 앱 존재여부
                if (MVConfig.TvViewerList.Contains(appId))
                {
                    isExistTVViewer = true;
                }
            }

            // 4) Android 앱 존재여부
            isExistAndroidApp = Singleton<ScreenListManager>.GetInstance().GetAndroidAppScreenPosition() != 0;

            MVLogger.Error(MVLogger.MVScenario.AC, "All conditions are the same.");
            return false;
        }

        /// <summary>
        /// Clears the old plan first, so a missing LaunchData leaves an empty plan. That empty plan
        /// is what gets compared with the screen afterwards.
        /// </summary>
        private void MakeMultiLaunchList(AppControl.ExtraDataCollection data)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, "MakeMultiLaunchList");

            Singleton<VirtualScreenContext>.GetInstance().ClearMultiLaunchList();

            string value;
            if (data.TryGet("LaunchData", out value) == false)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "Fail to get Launch data");
            }
            else
            {
                ParsingSavedData(value, true);
            }
        }


        /// <summary>
        /// For each planned TV viewer whose zone shows a different source type, relaunches the
        /// viewer on that zone with the stored source info, then drops that info so it is not
        /// applied again. Matching sources, and zones missing top or source info, are skipped.
        /// </summary>
        private void ProcessSetSourceIfNecessary()
        {
            MVLogger.Error(MVLogger.MVScenario.AC, "ProcessSetSourceIfNecessary");

            Dictionary<EnumVSName, VirtualScreenContext.MultiLaunchAppInfo> multiLaunchInfoList = Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchList();
            for (EnumVSName vsName = EnumVSName.VS1; vsName <= EnumVSName.VS9; vsName++)
            {
                VirtualScreenContext.MultiLaunchAppInfo launchInfo;
                if (multiLaunchInfoList.TryGetValue(vsName, out launchInfo) == false)
                {
                    MVLogger.Error(MVLogger.MVScenario.AC, $"There is no info on {vsName}");
                    continue;
                }

                string appId = launchInfo.GetAppID();

                if (!MVConfig.TvViewerList.Contains(appId))
                {
                    continue;
                }

                VSTopInfo topInfo = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(Singleton<ScreenManager>.GetInstance().GetZonePosition(vsName));
                VirtualScreenContext.LaunchSourceInfo sourceInfo = Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchSourceInfo(appId);

                if (topInfo == null || sourceInfo == null)
                {
                    MVLogger.Error(MVLogger.MVScenario.AC, "AppInfo or SourceInfo is null");
                    continue;
                }

                if (sourceInfo.SourceType == topInfo.CurTopApp.SourceType)
                {
                    MVLogger.Error(MVLogger.MVScenario.AC, $"{appId} is already the same source.");
                    continue;
                }

                Singleton<AppLauncher>.GetInstance().LaunchTVViewerAppWithSourceInfo(Singleton<ScreenManager>.GetInstance().GetZonePosition(vsName), sourceInfo.SourceInfo, appId, false, true);
                Singleton<VirtualScreenContext>.GetInstance().RemovewMultiLaunchSourceInfo(appId);
            }
        }

        /// <summary>
        /// Uses the single position reported for the running Android app. The planned app on that
        /// position's VS is launched asynchronously and removed from the plan, so no later step
        /// launches it again. An invalid VS for that position ends the method.
        /// </summary>
        private void ProcessAndroidAppLaunchIfNecessary()
        {
            MVLogger.Error(MVLogger.MVScenario.AC, "ProcessAndroidAppLaunchIfNecessary");

            Dictionary<EnumVSName, VirtualScreenContext.MultiLaunchAppInfo> multiLaunchInfoList = Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchList();
            EnumVSName androidViewerVS = Singleton<ScreenManager>.GetInstance().GetVSName(Singleton<ScreenListManager>.GetInstance().GetAndroidAppScreenPosition());

            if (!VSUtil.IsValidScreenVS(androidViewerVS))
            {
                FSLogger.Error($"Fail to find android app position. vsName:[{androidViewerVS}]");
                return;
            }

            VirtualScreenContext.MultiLaunchAppInfo launchInfo;
            if (multiLaunchInfoList.TryGetValue(androidViewerVS, out launchInfo))
            {
                Singleton<AppLauncher>.GetInstance().LaunchAppAsync(launchInfo.GetAppID());
                Singleton<VirtualScreenContext>.GetInstance().RemoveMultiLaunchList(androidViewerVS);
            }
            else
            {
                MVLogger.Error(MVLogger.MVScenario.AC, $"There is no info on {androidViewerVS}");
            }
        }

        /// <summary>
        /// Order matters. CheckMoveToDefaultApp and CheckIfExistCaseToEmptyZone fill the
        /// move-to-default list. CheckIfAppAlreadyExistOnTop then removes from that list the apps
        /// it reuses at another position, consumes the matched plan entries and re-keys the rest.
        /// </summary>
        private void MakeAllocList(MVState destState)
        {
            // 이동 필요한 앱 리스트 만들기
            MVLogger.Error(MVLogger.MVScenario.AC, "MakeAllocList");

            CheckMoveToDefaultApp();
            CheckIfExistCaseToEmptyZone(destState);
            CheckIfAppAlreadyExistOnTop();
        }

        /// <summary>
        /// Scans Screen_1 to Screen_5 and queues every top app that is not in the plan for the
        /// default list. A top Android app stays when the plan holds any Android app, because
        /// CheckIfAppAlreadyExistOnTop reuses the running Android app's position for it.
        /// </summary>
        private void CheckMoveToDefaultApp()
        {
            MVLogger.Error(MVLogger.MVScenario.AC, "CheckMoveToDefaultApp");

            Dictionary<EnumVSName, VirtualScreenContext.MultiLaunchAppInfo> multiLaunchInfoList = Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchList();
            for (MVScreenPosition screenPos = MVScreenPosition.Screen_1; screenPos <= MVScreenPosition.Screen_5; screenPos++)
            {
                VSTopInfo info = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(screenPos);
                string appId = info?.CurTopApp?.AppID;

                if (string.IsNullOrEmpty(appId))
                {
                    continue;
                }

                AppInformation appInfo = Singleton<AppInformationDataManager>.GetInstance().GetAppInformation(appId);

                if (Singleton<AppInformationDataManager>.GetInstance().IsAndroidApp(appId) && multiLaunchInfoList.Any(kvp => Singleton<AppInformationDataManager>.GetInstance().IsAndroidApp(kvp.Value.GetAppID())))
                {
                    FSLogger.Error($"{appId} is Android app and Android app exists.");
                    continue;
                    
                }else if(!string.IsNullOrEmpty(info?.CurTopApp?.AppID) && !multiLaunchInfoList.Any(kvp=>kvp.Value.GetAppID() == info.CurTopApp.AppID))
                {
                    VSScreenInfo screenInfo = new VSScreenInfo { AppID = info.CurTopApp.AppID, ResID = info.CurTopApp.ResID, Depth = info.CurTopApp.Depth };
                    MoveToDefaultAppList(screenInfo);
                }
            }
        }

        private void MoveToDefaultAppList(VSScreenInfo info)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, $"MoveToDefaultAppList - [{info.AppID}|{info.ResID}|{info.Depth}]");
            Singleton<VirtualScreenContext>.GetInstance().AddMoveToDefaultAppList(new VirtualScreenContext.VSContextAppInfo(info.AppID, info.ResID, info.Depth));
        }

        /// <summary>
        /// Up to the target layout's screen count, a position is emptied when it has no planned
        /// app, or when its planned mobile app is not on top anywhere. Emptying queues all of that
        /// zone's screens for the default list; positions whose VS cannot be resolved are skipped.
        /// </summary>
        private void CheckIfExistCaseToEmptyZone(MVState destState)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, "CheckIfZoneNeedToEmpty");

            for (MVScreenPosition pos = MVScreenPosition.Screen_1; (int)pos <= destState.GetScreenCount(); pos++)
            {
                EnumVSName vsName = Singleton<ScreenManager>.GetInstance().GetVSName(pos);
                if (vsName == EnumVSName.Invalid)
                {
                    MVLogger.Error(MVLogger.MVScenario.AC, $"Fail to get zone. screenPos:[{pos}]");
                    continue;
                }

                VirtualScreenContext.MultiLaunchAppInfo info = Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchAppInfoInMultiLaunchList(vsName);
                if (info == null)
                {
                    MoveToDefaultAppList(pos);
                    continue;
                }

                string appId = info.GetAppID();
                MVLogger.Error(MVLogger.MVScenario.AC, "appId:[" + appId + "]");

                if (MVConfig.MobileAppList.Contains(appId))
                {
                    MVScreenPosition topAppPos = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(appId);
                    if (topAppPos == MVScreenPosition.None)
                    {
                        MoveToDefaultAppList(pos);
                    }
                }
            }
        }

        /// <summary>
        /// Queues every screen listed on the zone, not only the top one. A null list only logs.
        /// </summary>
        private void MoveToDefaultAppList(MVScreenPosition pos)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, $"MoveToDefaultAppList [{pos}] need to empty.");

            List<VSScreenInfo> infoList = Singleton<ScreenListManager>.GetInstance().GetScreenInfoListOnZone(pos);
            if (infoList != null)
            {
                foreach (VSScreenInfo info in infoList)
                {
                    MoveToDefaultAppList(info);
                }
            }
            else
            {
                MVLogger.Error(MVLogger.MVScenario.AC, $"Fail to get InfoList from [{pos}]");
            }
        }

        /// <summary>
        /// Matches planned apps with apps already on screen and builds the relaunch order.
        /// reAllocOrder maps each target position to the position its app now occupies, or None
        /// when the app must be launched. defaultOrder holds the positions not yet claimed. Matched
        /// entries leave the plan and their sources are refreshed. Positions left at None take the
        /// remaining defaultOrder positions in turn, and the unmatched plan entries are re-keyed
        /// through the resulting order.
        /// </summary>
        private void CheckIfAppAlreadyExistOnTop()
        {
            MVLogger.Error(MVLogger.MVScenario.AC, "CheckIfAppAlreadyExistOnTop");

            Dictionary<EnumVSName, VirtualScreenContext.MultiLaunchAppInfo> multiLaunchInfoList =
                Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchList();
            List<MVScreenPosition> defaultOrder = GetDefaultOrder();
            Dictionary<MVScreenPosition, MVScreenPosition> reAllocOrder = GetReAllocOrderInitialMap();

            for (EnumVSName vsName = EnumVSName.VS1; vsName <= EnumVSName.VS9; vsName++)
            {
                VirtualScreenContext.MultiLaunchAppInfo launchInfo;
                if (multiLaunchInfoList.TryGetValue(vsName, out launchInfo) == false)
                {
                    MVLogger.Error(MVLogger.MVScenario.AC, $"There is no info on {vsName}");
                    continue;
                }

                string appId = launchInfo.GetAppID();

                bool isAndroidApp = false;
                // An app not on top anywhere is launched fresh, with one exception. A planned
                // Android app takes over the position of the Android app already running, and
                // isAndroidApp records this.
                MVScreenPosition topAppPos = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(appId);
                if (topAppPos == MVScreenPosition.None)
                {
                    MVLogger.Error(MVLogger.MVScenario.AC, $"{appId} does not exist");
                    if (Singleton<AppInformationDataManager>.GetInstance().IsAndroidApp(appId))
                    {
                        //In Android case
                        topAppPos = Singleton<ScreenListManager>.GetInstance().GetAndroidAppScreenPosition();
                        if (topAppPos != MVScreenPosition.None)
                        {
                            FSLogger.Error($"{appId} is Android app and Android app exists on {topAppPos}.");
                            //Move Android app to new screen
                            isAndroidApp = true;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    else
                    {
                        continue;
                    }

                    if (topAppPos == MVScreenPosition.None)
                    {
                        MVLogger.Error(MVLogger.MVScenario.AC, "Fail to get TopAppPos.");
                        continue;
                    }
                }

                MVScreenPosition zonePosition = Singleton<ScreenManager>.GetInstance().GetZonePosition(vsName);
                bool isSameApp = false;
                bool isAndroidAppNeedToMove = false;

                if (zonePosition.Equals(topAppPos))
                {
                    FSLogger.Error($"[{appId}] is already allocated on [{topAppPos}]. Don't need to alloc");
                    isSameApp = true;
                    isAndroidAppNeedToMove = isAndroidApp;

                    // Same position: the zone maps to itself and is no longer free for unmatched
                    // targets.
                    reAllocOrder[zonePosition] = zonePosition;
                    defaultOrder.Remove(zonePosition);
                }
                else
                {
                    // Example: the app planned for Screen_1 is on top at Screen_3. Then
                    // reAllocOrder[Screen_1] becomes Screen_3, Screen_3 leaves defaultOrder, and
                    // the app on Screen_3 comes off the move-to-default list because it stays in
                    // use.
                    FSLogger.Error($"[{appId}] need to alloc on [{zonePosition}]");
                    VSTopInfo diffTopInfo = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(topAppPos);
                    reAllocOrder[zonePosition] = topAppPos;
                    defaultOrder.Remove(topAppPos);
                    Singleton<VirtualScreenContext>.GetInstance().RemoveMoveAppFromDefaultAppList(diffTopInfo.CurTopApp.ResID);

                }

                // Matched apps leave the plan, so only apps that still need launching are re-keyed
                // below.
                Singleton<VirtualScreenContext>.GetInstance().RemoveMultiLaunchList(vsName);

                // A TV viewer that stays in place with the same source type, compared
                // case-insensitively, is relaunched with ratio info for the planned layout.
                // Otherwise it is relaunched on its target zone with the full source info. Either
                // way its source info is then removed.
                if (MVConfig.TvViewerList.Contains(appId) &&
                    Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchSourceInfo(appId) != null)
                {
                    VirtualScreenContext.LaunchSourceInfo sourceInfo = Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchSourceInfo(appId);

                    if(isSameApp && Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(topAppPos)?.CurTopApp.SourceType.ToLowerInvariant().Equals(sourceInfo.SourceType.ToLowerInvariant()) == true)
                    {
                        Singleton<AppLauncher>.GetInstance().LaunchTVViewerAppWithRatioInfo(appId, sourceInfo.SourceType, Singleton<VirtualScreenContext>.GetInstance().LaunchState, topAppPos);
                        Singleton<VirtualScreenContext>.GetInstance().RemovewMultiLaunchSourceInfo(appId);
                    }
                    else
                    {
                        Singleton<AppLauncher>.GetInstance().LaunchTVViewerAppWithSourceInfo(zonePosition, sourceInfo.SourceInfo, appId, false, true);
                        Singleton<VirtualScreenContext>.GetInstance().RemovewMultiLaunchSourceInfo(appId);
                    }
                }

                if (isAndroidAppNeedToMove)
                {
                    if (multiLaunchInfoList.TryGetValue(vsName, out launchInfo))
                    {
                        Singleton<AppLauncher>.GetInstance().LaunchAppAsync(appId);
                        Singleton<VirtualScreenContext>.GetInstance().RemoveMultiLaunchList(vsName);
                    }
                }
            }

            // The relaunch order is rebuilt from scratch on each call.
            Singleton<VirtualScreenContext>.GetInstance().ClearRelaunchOrder();

            // Continuing the example, walking Screen_1 to Screen_5: Screen_1 maps to Screen_3 and
            // joins the realloc list. Screen_2, Screen_3, Screen_4 and Screen_5 are None and take
            // Screen_1, Screen_2, Screen_4 and Screen_5 from defaultOrder. The resulting order is
            // Screen_3, Screen_1, Screen_2, Screen_4, Screen_5.
            foreach (KeyValuePair<MVScreenPosition, MVScreenPosition> pair in reAllocOrder)
            {
                if (pair.Value != MVScreenPosition.None)
                {
                    Singleton<VirtualScreenContext>.GetInstance().AddReAllocScreenPositionList(pair.Key);
                    Singleton<VirtualScreenContext>.GetInstance().AddRelaunchOrder(pair.Value);
                }
                else
                {
                    //defaultOrder should have a same count
                    MVScreenPosition top = defaultOrder.First();
                    Singleton<VirtualScreenContext>.GetInstance().AddRelaunchOrder(top);
                    defaultOrder.Remove(top);
                }
            }

            //Change MultiLaunchList Info
            Dictionary<EnumVSName, VirtualScreenContext.MultiLaunchAppInfo> newMultiLaunchInfoList = new Dictionary<EnumVSName, VirtualScreenContext.MultiLaunchAppInfo>();
            // Each remaining entry moves by the relaunch order: target position p reads order
            // entry p - 1. In the example, an app planned for Screen_2 reads index 1, which is
            // Screen_1, so it is re-keyed to Screen_1's VS.
            foreach (KeyValuePair<EnumVSName, VirtualScreenContext.MultiLaunchAppInfo> pair in Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchList())
            {
                MVScreenPosition launchPos = Singleton<ScreenManager>.GetInstance().GetZonePosition(pair.Key);
                int newPosIndex = (int)launchPos - 1;
                FSLogger.Error(
                    $"app:[{pair.Value.GetAppID()}] pos:[{launchPos}]->changedPos:[{Singleton<VirtualScreenContext>.GetInstance().GetScreenPositionOfRelaunchOrder(newPosIndex)}]");

                newMultiLaunchInfoList.Add(
                    Singleton<ScreenManager>.GetInstance()
                        .GetVSName(
                            Singleton<VirtualScreenContext>.GetInstance().GetScreenPositionOfRelaunchOrder(newPosIndex)),
                    pair.Value);
            }

            // The plan is replaced with the re-keyed entries, and each zone's content type is set
            // from its new app.
            Singleton<VirtualScreenContext>.GetInstance().ClearMultiLaunchList();
            foreach (KeyValuePair<EnumVSName, VirtualScreenContext.MultiLaunchAppInfo> info in newMultiLaunchInfoList
                         ?.OrEmptyIfNull())
            {
                Singleton<VirtualScreenContext>.GetInstance().AddMultiLaunchList(info.Key, info.Value);
                Singleton<ScreenManager>.GetInstance().SetZoneContentType(info.Key, info.Value.GetAppID());
            }
        }

        /// <summary>
        /// Every target position starts unmatched.
        /// </summary>
        private Dictionary<MVScreenPosition, MVScreenPosition> GetReAllocOrderInitialMap()
        {
            return new Dictionary<MVScreenPosition, MVScreenPosition>
            {
                {MVScreenPosition.Screen_1, MVScreenPosition.None},
                {MVScreenPosition.Screen_2, MVScreenPosition.None},
                {MVScreenPosition.Screen_3, MVScreenPosition.None},
                {MVScreenPosition.Screen_4, MVScreenPosition.None},
                {MVScreenPosition.Screen_5, MVScreenPosition.None}
            };
        }

        /// <summary>
        /// Candidate positions in ascending order; unmatched targets take them from the front.
        /// </summary>
        private List<MVScreenPosition> GetDefaultOrder()
        {
            return new List<MVScreenPosition>
            {
                MVScreenPosition.Screen_1,
                MVScreenPosition.Screen_2,
                MVScreenPosition.Screen_3,
                MVScreenPosition.Screen_4,
                MVScreenPosition.Screen_5
            };
        }

        #endregion

        #region AddScreen

        /// <summary>
        /// Handles every relaunch except a saved composition by adding at most one screen. The
        /// empty-screen and mobile kinds need no payload. The rest require a non-empty LaunchData,
        /// and kinds without a case are logged.
        /// </summary>
        internal void ProcessAddScreen(AppControlReceivedEventArgs e, MVLaunchBy launchBy)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, "ProcessAddScreen LaunchBy:[" + launchBy.ToString() + "]");

            switch (launchBy)
            {
                case MVLaunchBy.MVLaunchBy_Preview_AddScreen:
                    ProcessOnlyAddScreen();
                    break;
                case MVLaunchBy.MVLaunchBy_Preview_Mobile:
                    ProcessAddMobilePreview();
                    break;
                default:
                    string value;
                    if (!e.ReceivedAppControl.ExtraData.TryGet("LaunchData", out value)
                        || string.IsNullOrEmpty(value))
                    {
                        MVLogger.Error(MVLogger.MVScenario.AC, "Fail to get LaunchData or LaunchData is empty or null");
                        break;
                    }

                    switch (launchBy)
                    {
                        case MVLaunchBy.MVLaunchBy_Preview_Apps:
                            ProcessAddAppsPreview(value);
                            break;
                        case MVLaunchBy.MVLaunchBy_Preview_Contents:
                            ProcessAddContentsPreview(value);
                            break;
                        case MVLaunchBy.MVLaunchBy_Preview_Source_ChangeSource:
                        case MVLaunchBy.MVLaunchBy_Preview_Source_Other:
                            ProcessAddSourcePreview(launchBy, value);
                            break;
                        default:
                            MVLogger.Error(MVLogger.MVScenario.AC, "Invalid LaunchBy.");
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Adds an empty landscape screen. A false result from AddScreen is shown as the
        /// screen-limit toast.
        /// </summary>
        private void ProcessOnlyAddScreen()
        {
            MVLogger.Error(MVLogger.MVScenario.AC, "ProcessOnlyAddScreen. Only add empty screen.");

            if (!Singleton<StateChangeFacade>.GetInstance().AddScreen(LayoutChangeAction.LandScapeScreen_Add, false))
            {
                ShowMAXScreenToastPopup();
            }
        }

        /// <summary>
        /// Adds one app screen unless the app is already on top somewhere; then nothing more
        /// happens, and the plan stays empty because it was cleared first. AddScreen reports the
        /// current and next states and the VS chosen for the new screen, and false shows the limit
        /// toast. With no next state, or one equal to the current state, the VS entry takes the web
        /// app id and the app is launched directly. Otherwise the store id is planned on that VS
        /// and the layout change is requested.
        /// </summary>
        private void ProcessAddAppsPreview(string value)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, "ProcessAddAppsPreview. Add app");

            MVLaunchAppsInfo appInfo;
            if (ParsingAppPreviewData(value, out appInfo) == false)
            {
                return;
            }

            string appId = appInfo.store_id;
            if (string.IsNullOrEmpty(appId))
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "AppID is null or empty");
                return;
            }

            Singleton<VirtualScreenContext>.GetInstance().ClearMultiLaunchList();

            MVScreenPosition topAppPos = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(appId);
            if (topAppPos != MVScreenPosition.None)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, $"This app already exists. pos:[{topAppPos}]");

                // AppService 에서 처리하도록 하고, 남는 처리가 있으면 프로세스 진행이 되도록 한다.
                return;
            }

            MVLogger.Error(MVLogger.MVScenario.AC, $"{appId} does not exist in any zone. Need to launch");

            MVState curState, nextState;
            EnumVSName vsName;

            // is_grahic_app from the payload is passed through as AddScreen's first flag; the
            // contents, source and mobile paths pass false.
            bool result = Singleton<StateChangeFacade>.GetInstance().AddScreen(appInfo.is_grahic_app, false, out curState, out nextState, out vsName);
            if (!result)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "Fail to process add screen");
                Singleton<ToastPopupControl>.GetInstance().ShowToastPopup(
                    string.Format(TextResource.TextResource.Resources.TV_SID_MULTIVIEW_MIX_CAJAN_UV_REACHED_MAX_MORE_DEL_FROM_SAVED,
                        TextResource.TextResource.Resources.TV_SID_MULTI_VIEW_NAME_KR_REMOTE));
                return;
            }

            AppInformation appInformation = Singleton<AppInformationDataManager>.GetInstance().GetAppInformation(appId);
            // No layout change follows here, so the launch is issued directly instead of through
            // ChangeAddScreen.
            if (nextState == null || curState == nextState)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "NextMVState is null or App Replace case. Just launch app with contents info.");
                Singleton<VirtualScreenContext>.GetInstance().AddMultiLaunchList(vsName, appInformation.WebAppId);
                Singleton<AppLauncher>.GetInstance().LaunchApp(appId, AppLauncher.LaunchType.Normal);
            }
            else
            {
                Singleton<VirtualScreenContext>.GetInstance().AddMultiLaunchList(vsName, appId);
                Singleton<StateChangeFacade>.GetInstance().ChangeAddScreen(nextState, vsName, false);
                KPI.KPIManager.API.AddAppSourceToPreview(appId);
            }
        }

        /// <summary>
        /// Same flow as ProcessAddAppsPreview, but for contents. An app already on screen is handed
        /// the contents JSON through LaunchWebAppWithContents. Without a layout change the app is
        /// launched with that JSON directly. With a layout change the JSON is stored for the new VS
        /// in PreviewLaunchDataInfo before ChangeAddScreen.
        /// </summary>
        private void ProcessAddContentsPreview(string value)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, "ProcessAddContentsPreview. Add contents");

            MVLaunchContentsInfo contentsInfo;
            if (ParsingContentsPreviewData(value, out contentsInfo) == false)
            {
                return;
            }

            string appId = contentsInfo.stored_id;
            if (string.IsNullOrEmpty(appId))
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "AppID is null or empty");
                return;
            }

            Singleton<VirtualScreenContext>.GetInstance().ClearMultiLaunchList();

            MVScreenPosition topAppPos = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(appId);
            if (topAppPos != MVScreenPosition.None)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, $"{appId} already exists on {topAppPos}. Launch App with content info");
                // AppService 에서 처리하도록 하고, 남는 처리가 있으면 프로세스 진행이 되도록 한다.
                Singleton<AppLauncher>.GetInstance().LaunchWebAppWithContents(value);
                return;
            }

            MVLogger.Error(MVLogger.MVScenario.AC, $"{appId} does not exist in any zone. Need to launch");

            MVState curState, nextState;
            EnumVSName vsName;

            bool result = Singleton<StateChangeFacade>.GetInstance().AddScreen(false, false, out curState, out nextState, out vsName);
            
            if (!result)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "Fail to process add screen");
                Singleton<ToastPopupControl>.GetInstance().ShowToastPopup(
                    string.Format(TextResource.TextResource.Resources.TV_SID_MULTIVIEW_MIX_CAJAN_UV_REACHED_MAX_MORE_DEL_FROM_SAVED,
                        TextResource.TextResource.Resources.TV_SID_MULTI_VIEW_NAME_KR_REMOTE));
                return;
            }

            AppInformation appInformation = Singleton<AppInformationDataManager>.GetInstance().GetAppInformation(appId);
            if (nextState == null || curState == nextState)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "NextMVState is null or App Replace case. Just launch app with contents info.");
                Singleton<VirtualScreenContext>.GetInstance().AddMultiLaunchList(vsName, appInformation.WebAppId);
                Singleton<AppLauncher>.GetInstance().LaunchWebAppWithContents(value);
            }
            else
            {
                Singleton<VirtualScreenContext>.GetInstance().AddMultiLaunchList(vsName, appId);
                Singleton<VirtualScreenContext>.GetInstance().PreviewLaunchDataInfo.SetLaunchDataInfo(MVLaunchBy.MVLaunchBy_Preview_Contents, value, vsName);

                Singleton<StateChangeFacade>.GetInstance().ChangeAddScreen(nextState, vsName, false);
                KPI.KPIManager.API.AddAppSourceToPreview(appId);
            }
        }

        /// <summary>
        /// The app id comes from GetAppIDBySourceType. If that app is already on top, ChangeSource
        /// starts the USB camera app normally or switches the viewer on that position to
        /// change_source. Other relaunches it with the full source info. Otherwise a screen is
        /// added. Without a layout change the app is only planned on the chosen VS. With one, the
        /// source info (empty name) is stored under the app id and passed to KPI.
        /// </summary>
        private void ProcessAddSourcePreview(MVLaunchBy launchBy, string value)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, $"ProcessAddSourcePreview. Add source launched by {launchBy.ToString()}");

            MVLaunchSourceInfo sourceInfo;

            if (ParsingSourcePreviewData(value, out sourceInfo) == false)
            {
                return;
            }

            string appId = GetAppIDBySourceType(sourceInfo);

            if (string.IsNullOrEmpty(appId))
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "AppID is null or empty");
                return;
            }

            Singleton<VirtualScreenContext>.GetInstance().ClearMultiLaunchList();

            MVScreenPosition topAppPos = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(appId);
            if (topAppPos != MVScreenPosition.None)
            {
                //872356 - [W703_TV730][MV 승인]source-setting-preview-복귀-미리보기-리모콘 없이 리턴 이후 PreView에 있는 소스 launching 시 source setting 없이 multi에서 실행된다
                MVLogger.Error(MVLogger.MVScenario.AC, $"This app already exists. pos:[{topAppPos}]");
                switch (launchBy)
                {
                    case MVLaunchBy.MVLaunchBy_Preview_Source_ChangeSource:
                        if(appId.Equals("com.quavilor.tv.UsbCameraApp"))
                            Singleton<AppLauncher>.GetInstance().LaunchApp(appId, AppLauncher.LaunchType.Normal);
                        else
                            Singleton<AppLauncher>.GetInstance().LaunchTVViewerAppWithSource(topAppPos, sourceInfo.change_source);
                        break;
                    case MVLaunchBy.MVLaunchBy_Preview_Source_Other:
                        Singleton<AppLauncher>.GetInstance().LaunchTVViewerAppWithSourceInfo(topAppPos, sourceInfo, "");
                        break;
                }
                
                return;
            }

            MVLogger.Error(MVLogger.MVScenario.AC, $"{appId} does not exist in any zone. Need to launch");

            MVState curState, nextState;
            EnumVSName vsName;
            bool result = Singleton<StateChangeFacade>.GetInstance().AddScreen(false, false, out curState, out nextState, out vsName);
            if (!result)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "Fail to process add screen");
                Singleton<ToastPopupControl>.GetInstance().ShowToastPopup(
                    string.Format(TextResource.TextResource.Resources.TV_SID_MULTIVIEW_MIX_CAJAN_UV_REACHED_MAX_MORE_DEL_FROM_SAVED,
                        TextResource.TextResource.Resources.TV_SID_MULTI_VIEW_NAME_KR_REMOTE));
            }
            else if (nextState == null || curState == nextState)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "NextMVState is null or App Replace case. Just launch app with contents info.");
                Singleton<VirtualScreenContext>.GetInstance().AddMultiLaunchList(vsName, appId);
            }
            else
            {
                Singleton<VirtualScreenContext>.GetInstance().AddMultiLaunchList(vsName, appId);
                VirtualScreenContext.LaunchSourceInfo launchSourceInfo = new VirtualScreenContext.LaunchSourceInfo(sourceInfo, "");
                Singleton<VirtualScreenContext>.GetInstance().AddMultiLaunchSourceInfo(appId, launchSourceInfo);

                Singleton<StateChangeFacade>.GetInstance().ChangeAddScreen(nextState, vsName, false);
                KPI.KPIManager.API.AddAppSourceToPreview(appId, launchSourceInfo);
            }
        }

        /// <summary>
        /// USBCam overrides any app_id in the payload. Otherwise the payload app_id wins, and only
        /// when it is empty is the TV viewer looked up from the numeric source. Example:
        /// change_source equal to the USBCam value returns the camera app id even when app_id is
        /// set. change_source must be numeric text, or int.Parse throws.
        /// </summary>
        private string GetAppIDBySourceType(MVLaunchSourceInfo sourceInfo)
        {
            MVLogger.Error(MVLogger.MVScenario.AC, "GetAppIDBySourceType. sourceType:[" + sourceInfo.change_source + "]");

            string appId = sourceInfo.app_id;

            if (int.Parse(sourceInfo.change_source, NumberStyles.Integer, CultureInfo.InvariantCulture) == (int) Source.USBCam)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "SourceType is USBCam. Launch com.quavilor.tv.UsbCameraApp");
                appId = "com.quavilor.tv.UsbCameraApp";
            }

            if (string.IsNullOrEmpty(appId))
            {
                appId = Singleton<MVMultiHDMIController>.GetInstance().GetTVViewerAppID(Convert.ToInt32(sourceInfo.change_source));
            }

            return appId;
        }

        /// <summary>
        /// Mobile add uses the fixed mirroring app id and the same add-screen flow. It passes true
        /// as the last ChangeAddScreen argument, where the other add paths pass false.
        /// </summary>
        private void ProcessAddMobilePreview()
        {
            MVLogger.Error(MVLogger.MVScenario.AC, "ProcessAddMobilePreview. Add mobile");

            string appId = "org.tizen.ScreenMirroring-app-tv";

            Singleton<VirtualScreenContext>.GetInstance().ClearMultiLaunchList();

            MVScreenPosition topAppPos = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(appId);
            if (topAppPos != MVScreenPosition.None)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, $"This app already exists. pos:[{topAppPos}]");

                // AppService 에서 처리하도록 하고, 남는 처리가 있으면 프로세스 진행이 되도록 한다.
                return;
            }

            MVLogger.Error(MVLogger.MVScenario.AC, $"{appId} does not exist in any zone. Need to launch");

            MVState curState, nextState;
            EnumVSName vsName;

            bool result = Singleton<StateChangeFacade>.GetInstance().AddScreen(false, false, out curState, out nextState, out vsName);
            if (!result)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "Fail to process add screen");
                Singleton<ToastPopupControl>.GetInstance().ShowToastPopup(
                    string.Format(TextResource.TextResource.Resources.TV_SID_MULTIVIEW_MIX_CAJAN_UV_REACHED_MAX_MORE_DEL_FROM_SAVED,
                        TextResource.TextResource.Resources.TV_SID_MULTI_VIEW_NAME_KR_REMOTE));
                return;
            }

            AppInformation appInformation = Singleton<AppInformationDataManager>.GetInstance().GetAppInformation(appId);
            if (nextState == null || curState == nextState)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "NextMVState is null or App Replace case. Just launch app.");
                Singleton<VirtualScreenContext>.GetInstance().AddMultiLaunchList(vsName, appId);
            }
            else
            {
                Singleton<VirtualScreenContext>.GetInstance().AddMultiLaunchList(vsName, appId);

                Singleton<StateChangeFacade>.GetInstance().ChangeAddScreen(nextState, vsName, true);
                KPI.KPIManager.API.AddAppSourceToPreview(appId);
            }
        }

        /// <summary>
        /// The three parsing helpers return false only when the JSON deserializes to null, such as
        /// the literal null. Malformed JSON makes JsonConvert throw instead of returning false.
        /// </summary>
        private bool ParsingAppPreviewData(string value, out MVLaunchAppsInfo appInfo)
        {
            appInfo = JsonConvert.DeserializeObject<MVLaunchAppsInfo>(value);
            if (appInfo == null)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "Fail to deserialize. AppInfo is null");
                return false;
            }
            return true;
        }

        private bool ParsingContentsPreviewData(string value, out MVLaunchContentsInfo content)
        {
            content = JsonConvert.DeserializeObject<MVLaunchContentsInfo>(value);
            if (content == null)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "Fail to deserialize. ContentsData is null");
                return false;
            }
            return true;
        }

        private bool ParsingSourcePreviewData(string value, out MVLaunchSourceInfo sourceInfo)
        {
            sourceInfo = JsonConvert.DeserializeObject<MVLaunchSourceInfo>(value);
            if (sourceInfo == null)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "Fail to deserialize. SourceInfo is null");
                return false;
            }

            return true;
        }

        #endregion

        #endregion

        /// <summary>
        /// Show max screen toast popup
        /// </summary>
        private void ShowMAXScreenToastPopup()
        {
            // Picks the message by the configured number of views: exactly two uses one text, and
            // any other count the other.
            if (CommonConfig.NumOfViews == 2)
            {
                /*[W][TV] 이미 작은 화면이 2개 실행되어 있습니다.\n 또 다른 화면을 보려면 먼저 다른 작은 화면을 닫으시기 바랍니다.*/
                Singleton<ToastPopupControl>.GetInstance().ShowToastPopup(TextResource.TextResource.Resources.TV_SID_MVIEW_MAX_NUM_OF_SCREENS_USED);
            }
            else
            {
                /*최대 3개의 화면만 볼 수 있습니다.\n다른 화면을 보려면 기존에 보고 있는 화면 종료 후 실행해 주세요.*/
                Singleton<ToastPopupControl>.GetInstance().ShowToastPopup(TextResource.TextResource.Resources.TV_SID_MVIEW_CANOV_MAX_NUMBER_SCREENS_USED_NEW_ONE);
            }
        }

        /// <summary>
        /// Saved data is written back only while auto rotation is off.
        /// </summary>
        private void UpdateSavedData(MMOSaveData data)
        {
            if (Singleton<AutoRotationControl>.GetInstance().IsAutoRotaionEnabled())
            {
                //No need to update data
            }
            else
            {
                Singleton<SaveControl>.GetInstance().UpdateSaveData(data);
            }
        }

        /// <summary>
        /// True when the slot has a rotation layout and its saved orientation disagrees with the
        /// current rotation state. That means saved vertical while the device is not portrait, or
        /// saved horizontal while it is portrait. Without a rotation layout id the result is always
        /// false, so the stored layout is used as is.
        /// </summary>
        private bool IsOppositeOrientation(MMOSaveData data)
        {
            FSLogger.Error(
                $"isUsingRotationLayoutId:[{data.isUsingRotationLayoutId}] isVerticalState:[{data.isVerticalState}] RotationState:[{Singleton<AutoRotationControl>.GetInstance().GetRotationState()}]");

            if (!data.isUsingRotationLayoutId)
            {
                return false;
            }

            if (data.isVerticalState &&
                !(Singleton<AutoRotationControl>.GetInstance().GetRotationState() == RotationState.Portrait))
            {
                return true;
            }

            if (!data.isVerticalState && Singleton<AutoRotationControl>.GetInstance().GetRotationState() == RotationState.Portrait)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Three layout sources, checked in order. A slot with no LayoutId uses the legacy style
        /// mapped together with its vertical flag. An opposite orientation uses RotationLayoutId,
        /// and otherwise LayoutId is used. The rotation toast is queued for the state change's
        /// post-condition only for user slots (not 100 or 200), but the rotation layout applies to
        /// every slot.
        /// </summary>
        private MVState GetLaunchStateFromSavedData(int savedIndex, MMOSaveData data)
        {
            if (string.IsNullOrEmpty(data.LayoutId))
            {
                MVLogger.Error(MVLogger.MVScenario.AC, $"SavedData has a MMOStyle. : {data.style}");
                return new MVState(
                    MVLayoutFactory.LayoutDataManager.GetMVLayoutStyle(Singleton<MVLayoutLegacyStyleMap>.GetInstance().GetLayouID(data.style.ToString(), data.isVerticalState)));
            }

            bool isOppositeOrientation = IsOppositeOrientation(data);
            if ((savedIndex != RECENT_DATA_INDEX && savedIndex != LAST_COMPOSITION_DATA_INDEX) && isOppositeOrientation)
            {
                // 저장된 데이터의 방향을 확인
                //213558 - [W703_TVOFF-02-03] NativeMultiviewActivity > Multiview (W) Portrait mode check: L_2x2_D
                //213559 - [W703_TVOFF-02-04] NativeMultiviewActivity > Multiview (W) Portrait mode check: L_2x2_PL
                Singleton<ToastPopupControl>.GetInstance()
                    .SetToShowToastPopupInStateChange(StateMachineStatus.PostCondition, TextResource.TextResource.Resources.TV_SID_MVIEW_CCAPR_OPTIMIZED_CURRENT_ROTATE);
            }

            if (isOppositeOrientation)
            {
                MVLogger.Error(MVLogger.MVScenario.AC, "Use Rotation Layout. LayoutID : " + data.RotationLayoutId);
                return new MVState(MVLayoutFactory.LayoutDataManager.GetMVLayoutStyle(data.RotationLayoutId));
            }

            MVLogger.Error(MVLogger.MVScenario.AC, "LayoutID : " + data.LayoutId);
            return new MVState(MVLayoutFactory.LayoutDataManager.GetMVLayoutStyle(data.LayoutId));
        }

        /// <summary>
        /// When the game bar is supported and the state is ultra-wide with game mode off, the
        /// ToMiddle layout replaces the state if that lookup succeeds. In every other case,
        /// including a failed lookup or game mode on, the state is returned as given.
        /// </summary>
        private MVState GetNextLayoutIfUltraWideMode(MVState state)
        {
            FSLogger.Error("GetNextLayoutIfUltraWideMode State:[" + state.ToString() + "]");

            if (CommonConfig.IsGameBarSupport && state.IsUltraWideMode())
            {
                //IHA_[SCENARIO_UWGS_STATE_013]
                if (!Singleton<MVGameModeControl>.GetInstance().IsGameModeOn())
                {
                    ChangeLayoutResult result = MVLayoutFactory.LayoutDataManager.GetNextLayout(LayoutChangeAction.ToMiddle, out MVLayoutStyleJson retLayout);
                    if (result != ChangeLayoutResult.Success)
                    {
                        FSLogger.Error("Fail to get next layout.");
                        return state;
                    }

                    return new MVState(retLayout);
                }

                bool isPopupLayoutVisible = Singleton<MVGameModeControl>.GetInstance().GetScreenPosition(out Tizen.TV.Service.GameBar.ScreenPositionType screenPos);
                if (!isPopupLayoutVisible)
                {
                    FSLogger.Error("Fail to get screen position");
                    return state;
                }

                
            }
            return state;
        }
    }
}
