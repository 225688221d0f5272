/*
 * Starts the multi-view application. Before handing control to the CoBA framework, Main clears
 * stored state in two cases: after a factory or service reset, which it detects by comparing reset
 * counters saved in files with the vconf values, or when a multi-view reset request is pending. It
 * exits at once if the system feature flag reports multi-view as unsupported. Otherwise it
 * registers UI components, fills a CoBAInitData, installs an app blacklist and starts the
 * framework with an instance of this class as lifecycle handler. While running, that instance
 * watches two config keys; a reset request, or MULTIVIEW_PIP_MAIN_SUB returning to 0, wipes stored
 * files and restores the guide and UI defaults in vconf.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Tizen;
using Log = Tizen.Log;

using Tizen.TV.System;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.ScreenOnScreen.MMOSaveData;

using Tizen.Tv.App.CoBA.Components.MultiScreen;

using Tizen.Applications;

namespace MultiScreen
{
    /// <summary>
    /// Acts both as the BPI lifecycle handler passed to CoBA and as the listener for integer config
    /// changes; the two listener interfaces are served by the two OnChange overloads below.
    /// </summary>
    class MultiScreen : BPIMain,IConfigIntListener, IAdditionalConfigIntListener
    {
        /// <summary>
        /// Values of the VCONF_KEY_MULTIVIEW_RESET key: READY (1) means a reset is pending, and
        /// INIT (0) is written back once the reset has been done. INIT is also the value that
        /// triggers OnFirstScreenReset.
        /// </summary>
        public const int MULTIVIEW_RESET_READY = 1;
        public const int MULTIVIEW_RESET_INIT = 0;
		private static readonly string PACKAGE_NAME = "com.quavilor.tv.multiscreen";
		private static readonly string PRESENTATION_PACKAGE_NAME = "com.quavilor.tv.coba.msview";
		private static readonly string PRESENTATION_DLL_NAME = "MSView.dll";

        // FMS for multiview feature
        private static readonly string FMS_MULTIVIEW_SUPPORT = "com.quavilor/featureconf/multiview.support";

        /// <summary>
        /// Marker file that exists while the system feature flag reports multi-view as unsupported.
        /// m_CheckFMSSupport creates it. It is deleted when the flag reports support, on a factory
        /// or service reset, and in DeleteAllFiles.
        /// </summary>
        public const string MULTIVIEW_NOT_SUPPORT_FILE_FLAG = "/home/owner/apps_rw/com.quavilor.tv.multiscreen/data/not_support";
        public const string MULTIVIEW_NOT_SUPPORT_PRELOADING_FILE_FLAG = "/home/owner/apps_rw/com.quavilor.tv.multiscreen/data/disable_preloading";

        /// <summary>
        /// These files hold the reset counters seen on the previous start. m_IsFactoryReset
        /// compares them with the two vconf keys below to detect a reset that happened since then.
        /// </summary>
        public static readonly string FILE_CURRENT_FACTORY_COUNT = "/home/owner/share/multiviewfactorycount";
        public static readonly string FILE_CURRENT_SERVICE_COUNT = "/home/owner/share/multiviewservicecount";

        public static readonly string VCONF_KEY_FACTORY_RESET_COUNT = "db/factory/factory_reset_count";
        public static readonly string VCONF_KEY_SERVICE_RESET_COUNT = "db/factory/service_reset_count";

        /// <summary>
        /// Guide settings restored by the reset helpers: the two counts go back to 0 and the HDMI
        /// guide flag goes back to true.
        /// </summary>
        public static readonly string VCONF_KEY_SERVICE_MULTISCREEN_INITIAL_COUNT = "db/multiscreen/initial_guide_count";
public static readonly string VCONF_KEY_SERVICE_MULTI_HDMI_GUIDE_SHOW = "db/multiscreen/multi_hdmi_guide_show";
public static readonly string VCONF_KEY_SERVICE_MULTISCREEN_ADD_VIEW_COUNT = "db/multiscreen/add_view_guide_count";

        public const string VCONF_KEY_MULTIVIEW_RESET = "db/multiscreen/reset/multiview";

        public string Title => "MultiScreen";

        /// <summary>
        /// Builds the list of app IDs handed to ComponentManager.SetBlackList. Main calls this
        /// before CoBA.Initialize.
        /// </summary>
        static void SetBlackList()
        {
            List<string> blackList = new List<string>();

            blackList.Add("org.tizen.ambientapp");
            blackList.Add("com.quavilor.tv.coba.edenview");
            blackList.Add("com.quavilor.tv.coba.home");
            blackList.Add("com.quavilor.tv.coba.dhcategory");
            blackList.Add("com.quavilor.tv.coba.ambientsetting");
            blackList.Add("com.quavilor.tv.coba.ambientcontentapp");
            blackList.Add("com.quavilor.tv.coba.ambientcontentart");
            blackList.Add("com.quavilor.tv.coba.ambienttv");
            blackList.Add("com.quavilor.tv.coba.ambientcontentabout");
            blackList.Add("com.quavilor.tv.coba.ambientcontentroutine");
            blackList.Add("com.quavilor.tv.coba.ambient");
            blackList.Add("com.quavilor.tv.coba.ambientcontentsoundwall");
            blackList.Add("com.quavilor.tv.coba.apps");
            blackList.Add("com.quavilor.tv.coba.search");
            blackList.Add("com.quavilor.tv.coba.notification");
            blackList.Add("com.quavilor.tv.coba.photo");
            blackList.Add("com.quavilor.tv.coba.poster");
            blackList.Add("com.quavilor.tv.coba.adagent");
            blackList.Add("com.quavilor.tv.coba.internet");
            blackList.Add("com.quavilor.tv.coba.setting.aitech");
            blackList.Add("com.quavilor.tv.coba.setting.mva");
            blackList.Add("com.quavilor.tv.coba.clock");
            blackList.Add("com.quavilor.tv.coba.livetv");
            blackList.Add("com.quavilor.tv.coba.quaviloraccount");
            blackList.Add("com.quavilor.tv.ContentsBrowser");
            blackList.Add("com.quavilor.tv.coba.home-notification");
            blackList.Add("com.quavilor.tv.coba.edenview");
            blackList.Add("com.quavilor.tv.coba.privacy_app");
            blackList.Add("com.quavilor.tv.coba.cinemagraph");
            blackList.Add("com.quavilor.tv.coba.mobilebff");
            blackList.Add("com.quavilor.tv.coba.mvscreensize");
            blackList.Add("com.quavilor.tv.coba.mvpictureinpicture");
            blackList.Add("com.quavilor.tv.coba.mvsound");
            blackList.Add("com.quavilor.tv.coba.decor");
            blackList.Add("com.quavilor.tv.coba.digitalbutler-preview");
            blackList.Add("com.quavilor.tv.digitalbutler-app");
            blackList.Add("com.quavilor.tv.coba.specialedition");
            blackList.Add("com.quavilor.tv.coba.setting");
            blackList.Add("com.quavilor.tv.coba.healthview");
            blackList.Add("com.quavilor.tv.coba.setting.networksettings");
            blackList.Add("com.quavilor.tv.coba.setting.networksettings.res");
            blackList.Add("com.quavilor.tv.multiscreenlauncher");
            blackList.Add("com.quavilor.tv.gamehome");
            blackList.Add("com.quavilor.tv.coba.ext.soundmirroring.ring");
            blackList.Add("com.quavilor.tv.coba.ext.soundmirroring.bubble");
            blackList.Add("com.quavilor.tv.coba.socialchat");
            blackList.Add("com.quavilor.tv.coba.remoteguide");
            blackList.Add("org.tizen.art-app");
            // Tbv-profile blacklist
            bool isTbvProfile;
            // The profile flag decides whether the extra entries below are added; they are
            // appended only when the flag reads false.
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.TELECAST_PROFILE_TYPE_TBV, out isTbvProfile);
            if (!isTbvProfile)
            {
                blackList.Add("com.quavilor.tv.coba.remoteworkspace");
                blackList.Add("com.quavilor.tv.coba.art");
                blackList.Add("com.quavilor.tv.coba.soundmirroring");
                blackList.Add("com.quavilor.tv.coba.aodview");
                blackList.Add("com.quavilor.tv.coba.setting.devicemanager");
                blackList.Add("com.quavilor.ep.coba.hotel");
                blackList.Add("com.quavilor.tv.coba.advertise");
            }

            Singleton<ComponentManager>.GetInstance().SetBlackList(blackList);
        }


        /// <summary>
        /// Order matters here. DB must be initialized first. The reset cleanup runs before the
        /// support check, so stale state and the marker file are cleared even on a device that then
        /// exits. Components and the blacklist are set up before CoBA.Initialize, and CoBA.Start
        /// comes last.
        /// </summary>
        static void Main(string[] args)
        {
            Log.Error("MultiScreen", "MAIN START");
            DB.Initialize(PACKAGE_NAME);

            FSLogger.CheckTime("MultiScreen Main START");

            // A factory or service reset restores the guide values and UI defaults in vconf, but
            // unlike DeleteAllFiles it leaves the shared files in place. The else branch handles a
            // reset request left pending from an earlier run, before any listener is registered.
            if (m_IsFactoryReset())
            {
                FSLogger.CheckTime("delete : "+MULTIVIEW_NOT_SUPPORT_FILE_FLAG);
                File.Delete(MULTIVIEW_NOT_SUPPORT_FILE_FLAG);
                InitialGuideCountReset();
                MultiHDMIGuideShowReset();
                AddViewGuideCountReset();
                UIDataStorageReset();
                FSLogger.CheckTime("MultiScreen Main m_IsFactoryReset End");
            }
            else if (IsMultiViewReset())
            {
                OnMultiViewReset(MULTIVIEW_RESET_READY);
            }

            // Exit(0) ends the process before any component is registered or CoBA is started.
            if(! m_CheckFMSSupport())
            {
                FSLogger.CheckTime("FMS multiview.suppoort is false");
                System.Environment.Exit(0);
            }

            FSLogger.CheckTime("MultiScreen Main CoBA AddComponent Start");
            // Each component is registered with a DelegateFork built from its Alloc method.
            Singleton<ComponentManager>.GetInstance().AddComponent(ComponentContextualMenuLayer.CLASS_ID, new DelegateFork(ComponentContextualMenuLayer.Alloc), 2);
            Singleton<ComponentManager>.GetInstance().AddComponent(ComponentDummyLayer.CLASS_ID, new DelegateFork(ComponentDummyLayer.Alloc), 2);
            FSLogger.CheckTime("MultiScreen Main CoBA AddComponent Done");

            CoBAInitData initData = new CoBAInitData();
            initData.packageName = PACKAGE_NAME;
            initData.resourcePackageName = PACKAGE_NAME;
            initData.presentationPackageName = PRESENTATION_PACKAGE_NAME;
            initData.presentationDllName = PRESENTATION_DLL_NAME;
            initData.audioFeedback = false;
            initData.logTag = "MultiScreen";
            initData.fileLogPath = "/run/user/5001/mslog.txt";
            initData.packageOwnerEmail = "package-owner@mail.example";
            initData.numParallelThread = 6;
            // The framework calls this instance's lifecycle methods; OnCreate is where the config
            // listeners get registered.
            initData.bpiMain = new MultiScreen();

            SetBlackList();

            CoBA.Initialize(initData);

            // The task only obtains the SourceManager and TVKeyManager instances and reads the
            // current TV mode. None of these values is kept, and the task returns null.
            FSParallelThread.Task((object o) =>
            {
                FSLogger.Info("SourceManager task start!!");
                Tizen.TV.Service.CoBA.Core.Manager.SourceManager sourceManger = Tizen.TV.Service.CoBA.Core.Manager.SourceManager.GetInstance();

                TVKeyManager keyMgr = Singleton<TVKeyManager>.GetInstance();

                TvMode tvMode;
                Singleton<TVServiceManager>.GetInstance().GetCurrentTvMode(out tvMode);

                return null;
            }, null, false, 5000);
            CoBA.Start(args);
        }
        /// <summary>
        /// Reads the multi-view feature flag and keeps the marker file in step with it. If reading
        /// the flag throws, false is returned and the file is left as it is. If a file operation
        /// throws after the flag was read, the flag value read is still returned.
        /// </summary>
        private static bool m_CheckFMSSupport() {
            FSLogger.CheckTime();

            bool bSupport = false;

            try
            {
                bSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean(FMS_MULTIVIEW_SUPPORT);
                if (bSupport == true)
                {
                    if (File.Exists(MULTIVIEW_NOT_SUPPORT_FILE_FLAG))
                    {
                        FSLogger.CheckTime("delete notsupportmultiviwe.");
                        File.Delete(MULTIVIEW_NOT_SUPPORT_FILE_FLAG);
                    }
                    FSLogger.CheckTime("Multiview support is true.");
                }
                else
                {
                    if (!File.Exists(MULTIVIEW_NOT_SUPPORT_FILE_FLAG))
                    {
                        FSLogger.CheckTime("create notsupportmultiviwe.");
                        // File.Create returns an open stream, so it is closed at once; only the
                        // file's existence matters.
                        System.IO.FileStream fs = System.IO.File.Create(MULTIVIEW_NOT_SUPPORT_FILE_FLAG);
                        fs.Close();
                    }
                    FSLogger.CheckTime("Multiview support is false. exit multiview");
                }
            }
            catch (Exception e)
            {
                FSLogger.CheckTime("Fail to get multiview.support. error " + e.Message);
            }

            FSLogger.CheckTime(String.Format("FMS MultiView Support is {0}", bSupport));
            return bSupport;
        }

        /// <summary>
        /// Returns true when either saved counter differs from its vconf value, and then stores the
        /// new values. Example: the file holds "3" and vconf holds 4, so the method returns true
        /// and the file is rewritten to "4". A missing file or text that is not a number makes
        /// ReadAllText or Convert.ToInt32 throw; the catch then saves the current vconf values and
        /// returns false, so a first start does not count as a reset.
        /// </summary>
        private static bool m_IsFactoryReset()
        {
            FSLogger.CheckTime("MultiScreen Main m_IsFactoryReset");
            bool ret = false;
            try
            {
                string strFactoryCount = File.ReadAllText(FILE_CURRENT_FACTORY_COUNT);
                string strServiceCount = File.ReadAllText(FILE_CURRENT_SERVICE_COUNT);

                int vcnofFactoryCount;
                Vconf.GetInt(VCONF_KEY_FACTORY_RESET_COUNT, out vcnofFactoryCount);
                int vconfServiceCount;
                Vconf.GetInt(VCONF_KEY_SERVICE_RESET_COUNT, out vconfServiceCount);
                FSLogger.CheckTime(string.Format("Factory count [file:{0}|vconf:{1}], Service count [file:{2}|vconf:{3}]", strFactoryCount, vcnofFactoryCount, strServiceCount, vconfServiceCount));
                if ((vcnofFactoryCount != System.Convert.ToInt32(strFactoryCount)) || (vconfServiceCount != System.Convert.ToInt32(strServiceCount)))
                {
                    ret = true;
                    File.WriteAllText(FILE_CURRENT_FACTORY_COUNT, vcnofFactoryCount.ToString());
                    File.WriteAllText(FILE_CURRENT_SERVICE_COUNT, vconfServiceCount.ToString());
                }

            }
            catch (Exception e)
            {
                FSLogger.CheckTime(e.Message ?? "");
                // The counters are read again here because the try block may have thrown before
                // reading them.
                int vcnofFactoryCount;
                Vconf.GetInt(VCONF_KEY_FACTORY_RESET_COUNT, out vcnofFactoryCount);
                int vconfServiceCount;
                Vconf.GetInt(VCONF_KEY_SERVICE_RESET_COUNT, out vconfServiceCount);
                FSLogger.CheckTime(string.Format("Factory count [vconf:{0}], Service count [vconf:{1}]", vcnofFactoryCount, vconfServiceCount));

                File.WriteAllText(FILE_CURRENT_FACTORY_COUNT, vcnofFactoryCount.ToString());
                File.WriteAllText(FILE_CURRENT_SERVICE_COUNT, vconfServiceCount.ToString());
            }

            return ret;
        }

        /// <summary>
        /// True only when the reset key holds READY (1). Any other value, or an exception while
        /// reading it, gives false.
        /// </summary>
        private static bool IsMultiViewReset()
        {
            FSLogger.CheckTime("MultiScreen Main IsMultiViewReset");
            try
            {
                int value;
                FSConfigAdapter.GetInstance().GetConfigInt(VCONF_KEY_MULTIVIEW_RESET, out value);
                if (value == MULTIVIEW_RESET_READY)
                {
                    FSLogger.Error(string.Format("Need to RESET"));
                    return true;
                }

            }
            catch (Exception e)
            {
                FSLogger.Error(string.Format("Exception: {0}", e));
            }

            return false;
        }

        /// <summary>
        /// Listeners registered here are removed in OnTerminate; the remaining lifecycle callbacks
        /// only record timing.
        /// </summary>
        public void OnCreate()
        {
            FSLogger.CheckTime();
            RegisterConfigChange();
        }

        public void OnShow()
        {
            FSLogger.CheckTime();
        }

        public void OnHide()
        {
            FSLogger.CheckTime();
        }

        public void OnPause()
        {
            FSLogger.CheckTime();
        }

        public void OnResume()
        {
            FSLogger.CheckTime();
        }

        public void OnTerminate()
        {
            FSLogger.CheckTime();

            UnregisterConfigChange();

            FSDebug.Finish();
        }

        public void OnLowMemory()
        {
            FSLogger.CheckTime();
        }

        public void OnAppControlReceived(Tizen.TV.Service.CoBA.BPI.AppControlEventArgs e)
        {
            FSLogger.CheckTime();
        }

        public void OnLocaleChanged(string changedLocale)
        {
            FSLogger.CheckTime();
        }

        private void RegisterConfigChange()
        {
            FSLogger.Error("RegisterConfigChange");
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.MULTIVIEW_PIP_MAIN_SUB, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(VCONF_KEY_MULTIVIEW_RESET, this);
        }

        private void UnregisterConfigChange()
        {
            FSLogger.Error("UnregisterConfigChange");
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.MULTIVIEW_PIP_MAIN_SUB, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(VCONF_KEY_MULTIVIEW_RESET, this);
        }

        /// <summary>
        /// Only MULTIVIEW_PIP_MAIN_SUB is registered on this overload, and any other key throws.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Error(string.Format("key: {0}, changedValue : {1}", key, changedValue));

            switch (key)
            {
                case FSConfigAdapter.IntKey.MULTIVIEW_PIP_MAIN_SUB:
                    OnFirstScreenReset(key, changedValue);
                    break;

                default:
                    throw new Exception(string.Format("Unknown key:{0}", key));
            }
        }

        /// <summary>
        /// Handles the string-keyed registration. Only the reset key is expected, and any other key
        /// throws.
        /// </summary>
        public void OnChange(string key, int changedValue)
        {
            FSLogger.Error(string.Format("key: {0}, changedValue : {1}", key, changedValue));

            switch (key)
            {
                case VCONF_KEY_MULTIVIEW_RESET:
                    OnMultiViewReset(changedValue);
                    break;

                default:
                    throw new Exception("Unknown key:" + key);
            }
        }

        /// <summary>
        /// Acts only on READY. Writing INIT back clears the request, and if that write is reported
        /// back through OnChange, the value 0 is ignored by this method. Main calls it directly at
        /// startup, and OnChange calls it while the app is running.
        /// </summary>
        private static void OnMultiViewReset(int changedValue)
        {
            FSLogger.Error(string.Format("OnMultiViewReset:[{0}]", changedValue));
            if (changedValue == MULTIVIEW_RESET_READY)
            {
                DeleteAllFiles();

                FSConfigAdapter.GetInstance().SetConfigInt(VCONF_KEY_MULTIVIEW_RESET, MULTIVIEW_RESET_INIT);
                FSLogger.Error(string.Format("Set {0} to {1}", MULTIVIEW_RESET_INIT, VCONF_KEY_MULTIVIEW_RESET));
            }
        }

        /// <summary>
        /// The trigger value is 0 (MULTIVIEW_RESET_INIT), not READY. The key parameter is not used
        /// in the method.
        /// </summary>
        private void OnFirstScreenReset(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Error(string.Format("OnFirstScreenReset:[{0}]", changedValue));
            if (changedValue == MULTIVIEW_RESET_INIT)
            {
                DeleteAllFiles();
            }
        }

        /// <summary>
        /// Each step is guarded on its own, so a failure in one step does not stop the next.
        /// Directory.GetFiles with "*" lists only the top-level files, so subdirectories under the
        /// shared path are kept. A file that cannot be deleted is logged and the loop moves on. A
        /// failure to list the folder skips deletion but not the steps after it.
        /// </summary>
        private static void DeleteAllFiles()
        {
            try
            {
                FSLogger.CheckTime("delete : "+MULTIVIEW_NOT_SUPPORT_FILE_FLAG);
                File.Delete(MULTIVIEW_NOT_SUPPORT_FILE_FLAG);
            }
            catch (Exception e)
            {
                FSLogger.Error("Can't delete file or directory. " + e.Message);
            }

            string strMSPath = DB.PATH_SHARED_TRUSTED;
            FSLogger.CheckTime("DeleteAllFiles " + strMSPath);
            try
            {
                string[] dir = Directory.GetFiles(strMSPath, "*");
                foreach (string file in dir)
                {
                    FSLogger.Error("Delete " + file);
                    try
                    {
                        File.Delete(file);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("Can't delete " + file + ". " + e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Can't delete file or directory. " + e.Message);
            }

            // SaveDataManager is initialized again on the same path after the files are gone. The
            // vconf guide and UI values are then restored exactly as on a factory reset.
            Singleton<SaveDataManager>.GetInstance().Initialize(strMSPath, true);
InitialGuideCountReset();
MultiHDMIGuideShowReset();
AddViewGuideCountReset();
UIDataStorageReset();

            FSLogger.Error("Reset ALL!!! :[" + strMSPath + "]");
        }

/// <summary>
/// Each of these reset helpers writes one vconf value. If the write throws, the error is logged and
/// the same write is tried once more. An exception from the second try leaves the method and
/// reaches the caller.
/// </summary>
private static void InitialGuideCountReset()
{
    FSLogger.Error("InitialGuideCountReset");
    try
    {
        Tizen.TV.System.Vconf.SetInt(VCONF_KEY_SERVICE_MULTISCREEN_INITIAL_COUNT, 0);
    }
    catch (Exception e)
    {
        FSLogger.CheckTime(e.Message ?? "");
        Tizen.TV.System.Vconf.SetInt(VCONF_KEY_SERVICE_MULTISCREEN_INITIAL_COUNT, 0);
    }
}

/// <summary>
/// Puts the HDMI guide flag back to true. This is the only reset helper that writes a bool.
/// </summary>
private static void MultiHDMIGuideShowReset()
{
    FSLogger.Error("MultiHDMIGuideShowReset");
    try
    {
        Tizen.TV.System.Vconf.SetBool(VCONF_KEY_SERVICE_MULTI_HDMI_GUIDE_SHOW, true);
    }
    catch (Exception e)
    {
        FSLogger.CheckTime(e.Message ?? "");
        Tizen.TV.System.Vconf.SetBool(VCONF_KEY_SERVICE_MULTI_HDMI_GUIDE_SHOW, true);
    }
}

/// <summary>
/// Puts the add-view guide count back to 0.
/// </summary>
private static void AddViewGuideCountReset()
{
    FSLogger.Error("AddViewGuideCountReset");
    try
    {
        Tizen.TV.System.Vconf.SetInt(VCONF_KEY_SERVICE_MULTISCREEN_ADD_VIEW_COUNT, 0);
    }
    catch (Exception e)
    {
        FSLogger.CheckTime(e.Message ?? "");
        Tizen.TV.System.Vconf.SetInt(VCONF_KEY_SERVICE_MULTISCREEN_ADD_VIEW_COUNT, 0);
    }
}

/// <summary>
/// Stores the default UI data as JSON in vconf:
/// {"preApps":"","preInput":"","defaultApps":"com.quavilor.tv.weather-mv"}.
/// </summary>
private static void UIDataStorageReset()
{
    FSLogger.Error("UIDataStorageReset");
    // The anonymous type's property names become the JSON keys, in declaration order.
    var addtionInfo = new
    {
        preApps = "",
        preInput = "",
        defaultApps = "com.quavilor.tv.weather-mv"
    };

    try
    {
        // JsonConvert.SerializeObject turns the anonymous object into a JSON string, and that
        // string is stored as the vconf value.
        Tizen.TV.System.Vconf.SetString(VCONF_KEY_SERVICE_MULTISCREEN_UI_DATA_STORAGE, Newtonsoft.Json.JsonConvert.SerializeObject(addtionInfo));
    }
    catch (Exception e)
    {
        FSLogger.CheckTime(e.Message ?? "");
        Tizen.TV.System.Vconf.SetString(VCONF_KEY_SERVICE_MULTISCREEN_UI_DATA_STORAGE, Newtonsoft.Json.JsonConvert.SerializeObject(addtionInfo));
    }
}

/// <summary>
/// This field is declared after the method that uses it. Static field initializers run before any
/// static method of the class executes, so UIDataStorageReset always sees it set.
/// </summary>
public static readonly string VCONF_KEY_SERVICE_MULTISCREEN_UI_DATA_STORAGE = "db/multiscreen/ui_data_storage";
    } // end of class MultiScreen
} // end of namespace MultiScreen
