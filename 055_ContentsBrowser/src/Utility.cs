/*
 * Collects helper routines for the browser: fixed and package-derived version strings, firmware
 * and device capability checks, downloadable-app lookups, debug-info recording, and a TV Plus
 * channel map. The channel map is built from the TV service's broadcast list, or reloaded from
 * local storage, and is kept in two static ID lists plus a per-instance dictionary; lookup methods
 * only return results after CollectTVPlusChannel has filled them. Most instance state is cached on
 * first use through the shared Instance. Time-window checks compare against a timestamp that
 * InitCurrentTime must capture first.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using System.Globalization;
using ContentsBrowser.Common;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.Seal;
using Tizen.TV.Service.Flux;
using Tizen.TV.Service.Sso;
using Tizen.TV.Service.Settings;
using Tizen.TV.Device.Terms;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Service.SAFSdk;
using System.Web;
using System.Runtime.CompilerServices;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.API.Interface;

namespace ContentsBrowser
{
    /// <summary>
    /// Most callers go through the static Instance; the static collections below are shared by
    /// every instance.
    /// </summary>
    public class Utility
    {
        /// <summary>
        /// Both version fields stay null until their property getters fill them on first read.
        /// </summary>
        private string cbVersion = null;
        private string cbDetailVersion = null;
        public static readonly Utility Instance = new Utility();
        /// <summary>
        /// Key/value pairs gathered through SetDebugInfo and persisted by WriteDebugInfo.
        /// </summary>
        public static Dictionary<string, string> debugInfo = new Dictionary<string, string>();
        public static string appIDForCheckInstall = "";
        public static bool isAppIDChanged = true;

        public static List<string> serviceIDList = new List<string>();
        public static List<string> providerIDList = new List<string>();
        /// <summary>
        /// Maps "serviceId_providerId" to "srvId_channelMajor", as built in CollectTVPlusChannel.
        /// </summary>
        public Dictionary<string, string> tvPlusChannelDic = new Dictionary<string, string>();
        /// <summary>
        /// One-entry cache of the last app whose run title was found; GetAppTitle fills it and
        /// GetAppTitleForKPILog reads it.
        /// </summary>
        private string storedAppTitle = null;
        private string storedAppID = null;
        /// <summary>
        /// Whole seconds since the Unix epoch in UTC, set by InitCurrentTime; it stays 0 until that
        /// call.
        /// </summary>
        private int currentTime;
        public List<ServiceData> vcServiceList;
        public string LayoutID { get; set; }
        public static Dictionary<string, bool> dictCPList = new Dictionary<string, bool>();
        public void InitCurrentTime()
        {
            // The cast to int drops the fractional seconds.
            currentTime = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            FSLogger.Info($"current time === {currentTime}");
        }

        /// <summary>
        /// Returns the bChecked flag of the first CPListItemModel in the continue-watching list
        /// whose app_id matches. Returns false when the app is not installed, the list is null or
        /// empty, or nothing matches; entries of other types are skipped.
        /// </summary>
        public bool CheckCWValidByAppId(string appId)
        {
            FSLogger.Info($"CheckCWValidByAppId = {appId}");
            if (IsAppInstalled(appId))
            {
                if (ContinueWatchingMgr.Instance.CPDataList != null && ContinueWatchingMgr.Instance.CPDataList.Count > 0)
                {
                    foreach (var data in ContinueWatchingMgr.Instance.CPDataList)
                    {
                        CPListItemModel cpModel = data as CPListItemModel;
                        if (cpModel != null)
                        {
                            if (cpModel.app_id == appId)
                            {
                                return cpModel.bChecked;
                            }
                        }
                    }
                }
                else
                {
                    FSLogger.Info("not installed");
                }
            }
            else
            {
                return false;
            }
            return false;
        }
        public static bool FULL_DEBUG_LOG = false;
        public string CBVersion
        {
            get
            {
                // The version is a fixed string, assigned on first read.
                if (cbVersion == null)
                {
                    cbVersion = "3.23.05121";
                }
                return cbVersion;
            }
        }
        public string CBDetailVersion
        {
            get
            {
                // Reads the package version of the detail app once; later reads reuse the stored
                // value, including an empty string if the first lookup found nothing.
                if (cbDetailVersion == null)
                {
                    cbDetailVersion = GetAPPVersion("com.quavilor.tv.ContentsBrowserDetail");
                }
                return cbDetailVersion;
            }
        }

        public enum FARMWARE_TYPE
        {
            NONE = -1,
            DEBUG = 0,
            PERF,
            RELEASE,
            // The firmware on which the server requests log their responses (ServerAPI): the debug one.
            WELROLOR = DEBUG,
        }
        public FARMWARE_TYPE FirmwareType
        {
            get
            {
                // GetFarmwareType caches any result other than NONE, so when no marker file
                // exists, every read checks the file system again.
                if (farmwareType != FARMWARE_TYPE.NONE)
                    return farmwareType;
                return GetFarmwareType();
            }
        }
        private FARMWARE_TYPE farmwareType = FARMWARE_TYPE.NONE;
        /// <summary>
        /// True only when the key is present and its value is not null.
        /// </summary>
        public static bool IsKeyExistAndNotNull(SafeJsonElement data, string str)
        {
            if (data.ContainsKey(str) && data[str] != null)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Resolves the app's package through PackageManager and returns its Version. If the
        /// package lookup throws, a fixed fallback string is returned; a null package gives null.
        /// </summary>
        public static string GetAPPVersion(string appID = "com.quavilor.tv.ContentsBrowser")
        {
            FSLogger.Info($"Start, appID = {appID}");
            string appVersion = "";
            Tizen.Applications.ApplicationInfo appInfo = new Tizen.Applications.ApplicationInfo(appID);
            if (appInfo != null)
            {
                try
                {
                    appVersion = Tizen.Applications.PackageManager.GetPackage(appInfo.PackageId)?.Version;
                }
                catch(Exception e)
                {
                    appVersion = "0000-00000";
                    FSLogger.Error("Exception = " + e.Message);
                }
                appInfo.Dispose();
            }
            FSLogger.Info($"End, appVersion = {appVersion}");
            return appVersion;
        }

        /// <summary>
        /// Negative lengths and null strings are returned unchanged. Otherwise the result is cut to
        /// at most length characters: "abcdef" with 3 gives "abc", and with 10 gives "abcdef".
        /// </summary>
        public static string TruncateString(string str, int length)
        {
            if (length < 0)
            {
                return str;
            }
            else if (str == null)
            {
                return str;
            }
            else
            {
                int min = Math.Min(str.Length, length);
                return str.Substring(0, min);
            }
        }

        public void CheckFreesiaVersion()
        {
            // Asks SealWrapper to fetch the version again only when the earlier attempt recorded a
            // failure.
            if (SealWrapper.getFreesiaverSuccess == false)
            {
                FSLogger.Info("failed to get freesiaversion. try get again.");
                SealWrapper.Instance.SetFreesiaVersion();
            }
        }

        public void WriteDebugInfo()
        {
            try
            {
                Dictionary<string, object> newDebugJson = new Dictionary<string, object>();
                // The loop and the storage call both work on a snapshot, so later SetDebugInfo
                // calls do not change what is written here.
                Dictionary<string, string> copyDebuginfo = new Dictionary<string, string>(debugInfo);
                foreach (KeyValuePair<string, string> kvp in copyDebuginfo)
                {
                    FSLogger.Info($"key = {kvp.Key} value = {kvp.Value}");
                    newDebugJson[kvp.Key] = kvp.Value;
                }
                FSLogger.Info($"{newDebugJson.ToJsonString()}");
                DebugStorageManager.Instance.SetDebugInfo(copyDebuginfo);
            }
            catch (Exception e)
            {
                FSLogger.Error($"{e.Message}");
            }
        }
        /// <summary>
        /// Inserts or overwrites the value for key. Exceptions such as a null key are logged and
        /// swallowed.
        /// </summary>
        public void SetDebugInfo(string key, string value)
        {
            FSLogger.Info("");
            try
            {
                if (debugInfo.ContainsKey(key))
                {
                    debugInfo[key] = value;
                }
                else
                {
                    debugInfo.Add(key, value);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error($"SetDebugInfo error : {e.Message}");
            }
        }

        public string MakeHashCodeForVerifyConfigAPI(string channelList)
        {
            // MBR devices get an empty hash.
            if(DeviceInfo.Instance.IsMbrDeviceType)
            {
                return "";
            }

            string sourceString = "";
            sourceString += DeviceInfo.Instance.LineupID;
            sourceString += DeviceInfo.Instance.HeadendID;
            sourceString += DeviceInfo.Instance.DeviceType;
            // The hash input is lineup ID, headend ID, device type and channel list joined with no
            // separators. The result is the hex form of the string's GetHashCode.
            sourceString += channelList.ToString();

            FSLogger.Info($"sourceString = {sourceString}");
            string hashCode = String.Format("{0:X}", sourceString.GetHashCode());
            FSLogger.Info($"hashCode = {hashCode}");
            return hashCode;
        }

        /// <summary>
        /// Logs nothing unless FULL_DEBUG_LOG or forcePrint is set. Long text is logged in pieces
        /// of at most 140 characters, split at newlines where possible.
        /// </summary>
        public static void PrintWholeReponse(string str, bool forcePrint = false)
        {
            if (Utility.FULL_DEBUG_LOG || forcePrint)
            {
                if (string.IsNullOrEmpty(str))
                {
                    FSLogger.Error("str is empty!!!");
                    return;
                }
                FSLogger.Error("=====================================start=====================================");
                var randomGroupSize = 140;
                var mustParseCount = str.Length;
                int currentIndex = 0;
                string subStr = "";
                while (currentIndex < mustParseCount)
                {
                    // The final piece is whatever remains once fewer than 140 characters, or
                    // exactly 140, are left.
                    if ((currentIndex + randomGroupSize) >= mustParseCount)
                    {
                        subStr = str.Substring(currentIndex);
                        currentIndex = mustParseCount;
                    }
                    else
                    {
                        // Searches backwards through the 140-character window starting at
                        // currentIndex for the last newline.
                        var printIndex = str.LastIndexOf("\n", currentIndex + randomGroupSize - 1, randomGroupSize);
                        if (printIndex == -1)
                        {
                            // With no newline in the window, exactly 140 characters are printed.
                            // For example, a 300-character string without newlines prints 0–139,
                            // 140–279, and then the last 20 characters.
                            subStr = str.Substring(currentIndex, randomGroupSize);
                            currentIndex = currentIndex + randomGroupSize;
                        }
                        else
                        {
                            // The piece ends just before the newline, and the newline itself is
                            // skipped. A newline at currentIndex gives an empty piece.
                            var length = printIndex - currentIndex;
                            subStr = str.Substring(currentIndex, length);
                            currentIndex = printIndex + 1;
                        }
                    }
                    FSLogger.Error($"{subStr}");
                }
                FSLogger.Error("=====================================end=====================================");
                return;
            }
            
        }

        /// <summary>
        /// Null or empty IDs, and any exception from the app database, give false. Otherwise the
        /// result is true exactly when the database returns an app record.
        /// </summary>
        public static bool IsAppInstalled(string appId)
        {
            try
            {
                if (appId == null || appId == "")
                {
                    return false;
                }

                Tizen.TV.DownloadableApplications.AppDB appDb = new Tizen.TV.DownloadableApplications.AppDB();
                Tizen.TV.DownloadableApplications.DownloadableApp dapp = appDb.GetDownloadableApp(appId);

                FSLogger.Info($"app exist = {(dapp != null ? "TRUE" : "FALSE")}");

                return (dapp != null ? true : false);
            }
            catch (Exception e)
            {
                FSLogger.Error($"Appid: {appId}, error: {e.Message}");
                return false;
            }
        }
        /// <summary>
        /// Reuses the cached title when the ID matches the last successful GetAppTitle lookup.
        /// Before any such lookup, a null appId matches the unset cached ID and returns null.
        /// </summary>
        public static string GetAppTitleForKPILog(string appId)
        {
            if (appId == Instance.storedAppID)
            {
                return Instance.storedAppTitle;
            }
            else
            {
                return GetAppTitle(appId);
            }
        }

        /// <summary>
        /// Returns the app's Runtitle, or "" when the app is unknown, the title is empty, or the
        /// lookup throws. Only a non-empty title updates the cache.
        /// </summary>
        public static string GetAppTitle(string appId)
        {
            String aAppTitle = "";

            try
            {

                Tizen.TV.DownloadableApplications.AppDB aAppDb = new Tizen.TV.DownloadableApplications.AppDB();
                Tizen.TV.DownloadableApplications.DownloadableApp aDapp = aAppDb.GetDownloadableApp(appId);
                FSLogger.Info($"{aDapp?.Runtitle}");
                if (aDapp != null && !String.IsNullOrEmpty(aDapp.Runtitle))
                {
                    aAppTitle = aDapp.Runtitle;
                    Instance.storedAppTitle = aAppTitle;
                    Instance.storedAppID = appId;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error($"{e.Message}");
            }

            return aAppTitle;
        }

        /// <summary>
        /// Turns a seconds string into a localized minutes label using integer division. For
        /// example, "125" gives 2, which replaces "{0}" in the resource text. Values under 60 give
        /// "". A non-numeric string throws from int.Parse.
        /// </summary>
        public static string TransformTime(string paramSec)
        {
            string tempMin = "";

            if (String.IsNullOrEmpty(paramSec))
            {
                return tempMin;
            }

            int tempInt = int.Parse(paramSec, CultureInfo.InvariantCulture);
            tempInt = tempInt / 60;

            if (tempInt > 0)
            {
                if (DeviceInfo.Instance.IsOSDReversed() == true)
                {
                    // A right-to-left mark goes first when the on-screen display is reversed, so
                    // the label lays out correctly.
                    tempMin = "\u200F";
                }

                // If the resource string is null, only the mark, or nothing, is kept.
                tempMin += CBTextResources.Resources.COM_TV_SID_MIX_MINS_KR_BLANK?.Replace("{0}", tempInt.ToString());
            }

            return tempMin;
        }
        /// <summary>
        /// Builds the launch payload from the app's search-format metadata by putting the content
        /// ID in place of the %%CONTENT_ID%% placeholder. For example, the format
        /// "id=%%CONTENT_ID%%" with content "abc" gives "id=abc". With no format, the payload is
        /// the content ID itself. Any exception gives "".
        /// </summary>
        public static string MakeLiveOttPayload(string input_appId, string input_contentId)
        {
            try
            {
                Tizen.TV.DownloadableApplications.AppDB aAppDb = new Tizen.TV.DownloadableApplications.AppDB();
                Tizen.TV.DownloadableApplications.DownloadableApp aDapp = aAppDb.GetDownloadableApp(input_appId);
                string app_id = aDapp?.AppId;
                string payload = "";
                string placeholder = "%%CONTENT_ID%%";

                Tizen.Applications.ApplicationInfo aAppinfo = new Tizen.Applications.ApplicationInfo(app_id);
                aAppinfo.Metadata.TryGetValue("http://quavilor.com/tv/metadata/search.format", out payload);
                if (String.IsNullOrEmpty(payload))
                {
                    payload = input_contentId;
                }
                else
                {
                    payload = payload.Replace(placeholder, input_contentId);
                }
                FSLogger.Info($"payload = {payload}");
                aAppinfo.Dispose();
                return payload;
            }
            catch (Exception e)
            {
                FSLogger.Error($"exception occurred ! {e.Message}");
                return "";
            }
        }

        public static bool IsCountryUsingListofChannels()
        {
            // Case-insensitive match of the stored country code against "US".
            return Tizen.TV.System.Vconf.GetString(CommonDefines.VCONF_DB_COMSS_COUNTRYCODE).Equals("US", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Sets actionType, and sometimes actionDataSource, from the connection type, the selected
        /// MVPD and the device type. Branches are tested in the order written. When a setting is
        /// missing, or an IP connection has an unlisted MVPD, both ref arguments keep the caller's
        /// values.
        /// </summary>
        public void PrepareActionData(ref string actionType, ref string actionDataSource)
        {
            string connectionType = Tizen.TV.System.Vconf.GetString(CommonDefines.VCONF_DB_MVPD_IS_IPCONTROL);
            string mvpdType = Tizen.TV.System.Vconf.GetString("db/mvpd_list/selected_mvpd");
            string retDeviceType = DeviceInfo.Instance.DeviceType;
    
            // A null device type passes this check; only an empty one stops here.
            if (connectionType == null || mvpdType == null || retDeviceType == string.Empty)
            {
                FSLogger.Info($"connectionType or mvpdType or retDeviceType = NULL!!");
                return;
            }

            int msoSource = DeviceInfo.Instance.SourceId;
            FSLogger.Info($"-----------------------msoSource = {msoSource}");

            // Device types P, Y and N, or a source ID of 0, count as RF and win over every later
            // branch.
            if (retDeviceType == "P" || retDeviceType == "Y" || retDeviceType == "N" || msoSource == 0)
            {
                FSLogger.Info($"RF");
                actionType = "TUNER_REQUEST";
            }
            else if (mvpdType == "livetv_rvu")
            {
                FSLogger.Info($"livetv_rvu");
                actionType = "RVU_REQUEST";
            }
            else if (connectionType == "IP")
            {
                FSLogger.Info($"IP");
                if (mvpdType == "livetv_directv")
                {
                    FSLogger.Info($"livetv_directv");
                    actionType = "HTTP_REQUEST";
                    actionDataSource = "livetv_directv";
                }
                else if (mvpdType == "livetv_dish")
                {
                    FSLogger.Info($"livetv_dish");
                    actionType = "HTTP_REQUEST";
                    actionDataSource = "livetv_dish";
                }
                else if (mvpdType == "livetv_twc")
                {
                    FSLogger.Info($"livetv_twc");
                    actionType = "HTTP_REQUEST";
                    actionDataSource = "livetv_twc";
                }
            }
            else if (connectionType == "MBR" || retDeviceType == "X")
            {
                FSLogger.Info($"MBR");
                actionDataSource = msoSource.ToString();
                actionType = "MBR_REQUEST";
            }
            else
            {
                actionType = "NO";
            }

            FSLogger.Info($"actionType = {actionType}, actionDataSource = {actionDataSource}");
            
        }

        /// <summary>
        /// Checks each ID against its own list separately. The pair is not matched against one
        /// channel, so IDs taken from two different channels still return true.
        /// </summary>
        public bool IsValidTVPlusContents(string provider_id, string service_id)
        {

            FSLogger.Info($"provider_id = {provider_id}, service_id = {service_id}");
            if (providerIDList.Contains(provider_id) && serviceIDList.Contains(service_id)) {
                FSLogger.Info($"contained !!!!!");
                return true;
            }
            FSLogger.Info($"not contained !!!!!");
            return false;
        }
        public bool IsLiteMode()
        {
            // Only the value 1 counts as lite mode.
            int platformSmartType = Tizen.TV.System.Config.system_info.GetInt(Tizen.TV.System.Config.SystemInfoKeye.SAFE_SUPPORT_CB_SUITE);
            FSLogger.Info($"platformSmartType = {platformSmartType}");


            if (platformSmartType == 1)
            {
                return true;
            }
            return false;
        }

        public static string GetAppVerForRKPI()
        {
            // Example result: "CBHome:<home>|CBDetail:<detail>|". The first call also triggers the
            // detail-version package lookup.
            return "CBHome:" + Instance.CBVersion + "|" + "CBDetail:" + Instance.CBDetailVersion + "|";
        }

        public static string GetAppVersionForKPILog()
        {
            return Instance.CBVersion + ":" + Instance.CBDetailVersion;
        }



        /// <summary>
        /// Checks the marker files in the order debug, perf, release; the first one that exists
        /// decides the type. File-system errors give NONE, and nothing is cached in that case.
        /// </summary>
        public FARMWARE_TYPE GetFarmwareType()
        {
            if (farmwareType != FARMWARE_TYPE.NONE)
                return farmwareType;
            try
            {
                if (File.Exists("/etc/debug"))
                {
                    farmwareType = FARMWARE_TYPE.DEBUG;
                }
                else if (File.Exists("/etc/perf"))
                {
                    farmwareType = FARMWARE_TYPE.PERF;
                }
                else if (File.Exists("/etc/release"))
                {
                    farmwareType = FARMWARE_TYPE.RELEASE;
                }
                else
                {
                    farmwareType = FARMWARE_TYPE.NONE;
                }
                return farmwareType;
            }
            catch (Exception e)
            {
                FSLogger.Error($"Exception Occurred : {e.Message}");
                return FARMWARE_TYPE.NONE;
            }
        }
        /// <summary>
        /// Writing empty strings to the three cache keys makes GetTVPlusChannelMapFromCache treat
        /// the cache as missing next time.
        /// </summary>
        public void ClearTVPlusChannelMap()
        {
            FSLogger.Info("Clear TVPlus Channel Map.");
            serviceIDList.Clear();
            providerIDList.Clear();
            tvPlusChannelDic.Clear();
            CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_PROVIDER_ID_LIST, "", true);
            CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_SERVICE_ID_LIST, "", true);
            CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_TVPLUS_CHANNEL_DIC, "", true);
        }

        /// <summary>
        /// Does nothing if either ID list already has entries. Next it tries the storage cache, and
        /// only when that fails does it query the TV service and save the result back to the cache.
        /// </summary>
        public void CollectTVPlusChannel()
        {
            FSLogger.Error("start");
            if (serviceIDList.Count > 0 || providerIDList.Count > 0)
            {
                FSLogger.Error("Already collected TVPlus Channel Map.");
                return;
            }
            if (GetTVPlusChannelMapFromCache())
            {
                return;
            }
            try
            {
                // The using block disposes the navigation handle even when parsing throws.
                using (IServiceNavigation serviceNavigation = TVServiceAPI.Instance().CreateServiceNavigation(Profile.PROFILE_MAIN, 0))
                {
                    TvMode tvMode = new TvMode();
                    serviceNavigation.GetTvMode(tvMode);

                    CriteriaHelper criterial = new CriteriaHelper();
                    NavigationModeHelper.GetNavigationCriteria(NavigationMode.NAVIGATION_MODE_BROADCASTING, ref criterial, 0);
                    criterial.Fetch((uint)ServiceDataTag.SERVICE_DATA_SRV_ID);
                    criterial.Fetch((uint)ServiceDataTag.SERVICE_DATA_DESCRIPTORS_RAW);
                    // Fetches each service's ID and raw descriptors, with an AND condition on the
                    // hidden flag so the query returns broadcast services for the browse list.
                    criterial.Where((uint)CriteriaHelper.COMPOSITION.AND, (uint)ServiceDataTag.SERVICE_DATA_IS_HIDDEN | (uint)CriteriaHelper.COMPARISON.EQUAL | (uint)CriteriaHelper.EXTRAS.COMPARE_WITH_RAW | 0x0000);

                    List<ServiceData> svcData = new List<ServiceData>();
                    serviceNavigation.GetServiceList(criterial, svcData, tvMode, ServiceListType.SERVICE_LIST_TYPE_BROWSE, false);

                    foreach (ServiceData serviceData in svcData)
                    {
                        string srv_id = serviceData.Get(ServiceDataTag.SERVICE_DATA_SRV_ID).ToString();
                        string raw_data = serviceData.Get(ServiceDataTag.SERVICE_DATA_DESCRIPTORS_RAW).ToString();
                        SafeJsonElement jsonObj = new SafeJsonElement();
                        // The raw descriptors are treated as JSON that may contain service_id,
                        // provider_id and srv_major.
                        jsonObj = JsonMapper.ToObject(raw_data);
                        string temp_service_id = "";
                        string temp_provider_id = "";
                        string temp_channel_num = "";
                        if (jsonObj != null && jsonObj.ContainsKey("service_id") && jsonObj["service_id"] != null)
                        {
                            // Every found ID is appended, so the lists can hold duplicates across
                            // services.
                            serviceIDList.Add(jsonObj["service_id"].ToString());
                            temp_service_id = jsonObj["service_id"].ToString();
                        }
                        if (jsonObj != null && jsonObj.ContainsKey("provider_id") && jsonObj["provider_id"] != null)
                        {
                            providerIDList.Add(jsonObj["provider_id"].ToString());
                            temp_provider_id = jsonObj["provider_id"].ToString();
                        }
                        if(jsonObj != null && jsonObj.ContainsKey("srv_major") && jsonObj["srv_major"] != null)
                        {
                            temp_channel_num = jsonObj["srv_major"].ToString();                         
                        }
                        // Only services with all three IDs become dictionary entries; a missing
                        // srv_major leaves an empty channel part. For example, service "S1",
                        // provider "P1", srv_id 12 and major "5" give the key "S1_P1" with the
                        // value "12_5".
                        if(!string.IsNullOrEmpty(srv_id) && !string.IsNullOrEmpty(temp_provider_id) && !string.IsNullOrEmpty(temp_service_id))
                        {
                            string dicKey = temp_service_id + "_" + temp_provider_id;
                            string dicData = srv_id + "_" + temp_channel_num;
                            // For a repeated key, the first service seen keeps the entry.
                            if(!tvPlusChannelDic.ContainsKey(dicKey))
                            {
                                tvPlusChannelDic.Add(dicKey, dicData);
                            }
                        }

                    }
                    // Reached only if the whole loop succeeded; an exception skips saving, so the
                    // in-memory lists can be filled while the cache stays empty.
                    SaveTVPlusChannelMapToCache();
                }
            }
            catch (Exception e)
            {
                FSLogger.Error($"{e.Message}");
            }
            FSLogger.Error("end");
        }
        
        /// <summary>
        /// Invalid arguments give "", but a key that is not present gives null, because TryGetValue
        /// sets the out value to its default.
        /// </summary>
        public string GetTCServiceIdInTVPlusDictionary(string serviceId, string providerId)
        {
            string tempValue = "";
            if (!String.IsNullOrEmpty(providerId) && !String.IsNullOrEmpty(serviceId))
            {
                string tempKey = serviceId + "_" + providerId;
                FSLogger.Info($"tcServiceId : {tempKey}");
                tvPlusChannelDic.TryGetValue(tempKey, out tempValue);
                return tempValue;
            }
            else
            {
                FSLogger.Info($"param is invalid : {providerId} , {serviceId}");
                return "";
            }
        }

        /// <summary>
        /// Writes each collection as JSON, or "" when it is empty. An empty collection here later
        /// makes cache loading fail, which clears all three.
        /// </summary>
        public void SaveTVPlusChannelMapToCache()
        {
            if(providerIDList.Count > 0)
            {
                SafeJsonElement providerList = SafeJsonElement.Parse(providerIDList);
                CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_PROVIDER_ID_LIST, providerList.ToString(), false);
            }
            else
            {
                CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_PROVIDER_ID_LIST, "", false);
            }
            if (serviceIDList.Count > 0)
            {
                // The local variable hides the static field, so the field is named through the
                // class.
                SafeJsonElement serviceIDList = SafeJsonElement.Parse(Utility.serviceIDList);
                CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_SERVICE_ID_LIST, serviceIDList.ToString(), false);
            }
            else
            {
                CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_SERVICE_ID_LIST, "", false);
            }
            if (tvPlusChannelDic.Count > 0)
            {
                SafeJsonElement cahnnelDic = SafeJsonElement.Parse(tvPlusChannelDic);
                CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_TVPLUS_CHANNEL_DIC, cahnnelDic.ToString(), false);
            }
            else
            {
                CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_TVPLUS_CHANNEL_DIC, "", false);
            }
            
        }

        /// <summary>
        /// All three cache entries must be non-empty. If any one is missing, everything is cleared
        /// and false is returned. Success replaces the list and dictionary objects instead of
        /// filling the existing ones.
        /// </summary>
        public bool GetTVPlusChannelMapFromCache()
        {
            string providerListString = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_PROVIDER_ID_LIST);
            string serviceIdListString = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_SERVICE_ID_LIST);
            string channelDicString = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_TVPLUS_CHANNEL_DIC);
            if(string.IsNullOrEmpty(providerListString) || string.IsNullOrEmpty(serviceIdListString) || string.IsNullOrEmpty(channelDicString))
            {
                ClearTVPlusChannelMap();
                return false;
            }
            FSLogger.Info($"providerListString : {providerListString} , serviceIdListString :  {serviceIdListString}");
            FSLogger.Info($"channelDicString : {channelDicString} ");
            providerIDList = JsonMapper.ToObject<List<string>>(providerListString);
            serviceIDList = JsonMapper.ToObject<List<string>>(serviceIdListString);
            tvPlusChannelDic = JsonMapper.ToObject<Dictionary<string, string>>(channelDicString);
            return true;
        }
        
        public int GetWallVersion()
        {
            int wallVersion = -1;
            try
            {
                // Stays -1 when the system-info read throws.
                wallVersion = Tizen.TV.System.Config.system_info.GetCustomInt(CommonDefines.SYSTEM_INFO_THE_WALL_VERSION);
            }
            catch (Exception e)
            {
                FSLogger.Error($"exception ={e.Message}");
            }
            FSLogger.Info($"WallVersion = {wallVersion}");
            return wallVersion;
        }
        
        public bool IsSmartMonitorSupport()
        {
            bool isSupport = false;
            try
            {
                // Stays false when the system-info read throws.
                isSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean(CommonDefines.SYSTEM_INFO_FEATURE_SUPPORT);
            }
            catch (Exception e)
            {
                FSLogger.Error($"exception ={e.Message}");
            }
            FSLogger.Info($"IsSmartMonitorSupport = {(isSupport ? "TRUE" : "FALSE")}");
            return isSupport;
        }
        
        /// <summary>
        /// Parses as ulong so values beyond int range do not throw. For example, "3000000000"
        /// becomes "2147483647", and "100" is returned as given. Negative or non-numeric input
        /// gives "".
        /// </summary>
        public string IntegerMaxValueChecker(string time)
        {
            try
            {
                if (ulong.Parse(time, CultureInfo.InvariantCulture) >= int.MaxValue)
                {
                    FSLogger.Info($"input value is bigger than max value = {int.MaxValue.ToString()}");
                    return int.MaxValue.ToString();
                }
                return time;
            }
            catch (Exception e)
            {
                FSLogger.Error($"{e.Message}");
                return "";
            }
        }

        public void LoadCommonDlls()
        {
            FSLogger.Info("");
            try
            {
                // All four loads share one try block, so one failure skips the loads after it.
                AssemblyLoadContext.Default.LoadFromAssemblyPath("/opt/usr/apps/com.quavilor.tv.ContentsBrowser/shared/res/LitJson.CB.dll");
                AssemblyLoadContext.Default.LoadFromAssemblyPath("/opt/usr/apps/com.quavilor.tv.ContentsBrowser/shared/res/Tizen.TV.Service.Flux.SAF.22Y.CB.dll");
                AssemblyLoadContext.Default.LoadFromAssemblyPath("/opt/usr/apps/com.quavilor.tv.ContentsBrowser/shared/res/Tizen.TV.Service.Seal.22Y.CB.dll");
                AssemblyLoadContext.Default.LoadFromAssemblyPath("/opt/usr/apps/com.quavilor.tv.ContentsBrowser/shared/res/Tizen.TV.Service.SAFSdk.dll");
            }
            catch (Exception e)
            {
                FSLogger.Error($"load dll exception : {e.Message}");
            }
        }
        
        public bool CheckRFSourceExist()
        {
            // Uses the same RF rule as PrepareActionData, plus an RF IP-control type. The
            // null-conditional checks make a null property count as no match.
            if ((DeviceInfo.Instance.Ipcontrol?.Equals(SourceType.CHANNEL_TYPE_RF) ?? false) || (DeviceInfo.Instance.DeviceType?.Equals("P") ?? false) || (DeviceInfo.Instance.DeviceType?.Equals("Y") ?? false) || (DeviceInfo.Instance.DeviceType?.Equals("N") ?? false) || (DeviceInfo.Instance.SourceId == 0))
            {
                return true;
            }
            return false;
        }
        private bool? sidebarMode = null;
        public bool IsSidebarMode()
        {
            // The file check runs once; its result is kept for the life of the instance.
            if (sidebarMode == null)
            {
                string SIDEBAR_MODE_PATH = DB.PATH_ROOT + "shared/res/SidebarMode";
                sidebarMode = File.Exists(SIDEBAR_MODE_PATH);
                FSLogger.Error("SidebarMode : " + (sidebarMode.Value ? "TRUE" : "FALSE"));
            }
            return sidebarMode.Value;
        }
        
        public void PerformanceCheck(string message,
        [CallerFilePath] string file = "",
        [CallerMemberName] string member = "",
        [CallerLineNumber] int line = 0)
        {
            try
            {
                // Wraps the message as "[CBHOME:message]" and sends it to both the kernel prctl
                // hook and the Tizen tracer. Failures are logged only.
                string trace = "[CBHOME:" + message + "]";
                Interop.HWClockLog.prctl(666, trace, trace.Length);
                Tizen.Tracer.TraceValue(0, trace);
            }
            catch (Exception e)
            {
                FSLogger.Error($"Catch Exception : {e.Message}");
            }
        }
        
        /// <summary>
        /// True when the stored currentTime falls within startTime..endTime, both ends inclusive.
        /// For example, 100..200 accepts 100, 150 and 200. Call InitCurrentTime first; parse errors
        /// are not caught here.
        /// </summary>
        public bool CheckValieContentsWithTime(string startTime, string endTime)
        {
            bool isCheck = false;
            int isStartTime = int.Parse(startTime, CultureInfo.InvariantCulture);
            int isEndTime = int.Parse(endTime, CultureInfo.InvariantCulture);

            if (currentTime >= isStartTime && currentTime <= isEndTime)
            {
                isCheck = true;
            }
            return isCheck;
        }
    }
}
