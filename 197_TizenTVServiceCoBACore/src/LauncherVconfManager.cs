/*
 * Tracks string config keys grouped by launcher category, keeps a copy of each key's current
 * value, and forwards changes to weakly held listeners through FSEventManager. SetLauncherVconf
 * subscribes this object to change callbacks for each key, so OnChange can later refresh the
 * cached value and notify listeners. RemoveLauncherVconf and CategoryServiceEnd undo that
 * subscription, and the latter first sends each listener the last value and blanks the stored
 * config. UpdateLauncherVconf builds the home source config from the current "Media" launcher
 * list, stores it, and hands the app list to a background cloud backup. The category and value
 * maps are guarded by autolock, the listener list by its own lock, and whenever both are held
 * autolock is taken first.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Acts as the change listener for every key it registers with FSConfigAdapter, so each
    /// registered key's updates arrive in OnChange.
    /// </summary>
    public class LauncherVconfManager : Singleton<LauncherVconfManager>, IAdditionalConfigStrListener
    {
        /// <summary>
        /// Maps a category name to the keys registered for it; a category's list is replaced as a
        /// whole by SetLauncherVconf and dropped by RemoveLauncherVconf.
        /// </summary>
        private Dictionary<string, List<string>> categoryVconf = new Dictionary<string, List<string>>();
        /// <summary>
        /// Last known value of each key that is currently registered; OnChange ignores any key
        /// missing from this map.
        /// </summary>
        private Dictionary<string, string> vconfValue = new Dictionary<string, string>();
        /// <summary>
        /// Listeners are held weakly, so registering does not keep a listener alive; entries whose
        /// target has been collected are skipped when notifying.
        /// </summary>
        private List<WeakReference<ILauncherVconfChanged>> listListener = new List<WeakReference<ILauncherVconfChanged>>();

        /// <summary>
        /// Guards categoryVconf and vconfValue; NotifyVconfChanged is called while this is held,
        /// which then takes the listListener lock.
        /// </summary>
        private object autolock = new object();
        /// <summary>
        /// The constructor is private, so no code outside the class can create an instance
        /// directly.
        /// </summary>
        private LauncherVconfManager()
        {}

        /// <summary>
        /// Replaces a category's key set: the old keys are unsubscribed and their cached values
        /// dropped, then each new key is subscribed, read once, cached and announced to listeners
        /// with its current value.
        /// </summary>
        public void SetLauncherVconf(string category, List<string> keys)
        {
            FSLogger.ErrorC("category : %s", category);
            lock (autolock)
            {
                // If the same key belonged to the old set, its cached value is removed here and
                // re-read below, so listeners see it again.
                if (categoryVconf.ContainsKey(category))
                {
                    foreach (string vconf in categoryVconf[category])
                    {
                        FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(vconf, this);

                        vconfValue.Remove(vconf);
                    }
                    categoryVconf[category] = null;
                    categoryVconf.Remove(category);
                }

                // The earlier Remove guarantees the category is absent, so Add cannot throw on a
                // duplicate.
                categoryVconf.Add(category, new List<string>());

                // An exception partway through stops the loop: keys handled before it stay
                // registered and cached, and later keys are skipped.
                try
                {
                    foreach (string vconf in keys)
                    {
                        FSConfigAdapter.GetInstance().RegisterConfigStrChanged(vconf, this);
                        categoryVconf[category].Add(vconf);

                        string value;
                        FSConfigAdapter.GetInstance().GetConfigStr(vconf, out value);
                        // A key listed under two categories shares one cache entry, so the newest
                        // read overwrites the previous one.
                        if (vconfValue.ContainsKey(vconf))
                        {
                            vconfValue[vconf] = value;
                        }
                        else
                        {
                            vconfValue.Add(vconf, value);
                        }
                        NotifyVconfChanged(vconf, value);
                    }
                }
                catch(Exception e)
                {
                    FSLogger.Error(e);
                }
            }
        }

        /// <summary>
        /// Drops a category: each of its keys is unsubscribed, announced to listeners with an empty
        /// value, and removed from the cache; an unknown category does nothing.
        /// </summary>
        internal void RemoveLauncherVconf(string category)
        {
            FSLogger.ErrorC("category : %s", category);
            lock (autolock)
            {

                if (categoryVconf.ContainsKey(category))
                {
                    foreach (string vconf in categoryVconf[category])
                    {
                        FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(vconf, this);
                        NotifyVconfChanged(vconf, "");
                        vconfValue.Remove(vconf);
                    }
                    categoryVconf[category] = null;
                    categoryVconf.Remove(category);
                }
            }
        }

        /// <summary>
        /// For each category that is currently known, every listener first gets OnEosCategory with
        /// the category name and each key's last value, then the stored config for each key is set
        /// to empty, and finally the category is removed.
        /// </summary>
        public void CategoryServiceEnd(List<string> categories)
        {
            lock (autolock)
            {
                foreach (string categoty in categories)
                {
                    FSLogger.DebugC(categoty);

                    if (categoryVconf.ContainsKey(categoty))
                    {
                        foreach (string vconf in categoryVconf[categoty])
                        {
                            // Listeners receive the value last recorded for each key, or an empty
                            // value when none was read, before the key is cleared, so the
                            // end-of-category event carries the value that was active.
                            string lastValue;
                            NotifyCategoryRemoved(categoty, vconfValue.TryGetValue(vconf, out lastValue) ? lastValue : "");

                            FSConfigAdapter.GetInstance().SetConfigStr(vconf, "");
                        }
                        // Called while autolock is already held; the C# lock is reentrant for the
                        // same thread, so the nested lock inside RemoveLauncherVconf does not
                        // block.
                        RemoveLauncherVconf(categoty);
                    }
                }
            }
        }

        /// <summary>
        /// The same listener can be added more than once; each entry then receives its own
        /// notification.
        /// </summary>
        public void RegisterListener(ILauncherVconfChanged listener)
        {
            lock (listListener)
            {
                listListener.Add(new WeakReference<ILauncherVconfChanged>(listener));
            }
        }

        /// <summary>
        /// Removes every entry pointing at this listener. Collected entries are pruned only when a
        /// matching live entry was found.
        /// </summary>
        public void UnregisterListener(ILauncherVconfChanged listener)
        {
            lock(listListener)
            {
                if (listListener.Exists(item => { ILauncherVconfChanged _listener; return item.TryGetTarget(out _listener) && _listener == listener; }))
                {
                    listListener.RemoveAll(item => { ILauncherVconfChanged _listener; return item.TryGetTarget(out _listener) && _listener == listener; });
                    listListener.RemoveAll(item => { ILauncherVconfChanged _listener; return !item.TryGetTarget(out _listener) || _listener == null; }); // remove all the empty items
                }
            }
        }

        /// <summary>
        /// Returns a new flat list of all registered keys across categories; a key shared by two
        /// categories appears twice.
        /// </summary>
        public List<string> GetLauncherVconf()
        {
            lock (autolock)
            {
                List<string> fullVconfList = new List<string>();
                foreach (List<string> vconfs in categoryVconf.Values)
                {
                    fullVconfList.AddRange(vconfs);
                }
                return fullVconfList;
            }
        }

        /// <summary>
        /// Runs only when FSSystemProperty.IsEdenProfile is true. It builds the home source config
        /// from the current "Media" launcher list and writes it to COBA_HOME_SRC. It then adds
        /// webapp ids found in QLAUNCHER_DISP_INFO to the list and passes it to CloudBackup. Any
        /// exception is logged and ends the update.
        /// </summary>
        public void UpdateLauncherVconf()
        {
            try
            {
                if (FSSystemProperty.IsEdenProfile == false)
                {
                    FSLogger.DebugC("It is not Media profile, ignore it");
                    return;
                }

                using (CheckTime check = new CheckTime("UpdateLauncherVconf", "UpdateLauncherVconf"))
                {
                    // 리스트에 따라 preloading여부 추가해서 vconf에 넣기
                    bool bLaunchPadScreenFieldSupport = FSSystemProperty.TizenVersion >= (float)5.0;
                    // Legacy text form: pairs of "id;flag" joined by '|'. With a count of 2 and
                    // three apps marked Selected, it reads
                    // "com.quavilor.tv.store;true|PreloadingCount;2|MAX;<MAX_TILE>|BEGIN;|a;true|b;true|c;false|END;3".
                    string newConfig = "com.quavilor.tv.store;true";

                    int preloadingSelectedCount = 0;
                    // Budget for Selected webapps: each Selected app takes one unit while the
                    // count is positive, and later Selected apps get false.
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.COBA_PRELOADING_COUNT, out preloadingSelectedCount);
                    FSLogger.DebugC("PreloadingCount: %d", preloadingSelectedCount);


                    newConfig += String.Format("|PreloadingCount;{0}|MAX;{1}|BEGIN;", preloadingSelectedCount, AppListManager.MAX_TILE);
                    JArray packageList = null;

                    // packageList stays null otherwise, and it is only touched under the same
                    // flag.
                    if (bLaunchPadScreenFieldSupport)
                    {
                        packageList = new JArray();
                    }

                    int launchPadItemCount = 0;

                    List<Component> launchItemList = new List<Component>();
                    List<string> componentList = Singleton<LauncherListManager>.GetInstance().GetCurrentList("Media");
                    PreviewManager pm = new PreviewManager();
                    if (componentList != null)
                    {
                        foreach (string component_id in componentList)
                        {
                            string component, id;
                            // Splits an entry into component type and instance id; an empty id
                            // makes the full component_id serve as the item id below.
                            Component.SeperateComponentID(component_id, out component, out id);

                            check.Check();

                            launchItemList.Clear();

                            string newItemID = id; // default setting
                            FSLogger.DebugC("  launcher/list : %s, instanceID:%s", component_id, id);
                            bool webappPreLoading = false;

                            // Only webapps with an id get a preloading decision; every other entry
                            // is written with false.
                            if (!string.IsNullOrEmpty(newItemID) && component == "d/webapp")
                            {
                                LauncherCommon.Preloading preloading = LauncherCommon.WantToPreload(newItemID);
                                switch (preloading)
                                {
                                    case LauncherCommon.Preloading.Always:
                                        newConfig += "|" + newItemID + ";true";
                                        webappPreLoading = true;
                                        break;
                                    case LauncherCommon.Preloading.Selected:
                                        if (preloadingSelectedCount > 0)
                                        {
                                            newConfig += "|" + newItemID + ";true";
                                            preloadingSelectedCount--;
                                            webappPreLoading = true;
                                        }
                                        else
                                        {
                                            newConfig += "|" + newItemID + ";false";
                                        }
                                        break;
                                    case LauncherCommon.Preloading.No:
                                    default:
                                        newConfig += "|" + newItemID + ";false";
                                        break;
                                }
                                FSLogger.DebugC("   %s -> %s", id, FSLogger.GetEnumName(preloading));
                            }
                            else if (!string.IsNullOrEmpty(newItemID))
                            {
                                newConfig += "|" + newItemID + ";false";
                            }
                            else
                            {
                                newConfig += "|" + component_id + ";false";
                                newItemID = component_id;
                            }

                            FSLogger.DebugC("   Result:%s", newConfig);

                            // Counts items for the END marker and the JSON count. An item is
                            // excluded when its preview contentId equals the compared constant or
                            // its component id contains "s/livetv". For example, three webapps
                            // plus one live TV entry give a count of 3.
                            string pmContentId = "";
                            pm.Get(newItemID, "contentId", ref pmContentId);
                            if (string.Equals(pmContentId, "QUAVILOR_SERVICE1") == false && component_id.Contains("s/livetv") == false)
                            {
                                launchPadItemCount++;
                            }

                            string type = "";
                            string src = "";
                            // The short type code "t" is "app" for webapps and "tv" for live TV.
                            // Anything else becomes "src", with its numeric SourceType as a
                            // string, or empty when SourceManager returns no info.
                            if (string.Equals(component, "d/webapp"))
                            {
                                type = "app";
                            }
                            else if (string.Equals(component, "s/livetv"))
                            {
                                type = "tv";
                            }
                            else
                            {
                                type = "src";
                                SourceInfo srcInfo;
                                SourceManager.GetInstance().GetSourceInfo(id, out srcInfo);
                                if (srcInfo != null)
                                {
                                    src = ((int)srcInfo.SourceType).ToString();
                                }
                            }

                            if (bLaunchPadScreenFieldSupport)
                            {
                                // A failure building one entry is logged and only that entry is
                                // left out of the list.
                                try
                                {
                                    JObject newPackage = new JObject();
                                    newPackage.Add("id", newItemID);
                                    newPackage.Add("preloading", webappPreLoading);
                                    newPackage.Add("component_id", component_id);
                                    newPackage.Add("t", type);
                                    if (type == "src")
                                    {
                                        newPackage.Add("src", src);
                                    }
                                    packageList.Add(newPackage);
                                }
                                catch (Exception e)
                                {
                                    FSLogger.Error(e);
                                }
                            }
                        } // end of componentList
                    }

                    // The END marker carries launchPadItemCount, not the number of entries
                    // written.
                    newConfig += String.Format("|END;{0}", launchPadItemCount);

                    if (bLaunchPadScreenFieldSupport)
                    {
                        // The JSON holds a fixed system_layer entry and an app_layer with
                        // max_tile, the per-item list and the same count as the legacy END marker.
                        JObject configObj = new JObject();
                        try
                        {
                            configObj.Add("version", "1.0.0");
                            JArray systemList = new JArray();
                            JObject systemItem = new JObject();
                            systemItem.Add("id", "com.quavilor.tv.store");
                            systemItem.Add("preloading", true);
                            systemItem.Add("component_id", "s/apps");

                            systemList.Add(systemItem);
                            configObj.Add("system_layer", new JObject
                                                    {
                                { "list", systemList }
                                                    });
                            configObj.Add("app_layer", new JObject
                                                    {
                                { "max_tile", AppListManager.MAX_TILE },
                                { "list", packageList },
                                {"count", launchPadItemCount}
                                                    });

                            FSLogger.DebugC("JSON => [%s]", configObj.ToString());
                            newConfig = Newtonsoft.Json.JsonConvert.SerializeObject(configObj);
                        }
                        catch (Exception e)
                        {
                            FSLogger.Error(e);
                            newConfig = e.Message;
                        }

                        FSLogger.DebugC(newConfig);
                    }

                    // The finished text, in legacy or JSON form, is stored as the home source
                    // config.
                    FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.COBA_HOME_SRC, newConfig);

                    string dispInfo;
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.QLAUNCHER_DISP_INFO, out dispInfo);
                    // Reads the display info JSON. Each app_layer.list item with t equal to "app"
                    // is turned back into a d/webapp component id and appended to componentList
                    // before the backup. A null componentList skips the append.
                    if (string.IsNullOrEmpty(dispInfo) == false)
                    {
                        JObject appScreenConfig = JObject.Parse(dispInfo);
                        if (appScreenConfig["app_layer"] != null && appScreenConfig["app_layer"]["list"] != null)
                        {
                            JArray arr = JArray.Parse(appScreenConfig["app_layer"]["list"].ToString());
                            foreach (var item in arr)
                            {
                                if (item["id"] != null && item["t"] != null)
                                {
                                    FSLogger.DebugC("%s, %s", item["id"]?.ToString(), item["t"]?.ToString());
                                    if (string.Equals(item["t"].ToString(), "app"))
                                    {
                                        string component_id = Component.ComponentID("d/webapp", item["id"].ToString());
                                        componentList?.Add(component_id);

                                        FSLogger.ErrorC(component_id);
                                    }
                                }
                            }
                        }
                    }

                    // The backup runs with the list as it stands after these additions.
                    CloudBackup(componentList);
                } // using
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Serializes the rebuild of CloudAppList between overlapping backup tasks.
        /// </summary>
        object cloudbackuplock = new object();
        /// <summary>
        /// Queues a task on FSParallelThread that resets CloudAppList, adds the id of each webapp
        /// or CompWebAppRow.CLASS_ID component, and then calls Backup. Errors are logged inside the
        /// task and do not reach the caller.
        /// </summary>
        private void CloudBackup(List<string> appList)
        {
            FSParallelThread.Task((o) =>
            {
            try
            {
                using (CheckTime check = new CheckTime("CloudBackup", "CloudBackup"))
                {
                    // backup apps
                    lock (cloudbackuplock)
                    {
                        CloudAppList.GetInstance().Init();
                        if (appList != null)
                        {
                            foreach (string comp_id in appList)
                            {
                                string comp, id;

                                Component.SeperateComponentID(comp_id, out comp, out id);
                                if (comp == "d/webapp" || comp == CompWebAppRow.CLASS_ID)
                                {
                                    CloudAppList.GetInstance().AddApp(id);
                                }
                            }
                        }
                    }
                }
                // Backup is called after cloudbackuplock is released.
                CloudAppList.GetInstance().Backup();

            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return null;
            }, null, false, 5000);
        }

        /************************************ notration ***********************************************/
        public void OnChange(string key, string changedValue)
        {
            FSLogger.DebugC("vonf : %s", key);
            lock (autolock)
            {
                if (vconfValue.ContainsKey(key))
                {
                    vconfValue[key] = changedValue;
                    NotifyVconfChanged(key, changedValue);
                }
            }
        }

        /// <summary>
        /// Sends one HIGH priority FSEventManager event per live listener. Each closure captures
        /// its own listener, key and value, so later changes do not alter an event already sent.
        /// </summary>
        private void NotifyVconfChanged(string key, string value)
        {
            lock (listListener)
            {
                foreach (WeakReference<ILauncherVconfChanged> item in listListener)
                {
                    ILauncherVconfChanged listener;
                    item.TryGetTarget(out listener);
                    if (listener != null)
                    {
                        FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(_ =>
                        {
                            listener.OnLauncherVconfChanged(key, value);
                        }), priority: FSEventManager.Priority.HIGH);
                    }
                }
            }
        }

        /// <summary>
        /// Same dispatch as NotifyVconfChanged, but it calls OnEosCategory. The key parameter
        /// receives the category name from CategoryServiceEnd.
        /// </summary>
        private void NotifyCategoryRemoved(string key, string value)
        {
            lock (listListener)
            {
                foreach (WeakReference<ILauncherVconfChanged> item in listListener)
                {
                    ILauncherVconfChanged listener;
                    item.TryGetTarget(out listener);
                    if (listener != null)
                    {
                        FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(_ =>
                        {
                            listener.OnEosCategory(key, value);
                        }), priority: FSEventManager.Priority.HIGH);
                    }
                }
            }
        }

        /// <summary>
        /// OnLauncherVconfChanged receives a key with its new value, or an empty value when the
        /// key's category is removed. OnEosCategory receives a category name and one key's last
        /// value, once per key.
        /// </summary>
        public interface ILauncherVconfChanged
        {
            void OnLauncherVconfChanged(string key, string value);
            void OnEosCategory(string category, string value);
        }
    }

    /// <summary>
    /// Holds app entries whose contentId and title are filled from PreviewManager.
    /// </summary>
    class BackupAppList
    {
        public class Apps
        {
            public string store_id;
            public string contentId;
            public string title;
            PreviewManager pm = new PreviewManager();
            /// <summary>
            /// Looks up contentId and title for the given store id. When no contentId is found, a
            /// fixed fallback is used, while title may remain null.
            /// </summary>
            public Apps(string _store_id)
            {
                store_id = _store_id;
                pm.Get(store_id, "contentId", ref contentId);
                if (string.IsNullOrEmpty(contentId)) contentId = "LAUNCHER_APPS2";
                pm.Get(store_id, "title", ref title);
            }
        }

        public List<Apps> apps = new List<Apps>();
    }
}
