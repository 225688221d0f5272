/*
 * Keeps the list of added web apps in a vconf value read and written through SystemConfigUtil as
 * JSON, whose app_layer.list holds one object per app, and turns those ids into DeviceData tiles.
 * Writers read the stored ids with GetWebAppVonf, change them, and write the whole list back
 * through RegisterAppListInVconf while holding autolock. CheckAddAppInfo produces the deeplink
 * JSON that UpdateAppData later parses into a tile. An uninstall callback removes tiles through a
 * handler supplied by the caller.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.DownloadableApplications;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Tizen.Network.Bluetooth;
using Tizen.TV.RemoteApp;
using static Tizen.TV.Service.CoBA.Core.Component;
using Tizen.TV.Broadcast.TVService;

namespace Tizen.Tv.App.CoBA.Components
{
	public class WebappListUtil
	{
		public delegate bool RemoveItemHandler (string key, Action<string, DeviceData> removeTileFunction = null);
		private RemoveItemHandler RemoveItem = null;
		private readonly object autolock = new object();
		private static WebappListUtil instance = null;
		private const int MAX_NUM_OF_LAUNCHERS = 40;
		public WebappListUtil()
		{
		}

		private static readonly object _lock = new object();
		/// <summary>
		/// Double-checked locking creates one shared instance on first access. The outer check
		/// skips the lock once the instance exists.
		/// </summary>
		public static WebappListUtil Instance
		{
			get
			{
				if (instance == null)
				{
					lock (_lock)
					{
						if (instance == null)
							instance = new WebappListUtil();
					}
				}
				return instance;
			}
		}

		/// <summary>
		/// Stores the handler and registers a native uninstall callback. Each notification fetches
		/// the removed app id, and when the handler reports a removal, the source list is
		/// refreshed. The handler is invoked directly, so a non-null one must be supplied.
		/// </summary>
		public void SetWebAppListChangedCallback(RemoveItemHandler removeFunction)
		{
			RemoveItem = removeFunction;
			SystemConfigUtil.Instance.SetUninstallCallback((nint node, nint ud) => {
				FSLogger.Error(">> Set SetWebAppListChangedCallback!-yh1");
				if (SystemConfigUtil.Instance.GetUninstalledAppId(out string appId))
				{
					FSLogger.Error(">> UninstalledAppId : " + appId + " -yh1");
					if (RemoveItem(appId))
					{
						Singleton<PSSourceListManager>.GetInstance().UpdateSourceList(false, true);
					}
				}
			}, global::System.IntPtr.Zero);
		}

		/// <summary>
		/// Works only in work mode and only for a store id found in the app DB. It then records the
		/// tile's preview properties, fills strDeeplinkInfo and returns true; otherwise it returns
		/// false with an empty string.
		/// </summary>
		public bool CheckAddAppInfo(string storeId, out string strDeeplinkInfo)
		{
			strDeeplinkInfo = "";
			if (ResourcePConScreen.workMode)
			{
				AppDB appDBat = new AppDB();
				DownloadableApp item = appDBat.GetDownloadableApp(storeId);
				if (item != null)
				{
					string title = item?.Title.ToString();
					string appid = item?.AppId.ToString();
					string iconPath = item?.IconPath.ToString();
					// Icon file names are appended to the app's icon path. UHD uses 304x304
					// focused and 208x208 unfocused, other resolutions 152x152 and 104x104, so an
					// icon path "p/" on UHD gives "p/304x304.png".
					string sFocusedIcon = (FSSystemProperty.Resolution == FSSystemProperty.ImageResolution.UHD) ? "304x304.png" : "152x152.png";
					string sUnFocusedIcon = (FSSystemProperty.Resolution == FSSystemProperty.ImageResolution.UHD) ? "208x208.png" : "104x104.png";

					PreviewManager.GetInstance().Set(storeId, "title", title);
					PreviewManager.GetInstance().Set(storeId, "stored_id", appid);
					PreviewManager.GetInstance().Set(storeId, "focused_icon", iconPath + sFocusedIcon);
					PreviewManager.GetInstance().Set(storeId, "unfocused_icon", iconPath + sUnFocusedIcon);
					PreviewManager.GetInstance().Set(storeId, "type", "WebAppLauncher", true);

					// The Title and StoreId keys here are the ones UpdateAppData reads back.
					JObject deeplinkInfo = new JObject();
					deeplinkInfo.Add("Title", item?.Title);
					deeplinkInfo.Add("StoreId", item?.StoreId);
					strDeeplinkInfo = deeplinkInfo.ToString();
					FSLogger.Debug("AddAppItem : DeeplinkInfo = " + strDeeplinkInfo + " -yh01");

					// Uses the same "d/webapp@" prefix that RegisterAppListInVconf writes as
					// component_id.
					AppControlUtil.addedWebAppID = "d/webapp@" + storeId;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Any exception from the DB lookup yields an empty title. A null lookup result yields a
		/// null title.
		/// </summary>
		public void GetWebAppTitle(string sId, out string title)
		{
			try
			{
				AppDB appDBat = new AppDB();
				DownloadableApp item = appDBat.GetDownloadableApp(sId);
				title = item?.Title;
			}
			catch (global::System.Exception ex)
			{
				FSLogger.Exception(ex);
				title = "";
			}
		}

		/// <summary>
		/// Appends one app tile per stored web app id, in vconf order, skipping the listed app ids.
		/// Both collections are extended, not cleared.
		/// </summary>
		public void GetAppList(ref Dictionary<string, DeviceData> dataDictionary, ref List<string> dataList)
		{
			WebappListUtil.Instance.GetWebAppVonf(out List<string> webAppItem);
			if (webAppItem.Count == 0)
			{
				FSLogger.Debug("webappitem count 0 -yh2");
			}
			else
			{
				AppDB appDBat = new AppDB();
				foreach (string appId in webAppItem)
				{
					if (!(appId == ResourcePConScreen.VIDEO_APP_ID ||
						appId == ResourcePConScreen.HEALTHTAP_APP_ID ||
						appId == ResourcePConScreen.SOLABORATE_APP_ID ||
						appId == ResourcePConScreen.GOODDOC_APP_ID ||
						appId == ResourcePConScreen.GOOGLEMEET_APP_ID ||
						appId == ResourcePConScreen.SCREEN_VITALS ||
						appId == ResourcePConScreen.VIDEOCALL_APP_ID))
					{
						FSLogger.Debug("GetAppList : appId : " + appId + " -yh2");
						string title = "";
						// An app whose DB lookup throws is logged and skipped, so no tile is made
						// for it.
						try
						{
							DownloadableApp item = appDBat.GetDownloadableApp(appId);
							title = item?.Title;
						}
						catch (DownLoadableAppException ex)
						{
							FSLogger.Exception(ex);
							continue;
						}
						catch (global::System.Exception ex)
						{
							FSLogger.Exception(ex);
							continue;
						}
						DeviceData.CreateDeviceData(out DeviceData deviceData, DEVICE_TYPE.DEVICE_TYPE_APP, title, appId, 0, 0);
						// Dictionary.Add throws ArgumentException if the instancID is already a
						// key.
						dataDictionary.Add(deviceData.uidata.instancID, deviceData);
						dataList.Add(deviceData.uidata.instancID);
					}
				}
			}
		}

		/// <summary>
		/// Parses deeplink JSON from CheckAddAppInfo and places the app's tile at index pcSrctCnt,
		/// replacing any tile with the same instancID. It returns false only for a null key;
		/// malformed JSON throws from JObject.Parse.
		/// </summary>
		public bool UpdateAppData(ref Dictionary<string, DeviceData> dataDictionary, ref List<string> dataList, string key, int pcSrctCnt)
		{
			FSLogger.Debug("UpdateAppData : " + key + " -yh01");
			if (key == null)
			{
				FSLogger.Debug("UpdateAppData : key data is null! : " + key + " -yh01");
				return false;
			}
			JObject windowdata = JObject.Parse(key);
			string storeId = windowdata["StoreId"]?.ToString();
			string title = windowdata["Title"]?.ToString();
			DeviceData.CreateDeviceData(out DeviceData deviceData, DEVICE_TYPE.DEVICE_TYPE_APP, title, storeId, 0, 0);

			// An existing entry is removed from the list first so it is moved, not duplicated. For
			// example, list [A,B,C], pcSrctCnt 1 and a key for C gives [A,B], then [A,C,B].
			if (dataDictionary.ContainsKey(deviceData.uidata.instancID))
			{
				dataList.Remove(deviceData.uidata.instancID);
				dataDictionary[deviceData.uidata.instancID] = deviceData;
			}
			else
			{
				dataDictionary.Add(deviceData.uidata.instancID, deviceData);
			}
			FSLogger.Debug($"UpdateAppData : pcSrctCnt = {pcSrctCnt} -yh01");
			FSLogger.Debug($"UpdateAppData : dataList.Count = {dataList.Count} -yh01");
			// Insert needs pcSrctCnt between 0 and dataList.Count, or it throws
			// ArgumentOutOfRangeException. An empty list takes a plain Add whatever pcSrctCnt is.
			if (dataList.Count > 0)
			{
				dataList.Insert(pcSrctCnt, deviceData.uidata.instancID);
			}
			else
			{
				dataList.Add(deviceData.uidata.instancID);
			}
			return true;
		}

		/// <summary>
		/// Builds the default list value, stores it and hands it back, all under autolock.
		/// </summary>
		public void InitWebAppListVoncf(out string initVal)
		{
			FSLogger.Debug("InitWebAppListVoncf call -yh1");
			lock (autolock)
			{
				VconfAppListUtil.InitAppListVoncf(out initVal);
				SystemConfigUtil.Instance.SetVconfWebAppList(initVal);
			}
		}

		/// <summary>
		/// Returns the stored app ids in order, initializing an empty vconf value first. Errors
		/// while reading the list are logged and leave srcList with the ids read so far. The
		/// whole-value JObject.Parse is outside the try, so invalid JSON throws.
		/// </summary>
		public void GetWebAppVonf(out List<string> srcList)
		{
			SystemConfigUtil.Instance.GetVconfWabAppList(out string vconfVal);
			var jsonData = vconfVal;
			FSLogger.Debug("GetWebAppVonf call : " + jsonData + " -yh1");
			if (jsonData.Length == 0)
			{
				string val;
				InitWebAppListVoncf(out val);
				jsonData = val;
				FSLogger.Debug("check appList vconf init value : " + jsonData + " -yh1");
			}

			JObject webAppInfo = JObject.Parse(jsonData);
			srcList = new List<string>();
			srcList.Clear();
			try
			{
				var jsonData11 = webAppInfo["app_layer"]["list"].ToString();
				if (jsonData11 != null)
				{
					// A list with no "t" key is rewritten with full entries. srcList is still
					// filled from the already parsed copy, whose ids are the same.
					if (!jsonData11.Contains("\"t\":"))
					{
						SetTypeForWebAppVonf(jsonData);
						FSLogger.Debug("There is no type value in appList vconf, set it again! -yh1");
					}
					FSLogger.Debug("GetWebAppVonf = jsonData11 : " + jsonData11 + " -yh1");
					var appList = JArray.Parse(webAppInfo["app_layer"]["list"].ToString());
					foreach (JToken appItem in appList)
					{
						srcList.Add(appItem["id"].ToString());
						FSLogger.Debug($"GetWebAppVonf = appId List : {appItem} -yh1");
					}
				}
			}
			catch (global::System.Exception ex)
			{
				FSLogger.Error(ex);
			}
		}

		/// <summary>
		/// Rebuilds every entry from its id alone, with preloading false, a "d/webapp@" component
		/// id and type "app", dropping any other fields. C# locks are reentrant, so calling this
		/// through GetWebAppVonf while autolock is held does not deadlock.
		/// </summary>
		public void SetTypeForWebAppVonf(string vconfVal)
		{
			FSLogger.Debug("SetTypeForWebAppVonf call : id = " + vconfVal + " -yh1");
			lock (autolock)
			{
				JObject webAppInfo = JObject.Parse(vconfVal);

				var appList = JArray.Parse(webAppInfo["app_layer"]["list"].ToString());
				JArray jArray = new JArray();
				foreach (JToken appItem in appList)
				{
					jArray.Add(new JObject { { "id", appItem["id"].ToString() }, { "preloading", false }, { "component_id", "d/webapp@" + appItem["id"].ToString() }, { "t", "app" } });
				}

				VconfAppListUtil.CreateVconfFormat(jArray, out string webAppSetData);
				SystemConfigUtil.Instance.SetVconfWebAppList(webAppSetData);
			}
		}

		/// <summary>
		/// Adds storeId at the front of the stored list, so the newest app comes first. An id
		/// already present leaves the list unchanged.
		/// </summary>
		public void SetWebAppVonf(string storeId)
		{
			FSLogger.Debug("SetWebAppInVonf call : " + storeId + " -yh1");
			lock (autolock)
			{
				GetWebAppVonf(out List<string> appList);
				bool existApp = appList.Exists(delegate (string x) { return x.Equals(storeId); });
				if (existApp == true)
				{
					FSLogger.Debug("SetWebAppInVonf : already " + storeId + " is exists -yh1");
					return;
				}

				if (appList.Count == 0)
				{
					appList.Add(storeId);
				}
				else
				{
					appList.Insert(0, storeId);
				}
				RegisterAppListInVconf(appList);
			}
		}

		/// <summary>
		/// Replaces the whole stored list with one entry per id, in sList order. It takes no lock
		/// itself; SetWebAppVonf and RemoveWebAppIdVconf call it while holding autolock.
		/// </summary>
		public void RegisterAppListInVconf(List<string> sList)
		{
			FSLogger.Debug("RegisterAppListInVconf call : sList[0] -yh1");
			JArray jArray = new JArray();
			foreach (string appId in sList)
			{
				jArray.Add(new JObject { { "id", appId }, { "preloading", false }, { "component_id", "d/webapp@" + appId }, { "t", "app" } });
				FSLogger.Info("RegisterAppListInVconf : curAppList = d/webapp@" + appId);
			}
			VconfAppListUtil.CreateVconfFormat(jArray, out string webAppSetData);
			SystemConfigUtil.Instance.SetVconfWebAppList(webAppSetData);
		}

		/// <summary>
		/// Rewrites the stored list and returns true when srcItem was found. Otherwise it returns
		/// false and writes nothing.
		/// </summary>
		public bool RemoveWebAppIdVconf(string srcItem)
		{
			FSLogger.Debug("RemoveWebAppIdVconf call : " + srcItem + " -yh-v2");
			bool bret;
			lock (autolock)
			{
				GetWebAppVonf(out List<string> webappList);
				// Uses an exact id match. Only the first match is removed.
				int nIndex = webappList.FindIndex(x => x.Equals(srcItem));
				FSLogger.Debug($"check nIndex : {nIndex} -yh-v2");
				if (nIndex >= 0)
				{
					webappList.RemoveAt(nIndex);
					RegisterAppListInVconf(webappList);
					bret = true;
				}
				else
				{
					FSLogger.Info($"[RemoveWebAppIdVconf] Can't find the index : {nIndex} -yh-v2");
					bret = false;
				}
			}
			return bret;
		}
	}
}
