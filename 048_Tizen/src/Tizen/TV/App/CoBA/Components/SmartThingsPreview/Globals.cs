/*
 * Shared constants and helpers for the SmartThings preview. It holds app and package IDs, file
 * paths, vconf keys, layer IDs and view-type names, plus a few mutable static fields. Its queries
 * read the feature flag, the country code, reset counters, the multiview state and the foreground
 * state of the SmartThings and easy-setup apps. Several of these queries catch exceptions and
 * return false or a fallback path instead of throwing. The resource base path is computed once and
 * cached for every later call.
 */
namespace Tizen.Tv.App.CoBA.Components.SmartThingsPreview
{
    using Newtonsoft.Json.Linq;
    using global::System;
    using TV.Service.CoBA.Common;
    using static Tizen.Applications.ApplicationRunningContext;
    using Tizen.TV.System.Config;
    using Tizen.TV.System;

    public static class Globals
    {
        public static readonly string PREVIEW_PACKAGE_ID = "com.quavilor.tv.coba.digitalbutler-preview";
        public static readonly string SMARTTHINGS_APP_ID = "com.quavilor.tv.digitalbutler-app";
        public static readonly string EASYSETUP_APP_ID = "com.quavilor.tv.easysetup-client";
        public static readonly string FULL_APP_ID = "com.quavilor.tv.digitalbutler-app";
        public static readonly string PLUGIN_APP_ID = "com.quavilor.tv.pluginviewer-app";
        public static readonly string TV_VIEWER_ID = "org.tizen.tv-viewer";

        public static readonly string PREVIEW_PACKAGE_PATH = "/opt/usr/apps/com.quavilor.tv.coba.digitalbutler-preview";
        public static readonly string SMARTTHINGS_PACKAGE_PATH = "/opt/usr/apps/com.quavilor.tv.digitalbutler-app";

        public static readonly string dbPath = "/opt/usr/home/owner/share/smartthings-most-used-device.db";
        public static readonly string dbJournalPath = "/opt/usr/home/owner/share/smartthings-most-used-device.db-journal";
        /// <summary>
        /// These vconf keys are private and are read only through GetFactoryResetCount and
        /// GetServiceResetCount.
        /// </summary>
        private static readonly string factoryResetCount = "db/factory/factory_reset_count";
        private static readonly string serviceResetCount = "db/factory/service_reset_count";

        public static readonly string CARDS_ID = "s/connect.layer.smartthings.cards";
        public static readonly string ICON_ID = "s/connect.layer.smartthings";

        // view control type
        public static readonly string DEVICE_VIEW_TYPE = "DBDevice";
        public static readonly string SCENE_VIEW_TYPE = "DBScene";

        public static int MAX_CARDS_COUNT = 10;

        /// <summary>
        /// Cache for SMARTTHINGS_APP_BASE_PATH. Null means not yet resolved.
        /// </summary>
        private static string basePath = null;

        /// <summary>
        /// A public mutable static that is not readonly, so any caller can change it.
        /// </summary>
        public static int instanceID = 0;

        public static readonly string homeID = "home";

        public static readonly string homeAppListVconf = "db/eden/launcher/list";

        public static bool menuPresent = false;

        public static string currentLoginId = "";

        /// <summary>
        /// Reads the counter from vconf and returns the out value as GetInt leaves it. The call's
        /// own result is not checked.
        /// </summary>
        public static int GetFactoryResetCount()
        {
            Vconf.GetInt(factoryResetCount, out int factoryResetCnt);
            return factoryResetCnt;
        }

        public static int GetServiceResetCount()
        {
            Vconf.GetInt(serviceResetCount, out int serviceResetCnt);
            return serviceResetCnt;
        }

        /// <summary>
        /// Any exception while reading the custom feature key is logged and treated as unsupported.
        /// In that case Factory registers no components.
        /// </summary>
        public static bool CheckDigitalButlerSupport()
        {
            PreviewLogger.Entry();
            try
            {
                bool supported = system_info.GetCustomBoolean("com.quavilor/featureconf/digitalbutler.support");
                PreviewLogger.Info(string.Format("DB: digital butler support is {0}", supported));
                return supported;
            }
            catch (Exception ex)
            {
                PreviewLogger.Error("DB: exception " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Has no exception handling, so errors from system_info reach the caller.
        /// </summary>
        public static string GetLocalSet()
        {
            return system_info.GetString(SystemInfoKeye.COUNTRY);
        }

        public static bool IsChinaSet()
        {
            // Calls GetLocalSet twice and matches either of two country codes exactly, with
            // case-sensitive Equals.
            return GetLocalSet().Equals("EA_CHINA") || GetLocalSet().Equals("CHI_DTV");
        }

        public static string SMARTTHINGS_APP_BASE_PATH
        {
            get
            {
                // Resolves the path only on the first call. Both the package lookup result and the
                // fallback are cached, so a fallback sticks for the life of the process.
                if (basePath == null)
                {
                    try
                    {
                        basePath = Tizen.Applications.PackageManager.GetPackage(SMARTTHINGS_APP_ID).RootPath;
                        // For example, a package root of R becomes R/shared/res. The catch branch
                        // builds the same suffix on the fixed package path.
                        basePath = basePath + "/shared/res";
                        PreviewLogger.Info("[" + SMARTTHINGS_APP_ID + "] Resource Base Path : [" + basePath + "]");
                    }
                    catch (Exception e)
                    {
                        PreviewLogger.Error("exception " + e.Message);
                        basePath = SMARTTHINGS_PACKAGE_PATH + "/shared/res";
                        PreviewLogger.Error("[" + SMARTTHINGS_APP_ID + "] Resource Base Path : [" + basePath + "]");
                    }
                }
                return basePath;
            }
        }

        public static bool IsUIAppRunning(string appID)
        {
            return Tizen.Applications.ApplicationManager.IsRunning(appID);
        }

        /// <summary>
        /// Returns true only when the SmartThings app is running and its state is exactly
        /// Foreground. The IsRunning check sits outside the try, so it can throw to the caller.
        /// </summary>
        public static bool IsUIAppRunningInForeground()
        {
            PreviewLogger.Entry();

            if (!IsUIAppRunning(SMARTTHINGS_APP_ID))
            {
                return false;
            }

            try
            {
                // A new running context is built on each call. If building it or reading State
                // throws, the error is logged and the method returns false.
                AppState appState = new Tizen.Applications.ApplicationRunningContext(SMARTTHINGS_APP_ID).State;
                if (appState == AppState.Foreground)
                {
                    return true;
                }

                PreviewLogger.Info("current state is " + appState.ToString());
                return false;
            }
            catch (Exception ex)
            {
                PreviewLogger.Error("exception " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Same check as IsUIAppRunningInForeground, but for the easy-setup client app. It calls
        /// ApplicationManager.IsRunning directly.
        /// </summary>
        public static bool IsClientAppRunningInForeground()
        {
            PreviewLogger.Info("IsClientAppRunningInForeground");

            if (!Tizen.Applications.ApplicationManager.IsRunning(EASYSETUP_APP_ID))
            {
                return false;
            }

            try
            {
                AppState appState = new Tizen.Applications.ApplicationRunningContext(EASYSETUP_APP_ID).State;
                if (appState == AppState.Foreground)
                {
                    return true;
                }

                PreviewLogger.Info("current state is " + appState.ToString());
                return false;
            }
            catch (Exception ex)
            {
                PreviewLogger.Error("exception " + ex.Message);
            }
            return false;
        }

        public static bool IsMultiviewOn()
        {
            PreviewLogger.Entry();
            try
            {
                string multiscreenInfo;
                // The multiscreen info is a JSON string. Empty or null info means multiview is
                // off.
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MS_INFO, out multiscreenInfo);
                if (!string.IsNullOrEmpty(multiscreenInfo))
                {
                    PreviewLogger.Debug("multiscreenInfo:" + multiscreenInfo);
                    var jObject = JObject.Parse(multiscreenInfo);
                    // Only a top-level "mode" equal to "on" counts. For {"mode":"on"} the result
                    // is true, while {"mode":"off"} or a missing key gives false. Malformed JSON
                    // makes Parse throw, which the catch turns into false.
                    if (jObject["mode"] != null && jObject["mode"].ToString() == "on")
                    {
                        PreviewLogger.Info("multiscreen type is on");
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                PreviewLogger.Error("ex.Message " + e.Message);
            }
            return false;
        }
        public static readonly string ICON_VIEW = "SourcePreview";
        public static readonly string Quavilor_Connect = "Quavilor Connect";
        public static readonly string SmartThings = "SmartThings";
        public static readonly string DBNotiCountVconf = "db/digitalbutler/noti_cnt";
    }
}
