/*
 * Keeps a registry of component factories keyed by class ID, filled first with built-in factories
 * and then with factories loaded from installed packages whose metadata marks them as external
 * components. PreStart subscribes to package install, update and uninstall events and starts a
 * thread that queries those applications, releasing semFilter when the query finishes. Start then
 * runs m_LoadDllComponents on a fiber, which waits for that signal, orders the packages by saved
 * request history and a configured loading order, loads them, reconciles the version cache and
 * schedules a recheck for packages installed in the meantime. Instance turns an ID into a live
 * Component; while loading is still running it polls, using cached versions to decide whether to
 * wait or give up. Module records the first request per package, which SaveHistory writes to the
 * "cobaorder" file that LoadHistory reads on the next start, and package events swap live
 * components in place through ReplaceComponent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Reflection;
using System.IO;
using Tizen.Applications;
using Tizen.TV.Dotnet.ReflectionEliminator;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
		/// <summary>
		/// Reached through Singleton's GetInstance, as m_AllocInstance does; the private
		/// constructor keeps other code from creating a second instance.
		/// </summary>
		public sealed class ComponentManager : Singleton<ComponentManager>
		{
			/// <summary>
			/// Apps whose metadata holds this key with the value "true" (compared
			/// case-insensitively in the event handlers) are treated as carrying external
			/// components; the startup and recheck queries filter on it.
			/// </summary>
			private static readonly string EXTERNAL_COMPONENT_METADATA_KEY = "http://developer.quavilor.com/tizen/metadata/support-fs-external-component";
			private static readonly string PLATFORM_PRIVILEGE_NAME = "http://tizen.org/privilege/internal/default/platform";
			/// <summary>
			/// A value of "noneed" (case-insensitive) turns off live unload and reload on update; a
			/// missing key leaves metadataValue null and therefore counts as realtime.
			/// </summary>
			private static readonly string UPDATE_IN_REALTIME = "http://developer.quavilor.com/tizen/metadata/update-in-realtime";

			/// <summary>
			/// The three handlers are kept in fields so Stop can unsubscribe the same delegate
			/// instances.
			/// </summary>
			private EventHandler<PackageManagerEventArgs> packageEventHandler = null;
			private EventHandler<PackageManagerEventArgs> packageUninstallEventHandler = null;
			private EventHandler<PackageManagerEventArgs> packageUpdateEventHandler = null;

			/// <summary>
			/// Package IDs skipped both at startup and in the recheck; null means nothing is
			/// skipped.
			/// </summary>
			private List<string> listBlacklist;
			/// <summary>
			/// Starts at 0 and is released once per loading run, after compCache is created; Sync
			/// blocks on it.
			/// </summary>
			private Semaphore sem = new Semaphore(0, 5);
			/// <summary>
			/// Released by m_GetInstalledApplication once listApp is set; m_LoadDllComponents waits
			/// on it before reading listApp.
			/// </summary>
			private Semaphore semFilter = new Semaphore(0, 5);
			/// <summary>
			/// Lets Finish cut short the 10-second wait near the end of m_LoadDllComponents.
			/// </summary>
			private Semaphore semDelay = new Semaphore(0, 1);
			private bool escape = false;
			/// <summary>
			/// Packages whose DLLs are loaded, used so LoadExtComponent skips repeats;
			/// UnloadComponent removes entries so a package can be loaded again.
			/// </summary>
			List<string> loadPackageID = new List<string>();
			/// <summary>
			/// Configured order, applied after the saved history so its packages end up at the very
			/// front of the queue.
			/// </summary>
			private List<string> listLoadingOrder;

			/// <summary>
			/// Shared by the startup query and the recheck; each use locks it.
			/// </summary>
			ApplicationInfoMetadataFilter filter = new ApplicationInfoMetadataFilter();
			IEnumerable<ApplicationInfo> listApp = null;

			/// <summary>
			/// Package IDs queued at startup; RecheckLoadDll compares against it to find newcomers
			/// and then clears it.
			/// </summary>
			List<string> loadedListApp = new List<string>();
			/// <summary>
			/// Queue of packages still to load, consumed from the front under its own lock;
			/// Instance can move a package to the front.
			/// </summary>
			List<string> listPackage = new List<string>();
			/// <summary>
			/// The live registry: class ID to a list of agents, where index 0 is the one read for
			/// version checks.
			/// </summary>
			ComponentVersionManager cvm = new ComponentVersionManager();
			/// <summary>
			/// Stays null until m_LoadDllComponents creates it; Sync returns only after that point.
			/// </summary>
			ComponentManagerCache compCache = null;
			/// <summary>
			/// Instance keeps polling until complete is true and compLoadingCount has fallen to
			/// zero.
			/// </summary>
			bool complete = false;
			int compLoadingCount = 0;

			/// <summary>
			/// Agents in the order their packages were first requested; dicPackageId keeps one
			/// entry per package.
			/// </summary>
			private List<ComponentAgent> listRequest = new List<ComponentAgent>();
			private Dictionary<string, ComponentAgent> dicPackageId = new Dictionary<string, ComponentAgent>();
			/// <summary>
			/// Set while a SaveHistory is queued, so a burst of new requests queues only one save.
			/// </summary>
			private bool dirty = false;
			/// <summary>
			/// Package order read from the history file by LoadHistory.
			/// </summary>
			private List<string> listOrder = new List<string>();

			/// <summary>
			/// Packages unloaded at the Pending stage of an update, so the Completed stage knows to
			/// load them again.
			/// </summary>
			private List<string> unloadPackage = new List<string>();
		
			ComponentManager()
			{
			}

			/// <summary>
			/// Unsubscribes the package event handlers when the instance is finalized.
			/// </summary>
			~ComponentManager()
			{
				FSLogger.Debug("Destructor");
				Stop();
			}

			/// <summary>
			/// Registration runs under the instance lock, the same lock held while loading, so it
			/// waits while startup loading is in progress.
			/// </summary>
			public bool AddComponent(string id, DelegateFork callback, int version = 1)
			{
				lock (this)
				{
					return cvm.Add(id, new ComponentAgent(callback, version));
				}
			}

			public bool AvailableClassID(string id)
			{
				lock (this)
				{
					return cvm.hashs.ContainsKey(id);
				}
			}

			/// <summary>
			/// The caller's list object is stored itself, so later changes the caller makes to it
			/// are seen here.
			/// </summary>
			public void SetBlackList(List<string> listPackage)
			{
				lock (this)
				{
					listBlacklist = listPackage;
				}
			}

			public void SetLoadingOrder(List<string> listPackage)
			{
				FSLogger.Debug("SetLoadingOrder :%d1", listPackage.Count);
				lock (this)
				{
					listLoadingOrder = listPackage;
				}
			}

			/// <summary>
			/// Releasing semDelay wakes m_LoadDllComponents if it is still in its final timed wait.
			/// </summary>
			internal void Finish()
			{
				escape = true;
				semDelay.Release();
			}

			//Attach Event
			internal void PreStart()
			{
			
				// Must run before Start, because m_LoadDllComponents blocks on semFilter and only
				// the thread started here releases it.
				using (CheckTime checkTime = new CheckTime("PackageEventHandler", "PreStart"))
				{	//Dynamic Component Update, Install

					packageEventHandler = new EventHandler<PackageManagerEventArgs>(sm_CbProgressChanged);
					packageUninstallEventHandler = new EventHandler<PackageManagerEventArgs>(sm_CbUninstallProgressChanged);
					packageUpdateEventHandler = new EventHandler<PackageManagerEventArgs>(sm_CbUpdateProgressChanged);

					PackageManager.InstallProgressChanged += packageEventHandler;
					checkTime.Check();
					PackageManager.UpdateProgressChanged += packageUpdateEventHandler;
					PackageManager.UninstallProgressChanged += packageUninstallEventHandler;
				}
			
				// The query runs on its own thread so PreStart returns without waiting for the
				// application list.
				Thread thread = new Thread(new ParameterizedThreadStart(_ => m_GetInstalledApplication()));
				thread.Start();
 
			}

			internal void Start()
			{
				// The async lambda contains no await, so the whole load runs synchronously inside
				// the fiber.
				Tizen.TV.Application.Fiber.Fiber fiber = Tizen.TV.Application.Fiber.FiberFactory.Create
				(
					new global::System.Func<Tizen.TV.Application.Fiber.Fiber, global::System.Threading.Tasks.Task>(async f => 
					{
						using (CheckTime task = new CheckTime("ComponentManager Start", "Start"))
						{
							m_LoadDllComponents();
						}
					})
				);
				fiber.Run();

			}

			private void m_GetInstalledApplication()
			{
				FSThread.SetName("GetInstallApp");
				// Locked so the recheck cannot use the filter while the key is being added and the
				// query is running.
				lock (filter)
				{
					FSLogger.Debug(".");
					filter.Filter.Add(EXTERNAL_COMPONENT_METADATA_KEY, "true");
					FSLogger.Debug(".");
					// Blocks this thread on the asynchronous query through Task.Run(...).Result.
					listApp = Task.Run(() => ApplicationManager.GetInstalledApplicationsAsync(filter)).Result;
					FSLogger.Debug(".");
				}
				semFilter.Release();
				FSLogger.Debug(".");
			}

			/// <summary>
			/// Writes the registry into the cache when the cache is empty or its versions disagree
			/// with cvm; otherwise the cache is left as it is.
			/// </summary>
			private void UpdateCache()
			{
				lock (compCache)
				{
					if (compCache.IsEmpty())
					{   // 기존 캐시에 패키지 ID가 적혀있지 않다면 새로 쓴다.
						compCache.Set(cvm);
					}
					else
					{
						if (false == compCache.CheckVersion(cvm))
						{
							compCache.Set(cvm);
							// It is told to the user with a log to restart it
							FSLogger.Error("Component version mismatch !!! Please restart the application using CoBA");
						}
					}
				}
			}

			/// <summary>
			/// Loading stock component from preloaded component by compile time
			/// Changing instantiate method to .NET reflection
			/// </summary>
			private void m_LoadDllComponents()
			{
				FSThread.SetName("ComponentMgr");
				

				FSLogger.Debug("m_LoadDllComponents Start");
				// The instance lock is held for the whole queueing phase; thread-pool loads still
				// read their files, but they wait at their own lock(this) in LoadDllComponents
				// until this block exits.
				lock (this)
				{
					// Built-in factories go in before any package factories, so the package loads
					// are added on top of them.
					m_AllocInstance();
					FSLogger.Debug(".");
					compCache = new ComponentManagerCache();
					FSLogger.Debug(".");
					lock (compCache)
					{
						FSLogger.Debug(".");
						// Released before compCache.Load, so Sync callers can go on as soon as the
						// cache object exists.
						sem.Release();
						FSLogger.Debug(".");
						compCache.Load();
						FSLogger.Debug(".");
					}

					#region External Module Load
					try
					{
						using (CheckTime checkTime = new CheckTime("Loading External Components", "m_LoadDllComponents"))
						{
							// Waits for m_GetInstalledApplication to fill listApp.
							semFilter.WaitOne();
							checkTime.Check();

							PackageManagerAgent.GetInstance();
							foreach (ApplicationInfo info in listApp)
							{
								if (null != listBlacklist)
								{
									if (listBlacklist.Contains(info.PackageId))
									{
										FSLogger.Debug("DenyList:%s1", info.PackageId);
										continue;
									}
								}
								lock (listPackage)
								{
									listPackage.Add(info.PackageId);
								}
								// The full non-blacklisted list is remembered so RecheckLoadDll
								// can tell which packages are new.
								loadedListApp.Add(info.PackageId);
							}

							#region Load Order
							// History has to be read before ArrangeOrder, which reads listOrder.
							LoadHistory();

							lock (listPackage)
							{
								ArrangeOrder();
							}
							#endregion

							object compCountLock = new object();
							// Set to the full count before any load starts; each finished load
							// lowers it by one, and Instance and the wait below poll it.
							compLoadingCount = listPackage.Count();
							FSLogger.Error("Loading %d1 CoBA Components", compLoadingCount);
							while (true)
							{
								string item = "";
								lock (listPackage)
								{
									// The queue is popped under lock because Instance may reorder
									// it at the same time.
									if (0 == listPackage.Count) break;
									item = listPackage[0];
									listPackage.RemoveAt(0);
								}
								// On lite devices packages load one at a time on this thread;
								// elsewhere each gets a thread-pool task that is not awaited.
								if (FSSystemProperty.IsTizenLite)
								{
									LoadExtComponent(item);
									compLoadingCount--;
								}
								else
								{
									Task.Run(() =>
									{
										LoadExtComponent(item);
										// The counter is shared by concurrent tasks, so each
										// decrement is serialized through compCountLock.
										lock (compCountLock)
										{
											compLoadingCount--;
											FSLogger.Debug("compLoadingCount : %d1", compLoadingCount);
										}
									}).ConfigureAwait(false);
								}
							}
							checkTime.Check();
						}

						FSLogger.Debug("------- END");


					}
					catch (Exception e)
					{
						FSLogger.Exception(e);
					}
					#endregion
				}

				// Set only after the lock is released, because the queued tasks need that lock to
				// register their factories.
				complete = true;

				// Polls every 100 ms until every queued load, inline or pooled, has finished.
				while (compLoadingCount > 0)
				{
					Thread.Sleep(100);
				}

				// The cache is updated only after all loads, so it reflects the complete registry.
				UpdateCache();

				FSParallelThread.Task((o) => { 
					RecheckLoadDll(); 
					return null;
				}, null, false);

				// Returns after 10 seconds or earlier if Finish releases semDelay.
				semDelay.WaitOne(10000);

				// When that service is ready it receives a two-entry dictionary naming the order
				// files.
				if (ServiceManager.GetInstance().IsServiceReady("no_delete_on_smarthub_reset"))
				{
					var data = new Dictionary<string, string>()
					{
						{ "0", "cobaorder.1" },
						{ "1", "cobaorder.2" },
					};
					ServiceManager.GetInstance().InvokeService("no_delete_on_smarthub_reset", data);
				}

				FSLogger.Debug("m_LoadDllComponents Finished");
			}

			/// <summary>
			/// Re-runs the filtered query and loads every non-blacklisted package missing from the
			/// startup list, with refresh on so live instances are replaced; exceptions are logged
			/// by message only.
			/// </summary>
			private async void RecheckLoadDll()
			{
				IEnumerable<ApplicationInfo> newAppList = null;
				try
				{
					await Task.Run(() =>
					{
						// 추가 될 component 목록 수집
						lock (filter)
						{
							newAppList = ApplicationManager.GetInstalledApplicationsAsync(filter).Result;
						}
					});

					// load 요구된 목록 다시 확인
					List<string> newListPackage = new List<string>();
					foreach (ApplicationInfo info in newAppList)
					{
						if (null != listBlacklist)
						{
							if (listBlacklist.Contains(info.PackageId))
							{
								continue;
							}
						}
						if (loadedListApp.Contains(info.PackageId))
						{
							FSLogger.Debug("Already loaded:%s1", info.PackageId);
						}
						else
						{
							FSLogger.Debug("load:%s1", info.PackageId);
							newListPackage.Add(info.PackageId);
						}
					}

					// 새로 추가되있는애들이 있으면 load 해준다.
					loadedListApp.Clear();

					bool needUpdate = false;
					while (true)
					{
						string item = "";
						if (0 == newListPackage.Count) break;
						needUpdate = true;

						item = newListPackage[0];
						newListPackage.RemoveAt(0);

						// Each load is sent as its own event and captures its own item variable.
						FSEventManager.Send<FSEventManager.Object>((o) =>
						{
							LoadExtComponent(item, true);
						});
					}

					// The cache is updated only if at least one package was sent for loading.
					if (needUpdate)
					{
						FSEventManager.Send<FSEventManager.Object>((o) =>
						{
							UpdateCache();
						});
					}
				}
				catch (Exception e)
				{
					FSLogger.Error("%s1", e.Message);
				}
			}


			/// <summary>
			/// Consumes the single release made per loading run, so a second call would block.
			/// </summary>
			internal void Sync()
			{
				using (new CheckTime("Sync", "Sync"))
				{
					sem.WaitOne();
				}
			}

			/// <summary>
			/// Removing a null delegate from an event does nothing, so calling this twice is
			/// harmless.
			/// </summary>
			internal void Stop()
			{
				PackageManager.InstallProgressChanged -= packageEventHandler;
				PackageManager.UpdateProgressChanged -= packageUpdateEventHandler;
				PackageManager.UninstallProgressChanged -= packageUninstallEventHandler;
				packageEventHandler = null;
				packageUpdateEventHandler = null;
				packageUninstallEventHandler = null;
			}

			private bool m_AllocInstance()
			{
				using (new CheckTime("m_AllocInstance"))
				{
					// Registers the built-in factories, all at version 1, through the singleton
					// rather than this.
					ComponentManager.GetInstance().cvm.Add(ComponentFirstScreen.CLASS_ID, new ComponentAgent(ComponentFirstScreen.Alloc, 1));
					ComponentManager.GetInstance().cvm.Add(ComponentSystemLayerBase.CLASS_ID, new ComponentAgent(ComponentSystemLayer.Alloc, 1));
					ComponentManager.GetInstance().cvm.Add(ComponentAppLayerBase.CLASS_ID, new ComponentAgent(ComponentAppLayer.Alloc, 1));
					ComponentManager.GetInstance().cvm.Add(CompWebApp.CLASS_ID, new ComponentAgent(CompWebApp.Alloc, 1));
					ComponentManager.GetInstance().cvm.Add(CompWebAppRow.CLASS_ID, new ComponentAgent(CompWebAppRow.Alloc, 1));
					ComponentManager.GetInstance().cvm.Add(CompWebAppLayer.CLASS_ID, new ComponentAgent(CompWebAppLayer.Alloc, 1));
					ComponentManager.GetInstance().cvm.Add(CompWebAppTile.CLASS_ID, new ComponentAgent(CompWebAppTile.Alloc, 1));

					ComponentManager.GetInstance().cvm.Add("s/setup.layer", new ComponentAgent(CompSetupLayer.Alloc, 1));
					ComponentManager.GetInstance().cvm.Add("s/setup.layer.preview", new ComponentAgent(CompSetupPreview.Alloc, 1));
				}
				return true;
			}

			/// <summary>
			/// Dynamic component items might be 'disposed', but not released. because the framework handles destruction.
			/// This method should be used to expendalbe resource of certain device. not for mobile
			/// </summary>
			private void ReleaseInstance()
			{
				FSLogger.Debug();

				lock (this)
				{
					// Empties the registry, built-in and package factories alike.
					ComponentManager.GetInstance().cvm.Clear();
				}
				return;
			}
			/// <summary>
			/// Loading component from <code>path</code>
			/// </summary>
			/// <param name="path"></param>
			protected internal void LoadDllComponents(string packageId, string path, bool refresh)
			{
				// Each file of the package goes through ComponentLoader.Invoke, which yields a
				// local registry. The first agent of each class ID is stamped with the package ID
				// and path and added to cvm. With refresh set, live instances of those IDs are
				// rebuilt.
				using (CheckTime checkTime = new CheckTime("path:" + path, "LoadDllComponents"))
				{
					//Define Assembly and get all components
					List<string> _files = ComponentFileManager.GetInstance().Files(packageId, path);

					foreach (var file in _files)
					{
						ComponentVersionManager localCvm = (ComponentVersionManager)ComponentLoader.Invoke(file);

						checkTime.Check();

						lock (this)
						{
							FSLogger.Debug("localCvm.hashs count : %d1", localCvm.hashs.Count);
							//Loading Component class
							foreach (KeyValuePair<string, List<ComponentAgent>> pair in localCvm.hashs)
							{
								// Only the first agent per class ID in the loaded file is used.
								pair.Value[0].packageId = packageId;
								pair.Value[0].path = path;

								cvm.Add(pair.Key, pair.Value[0]);
							}
						}

						if (refresh)
						{
							// 새로 component가 추가 되었을 때, 기존에 캐시(!!)된 component 들을 교체해준다.
							foreach (KeyValuePair<string, List<ComponentAgent>> pair in localCvm.hashs)
							{
								ReplaceComponent(pair.Key);
							}
						}
					}

					// In develop mode, logs every class ID now in the registry.
					if (true == FSSystemProperty.IsDevelopMode)
					{
						FSLogger.Debug("------- BEGIN : Loaded Dll Components : %d1", cvm.hashs.Count);
						string log = " - ID:";
						lock (cvm.hashs)
						{
							foreach (KeyValuePair<string, List<ComponentAgent>> pair in cvm.hashs)
							{
								log += pair.Key + ", ";
							}
						}
						FSLogger.Debug(log);
					}
				} // using
			}

			/// <summary>
			/// The package is recorded in loadPackageID only after LoadDllComponents returns. If
			/// loading throws, the error is logged and a later call tries again.
			/// </summary>
			protected internal void LoadExtComponent(string packageId, bool refresh = false)
			{
				using (CheckTime checkTime = new CheckTime(string.Format("LoadExtComponent ({0})- {1}", Thread.CurrentThread.ManagedThreadId, packageId), "LoadExtComponent"))
				{
					try
					{
						bool already = false;
						lock (loadPackageID)
						{
							already = loadPackageID.Contains(packageId);
						}
						if (!already)
						{
							// Component DLLs are looked up under the package root's shared/res
							// folder.
							string path = PackageManagerAgent.GetInstance().Path(packageId) + "/shared/res/";
							checkTime.Check();
							LoadDllComponents(packageId, path, refresh);
							lock (loadPackageID)
							{
								loadPackageID.Add(packageId);
							}
						}
						else
						{
							FSLogger.Info("%s1 already loaded", packageId);
						}
					}
					catch (Exception e)
					{
						FSLogger.Error(e);
					}
				}
			}

			/// <summary>
			/// Drops the package from loadPackageID so it can be loaded again. It then removes, for
			/// each class ID, the first agent belonging to this package and rebuilds the live
			/// instances, which then get another registered factory or a dummy.
			/// </summary>
			private void UnloadComponent(string packageId)
			{
				FSLogger.Debug("UnloadComponent of %s1", packageId);

				lock (loadPackageID)
				{
					if (loadPackageID.Contains(packageId))
					{
						loadPackageID.Remove(packageId);
					}
				}

				Dictionary<string, int> removeInfo = new Dictionary<string, int>();
				lock (cvm.hashs)
				{
					foreach (var pair in cvm.hashs)
					{
						foreach (var agent in pair.Value)
						{
							if (agent.packageId == packageId)
							{
								FSLogger.Debug("Remove %s1, %d1", agent.version, pair.Key);
								// Keyed by class ID; the break keeps one removal per class ID.
								removeInfo.Add(pair.Key, agent.version);
								break;
							}
						}
					}
				}

				foreach (var pair in removeInfo)
				{
					FSLogger.Debug("Remove %s1 from cvm", pair.Key);
					cvm.Remove(pair.Key, pair.Value);

					// 캐시(!!)된 compoent를 삭제해준다.
					ReplaceComponent(pair.Key);
				}
			}

			/// <summary>
			/// Each live component with this ID is rebuilt from the current registry, or as a
			/// CompDummy if no factory resolves, and put at the old one's position. Example: a
			/// parent list [A, B, C] with B replaced gives indexComp 1, so prevComp is A; the new
			/// B' is inserted to give [A, B', B, C], and on non-CoBA_1 the old B is then removed,
			/// leaving [A, B', C].
			/// </summary>
			private void ReplaceComponent(string id)
			{
				using (new CheckTime("ReplaceComponent : " + id, "ReplaceComponent"))
				{
					List<Component> listComp = new List<Component>();

					AppListManager.GetInstance().GetComponents(id, ref listComp);

					foreach (Component comp in listComp)
					{
						FSLogger.Debug("replace %s1", comp.ID);
						Component parent = comp.Parent;
						// find the index of component
						int indexComp = parent.m_control.listComponent.FindIndex(_comp => _comp.ID == comp.ID);
						FSLogger.Debug("replace index %d1", indexComp);

						Component prevComp = null;
						// The first child has no predecessor, so prevComp stays null for index 0.
						if (indexComp > 0)
						{
							prevComp = parent.m_control.listComponent[indexComp - 1];
							FSLogger.Debug("previous componet : %s1", prevComp.ID);
						}

						Component newComp = ComponentManager.GetInstance().Instance(id, parent);
						bool isDummy = false;
						if (null == newComp)
						{

							// If the component is not loaded, create a dummy instance.
							Component.SeperateComponentID(id, out string factoryId, out string instanceId);
							newComp = new CompDummy(parent, factoryId, instanceId);
							isDummy = true; // due to preventing destory parent on ChangeParent
						}

						newComp.LoadDepth = comp.LoadDepth;

						if (CoBAVersionManager.CoBAVersion == CoBAVersionManager.Version.CoBA_1)
						{
							FSLogger.Debug("[YY] Remove %s1 from %s2", comp.ID, parent.ID);
							parent.RemoveChild(comp);
							FSLogger.Debug("[YY] Run %s1", newComp.ID);
							newComp.Run(prevComp);
						}
						else
						{
							newComp.Run();
						}

						parent.m_control.listComponent.Insert(indexComp, newComp);

						if (comp.ID == "s/welrolor.layer")
						{
							ContentListManager.GetInstance().ClearWelrolorLayer();
						}

						if (CoBAVersionManager.CoBAVersion != CoBAVersionManager.Version.CoBA_1)
						{
							parent.m_control.listComponent.Remove(comp);

							// A dummy gets no children, so the old component's subtree is kept
							// with it.
							if (false == isDummy) // If the new component is a dummy, do not change the data of the original component.
							{
								// In case of the dummy component, It is move to newComponent,
								// so the dummy component does not have a child.

								if (comp.m_control != null)
								{
									// The old children are appended to the new component's list,
									// and then every child in that list is re-parented to it.
									foreach (Component child in comp.m_control.listComponent)
									{
										if (newComp.m_control != null)
										{
											newComp.m_control.listComponent.Add(child);
										}
									}
								}

								if (newComp.m_control != null)
								{
									foreach (Component child in newComp.m_control.listComponent)
									{
										child.ChangeParent(newComp);
									}
								}
							}
							
							// The new component takes over the old item before the old one exits
							// and the children reload.
							newComp.ReplaceItem(comp);
							comp.OnExit();
							
							newComp.ReloadChild();

						}
					}
				}
			}

			/// <summary>
			/// Get module infommation by classname for instance
			/// </summary>
			/// <param name="className"></param>
			/// <returns></returns>
			internal ComponentAgent Module(string classId, string instanceId = null)
			{
				// Looks up the agent and, on the first request for each package, appends it to
				// listRequest and schedules one SaveHistory.
				ComponentAgent rtnAgent = cvm.DataComponentAgent(classId, instanceId);

				using (new CheckTime("Module"))
				{


					if (rtnAgent != null && false == string.IsNullOrEmpty(rtnAgent.packageId))
					{

						lock (listRequest)
						{
							if (false == dicPackageId.ContainsKey(rtnAgent.packageId))
							{
								listRequest.Add(rtnAgent);
								dicPackageId.Add(rtnAgent.packageId, rtnAgent);

								if (false == dirty)
								{
									dirty = true;
									FSEventManager.Send<FSEventManager.Object>((o) =>
									{
										SaveHistory();
									});
								}
							}
						}
					}
				}
				return rtnAgent;
			}


			/// <summary>
			/// The file format is the version "1" on the first line, then one package ID per line.
			/// Any other version, or any read error, returns an empty list.
			/// </summary>
			private List<string> LoadCobaOrder()
			{
				List<string> list = new List<string>();
				try
				{
					using (
						FSStreamReader fr = new FSStreamReader(DB.PATH_DATA + "cobaorder")
						)
					{
						string version = fr.ReadLine();
						switch (version)
						{
							case "1":
								while (!fr.EndOfStream())
								{
									var str = fr.ReadLine();
									FSLogger.Debug("        ---> %s1", str);
									list.Add(str);
								}
								break;
							default:
								FSLogger.Debug("Unknown version : %s1", version);
								break;
						}
					}
				}
				catch (Exception e)
				{
					FSLogger.Error(e.Message);
					list.Clear();
				}
				return list;
			}

			/// <summary>
			/// Returns true when there are more requests than saved lines or any position differs.
			/// Example: saved [a, b, c] with requests [a, b] gives false, while requests [a, c]
			/// gives true at index 1.
			/// </summary>
			private bool CheckOrderChange()
			{
				var listLoad = LoadCobaOrder();
				lock (listRequest)
				{
					if (listRequest.Count > listLoad.Count)
					{
						FSLogger.Info("count changed: %d1 -> %d2", listLoad.Count, listRequest.Count);
						return true;
					}
					int index = 0;
					foreach (var info in listRequest)
					{
						if (info.packageId != listLoad[index])
						{
							FSLogger.Info("item changed: %s1", info.packageId);
							return true;
						}
						index++;
					}
				}
				FSLogger.Info("not changed");
				return false;
			}

			private void SaveHistory()
			{
				FSLogger.Debug();
				// Cleared before the job runs, so requests arriving after this point can queue
				// another save.
				dirty = false;
				FSLazyThread.RegisterJob(o =>
				{
					try
					{
						// The file is rewritten on the lazy thread only when the request order
						// differs from what was saved.
						if (CheckOrderChange())
						{
							using (
								FSStreamWriter sw = new FSStreamWriter(DB.PATH_DATA + "cobaorder")
								)
							{
								sw.WriteLine("1");
								lock (listRequest)
								{
									foreach (var info in listRequest)
									{
										sw.WriteLine(info.packageId);
										FSLogger.Debug("   --> %s1", info.packageId);
									}
								}
							}
						}
					}
					catch (Exception e)
					{
						FSLogger.Error(e);
					}
				}, "ComponentManager.SaveHistory");
			}

			/// <summary>
			/// Appends the saved order to listOrder; a missing or unreadable file is only logged,
			/// leaving the order unchanged.
			/// </summary>
			private void LoadHistory()
			{
				FSLogger.Debug();					
				try
				{
					using (
						FSStreamReader fr = new FSStreamReader(DB.PATH_DATA + "cobaorder")
						)
					{
						string version = fr.ReadLine();
						FSLogger.Debug("Version: %s1", version);
						switch (version)
						{
							case "1":
								while (!fr.EndOfStream())
								{
									string item = fr.ReadLine();
									FSLogger.Debug("        ---> %s1", item);
									listOrder.Add(item);
								}
								break;
							default:
								FSLogger.Debug("Unknown version : %s1", version);
								break;
						}
					}
				}
				catch (Exception e)
				{
					FSLogger.Error(e);
				}
			}

			/// <summary>
			/// Walks each order list from last to first and moves every match to the front, so the
			/// list's order ends up leading the queue. Example: queue [x, b, a, y] with history [a,
			/// b] becomes [b, x, a, y] and then [a, b, x, y]. The loading order is applied second,
			/// so it goes ahead of history.
			/// </summary>
			private void ArrangeOrder()
			{
				using (new CheckTime("ArrangeOrder"))
				{
					if (null != listOrder)
					{
						List<string> listtm = new List<string>(listOrder);

						while (listtm.Count > 0)
						{
							int last = listtm.Count - 1;
							string id = listtm[last];

							// 문자열 일치여부
							string p = listPackage.Find(match => match == id);

							// Find returns null for an absent ID, and IsNullOrEmpty skips it.
							if (false == string.IsNullOrEmpty(p))
							{
								listPackage.Remove(p);
								listPackage.Insert(0, p);
							}

							listtm.RemoveAt(last);
						}
					}

					if (null != listLoadingOrder)
					{
						List<string> listtm = new List<string>(listLoadingOrder);

						while (listtm.Count > 0)
						{
							int last = listtm.Count - 1;
							string id = listtm[last];

							// 문자열 일치여부
							string p = listPackage.Find(match => match == id);

							if (false == string.IsNullOrEmpty(p))
							{
								listPackage.Remove(p);
								listPackage.Insert(0, p);
							}

							listtm.RemoveAt(last);
						}
					}
				}
			}

			/// <summary>
			/// Tries the instance-specific agent first and then the class-level one. The factory is
			/// called outside the hashs lock, and observers are notified of each created component.
			/// </summary>
			internal Component _Instance(string classId, string instanceId, Component parent)
			{
				DelegateFork function = null;
				lock (cvm.hashs)
				{
					ComponentAgent rtnAgent = Module(classId, instanceId);
					function = null != rtnAgent ? rtnAgent.function : null;
					if (function == null)
					{
						rtnAgent = Module(classId);
						function = null != rtnAgent ? rtnAgent.function : null;
						if (function == null)
						{
							FSLogger.Debug("Can't find the key Component class ");
							return null;
						}
					}
				}
				Component comp = function(parent, instanceId);
				Singleton<ComponentObserver>.GetInstance().SetNotify(CompNotifyType.Create, comp);
				return comp;
			}

			/// <summary> 
			/// Instance component from reading ID<para/>
			/// This function depending on saving temporary instance when the instantiate. Instance ID can not smaller than 6 digit.<para/>
			/// <code>OneCastInstance</code> is absolutely essential that except in system component(cannot duplicated)
			/// </summary>
			/// <param name="id">ID</param>
			/// <returns></returns>
			internal Component Instance(string id, Component parent = null)
			{
				string factoryId;
				string instanceId;
				using (new CheckTime("Instance:" + id, "Instance"))
				{
					// While loading is in progress, the cache entry is looked up by full ID and
					// then by factory ID. A matching version creates the component at once. A
					// version mismatch, or an ID cached but not yet registered, moves its package
					// to the front of the queue and waits 10 ms. An ID neither registered nor
					// cached returns null, and a registered ID with no cache entry keeps waiting.
					Component.SeperateComponentID(id, out factoryId, out instanceId);

					try
					{
						while (!complete || compLoadingCount > 0)
						{
							// 사용자 id를 가지는 인스턴스가 있다면 찾고, 없다면 factoryId를 찾는다. 
							ComponentManagerCache.Object cobaObj = compCache.Data(id);
							string key = id;
							if (null == cobaObj)
							{
								cobaObj = compCache.Data(factoryId);
								key = factoryId;
							}

							bool useCache = false; //쓰여있음
							bool useLocal = false; //새로 로드

							lock (cvm.hashs)
							{
								// 로드되어있지 않으면 일단 로컬 버젼에 있는지 찾아본다.
								if (cvm.hashs.ContainsKey(key))
								{
									if (null != cobaObj)
									{
										if (cobaObj.version == cvm.hashs[key][0].version)
										{
											FSLogger.Debug("Check TRUE");
											useCache = true;
										}
										else
										{
											FSLogger.Debug("Version Mismatch : %d1 vs. %d2",
												cobaObj.version, cvm.hashs[key][0].version);
											useLocal = true;
										}
									}
									else
									{
										FSLogger.Debug("CoBA Object is null : %s1", id);
									}
								}
								else
								{
									FSLogger.Debug("CHECK");
									useLocal = true;
								}
							}

							if (useCache)
							{
								return _Instance(factoryId, instanceId, parent);
							}

							if (useLocal && cobaObj != null)
							{
								FSLogger.Debug("CHECK");
								lock (listPackage)
								{
									// load 함수가 unexpected로 종료되었을 경우에 예외처리
									if (0 < listPackage.FindIndex(p => p == cobaObj.packageId))
									{
										FSLogger.Debug("CHECK");
										listPackage.Remove(cobaObj.packageId);
										listPackage.Insert(0, cobaObj.packageId);
									}
								}
							}
							else if (useLocal && cobaObj == null)
							{
								FSLogger.Error("  %s1 is not in Cache.", id);
								return null;
							}

							// 해당 component 정보가 cache(file)와 version 불일치 or 없음
							// wait until module load completed
							Thread.Sleep(10);
						}

						// Once loading is done, the factory ID has to be registered or null is
						// returned after logging every key.
						lock (cvm.hashs)
						{
							if (false == cvm.hashs.ContainsKey(factoryId))
							{
								FSLogger.Error("Can't find the key Component class:%s1, CNT:%d1", id, cvm.hashs.Count);
								foreach (KeyValuePair<string, List<ComponentAgent>> pair in cvm.hashs)
								{
									FSLogger.Debug("     => %s1", pair.Key);
								}
								return null;
							}
						}
						return _Instance(factoryId, instanceId, parent);

					}
					catch (Exception e)
					{
						FSLogger.Exception(e);
					}
					return null;
				}
			}

			internal void RemoveComponent(string id)
			{
				lock (this)
				{
					cvm.Remove(id);
				}
			}

			/// <summary>
			/// At Pending, any package's cached file list and agent entry are dropped. For TPK
			/// packages that complete, those flagged as external components are loaded with refresh
			/// and the cache is updated.
			/// </summary>
			private void sm_CbProgressChanged(object sender, PackageManagerEventArgs e)
			{
				try
				{
					if (PackageEventState.Pending == e.State)
					{
						FSLogger.Debug(e.PackageId);
						ComponentFileManager.GetInstance().Delete(e.PackageId);

						PackageManagerAgent.GetInstance().Remove(e.PackageId);
					}

					if (e.PackageType != PackageType.Tpk)
					{
						FSLogger.Debug("Non-TPK package : [%s1|%s2|%d1]", FSLogger.GetEnumName(e.PackageType), e.PackageId, e.Progress);
						return;
					}

					if (e.State == PackageEventState.Completed)
					{
						using (ApplicationInfo appInfo = ApplicationManager.GetInstalledApplication(e.PackageId))
						{
							if (appInfo == null)
							{
								FSLogger.Error("appInfo is null pkgID: [%s1]", e.PackageId);
								return;
							}

							string fsExternalComponent = "";
							appInfo.Metadata.TryGetValue(EXTERNAL_COMPONENT_METADATA_KEY, out fsExternalComponent);

							if (fsExternalComponent?.ToLowerInvariant() == "true")
							{
								FSLogger.Debug("A New External Component has been installed : %s1", e.PackageId);
								LoadExtComponent(e.PackageId, true);
								UpdateCache();
							}
						}
					}

				}
				catch (Exception ex)
				{
					FSLogger.Error(ex);
				}
			}

			/// <summary>
			/// Handles TPK packages at Pending or Completed. Apps whose executable path starts with
			/// /usr/apps are skipped, and flagged external components are unloaded.
			/// </summary>
			private void sm_CbUninstallProgressChanged(object sender, PackageManagerEventArgs e)
			{
				try
				{
					if (e.PackageType != PackageType.Tpk)
					{
						return;
					}

					FSLogger.Debug("Uninstall package : [%s1|%s2|%d1|%s3]", FSLogger.GetEnumName(e.PackageType), e.PackageId, e.Progress, FSLogger.GetEnumName(e.State));

					if (e.State == PackageEventState.Pending || e.State == PackageEventState.Completed)
					{
						FSLogger.Debug("%s1 uninstall started", e.PackageId);

						using (ApplicationInfo appInfo = ApplicationManager.GetInstalledApplication(e.PackageId))
						{
							if (appInfo == null)
							{
								FSLogger.Error("appInfo is null pkgID: [%s1]", e.PackageId);
								return;
							}

							// Protection for uninstall any application
							if (appInfo.ExecutablePath.StartsWith("/usr/apps"))
							{
								FSLogger.Debug("Invalid install path : [%s1]", appInfo.ExecutablePath);
								return;
							}

							string fsExternalComponent = "";
							appInfo.Metadata.TryGetValue(EXTERNAL_COMPONENT_METADATA_KEY, out fsExternalComponent);

							if (fsExternalComponent?.ToLowerInvariant() == "true")
							{
								FSLogger.Debug("External Component has been uninstalled : %s1", e.PackageId);
								UnloadComponent(e.PackageId);
							}
						}
					}
				}
				catch (Exception ex)
				{
					FSLogger.Error(ex);
				}
			}

			/// <summary>
			/// Decides realtime from metadata. At Pending it drops package data and, if realtime,
			/// unloads and records the package. At Completed a recorded package is only reloaded,
			/// while an unrecorded realtime one is unloaded and then reloaded.
			/// </summary>
			private void sm_CbUpdateProgressChanged(object sender, PackageManagerEventArgs e)
			{
				try
				{
					bool realtime = false;

					if (e.State == PackageEventState.Pending || e.State == PackageEventState.Completed)
					{
						FSLogger.Debug(e.PackageId);

						using (ApplicationInfo appInfo = ApplicationManager.GetInstalledApplication(e.PackageId))
						{
							if (appInfo != null)
							{
								string metadataValue = "";
								appInfo.Metadata.TryGetValue(UPDATE_IN_REALTIME, out metadataValue);
								FSLogger.Debug(" metadataValue: %s1, %s2", metadataValue, FSLogger.GetEnumName(e.State));

								if (metadataValue?.ToLowerInvariant() == "noneed")
								{
									FSLogger.Debug("No need to update in realtime : %s1", e.PackageId);
									realtime = false;
								}
								else
								{
									realtime = true;
								}
							}
						}

					}
					if (e.State == PackageEventState.Pending)
					{
						// Refreshing package list
						ComponentFileManager.GetInstance().Delete(e.PackageId);

						// update package version
						PackageManagerAgent.GetInstance().Remove(e.PackageId);


						if (realtime)
						{
							unloadPackage.Add(e.PackageId);
							sm_CbUninstallProgressChanged(sender, e);
						}
					}
					else if (e.State == PackageEventState.Completed)
					{
						if (unloadPackage.Contains(e.PackageId))
						{
							// RemoveAll clears every copy of the ID, so repeated Pending events
							// leave no stale entry behind.
							unloadPackage.RemoveAll((item) => item == e.PackageId);
							sm_CbProgressChanged(sender, e);
						}
						else if (realtime)
						{
							sm_CbUninstallProgressChanged(sender, e);
							sm_CbProgressChanged(sender, e);
						}
					}
				}
				catch (Exception ex)
				{
					FSLogger.Error(ex);
				}
			}
		}
	}
