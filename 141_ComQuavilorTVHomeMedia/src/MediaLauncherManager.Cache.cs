/*
 * Rebuilds the launcher's app list from the smart-hub setup result and keeps that data current.
 * LoadSmartHub reads the result file, or the raw data file when the result is empty, and parses it
 * as a JSON array of SmartHub records. It fills per-app preview data and stores a list with one
 * content-ID group placed first. When no data is found, or on the first parse failure, a 1-second
 * timer polls for the account token and then starts a setup request through MYSHManager. A
 * successful request writes "done" to the status key, and OnChange turns that into a forced
 * reload. The fields retry, exception and timer are shared by LoadSmartHub, StartMYSHTimer and
 * OnTimer, and IconResult finishes icon downloads after the list is stored.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Tizen;
using Tizen.TV;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using static Tizen.TV.Service.CoBA.Core.LauncherVconfManager;
using Newtonsoft.Json;
using System.Linq;
using Tizen.TV.Service.CoBA.Core.Manager;

using System.Runtime.ExceptionServices;
using System.Threading;
using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;
using System.Threading.Tasks;

namespace Com.Quavilor.TV.Home.Media
{
    public partial class MediaLauncherManager : LauncherManagerBase, IConfigStrListener, IDisclaimerChangedListener, IServiceReady, ILauncherVconfChanged, ITimer
    {

        /// <summary>
        /// Listener for string config keys; Init registers it only for the setup status key. A
        /// change to "done" forces a reload, other values are ignored, and any other key throws.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.StrKey.KEY_MAKE_YOUR_SMARTHUB:
                    if (changedValue == "done") 
                    {
                        ReloadSmartHub(true);
                    }
                    return;
                default:
                    throw new Exception(string.Format("Unknown key:{0}", key));
            }
        }

        #region Public method

        /// <summary>
        /// Drops every web-app tile and the TVPLUS live-TV tile, and keeps all other tiles in their
        /// order. The reset flag is deleted first, then the list is stored and a LOADED change is
        /// sent. For example, [d/webapp@A, s/livetv@TVPLUS, s/livetv@X] becomes [s/livetv@X].
        /// </summary>
        public override void ClearLauncherList()
        {
            Singleton<ResetManager>.GetInstance().DeleteSHResetFlag();

            FSLogger.DebugC("Delete all webapps");

            // Walks a copy of the current list, while the kept IDs go into a separate list that
            // replaces it at the end.
            List<string> currentList = new List<string>(GetCurrentList());
            List<string> newList = new List<string>();

            foreach (string id in currentList)
            {
                string classID;
                string instanceID;
                Component.SeperateComponentID(id, out classID, out instanceID);

                if (classID == "d/webapp" || id == "s/livetv@TVPLUS")
                {
                    // Delete Web APP
                    if(id == "org.tizen.browser")
                    {
                        FSLogger.DebugC("Change for empty value");
                        FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.KEY_BROWSER_ON_HOME, "");
                    }
                }
                else
                {
                    newList.Add(id);
                }
            }

            SetAppList(newList.ToArray());
            Notify(ChangeType.CHANGETYPE_LOADED);            
        }

        /// <summary>
        /// Sets retry back to zero and (re)starts a 1000 ms timer whose handler is this object. The
        /// timer is created once and then reused, and Stop before Start restarts it cleanly when it
        /// is already running.
        /// </summary>
        private void StartMYSHTimer()
        {
            retry = 0;
            if (timer == null)
            {
                timer = BPIFactory.GetInstance().GetLibrary().GetTimer(1000);
                timer.SetHandler(this);
            }
            timer.Stop();
            timer.Start();
        }

        /// <summary>
        /// Tick handler for the timer. While the account token config is empty, it counts retries
        /// and returns true; once retry has passed 3 it returns false. Starting from 0, that gives
        /// four true ticks (retry 0 to 3), and the fifth empty tick logs an error and returns
        /// false. With a token present it starts the setup request at once and returns false.
        /// </summary>
        public bool OnTimer()
        {
            FSLogger.DebugC("%d", retry);

            string atoken;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.KEY_MY_INFO, out atoken);
            if (string.IsNullOrEmpty(atoken)) {
                if (retry > 3)
                {
                    FSLogger.ErrorC("atoken is null after retry done");
                    return false;
                }
                retry++;
                return true;
            }

            CheckMakeYourSmartHub();
            return false;
        }

        /// <summary>
        /// Each call builds a new MYSHManager and sends one request. What follows is driven only by
        /// that manager's OnComplete callback.
        /// </summary>
        private void CheckMakeYourSmartHub()
        {
            MYSHManager MYSHManager= new MYSHManager();
            MYSHManager.Start();
        }

        /// <summary>
        /// Rebuilds the list only when the status is "reset" or "done", or when force is set. If
        /// the agreement flag equals 1, the result data is loaded and the list is replaced.
        /// Otherwise the status becomes "NotAgree" and, unless a smart-hub reset is pending, the
        /// reset listeners alone build the list. Both paths end by reloading and sending SYNC.
        /// </summary>
        private void LoadSmartHub(bool force = false)
        {
            using (new CheckTime("LoadSmartHub"))
            {
                string status;
                bool ret = FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.KEY_MAKE_YOUR_SMARTHUB, out status);
                FSLogger.DebugC("RET: %s KEY_MAKE_YOUR_SMARTHUB:%d->%s", status == null?0:status.Length, ret ? "TRUE" : "FALSE", status == null ? "NULL" : status);
                FSLogger.DebugC("force: %s", force ? "TRUE" : "FALSE");

                PreviewManager preview = new PreviewManager();

                // For example, an unforced call after an earlier run finds "finish" and returns
                // here, so a finished load is not repeated at start-up.
                if (status != "reset" && status != "done" && !force)
                {
                    return;
                }

                List<string> sources = new List<string>();
                List<string> quavilorService1 = new List<string>();

                int isAgree;
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.KEY_IS_AGREE, out isAgree);
                FSLogger.DebugC("isAgree:%d", isAgree);
                if (isAgree == 1)
                {
                    List<string> layerCacheUpdatedList = new List<string>();
                    // The status is moved to "finish" before any file is read. A later unforced
                    // call therefore stops at the gate above, even if this load fails.
                    FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.KEY_MAKE_YOUR_SMARTHUB, "finish");

                    FSLogger.DebugC("LoadSmartHub START");

                    string text = "";
                    try
                    {
                        // Load turns a missing file or directory into "". Other IO errors get one
                        // retry after 50 ms, and a second failure propagates to the caller.
                        text = Load(MYSH_RESULT_FILE);
                    }
                    catch(IOException e)
                    {
                        FSLogger.DebugC("> %s", e.Message);
                        Thread.Sleep(50);
                        text = Load(MYSH_RESULT_FILE);
                    }

                    if (text == "")
                    {
                        // An empty result file falls back to the raw data file.
                        text = Load(MYSH_RAW_DATA_FILE);
                    }

                    FSLogger.DebugC("DEBUG");
                    if (text != null && text != "")
                    {
                        FSLogger.DebugC("DEBUG prev JsonConvert.DeserializeObject<List<SmartHub>>(text);");
                        try
                        {
                            FSLogger.DebugC("TEXT:%s", text);
                            // Each JSON object maps by field name onto a SmartHub record. Any
                            // exception from here to the end of the loop skips the remaining
                            // entries.
                            List<SmartHub> data = JsonConvert.DeserializeObject<List<SmartHub>>(text);
                            FSLogger.DebugC("DEBUG next JsonConvert.DeserializeObject<List<SmartHub>>(text);");
                            int count = 0;
                            if (data != null)
                            {
                                foreach (SmartHub node in data)
                                {
                                    count++;
                                    FSLogger.DebugC("----------------- %d", count);
                                    FSLogger.DebugC("appId           : %s", node.appId);
                                    FSLogger.DebugC("appType         : %s", node.appType);
                                    FSLogger.DebugC("focusedIcon     : %s", node.focusedIcon);
                                    FSLogger.DebugC("icon_r          : %s", node.icon_r);
                                    FSLogger.DebugC("icon            : %s", node.icon);
                                    FSLogger.DebugC("launcherApp     : %s", node.launcherApp);
                                    FSLogger.DebugC("contentId       : %s", node.contentId);
                                    FSLogger.DebugC("normalIcon      : %s", node.normalIcon);
                                    FSLogger.DebugC("order           : %s", node.order);
                                    FSLogger.DebugC("title           : %s", node.title);
                                    FSLogger.DebugC("titleLang       : %s", node.titleLang);
                                    FSLogger.DebugC("url             : %s", node.url);

                                    // Entries whose launcherApp text contains "false", whose appId
                                    // contains TV_PLUS, or whose app is revoked get no tile and no
                                    // preview data.
                                    if (node.launcherApp.Contains("false") || node.appId.Contains("TV_PLUS"))
                                    {
                                        continue;
                                    }

                                    if (Singleton<WebAppCommon>.GetInstance().IsRevoked(node.appId))
                                    {
                                        continue;
                                    }

                                    string id = node.appId;
                                    // The list holds the web-app component ID, while the preview
                                    // entries below are keyed by the bare appId.
                                    string instanceID = Component.ComponentID("d/webapp", id);
                                    // "SS1" is treated as the same content ID as
                                    // "QUAVILOR_SERVICE1", so both end up in the group that is
                                    // pinned to the front.
                                    if (node.contentId == "SS1")
                                    {
                                        node.contentId = "QUAVILOR_SERVICE1";
                                    }
                                    
                                    // Pinned entries and all other entries go into separate lists.
                                    // A repeated ID keeps only its first position in either list.
                                    if (node.contentId == "QUAVILOR_SERVICE1")
                                    {
                                        if (!quavilorService1.Contains(instanceID))
                                            quavilorService1.Add(instanceID);
                                    }
                                    else
                                    {
                                        if (!layerCacheUpdatedList.Contains(instanceID))
                                            layerCacheUpdatedList.Add(instanceID);
                                    }

                                    // When both icon URLs pass validation they are stored
                                    // directly. Otherwise a download is requested from node.icon,
                                    // and IconResult writes the icon paths once both files arrive.
                                    if (ImageChecker.CheckImageValidation(node.focusedIcon) && ImageChecker.CheckImageValidation(node.normalIcon))
                                    {
                                        preview.Set(id, "focused_icon", node.focusedIcon);
                                        preview.Set(id, "unfocused_icon", node.normalIcon);
                                    }
                                    else
                                    {
                                        IconResult iconResult = new IconResult(id);
                                        FSWebApp.Icons icons = new FSWebApp.Icons(new FSWebApp.Icons.Icon(iconResult), new FSWebApp.Icons.Icon(iconResult), new FSWebApp.Icons.Icon());
                                        FSWebApp.RequestIcon(node.appId, node.icon, ref icons);
                                    }

                                    preview.Set(id, "title", node.title);
                                    preview.Set(id, "stored_id", node.appId);
                                    preview.Set(id, "contentId", node.contentId);
                                    
                                    preview.Set(id, "type", "WebAppLauncher");
                                    preview.Set(id, "default_focus", "true", true);
                                }
                            }
                            FSLogger.DebugC("AppLayerCache STEP3");
                        }

                        catch (Exception e)
                        {
                            // Only the first failure logs the exception and starts the timer.
                            // After the flag is set, later failures in this object are silent.
                            if (!exception)
                            {
                                FSLogger.Exception(e);
                                StartMYSHTimer();
                                exception = true;
                            }
                        }
                    }
                    else
                    {
                        // With no data from either file, the code polls for the token and requests
                        // the setup again.
                        StartMYSHTimer();
                    }

                    // Order of the result: setup apps, then whatever the reset listeners add or
                    // change, then the QUAVILOR_SERVICE1 apps placed ahead of all of them. For
                    // example, setup [A, B] and pinned [P] with a listener adding X gives [P, A,
                    // B, X].
                    sources = sources.Concat(layerCacheUpdatedList).ToList();
                    // The listeners get the list by reference and may add, remove or reorder
                    // entries before the pinned group is put in front.
                    HandlerManager.GetInstance().InvokeResetListener(ref sources);
                    sources.InsertRange(0, quavilorService1);

                    foreach (var item in sources)
                    {
                        FSLogger.DebugC("name:%s", item);
                    }

                    SetAppList(sources.ToArray());
                    // The preview values set above are persisted in one save, after the list
                    // itself has been stored.
                    preview.Save();
                }
                else
                {
                    FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.KEY_MAKE_YOUR_SMARTHUB, "NotAgree");

                    // While a smart-hub reset is pending, the stored list is left unchanged.
                    if (!Singleton<ResetManager>.GetInstance().IsSmartHubReset())
                    {
                        HandlerManager.GetInstance().InvokeResetListener(ref sources);
                        foreach (var item in sources)
                        {
                            FSLogger.DebugC("name:%s", item);
                        }
                        SetAppList(sources.ToArray());
                    }
                }

                // Both the agreed and the not-agreed branch reach this reload and SYNC notify. So
                // does a pending reset that stored nothing.
                Load();
                Notify(ChangeType.CHANGETYPE_SYNC);
            }
        }

        /// <summary>
        /// For each ID, asks FSWebApp.AddToHome for the title and icon URLs and records them as
        /// web-app preview data. IDs it fails for get no entries. There is one save at the end, and
        /// the result is true whatever happened.
        /// </summary>
        private bool RestoreWebAppData(List<string> lists)
        {
            using (new CheckTime(string.Format("RestoreWebAppData:count:{0}", lists.Count)))
            {
                PreviewManager preview = new PreviewManager();
                foreach (string id in lists)
                {
                    string title;
                    string focusedUrl;
                    string normalUrl;
                    string contentId;
                    
                    if (FSWebApp.AddToHome(id, out title, out focusedUrl, out normalUrl, out contentId))
                    {
                        FSLogger.DebugC("id:%s, title:%s, focus:%s, unfocus:%s", id, title, focusedUrl, normalUrl);

                        preview.Set(id, "focused_icon", focusedUrl);
                        preview.Set(id, "unfocused_icon", normalUrl);

                        preview.Set(id, "title", title);
                        preview.Set(id, "stored_id", id);
                        preview.Set(id, "type", "WebAppLauncher");
                        preview.Set(id, "default_focus", "true", true);
                    }
                }

                preview.Save();

                return true;
            }
        }

        /// <summary>
        /// Snapshots the list on the calling thread, then on a parallel task collects tiles that
        /// have no focused_icon preview entry and restores them. The browser tile is looked up by
        /// its full ID. Tiles without an instance part and live-TV tiles are skipped. The list is
        /// saved only when something was restored.
        /// </summary>
        private void RestorePreviewDB()
        {
            List<string> list = new List<string>(GetCurrentList());

            FSParallelThread.Task(delegate (object o)
            {
                using (new CheckTime("RestorePreviewDB"))
                {
                    List<string> lists = new List<string>();

                    PreviewManager preview = new PreviewManager();

                    foreach (string item in list)
                    {
                        FSLogger.DebugC("APPKEY:%s", item);
                        string classID;
                        string instanceID;
                        Component.SeperateComponentID(item, out classID, out instanceID);

                        if (item != "org.tizen.browser")
                        {
                            if (string.IsNullOrEmpty(instanceID))
                            {
                                continue;
                            }

                            if (classID == "s/livetv") {
                                continue;
                            }
                        }
                        else
                        {
                            instanceID = item;
                        }

                        string previewItem = "";
                        // A focused_icon entry counts as restored data, so that tile needs no
                        // restore.
                        if (preview.Get(instanceID, "focused_icon", ref previewItem))
                        {
                            continue;
                        }
                        else
                        {
                            lists.Add(instanceID);
                            FSLogger.DebugC("Restored ID: <%s>", instanceID);
                        }
                    }

                    if (lists.Count > 0)
                    {
                        RestoreWebAppData(lists);
                        // Restoring preview data leaves the list itself unchanged, and this save
                        // follows the preview save in RestoreWebAppData.
                        Save();
                    }
                }
                return null;
            }, null, false, 5000);
        }
        #endregion //Public method

        #region Private method

        /// <summary>
        /// Returns the whole file as text, or "" when the file or its directory is missing, which
        /// callers treat as no data. Any other exception is logged and thrown again to the caller.
        /// </summary>
        private string Load(string filename)
        {
            FSLogger.DebugC("Load:%s", filename);
            string ret = null;
            try
            {

                FileInfo fi = new FileInfo(filename);

                using (FileStream fs = fi.Open(FileMode.Open))
                {
                    using (StreamReader reader = new StreamReader(fs))
                    {
                        ret = reader.ReadToEnd();
                    }
                }
            }
            catch(DirectoryNotFoundException e)
            {
                FSLogger.DebugC("> %s", e.Message);
                return "";
            }
            catch (FileNotFoundException e)
            {
                FSLogger.DebugC("> %s", e.Message);
                return "";
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                throw e;
            }
            return ret;
        }
        #endregion

        private static readonly string MYSH_RESULT_FILE = "/home/owner/share/voltapps/firstscreen_data/FromSmarthubToFS.txt";
        private static readonly string MYSH_RAW_DATA_FILE = "/home/owner/share/voltapps/firstscreen_data/makeYourSmartDataAssist.txt";
        public static readonly string MEDIA_CACHE = ".appLayerCache";

        private CSTimer timer = null;

        /// <summary>
        /// One record of the setup JSON. All fields, order included, are strings taken as they
        /// appear in the file.
        /// </summary>
        class SmartHub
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
        /// Counted by OnTimer and reset to zero by StartMYSHTimer.
        /// </summary>
        int retry = 0;
        /// <summary>
        /// Set on the first parse failure so that later failures do not restart the timer.
        /// </summary>
        bool exception = false;

        /// <summary>
        /// Gathers two successful downloads for one store ID. A file name containing 104X104.png or
        /// 208X208.png becomes the unfocused icon, and any other becomes the focused icon. Failed
        /// results are not counted, so if one download fails the update never runs. For example, a
        /// successful 208X208 file followed by the focused file brings flag to 2 and sends the
        /// update.
        /// </summary>
        class IconResult : FSFileDownloader.FSResult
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
                FSLogger.ErrorC("OnFSResult %s, %s, %s, %d", flag, url.srcUrl, url.fullfilename, FSLogger.GetEnumName(result));
                if (result != FSDLResult.FSDL_SUCCESS && result != FSDLResult.FSDL_CACHED)
                {
                    return;
                }

                flag++;
                if (url.fullfilename.Contains("104X104.png") || url.fullfilename.Contains("208X208.png"))
                {
                    unfocused = url.fullfilename;
                }
                else
                {
                    focused = url.fullfilename;
                }

                if (flag == 2)
                {
                    // The update runs as a middle-priority event rather than in this callback. It
                    // finds the components for the web-app ID, stores both icon paths under the
                    // bare store ID, makes each component visible and redraws it.
                    FSEventManager.Send(delegate (FSEventManager.Object obj)
                    {
                        var appListMgr = new AppListManager(null);
                        List<Component> components = new List<Component>();
                        var storeID = Component.ComponentID("d/webapp", storeId);

                        appListMgr.GetComponents(storeID, ref components);
                        FSLogger.DebugC("Update %s", storeID);
                        foreach (var component in components)
                        {
                            FSLogger.DebugC("%s", component.ID);
                            PreviewManager preview = new PreviewManager();
                            preview.Set(storeId, "focused_icon", focused);
                            preview.Set(storeId, "unfocused_icon", unfocused, true);

                            component.Visible = true;
                            component.UpdateAll();
                        }
                    }, null, FSEventManager.Priority.MIDDLE);
                }

                base.OnFSResult(result, url);
            }
        }

        /// <summary>
        /// Sends the setup request and handles its result. Success writes "done" to the status key,
        /// which OnChange turns into a forced reload. On failure, a retry is queued only while the
        /// CHANGEAPPLIST value is 0. Failed retries queue another with no count limit.
        /// </summary>
        private class MYSHManager : MakeYourSmarthub.ISmartHubListener
        {
            private MakeNextHome syncMYSH = new MakeNextHome();

            public void Start() {
                syncMYSH.RequestMakeYourSmartHub(this);
            }

            public void OnComplete(bool success)
            {
                FSLogger.ErrorC("OnComplete:%s", success?"TRUE":"FALSE");
                if (success)
                {
                    FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.KEY_MAKE_YOUR_SMARTHUB, "done");
                }
                else
                {
                    FSLogger.ErrorC("ChangeAppLayer:%d", Singleton<Vdb>.GetInstance().Data(Vdb.IntegerKey.CHANGEAPPLIST));

                    if (Singleton<Vdb>.GetInstance().Data(Vdb.IntegerKey.CHANGEAPPLIST) == 0)
                    {
                        FSEventManager.Send(CbRetryMakeYourSmartHub, new FSEventManager.Object(this), FSEventManager.Priority.MIDDLE);
                    }
                }
            }

            public void CbRetryMakeYourSmartHub(FSEventManager.Object obj)
            {
                RetryMakeYourSmartHub();
            }

            /// <summary>
            /// Waits one second without blocking the event handler, then sends the same request
            /// with this object as the listener again.
            /// </summary>
            public async void RetryMakeYourSmartHub()
            {
                await Task.Delay(1000);
                syncMYSH.RequestMakeYourSmartHub(this);
            }
        }
    }
}
