/*
 * Implements the launcher's work category component: it decides when the work home should take
 * focus, takes PC sources and work-category web apps added to home, and answers open and close
 * action requests for the Work item. Alloc sets the shared account login flag and
 * ResourcePConScreen.workMode before it builds the component. The constructor then wires the
 * login, enforce-login, disclaimer and uninstall callbacks, registers both action handlers and
 * asks the work app to launch. Focus and add-to-home decisions first check workMode and, for
 * sources, PC source support. They then look at the current fullscreen app or the source category
 * and claim priority 100 when it matches.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.Applications.Exceptions;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.Sso;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using System.Net.Http;
using Tizen.TV.Service.Rdm;
using System.Runtime.Serialization.Json;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService;

using TizenTVSys = Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using Tizen.TV.Service.SourceList;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// Component registered under CLASS_ID that also implements the action handler interface, so
    /// OnBixbyAction receives requests for both action ids registered in the constructor.
    /// </summary>
    public class CompWorkMode : Component, IBixbyHandler
    {
        /// <summary>
        /// One value used in several roles: the class id passed to the base constructor, the key
        /// for the launcher vconf registration, the page compared and sent in the home switch, and
        /// the same text as the widget category checked for downloadable apps.
        /// </summary>
        public static readonly string CLASS_ID = "d/work.category";


        /// <summary>
        /// Item and action values matched in OnBixbyAction; they are const so they can serve as
        /// switch case labels.
        /// </summary>
        private const string bixbyItemWork = "Work";
        private const string bixbyOpen = "open";
        private const string bixbyClose = "close";

        /// <summary>
        /// Filled by IsCurrentSourcePC from the source list service and cleared at the start of
        /// each call, so items from an earlier query never match.
        /// </summary>
        private List<SourceItem> sourceList = new List<SourceItem>();
        /// <summary>
        /// Set by GetCurrentSouceInfo when the source query fails, times out or throws; reset to
        /// false at the start of each query.
        /// </summary>
        private bool currentSourceExceptionTag = false;
        private bool IsFirstLaunchOfWorkspace = true;
        /// <summary>
        /// Action ids registered in the constructor and unregistered in the finalizer, each paired
        /// with the same Work item.
        /// </summary>
        private string bixbyActionIdOpen = "tvLauncher.OpenHomeCategory";
        private string bixbyActionIdClose = "tvLauncher.CloseHomeCategory";

        public CompWorkMode(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Info("##########################################   d/work.category");

            // The control is built on the work mode cache; the single element created below
            // becomes the current element.
            m_control = new ComponentControl(this, new CompWorkModeCache());

            Elements = new Element[]
            {
                    new CompWorkModeElement(this,null),
            };
            CurrentElement = Elements[0];

            // Login changes update the shared login flag and reload the children, through
            // OnLoginStateChanged; no user data is passed.
            Sso.SubscribeLoginState(OnLoginStateChanged, IntPtr.Zero);
            InitEnforceLoginState();
            InitDisclaimerAgreeState();


            // These two vconf keys are registered with the launcher vconf manager under this
            // component's class id.
            List<string> launcherVconfList = new List<string>() { "db/pconscreen/sourcelist", "db/workspace/launcher/list" };
            Singleton<LauncherVconfManager>.GetInstance().SetLauncherVconf(CLASS_ID, launcherVconfList);

            InitWebAppState();


            // The component's own priority; the focus and add decisions below report their own
            // values of 0 or 100 through their ref parameters.
            CompPriority = 200;

            // Open and close ids both route to this component under the same Work item;
            // OnBixbyAction tells them apart by the action parameter.
            Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdOpen, bixbyItemWork, this);
            Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdClose, bixbyItemWork, this);

            // The work app launch is requested asynchronously with no reply callback; a rejection
            // or any other exception is only logged, so construction still completes.
            try
            {
                AppControl appControl = new AppControl();
                appControl.ApplicationId = "com.quavilor.tv.home.work";
                AppControl.SendLaunchRequestAsync(appControl, null);
                FSLogger.Debug("com.quavilor.tv.home.work launched!");
            }
            catch (LaunchRejectedException e)
            {
                FSLogger.Error("com.quavilor.tv.home.work rejected!: " + e.Message);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

        }

        /// <summary>
        /// Unregisters both handlers only when workMode is true; workMode is a shared static, so
        /// its value when the finalizer runs decides, not its value at construction.
        /// </summary>
        ~CompWorkMode()
        {
            if (ResourcePConScreen.workMode == false)
            {
                FSLogger.Error("This model do not support workmode. ~CompWorkModeTab return");
                return;
            }
            Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdOpen, bixbyItemWork);
            Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdClose, bixbyItemWork);
        }

        /*
        * Registers the web app uninstall callback and removes the uninstalled app from the list
        */
        public void InitWebAppState()
        {
            // When an uninstall is signalled, reads the removed app's id and drops it from the web
            // app vconf list. An id that is not in the list is only logged, and nothing is removed
            // when no id can be read.
            SystemConfigUtil.Instance.SetUninstallCallback((IntPtr node, IntPtr ud) =>
            {
                FSLogger.Error("Set UninstallCallback -yh");
                string uninstalledAppId = null;
                if (SystemConfigUtil.Instance.GetUninstalledAppId(out uninstalledAppId))
                {
                    FSLogger.Error("UninstalledAppId : " + uninstalledAppId + " -yh1");
                    if (!WebappListUtil.Instance.RemoveWebAppIdVconf(uninstalledAppId))
                    {
                        FSLogger.Error("Can not Find UninstalledAPP : " + uninstalledAppId + " -yh1");
                    }
                }
            }, IntPtr.Zero);
        }

        /// <summary>
        /// Any change to the enforced-login setting reloads the child components and refreshes the
        /// whole component.
        /// </summary>
        private void InitEnforceLoginState()
        {
            SystemConfigUtil.Instance.SetEnforceLoginCallback((IntPtr node, IntPtr ud) =>
            {
                FSLogger.Info("SetEnforceLoginCallback -dh");
                ReloadChild();
                UpdateAll();
            }, IntPtr.Zero);
        }

        private void InitDisclaimerAgreeState()
        {
            // The connection history is turned off only while the disclaimer is still in its
            // default, not-agreed state; once it has been agreed, later constructions skip this
            // step.
            if (!SystemConfigUtil.Instance.IsDefaultdisclaimeragree())
                // initial disclaimer agree status == not agree, first time
            {
                FSLogger.Debug("IsDefaultdisclaimeragree : false , do SetConnHistory : false - kdh");
                DeviceListUtil.SetConnHistory(false);
            }

            // A later change to the disclaimer agreement reloads the children and refreshes the
            // component, the same as the login callbacks.
            SystemConfigUtil.Instance.SetDisclaimerAgreeCallback((IntPtr node, IntPtr ud) =>
            {
                FSLogger.Info("SetDisclaimerAgreeCallback -dh");
                ReloadChild();
                UpdateAll();
            }, IntPtr.Zero);
        }

        /// <summary>
        /// Only LoginStateNormal counts as logged in; every other state sets the shared flag to
        /// false before the reload and refresh.
        /// </summary>
        private void OnLoginStateChanged(IntPtr userData, int result, Sso.LoginState state, string account, string userIcon)
        {
            FSLogger.Debug(string.Format("[yyj] OnLoginStateChanged state : {0}", state));
            if (state == Sso.LoginState.LoginStateNormal)
            {
                ResourcePConScreen.isAccountLogin = true;
            }
            else
            {
                ResourcePConScreen.isAccountLogin = false;
            }
            ReloadChild();
            UpdateAll();
        }

        /// <summary>
        /// Factory for the component. It sets the shared login flag from the status code (1 means
        /// logged in, any other value logged out), turns workMode on for the process and loads the
        /// custom color chip table. Because this happens before the constructor runs, the
        /// constructor, the finalizer and every workMode gate see true.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            int sso_state = Sso.GetLoginStatus();
            if (sso_state == 1)
            {
                ResourcePConScreen.isAccountLogin = true;
            }
            else
            {
                ResourcePConScreen.isAccountLogin = false;
            }

            ResourcePConScreen.workMode = true;
            ColorChipTable.Instance.UpdateColorChipTable(ResourcePConScreen.GetImageResource("pcontv_custom_colortable.json"));
            return new CompWorkMode(parent, instanceId);
        }
        /// <summary>
        /// Returns true with priority 100 when the visible app belongs to the work category, and
        /// true with priority 0 on the first call after a smart hub auto start. Otherwise it defers
        /// to the base class.
        /// </summary>
        public override bool WantToFocus(ref int priority)
        {
            if (ResourcePConScreen.workMode == false)
            {
                FSLogger.Error("This model do not support workmode. WantToFocus return false");
                return false;
            }

            // Only the first call on this instance can take this branch; it still claims focus,
            // but at priority 0.
            if (IsSmartHubAutoStartAfterBoot())
            {
                FSLogger.Info("workspace is skipped with this setting : SmarthubAutoStarted!");
                priority = 0;
                return true;
            }


            // Get fullscreenId
            string fullAppId = null;
            // The visual controller running state decides which vconf key names the visible app.
            string runningState = TizenTVSys.Vconf.GetString("memory/visualcontroller/running_state");
            bool isSetPriorityForPC = false;

            // Multiview models with a running state that is neither empty nor "conflict" read the
            // top app id. For example, a running state of "conflict" falls back to the plain
            // current fullscreen app id.
            if (SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.SUPPORT_MULTIVIEW) &&
                !string.IsNullOrEmpty(runningState) && runningState != "conflict")
            {
                FSLogger.Debug("d/work.category : Support MultiView");
                fullAppId = TizenTVSys.Vconf.GetString("memory/visualcontroller/vs_top_app_id");
            }
            else
            {
                fullAppId = TizenTVSys.Vconf.GetString("memory/appfw/current_fullscreen_appid");

                FSLogger.Debug("d/work.category : Not Support MultiView, FullAppId = " + fullAppId + " -yh1");
                // When the current fullscreen app is the csfs app itself, the app that was
                // fullscreen before it is used instead.
                if (fullAppId == "com.quavilor.tv.csfs")
                {
                    fullAppId = TizenTVSys.Vconf.GetString("memory/appfw/previous_fullscreen_appid");

                    FSLogger.Debug("d/work.category : recheck previous FullAppId = " + fullAppId + " -yh1");
                }
            }

            // The TV viewer counts as a PC only when PC sources are supported and the current
            // source's device type is PC; the short-circuit means the source query runs only for
            // the viewer.
            if (SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.IS_PC_SOURCE_SUPPORT) &&
                fullAppId == "org.tizen.tv-viewer" &&
                IsCurrentSourcePC_v2())
            {
                FSLogger.Debug("d/work.category : FullAppId = " + fullAppId);
                isSetPriorityForPC = true;
            }

            FSLogger.Info(string.Format("d/work.category : WantToFocus : appID : {0}, isSetPriorityForPC : {1}",
                                             fullAppId, isSetPriorityForPC));

            // A fixed set of app ids, a PC source on the viewer, or any downloadable app whose
            // widget category is the work category claims focus at priority 100.
            if (fullAppId == "org.tizen.remotepc" ||
                fullAppId == "com.quavilor.tv.knox-browser" ||
                fullAppId == "com.quavilor.tv.sybezo" ||
                fullAppId == "com.quavilor.tv.coba.pconscreen" ||
                fullAppId == "com.quavilor.tv.tlog-guide" ||
                fullAppId == "IewQEY143t.GoogleDuoWeb" ||
                fullAppId == "IoUE7W2Qpd.VideoCall" ||
                isSetPriorityForPC == true || IsWorkspaceTypeWebapp(fullAppId))
            {
                FSLogger.Info("d/work.category : remotepc or knox-browser or pc source or dex key or mycontents");
                priority = 100;
                return true;

            }
            else
            {
                // These personal apps claim focus only when the country code is "KOR" or "USA"; for
                // any other country they fall through to the base decision.
                string country = Tizen.TV.System.Config.system_info.GetString(Tizen.TV.System.Config.SystemInfoKeye.COUNTRY_ISO_CODE_3);
                if (country == "KOR" || country == "USA")
                {
                    if (fullAppId == "eucHNWMzNb.AnalogWatch" ||
                        fullAppId == "BPe9IPYA6C.HealthTap" ||
                        fullAppId == "com.quavilor.tv.HealthMonitor")
                    {
                        FSLogger.Info("d/work.category : work&communication, personal app ");
                        priority = 100;
                        return true;
                    }
                }
            }
            // Anything not matched above leaves the priority to the base component's decision.
            return base.WantToFocus(ref priority);
        }

        /// <summary>
        /// Looks up the downloadable app and returns true only when its widget category equals the
        /// work category. A missing app returns false, and any exception from the lookup is logged
        /// and also treated as false.
        /// </summary>
        private bool IsWorkspaceTypeWebapp(string appid)
        {
            try
            {
                AppDB appDB = new AppDB();
                DownloadableApp downloadableApp = appDB.GetDownloadableApp(appid);
                if (downloadableApp != null)
                {
                    if (downloadableApp.WidgetCategory == "d/work.category")
                    {
                        FSLogger.Info("d/work.category : IsWorkspaceTypeWebapp = true!");
                        return true;
                    }
                }
                return false;
            }
            catch
            {
                FSLogger.Info("d/work.category : " + appid + " This app is not a productivity app that is placed in the workspace");
                return false;
            }

        }

        /// <summary>
        /// Cleared by the first call to IsSmartHubAutoStartAfterBoot, so the auto start setting is
        /// read at most once per instance.
        /// </summary>
        bool IsFirstCall = true;
        /// <summary>
        /// Returns true only on the first call and only when the auto start vconf value is nonzero.
        /// For example, a value of 1 on the first call gives true, and any second call gives false
        /// without reading vconf.
        /// </summary>
        private bool IsSmartHubAutoStartAfterBoot()
        {
            int bSmartHubAutoStarted = 0;
            if (IsFirstCall == false)
            {
                return false;
            }

            SystemConfigUtil.Instance.GetVconfSmartHubAutoStart(out bSmartHubAutoStarted);
            var IsFirstCallRet = IsFirstCall;
            IsFirstCall = false;
            var ret = bSmartHubAutoStarted != 0;
            return IsFirstCallRet && ret;
        }

        /// <summary>
        /// Finds the list item whose source type equals the current source, then asks for its
        /// device type using that item's activity index. It returns true at the first match whose
        /// type is PC, and false when the service is not ready, throws or no item matches.
        /// </summary>
        public bool IsCurrentSourcePC()
        {
            Source currentSource = GetCurrentSouceInfo();

            if (currentSourceExceptionTag)
            {
                FSLogger.Error(string.Format("d/work.category : currentSourceExceptionTag {0}",
                                                  currentSourceExceptionTag));
            }
            FSLogger.Info(string.Format("d/work.category : currentSource {0}", currentSource));
            bool isFoundPC = false;


            // The field is reused across calls, so it is emptied before being refilled.
            sourceList.Clear();

            try
            {
                if (SourceManager.GetInstance().IsSourceServiceReady() == false)
                {
                    FSLogger.Error("SourceList Service is not ready yet!");
                    return false;
                }
                Tizen.TV.Service.SourceList.SourceList.GetSourceList(out sourceList);
            }
            catch (Exception e)
            {
                FSLogger.Error("SourceList Service Error occurs : " + e.Message);
                return false;
            }

            foreach (SourceItem item in sourceList)
            {
                FSLogger.Info(string.Format("d/work: detectedName/sourceType/editName: {0}, {1}, {2}",
                                                 item.detectedName, item.sourceType, item.editName));


                FSLogger.Info(string.Format("d/work: currentSource is {0}, int : {1}", currentSource, (int)currentSource));

                // The Source enum value is cast to int to compare with the list's integer source
                // types.
                if ((int)currentSource == item.sourceType)
                {
                    int mbrActivityIndex = item.mbrActivityIndex;
                    FSLogger.Info("d/work: MBR Activity Index: " + mbrActivityIndex.ToString());

                    int deviceType = 0;
                    Tizen.TV.Service.SourceList.SourceList.GetSourceDeviceType(item.sourceType, out deviceType, mbrActivityIndex);
                    FSLogger.Info("d/work: GetSourceDeviceType output: " + deviceType.ToString() + "(PC is " + (int)Tizen.TV.Service.CoBA.Core.Manager.DeviceType.PC + ")");


                    if (deviceType == (int)Tizen.TV.Service.CoBA.Core.Manager.DeviceType.PC)
                    {
                        isFoundPC = true;


                        FSLogger.Info(string.Format("d/work: detectedName/sourceType/editName: {0}, {1}, {2}",
                                                         item.detectedName, item.sourceType, item.editName));


                        break;
                    }
                }

            }


            return isFoundPC;

        }

        /// <summary>
        /// Asks for the current source's device type directly, with the activity index from Mbr,
        /// instead of walking the source list. Any exception is logged and leaves the result false.
        /// </summary>
        public bool IsCurrentSourcePC_v2()
        {
            bool isFoundPC = false;
            try
            {
                Source currentSource = GetCurrentSouceInfo();

                int mbrActivityIndex = (int)TizenTVSys.Mbr.Mbr.GetActivityIndex();

                int deviceType = 0;
                Tizen.TV.Service.SourceList.SourceList.GetSourceDeviceType((int)currentSource, out deviceType, mbrActivityIndex);
                FSLogger.Info(string.Format("d/work: PC value={0}, curSource={1} -yh1", (int)Tizen.TV.Service.CoBA.Core.Manager.DeviceType.PC,(int)currentSource));

                if (deviceType == (int)Tizen.TV.Service.CoBA.Core.Manager.DeviceType.PC)
                {
                    isFoundPC = true;


                    FSLogger.Info(string.Format("d/work: Find PC: {0} -yh1",deviceType));


                }

            }
            catch (Exception e)
            {
                FSLogger.Error("Source Service Error occurs : " + e.Message);
            }
            return isFoundPC;
        }

        /// <summary>
        /// Runs the query through FSTimeoutCall with a 5000 ms limit. On failure, timeout or
        /// exception, currentSourceExceptionTag is set and the returned value stays ST_MAX.
        /// </summary>
        public Source GetCurrentSouceInfo()
        {
            currentSourceExceptionTag = false;
            Source currentSource = Source.ST_MAX;
            bool isResult;

            try
            {
                isResult = FSTimeoutCall.Run<object>((object o) =>
                {
                    // The source control is created for the system profile and disposed by the
                    // using block after each query.
                    using (ISourceControl sourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.System, 0))
                    {
                        // Only a return value of 1 counts as success; any other value keeps the
                        // ST_MAX default unless the call changed it.
                        if (sourceControl.GetCurrentSourceInfo(ref currentSource) != 1)
                        {
                            FSLogger.Error("Failed to get current source info...");
                            currentSourceExceptionTag = true;
                        }
                        else
                        {
                            currentSourceExceptionTag = false;
                        }
                    }
                }, null, 5000);

                if (!isResult)
                {
                    FSLogger.Error("GetCurrentSourceInfo TimeOut ......");
                    currentSourceExceptionTag = true;
                }
            }
            catch (Exception e)
            {
                currentSourceExceptionTag = true;
                FSLogger.Error("Error occurs : " + e.Message);
            }
            FSLogger.Debug(string.Format("Current Source : {0} >  currentSourceExceptionTag : {1}", currentSource, currentSourceExceptionTag));
            return currentSource;
        }

        /// <summary>
        /// Cached on first read: true when the SidebarMode file exists under the shared resource
        /// path. The file is not checked again for the rest of the process.
        /// </summary>
        private static bool? sidebarMode;
        public static bool IsSidebarMode
        {
            get
            {
                if (sidebarMode == null)
                {
                    string sidebarModePath = DB.PATH_ROOT + "shared/res/SidebarMode";
                    sidebarMode = global::System.IO.File.Exists(sidebarModePath);
                    FSLogger.Error("SidebarMode : " + sidebarMode);
                }
                return (bool)sidebarMode;
            }
        }

        /// <summary>
        /// In sidebar mode, launches the work app with add-to-home parameters and a reply callback,
        /// retrying on failure. Otherwise it writes the component id to the launch-work and PC
        /// source vconf keys.
        /// </summary>
        public override void AddSource(string componentId, AddToHomeManager.AddToHomeFrom from)
        {
            if (ResourcePConScreen.workMode == false)
            {
                FSLogger.Error("This model do not support workmode. AddSource return");
                return;
            }

            if (!SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.IS_PC_SOURCE_SUPPORT))
            {
                FSLogger.Error("IS_PC_SOURCE_SUPPORT is false, AddSource return false.");
                return;
            }

            if (IsSidebarMode)
            {
                FSLogger.Debug("4.AddSource(1) : IsSidebarMode = " + componentId + " -yh1");


                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("addToHomeType", "source");
                param.Add("addToHomeId", componentId);
                // The from value is passed as its enum name text.
                param.Add("addToHomeFrom", string.Format("{0}", from));

                int retryCnt = 0;
                bool ret = false;
                // retryCnt counts failures; the loop stops at the first success or after the fifth
                // failure, so at most five launches are tried.
                do
                {
                    ret = AppLauncher.LaunchAppWithResult("com.quavilor.tv.home.work", param, false, AppControlReplyCB);
                    if (ret == false)
                    {
                        retryCnt++;
                        FSLogger.Error(string.Format("launch app failed, retry launch retry num : {0}", retryCnt));
                    }

                } while (ret == false && retryCnt < 5);

                return;
            }

            FSLogger.Debug("4.AddSource(2) : LaunchWork,AddPC = " + componentId + " -yh1");
            SystemConfigUtil.Instance.SetLaunchWorkVconf(componentId, "source");
            SourceListUtil.Instance.SetPcSourceIdVconf(componentId);



        }
        /// <summary>
        /// Splits the component id to get the source token, looks up its source info and claims the
        /// source at priority 100 only when its category is PC. Unknown tokens and other categories
        /// return false without changing priority.
        /// </summary>
        public override bool WantToAddSource(ref int priority, string componentId)
        {

            if (ResourcePConScreen.workMode == false)
            {
                FSLogger.Error("This model do not support workmode. WantToAddSource return false");
                return false;
            }

            if (!SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.IS_PC_SOURCE_SUPPORT))
            {
                FSLogger.Error("IS_PC_SOURCE_SUPPORT is false, WantToAddSource return false.");
                return false;
            }

            string republicCode;
            string targetToken;

            SeperateComponentID(componentId, out republicCode, out targetToken);

            SourceInfo info;
            SourceManager.GetInstance().GetSourceInfo(targetToken, out info);

            FSLogger.Debug("WantToAddSource : componentId = " + componentId + " -yh1");


            if (info == null)
            {
                FSLogger.Error("requested [" + targetToken + "] source info doesn't exist...");

                return false;
            }

            if (info.SourceCategory == SourceCategory.PC)
            {
                FSLogger.Debug("WantToAddSource : priority 100 -yh1");
                priority = 100;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the same gates and lookup as WantToAddSource. For a PC source it records the
        /// component id for a background add.
        /// </summary>
        public override void AddSourceBG(string componentId, AddToHomeManager.AddToHomeFrom from)
        {
            if (ResourcePConScreen.workMode == false)
            {
                FSLogger.Error("This model do not support workmode. AddSourceBG return");
                return;
            }

            FSLogger.Debug("AddSourceBG : componentId = " + componentId + " -yh1");
            if (!SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.IS_PC_SOURCE_SUPPORT))
            {
                FSLogger.Error("IS_PC_SOURCE_SUPPORT is false, AddSourceBG return.");
                return;
            }

            string republicCode;
            string targetToken;

            SeperateComponentID(componentId, out republicCode, out targetToken);

            SourceInfo info;
            SourceManager.GetInstance().GetSourceInfo(targetToken, out info);

            if (info == null)
            {
                FSLogger.Error("requested [" + targetToken + "] source info doesn't exist...");

                return;
            }
            if (info.SourceCategory == SourceCategory.PC)
            {
                // The field after the first '@' chooses the extra step. For example, an id whose
                // second field is USB_C or DISPLAYPORT also writes the launch-work vconf.
                string[] splitToken = componentId.Split('@');

                SourceListUtil.Instance.SetAddPcSourceBG(componentId);

                // for RDM (Play the video on the remote device) : RDM server TV sending
                if (splitToken[1] == "USB_C" || splitToken[1] == "DISPLAYPORT")
                {
                    SystemConfigUtil.Instance.SetLaunchWorkVconf(componentId, "source");
                }
            }
        }

        /// <summary>
        /// No workMode or PC-support gate applies here. The app is claimed at priority 100 only
        /// when its widget category is the work category; otherwise priority is set to 0 and false
        /// is returned.
        /// </summary>
        public override bool WantToAddApp(ref int priority, string storeId)
        {
            FSLogger.Debug("WantToAddApp : storeId = " + storeId + " -yh01");
            AppDB appDB = new AppDB();
            DownloadableApp downloadableApp = appDB.GetDownloadableApp(storeId);
            if (downloadableApp != null)
            {
                FSLogger.Debug("AddApp : downloadableApp.WidgetCategory = " + downloadableApp.WidgetCategory + " -yh01");
                if (downloadableApp.WidgetCategory == "d/work.category")
                {
                    priority = 100;
                    return true;
                }
            }

            priority = 0;
            return false;

        }

        /// <summary>
        /// In sidebar mode, launches the work app once, with no retry or reply callback. Otherwise
        /// it writes "d/webapp@" plus the store id to the launch-work vconf and adds the store id
        /// to the web app list.
        /// </summary>
        public override void AddApp(string storeId)
        {
            if (IsSidebarMode)
            {
                FSLogger.Debug("AddApp : IsSidebarMode = " + storeId + " -yh1");

                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("addToHomeType", "app");
                param.Add("addToHomeId", storeId);
                AppLauncher.LaunchApp("com.quavilor.tv.home.work", param, false);
                return;
            }


            FSLogger.Debug("AddApp : addToHome = d/webapp@" + storeId + " -yh1");
            SystemConfigUtil.Instance.SetLaunchWorkVconf("d/webapp@" + storeId, "webapp");
            WebappListUtil.Instance.SetWebAppVonf(storeId);
        }

        /// <summary>
        /// Reply callback shared by the AddSource launches and the home switch in OnBixbyAction; it
        /// only logs the result.
        /// </summary>
        private void AppControlReplyCB(AppControl launchRequest, AppControl replyRequest, AppControlReplyResult result)
        {
            FSLogger.Info(string.Format("result of app control launch : {0}", result));
        }

        #region IBixbyHandler
        /// <summary>
        /// Handles the open and close requests for the work category.
        /// </summary>
        /// <param name="param"></param>
        public void OnBixbyAction(BixbyActionRequestEventArgs param)
        {
            // Item and action come from the request parameters. An unknown item or action is only
            // logged, and no completion is sent for it.
            string item = param.Parameters.GetItem<string>("item");
            string action = param.Parameters.GetItem<string>("action");
            FSLogger.Debug("OnBixbyAction item:" + item + " action:" + action + " -yh1");

            switch (item)
            {
                case bixbyItemWork:
                    {
                        switch (action)
                        {
                            case bixbyOpen:
                                {
                                    // SUCCESS is reported before the switch is attempted, so the
                                    // reply is the same even when no workspace is found or no
                                    // launch is needed.
                                    JObject obj = new JObject();
                                    obj["result_code"] = "SUCCESS";
                                    Singleton<BixbyManager>.GetInstance().CompleteExecutionRequestHandler(param.ActionHandlerKey, obj.ToString());

                                    FSLogger.Debug("bixbyOpen: check work home -yh1");

                                    List<Component> comps = new List<Component>();
                                    // The switch goes ahead only when components are found and the
                                    // first one's ID equals CLASS_ID.
                                    AppListManager.GetInstance().GetComponents(ClassID, ref comps);
                                    if (comps == null || comps.Count == 0)
                                    {
                                        FSLogger.ErrorC("Fail to find workspace");
                                        return;
                                    }

                                    if (comps[0].ID == CLASS_ID)
                                    {
                                        string curFullscreenId = TizenTVSys.Vconf.GetString("memory/appfw/current_fullscreen_appid");
                                        string csfsId = TizenTVSys.Vconf.GetString("db/first_screen/type");
                                        string curEdenCategory = TizenTVSys.Vconf.GetString("memory/eden/current_page");
                                        FSLogger.Debug($"curFullscreenId: {curFullscreenId}, csfsId: {csfsId}, curEdenCategory: {curEdenCategory}");
                                        // A launch is sent when the fullscreen app is not the
                                        // first-screen app, or the current page is not this class.
                                        // For example, the first-screen app in front but showing
                                        // another page still gets a switch_page launch.
                                        if (curFullscreenId != csfsId || curEdenCategory != CLASS_ID)
                                        {
                                            FSLogger.Debug("Switch to work home.");
                                            AppControl appControl = new AppControl();
                                            appControl.ApplicationId = csfsId;
                                            appControl.ExtraData.Add("switch_page", CLASS_ID);
                                            AppControl.SendLaunchRequest(appControl, AppControlReplyCB);
                                        }
                                    }
                                }
                                break;
                            case bixbyClose:
                                {
                                    // Close is answered UNSUPPORTED and has no other effect.
                                    JObject obj = new JObject();
                                    obj["result_code"] = "UNSUPPORTED";
                                    Singleton<BixbyManager>.GetInstance().CompleteExecutionRequestHandler(param.ActionHandlerKey, obj.ToString());
                                }
                                break;

                            default:
                                FSLogger.Debug("invalid bixby parameters action:" + action);
                                break;
                        }
                    }
                    break;

                default:
                    FSLogger.Debug("invalid bixby parameters item:" + item);
                    break;
            }
        }
        #endregion
    }
}
