/*
 * Main part of the media launcher manager: construction, start-up, the insert rule that protects
 * the pinned tile group, and reactions to outside events. Initialize runs Init on a parallel task.
 * Init registers for vconf changes, loads setup data and clears the list on reset (both skipped on
 * an OS upgrade), passes two cache names to a reset-exempt service now or when it becomes ready,
 * and restores preview data. It then registers for config, disclaimer and source-list events.
 * Source-list events replace tiles whose source moved and drop tiles whose source is gone, and the
 * finalizer undoes the service and source registrations.
 */
using System;
using Tizen;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.DownloadableApplications;

using System.Linq;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Core.Util;
using static Tizen.TV.Service.CoBA.Core.LauncherVconfManager;
using Tizen.TV.Service.CoBA.Core.Manager;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.Home.Media
{
    public partial class MediaLauncherManager : LauncherManagerBase,
        IServiceReady, ILauncherVconfChanged, IDisclaimerChangedListener
    {
        /// <summary>
        /// Non-null only when Init had to wait for the service. The finalizer uses it to
        /// unregister.
        /// </summary>
        private object registerServiceReady = null;
        private SourceManager.SourceListChangedEvent delegateSourceListChangedEvent = null;

        public MediaLauncherManager(string launcherLayerID, string categoryID, string cachePath = null) :
            base(launcherLayerID, categoryID, cachePath)
        {
        }

        /// <summary>
        /// Undoes the service-ready and source-list registrations when the object is collected.
        /// </summary>
        ~MediaLauncherManager()
        {
            if (registerServiceReady != null)
            {
                Singleton<ServiceManager>.GetInstance().UnregisterServiceReady("no_delete_on_smarthub_reset", registerServiceReady);
            }

            SourceManager.GetInstance().UnregisterEventHandler(delegateSourceListChangedEvent);
            delegateSourceListChangedEvent = null;
        }

        /// <summary>
        /// Init runs before the vconf update on the same task, so this object is already registered
        /// as a vconf listener when the update happens.
        /// </summary>
        public override void Initialize()
        {
            FSParallelThread.Task(delegate (object o)
            {
                Init();
                Singleton<LauncherVconfManager>.GetInstance().UpdateLauncherVconf();
                return null;
            }, null, false, 5000);

        }

        private void Init()
        {
            Singleton<LauncherVconfManager>.GetInstance().RegisterListener(this);

            // An OS upgrade skips both the setup-data load and the reset clear below.
            bool os_upgrade = Singleton<OSUpgradeUtil>.GetInstance().IsOSUpgrade();

            // Call new makeyoursmarthub data callback when os_upgrade is false
            if (!os_upgrade)
            {
                // Unforced call, so it has an effect only when the status is "reset" or "done".
                LoadSmartHub();
            }

            // Same reset check as in LoadSmartHub's not-agreed branch, run after the load on this
            // path.
            if (Singleton<ResetManager>.GetInstance().IsSmartHubReset() && !os_upgrade)
            {
                ClearLauncherList();
            }

            if (Singleton<ServiceManager>.GetInstance().IsServiceReady("no_delete_on_smarthub_reset"))
            {
                // Passes the two numbered cache names, keyed "0" and "1". OnServiceReady sends the
                // same arguments when the service becomes ready later.
                Dictionary<string, string> args = new Dictionary<string, string>();
                args.Add("0", MEDIA_CACHE + ".1");
                args.Add("1", MEDIA_CACHE + ".2");
                Singleton<ServiceManager>.GetInstance().InvokeService("no_delete_on_smarthub_reset", args, null);
            }
            else
            {
                registerServiceReady = Singleton<ServiceManager>.GetInstance().RegisterServiceReady("no_delete_on_smarthub_reset", this);
            }

            // Restore preview db
            RestorePreviewDB();

            // Listeners are registered only after the initial load, clear and restore have run or
            // been queued.
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.KEY_MAKE_YOUR_SMARTHUB, this);
            Singleton<Disclaimer>.GetInstance().RegisterEventHandler(this);

            // Register SourceListChanged
            delegateSourceListChangedEvent = new SourceManager.SourceListChangedEvent(OnSourceListChangedEvent);
            SourceManager.GetInstance().RegisterEventHandler(delegateSourceListChangedEvent, false);
        }

        /// <summary>
        /// Inserts after the previous tile, or at the front when previous is empty, but never
        /// inside the leading run of QUAVILOR_SERVICE1 tiles. For example, with two pinned tiles at
        /// 0 and 1 and no previous tile, the index becomes 2. Duplicate IDs and unknown previous
        /// tiles throw. A CheckMax hit drops the insert without notice.
        /// </summary>
        public override void Insert(string previous, string id)
        {
            if (LauncherCommon.CheckMax(id))
            {
                return;
            }
            FSLogger.DebugC("InsertComponent : %s / %s", previous, id);
            List<string> lists = GetCurrentList();

            if (lists.Contains(id))
            {
                throw new Exception("ID(" + id + ") is already existed in AppList");
            }

            // Make default previous index
            int previousIndex = 0;
            if (!string.IsNullOrEmpty(previous))
            {
                previousIndex = base.GetCurrentList().FindIndex(p => p == previous);
                if (previousIndex == -1)
                {
                    throw new Exception("previousIndex should not -1");
                }
                previousIndex++;
            }

            // Counts the pinned tiles at the start of the list and stops at the first tile outside
            // the group. The content ID comes from preview data and, if empty there, from the
            // downloadable app info. An app with neither ends the count.
            int lastQuavilorService1Index = 0;
            PreviewManager preview = new PreviewManager();
            foreach (string currentID in lists)
            {
                string contentId = "";
                string classID;
                string instanceID;
                Component.SeperateComponentID(currentID, out classID, out instanceID);
                preview.Get(instanceID, "contentId", ref contentId);
                FSLogger.DebugC("ID:%s / instanceID:%s / contentId:%s", currentID, instanceID, contentId);

                if (string.IsNullOrEmpty(contentId))
                {
                    DownloadableApp app = FSWebApp.GetAppInfoByStoreIdOrAppId(instanceID);
                    if (app != null)
                    {
                        contentId = app.ContentID;
                    }
                    else
                    {
                        FSLogger.ErrorC("downloadableApp info is null. %s", instanceID);
                    }
                }

                if (contentId == "QUAVILOR_SERVICE1")
                {
                    lastQuavilorService1Index++;
                }
                else
                {
                    break;
                }
            }

            FSLogger.DebugC("previousIndex:%d, lastQuavilorService1Index:%d", previousIndex, lastQuavilorService1Index);

            // For example, with three pinned tiles and previous at index 4, previousIndex is 5 and
            // is kept as it is.
            if (lastQuavilorService1Index > previousIndex)
            {
                previousIndex = lastQuavilorService1Index;
            }

            base.Insert(previousIndex, id);

            Notify(ChangeType.CHANGETYPE_INSERT, id);
        }



        /// <summary>
        /// Acts only when the disclaimer is agreed by default. It forces a reload only when an
        /// earlier load stored "NotAgree", so the list is rebuilt with the agreement now in place.
        /// </summary>
        public void OnDisclaimerChanged(object arg)
        {
            bool useDefaultDisclaimer = Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault();
            if (!useDefaultDisclaimer)
            {
                return;
            }

            using (new CheckTime(string.Format("DefaultDisclaimerAgree: {0}", useDefaultDisclaimer)))
            {
                //Should be check SmartHub status
                string value;
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.KEY_MAKE_YOUR_SMARTHUB, out value);
                if ("NotAgree" == value)
                {
                    ReloadSmartHub(true);
                }
            }
        }

        /// <summary>
        /// Late path for the service: sends the same two cache names that Init sends when the
        /// service is already ready.
        /// </summary>
        public void OnServiceReady(string command)
        {
            FSLogger.DebugC("%s", command);
            if ("no_delete_on_smarthub_reset" == command)
            {
                Dictionary<string, string> args = new Dictionary<string, string>();
                args.Add("0", MEDIA_CACHE + ".1");
                args.Add("1", MEDIA_CACHE + ".2");
                Singleton<ServiceManager>.GetInstance().InvokeService("no_delete_on_smarthub_reset", args, null);
            }
        }

        /// <summary>
        /// Gives code outside this class a way into LoadSmartHub. Passing true bypasses the status
        /// check.
        /// </summary>
        internal void ReloadSmartHub(bool force = false)
        {
            LoadSmartHub(force);
        }

        /// <summary>
        /// Ignores this launcher's own list key and empty values. Other launchers' lists are
        /// parsed, and each tile for which RemoveDuplicate returns true is counted. One SYNC is
        /// sent if the count is above zero. Exceptions are logged and not passed on.
        /// </summary>
        public void OnLauncherVconfChanged(string key, string value)
        {
            if (key == "db/eden/launcher/list")
            {
                return;
            }
            FSLogger.DebugC("%s : %s", key, value);

            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            try
            {
                List<string> ret = GetOtherLauncherList(value);
                List<string> cachedList = GetCurrentList();

                int other_count = 0;
                foreach (string componentID in ret)
                {
                    FSLogger.ErrorC("otherLauncherList %s", componentID);
                    if (RemoveDuplicate(componentID) == true)
                    {
                        other_count++;
                    }
                }
                if (other_count > 0)
                {
                    Notify(ChangeType.CHANGETYPE_SYNC);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Parses with add set, so app entries are registered through AddToHome before they reach
        /// AddFromOtherLauncher. No notify is sent from here.
        /// </summary>
        public void OnEosCategory(string category, string value)
        {
            FSLogger.DebugC("%s : %s", category, value);
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            try
            {
                List<string> ret = GetOtherLauncherList(value, true);
                List<string> cachedList = GetCurrentList();

                foreach (string componentID in ret)
                {
                    FSLogger.ErrorC("otherLauncherList %s", componentID);
                    AddFromOtherLauncher(componentID);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Expects JSON shaped as app_layer.list, an array of nodes with "id" and "t". A node of
        /// type "src" becomes a source component ID built from its numeric "src" value. A node of
        /// type "app" becomes a web-app component ID. Nodes of any other type, or without id or t,
        /// are skipped. A parse error is logged, and the IDs collected before it are returned.
        /// </summary>
        private List<string> GetOtherLauncherList(string value, bool add = false)
        {
            List<string> ret = new List<string>();
            try
            {
                JObject json = JObject.Parse(value);

                if (json["app_layer"] != null && json["app_layer"]["list"] != null)
                {
                    JArray list = JArray.Parse(json["app_layer"]["list"].ToString());
                    foreach (JToken node in list)
                    {
                        if (node["id"] == null || node["t"] == null)
                        {
                            continue;
                        }
                        FSLogger.DebugC("%s %s", node["id"].ToString(), node["t"].ToString());
                        string id = node["id"].ToString();
                        switch (node["t"].ToString())
                        {
                            case "src":
                                {
                                    if (node["src"] != null && !string.IsNullOrEmpty(node["src"].ToString()))
                                    {
                                        // For example, "src":"3" becomes (SourceType)3, parsed
                                        // with invariant culture. Text that is not a number
                                        // throws, and the catch below ends the parse.
                                        SourceType st = (SourceType)int.Parse(node["src"].ToString(),
                                            System.Globalization.NumberStyles.Any,
                                            System.Globalization.CultureInfo.InvariantCulture);
                                        FSLogger.DebugC("%s : %s", FSLogger.GetEnumName(st), node["src"].ToString());
                                        ret.Add(Component.ComponentID(SourceIDConverter.SourceClassID(st), id));
                                    }
                                    else if (node["src"] != null)
                                    {
                                        FSLogger.ErrorC("src is empty : %s", value);
                                    }
                                }
                                break;

                            case "app":
                                {
                                    // With add set, an app whose AddToHome fails is left out.
                                    // Without it, every app node is listed without any lookup.
                                    if (add)
                                    {
                                        string title;
                                        string focusedUrl;
                                        string normalUrl;
                                        string contentId;
                                        if (FSWebApp.AddToHome(id, out title, out focusedUrl, out normalUrl, out contentId))
                                        {
                                            PreviewManager preview = new PreviewManager();
                                            preview.Set(id, "focused_icon", focusedUrl);
                                            preview.Set(id, "unfocused_icon", normalUrl);

                                            preview.Set(id, "title", title);
                                            preview.Set(id, "stored_id", id);
                                            preview.Set(id, "type", "WebAppLauncher");
                                            preview.Set(id, "default_focus", "true", true);
                                            ret.Add(Component.ComponentID("d/webapp", id));
                                        }
                                    }
                                    else
                                    {
                                        ret.Add(Component.ComponentID("d/webapp", id));
                                    }
                                }
                                break;
                            default:
                                {
                                    continue;
                                }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            foreach (string str in ret)
            {
                FSLogger.DebugC("%s", str);
            }

            return ret;

        }

        /// <summary>
        /// Sends SYNC only when UpdateSourceItems reports that the stored list changed.
        /// </summary>
        private void OnSourceListChangedEvent(object sender, SourceListChangedEventArgs e)
        {
            FSLogger.InfoC("MediaLauncherManager - SourceListChanged");

            if (UpdateSourceItems(e))
            {
                FSLogger.InfoC("Updated Source Items");
                Notify(ChangeType.CHANGETYPE_SYNC);
            }
        }

        /// <summary>
        /// Applies source changes to the current list and stores it only if something changed. Null
        /// arguments change nothing.
        /// </summary>
        private bool UpdateSourceItems(SourceListChangedEventArgs args)
        {
            FSLogger.InfoC("MediaLauncherManager - SourceListChanged");
            if (args == null)
            {
                FSLogger.InfoC("SourceListChangedEventArgs is null");
                return false;
            }

            List<string> cacheLauncherList = GetCurrentList();

            foreach (string id in cacheLauncherList)
            {
                FSLogger.DebugC("    [ORG launcher tile] %s", id);
            }

            PrintSourceListChangedEventArgs(args);
            bool updated = false;
            // The |= operator runs both steps every time. Removal runs second, so tiles just
            // rewritten for changed sources are checked against the current source list too.
            updated |= ProcessMbrChangedList(args, ref cacheLauncherList);
            updated |= RemoveNonExistItems(args, ref cacheLauncherList);

            if (updated)
            {
                // Save the updated status of launcher tiles
                foreach (string id in cacheLauncherList)
                {
                    FSLogger.InfoC("    [UPDATED launcher tile] %s", id);
                }

                SetAppList(cacheLauncherList.ToArray());
            }
            else
            {
                FSLogger.InfoC("    [NOT UPDATED]");
            }

            return updated;
        }

        private void PrintSourceListChangedEventArgs(SourceListChangedEventArgs args)
        {
            FSLogger.DebugC("PrintSourceListChangedEventArgs");
            try
            {
                FSLogger.DebugC("  AddedList : %d", args.addedList.Count);
                foreach (var addedItem in args.addedList)
                {
                    FSLogger.DebugC("    SourceID : %s", addedItem);
                }

                FSLogger.DebugC("  RemovedList : %d", args.removedList.Count);
                foreach (var removedItem in args.removedList)
                {
                    FSLogger.DebugC("    SourceID : %s", removedItem);
                }

                FSLogger.DebugC("  ModifiedList : %d", args.modifiedList.Count);
                foreach (var modifiedItem in args.modifiedList)
                {
                    FSLogger.DebugC("    SourceID : %s", modifiedItem);
                }

                FSLogger.DebugC("  MbrChangedList : %d", args.mbrChangedList.Count);
                foreach (var mbrChangedItem in args.mbrChangedList)
                {
                    FSLogger.DebugC("    SourceID : %s -> %s", mbrChangedItem.Key, mbrChangedItem.Value);
                }
            }
            catch (Exception e)
            {
                FSLogger.DebugC("Exception: %s", e.Message);
            }
        }

        /// <summary>
        /// For each old-to-new source pair, finds the first tile whose ID contains the old key and
        /// looks up the new source's info. A live-TV tile is replaced at the same position only if
        /// the new source is not unavailable and is not an STB. A source-layer tile is replaced in
        /// place and an UPDATE is sent. Any other tile, or a missing info entry, is left as it is.
        /// </summary>
        private bool ProcessMbrChangedList(SourceListChangedEventArgs args, ref List<string> cacheLauncherList)
        {
            bool updated = false;

            foreach (var candidate in args.mbrChangedList)
            {
                int index = cacheLauncherList.FindIndex(item => item.Contains(candidate.Key));
                if (index < 0)
                {
                    FSLogger.InfoC("mbr changed item is not exitst : %s", candidate.Key);
                    continue;
                }

                string oldId = cacheLauncherList[index];

                SourceInfo srcInfo = null;
                if (args.sourceInfoList.TryGetValue(candidate.Value, out srcInfo) && srcInfo != null)
                {
                    string newId = Component.ComponentID(SourceIDConverter.SourceClassID(srcInfo.SourceType), candidate.Value);

                    if ((int)srcInfo.MbrActivityIndex != (int)SourceAvailability.STATE_UNAVAILABLE
                        && srcInfo.SourceCategory != SourceCategory.Stb
                        && oldId.Contains("s/livetv"))
                    {

                        FSLogger.InfoC("Changed from STB(LiveTV: %s) to Other(Source: %s)", FSLogger.GetEnumName(srcInfo.SourceType),
                            oldId, newId);
                        // Inserting the new ID first moves the old one to index+1, and the Remove
                        // that follows takes it out, so the new tile keeps the old position.
                        cacheLauncherList.Insert(index, newId);
                        cacheLauncherList.Remove(oldId);
                        updated = true;
                    }
                    else if (oldId.Contains("s/source.layer"))
                    {
                        updated = true;
                        cacheLauncherList[index] = newId;
                        FSLogger.InfoC("Mbr changed %s -> %s", oldId, newId);
                        Notify(ChangeType.CHANGETYPE_UPDATE, oldId, false, newId);
                    }
                }
            }

            return updated;
        }

        /// <summary>
        /// Removes live-TV and source-layer tiles whose instance part starts with a SourceType name
        /// but is missing from the current source list. The type name is the text before the first
        /// "/", or the whole instance part. Tiles whose type text does not parse stay in the list.
        /// </summary>
        private bool RemoveNonExistItems(SourceListChangedEventArgs args, ref List<string> cacheLauncherList)
        {
            bool updated = false;
            List<string> currentSourceList;
            SourceManager.GetInstance().GetCurrentList(out currentSourceList);

            List<string> removeList = cacheLauncherList.FindAll(id =>
            {
                string cid;
                string iid;
                Component.SeperateComponentID(id, out cid, out iid);
                if (string.IsNullOrEmpty(iid) || (!cid.Contains("s/livetv") && !cid.Contains("s/source.layer")))
                {
                    return false;
                }

                string strType = iid.Contains("/") ? iid.Substring(0, iid.IndexOf("/")) : iid;

                SourceType st;

                try
                {
                    st = (SourceType)Enum.Parse(typeof(SourceType), strType);
                }
                catch (ArgumentException e)
                {
                    FSLogger.DebugC(e.Message);
                    //When loading unknown item, it returns. Becuase it is item except web app item.
                    FSLogger.DebugC("   [not source component] id: %s", id);
                    return false;
                }

                if (currentSourceList.Contains(iid))
                {
                    FSLogger.DebugC("   [connected source] id: %s", id);
                    return false;
                }

                return true;
            });

            if (removeList != null)
                foreach (string id in removeList)
                {
                    FSLogger.InfoC("[Remove item]: %s", id);
                    updated = true;
                    cacheLauncherList.Remove(id);
                }

            return updated;
        }
    }
}
