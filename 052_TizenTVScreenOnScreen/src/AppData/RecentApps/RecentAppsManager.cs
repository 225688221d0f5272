/*
 * Keeps an ordered list of recently used app ids, oldest first, mirrors it to a cache file in the
 * shared trusted folder of the multiview package, and raises RecentAppsChangedEventHandler
 * whenever the list's content changes. SetRecentApp edits the list in memory, then saves it and
 * raises the event only when it changed. LoadCache reads the file at construction and again
 * whenever the file watcher reports a change; it replaces the list and raises the event only if
 * the file's content differs. The cache folder is resolved through the package manager and reused;
 * while it cannot be resolved, loading and saving do nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.Applications;
using Tizen.TV.ScreenOnScreen.MVLaunchData;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.ScreenOnScreen.AppData.RecentApps
{
    public class RecentAppsManager : Singleton<RecentAppsManager>
    {
        /// <summary>
        /// Written as the first line of the cache file; LoadCache reads that line but accepts any
        /// value there.
        /// </summary>
        private const string CacheVersion = "1";
        private List<string> recentAppsList = new List<string>();
        private const string CacheFile = ".recentapps.cache";
        private string cachePath = null;
        private FileSystemWatcher watcher = null;

        /// <summary>
        /// Starts with an empty delegate so raising the event needs no null check when nobody has
        /// subscribed.
        /// </summary>
        public event EventHandler RecentAppsChangedEventHandler = delegate { };

        private RecentAppsManager()
        {
            recentAppsList.Clear();
            LoadCache();
            AddFileWatcher();
        }

        /// <summary>
        /// Returns a new list with the same ids in the same order, so later edits to the live list
        /// leave the snapshot unchanged.
        /// </summary>
        private List<String> Duplicate(List<String> recentAppsList)
        {
            List<String> dup = new List<String>();
            recentAppsList.ForEach(item => dup.Add(item));
            return dup;
        }
        /// <summary>
        /// Order matters here: [A,B] and [B,A] count as changed.
        /// </summary>
        private bool IsChanged(List<String> listA, List<String> listB)
        {
            if(listA.Count != listB.Count)
                return true;

            for(int i=0; i<listA.Count; ++i)
            {
                if(listA[i] != listB[i])
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Moves each non-empty id to the end of the list, removing any earlier copy, so the last
        /// entry is the most recent and appid2 ends after appid1. For [A,B,C],
        /// SetRecentApp("A","D") gives [B,C,A,D], which differs, so the file is rewritten, the
        /// event is raised and true is returned; SetRecentApp("C") leaves [A,B,C] as it was and
        /// returns false.
        /// </summary>
        public bool SetRecentApp(string appid1, string appid2 = null)
        {
            FSLogger.Debug("-----" + appid1 + "|" + appid2 + "----");

            // The snapshot is taken before the edits so the result can be compared with it.
            var cache_RecentAppsList = Duplicate(recentAppsList);
            if (!String.IsNullOrEmpty(appid1))
            {
                if (recentAppsList.Contains(appid1))
                {
                    recentAppsList.RemoveAll(id => id == appid1);
                }
                recentAppsList.Add(appid1);
            }

            if (!String.IsNullOrEmpty(appid2))
            {
                if (recentAppsList.Contains(appid2))
                {
                    recentAppsList.RemoveAll(id => id == appid2);
                }
                recentAppsList.Add(appid2);
            }

            if (IsChanged(cache_RecentAppsList, recentAppsList))
            {
                SaveCache();
                RecentAppsChangedEventHandler(this, new EventArgs());
                return true;
            }
            else
            {
                FSLogger.Error("No Change!!!");
            }

            return false;
        }

        /// <summary>
        /// Hands out a reversed copy, most recent first: [B,C,A,D] gives [D,A,C,B]. An empty list
        /// yields null and false.
        /// </summary>
        public bool GetOrderingReferenceList(out List<String> orderingRefList)
        {
            if (recentAppsList.Count > 0)
            {
                orderingRefList = Duplicate(recentAppsList);
                orderingRefList.Reverse();
                return true;
            }
            else
            {
                orderingRefList = null;
                return false;
            }
        }

        private bool IsValidApp(string item)
        {
            return !string.IsNullOrEmpty(item);
        }

        /// <summary>
        /// Runs from the constructor and from OnChanged. On any exception the message is logged and
        /// the in-memory list is kept.
        /// </summary>
        private void LoadCache()
        {
            var cachePath = CacheFilePath;

            if(cachePath == null)
            {
                return;
            }

            using (new CheckTime("LoadCache - " + cachePath))
            {
                try{
                    List<String> tmpRecentAppsList = new List<String>();
                    using (FSStreamReader file = new FSStreamReader(cachePath))
                    {
                        // The first line is the version header and is consumed here; whatever it
                        // holds, the remaining lines are read as ids, skipping empty ones.
                        switch (file.ReadLine())
                        {
                            case CacheVersion:
                            default:
                                {
                                    while (!file.EndOfStream())
                                    {
                                        var tmpItem = file.ReadLine();
                                        if (IsValidApp(tmpItem))
                                        {
                                             tmpRecentAppsList.Add(tmpItem);
                                        }
                                    }
                                    break;
                                }
                        }
                    }

                    // Comparing first means that a reload matching the list in memory, such as one
                    // right after SaveCache wrote it, raises no second event.
                    if (IsChanged(tmpRecentAppsList, recentAppsList))
                    {
                        recentAppsList = tmpRecentAppsList;
                        // The event is raised through FSEventManager.Send rather than called
                        // directly.
                        FSEventManager.Send<FSEventManager.Object>((o) => RecentAppsChangedEventHandler(this, new EventArgs()));
                    }
                }
                catch( Exception e)
                {
                    FSLogger.Error("MESSAGE:" + e.Message);
                }
            }
        }

        /// <summary>
        /// Overwrites the file with the header line and then one id per line, oldest first, the
        /// layout LoadCache reads back.
        /// </summary>
        private void SaveCache()
        {
            var cachePath = CacheFilePath;

            if(cachePath == null)
            {
                return;
            }

            using (new CheckTime("SaveCache - " + cachePath))
            {
                try{
                        using (FSStreamWriter writer = new FSStreamWriter(cachePath))
                        {
                            writer.WriteLine(CacheVersion);
                            recentAppsList.ForEach(item => writer.WriteLine(item));
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("MESSAGE:" + e.Message);
                    }
            }
        }

        /// <summary>
        /// Returns null when the package lookup throws, after logging the error.
        /// </summary>
        private Package GetMultiviewPackage()
		{
			try
			{
				return PackageManager.GetPackage(MVLaunchConfig.MULTIVIEW_APPID);
			}
			catch (Exception e)
			{
				FSLogger.Exception(new Exception("Fail to GetPackage. Error:[" + e.Message + "]"));
                return null;
			}
		}

        /// <summary>
        /// Resolved on first use and stored in the field; while the package cannot be found the
        /// field stays null, and the lookup is tried again on the next access.
        /// </summary>
        private string CachePath
        {
            get
            {
                if (cachePath == null)
                {
                    Package package = GetMultiviewPackage();
                    if(package != null)
                    {
                        using (ApplicationInfo info = package.MainApplication)
                        {
                            cachePath = info.SharedTrustedPath;
                        }
                        FSLogger.Info("CachePath: " + cachePath);
                    }
                }
            return cachePath;
            }
        }

        private string CacheFilePath
        {
            get
            {
                string path = CachePath;
                return path == null ? null : path + "/" + CacheFile;
            }
        }
        /// <summary>
        /// Watches the cache folder for creation, deletion and last-write changes to files whose
        /// names are the cache file name followed by a dot and more. If the folder is null or the
        /// watcher cannot be set up, the error is logged and file changes trigger no reload.
        /// </summary>
        private void AddFileWatcher()
        {
            try
            {
                watcher = new FileSystemWatcher();
			    watcher.Path = CachePath;
                watcher.Filter = CacheFile + ".*";
                watcher.NotifyFilter = NotifyFilters.LastWrite;
                watcher.Created += OnChanged;
                watcher.Deleted += OnChanged;
                watcher.Changed += OnChanged;
                watcher.EnableRaisingEvents = true;
            }
            catch(Exception e)
            {
                FSLogger.Error("Fail to add FileWatcher. Error:[" + e.Message + "]");
            }
        }

        /// <summary>
        /// Schedules LoadCache through FSEventManager.Send instead of reading the file inside the
        /// watcher's callback.
        /// </summary>
        private void OnChanged(global::System.Object source, FileSystemEventArgs e)
        {
            FSLogger.Error(string.Format("OnChanged {0} event:{1}", CacheFilePath, e.ChangeType));

            FSEventManager.Send<FSEventManager.Object>((o) => LoadCache());
        }
	}
}
