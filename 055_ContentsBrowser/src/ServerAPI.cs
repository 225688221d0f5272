/*
 * Sends the config, home and preferred-provider requests to the server and handles their
 * asynchronous replies. FetchDataSA compares the current channel list and disclaimer with locally
 * cached copies. From that it queues either a config fetch or a home fetch on FetchDataMgr, and a
 * config reply in turn always queues a home fetch. Each request goes through SendRequest and
 * CallRestPlugin, and the request ID that comes back is kept in a static field. Each receive
 * handler drops replies whose id differs from that stored ID, so only the latest request of each
 * kind is acted on. Accepted home and preferred-provider data is queued on FetchDataMgr for the
 * ViewModel and PreferenceMgr parsers, and the outcome sets PrinoRiaLayer's bNetworkErrorFetchData
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Collections;
using System.Web;
using System.Linq;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.System;

using ContentsBrowser;
using ContentsBrowser.Common;
using static ContentsBrowser.CBResourceUtil;
using static ContentsBrowser.CommonDefines;
using static ContentsBrowser.Common.JsonMapper;
using static ContentsBrowser.ServerRequestMgr;
using static ContentsBrowser.ViewModel;
using static ContentsBrowser.Utility;

namespace ContentsBrowser
{
	public class ServerAPI
	{
		/// <summary>
		/// Request IDs returned by the most recent send of each kind. An empty value means the send
		/// was refused or failed. They are static, so all ServerAPI instances share them, and a
		/// newer send replaces the ID an older in-flight reply would be matched against.
		/// </summary>
		static string configRestID = "";
		static string homeRestID = "";
		static string getPreferRestID = "";
		static string postPreferRestID = "";
		static Dictionary<SafeJsonElement, string> groupRestIDDic = new Dictionary<SafeJsonElement, string>();

		/// <summary>
		/// Relative service path that every request URL starts with; the endpoint and the query
		/// string are appended after it.
		/// </summary>
		static string BASIC_URL = "welrolor/service/v3/";

		static object fetchDataLock = new object();
		/// <summary>
		/// Serializes MakeBodyData so concurrent callers each build their own body from DeviceInfo
		/// one at a time.
		/// </summary>
		static object makeBodyDataLock = new object();
		/// <summary>
		/// Static module description that CallRestPlugin passes to UtilityPlugInFactory for every
		/// request; it is filled by the constructor.
		/// </summary>
		static JObject restPluginModuleInfo = new JObject();

		/// <summary>
		/// JObject.Add throws ArgumentException when a property name already exists, and
		/// restPluginModuleInfo is static. A second ServerAPI construction in the same process
		/// therefore throws on the first Add.
		/// </summary>
		public ServerAPI()
		{
			FSLogger.InfoC("[CBHome]");
			restPluginModuleInfo.Add("appID", "com.quavilor.tv.ContentsBrowser");
			restPluginModuleInfo.Add("libPath", CBResourceUtil.SAFCOMMONPLUGIN_SHARED_RES_PATH + "RestPlugin.dll");
			restPluginModuleInfo.Add("moduleName", "RestPlugin");
			restPluginModuleInfo.Add("libName", "RestPlugin.dll");
			restPluginModuleInfo.Add("className", "Tizen.TV.Service.RestPlugin.RestPlugin");
		}

		/// <summary>
		/// Joins the device parameters with "&amp;" into a query string with no leading or trailing
		/// separator, so callers append "&amp;" before any further parameter. Values are
		/// concatenated as they are, without URL encoding.
		/// </summary>
		string CombineHeaderParm()
		{
			string strParam = "";
			strParam = string.Join("&", new[]
			{
				"countrycode=" + DeviceInfo.Instance.CountryCode,
				"modelid=" + DeviceInfo.Instance.ModelID,
				"lineupid=" + DeviceInfo.Instance.LineupID,
				"vdlangcode=" + DeviceInfo.Instance.VDLangCode,
				"duid=" + DeviceInfo.Instance.Duid,
				"launched_at=" + DeviceInfo.launched_at,
				"guid=" + DeviceInfo.Instance.Guid,
				"freesiaver=" + SealWrapper.Instance.GetFreesiaVersion()
			});

			FSLogger.InfoC("[CBHome] combineHeaderParm:%s1", s1: strParam);
			return strParam;
		}

		/// <summary>
		/// Builds the config request body as a dictionary with one key: "list_of_channels" holding
		/// channel strings, or "source_ids" holding ints, depending on the country. For example,
		/// channels A and B give a list_of_channels entry of ["A","B"]. If reading DeviceInfo
		/// throws, whatever was built so far is still returned, so the result may be an empty
		/// object or hold a partial list.
		/// </summary>
		SafeJsonElement MakeBodyData()
		{
			FSLogger.InfoC("[CBHome] [%s1]", s1: "3.23.05121");
			lock (makeBodyDataLock)
			{
				Dictionary<string, dynamic> bodyDataList = new Dictionary<string, dynamic>();

				try
				{
					if (Utility.IsCountryUsingListofChannels())
					{
						FSLogger.InfoC("[CBHome] IsCountryUsingListofChannels");
						// The value is stored as dynamic, so the following Add calls bind at run
						// time to List<string>.Add.
						bodyDataList["list_of_channels"] = new List<string>();
						foreach (string channel in DeviceInfo.Instance.ChannelList)
						{
							bodyDataList["list_of_channels"].Add(channel);
						}
					}
					else
					{
						FSLogger.InfoC("[CBHome] IsCountryUsingSourceIDS");
						bodyDataList["source_ids"] = new List<int>();
						IList<int> sourceIds = DeviceInfo.Instance.SourceIdList;
						// With no source IDs the key still stays in the body with an empty list.
						if (sourceIds.Count > 0)
						{
							foreach (var sourceId in sourceIds)
							{
								bodyDataList["source_ids"].Add(sourceId);
							}
						}
					}

					return bodyDataList.ToSafeJsonElement();
				}
				catch (Exception e)
				{
					FSLogger.ErrorC("[CBHome] %s1", s1: e.Message);
					return bodyDataList.ToSafeJsonElement();
				}
			}
		}

		/// <summary>
		/// Decides whether the config has to be fetched before the home data, and queues the chosen
		/// fetch on FetchDataMgr rather than sending it here. Any exception is logged and nothing
		/// is queued.
		/// </summary>
		public void FetchDataSA(SafeJsonElement jData = null, bool directFetch = false)
		{
			FSLogger.InfoC("[CBHome] FetchData thread = %d1", d1: Thread.CurrentThread.ManagedThreadId);
			try
			{
				FSLogger.InfoC("[CBHome] directFetch = %s1", s1: directFetch ? "TRUE" : "FALSE");
				TimerMgr.Instance.StopTimer(TimerMgr.TIMER_TYPE.SSO_LOGIN_STATUS);
				TimerMgr.Instance.StopTimer(TimerMgr.TIMER_TYPE.MSO_CHANGE_OR_CHANNEL_DONE);
				TimerMgr.Instance.StopTimer(TimerMgr.TIMER_TYPE.NETWORK_STATUS_CHANGE);

				bool isMbrDevice = DeviceInfo.Instance.IsMbrDeviceType;
				// MBR devices keep this empty body and skip the channel comparison, so for them
				// the config is refetched only when the disclaimer changed.
				SafeJsonElement bodyDataList = SafeJsonElement.Parse("{}");
				bool bNeedFetchConfigBecauseOfChannel = false;
				IList<string> newChannelList = DeviceInfo.Instance.GetChannelListData();
                if (!isMbrDevice)
                {
                    // The count is read from DeviceInfo rather than from newChannelList, and the
                    // list is read one more time only when that count is zero or below.
                    if (DeviceInfo.Instance.ChannelListCount <= 0)
                    {
                        FSLogger.InfoC("[CBHome] Channel Count is 0. try get channellist again.");
                        newChannelList = DeviceInfo.Instance.GetChannelListData();
                    }
                    bodyDataList = MakeBodyData();
                    // CheckCacheChannelList writes the new body into the cache when it reports a
                    // change. A second call with the same body would therefore return false, so it
                    // must run only once per decision.
                    bNeedFetchConfigBecauseOfChannel = CheckCacheChannelList(bodyDataList, newChannelList);
                }
				bool bNeedFetchConfigBecauseOfDisclaimer = false;
				// Runs for MBR devices too, and like the channel check it updates the cache as a
				// side effect.
				bNeedFetchConfigBecauseOfDisclaimer = CheckCacheDisclaimer();

				FSLogger.InfoC("[CBHome] bNeedFetchConfigBecauseOfChannel = %s1", s1: bNeedFetchConfigBecauseOfChannel ? "TRUE" : "FALSE");
				FSLogger.InfoC("[CBHome] bNeedFetchConfigBecauseOfDisclaimer = %s1", s1: bNeedFetchConfigBecauseOfDisclaimer ? "TRUE" : "FALSE");

				// directFetch forces a config fetch only on non-MBR devices. An MBR device with
				// directFetch set falls through to the change checks and otherwise fetches home
				// only.
				if (directFetch == true && !isMbrDevice)
				{
					FSLogger.InfoC("[CBHome] start fetch config directly");
					FetchDataMgr.Instance.Add(FetchDataMgr.RECIEVE_TYPE.CONFIG, bodyDataList, DateTime.UtcNow, FetchConfigDataSA, false, "FetchDataSA");
				}
				else if (bNeedFetchConfigBecauseOfChannel || bNeedFetchConfigBecauseOfDisclaimer)
				{
					FetchDataMgr.Instance.Add(FetchDataMgr.RECIEVE_TYPE.CONFIG, bodyDataList, DateTime.UtcNow, FetchConfigDataSA, false, "FetchDataSA");
				}
				else
				{
					FetchDataMgr.Instance.Add(FetchDataMgr.RECIEVE_TYPE.HOME, null, DateTime.UtcNow, FetchHomeDataSA, false, "FetchDataSA");
				}
			}
			catch (Exception e)
			{
				FSLogger.ErrorC("[CBHome] FetchData Error, Exception = %s1", s1: e.Message);
			}
		}

		/// <summary>
		/// Compares the serialized body with the cached string. A difference with a non-empty
		/// channel list stores the new body and returns true. For example, cached ["A"] and current
		/// ["A","B"] report a change. When the current list is empty, a refetch is requested only
		/// if needToFetchChError is 2. Otherwise the cache is left untouched, so the next call sees
		/// the same difference again.
		/// </summary>
		private bool CheckCacheChannelList(SafeJsonElement bodyDataList, IList<string> newChannelList)
		{
			bool bNeedFetchConfigBecauseOfChannel = false;
			if (CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_CHANNEL_LIST) != bodyDataList.ToString())
			{
				if (newChannelList == null || (newChannelList != null && newChannelList.Count == 0))
				{
					FSLogger.ErrorC("[CBHome] now Channel list 0, check needToFetchCHError = %d1", d1: PrinoRiaLayer.instance.needToFetchChError);
					if (PrinoRiaLayer.instance.needToFetchChError == 2)
					{
						FSLogger.ErrorC("[CBHome] new channel list count is 0, need to fetch config data");
						CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_CHANNEL_LIST, bodyDataList.ToString(), false);
						bNeedFetchConfigBecauseOfChannel = true;
					}
					else
					{
						bNeedFetchConfigBecauseOfChannel = false;
					}
				}
				else
				{
					FSLogger.ErrorC("[CBHome] Channel list changed, need to fetch config data");
					CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_CHANNEL_LIST, bodyDataList.ToString(), false);
					bNeedFetchConfigBecauseOfChannel = true;
				}
			}
			return bNeedFetchConfigBecauseOfChannel;
		}

		/// <summary>
		/// Plain string inequality between the current and the cached disclaimer. The new value is
		/// stored right away, so a given change is reported only once.
		/// </summary>
		private bool CheckCacheDisclaimer()
		{
			bool bNeedFetchConfigBecauseOfDisclaimer = false;
			string newDisclaimer = DeviceInfo.Instance.Disclaimer;
			string currentDisclaimer = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_DISCLAIMER);
			if (newDisclaimer != currentDisclaimer)
			{
				FSLogger.InfoC("[CBHome] Disclaimer changed, need to fetch config data");
				CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_DISCLAIMER, newDisclaimer, false);
				bNeedFetchConfigBecauseOfDisclaimer = true;
			}
			return bNeedFetchConfigBecauseOfDisclaimer;
		}

		/// <summary>
		/// Posts the body to the config endpoint. The chmaphash parameter is derived from the same
		/// body string that is sent. The isCache argument is not read; the signature matches the
		/// FetchDataMgr callback shape.
		/// </summary>
		private void FetchConfigDataSA(SafeJsonElement channelList, bool isCache = false)
		{
			FSLogger.InfoC("[CBHome] body data = %s1", s1: channelList != null ? channelList.ToString() : null);

			string urlString = BASIC_URL + "config?";
			string chmapHash = Utility.Instance.MakeHashCodeForVerifyConfigAPI(channelList != null ? channelList.ToString() : null);
			urlString += CombineHeaderParm();
			urlString += "&chmaphash=" + chmapHash;

			configRestID = SendRequest(urlString, "POST", ConfigRestReceive, channelList != null ? channelList.ToString() : null);
			// Only a send that produced an ID records debug info, stores the channel hash and
			// clears the cached continue-watching provider list.
			if (string.IsNullOrEmpty(configRestID) == false)
			{
				Utility.Instance.SetDebugInfo(CommonDefines.DEBUG_CHANNEL_LIST, channelList != null ? channelList.ToString() : null);
				Utility.Instance.SetDebugInfo(CommonDefines.DEBUG_CONFIG_TIMESTAMP, DateTime.UtcNow.ToLocalTime().ToString());
				Utility.Instance.SetDebugInfo(CommonDefines.DEBUG_CONFIG_URL, urlString);
				CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_CHANNEL_HASH, chmapHash, false);
				CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_CONTINUE_WATCHING_CPLIST, "", true);
			}
			FSLogger.InfoC("[CBHome] Finish");
		}

		/// <summary>
		/// Sends a GET to the home endpoint. The URL carries the panel resolution and the update
		/// token cached under CACHE_HOME_UPDATETOKEN, which is appended even when that item is
		/// empty. homeStartTime is stamped before the send, so it includes the time taken by
		/// SendRequest.
		/// </summary>
		public void FetchHomeDataSA(SafeJsonElement data = null, bool isCache = false)
		{
			FSLogger.InfoC("[CBHome] wait fetchDataLock");
			string urlString = BASIC_URL + "home?contentcount=max&groupcount=max&";
			urlString += CombineHeaderParm();
			urlString += "&ui_resolution_w=" + Config.system_info.GetCustomInt(CommonDefines.PANEL_RESOLUTION_WIDTH).ToString();
			urlString += "&ui_resolution_h=" + Config.system_info.GetCustomInt(CommonDefines.PANEL_RESOLUTION_HEIGHT).ToString();
			urlString += "&responseformat=v1";

			urlString += "&cpcount=3";
			urlString += "&updatetoken=" + CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_HOME_UPDATETOKEN);

			ViewModel.Instance.homeStartTime = DateTime.Now.ToString("s");
			// Overwrites homeRestID, so a reply to any earlier home request is ignored by
			// HomeRestReceive.
			homeRestID = SendRequest(urlString, "GET", HomeRestReceive);
			if (string.IsNullOrEmpty(homeRestID) == false)
			{
				Utility.Instance.SetDebugInfo(CommonDefines.DEBUG_HOME_URL, urlString);
				Utility.Instance.SetDebugInfo(CommonDefines.DEBUG_HOME_TIMESTAMP, DateTime.UtcNow.ToLocalTime().ToString());
			}
			FSLogger.InfoC("[CBHome] Finish");
		}

		/// <summary>
		/// Sends a GET to the preferred-provider endpoint; its reply is handled by
		/// FetchPreferCPRestReceive.
		/// </summary>
		public void FetchPreferCPDataSA(SafeJsonElement data = null, bool isCache = false)
		{
			FSLogger.InfoC("[CBHome] Start");
			string urlString = BASIC_URL + "config/preferredcp?";
			urlString += CombineHeaderParm();
			urlString += "&updatetoken=" + CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_HOME_UPDATETOKEN);
			getPreferRestID = SendRequest(urlString, "GET", FetchPreferCPRestReceive);
			string.IsNullOrEmpty(getPreferRestID);
			FSLogger.InfoC("[CBHome] End");
		}

		/// <summary>
		/// Posts the app IDs of the checked providers to the same path that FetchPreferCPDataSA
		/// reads. An empty PreferDataList sends nothing. Entries that are not CPListItemModel, have
		/// no app_id or are unchecked are skipped. If none are checked, an empty list_of_appids is
		/// still sent. For example, A checked and B unchecked give ["A"].
		/// </summary>
		public void SendPreferCPDataSA(SafeJsonElement data = null, bool isCache = false)
		{
			FSLogger.InfoC("[CBHome] Start");
			string urlString = BASIC_URL + "config/preferredcp?";
			urlString += CombineHeaderParm();
			urlString += "&updatetoken=" + CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_HOME_UPDATETOKEN);

			FSLogger.ErrorC("[CBHome] PreferenceMgr.Instance.PreferDataList.Count = %d1", d1: PreferenceMgr.Instance.PreferDataList.Count);
			if (PreferenceMgr.Instance.PreferDataList.Count <= 0)
			{
				return;
			}
			Dictionary<string, dynamic> bodyDataList = new Dictionary<string, dynamic>();
			bodyDataList["list_of_appids"] = new List<string>();
			for (int i = 0; i < PreferenceMgr.Instance.PreferDataList.Count; i++)
			{
				CPListItemModel item = PreferenceMgr.Instance.PreferDataList[i] as CPListItemModel;
				if (item != null && (string.IsNullOrEmpty(item.app_id) == false) && item.bChecked == true)
				{
					bodyDataList["list_of_appids"].Add(item.app_id);
				}
			}
			FSLogger.InfoC("[CBHome] bodyData = %s1", s1: bodyDataList != null ? bodyDataList.ToJsonString() : null);
			postPreferRestID = SendRequest(urlString, "POST", SendPreferCPRestReceive, bodyDataList != null ? bodyDataList.ToJsonString() : null);
			string.IsNullOrEmpty(postPreferRestID);
			FSLogger.InfoC("[CBHome] End");
		}

		/// <summary>
		/// Returns the request ID, or an empty string when the UG support type is not UMD_SUPPORT
		/// or an exception occurs. WELROLOR firmware goes straight to the logging send. Other
		/// firmware tries the non-logging variants first and retries with the logging send when no
		/// ID comes back. That retry creates a second plugin instance and also follows a plugin
		/// failure, not only a missing API.
		/// </summary>
		private string SendRequest(string url, string type, UIPlugInEventHandler callback = null, string body = "")
		{
			try
			{
				Utility.Instance.PerformanceCheck("ServerAPI_SendRequest");
				if (CBConfig.UGSupportType != CBConfig.UG_SUPPORT_TYPE.UMD_SUPPORT)
				{
					FSLogger.ErrorC("[CBHome] not UMD_SUPPORT country, do not call server request");
					return "";
				}
				string ret;

				if (Utility.Instance.FirmwareType == Utility.FARMWARE_TYPE.WELROLOR)
				{
					ret = CallRestPlugin(url, type, callback, body, true);
				}
				else
				{
					// First, it tries to call SendRequestAsyncWithoutResponseLog API.
					// If it is not existed, it calls SendRequestAsync instead.
					ret = CallRestPlugin(url, type, callback, body, false);
					if (string.IsNullOrEmpty(ret))
					{
						FSLogger.ErrorC("[CBHome] SendRequestAsyncWithoutResponseLog not existed in RestPlugin. Call SendRequestAsync.");
						ret = CallRestPlugin(url, type, callback, body, true);
					}
				}

				return ret;
			}
			catch (Exception e)
			{
				FSLogger.ErrorC("[CBHome] SendRequest Critical Error Occurred = %s1", s1: e.Message);
			}
			return "";
		}

		/// <summary>
		/// Creates a fresh RestPlugin for each request and configures it through string-named
		/// CallAPI calls before sending. Returns the ID reported by the plugin; that ID can be null
		/// when a send call returns null. A null plugin or an exception returns an empty string,
		/// and callers treat null and empty alike through IsNullOrEmpty.
		/// </summary>
		private string CallRestPlugin(string url, string type, UIPlugInEventHandler callback = null, string body = "", bool printResponseLog = false)
		{
			try
			{
				IUtilityPlugInBase restPlugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("RestPlugin", restPluginModuleInfo);
				if (restPlugin != null)
				{
					restPlugin.CallAPI("Init", null);
					restPlugin.CallAPI("SetTimeout", 20000, 3);
					// GET callers pass no body, so the default empty string skips SetBody.
					if (!string.IsNullOrEmpty(body))
					{
						restPlugin.CallAPI("SetBody", body);
					}
					FSLogger.InfoC("[CBHome] url= %s1", s1: url);
					FSLogger.InfoC("[CBHome] PPAllowView = %s1", s1: DeviceInfo.Instance.PPAllowView);
					restPlugin.CallAPI("SetHeader", "PP-ALLOW-VIEW", DeviceInfo.Instance.PPAllowView);
					restPlugin.CallAPI("SetHeader", "User-Agent", "com.quavilor.tv.ContentsBrowser/3.23.05121");
					restPlugin.CallAPI("SetHeader", "X-VD-Caller", "com.quavilor.tv.csfs");

					restPlugin.CallAPI("SetHeader", "launched_at", DeviceInfo.launched_at.ToString());

					string restID;
					if (printResponseLog == false)
					{
						FSLogger.InfoC("[CBHome] SendRequestAsyncWithoutResponseLogAndResponseParsing start");

						// A null result is read as the API not existing, so the
						// SendRequestAsyncWithoutResponseLog variant is tried next. If that also
						// returns null, restID is null and SendRequest falls back to
						// SendRequestAsync.
						var responselog = restPlugin.CallAPI("SendRequestAsyncWithoutResponseLogAndResponseParsing", url, type, callback);
						if (responselog != null)
						{
							restID = responselog.ToString();
							FSLogger.InfoC("[CBHome] SendRequestAsyncWithoutResponseLogAndResponseParsing end restID = %s1", s1: restID);
						}
						else
						{
							FSLogger.InfoC("[CBHome] API not exist, try again...");
							restID = restPlugin.CallAPI("SendRequestAsyncWithoutResponseLog", url, type, callback)?.ToString();
							FSLogger.InfoC("[CBHome] SendRequestAsyncWithoutResponseLog end restID = %s1", s1: restID);
						}
					}
					else
					{
						FSLogger.InfoC("[CBHome] SendRequestAsync start");
						restID = restPlugin.CallAPI("SendRequestAsync", url, type, callback)?.ToString();
						FSLogger.InfoC("[CBHome] SendRequestAsync end restID = %s1", s1: restID);
					}

					return restID;
				}
			}
			catch (Exception e)
			{
				FSLogger.ErrorC("[CBHome] SendRequest Critical Error Occurred = %s1", s1: e.Message);
			}
			return "";
		}

		/// <summary>
		/// Handles the config reply. Whether the reply succeeded or failed, a home fetch is queued
		/// afterwards. Only replies with no id or a mismatched id stop the flow before that.
		/// </summary>
		private void ConfigRestReceive(object sender, object obj)
		{
			FSLogger.InfoC("[CBHome]");
			SafeJsonElement rspObj = JsonMapper.ToObject(obj != null ? obj.ToString() : null);
			string rspString = rspObj != null ? rspObj.ToString() : null;
			if (rspObj == null)
			{
				FSLogger.ErrorC("[CBHome] ConfigRestReceive error!!! rspObj is null!!!");
				return;
			}
			Utility.PrintWholeReponse(rspString, false);

			// The id, status and data paths are read without null checks; a missing path reads as
			// null, so a reply without data fails on its status.
			string getID = rspObj["id"].ToString();

			if (string.IsNullOrEmpty(getID))
			{
				FSLogger.ErrorC("[CBHome] ConfigRestReceive error!!! id is null!!!");
				return;
			}
			else if (getID != configRestID)
			{
				FSLogger.ErrorC("[CBHome] ConfigRestReceive error! rest ID is not matched!request ID = %s1, response id = %s2", s1: configRestID, s2: getID);
				return;
			}

			// The status is compared as a string, so any value other than "200", as well as a body
			// stat of "fail", counts as failure. A failure clears the cached channel list data and
			// raises the network error flag.
			if (rspObj["status"].ToString() != "200" || rspObj["data"]["rsp"]["stat"].ToString() == "fail")
			{
				FSLogger.ErrorC("[CBHome] ConfigRestReceive error!!! stat is fail!!!");
				Utility.PrintWholeReponse(rspString, true);
				CommonFunctions.Instance.RemoveCacheChannelListData();
				PrinoRiaLayer.instance.bNetworkErrorFetchData = true;
			}
			FSLogger.InfoC("[CBHome] fetch");
			FetchDataMgr.Instance.Add(FetchDataMgr.RECIEVE_TYPE.HOME, null, DateTime.UtcNow, FetchHomeDataSA, false, "ConfigRestReceive");

			Utility.Instance.SetDebugInfo(CommonDefines.DEBUG_CONFIG_RESPONSE, rspString);
		}

		/// <summary>
		/// Handles the home reply with three outcomes. A 401 status records the token error, any
		/// other failure restarts the update timer, and success queues the data for
		/// ViewModel.ParseHomeData. Unlike the other handlers, it rejects an empty response string
		/// as well as a null object.
		/// </summary>
		private void HomeRestReceive(object sender, object obj)
		{
			FSLogger.ErrorC("[CBHome]");
			SafeJsonElement rspObj = JsonMapper.ToObject(obj != null ? obj.ToString() : null);
			string rspString = rspObj != null ? rspObj.ToString() : null;
			if (string.IsNullOrEmpty(rspString))
			{
				FSLogger.ErrorC("[CBHome] HomeRestReceive error!!! rspObj is null!!!");
				return;
			}

			Utility.PrintWholeReponse(rspString, false);

			string getID = rspObj["id"].ToString();
			if (string.IsNullOrEmpty(getID))
			{
				FSLogger.ErrorC("[CBHome] HomeRestReceive error!!! id is null!!!");
				return;
			}
			else if (getID != homeRestID)
			{
				FSLogger.ErrorC("[CBHome] HomeRestReceive error!!! rest ID is not matched!!!request ID = %s1, response id = %s2", s1: homeRestID, s2: getID);
				return;
			}

			Utility.Instance.PerformanceCheck("ServerAPI_HomeRestReceive_START");
			Utility.Instance.SetDebugInfo(CommonDefines.DEBUG_HOME_RESPONSE, rspString);

			// Milliseconds since the Unix epoch, recorded only as debug info; for example, 1.5
			// seconds after the epoch gives "1500".
			TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
			Int64 utctime = Convert.ToInt64(ts.TotalMilliseconds);
			string utctimestring = utctime.ToString();

			string strTime = DateTime.UtcNow.ToLocalTime().ToString();
			Utility.Instance.SetDebugInfo(CommonDefines.DEBUG_CURRENT_LOCAL_TIME, strTime);
			Utility.Instance.SetDebugInfo(CommonDefines.DEBUG_CURRENT_UTC_TIME, utctimestring);

			if (rspObj["status"].ToString() == "401")
			{
				FSLogger.InfoC("[CBHome] atoken error occurred!");
				try
				{
					string errorCode = rspObj["data"]["rsp"]["err"]["code"]?.ToString();
					FSLogger.InfoC("[CBHome] %s1", s1: errorCode);
					// Drops the first three characters before comparing with "4103" and "4104". A
					// code shorter than three characters makes Substring throw; the catch logs
					// that, and the error flag is still set below.
					errorCode = errorCode?.Substring(3);
					FSLogger.InfoC("[CBHome] errorCode = %s1", s1: errorCode);
					if (!string.IsNullOrEmpty(errorCode))
					{
						if (errorCode.Equals("4103")
							|| errorCode.Equals("4104"))
						{
							FSLogger.InfoC("[CBHome] set atoken state");
							Vconf.SetString(VCONF_DB_VOLT_REST_ATOKEN_STATE, errorCode);
						}
					}
				}
				catch (Exception e)
				{
					FSLogger.ErrorC("[CBHome] %s1", s1: e.Message);
				}
				PrinoRiaLayer.instance.bNetworkErrorFetchData = true;
			}
			else if (rspObj["status"].ToString() != "200" || rspObj["data"]["rsp"]["stat"].ToString() == "fail")
			{
				FSLogger.ErrorC("[CBHome] HomeRestReceive error!!! stat is fail!!!");
				Utility.PrintWholeReponse(rspString, true);
                // Only non-401 failures restart the update timer; a 401 just records the token
                // state.
                ViewModel.Instance.RestartUpdateAllDataTimer();
				PrinoRiaLayer.instance.bNetworkErrorFetchData = true;
			}
			else
			{
				PrinoRiaLayer.instance.bNetworkErrorFetchData = false;

				// Headers may arrive as a JSON string instead of an object, so they are reparsed
				// before ParseHomeHeader reads them.
				SafeJsonElement headers = rspObj["headers"];
				if (headers != null && !headers.IsObject)
				{
					headers = JsonMapper.ToObject(headers.ToString());
				}

				FSLogger.InfoC("[CBHome] headers = %s1", s1: rspObj["headers"]?.ToString());
				if (!string.IsNullOrEmpty(headers != null ? headers.ToString() : null))
                {
					ViewModel.Instance.ParseHomeHeader(headers);
				}

				// Data that is already an object is queued directly, while string data is parsed
				// first. Empty parsed data queues nothing, and the error flag stays false as set
				// above.
				if (rspObj["data"].IsObject == true)
				{
					FSLogger.InfoC("[CBHome] parse - using object");
					FetchDataMgr.Instance.Add(FetchDataMgr.RECIEVE_TYPE.HOME, rspObj["data"], DateTime.UtcNow, ViewModel.Instance.ParseHomeData, false, "HomeRestReceive");
				}
				else
				{
					SafeJsonElement data = JsonMapper.ToObject(rspObj["data"]?.ToString());
					if (!string.IsNullOrEmpty(data != null ? data.ToString() : null))
					{
						FSLogger.InfoC("[CBHome] parse - using string");
						FetchDataMgr.Instance.Add(FetchDataMgr.RECIEVE_TYPE.HOME, data, DateTime.UtcNow, ViewModel.Instance.ParseHomeData, false, "HomeRestReceive");
					}
				}
				
			}
			Utility.Instance.PerformanceCheck("ServerAPI_HomeRestReceive_END");
		}

		/// <summary>
		/// Handles the preferred-provider reply in the same id-check and status pattern. Accepted
		/// data is queued with the PREFERCP type for PreferenceMgr.ParsePreferData.
		/// </summary>
		private void FetchPreferCPRestReceive(object sender, object obj)
		{
			FSLogger.InfoC("[CBHome]");
			SafeJsonElement rspObj = JsonMapper.ToObject(obj != null ? obj.ToString() : null);
			string rspString = rspObj != null ? rspObj.ToString() : null;
			if (rspObj == null)
			{
				FSLogger.ErrorC("[CBHome] FetchPreferCPRestReceive error!!! rspObj is null!!!");
				return;
			}
			Utility.PrintWholeReponse(rspString, false);

			string getID = rspObj["id"].ToString();
			if (string.IsNullOrEmpty(getID))
			{
				FSLogger.ErrorC("[CBHome] FetchPreferCPRestReceive error!!! id is null!!!");
				return;
			}
			else if (getID != getPreferRestID)
			{
				FSLogger.ErrorC("[CBHome] FetchPreferCPRestReceive rest ID is not matched!!request ID = %s1, response id = %s2", s1: getPreferRestID, s2: getID);
				return;
			}

			// The body stat is evaluated before the status, so both the data and rsp paths are
			// read even when the status is not 200.
			if (rspObj["data"]["rsp"]["stat"].ToString() == "fail" || rspObj["status"].ToString() != "200")
			{
				FSLogger.ErrorC("[CBHome] FetchPreferCPRestReceive error!!! stat is fail!!!");
				Utility.PrintWholeReponse(rspString, true);
				PrinoRiaLayer.instance.bNetworkErrorFetchData = true;
				return;
			}
			else
			{
				PrinoRiaLayer.instance.bNetworkErrorFetchData = false;
				if (rspObj["data"].IsObject == true)
				{
					FSLogger.InfoC("[CBHome] parse - using object");
					FetchDataMgr.Instance.Add(FetchDataMgr.RECIEVE_TYPE.PREFERCP, rspObj["data"], DateTime.UtcNow, PreferenceMgr.Instance.ParsePreferData, false, "FetchPreferCPRestReceive");
				}
				else
				{
					SafeJsonElement data = JsonMapper.ToObject(rspObj["data"]?.ToString());
					if (!string.IsNullOrEmpty(data != null ? data.ToString() : null))
					{
						FSLogger.InfoC("[CBHome] parse - using string");
						FetchDataMgr.Instance.Add(FetchDataMgr.RECIEVE_TYPE.PREFERCP, data, DateTime.UtcNow, PreferenceMgr.Instance.ParsePreferData, false, "FetchPreferCPRestReceive");
					}
				}
			}
		}

		/// <summary>
		/// Handles the reply to the preference POST. Unlike the other handlers, it tests the id
		/// element for null instead of testing for an empty string, so an empty id is still
		/// compared with postPreferRestID.
		/// </summary>
		private void SendPreferCPRestReceive(object sender, object obj)
		{
			FSLogger.ErrorC("[CBHome]");
			SafeJsonElement rspObj = JsonMapper.ToObject(obj != null ? obj.ToString() : null);
			string rspString = rspObj != null ? rspObj.ToString() : null;
			if (rspObj == null)
			{
				FSLogger.ErrorC("[CBHome] SendPreferCPRestReceive error!!! rspObj is null!!!");
				return;
			}
			else
			{
				Utility.PrintWholeReponse(rspString, false);
			}

			if ((rspObj["id"] == null) || (rspObj["id"].ToString() == null))
			{
				FSLogger.ErrorC("[CBHome] SendPreferCPRestReceive error!!! id is null!!!");
				return;
			}

			string getID = rspObj["id"].ToString();
			if (getID != postPreferRestID)
			{
				FSLogger.ErrorC("[CBHome] SendPreferCPRestReceive error!!! rest ID is not matched!!request ID = %s1, response id = %s2", s1: postPreferRestID, s2: getID);
				return;
			}

			if (rspObj["data"]["rsp"]["stat"].ToString() == "fail" || rspObj["status"].ToString() != "200")
			{
				FSLogger.ErrorC("[CBHome] SendPreferCPRestReceive error!!! stat is fail!!!");
				Utility.PrintWholeReponse(rspString, true);
				PrinoRiaLayer.instance.bNetworkErrorFetchData = true;
				return;
			}
			else
			{
				// A successful save triggers a home refetch through ServerRequestMgr before the
				// error flag is cleared.
				ServerRequestMgr.Instance.FetchHomeDataSRM();
				PrinoRiaLayer.instance.bNetworkErrorFetchData = false;
			}
		}

	}
}
