/*
 * Keeps the ordered list of app component IDs for the app layer (applist, inherited from
 * LayerCache) and changes it as the device starts up, imports apps, restores after an OS upgrade
 * and is edited. The constructor seeds the list file if it is missing and, outside an OS upgrade,
 * rebuilds the list from a JSON SmartHub export once the config indicator and AGREE_DANTE allow
 * it. On a first trigger reset it strips web-app, browser and TVPLUS entries, and it then fills
 * missing preview data on a worker thread. After an OS upgrade it waits for AGREE_DANTE and
 * LIVETV_READY changes instead. An agreement then maps old IDs to store IDs through native
 * callbacks, counted by numOfCall, and downloads icons once the last lookup returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// OnComplete answers MakeYourSmartHub requests and OnChange answers the config keys registered
    /// in the constructor; applist, filename, Load, LoadApps, Save and SetAppList come from
    /// LayerCache.
    /// </summary>
    internal class AppLayerCache : LayerCache, MakeYourSmarthub.ISmartHubListener , IConfigIntListener
    {
        /// <summary>
        /// The primary JSON export read by LoadSmartHub. FN_SMARTHUB2 is tried only when this load
        /// returns an empty string, so a null result does not fall through to it.
        /// </summary>
        static readonly string FN_SMARTHUB = "/home/owner/share/voltapps/firstscreen_data/FromSmarthubToFS.txt";
        static readonly string FN_SMARTHUB2 = "/home/owner/share/voltapps/firstscreen_data/makeYourSmartDataAssist.txt";

        /// <summary>
        /// Base name of the list file under DB.PATH_DATA; the ".1" and ".2" variants go to the
        /// no_delete_on_smarthub_reset service and are deleted in OnChange.
        /// </summary>
        static readonly string FILENAME = ".appLayerCache";

        /// <summary>
        /// RequestStoreIdNotify reissues the lookup for the same old ID on this status and does not
        /// count it down.
        /// </summary>
        private const AppManager.AppStatus APP_STATUS_RETRY = (AppManager.AppStatus)2;

        /// <summary>
        /// Shape of each element of the JSON array; Newtonsoft fills fields whose names match the
        /// JSON keys and leaves the rest null.
        /// </summary>
        protected class SmartHub
        {
            public string appId;
            public string appType;
            public string focusedIcon;
            public string icon;
            public string icon_r;
            public string launcherApp;
            public string contentId;
            public string normalIcon;
            public string order;
            public string title;
            public string titleLang;
            public string url;
        }

        /// <summary>
        /// Shared preview store that LoadSmartHub and RestoreWebAppData write into;
        /// RestorePreviewDB reads through its own instance on the worker thread.
        /// </summary>
        PreviewManager pm = new PreviewManager();
        /// <summary>
        /// Requests go out with this object as listener, so their results come back through
        /// OnComplete.
        /// </summary>
        private MakeYourSmarthub syncMYSH = new MakeYourSmarthub();
        private ComponentAppLayer parent = null;
        /// <summary>
        /// Number of store-ID lookups still pending during the OS-upgrade restore.
        /// RestoreWebAppforOSU raises it before each lookup, and CountDownStoreIdLookups lowers it;
        /// the icon download starts when it reaches zero.
        /// </summary>
        private int numOfCall = 0;
        /// <summary>
        /// Snapshot taken from RunTitleCache in RestoreWebAppforOSU, keyed by the component IDs
        /// found in applist.
        /// </summary>
        private Dictionary<string, string> runTitles = null;

        private void CheckMakeYourSmartHub(FSEventManager.Object obj)
        {
            syncMYSH.RequestMakeYourSmartHub(this);
        }

        /// <summary>
        /// Success sets the indicator to "done", which lets a later LoadSmartHub import the export.
        /// Failure posts a retry only while Vdb ChangeAppLayer is 0, so failed requests keep
        /// repeating about once a second until that value changes.
        /// </summary>
        public void OnComplete(bool success)
        {
            FSLogger.Error("OnComplete:%s1", success ? "T" : "F");
            if (success)
            {
                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.ENABLE_SUPPORT_APP_ADAPTATION_INDICATOR, "done");
            }
            else
            {
                FSLogger.Error("ChangeAppLayer:%d1", Singleton<Vdb>.GetInstance().Data(Vdb.IntegerKey.ChangeAppLayer));

                if (Singleton<Vdb>.GetInstance().Data(Vdb.IntegerKey.ChangeAppLayer) == 0)
                {
                    FSEventManager.Send(CbRetryMakeYourSmartHub, new FSEventManager.Object(this));
                }
            }
        }

        public void CbRetryMakeYourSmartHub(FSEventManager.Object obj)
        {
            RetryMakeYourSmartHub();
        }

        /// <summary>
        /// Returns to the event handler at the first await, so the handler does not block, and the
        /// request is sent about one second later.
        /// </summary>
        public async void RetryMakeYourSmartHub()
        {
            await Task.Delay(1000);
            syncMYSH.RequestMakeYourSmartHub(this);
        }

        /// <summary>
        /// CheckFile runs first so that a list exists before LoadSmartHub and LoadApps use it.
        /// During an OS upgrade the SmartHub import is skipped and the two config listeners are
        /// registered instead.
        /// </summary>
        public AppLayerCache(ComponentAppLayer parent)
        {
            this.parent = parent;
            filename = FILENAME;

            CheckFile();

            bool isOSU = Singleton<OSUpgradeUtil>.GetInstance().IsOSUpgrade();

            if (!isOSU)
            {
                LoadSmartHub();
            }

            LoadApps();

            if (isOSU)
            {
                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.AGREE_DANTE, this);
                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.LIVETV_READY, this);
            }

            // Run titles are refreshed from the list as it stands after loading, before any reset
            // pruning below.
            Singleton<RunTitleCache>.GetInstance().UpdateRuntitle(applist);

            // TRIGGER_SMARTHUB_RESET works as a one-shot flag. When it reads 0 outside an OS
            // upgrade, it is set to 1, so the pruning below runs once; the Vdb value is raised
            // around the config write and then lowered again.
            int triggerSmartHubReset = 0;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.TRIGGER_SMARTHUB_RESET, out triggerSmartHubReset);
            if (triggerSmartHubReset == 0 && !isOSU)
            {
                Singleton<Vdb>.GetInstance().Set(Vdb.IntegerKey.TriggerSmartHubReset, 1);
                FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.TRIGGER_SMARTHUB_RESET, 1);
                Singleton<Vdb>.GetInstance().Set(Vdb.IntegerKey.TriggerSmartHubReset, 0);

                FSLogger.Debug("Delete all webapps.");
                // IDs are collected first and removed afterwards, because removing from applist
                // while enumerating it would throw InvalidOperationException.
                List<string> remove = new List<string>();
                foreach (string cid in applist)
                {
                    Component.SeperateComponentID(cid, out string comp, out _);
                    // Web apps and the browser are matched by component part, while TVPLUS live TV
                    // is matched by the exact full ID.
                    if (comp == "d/webapp" || comp == "org.tizen.browser" || cid == "s/livetv@TVPLUS")
                    {
                        remove.Add(cid);
                    }
                }

                foreach (string str in remove)
                {
                    FSLogger.Debug("RemoveComponent [%s1]", str);
                    applist.Remove(str);
                    // The visual URL key is cleared only when the removed entry is exactly the
                    // bare browser ID.
                    if(str == "org.tizen.browser")
                    {
                        FSLogger.Debug("Change for empty value");
                        FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.URL_KEY_VISUAL_WEBAPP, "");
                    }
                }

                // If no live TV entry survives pruning, a device with a tuner gets the RF entry
                // back at the front. For example, ["s/livetv@TVPLUS", "y"] becomes ["y"] and then
                // ["s/livetv@RF", "y"], unless the user removed the RF entry.
                string api = applist.Find(x => x.StartsWith("s/livetv"));
                if (api == null && FSSystemProperty.NumberOfTuner != 0
                    && !Singleton<RemovedByUserCache>.GetInstance().CheckRemovedByUser("s/livetv@RF"))
                {
                    string id = "s/livetv@RF";
                    FSLogger.Debug("[No LiveTV Component] Add %s1 to show Setup TV.", id);
                    applist.Insert(0, id);
                }
            }

            // call Service OSU
            if (Singleton<ServiceManager>.GetInstance().IsServiceReady("no_delete_on_smarthub_reset"))
            {
                // Both backup file names are passed under the keys "0" and "1"; nothing is invoked
                // when the service is not ready.
                Dictionary<string, string> param = new Dictionary<string, string>
                {
                    {"0", FILENAME + ".1" },
                    {"1", FILENAME + ".2" }
                };
                Singleton<ServiceManager>.GetInstance().InvokeService("no_delete_on_smarthub_reset", param, null);
            }
            // Runs last, so the worker snapshot sees the list after import and pruning.
            RestorePreviewDB();
        }

        /// <summary>
        /// Runs on the worker thread. Each store ID that AddToHome accepts gets four preview fields
        /// written without saving, and a Notify is posted to the event thread. IDs that AddToHome
        /// rejects are skipped, one pm.Save covers the whole batch, and the result is true in every
        /// case.
        /// </summary>
        private bool RestoreWebAppData(List<string> lists)
        {
            using (new CheckTime($"RestoreWebAppData:count:{lists.Count}"))
            {
                foreach (var storeId in lists)
                {
                    if (FSWebApp.AddToHome(storeId, out string title, out string focused, out string unfocused, out _))
                    {
                        FSLogger.Debug("id:%s1 title:%s2, focus:%s3, unfocus:%s4", storeId, title, focused, unfocused);
                        pm.Set(storeId, "focused_icon", focused, false);
                        pm.Set(storeId, "unfocused_icon", unfocused, false);
                        pm.Set(storeId, "title", title, false);
                        pm.Set(storeId, "stored_id", storeId, false);

                        FSEventManager.Send((FSEventManager.Object o) =>
                        {
                            pm.Notify(storeId);
                        });
                    }
                }

                pm.Save();
                return true;
            }
        }

        /// <summary>
        /// Copies applist before going to the worker thread, so later list edits on the event side
        /// do not disturb the loop.
        /// </summary>
        private void RestorePreviewDB()
        {
            List<string> copy = new List<string>(applist);
            FSParallelThread.Task(o => {
                try
                {
                    using (new CheckTime("RestorePreviewDB"))
                    {
                        List<string> ids = new List<string>();
                        PreviewManager spm = new PreviewManager();
                        foreach (string key in copy)
                        {
                            FSLogger.Debug("APPKEY:%s1", key);
                            string comp, api;
                            Component.SeperateComponentID(key, out comp, out api);
                            // The browser entry is not split into component and API parts, so its
                            // whole ID serves as the preview key.
                            if (key == "org.tizen.browser")
                            {
                                api = key;
                            }
                            else
                            {
                                // Entries with no API part are skipped, and so is live TV, because
                                // neither gets web-app preview data.
                                if (string.IsNullOrEmpty(api))
                                {
                                    continue;
                                }
                                if (comp == "s/livetv")
                                {
                                    continue;
                                }
                            }

                            string str = "";
                            // Entries that already have a focused icon are left alone; only those
                            // missing one are collected for restoring.
                            if (spm.Get(api, "focused_icon", ref str))
                            {
                            }
                            else
                            {
                                ids.Add(api);
                                FSLogger.Debug("Restored ID: <%s1>", api);
                            }
                        }
                        // The list is saved again only when at least one entry needed restoring.
                        if(ids.Count > 0)
                        {
                            RestoreWebAppData(ids);
                            Save();
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                return null;
            }, null, false, 5000);
        }

        /// <summary>
        /// Removes only the base list file, not the ".1" or ".2" variants; a failure is logged and
        /// not rethrown.
        /// </summary>
        public static void Clear()
        {
            try
            {
                FSFile.Remove(DB.PATH_DATA + FILENAME);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// force skips the indicator check only; the profile check and AGREE_DANTE == 1 still
        /// apply.
        /// </summary>
        public void ReloadSmartHub(bool force = false)
        {
            LoadSmartHub(force);
            LoadApps();
            Singleton<RunTitleCache>.GetInstance().UpdateRuntitle(applist);
        }

        /// <summary>
        /// Seeds a missing list file with the RF live TV entry on devices with a tuner, unless the
        /// user removed that entry; otherwise the file is seeded with an empty list.
        /// </summary>
        private void CheckFile()
        {
            if (!FSFile.Exists(DB.PATH_DATA + filename))
            {
                List<string> list = new List<string>();
                if (FSSystemProperty.NumberOfTuner != 0 && !Singleton<RemovedByUserCache>.GetInstance().CheckRemovedByUser("s/livetv@RF"))
                {
                    list.Add("s/livetv@RF");
                }
                SetAppList(list.ToArray());
            }
        }

        /// <summary>
        /// An import needs the Eden profile, an indicator of "reset" or "done" (or force) and
        /// AGREE_DANTE == 1. The indicator then becomes "finish", so a later call without force
        /// does nothing. For example, "done" with agreement 1 imports once, and the next reload
        /// sees "finish" and returns.
        /// </summary>
        protected void LoadSmartHub(bool force = false)
        {
            if (!FSSystemProperty.IsEdenProfile)
            {
                FSLogger.Debug("It is not Eden profile, ignore it");
                return;
            }
            using (new CheckTime("LoadSmartHub"))
            {
                string init;
                bool getConfigStr = FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ENABLE_SUPPORT_APP_ADAPTATION_INDICATOR, out init);
                FSLogger.Debug("RET: %s1 KEY_MAKE_YOUR_SMARTHUB:%d1->%s2.", init?.Length ?? 0, getConfigStr ? "T" : "F", init ?? "NULL");

                FileInfo file = new FileInfo(DB.PATH_DATA + filename);
                FSLogger.Debug("file Path: %s1%s2", DB.PATH_DATA, filename);
                FSLogger.Debug("file.Exists: %s1", file.Exists ? "T" : "F");
                FSLogger.Debug("force:  %s1", force ? "T" : "F");

                List<string> list = new List<string>();
                List<string> appUpdated = new List<string>();
                List<string> appAdded   = new List<string>();

                // list starts empty, so the import replaces the stored list instead of merging
                // into it.
                if (init == "reset" || init == "done" || force)
                {
                    int isOkay;
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.AGREE_DANTE, out isOkay);
                    FSLogger.Debug("isAgree:%d1", isOkay);
                    if (isOkay == 1)
                    {
                        FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.ENABLE_SUPPORT_APP_ADAPTATION_INDICATOR, "finish");

                        FSLogger.Debug("LoadSmartHub START");
                        string text = Load(FN_SMARTHUB);
                        if (text == "")
                        {
                            text = Load(FN_SMARTHUB2);
                        }
                        FSLogger.Debug("DEBUG");

                        // A missing or empty export asks for a new MakeYourSmartHub run, whose
                        // success sets "done" again. The list is still rebuilt below from whatever
                        // the reset listeners leave.
                        if (text != null && text != "")
                        {
                            FSLogger.Debug("DEBUG prev JsonConvert.DeserializeObject<List<SmartHub>>(text);");
                            try
                            {
                                FSLogger.Debug("TEXT:%s1", text);
                                List<SmartHub> shList = JsonConvert.DeserializeObject<List<SmartHub>>(text);
                                FSLogger.Debug("DEBUG next JsonConvert.DeserializeObject<List<SmartHub>>(text);");

                                int nSmartHubCount = 0;
                                if (shList != null)
                                {
                                    foreach (SmartHub item in shList)
                                    {
                                        nSmartHubCount++;
                                        FSLogger.Debug("----------------- %d1", nSmartHubCount);
                                        FSLogger.Debug("appId           : %s1", item.appId);
                                        FSLogger.Debug("appType         : %s1", item.appType);
                                        FSLogger.Debug("focusedIcon     : %s1", item.focusedIcon);
                                        FSLogger.Debug("icon_r          : %s1", item.icon_r);
                                        FSLogger.Debug("icon            : %s1", item.icon);
                                        FSLogger.Debug("launcherApp     : %s1", item.launcherApp);
                                        FSLogger.Debug("contentId       : %s1", item.contentId);
                                        FSLogger.Debug("normalIcon      : %s1", item.normalIcon);
                                        FSLogger.Debug("order           : %s1", item.order);
                                        FSLogger.Debug("title           : %s1", item.title);
                                        FSLogger.Debug("titleLang       : %s1", item.titleLang);
                                        FSLogger.Debug("url             : %s1", item.url);

                                        // Items whose launcherApp contains "false", or whose appId
                                        // contains "TV_PLUS", are left out of the list and the
                                        // preview store.
                                        if (item.launcherApp.Contains("false") || item.appId.Contains("TV_PLUS"))
                                        {
                                            continue;
                                        }

                                        // pid is the raw app ID used as the preview key, and cid
                                        // is the list entry. The browser keeps its bare ID, while
                                        // others are wrapped as web-app components.
                                        string pid = item.appId;
                                        string cid = pid;
                                        if (pid != "org.tizen.browser")
                                        {
                                            cid = Component.ComponentID(CompWebApp.CLASS_ID, pid);
                                        }

                                        // "SS1" is treated the same as "QUAVILOR_SERVICE1", so
                                        // both end up in appUpdated.
                                        if (item.contentId == "SS1")
                                        {
                                            item.contentId = "QUAVILOR_SERVICE1";
                                        }

                                        // Each ID is kept once, in order of first appearance.
                                        // QUAVILOR_SERVICE1 items go to appUpdated, which ends up
                                        // at the front, and all other items go to appAdded.
                                        if (item.contentId == "QUAVILOR_SERVICE1")
                                        {
                                            if (!appUpdated.Contains(cid))
                                            {
                                                appUpdated.Add(cid);
                                            }
                                        }
                                        else
                                        {
                                            if (!appAdded.Contains(cid))
                                            {
                                                appAdded.Add(cid);
                                            }
                                        }

                                        // When both given icons validate they are stored directly.
                                        // Otherwise a download is started, and the two Icon slots
                                        // sharing one IconResult report back so it can store the
                                        // icons later.
                                        if (ImageChecker.CheckImageValidation(item.focusedIcon) && ImageChecker.CheckImageValidation(item.normalIcon))
                                        {                                            
                                            pm.Set(pid, "focused_icon", item.focusedIcon, false);
                                            pm.Set(pid, "unfocused_icon", item.normalIcon, false);
                                        }
                                        else
                                        {
                                            IconResult ir = new IconResult(pid);
                                            FSWebApp.Icons icons = new FSWebApp.Icons(
                                                new FSWebApp.Icons.Icon(ir),
                                                new FSWebApp.Icons.Icon(ir),
                                                new FSWebApp.Icons.Icon(null));
                                            FSWebApp.RequestIcon(item.appId, item.icon, ref icons);
                                        }

                                        pm.Set(pid, "title", item.title, false);
                                        pm.Set(pid, "stored_id", item.appId, false);
                                        pm.Set(pid, "contentId", item.contentId, false);
                                        // Only the last preview write of each item passes true;
                                        // the earlier writes pass false.
                                        pm.Set(pid, "type", "WebAppLauncher", true);
                                    }
                                }

                                FSLogger.Debug("AppLayerCache STEP3");
                            }
                            catch (Exception e)
                            {
                                FSLogger.Exception(e);
                            }
                        }
                        else
                        {
                            FSEventManager.Send(CheckMakeYourSmartHub, new FSEventManager.Object(this));
                        }

                        // Final order: appUpdated, then appAdded as changed by the reset
                        // listeners. For example, appUpdated [A], appAdded [B, C] and no listener
                        // change give [A, B, C].
                        list = list.Concat(appAdded).ToList();
                        HandlerManager.GetInstance().InvokeResetListener(ref list);

                        list.InsertRange(0, appUpdated);

                        foreach (var item in list)
                        {
                            FSLogger.Debug("name:%s1", item);
                        }
                        SetAppList(list.ToArray());
                        pm.Save();
                    }
                    else
                    {
                        // In this branch appUpdated is always empty. The stored list is replaced
                        // only if the reset listeners changed the count of the empty list; for
                        // example, listeners adding two IDs take it from 0 to 2 and trigger the
                        // save.
                        FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.ENABLE_SUPPORT_APP_ADAPTATION_INDICATOR, "NotAgree");
                        int lastSize = list.Count();
                        HandlerManager.GetInstance().InvokeResetListener(ref list);

                        if (lastSize != list.Count())
                        {
                            list.InsertRange(0, appUpdated);
                            foreach (var item in list)
                            {
                                FSLogger.Debug("name:%s1", item);
                            }
                            SetAppList(list.ToArray());
                            pm.Save();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends at the end without checking for duplicates, then saves.
        /// </summary>
        public void AddComponent(string id)
        {
            FSLogger.Debug("AddComponent : %s1", id);
            applist.Add(id);
            Save();
        }

        /// <summary>
        /// When previous is absent, FindIndex returns -1, so the ID is inserted at index 0. For
        /// example, inserting "x" after a missing ID into [a, b] gives [x, a, b].
        /// </summary>
        public void InsertComponent(string previous, string id)
        {
            FSLogger.Debug("InsertComponent : %s1 / %s2", previous, id);
            int index = applist.FindIndex(p => p == previous);
            applist.Insert(index + 1, id);
            Save();
        }

        /// <summary>
        /// Removes only the first occurrence; an absent ID changes nothing, but the list is still
        /// saved.
        /// </summary>
        public void RemoveComponent(string id)
        {
            FSLogger.Debug("RemoveComponent %s1", id);
            applist.Remove(id);
            Save();
        }

        /// <summary>
        /// Renames only the first match; nothing is saved when the old name is missing.
        /// </summary>
        public void RenameComponent(string oldname, string newname)
        {
            int index = applist.FindIndex(n => n == oldname);
            if (index >= 0)
            {
                applist[index] = newname;
                Save();
            }
            else
            {
                FSLogger.Debug("Can't find %s1", oldname);
            }
        }

        /// <summary>
        /// to is an index into the list after the removal. For example, [a, b, c] moved from 0 to 2
        /// becomes [b, c] and then [b, c, a]. Indexes out of range throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void MoveComponent(int from, int to)
        {
            FSLogger.Debug("MoveComponent from:%d1, to:%d2", from, to);
            string path = applist[from];

            applist.RemoveAt(from);
            applist.Insert(to, path);

            Save();
        }

        public void Print()
        {
            foreach (string str in applist)
            {
                FSLogger.Debug("Print applist id:%s1", str);
            }
        }

        /// <summary>
        /// Gathers the two downloads started by LoadSmartHub for one store ID. A file whose name
        /// contains 104X104.png or 208X208.png is taken as unfocused, and any other file as
        /// focused.
        /// </summary>
        private class IconResult : FSFileDownloader.FSResult
        {
            int flag = 0;
            string storeId = "";
            string focused = "";
            string unfocused = "";

            public IconResult(string storeId)
            {
                this.storeId = storeId;
            }

            public override void OnFSResult(FSDLResult result, FSDownloadManager.FSUrl url)
            {
                flag++;
                FSLogger.Debug("OnFSResult %s1, %s2, %s3, %d1", url.srcUrl, url.fullfilename, FSLogger.GetEnumName(result), flag);
                if (url.fullfilename.Contains("104X104.png") || url.fullfilename.Contains("208X208.png"))
                {
                    unfocused = url.fullfilename;
                }
                else
                {
                    focused = url.fullfilename;
                }

                // Both callbacks count toward the two whatever their result code is; only then are
                // the icons written and the components refreshed.
                if (flag == 2)
                {
                    // Runs on the event thread. It writes the icons under the same key that
                    // LoadSmartHub used and marks each matching web-app component visible before
                    // updating it.
                    FSEventManager.Send((FSEventManager.Object obj) =>
                    {
                        AppListManager am = new AppListManager(null);
                        List<Component> list = new List<Component>();
                        string id = Component.ComponentID("d/webapp", storeId);
                        am.GetComponents(id, ref list);

                        FSLogger.Debug("Update %s1", id);
                        foreach(Component c in list)
                        {
                            FSLogger.Debug(c.ID);
                            PreviewManager pm = new PreviewManager();
                            pm.Set(storeId, "focused_icon", focused, false);
                            pm.Set(storeId, "unfocused_icon", unfocused, false);
                            c.Visible = true;
                            c.UpdateAll();
                        }
                    });
                }
                // The base handler runs after the local bookkeeping on every callback.
                base.OnFSResult(result, url);
            }
        }

        /// <summary>
        /// Agreement (AGREE_DANTE == 1) marks the indicator "finish" and starts the store-ID
        /// restore. LIVETV_READY == 0 stops listening to both keys, and if the disclaimer agreement
        /// is not the default it clears the backups, reseeds the list and reloads the parent. Any
        /// other key throws.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Error("key: %s1, changedValue : %d1" ,FSLogger.GetEnumName(key), changedValue);

            switch (key)
            {
                case FSConfigAdapter.IntKey.AGREE_DANTE:
                if (changedValue == 1)//1 == agree
                {
                    FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.ENABLE_SUPPORT_APP_ADAPTATION_INDICATOR, "finish");
                    RestoreWebAppforOSU();
                }
                break;
                case FSConfigAdapter.IntKey.LIVETV_READY:
                if (changedValue == 0)
                {
                    FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.AGREE_DANTE, this);
                    FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.LIVETV_READY, this);
                    if (!Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault())
                    {
                        FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.ENABLE_SUPPORT_APP_ADAPTATION_INDICATOR, "NotAgree");
                        // File.Delete does not throw when the file does not exist, so missing
                        // backups are fine.
                        File.Delete(DB.PATH_DATA + FILENAME + ".1");
                        File.Delete(DB.PATH_DATA + FILENAME + ".2");
                        // CheckFile writes a new list only if the base file is missing.
                        CheckFile();
                        parent.ReloadChild();
                    }
                }
                break;
                default:
                throw new Exception($"Unknown key:{key}");
            }
        }

        /// <summary>
        /// Calls StartRestore and then, if run titles exist, sends one lookup for each list entry
        /// that has a run title. Without run titles it goes straight to the icon download on the
        /// current list.
        /// </summary>
        private void RestoreWebAppforOSU()
        {
            FSLogger.Error("");
            Singleton<OSUpgradeUtil>.GetInstance().StartRestore();
            try
            {
                runTitles = Singleton<RunTitleCache>.GetInstance().GetRunTitles();
                List<string> copy = new List<string>(applist);
                if (runTitles != null && runTitles.Count != 0)
                {
                    foreach (string id in copy)
                    {
                        FSLogger.Error("ITEM %s1", id);
                        if (runTitles.ContainsKey(id))
                        {
                            // The counter is raised before each lookup, so a countdown that
                            // arrives early cannot reach zero while other lookups are still being
                            // sent.
                            numOfCall++;
                            FSLogger.Debug("numOfCall: %d1", numOfCall);
                            GetStoreIdByRunTitle(id);
                        }
                    }
                }
                else
                {
                    DownloadRestoredIcon download = new DownloadRestoredIcon();
                    download.RequestDownloadRestoredIcon(applist);
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception: %s1", e.Message);
            }
        }

        /// <summary>
        /// When online, the old ID travels to the native request as an unmanaged ANSI string in
        /// userData, and RequestStoreIdNotify reads it back. When offline, a countdown is posted
        /// and the old ID is left in place.
        /// </summary>
        private void GetStoreIdByRunTitle(string oldId)
        {
            FSLogger.Debug("Call API: %s1, %s2", oldId, runTitles[oldId]);
            if (FSNetworkUtil.FlagNetworkConnected())
            {
                AppManager appManager = new AppManager();
                AppManager.RequestStoreidHandler handler = new AppManager.RequestStoreidHandler(RequestStoreIdNotify);
                IntPtr userData = Marshal.StringToHGlobalAnsi(oldId);
                appManager.RequestStoreidByRuntitle(runTitles[oldId], "", handler, userData);
            }
            else
            {
                FSEventManager.Send((FSEventManager.Object obj) => CountDownStoreIdLookups());
            }
        }

        /// <summary>
        /// On the retry status the same old ID is looked up again and its counted slot is reused.
        /// Any other status posts RestoreComponent to the event thread.
        /// </summary>
        private void RequestStoreIdNotify(string storeId, AppManager.AppStatus appStatus, string eTag, IntPtr userData)
        {
            string oldId = Marshal.PtrToStringAnsi(userData);
            FSLogger.Error("oldId: %s1, newId: %s2, %s3", oldId, storeId, FSLogger.GetEnumName(appStatus));
            if (appStatus == APP_STATUS_RETRY)
            {
                GetStoreIdByRunTitle(oldId);
            }
            else
            {
                FSEventManager.Send((FSEventManager.Object obj) =>
                {
                    RestoreComponent(oldId, storeId);
                });
            }
        }

        /// <summary>
        /// With a store ID, the browser entry is replaced by a new web-app component inserted after
        /// the browser's predecessor, and other IDs are renamed only when the ID changes. Without a
        /// store ID the old entry is removed. Either way this completes one counted lookup.
        /// </summary>
        private void RestoreComponent(string oldId, string storeId)
        {
            AppListManager manager = new AppListManager(null);
            if (!string.IsNullOrEmpty(storeId))
            {
                string newId = Component.ComponentID("d/webapp", storeId);
                if (oldId.Equals("org.tizen.browser"))
                {
                    // When the browser is first (index 0) or missing (-1), previous stays "" for
                    // InsertComponent.
                    int index = applist.FindIndex(n => n == oldId);
                    string previous = "";
                    if (index > 0)
                    {
                        previous = applist[index - 1];
                    }
                    manager.InsertComponent(previous, newId, true, null);
                    manager.RemoveComponent(oldId);
                }
                else if (!newId.Equals(oldId))
                {
                    manager.RenameComponent(oldId, newId);
                }
            }
            else
            {
                manager.RemoveComponent(oldId);
            }

            CountDownStoreIdLookups();
        }

        /// <summary>
        /// At zero the restore is marked finished, and icons are requested for the list as it
        /// stands after all renames and removals.
        /// </summary>
        private void CountDownStoreIdLookups()
        {
            numOfCall--;
            if (numOfCall == 0)
            {
                Singleton<OSUpgradeUtil>.GetInstance().FinishRestore();
                DownloadRestoredIcon download = new DownloadRestoredIcon();
                download.RequestDownloadRestoredIcon(applist);
            }
        }
    }
}
