/*
 * Keeps an in-memory cache of saved entries and of the most recent entry, read from
 * SaveDataManager, and offers name lookups and removals on top of it. Initialize loads both on a
 * worker task and subscribes to the manager's file events. When a change arrives, the list is
 * reloaded on another task, or the recent entry is re-read. OnSavedDataChanged fires whenever the
 * list is replaced or the recent entry changes. Terminate undoes the subscriptions and empties the
 * list, so it pairs with an earlier Initialize.
 */
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using Tizen.TV.Service.CoBA.Common;
using System;
using System.Collections.Generic;

namespace CompMultiScreen.CompMultiScreen.Control
{
    /// <summary>
    /// The constructor is private, so the one instance is reached through
    /// Singleton&lt;MMODataControl&gt;.
    /// </summary>
    public class MMODataControl : Singleton<MMODataControl>
    {
        private MMOSaveData recent = null;
        /// <summary>
        /// Guarded by savedDataLock everywhere it is read or written. It holds its own copies of
        /// the manager's list items, not the manager's list object.
        /// </summary>
        private List<MMOSaveData> list = new List<MMOSaveData>();

        private MMODataControl()
        {
            FSLogger.Error("[MVP] Construct MMODataControl");
        }

        public delegate void NotifySavedDataChanged();
        /// <summary>
        /// The empty default handler lets the event be raised without a null check when nobody has
        /// subscribed.
        /// </summary>
        public event NotifySavedDataChanged OnSavedDataChanged = () => { };

        protected readonly object savedDataLock = new object();

        ~MMODataControl()
        {
        }

        public void Initialize()
        {
            FSLogger.Error("[MVP] Initialize");

            FSParallelThread.Task((o) =>
            {
                Singleton<SaveDataManager>.GetInstance().Initialize("/home/owner/apps_rw/com.quavilor.tv.multiscreen/shared/trusted/", false);
                Singleton<SaveDataManager>.GetInstance().GetRecent(out recent);

                // This queues a second worker task, so the list may still be empty for a while
                // after the recent entry is set.
                UpdateDataList();
                return null;
            }, null, false, 5000);

            // The subscriptions are made right away and do not wait for the loading task above, so
            // a file event can arrive before that load finishes.
            Singleton<SaveDataManager>.GetInstance().OnFileChanged += OnSavedFileChanged;
            Singleton<SaveDataManager>.GetInstance().OnRecentFileChanged += OnRecentFileChanged;
        }

        public void Terminate()
        {
            FSLogger.Error("[MVP] Terminate");
            Singleton<SaveDataManager>.GetInstance().OnFileChanged -= OnSavedFileChanged;
            Singleton<SaveDataManager>.GetInstance().OnRecentFileChanged -= OnRecentFileChanged;

            lock (savedDataLock)
            {
                this.list.Clear();
            }
        }

        private void OnSavedFileChanged(System.IO.FileSystemEventArgs e)
        {
            FSLogger.Error($"[MVP] OnSavedFileChanged ChangedType:[{e.ChangeType}]");

            // Only Changed events trigger a reload; Created, Deleted and Renamed notifications are
            // logged and otherwise ignored.
            if (e.ChangeType == System.IO.WatcherChangeTypes.Changed)
            {
                UpdateDataList();
            }
        }

        private void OnRecentFileChanged(System.IO.FileSystemEventArgs e)
        {
            FSLogger.Error($"[MVP] OnRecentFileChanged ChangedType:[{e.ChangeType}]");

            MMOSaveData recent;
            // The cached recent entry is kept unless the manager both reports success and returns
            // a non-null entry. Only in that case are subscribers notified.
            if (e.ChangeType == System.IO.WatcherChangeTypes.Changed &&
                Singleton<SaveDataManager>.GetInstance().GetRecent(out recent) &&
                recent != null)
            {
                this.recent = recent;
                OnSavedDataChanged();
            }
        }

        public List<string> GetAllDataNames()
        {
            // A fresh list is built under the lock, so callers can enumerate it while the cache is
            // being replaced. It is empty when nothing is cached.
            List<string> nameList = new List<string>();

            lock (savedDataLock)
            {
                FSLogger.Error($"[MVP] GetAllDataNames Cnt:[{this.list.Count}]");

                foreach (MMOSaveData sd in this.list)
                {
                    nameList.Add(sd.name);
                }
            }

            return nameList;
        }

        public MMOSaveData GetRecentData()
        {
            FSLogger.Error($"[MVP] GetRecentData : {recent}");

            return recent;
        }

        public MMOSaveData GetDataByName(string name)
        {
            FSLogger.Error($"[MVP] GetDataByName : {name}");

            lock (savedDataLock)
            {
                foreach (MMOSaveData data in this.list)
                {
                    if (data.name.Equals(name))
                    {
                        return data;
                    }
                }
            }

            FSLogger.Error("[MVP] Can not find Data!!");

            return null;
        }

        /// <summary>
        /// Matches by name rather than by reference. For names [A, B, C], an entry named B gives 1,
        /// and a name not in the cache gives -1.
        /// </summary>
        public int GetDataIndex(MMOSaveData data)
        {
            FSLogger.Error("[MVP] GetDataIndex");

            int index = 0;
            lock (savedDataLock)
            {
                foreach (MMOSaveData sd in this.list)
                {
                    if (sd.name.Equals(data.name))
                    {
                        return index;
                    }
                    index++;
                }

                return -1;
            }
        }

        /// <summary>
        /// A name that is not in the cache counts as success. The cached list is not edited here;
        /// it changes only when UpdateDataList runs again.
        /// </summary>
        public bool RemoveData(string name)
        {
            FSLogger.Error("[MVP] RemoveData name:[" + name + "]");

            MMOSaveData data = GetDataByName(name);
            if (data == null)
            {
                FSLogger.Error("[MVP] data is null");
                return true;
            }

            try
            {
                Singleton<SaveDataManager>.GetInstance().RemoveData(data);
                Singleton<SaveDataManager>.GetInstance().SaveToFile();
            }
            catch (Exception exception)
            {
                FSLogger.Error("[MVP] Fail to remove data. Error:" + exception.Message);
                return false;
            }

            return true;
        }

        public bool RemoveAllData()
        {
            lock (savedDataLock)
            {
                if (this.list == null)
                {
                    FSLogger.Error("[MVP] list is null");
                    return true;
                }
            }
            try
            {
                lock (savedDataLock)
                {
                    FSLogger.Error($"[MVP] RemoveAllData count:[{this.list.Count}]");

                    // Removal works from a snapshot, so the loop does not walk this.list itself.
                    List<MMOSaveData> templist =
                        new List<MMOSaveData>(this.list);

                    foreach (MMOSaveData sd in templist)
                    {
                        Singleton<SaveDataManager>.GetInstance().RemoveData(sd);
                    }
                }

                Singleton<SaveDataManager>.GetInstance().SaveToFile();

                List<MMOSaveData> DataList = Singleton<SaveDataManager>.GetInstance().GetSaveList();
                if (DataList == null)
                {
                    FSLogger.Error("[MVP] DataList should not be null");
                    return false;
                }

                // Success is judged from the manager's list after saving, not from the removal
                // calls. For example, if one of three entries is still there, the result is false.
                if (DataList.Count == 0)
                {
                    // Successfully remove all data.
                    return true;
                }

                return false;
            }
            catch (Exception exception)
            {
                FSLogger.Error("[MVP] Fail to remove all datas. Error:" + exception.Message);
                return false;
            }
        }

        public int GetSavedDataCount()
        {
            int count = 0;
            lock (savedDataLock)
            {
                count = this.list.Count;
            }

            FSLogger.Error($"GetSavedDataCount count:[{count}]");

            return count;
        }

        private List<MMOSaveData> GetSavedDataList()
        {
            FSLogger.Error("[MVP] GetSavedDataList");

            // To prevent the cache-aged(in sandbox) file information.
            // Should load before get save list.
            Singleton<SaveDataManager>.GetInstance().LoadFromFile();

            return Singleton<SaveDataManager>.GetInstance().GetSaveList();
        }

        private void UpdateDataList()
        {
            FSLogger.Error("[MVP] UpdateDataList");

            // Handlers of OnSavedDataChanged run on this worker task while savedDataLock is held.
            // Because C# locks are re-entrant, a handler that calls the getters on the same thread
            // does not block.
            FSParallelThread.Task((o) =>
            {
                lock (savedDataLock)
                {
                    List<MMOSaveData> newDataList = GetSavedDataList();
                    if (newDataList != null)
                    {
                        // The cached list is replaced and subscribers are notified only when the
                        // contents differ, so repeated file events with no real change raise no
                        // event.
                        if (CheckIfNeedToUpdate(newDataList))
                        {
                            this.list.Clear();
                            foreach (MMOSaveData newData in newDataList)
                            {
                                this.list.Add(newData);

                                FSLogger.Error("[MVP] MMOSaveData item : " + newData);
                            }
                            OnSavedDataChanged();
                        }
                    }
                    return null;
                }
            }, null, false, 5000);
        }

        /// <summary>
        /// First compares the counts, then checks that each cached item is in the new list, using
        /// MMOSaveData's own equality. For old [A, B] and new [A, C], B is missing and the result
        /// is true. For old [A, A] and new [A, B], the counts match and every old item is found, so
        /// the result is false.
        /// </summary>
        private bool CheckIfNeedToUpdate(List<MMOSaveData> newDataList)
        {
            FSLogger.Error("[MVP] CheckIfNeedToUpdate");

            lock (savedDataLock)
            {
                if (this.list.Count != newDataList.Count)
                {
                    FSLogger.Error("[MVP] Saved data count changed.");
                    return true;
                }

                foreach (MMOSaveData oldData in this.list)
                {
                    if (!newDataList.Contains(oldData))
                    {
                        FSLogger.Error("[MVP] Saved data changed.");
                        return true;
                    }
                }
            }

            FSLogger.Error("[MVP] Saved data not changed.");
            return false;
        }
    }
}
