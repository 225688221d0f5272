/*
 * Sets launcher tile policy: whether a new tile may be added, which move and remove menu items a
 * tile gets, and how an app is preloaded. CheckMax and AttachMenu both treat a web component whose
 * preview "contentId" has one fixed value as exempt. Such a tile does not count toward the tile
 * limit and gets no menu items. CheckMax picks its list and maximum by CoBA version and launcher
 * type, and both methods default the type to "Media". WantToPreload keeps a static per-id cache
 * built from the app database, the COMMAND config and, for web apps, the installed app metadata
 * read by GetPrelaunchSupport.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.CoBA.Core
{
    public class LauncherCommon
    {
        public LauncherCommon()
        {
        }

        /// <summary>
        /// Result of WantToPreload: No, Always and Selected are kept in the cache for good, while
        /// Unknown is worked out again on the next call.
        /// </summary>
        public enum Preloading
        {
            Unknown,
            No,
            Always,
            Selected,
        }

        /// <summary>
        /// Returns true when the launcher is already full and a warning popup has been shown, so
        /// the caller must not add the tile; false means the tile may be added.
        /// </summary>
        public static bool CheckMax(string id, string launcherType = null)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            PreviewManager pm = new PreviewManager();

            // Exception - Web Launcher is started with preview base CE
            if (id.Contains(CompWebApp.CLASS_ID))
            {
                string classId;
                string applicationId;
                // Only the application part of the split is used here, as the key for the preview
                // lookup.
                Component.SeperateComponentID(id, out classId, out applicationId);
                string contentId = "";
                pm.Get(applicationId, "contentId", ref contentId);
                // The new tile is exempt from the limit when its preview contentId is the fixed
                // exempt value, the same value the count below skips.
                if (contentId == "QUAVILOR_SERVICE1")
                {
                    FSLogger.DebugC("%s1 is ss1. Force Add", id);
                    return false;
                }
            }
            else if (id.Contains("s/livetv"))
            {
                // Any id containing "s/livetv" is always allowed, matching the count below, where
                // live TV tiles take no slot.
                return false;
            }

            int currentNum = 0;
            int Max = 0;
            List<string> currentList = null;
            // CoBA_1 uses a single app list with a fixed maximum. Later versions look up the list
            // and maximum per launcher type, and throw NotSupportedException if that type was
            // never registered.
            if (CoBAVersionManager.CoBAVersion == CoBAVersionManager.Version.CoBA_1)
            {
                currentList = AppListManager.GetInstance().Components();
                Max = AppListManager.MAX_TILE;
            }
            else
            {
                // A null or empty launcherType falls back to the "Media" launcher.
                string type = "Media";
                if (!string.IsNullOrEmpty(launcherType))
                {
                    type = launcherType;
                }

                currentList = LauncherListManager.GetInstance().GetCurrentList(type);
                Max = LauncherListManager.GetInstance().GetMax(type);
            }

            // Counts only tiles that use up a slot. Web tiles with the exempt contentId and live
            // TV tiles are skipped, so for example 10 entries with 1 exempt web tile and 1 live TV
            // tile give currentNum 8.
            foreach (string appid in currentList)
            {
                string classId;
                string applicationId;
                Component.SeperateComponentID(appid, out classId, out applicationId);
                if (classId == CompWebApp.CLASS_ID)
                {
                    string appContentId = "";
                    // Uses the same PreviewManager, keyed by the separated application id, as the
                    // exempt check for the new tile.
                    pm.Get(applicationId, "contentId", ref appContentId);
                    // Exception - Web Launcher is started with preview base CE
                    if (appContentId != "QUAVILOR_SERVICE1")
                    {
                        currentNum++;
                    }
                }
                else if (classId == "s/livetv")
                {
                    continue;
                }
                else
                {
                    currentNum++;
                }
            }

            FSLogger.DebugC("%d1, %d2", currentNum, Max);
            // Uses >= rather than == so that a list already over the maximum also blocks the add.
            if (currentNum >= Max)
            {
                // The popup has one OK button; pressing it sends the maximum popup report through
                // OnOkButtonSelected.
                var buttons = new List<MessageBox.Button>
                {
                    new MessageBox.Button(ResourceBaseComponent.Text(ResourceBaseComponent.TextType.BtnOk), OnOkButtonSelected),
                };
                var popup = new MessageBox(ResourceBaseComponent.MessageBoxTitle(ResourceBaseComponent.MessageType.TooManyItems), ResourceBaseComponent.MessageBoxContent(ResourceBaseComponent.MessageType.TooManyItems), buttons, 0, DimType.Dim);
                popup.Show();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The popup's only button reports that the maximum popup was shown before it closes.
        /// </summary>
        private static void OnOkButtonSelected()
        {
            KPIManager.SendMaxPopup();
        }

        /// <summary>
        /// Builds the move and remove menu for a component and gives the same list to all of its
        /// elements. Returns false only when the component or its elements are null.
        /// </summary>
        public static bool AttachMenu(Component comp, string launcherType = null)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            if (comp == null)
            {
                return false;
            }
            FSLogger.DebugC("%s1, %s2", comp.InstanceID, FSLogger.GetEnumName(comp.MenuOption));
            Element[] elements = comp.Elements;
            if (elements == null)
            {
                return false;
            }

            // One list instance is built and shared by all elements, so changing one item changes
            // it on every element.
            List<MenuItem> list = new List<MenuItem>();

            PreviewManager pm = new PreviewManager();
            string contentId = "";
            // Unlike CheckMax, the preview lookup here is keyed by the component's InstanceID.
            pm.Get(comp.InstanceID, "contentId", ref contentId);
            // Exception - Web Launcher is started with preview base CE
            if (contentId != "QUAVILOR_SERVICE1")
            {
                // When the contentId is the exempt value this whole block is skipped, and every
                // element gets an empty menu.
                string type = "Media";
                if (!string.IsNullOrEmpty(launcherType))
                {
                    type = launcherType;
                }

                // None leaves the list empty, and so does any value not listed here.
                switch (comp.MenuOption)
                {
                    case Component.SubMenu.Move:
                        list.Add(new LauncherMenuMove(comp));
                        break;
                    case Component.SubMenu.Remove:

                        // The remove menu item keeps the launcher type so that the removal targets
                        // the right list.
                        list.Add(new LauncherMenuRemove(comp, type));
                        break;
                    case Component.SubMenu.MoveAndRemove:
                        list.Add(new LauncherMenuMove(comp));
                        list.Add(new LauncherMenuRemove(comp, type));
                        break;
                    case Component.SubMenu.None:
                        break;
                }
            }
            // On The Wall the items are still attached but hidden, so each element's Menu is set
            // to a non-null list either way.
            if (FSSystemProperty.IsTheWall)
            {
                foreach (var item in list)
                {
                    item.Visible = false;
                }
            }

            foreach (var element in elements)
            {
                // Assigned to every element even when the list is empty, replacing any earlier
                // menu.
                element.Menu = list;
            }
            return true;
        }

        /// <summary>
        /// The result for each id is cached for the life of the process. Unknown is never treated
        /// as a hit, so ids that came out Unknown are worked out again on the next call.
        /// </summary>
        private static Dictionary<string, Preloading> cachePreloading = new Dictionary<string, Preloading>();
        /// <summary>
        /// Decides how an app is preloaded. Unknown means the answer could not be settled yet, for
        /// example when the database lookup failed or the required command config was not set.
        /// </summary>
        public static Preloading WantToPreload(string id)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            using (var ct = new CheckTime("WantToPreload:" + id))
            {
                // For example, an id cached as No returns at once; an id cached as Unknown falls
                // through, is worked out again and has its entry overwritten.
                if(cachePreloading.ContainsKey(id) && cachePreloading[id] != Preloading.Unknown)
                {
                    return cachePreloading[id];
                }
                else
                {
                    int command = 0;
                    // COMMAND is read on every cache miss but only affects one Download id below.
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.COMMAND, out command);

                    // This placeholder type falls into the default branch and gives No, but it is
                    // overwritten when the lookup succeeds.
                    DownloadableApp.AppsType appsType = (DownloadableApp.AppsType)0xffff;
                    DownloadableApp apInfo = null;
                    try
                    {
                        AppDB db = new AppDB();
                        apInfo = db.GetDownloadableApp(id);
                        appsType = apInfo.AppType;
                        FSLogger.DebugC("%s1 => %s2", id, FSLogger.GetEnumName(apInfo.AppType));
                    }
                    catch (Exception e)
                    {
                        // A failed lookup, including a null app record, is cached as Unknown so
                        // that the next call tries again.
                        FSLogger.Error(e);
                        cachePreloading[id] = Preloading.Unknown;
                        return cachePreloading[id];
                    }

                    // These titles are handled as downloaded apps whatever type the database
                    // reports.
                    switch (apInfo.Runtitle)
                    {
                        case "Netflix":
                        case "YouTube":
                            appsType = DownloadableApp.AppsType.Download;
                            break;
                    }

                    string value = "";
                    // Example: a BuiltIn record gives No, a Web record goes to the metadata check,
                    // and a Download record whose id is neither of the two listed gives No.
                    switch (appsType)
                    {
                        default:
                            cachePreloading[id] = Preloading.No;
                            break;
                        case DownloadableApp.AppsType.BuiltIn:
                            cachePreloading[id] = Preloading.No;
                            break;
                        case DownloadableApp.AppsType.Download:
                            // Only these two Download ids can be preloaded; every other downloaded
                            // app gives No.
                            switch (id)
                            {
                                case "3201907018807":
                                    // Once this id is cached as Always, later calls return the
                                    // cached value without reading the database.
                                    cachePreloading[id] = Preloading.Always;
                                    break;
                                case "111299001912":
                                    // This id is preloaded only when the COMMAND config is
                                    // positive. Otherwise it stays Unknown and is checked again on
                                    // the next call.
                                    if (command > 0)
                                    {
                                        cachePreloading[id] = Preloading.Always;
                                    }
                                    else
                                    {
                                        cachePreloading[id] = Preloading.Unknown;
                                    }
                                    break;
                                default:
                                    cachePreloading[id] = Preloading.No;
                                    break;
                            }
                            break;
                        case DownloadableApp.AppsType.Web:
                            // Web apps preload unless their metadata sets prelaunch support to
                            // exactly "false". Any other value, or no value at all, gives
                            // Selected.
                            if (GetPrelaunchSupport(id, ref value))
                            {
                                // The comparison is exact and case-sensitive, so "False" or
                                // "FALSE" still gives Selected.
                                if (value == "false")
                                {
                                    cachePreloading[id] = Preloading.No;
                                }
                                else
                                {
                                    cachePreloading[id] = Preloading.Selected;
                                }
                            }
                            else
                            {
                                // false, there is no definition, SDK recommended
                                cachePreloading[id] = Preloading.Selected;
                            }
                            break;
                    }
                }
                // Every branch above writes the entry before this read, so the key is always
                // present here.
                return cachePreloading[id];
            }
        }

        /// <summary>
        /// Returns true and sets value only when the installed app has the prelaunch metadata key.
        /// A failed lookup or a missing key returns false and leaves value unchanged.
        /// </summary>
        private static bool GetPrelaunchSupport(string id, ref string value)
        {

            ApplicationInfo ai = null;
            try
            {
                // Looks up the installed app by its store id through the shared WebAppCommon
                // instance.
                ai = Singleton<WebAppCommon>.GetInstance().GetInstalledApplicationByStoreId(id);
            }
            catch (InvalidOperationException e)
            {
                // An InvalidOperationException from the lookup is logged with the id and gives
                // false at once.
                FSLogger.ErrorC("InstanceID:%s1, ERROR:%s2", id, e.Message);
                return false;
            }
            catch (Exception e)
            {
                // Any other exception is logged and the lookup continues with ai still null, so
                // the method returns false.
                FSLogger.Exception(e);
            }
            string retVal = "";
            if (ai != null)
            {
                // Every metadata key and value is logged before the prelaunch key is checked.
                foreach (var key in ai.Metadata)
                {
                    FSLogger.DebugC("%s1 KEY:%s2, Value:%s3", id, key.Key, key.Value);
                }
                FSLogger.DebugC("Info:%s1", ai.GetType()?.ToString());
                // Only the presence of the key decides the return value: an empty value still
                // returns true and is passed back, which WantToPreload turns into Selected.
                if (ai.Metadata.ContainsKey("http://quavilor.com/tv/metadata/prelaunch.support"))
                {
                    retVal = ai.Metadata["http://quavilor.com/tv/metadata/prelaunch.support"];
                    value = retVal;
                    return true;
                }
                return false;
            }
            return false;
        }
    }
}
