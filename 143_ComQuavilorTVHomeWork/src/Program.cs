/*
 * Starts a Tizen TV home application on the CoBA framework and handles its lifecycle callbacks.
 * Main reads some vconf keys in the background and registers components. It then checks the
 * on-disk SQLite file, applies any pending reset and sets the component loading order. Finally it
 * passes initData to CoBA, whose bpiMain is a new Program instance that receives the On*
 * callbacks. App-control requests can add a source or app to this category's first component,
 * trigger a reset, or delete the database file. Low-memory events may exit the app, depending on
 * the warning level and on what is active.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Tizen;
using Tizen.Applications;
using Tizen.TV.Application;
using static Tizen.TV.Service.CoBA.Common.FSLogger;
using Tizen.System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;

namespace Com.Quavilor.TV.Home.Work
{
	class Program : BPIMain
	{
		static readonly string LOGTAG = "HOME_WORK";
		static readonly string HomeWorkPackageName = "com.quavilor.tv.home.work";
		static readonly string dbReady = "/home/owner/apps_rw/com.quavilor.tv.home.work/shared/trusted/db_ready";
		static readonly string dbFile = "/home/owner/apps_rw/com.quavilor.tv.home.work/shared/trusted/sqlite.db";

		private readonly static string MyCategory = "d/work.category";

		/// <summary>
		/// Built during static initialization, so a Program instance exists before Main runs; Main
		/// passes this object to CoBA.Initialize.
		/// </summary>
		private static CoBAInitData initData = new CoBAInitData
		{
			packageName = HomeWorkPackageName,
			packageOwnerEmail = "package.owner@maintainer.example",
			presentationDllName = "ImplViewDB.dll",
			presentationPackageName = "com.quavilor.tv.coba.viewdb",
			resourcePackageName = HomeWorkPackageName,
			logTag = LOGTAG,
			fileLogPath = "/run/user/5001/home-work.txt",
			bpiMain = new Program()
		};

		public string Title => "HOME_WORK";
		
		/// <summary>
		/// Set to true before the try, so the process-group setup is attempted on the first
		/// app-control only, even if it throws.
		/// </summary>
		private bool initDone = false;
		
		public Program()
		{
			
		}

		/// <summary>
		/// Registers DB.PACKAGE_NAME with zeroed pid and tid info; OnTerminate unregisters the same
		/// name.
		/// </summary>
		public void OnCreate()
		{
			ErrorC("OnCreate");
			DebugC("ResourceRegisterCpuInheritanceDestination: %s1", DB.PACKAGE_NAME);
			ResourcePidInfo resourcePidInfo;
			resourcePidInfo.Pid = 0;
			resourcePidInfo.Tid = IntPtr.Zero;
			resourcePidInfo.TidCount = 0;
			Resource.ResourceRegisterCpuInheritanceDestination(DB.PACKAGE_NAME, resourcePidInfo);
		}

		public void OnAppControlReceived(AppControlEventArgs e)
		{
			ErrorC($"OnAppControlReceive: {e}");
			ErrorC("OnAppControlReceive: %s1", e.CallerAppId);
			if (!initDone)
			{
				initDone = true;
				try
				{
					using (var p = Process.GetCurrentProcess())
					{
						var pid = p.Id;
						// Groups this process under the pid of the app that last called it.
						var ownerPid = AppManagerExtension.GetLastCallerPid(pid);
						ErrorC("SetProcessGroup: OwnerPID [%d1], ChildPID [%d2]", ownerPid, pid);
						AppManagerExtension.SetProcessGroup(ownerPid, pid);
					}
				}
				catch (Exception ex)
				{
					ErrorC(ex.Message);
				}
			}
			// Collects only the three addToHome keys; the add-to-launcher step below runs only
			// when at least one was present.
			Dictionary<string, string> addToLauncherList = new Dictionary<string, string>();
			if(e.control != null)
			{
				foreach (var item in e.control)
				{
					DebugC("OnAppControlReceived   %s1 = %s2", item.Key, item.Value);
					if (item.Key == "addToHomeType" || item.Key == "addToHomeId" || item.Key == "addToHomeFrom")
					{
						Debug(item.Key + ": " + item.Value);
						addToLauncherList.Add(item.Key, item.Value);
					}
					// Keys are matched by substring. A reset runs DoReset, sets the vconf flag to
					// 1 and exits.
					if (item.Key.Contains("smarthub_reset"))
					{
						Singleton<ResetManager>.GetInstance().DoReset(true);
						Vconf.SetInt("memory/eden/smarthub_reset_work" , 1);
						Application.Current.Exit();
					}
					else if(item.Key.Contains("DBError"))
					{
						ErrorC("DBError");
						// Deletes only the database file and exits. On the next start, CheckDBFile
						// finds the marker without the database and deletes the marker as well.
						File.Delete(dbFile);
						Application.Current?.Exit();
					}
				}
			}
			if (addToLauncherList.Count > 0)
			{
				List<Component> list = new List<Component>();
				// GetComponents fills the list through ref; only the first component of the
				// category is used.
				AppListManager.GetInstance().GetComponents(MyCategory, ref list);
				try
				{
					string type;
					addToLauncherList.TryGetValue(key: "addToHomeType", out type);
					string id;
					addToLauncherList.TryGetValue(key: "addToHomeId", out id);

					if (list == null || list.Count == 0)
					{
						Exception(new Exception("Fail to find game category"));
						// This return is inside the try, so nothing is added and nothing is logged
						// beyond the exception call.
						return;
					}
					
					if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(type))
					{
						// A source needs addToHomeFrom as well, or nothing happens. An unknown
						// name makes Enum.Parse throw, which the catch below logs.
						if (type == "source")
						{
							string fromstr;
							if (addToLauncherList.TryGetValue(key: "addToHomeFrom", out fromstr))
							{
								AddToHomeManager.AddToHomeFrom from = Enum.Parse<AddToHomeManager.AddToHomeFrom>(fromstr);
								Debug($"AddSourceToMediaLauncher: {id}, {from}");
								list[0].AddSource(id, from);
							}
						}
						else if (type == "app")
						{
							Debug("AddAppToMediaLauncher: " + id);
							list[0].AddApp(id);
						}
					}
				}
				catch (Exception ex)
				{
					Error("Can not add to launcher: " + ex.Message);
					Error(ex);
				}
			}
		}

		public void OnPause()
		{
			ErrorC("OnPause");
		}

		public void OnResume()
		{
			ErrorC("OnResume");
		}

		public void OnShow()
		{
			ErrorC("OnShow");
		}

		public void OnHide()
		{
			ErrorC("OnHide");
		}

		public void OnLowMemory()
		{
			// Level 2 exits unless this app's category is the selected one. Level 4 exits only
			// when activate_status reads 0. Other levels do nothing.
			FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.LOW_MEMORY_WARNING, out var level);
			ErrorC("OnLowMemory : %d1", level);
			switch (level)
			{
				case 2: // MEMORY_SOFT_WARNING
					FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.PICK_SELECTED, out var category);
					InfoC("Current Category : %s1", category);
					if (category != MyCategory)
					{
						ErrorC("Exit on Low Memory : Soft Warning");
						Application.Current?.Exit();
					}
					break;
				case 4: // MEMORY_HARD_WARNING
					Vconf.GetInt("memory/eden/activate_status", out var active);
					InfoC("Home is Active : %d1", active);
					if (active == 0)
					{
						ErrorC("Exit on Low Memory : Hard Warning");
						Application.Current?.Exit();
					}
					break;
			}
		}

		public void OnLocaleChanged(string changedLocale)
		{
			ErrorC("changedLocale : %s1", changedLocale);
		}

		public void OnTerminate()
		{
			ErrorC("OnTerminate");
			// CoBA is finished before the CPU inheritance registration made in OnCreate is
			// removed.
			CoBA.Finish();
			DebugC("ResourceUnregisterCpuInheritanceDestination: %s1", DB.PACKAGE_NAME);
			Resource.ResourceUnregisterCpuInheritanceDestination(DB.PACKAGE_NAME);
		}

		/// <summary>
		/// async void, so Main neither waits for these reads nor sees their failures. Every result
		/// is discarded, and f is reused only as a sink.
		/// </summary>
		private async static void VconfPreloading()
		{
			await Task.Run(()=> {
				  Vconf.GetInt("db/factory/factory_reset_count", out var f);
				  Vconf.GetInt("db/factory/service_reset_count", out f);
				  Vconf.GetString("db/menu_widget/regionformat");
				  Vconf.GetString("db/pconscreen/sourcelist");
				  Vconf.GetString("db/workspace/launcher/list");
				  Vconf.GetInt("db/sso/login_status", out f);
				  Vconf.GetString("db/multi-assistant/default_assistant_appid");
				  Vconf.GetInt("memory/tvs-ht-service/is_ready", out f);
				  Vconf.GetInt("db/bluetooth/status", out f);
				  Vconf.GetInt("memory/wifi/frequency", out f);
			  });
		}
		/// <summary>
		/// DB.Initialize runs before the file check and the reset, and all of these run before
		/// CoBA.Initialize and CoBA.Start.
		/// </summary>
		static void Main(string[] args)
		{
			VconfPreloading();
			ErrorC("Main");
			BuildConfiguration();
			SetCompList();
			//Preview
			Singleton<PreviewSyncManager>.GetInstance().Start();
			DB.Initialize(HomeWorkPackageName);
			CheckDBFile();
			FSSystemProperty.IsEdenProfile = true;
			//ResetManager
			if (Singleton<ResetManager>.GetInstance().IsReset())
			{
				Singleton<ResetManager>.GetInstance().DoReset();
			}
			List<string> preLoadingOrder = new List<string>
			{
				"com.quavilor.tv.coba.pconscreen"
			};
			// The listed package is given to ComponentManager as the loading order before CoBA
			// starts.
			Singleton<ComponentManager>.GetInstance().SetLoadingOrder(preLoadingOrder);
			CoBA.Initialize(initData);
			CoBA.Start(args);
			ErrorC("Main END");
		}
		private static void BuildConfiguration()
		{
			ErrorC("BuildConfiguration !!!!");
			ComponentManager instance = Singleton<ComponentManager>.GetInstance();
			instance.AddComponent(CompFirstScreen.CLASS_ID, CompFirstScreen.Alloc);
			instance.AddComponent(CompSystemLayer.CLASS_ID, CompSystemLayer.Alloc);
			instance.AddComponent(CompAppLayer.CLASS_ID, CompAppLayer.Alloc);
			
			
			ErrorC("BuildConfiguration END!!!!");
		}
		
		/// <summary>
		/// Does nothing if the file already exists. Otherwise it creates an empty file; disposing
		/// the writer closes the stream, and any error is logged.
		/// </summary>
		public void CreateFile(string filename)
		{
			try
			{
				if (File.Exists(filename))
				{
					return;
				}

				CheckTimeC(filename);
				Stream stream = File.Open(filename, FileMode.Create);
				using (BinaryWriter writer = new BinaryWriter(stream))
				{
				}
				InfoC("%s1 is generated", filename);
			}
			catch (Exception ex)
			{
				Error(ex);
			}
		}
		private static void SetCompList()
		{
		}
		/// <summary>
		/// There are three cases. With no marker, both files are deleted. With the marker and the
		/// database present, the header check decides. With the marker but no database, both are
		/// deleted. If any step throws, deletion of both is attempted again and a second failure is
		/// only logged.
		/// </summary>
		private static void CheckDBFile()
		{
			bool ret = true;

			try
			{
				if (File.Exists(dbReady) == false)
				{
					ret = false;
				}
				else if (File.Exists(dbFile))
				{
					ret = CheckDBHeader();
				}
				else
				{
					ret = false;
				}

				if (ret == false)
				{
					File.Delete(dbReady);
					File.Delete(dbFile);
				}
			}
			catch (Exception)
			{
				try
				{
					File.Delete(dbReady);
					File.Delete(dbFile);
				}
				catch (Exception ex)
				{
					InternalLog.Error(LOGTAG, ex.Message);
				}
			}
		}
		/// <summary>
		/// A file shorter than 16 bytes fails at once, for example a 10-byte file returns false
		/// without reading. Otherwise the first 16 bytes decide the result.
		/// </summary>
		private static bool CheckDBHeader()
		{
			byte[] dbHeader = new byte[16];

			using (FileStream fs = File.OpenRead(dbFile))
			{
				long fslen = fs.Length;
				if (fslen < 16)
				{
					InternalLog.Error(LOGTAG, "db len < 16");
					return false;
				}

				fs.Read(dbHeader, 0, 16);

				if (IsDBHeader(dbHeader))
				{
					InternalLog.Error(LOGTAG, "DB invalid header");
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Compares bytes 0 to 5 and 7 to 12 with fixed values; bytes 6 and 13 to 15 are not
		/// examined.
		/// </summary>
		private static bool IsDBHeader(byte[] buf)
		{
			return buf[0] == 0x53 && // S
			buf[1] == 0x51 && // Q
			buf[2] == 0x4c &&
			buf[3] == 0x69 &&
			buf[4] == 0x74 &&
			buf[5] == 0x65 &&
			buf[7] == 0x66 && // f
			buf[8] == 0x6f && // o
			buf[9] == 0x72 && // r
			buf[10] == 0x6d && // m
			buf[11] == 0x61 && // a
			buf[12] == 0x74; // t
		}
	}
}
