/*
 * Keeps a stored JSON map from app component IDs to their run titles. UpdateRuntitle sets the
 * tracked ID list and hooks app add and remove events. Those events and install-config changes
 * restart one shared timer, so a burst of changes leads to a single save. When the timer fires
 * after app sync, a worker thread copies the list under autolock, looks up the titles and rewrites
 * the cache file only if the JSON changed. GetRunTitles reads the same cached string.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Newtonsoft.Json;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.CoBA.Core
{
	class RunTitleCache : Singleton<RunTitleCache>, ITimer, IChangeApp, IConfigStrListener
	{
		private readonly string runTitleCacheFile = DB.PATH_DATA + "/.runTitleCache";

		private List<string> applist = null;
		/// <summary>
		/// Guards applist and oldRuntitles, which callers and the save thread share.
		/// </summary>
		private object autolock = new object();
		private CSTimer timer = null;
		/// <summary>
		/// JSON text last read from or written to the cache file; null means not loaded yet, and
		/// that triggers one file read.
		/// </summary>
		private string oldRuntitles = null;

		private AppListManager alm = null;

		private RunTitleCache() : base()
		{
			FSLogger.DebugC("Constructor RuntitleCache");
			FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.APP_INSTALL, this);
		}

		~RunTitleCache()
		{
			FSLogger.DebugC("Destructor RuntitleCache");
			FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.APP_INSTALL, this);
			if (timer != null)
			{
				timer.Stop(true);
				timer = null;
			}
			alm = null;
		}

		public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
		{
			switch (key)
			{
				case FSConfigAdapter.StrKey.APP_INSTALL:
					OnAppInstallChange(key, changedValue);
					break;
			}
		}

		public void UpdateRuntitle(List<string> list)
		{
			FSLogger.DebugC("");
			lock (autolock)
			{
				if (applist != null)
				{
					applist.Clear();
					applist = null;
				}
				// Copies the caller's list so later changes to it do not alter the tracked IDs.
				applist = new List<string>(list);
			}

			// The app listener is created once, and only after applist is set, so add and remove
			// callbacks find a list to edit.
			if (alm == null)
			{
				alm = new AppListManager(null);
				alm.SetAppChangeListener(this);
			}

			StartTimer();
		}

		/// <summary>
		/// Invoked when new App is installed.
		/// </summary>
		/// <param name="id"> It is the App id. </param>
		public void OnAddApp(string id)
		{
			FSLogger.DebugC(id);
			lock (autolock)
			{
				// Duplicate IDs are skipped so each app appears once in the saved map.
				if (!applist.Contains(id))
				{
					applist.Add(id);
				}
			}

			StartTimer();
		}

		/// <summary>
		/// Invoked when old App is home layer change.
		/// </summary>
		/// <param name="id"> It is the App id. </param>
		public void OnMoveApp(string id)
		{
			return;
		}

		/// <summary>
		/// Invoked when old App is removed.
		/// </summary>
		/// <param name="id"> It is the App id. </param>
		public void OnRemoveApp(string id)
		{
			FSLogger.DebugC(id);
			lock (autolock)
			{
				applist.Remove(id);
			}
			StartTimer();
		}

		private void OnAppInstallChange(FSConfigAdapter.StrKey key, string storeId)
		{
			bool isAppSyncDone = AppSyncManager.CheckAppsSyncState();
			FSLogger.DebugC("isAppSyncDone:%s1", isAppSyncDone ? "T" : "F");
			if (!isAppSyncDone)
			{
				return;
			}

			/// It is processing only App.
			string id = Component.ComponentID("d/webapp", storeId);
			lock (autolock)
			{
				if (applist == null || !applist.Contains(id))
				{
					return;
				}
			}
			StartTimer();
		}

		private void LoadRunTitles()
		{
			// Set to empty before reading so a missing or unreadable file still marks the cache as
			// loaded and is not reread on each call.
			oldRuntitles = "";
			try
			{
				string tmp = "";

				using (FSStreamReader reader = new FSStreamReader(runTitleCacheFile))
				{
					tmp = reader.ReadToEnd();
				}
				// WriteLine adds a trailing newline, so it is stripped here; the loaded text then
				// equals freshly serialized JSON when nothing changed.
				oldRuntitles = tmp.Trim('\n');
			}
			catch (Exception e)
			{
				FSLogger.DebugC("MESSAGE:%s1", e.Message);
			}
			return;
		}

		/// @brief It is called by outside.
		/// It is thread-safe.
		internal Dictionary<string, string> GetRunTitles()
		{
			Dictionary<string, string> runTitle = null;
			lock (autolock)
			{
				try
				{
					if (oldRuntitles != null)
					{
						runTitle = JsonConvert.DeserializeObject<Dictionary<string, string>>(oldRuntitles);
						return runTitle;
					}
					LoadRunTitles();

					runTitle = JsonConvert.DeserializeObject<Dictionary<string, string>>(oldRuntitles);
					FSLogger.DebugC(oldRuntitles);
					return runTitle;
				}
				catch (Exception e)
				{
					FSLogger.DebugC("MESSAGE:%s1", e.Message);
				}
				return null;
			}
		}

		private void StartTimer()
		{
			if (timer == null)
			{
				timer = BPIFactory.GetInstance().GetLibrary().GetTimer(60000);
				timer.SetHandler(this);
			}
			// Stopping before starting restarts the countdown, so each new change pushes the save
			// back by another full interval.
			timer.Stop(true);
			timer.Start();
		}

		public bool OnTimer()
		{
			// Without the default disclaimer agreement nothing is saved and false is returned.
			if (!Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault())
			{
				return false;
			}

			if (AppSyncManager.CheckAppsSyncState())
			{
				// Saving runs on its own thread so database and file work stays off the timer
				// callback.
				new Thread(unused => m_SaveRunTitleToFile()).Start();
			}
			else
			{
				FSLogger.DebugC("AppSync is not done");
				// True is returned only here, when app sync has not finished.
				return true;
			}
			return false;
		}

		private void m_SaveRunTitleToFile()
		{
			FSThread.SetName("SaveRunTitle");
			FSLogger.DebugC("");
			Dictionary<string, string> newRuntitles = new Dictionary<string, string>();

			List<string> localcopy = null;
			lock (autolock)
			{
				// Snapshot taken under the lock so the slow title lookups below run without
				// holding it.
				localcopy = new List<string>(applist);
			}

			foreach (var id in localcopy)
			{
				string tmp = "";
				string sort, key;
				Component.SeperateComponentID(id, out sort, out key);
				// The browser ID maps to a fixed title; IDs of any other sort than d/webapp are
				// left out of the map.
				if (id.Equals("org.tizen.browser"))
				{ /// HTML app
					tmp = "WebBrowser";
					newRuntitles.Add(id, tmp);
				}
				else if (sort.Equals("d/webapp"))
				{ /// DAW app
					try
					{ /// To prevent interrupting further App updates, even though Exception occurs.
						AppDB db = new AppDB();
						DownloadableApp newApp = db.GetDownloadableApp(key);
						tmp = newApp.Runtitle;
						FSLogger.DebugC("storeId : %s1, title: %s2", id, tmp);
						if (!string.IsNullOrEmpty(tmp) && !newRuntitles.ContainsKey(id))
						{
							newRuntitles.Add(id, tmp);
						}
					}
					catch (DownLoadableAppException e)
					{
						FSLogger.DebugC("MESSAGE:%s1", e.Message);
					}
					catch (Exception e)
					{
						FSLogger.Exception(e);
					}
				}
			}

			try
			{
				string runTitles = JsonConvert.SerializeObject(newRuntitles, Formatting.Indented);

				lock (autolock)
				{
					if (oldRuntitles == null)
					{
						LoadRunTitles();
					}

					FSLogger.DebugC("%s1, %s2", oldRuntitles, runTitles);
					// If the same apps have the same titles, the JSON matches the cached string
					// and the file is not rewritten.
					if (oldRuntitles != runTitles)
					{
						using (FSStreamWriter writer = new FSStreamWriter(runTitleCacheFile))
						{
							writer.WriteLine(runTitles);
						}
						oldRuntitles = runTitles;
					}
				}
			}
			catch (Exception e)
			{
				FSLogger.Error(e);
			}
		}

	}
}
