/*
 * Turns home-screen component events into tile launches and KPI analytics events. The singleton
 * subscribes to ComponentObserver when it is constructed. OnCompPreCondition then filters each
 * event by whether PrinoRiaLayer is ready and by the owning component's ID. A selection queues
 * click logging and a debug hook on a worker thread and then launches the tile; a show queues
 * impression logging. The click and impression paths read the element's UIJson, choose a branch by
 * component ClassID and JSON "type", fill a dictionary of log fields, and pass it to CBKPILogger
 * or KPIDataManager. ViewingAgree chooses between the VW_ event, which carries entity and track
 * fields, and the plain event. Most impression paths report a component ID only once, recording it
 * in the static ImpressionLogTable.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.SourceList;
using Tizen.TV.Service.Sso;
using ContentsBrowser.Common;
using System.Collections.Generic;
using System.Globalization;

namespace ContentsBrowser
{
	/// <summary>
	/// Registered as a component listener. Only OnCompPreCondition does any work; the
	/// post-condition and notify callbacks are empty.
	/// </summary>
	public class PrinoRiaObserver : Singleton<PrinoRiaObserver>, IComponentListener
	{
		Element selectedElementforPinPopup;

		/// <summary>
		/// Keyed by component ID, and the value is always "true", so it works as a set of
		/// components whose impression was already sent. Being static, it is shared by every
		/// caller, and nothing in this class removes keys.
		/// </summary>
		public static Dictionary<string, string> ImpressionLogTable = new Dictionary<string, string>();

		/// <summary>
		/// Event bits this listener subscribes with. The finalizer passes the same mask to
		/// unsubscribe, so the two calls must stay in step.
		/// </summary>
		private readonly uint mask = Mask.EventType.Selected | Mask.EventType.Show | Mask.EventType.Hide | Mask.EventType.Focused;
		/// <summary>
		/// Private, so the instance comes only through the Singleton base. Construction is what
		/// registers the listener, so no events arrive until the instance has been created once.
		/// </summary>
		private PrinoRiaObserver()
		{
			FSLogger.InfoC("[CBHome]");

			Singleton<ComponentObserver>.GetInstance().SubscribeListener(this, mask);
		}

		/// <summary>
		/// Unsubscribes with the constructor's mask. As a finalizer it runs only when the runtime
		/// finalizes the object, not at any fixed point.
		/// </summary>
		~PrinoRiaObserver()
		{
			FSLogger.InfoC("[CBHome]");

			Singleton<ComponentObserver>.GetInstance().UnsubscribeListener(this, mask);
		}

		/// <summary>
		/// Returns true only when a SELECTED event ends in a successful launch. Every other path
		/// returns false, including every filtered-out event.
		/// </summary>
		public bool OnCompPreCondition(CompEventType eventType, object obj)
		{
			// Until PrinoRiaLayer exists and reports ready, all events are ignored.
			if (PrinoRiaLayer.instance == null || !PrinoRiaLayer.instance.isReadyToRun)
			{
				return false;
			}

			// obj is expected to be an Element whose Parent is the Component. Anything else yields
			// null and ends at the next check.
			Element element = obj as Element;
			Component componentData = element?.Parent as Component;

			if (componentData == null || string.IsNullOrEmpty(componentData.ID))
			{
                return false;
			}

            FSLogger.InfoC("[CBHome] componentData.ID = %s1", componentData.ID);

			// Only components whose ID contains one of these six fragments pass. It is a substring
			// test, so an ID holding "s/livetv.row" anywhere qualifies. The filter runs before the
			// switch, so LanguageChanged events are subject to it as well.
			if (!componentData.ID.Contains("d/webapp") && 
			    !componentData.ID.Contains("d/dhcategory") && 
			    !componentData.ID.Contains("WelrolorTile_GROUP_ID_ONNOW") && 
			    !componentData.ID.Contains("s/livetv.recommended_pig") && 
			    !componentData.ID.Contains("s/livetv.row") && 
			    !componentData.ID.Contains("d/sponsoredrow"))
			{
				FSLogger.InfoC("[CBHome] componentData is not contain media ID. just return");
				return false;
			}

			switch (eventType)
			{

				// Logging is queued to the worker thread and the launch runs right after on this
				// thread. The two are therefore not ordered against each other, and slow logging
				// never delays the launch.
				case CompEventType.SELECTED:	// Click Event , Trick :: Send Ack First, and Run Service Launch
					{
						// [OKTEHO-1631] Just KPILOG 001/221228, Temporal Fix the VK Send Timing (Post Condition -> Pre Condition)
						CBThreadMgr.Instance.SendTaskToWorkerThread(new WorkerTask((o) =>
						{
							// The task uses the element and component captured from this call.
							// Both methods repeat the readiness and null checks because the task
							// may run after state has changed.
							TrySendContentClickKPILog(element, componentData);
							TryExecuteDebugFunction(element, componentData);
							return null;
						}), null);

						// The result of LaunchEverything becomes the pre-condition result.
						if (ServiceLauncher.Instance.LaunchEverything(element, componentData))
						{
							return true;
						}
						return false;
					}
				// Impressions are logged asynchronously; the event itself still falls through to
				// return false.
				case CompEventType.SHOW:
					{
						// [OKTEHO-1631] Just KPILOG 003/221228,(duplicated) Temporal Fix the Impression VK Send Timing (Post Condition -> Pre Condition)
						CBThreadMgr.Instance.SendTaskToWorkerThread(new WorkerTask((o) =>
						{
							TrySendImpressionKPILog(element, componentData);
							return null;
						}), null);				
						break;
					}
				case CompEventType.LanguageChanged:
					{
						// Language-change work happens only while DeviceInfo is waiting for one.
						if (DeviceInfo.Instance.bWaitLangChanged)
						{
							ProcessLangChange();
						}
					}
					break;
				// Focus is part of the subscription but produces no action.
				case CompEventType.FOCUSED:
					{
						break;
					}
			}
			return false;
		}

		/// <summary>
		/// Handles a language change that arrived before the delay timer fired. It resets
		/// DeviceInfo's language timer to its default and stops the pending LANGUAGE_CHANGE timer,
		/// so the timer path does not repeat the refresh done here.
		/// </summary>
		private void ProcessLangChange()
		{
			FSLogger.InfoC("[CBHome] language changed, but not reach delay timer");
			DeviceInfo.Instance.SetLangChangeDefaultTimer();
			TimerMgr.Instance.StopTimer(TimerMgr.TIMER_TYPE.LANGUAGE_CHANGE);

			CBConfig.UG_SUPPORT_TYPE supportType = CBConfig.UGSupportType;
			// UMD support refetches from the server and CW support reparses continue-watching
			// data. Any other support type gets no refresh.
			if (supportType == CBConfig.UG_SUPPORT_TYPE.UMD_SUPPORT)
			{
				ServerRequestMgr.Instance.FetchDataSRM(false);
			}
			else if (supportType == CBConfig.UG_SUPPORT_TYPE.CW_SUPPORT)
			{
				ContinueWatchingMgr.Instance.ParseUnsupportCWData(null);
			}
		}

		/// <summary>
		/// Hidden debug trigger: each click on a tile whose UIJson type is VPCBOptions raises a
		/// counter in PrinoRiaLayer, and particular counts fire actions. The second such click
		/// refreshes cache data for debugging. The fifth loads debugging cache data from a USB
		/// file. The seventh saves debug info and starts the continue-watching test timer.
		/// </summary>
		public void TryExecuteDebugFunction(Element element, Component tile)
		{
			try
			{
				if (PrinoRiaLayer.instance == null || !PrinoRiaLayer.instance.isReadyToRun)
				{
					return;
				}

				if (element == null || tile == null)
				{
					FSLogger.InfoC("[CBHome] Element or Component is null");
					return;
				}

				SafeJsonElement jsonData = ContentsBrowser.Common.JsonMapper.ToObject(element?.UIJson);

				// A missing or null type skips the counter entirely, so clicks on other tiles
				// never count.
				if (jsonData != null && jsonData.ContainsKey("type") && jsonData["type"] != null && jsonData["type"].Equals("VPCBOptions"))
				{
					FSLogger.InfoC("[CBHome] Try Save Debug Info");
					PrinoRiaLayer.instance.IncreaseDebugCount();

					// The checks are exact equality, so each action fires only when the count
					// reads exactly that value.
					if (PrinoRiaLayer.instance.GetDebugCount() == 2)
					{
						CommonFunctions.Instance.UpdateCacheDataForDebugging();
					}

					if (PrinoRiaLayer.instance.GetDebugCount() == 5)
					{
						CommonFunctions.Instance.UpdateCacheDataForDebuggingUsedUSBFile();
					}
					else if (PrinoRiaLayer.instance.GetDebugCount() == 7)
					{
						// Count 7 also sets the continue-watching test flag before starting the
						// timer that calls DelayUpdateContinueWatchingTimerTick.
						PrinoRiaLayer.instance.SaveDebugInfo();

						//ContinueWatching Test Scenario
						ContinueWatchingMgr.continueWatchingTestFlag = true;

						TimerMgr.Instance.StartTimer(TimerMgr.TIMER_TYPE.UPDATE_CONTINUE_WATCHING_DATA, CommonDefines.TIMER_UPDATE_CONTINUE_WATCHING, ContinueWatchingMgr.Instance.DelayUpdateContinueWatchingTimerTick);
					}
				}
			}
			catch (Exception ex)
			{
				// Errors are only logged, so a failing debug step ends the worker task quietly.
				FSLogger.ErrorC("[CBHome] %s1", ex.Message);
			}
		}

		/// <summary>
		/// Builds one click KPI event for a selected tile. The ClassID and the UIJson fields pick
		/// one of four branches: sponsored preview, OnNow preview, row content with content_detail
		/// (split further by type), or a dedicated app row tile keyed by stored_id. Each branch
		/// fills cp, pp, group and entity fields, then sends the VW_ or plain event depending on
		/// ViewingAgree.
		/// </summary>
		public void TrySendContentClickKPILog(Element element, Component tile)
		{
			try
			{
				FSLogger.InfoC("[CBHome] TrySendContentClickKPILog");
				if (PrinoRiaLayer.instance == null || !PrinoRiaLayer.instance.isReadyToRun)
				{
					return;
				}

				if (element == null || tile == null)
				{
					FSLogger.InfoC("[CBHome] Element or Component is null");
					return;
				}

				// The component three Parent levels above the tile is taken as the page. A null
				// page is let through; only a known page other than d/media.category stops the
				// log.
				string pageName = tile?.Parent?.Parent?.Parent?.ID;
				if (pageName != null && !pageName.Equals("d/media.category"))
				{
					// return when launches from other pages.
                    FSLogger.InfoC("[CBHome] Layout Id is not correct !! just return %s1", pageName);
					return;
				}
                
                FSLogger.InfoC("[CBHome] tile?.InstanceID = %s1", tile?.InstanceID);

				// element and tile were checked above, so only the ClassID test matters here. This
				// path uses Contains, unlike the exact matches in the impression path.
				if (element != null && tile != null && !string.IsNullOrEmpty(tile.ClassID))
				{
					if (tile.ClassID.Contains("d/dhcategory") ||
						tile.ClassID.Contains("d/webapp.layer.tile") ||
						tile.ClassID.Contains("s/livetv.recommended_pig") ||
						tile.ClassID.Contains("d/sponsoredrow"))
					{
						SafeJsonElement jsonData = ContentsBrowser.Common.JsonMapper.ToObject(element?.UIJson);
						FSLogger.InfoC("[CBHome] %s1", jsonData?.ToString());  //JSON text
						// The sponsored preview is matched exactly and goes to CollectADClickEvent
						// whatever its JSON type is.
						if (tile.ClassID.Equals("d/sponsoredrow.layer.preview"))
						{
							CollectADClickEvent(jsonData, tile);
						}
						else if (jsonData != null && jsonData.ContainsKey("type") && jsonData["type"] != null && jsonData["type"].Equals("HomeVideoPreview")) //OnNow case
						{
							// OnNow tile, in one of two layouts. When content_detail carries
							// track_id, position and tracking come from content_detail. Otherwise
							// the fields are rebuilt from DeviceInfo, ViewModel and the tile's
							// place in its row.
							FSLogger.InfoC("[CBHome] OnNow Case !!!!!!!!!!");
							var kpiLogData = new Dictionary<string, object>();
							if (jsonData.ContainsKey("content_detail") && jsonData["content_detail"] != null && jsonData["content_detail"].ContainsKey("track_id"))
							{
								FSLogger.InfoC("OnNow Content Detail Exist !!!");
								kpiLogData["cp"] = "CBHome";
								kpiLogData["pp"] = "";
								kpiLogData["group_tag"] = jsonData["content_detail"]["row_identifier"]?.ToString();
								kpiLogData["group_title"] = jsonData["content_detail"]["category_title"]?.ToString();
								// Parentheses are stripped from positions, so "(2/5)" becomes
								// "2/5".
								kpiLogData["group_pos"] = jsonData["content_detail"]["category_position"]?.ToString().Replace("(", "").Replace(")", "");

								int entityIndex = 0;
								string entityPositionX = "";
								int rowCount = 0;
								if (tile != null)
								{
									tile.PositionIndex(ref entityIndex, ref entityPositionX, ref rowCount);
								}
								// In this layout entity_pos is taken from contents_position in the
								// JSON.
								kpiLogData["entity_pos"] = jsonData["content_detail"]["contents_position"]?.ToString().Replace("(", "").Replace(")", "");

								// action_info joins the tune prefix and the subtitle with a colon.
								// A null subtitle concatenates as empty, leaving only the prefix
								// and the colon.
								kpiLogData["action_info"] = CommonDefines.ACTION_INFO_TUNE + ":" + jsonData["subtitle"]?.ToString(); //OKTEHO-1962

								// ViewingAgree must be exactly the string "true" to add entity_id
								// and track_info and send the VW_ event. Any other value sends
								// CONTENT_CLICK without those fields.
								if (DeviceInfo.Instance.ViewingAgree == "true")
								{
									kpiLogData["entity_id"] = jsonData["content_detail"]["program_id"].ToString();
									// track_id is rewritten with ";" to "," and "=" to ":", so
									// "a=1;b=2" becomes "a:1,b:2".
									kpiLogData["track_info"] = jsonData["content_detail"]["track_id"]?.ToString().Replace(";", ",").Replace("=", ":");  //OKTEHO-1960
									CBKPILogger.AddEventLog("VW_CONTENT_CLICK", kpiLogData);
								}
								else
								{
									CBKPILogger.AddEventLog("CONTENT_CLICK", kpiLogData);
								}
							}
							else
							{
								//OKTEHO-1871
								FSLogger.InfoC("OnNow Content Detail Not Exist !!!");
								string groupPositionValue = "";

								// If DedicatedRowPosition is null the lookup is skipped and
								// group_pos stays empty. Otherwise group_pos is whatever the
								// lookup writes for the "OnNow" key.
								ViewModel.DedicatedRowPosition?.TryGetValue("OnNow", out groupPositionValue);
								kpiLogData["cp"] = "CBHome";
								kpiLogData["pp"] = "";
								// Falls back to "OnNow" when DeviceInfo holds no group tag.
								kpiLogData["group_tag"] = string.IsNullOrEmpty(DeviceInfo.onNowGroupTag) ? "OnNow" : DeviceInfo.onNowGroupTag;
								kpiLogData["group_title"] = "OnNow";
								kpiLogData["group_pos"] = groupPositionValue?.Replace("(", "").Replace(")", "");

								int entityIndex = 0;
								string entityPositionX = "";
								int rowCount = 0;
								if (tile != null)
								{
									tile.PositionIndex(ref entityIndex, ref entityPositionX, ref rowCount);
								}
								// One is added to the index from PositionIndex, so an index of 2
								// in a row of 10 gives "3/10".
								kpiLogData["entity_pos"] = (entityIndex + 1).ToString() + "/" + rowCount.ToString();

								kpiLogData["action_info"] = CommonDefines.ACTION_INFO_TUNE + ":" + jsonData["subtitle"]?.ToString(); // 2023-02-10: updated [13.8 contents_click_entity.xls] contents_click_entity 양식 at STBDCM-5199 , updated "Channel Number"

								if (DeviceInfo.Instance.ViewingAgree == "true")
								{
									// Without content_detail, the tile's InstanceID stands as
									// entity_id and track_info is sent empty.
									kpiLogData["entity_id"] = tile?.InstanceID;
									kpiLogData["track_info"] = "";
									CBKPILogger.AddEventLog("VW_CONTENT_CLICK", kpiLogData);
								}
								else
								{
									CBKPILogger.AddEventLog("CONTENT_CLICK", kpiLogData);
								}
							}
						}
						else if (jsonData != null && !jsonData.ContainsKey("stored_id") && jsonData.ContainsKey("content_detail") && jsonData["content_detail"] != null)
						{
							// Rows with content_detail and no stored_id need a type to choose the
							// sub-branch; a null type sends nothing.
							if (jsonData["type"] == null)
							{
								FSLogger.InfoC("[CBHome] type is null. return");
								return;
							}
							var kpiLogData = new Dictionary<string, object>();
							kpiLogData["cp"] = "CBHome";
							kpiLogData["pp"] = "";
							kpiLogData["group_tag"] = jsonData["content_detail"]["row_identifier"]?.ToString();
							kpiLogData["group_title"] = jsonData["content_detail"]["category_title"]?.ToString();
							kpiLogData["group_pos"] = jsonData["content_detail"]["category_position"]?.ToString().Replace("(", "").Replace(")", "");
							kpiLogData["entity_pos"] = jsonData["content_detail"]["contents_position"]?.ToString().Replace("(", "").Replace(")", "");

							// Continue-watching click. action_info is a deeplink built from
							// extra_app_id; failing that, from program_id with the same ";"/"="
							// rewrite; failing both, it is empty.
							if (jsonData["type"].Equals("VPCBContinueWatching"))
							{
								FSLogger.InfoC("[CBHome] Click ContinueWatching Contents");

								string extraAppIdValue = "";
								if (jsonData.ContainsKey("extra_app_id") && !string.IsNullOrEmpty(jsonData["extra_app_id"].ToString()))
								{
									extraAppIdValue = jsonData["extra_app_id"].ToString();
									kpiLogData["action_info"] = CommonDefines.ACTION_INFO_DEEPLINK + ":" + jsonData["extra_app_id"].ToString();       //OKTEHO-1909

									// For the three TV Plus app IDs, the service-caller vconf key
									// is also set to "ug_home_content_click".
									if (extraAppIdValue == CommonDefines.APP_ID_TVPLUS_DEEPLINKER || extraAppIdValue == CommonDefines.APP_ID_TVPLUS_KR || extraAppIdValue == CommonDefines.APP_ID_TVPLUS_US)
									{
										FSLogger.InfoC("[CBHome] CW TVPlus Case");
										Tizen.TV.System.Vconf.SetString(CommonDefines.VCONF_MEMORY_APPLICATIONS_SET_SERVICE_CALLER, "ug_home_content_click"); // OKTEHO-3599 / 04.047 Vconf At CB part
									}
								}
								else if (jsonData.ContainsKey("program_id") && jsonData["program_id"] != null)
								{
									extraAppIdValue = jsonData["program_id"].ToString().Replace(";", ",").Replace("=", ":"); //OKTEHO-2001
									kpiLogData["action_info"] = CommonDefines.ACTION_INFO_DEEPLINK + ":" + jsonData["program_id"].ToString().Replace(";", ",").Replace("=", ":"); //OKTEHO-1909, OKTEHO-2001
								}
								else
								{
									kpiLogData["action_info"] = "";
								}

								if (DeviceInfo.Instance.ViewingAgree == "true")
								{
									kpiLogData["entity_id"] = jsonData["content_detail"]["program_title"]?.ToString();
									kpiLogData["track_info"] = jsonData["content_detail"]["track_id"]?.ToString().Replace(";", ",").Replace("=", ":");
									CBKPILogger.AddEventLog("VW_CONTENT_CLICK", kpiLogData);
								}
								else
								{
									CBKPILogger.AddEventLog("CONTENT_CLICK", kpiLogData);
								}
								// This early return skips the IsTVPlus vconf step at the end of
								// the branch, which the other types do reach.
								return;
							}
							else if (jsonData["type"].Equals("BookmarkContent"))
							{
								FSLogger.InfoC("[CBHome]  Click Bookmark actionPlayURL = %s1", jsonData["action_play_url"]?.ToString());
								// action_play_url may arrive as a JSON object or as text. Text is
								// parsed first so that group_type can be read from it.
								SafeJsonElement actionPlayURLData = jsonData["action_play_url"];
								if (actionPlayURLData?.IsObject == false)
								{
									actionPlayURLData = ContentsBrowser.Common.JsonMapper.ToObject(actionPlayURLData.ToString());
								}

								string pageFlag = "";
								if (actionPlayURLData != null)
								{
									FSLogger.InfoC("[CBHome] convert action Play URL = %s1", actionPlayURLData != null ? actionPlayURLData.ToString() : null);
									pageFlag = actionPlayURLData["group_type"]?.ToString();
								}

                                FSLogger.InfoC("[CBHome] pageFlag = %s1", pageFlag);

                                // After trimming, "Content" maps to the dense-grid detail page and
                                // "Group" to the second-level page. An empty group_type sets no
                                // action_info at all.
                                if (!string.IsNullOrEmpty(pageFlag))
								{
									if (pageFlag.Trim().Equals("Content"))
									{
										kpiLogData["action_info"] = CommonDefines.ACTION_INFO_PAGE + ":CBDetail:DenseGrid";
									}
									else if (pageFlag.Trim().Equals("Group"))
									{
										kpiLogData["action_info"] = CommonDefines.ACTION_INFO_PAGE + ":CBDetail:SecondLevel";
									}
									else
									{
										kpiLogData["action_info"] = CommonDefines.ACTION_INFO_PAGE + "CBDetail:Bookmark:notDefined";
									}
								}

								// Bookmark, search and options tiles report ENTITY_CLICK events,
								// with entity_title in place of entity_id.
								if (DeviceInfo.Instance.ViewingAgree == "true")
								{
									kpiLogData["entity_title"] = jsonData["title"]?.ToString();
									kpiLogData["track_info"] = jsonData["content_detail"]["track_id"]?.ToString().Replace(";", ",").Replace("=", ":");
									CBKPILogger.AddEventLog("VW_ENTITY_CLICK", kpiLogData);
								}
								else
								{
									CBKPILogger.AddEventLog("ENTITY_CLICK", kpiLogData);
								}
							}
							else if (jsonData["type"].Equals("VPCBSearchShortcut"))
							{
								// action_info is set only for the search-all app; any other
								// extra_app_id leaves it out.
								if (jsonData["extra_app_id"].Equals("com.quavilor.tv.searchall"))
								{
									FSLogger.InfoC("[CBHome] Click Search Icon");
									kpiLogData["action_info"] = CommonDefines.ACTION_INFO_DEEPLINK + ":com.quavilor.tv.searchall"; //OKTEHO-1909
								}

								if (DeviceInfo.Instance.ViewingAgree == "true")
								{
									kpiLogData["entity_title"] = jsonData["title"]?.ToString();
									kpiLogData["track_info"] = jsonData["content_detail"]["track_id"]?.ToString().Replace(";", ",").Replace("=", ":");
									CBKPILogger.AddEventLog("VW_ENTITY_CLICK", kpiLogData);
								}
								else
								{
									CBKPILogger.AddEventLog("ENTITY_CLICK", kpiLogData);
								}
							}
							else if (jsonData["type"].Equals("VPCBOptions"))
							{
								FSLogger.InfoC("[CBHome] Click Options Contents");
								// The description picks the action: the lock tile deeplinks to the
								// menu app, and the prefer and CW tiles name local popups. Any
								// other description leaves action_info out.
								if (jsonData.ContainsKey("description") && !string.IsNullOrEmpty(jsonData["description"].ToString()))
								{
									FSLogger.InfoC("[CBHome] desc = %s1", jsonData["description"]?.ToString());
									if (jsonData["description"].ToString() == "Options_Tile_Lock")
									{
										kpiLogData["action_info"] = CommonDefines.ACTION_INFO_DEEPLINK + ":org.tizen.menu"; //OKTEHO-1909
									}
									else if (jsonData["description"].ToString() == "Options_Tile_Prefer")
									{
										kpiLogData["action_info"] = CommonDefines.ACTION_INFO_PAGE + ":PreferPopup"; // Local Popup Case ***
									}
									else if (jsonData["description"].ToString() == "Options_Tile_CW")
									{
										kpiLogData["action_info"] = CommonDefines.ACTION_INFO_PAGE + ":CWPopup"; // Local Popup Case ***
									}
								}

								if (DeviceInfo.Instance.ViewingAgree == "true")
								{
									kpiLogData["entity_title"] = jsonData["title"]?.ToString();
									kpiLogData["track_info"] = jsonData["content_detail"]["track_id"]?.ToString().Replace(";", ",").Replace("=", ":");
									CBKPILogger.AddEventLog("VW_ENTITY_CLICK", kpiLogData);
								}
								else
								{
									CBKPILogger.AddEventLog("ENTITY_CLICK", kpiLogData);
								}
							}
							else
							{
								// Self Contents Click Case (at DRAX App) :: Dense Grid 
								FSLogger.InfoC("[CBHome] Click contents programid = %s1", jsonData["content_detail"]["program_id"]?.ToString());

								// For TUNER_REQUEST, a TV Plus item tunes by program_id and an
								// on-air item tunes by the channelNum read from action_play_url.
								// Both flags compare case-insensitively. Any other action type
								// gets a CBDetail page action only when extra_app_id is the detail
								// app.
								if (jsonData["action_type"].ToString().Equals("TUNER_REQUEST"))
								{
                                    string isTVPlus = jsonData["content_detail"]["IsTVPlus"]?.ToString();
                                    string isOnNow = jsonData["content_detail"]["on_air"]?.ToString();

                                    if (!string.IsNullOrEmpty(isTVPlus) && isTVPlus.Equals("true", StringComparison.OrdinalIgnoreCase))
                                    {
                                        kpiLogData["action_info"] = CommonDefines.ACTION_INFO_TUNE + ":" + jsonData["content_detail"]["program_id"]?.ToString();
                                    }
                                    else if (!string.IsNullOrEmpty(isOnNow) && isOnNow.Equals("true", StringComparison.OrdinalIgnoreCase))
                                    {
                                        SafeJsonElement actionPlayURLData = jsonData["action_play_url"];
                                        if (actionPlayURLData?.IsObject == false)
                                        {
                                            actionPlayURLData = ContentsBrowser.Common.JsonMapper.ToObject(actionPlayURLData.ToString());
                                        }

                                        string channelNumber = "";
                                        if (actionPlayURLData != null)
                                        {
                                            FSLogger.InfoC("[CBHome] convert action Play URL = %s1", actionPlayURLData != null ? actionPlayURLData.ToString() : null);
                                            channelNumber = actionPlayURLData["channelNum"]?.ToString();
                                        }
                                        kpiLogData["action_info"] = CommonDefines.ACTION_INFO_TUNE + ":" + channelNumber;
                                    }
                                }
								else if (jsonData["extra_app_id"].ToString().Equals("com.quavilor.tv.ContentsBrowserDetail"))
								{
									kpiLogData["action_info"] = CommonDefines.ACTION_INFO_PAGE + ":CBDetail"; //DRAX Detail Dense Grid Page
								}

								if (DeviceInfo.Instance.ViewingAgree == "true")
								{
									kpiLogData["entity_id"] = jsonData["content_detail"]["program_id"]?.ToString();
									kpiLogData["track_info"] = jsonData["content_detail"]["track_id"]?.ToString().Replace(";", ",").Replace("=", ":");
									CBKPILogger.AddEventLog("VW_CONTENT_CLICK", kpiLogData);
								}
								else
								{
									CBKPILogger.AddEventLog("CONTENT_CLICK", kpiLogData);
								}
							}

							// Unlike the case-insensitive check above, this needs IsTVPlus to be
							// exactly "true" before it sets the service-caller vconf key.
							if (jsonData["content_detail"]["IsTVPlus"]?.ToString() == "true")
							{
								FSLogger.InfoC("[CBHome] IsTVPlus true !!!");
								//KPI Logger Only
								Tizen.TV.System.Vconf.SetString(CommonDefines.VCONF_MEMORY_APPLICATIONS_SET_SERVICE_CALLER, "ug_home_content_click"); // OKTEHO-3599 / 04.047 Vconf At CB part
							}
						}
						else if (jsonData != null)
						{
							// No content_detail, or a stored_id present: handled as a dedicated
							// app row tile. Its group tag, title and deeplink action all derive
							// from stored_id.
							FSLogger.InfoC("[CBHome] Click Contents = %s1", jsonData["stored_id"]?.ToString());
							var kpiLogData = new Dictionary<string, object>();
							string groupPositionValue = "";

							ViewModel.DedicatedRowPosition?.TryGetValue(jsonData["stored_id"]?.ToString(), out groupPositionValue);
							FSLogger.InfoC("[CBHome] groupPositionValue = %s1", groupPositionValue);
							kpiLogData["pp"] = "";
							kpiLogData["cp"] = "CBHome";
							kpiLogData["group_pos"] = groupPositionValue?.Replace("(", "").Replace(")", "");
							// group_tag is PREFIX_STR_FOR_DEDICATED_ROW followed by stored_id.
							kpiLogData["group_tag"] = CommonDefines.PREFIX_STR_FOR_DEDICATED_ROW + jsonData["stored_id"]?.ToString();
							kpiLogData["group_title"] = Utility.GetAppTitleForKPILog(jsonData["stored_id"]?.ToString());
							kpiLogData["action_info"] = CommonDefines.ACTION_INFO_DEEPLINK + ":" + jsonData["stored_id"]?.ToString(); //OKTEHO-1909
							int entityIndex = 0;
							string entityPositionX = "";
							int rowCount = 0;

							if (tile != null)
							{
								tile.PositionIndex(ref entityIndex, ref entityPositionX, ref rowCount);
							}

							// Same position rule as above: index 0 in a row of 4 gives "1/4".
							kpiLogData["entity_pos"] = (entityIndex + 1).ToString() + "/" + rowCount.ToString();


							if (DeviceInfo.Instance.ViewingAgree == "true")
							{
								// entity_id and track_info are sent empty for these tiles.
								kpiLogData["entity_id"] = ""; //DRAX side don't have program title.
								kpiLogData["track_info"] = "";
								CBKPILogger.AddEventLog("VW_CONTENT_CLICK", kpiLogData);
							}
							else
							{
								CBKPILogger.AddEventLog("CONTENT_CLICK", kpiLogData);
							}
						}
						else
						{
							// Reached only when UIJson did not parse, so no event is logged.
							FSLogger.InfoC("[CBHome] error case do not send KPI Log !!!");
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception while reading the JSON or logging is caught here and the click log
				// is dropped. The launch is unaffected because it runs separately from this task.
				FSLogger.ErrorC("[CBHome] %s1", ex.Message);
			}
		}

		/// <summary>
		/// Routes a shown component to an impression builder by exact ClassID. The sponsored row,
		/// sponsored preview tiles, three row classes and three tile classes each have a builder;
		/// any other class logs nothing.
		/// </summary>
		public void TrySendImpressionKPILog(Element element, Component inputParent)
		{
			try
			{
				FSLogger.InfoC("[CBHome] TrySendImpressionKPILog");
				if (PrinoRiaLayer.instance == null || !PrinoRiaLayer.instance.isReadyToRun)
				{
					FSLogger.InfoC("[CBHome]");
					return;
				}

				if (element == null || inputParent == null)
				{
					FSLogger.InfoC("[CBHome] Element or Component is null");
					return;
				}

				// The JSON is parsed once here and shared by whichever builder is chosen; a null
				// parse skips every builder.
				SafeJsonElement jsonData = ContentsBrowser.Common.JsonMapper.ToObject(element?.UIJson);
				FSLogger.InfoC("[CBHome] %s1", jsonData != null ? jsonData.ToString() : null);

				if (jsonData != null && inputParent != null && !string.IsNullOrEmpty(inputParent.ClassID))
				{
					FSLogger.InfoC("[CBHome] inputParent.ClassID = %s1", inputParent.ClassID);
					if (inputParent.ClassID.Equals("d/sponsoredrow.layer"))
					{
						FSLogger.InfoC("AD Row, Tile");
						CollectADRowImpression(jsonData, inputParent);
						// This position is computed only for the log line.
						int indexVal = inputParent.Position(inputParent, false);
						FSLogger.InfoC("PositionValue = %s1", indexVal.ToString());
					}
					else if (inputParent.ClassID.Equals("d/sponsoredrow.layer.preview"))
					{
						CollectADTileImpression(jsonData, inputParent);
					}
					else if (inputParent.ClassID.Equals("d/dhcategory") || inputParent.ClassID.Equals("d/webapp.row") || inputParent.ClassID.Equals("s/livetv.row"))
					{
						SendRowImpression(jsonData, inputParent);
					}
					else if (inputParent.ClassID.Equals("d/dhcategory.layer.tile") || inputParent.ClassID.Equals("d/webapp.layer.tile") || inputParent.ClassID.Equals("s/livetv.recommended_pig"))
					{
						CollectTileImpression(jsonData, inputParent);
					}
				}
			}
			catch (Exception ex)
			{
				FSLogger.ErrorC("[CBHome] %s1", ex.Message);
			}
		}

		/// <summary>
		/// Sends a banner impression once per component ID. The banner number is the third
		/// "_"-separated part of InstanceID plus one, so "cb_banner_0" gives banner_position "1". A
		/// non-numeric third part makes long.Parse throw, and nothing in this method catches it.
		/// </summary>
		private void SendADImpression(SafeJsonElement data, Component inputParent)
		{
			if (!TryInsertIdForImpressionLog(inputParent.ID))
			{
				FSLogger.InfoC("[CBHome] Insertion failed. already inserted [%s1]", inputParent.ID);
				return;
			}

			if (!string.IsNullOrEmpty(inputParent.InstanceID) && inputParent.InstanceID.Contains("cb_banner_"))
			{
				var param = new Dictionary<string, object>();

				long tempValue = long.Parse(inputParent.InstanceID.Split("_")[2], CultureInfo.InvariantCulture);
				tempValue++;
				param["banner_title"] = "";
				param["banner_position"] = tempValue.ToString();
				CBKPILogger.AddEventLog("BANNER_IMPRESSION", param);
			}
		}

		/// <summary>
		/// Builds a sponsored tile click. group_tag defaults to "Sponsored" and group_pos to empty
		/// when ViewModel holds none. Clicks are not deduplicated, so every selection logs.
		/// </summary>
		private void CollectADClickEvent(SafeJsonElement data, Component inputParent)
		{
			int index = 0;
			string xPositionFull = "";
			int rowCount = 0;
			if (inputParent != null)
			{
				inputParent.PositionIndex(ref index, ref xPositionFull, ref rowCount);
			}
			var kpiLogData = new Dictionary<string, object>();
			kpiLogData["pp"] = "";
			kpiLogData["cp"] = "CBHome";
			kpiLogData["group_tag"] = string.IsNullOrWhiteSpace(ViewModel.SponsoredRowGroupTag) ? "Sponsored" : ViewModel.SponsoredRowGroupTag; //20.006

			kpiLogData["group_title"] = data["title"]?.ToString();

			kpiLogData["group_pos"] = string.IsNullOrWhiteSpace(ViewModel.SponsoredRowPosition) ? "" : ViewModel.SponsoredRowPosition;

			kpiLogData["entity_pos"] = (index + 1).ToString() + "/" + rowCount.ToString();

			// action_info is copied as-is from content_detail.
			kpiLogData["action_info"] = data["content_detail"]["action_info"]?.ToString();  // OR entity Title
			if (DeviceInfo.Instance.ViewingAgree == "true")
			{
				string entity_id = "";
				// entity_id falls back to content_title when entity_id is empty or whitespace.
				if (string.IsNullOrWhiteSpace(data["content_detail"]["entity_id"]?.ToString()))
				{
					entity_id = data["content_detail"]["content_title"]?.ToString();
				}
				else
				{
					entity_id = data["content_detail"]["entity_id"]?.ToString();
				}

				kpiLogData["entity_id"] = entity_id;
				kpiLogData["track_info"] = "";
				CBKPILogger.AddEventLog("VW_CONTENT_CLICK", kpiLogData);
			}
			else
			{
				CBKPILogger.AddEventLog("CONTENT_CLICK", kpiLogData);
			}
		}
		/// <summary>
		/// Sends a GROUP_IMPRESSION for the sponsored row on every call, without consulting
		/// ImpressionLogTable. The two parent IDs are only written to the log.
		/// </summary>
		private void CollectADRowImpression(SafeJsonElement data, Component inputParent)
		{
			string IDForRow = inputParent?.Parent?.ID;
			string IDForTile = inputParent?.Parent?.Parent?.Parent?.ID;

			FSLogger.InfoC("IDForRow = %s1", IDForRow);
			FSLogger.InfoC("IDForTile = %s1", IDForTile);

			var kpiLogData = new Dictionary<string, object>();
			kpiLogData["pp"] = "";
			kpiLogData["cp"] = "CBHome";
			kpiLogData["group_tag"] = string.IsNullOrWhiteSpace(ViewModel.SponsoredRowGroupTag) ? "Sponsored" : ViewModel.SponsoredRowGroupTag; //20.006


			kpiLogData["group_title"] = data["title"]?.ToString();


			kpiLogData["group_pos"] = string.IsNullOrWhiteSpace(ViewModel.SponsoredRowPosition) ? "" : ViewModel.SponsoredRowPosition;

			CBKPILogger.AddEventLog("GROUP_IMPRESSION", kpiLogData);
		}

		/// <summary>
		/// Same fields as the sponsored click, but the result goes to KPIDataManager as tile
		/// impression data rather than straight to CBKPILogger. No deduplication happens here.
		/// </summary>
		private void CollectADTileImpression(SafeJsonElement data, Component inputParent)
		{
			string IDForRow = inputParent?.Parent?.ID;
			string IDForTile = inputParent?.Parent?.Parent?.Parent?.ID;

			FSLogger.InfoC("IDForRow = %s1", IDForRow);
			FSLogger.InfoC("IDForTile = %s1", IDForTile);

			int index = 0;
			string xPositionFull = "";
			int rowCount = 0;
			// The ?. call leaves index and rowCount at 0 for a null component, giving "1/0".
			inputParent?.PositionIndex(ref index, ref xPositionFull, ref rowCount);


			var kpiLogData = new Dictionary<string, object>();
			kpiLogData["pp"] = "";
			kpiLogData["cp"] = "CBHome";
			kpiLogData["group_pos"] = string.IsNullOrWhiteSpace(ViewModel.SponsoredRowPosition) ? "" : ViewModel.SponsoredRowPosition;
			kpiLogData["group_tag"] = string.IsNullOrWhiteSpace(ViewModel.SponsoredRowGroupTag) ? "Sponsored" : ViewModel.SponsoredRowGroupTag; //20.006
		    kpiLogData["group_title"] = data["title"]?.ToString();
			kpiLogData["entity_pos"] = (index + 1).ToString() + "/" + rowCount.ToString();

			string kpiEventType = "";
			if (DeviceInfo.Instance.ViewingAgree == "true")
			{
				string entity_id = "";
				if (string.IsNullOrWhiteSpace(data["content_detail"]["entity_id"]?.ToString()))
				{
					entity_id = data["content_detail"]["content_title"]?.ToString();
				}
				else
				{
					entity_id = data["content_detail"]["entity_id"]?.ToString();
				}
				kpiLogData["entity_id"] = entity_id;
				kpiLogData["track_info"] = "";
                kpiEventType = "VW_CONTENT_IMPRESSION";
			}
			else
			{
                kpiEventType = "CONTENT_IMPRESSION";
			}

            // The dictionary is converted to a SafeJsonElement and handed over with the chosen
            // event type.
            KPIDataManager.Instance.MakeTileImpressionData(kpiLogData.ToSafeJsonElement(), kpiEventType);
        }
        
		/// <summary>
		/// Logs only tiles whose third ancestor is d/media.category. On that page, a tile with
		/// content_detail and no stored_id is a content tile, a row ID containing
		/// s/livetv.pig_layer marks an OnNow tile, and everything else goes to the web-app builder.
		/// </summary>
		private void CollectTileImpression(SafeJsonElement data, Component inputParent)
		{
			string IDForRow = inputParent?.Parent?.ID;
			string IDForTile = inputParent?.Parent?.Parent?.Parent?.ID;

			FSLogger.InfoC("[CBHome] IDForRow = %s1", IDForRow);
			FSLogger.InfoC("[CBHome] IDForTile = %s1", IDForTile);

			if (IDForTile != null && IDForTile.Equals("d/media.category"))
			{
				FSLogger.InfoC("[CBHome] %s1", data.ToString());

				if (!data.ContainsKey("stored_id") && data.ContainsKey("content_detail") && data["content_detail"] != null)
				{
                    CollectCBTileImpression(data, inputParent);
                }
				else if (IDForRow.Contains("s/livetv.pig_layer"))
				{
					//OnNow Tiles
					FSLogger.InfoC("[CBHome] OnNow Row !!!");
					CollectOnNowTileImpression(data, inputParent);
				}
				else //NETFLIX, Youtube, Video Apps ... etc
				{
                    CollectWebAppTileImpression(data, inputParent);
				}
			}
		}

        /// <summary>
        /// OnNow tile impression, sent once per component ID. It mirrors the OnNow click branch,
        /// except entity_pos always comes from PositionIndex. The fallback group_pos stays "1" when
        /// DedicatedRowPosition is null.
        /// </summary>
        private void CollectOnNowTileImpression(SafeJsonElement data, Component inputParent)
        {
            FSLogger.InfoC("[CBHome] full data = %s1", data != null ? data.ToString() : null);
            if (!TryInsertIdForImpressionLog(inputParent.ID))
            {
                FSLogger.InfoC("[CBHome] Insertion failed. already inserted [%s1]", inputParent.ID);
                return;
            }
            string kpiEventType = "";
            string groupPositionValue = "1";
            ViewModel.DedicatedRowPosition?.TryGetValue("OnNow", out groupPositionValue);
            var kpiLogData = new Dictionary<string, object>();
            // With null data, the ?. and == true test is false, so the fallback branch runs; that
            // branch never reads data.
            if (data?.ContainsKey("content_detail") == true && data["content_detail"] != null && data["content_detail"].ContainsKey("track_id"))
            {
                FSLogger.InfoC("OnNow content_detail exist.");
                kpiLogData["pp"] = "";
                kpiLogData["cp"] = "CBHome";
                kpiLogData["group_tag"] = data["content_detail"]["row_identifier"]?.ToString();
                kpiLogData["group_title"] = data["content_detail"]["category_title"]?.ToString();
                kpiLogData["group_pos"] = data["content_detail"]["category_position"]?.ToString().Replace("(", "").Replace(")", "");

                int entityIndex = 0;
                string entityPositionX = "";
                int rowCount = 0;
                inputParent.PositionIndex(ref entityIndex, ref entityPositionX, ref rowCount);
                kpiLogData["entity_pos"] = (entityIndex + 1).ToString() + "/" + rowCount.ToString();

                if (DeviceInfo.Instance.ViewingAgree == "true")
                {
                    kpiLogData["entity_id"] = data["content_detail"]["program_id"]?.ToString();
                    kpiLogData["track_info"] = data["content_detail"]["track_id"]?.ToString().Replace(";", ",").Replace("=", ":");
                    kpiEventType = "VW_CONTENT_IMPRESSION";
                }
                else
                {
                    kpiEventType = "CONTENT_IMPRESSION";
                }
            }
            else
            {
                FSLogger.InfoC("OnNow content_detail not exist.");
                kpiLogData["pp"] = "";
                kpiLogData["cp"] = "CBHome";
                kpiLogData["group_tag"] = string.IsNullOrEmpty(DeviceInfo.onNowGroupTag) ? "OnNow" : DeviceInfo.onNowGroupTag;
                kpiLogData["group_title"] = "OnNow";
                kpiLogData["group_pos"] = groupPositionValue?.Replace("(", "").Replace(")", "");

                int entityIndex = 0;
                string entityPositionX = "";
                int rowCount = 0;
                inputParent.PositionIndex(ref entityIndex, ref entityPositionX, ref rowCount);
                kpiLogData["entity_pos"] = (entityIndex + 1).ToString() + "/" + rowCount.ToString();

                if (DeviceInfo.Instance.ViewingAgree == "true")
                {
                    kpiLogData["entity_id"] = inputParent.InstanceID;
                    kpiLogData["track_info"] = "";
                    kpiEventType = "VW_CONTENT_IMPRESSION";
                }
                else
                {
                    kpiEventType = "CONTENT_IMPRESSION";
                }
            }

            KPIDataManager.Instance.MakeTileImpressionData(kpiLogData.ToSafeJsonElement(), kpiEventType);
        }

        /// <summary>
        /// Content tile impression for rows carrying content_detail, sent once per component ID.
        /// Only BookmarkContent and VPCBOptions types, which log entity impressions straight to
        /// CBKPILogger, skip the content path. Every other type, including a null type, becomes a
        /// content impression through KPIDataManager.
        /// </summary>
        private void CollectCBTileImpression(SafeJsonElement data, Component inputParent)
        {
            FSLogger.InfoC("[CBHome] insert inputParent.ID = %s1", inputParent.ID);
            if (!TryInsertIdForImpressionLog(inputParent.ID))
            {
                FSLogger.InfoC("[CBHome] Insertion failed. already inserted [%s1]", inputParent.ID);
                return;
            }
            string kpiEventType = "";
            var kpiLogData = new Dictionary<string, object>();
            kpiLogData["pp"] = "";
            kpiLogData["cp"] = "CBHome";
            kpiLogData["group_pos"] = data["content_detail"]["category_position"]?.ToString().Replace("(", "").Replace(")", "");
            kpiLogData["group_tag"] = data["content_detail"]["row_identifier"]?.ToString();
            kpiLogData["group_title"] = data["content_detail"]["category_title"]?.ToString();


            if (data["type"] != null && (data["type"].Equals("BookmarkContent") || data["type"].Equals("VPCBOptions")))
            {
                FSLogger.InfoC("[CBHome] ###### SEARCH, BOOKMARK, OPTIONS ENTITY IMPRESSION ");

                if (DeviceInfo.Instance.ViewingAgree == "true")
                {
                    kpiLogData["entity_title"] = data["title"]?.ToString();
                    kpiLogData["track_info"] = data["content_detail"]["track_id"]?.ToString().Replace(";", ",").Replace("=", ":");
                    CBKPILogger.AddEventLog("VW_ENTITY_IMPRESSION", kpiLogData);
                }
                else
                {
                    CBKPILogger.AddEventLog("ENTITY_IMPRESSION", kpiLogData);
                }
            }
            else
            {
                FSLogger.InfoC("[CBHome] ###### CONTENT IMPRESSION ");

                //Self Row Content Impression
                kpiLogData["entity_pos"] = data["content_detail"]["contents_position"]?.ToString().Replace("(", "").Replace(")", "");

                if (DeviceInfo.Instance.ViewingAgree == "true")
                {
                    kpiLogData["entity_id"] = data["content_detail"]["program_id"]?.ToString();
                    kpiLogData["track_info"] = data["content_detail"]["track_id"]?.ToString().Replace(";", ",").Replace("=", ":");
                    kpiEventType = "VW_CONTENT_IMPRESSION";
                }
                else
                {
                    kpiEventType = "CONTENT_IMPRESSION";
                }

                KPIDataManager.Instance.MakeTileImpressionData(kpiLogData.ToSafeJsonElement(), kpiEventType);
            }
        }

        /// <summary>
        /// Impression for a dedicated app row tile, sent once per component ID and keyed by
        /// stored_id like the click path. With ViewingAgree, the two APP_ID constants checked below
        /// send empty entity_id and track_info. Other apps send the title through
        /// Utility.TruncateString with a limit of 50, and add no track_info.
        /// </summary>
        private void CollectWebAppTileImpression(SafeJsonElement data, Component inputParent)
        {
            FSLogger.InfoC("[CBHome] insert inputParent.ID = %s1", inputParent.ID);
            if (!TryInsertIdForImpressionLog(inputParent.ID))
            {
                FSLogger.InfoC("[CBHome] Insertion failed. already inserted [%s1]", inputParent.ID);
                return;
            }
            var kpiLogData = new Dictionary<string, object>();
            string groupPositionValue = "";

            // If DedicatedRowPosition is null the lookup is skipped and group_pos stays empty.
            ViewModel.DedicatedRowPosition?.TryGetValue(data["stored_id"]?.ToString(), out groupPositionValue);

            kpiLogData["pp"] = "";
            kpiLogData["cp"] = "CBHome";
            kpiLogData["group_tag"] = CommonDefines.PREFIX_STR_FOR_DEDICATED_ROW + data["stored_id"]?.ToString();
            kpiLogData["group_title"] = Utility.GetAppTitleForKPILog(data["stored_id"]?.ToString());
            kpiLogData["group_pos"] = groupPositionValue?.Replace("(", "").Replace(")", "");
            int entityIndex = 0;
            string entityPositionX = "";
            int rowCount = 0;
            inputParent.PositionIndex(ref entityIndex, ref entityPositionX, ref rowCount);
            kpiLogData["entity_pos"] = (entityIndex + 1).ToString() + "/" + rowCount.ToString();
            string kpiEventType = "";
            if (DeviceInfo.Instance.ViewingAgree == "true")
            {
                if (CommonDefines.APP_ID_NETFLIX_NEW.Equals(data["stored_id"]?.ToString()) || CommonDefines.APP_ID_NETFLIX_OLD.Equals(data["stored_id"]?.ToString()))
                {
                    //Info(PM) page request that the defailt app is not sent content title at OKTEHO-2241
                	FSLogger.InfoC("[CBHome] PM request : do not send content title value in Netflix case");
                    kpiLogData["entity_id"] = "";
                    kpiLogData["track_info"] = "";
                }
                else
                {
                    kpiLogData["entity_id"] = Utility.TruncateString(data["title"]?.ToString(), 50);
                }
                kpiEventType = "VW_CONTENT_IMPRESSION";
            }
            else
            {
                kpiEventType = "CONTENT_IMPRESSION";
            }

            KPIDataManager.Instance.MakeTileImpressionData(kpiLogData.ToSafeJsonElement(), kpiEventType);
        }

        /// <summary>
        /// Row impression, only for rows whose parent is d/media.category, sent once per component
        /// ID. dhcategory rows take tag, title and position from their JSON. Web-app rows use their
        /// InstanceID for the tag and for the DedicatedRowPosition lookup. The live TV row always
        /// reports tag "OnNow" at position "1".
        /// </summary>
        private void SendRowImpression(SafeJsonElement data, Component inputParent)
		{
			string IDForRow = inputParent?.Parent?.ID;
			string IDForTile = inputParent?.Parent?.Parent?.Parent?.ID;

			FSLogger.InfoC("[CBHome] IDForRow = %s1", IDForRow);
			if (IDForRow != null && IDForRow.Equals("d/media.category")) //Whole Contents Layout
			{
				FSLogger.InfoC("[CBHome] inputParent.ClassID = %s1", inputParent.ClassID);

				//OKTEHO-903
				FSLogger.InfoC("[CBHome] Try Send Row Impression EV546");

				FSLogger.InfoC("[CBHome] insert inputParent.ID = %s1", inputParent.ID);
				// Deduplication runs before the class check, so the ID is recorded even if no
				// class branch matches.
				if (!TryInsertIdForImpressionLog(inputParent.ID))
				{
					FSLogger.InfoC("[CBHome] Insertion failed. already inserted [%s1]", inputParent.ID);
					return;
				}

				if (inputParent.ClassID.Equals("d/dhcategory"))
				{
					var kpiLogData = new Dictionary<string, object>();
					kpiLogData["pp"] = "";
					kpiLogData["cp"] = "CBHome";
					kpiLogData["group_tag"] = data["row_identifier"]?.ToString();

					kpiLogData["group_title"] = data["title"]?.ToString();

					kpiLogData["group_pos"] = data["row_position"]?.ToString().Replace("(", "").Replace(")", "");

					CBKPILogger.AddEventLog("GROUP_IMPRESSION", kpiLogData);
				}
				else if (inputParent.ClassID.Equals("d/webapp.row"))
				{
					string groupInstanceId = inputParent?.InstanceID;
					string groupPositionValue = "";
					ViewModel.DedicatedRowPosition?.TryGetValue(groupInstanceId, out groupPositionValue);

					var kpiLogData = new Dictionary<string, object>();
					kpiLogData["pp"] = "";
					kpiLogData["cp"] = "CBHome";
					kpiLogData["group_tag"] = CommonDefines.PREFIX_STR_FOR_DEDICATED_ROW + groupInstanceId;
					kpiLogData["group_title"] = data["title"]?.ToString();
					kpiLogData["group_pos"] = groupPositionValue?.Replace("(", "").Replace(")", "");

					CBKPILogger.AddEventLog("GROUP_IMPRESSION", kpiLogData);
				}
				else if (inputParent.ClassID.Equals("s/livetv.row"))
				{
					var kpiLogData = new Dictionary<string, object>();
					kpiLogData["pp"] = "";
					kpiLogData["cp"] = "CBHome";
					kpiLogData["group_tag"] = "OnNow";
					kpiLogData["group_title"] = data["title"]?.ToString();
					kpiLogData["group_pos"] = "1";
					CBKPILogger.AddEventLog("GROUP_IMPRESSION", kpiLogData);
				}
			}
		}


		/// <summary>
		/// Returns true and records the ID the first time it is seen; later calls with the same ID
		/// return false. A null ID makes the dictionary throw, which is caught, so it returns false
		/// and nothing is logged for that component.
		/// </summary>
		public bool TryInsertIdForImpressionLog(string id)
		{
			try
			{
				if (ImpressionLogTable.ContainsKey(id))
				{
					return false;
				}
				else
				{
					ImpressionLogTable.Add(id, "true");
					return true;
				}
			}
			catch (Exception e)
			{
				FSLogger.InfoC("[CBHome] %s1", e.Message);
				return false;
			}
		}

		/// <summary>
		/// True when the component ID contains CommonDefines.GROUP_ID_OPTIONS.
		/// </summary>
		bool IsOptionRow(Component inputParent)
		{
			return inputParent.ID.Contains(CommonDefines.GROUP_ID_OPTIONS);
		}

		/// <summary>
		/// Left empty; all handling happens before the event in OnCompPreCondition.
		/// </summary>
		public void OnCompPostCondition(CompEventType eventType, object obj)
		{
		}

		/// <summary>
		/// Notifications are ignored.
		/// </summary>
		public void OnCompNotify(CompNotifyType notifyType, object obj)
		{
		}
	}
}
