/*
 * Wraps a single utility plugin loaded through UtilityPlugInFactory and turns its string-named
 * CallAPI calls into typed results for the browser. The one shared instance is built at type
 * initialization: the constructor fills the module description and then calls Init to create the
 * plugin, and ReInitPlugIn repeats that creation on demand. Every public query first checks that a
 * plugin exists, catches any exception from the call or from converting its result, and falls back
 * to null, 0, false or (-1, -1). The two list queries fall back to a channel list cached in local
 * storage when the plugin returns nothing and does not report itself active, and they then set
 * IsUsedCacheMap.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System.Globalization;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.SAFSdk;
using Newtonsoft.Json.Linq;
using ContentsBrowser.Common;

namespace ContentsBrowser
{
    /// <summary>
    /// This class works as wrapper for the tune utility plugin. It communicates
    /// with the plugin through its API calls and returns the results to the caller.
    /// </summary>
    class TuneWrapper
    {
        /// <summary>
        /// Created eagerly when the type is first used, so the plugin creation in the constructor
        /// has already run before Instance returns.
        /// </summary>
        private static TuneWrapper instance = new TuneWrapper();
        /// <summary>
        /// Guards Init so that the factory is called only while this is false; ReInitPlugIn clears
        /// it to force a new creation.
        /// </summary>
        private bool bInit = false;
        /// <summary>
        /// Stays null when creation fails; each public method checks it and returns its default
        /// result without calling the plugin.
        /// </summary>
        private IUtilityPlugInBase plugin = null;
        /// <summary>
        /// Static, but filled by the instance constructor; it is the module description handed to
        /// the factory on every Init call.
        /// </summary>
        private static Newtonsoft.Json.Linq.JObject pluginModuleInfo;
        /// <summary>
        /// Set to true by either list query when it takes the cache fallback, even when the cache
        /// yields no entries; nothing in this class sets it back to false.
        /// </summary>
        public bool IsUsedCacheMap; // TV250_Support_RemoteHandling

        TuneWrapper()
        {
            FSLogger.InfoC(LogClass.CB_APP + LogClass.END);
            // The keys give the factory the application ID, library path, module name, library
            // file and fully qualified class to load.
            pluginModuleInfo = new Newtonsoft.Json.Linq.JObject();
            pluginModuleInfo.Add("appID", "com.quavilor.tv.ContentsBrowser");
            pluginModuleInfo.Add("libPath", CBResourceUtil.SAFCOMMONPLUGIN_SHARED_RES_PATH + "TuneUtilPlugin.dll");
            pluginModuleInfo.Add("moduleName", "TuneUtilPlugin");
            pluginModuleInfo.Add("libName", "TuneUtilPlugin.dll");
            pluginModuleInfo.Add("className", "Tizen.TV.Service.TuneUtilPlugin.TuneUtilPlugin");
            FSLogger.InfoC(LogClass.CB_APP + LogClass.END);
            // Init has to run after the module info is filled, because the factory receives
            // pluginModuleInfo exactly as built above.
            Init();
        }

        public static TuneWrapper Instance
        {
            get
            {
                return instance;
            }
        }

        private void Init()
        {
            try
            {
                FSLogger.InfoC(LogClass.CB_APP + "[%s1]" + LogClass.END, "3.23.05121");
                if (!bInit)
                {
                    FSLogger.InfoC(LogClass.CB_APP + LogClass.END);
                    // If the factory throws, the catch below logs it and plugin keeps its earlier
                    // value; on a null return plugin becomes null and bInit stays false, so a
                    // later ReInitPlugIn can retry.
                    plugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("TuneUtilPlugin", pluginModuleInfo);
                    if (null == plugin)
                    {
                        FSLogger.InfoC(LogClass.CB_APP + "Create TunePlugin failed." + LogClass.END);
                        bInit = false;
                    }
                    else
                    {
                        FSLogger.InfoC(LogClass.CB_APP + "Create TunePlugin success." + LogClass.END);
                        bInit = true;
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC(LogClass.CB_APP + "Exception = %s1" + LogClass.END, ex.Message);
            }
        }

        public void ReInitPlugIn()
        {
            FSLogger.ErrorC(LogClass.CB_APP + "[%s1], bInit = %s2" + LogClass.END, "3.23.05121", bInit ? "TRUE" : "FALSE");
            // Clearing the flag is what makes Init call the factory again; if the new creation
            // returns null, plugin is replaced by null and the queries start returning their
            // defaults.
            bInit = false;
            Init();
        }

        public List<string> GetChannelNumberList()
        {
            if (null != plugin)
            {
                try
                {
                    List<String> list = new List<string>();
                    // The plugin result is cast to List<string>; any other type throws
                    // InvalidCastException, which the catch turns into a null return.
                    list = (List<String>)plugin.CallAPI("GetChannelNumberList", null);
                    if (null != list && 0 < list.Count)
                    {
                        FSLogger.InfoC(LogClass.CB_APP + "GetChannelNumberList get channel is success used slive api channelcount: %d1" + LogClass.END, list.Count);
                    }
                    else // TV250_Support_RemoteHandling
                    {
                        bool bRet = false; // TV250_Support_RemoteHandling
                        // TryParse on a null or non-boolean string leaves bRet false, so a missing
                        // or unreadable answer from IsSliveActive counts as inactive and leads to
                        // the cache fallback.
                        bool.TryParse(plugin.CallAPI("IsSliveActive", null)?.ToString(), out bRet); // TV250_Support_RemoteHandling
                        if (bRet == false) // TV250_Support_RemoteHandling
                        {
                            // Cache entries are added to a new list, so a null list from the
                            // plugin still yields the cached channels.
                            list = new List<string>(); // TV250_Support_RemoteHandling
                            FSLogger.InfoC(LogClass.CB_APP + "bRet == %s1" + LogClass.END, bRet ? "TRUE" : "FALSE"); // TV250_Support_RemoteHandling
                            // The cache is a JSON document kept in local storage; only its
                            // list_of_channels array is read here, each element added in its
                            // string form, so a cached array of three entries yields a three-item
                            // list.
                            string cacheCnl = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_CHANNEL_LIST);
                            SafeJsonElement json = CommonFunctions.Instance.ParseJson(cacheCnl);
                            if (json != null && json.ContainsKey("list_of_channels"))
                            {
                                FSLogger.InfoC(LogClass.CB_APP + "cachechannellist = %s1" + LogClass.END, json != null ? json.ToString() : null);
                                SafeJsonElement tempList = json.GetValue("list_of_channels");
                                for (int i = 0; i < tempList.Count; ++i)
                                    list?.Add(tempList[i].ToString());
                            }
                            IsUsedCacheMap = true;// TV250_Support_RemoteHandling
                        }
                        else
                            FSLogger.ErrorC(LogClass.CB_APP + "list_of_channels count is 0 slive is already activated" + LogClass.END);
                    } // TV250_Support_RemoteHandling
                    // Returned unchanged when the plugin list was non-empty, or when the plugin
                    // reported itself active, in which case it may still be null or empty.
                    return list;
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC(LogClass.CB_APP + "%s1" + LogClass.END, e.Message);
                    // Covers a failed cast, a plugin error and a malformed cache alike, so callers
                    // must handle null.
                    return null;
                }
            }
            FSLogger.ErrorC(LogClass.CB_APP + "plugin is null" + LogClass.END);
            return null;
        }

        public List<string> GetSourceIdList()
        {
            if (null != plugin)
            {
                try
                {
                    List<String> list = new List<string>();
                    list = (List<String>)plugin.CallAPI("GetSourceIdList", null);
                    // Same decision as in GetChannelNumberList: a null or empty plugin result
                    // leads to the IsSliveActive check.
                    if (list?.Count > 0)
                    {
                        FSLogger.InfoC(LogClass.CB_APP + " GetSourceIDList get channel is success used slive api channelcount: %d1" + LogClass.END, list.Count);
                    }
                    else // TV250_Support_RemoteHandling
                    {
                        bool bRet = false; // TV250_Support_RemoteHandling
                        bool.TryParse(plugin.CallAPI("IsSliveActive", null)?.ToString(), out bRet); // TV250_Support_RemoteHandling
                        if (bRet == false) // TV250_Support_RemoteHandling
                        {
                            list = new List<string>(); // TV250_Support_RemoteHandling
                            string cacheCnl = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_CHANNEL_LIST);
                            SafeJsonElement json = CommonFunctions.Instance.ParseJson(cacheCnl);
                            // source_ids is read from the same cached item as list_of_channels, so
                            // both fallback lists come from one stored document.
                            if (json != null && json.ContainsKey("source_ids"))
                            {
                                FSLogger.InfoC(LogClass.CB_APP + "cachechannellist = %s1" + LogClass.END, json != null ? json.ToString() : null);
                                SafeJsonElement tempList = json.GetValue("source_ids");
                                for (int i = 0; i < tempList.Count; ++i)
                                    list?.Add(tempList[i].ToString());
                            }
                            IsUsedCacheMap = true;// TV250_Support_RemoteHandling
                        }
                        else
                            FSLogger.ErrorC(LogClass.CB_APP + "SourceIDList count is 0 slive is already activated" + LogClass.END);
                        FSLogger.InfoC(LogClass.CB_APP + "bRet == %s1" + LogClass.END, bRet ? "TRUE" : "FALSE"); // TV250_Support_RemoteHandling
                    } // TV250_Support_RemoteHandling

                    // Either the plugin list, the cache-built list (possibly empty), or the
                    // plugin's null or empty result when it reported itself active.
                    return list;
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC(LogClass.CB_APP + "%s1" + LogClass.END, e.Message);
                    return null;
                }
            }
            FSLogger.InfoC(LogClass.CB_APP + "plugin is null" + LogClass.END);
            return null;
        }

        public ulong GetServiceIDBYProgramID(string programSourceID)
        {
            if (null != plugin)
            {
                try
                {
                    object[] param = { programSourceID };
                    object result = plugin.CallAPI("GetServiceIDBYProgramSourceID", param);
                    FSLogger.InfoC(LogClass.CB_APP + "result: %s1" + LogClass.END, result != null ? result.ToString() : null);

                    // ulong.Parse throws on a null, empty, negative or non-numeric result, and the
                    // catch maps that to 0; a result of "1234" returns 1234. Callers cannot tell a
                    // failure from a real ID of 0.
                    return ulong.Parse(result != null ? result.ToString() : null, CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC(LogClass.CB_APP + "%s1" + LogClass.END, e.Message);
                    return 0;
                }
            }
            FSLogger.InfoC(LogClass.CB_APP + "plugin is null" + LogClass.END);
            return 0;
        }

        // GetMajroAndMinorBYServiceID
        public void GetMajroAndMinor(string serviceID, out int major, out int minor)
        {
            // default value is (-1, -1)
            major = -1;
            // Both are set before the plugin call, so a null plugin, a null dictionary or a failed
            // cast leaves the pair at (-1, -1).
            minor = -1;
            if (null != plugin)
            {
                try
                {
                    object[] param = { serviceID };
                    Dictionary<string, int> result = (Dictionary<string, int>)plugin.CallAPI("GetMajorAndMinorBYServiceID", param);
                    // TryGetValue writes its out argument even when the key is missing, so a
                    // dictionary without "major" sets major to 0 rather than keeping -1; a null
                    // dictionary skips both calls.
                    result?.TryGetValue("major", out major);
                    result?.TryGetValue("minor", out minor);
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC(LogClass.CB_APP + "%s1" + LogClass.END, e.Message);
                }
            }
            else
                FSLogger.InfoC(LogClass.CB_APP + "plugin is null" + LogClass.END);
        }

        public ulong GetServiceIDForTVPLUS(string serviceID, string providerId)
        {
            if (null != plugin)
            {
                try
                {
                    object[] param = { serviceID, providerId };
                    // ?.ToString() turns a null plugin result into a null string, which
                    // ulong.Parse rejects with ArgumentNullException, so the method returns 0.
                    string result = plugin.CallAPI("GetTVPLUSServiceID", param)?.ToString();
                    FSLogger.InfoC(LogClass.CB_APP + "result: %s1" + LogClass.END, result);

                    return ulong.Parse(result, CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    // Unlike the other queries, a failure here is logged at info level.
                    FSLogger.InfoC(LogClass.CB_APP + "%s1" + LogClass.END, e.Message);
                    return 0;
                }
            }
            FSLogger.InfoC(LogClass.CB_APP + "plugin is null" + LogClass.END);
            return 0;
        }

        public bool SetTVPlusTune(string tcServiceID, string providerID, string serviceID, string linkType, string programID, string title)
        {
            if (null != plugin)
            {
                try
                {
                    // The plugin receives the six values positionally in exactly this order.
                    object[] param = { tcServiceID, providerID, serviceID, linkType, programID, title };
                    string retStr = plugin.CallAPI("SetTVPlusChannel", param)?.ToString();
                    bool ret = false;
                    // TryParse accepts "true" in any letter case with surrounding whitespace; a
                    // null, empty or other string leaves ret false, so false covers both a refusal
                    // and an unreadable answer.
                    bool.TryParse(retStr, out ret);
                    FSLogger.InfoC(LogClass.CB_APP + "SetTVPlusTune  ret = %s1" + LogClass.END, ret ? "TRUE" : "FALSE");

                    return ret;
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC(LogClass.CB_APP + "%s1" + LogClass.END, e.Message);
                    return false;
                }
            }
            FSLogger.InfoC(LogClass.CB_APP + "plugin is null" + LogClass.END);
            return false;
        }
    }
}
