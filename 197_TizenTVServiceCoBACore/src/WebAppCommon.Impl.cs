/*
 * Maps one web app's identifiers to one another: the store ID, package name, native ID,
 * application ID and app ID. It also tracks each store ID's locked and USB-app flags and notifies
 * listeners when they change. WebAppCommon is a thin facade: every constructed instance bumps a
 * static count, and the first one builds the shared WebAppCommonST. That constructor loads a
 * versioned text cache, starts a background prefetch of installed-app info and subscribes to USB
 * and lock config changes. Lookups answer from in-memory dictionaries first, then query the
 * package manager or app DB and record the answer through UpdateCache, which schedules a coalesced
 * rewrite of the cache file. The static autolock guards all of this shared state, and listener
 * callbacks run outside it on snapshots.
 */
using System;
using System.Collections.Generic;
using Tizen;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.System;
using Tizen.TV.System.Boost;
using System.Linq;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Every public and internal method forwards to the single static WebAppCommonST, or calls one
    /// of its static helpers, so instances carry no state of their own and only affect the
    /// reference count.
    /// </summary>
    public sealed class WebAppCommon : Singleton<WebAppCommon>
    {
		/// <summary>
		/// The listener is stored as a weak reference, so the caller must keep its own strong
		/// reference or callbacks silently stop once it is collected.
		/// </summary>
		public void RegisterListenerByStoreId(string storedId, IChangedWebAppListener _listener)
		{
			singleton.RegisterListener(storedId, _listener);
		}

		public void UnregisterListenerByStoreId(string storedId, IChangedWebAppListener _listener)
		{
			singleton.UnregisterListener(storedId, _listener);
		}

		public bool GetStoredId(string packageName, ref string storedId)
		{
			return singleton.GetStoredId(packageName, ref storedId);
		}

		public bool GetPackageName2(string storeId, ref string packageName)
		{
			return singleton.GetPackageName(storeId, ref packageName);
		}

		public ApplicationInfo GetInstalledApplicationByStoreId(string storeId)
		{
			return singleton.GetInstalledApplicationByStoreId(storeId);
		}

		public void OnWASIconUpdated()
		{
			singleton.OnWASIconUpdated ();
		}

		public bool LockStatus(string storedId)
		{
			return singleton.LockStatus(storedId);
		}

		public bool AddToHomeByStoreId(string storeId)
		{
			return singleton.AddToHomeByStoreId(storeId);
		}

		public bool GetNativeId(string storeId, ref string nativeId)
		{
			return singleton.GetNativeId (storeId, ref nativeId);
		}

		public bool GetApplicationId(string storeId, ref string applicationId)
		{
			return singleton.GetApplicationId(storeId, ref applicationId);
		}

		public bool GetAppId(string storeId, ref string applicationId)
		{
			return singleton.GetAppId(storeId, ref applicationId);
		}

		public bool IsRevoked(string storeId)
		{
			return singleton.IsRevoked (storeId);
		}

		/// <summary>
		/// Classifies an id as either a package name or a store ID and fills in the other one; see
		/// WebAppCommonST.Check.
		/// </summary>
		internal bool Check(string id, ref string packageName, ref string storedId)
		{
			return singleton.Check (id, ref packageName, ref storedId);
		}
		internal ApplicationInfo GetInstalledApplication(string appId)
		{
			return singleton.GetInstalledApp(appId);
		}

		internal void OnChangedSetupPreivew(string storedId)
		{
			singleton.OnChangedSetupPreivew (storedId);
		}

		internal string ReconstructExtraData(string data, Component comp)
		{
			return WebAppCommonST.ReconstructExtraData (data, comp);
		}

		internal List<DownloadableApp> InstalledAppList()
		{
			return WebAppCommonST.InstalledAppList ();
		}

		/// <summary>
		/// The count check and the creation share one lock, so concurrent first constructions build
		/// only one WebAppCommonST. That build runs Load and starts its thread while the lock is
		/// held.
		/// </summary>
		private WebAppCommon()
		{
			FSLogger.DebugC(".");

			lock (autolock)
			{
				if (refcnt == 0)
				singleton = new WebAppCommonST();
				refcnt++;
			}

			FSLogger.DebugC(".");
		}
		/// <summary>
		/// Runs on the finalizer thread at an unpredictable time. When the count reaches zero the
		/// shared instance is dropped, so the next construction rebuilds it and reloads the cache
		/// file.
		/// </summary>
		~WebAppCommon()
		{
			lock (autolock)
			{
				refcnt--;
				if (refcnt == 0)
				{
					singleton = null;
				}
			}
		}
		/// <summary>
		/// Shared by every WebAppCommon instance and reached only through the facade methods; it is
		/// null while no instance is alive.
		/// </summary>
		private static WebAppCommonST singleton = null;
		private static int refcnt = 0;
		/// <summary>
		/// The nested class locks on this same object, so facade bookkeeping and all map access are
		/// serialized together.
		/// </summary>
		private static object autolock = new object();

		// ------------------------------------
		private class WebAppCommonST : IConfigIntListener, IConfigBoolListener
		{
			/// <summary>
			/// Appended to DB.PATH_DATA; Load reads this file and OnSaveOnMainThread rewrites it.
			/// </summary>
			static private readonly string FILE_CACHE = "/webapps.txt";
			static private string revocationVconf = "db/app_revocation/info";
			/// <summary>
			/// Written as the file's first line. Load ignores the rest of a file whose first line
			/// differs, so changing the record layout needs a new value here.
			/// </summary>
			static private readonly string VERSION = "2";
			static private AppDB appDB = new AppDB();

			/// <summary>
			/// Per-store-ID state: the last observed lock and USB flags plus weakly held listeners.
			/// Entries are created by LockStatus and RegisterListener and are never removed in this
			/// class.
			/// </summary>
			private class WebAppInfo
			{
				public bool isUSBApp = false;
				public bool islocked = false;
				public List<WeakReference<IChangedWebAppListener>> listHandler = new List<WeakReference<IChangedWebAppListener>>();
			}
			/// <summary>
			/// Secondary IDs cached for one store ID; a null or empty field means not yet known and
			/// makes the matching getter query the system again.
			/// </summary>
			private class OtherIds
			{
				public string packageName;
				public string nativeId;
				public string applicationId;
				public string appId;

				public OtherIds()
				{
				}
				public OtherIds(string packageName, string nativeId, string applicationId, string appId)
				{
					this.packageName = packageName;
					this.nativeId = nativeId;
					this.applicationId = applicationId;
					this.appId = appId;
				}
			}

			/// <summary>
			/// One pending callback captured while iterating a snapshot, so listeners are invoked
			/// only after the loop finishes.
			/// </summary>
			private class AppObj
			{
				public IChangedWebAppListener listener;
				public string storeId;
				public bool flag;

				public AppObj(IChangedWebAppListener listener, string storeId, bool flag)
				{
					this.listener = listener;
					this.storeId = storeId;
					this.flag = flag;
				}
			}

			/// <summary>
			/// File layout is a version line, then repeating groups of five lines: store ID,
			/// package name, native ID, application ID, app ID. For example, "2" followed by ten
			/// lines yields two entries. Any exception deletes the file and resets
			/// fromStoreToOthers to empty; a duplicate store ID throws from Dictionary.Add, and a
			/// null package name throws from ContainsKey.
			/// </summary>
			protected void Load()
			{
				using (new CheckTime("WebAppCommon:Load"))
				{
					try
					{
						Dictionary<string, OtherIds> webAppInfos = new Dictionary<string, OtherIds>();
						using (FSStreamReader reader = new FSStreamReader(DB.PATH_DATA + FILE_CACHE))
						{
							string version = reader.ReadLine();
							// On a version mismatch the dictionary stays empty and the file is
							// left in place until the next Save overwrites it.
							if (version == VERSION)
							{
								while (!reader.EndOfStream())
								{
									string storedId = reader.ReadLine();
									string packageName = reader.ReadLine();
									string nativeId = reader.ReadLine();
									string applicationId = reader.ReadLine();
									string appId = reader.ReadLine();
									webAppInfos.Add(storedId, new OtherIds(packageName, nativeId, applicationId, appId));
								}
							}
						}

						// The new dictionary replaces the field as a whole; the reverse maps below
						// are then filled from it.
						lock (autolock)
						{
							fromStoreToOthers = webAppInfos;
						}

						lock (autolock)
						{
							foreach (var item in fromStoreToOthers)
							{
								string storedId = item.Key;
								string packageName = item.Value.packageName;
								// If two store IDs share a package name, the first one read wins
								// in fromPackageToStore; entries already present in either reverse
								// map are kept.
								if (!fromPackageToStore.ContainsKey(packageName))
								{
									fromPackageToStore.Add(packageName, storedId);
								}
								if (!fromStoreToPackage.ContainsKey(storedId))
								{
									fromStoreToPackage.Add(storedId, packageName);
								}
								FSLogger.DebugC("  PackageName:%s1, StoredId:%s2, nativeId:%s3", packageName, storedId, item.Value.nativeId);
							}
						}
					}
					catch (Exception e)
					{
						FSFile.Remove(DB.PATH_DATA + FILE_CACHE);
						FSLogger.ErrorC("MESSAGE : %s1", e.Message);
						lock (autolock)
						{
							fromStoreToOthers = new Dictionary<string, OtherIds>();
						}
					}
				}
			}

			/// <summary>
			/// Coalesces writes. The first call sets dirty and queues one low-priority event, and
			/// later calls do nothing until that event runs. For example, three UpdateCache calls
			/// before the event fires give a single write holding all three changes.
			/// </summary>
			protected void Save()
			{
				FSLogger.DebugC("dirty:%s1", dirty ? "T" : "F");
				if (!dirty)
				{
					dirty = true;
					FSEventManager.Send<FSEventManager.Object>(OnSaveOnMainThread, new FSEventManager.Object(this), FSEventManager.Priority.LOW);
				}
			}

			/// <summary>
			/// Writes the same layout Load reads. dirty is cleared at the end even when writing
			/// fails, so the next Save queues a fresh attempt.
			/// </summary>
			protected void OnSaveOnMainThread(FSEventManager.Object obj)
			{
				using (new CheckTime("OnSaveOnMainThread"))
				{
					try
					{
						lock (autolock)
						{
							// The throw lands in the catch below, which logs it; no file is
							// written in that case.
							if (fromStoreToOthers == null)
							{
								dirty = false;
								throw new Exception("fromStoreToOthers should not be null.");
							}
						}

						using (FSStreamWriter writer = new FSStreamWriter(DB.PATH_DATA + FILE_CACHE))
						{
							writer.WriteLine(VERSION);
							lock (autolock)
							{
								foreach (var item in fromStoreToOthers)
								{
									writer.WriteLine(item.Key);
									writer.WriteLine(item.Value.packageName);
									writer.WriteLine(item.Value.nativeId);
									writer.WriteLine(item.Value.applicationId);
									writer.WriteLine(item.Value.appId);
								}
							}
						}
					}
					catch (Exception e)
					{
						FSLogger.ErrorC("MESSAGE : %s1", e.Message);
					}
				}
				dirty = false;
			}

			/// <summary>
			/// Prefetches ApplicationInfo for every cached package name. Names are copied under the
			/// lock and each system query runs outside it, so slow calls don't block lookups. A
			/// package that GetInstalledApp cached in the meantime is skipped, and failures are
			/// logged and left for on-demand lookup.
			/// </summary>
			private void LoadInstalledAppAsync()
			{
				FSThread.SetName("LoadInstallApp");
				List<string> packageNames = new List<string>();
				lock (autolock)
				{
					foreach (var item in fromPackageToStore)
					{
						packageNames.Add(item.Key);
					}
				}

				foreach (var packageName in packageNames)
				{
					bool needLoad = false;
					lock (autolock)
					{
						if (!dicAppInfo.ContainsKey(packageName))
						{
							needLoad = true;
						}
					}

					ApplicationInfo appInfo = null;
					if (needLoad)
					{
						try
						{
							appInfo = ApplicationManager.GetInstalledApplication(packageName);
						}
						catch (Exception e)
						{
							FSLogger.Error(e);
						}

						if (appInfo != null)
						{
							lock (autolock)
							{
								dicAppInfo[packageName] = appInfo;
							}
						}
					}
				}
			}

			/// <summary>
			/// A null value means not loaded yet, or the last parse found no list; IsRevoked
			/// rereads the config while it is null.
			/// </summary>
			List<string> revocationList = null;
			// ------------------------------------
			private Dictionary<string, WebAppInfo> infoStore = new Dictionary<string, WebAppInfo>();

			// webappice info
			private Dictionary<string, OtherIds> fromStoreToOthers = new Dictionary<string, OtherIds>();   // cache
			// ------------------------------------

			// cache(need persistant) ------------------------------------
			// <packageName, TASK_ID>
			private Dictionary<string, string> fromPackageToStore = new Dictionary<string, string>();   // cache
			// <TASK_ID, packageName>
			private Dictionary<string, string> fromStoreToPackage = new Dictionary<string, string>();   // cache
			// -----------------------------------------

			private bool dirty = false;

			/// <summary>
			/// Keyed by the string passed to GetInstalledApp. The prefetch and
			/// GetInstalledApplicationByStoreId pass package names, while the facade's
			/// GetInstalledApplication passes its appId argument.
			/// </summary>
			private Dictionary<string, ApplicationInfo> dicAppInfo = new Dictionary<string, ApplicationInfo>();

			/// <summary>
			/// Load must run first because the thread started next reads fromPackageToStore. The
			/// two registrations make this object the receiver of both OnChange overloads.
			/// </summary>
			public WebAppCommonST()
			{
				Load();

				Thread LoadInstalledAppthread = new Thread((unused) => LoadInstalledAppAsync());

				LoadInstalledAppthread.Start();

                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.USB_STORAGE_CONNECTED, this);
                FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(FSConfigAdapter.BoolKey.WEB_APP_LOCKED, this);
            }

			~WebAppCommonST()
			{
			}

			/// <summary>
			/// A USB storage change notifies USB apps and also re-checks the lock state of every
			/// tracked store ID. Any other key throws.
			/// </summary>
			public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
			{
				switch(key)
				{
				case FSConfigAdapter.IntKey.USB_STORAGE_CONNECTED:
					OnChangedUSBApp(key,changedValue);
					OnChangedLockApp();
					break;

				default:
					throw new Exception(string.Format("Unknown key:{0}", key));
				}
			}

			/// <summary>
			/// Only the lock key is handled; any other key throws.
			/// </summary>
			public void OnChange(FSConfigAdapter.BoolKey key, bool changedValue)
			{
				switch(key)
				{
				case FSConfigAdapter.BoolKey.WEB_APP_LOCKED:
					OnChangedLockApp();
					break;
				default:
					throw new Exception(string.Format("Unknown key:{0}", key));
				}
			}

			/// <summary>
			/// infoStore is copied under the lock so the loop and the callbacks run without it. The
			/// copy is shallow, so the WebAppInfo objects and their listener lists are still the
			/// live ones. Only listeners whose target is still alive are called.
			/// </summary>
			public void OnWASIconUpdated()
			{
				FSLogger.DebugC ();
				Dictionary<string, WebAppInfo> dic = null;

				List<AppObj> listSend = new List<AppObj>(); 
				lock (autolock)
				{
					dic = new Dictionary<string, WebAppInfo>(infoStore);
				}

				foreach (var item in dic)
				{
					var storeId = item.Key;
					bool flag = FSWebApp.CheckExistApp (storeId);
					FSLogger.DebugC ("============> isExist:%s1", flag ? "T" : "F");
					foreach (var weakListener in item.Value.listHandler)
					{
						IChangedWebAppListener listener = null;
						weakListener.TryGetTarget(out listener);
						if (listener != null)
						{
							listSend.Add (new AppObj(listener, storeId, flag));
						}
					}

				}

				foreach (var item in listSend)
				{		
					item.listener.OnWASIconUpdated ();
				}

			}

			// toolbar interface start
			internal bool AddToHomeByStoreId(string storeId)
			{
				try{
					FSLogger.DebugC("AddToHomeByStoreId :%s1", storeId);
					string componanetId="";
					if(storeId == "org.tizen.browser"){
						componanetId = storeId;
					}else{
						componanetId = Component.ComponentID(CompWebApp.CLASS_ID, storeId);
					}
					AppListManager manager = new AppListManager();

					if(manager.CheckComponent(componanetId)){
						return false;
					}
					string title="";
					string focused_icon="";
					string unfocused_icon="";
					string extraData="";
					FSWebApp.AddToHome(storeId, out title, out focused_icon, out unfocused_icon, out extraData);


					// setting preview
					PreviewManager previewManager = PreviewManager.GetInstance();
					previewManager.Set(storeId, "focused_icon", focused_icon);
					previewManager.Set(storeId, "unfocused_icon", unfocused_icon);
					previewManager.Set(storeId, "stored_id", storeId);
					previewManager.Set(storeId, "type", "WebAppLauncher");
					previewManager.Set(storeId, "default_focus", "true");

					previewManager.Set(storeId, "title", title, true);

					manager.AddComponent(componanetId);
					return true;
				} catch(Exception e) {
					FSLogger.Error(e);
					return false;
				}
			}

			/// <summary>
			/// Calls each live listener of this store ID on the caller's thread; an untracked store
			/// ID does nothing.
			/// </summary>
			public void OnChangedSetupPreivew(string storeId)
			{
				FSLogger.DebugC("storeId:%s1", storeId);
				Dictionary<string, WebAppInfo> dic = null;
				lock (autolock) {
					dic = new Dictionary<string, WebAppInfo>(infoStore);
				}
				if (dic.ContainsKey(storeId))
				{
					foreach (var weakListener in dic [storeId].listHandler) {
						IChangedWebAppListener listener = null;
						weakListener.TryGetTarget (out listener);
						FSLogger.DebugC ("change");
						if (listener == null) {
							continue;
						}
						listener.OnChangedSetupPreview (storeId);
					}
				}
			}
			// toolbar interface end

			private void OnChangedUSBApp(FSConfigAdapter.IntKey key, int changedValue )
			{
				List<AppObj> listSend = new List<AppObj>(); 

				FSLogger.DebugC("changedValue:%d1", changedValue);
				Dictionary<string, WebAppInfo> dic = null;
				lock (autolock)
				{
					dic = new Dictionary<string, WebAppInfo>(infoStore);
				}

				foreach(var item in dic)
				{
					var storeId = item.Key;
					var usbapp = item.Value.isUSBApp;
					FSLogger.InfoC ("storeId:%s1, item.Value.isUSBApp:%s2", storeId, item.Value.isUSBApp ? "T":"F");
					if (!usbapp) {
						// Skip if the app is not a usb app
						continue;
					}
					
					bool flag = FSWebApp.CheckExistApp(storeId);
					FSLogger.InfoC ("%s1============> isExist:%s2", storeId, flag ? "T" : "F");

					foreach (var weakListener in item.Value.listHandler)
					{
						IChangedWebAppListener listener = null;
						weakListener.TryGetTarget(out listener);

						if (listener != null)
						{
							listSend.Add (new AppObj(listener, storeId, flag));
						}

					}

				}

				foreach (var item in listSend)
				{		
					item.listener.OnChangedUSBApp (item.storeId, item.flag);
				}

			}
			/// <summary>
			/// Contains no await, so it returns as soon as the task is queued and the comparison
			/// runs on an FSParallelThread worker. Because the dictionary copy is shallow, setting
			/// islocked updates the live WebAppInfo. Each change is posted to the listener as its
			/// own low-priority event.
			/// </summary>
			private async void OnChangedLockApp()
			{
				FSLogger.DebugC ();	
				Dictionary<string, WebAppInfo> dic = null;

				lock (autolock)
				{
					dic = new Dictionary<string, WebAppInfo>(infoStore);
				}

				FSParallelThread.Task ((o) => {

					try {
						foreach (var item in dic) {
							var storeId = item.Key;
							bool flag = false;
							flag = FSWebApp.IsLocked (storeId);

							FSLogger.DebugC("storeId:%s1, flag:%s2 / item.Value.islocked:%s3", storeId, flag ? "T" : "F", item.Value.islocked ? "T" : "F");

							// Only a difference from the cached flag notifies anyone, so repeated
							// config events with the same state stay silent.
							if (item.Value.islocked == flag) {
								// Same 
								continue;
							}
							item.Value.islocked = flag;
							foreach (var weakListener in item.Value.listHandler) {
								IChangedWebAppListener listener = null;
								weakListener.TryGetTarget(out listener);
								if (listener != null) {
									// listener, storeId and flag are declared inside the loops, so
									// each queued event captures its own values rather than the
									// last ones.
									FSEventManager.Send<FSEventManager.Object>(obj => {
										listener.OnChangedLockApp(storeId, flag);
									}, null, FSEventManager.Priority.LOW);
								}
							}

						}

					} catch (Exception e) {
						FSLogger.Exception(e);
					}
					return null;
				}, null, false, 5000);
			}

			/// <summary>
			/// A tracked store ID answers from the cache. An untracked one is queried outside the
			/// lock and then inserted, re-checking for the key because another thread may have
			/// added it in between. A null or empty ID returns false, and exceptions are logged and
			/// rethrown.
			/// </summary>
			public bool LockStatus(string storeId)
			{
				try {
					FSLogger.DebugC("storeId:%s1", storeId);

					if(string.IsNullOrEmpty(storeId)) {
						FSLogger.DebugC("store id is null or empty!");
						return false;
					}

					lock (autolock) {
						if (infoStore.ContainsKey (storeId))
						{
							return infoStore[storeId].islocked;
						}
					}

					FSLogger.DebugC("new key");

					bool flag = FSWebApp.IsLocked(storeId);
					bool usbapp = FSWebApp.IsUSBApp(storeId);

					lock(autolock)
					{
						if (!infoStore.ContainsKey(storeId))
						{
							infoStore.Add(storeId, new WebAppInfo());
						}

						infoStore[storeId].islocked = flag;
						infoStore[storeId].isUSBApp = usbapp;
						return infoStore[storeId].islocked;
					}

				} catch(Exception e) {
					FSLogger.Exception(e);
					throw e;
				}

			}

			/// <summary>
			/// A null or empty store ID is ignored. An existing entry just gains another weak
			/// reference. A new entry starts with both flags false and schedules a lazy job that
			/// queries the real flags, then posts to the event thread to store them and notify for
			/// each flag that differs. For example, a locked non-USB app triggers only
			/// OnChangedLockApp(storeId, true).
			/// </summary>
			public void RegisterListener(string storeId, IChangedWebAppListener listener)
			{
				if(string.IsNullOrEmpty(storeId)) 
				{
					FSLogger.DebugC("packageName is null or empty");
					return;
				}

				FSLogger.DebugC("storeId:%s1, listener:%s2", storeId, listener?.ToString());

				bool bContain = false;
				lock (autolock)
				{
					bContain = infoStore.ContainsKey(storeId);
				}

				if (bContain)
				{
					lock(autolock)
					{
						FSLogger.DebugC("storeId:%s1, exist", storeId);	
						infoStore[storeId].listHandler.Add(new WeakReference<IChangedWebAppListener>(listener));
					}
				}
				else
				{
					lock(autolock)
					{
						FSLogger.DebugC("storeId:%s1, new register", storeId);			
						// Indexer assignment replaces any entry another thread added after the
						// contains check above, together with its listeners.
						infoStore[storeId] = new WebAppInfo();
						infoStore[storeId].islocked = false;
						infoStore[storeId].isUSBApp = false;
						infoStore[storeId].listHandler.Add(new WeakReference<IChangedWebAppListener>(listener));
					}

					FSLazyThread.RegisterJob (new DelegateJob ((oo) => {
						using (var workCheckTime = new CheckTime ("Task.IsLocked" + storeId)) {

							bool flagLocked = false;
							bool flagUsbApp = false;

							bool locked = FSWebApp.IsLocked (storeId);
							workCheckTime.Check (584);
							bool usbapp = FSWebApp.IsUSBApp (storeId);
							workCheckTime.Check (587);

							FSEventManager.Send<FSEventManager.Object> (obj => {
								
								lock (autolock) {
									// The indexer relies on the entry still existing, and nothing
									// in this class removes infoStore entries.
									if (infoStore [storeId].islocked != locked) {
										infoStore [storeId].islocked = locked;
										flagLocked = true;
									}
									if (infoStore [storeId].isUSBApp != usbapp) {
										infoStore [storeId].isUSBApp = usbapp;
										flagUsbApp = true;
									}
								}

								if ((flagLocked) || (flagUsbApp)) {
									using (new CheckTime ("ProcessLockEvent:" + storeId)) {
										// The listener list is copied so callbacks can register or
										// unregister without changing the list being iterated.
										List<WeakReference<IChangedWebAppListener>> s = null;
										lock (autolock) {
											if (infoStore.ContainsKey (storeId)) {
												s = new List<WeakReference<IChangedWebAppListener>> (infoStore [storeId].listHandler);
											}
										}

										if (s == null) {
											return;
										}

										foreach (var weakListener in s) {
											IChangedWebAppListener changedListener = null;
											weakListener.TryGetTarget (out changedListener);
											if (changedListener != null) {
												FSLogger.DebugC ("StoreId[%s1] = locked:%s2, usbapp:%s3", storeId, locked ? "T" : "F", usbapp ? "T" : "F");
												if (flagLocked) {
													changedListener.OnChangedLockApp (storeId, locked);
												}
												if (flagUsbApp) {
													changedListener.OnChangedUSBApp (storeId, usbapp);
												}
											}
										}
									}
								}


							}, null, FSEventManager.Priority.LOW);
						}
					}), "WebAppCommonST.RegisterListener", null);

				}
			}

			/// <summary>
			/// Removes every weak reference to this listener and then the dead ones; the store ID's
			/// entry and flags stay even if its list becomes empty. A null store ID makes
			/// ContainsKey throw.
			/// </summary>
			public void UnregisterListener(string storeId, IChangedWebAppListener listener)
			{
				FSLogger.DebugC("storeId:%s1, listener:%s2", storeId, listener?.ToString());
				lock (autolock)
				{
					if(infoStore.ContainsKey(storeId))
					{
						infoStore [storeId].listHandler.RemoveAll (item => Ext.Get<IChangedWebAppListener>(item) == listener);
						infoStore [storeId].listHandler.RemoveAll (item => Ext.Get<IChangedWebAppListener>(item) == null); // Remove null object
					}
				}
			}

			/// <summary>
			/// Empty IDs and a package name equal to the store ID are rejected, so such pairs are
			/// never cached and get looked up again on each call. Both reverse maps are updated for
			/// the given keys; an older pairing under a different key remains in the other map.
			/// packageName is always overwritten, but the other IDs only when non-empty, so partial
			/// lookups accumulate. For example, GetNativeId and then GetApplicationId on one store
			/// ID leave both IDs filled.
			/// </summary>
			private void UpdateCache(string packageName, string storedId, string nativeId="", string applicationId="", string appId="")
			{
				FSLogger.DebugC ("UpdateCache: packageName:%s1, storedId:%s2, nativeId:%s3, applicationId:%s4", packageName, storedId, nativeId, applicationId);
				try
				{
					if(string.IsNullOrEmpty(storedId) || string.IsNullOrEmpty(packageName)) {
						FSLogger.ErrorC ("storedId or packageName should not be null");
						return;
					}

					if (packageName == storedId) {
						FSLogger.DebugC ("packageName:%s1 / storedId:%s2 <- same!! return", packageName, storedId);
						return;
					}
					lock (autolock)
					{
						if (fromPackageToStore.ContainsKey (packageName)) {
							fromPackageToStore.Remove (packageName);		
						}
						fromPackageToStore.Add (packageName, storedId);
						if (fromStoreToPackage.ContainsKey (storedId)) {
							fromStoreToPackage.Remove (storedId);
						}
						fromStoreToPackage.Add (storedId, packageName);


		                if (!fromStoreToOthers.ContainsKey(storedId))
						{
							FSLogger.DebugC(@"Add new cache %s1",storedId);
							var tmp = new OtherIds();
							fromStoreToOthers.Add(storedId, tmp);
						}

						fromStoreToOthers[storedId].packageName = packageName;

						if(!string.IsNullOrEmpty(nativeId))
						{
							fromStoreToOthers[storedId].nativeId = nativeId;
						}

						if(!string.IsNullOrEmpty(applicationId))
						{
							fromStoreToOthers[storedId].applicationId = applicationId;
						}

						if(!string.IsNullOrEmpty(appId))
						{
							fromStoreToOthers[storedId].appId = appId;
						}

					}

					// Runs only after the lock is released; it only queues the write.
					Save();
				} catch(Exception e) {
					FSLogger.Error(e);
				}
			}

			/// <summary>
			/// On a cache miss it takes the package's first UI application and asks the app DB for
			/// its downloadable-app record's store ID. It still returns true if that record gives
			/// no store ID, leaving storedId null; UpdateCache then declines to cache it. DB and
			/// other failures return false.
			/// </summary>
			public bool GetStoredId(string packageName, ref string storedId)
			{
				using (new CheckTime ("GetStoredId")) {

					// check fromPackageToStore
					lock (autolock) {
						if (fromPackageToStore.ContainsKey (packageName)) {
							storedId = fromPackageToStore [packageName];
							FSLogger.DebugC ("packageId:%s1->storeId:%s2", packageName, storedId);
							return true;
						}
					}

					try {
						// check from package info
						Package package = PackageManager.GetPackage (packageName);
						var infoList = package?.GetApplications (ApplicationType.Ui);
						ApplicationInfo appInfo = infoList?.FirstOrDefault ();

						using(new CheckDeadlock("GetDownloadableApp: " + appInfo?.ApplicationId))
						{
							try
							{
								var downloadableApp = appDB.GetDownloadableApp(appInfo?.ApplicationId);
								storedId = downloadableApp?.StoreId;
							}
							catch(DownLoadableAppException)
							{
								FSLogger.ErrorC("DownLoadableAppException: %s1", package?.ToString());
								return false;
							}
						}

						FSLogger.DebugC ("ApplicationId: %s1 /storedId: %s2", appInfo?.ApplicationId, storedId);
						FSLogger.DebugC("PackageName:%s1", appInfo?.PackageId);

                        UpdateCache(packageName, storedId, "", "", "");
					} catch(Exception) {
						FSLogger.ErrorC("Fail to get storeId : %s1", packageName);
						return false;
					}
				}
				return true;
			}

			/// <summary>
			/// A cached but empty package name falls through to the DB path. There the store ID is
			/// resolved to an app ID and then to the downloadable app's package name, and the app
			/// ID is cached too.
			/// </summary>
			public bool GetPackageName(string storedId, ref string packageName)
			{
				// check fromStoreToPackage
				lock (autolock) {
					if (fromStoreToPackage.ContainsKey (storedId)) {
						packageName = fromStoreToPackage [storedId];
						FSLogger.DebugC ("storeId:%s1->packageName:%s2", storedId, packageName);

						if (string.IsNullOrEmpty (packageName)) {
							FSLogger.Exception (new Exception ("packageName should not be null"));
						} else {

							return true;
						}
					}
				}

				try {

					FSLogger.DebugC ("stored id [%s1]", storedId);

					var appId = appDB.GetAppId(storedId);


					FSLogger.DebugC("AppId:%s1", appId);

					// We need all info about downloadable app , but AppInfo has only PackageId and InstalledTime
					var dApp = appDB.GetDownloadableApp(appId);
					packageName = dApp.PackageName;

					FSLogger.DebugC ("PackageName: %s1", packageName);             

					if (string.IsNullOrEmpty (packageName)) {
						FSLogger.Exception (new Exception ("packageName should not be null"));
						return false;
					}
					UpdateCache (packageName, storedId, "", "", appId);
					FSLogger.DebugC ("After UpdateCache");
				} catch(DownLoadableAppException e) {
					FSLogger.ErrorC ("Apps is not installed yet : %s1", e.Message);
					return false;
				} catch(Exception e) {
					FSLogger.ErrorC ("MESSAGE : %s1", e.Message);
					return false;
				}

				return true;
			}

			/// <summary>
			/// An entry without an app ID falls through to the DB, which is queried here with the
			/// store ID directly. This lookup has no try block, so DB exceptions reach the caller.
			/// </summary>
			public bool GetAppId(string storedId, ref string appId)
			{
				// check fromStoreToOthers
				lock (autolock)
				{
					if(fromStoreToOthers.ContainsKey(storedId)) {
						appId = fromStoreToOthers[storedId].appId;					
						FSLogger.DebugC("storeId:%s1->appId:%s2", storedId, appId);
						if(!string.IsNullOrEmpty(appId)) {
							return true;
						}
					}
				}

				var app = appDB.GetDownloadableApp(storedId);
				var package = app.PackageName;
				appId = app.AppId;

				FSLogger.DebugC ("PackageName: %s1, appId: %s2", package, appId);
				if (string.IsNullOrEmpty (appId)) {
					FSLogger.Exception (new Exception ("appId should not be null"));
					return false;
				}
				UpdateCache (package, storedId, "", "", appId);
				FSLogger.DebugC ("After UpdateCache");
				return true;
			}

			/// <summary>
			/// On a cache miss it reads the native ID from the installed app's metadata under a
			/// fixed URI key. If that key is absent it returns true with nativeId unchanged and
			/// caches nothing. It returns false when the app can't be resolved or a call throws.
			/// </summary>
			public bool GetNativeId(string storedId, ref string nativeId)
			{
				// check fromStoreToOthers
				lock (autolock)
				{
					if(fromStoreToOthers.ContainsKey(storedId))
                    {
						if(!string.IsNullOrEmpty(fromStoreToOthers[storedId].nativeId))
						{
							nativeId = fromStoreToOthers[storedId].nativeId;
							FSLogger.DebugC("cache : storeId:%s1->nativeId:%s2", storedId, nativeId);
							return true;
						}
					}
				}

				try {

					FSLogger.DebugC ("stored id [%s1]", storedId);
					var applicationInfo = GetInstalledApplicationByStoreId (storedId);
					if (applicationInfo == null)
					{
						FSLogger.ErrorC("stored id %s1's GetInstalledApplicationByStoreId is null ", storedId);
						return false;
					}
					if (applicationInfo.Metadata.ContainsKey ("http://quavilor.com/tv/metadata/nativeID")) {
						nativeId = applicationInfo.Metadata ["http://quavilor.com/tv/metadata/nativeID"];
						FSLogger.DebugC ("nativeID:%s1", nativeId);
						FSLogger.DebugC ("PackageId:%s1", applicationInfo.PackageId);
						if (string.IsNullOrEmpty (applicationInfo.PackageId)) {
							FSLogger.Exception (new Exception ("applicationInfo.PackageId is null"));
						}
						UpdateCache (applicationInfo.PackageId, storedId, nativeId);
						FSLogger.DebugC ("After UpdateCache");
					}
				} catch(Exception e) {
					FSLogger.ErrorC ("MESSAGE : %s1", e.Message);
					return false;
				}

				return true;
			}

			/// <summary>
			/// When GetInstalledApplicationByStoreId returns null this still returns true, with
			/// applicationId unchanged; only exceptions give false.
			/// </summary>
			public bool GetApplicationId(string storedId, ref string applicationId)
			{
				// check fromStoreToOthers
				lock (autolock)
				{
					if(fromStoreToOthers.ContainsKey(storedId))
					{
						if(!string.IsNullOrEmpty(fromStoreToOthers[storedId].applicationId))
						{
							applicationId = fromStoreToOthers[storedId].applicationId;
							FSLogger.DebugC("cache : storeId:%s1->applicationId:%s2", storedId, applicationId);
							return true;
						}
					}
				}

				try {
					FSLogger.DebugC ("stored id [%s1]", storedId);
					var applicationInfo = GetInstalledApplicationByStoreId (storedId);
					if (applicationInfo != null)
					{
						applicationId = applicationInfo.ApplicationId;
						FSLogger.DebugC("applicationId:%s1", applicationId);
						FSLogger.DebugC ("PackageId:%s1", applicationInfo.PackageId);
						if (string.IsNullOrEmpty (applicationInfo.PackageId)) {
							FSLogger.Exception (new Exception ("applicationInfo.PackageId is null"));
						}
						UpdateCache (applicationInfo.PackageId, storedId, "", applicationId);

						FSLogger.DebugC ("After UpdateCache");
					}
				}  catch(Exception e) {
					FSLogger.ErrorC ("MESSAGE : %s1", e.Message);
					return false;
				}
				return true;
			}

			/// <summary>
			/// Decides the id's kind by parsing it as a long with NumberStyles.Any. A parse
			/// failure, including overflow, means a package name, so it looks up the store ID and
			/// returns the id as packageName; "com.example.app" takes that path. Any successful
			/// parse means a store ID, even when the round-trip string differs ("1,000" parses to
			/// 1000 and only the log is skipped).
			/// </summary>
			public bool Check(string id, ref string packageName, ref string storedId)
			{
				bool failNum = false;
				try {
					if (long.Parse (id, global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture).ToString () == id) {
						FSLogger.DebugC ("AAAAA : %s1", id);
					}
				} catch (Exception) {
					failNum = true;
				}
				if (failNum) {
					if (GetStoredId (id, ref storedId)) {
						packageName = id;
						return true;
					} else
						return false;
				}
                if (GetPackageName(id, ref packageName))
                {
                    storedId = id;
                    return true;
                }
				else {
					// If the id can't be resolved as a store ID, it is still copied into an empty
					// storedId before returning false.
					if (string.IsNullOrEmpty (storedId)) {
						storedId = id;
					}
					FSLogger.DebugC ("ID:%s1 is not packageName and storedId", id);
					return false;
				}
			}

			/// <summary>
			/// Store ID to package name, then package name to ApplicationInfo; null if either step
			/// fails.
			/// </summary>
			public ApplicationInfo GetInstalledApplicationByStoreId(string storeId)
			{
				string packageName = "";
				if (GetPackageName (storeId, ref packageName)) {
					return GetInstalledApp (packageName);
				} else
                    return null;
            }

            /// <summary>
            /// Checks the cache, then queries outside the lock, so two threads may both query and
            /// the later write wins. Exceptions, including one from the log line when the result is
            /// null, return null.
            /// </summary>
            public ApplicationInfo GetInstalledApp(string appId)
			{
				ApplicationInfo applicationInfo = null;
				try
				{
					lock(autolock)
					{
						if(dicAppInfo.ContainsKey(appId))
						{
							FSLogger.DebugC("GetInstalledApplication  %s1 ", appId);
							return dicAppInfo[appId];

						}
					}

					applicationInfo = ApplicationManager.GetInstalledApplication(appId);

					lock(autolock)
					{
						dicAppInfo[appId] = applicationInfo;
					}

					FSLogger.DebugC("GetInstalledApplication  %s1  %s2", appId, applicationInfo.PackageId);
				}
				catch(Exception e)
				{
					FSLogger.Error(e);
					return null;
				}
				return applicationInfo;
			}
		
			/// <summary>
			/// Parses data as a JSON object, sets type to "ImagePreview", and adds
			/// content_detail.content_title copied from title plus select_loading_time 20. A
			/// non-empty extra_data string is replaced by its parsed object, whose type overrides
			/// the default when present. For example,
			/// {"title":"A","extra_data":"{\"type\":\"Video\"}"} gets type "Video". Any failure,
			/// such as invalid JSON or an existing content_detail making Add throw, returns the
			/// input unchanged.
			/// </summary>
			public static string ReconstructExtraData(string data, Component comp)
			{
				string reconstData = data;
				try
				{
					var push_data = Newtonsoft.Json.Linq.JObject.Parse(data);

					push_data["type"] = "ImagePreview";
					
					if (push_data.TryGetValue("extra_data", out var extra_data) && !string.IsNullOrEmpty(extra_data?.ToString()))
					{
					   var extra_data_object = Newtonsoft.Json.Linq.JObject.Parse(extra_data.ToString());
					   push_data.Remove("extra_data");
					   push_data.Add("extra_data", extra_data_object);

					   if (extra_data_object.TryGetValue("type", out var extra_type) && !string.IsNullOrEmpty(extra_type?.ToString()))
					   {
						   push_data["type"] = extra_data_object["type"];
						   FSLogger.DebugC("Reconstruced Data: %s1", reconstData);
					   }
					}

					var content_detail_object = new Newtonsoft.Json.Linq.JObject { { "content_title", push_data["title"] } };
					push_data.Add("content_detail", content_detail_object);
					push_data.Add("select_loading_time", 20);
					reconstData = push_data.ToString();
				}
				catch(Exception e)
				{
					FSLogger.Error(e);
				}
				return reconstData;
			}

			/// <summary>
			/// Uses a fresh AppDB rather than the shared one. It returns null on any failure, so
			/// callers must treat null as distinct from an empty list.
			/// </summary>
			public static List<DownloadableApp> InstalledAppList()
			{
				try
				{	
					using (new CheckTime ("GetAppList")) {
						AppDB db = new AppDB ();
						return db.GetAppList (APPFeature.All, APPViewMode.Normal);
					}
				}
				catch(DownLoadableAppException e)
				{
					FSLogger.ErrorC("Failed to GetAppList: %s1", e.Message);
				}
				catch(Exception e)
				{
					FSLogger.Exception(e);
				}
				return null;
			}

			/// <summary>
			/// The list loads lazily from the config string on first use. If the config holds no
			/// list, revocationList stays null and the config is reread on every call.
			/// </summary>
			public bool IsRevoked(string id)
			{
				if (revocationList == null) {
					string json;
					FSConfigAdapter.GetInstance().GetConfigStr (revocationVconf, out json);
					ParseRevocation (json);
				}

				lock (autolock)
				{
					if (revocationList?.Contains (id) == true) {
						FSLogger.Error (id + " is revocated");
						return true;
					}
				}
				return false;
			}

			/// <summary>
			/// A missing app_revocation_list sets the list to null. Otherwise the deserialized list
			/// replaces the field, which makes the clear or allocation just before it redundant.
			/// Malformed or absent JSON is logged and leaves the previous list in place.
			/// </summary>
			private void ParseRevocation(string json)
			{
				lock (autolock)
				{
					try {
						FSLogger.Debug ("json : " + json);

						var jsonObj = Newtonsoft.Json.Linq.JObject.Parse (json);

						if (jsonObj ["app_revocation_list"] == null) {
							FSLogger.Debug ("json error");
							revocationList = null;
							return;
						}
						if (revocationList == null) {
							revocationList = new List<string> ();
						} else {
							revocationList.Clear ();
						}
						FSLogger.Debug ("list = " + jsonObj ["app_revocation_list"].ToString ());

						revocationList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>> (jsonObj ["app_revocation_list"].ToString ());

					} catch(Exception e) {
						FSLogger.Error (e);           
					}
				}
			}
		}
	}
}
