/*
 * Manages the lifecycle of a keypad overlay app and picks which pad to show on each launch. OnInit
 * hands the NUI app to KeyPadMgr and subscribes to exit events. OnStart runs environment probes
 * and checks, then OnShow picks a layout from shared static state: EntryParameters launch values,
 * ViewTypes view and pad type, CheckApi focus data and PreferenceLoc keys. Every Show method ends
 * in OnCreate, which starts the pad through KeyPadMgr only after a successful init. OnExitEvent
 * speaks a source-dependent guide, hides the app and resets launch state, and OnEnd and OnDestory
 * release the managers.
 */
using Tizen.Applications;
using Tizen.TV.NUI.Component;
using System;
using Tizen.Uix.Tts;
using SERVICE = Tizen.TV.Service;
using Tizen.TV.NUI;
using Tizen.TV.ContextAware;
using Tizen.TV.Security.CA;
using TvSystem = Tizen.TV.System;
using LitJson;
using TizApplication = Tizen.TV.Application;
using Tizen.Commercial.Log;
using TvSettings = Tizen.TV.Service.Settings;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    /// <summary>
    /// Singleton reached through Instance. Building it runs the private constructor, which clears
    /// the init flag and the app handle and also resets the shared AppStates.IconifyFlag.
    /// </summary>
    internal class AppEntry
    {
        /// <summary>
        /// Null until OnInit stores the app. The force-exit path in OnStartNormal calls Exit on it,
        /// and OnExitEvent passes it to AppStates.OnAppHide.
        /// </summary>
        public NUIApp App = null;
        public static int LaunchTimes { get; set; }
        public static bool SettingCreateFinished { get; set; }
        /// <summary>
        /// Readonly and set to null by both its initializer and the constructor, so CurrentFocus
        /// returns null for the life of each instance.
        /// </summary>
        private readonly string currentFocus = null;
        public string CurrentFocus { get => currentFocus; }

        /// <summary>
        /// Backing field for Instance. Assigning null through the setter makes the next read build
        /// a new instance, which runs the constructor's resets again.
        /// </summary>
        static AppEntry instance;
        /// <summary>
        /// Set to true only when KeyPadMgr.OnInit reports success. OnCreate tests it, so after a
        /// failed init no Show method can start a pad.
        /// </summary>
        private bool InitSuccFlg = false;

        /// <summary>
        /// HIDE is pinned to 0, so SHOW and PAUSE take the values 1 and 2.
        /// </summary>
        internal enum PADSTATE
        {
            HIDE = 0,
            SHOW,
            PAUSE
        }

        private AppEntry()
        {
            CommLogger.Error("[PERFORMANCE_TEST] AppEntry");
            InitSuccFlg = false;
            App = null;
            currentFocus = null;
            AppStates.IconifyFlag = false;
        }

        /// <summary>
        /// Only logs. It runs on the finalizer thread at an unpredictable time after the instance
        /// is dropped, and it releases nothing.
        /// </summary>
        ~AppEntry()
        {
            CommLogger.Error("[PERFORMANCE_TEST] ~AppEntry");
        }

        /// <summary>
        /// Builds the instance on the first read and returns the same one after that.
        /// </summary>
        internal static AppEntry Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AppEntry();
                }
                return instance;
            }
            set => instance = value;
        }

        /// <summary>
        /// Clears the launch values that the show path reads, so a new launch does not inherit
        /// type, appID, cmd, context, force_exit, launch_mode or pretype from an earlier one. It
        /// does not touch tts or the pre* fields.
        /// </summary>
        internal void InitPara()
        {
            EntryParameters.type = null;
            EntryParameters.appID = null;
            EntryParameters.cmd = null;
            EntryParameters.context = null;
            EntryParameters.force_exit = null;
            EntryParameters.launch_mode = null;
            EntryParameters.pretype = null;
        }

        /// <summary>
        /// The exit handler is attached before KeyPadMgr init, so it stays subscribed even when
        /// init fails. Calling OnInit again without OnEnd adds OnExitEvent a second time. The ref
        /// parameter goes straight on to KeyPadMgr.
        /// </summary>
        internal void OnInit(ref NUIApp app)
        {
            CommLogger.Error("[PERFORMANCE_TEST] OnInit START");
            this.App = app;

            EventMgr.Instance.ExitEvent += OnExitEvent;

            if (KeyPadMgr.Instance.OnInit(ref app))
            {
                InitSuccFlg = true;
            }
            else
            {
                CommLogger.Error("Init failure, Please check your enviroment!!");
            }

            CommLogger.Error("[PERFORMANCE_TEST] OnInit END");
        }

        /// <summary>
        /// Reports the INIT KPI event before any probing or pad creation, then runs the normal
        /// start path.
        /// </summary>
        internal void OnStart()
        {
            CommLogger.Error("[PERFORMANCE_TEST] OnStart START");

            EventMgr.Instance.OnKpiProcessEvent(TypeDef.KPIEvents.INIT);

            OnStartNormal();

            CommLogger.Error("[PERFORMANCE_TEST] OnStart END");
        }

        /// <summary>
        /// Detaches the exit handler, then ends and nulls KeyPadMgr, XmlParse and ViewSwitchMgr in
        /// that order, each behind a null check. It also clears the pre* launch values, which
        /// OnExitEvent clears too.
        /// </summary>
        internal void OnEnd()
        {
            CommLogger.Error("[PERFORMANCE_TEST] OnEnd START");

            EventMgr.Instance.ExitEvent -= OnExitEvent;
            if (KeyPadMgr.Instance != null)
            {
                KeyPadMgr.Instance.OnEnd();
                KeyPadMgr.Instance = null;
            }
            EntryParameters.preAppId = null;
            EntryParameters.preCmd = null;
            EntryParameters.preContext = null;
            EntryParameters.preType = null;

            if (XmlParse.Instance != null)
            {
                XmlParse.Instance.OnEnd();
                XmlParse.Instance = null;
            }
            if (ViewSwitchMgr.Instance != null)
            {
                ViewSwitchMgr.Instance.OnDestory();
                ViewSwitchMgr.Instance = null;
            }

            CommLogger.Error("[PERFORMANCE_TEST] OnEnd END");
        }

        /// <summary>
        /// Tears down only KeyPadMgr. The exit subscription, XmlParse and ViewSwitchMgr are left
        /// for OnEnd.
        /// </summary>
        internal void OnDestory()
        {
            CommLogger.Error("[PERFORMANCE_TEST] OnDestory START");
            if (KeyPadMgr.Instance != null)
            {
                KeyPadMgr.Instance.OnDestory();
                KeyPadMgr.Instance = null;
            }

            CommLogger.Error("[PERFORMANCE_TEST] OnDestory END");
        }

        /// <summary>
        /// Runs on WorkThread.avoCheckThread, which starts at the end of the probe block in
        /// OnStartNormal. Nothing in this class waits for it, so the AOV check and the notification
        /// registration overlap with pad selection.
        /// </summary>
        private static void ThreadAvoCheck()
        {
            CommLogger.Error("KeyPadCheck.GetSettingsMode");
            Aov.CheckAovMode();
            Aov.RegisterAvoNoti();
            CommLogger.Error("Aov.CheckAovMode");
        }

        /// <summary>
        /// Runs on a background thread and publishes its result through the static
        /// TVProductCheck.IsZiggoDTV. Code on the main path may read the earlier value until this
        /// thread has finished.
        /// </summary>
        private static void ThreadZiggoCheck()
        {
            CommLogger.Error("TVProductCheck.IsZiggo");
            TVProductCheck.IsZiggoDTV = TVProductCheck.CheckZiggoDTV();
            CommLogger.Error("TVProductCheck.CheckZiggoDTV End");
        }

        /// <summary>
        /// A launch with a non-null type other than SETTING first runs the environment probes. Then
        /// the context, type, force-exit, touch and focused-app checks gate the pad. An early
        /// return at any gate means OnShow never runs and no pad is created.
        /// </summary>
        private void OnStartNormal()
        {
            CommLogger.Error("[PERFORMANCE_TEST] OnStartNormal START");

            if (EntryParameters.type != null && EntryParameters.type != "SETTING")
            {
                // Cleared first so the field holds a thread only when this launch starts one.
                WorkThread.ziggoCheckThread = null;
                CheckApi.GetState("type", out string focus_type);
                // The product check starts only for option pads. That is, when the focused widget
                // reports "option", when the current view is already an option view, or when the
                // launch type is an option type.
                if (focus_type == "option" || ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_OPTION || KeyPadCheck.CheckTypeIsOption(EntryParameters.type))
                {
                    WorkThread.ziggoCheckThread = new global::System.Threading.Thread(ThreadZiggoCheck);
                    WorkThread.ziggoCheckThread?.Start();
                }

                CommLogger.Error("[PERFORMANCE_TEST] MbrCheck.CheckMbrMode");
                // These probes run synchronously and store their results in shared statics. OnShow
                // reads CheckApi.isSupportDefaultColorMode later, so the probes must finish before
                // the show logic runs.
                MbrCheck.CheckMbrMode();

                CommLogger.Error("[PERFORMANCE_TEST] KeyPadCheck.GetSettingsMode");
                KeyPadCheck.GetSettingsMode();

                CommLogger.Error("[PERFORMANCE_TEST] CheckApi.isAppRunning ");
                CheckApi.isAppRunning = CheckApi.AppIsRunning();

                CommLogger.Error("[PERFORMANCE_TEST] EnviromentCheck.IsSupportDefaultColorMode");
                CheckApi.isSupportDefaultColorMode = EnviromentCheck.IsSupportDefaultColorMode();

                CommLogger.Error("[PERFORMANCE_TEST] EnviromentCheck.IsEuropeanModel");
                CheckApi.isSupportEuropeanModel = EnviromentCheck.IsEuropeanModel();

                CommLogger.Error($"DefaultColor: {CheckApi.isSupportDefaultColorMode}, Europe: {CheckApi.isSupportEuropeanModel}");

                // Started after the synchronous probes and never joined.
                WorkThread.avoCheckThread = new global::System.Threading.Thread(ThreadAvoCheck);
                WorkThread.avoCheckThread.Start();
            }

            CommLogger.Error("[PERFORMANCE_TEST] KeyPadCheck.CheckContex");
            // varaible set
            if (KeyPadCheck.CheckContex(EntryParameters.context) == false)
            { // context null
            }
            else
            {
                CommLogger.Error("[PERFORMANCE_TEST] KeyPadCheck.CheckType");
                // CheckType receives type, tts and launch_mode. A false result ends startup here,
                // before AppStates.OnAppShow.
                if (KeyPadCheck.CheckType(EntryParameters.type, EntryParameters.tts, EntryParameters.launch_mode) == false)
                { // type과 context값이 없을 경우
                    return;
                }

                CommLogger.Error("[PERFORMANCE_TEST] CheckForceExit");
                // A false result takes the exit path. The app exits first, then the REMOVE KPI
                // event is sent and the pad-show vconf is written as 0. No pad is shown.
                if (KeyPadCheck.CheckForceExit(EntryParameters.force_exit) == false)
                {
                    CommLogger.Error("App Force exit!!");
                    // Instance.App is the app stored by OnInit.
                    Instance.App.Exit();

                    EventMgr.Instance.OnKpiProcessEvent(TypeDef.KPIEvents.REMOVE);
                    CheckApi.SetPadShowVconf(0);
                }
                else
                {
                    CommLogger.Error("[PERFORMANCE_TEST] KeyPadCheck.CheckTouchControl");
                    if (KeyPadCheck.CheckTouchControl() == false)
                    { // remove call by touch, force exit zero case
                        return;
                    }

                    CommLogger.Error("[PERFORMANCE_TEST] CheckApi.CheckFocusedApp");
                    // Runs after the touch check. While that app has focus, startup ends without
                    // marking the app shown.
                    if (CheckApi.CheckFocusedApp("org.tizen.tv.swu"))
                    { // software install to block
                        return;
                    }

                    // noti show start
                    CommLogger.Error("[PERFORMANCE_TEST] AppStates.OnAppShow");
                    // Marks the app shown before OnShow builds a pad. So a type that OnShow
                    // rejects, which raises the exit event, still passes through this state first.
                    AppStates.OnAppShow();

                    OnShow();
                    CommLogger.Error("[PERFORMANCE_TEST] OnStartNormal END");
                }
            }
        }

        /// <summary>
        /// Detaches itself before showing, so one display-switch completion shows the pad only
        /// once. Afterward it turns off the display.switch_pad flag that OnExitEvent sets to true.
        /// </summary>
        private void OnFinishedDisplaySwitchEvent()
        {
            EventMgr.Instance.FinishedDisplaySwitchEvent -= OnFinishedDisplaySwitchEvent;

            OnShow();
            if (PreferenceLoc.Contains("display.switch_pad"))
            {
                PreferenceLoc.Set("display.switch_pad", false);
            }
        }

        /// <summary>
        /// Walks an ordered chain of conditions, and the first match wins, so the order settles
        /// overlapping cases. Each branch sets viewType, and sometimes realPadType and the osd_type
        /// vconf, before calling a Show method, because those methods read ViewTypes. Example:
        /// realPadType LayoutNumPin in a number view with focusType "setting" takes the second
        /// branch. With focusType "number" and a caller other than tvctx-manager, it falls through
        /// to the spin/pin/ip/zip branch.
        /// </summary>
        private void OnShow()
        {
            CommLogger.Error($"[PERFORMANCE_TEST] OnShow START: {EntryParameters.type}, {ViewTypes.realPadType}, {ViewTypes.viewType}, {EntryParameters.appID}");

            // The focused widget's type. The values "setting", "number", "option" and "none" steer
            // the branches below.
            CheckApi.GetState("type", out string focusType);
            // A pad already marked as the setting layout goes straight to the setting view.
            // realPadType is re-assigned its current value.
            if (ViewTypes.realPadType == ResourceDef.LayoutSetting)
            {
                ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_SETTING;
                ViewTypes.realPadType = ResourceDef.LayoutSetting;
                ShowSetting();
            }
            else if ((focusType == "setting" || PreferenceLoc.Contains("display.pad") && PreferenceLoc.GetString("display.pad") == "setting")
                && (ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_NUMBER ||
                ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_OPTION))
            {
                // Setting was requested while a number or option view is open. IP, pin, spin and
                // zip number pads stay number pads, and every other case becomes the setting pad.
                if (ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_NUMBER &&
                    (ViewTypes.realPadType == ResourceDef.LayoutNumIp ||
                    ViewTypes.realPadType == ResourceDef.LayoutNumPin ||
                    ViewTypes.realPadType == ResourceDef.LayoutNumSpin ||
                    ViewTypes.realPadType == ResourceDef.LayoutNumZip))
                {
                    KeyPadCheck.GetRunningCondtion(EntryParameters.launch_mode);
                    ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_NUMBER;
                    ShowNumList(); //프로젝트 ar_vr_number_
                }
                else // default로 열렸을 때 setting하면
                {
                    if (ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_NUMBER)   // ttx에서 열렸을 때 setting, PLAYBACK_GUIDE는 GetSettingsMode 에서 세팅됨
                    {
                        // Before the switch to setting, the number layout is decided and stored in
                        // KeyPadSetting.KeyPadType. That records which layout was active.
                        KeyPadCheck.DecideKeyLayout();
                        KeyPadSetting.KeyPadType = ViewTypes.realPadType;
                    }
                    ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_SETTING;
                    KeyPadSetting.LastCaller = EntryParameters.appID;    // 키패드를 띄운 마지막 앱
                    // Must be assigned before ShowSetting, because ShowSetting passes realPadType
                    // to OnCreate.
                    ViewTypes.realPadType = ResourceDef.LayoutSetting;
                    ShowSetting();// setting 뜨게 하기
                }
            }
            else if (focusType != "none" && EntryParameters.appID == "tvctx-manager" && CheckApi.CurrentFullAppId != "org.tizen.epg" && (ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_NUMBER || ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_OPTION))
            {
                // Launch from tvctx-manager with a focused widget, outside the EPG app, while a
                // number or option view is open. A widget type of "number" or "option" resets the
                // pad to that default layout. Any other focusType keeps the current realPadType
                // before DecideKeyLayout.
                KeyPadCheck.GetRunningCondtion(EntryParameters.launch_mode);
                if (focusType == "number")
                {
                    ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_NUMBER;
                    ViewTypes.realPadType = ResourceDef.LayoutNumDefault;
                }
                else if (focusType == "option")
                {
                    ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_OPTION;
                    ViewTypes.realPadType = ResourceDef.LayoutOPTDefault;
                }

                KeyPadCheck.DecideKeyLayout();
                ShowNumList();
            }
            else if (ViewTypes.realPadType == ResourceDef.LayoutNumWeb ||
                     ViewTypes.realPadType == ResourceDef.LayoutNumDefault ||
                     ViewTypes.realPadType == ResourceDef.LayoutTVZapping ||
                     ViewTypes.realPadType == ResourceDef.LayoutTVTtx ||
                     ViewTypes.realPadType == ResourceDef.LayoutTVEgp ||
                     ViewTypes.realPadType == ResourceDef.LayoutNumDefaultTtx ||
                     ViewTypes.realPadType == ResourceDef.LayoutMbrNumDefault)    // next, VR01, TC09
            {
                // The write is asynchronous and is not awaited before the pad is built.
                TvSystem.Vconf.SetStringAsync("memory/function-osd/osd_type", "number");

                // check which keyboard is opened before
                CommLogger.Error(KeyPadSetting.KeyPadType + ", " + ViewTypes.realPadType);
                // The layout is recomputed only when it differs from the one last stored in
                // KeyPadSetting.KeyPadType. The checks below read realPadType after this call, so
                // a changed layout can move the request to the other sub-branch or to neither.
                if (ViewTypes.realPadType != KeyPadSetting.KeyPadType)
                {
                    KeyPadCheck.DecideKeyLayout();
                }

                CommLogger.Error($"load number keypad, {ViewTypes.realPadType}, {ViewTypes.viewType}, {CheckApi.isMhegHbbtvTTXType}");
                // Default and web layouts show the number list right away.
                if (ViewTypes.realPadType == ResourceDef.LayoutNumDefault ||
                    ViewTypes.realPadType == ResourceDef.LayoutNumWeb)
                {
                    KeyPadCheck.GetRunningCondtion(EntryParameters.launch_mode);
                    ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_NUMBER;
                    ShowNumList();
                }
                else if (ViewTypes.realPadType == ResourceDef.LayoutTVZapping ||
                         ViewTypes.realPadType == ResourceDef.LayoutTVTtx ||
                         ViewTypes.realPadType == ResourceDef.LayoutTVEgp ||
                         ViewTypes.realPadType == ResourceDef.LayoutNumDefaultTtx ||
                         ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_CHANNEL ||
                         ViewTypes.realPadType == ResourceDef.LayoutMbrNumDefault ||
                         EntryParameters.launch_mode == "switch_channel") // next_Numberpad, MUMBLE-3, drama_033, TVWIN-1244, Mumble_1.2_C026
                {
                    // html app에서 특정 ctx를 넘겨준 것이 아니므로 mode값을 참조할 수 있다   
                    if (EntryParameters.launch_mode?.Contains("display_number") == true || CheckApi.isMhegHbbtvTTXType)
                    { //채널 숫자 key입력되면, application이 keypad load 명령 받게됨, htv_Next_Numberpad, TC09
                        KeyPadCheck.GetRunningCondtion(EntryParameters.launch_mode);
                        ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_NUMBER;
                        ShowNumList();
                    }
                    else
                    {
                        KeyPadCheck.GetRunningCondtion(EntryParameters.launch_mode);
                        ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_NUMBER;
                        ShowNumList();
                    }
                }
            }
            else if (ViewTypes.realPadType == ResourceDef.LayoutNumSpin ||
                     ViewTypes.realPadType == ResourceDef.LayoutNumPin ||
                     ViewTypes.realPadType == ResourceDef.LayoutNumIp ||
                     ViewTypes.realPadType == ResourceDef.LayoutNumZip || ViewTypes.realPadType == ResourceDef.LayoutNumCHEdit) //ar_vr_number
            {
                // Spin, pin, IP, zip and channel-edit layouts. viewType becomes the number view
                // before the product check, so it stays that way even when the check returns
                // without a pad.
                CommLogger.Error("load " + EntryParameters.type + " keypad");
                TvSystem.Vconf.SetStringAsync("memory/function-osd/osd_type", "number");
                ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_NUMBER;
                // This check compares the launch type, not realPadType. On such a product, a pin
                // or IP request returns before any pad is created, which also skips the
                // setting-preference steps, the voice guide and pad.show.state.
                if (TVProductCheck.IsPenSeeProduct() && (EntryParameters.type == ResourceDef.LayoutNumPin || EntryParameters.type == ResourceDef.LayoutNumIp))
                {
                    CommLogger.Error("load pensee Numberpad, Not support now!!");
                    return;
                }
                else
                {
                    CommLogger.Error("load Numberpad");
                    KeyPadCheck.GetRunningCondtion(EntryParameters.launch_mode); // ziggo manual screen에서 number가 뜰 때 manual을 덮기위해 필요함
                    ShowNumList();
                }
            }
            else if (KeyPadCheck.CheckTypeIsOption(EntryParameters.type) || KeyPadMemory.CheckMemoryOption())
            { // OPTION_GUIDE, TTX_OPTION, OPTION_ON_OFF, option_settings
                CommLogger.Error("load Option keypad");
                // An option request shows the color pad instead only when default color mode was
                // found supported in OnStartNormal and launch_mode is "switch_color". Otherwise
                // the option layout is decided and shown through the number list.
                if (CheckApi.isSupportDefaultColorMode && EntryParameters.launch_mode == "switch_color")    //UWA_NEXT_PANEL_COLOR_UI
                {
                    ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_COLOR;
                    TvSystem.Vconf.SetStringAsync("memory/function-osd/osd_type", "color");
                    ShowColor();
                }
                else
                {
                    ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_OPTION;
                    TvSystem.Vconf.SetStringAsync("memory/function-osd/osd_type", "option");
                    KeyPadCheck.DecideKeyLayout();
                    KeyPadCheck.GetRunningCondtion(EntryParameters.launch_mode);
                    ShowNumList(); //ar_vr_number_option
                }
            }
            else if (ViewTypes.realPadType == "playback")
            {
                CommLogger.Error("load playback keypad");
                TvSystem.Vconf.SetStringAsync("memory/function-osd/osd_type", "playback");
                ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_PLAYBACK;
                ShowPlayback();
            }
            else if (EntryParameters.type == "color")
            {
                CommLogger.Error("load color keypad");
                TvSystem.Vconf.SetStringAsync("memory/function-osd/osd_type", "color");
                ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_COLOR;
                ShowColor();
            }
            else if (EntryParameters.type == "secret")
            {
                CommLogger.Error("load secret keypad");
                TvSystem.Vconf.SetStringAsync("memory/function-osd/osd_type", "secure");
                ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_SECRET;
                ShowSecure();
            }
            else
            {
                // An unknown type either loads the raw type string as a layout when
                // ResourceDef.TestLayout is on, or raises the exit event with the generic reason.
                // Both paths return before the preference, voice-guide and pad.show.state steps.
                CommLogger.Error("**** invalid type!! Not support now!! ****");
                if (ResourceDef.TestLayout)
                { //testMode true false
                    CommLogger.Error("Test Mode is true!!");
                    ViewTypes.realPadType = EntryParameters.type;
                    ShowNumList();
                }
                else
                {
                    EventMgr.Instance.OnPlayExitEvent(ResourceDef.EXIT_REASON_ETC);
                }

                return;
            }

            // Keeps hide.setting.by_item in step with the caller of a setting pad. A launch from
            // an app outside the three listed ids clears it, and a launch from
            // org.tizen.btaudiolist sets it when absent.
            if (ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_SETTING)
            {
                if (PreferenceLoc.Contains("hide.setting.by_item") && EntryParameters.appID != "org.tizen.btaudiolist" && EntryParameters.appID != "org.tizen.menu" && EntryParameters.appID != "com.quavilor.tv.projectorsetting") // keypad is hidden by other app or force exit
                {
                    PreferenceLoc.Remove("hide.setting.by_item");
                }

                if (!PreferenceLoc.Contains("hide.setting.by_item") && EntryParameters.appID == "org.tizen.btaudiolist") // panel off or back keypad general exit
                {
                    PreferenceLoc.Set("hide.setting.by_item", true);
                }
            }

            // The voice guide and the shown state are written only after a pad was created above.
            // Every early return skips both, as does a pad that KeyPadMgr could not make.
            if (KeyPadMgr.Instance.NoPad)
            {
                return;
            }

            TTSHelper.Instance.PlayLayoutVoiceGuide();
            //pad의 show/hide state를 preference에 기록해둔다
            PreferenceLoc.Set("pad.show.state", true);

            CommLogger.Error("[PERFORMANCE_TEST] OnShow END");
        }

        /// <summary>
        /// Handler for EventMgr.ExitEvent. Outside PnP it speaks the HDMI string when the sub
        /// viewer has multiview focus or a single view shows an HDMI source. It speaks the TV
        /// string when the main viewer, tv-viewer or hbbtv has focus. Otherwise it speaks a single
        /// space, unless playEmptyTTS is false or the command was "hide".
        /// </summary>
        private void OnExitEvent(bool playEmptyTTS = true, bool isPreHide = false)
        {
            CommLogger.Error("---------<< OnExitEvent >>------------");

            if (!CheckApi.CheckDuringPnp())
            {
                // The null check on the first GetSourceType result keeps Contains from running on
                // null.
                if (((MutiView.IsMutiView && MutiView.FocusId == "org.tizen.tv-viewer-sub1") ||
                   (!MutiView.IsMutiView && SourceCheck.GetSourceType() != null && SourceCheck.GetSourceType().Contains("SOURCE_TYPE_HDMI"))))
                {
                    string tts = VirtualRemoteTextResources.Resources.ResourceManager.GetString("SID_HDMI", VirtualRemoteTextResources.Resources.Culture);
                    TTSHelper.Instance.PlayVoiceGuide(tts);
                }
                else if ((MutiView.IsMutiView && MutiView.FocusId == "org.tizen.tv-viewer") || CheckApi.CheckFocusedApp("org.tizen.tv-viewer") || CheckApi.CheckFocusedApp("org.tizen.hbbtv"))
                {
                    string tts = VirtualRemoteTextResources.Resources.ResourceManager.GetString("SID_TV", VirtualRemoteTextResources.Resources.Culture);
                    TTSHelper.Instance.PlayVoiceGuide(tts);
                }
                else
                {
                    if (playEmptyTTS && EntryParameters.cmd != "hide")
                    {
                        // do not remove this code
                        TTSHelper.Instance.PlayVoiceGuide(" ");
                    }
                }
            }

            // Detached here too, so exiting before a display switch finishes stops that switch
            // from showing the pad later. display.switch_pad is reset to true, the value the
            // switch handler clears.
            EventMgr.Instance.FinishedDisplaySwitchEvent -= OnFinishedDisplaySwitchEvent;
            PreferenceLoc.Set("display.switch_pad", true); // initial value

            CbMessageBox.Instance.Hide();
            LaunchCountMemory.SetSwitch(0);
            // isPreHide true skips AppStates.OnAppHide, and the rest of the cleanup still runs.
            if (!isPreHide)
            {
                AppStates.OnAppHide(App);
            }

            // Any exit from a view other than setting clears hide.setting.by_item, so only an exit
            // from the setting view carries the key into the next OnShow.
            if (ViewTypes.viewType != ViewTypes.ViewType.E_VIEW_SETTING)
            {
                if (PreferenceLoc.Contains("hide.setting.by_item"))
                {
                    PreferenceLoc.Remove("hide.setting.by_item");
                }
            }

            // The pre* launch values are cleared on every exit. Key grabs are released last, after
            // all other state is reset.
            EntryParameters.preAppId = null;
            EntryParameters.preCmd = null;
            EntryParameters.preContext = null;
            EntryParameters.preType = null;
            KeyMap.Instance.UnGrabKey();
        }

        /// <summary>
        /// The setting pad publishes OSD type "number", like the number pads. It pauses the menu
        /// app when that app is the partially focused one. The display.pad request is removed here,
        /// so OnShow's "setting" check on it fires once per request.
        /// </summary>
        private void ShowSetting()
        {
            CommLogger.Error("[PERFORMANCE_TEST] ShowSetting START");
            TvSystem.Vconf.SetStringAsync("memory/function-osd/osd_type", "number");
            ViewTypes.viewType = ViewTypes.ViewType.E_VIEW_SETTING;

            if (CheckApi.CurrentPartialAppId == "org.tizen.menu") // tool menu에서 설정 띄우기
            {
                CommLogger.Error("Focus On : " + CheckApi.CurrentPartialAppId + ", Pause menu app!!");
                TizApplication.AppManagerExtension.PauseApp("org.tizen.menu");
            }

            if (PreferenceLoc.Contains("display.pad"))
            {
                PreferenceLoc.Remove("display.pad");
            }

            OnCreate(ViewTypes.realPadType, TypeDef.Direction.Bottom, TypeDef.GuideType.NONE, ViewTypes.viewType);

            CommLogger.Error("[PERFORMANCE_TEST] ShowSetting END");
        }

        /// <summary>
        /// Pauses the menu app for option views and for number layouts other than IP, pin, spin and
        /// zip. Example: LayoutNumCHEdit is not among those four, so the menu is paused. The layout
        /// is stored through KeyPadMemory before OnCreate runs.
        /// </summary>
        private void ShowNumList()
        {
            CommLogger.Error("[PERFORMANCE_TEST] ShowNumList START");

            if (CheckApi.CurrentPartialAppId == "org.tizen.menu")
            {
                if (ViewTypes.ViewType.E_VIEW_OPTION == ViewTypes.viewType)
                {
                    CommLogger.Error("Focus On : " + CheckApi.CurrentPartialAppId + ", Pause menu app!!");
                    TizApplication.AppManagerExtension.PauseApp("org.tizen.menu"); // tool menu에서 설정 띄우기
                }
                else if (ViewTypes.realPadType != ResourceDef.LayoutNumIp && ViewTypes.realPadType != ResourceDef.LayoutNumPin && ViewTypes.realPadType != ResourceDef.LayoutNumSpin && ViewTypes.realPadType != ResourceDef.LayoutNumZip)
                {
                    CommLogger.Error("Focus On : " + CheckApi.CurrentPartialAppId + ", Pause menu app!!");
                    TizApplication.AppManagerExtension.PauseApp("org.tizen.menu"); // tool menu에서 설정 띄우기
                }
            }

            KeyPadCheck.CheckDisuseZiggoKey();
            KeyPadMemory.Remember(ViewTypes.realPadType);

            OnCreate(ViewTypes.realPadType, TypeDef.Direction.Bottom, TypeDef.GuideType.NONE, ViewTypes.viewType);

            CommLogger.Error("[PERFORMANCE_TEST] ShowNumList END");
        }

        /// <summary>
        /// GetSCColor picks the secure layout. White and metal map to their own layouts, and any
        /// other value falls back to black. Only the name is passed, so OnCreate uses the None,
        /// NONE and E_VIEW_NONE defaults.
        /// </summary>
        private void ShowSecure()
        {
            CommLogger.Error("[PERFORMANCE_TEST] ShowSecure START");

            KeyPadCheck.SCColorType color = KeyPadCheck.GetSCColor();
            CommLogger.Error($"ShowSecur: {color}");
            if (color == KeyPadCheck.SCColorType.EColor_White)
            {
                OnCreate(ResourceDef.LayoutWhiteSecureCircle); //화이트 , secure keypad
            }
            else if (color == KeyPadCheck.SCColorType.EColor_Metal)
            {
                OnCreate(ResourceDef.LayoutMetalSecureCircle);
            }
            else //default black
            {
                OnCreate(ResourceDef.LayoutBlackSecureCircle);
            }

            CommLogger.Error("[PERFORMANCE_TEST] ShowSecure END");
        }

        /// <summary>
        /// Same color-to-layout mapping as ShowSecure, using the color-circle layouts. Black is the
        /// fallback for any other value.
        /// </summary>
        private void ShowColor()
        {
            CommLogger.Error("[PERFORMANCE_TEST] ShowColor START");

            KeyPadCheck.SCColorType color = KeyPadCheck.GetSCColor();
            CommLogger.Error($"ShowColor: {color}");
            if (color == KeyPadCheck.SCColorType.EColor_White)
            {
                OnCreate(ResourceDef.LayoutWhiteColorCircle); //화이트 , color keypad
            }
            else if (color == KeyPadCheck.SCColorType.EColor_Metal)
            {
                OnCreate(ResourceDef.LayoutMetalColorCircle);
            }
            else //default black
            {
                OnCreate(ResourceDef.LayoutBlackColorCircle);
            }

            CommLogger.Error("[PERFORMANCE_TEST] ShowColor END");
        }

        /// <summary>
        /// Same mapping for the playback layouts, with black as the fallback for any value that is
        /// not white or metal.
        /// </summary>
        private void ShowPlayback()
        {
            CommLogger.Error("[PERFORMANCE_TEST] ShowPlayback START");

            KeyPadCheck.SCColorType color = KeyPadCheck.GetSCColor();
            CommLogger.Error($"ShowPlayBack: {color}");
            if (color == KeyPadCheck.SCColorType.EColor_White)
            {
                OnCreate(ResourceDef.LayoutWhiteCirclePlayBack); //사선
            }
            else if (color == KeyPadCheck.SCColorType.EColor_Metal)
            {
                OnCreate(ResourceDef.LayoutMetalCirclePlayBack);
            }
            else//default black
            {
                OnCreate(ResourceDef.LayoutBlackCirclePlayBack);
            }

            CommLogger.Error("[PERFORMANCE_TEST] ShowPlayback END");
        }

        /// <summary>
        /// Every Show method ends here. With InitSuccFlg false the call only logs, and KeyPadMgr
        /// gets no pad, so its NoPad state decides whether OnShow skips the voice guide.
        /// EntryParameters.pretype is passed along with the layout name.
        /// </summary>
        private void OnCreate(string name, TypeDef.Direction dir = TypeDef.Direction.None, TypeDef.GuideType type = TypeDef.GuideType.NONE, ViewTypes.ViewType vType = ViewTypes.ViewType.E_VIEW_NONE)
        {
            CommLogger.Error($"[PERFORMANCE_TEST] OnAppEntry.OnCreate START: {name}, {dir}, {type}");
            if (InitSuccFlg)
            {
                KeyPadMgr.Instance.OnStart(name, EntryParameters.pretype, dir, type, vType);
            }
            CommLogger.Error("[PERFORMANCE_TEST] OnAppEntry.OnCreate END");
        }
    }
}
