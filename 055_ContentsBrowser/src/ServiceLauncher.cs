/*
 * Routes a selected tile to one of several actions: an options popup, a parental PIN popup, a live
 * TV tune, or a deep link into another app. LaunchEverything tries these in a fixed order and
 * stops at the first that claims the selection, returning false if none does. Popups are requested
 * by service name through ServiceManager, and their results come back through callbacks. For the
 * PIN popup, the element that triggered it is kept in selectedElementforPinPopup so that
 * PinPopupCallback can finish the original action once the PIN is accepted. Tile data is read from
 * each element's UIJson parsed with JsonMapper, and the tune and deep-link helpers are static.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.System;
using LogLevel = Tizen.TV.Service.CoBA.Common.LogLevel;
using JsonMapper = ContentsBrowser.Common.JsonMapper;

namespace ContentsBrowser
{
	public class ServiceLauncher
	{
		/// <summary>
		///     This is singleton object.
		///     This object created when ServiceLauncher Class is loaded.
		/// </summary>
		public static ServiceLauncher Instance
		{
			get
			{
				return instance;
			}
		}
		/// <summary>
		/// Shared instance returned by Instance; the pending PIN element below is shared by every
		/// caller that goes through it.
		/// </summary>
		private static readonly ServiceLauncher instance = new ServiceLauncher();

		/// <summary>
		/// Element waiting on the PIN popup; it is set when the popup is requested and cleared by
		/// PinPopupCallback after the action is replayed, so only the most recent request is
		/// remembered.
		/// </summary>
		private Element selectedElementforPinPopup = null;

		/// <summary>
		/// Order matters: options rows come first, then the parental lock, and only then tune or
		/// deep link, so a locked item is not tuned before its PIN is checked. True means the
		/// selection was handled or a popup was requested, and the caller should not run its own
		/// handling.
		/// </summary>
		public bool LaunchEverything(Element element, Component tile)
		{
			// Filled by IsOptionsRow, so LaunchOptionsPopup gets the description without parsing
			// the JSON again.
			string des = "";
			if (IsOptionsRow(element, tile, ref des))
			{
				LaunchOptionsPopup(des);
				return true;
			}
			if(CheckPinpopup(element, tile))
			{
				return true;
			}
			if(TryExecuteTuneOrDeepLink(element, tile))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns true only when the tile's instance ID contains the options group marker and the
		/// description is one of the two known option tiles. The description is written to des
		/// whenever the marker matches, even if the result is false.
		/// </summary>
		private bool IsOptionsRow(Element element, Component tile, ref string des)
		{
			if (element == null || tile == null) {
				FSLogger.InfoC("[CBHome] Element or Component is null");
				return false;
			}
			if (tile != null && tile.InstanceID.Contains("WelrolorTile_GROUP_ID_OPTIONS"))
			{
				FSLogger.InfoC("[CBHome] tileId = %s1", tile.InstanceID);
				var tempdes = JsonMapper.ToObject(element?.UIJson)["description"]?.ToString();
				des = tempdes;
				if (tempdes == "Options_Tile_Prefer" || tempdes == "Options_Tile_CW")
				{
					return true;
				}
			}
			return false;
		}

		private void LaunchOptionsPopup(string des)
		{
			FSLogger.InfoC("[CBHome] LaunchOptionsPopup, des: %s1", des);
			// Each option passes its cached CP list from local storage as "data" to its popup
			// service. If the service is not ready the request is only logged, yet
			// LaunchEverything has already returned true.
			if (des == "Options_Tile_Prefer")
			{
				if (ServiceManager.GetInstance().IsServiceReady("CBShowPreferPopup"))
				{
					FSLogger.ErrorC("[CBHome] Start InvokeService!!!");
					Dictionary<string, string> args = new Dictionary<string, string>();
		            String cplist = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_PREFER_CPLIST);
		            args["data"] = cplist;
					ServiceManager.GetInstance().InvokeService("CBShowPreferPopup", args, PreferPopupCallback);
				}
				else
				{
					FSLogger.InfoC("[CBHome] launch_sample_popup service is not ready // ServiceManager.GetInstance().IsServiceReady(CBShowPreferPopup) returns False.");
				}
			}
			else if (des == "Options_Tile_CW")
			{
				if (ServiceManager.GetInstance().IsServiceReady("CBShowCWPopup"))
				{
					FSLogger.ErrorC("[CBHome] Start InvokeService!!!");
					Dictionary<string, string> args = new Dictionary<string, string>();
					String cplist = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_CONTINUE_WATCHING_CPLIST);
		            args["data"] = cplist;
					ServiceManager.GetInstance().InvokeService("CBShowCWPopup", args, CWPopupCallback);
				}
				else
				{
					FSLogger.InfoC("[CBHome] launch_sample_popup service is not ready // ServiceManager.GetInstance().IsServiceReady(CBShowCWPopup) returns False.");
				}
			}
		}

		/// <summary>
		/// Returns true when a PIN popup is needed, whether or not the popup service was ready.
		/// False means unlocked, the wrong layout, a layer not yet ready, or an exception. On Now
		/// tiles carry their lock state in extension.is_lock. Other tiles carry
		/// additionalDataForLock.is_need_check_lock, and their content_detail.parental_rating is
		/// checked against the parental lock.
		/// </summary>
		public bool CheckPinpopup(Element element, Component tile)
		{
			try
			{
				// Until the PrinoRiaLayer instance exists and reports ready, no lock check is done
				// and the selection falls through to the next handler.
				if (PrinoRiaLayer.instance == null || !PrinoRiaLayer.instance.isReadyToRun)
				{
					return false;
				}
				if (element == null || tile == null) {
					FSLogger.InfoC("[CBHome] Element or Component is null");
					return false;
				}
				// The great-grandparent's ID names the layout. A missing ancestor gives null,
				// which is not rejected, so only a known different layout stops the check.
				string track_type = tile?.Parent?.Parent?.Parent?.ID;
				if (track_type != null && !track_type.Equals("d/media.category"))
				{
					FSLogger.InfoC("[CBHome] Layout Id is not correct !! just return  = %s1", track_type);
					return false;
				}
				if (tile != null && !string.IsNullOrEmpty(tile.ClassID))
				{
					FSLogger.InfoC("[CBHome] %s1,%s2", tile.ClassID, tile.InstanceID);
					if (!tile.InstanceID.Contains(CommonDefines.GROUP_ID_ONNOW))
					{
						var jsondata = JsonMapper.ToObject(element?.UIJson);
						Utility.PrintWholeReponse(jsondata?.ToString(), false);

						if (jsondata != null && jsondata["additionalDataForLock"] != null && jsondata["additionalDataForLock"]["is_need_check_lock"] != null)
						{
							string NeedCheckLock = jsondata["additionalDataForLock"]["is_need_check_lock"].ToString();
							FSLogger.InfoC("[CBHome] need check lock = %s1", NeedCheckLock);
							// The lock flag is compared ignoring case, so "true", "True" and
							// "TRUE" all count.
							if (NeedCheckLock.Equals("true", StringComparison.OrdinalIgnoreCase) && jsondata.ContainsKey("content_detail") && jsondata["content_detail"] != null && jsondata["content_detail"]["parental_rating"] != null)
							{
								string parental_rating = jsondata["content_detail"]["parental_rating"].ToString();

								if ((ParentLockWrapper.Instance.CheckLock(parental_rating)))
								{
									if (ServiceManager.GetInstance().IsServiceReady("CBShowPinPopup"))
									{
										Dictionary<string, string> args = new Dictionary<string, string>();
										args["tileID"] = tile.InstanceID;
										FSLogger.InfoC("[CBHome] Start InvokeService!!!");
										// Stored before InvokeService so the callback can find the
										// element to replay.
										selectedElementforPinPopup = element;
										ServiceManager.GetInstance().InvokeService("CBShowPinPopup", args, PinPopupCallback);
									}
									else
									{
										FSLogger.InfoC("[CBHome] launch_sample_popup service is not ready");
									}
									return true;
								}
								else
								{
									return false;
								}
							}
						}
					}
					else if (tile.InstanceID.Contains(CommonDefines.GROUP_ID_ONNOW))
					{
						FSLogger.InfoC("[CBHome] OnNow Contents - check Lock for PinPopup%s1", element?.UIJson?.ToString());

						var jsondata = JsonMapper.ToObject(element?.UIJson);

						// Defaulting to "False" makes a missing extension object count as
						// unlocked. The comparison with "True" is case-sensitive, so "true" is
						// treated as unlocked here.
						var bIsLock = "False";
						var item = jsondata?["extension"];
						if (item != null)
						{
							bIsLock = jsondata["extension"]["is_lock"]?.ToString();
						}
						if (bIsLock == "True")
						{
							FSLogger.InfoC("[CBHome] ----- Lock conents -----");
							if (ServiceManager.GetInstance().IsServiceReady("CBShowPinPopup"))
							{
								FSLogger.InfoC("[CBHome] Start InvokeService!!!");
								Dictionary<string, string> args = new Dictionary<string, string>();
								args["tileID"] = tile.InstanceID;
								ServiceManager.GetInstance().InvokeService("CBShowPinPopup", args, PinPopupCallback);
								selectedElementforPinPopup = element;
							}
							else
							{
								FSLogger.InfoC("[CBHome] launch_sample_popup service is not ready");
							}
							// Returns true even when the service was not ready, so the selection
							// counts as handled and the locked tile is not launched.
							return true;
						}
						else
						{
							FSLogger.InfoC("[CBHome] bIsLock is NOT True");
							return false;
						}
					}
				}
			}
			catch (Exception e)
			{
				FSLogger.ErrorC("[CBHome] Exception : %s1", e.Message);
			}
			return false;
		}

		/// <summary>
		/// Called by the popup service with a string dictionary whose contents are only logged. The
		/// stored element is replayed through PinPopupAction and then cleared, so a later callback
		/// without a new request does nothing.
		/// </summary>
		public void PinPopupCallback(object result)
		{
			FSLogger.InfoC("[CBHome]  PrinoRiaObserver PinPopupCallback");
			Dictionary<string, string> res = (Dictionary<string, string>)result;
			foreach (var pair in res)
			{
				FSLogger.DebugC("[CBHome] ########## key = %s1, value = %s2", pair.Key, pair.Value);
			}

			if (selectedElementforPinPopup != null)
			{
				PinPopupAction(selectedElementforPinPopup);
				selectedElementforPinPopup = null;
			}
		}

		/// <summary>
		/// Replays the selection after the PIN is accepted. The action type comes from
		/// PreviewManager's data for the parent tile's instance ID, while the deep-link IDs come
		/// from the element's own UIJson. Request types and unknown types go back to the tile's
		/// OnSelected.
		/// </summary>
		private void PinPopupAction(object obj)
		{
			try
			{
				Element element_ = obj as Element;
				Component viewer = element_?.Parent as Component;

				var jsondata = JsonMapper.ToObject(element_?.UIJson);

				string uicontent = PreviewManager.GetInstance().Data(viewer?.InstanceID);
				FSLogger.InfoC("[CBHome] PINS_CORRECT !!!");
				// With no preview data for the tile, nothing happens after the PIN.
				if (string.IsNullOrEmpty(uicontent))
				{
					return;
				}
				var json = JsonMapper.ToObject(uicontent);
				if (json == null)
				{
					FSLogger.InfoC("[CBHome] json is null");
					return;
				}
				FSLogger.InfoC("[CBHome] json = %s1", json.ToString());

				if (json["action_type"].ToString() == "MBR_REQUEST" || json["action_type"].ToString() == "HTTP_REQUEST")
				{
					if (obj != null && viewer != null && !string.IsNullOrEmpty(viewer.ClassID))
					{
						FSLogger.InfoC("[CBHome] PIN Correct, Get Tile, OnSelct - %s1", viewer.ClassID);
						viewer.OnSelected(element_);
						viewer = null;
					}
					else
					{
						FSLogger.InfoC("[CBHome] Failed to get Tile Object!!");
					}
				}
				else if ((string)json["action_type"] == "TVPLUS_TUNE")
				{
					if (CommonFunctions.Instance.TuneTVPlusChannel(json))
					{
						// The caller is recorded only after a successful tune.
						// TryExecuteTuneOrDeepLink, by contrast, writes it before tuning and
						// whatever the result.
						Tizen.TV.System.Vconf.SetString(CommonDefines.VCONF_MEMORY_APPLICATIONS_SET_SERVICE_CALLER, "ug_home_content_click");
					}
				}
				else if ((string)json["action_type"] == "LIVETOTTDIRECTDEEPLINK")
				{
					var appId = jsondata["extra_app_id"]?.ToString();
					var contentId = jsondata["deeplink_id"]?.ToString();
					AppLaunch(appId, contentId);
				}
				else if (viewer != null && !string.IsNullOrEmpty(viewer.ClassID))
				{
					FSLogger.InfoC("[CBHome] PIN Correct, Get Tile, OnSelct, tile.ClassID: %s1", viewer.ClassID);
					viewer.OnSelected(element_);
					viewer = null;
				}
			}
			catch (Exception e)
			{
				FSLogger.ErrorC("[CBHome] Exception : %s1", e.Message);
			}
		}

		/// <summary>
		/// Expects the "kpiData" and "data" keys; a missing key throws KeyNotFoundException, which
		/// is not caught here. The KPI is sent first and then "data" is saved as the new preference
		/// setting.
		/// </summary>
		private void PreferPopupCallback(object result)
		{
			Dictionary<string, string> res = (Dictionary<string, string>)result;
			foreach (var pair in res)
			{
				FSLogger.DebugC("[CBHome] ########## key = %s1, value = %s2", pair.Key, pair.Value);
			}
			PreferenceMgr.Instance.SendPreferKPI(res["kpiData"].ToString());
            PreferenceMgr.Instance.SavePreferSetting(res["data"].ToString());
		}

		/// <summary>
		/// Same contract as PreferPopupCallback, applied to the continue-watching KPI and setting,
		/// which is saved and then applied.
		/// </summary>
		private void CWPopupCallback(object result)
		{
			Dictionary<string, string> res = (Dictionary<string, string>)result;
			foreach (var pair in res)
			{
				FSLogger.DebugC("[CBHome] ########## key = %s1, value = %s2", pair.Key, pair.Value);
			}
			ContinueWatchingMgr.Instance.SendCheckCPItemsKPI(res["kpiData"].ToString());
            ContinueWatchingMgr.Instance.SaveCWSettingandUpdate(res["data"].ToString());
		}
	    
		/// <summary>
		/// Acts only on tiles whose class ID contains d/dhcategory or d/webapp.layer.tile and whose
		/// JSON has a non-null action_play_url and an action_type. It returns true for TVPLUS_TUNE
		/// and LIVETOTTDIRECTDEEPLINK whether or not the tune or launch succeeded. Other action
		/// types return false, and exceptions such as null JSON are logged and give false.
		/// </summary>
		public static bool TryExecuteTuneOrDeepLink(Element element, Component tile)
		{
			try
			{
				if (element == null || tile == null)
				{
					FSLogger.InfoC("[CBHome] Element or Component is null");
					return false;
				}
				string track_type = tile?.Parent?.Parent?.Parent?.ID;
				if (track_type != null && !track_type.Equals("d/media.category"))
				{
					FSLogger.InfoC("[CBHome] Layout id is wrong. just return ");
					return false;
				}
				if (element != null && tile != null && !string.IsNullOrEmpty(tile.ClassID))
				{
					if (tile.ClassID.Contains("d/dhcategory")
						|| tile.ClassID.Contains("d/webapp.layer.tile"))
					{
						var json = JsonMapper.ToObject(element?.UIJson);

						FSLogger.InfoC("[CBHome] %s1", json?.ToString());

						if (json.ContainsKey("action_play_url") && (json["action_play_url"] != null) && (json.ContainsKey("action_type")))
						{
							if (json["action_type"].ToString() == "TVPLUS_TUNE")
							{
								Tizen.TV.System.Vconf.SetString(CommonDefines.VCONF_MEMORY_APPLICATIONS_SET_SERVICE_CALLER, "ug_home_content_click");
								CommonFunctions.Instance.TuneTVPlusChannel(json);
							}
							else if (json["action_type"].ToString() == "LIVETOTTDIRECTDEEPLINK")
							{
								var appId = json["extra_app_id"]?.ToString();
								var contentId = json["deeplink_id"]?.ToString();
								AppLaunch(appId, contentId);
							}
							else
							{
								return false;
							}
							return true;
						}
					}
				}
				return false;
			}
			catch (Exception e)
			{
				FSLogger.InfoC("[CBHome] %s1", e.Message);
				return false;
			}
		}

		/// <summary>
		/// If the app is not installed, this opens the store app on the detail page for appId,
		/// naming this app as the caller and as the app to relaunch below it. Otherwise it builds a
		/// live OTT payload from the two IDs and launches the app's common preview. A null or empty
		/// appId counts as not installed and takes the store path.
		/// </summary>
		public static void AppLaunch(string appId, string contentId)
		{
			if (!IsAppInstalled(appId))
			{
				try
				{
					Dictionary<string, string> dict = new Dictionary<string, string>();
					dict.Add("Sub_Menu", "detail");
					dict.Add("widget_id", appId);
					dict.Add("caller_id", "com.quavilor.tv.ContentsBrowser");
					dict.Add("__K_RELOCATE_BELOW", "com.quavilor.tv.ContentsBrowser");
					FSLogger.InfoC("[CBHome] launch com.quavilor.tv.store panel for not installed app");
					AppLauncher.LaunchApp("com.quavilor.tv.store", dict, false);
				}
				catch (Exception e)
				{
					FSLogger.InfoC("[CBHome] error is: %s1", e.Message);
				}
			}
			else
			{
				FSLogger.InfoC("[CBHome] LaunchContentPreview = %s1, contentId = %s2", appId, contentId);
				var payload = Utility.MakeLiveOttPayload(appId, contentId);
				AppLauncher.LaunchCommonPreview(appId, payload);
			}
		}

		/// <summary>
		/// Installed means the downloadable app database returns an entry for the ID; a lookup
		/// exception is treated as not installed.
		/// </summary>
		public static bool IsAppInstalled(string appId)
		{
			try
			{
				if(string.IsNullOrEmpty(appId)){
					return false;
				}
				var app = new AppDB().GetDownloadableApp(appId);
				FSLogger.InfoC("[CBHome] app exist = %s1", app != null ? "TRUE": "FALSE");
				return app != null ? true : false ;
			}
			catch (Exception e)
			{

				FSLogger.InfoC("[CBHome] %s1app is not installed!! Exception = %s2", appId, e.Message);
				return false;
			}
		
		}


		/// <summary>
		/// Takes the element alone and uses its parent component as the tile. It tunes only when
		/// action_type is TVPLUS_TUNE, content_detail is present and non-null, and there is no
		/// stored_id key. The caller is written to vconf before tuning, and true is returned
		/// without checking the tune result.
		/// </summary>
		public bool CheckTVPlusContents(object obj)
		{
			try
			{
				if (obj == null)
				{
					FSLogger.ErrorC("[CBHome] obj is null just return");
					return false;
				}


				Element element_ = obj as Element;
				Component viewer = element_?.Parent as Component;

				string track_type = viewer?.Parent?.Parent?.Parent?.ID;
				if (track_type != null && !track_type.Equals("d/media.category"))
				{
					FSLogger.InfoC("[CBHome] Wrong layout ID. just return");
					return false;
				}
				if (element_ != null && viewer != null && !string.IsNullOrEmpty(viewer.ClassID))
				{
					if (viewer.ClassID.Contains("d/dhcategory")
						|| viewer.ClassID.Contains("d/webapp.layer.tile"))
					{
						var json = JsonMapper.ToObject(element_?.UIJson);

						FSLogger.InfoC("[CBHome] %s1", json?.ToString());
						if (json != null && (!json.ContainsKey("stored_id")) && json.ContainsKey("content_detail") &&
						json["content_detail"] != null && json["action_type"].ToString().Equals("TVPLUS_TUNE"))
						{
							FSLogger.InfoC("[CBHome] action_play_url = %s1", json["action_play_url"]?.ToString());
							Tizen.TV.System.Vconf.SetString(CommonDefines.VCONF_MEMORY_APPLICATIONS_SET_SERVICE_CALLER, "ug_home_content_click");
							CommonFunctions.Instance.TuneTVPlusChannel(json);
							return true;
						}
					}
				}

				return false;
			}
			catch (Exception e)
			{
				FSLogger.ErrorC("[CBHome] %s1", e.Message);
				return false;
			}
		}

	}
}
