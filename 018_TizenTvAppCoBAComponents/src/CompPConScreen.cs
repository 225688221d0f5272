/*
 * Builds one launcher component per instance id ("web", "device", "service", "communication" or
 * "personal") and keeps its list in step with system state. Behaviour forks on
 * ResourcePConScreen.workMode and on InstanceID. The constructor registers PS, BPI, vconf and
 * install listeners, then builds the list once, guarded by isInitedListControl. After that, the
 * vconf callbacks and PS events drive OnResume and OnPause. OnResume either builds the list on a
 * background task or refreshes it through UpdateList. Refresh work started off the UI path is
 * queued through FSEventManager.Send before it calls ReloadChild and UpdateAll. The shared
 * AppControlUtil.WorkmodeCbState records which kind of callback last claimed the resume, so a
 * second callback type cannot resume the same screen twice.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.Sso;
using Tizen.TV.Service.ViewPlugin.Page;
using Page = Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.System;
using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// Implements OnBPIListener, IPSSourceChanged and IPSEventChanged so one object can register
    /// itself with BPIFactory, PSSourceListManager and PSEventManager.
    /// </summary>
    public class CompPConScreen : Component, OnBPIListener, IPSSourceChanged, IPSEventChanged
    {
        /// <summary>
        /// Compared with Sso.GetLoginStatus() in OnResume; any other status value sets
        /// ResourcePConScreen.isAccountLogin to false.
        /// </summary>
        private const int SSO_STATE_LOGIN = 1;
        public static readonly string CLASS_ID = "d/pconscreen";
        public int pRrdmHandler = 0;
        /// <summary>
        /// Set to true by InitListControl and never reset in this class. Once it is set, InitList
        /// and InitPostDeviceList return early and OnResume takes the UpdateList path. WantToFocus
        /// also requires it for the device instance.
        /// </summary>
        public bool isInitedListControl = false;

        /// <summary>
        /// Every instance has exactly one CompPConScreenElement, and it becomes the current element
        /// before any list or callback setup runs.
        /// </summary>
        public CompPConScreen(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            SetID(instanceId);
            Elements = new Element[]
            {
                new CompPConScreenElement(this)
            };
            CurrentElement = Elements[0];

            // In work mode the device instance does its full registration in
            // InitialSettingsForWorkmode. Web and service register the vconf callbacks, and every
            // id other than device builds its list here. The category read below then puts the
            // instance into a resumed or paused state that matches the current category, instead
            // of waiting for the first callback.
            if (ResourcePConScreen.workMode)
            {
                FSLogger.Debug("Create CompPConScreen : instanceId = " + instanceId + " -yh1");

                if (InstanceID.Equals("device"))
                {
                    InitialSettingsForWorkmode();
                }
                else
                {
                    if (InstanceID.Equals("web") || InstanceID.Equals("service"))
                    {
                        RegisterCBForWorkmode();
                    }

                    InitList();
                }

                string currentCategory;
                SystemConfigUtil.Instance.GetVconfCurrentCategory(out currentCategory);
                if (currentCategory == "d/work.category")
                {
                    FSLogger.Debug("pconscreen - .ctor : Resume -yh1");
                    OnResume();
                }
                else
                {
                    FSLogger.Debug("pconscreen - .ctor : Pause -yh1");
                    OnPause();
                }
            }
            else
            {
                // Outside work mode, PS events (resume, pause, terminate, login change) and the
                // fullscreen app id callback drive this instance; that callback can only resume
                // it, never pause it.
                Singleton<PSEventManager>.GetInstance().RegisterPSEventListener(this);
                SetCurrentFullscreenAppIdCallback();

                // Device카테고리는 isResume/isInit 시점 문제가 있어서 자체로직으로 구성한다.
                if (InstanceID.Equals("device"))
                {
                    InitDisclaimerAgreeState();
                }

                // Service builds its list immediately; ids that fail this test register for BPI
                // events instead.
                if (InstanceID.Equals("service") ||
                    (ResourcePConScreen.workMode && InstanceID.Equals("web")) ||
                    (ResourcePConScreen.workMode && InstanceID.Equals("communication")) ||
                    (ResourcePConScreen.workMode && InstanceID.Equals("personal")))
                {
                    InitList();

                    if (InstanceID.Equals("web"))
                    {
                        BookmarkController.SetSSOUserID();
                    }

                }
                else
                {
                    BPIFactory.GetInstance().RegisterEvent(this);

                    if (ResourcePConScreen.workMode && InstanceID.Equals("device"))
                    {
                        if (DeviceController.InitSourceList(this))
                        {
                            CreateControl();
                        }

                        // The task is started and not awaited, so the constructor returns before
                        // the device list exists. InitPostDeviceList runs as the first callback,
                        // and SendDeviceReloadChild queues the UI refresh as the second.
                        Task t = new Task(async () => await DeviceController.InitDeviceListAsync(() =>
                                          InitPostDeviceList(),
                                          () => SendDeviceReloadChild(this)));
                        t.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Creates the control directly through CreateControl, not through InitListControl.
        /// isInitedListControl therefore stays false, and the first OnResume still goes down the
        /// InitDeviceListAsync path. Source-list removals are routed to
        /// DeviceDataManager.RemoveItem, and this object is registered for source-list change
        /// notifications before the vconf callbacks are added.
        /// </summary>
        public void InitialSettingsForWorkmode()
        {
            FSLogger.Debug("InitialSettingsForWorkmode-Device-RegisterPSEvent/BPIEvent -yh1");

            Singleton<PSEventManager>.GetInstance().RegisterPSEventListener(this);
            BPIFactory.GetInstance().RegisterEvent(this);

            if (DeviceController.InitSourceList(this))
            {
                CreateControl();
            }
            FSLogger.Debug("InitialSettingsForWorkmode-Device-SetSourceList -yh1");
            SourceListUtil.Instance.SetSourceListChangedCallback(new SourceListUtil.RemoveItemHandler(DeviceDataManager.RemoveItem));
            Singleton<PSSourceListManager>.GetInstance().RegisterSourceListChangedListener(this);

            RegisterCBForWorkmode();
        }

        private void InitDisclaimerAgreeState()
        {
            // The callback reloads and updates on every disclaimer-agree change, whether or not
            // the page is currently resumed.
            SystemConfigUtil.Instance.SetDisclaimerAgreeCallback((node, ud) =>
            {
                FSLogger.Info("SetDisclaimerAgreeCallback -dh");

                ReloadChild();
                UpdateAll();
            });
        }

        /// <summary>
        /// All three callbacks compare vconf values against "d/work.category" and read or write the
        /// shared AppControlUtil.WorkmodeCbState.
        /// </summary>
        public void RegisterCBForWorkmode()
        {
            SetCurrentCategoryCallback();
            SetCurrentFullscreenAppIdCallback();
            SetCurrentRemotePcAppIdCallback();
        }

        /// <summary>
        /// The first call sets the flag, optionally creates the control and returns true; every
        /// later call logs and returns false. For example, InitList followed by InitPostDeviceList
        /// creates the control once, and the second call does nothing. Pass false when a control
        /// already exists, as InitPostDeviceList does.
        /// </summary>
        public bool InitListControl(bool isNeedNewControl = true)
        {
            if (isInitedListControl)
            {
                FSLogger.Debug("isInitedListControl is true, skiped");
                return false;
            }

            isInitedListControl = true;
            FSLogger.Debug("isInitedListControl >> " + InstanceID);

            if (isNeedNewControl) CreateControl();

            return true;
        }

        public void CreateControl()
        {
            // Replaces any existing m_control with a new list control on each call.
            m_control = new ComponentControl(this, new CompPConScreenList(this));
        }

        ~CompPConScreen()
        {
            // Runs on the .NET finalizer thread; it unregisters from BPI and, for the device
            // instance, calls DeviceController.DeInit.
            OnTerminate();
        }

        public void InitList()
        {
            // Because of this guard, the callbacks registered below are registered at most once
            // per instance.
            if (!InitListControl())
            {
                return;
            }

            switch (InstanceID)
            {
                case "web":
                    // The bookmark callback refreshes only while Page.CurrentState.IsResume is
                    // true; changes that arrive while paused are shown on a later refresh.
                    BookmarkController.Init(() =>
                    {
                        FSLogger.Debug("BookmarkUpdaeList");
                        if (Page.CurrentState.IsResume)
                        {
                            ReloadChild();
                            UpdateAll();
                        }
                    });
                    break;
                case "device":
                    // In work mode this repeats the source-list registration done in
                    // InitialSettingsForWorkmode. InitPostDevice then receives the RDM state,
                    // PC-found and error handlers defined below.
                    if (ResourcePConScreen.workMode)
                    {
                        SourceListUtil.Instance.SetSourceListChangedCallback(new SourceListUtil.RemoveItemHandler(DeviceDataManager.RemoveItem));
                        Singleton<PSSourceListManager>.GetInstance().RegisterSourceListChangedListener(this);
                    }
                    DeviceController.InitPostDevice(this, ChangeRdmStatCallback, EasyConnectionPCFoundCb, EasyConnectionErrorCb);
                    break;
                case "communication":
                case "personal":
                    // Install and uninstall of a package trigger a refresh only when its id
                    // matches one of the six ResourcePConScreen ids. Any other package, or a
                    // failed id lookup, is ignored.
                    SystemConfigUtil.Instance.SetUninstallCallback((node, ud) =>
                    {
                        FSLogger.Info("[yyj] SetUninstallCallback");
                        string pkgName;
                        if (SystemConfigUtil.Instance.GetUninstalledAppId(out pkgName))
                        {
                            if (pkgName == ResourcePConScreen.GOOGLEMEET_APP_ID || pkgName == ResourcePConScreen.SCREEN_VITALS ||
                                pkgName == ResourcePConScreen.GOODDOC_APP_ID || pkgName == ResourcePConScreen.VIDEOCALL_APP_ID ||
                                pkgName == ResourcePConScreen.HEALTHTAP_APP_ID || pkgName == ResourcePConScreen.SOLABORATE_APP_ID)
                            {
                                ReloadChild();
                                UpdateAll();
                            }
                        }
                    });
                    SystemConfigUtil.Instance.SetInstallCallback((node, ud) =>
                    {
                        FSLogger.Info("[yyj] SetInstallCallback");
                        string pkgName;
                        if (SystemConfigUtil.Instance.GetInstalledAppId(out pkgName))
                        {
                            if (pkgName == ResourcePConScreen.GOOGLEMEET_APP_ID || pkgName == ResourcePConScreen.SCREEN_VITALS ||
                               pkgName == ResourcePConScreen.GOODDOC_APP_ID || pkgName == ResourcePConScreen.VIDEOCALL_APP_ID ||
                               pkgName == ResourcePConScreen.HEALTHTAP_APP_ID || pkgName == ResourcePConScreen.SOLABORATE_APP_ID)
                            {
                                ReloadChild();
                                UpdateAll();
                            }
                        }
                    });
                    break;
                default:
                    break;
            }
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
        }

        public override void OnExit()
        {
            FSLogger.Error("OnExit >>");

            base.OnExit();
        }

        /// <summary>
        /// Returns null for "web" and "communication" when the device lacks
        /// IS_CLOUD_SERVICE_SUPPORT, so no component is created for those ids. Every other id is
        /// always constructed.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            if (instanceId.Equals("web") && !SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.IS_CLOUD_SERVICE_SUPPORT))
            {
                FSLogger.Debug("Alloc > web need support DeviceFeature.IS_CLOUD_SERVICE_SUPPORT");
                return null;
            }

            if (instanceId.Equals("communication") && !SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.IS_CLOUD_SERVICE_SUPPORT))
            {
                FSLogger.Debug("Alloc > web need support DeviceFeature.IS_CLOUD_SERVICE_SUPPORT-for china");
                return null;
            }

            return new CompPConScreen(parent, instanceId);
        }

        public void SetCurrentCategoryCallback()
        {
            // The callback does nothing if either vconf value is empty. Resume happens only when
            // the fullscreen app and the category both match and WorkmodeCbState is INVALID or
            // already WORKSPACE_CATEGORY. Otherwise another callback type holds the claim and this
            // one stays quiet.
            SystemConfigUtil.Instance.SetCurrentCategoryCallback((node, ud) =>
            {

                string currentFullscreenAppId;
                SystemConfigUtil.Instance.GetVconfCurrentFullscreenAppId(out currentFullscreenAppId);
                string currentCategory;
                SystemConfigUtil.Instance.GetVconfCurrentCategory(out currentCategory);

                if (!String.IsNullOrEmpty(currentFullscreenAppId) && !String.IsNullOrEmpty(currentCategory))
                {
                    FSLogger.Debug(string.Format("CurrentCategoryCallback : {0}, cur-fs appid : {1}, CbState : {2} -yh1",
                                         currentCategory, currentFullscreenAppId, AppControlUtil.WorkmodeCbState));
                    if (currentFullscreenAppId == "com.quavilor.tv.csfs" && currentCategory == "d/work.category")
                    {
                        if ((AppControlUtil.WorkmodeCbState == CB_TYPE.INVALID || AppControlUtil.WorkmodeCbState == CB_TYPE.WORKSPACE_CATEGORY))
                        {
                            FSLogger.Debug("pconscreen CC-Callback : OnResume = " + InstanceID + " -yh1");
                            AppControlUtil.WorkmodeCbState = CB_TYPE.WORKSPACE_CATEGORY;
                            OnResume();
                        }
                    }
                    else if ((currentFullscreenAppId != "com.quavilor.tv.csfs" && currentCategory == "d/work.category") ||
                        (currentFullscreenAppId == "com.quavilor.tv.csfs" && currentCategory != "d/work.category"))
                    {
                        if (AppControlUtil.WorkmodeCbState != CB_TYPE.INVALID)
                        {
                            FSLogger.Debug("pconscreen CC-Callback : OnPause = " + InstanceID + " -yh1");
                            OnPause();
                        }
                    }
                }
            });
        }

        public void SetCurrentFullscreenAppIdCallback()
        {
            SystemConfigUtil.Instance.SetCurrentFullscreenAppIdCallback((node, ud) =>
            {
                // In work mode either of the two fullscreen ids counts as the work home. The same
                // resume and pause rules as the category callback apply, with WORKSPACE_FULLSCREEN
                // as the claim.
                if (ResourcePConScreen.workMode)
                {
                    bool isSetWorkHome = false;
                    string currentFullscreenAppId;
                    SystemConfigUtil.Instance.GetVconfCurrentFullscreenAppId(out currentFullscreenAppId);
                    string currentCategory;
                    SystemConfigUtil.Instance.GetVconfCurrentCategory(out currentCategory);

                    if (!String.IsNullOrEmpty(currentFullscreenAppId) && !String.IsNullOrEmpty(currentCategory))
                    {
                        FSLogger.Debug(string.Format("CurrentFullscreenAppIdCallback : {0}, cur-Category : {1}, CbState : {2} -yh1",
                                            currentFullscreenAppId, currentCategory, AppControlUtil.WorkmodeCbState));

                        // Work홈에 진입
                        if (currentFullscreenAppId == "com.quavilor.tv.csfs" || currentFullscreenAppId == "com.quavilor.tv.pillarbox")
                        {
                            isSetWorkHome = true;
                        }

                        FSLogger.Debug(string.Format("isSetWorkHome : {0} -yh1", isSetWorkHome));
                        if (isSetWorkHome && currentCategory == "d/work.category")
                        {
                            if (AppControlUtil.WorkmodeCbState == CB_TYPE.INVALID || AppControlUtil.WorkmodeCbState == CB_TYPE.WORKSPACE_FULLSCREEN)
                            {
                                FSLogger.Debug("pconscreen CFSAI-Callback : OnResume = " + InstanceID + " -yh1");
                                AppControlUtil.WorkmodeCbState = CB_TYPE.WORKSPACE_FULLSCREEN;
                                OnResume();
                            }
                        }
                        else if ((!isSetWorkHome && currentCategory == "d/work.category") ||
                             (isSetWorkHome && currentCategory != "d/work.category"))
                        {
                            if (AppControlUtil.WorkmodeCbState != CB_TYPE.INVALID)
                            {
                                FSLogger.Debug("pconscreen CFSAI-Callback : OnPause = " + InstanceID + " -yh1");
                                OnPause();
                            }
                        }
                    }
                }
                else
                {
                    string currentFullscreenAppId;
                    SystemConfigUtil.Instance.GetVconfCurrentFullscreenAppId(out currentFullscreenAppId);
                    string preAppId = null;
                    // Outside work mode, the previous fullscreen app id is read straight from this
                    // vconf key. The screen resumes only when both the current and the previous id
                    // match the two ids below; this branch never pauses.
                    preAppId = Vconf.GetString("memory/appfw/previous_fullscreen_appid");

                    FSLogger.Debug("CurrentFullscreenAppIdCallback : " + currentFullscreenAppId + ", preAppId : " + preAppId + " - dh");

                    if (currentFullscreenAppId == "com.quavilor.tv.coba.pconscreen" && preAppId == "com.quavilor.tv.CSAccount")
                    {
                        FSLogger.Debug("CurrentFullscreenAppIdCallback OnResume - dh");
                        OnResume();
                    }
                }
            });
        }

        public void SetCurrentRemotePcAppIdCallback()
        {
            // Watches the device app id rather than the fullscreen app id. Resume requires this
            // screen's own id in the work category and a claim of INVALID or REMOTEPC_CATEGORY.
            SystemConfigUtil.Instance.SetCurrentDeviceAppIdCallback((node, ud) =>
            {
                string currentCategory;
                SystemConfigUtil.Instance.GetVconfCurrentCategory(out currentCategory);
                string currentDevieApp;
                SystemConfigUtil.Instance.GetVconfCurrentDeviceAppId(out currentDevieApp);

                if (!String.IsNullOrEmpty(currentCategory) && !String.IsNullOrEmpty(currentDevieApp))
                {
                    if (currentDevieApp == "com.quavilor.tv.coba.pconscreen" && currentCategory == "d/work.category")
                    {
                        if ((AppControlUtil.WorkmodeCbState == CB_TYPE.INVALID || AppControlUtil.WorkmodeCbState == CB_TYPE.REMOTEPC_CATEGORY))
                        {
                            FSLogger.Debug("pconscreen - CurECAI-Callback : OnResume -yh1");
                            AppControlUtil.WorkmodeCbState = CB_TYPE.REMOTEPC_CATEGORY;
                            OnResume();
                        }
                    }
                    else if ((currentDevieApp == "com.quavilor.tv.remoteapp" || currentDevieApp == "org.tizen.remotepc.rdp"
                            || currentDevieApp == "org.tizen.remotepc.vnc") && currentCategory == "d/work.category")
                    {
                        FSLogger.Debug("pconscreen - CurECAI-Callback : OnPause -yh1");
                        DeviceListUtil.SetConnHistory(true); // LC Point Back-key 대응
                        OnPause();
                    }

                }
            });
        }

        /// <summary>
        /// Every BPI event is only logged; the event argument is not inspected and no state
        /// changes.
        /// </summary>
        public void OnBPIEvent(BPIEvent e)
        {
            FSLogger.Debug("CompPConScreen " + BPIEvent.UNMOUNTED + ": " + InstanceID);
        }

        /// <summary>
        /// Reloads children on every source-list change without checking Page.CurrentState.
        /// </summary>
        public void OnSourceListUpdated(PSSourceListChangedEventArgs args)
        {
            FSLogger.Debug("CompPConScreen OnSourceListUpdated : " + args.CurrentSource + " -yh1");
            FSLogger.Debug("CompPConScreen - resume state on : run ReloadChild -yh1");
            ReloadChild();
        }

        private void SetFocusToSource()
        {
            FSLogger.Error("Call SetFocusToSource -yh1");
            string componentId = null;
            string launchKey;
            // The launch key is parsed as JSON outside the try block, and its "launcher_id" value
            // names the component to focus.
            SystemConfigUtil.Instance.GetVconfLaunchWorkKey(out launchKey);

            if (launchKey != null)
            {
                JObject json = JObject.Parse(launchKey);
                componentId = json["launcher_id"].ToString();

                FSLogger.Error("componentId = " + componentId + " -yh1");
            }

            // Only the component lookup and RequestMove sit inside the try; an exception there is
            // logged and swallowed. An empty component list leaves focus where it is.
            try
            {
                if (componentId != null)
                {
                    global::System.Collections.Generic.List<Component> comps = new global::System.Collections.Generic.List<Component>();
                    AppListManager.GetInstance().GetComponents(componentId, ref comps);
                    if (comps.Count > 0)
                    {
                        Component comp = comps[0];
                        FSLogger.Debug(String.Format("RequestMove - node : {0} , ID: {1} -yh1", comp.Node, comp.ID));

                        BPIFactory.GetInstance().RequestMove(comp.Node, false);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug(e.Message);
            }
        }

        public void EasyConnectionPCFoundCb(in Tizen.TV.RemoteApp.Profile profile)
        {
            FSLogger.Debug(string.Format("EasyConnectionPCFoundCb > curState : {0}", Page.CurrentState.IsResume));
            // A PC found while paused is ignored. While resumed, its name and id are stored, and
            // the reload is queued through FSEventManager.Send rather than run inline.
            if (Page.CurrentState.IsResume == true)
            {
                FSLogger.Debug(string.Format("EasyConnectionPCFoundCb(resume) > profile : {0}, profile : {1}", profile.Id, profile.PCName));
                DeviceDataManager.UpdateEasyConnectionPCData(profile.PCName, profile.Id);
                FSEventManager.Send((FSEventManager.Object o) =>
                {
                    ReloadChild();
                }, null);
            }
        }

        /// <summary>
        /// Find 기능 종료 되어도, EasyConnection PC 정보 갖고 있기 때문에, Resume 상태를 체크해서 폐기함
        /// </summary>
        public void ClearEasyConnection()
        {
            // Clearing IsResume here means a second call does nothing until something sets it to
            // true again. Outside work mode this is the only place in this class that sets it to
            // false.
            if (Page.CurrentState.IsResume)
            {
                FSLogger.Debug("ClearEasyConnDatalist");
                Page.CurrentState.IsResume = false;
                DeviceDataManager.ClearEasyConnectionData();
                ReloadChild();
            }
        }

        public void EasyConnectionErrorCb()
        {
            FSLogger.Error("EasyConnectionErrorCb");

            // The data is cleared before the reload so the lost PC disappears from the list. The
            // PC search then restarts, and the focus event is sent after the refresh.
            DeviceDataManager.ClearEasyConnectionData();
            ReloadChild();
            UpdateAll();

            EasyConnectionController.StartFindPC();

            Singleton<PSEventManager>.GetInstance().SendPSEvent(PSEvent.FOCUS_AFTER_CATEGORY_SELECT, null);
        }

        public void ChangeRdmStatCallback(IntPtr userData, string jsonDevice)
        {
            FSLogger.Debug("ChangeRdmStatCallback");
            // A refresh happens only when RDMController reports that the JSON changes a shown
            // state; userData is not used.
            if (RDMController.IsStateNeedUpdate(jsonDevice))
            {
                ReloadChild();
                UpdateAll();
            }
        }

        public async Task InitListAsync()
        {
            FSLogger.Debug("[yyj]Start InitListAsync");
            // InitList runs on the thread pool, and the refresh is then queued through
            // FSEventManager. The device instance passes true so UpdateList skips a second reload.
            // For example, device gets one ReloadChild, then UpdateAll and StartFindDevice.
            await Task.Run(() => InitList());
            FSLogger.Debug("[yyj]End InitListAsync");
            FSEventManager.Send((FSEventManager.Object o) =>
            {
                ReloadChild();
                bool isDevice = (InstanceID.Equals("device") ? true : false);
                UpdateList(isDevice);
            }, null);
        }

        /// <summary>
        /// Static so it can be passed as a plain callback. It turns DeviceDataManager's skip flag
        /// off before reloading, then calls UpdateList(true) so the reload is not repeated.
        /// </summary>
        public static void SendDeviceReloadChild(CompPConScreen comp)
        {
            FSEventManager.Send((FSEventManager.Object o) =>
            {
                DeviceDataManager.SetSkipDataUpdate(false);
                comp.ReloadChild();
                comp.UpdateList(true);
            }, null);
        }

        /// <summary>
        /// Web and service skip UpdateAll in work mode. The device case always runs UpdateAll and
        /// restarts device discovery, reloading first unless isSkipReload is true. Other ids do
        /// nothing.
        /// </summary>
        public void UpdateList(bool isSkipReload = false)
        {
            switch (InstanceID)
            {
                case "web":
                    BookmarkController.SetSSOUserID();
                    if (!ResourcePConScreen.workMode)
                    {
                        UpdateAll();
                    }
                    break;
                case "device":
                    if (!isSkipReload)
                    {
                        DeviceDataManager.SetSkipDataUpdate(false);
                        ReloadChild();
                    }
                    UpdateAll();
                    DeviceController.StartFindDevice();
                    // PconTvKPIManager.isFirstCollectKPI is static and nothing in this class
                    // resets it, so this KPI log is sent at most once across all instances.
                    if (ResourcePConScreen.workMode && !PconTvKPIManager.isFirstCollectKPI)
                    {
                        PconTvKPIManager.Instance.CollectKPILogEV001(BookmarkController.GetBookmarkCount(),
                                RemotePCController.GetRemotePCCount(),
                                DeviceDataManager.dexDeviceCnt,
                                EasyConnectionController.GetEasyConnectionCount());
                        PconTvKPIManager.isFirstCollectKPI = true;
                    }
                    break;
                case "service":
                    ReloadChild();
                    if (!ResourcePConScreen.workMode)
                    {
                        UpdateAll();
                    }
                    break;
                default:
                    break;
            }
        }

        public void InitPostDeviceList()
        {
            // Passes false so the control created by DeviceController.InitSourceList or
            // CreateControl is kept rather than replaced.
            if (!InitListControl(false))
            {
                return;
            }

            DeviceController.InitPostDevice(this, ChangeRdmStatCallback, EasyConnectionPCFoundCb, EasyConnectionErrorCb);
        }

        public void OnResume()
        {
            // In work mode the page is marked resumed and the login flag is refreshed on every
            // resume. Outside work mode both are left as they are.
            if (ResourcePConScreen.workMode)
            {
                Page.CurrentState.IsResume = true;

                if (Sso.GetLoginStatus() == SSO_STATE_LOGIN)
                {
                    ResourcePConScreen.isAccountLogin = true;
                }
                else
                {
                    ResourcePConScreen.isAccountLogin = false;
                }
            }

            // A first resume builds the list on an unawaited task, so OnResume returns before the
            // list exists. The work-mode device uses the device-list path; every other case uses
            // InitListAsync. Later resumes call UpdateList(false) for a full reload.
            if (!isInitedListControl)
            {
                if (ResourcePConScreen.workMode && InstanceID.Equals("device"))
                {
                    Task t = new Task(async () => await DeviceController.InitDeviceListAsync(() =>
                                        InitPostDeviceList(),
                                             () => SendDeviceReloadChild(this)));
                    t.Start();
                }
                else
                {
                    Task t = new Task(async () => await InitListAsync());
                    t.Start();
                }
            }
            else
            {
                UpdateList(false);
            }
        }
        public void OnPause()
        {
            // This must run before IsResume is set to false below. ClearEasyConnection acts only
            // while IsResume is true, and otherwise easy-connection data would survive the pause.
            ClearEasyConnection();
            if (InstanceID.Equals("device"))
            {
                DeviceController.StopFindDevice();
            }

            if (ResourcePConScreen.workMode)
            {
                Page.CurrentState.IsResume = false;
                // Only the web instance resets the shared WorkmodeCbState to INVALID, which
                // releases the claim so any callback type can resume next time.
                if (InstanceID.Equals("web"))
                {
                    AppControlUtil.WorkmodeCbState = CB_TYPE.INVALID;
                }
            }
        }

        public void OnTerminate()
        {
            // Unregisters from BPI only; the device instance also releases its DeviceController
            // resources.
            BPIFactory.GetInstance().UnregisterEvent(this);
            if (InstanceID.Equals("device"))
            {
                DeviceController.DeInit(this);
            }
        }

        /// <summary>
        /// Returns true for the four handled events and false for any other. LOGIN_STATE_CHANGE
        /// updates the bookmark SSO user id whatever the instance id.
        /// </summary>
        public bool OnPSEventChanged(PSEvent e, PSEventArgs args)
        {

            FSLogger.Debug(string.Format("OnPSEventChanged event = {0}", e));
            bool ret = true;
            switch (e)
            {
                case PSEvent.ON_RESUME:
                    OnResume();
                    break;
                case PSEvent.ON_PAUSE:
                    OnPause();
                    break;
                case PSEvent.ON_TERMINATE:
                    OnTerminate();
                    break;
                case PSEvent.LOGIN_STATE_CHANGE:
                    BookmarkController.SetSSOUserID();
                    break;
                default:
                    ret = false;
                    break;
            }

            FSLogger.Debug(string.Format("ret = {0}", ret));
            return ret;
        }

        public override bool WantToFocus(ref int priority)
        {
            FSLogger.Debug("WantToFocus!!");

            // Outside work mode, service always asks for focus with priority 10. Device asks with
            // priority 20 only once its list is initialized and it is visible. Every other case,
            // and all of work mode, defers to the base class.
            if (!ResourcePConScreen.workMode)
            {
                if (InstanceID.Equals("service"))
                {
                    priority = 10;
                    return true;
                }

                if (InstanceID.Equals("device"))
                {
                    FSLogger.Debug(String.Format("WantToFocus!! isInitedListControl : {0}, Visible : {1}", isInitedListControl, Visible));
                    if (isInitedListControl && Visible)
                    {
                        priority = 20;
                        return true;
                    }
                }
            }
            return base.WantToFocus(ref priority);
        }
    }
}
