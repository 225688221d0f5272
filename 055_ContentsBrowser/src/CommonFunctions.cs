/*
 * Shared helpers for a TV home-screen app. They deep-copy objects, decide from the input-source
 * list whether a configured source is present, and map Tizen locale strings to .NET culture names.
 * They also dispose UI components and rewrite the universal-guide system setting as JSON. Channel
 * tuning, KPI tag caching and debug-layout loading are covered too. Most methods are reached
 * through the static Instance, and the methods work on their own except for a few chains.
 * CheckSourceIn relies on GetSourceList, UpdateUGConfig uses ParseJson, TuneTVPlusChannel uses
 * GetTCServiceIDBYActionPlayUrl, and the USB debug loader uses GetExistedFilePath. State lives in
 * other singletons such as CBLocalStorage, ViewModel and FetchDataMgr, plus one flag set by the
 * debug loaders.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using ContentsBrowser.Common;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.SourceList;
namespace ContentsBrowser
{
    public class CommonFunctions
    {
        /// <summary>
        /// Shared instance used by the other members, for example UpdateUGConfig calls
        /// Instance.ParseJson.
        /// </summary>
        public static readonly CommonFunctions Instance = new CommonFunctions();
        // The release the layer's logs name (as the other lines write "3.23.05121").
        public const string DOT_NET_VERSION = CommonDefines.APP_VERSION;
        /// <summary>
        /// Set to true by either debug loader once a debug layout has been parsed and queued.
        /// Nothing here resets it to false.
        /// </summary>
        public bool IsUsedDebuggingFile;
        
        /// <summary>
        /// Copies by serializing to XML in memory, rewinding the stream, and deserializing a fresh
        /// object, so T must be XmlSerializer-compatible. Only public read/write fields and
        /// properties survive the round trip; private state and non-serializable members are not
        /// copied.
        /// </summary>
        public T DeepCopy<T>(T obj)
        {
            object retVal;
            using (MemoryStream ms = new MemoryStream())
            {
                XmlSerializer xs = new XmlSerializer(typeof(T));
                xs.Serialize(ms, obj);
                ms.Seek(0, SeekOrigin.Begin);
                retVal = xs.Deserialize(ms);
                ms.Close();
            }
            return (T)retVal;
        }
        /// <summary>
        /// Returns false only when the platform call throws, and then sourceList is null. A
        /// successful call returns true even if the list comes back null, so callers must still
        /// check it.
        /// </summary>
        public bool GetSourceList(out List<SourceItem> sourceList)
        {
            try
            {
                SourceList.GetSourceList(out sourceList);
                if (sourceList != null)
                {
                    FSLogger.InfoC($"[CBHome] sourceList cnt : {sourceList.Count}");
                }

                return true;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC($"[CBHome] Exception Occurred : {e.Message}");
                sourceList = null;
            }
            return false;
        }
        /// <summary>
        /// Returns false when there is no MSO config or the device is not the MBR type. It returns
        /// true when the source list cannot be read, as the log notes. Otherwise it returns true
        /// only if some item's sourceType, written as a string, equals config.source.
        /// </summary>
        public bool CheckSourceIn()
        {
            var msoConfig = DeviceInfo.Instance.MsoConfig;
            if (msoConfig == null || msoConfig == "" || !DeviceInfo.Instance.IsMbrDeviceType)
            {
                return false;
            }

            List<SourceItem> sourceList = null;
            if (!GetSourceList(out sourceList))
            {
                FSLogger.InfoC($"[CBHome] SourceList.GetSourceList API does not work. OnNow Row is first shown.");
                // A failed source-list read counts as "source present" rather than absent.
                return true;
            }

            // An empty or null list reached here means the call succeeded but reported nothing,
            // which is treated as no match.
            if (sourceList == null || sourceList.Count <= 0)
            {
                return false;
            }

            string source = "";
            source = msoConfig["config"]["source"].ToString();

            FSLogger.InfoC($"[CBHome] msoConfig = {msoConfig} source = {source}");
            for (int i = 0; i < sourceList.Count; i++)
            {
                FSLogger.InfoC($"[CBHome] sourceList [{i}] = {sourceList[i].sourceType}, {sourceList[i].editName}, {sourceList[i].detectedName}");
                // Compares sourceType.ToString() with the configured text, so both must match
                // exactly, case included.
                if(sourceList[i].sourceType.ToString() == source)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Cuts any encoding suffix after the first dot and remaps a fixed set of names. It then
        /// turns every underscore into a hyphen. For example, "az_AZ.UTF-8" becomes "az_AZ", then
        /// "az". "en_US" matches no case and becomes "en-US". "ckb_I" becomes "ckb_IQ", then
        /// "ckb-IQ". A null locale throws on Contains.
        /// </summary>
        public string TizenToDotnetLocale(string locale)
        {
            FSLogger.InfoC("[CBHome]");
            if (locale.Contains("."))
            {
                locale = locale.Substring(0, locale.IndexOf('.')); // az_AZ.UTF-8 -> az_AZ
            }

            switch (locale)
            {
                case "az_AZ":
                    locale = "az";
                    break;

                case "bs_BA":       // Bosnian in Bosnia
                    locale = "bs";  //Change Cyril culture to Bosnain
                    break;

                case "ha_NG":
                    locale = "ha"; // Latin Nigeria
                    break;

                case "ks_IN":
                    locale = "ks"; // Kashmiri
                    break;

                case "ku_TR":
                    locale = "ku"; // Kurdish
                    break;

                case "pa_PK":
                case "pa_IN":
                    locale = "pa"; // Punjabi
                    break;

                case "sr_RS":
                    locale = "sr"; //Serbian culture set to Cyrillic (Serbia); Latin(Serbia, Montenegro(Former))
                    break;
                // "uz_UZ@cyrillic" has no dot, so it reaches the switch whole and is mapped here
                // directly.
                case "uz_UZ":           // Uzbek
                case "uz_UZ@cyrillic":  // Uzbek
                    locale = "uz-Cyrl-UZ";  //Cyrillic, Uzbekistan
                    break;

                // These truncated three-letter codes get their region completed before the
                // underscore-to-hyphen step.
                case "ckb_I":
                    locale = "ckb_IQ";
                    break;

                case "kok_I":
                    locale = "kok_IN";
                    break;

                case "mai_I":
                    locale = "mai_IN";
                    break;

                case "mni_I":
                    locale = "mni_IN";
                    break;

                case "sat_I":
                    locale = "sat_IN";
                    break;
            }

            return locale.Replace('_', '-');
        }
        /// <summary>
        /// Thin wrapper over JsonMapper, so callers work with SafeJsonElement and do not touch the
        /// mapper directly.
        /// </summary>
        public SafeJsonElement ParseJson(string jsonStr)
        {
            return JsonMapper.ToObject(jsonStr);
        }
        /// <summary>
        /// Reads the default agreement state from the Disclaimer singleton, logs it and returns it
        /// unchanged.
        /// </summary>
        public bool CheckDisclaimer()
        {
            var isDisclaimerAgree = Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault();
            FSLogger.InfoC($"[CBHome] bAgreed = {(isDisclaimerAgree ? "TRUE" : "FALSE")}");

            return isDisclaimerAgree;
        }
        /// <summary>
        /// Clears every cached entry in local storage. A failure is only logged, so callers cannot
        /// tell whether the clear succeeded.
        /// </summary>
        public void RemoveCBCacheDataAll()
        {
            try
            {
                FSLogger.ErrorC($"[CBHome] Device is reset. try remove all cache data");
                CBLocalStorage.Instance.ClearCache();
            }
            catch(Exception ex)
            {
                FSLogger.ErrorC($"[CBHome] {ex.Message}");
            }

        }

        public void RemoveCacheChannelListData()
        {
            try
            {
                FSLogger.ErrorC($"[CBHome] Try Remove Channel List.");
                // Overwrites the channel-list cache key with an empty string rather than removing
                // the key.
                CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_CHANNEL_LIST, "", true);
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC($"[CBHome] {ex.Message}");
            }
        }
        
        /// <summary>
        /// Joins only the non-null, non-empty items, with the separator placed between kept items
        /// only. ["a", "", "b"] with "," gives "a,b", and [null, "x"] gives "x". An empty list
        /// gives "", and a null list throws.
        /// </summary>
        public static string CombineString(List<string> list, string separator)
        {
            string result = "";
            for(int i = 0; i < list.Count; i++)
            {
                if (!string.IsNullOrEmpty(result))
                {
                    if ( (list[i] != null) && (!string.IsNullOrEmpty(list[i])) )
                    {
                        result = result + separator + list[i];
                    }
                }
                else
                {
                    if ( (list[i] != null) && (!string.IsNullOrEmpty(list[i])) )
                    {
                        result = result + list[i];
                    }
                }
            }

            return result;
        }
         
        /// <summary>
        /// Detaches a View from its parent first, so the parent no longer holds it. It then calls a
        /// public method named Dispose through reflection, which lets objects without a shared
        /// disposal interface be cleaned up. Null is ignored.
        /// </summary>
        public static void ComponentDispose(System.Object obj)
        {
            FSLogger.InfoC($"[CBHome] [3.23.05121]");

            if (obj != null)
            {
                // Remove from Parent
                var view = obj as View;
                if(null != view && null != view.GetParent())
                {
                    view.GetParent().Remove(view);
                }

                // Dispose if it has Dispose method
                MethodInfo mInfo = obj.GetType().GetMethod("Dispose");
                if(null != mInfo)
                {
                    mInfo.Invoke(obj, null);
                }
            }
        }
        /// <summary>
        /// Merges one key into the universal-guide JSON stored in system settings, then reads the
        /// setting back only to log it. The value must be usable as a bool through dynamic, because
        /// the log line tests it that way. Any exception clears the whole setting to an empty
        /// string. The method returns true on every path, so its result carries no status.
        /// </summary>
        public bool UpdateUGConfig(string UGConfig_key, object UGConfig_value)
        {
            try
            {
                string UGConfig_string = "";

                Tizen.TV.System.Information.SystemSettings.GetValueString(Tizen.TV.System.Information.SystemSettingsKey.SYSTEM_SETTINGS_KEY_UNIVERSALGUIDE_CONFIG, out UGConfig_string);
                FSLogger.InfoC($"[CBHome] SYSTEM_SETTINGS_KEY_UNIVERSALGUIDE_CONFIG : {UGConfig_string}");
                SafeJsonElement UGConfigJson = Instance.ParseJson(UGConfig_string);

                FSLogger.InfoC($"[CBHome] UGConfig_key: {UGConfig_key} / UGConfig_value: {((dynamic)UGConfig_value ? "TRUE" : "FALSE")} ");
                if (UGConfigJson != null)
                {
                    FSLogger.InfoC($"[CBHome] SYSTEM_SETTINGS_KEY_UNIVERSALGUIDE_CONFIG : {(UGConfigJson != null ? UGConfigJson.ToString() : null)}");
                    

                    // if SupportUGCountry has the same value, there is nothing to do 
                    if(UGConfig_key == "SupportUGCountry" && UGConfigJson["SupportUGCountry"] != null)
                    {
                        bool ugCountryOrg = (bool)UGConfigJson["SupportUGCountry"];
                        if(ugCountryOrg == (bool)(dynamic)UGConfig_value)
                        {
                            FSLogger.InfoC($"[CBHome] SYSTEM_SETTINGS_KEY_UNIVERSALGUIDE_CONFIG(SupportUGCountry) is same({((bool)(dynamic)UGConfig_value ? "TRUE" : "FALSE")}), return!");
                            return true;
                        }
                    }
                    
                    // Adds the key to the parsed object from the existing setting, so other keys
                    // in the setting are written back with it.
                    UGConfigJson.Add(UGConfig_key, (dynamic)UGConfig_value);


                    FSLogger.InfoC($"[CBHome] SYSTEM_SETTINGS_KEY_UNIVERSALGUIDE_CONFIG(set) : {(UGConfigJson != null ? UGConfigJson.ToString() : null)}");
                    int result = Tizen.TV.System.Information.SystemSettings.SetValueString(Tizen.TV.System.Information.SystemSettingsKey.SYSTEM_SETTINGS_KEY_UNIVERSALGUIDE_CONFIG, UGConfigJson.ToString());
                    FSLogger.InfoC($"[CBHome] SetValueString result {result}");
                   
                    string UGConfig_string_check = "";
                    Tizen.TV.System.Information.SystemSettings.GetValueString(Tizen.TV.System.Information.SystemSettingsKey.SYSTEM_SETTINGS_KEY_UNIVERSALGUIDE_CONFIG, out UGConfig_string_check);
                    FSLogger.InfoC($"[CBHome] SYSTEM_SETTINGS_KEY_UNIVERSALGUIDE_CONFIG(new) : {UGConfig_string_check}");
                }
                else
                {
                    FSLogger.InfoC($"[CBHome] UGConfigJson is null");

                    // With no parsable setting, a new JSON object holding only this key replaces
                    // whatever was stored.
                    Dictionary<string, object> UGConfigDic = new Dictionary<string, object>();

                    UGConfigDic[UGConfig_key] = UGConfig_value;
                    string str = UGConfigDic.ToJsonString();

                    FSLogger.InfoC($"[CBHome] SYSTEM_SETTINGS_KEY_UNIVERSALGUIDE_CONFIG(set) : {str}");
                    int result = Tizen.TV.System.Information.SystemSettings.SetValueString(Tizen.TV.System.Information.SystemSettingsKey.SYSTEM_SETTINGS_KEY_UNIVERSALGUIDE_CONFIG, str);
                    FSLogger.InfoC($"[CBHome] SetValueString result {result}");
                   
                    string UGConfig_string_check = "";
                    Tizen.TV.System.Information.SystemSettings.GetValueString(Tizen.TV.System.Information.SystemSettingsKey.SYSTEM_SETTINGS_KEY_UNIVERSALGUIDE_CONFIG, out UGConfig_string_check);
                    FSLogger.InfoC($"[CBHome] SYSTEM_SETTINGS_KEY_UNIVERSALGUIDE_CONFIG(new) : {UGConfig_string_check}");
                }
            }
            catch (Exception ex)
            {
                // Clearing the setting here means a malformed stored value is dropped rather than
                // left to fail again on the next parse.
                FSLogger.ErrorC($"[CBHome] Parse Error!! {ex.Message}");

                Tizen.TV.System.Information.SystemSettings.SetValueString(Tizen.TV.System.Information.SystemSettingsKey.SYSTEM_SETTINGS_KEY_UNIVERSALGUIDE_CONFIG, "");
            }
            return true;
        }

        /// <summary>
        /// Tags the caller in vconf before tuning. The tune request then receives only the service
        /// id, and every other argument is empty.
        /// </summary>
        public bool TuneTVPlusChannel(SafeJsonElement actionPlayUrl)
        {
            string realSvcId = GetTCServiceIDBYActionPlayUrl(actionPlayUrl);

            FSLogger.InfoC($"[CBHome] {realSvcId}");
            Tizen.TV.System.Vconf.SetString(CommonDefines.VCONF_MEMORY_APPLICATIONS_SET_SERVICE_CALLER, "ug_home_content_click");
            return TuneWrapper.Instance.SetTVPlusTune(realSvcId, "", "", "", "", "");
        }

        /// <summary>
        /// Prefers action_play_url.tvplus_deeplink_server_info.TCServiceId. If that path is
        /// missing, it falls back to the whole action_play_url value as a string, which can be null
        /// when that key is absent too.
        /// </summary>
        public string GetTCServiceIDBYActionPlayUrl(SafeJsonElement actionPlayUrl)
        {
            string realSvcId = null;
            if (actionPlayUrl["action_play_url"]?["tvplus_deeplink_server_info"]?["TCServiceId"]?.ToString() != null)
            {
                realSvcId = actionPlayUrl["action_play_url"]?["tvplus_deeplink_server_info"]?["TCServiceId"]?.ToString();
            }
            else
            {
                realSvcId = actionPlayUrl["action_play_url"]?.ToString();
            }
            return realSvcId;
        }
        /// <summary>
        /// Loads cached sponsored and dedicated row tags and positions into ViewModel. The
        /// dedicated dictionaries are replaced only when their cached string is non-empty, so
        /// otherwise the earlier values stay. If a step throws, the values assigned before it
        /// remain in place.
        /// </summary>
        public void UpdateGroupTagForKPI()
        {
            try
            {
                ViewModel.SponsoredRowGroupTag = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_AD_GROUP_TAG);
                FSLogger.InfoC($"ViewModel.SponsoredRowGroupTag = {ViewModel.SponsoredRowGroupTag}");

                ViewModel.SponsoredRowPosition = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_AD_ROW_POS);
                FSLogger.InfoC($"ViewModel.SponsoredRowPosition = {ViewModel.SponsoredRowPosition}");

                string dedicatedRowGroupTagDicString = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_DEDICATED_GROUP_TAG_DIC);
                if (!string.IsNullOrEmpty(dedicatedRowGroupTagDicString))
                {
                    ViewModel.DedicatedRowGroupTag = JsonMapper.ToObject<Dictionary<string, string>>(dedicatedRowGroupTagDicString);
                }

                string dedicatedRowPosDicString = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_DEDICATED_ROW_POS_DIC);
                if (!string.IsNullOrEmpty(dedicatedRowPosDicString))
                {
                    ViewModel.DedicatedRowPosition = JsonMapper.ToObject<Dictionary<string, string>>(dedicatedRowPosDicString);
                }
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC($"{ex.Message}");
            }
        }
        /// <summary>
        /// Runs only on non-release firmware when the debug layout file exists. It initializes the
        /// debug manager, reads the cached home data and parses it into a dictionary. It then
        /// queues the data to FetchDataMgr as HOME data, with ParseHomeData as the handler and a
        /// UTC receive time.
        /// </summary>
        public void UpdateCacheDataForDebugging()
        {
            // It cannot be used in FIRMWARE_TYPE.RELEASE
            if (Utility.Instance.FirmwareType != Utility.FARMWARE_TYPE.RELEASE && File.Exists(CommonDefines.HOME_LAYOUT_DEBUGGING_FILE_PATH))
            {
                // Init receives an empty path here, unlike the USB variant, which passes the file
                // it found.
                LayoutDebuggingManager.Instance.Init("");
                string cacheData = LayoutDebuggingManager.Instance.GetItem(CommonDefines.CACHE_HOME_DATA);
                if(!string.IsNullOrEmpty(cacheData))
                {
                    var jsonObject = JsonMapper.ToObject<IDictionary<string, object>>(cacheData);
                    if (jsonObject != null)
                    {
                        FSLogger.InfoC($"[CBHome] HOME_LAYOUT_DEBUGGING_FILE_PATH  parsing");
                        IsUsedDebuggingFile = true;

                        FetchDataMgr.Instance.Add(FetchDataMgr.RECIEVE_TYPE.HOME, jsonObject.ToSafeJsonElement(), DateTime.UtcNow, ViewModel.Instance.ParseHomeData, false);
                    }
                }
                else
                {
                    FSLogger.ErrorC($"[CBHome] HOME_LAYOUT_DEBUGGING_FILE_PATH  Cache Data is NULL Please Check home_layout_debugging file");
                }
            }
        }

        /// <summary>
        /// USB variant of the debug loader. It uses the first debug file found on USB. Before
        /// queuing the data, it also stores a next-polling time one hour before now.
        /// </summary>
        public void UpdateCacheDataForDebuggingUsedUSBFile()
        {
            // It cannot be used in FIRMWARE_TYPE.RELEASE
            if (Utility.Instance.FirmwareType != Utility.FARMWARE_TYPE.RELEASE)
            {
                string usdFilePath = GetExistedFilePath();
                if(string.IsNullOrEmpty(usdFilePath))
                {
                    // Returns without logging when neither USB path exists.
                    return;
                }

                LayoutDebuggingManager.Instance.Init(usdFilePath);
                string cacheData = LayoutDebuggingManager.Instance.GetItem(CommonDefines.CACHE_HOME_DATA);
                if (!string.IsNullOrEmpty(cacheData))
                {
                    var jsonObject = JsonMapper.ToObject<IDictionary<string, object>>(cacheData);
                    if (jsonObject != null)
                    {
                        FSLogger.InfoC($"[CBHome] HOME_LAYOUT_DEBUGGING_FILE_PATH  parsing");
                        // DateTime.Now minus 3600 seconds places the stored polling time an hour
                        // in the past.
                        DateTime nextPollingTime = DateTime.Now.AddSeconds(-3600);

                        FSLogger.InfoC($"[CBHome] Cache next polling time = {nextPollingTime.ToString()}");
                        // Written with InvariantCulture so the stored text does not depend on the
                        // device's current culture.
                        CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_NEXT_POLLING, nextPollingTime.ToString(CultureInfo.InvariantCulture), true);

                        IsUsedDebuggingFile = true;
                        FetchDataMgr.Instance.Add(FetchDataMgr.RECIEVE_TYPE.HOME, jsonObject.ToSafeJsonElement(), DateTime.UtcNow, ViewModel.Instance.ParseHomeData, false);
                    }
                }
                else
                {
                    FSLogger.ErrorC($"[CBHome] HOME_LAYOUT_DEBUGGING_FILE_PATH_USB  Cache Data is NULL Please Check home_layout_debugging file");
                }
            }
        }

        /// <summary>
        /// Checks the first USB path before the second, so if both exist the first one wins. It
        /// returns "" when neither exists, which the caller treats as nothing to load.
        /// </summary>
        private string GetExistedFilePath()
        {
            if(File.Exists(CommonDefines.HOME_LAYOUT_DEBUGGING_FILE_PATH_USB))
            {
                return CommonDefines.HOME_LAYOUT_DEBUGGING_FILE_PATH_USB;
            }
            else if (File.Exists(CommonDefines.HOME_LAYOUT_DEBUGGING_FILE_PATH_USB2))
            {
                return CommonDefines.HOME_LAYOUT_DEBUGGING_FILE_PATH_USB2;
            }
            
            return "";
        }
    }
}
