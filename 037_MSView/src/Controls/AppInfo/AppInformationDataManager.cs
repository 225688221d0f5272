/*
 * Looks up the AppInformation for an app id and keeps a cache of installed apps. Any of an app's
 * ids can be used for the lookup. The primary key is tried first, then a remembered mapping from
 * an alternative id, then a scan that matches the native, store or web app id and remembers the
 * match. When nothing matches, a new AppInformation is built, and it is cached only if the app is
 * installed.
 */
using Tizen.TV.Service.CoBA.Common;
using MSView.Models.AppInfo;
using System.Collections.Generic;

namespace MSView.Controls.AppInfo
{
    /// <summary>
    /// Class to manage the data for all Apps and AppInformation.
    /// It creates AppInformation for unregistered Apps and provides it to the user.
    /// </summary>
    internal class AppInformationDataManager : Singleton<AppInformationDataManager>
    {
        /// <summary>
        /// Cache keyed by AppInformation.Key, holding only apps that were installed when they were
        /// created.
        /// </summary>
        private Dictionary<string, AppInformation> mvAppDB;
        /// <summary>
        /// Maps an alternative id (native, store or web app id) to the primary key in mvAppDB,
        /// filled lazily by the scan in GetAppInformation.
        /// </summary>
        private Dictionary<string, string> AppIdKeyDic;

        public AppInformationDataManager()
        {
            mvAppDB = new Dictionary<string, AppInformation>();
            AppIdKeyDic = new Dictionary<string, string>();
        }

        public AppInformation GetAppInformation(string appId)
        {
            if (mvAppDB.ContainsKey(appId))
            {
                FSLogger.Error("GetAppInformation [" + appId + "] is Key");
                return mvAppDB[appId];
            }
            else if (AppIdKeyDic.ContainsKey(appId) && mvAppDB.ContainsKey(AppIdKeyDic[appId]))
            {
                FSLogger.Error("GetAppInformation [" + appId + "] is Alternative ID. Key is [" + AppIdKeyDic[appId] + "]");
                return mvAppDB[AppIdKeyDic[appId]];
            }
            else
            {
                foreach(var keyVal in mvAppDB)
                {
                    if (keyVal.Value == null) continue;

                    // The first entry whose native, store or web app id equals the request wins,
                    // and its key is remembered so the next lookup skips this scan.
                    if (keyVal.Value.NativeId == appId || keyVal.Value.StoreId == appId || keyVal.Value.WebAppId == appId)
                    {
                        FSLogger.Error("GetAppInformation [" + appId + "] is Alternative ID. Added Original Key [" + keyVal.Value.Key + "] in AppIdKeyDic");
                        AppIdKeyDic.Add(appId, keyVal.Value.Key);
                        return mvAppDB[keyVal.Value.Key];
                    }
                }
            }

            // An uninstalled app is never cached, so each request for it builds a fresh
            // AppInformation.
            AppInformation info = new AppInformation(appId);
            FSLogger.Error("GetAppInformation [" + appId + "] is not in DB. Create AppInformation.");
            if(info.IsInstalled())
            {
                mvAppDB[info.Key] = info;
                return mvAppDB[info.Key];
            }
            return info;
        }

        public AppMetadata GetAppMetaData(string appId)
        {
            return GetAppInformation(appId).AppMeta;
        }

        public bool IsAndroidApp(string appId)
        {
            return GetAppInformation(appId).AppType == AppType.Android;
        }
    }
}
