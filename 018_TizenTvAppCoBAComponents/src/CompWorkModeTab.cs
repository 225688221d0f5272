/*
 * Provides the work-mode (workspace) home tab, which claims focus, launches the workspace app and
 * adopts PC sources and workspace web apps on devices that support work mode. The static Alloc
 * factory and the constructor both check the device feature and record the result in the shared
 * ResourcePConScreen.workMode flag, which later overrides read to bail out early. WantToFocus
 * chains several probes (auto-start after boot, fullscreen app id, current PC source, control
 * data, app category) to pick a priority. The WantToAddSource/AddSource/AddSourceBG and
 * WantToAddApp/AddApp pairs each test a candidate first and then store its id in vconf, while an
 * uninstall callback removes uninstalled web apps from that same vconf list.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA2.BPI;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.SourceList;
using Tizen.TV.System;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Newtonsoft.Json;
using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.Tv.App.CoBA.Components
{
    public class CompWorkModeTab : Component
    {
        public static readonly string CLASS_ID = "d/work.category";
        /// <summary>
        /// Reused as the out buffer for the platform source list; IsCurrentSourcePC clears and
        /// refills it on every call, so it holds only the latest query.
        /// </summary>
        private List<SourceItem> sourceList = new List<SourceItem>();
        /// <summary>
        /// Set by GetCurrentSouceInfo when the source query fails, throws or times out, and read
        /// right afterwards by IsCurrentSourcePC for logging.
        /// </summary>
        private bool currentSourceExceptionTag = false;
        /// <summary>
        /// Lets IsSmartHubAutoStartAfterBoot report auto-start only once; the first call clears it
        /// whatever the setting is.
        /// </summary>
        private bool IsFirstCall = true;
        /// <summary>
        /// Cleared after the first selection so later selections relaunch the workspace only when
        /// its package is not running.
        /// </summary>
        private bool IsFirstLaunchOfWorkspace = true;

        public CompWorkModeTab(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Info("##########################################   d/work.category");

            // The constructor repeats the feature check done in Alloc; on unsupported models it
            // only clears the shared flag and hides itself, leaving m_control and Elements unset.
            if (!SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.WORK_MODE_SUPPORT))
            {
                FSLogger.Error("This model do not support workmode. visible set false");
                ResourcePConScreen.workMode = false;
                this.Visible = false;
            }
            else
            {
                m_control = new ComponentControl(this, null);
                this.Elements = new Element[]
                {
                    new CompWorkModeTabElement(this, null)
                };
                this.CurrentElement = this.Elements[0];
                // Registers these two vconf keys under CLASS_ID with the launcher manager; they
                // are the keys behind the PC source and workspace launcher lists used by AddSource
                // and AddApp.
                List<string> vconfKeys = new List<string>() {"db/pconscreen/sourcelist", "db/workspace/launcher/list"};
                Singleton<LauncherVconfManager>.GetInstance().SetLauncherVconf(CLASS_ID, vconfKeys);

                // Initialize WebAppState
                InitWebAppState();

                // Set only on the supported path; a hidden, unsupported instance keeps the base
                // priority.
                CompPriority = 200;
            }
        }

        ~CompWorkModeTab()
        {
            if(ResourcePConScreen.workMode == false)
            {
                FSLogger.Error("This model do not support workmode. ~CompWorkModeTab return");
                return;
            }
        }

        /// <summary>
        /// Registers a global uninstall listener that keeps the stored web-app list in step with
        /// AddApp: when an app is uninstalled, its id is removed from that vconf list. The removal
        /// result is only logged, so an id that was never added is harmless. Calling this again
        /// registers the callback again through SystemConfigUtil.
        /// </summary>
        public void InitWebAppState()
        {
            // register listener callback
            SystemConfigUtil.Instance.SetUninstallCallback((data, value) =>
            {
                FSLogger.Error("Set UninstallCallback -ws");
                if(SystemConfigUtil.Instance.GetUninstalledAppId(out string downloadableAppId))
                {
                    FSLogger.Error("UninstalledAppId : " + downloadableAppId + " -ws1");
                    if(!WebappListUtil.Instance.RemoveWebAppIdVconf(downloadableAppId))
                    {
                        FSLogger.Error("Can not Find UninstalledAPP : " + downloadableAppId + " -ws1");
                    }
                }
            }, IntPtr.Zero);
        }

        /// <summary>
        /// Factory used instead of the constructor; it returns null on models without work mode, so
        /// no component is created there. When supported, it sets the shared workMode flag and
        /// loads the custom color chip table before constructing, so the table is in place before
        /// the tab is built.
        /// </summary>
        public static new Component Alloc(Component parent, string instanceId)
        {
            if (!SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.WORK_MODE_SUPPORT))
            {
                ResourcePConScreen.workMode = false;
                return null;
            }

            ResourcePConScreen.workMode = true;
            Tizen.TV.UIFW.UIConfig.ColorChipTable.Instance.UpdateColorChipTable(
                ResourcePConScreen.GetImageResource("pcontv_custom_colortable.json"));

            return new CompWorkModeTab(parent, instanceId);
        }

        public override void OnShow()
        {
            FSLogger.Info("d/work.category : CompWorkModeTab OnShow");
            base.OnShow();
        }

        public override void OnPrepare()
        {
            FSLogger.Info("d/work.category : CompWorkModeTab OnPrepare");
            base.OnPrepare();
        }

        /// <summary>
        /// Launches the workspace app and sets the show state to "partial" when it is launched or
        /// already running. On the first selection it launches unconditionally; after that, a
        /// running package is simply reused. If the first launch fails, the flag is still cleared,
        /// so the next selection checks whether the package is running and launches it if not.
        /// </summary>
        public override void OnSelected(Element element)
        {
            if(ResourcePConScreen.workMode == false)
            {
                FSLogger.Error("This model do not support workmode. OnSelected return");
                return;
            }

            base.OnSelected(element);
            FSLogger.Info(base.ID + " Selected : d/work.category");

            if(IsFirstLaunchOfWorkspace)
            {
                // Launching for workspace at first times.
                if(AppControlUtil.LaunchWorkmode(null))
                {
                    CurrentState.CurrentShowState = "partial";
                }

                IsFirstLaunchOfWorkspace = false;
            }
            else
            {
                // 2nd time and later.
                if (ApplicationManager.IsRunning(ResourcePConScreen.PACKAGE_ID))
                {
                    // If workspace is running, update current show state.
                    CurrentState.CurrentShowState = "partial";
                }
                else
                {
                    if(AppControlUtil.LaunchWorkmode(null))
                    {
                        CurrentState.CurrentShowState = "partial";
                    }
                }
            }
        }


        /// <summary>
        /// Returns priority 0 but true on the first call after an auto-started boot, so the tab
        /// answers without taking precedence. Otherwise it returns priority 100 when the fullscreen
        /// app is one of the listed work apps, when the TV viewer shows a PC source, when control
        /// data asks for this page, or when the fullscreen app is a workspace web app, and
        /// otherwise it falls back to the base decision.
        /// </summary>
        public override bool WantToFocus(ref int priority)
        {
            if(ResourcePConScreen.workMode == false)
            {
                FSLogger.Error("This model do not support workmode. WantToFocus return false");
                return false;
            }

            // Must run before the other checks, because it consumes IsFirstCall; after the first
            // WantToFocus this branch is never taken again.
            if(IsSmartHubAutoStartAfterBoot())
            {
                FSLogger.Info("workspace is skipped with this setting : SmarthubAutoStarted!");
                priority = 0;
                return true;
            }

            string currentFullscreenAppId = Vconf.GetString("memory/appfw/current_fullscreen_appid");
            bool isSetPriorityForPC = false;

            // The && chain keeps the source-service query in IsCurrentSourcePC (with its 5 s
            // timeout) from running unless PC sources are supported and the viewer app is in
            // front.
            if(SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.PC_SOURCE_SUPPORT)
            && currentFullscreenAppId == "org.tizen.tv-viewer"
            && IsCurrentSourcePC() == true)
            {
                isSetPriorityForPC = true;
            }

            FSLogger.Info(string.Format("d/work.category : WantToFocus : appID : {0}, isSetPriorityForPC : {1}",
                currentFullscreenAppId, isSetPriorityForPC));

            // The || chain stops at the first true test, so the control-data parse and the app
            // database lookup run only when no fullscreen id or PC-source match was found.
            if((currentFullscreenAppId == "org.tizen.remotepc"
            || currentFullscreenAppId == "com.quavilor.tv.knox-browser"
            || currentFullscreenAppId == "com.quavilor.tv.sybezo"
            || currentFullscreenAppId == "com.quavilor.tv.coba.pconscreen"
            || isSetPriorityForPC)
            || IsNeedSwitchPage()
            || IsWorkspaceTypeWebapp(currentFullscreenAppId))
            {
                FSLogger.Info("d/work.category : remotepc or knox-browser or pc source or dex key ");
                priority = 100;
                return true;
            }
            else
            {
                return base.WantToFocus(ref priority);
            }
        }

        /// <summary>
        /// Looks up the app id in the downloadable app database and reports true only when its
        /// widget category equals this component's class id. An unknown id (null app) or any
        /// exception from the lookup yields false.
        /// </summary>
        private bool IsWorkspaceTypeWebapp(string appid)
        {
            try
            {
                AppDB adb = new AppDB();
                DownloadableApp app = adb.GetDownloadableApp(appid);
                if (app != null)
                {
                    if (app.WidgetCategory == "d/work.category")
                    {
                        FSLogger.Info("d/work.category : IsWorkspaceTypeWebapp = true!");
                        return true;
                    }
                }
                return false;
            }
            catch
            {
                FSLogger.Info("d/work.category : "+appid+" This app is not a productivity app that is placed in the workspace");
                return false;
            }
        }

        /// <summary>
        /// Reads the control data string, parses it as a JSON string-to-string map and returns true
        /// only when entry_point is "dex_key" or "connection_guide" and switch_page equals
        /// CLASS_ID. For example {"entry_point":"connection_guide","switch_page":"d/work.category"}
        /// gives true. An empty string, a JSON null, or a missing key gives false.
        /// </summary>
        private bool IsNeedSwitchPage()
        {
            string strData = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CONTROL_DATA);
            if (string.IsNullOrEmpty(strData))
                return false;

            FSLogger.Info("IsNeedSwitchPage >> controlData : " + strData);
            Dictionary<string, string>data =
            JsonConvert.DeserializeObject<Dictionary<string, string>>(strData);
            if (data == null) return false;

            if (data.ContainsKey("entry_point")
            && (data["entry_point"].Equals("dex_key") || data["entry_point"].Equals("connection_guide"))
            && data.ContainsKey("switch_page") && data["switch_page"].Equals(CLASS_ID))
            {
                FSLogger.Info("IsNeedSwitchPage >> true");
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// True only on the very first call, and only when the auto-start setting is nonzero.
        /// Example: first call with setting 1 gives true &amp; true = true; first call with setting
        /// 0 gives false; any later call returns false before the setting is read.
        /// </summary>
        private bool IsSmartHubAutoStartAfterBoot()
        {
            int isSmarthubAutoStarted = 0;

            if(!IsFirstCall)
                return false;

            SystemConfigUtil.Instance.GetVconfSmartHubAutoStart(out isSmarthubAutoStarted);

            bool retVal = this.IsFirstCall;
            this.IsFirstCall = false;

            return retVal & (isSmarthubAutoStarted != 0);
        }

        /// <summary>
        /// Finds the source list entry whose sourceType equals the integer value of the current
        /// source and asks the source service for its device type, treating 9 (logged as PC) as a
        /// PC source. Returns false when the service is not ready, throws, or no matching entry has
        /// type 9. A failed current-source query leaves SOURCE_NONE, which is still compared
        /// against the list.
        /// </summary>
        public bool IsCurrentSourcePC()
        {
            Source currentSource = GetCurrentSouceInfo();

            if(currentSourceExceptionTag)
            {
                FSLogger.Error(string.Format("d/work.category : currentSourceExceptionTag {0}", currentSourceExceptionTag));
            }

            FSLogger.Info(string.Format("d/work.category : currentSource {0}", currentSource));
            bool isPCSource = false;

            this.sourceList.Clear();
            try
            {
                if (!SourceManager.GetInstance().IsSourceServiceReady())
                {
                    FSLogger.Error("SourceList Service is not ready yet!");
                    return false;
                }
                else
                {
                    Tizen.TV.Service.SourceList.SourceList.GetSourceList(out sourceList);
                }
            }
            catch(Exception e)
            {
                FSLogger.Error("SourceList Service Error occurs : "+e.Message);
                return false;
            }

            foreach (SourceItem items in sourceList)
            {
                FSLogger.Info(string.Format("d/work: detectedName/sourceType/editName: {0}, {1}, {2}"
                                            , items.detectedName, items.sourceType, items.editName));
                FSLogger.Info(string.Format("d/work: currentSource is {0}, int : {1}", currentSource, (int)currentSource));
                // Example: if the current source casts to 5, only entries with sourceType 5 are
                // queried, and the loop stops at the first of them whose device type is 9.
                if ((int)currentSource == items.sourceType)
                {
                    int MBRactivityIndex = items.mbrActivityIndex;
                    FSLogger.Info("d/work: MBR Activity Index: " + MBRactivityIndex.ToString());
                    int sourceDeviceType = 0;
                    // The MBR activity index is passed so the device type is resolved for that
                    // entry's activity.
                    Tizen.TV.Service.SourceList.SourceList.GetSourceDeviceType(items.sourceType, out sourceDeviceType, MBRactivityIndex);
                    FSLogger.Info("d/work: GetSourceDeviceType output: " + sourceDeviceType.ToString() + "(PC is " + 9.ToString() + ")");
                    if (sourceDeviceType == 9)
                    {
                        isPCSource = true;
                        FSLogger.Info(string.Format("d/work: detectedName/sourceType/editName: {0}, {1}, {2}"
                                                    , items.detectedName, items.sourceType, items.editName));
                        break;
                    }
                }
            }

            return isPCSource;
        }

        /// <summary>
        /// Queries the main tuner's current source on a worker call bounded by 5000 ms. It returns
        /// Source.SOURCE_NONE unless the call assigned a value, and it sets
        /// currentSourceExceptionTag when the API result is not 1, the call times out, or an
        /// exception is thrown. The tag is reset at entry, so it reflects only this call.
        /// </summary>
        public Source GetCurrentSouceInfo()
        {
            currentSourceExceptionTag = false;
            Source currentSource = Source.SOURCE_NONE;
            try
            {
                bool timeoutRet = FSTimeoutCall.Run<object>((o) =>
                {
                    // The source control is created and disposed inside the timed call, so each
                    // query opens and releases its own handle.
                    using(ISourceControl sourceControl =
                        TVServiceAPI.Instance().CreateSourceControl(Profile.MODEL_PROFILE_MAIN_TUNER, 0))
                    {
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
                },
                null, 5000);

                if(false == timeoutRet)
                {
                    FSLogger.Error("GetCurrentSourceInfo TimeOut ......");
                    currentSourceExceptionTag = true;
                }
            }
            catch(Exception e)
            {
                currentSourceExceptionTag = true;
                FSLogger.Error("Error occurs : "+e.Message);
            }

            FSLogger.Debug(string.Format("Current Source : {0} >  currentSourceExceptionTag : {1}",
                                        currentSource, currentSourceExceptionTag));
            return currentSource;
        }

        /// <summary>
        /// Runs after WantToAddSource has claimed the source. It stores the component id as the PC
        /// source, marks the launch type as "source" and asks the page framework to load this page.
        /// It does not check the source category itself and relies on the earlier test.
        /// </summary>
        public override void AddSource(string componentId, AddToHomeManager.AddToHomeFrom from)
        {
            if(ResourcePConScreen.workMode == false)
            {
                FSLogger.Error("This model do not support workmode. AddSource return");
                return;
            }

            if(!SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.PC_SOURCE_SUPPORT))
            {
                FSLogger.Error("IS_PC_SOURCE_SUPPORT is false, AddSource return false.");
                return;
            }

            FSLogger.Debug("4.AddSource : componentId = " + componentId + " -ws1");
            SourceListUtil.Instance.SetPcSourceIdVconf(componentId);
            SystemConfigUtil.Instance.SetLaunchWorkVconf(componentId, "source");
            BPIFactory2.GetInstance().RequestLoadPage(this);
        }

        /// <summary>
        /// Claims a source with priority 100 only when its path resolves to source info with
        /// category PC. Work mode off, PC sources unsupported, unknown paths and other categories
        /// all return false with priority left unchanged.
        /// </summary>
        public override bool WantToAddSource(ref int priority, string componentId)
        {
            if(ResourcePConScreen.workMode == false)
            {
                FSLogger.Error("This model do not support workmode. WantToAddSource return false");
                return false;
            }

            if(!SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.PC_SOURCE_SUPPORT))
            {
                FSLogger.Error("IS_PC_SOURCE_SUPPORT is false, WantToAddSource return false.");
                return false;
            }

            string widget, path;
            // The component id is split, and only the path part is used to look up source info.
            Component.SeperateComponentID(componentId, out widget, out path);
            SourceInfo sourceInfo;
            SourceManager.GetInstance().GetSourceInfo(path, out sourceInfo);

            FSLogger.Debug("1.WantToAddSource : componentId = " + componentId + " -ws1");
            if (sourceInfo == null)
            {
                FSLogger.Error("requested [" + path + "] source info doesn't exist...");
                return false;
            }

            FSLogger.Debug(string.Format("2.WantToAddSource : SourceCategory = {0} -ws1",
                        sourceInfo.SourceCategory));

            if (sourceInfo.SourceCategory == SourceCategory.PC)
            {
                FSLogger.Debug("3.WantToAddSource : priority 100 -ws1");
                priority = 100;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Background variant of AddSource that applies the same category test inline and only
        /// records the PC source id, without setting the launch vconf or loading the page. Non-PC
        /// or unknown sources are ignored silently apart from logging.
        /// </summary>
        public override void AddSourceBG(string componentId, AddToHomeManager.AddToHomeFrom from)
        {
            if(ResourcePConScreen.workMode == false)
            {
                FSLogger.Error("This model do not support workmode. AddSourceBG return");
                return;
            }

            FSLogger.Debug("AddSourceBG : componentId = " + componentId + " -ws1");
            if(!SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.PC_SOURCE_SUPPORT))
            {
                FSLogger.Error("IS_PC_SOURCE_SUPPORT is false, AddSourceBG return.");
                return;
            }

            string widget, path;
            Component.SeperateComponentID(componentId, out widget, out path);
            SourceInfo sourceInfo;
            SourceManager.GetInstance().GetSourceInfo(path, out sourceInfo);

            FSLogger.Debug("1.AddSourceBG : componentId = " + componentId + " -ws1");
            if (sourceInfo == null)
            {
                FSLogger.Error("requested [" + path + "] source info doesn't exist...");
                return;
            }

            FSLogger.Debug(string.Format("2.AddSourceBG : SourceCategory = {0} -ws1",
                        sourceInfo.SourceCategory));
            if (sourceInfo.SourceCategory == SourceCategory.PC)
            {
                SourceListUtil.Instance.SetAddPcSourceBG(componentId);
            }
        }

        /// <summary>
        /// Claims a store app with priority 100 when its widget category matches this component's
        /// class id; otherwise it sets priority to 0 and returns false. Unlike the source methods,
        /// it does not check the work-mode flag.
        /// </summary>
        public override bool WantToAddApp(ref int priority, string storeId)
        {
            FSLogger.Debug("WantToAddApp : storeId = " + storeId + " -ws01");
            AppDB adb = new AppDB();

            DownloadableApp downloadableApp = adb.GetDownloadableApp(storeId);

            FSLogger.Debug("AddApp : storeId = " + storeId + " -ws01");
            if(downloadableApp != null)
            {
                FSLogger.Debug("AddApp : downloadableApp.WidgetCategory = " + downloadableApp.WidgetCategory + " -ws01");
                if(downloadableApp.WidgetCategory == "d/work.category")
                {
                    priority = 100;
                    return true;
                }
            }

            priority = 0;

            return false;
        }

        /// <summary>
        /// Adds the store id to the web-app vconf list, the same list the uninstall callback
        /// prunes, and marks the launch type as "webapp".
        /// </summary>
        public override void AddApp(string storeId)
        {
            FSLogger.Debug("AddApp : storeId = " + storeId + " -ws01");
            WebappListUtil.Instance.SetWebAppVonf(storeId);
            SystemConfigUtil.Instance.SetLaunchWorkVconf(storeId, "webapp");
        }
    }
}
