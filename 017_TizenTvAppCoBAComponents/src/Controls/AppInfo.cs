/*
 * Wraps application-manager queries in a singleton. GetInstalledApp turns any lookup exception
 * into null. GetNativeId maps an instance id to an app id through AppDB, then reads the installed
 * app's native-id metadata. GetAppListIncludingMeta blocks on the asynchronous metadata-filtered
 * query and returns the matching application ids.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Controls
{
    internal class AppInfo : Singleton<AppInfo>
    {
        private const string NATIVE_ID_METADATA_KEY = "http://quavilor.com/tv/metadata/nativeID";

        private AppInfo()
        {
            m_Init();
        }

        private void m_Init()
        {
            FSLogger.Info("m_Init");
        }

        /// <summary>
        /// Any exception from the lookup, such as an unknown or empty id, is logged and reported as
        /// null, so callers only need a null check.
        /// </summary>
        public ApplicationInfo GetInstalledApp(string appId)
        {
            ApplicationInfo appInfo = null;
            try
            {
                appInfo = ApplicationManager.GetInstalledApplication(appId);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return null;
            }
            return appInfo;
        }

        /// <summary>
        /// Returns false when the installed app cannot be found, when its metadata is null, or on
        /// any exception. applicationId is set before the metadata check, so it can be filled even
        /// when the result is false. When the metadata lacks the native-id key the result is true
        /// and nativeId keeps the caller's value. An empty PackageId is only logged.
        /// </summary>
        public bool GetNativeId(string instanceId, ref string nativeId, ref string applicationId)
        {
            string appId = "";
            try
            {
                AppDB appDB = new AppDB();
                appId = appDB.GetAppId(instanceId);
            }
            catch (Exception e)
            {
                // A failed AppDB lookup leaves appId as the empty string, and the installed-app
                // lookup below then yields null and a false result.
                FSLogger.Error(e);
            }

            try
            {
                FSLogger.Info("stored id [" + instanceId + "]/[" + appId + "]");
                ApplicationInfo applicationInfo = GetInstalledApp(appId);
                if (applicationInfo == null)
                {
                    FSLogger.Error("stored id " + instanceId + "/" + appId + "'s GetInstalledApplicationByStoreId is null ");
                    return false;
                }

                applicationId = applicationInfo.ApplicationId;
                if (applicationInfo.Metadata == null) return false;

                if (applicationInfo.Metadata.ContainsKey(NATIVE_ID_METADATA_KEY))
                {
                    nativeId = applicationInfo.Metadata[NATIVE_ID_METADATA_KEY];
                    FSLogger.Info("nativeID:" + nativeId);
                    FSLogger.Info("PackageId:" + applicationInfo.PackageId);
                    if (string.IsNullOrEmpty(applicationInfo.PackageId))
                    {
                        FSLogger.Exception(new Exception("applicationInfo.PackageId is null"));
                    }
                    FSLogger.Info("After UpdateCache");
                }
            }
            catch (Exception e)
            {
                FSLogger.Info(e.Message ?? "");
                return false;
            }
            return true;
        }

        /// <summary>
        /// appidlist stays null when the query throws. Otherwise it holds one application id per
        /// matching app, and an empty list when nothing matches. A successful Wait means the task
        /// has completed, so the list is always built on the true path.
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
                // Blocks the calling thread until the asynchronous query finishes. An exception
                // from the task surfaces here, wrapped by Wait, and is reported as false.
                task.Wait();
            }
            catch (Exception e)
            {
                FSLogger.Error(e.Message ?? "");
                return false;
            }
            FSLogger.Info("Get AppList END");

            if (task.IsCompleted)
            {
                appidlist = new List<string>();
                foreach (ApplicationInfo app in task.Result)
                {
                    FSLogger.Info("Default Launch app = " + app.ApplicationId);
                    appidlist.Add(app.ApplicationId);
                }
            }
            return true;
        }
    }
}
