/*
 * Builds the Smart Hub sidebar's ordered list of child component IDs and tracks which category
 * children have been added. It also defines a config element that publishes the sidebar's focus
 * targets. GetItems assembles the list from device flags, the disclaimer state, the category
 * manager and two test marker files, then records every category ID except the menu in
 * categoryList. OnAddChildComponent strikes IDs off that list under the same lock and signals
 * readiness once it empties, so GetItems must run before children are reported.
 * SidebarFirstScreenElement writes runtime and default focus into UIJson in Update, and
 * SetRuntimeFocus accepts a focus change only when its timestamp is not older than the last
 * accepted one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

using Tizen.Applications;
using Tizen.TV.System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.Tv.App.FirstScreen.Hotel;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;


namespace Com.Quavilor.TV.Home.Sidebar
{
    public class SidebarCompFirstScreenCache : ComponentCache
    {
        /// <summary>
        /// Category IDs from the latest GetItems call that have not yet been reported as added
        /// children; GetItems and OnAddChildComponent share it and touch it only while holding its
        /// own lock.
        /// </summary>
        private List<string> categoryList = new List<string>();

        public SidebarCompFirstScreenCache(Component component) : base(component)
        {
        }

        /// <summary>
        /// Always returns true. The order of items follows the sequence of Add calls below, except
        /// that test-mode categories are inserted directly ahead of media.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            List<string> itemList = new List<string>();

            // Privacy
            if (!FSSystemProperty.IsBizTV)
            {
                itemList.Add("s/privacy_app");
            }

            // Search
            itemList.Add("s/searchtab");

            // Category
            List<string> itemListFromCategoryListManager;
            // With the disclaimer agreed by default, categories come from the category manager;
            // otherwise a fixed fallback set is used, which adds the work category only on smart
            // monitors.
            if (Disclaimer.GetInstance().IsDisclaimerAgreeDefault())
            {
                itemListFromCategoryListManager = CategoryListManager.GetInstance().GetCategories();
                // A null or empty manager result falls back to art (skipped on Biz TVs) and media,
                // the same as the other fallback branch but without work.
                if (itemListFromCategoryListManager == null || itemListFromCategoryListManager.Count == 0)
                {
                    FSLogger.Debug($"List has no item");

                    if (!FSSystemProperty.IsBizTV)
                    {
                        itemList.Add("d/art.category");
                    }
                    itemList.Add("d/media.category");
                }
                else
                {
                    itemList.AddRange(itemListFromCategoryListManager);
                }
            }
            else
            {
                if (FSSystemProperty.IsSmartMonitor)
                {
                    itemList.Add("d/work.category");
                }

                if (!FSSystemProperty.IsBizTV)
                {
                    itemList.Add("d/art.category");
                }

                itemList.Add("d/media.category");
            }

            // Add Android TV ListItems
            if(FSSystemProperty.IsAndroidTV)
            {
                // cnapps
                itemList.Add("s/cnapps");

                // cniot
                itemList.Add("s/cniot");
            }

            // menu
            itemList.Add("d/menu.category");

            // MSL + ms Mirror
            itemList.Add("d/multiscreenlauncher");

            // mobile bff
            itemList.Add("d/mobilebff");

            // account nudge
            itemList.Add("s/home.account.nudge");

            // Eden for B2B
            if (FSSystemProperty.IsEdenForB2BTV)
            {
                itemList.Add("s/htv.sidebar.service");
            }

            // Each test marker file forces its category in, placed immediately before media; a
            // category already in the list is not added a second time.
            if (System.IO.File.Exists("/home/owner/share/workhome_test"))
            {
                FSLogger.Error("Workhome Test Mode. Please Change the FMS Key.[com.quavilor/featureconf/workmode.support = true]");

                if (!itemList.Contains("d/work.category"))
                {
                    // Example: for privacy, search, art, media, menu, FindIndex gives 3, so work
                    // lands at index 3 and media shifts to 4.
                    int mediaIndex = itemList.FindIndex(item => item == "d/media.category");
                    itemList.Insert(mediaIndex, "d/work.category");
                }
            }

            if (System.IO.File.Exists("/home/owner/share/gamehome_test"))
            {
                FSLogger.Error("GameHome Test Mode");

                if (!itemList.Contains("d/game.category"))
                {
                    int mediaIndex = itemList.FindIndex(item => item == "d/media.category");
                    itemList.Insert(mediaIndex, "d/game.category");
                }
            }

            if (!FSSystemProperty.IsAndroidTV)
            {
                itemList.Add("d/logo");
            }

            // Rebuilding under the lock replaces any pending set left from an earlier call, so
            // readiness tracking restarts from this list.
            lock (categoryList)
            {
                categoryList.Clear();
                foreach (var item in itemList)
                {
                    FSLogger.Debug(item);
                    // Only IDs containing .category count as children to wait for, and menu is
                    // excluded, so for art, media and menu the wait set is art and media.
                    if (item.Contains(".category") && item != "d/menu.category")
                    {
                        categoryList.Add(item);
                    }
                }
            }

            items = itemList.ToArray();

            return true;
        }

        /// <summary>
        /// IDs that are unknown or already removed are ignored, so a duplicate report cannot lower
        /// the count twice.
        /// </summary>
        public void OnAddChildComponent(string compID)
        {
            FSLogger.Debug($"Add Component {compID}");

            lock (categoryList)
            {
                if (categoryList.Contains(compID))
                {
                    categoryList.Remove(compID);

                    // The ready signal fires only on the removal that empties the list: with art
                    // and media pending, adding art leaves one, and adding media leaves zero and
                    // triggers it.
                    if (categoryList.Count == 0)
                    {   // All category components are added
                        FSLogger.Info("All child category components are added");
                        HomeSidebarReady.SetSidebarCategoryReady();
                    }
                }
            }
        }
    }

    public class SidebarFirstScreenElement : Element
    {
        private const string VCONF_RUNTIME_CATEGORY_ID = "memory/eden/runtime_category_id";

        /// <summary>
        /// Both focus IDs start at media. runtimeFocusID changes only through SetRuntimeFocus, and
        /// nothing in this class changes defaultFocusID.
        /// </summary>
        private string defaultFocusID = "d/media.category";
        private string runtimeFocusID = "d/media.category";
        /// <summary>
        /// -1 means no baseline yet. Update seeds it with the current Unix time in seconds, and
        /// SetRuntimeFocus advances it; both read and write it under timelock.
        /// </summary>
        private long lastTimeToSetRuntimeFocus = -1;
        private object timelock = new object();

        public SidebarFirstScreenElement(Entity parent, string json = null)
            : base(parent, json)
        {
            // Publishes the initial runtime focus to vconf, so readers see a value before any
            // change is accepted.
            Vconf.SetString(VCONF_RUNTIME_CATEGORY_ID, runtimeFocusID);
        }

        public override void Update()
        {
            JObject root = new JObject
            {
                { "title", "Smart Hub" },
                { "type", "Config" },
                { "hide_priority", "window" },
            };

            JObject extension = new JObject
            {
                { "runtime_focus", runtimeFocusID },
                { "default_focus", defaultFocusID }
            };

            root.Add("extension", extension);
            // Check expired -- init time in set function
            lock (timelock)
            {
                // Seeded only once, so requests stamped before the first Update count as stale:
                // with a seed of 1000, a call with time 990 is rejected.
                if (lastTimeToSetRuntimeFocus == -1)
                {
                    lastTimeToSetRuntimeFocus = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                }
            }

            FSLogger.Info($"runtime_focus: {runtimeFocusID}, default_focus: {defaultFocusID}");

            UIJson = root.ToString();
            FSLogger.Debug(UIJson);
        }

        public string GetRuntimeFocus()
        {
            return runtimeFocusID;
        }

        /// <summary>
        /// Returns true only when the focus actually changed; a stale time or an unchanged ID
        /// returns false. UIJson is not rebuilt here, so it shows the new ID only after the next
        /// Update.
        /// </summary>
        internal bool SetRuntimeFocus(string newFocusID, long time)
        {
            FSLogger.Debug($"runtimeFocusID: {runtimeFocusID} vs {newFocusID}");

            lock (timelock)
            {
                // Check expired
                if (time < lastTimeToSetRuntimeFocus)
                {
                    FSLogger.Info($"Expired checking [Requested|{time.ToString()}] [Saved|{lastTimeToSetRuntimeFocus.ToString()}]");
                    return false;
                }
                // Equal times pass, and the timestamp advances even when the ID is unchanged;
                // after accepting 1005, a later request stamped 1003 is rejected.
                lastTimeToSetRuntimeFocus = time;

                if (runtimeFocusID == newFocusID)
                {
                    return false;
                }

                FSLogger.Info($"[{lastTimeToSetRuntimeFocus.ToString()}] {runtimeFocusID} -> {newFocusID}");

                runtimeFocusID = newFocusID;

                // vconf is written inside the lock, so the stored value follows the same order as
                // the accepted changes.
                Vconf.SetString(VCONF_RUNTIME_CATEGORY_ID, runtimeFocusID);

                return true;
            }
        }
    }
}
