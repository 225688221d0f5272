/*
 * Sets up the contents browser's home category component and turns power, disclaimer,
 * channel-search and show/hide events into server data fetches and category refreshes. Alloc
 * builds the object and stores it in the static instance that CheckRegisterTvsSignal,
 * GetPowerState and UpdateLayer read, so Alloc must run before any of them. Run, outside sidebar
 * mode, initializes storage and packages and queues worker-thread setup that subscribes to the
 * search-done signal, starts the init timer and registers for BPI events. OnTimer then sets the UI
 * culture, listens for disclaimer changes and may clear caches. Most handlers return early in
 * sidebar mode, and UpdateWelrolorLayer moves category refreshes onto the main thread.
 */
using System;
using BPI = Tizen.TV.Service.CoBA.BPI;
using CoBA = Tizen.TV.Service.CoBA.Core;
using CoBA2 = Tizen.TV.Service.CoBA2;
using CoBACommon = Tizen.TV.Service.CoBA.Common;
using CoBACore = Tizen.TV.Service.CoBA.Core;
using CoBAManager = Tizen.TV.Service.CoBA.Core.Manager;
using SignalType = Tizen.TV.Broadcast.TVService.Types.SignalType;

namespace ContentsBrowser
{
	/// <summary>
	/// Home component that also serves as its own timer handler and as the listener for disclaimer,
	/// power, BPI and TV service signal callbacks.
	/// </summary>
	public class PrinoRiaLayer : CoBA.Component, BPI.Library.ITimer, CoBACore.IDisclaimerChangedListener, CoBACommon.FSPowerManager.IListener, BPI.OnBPIListener, CoBAManager.ITvsSignalListener
	{
		public static readonly string CLASS_ID = "d/media.category";

		/// <summary>
		/// Set by Alloc and overwritten on each call; the static helpers dereference it, so they
		/// need Alloc to have run first.
		/// </summary>
		public static PrinoRiaLayer instance = null;
		/// <summary>
		/// Created on the first StartCompInitTimer call and reused on later calls.
		/// </summary>
		private BPI.Library.CSTimer compInitTimer;
		/// <summary>
		/// Becomes true once OnTimer has fired, which marks the end of the deferred component init.
		/// </summary>
		public bool bCompInitialized;
		/// <summary>
		/// On a SHOW event, a true value forces one fetch and is then cleared.
		/// </summary>
		public bool bNetworkErrorFetchData;
		/// <summary>
		/// Cleared when power returns to ON, before the wake-up fetch check runs.
		/// </summary>
		public bool isReadyToPaseData;
		/// <summary>
		/// OnBPIEvent fetches when this is 1 and then sets it to 2, so later SHOW events do not
		/// fetch again for this reason.
		/// </summary>
		public int needToFetchChError; //background pacakge install  0 => default value , 1 => need to try fetchdata, 2 => need to fetchData block 1
		public bool isReadyToRun;
		/// <summary>
		/// Keeps the search-done subscription to one per instance; it is only set after a
		/// successful subscribe.
		/// </summary>
		private bool isTvsSignalRegistered;
		protected CoBACommon.FSPowerManager powerManager;
		protected CoBACommon.FSPowerManager.State powerState;

		/// <summary>
		/// Counts WantToFocus calls; reset to 0 on STANDBY so the first focus request after standby
		/// can get the raised priority.
		/// </summary>
		private int focusCount;
		/// <summary>
		/// Option-button counter for debugging, reset on each HIDE event.
		/// </summary>
		private int optionBtnClickCount;

		/// <summary>
		/// Builds the single element and the control, then attaches the power listener and caches
		/// the current power state.
		/// </summary>
		public PrinoRiaLayer(CoBA.Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
		{
			CoBACommon.FSLogger.InfoC("[CBHome] [%s1] CLASS_ID : %s2", CommonFunctions.DOT_NET_VERSION, CLASS_ID);
			Elements = new BPI.Element[1] { new PrinoRiaLayerElement(this) };
			CurrentElement = Elements?[0];

			m_control = new CoBA.ComponentControl(this, new PrinoRiaLayerList());

			powerManager = new CoBACommon.FSPowerManager();
			powerManager.SetListener(this);
			powerState = powerManager.PowerState();

			LaunchAppOnSelect = false;

			CoBACommon.FSLogger.InfoC("[CBHome] com.quavilor.tv.ContentsBrowser ");
		}

		/// <summary>
		/// Runs when the object is finalized and detaches it from the power manager and the
		/// search-done signal.
		/// </summary>
		~PrinoRiaLayer()
		{
			CoBACommon.FSLogger.InfoC("[CBHome] PrinoRiaLayer Destructor");

			powerManager?.RemoveListener(this);
			CoBACommon.Singleton<CoBACore.Manager.TVSSignalSubscriber>.GetInstance()
				.Unsubscribe(SignalType.SignalSearchChannelDone, this);
		}

		public void IncreaseDebugCount()
		{
			optionBtnClickCount++;
		}

		public void InitDebugCount()
		{
			optionBtnClickCount = 0;
		}

		public int GetDebugCount()
		{
			return optionBtnClickCount;
		}

		/// <summary>
		/// Subscribes only when an RF source exists; otherwise the flag stays false, so a later
		/// call can still subscribe.
		/// </summary>
		public static void CheckRegisterTvsSignal()
		{
			CoBACommon.FSLogger.InfoC("[CBHome]");

			if (instance.isTvsSignalRegistered)
			{
				CoBACommon.FSLogger.InfoC("[CBHome] already register");
				return;
			}

			if (Utility.Instance.CheckRFSourceExist())
			{
				CoBACommon.FSLogger.InfoC("[CBHome] register");
				instance.isTvsSignalRegistered = true;
				CoBACommon.Singleton<CoBACore.Manager.TVSSignalSubscriber>.GetInstance()
					.Subscribe(SignalType.SignalSearchChannelDone, instance);
			}
		}

		/// <summary>
		/// Only SignalSearchChannelDone does anything: it starts the channel-change fetch timer
		/// with DeviceInfo's tick as callback. Exceptions are logged and swallowed.
		/// </summary>
		public void OnTvsSignalReceived(SignalType type)
		{
			try
			{
				if(Utility.Instance.IsSidebarMode())
				{
					CoBACommon.FSLogger.InfoC("[CBHome] Current Running Process was Side Bar, Block data logic");
					return;
				}
				CoBACommon.FSLogger.InfoC("[CBHome] OnTvsSignalReceived type = %s1", CoBACommon.FSLogger.GetEnumName(type));

				if (type == SignalType.SignalSearchChannelDone)
				{
					CoBACommon.FSLogger.InfoC("[CBHome] SignalSearchChannelDone! start MSO_CHANGE_OR_CHANNEL_DONE");
					TimerMgr.Instance.StartTimer(TimerMgr.TIMER_TYPE.MSO_CHANGE_OR_CHANNEL_DONE, CommonDefines.TIMER_CHANNEL_CHANGE_FETCH_DATA, DeviceInfo.Instance.ChannelChangedTimerTick);
				}
			}
			catch (Exception e)
			{
				CoBACommon.FSLogger.ErrorC("[CBHome] %s1", e.Message);
			}
		}

		/// <summary>
		/// Reads the live state from the power manager rather than the cached powerState, and
		/// reports SUSPEND when no manager exists.
		/// </summary>
		public static CoBACommon.FSPowerManager.State GetPowerState()
		{
			if (instance.powerManager == null)
			{
				CoBACommon.FSLogger.ErrorC("[CBHome] powerManager is NULL");
				return CoBACommon.FSPowerManager.State.SUSPEND;
			}

			return instance.powerManager.PowerState();
		}

		/// <summary>
		/// focusCount is reset before the sidebar check, so STANDBY clears it even in sidebar mode;
		/// in sidebar mode powerState is not updated.
		/// </summary>
		void CoBACommon.FSPowerManager.IListener.OnPowerChange(CoBACommon.FSPowerManager.State current, CoBACommon.FSPowerManager.State previous)
		{
			try
			{
				if (current == CoBACommon.FSPowerManager.State.STANDBY)
				{
					focusCount = 0;
				}

				CoBACommon.FSLogger.InfoC("[CBHome] previous = %s1, currnet = %s2", CoBACommon.FSLogger.GetEnumName(previous), CoBACommon.FSLogger.GetEnumName(current));

				if(Utility.Instance.IsSidebarMode())
				{
					CoBACommon.FSLogger.InfoC("[CBHome] IsSidebarMode");
					return;
				}
				// Only a wake to ON from STANDBY or SUSPEND records a launch time and asks
				// ServerRequestMgr whether data must be fetched.
				if ((current == CoBACommon.FSPowerManager.State.ON && previous == CoBACommon.FSPowerManager.State.STANDBY) ||
					(current == CoBACommon.FSPowerManager.State.ON && previous == CoBACommon.FSPowerManager.State.SUSPEND))
				{
					// The epoch is built as UTC, so ToUniversalTime leaves it as it is and
					// launched_at is the milliseconds since the Unix epoch in any time zone.
					DateTime stDt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
					DateTime dt = DateTime.Now;
					dt = dt.ToUniversalTime();
					Int64 today_ticks = dt.Ticks;
					dt = stDt.ToUniversalTime();

					// Ticks are 100 ns units, so dividing by 10000 gives milliseconds: one second
					// past the epoch is 10,000,000 ticks, which gives 1000.
					DeviceInfo.launched_at = (today_ticks - dt.Ticks) / 10000;
					CoBACommon.FSLogger.InfoC("[CBHome] launched_at = %d1", DeviceInfo.launched_at);

					isReadyToPaseData = false; // for Checking back to home
					ServerRequestMgr.Instance.CheckFetchDataSRM();
				}

				powerState = current;
			}
			catch (Exception e)
			{
				CoBACommon.FSLogger.ErrorC("[CBHome] %s1", e.Message);
			}
		}

		/// <summary>
		/// In sidebar mode events are ignored; HIDE resets the debug counter and SHOW may start a
		/// data fetch.
		/// </summary>
		public void OnBPIEvent(BPI.BPIEvent e)
		{
			if (Utility.Instance.IsSidebarMode() == true)
			{
				CoBACommon.FSLogger.InfoC("[CBHome] Current Running Process was Side Bar, Block data logic");
				return;
			}

			if (e == BPI.BPIEvent.HIDE)
			{
				CoBACommon.FSLogger.InfoC("[CBHome] Hide");
				InitDebugCount();
			}
			else if (e == BPI.BPIEvent.SHOW)
			{
				try
				{
					CoBACommon.FSLogger.InfoC("[CBHome] bNetworkErrorFetchData = %s1", bNetworkErrorFetchData ? "TRUE" : "FALSE");

					// Becomes true only when the cached category list parses and has an "items"
					// entry that is empty; a missing, unparsable or non-empty cache leaves it
					// false.
					bool isCachedDataRemoved = false;
					var list = ContentsBrowser.Common.JsonMapper.ToObject(CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_CATEGORY_ID_LIST));

					if (list != null && list.ContainsKey("items") && list["items"] != null)
					{
						if (list["items"].Count > 0)
						{
							isCachedDataRemoved = false;
						}
						else
						{
							isCachedDataRemoved = true;
						}
					}

					CoBACommon.FSLogger.ErrorC("[CBHome] bNetworkErrorFetchData = %s1, isCachedDataRemoved = %s2, needToFetchChError = %d1",
						needToFetchChError, bNetworkErrorFetchData ? "TRUE" : "FALSE", isCachedDataRemoved ? "TRUE" : "FALSE");

					// Any one of the three conditions starts a single fetch. Clearing the error
					// flag and moving the channel state to 2 first keeps the next SHOW from
					// fetching again.
					if (bNetworkErrorFetchData == true || isCachedDataRemoved || needToFetchChError == 1)
					{
						// For channel package Install Issue
						bNetworkErrorFetchData = false;
						needToFetchChError = 2;
						ServerRequestMgr.Instance.FetchDataSRM(false);
					}
				}
				catch (Exception ex)
				{
					CoBACommon.FSLogger.ErrorC("[CBHome] %s1", ex.Message);
				}
			}
		}

		/// <summary>
		/// Hides the base Alloc, creates the component and stores it as the static instance, with
		/// timing marks around the construction.
		/// </summary>
		public static new CoBA.Component Alloc(CoBA.Component parent, string instanceId)
		{
			Utility.Instance.PerformanceCheck("PrinoRiaLayer_Alloc_START");
			CoBACommon.FSLogger.InfoC("[CBHome] in Alloc");
			instance = new PrinoRiaLayer(parent, instanceId);
			Utility.Instance.PerformanceCheck("PrinoRiaLayer_Alloc_END");
			return instance;
		}

		/// <summary>
		/// In sidebar mode nothing is initialized, but base.Run is still called in both cases.
		/// </summary>
		public override void Run(int syncCount = 0)
		{
			Utility.Instance.PerformanceCheck("PrinoRiaLayer_Run_START");
			if(!Utility.Instance.IsSidebarMode())
			{
				isReadyToRun = true;
				Utility.Instance.LoadCommonDlls();
				CoBACommon.Singleton<PrinoRiaObserver>.GetInstance();

				CBLocalStorage.Instance.Init();

				CBPackageManager.Instance.Init();

				// The heavier setup runs on a worker thread so that Run returns without waiting
				// for it.
				CBThreadMgr.Instance.SendTaskToWorkerThread(new CoBACommon.WorkerTask(o =>
				{
					Utility.Instance.PerformanceCheck("PrinoRiaLayer_Run_Woker_START");
					DebugStorageManager.Instance.Init();  //must wait until the completion of w_prefs generation.

					DeviceInfo.Instance.Init("Run");
					CheckRegisterTvsSignal();
					CBConfig.UG_SUPPORT_TYPE upType = CBConfig.UGSupportType;
					// UMD countries fetch only when the network is connected and mark the country
					// as supported; CW countries parse unsupported data with null; all others are
					// marked unsupported.
					if (upType == CBConfig.UG_SUPPORT_TYPE.UMD_SUPPORT)
					{
						if (CoBACommon.FSNetworkUtil.FlagNetworkConnected())
						{
							ServerRequestMgr.Instance.CheckFetchDataSRM();
						}
						CommonFunctions.Instance.UpdateUGConfig("SupportUGCountry", true);
					}
					else if (upType == CBConfig.UG_SUPPORT_TYPE.CW_SUPPORT)
					{
						ContinueWatchingMgr.Instance.ParseUnsupportCWData(null);
						CommonFunctions.Instance.UpdateUGConfig("SupportUGCountry", false);
					}
					else
					{
						CommonFunctions.Instance.UpdateUGConfig("SupportUGCountry", false);
					}

					CBKPILogger.Init();

					// The timer starts and BPI events are registered only at the end of the worker
					// task, so SHOW and HIDE are not handled before this setup has run.
					StartCompInitTimer();
					BPI.BPIFactory.GetInstance().RegisterEvent(this);
					Utility.Instance.PerformanceCheck("PrinoRiaLayer_Run_Woker_END");
					return null;
				}), null, false);
				ContentsBrowser.Common.CBTtsWrapper.Init();
			}
			else
			{
				CoBACommon.FSLogger.ErrorC("[CBHome] Sidebar Mode : No Init");
			}
			base.Run(syncCount);
			Utility.Instance.PerformanceCheck("PrinoRiaLayer_Run_END");
		}

		/// <summary>
		/// Undoes the registrations made in Run and OnTimer, but only outside sidebar mode,
		/// matching the condition under which they were made.
		/// </summary>
		public override void OnExit()
		{
			CoBACommon.FSLogger.InfoC("[CBHome] PrinoRiaLayer OnExit");
			base.OnExit();
			if(!Utility.Instance.IsSidebarMode())
			{
				CoBACommon.Singleton<CoBACore.Util.Disclaimer>.GetInstance().UnregisterEventHandler(this);

				BPI.BPIFactory.GetInstance().UnregisterEvent(this);
				DeviceInfo.Instance.UnregisterEvent();
				CBPackageManager.Instance.DeInit();
			}
			else
			{
				CoBACommon.FSLogger.ErrorC("[CBHome] Sidebar Mode");
			}
		}


		/// <summary>
		/// Always returns true. With power ON the priority is 10. Otherwise it is 200 only when the
		/// default-focus config is nonzero and this is the first request since creation or standby.
		/// Example: after standby with setting 1, the first call gets 200 and the next gets 10.
		/// </summary>
		public override bool WantToFocus(ref int priority)
		{
			priority = 10;
			if (powerManager.PowerState() == CoBACommon.FSPowerManager.State.ON)
			{
				CoBACommon.FSLogger.InfoC("[CBHome] [%s1]Power is on. priority : %d1 / focusCount : %d2", priority, focusCount, CommonFunctions.DOT_NET_VERSION);
				focusCount++;
				return true;
			}

			int settingValue;
			CoBACommon.FSConfigAdapter.GetInstance().GetConfigInt(CoBACommon.FSConfigAdapter.IntKey.ConDefaultFocusComponent, out settingValue);

			if (settingValue != 0)
			{
				if (focusCount == 0)
				{
					priority = 200;
				}
			}

			focusCount++;
			CoBACommon.FSLogger.InfoC("[CBHome] [%s1]priority : %d1 / focusCount : %d2", priority, focusCount, CommonFunctions.DOT_NET_VERSION);
			return true;
		}

		/// <summary>
		/// These Add overrides pass priority checks and additions straight to CategoryManager's
		/// media category helpers.
		/// </summary>
		public override bool WantToAddApp(ref int priority, string storeId)
		{
			return CoBA2.Core.CategoryManager.CheckAddAppPri(ref priority, storeId);
		}
		
		public override void AddApp(string storeId)
		{
			CoBA2.Core.CategoryManager.AddAppToMedia(storeId);
		}

		public override bool WantToAddSource(ref int priority, string componentId)
		{
			return CoBA2.Core.CategoryManager.CheckAddSourcePri(ref priority, componentId);
		}

		public override void AddSource(string componentId, CoBACore.AddToHomeManager.AddToHomeFrom from)
		{
            CoBA2.Core.CategoryManager.AddSourceToMedia(componentId, from);
		}

		public override void AddSourceBG(string componentId, CoBACore.AddToHomeManager.AddToHomeFrom from)
		{
			CoBA2.Core.CategoryManager.AddSourceBGToMedia(componentId, from);
		}

		/// <summary>
		/// Timer setup is queued on a worker thread; the timer is stopped before it starts, so a
		/// repeated call restarts the TIMER_LOAD_PRINORIA countdown.
		/// </summary>
		private void StartCompInitTimer()
		{
			CoBACommon.FSLogger.InfoC("[CBHome] thread = %d1", System.Threading.Thread.CurrentThread.ManagedThreadId);
			Utility.Instance.PerformanceCheck("PrinoRiaLayer_Init_Timer_START");

			CBThreadMgr.Instance.SendTaskToWorkerThread(new CoBACommon.WorkerTask(o =>
			{
				CoBACommon.FSLogger.InfoC("[CBHome] IN");
				if (compInitTimer == null)
				{
					compInitTimer = BPI.BPIFactory.GetInstance().GetLibrary().GetTimer(CommonDefines.TIMER_LOAD_PRINORIA);
				}
				compInitTimer.SetHandler(this);
				compInitTimer.Stop(true);
				compInitTimer.Start();
				CoBACommon.FSLogger.InfoC("[CBHome] OUT");
				return null;
			}), null, false);
		}

		/// <summary>
		/// Static entry point for other code; the refresh itself is posted to the main thread, so
		/// this can be called from any thread.
		/// </summary>
		public static void UpdateLayer()
		{
			CoBACommon.FSLogger.InfoC("[CBHome] UpdateLayer thread = %d1, MainThread ID = %d2", System.Threading.Thread.CurrentThread.ManagedThreadId, BPI.BPIFactory.GetInstance().MainThreadID());
			instance.UpdateWelrolorLayer();
		}

		/// <summary>
		/// Returns false on every path, including after a caught exception.
		/// </summary>
		public bool OnTimer()
		{
			try
			{
				CoBACommon.FSLogger.InfoC("[CBHome] thread = %d1", System.Threading.Thread.CurrentThread.ManagedThreadId);
				Utility.Instance.PerformanceCheck("PrinoRiaLayer_Init_Timer_END");
				bCompInitialized = true;

				string menuLanguage = Tizen.TV.System.Vconf.GetString("db/menu_widget/language");
				CoBACommon.FSLogger.InfoC("[CBHome] menu language = %s1, TizenToDotnetLocale(menuLanguage) = %s2", menuLanguage, CommonFunctions.Instance.TizenToDotnetLocale(menuLanguage));
				// The menu language from vconf is converted to a .NET locale name and applied to
				// the text resources.
				CBTextResources.Resources.Culture = new System.Globalization.CultureInfo(CommonFunctions.Instance.TizenToDotnetLocale(menuLanguage));

				// Disclaimer callbacks are registered only here, so OnDisclaimerChanged cannot
				// fire before the init timer has run.
				CoBACommon.Singleton<CoBACore.Util.Disclaimer>.GetInstance().RegisterEventHandler(this);

				// The cache reset check and the seal init run only when the disclaimer check
				// passes, and they run on a worker thread.
				if (CommonFunctions.Instance.CheckDisclaimer())
				{
					CBThreadMgr.Instance.SendTaskToWorkerThread(new CoBACommon.WorkerTask(o =>
					{
						CoBACommon.FSLogger.InfoC("[CBHome] fetch data thread = %d1", System.Threading.Thread.CurrentThread.ManagedThreadId);
						CheckDeviceReset();

						if (!SealWrapper.Instance.IsSealInited)
						{
							SealWrapper.Instance.Init();
						}

						return null;
					}), null, false);
				}
			}
			catch (Exception e)
			{
				CoBACommon.FSLogger.ErrorC("[CBHome] %s1", e.Message);
			}

			return false;
		}

		/// <summary>
		/// Clears all cached data after a reset. Example: reset_status 2 with reset 1 clears it,
		/// and reset_status 0 with reset 0 also clears it.
		/// </summary>
		private void CheckDeviceReset()
		{
			try
			{
				int reset_status = 0;
				Tizen.TV.System.Vconf.GetInt("db/UB/reset_status", out reset_status);
				int reset = 1;
				Tizen.TV.System.Vconf.GetInt("db/UB/reset", out reset);
				if ((reset_status != 0) || (reset == 0))
				{
					/* reset_status => 0: Nothing, 1: Preinstall, 2: Factory reset, 3: S/W Update reset
					 * reset => 1: Nothing, 0: Preload
					 */
					CoBACommon.FSLogger.ErrorC("[CBHome] Reset!!!! %d1/%d2",reset_status,reset);
					CommonFunctions.Instance.RemoveCBCacheDataAll();
					CoBACommon.FSLogger.ErrorC("[CBHome] CW Reset - Finish");
				}
			}
			catch (Exception e)
			{
				CoBACommon.FSLogger.ErrorC("[CBHome] %s1", e.Message);
			}

		}

		/// <summary>
		/// Does nothing when the current disclaimer matches the cached value. Otherwise it makes
		/// sure seal is initialized, fetches data and refreshes the category.
		/// </summary>
		public void OnDisclaimerChanged(object arg)
		{
			if(Utility.Instance.IsSidebarMode())
			{
				CoBACommon.FSLogger.InfoC("[CBHome] Current Running Process was Side Bar, Block data logic");
				return;
			}
			CoBACommon.FSLogger.InfoC("[CBHome] DeviceInfo.Instance.Disclaimer === %s1, Disclaimer = %s2", DeviceInfo.Instance.Disclaimer, CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_DISCLAIMER));
			if (DeviceInfo.Instance.Disclaimer == CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_DISCLAIMER))
			{
				CoBACommon.FSLogger.ErrorC("[CBHome] Disclaimer value is same, So do not call FetchData");
				return;
			}
			CoBACommon.FSLogger.ErrorC("[CBHome] Disclaimer Changed");
			if (!SealWrapper.Instance.IsSealInited)
			{
				SealWrapper.Instance.Init();
			}

			// disclaimer accepted callback when config is null, need to request
			ServerRequestMgr.Instance.FetchDataSRM(false);
			UpdateWelrolorLayer();
		}

		/// <summary>
		/// Only PERF and RELEASE firmware save anything, and only when the next polling time is set
		/// and differs from the last saved time.
		/// </summary>
		public void SaveDebugInfo()
		{
			CoBACommon.FSLogger.InfoC("[CBHome] Try Save Debug Info");

			Utility.FARMWARE_TYPE fwType = Utility.Instance.FirmwareType;

			if (fwType == Utility.FARMWARE_TYPE.PERF || fwType == Utility.FARMWARE_TYPE.RELEASE)
			{
				string nextPollingTime = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_NEXT_POLLING);
				string lastSavedTime = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_LAST_SAVED_TIME);
				if (!string.IsNullOrEmpty(nextPollingTime) && nextPollingTime != lastSavedTime)
				{
					CBThreadMgr.Instance.SendTaskToWorkerThread(new CoBACommon.WorkerTask(o =>
					{
						CoBACommon.FSLogger.InfoC("[CBHome] last NextPollingTime different with lastSavedTime. Let's overwrite debug information.");
						ViewModel.Instance.SetDebugInfo();
						return null;
					}), null, false);
				}
			}
		}

		/// <summary>
		/// Posted to the main thread at HIGH priority. Only the first component registered under
		/// CLASS_ID is refreshed.
		/// </summary>
		private void UpdateWelrolorLayer()
		{
			CoBACommon.FSLogger.InfoC("[CBHome]");
			CBThreadMgr.Instance.SendTaskToMainThread<CoBACommon.FSEventManager.Object>(o =>
			{
				Utility.Instance.PerformanceCheck("PrinoRiaLayer_UpdateWelrolorLayer_Woker_START");
				CoBACommon.FSLogger.InfoC("[CBHome]");
				System.Collections.Generic.List<CoBA.Component> list = new System.Collections.Generic.List<CoBA.Component>();
				CoBA.AppListManager.GetInstance().GetComponents(CLASS_ID, ref list);
				// Logs -1 when the list is null.
				CoBACommon.FSLogger.InfoC("[CBHome] list.Count = %d1", list?.Count ?? -1);
				if (list?.Count > 0)
				{
					var comp = list[0];
					if (comp != null)
					{
						CoBACommon.FSLogger.InfoC("[CBHome] category id = %s1", comp.ID);
						CoBA2.Core.CategoryManager.UpdateChild(comp);
					}
					else
					{
						CoBACommon.FSLogger.ErrorC("[CBHome] fatal error, invalid category!!!");
					}
				}
				Utility.Instance.PerformanceCheck("PrinoRiaLayer_UpdateWelrolorLayer_Woker_END");
				return;
			}, null, CoBACommon.FSEventManager.Priority.HIGH);
		}
	}
}
