/*
 * Looks up installed applications through ApplicationManager, as one shared instance. GetNativeId
 * maps an instance ID to a stored app ID through AppDB and falls back to the instance ID itself.
 * It then reads the installed app's ID and a native-ID metadata value into the caller's ref
 * arguments. The two list methods query installed apps by one metadata key/value pair, block until
 * the asynchronous query finishes, and return IDs through an out list. Errors are logged and
 * turned into null or false results instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Android.Utils;
using Tizen.TV.Service.CoBA.Common;


namespace Tizen.Tv.App.CoBA.Components.Controls
{
    internal class AppInfo : Singleton<AppInfo>
    {
        private AppInfo()
        {
            m_Init();
        }
        private void m_Init()
        {
            FSLogger.Info("m_Init");
        }

        /// <summary>
        /// Any exception from the lookup is logged and becomes null, so callers only need a null
        /// check.
        /// </summary>
        public ApplicationInfo GetInstalledApp(string appId)
        {
            ApplicationInfo applicationInfo = null;

            try
            {
                applicationInfo = ApplicationManager.GetInstalledApplication(appId);
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error(e);
                return null;
            }
            return applicationInfo;
        }

        /// <summary>
        /// Returns true when the app is found and has metadata. nativeId is set only when the
        /// native-ID key is present, so a true result can leave nativeId unchanged. applicationId
        /// is written before the metadata check, so it can be set even when false is returned.
        /// </summary>
        public bool GetNativeId(string instanceId, ref String nativeId, ref String applicationId)
        {
            String storeAppId = "";
            ApplicationInfo applicationInfo;

            try
            {
                AppDB appService = new AppDB();
                storeAppId = appService.GetAppId(instanceId);
                // An instance ID with no stored mapping is used directly as the app ID. If AppDB
                // throws, storeAppId keeps its initial value and the lookup below still runs with
                // it.
                if (String.IsNullOrEmpty(storeAppId))
                {
                    storeAppId = instanceId;
                }
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error(e);
            }
            applicationInfo = GetInstalledApp(storeAppId);

            try
            {
                FSLogger.Info($"stored id [{instanceId}]/[{storeAppId}]");
                if (applicationInfo == null)
                {
                    FSLogger.Error($"stored id {instanceId}/{storeAppId}'s GetInstalledApplicationByStoreId is null ");
                    return false;
                }
                applicationId = applicationInfo.ApplicationId;
                if (applicationInfo.Metadata == null)
                {
                    FSLogger.Error("Metadata is Null");
                    return false;
                }
                if (applicationInfo.Metadata.ContainsKey("http://quavilor.com/tv/metadata/nativeID"))
                {
                    nativeId = applicationInfo.Metadata["http://quavilor.com/tv/metadata/nativeID"];
                    FSLogger.Info($"nativeID:{nativeId}");
                    FSLogger.Info($"PackageId:{applicationInfo.PackageId}");
                    // An empty PackageId is only logged as an exception and does not change the
                    // result.
                    if (String.IsNullOrEmpty(applicationInfo.PackageId))
                    {
                        FSLogger.Exception(new Exception("applicationInfo.PackageId is null"));
                    }

                    FSLogger.Info($"After UpdateCache");
                }
            }
            catch (global::System.Exception e)
            {
                FSLogger.Info(e.Message ?? "");
                return false;

            }
            finally
            {
                // Disposal runs on every path after the lookup, including the early false returns
                // and the catch.
                if (applicationInfo != null)
                {
                    applicationInfo.Dispose();
                }
            }
            return true;
        }
        /// <summary>
        /// Blocks the calling thread until the metadata-filtered query ends. It returns false only
        /// if the wait throws, leaving appidlist null. Otherwise the list holds each match's
        /// ApplicationId and is empty when nothing matches.
        /// </summary>
        public bool GetAppListIncludingMeta(string meta, string value, out List<string> appidlist)
        {
            appidlist = null;

            ApplicationInfoMetadataFilter filter = new ApplicationInfoMetadataFilter();
            filter.Filter.Add(meta, value);
            FSLogger.Info("Get AppList BEGIN");
            Task<IEnumerable<ApplicationInfo>> task = ApplicationManager.GetInstalledApplicationsAsync(filter);
            try
            {
                task.Wait();
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error(e.Message ?? "");
                return false;
            }
            FSLogger.Info("Get AppList END");
            if (task.IsCompleted)
            {
                appidlist = new List<string>();
                foreach (var appInfo in task.Result)
                {
                    FSLogger.Info($"ApplicationId:[{appInfo.ApplicationId}], PackageId:[{appInfo.PackageId}]");
                    appidlist.Add(appInfo.ApplicationId);
                }
            }
            return true;
        }
        /// <summary>
        /// Runs the same query as GetAppListIncludingMeta but keeps only apps whose IconPath is
        /// non-empty. It collects their PackageId instead of their ApplicationId.
        /// </summary>
        public bool GetExecutableAppListIncludingMeta(string meta, string value, out List<string> appidlist)
        {
            FSLogger.Info("GetExecutableAppListIncludingMeta");
            appidlist = null;

            ApplicationInfoMetadataFilter filter = new ApplicationInfoMetadataFilter();
            filter.Filter.Add(meta, value);
            FSLogger.Info("Get AppList BEGIN");
            Task<IEnumerable<ApplicationInfo>> task = ApplicationManager.GetInstalledApplicationsAsync(filter);
            try
            {
                task.Wait();
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error(e.Message ?? "");
                return false;
            }
            FSLogger.Info("Get AppList END");
            if (task.IsCompleted)
            {
                appidlist = new List<string>();
                foreach (var appInfo in task.Result)
                {
                    FSLogger.Info($"ApplicationId:[{appInfo.ApplicationId}], " +
                                  $"PackageId:[{appInfo.PackageId}], " + 
                                  $"ApplicationType:[{appInfo.ApplicationType}], " + 
                                  $"IsNoDisplay:[{appInfo.IsNoDisplay}], " + 
                                  $"IconPath:[{appInfo.IconPath}]");
                    if(String.IsNullOrEmpty(appInfo.IconPath) == false)
                    {
                        FSLogger.Info($"{appInfo.ApplicationId} is executable app");
                        appidlist.Add(appInfo.PackageId);
                    }
                    else
                    {
                        FSLogger.Info($"{appInfo.ApplicationId} IconPath is empty");
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Passes ConfigManager's list straight through; the ForEach below needs it to be non-null.
        /// </summary>
        public void GetAndroidMultiviewSupportAppList(out List<string> appIdList)
        {
            appIdList = ConfigManager.GetAndroidMultiviewSupportApps();
            appIdList.ForEach(appId => FSLogger.Error("Multiview support Android app : " + appId));
        }
    }
}
