/*
 * Initialize brings the package up in a fixed order: event manager, logger, database, thread pools
 * and component manager; then it loads the presentation layer through BPIFactory, registers the
 * app entries and queues m_LTMain on the lazy thread for background setup. Start installs two
 * handlers on the BPI instance and hands control to RunApplication, and Finish shuts the managers
 * down. The static fields pm and dm are filled in later by m_LTMain, not by Initialize. Both
 * handlers follow one flow: create a component, mark it virtual, run it, fire selection unless the
 * observer's precondition stops it, then exit it.
 */
using System;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.HttpRequest;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.CoBA.Core
{
	/// <summary>
	/// Main of CoBA package
	/// </summary>
	public sealed class CoBA
	{
		/// <summary>
		/// Assigned at the end of m_LTMain on the lazy thread, and Finish calls pm.Finish() without
		/// a null check, so Finish must not run before that job has completed.
		/// </summary>
		private static PreviewManager pm;
		/// <summary>
		/// Assigned inside a parallel task started by m_LTMain, so when it is set relative to pm is
		/// not fixed.
		/// </summary>
		private static FSDownloadManager dm;

		/// <summary>
		/// Initialize CoBA
		/// </summary>
		/// <param name="initData">CoBAInitData</param>
		/// <param name="time"></param>
		public static void Initialize(CoBAInitData initData, long time = 0)
		{
			// A time of zero means the caller gave no start stamp, so the current time is used;
			// startTime keeps this start for the final END log, while cTime is later turned into
			// an elapsed value.
			long cTime = time == 0 ? FSLogger.CurrentTime() : time;
			long startTime = cTime;

			FSLogger.CheckTimeC("1");

			// initailize of Event Manager
			AppListManager.LauncherType = initData.launcherType;
			// LauncherType is set just before this, so it is already in place when the event
			// manager starts.
			FSEventManager.Initialize();

			long t1 = FSLogger.CurrentTime();

			// initialize of BPIFactory
			BPIFactory.SetPackageName(initData.presentationPackageName);

			// initialize of logger
			FSLogger.Initialize(initData.packageName, initData.logTag, initData.fileLogPath, initData.packageOwnerEmail);

			long t2 = FSLogger.CurrentTime();

			// initialize of database
			Common.DB.Initialize(initData.packageName);
			long t3 = FSLogger.CurrentTime();

			// initialize of common component
			FSParallelThread.Initialize(initData.numParallelThread);
			FSLazyThread.Initialize();

			long t4 = FSLogger.CurrentTime();
			// start of component manager
			Singleton<ComponentManager>.GetInstance().PreStart();
			long t5 = FSLogger.CurrentTime();
			CheckCallstack cs = new CheckCallstack();
			// cTime now holds the time elapsed since the start; t1 to t5 stay absolute stamps, so
			// the gaps between them show which stage was slow.
			cTime = FSLogger.CurrentTime() - cTime;
			FSLogger.CheckTimeC("Initialize Start : t: %d1 t1: %d2, t2: %d3", cTime, t1, t2);
			FSLogger.CheckTimeC("Initialize Start : t3: %d1, t4: %d2, t5: %d3", t3, t4, t5);
			FSDebug.Initialize();

			int idx = 0;
			// idx is post-incremented, so steps are numbered 0, 1, 2 and so on; when no resource
			// package is given the SetPath step is skipped, and AllocInstance is then logged as
			// Step 1 instead of Step 2.
			using (new CheckTime(1, String.Format("Initialize : Step {0} ComponentManager.GetInstance().Start()", idx++)))
			{
				Singleton<ComponentManager>.GetInstance().Start();
			}
			FSHttpRequest.Initialize(Common.DB.PATH_DATA);

			Task task = null;

			// A null or empty name leaves task null; otherwise SetPath runs on its own task,
			// overlapping with AllocInstance and the app registrations.
			if ((initData.resourcePackageName != null) && (initData.resourcePackageName != ""))
			{
				using (new CheckTime(1, String.Format("Initialize : Step {0} SetPath", idx++)))
				{
					task = new Task( () => 
					{ 
						Singleton<ResourceManager>.GetInstance().SetPath(initData.resourcePackageName);
					});
					task.Start();
				}
			}

			BPIBase bpiBase = null;
			using (new CheckTime(1, String.Format("Initialize : Step {0} AllocInstance", idx++)))
			{
				// A null result throws, which aborts Initialize after the component manager has
				// already started.
				bpiBase = BPIFactory.AllocInstance(initData.presentationDllName, initData.presentationPackageName);
				if (bpiBase == null)
				{
					throw new global::System.Exception("Check the bpi type !!!");
				}
			}

			using (new CheckTime(1, String.Format("Initialize : Step {0} DelegateJob", idx++)))
			{
				// m_LTMain is only queued here, not run, so pm and dm are still unset when
				// Initialize returns.
				FSLazyThread.RegisterJob(new DelegateJob(m_LTMain), "CoBA.Initialize", null);
			}

			using (new CheckTime(1, String.Format("Initialize : Step {0} RegisterApp", idx++)))
			{
				// The caller's bpiMain is registered first, then CoBAMain, built from the initial
				// focus ID, the audio feedback flag and the load depth.
				bpiBase.RegisterApp(initData.bpiMain);
			}

			using (new CheckTime(1, String.Format("Initialize : Step {0} RegisterApp CoBA", idx++)))
			{
				bpiBase.RegisterApp(new CoBAMain(initData.initialFocusID, initData.audioFeedback, initData.loadDepth));
			}

			Singleton<ComponentManager>.GetInstance().Sync();
			FSLogger.CheckTimeC("Initialize END : %d1", FSLogger.CurrentTime() - startTime);

			// Blocks until SetPath has finished, so the resource path is set when Initialize
			// returns; the null-conditional covers the case where no task was started.
			task?.Wait();

			PrintVersion();
			FSLogger.DebugC(".");
		}

		public static void Start(string[] args)
		{
			FSLogger.DebugC("Register NotFoundEntityHandler");
			// Both handlers are set before RunApplication is called; if GetExtInstance returns
			// null, no menu-selection handler is registered.
			BPIFactory.GetInstance().SetUseDoneImageHandler(HandleNotFoundEntity);
			BPIFactory.GetExtInstance()?.SetMenuSelectedHandler(HandleMenuSelected);

			FSLogger.DebugC("Start");
			BPIFactory.GetInstance().RunApplication(args);
		}

		public static void Finish()
		{
			FSDownloadManager.Finish();
			FSLogger.DebugC("Finish");

			Singleton<VoiceManager>.GetInstance().Finish();
			Singleton<AudioFeedback>.GetInstance().Finish();
		
			// The TV service and source managers are finished only when their flags show they were
			// used or created.
			if (TVServiceManager.IsUsed)
				Singleton<TVServiceManager>.GetInstance().Finish();

			if (SourceManager.IsCreated)
				SourceManager.GetInstance().Finish();

			HttpRequest.Finish();
			pm.Finish();
			PackageManagerAgent.GetInstance().Finish();
			Singleton<ComponentFileManager>.GetInstance().Finish();
			Singleton<ComponentManager>.GetInstance().Finish();
			Singleton<ComponentThreadPool>.GetInstance().Finish();
			FSDebug.Finish();
			FSParallelThread.Finish();
			FSPrivilegeUtil.Finish();
			FSLogger.DebugC("Finish");
		}

		/// <summary>
		/// Initializes the event manager and the BPI instance ahead of launch.
		/// </summary>
		public static void Preload()
		{
			FSEventManager.Initialize();
			BPIFactory.GetInstance();
		}

		/// <summary>
		/// Runs as the lazy-thread job registered by Initialize, with obj being the null given at
		/// registration. It starts four independent parallel jobs whose order is not fixed, then
		/// creates PreviewManager on the current thread.
		/// </summary>
		private static void m_LTMain(object obj)
		{
			FSLogger.DebugC("IsEdenProfile : %s1 / ChipSet : %s2", FSSystemProperty.IsEdenProfile?"T":"F", FSSystemProperty.Chipset);

			FSParallelThread.Task((o) =>
				{
					try
					{
						FSLogger.DebugC("m_LTMain IsEdenForB2BTV : %s1 / IsTheWall : %s2", FSSystemProperty.IsEdenForB2BTV?"T":"F", FSSystemProperty.IsTheWall?"T":"F");
						WebAppCommon webAppCommon = Singleton<WebAppCommon>.GetInstance();

						Disclaimer disclaimer = Singleton<Disclaimer>.GetInstance();

						FSLogger.DebugC("m_LTMain IsAndroidTV : %s1", FSSystemProperty.IsAndroidTV?"T":"F");

						Singleton<KPILogger>.GetInstance();
					}
					catch(Exception e)
					{
						// Exceptions from the singleton lookups are logged here and not passed on,
						// so this parallel job always returns null.
						FSLogger.Exception(e);
					}
					return null;
				});

			FSParallelThread.Task((arg) =>
				{
					try
					{
						string json = "{\"a\":\"123\"}";
						Obj o = (Obj)Newtonsoft.Json.JsonConvert.DeserializeObject(json, typeof(Obj));
					}
					catch(Exception e)
					{
						FSLogger.DebugC("MESSAGE : %s1", e.Message);
					}

					Newtonsoft.Json.Linq.JObject o2 = new Newtonsoft.Json.Linq.JObject();
					o2.Add("mode", "ENTERTAINMENT");
					Newtonsoft.Json.Linq.JObject jsonObj = o2;
					string str = jsonObj.ToString();
					FSLogger.DebugC("m_LTMain - %s1", str);
					str.ToUpperInvariant();


					FSLogger.DebugC("m_LTMain");
					string.Compare("asdf", "F", CultureInfo.InvariantCulture, CompareOptions.None);



					FSLogger.DebugC("m_LTMain");

					return null;
				});


			FSParallelThread.Task((o) =>
				{
					UpdateVconfCache();
					StackTrace s = new StackTrace();
					return null;
				});

			FSParallelThread.Task((o) =>
				{
					FSLogger.DebugC("m_LTMain");
					dm = new FSDownloadManager();
					return null;
				});


			FSLogger.DebugC("m_LTMain");

			pm = new PreviewManager();
			FSLogger.DebugC("m_LTMain");
		}


		/**
		 * \internal
		 * to get previous value on key word before vconf has been changed.
		 */
		private static void UpdateVconfCache()
		{
			FSLogger.DebugC("Update Vconf Start");

			int intVal;
			// Only the reads matter here: each result goes into a local that is never used.
			FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.HOTKEY_LOCK, out intVal);

			string strVal;
			FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.TV_INFO_DEVICE_COUNTRY, out strVal);

			string strVal2;
			FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.TV_INFO_PRE_DEVICE_COUNTRY, out strVal2);

			string strVal3;
			FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.TV_INFO_APP_INTERNAL_CODE, out strVal3);
			FSLogger.DebugC("Update Vconf End");
		}

		/// <summary>
		/// Print package version
		/// for debug
		/// </summary>
		private static void PrintVersion()
		{
			// Runs on the thread pool so the assembly scan does not delay Initialize. Each
			// assembly whose name starts with the CoBA prefix adds ", name:ProductVersion" to one
			// line, which is logged at error level; any exception is logged and swallowed.
			Task.Run(()=>
				{
					try
					{
						string str = "==== CoBA Version Info";
						AppDomain currentDomain = AppDomain.CurrentDomain;
						Assembly[] assemblyList = currentDomain.GetAssemblies();
						string aPath = null;

						foreach (Assembly aAssembly in assemblyList)
						{
							if (aAssembly.GetName().Name.StartsWith("Tizen.TV.Service.CoBA"))
							{
								aPath = aAssembly.Location;
								FileVersionInfo version = FileVersionInfo.GetVersionInfo(aPath);
								str = str + ", " + aAssembly.GetName().Name + ":" + version.ProductVersion;
							}
						}
						FSLogger.ErrorC(str);
					}
					catch (Exception e)
					{
						FSLogger.ErrorC("Message : %s1", e.Message);
					}
				});
		}

		/// <summary>
		/// Target type for the JSON deserialization in m_LTMain.
		/// </summary>
		private class Obj
		{
			private int a;
		}

		//----------------------------------------------------
		//Handler
		internal static void HandleNotFoundEntity(string compID)
		{
			using (CheckTime ct = new CheckTime("NotFoundEntityHandler : " + compID))
			{
				Component comp = Singleton<ComponentManager>.GetInstance().Instance(compID);

				if (comp == null)
				{
					FSLogger.ErrorC("Component Alloc Fail : %s1", compID);
					return;
				}

				// The component is marked virtual before Run is called.
				comp.IsVirtual = true;
				comp.Run();
				ct.Check();

				if (comp.CurrentElement != null)
				{
					// When the precondition holds, the method returns at once, so neither
					// OnSelected, SetPostCondition nor OnExit is called.
					if (Singleton<ComponentObserver>.GetInstance().CheckPreCondition(CompEventType.Selected, comp.CurrentElement))
					{
						return;
					}
					comp.OnSelected(comp.CurrentElement);
					Singleton<ComponentObserver>.GetInstance().SetPostCondition(CompEventType.Selected, comp.CurrentElement);
					ct.Check();
				}
				comp.OnExit();
			}
		}

		internal static void HandleMenuSelected(string compID, int index)
		{
			using (CheckTime ct = new CheckTime(String.Format("MenuSelectedHandler : {0}, {1}", compID, index)))
			{
				Component comp = Singleton<ComponentManager>.GetInstance().Instance(compID);
				if (comp == null)
				{
					FSLogger.Exception(new global::System.Exception("Component Alloc Fail : " + compID));
					return;
				}

				comp.IsVirtual = true;
				comp.Run();
				ct.Check();

				if (comp.CurrentElement != null)
				{
					if (Singleton<ComponentObserver>.GetInstance().CheckPreCondition(CompEventType.Selected, comp.CurrentElement))
					{
						return;
					}
					// index goes straight into Menu with no range check in this method.
					comp.CurrentElement.Menu[index].OnSelected();
					Singleton<ComponentObserver>.GetInstance().SetPostCondition(CompEventType.Selected, comp.CurrentElement);
					ct.Check();
				}
				comp.OnExit();
			}
		}
	}

	public sealed class CoBAInitData
	{
		public string packageName;
		
		public string packageOwnerEmail;
		
		public string logTag;
		
		public string fileLogPath;
		
		public string presentationDllName;
		
		public string presentationPackageName;
		
		/// <summary>
		/// Null or empty skips the background SetPath task in Initialize.
		/// </summary>
		public string resourcePackageName;
		
		public bool audioFeedback = true;
		
		public BPIMain bpiMain;
		
		/// <summary>
		/// Passed to FSParallelThread.Initialize as the number of parallel threads.
		/// </summary>
		public int numParallelThread = 4;
		
		public string initialFocusID;
		
		/// <summary>
		/// Passed to the CoBAMain constructor as its load depth.
		/// </summary>
		public int loadDepth = -1;
		
		/// <summary>
		/// Copied to AppListManager.LauncherType before the event manager is initialized.
		/// </summary>
		public string launcherType = "";
	}
}
