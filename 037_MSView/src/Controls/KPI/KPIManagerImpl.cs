/*
 * Builds and sends usage events for the multi-view feature: launch, mobile connection, control,
 * menu use, layout changes, saving, exit, guide, exceptions, added apps and source changes. Each
 * public entry point fills one sub-record of a new KPIData, and SendKPI hands it off to be logged
 * on a worker thread under SERVICE_NAME. Initialize subscribes to state-machine completion and
 * screen-count changes; those handlers keep the pending split and exit records up to date, closing
 * the previous split record each time a new one starts. StartMultiview remembers the launch and
 * entry type so that ExitMultiview can repeat them. ExitMultiview then reports the last recorded
 * layout and the time since Initialize.
 */
using LaunchData = Tizen.TV.ScreenOnScreen.MVLaunchData.MVLaunchData;
using static MSView.Controls.VirtualScreen.VirtualScreenContext;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using static Tizen.Applications.AppControl;
using Tizen.TV.Logger;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.ScreenOnScreen.MVLaunchData;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Broadcast.TVService.Types;
using MSView.Common;
using MSView.Controls.AppInfo;
using MSView.Controls.Common;
using MSView.Controls.Layout;
using MSView.Controls.MVLayout;
using MSView.Controls.Screen;
using MSView.Controls.StateChange;
using MSView.Controls.VirtualScreen;
using MSView.Models.AppInfo;
using MSView.Models.Layout;
using MSView.Models.Multiview;
using MSView.Models.VirtualScreeen.VSInfo;
using Tizen.TV.ScreenOnScreen.StateMachine;
using Tizen.TV.ScreenOnScreen.MMOSaveData;

namespace MSView.Controls.KPI
{
    public class KPIManagerImpl : IKPIManager
    {
        /// <summary>
        /// Launch and entry type of the last start event, set only by StartMultiview after its
        /// event is handed to SendKPI; ExitMultiview copies both into the exit event when this is
        /// set. Terminate does not clear it.
        /// </summary>
        KPIData.KPIStateMVData kpiStartMVData;
        /// <summary>
        /// Open layout-duration record: composition, state, focus and start time. SetSplitMVKPIData
        /// creates it, and SendKPIChangeComposition consumes it and sets it back to null.
        /// </summary>
        KPIData.KPISplitMVData kpiSplitMVData;
        /// <summary>
        /// Latest layout state and its start time, used to build the exit event. SetSplitMVKPIData
        /// sets it; ExitMultiview clears it whether or not sending succeeds, so an exit with no new
        /// layout in between sends nothing.
        /// </summary>
        KPIData.KPIExitMVData kpiExitMVData;
        MVState preStateForLayout;

        /// <summary>
        /// Compared with the index of saved launch data: a match is reported as a RECENT launch,
        /// any other index as SAVED.
        /// </summary>
        private readonly string RECENT_INDEX = "100";
        /// <summary>
        /// Service name passed with every event to Logger.AddEventLogSync, made from the system's
        /// Tizen year plus a fixed suffix.
        /// </summary>
        readonly string SERVICE_NAME = FSSystemProperty.TizenYear + "_multiview";
        /// <summary>
        /// Guards the two event handlers, which do nothing while this is false. Initialize sets it
        /// and Terminate clears it.
        /// </summary>
        bool isInitialized = false;
        /// <summary>
        /// UTC value read by FSLogger.CurrentUTC in Initialize. ExitMultiview subtracts it from the
        /// current value to get the total duration in seconds.
        /// </summary>
        int startTime = 0;

        public KPIManagerImpl()
        {
        }

        ~KPIManagerImpl()
        {
        }

        #region Public Function
        /// <summary>
        /// Must run before the handlers can record anything. It subscribes to both events and sets
        /// startTime before raising isInitialized. Each call adds another subscription, so calls
        /// should pair with Terminate.
        /// </summary>
        public void Initialize()
        {
            FSLogger.Info("Initialize");
            Singleton<StateMachineControl>.GetInstance().OnCompleteStatus += OnCompleteStatus;
            Singleton<ScreenListManager>.GetInstance().OnScreenCountChange += OnScreenCntChange;
            startTime = FSLogger.CurrentUTC();
            isInitialized = true;

            preStateForLayout = new MVState(MVLayoutFactory.LayoutDataManager.GetMVDefaultLayout());
        }

        /// <summary>
        /// Lowers the flag and unsubscribes the same two handlers Initialize added. The pending
        /// split and exit records are dropped without being sent.
        /// </summary>
        public void Terminate()
        {
            FSLogger.Info("Terminate");

            // clear all retained data.
            isInitialized = false;
            Singleton<StateMachineControl>.GetInstance().OnCompleteStatus -= OnCompleteStatus;
            Singleton<ScreenListManager>.GetInstance().OnScreenCountChange -= OnScreenCntChange;
            kpiExitMVData = null;
            kpiSplitMVData = null;
        }

        /// <summary>
        /// Reports a launch. If no caller ID is given, the CallerID entry of extraData is used
        /// instead. Entry type is HOME_MENU only when that caller equals CommonConfig.CSFSAppID,
        /// otherwise INVALID. The launch source then picks the parser. VOICE always reports INVALID
        /// entry, and the external-app parser works out its own entry type.
        /// </summary>
        public void SendKPIStartMultiview(MVLaunchBy launchBy, string callerApplicationId, ExtraDataCollection extraData)
        {
            KPIData.KPIEntryType entryType = KPIData.KPIEntryType.INVALID;
            if (String.IsNullOrEmpty(callerApplicationId))
            {
                if (extraData.TryGet("CallerID", out string val))
                {
                    callerApplicationId = val;
                    FSLogger.Info("Update Caller:[" + callerApplicationId + "]");
                }
            }

            if (!String.IsNullOrEmpty(callerApplicationId) && callerApplicationId.Equals(CommonConfig.CSFSAppID))
            {
                entryType = KPIData.KPIEntryType.HOME_MENU;
            }

            switch (launchBy)
            {
                case MVLaunchBy.VOICE:
                    StartMultiview(KPIData.KPILaunchType.VOICE, KPIData.KPIEntryType.INVALID);
                    break;

                case MVLaunchBy.QUICK_PANEL:
                case MVLaunchBy.ALL_APPS:
                case MVLaunchBy.LAUNCH_SOURCE:
                case MVLaunchBy.APP_ICON:
                case MVLaunchBy.APP_RESUME:
                    ParseAndSendAddViewCase(entryType);
                    break;

                case MVLaunchBy.EXTERNAL_APP:
                case MVLaunchBy.SAMLINK_EXTERNAL_APP:
                    ParseAndSendExteralRequestCase(callerApplicationId, extraData);
                    break;

                case MVLaunchBy.SAVED:
                    ParseAndSendSavedCase(entryType, extraData);
                    break;

                default:
                    ParseAndSendOtherAppCase(entryType, callerApplicationId, extraData);
                    break;
            }
        }
        #endregion

        #region StartMultiview
        private void ParseAndSendAddViewCase(KPIData.KPIEntryType entryType)
        {
            StartMultiview(KPIData.KPILaunchType.ADDVIEW, entryType);
        }

        /// <summary>
        /// Checks three things in order: the rotation caller with a rotation key in extraData, then
        /// LaunchData with launchby MMO, then the camera-launcher caller. A PRESET or unknown
        /// launchby falls through to the camera check. Any exception is caught and logged, and
        /// nothing is sent.
        /// </summary>
        private void ParseAndSendExteralRequestCase(string callerApplicationId, ExtraDataCollection extraData)
        {
            LaunchData launchData = null;
            try
            {
                // The out value is not read; only the presence of the key matters. Without the
                // key, this caller continues to the LaunchData checks.
                if (callerApplicationId.Equals("com.quavilor.tv.multiscreen") && extraData.TryGet("__K_EX_ROTATING_TO", out string rotDir))
                {
                    StartMultiview(KPIData.KPILaunchType.ROTATION, KPIData.KPIEntryType.INVALID);
                    return;
                }

                if (extraData.TryGet("LaunchData", out string rawData) && (launchData = JsonConvert.DeserializeObject<LaunchData>(rawData)) != null)
                {
                    switch (launchData.launchby)
                    {
                        case "MMO":
                            // An MMO launch counts as coming from the home menu only when the
                            // callerId inside the launch data matches CommonConfig.CSFSAppID.
                            if (launchData.callerId == CommonConfig.CSFSAppID)
                            {
                                StartMultiview(KPIData.KPILaunchType.MMO, KPIData.KPIEntryType.HOME_MENU);
                                return;
                            }
                            else
                            {
                                StartMultiview(KPIData.KPILaunchType.MMO, KPIData.KPIEntryType.INVALID);
                                return;
                            }
                        case "PRESET":
                            break;
                        default:
                            FSLogger.Error("launchby is invalid");
                            break;
                    }
                }
                if (callerApplicationId.Equals("com.quavilor.tv.camera-launcher"))
                {
                    StartMultiview(KPIData.KPILaunchType.CAMERA_LAUNCHER, KPIData.KPIEntryType.INVALID);
                    return;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to deserialize LaunchData. error:[" + e.Message + "]");
            }
        }

        /// <summary>
        /// Sends nothing when extraData has no LaunchData entry or it deserializes to null.
        /// Deserialization failures are logged.
        /// </summary>
        private void ParseAndSendSavedCase(KPIData.KPIEntryType entryType, ExtraDataCollection extraData)
        {
            MVLaunchSavedInfo savedInfo = null;
            try
            {
                if (extraData.TryGet("LaunchData", out string rawData) && (savedInfo = JsonConvert.DeserializeObject<MVLaunchSavedInfo>(rawData)) != null)
                {
                    if (savedInfo.index == RECENT_INDEX)
                    {
                        StartMultiview(KPIData.KPILaunchType.RECENT, entryType);
                    }
                    else
                    {
                        StartMultiview(KPIData.KPILaunchType.SAVED, entryType);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to deserialize MVLaunchSavedInfo. error:[" + e.Message + "]");
            }
        }

        /// <summary>
        /// Maps known caller IDs to launch types. An unknown caller is reported as a casting launch
        /// only when the casting entry of extraData equals the fixed ID; otherwise no start event
        /// is sent and kpiStartMVData keeps its previous value.
        /// </summary>
        private void ParseAndSendOtherAppCase(KPIData.KPIEntryType entryType, string callerApplicationId, ExtraDataCollection extraData)
        {
            switch (callerApplicationId)
            {
                case "org.tizen.ScreenMirroring-app-tv":
                    StartMultiview(KPIData.KPILaunchType.SCREEN_MIRRORING, KPIData.KPIEntryType.INVALID);
                    break;

                case "com.quavilor.tv.airplay-app-2":
                    StartMultiview(KPIData.KPILaunchType.AIRPLAY_MIRRORING, KPIData.KPIEntryType.INVALID);
                    break;

                case "org.tizen.voice-app":
                case "org.tizen.voice-client":
                    StartMultiview(KPIData.KPILaunchType.VOICE, KPIData.KPIEntryType.INVALID);
                    break;

                case "com.quavilor.tv.UsbCameraApp":
                case "org.tizen.usb-launcher-tv":
                    StartMultiview(KPIData.KPILaunchType.CAMERA_LAUNCHER, KPIData.KPIEntryType.INVALID);
                    break;

                default:
                    if (extraData.TryGet("casting", out string castingType))
                    {
                        if (castingType.Equals("111299001912"))
                        {
                            StartMultiview(KPIData.KPILaunchType.YOUTUBE_CASTING, KPIData.KPIEntryType.INVALID);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Sends the start event with both enums as unsigned-integer strings. The pair is recorded
        /// afterwards for the exit event. If building or sending throws, the pair is not recorded.
        /// </summary>
        private void StartMultiview(KPIData.KPILaunchType launchType, KPIData.KPIEntryType entryType)
        {
            FSLogger.Info($"KPILaunchType:[{launchType}], KPIEntryType:[{entryType}]");

            try
            {
                KPIData kpiData = new KPIData();
                kpiData.TcName = KPIData.TcNameType.START_MV;
                kpiData.START_MV = new KPIData.EV001_START_MV();

                kpiData.START_MV.type = ((uint)launchType).ToString();
                kpiData.START_MV.entry = ((uint)entryType).ToString();

                this.SendKPI(kpiData);
                kpiStartMVData = new KPIData.KPIStateMVData(launchType, entryType);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception:" + e.Message);
                return;
            }
        }
        #endregion

        #region ConnectMobile
        /// <summary>
        /// Square dimensions count as landscape, because the test is width &gt;= height. For
        /// example, 1080x1080 gives LANDSCAPE and 1080x1920 gives PORTRAIT.
        /// </summary>
        public void SendKPIConnectMobile(int width, int height)
        {
            if (width >= height)
            {
                ConnectMobile(KPIData.KPIMobileRatioType.LANDSCAPE);
            }
            else
            {
                ConnectMobile(KPIData.KPIMobileRatioType.PORTRAIT);
            }
        }

        private void ConnectMobile(KPIData.KPIMobileRatioType ratioType)
        {
            try
            {
                KPIData kpiData = new KPIData();
                kpiData.TcName = KPIData.TcNameType.MOBILE_MV;
                kpiData.MOBILE_MV = new KPIData.EV002_MOBILE_MV();
                kpiData.MOBILE_MV.direct_mobile = ((uint)ratioType).ToString();

                this.SendKPI(kpiData);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception:" + e.Message);
                return;
            }
        }
        #endregion

        #region ChangeControlStatus
        /// <summary>
        /// Duration is the whole seconds since data.StartTime, with the fraction dropped by the
        /// cast. For example, 12.8 s becomes "12". The event is skipped when no app or source ID
        /// can be worked out.
        /// </summary>
        public void SendKPIChangeControlStatus(KPIData.KPIControlInData data)
        {
            UInt32 duration = (UInt32)DateTime.Now.Subtract(data.StartTime).TotalSeconds;
            FSLogger.Info($"type:[{data.InType}], controledAppID:[{data.ControledAppId}], duration:[{duration}], outType:[{data.OutType}]");

            try
            {
                KPIData kpiData = new KPIData();
                kpiData.TcName = KPIData.TcNameType.CTRL_MV;
                kpiData.CTRL_MV = new KPIData.EV003_CTRL_MV();

                kpiData.CTRL_MV.type = ((uint)data.InType).ToString();
                kpiData.CTRL_MV.du = duration.ToString();
                kpiData.CTRL_MV.exit = ((uint)data.OutType).ToString();
                kpiData.CTRL_MV.appsource = GetCurrentFocusedAppIDOrSourceType(data.ControledAppId, data.FocusedScreenPosition);

                if (!string.IsNullOrEmpty(kpiData.CTRL_MV.appsource))
                {
                    this.SendKPI(kpiData);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception:" + e.Message);
                return;
            }
        }

        /// <summary>
        /// Passes through null, empty and non-viewer IDs unchanged. For an ID in
        /// MVConfig.TvViewerList, it returns the source type of the top app at pos, but only when
        /// that top app has both an AppID and a SourceType; otherwise it returns the viewer ID
        /// itself.
        /// </summary>
        private string GetCurrentFocusedAppIDOrSourceType(string controledAppId, MVScreenPosition pos)
        {
            if (string.IsNullOrEmpty(controledAppId))
            {
                FSLogger.Error("ControledAppID is null or empty.");
                return controledAppId;
            }

            if (!MVConfig.TvViewerList.Contains(controledAppId))
            {
                return controledAppId;
            }

            VSTopInfo topInfo = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(pos);

            if (topInfo != null && topInfo.CurTopApp != null &&
                !string.IsNullOrEmpty(topInfo.CurTopApp.AppID) &&
                !string.IsNullOrEmpty(topInfo.CurTopApp.SourceType))
            {
                return topInfo.CurTopApp.SourceType;
            }

            return controledAppId;
        }
        #endregion

        #region ContextualMenu
        /// <summary>
        /// Maps a menu resource ID to a menu type. The medium entries for any screen count share
        /// EQUAL, and the five numbered sound-distribution entries share one type. Unlisted IDs are
        /// logged and nothing is sent.
        /// </summary>
        public void SendKPIContextualMenu(string menuId)
        {
            switch (menuId)
            {
                case "s/mvcontents@Left":
                    ExecuteContextualMenu(KPIData.KPIContextualMenuType.CONTENTS);
                    break;
                case "SelectionMode":
                    ExecuteContextualMenu(KPIData.KPIContextualMenuType.SELECTION);
                    break;
                case "SoundDistribution":
                    ExecuteContextualMenu(KPIData.KPIContextualMenuType.SOUND_DISTRIBUTION);
                    break;
                case "s/mvsound@Left":
                    ExecuteContextualMenu(KPIData.KPIContextualMenuType.BT_SPEAKER);
                    break;
                case "Remove":
                    ExecuteContextualMenu(KPIData.KPIContextualMenuType.REMOVE);
                    break;
                case "Exit":
                    ExecuteContextualMenu(KPIData.KPIContextualMenuType.EXIT);
                    break;
                case "contextual_menu/multiview_icon_screen_switch":
                    ExecuteContextualMenu(KPIData.KPIContextualMenuType.SCREEN_SWITCH);
                    break;
                case "contextual_menu/multiview_icon_screen_enlarge":
                    ExecuteContextualMenu(KPIData.KPIContextualMenuType.LARGE);
                    break;
                case "contextual_menu/multiview_icon_screen_reduce":
                    ExecuteContextualMenu(KPIData.KPIContextualMenuType.SMALL);
                    break;
                case "contextual_menu/multiview_icon_screen_medium":
                case "contextual_menu/multiview_icon_screen_medium_3screen":
                case "contextual_menu/multiview_icon_screen_medium_4screen":
                    ExecuteContextualMenu(KPIData.KPIContextualMenuType.EQUAL);
                    break;
                case "contextual_menu/multiview_icon_soundadjust":
                    ExecuteContextualMenu(KPIData.KPIContextualMenuType.SOUND_DISTRIBUTION_MODIFY);
                    break;
                case "contextual_menu/multiview_icon_sounddistribution_1":
                case "contextual_menu/multiview_icon_sounddistribution_2":
                case "contextual_menu/multiview_icon_sounddistribution_3":
                case "contextual_menu/multiview_icon_sounddistribution_4":
                case "contextual_menu/multiview_icon_sounddistribution_5":
                    ExecuteContextualMenu(KPIData.KPIContextualMenuType.SOUND_DISTRIBUTION_SCREEN_NUM);
                    break;
                case "contextual_menu/multiview_icon_sounddistribution_off":
                    ExecuteContextualMenu(KPIData.KPIContextualMenuType.SOUND_DISTRIBUTION_OFF);
                    break;
                case "contextual_menu/multiview_icon_pipsettings_on":
                    ExecuteContextualMenu(KPIData.KPIContextualMenuType.PIP_SETTING);
                    break;
                case "contextual_menu/multiview_icon_pipposition":
                    ExecuteContextualMenu(KPIData.KPIContextualMenuType.PIP_POSITION);
                    break;
                case "contextual_menu/multiview_icon_pipswitch":
                    ExecuteContextualMenu(KPIData.KPIContextualMenuType.PIP_SCREEN_SWITCH);
                    break;
                case "contextual_menu/multiview_icon_pipsettings_off":
                    ExecuteContextualMenu(KPIData.KPIContextualMenuType.PIP_OFF);
                    break;
                default:
                    FSLogger.Error("It's not KPI case.");
                    break;
            }
        }

        private void ExecuteContextualMenu(KPIData.KPIContextualMenuType menuType)
        {
            FSLogger.Info($"KPIContextualMenuType: {menuType}");

            try
            {
                KPIData kpiData = new KPIData();
                kpiData.TcName = KPIData.TcNameType.CONT_MV;
                kpiData.CONT_MV = new KPIData.EV004_CONT_MV();

                kpiData.CONT_MV.menu = ((uint)menuType).ToString();
                this.SendKPI(kpiData);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception:" + e.Message);
                return;
            }
        }
        #endregion

        #region ChangeState
        /// <summary>
        /// Sends a layout-duration event. Split count, mode, PIP position, size and device rotation
        /// come from curState; content and duration are taken as given. SendKPIChangeComposition
        /// calls this with the values saved in kpiSplitMVData.
        /// </summary>
        public void ChangeComposition(MVState curState, string content, MVScreenPosition screenPos, string duration)
        {
            FSLogger.Info($"ChangeComposition MVState:[{curState.Name}] Contents:[{content}] Focus:[{screenPos}] Duration:[{duration}]");

            try
            {
                KPIData kpiData = new KPIData();
                kpiData.TcName = KPIData.TcNameType.SPLIT_MV;
                kpiData.SPLIT_MV = new KPIData.EV005_SPLIT_MV();

                kpiData.SPLIT_MV.split = curState.GetScreenCount().ToString();
                kpiData.SPLIT_MV.du = duration;
                kpiData.SPLIT_MV.content = content;
                kpiData.SPLIT_MV.mode = curState.GetLayoutMode().ToString();
                kpiData.SPLIT_MV.pip = curState.GetPIPPositionType().ToString();
                kpiData.SPLIT_MV.size = curState.GetLayoutSizeType().ToString();
                kpiData.SPLIT_MV.direct_content = GetContentDirectionList(curState);
                kpiData.SPLIT_MV.direct_device = ((uint)curState.GetDeviceRotationType()).ToString();

                this.SendKPI(kpiData);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception:" + e.Message);
                return;
            }
        }

        /// <summary>
        /// Returns the text after the last underscore of the state name; a name without underscores
        /// is returned whole. For example, a name "A_B_C" gives "C".
        /// </summary>
        private string GetContentDirectionList(MVState curState)
        {
            string[] parsedState = curState.Name.Split('_');
            if (parsedState.Length == 0)
            {
                FSLogger.Error("Fial to find direction list");
                return string.Empty;
            }

            FSLogger.Info("Screen Direction List:[" + parsedState[parsedState.Length - 1] + "]");
            return parsedState[parsedState.Length - 1];
        }
        #endregion

        #region AddViewButton
        /// <summary>
        /// Reports use of the add-view button with the screen count, composition for curState, and
        /// layout mode.
        /// </summary>
        public void SelectAddViewButton(MVState curState)
        {
            FSLogger.Info("ChangeComposition MVState:[" + curState.Name + "]");

            try
            {
                KPIData kpiData = new KPIData();
                kpiData.TcName = KPIData.TcNameType.BUTTON_MV;
                kpiData.BUTTON_MV = new KPIData.EV006_BUTTON_MV();

                kpiData.BUTTON_MV.split = curState.GetScreenCount().ToString();
                kpiData.BUTTON_MV.content = GetScreenAppCompositionList(curState);
                kpiData.BUTTON_MV.mode = curState.GetLayoutMode().ToString();

                this.SendKPI(kpiData);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception:" + e.Message);
                return;
            }
        }
        #endregion

        #region TIM
        /// <summary>
        /// Both enums are sent as unsigned-integer strings.
        /// </summary>
        public void ConnectTIM(KPIData.KPITIMLaunchType launchType, KPIData.KPIConnectStatus status)
        {
            FSLogger.Info($"ConnectTIM launchType : {launchType}");

            try
            {
                KPIData kpiData = new KPIData();
                kpiData.TcName = KPIData.TcNameType.TIM_MV;
                kpiData.TIM_MV = new KPIData.EV007_TIM_MV();

                kpiData.TIM_MV.type = ((uint)launchType).ToString();
                kpiData.TIM_MV.connect = ((uint)status).ToString();

                this.SendKPI(kpiData);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception:" + e.Message);
                return;
            }
        }
        #endregion

        #region BTSpeaker
        /// <summary>
        /// Uses the composition of the current screens, since no state is passed, and the app or
        /// source ID at the given screen. The event is skipped if either is empty.
        /// </summary>
        public void SendKPIConnectBTSpeaker(MVScreenPosition screen)
        {
            try
            {
                KPIData kpiData = new KPIData();
                string composition = GetScreenAppCompositionList();
                string appIDOrSourceId = Singleton<ScreenListManager>.GetInstance().GetCurrentAppOrSourceId(screen);

                if (composition.Equals(string.Empty) || string.IsNullOrEmpty(appIDOrSourceId))
                {
                    FSLogger.Error("ContentList is empty. Don't send KPI data");
                    return;
                }

                kpiData.TcName = KPIData.TcNameType.SOUND_MV;
                kpiData.SOUND_MV = new KPIData.EV008_SOUND_MV();

                kpiData.SOUND_MV.content = composition;
                kpiData.SOUND_MV.appsource = appIDOrSourceId;

                this.SendKPI(kpiData);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception:" + e.Message);
                return;
            }
        }
        #endregion

        #region SoundDistribution
        /// <summary>
        /// Ratio and composition are passed through as given, with no checks.
        /// </summary>
        public void SendKPISoundDistribution(string ratio, string appComposition)
        {
            try
            {
                KPIData kpiData = new KPIData();
                kpiData.TcName = KPIData.TcNameType.DISTR_MV;
                kpiData.DISTR_MV = new KPIData.EV009_DISTR_MV();

                kpiData.DISTR_MV.content = appComposition;
                kpiData.DISTR_MV.ratio = ratio;

                this.SendKPI(kpiData);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception:" + e.Message);
                return;
            }
        }
        #endregion

        #region SetupApp
        /// <summary>
        /// Describes the layout just saved. Content comes from the last entry of the saved list,
        /// and the count is the size of that list. Duration and the changed-name flag come from the
        /// current launch data. If anything throws, for example on an empty saved list, the
        /// exception is logged and nothing is sent.
        /// </summary>
        public void SendKPISetupApp(MVState state)
        {
            FSLogger.Info(state.Name ?? "");
            try
            {
                KPIData kpiData = new KPIData();
                kpiData.TcName = KPIData.TcNameType.SAVE_MV;
                kpiData.SAVE_MV = new KPIData.EV010_SAVE_MV();

                kpiData.SAVE_MV.split = state.GetScreenCount().ToString();
                kpiData.SAVE_MV.content = GetSaveContentsList();
                kpiData.SAVE_MV.mode = GetSaveLayoutMode(state);
                kpiData.SAVE_MV.pip = state.GetPIPPositionType().ToString();
                kpiData.SAVE_MV.size = state.GetLayoutSizeType().ToString();
                kpiData.SAVE_MV.direct_content = GetSaveDirectOfContents(state);
                kpiData.SAVE_MV.direct_device = GetSaveDirectOfDevice(state).ToString();
                kpiData.SAVE_MV.nd = GetChangedName().ToString();
                kpiData.SAVE_MV.du = Singleton<MVInfoController>.GetInstance().GetMVLaunchData().runTime.ToString();
                kpiData.SAVE_MV.save = (Singleton<SaveControl>.GetInstance().GetSavedList().Count).ToString();

                this.SendKPI(kpiData);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception:" + e.Message);
                return;
            }
        }

        private string GetSaveLayoutMode(MVState state)
        {
            return state.GetLayoutMode().ToString();
        }

        /// <summary>
        /// Takes the last screenCount characters of the state name. For example, a 3-screen state
        /// named "X_LLP" gives "LLP". If screenCount is larger than the name, Substring throws, and
        /// SendKPISetupApp catches it.
        /// </summary>
        private string GetSaveDirectOfContents(MVState state)
        {
            int screenCount = state.GetScreenCount();
            string layoutId = state.Name;

            return layoutId.Substring(layoutId.Length - screenCount);
        }

        /// <summary>
        /// Only a name starting with 'L' counts as landscape. Any other first character, or the
        /// '\0' that FirstOrDefault gives for an empty name, counts as portrait.
        /// </summary>
        private int GetSaveDirectOfDevice(MVState state)
        {
            char dir = state.Name.FirstOrDefault();

            return dir == 'L' ? (int)KPIData.KPIDeviceRatio.LANDSCAPE : (int)KPIData.KPIDeviceRatio.PORTRAIT;
        }

        /// <summary>
        /// Reports OTHERS when the launch data marks the name as changed, otherwise DEFAULT_NAME.
        /// </summary>
        private int GetChangedName()
        {
            return Singleton<MVInfoController>.GetInstance().GetMVLaunchData().changedName ? (int)KPIData.KPIChangedNameType.OTHERS : (int)KPIData.KPIChangedNameType.DEFAULT_NAME;
        }

        /// <summary>
        /// Joins the apps of the most recent saved entry with commas. TV viewer apps are written as
        /// their source type and others as their app ID. For example, a viewer with source "TV"
        /// plus app "x" gives "TV,x".
        /// </summary>
        private string GetSaveContentsList()
        {
            List<MMOSaveItem> itemList = Singleton<SaveControl>.GetInstance().GetSavedList().Last().applist;
            string ret = string.Empty;

            foreach (MMOSaveItem item in itemList)
            {
                ret += MVConfig.TvViewerList.Contains(item.appid) ? item.sourcetype : item.appid;

                if (itemList.Last() != item)
                {
                    ret += ",";
                }
            }

            return ret;
        }
        #endregion

        #region ExitState
        /// <summary>
        /// Needs a kpiExitMVData recorded by a layout change, or it logs and returns. The start
        /// time is worked back from now minus the seconds since Initialize. For example, startTime
        /// 1000 and current UTC 1600 give totaldu "600" and a start 600 s before the end time. Both
        /// times use the local clock in the format "yyyy-MM-dd HH:mm:ss".
        /// </summary>
        public void ExitMultiview(MultiViewOffReason offReason)
        {
            FSLogger.Info($"ExitMultiview offReason:[{offReason}]");

            if (kpiExitMVData == null)
            {
                FSLogger.Error("KPIExitMVData is null");
                return;
            }

            try
            {
                DateTime entimeTime = DateTime.Now;
                int entryTimeInUTC = FSLogger.CurrentUTC();
                // The UInt32 casts drop fractions. A negative difference would not become a
                // negative number.
                UInt32 duration = (UInt32)DateTime.Now.Subtract(kpiExitMVData.StartTime).TotalSeconds;
                UInt32 totalDuration = (UInt32)(entryTimeInUTC - startTime);
                DateTime startDateTime = entimeTime - TimeSpan.FromSeconds(totalDuration);
                KPIData.KPISaveStatusType saveStatus = Singleton<SaveControl>.GetInstance().GetKPISaveStatusType();

                KPIData kpiData = new KPIData();
                kpiData.TcName = KPIData.TcNameType.EXIT_MV;
                kpiData.EXIT_MV = new KPIData.EV011_EXIT_MV();

                kpiData.EXIT_MV.exit = ((uint)GetExitType(offReason)).ToString();
                kpiData.EXIT_MV.split = kpiExitMVData.State.GetScreenCount().ToString();
                kpiData.EXIT_MV.content = GetScreenAppCompositionList(kpiExitMVData.State);
                kpiData.EXIT_MV.start = startDateTime.ToString("yyyy-MM-dd HH':'mm':'ss");
                kpiData.EXIT_MV.totaldu = totalDuration.ToString();
                kpiData.EXIT_MV.mode = kpiExitMVData.State.GetLayoutMode().ToString();
                kpiData.EXIT_MV.pip = kpiExitMVData.State.GetPIPPositionType().ToString();
                kpiData.EXIT_MV.size = kpiExitMVData.State.GetLayoutSizeType().ToString();
                kpiData.EXIT_MV.direct_content = GetContentDirectionList(kpiExitMVData.State);
                kpiData.EXIT_MV.direct_device = ((uint)kpiExitMVData.State.GetDeviceRotationType()).ToString();
                kpiData.EXIT_MV.end = entimeTime.ToString("yyyy-MM-dd HH':'mm':'ss");

                // Launch type and entry are added only if a start event was recorded since this
                // object was created.
                if (kpiStartMVData != null)
                {
                    kpiData.EXIT_MV.type = ((uint)kpiStartMVData.LaunchType).ToString();
                    kpiData.EXIT_MV.entry = ((uint)kpiStartMVData.EntryType).ToString();
                }

                this.SendKPI(kpiData);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception:" + e.Message);
                return;
            }
            finally
            {
                kpiExitMVData = null;
            }
        }
        #endregion

        #region Guide
        /// <summary>
        /// Sends the count exactly as passed.
        /// </summary>
        public void InitialGuideCloseCount(int count)
        {
            FSLogger.Info($"InitialGuideCloseCount count:[{count}]");

            try
            {
                KPIData kpiData = new KPIData();
                kpiData.TcName = KPIData.TcNameType.GUIDE_MV;
                kpiData.GUIDE_MV = new KPIData.EV012_GUIDE_MV();

                kpiData.GUIDE_MV.close = count.ToString();

                this.SendKPI(kpiData);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception:" + e.Message);
                return;
            }
        }
        #endregion Guide

        #region ExceptMultiview
        /// <summary>
        /// The exception reason is sent as its unsigned-integer value in the position field.
        /// </summary>
        public void ExceptMultiview(MultiviewExceptionReason exceptionReason)
        {
            FSLogger.Info($"ExceptMultiview MultiviewExceptionReason:[{exceptionReason}]");

            try
            {
                KPIData kpiData = new KPIData();
                kpiData.TcName = KPIData.TcNameType.EXCEPT_MV;
                kpiData.EXCEPT_MV = new KPIData.EV013_EXCEPT_MV();

                kpiData.EXCEPT_MV.position = ((uint)exceptionReason).ToString();

                this.SendKPI(kpiData);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception:" + e.Message);
                return;
            }
        }
        #endregion ExceptMultiview

        #region Private Function
        /// <summary>
        /// A null state, the default, asks ScreenListManager for the composition of the current
        /// screens.
        /// </summary>
        private string GetScreenAppCompositionList(MVState curState = null)
        {
            FSLogger.Info("GetScreenAppCompositionList");
            return Singleton<ScreenListManager>.GetInstance().GetCurrentComposition(curState);
        }

        /// <summary>
        /// Does nothing when CommonConfig.IsFunctionLimited is set. Otherwise GetEventInformation
        /// turns whichever sub-record matches TcName into event name, category and description.
        /// Errors are logged rather than passed to the caller.
        /// </summary>
        private void SendKPI(KPIData data)
        {
            bool isFuncLimited = CommonConfig.IsFunctionLimited;
            if (isFuncLimited)
            {
                FSLogger.Error($"Skip send KPI. limit: [{isFuncLimited}]");
            }
            else
            {
                data.GetEventInformation(data.TcName, out string eventName, out string category, out string desc);

                try
                {
                    SendKPIEvent(eventName, category, desc);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        /// <summary>
        /// Queues the log call on FSParallelThread so the caller is not blocked by AddEventLogSync.
        /// Failures inside the worker are logged there and never reach the caller; the closing
        /// arguments are passed unchanged.
        /// </summary>
        private void SendKPIEvent(string eventName, string category, string desc)
        {
            FSParallelThread.Task(new WorkerTask((object o) => {
                FSLogger.Error("Start Send KPI Event. [" + eventName + " | " + category + " | " + desc + "]");
                try {
                    Logger.AddEventLogSync(SERVICE_NAME, eventName, category, desc);
                }
                catch (LoggerException e)
                {
                    FSLogger.Error("MESSAGE " + e);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                FSLogger.Error("End Send KPI Event " + eventName);
                return null;
            }), null, false, 5000);
        }

        /// <summary>
        /// Logs and returns false when Initialize has not run, or Terminate ran after it.
        /// </summary>
        private bool CheckInitializeDone()
        {
            if (!isInitialized)
            {
                FSLogger.Error("KPIManager is not initialized");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Several reasons are reported as NOT_SUPPORTED_APP: not-supported app, ambient, launch by
        /// the named caller, and others. Both mobile reasons are reported as MOBILE. NONE and any
        /// value not listed here map to NONE.
        /// </summary>
        private KPIData.KPIExitType GetExitType(MultiViewOffReason offReason)
        {
            FSLogger.Info($"GetExitType offReason:[{offReason}]");

            switch (offReason)
            {
                case MultiViewOffReason.RETURN_KEY:
                    return KPIData.KPIExitType.RETURN_KEY;

                case MultiViewOffReason.VOICE:
                    return KPIData.KPIExitType.VOICE;

                case MultiViewOffReason.NOT_SUPPORTED_APP:
                case MultiViewOffReason.AMBIENT:
                case MultiViewOffReason.LAUNCH_BY_EDEN:
                case MultiViewOffReason.OTHERS:
                    return KPIData.KPIExitType.NOT_SUPPORTED_APP;

                case MultiViewOffReason.MOBILE_DISCONNECT:
                case MultiViewOffReason.MOBILE_TERMINATE:
                    return KPIData.KPIExitType.MOBILE;

                case MultiViewOffReason.CASTING_DISCONNECT:
                    return KPIData.KPIExitType.CASTING;

                case MultiViewOffReason.USBCAM:
                    return KPIData.KPIExitType.USB_CAM;

                case MultiViewOffReason.REMOVE_SCREEN:
                    return KPIData.KPIExitType.CONTEXTUAL_MENU_DELETE;

                case MultiViewOffReason.CONTEXTUAL_MENU_EXIT:
                    return KPIData.KPIExitType.CONTEXTUAL_MENU_EXIT;

                case MultiViewOffReason.POWER_OFF:
                    return KPIData.KPIExitType.POWER_OFF;

                case MultiViewOffReason.AUTO_ROTATION:
                    return KPIData.KPIExitType.ROTATION;

                case MultiViewOffReason.NONE:
                default:
                    return KPIData.KPIExitType.NONE;
            }
        }

        /// <summary>
        /// Called for every completed transition and top-app change. The full-screen layout closes
        /// the open split record without starting a new one. Control mode keeps the current record
        /// open. A layout change to the same state name is ignored. Otherwise the previous record
        /// is sent, and new split and exit records start from the current composition, focus and
        /// time.
        /// </summary>
        private void SetSplitMVKPIData(bool isLayoutChange, MVState curState)
        {
            FSLogger.Info($"SetSplitMVKPIData isLayoutChange:[{isLayoutChange}] curState:[{curState.Name}]");
            FSLogger.Info("CurState:[" + curState.Name + "]");

            if (curState.Name.Equals(MVLayoutFactory.LayoutDataManager.GetMVFullScreenLayout().LayoutID))
            {
                FSLogger.Error("This is FullScreen Layout. Ignore it");
                SendKPIChangeComposition();
                return;
            }

            if (curState.IsControlMode())
            {
                FSLogger.Error("CurState is Control mode.");
                return;
            }

            // Only applies when isLayoutChange is true. Screen-count changes pass false and always
            // start a new record, even when the layout name stays the same.
            if (isLayoutChange && kpiSplitMVData != null && kpiSplitMVData.State.Name.Equals(curState.Name))
            {
                FSLogger.Error("Same Layout");
                return;
            }

            SendKPIChangeComposition();

            string composition = Singleton<ScreenListManager>.GetInstance().GetCurrentComposition();
            MVScreenPosition focus = Singleton<FocusControl>.GetInstance().GetCurrentFocus();

            kpiExitMVData = new KPIData.KPIExitMVData(composition, curState, DateTime.Now);
            kpiSplitMVData = new KPIData.KPISplitMVData(composition, curState, focus, DateTime.Now);
        }

        /// <summary>
        /// Duration is in whole seconds, so a record shorter than one second rounds to zero and is
        /// dropped without sending. Either way kpiSplitMVData is cleared, so one record is never
        /// sent twice.
        /// </summary>
        private void SendKPIChangeComposition()
        {
            FSLogger.Info("SendKPIChangeComposition");

            if (kpiSplitMVData == null)
            {
                FSLogger.Error("kpiSplitMVData is null");
                return;
            }

            UInt32 duration = (UInt32)DateTime.Now.Subtract(kpiSplitMVData.StartTime).TotalSeconds;

            if (duration == UInt32.MinValue)
            {
                FSLogger.Error("Duration is zero. Don't need to send KPIEvent");
                kpiSplitMVData = null;
            }
            else
            {
                ChangeComposition(kpiSplitMVData.State, kpiSplitMVData.Composition, kpiSplitMVData.Focus, duration.ToString());
                kpiSplitMVData = null;
            }
        }

        /// <summary>
        /// Reacts only to PostCondition and ignores other statuses. A completed layout change in a
        /// session launched by an external app is also reported as a setup event for the new state.
        /// </summary>
        private void OnCompleteStatus(MVState src, MVState dest, Status status, RequestInfo requestInfo)
        {
            FSLogger.Info($"OnCompleteStatus status:[{status}] src:[{src.Name}] dest:[{dest.Name}]");
            if (!CheckInitializeDone())
                return;

            switch (status)
            {
                case Status.PostCondition:
                    SetSplitMVKPIData(true, dest);
                    if (requestInfo.Reason == RequestReason.ChangeLayout &&
                        Singleton<MVInfoController>.GetInstance().LaunchInfo.LaunchBy == MVLaunchBy.EXTERNAL_APP)
                    {
                        SendKPISetupApp(dest);
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Ignores the full-screen position, changes where both counts are zero, and changes where
        /// the top app ID stays the same. Other changes re-record the current state-machine state
        /// with isLayoutChange false.
        /// </summary>
        private void OnScreenCntChange(MVScreenPosition pos, int preCount, int curCount, VSScreenInfo preTopApp, VSScreenInfo curTopApp)
        {
            FSLogger.Info($"OnScreenCntChange Pos:[{pos}] [{preCount}][{preTopApp.AppID}]->[{curCount}][{curTopApp.AppID}]");

            if (!CheckInitializeDone())
                return;

            if (pos == MVScreenPosition.MVSCREEN_POSITION_FULL)
                return;

            if (preCount == 0 && curCount == 0)
                return;

            if (preTopApp.AppID == curTopApp.AppID)
                return;

            SetSplitMVKPIData(false, Singleton<StateMachineControl>.GetInstance().GetCurMVState());
        }
        #endregion Private Function

        #region AddApp
        /// <summary>
        /// Runs on a worker thread, and errors are logged there. A non-source app is reported by
        /// its web app ID, or by its native ID if that is empty. A TV viewer source with sourceInfo
        /// is reported by its source type. An app with no information, or any other case, is
        /// reported by appID.
        /// </summary>
        public void AddAppSourceToPreview(string appID, LaunchSourceInfo sourceInfo = null)
        {
            FSParallelThread.Task(new WorkerTask((object o) => {
                FSLogger.Info("AddAppSourceToPreview START appID:[" + appID + "]");
                try
                {
                    string addedApp = appID;
                    string sourceType = string.Empty;
                    AppInformation appInfo = Singleton<AppInformationDataManager>.GetInstance().GetAppInformation(appID);
                    if (appInfo != null)
                    {
                        if (appInfo.AppType != AppType.Source)
                        {
                            addedApp = string.IsNullOrEmpty(appInfo.WebAppId) ? appInfo.NativeId : appInfo.WebAppId;
                        }
                        else
                        {
                            if (MVConfig.TvViewerList.Contains(appID) && sourceInfo != null)
                            {
                                sourceType = GetSourceType(sourceInfo);
                            }
                        }
                    }

                    KPIData kpiData = new KPIData();
                    kpiData.TcName = KPIData.TcNameType.ADD_MV;
                    kpiData.ADD_MV = new KPIData.EV014_ADD_MV();

                    kpiData.ADD_MV.appsource = string.IsNullOrEmpty(sourceType) ? addedApp : sourceType;

                    this.SendKPI(kpiData);
                }
                catch (Exception e)
                {
                    FSLogger.Error("Exception:" + e.Message);
                }
                FSLogger.Info("AddAppSourceToPreview END");
                return null;
            }), null, false, 5000);
        }

        /// <summary>
        /// Only the "TV" type is checked further. The service is looked up by the service ID in
        /// sourceInfo and released by the using block. An ITV channel becomes "TVPLUS". If the
        /// service is not found, the type stays "TV".
        /// </summary>
        private static string GetSourceType(LaunchSourceInfo sourceInfo)
        {
            string type = sourceInfo.SourceType;
            if (type.Equals("TV"))
            {
                using (var svcData = Singleton<TVServiceManager>.GetInstance().FindService(sourceInfo.SourceInfo.change_source_with_svcid, false))
                {
                    if (svcData == null)
                    {
                        FSLogger.Error("Fail to get serviceData.");
                        return type;
                    }

                    if (svcData.GetChannelType() == ChannelType.ITV)
                    {
                        type = "TVPLUS";
                    }
                }
            }
            return type;
        }
        #endregion

        #region ChangeSource
        /// <summary>
        /// The ID is sent as given, without checking for empty.
        /// </summary>
        public void SendKPIChangeAppOrSourceId(string appOrSourceId)
        {
            FSLogger.Info("appOrSourceId: " + appOrSourceId);

            try
            {
                KPIData kpiData = new KPIData();
                kpiData.TcName = KPIData.TcNameType.CHANGE_MV;
                kpiData.CHANGE_MV = new KPIData.EV015_CHANGE_MV();

                kpiData.CHANGE_MV.appsource = appOrSourceId;
                this.SendKPI(kpiData);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception:" + e.Message);
                return;
            }
        }

        #endregion
    }
}
