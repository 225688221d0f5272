/*
 * Runs the core's lifecycle callbacks and keeps the little state they share. OnCreate builds the
 * app list manager and the BPI factory, starts context-aware setup on a parallel task, creates the
 * image manager and loads apps, then starts BPI and audio feedback. Later callbacks (show, hide,
 * resume, locale change, app control) move focus, set KPI entry references and write shared Vdb
 * values through singletons. App control requests are read key by key into flags, and the flags
 * are then acted on in a fixed order. OnTerminate releases the image manager, the app list manager
 * and the KPI logger.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Tizen.TV.ContextAware;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Network.Connection;

using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using Newtonsoft.Json;

namespace Tizen.TV.Service.CoBA.Core {
	/// <summary>
	/// Holds the state the lifecycle callbacks share; everything else is reached through singletons
	/// and factories.
	/// </summary>
	internal class CoBAMain :BPIMain
	{
		public string Title
		{
			get
			{
				return "CoreMain";
			}
		}

        static readonly uint TIMER_UPDATE = 30000;

		/// <summary>
		/// Set by StartBPI and at the end of OnCreate, cleared by StopBPI; while it is true
		/// OnCreate returns at once, so a repeated create does nothing.
		/// </summary>
		private bool flagStart = false;
		/// <summary>
		/// Created in OnCreate and set back to null in OnTerminate, which is why several callbacks
		/// reach it through ?.
		/// </summary>
		private AppListManager alm = null;
		private BPIImageManager imageManagerBPI = null;
		private string initialFocusID;
		private bool audioFeedback;

		/// <summary>
		/// Bumped once by CheckPerformance and once per OnResume. OnResume moves focus only when
		/// the count is nonzero: if CheckPerformance has already run, the first resume sees 1 and
		/// sets focus; if it has not, the first resume sees 0 and skips.
		/// </summary>
		private int cntOnResume = 0;
		private int loadDepth = 0;

		/// <summary>
		/// Only stores the arguments; nothing is created until OnCreate.
		/// </summary>
		public CoBAMain(string initialFocusID, bool audioFeedback, int loadDepth)
		{
			FSLogger.DebugC("initialFocusID=%s1, audioFeedback=%s2", initialFocusID, (audioFeedback) ? "T" : "F");
			this.initialFocusID = initialFocusID;
			this.audioFeedback = audioFeedback;
			this.loadDepth = loadDepth;
		}

		/// <summary>
		/// Runs when the event manager dispatches the event queued in OnCreate; besides counting
		/// toward cntOnResume it sets the Vdb Idle key to 1.
		/// </summary>
		private void CheckPerformance(FSEventManager.Object obj)
		{
			cntOnResume++;

			FSLogger.CheckTimeC("CheckPerformance");

			Singleton<Vdb>.GetInstance().Set(Vdb.IntegerKey.Idle, 1);
		}

		public void OnCreate()
		{
			FSLogger.DebugC("OnCreate");

			using (var lck = new CheckTime("OnCreate"))
			{
				FSLogger.DebugC("A");
				// Guard against a second OnCreate after a successful or failed first one.
				if (flagStart) {
					FSLogger.DebugC("A");
					return;
				}

				// An exception anywhere in this block is logged and dropped, so the second block
				// below still starts BPI even if setup stopped part way.
				try
				{
					string resourcePackage = Singleton<ResourceManager>.GetInstance().Path ();

					FSLogger.CheckTimeC("------------------ OnCreate Start --------------------- BEGIN : resource package: %s1",
						resourcePackage);

					FSEventManager.Send(CheckPerformance, new FSEventManager.Object(0), FSEventManager.Priority.Default);

					// The initial focus ID must be set before LoadApp, which runs later in this
					// method.
					alm = new AppListManager(null);
					alm.SetInitialFocusID(initialFocusID);

					// The resource root is set before Create so the factory builds from the
					// resource package path read above.
					BPIFactory.GetInstance().SetResourceRootDir(resourcePackage);
					BPIFactory.GetInstance().Create();

					// Context-aware setup runs off this path so OnCreate does not wait for
					// InitService; its result is only logged.
					FSParallelThread.Task(delegate (object o) {
						if (FSSystemProperty.IsContextAwareSupport)
						{
							using (var lck2 = new CheckTime("ContextAwareManager.InitService"))
							{

								bool val = ContextAwareManager.InitService();

								FSLogger.DebugC("ContextAwareManager.InitService %s1", val?"T":"F");
							}
						}
						return null;
					}, null, false, 5000);

					imageManagerBPI = new BPIImageManager ();
					imageManagerBPI.Create ();
        
					using (var lck2 = new CheckTime("OnCreate:LoadApp"))
					{
						// loadDepth comes unchanged from the constructor; UpdateAll runs only when
						// an ext instance exists.
						alm.LoadApp(loadDepth);

						BPIFactory.GetExtInstance()?.UpdateAll();
					}
				}
				catch (Exception e)
				{
					FSLogger.Exception(e);
				}

				try
				{
					FSLogger.DebugC("OnCreate End");
					StartBPI();

					FSLogger.DebugC("OnCreate Done");

					Singleton<VoiceManager>.GetInstance();
				}
				catch (Exception e)
				{
					FSLogger.Exception(e);
				}

				// Set even when either block threw, so a failed create is never retried.
				flagStart = true;
			}
		}

		public void OnAppControlReceived(AppControlEventArgs e)
		{
			FSLogger.DebugC("OnAppControlReceive: %s1,%s2", e.CallerAppId, e.ToString());

			bool isIconUpdatedEvent = false;
			bool isAddToHomeEvent = false;
			bool toNetworkDisable = false;
			string storeId = "";
			string perfmonPath = "";
			int perfmonLineNum = 0;
			bool shouldUpdateKPIEntryPoint = false;

            // The caller is compared with the assistant ID from config, which falls back to the
            // voice client ID.
            if(e.receivedApp.CallerApplicationId == GetCurrentDefaultAssistantAppID())
            {
                    Singleton<BixbyManager>.GetInstance().Initialize();
            }

            if (e.control != null)
            {
                // Each key only records a flag or value; the actions happen after the loop.
                // disable_comp and enable_comp end the loop, so keys after them are ignored, but
                // the steps after the loop still run.
                foreach (KeyValuePair<string, string> kv in e.control)
                {
                    FSLogger.DebugC("OnShow   %s1 = %s2", kv.Key, kv.Value);
                    if (kv.Key == "entry_point")
                    {
                        switch (kv.Value)
                        {
                            case "no_sign_popup":
                                Singleton<KPILogger>.GetInstance().SetInReference("no_sign_popup");
                                break;

                            case "smarthub_key":
                                Singleton<KPILogger>.GetInstance().SetInReference("smarthub_key");
                                shouldUpdateKPIEntryPoint = true;
                                break;

                            case "source_key":
                                Singleton<KPILogger>.GetInstance().SetInReference("source_key");
                                shouldUpdateKPIEntryPoint = true;
                                break;

                            case "androidmenu_key":
                                Singleton<KPILogger>.GetInstance().SetInReference("androidmenu_key");
                                shouldUpdateKPIEntryPoint = true;
                                break;

                            case "multiview_key":
                                Singleton<KPILogger>.GetInstance().SetInReference("multiview_key");
                                shouldUpdateKPIEntryPoint = true;
                                break;

                            case "cold_booting":
                            case "booting":
                                Singleton<KPILogger>.GetInstance().SetInReference("booting");
                                break;

                            default:
                                break;
                        }
                    }
                    else if (kv.Key == "icon_updated")
                    {
                        if (kv.Value == "1")
                        {
                            isIconUpdatedEvent = true;
                        }
                    }
                    else if (kv.Key == "tnc_show")
                    {
                        if (kv.Value == "1")
                        {
                            toNetworkDisable = true;
                        }
                    }
                    else if (kv.Key == "PERFMON_PATH")
                    {
                        perfmonPath = kv.Value;
                    }
                    else if (kv.Key == "PERFMON_LINE_NUM")
                    {
                        // NumberStyles.Any also accepts signs, whitespace and separators; only a
                        // positive result leads to the log save below.
                        perfmonLineNum = int.Parse(kv.Value, NumberStyles.Any, CultureInfo.InvariantCulture);
                    }
                    else if (kv.Key == "disable_comp")
                    {
                        ControlComponent(e.CallerAppId, kv.Value, false);
                        break;
                    }
                    else if (kv.Key == "enable_comp")
                    {
                        ControlComponent(e.CallerAppId, kv.Value, true);
                        break;
                    }
                    else if (kv.Key == "__COBA_REQUEST_FOCUS_GROUPTAG__")
                    {
                        FSEventManager.Send(o => { alm?.SetFocusOnShow(); });
                    }
                }

                // A KPI key entry point restores focus only when SEA_USING is 1 and the custom app
                // code is "full".
                if (shouldUpdateKPIEntryPoint)
                {
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SEA_USING, out int sea_using);
                    if (1 == sea_using)
                    {
                        FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CUSTOM_APP_CODE, out string custom_app_code);
                        if ("full" == custom_app_code)
                        {
                            FSEventManager.Send(o => { alm?.SetFocusOnShow(); });
                        }
                    }
                }

                if (isAddToHomeEvent == true)
                {
                    Singleton<WebAppCommon>.GetInstance().AddToHomeByStoreId(storeId);
                }

                if (isIconUpdatedEvent == true)
                {
                    FSEventManager.Send(OnWASIconUpdated, new FSEventManager.Object(null));
                }
                // If either message is shown the method returns here, so AppControlData and
                // CallerAppId are not written for this request.
                if (toNetworkDisable == true)
                {
                    if (Core.Util.Message.Show(Core.Util.Message.Type.NetworkDisable, e.CallerAppId))
                    {
                        FSLogger.DebugC("NetworkDisable return");
                        return;
                    }

                    if (Core.Util.Message.Show(Core.Util.Message.Type.DisclaimerWarning, e.CallerAppId))
                    {
                        FSLogger.DebugC("DisclaimerWarning return");
                        return;
                    }
                }

                // Example: PERFMON_PATH "/x" with PERFMON_LINE_NUM "20" saves the log and returns,
                // skipping both Vdb writes; a missing path or a line number of 0 falls to the else
                // branch.
                if (!string.IsNullOrEmpty(perfmonPath) && perfmonLineNum > 0)
                {
                    FSLogger.DebugC("Save Perfmon Log : %s1, Line :%d1", perfmonLineNum, perfmonPath);
                    FSLogger.SaveLatestLog(perfmonPath, perfmonLineNum);
                    return;
                }
                else
                {
                    // The whole control dictionary, all keys included, is stored as JSON.
                    string appcontroldata = JsonConvert.SerializeObject(e.control);
                    Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.AppControlData, appcontroldata);
                    FSLogger.DebugC("OnAppControlReceive    ========= END");
                }
            }

            // Set caller id after received
            Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.CallerAppId, e.CallerAppId);
        }
  
         /// <summary>
         /// Reads the assistant app ID from config; an empty value or "org.tizen.voice-app" becomes
         /// "org.tizen.voice-client", and if reading throws the same fallback is returned.
         /// </summary>
         private static string GetCurrentDefaultAssistantAppID()
         {
             string defaultAppId = "org.tizen.voice-client";

             try
             {
                 FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ASSISTANT_APP_ID, out string id);

                 FSLogger.DebugC("vconfAppID: %s1", id);

                 if (id == "org.tizen.voice-app" || String.IsNullOrEmpty(id))
                 {
                     id = defaultAppId;
                 }

                 defaultAppId = id;
             }
             catch (Exception e)
             {
                 FSLogger.Exception(e);
             }

             return defaultAppId;
         }


        /// <summary>
        /// Queued by OnAppControlReceived when icon_updated is "1"; the forwarded call is wrapped
        /// in a timing scope.
        /// </summary>
        public void OnWASIconUpdated(FSEventManager.Object obj)
		{
			using (var __lck1 = new CheckTime("OnWASIconUpdated -> FSWebApp"))
			{
				Singleton<WebAppCommon>.GetInstance().OnWASIconUpdated();
			}
		}

		/// <summary>
		/// Marks the core started before starting the factory; audio feedback starts only if
		/// enabled in the constructor.
		/// </summary>
		private void StartBPI()
		{
			FSLogger.DebugC("StartBPI");

			flagStart = true;

			BPIFactory.GetInstance().Start ();

			if (audioFeedback)
			{
				Singleton<AudioFeedback>.GetInstance().Start();
			}
		}

		/// <summary>
		/// Stops in the reverse order of StartBPI: audio feedback first, then the factory.
		/// </summary>
		private void StopBPI()
		{
			FSLogger.DebugC("StopBPI");

			flagStart = false;

			if (audioFeedback)
			{
				Singleton<AudioFeedback>.GetInstance().Stop();
			}

			BPIFactory.GetInstance().Stop();
		}

		/// <summary>
		/// Does nothing when either ID is empty; otherwise the component change is recorded with
		/// the caller's ID.
		/// </summary>
		private void ControlComponent(string callerId, string compId, bool enable)
		{
			using (var __lck1 = new CheckTime(string.Format("ControlComponent {0}, {1}, enable :{2}",compId, callerId, enable)))
			{
				if (string.IsNullOrEmpty(compId))
				{
					FSLogger.DebugC("CompID is empty");
					return;
				}

				if (string.IsNullOrEmpty(callerId))
				{
					FSLogger.DebugC("callerId is empty");
					return;
				}

				if (enable)
				{
					Singleton<ComponentControlManager>.GetInstance().MakeComponentEnable(compId, callerId);
				}
				else
				{
					Singleton<ComponentControlManager>.GetInstance().MakeComponentDisable(compId, callerId);
				}
			}
		}

		/// <summary>
		/// Only clears the Vdb values that are reset on hide.
		/// </summary>
		public void OnHide()
		{
			FSLogger.DebugC("OnHide");

			Singleton<Vdb>.GetInstance().ResetOnHide();
		}

		/// <summary>
		/// Refreshes the menu language first so that the app list update picks up the new locale.
		/// </summary>
		public void OnLocaleChanged(string changedLocale)
		{
			FSLogger.DebugC("OnLocaleChanged");

			Singleton<MenuLanguageUtil>.GetInstance().UpdateMenuLanguage();

            alm?.UpdateAll();
        }

		public void OnLowMemory()
		{
			FSLogger.DebugC("OnLowMemory");
		}

		public void OnPause()
		{
			FSLogger.DebugC("OnPause");
		}

		/// <summary>
		/// The "resume" reference is set on every resume, including the first one.
		/// </summary>
		public void OnResume()
		{
			FSLogger.DebugC("OnResume : %d1", cntOnResume);

			FSLogger.CheckTimeC("alm:%s1", alm.ToString());

			Singleton<KPILogger>.GetInstance().SetInReference("resume");

			if(cntOnResume != 0) {
				alm?.SetFocusOnShow();
			}

			cntOnResume++;
		}

		/// <summary>
		/// Resets the Vdb FocusMove value to 0 each time the view is shown, after the open sound if
		/// audio feedback is on.
		/// </summary>
		public void OnShow()
		{
			FSLogger.DebugC("OnShow");

			if (audioFeedback)
			{
				Singleton<AudioFeedback>.GetInstance().Play(AudioFeedback.Pattern.Home_Open);
			}

			Singleton<Vdb>.GetInstance().Set(Vdb.IntegerKey.FocusMove, 0);
		}

		/// <summary>
		/// Context-aware service is closed only when it was supported at create time; both managers
		/// are then released and nulled in turn.
		/// </summary>
		public void OnTerminate()
		{
			FSLogger.DebugC("OnTerminate");

			if (FSSystemProperty.IsContextAwareSupport)
			{
				ContextAwareManager.FiniService();
			}

			imageManagerBPI.Destroy();
			imageManagerBPI = null;

			alm.Finish();
			alm = null;

			KPILogger.ReleaseInstance();
		}
	}

}
