/*
 * Decides which first-screen category component should receive a new app or source, queues these
 * requests, and adds them once that category's page has loaded. MakeAddInfo asks each child of the
 * "s/firstscreen" component through CheckCategory and records the chosen category in addInfoList.
 * SwitchPageAndAddComponent then picks one target category from the queued entries of a type,
 * launches the first-screen app if it is hidden, and asks the BPI layer to load that category's
 * page. When the BPI LOADED event arrives, OnBPIEvent calls AddToHome for the type saved in
 * addType, and each handled entry leaves the list.
 */
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.CoBA.Core
{
    public class AddToHomeManager : Tizen.TV.Service.CoBA.Common.Singleton<AddToHomeManager>, OnBPIListener
    {
        public enum AddType
        {
            None,
            App,
            Source,
            // Callers name the add of a source (or of a source-like component by its ID: a
            // sidebar source, a SmartThings device) also by these names; it is queued by
            // SourceAppManager and added through WantToAddSource/AddSource.
            SOURCE = Source,
            CATEGORY = Source,
            HOME = Source,
            COMPONENT = Source,
        }

        /// <summary>
        /// InitialLaunch is set to 4 explicitly because IoHot reuses Hotplug's value 1; without it
        /// InitialLaunch would become 2 and clash with ManualSetup.
        /// </summary>
        public enum AddToHomeFrom
        {
            Setup,
            Hotplug,
            ManualSetup,
            User,
            IoHot = Hotplug,
            InitialLaunch = 4,
            AddZoneChanged,
            SOURCE_LAUNCHER_FOR_LIVE_TV,
            SOURCE_LAUNCHER_FOR_DIRECTLAUNCH,
            SIDEBAR,
            SMARTTHINGS,
            SOURCE_PANEL,
            RWWorkspace,
        }

        /// <summary>
        /// One queued add request, holding the category chosen by CheckCategory and the priority
        /// that category reported.
        /// </summary>
        internal class AddInfo
        {
            public AddType type;
            public AddToHomeFrom from;
            public string id;
            public Component category;
            public int priority;

            public AddInfo(AddType type, AddToHomeFrom from, string id, Component category, int priority)
            {
                this.type = type;
                this.from = from;
                this.id = id;
                this.category = category;
                this.priority = priority;
            }

            public void Print()
            {
                FSLogger.InfoC(" Add Component Information");
                FSLogger.InfoC("    type: %s1", FSLogger.GetEnumName(type));
                FSLogger.InfoC("    id: %s1", id);
                // category is read with ?. so logging still works if it is null.
                FSLogger.InfoC("    category: %s1", category?.ID);
                FSLogger.InfoC("    priority: %d1", priority);
            }
        };

        /// <summary>
        /// Shared queue of pending requests of all types; entries leave it through AddToHome or
        /// RemoveFromAddList.
        /// </summary>
        private List<AddInfo> addInfoList = new List<AddInfo>();
        /// <summary>
        /// Type to add once the requested page reports LOADED; it is set in
        /// SwitchPageAndAddComponent and reset to None after the add.
        /// </summary>
        private AddType addType = AddType.None;

        private AddToHomeManager()
        {
        }

        /// <summary>
        /// Queues a request only when CheckCategory finds a category; nothing is added on failure,
        /// so false means no entry was created.
        /// </summary>
        public bool MakeAddInfo(string id, AddType type, AddToHomeFrom from = AddToHomeFrom.User)
        {
            FSLogger.DebugC("Request to make addinfo [%s1|%s2|%s3]", id, FSLogger.GetEnumName(type), FSLogger.GetEnumName(from));

            Component category = null;
            // Starting at -1 lets a component that reports priority 0 still be chosen, since
            // CheckCategory needs a strictly greater value.
            int priority = -1;
            if (!CheckCategory(id, type, ref category, ref priority))
            {
                return false;
            }

            AddInfo addinfo = new AddInfo(type, from, id, category, priority);
            addinfo.Print();

            addInfoList.Add(addinfo);

            return true;
        }

        /// <summary>
        /// The strict comparison keeps the first highest bidder. If children return 3, 5 and 5, the
        /// second one wins with priority 5. For AddType.None no child is asked, so only the media
        /// fallback can apply.
        /// </summary>
        internal bool CheckCategory(string id, AddType type, ref Component category, ref int priority)
        {
            List<Component> firstScreenComponent = new List<Component>();
            AppListManager.GetInstance().GetComponents("s/firstscreen", ref firstScreenComponent, 1, 1);
            foreach (Component to_add in firstScreenComponent[0].m_control.listComponent)
            {
                int tempPriority = 0;
                bool ret = false;
                switch (type)
                {
                    case AddType.App:
                        ret = to_add.WantToAddApp(ref tempPriority, id);
                        break;
                    case AddType.Source:
                        ret = to_add.WantToAddSource(ref tempPriority, id);
                        break;
                }

                if (ret == true)
                {
                    FSLogger.DebugC("%d1, %s1", tempPriority, to_add.ID);
                    if (tempPriority > priority)
                    {
                        priority = tempPriority;
                        category = to_add;
                    }
                }
            }

            // If no child accepted the id, the first child with ID "d/media.category" is used
            // instead; if none exists, the method returns false.
            if (category == null)
            {
                List<Component> firstScreenComponent2 = new List<Component>();
                AppListManager.GetInstance().GetComponents("s/firstscreen", ref firstScreenComponent2, 1, 1);
                foreach (Component to_add in firstScreenComponent2[0].m_control.listComponent)
                {
                    if (to_add.ID == "d/media.category")
                    {
                        category = to_add;
                        break;
                    }
                }
            }

            if (category == null)
            {
                FSLogger.ErrorC("category is null. %s1/%s2", FSLogger.GetEnumName(type), id);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Of the queued entries of this type, the page of the category with the lowest
        /// CompPriority is loaded. The actual add is deferred until OnBPIEvent sees LOADED.
        /// </summary>
        public bool SwitchPageAndAddComponent(AddType type)
        {
            /* check add info from addInfoList */
            List<AddInfo> filteredList = addInfoList.Where(item => item.type == type).ToList();
            if (filteredList.Count == 0)
            {
                FSLogger.ErrorC("There is no %s1 add info", FSLogger.GetEnumName(type));
                return false;
            }

            /* find target component */
            Component targetCategory = FindHighPriorityCategory(filteredList);
            if (targetCategory == null)
            {
                FSLogger.ErrorC("Failed to get target category component!");
                return false;
            }

            int firstScreenState;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FIRST_SCREEN_STATE, out firstScreenState);
            FSLogger.DebugC("RequestLoad: %s1, FirstScreenState(show: 1, hide: 0): %d1", targetCategory.ID, firstScreenState);
            // A state of 0 means hidden. The first-screen app is then launched with a
            // "switch_page" argument naming the target category.
            if (firstScreenState == 0)
            {
                Dictionary<string, string> launchArgs = new Dictionary<string, string>();
                launchArgs.Add("switch_page", targetCategory.ID);

                string firstScreenAppId;
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.FIRST_SCREEN_APP, out firstScreenAppId);
                AppLauncher.LaunchApp(firstScreenAppId, launchArgs, false);
            }

            /* request to load */
            BPIFactory.GetInstance().RegisterEvent(this);
            addType = type;
            BPIFactory.GetExtInstance()?.RequestLoadPage(targetCategory.Node);
            return true;
        }

        /// <summary>
        /// Adds a source right away in the background through the best-bidding category, without
        /// queueing it or switching pages.
        /// </summary>
        public void AddSourceBackground(string id, AddToHomeFrom from)
        {
            Component to_add = null;
            int priority = -1;

            if (!CheckCategory(id, AddType.Source, ref to_add, ref priority))
            {
                FSLogger.ErrorC("fail to find category");
                return;
            }

            FSLogger.ErrorC("%s1, %s2", id, to_add.ID);
            to_add.AddSourceBG(id, from);
        }

        /// <summary>
        /// Only LOADED is handled. The listener is removed first so later loads do not repeat the
        /// add, and addType then returns to None.
        /// </summary>
        public void OnBPIEvent(BPIEvent e)
        {
            switch (e)
            {
                case BPIEvent.LOADED:
                    /* unregister event */
                    BPIFactory.GetInstance().UnregisterEvent(this);

                    /* add component */
                    AddToHome(addType);

                    addType = AddType.None;
                    break;
            }
        }

        /// <summary>
        /// As a side effect, when an entry of this type is pending, the KPI logger's extra
        /// reference is set to "auto".
        /// </summary>
        public bool HasAddInfo(AddType type)
        {
            bool ret = addInfoList.Where(item => item.type == type).FirstOrDefault() != null;

            if (ret)
            {
                Singleton<KPILogger>.GetInstance().SetExtraReference("auto");
            }

            return ret;
        }

        /// <summary>
        /// Queues an app request and starts the page switch at once; false means either no category
        /// was found or no target page could be chosen.
        /// </summary>
        public bool CheckAddApp(string id)
        {
            bool ret = MakeAddInfo(id, AddType.App);
            if (!ret)
            {
                return false;
            }

            return SwitchPageAndAddComponent(AddType.App);
        }

        /// <summary>
        /// Removes matching entries of every type, not just one, and logs how many were dropped.
        /// </summary>
        public void RemoveFromAddList(string id)
        {
            int ret = addInfoList.RemoveAll(item => item.id == id);
            FSLogger.ErrorC("%s1, %d1", id, ret);
        }

        /// <summary>
        /// A lower CompPriority ranks higher, and ties keep the earlier entry. Entries with
        /// CompPriority 2, 1 and 1 give the second one. The media-category fallback runs only when
        /// the list is null or empty.
        /// </summary>
        private Component FindHighPriorityCategory(List<AddInfo> addInfoList)
        {
            Component category = null;

            if (addInfoList != null && addInfoList.Count > 0)
            {
                int priority = addInfoList[0].category.CompPriority;
                category = addInfoList[0].category;
                foreach(var info in addInfoList)
                {
                    if (priority > info.category.CompPriority)
                    {
                        priority = info.category.CompPriority;
                        category = info.category;
                    }
                }
            }

            /* default category */
            if (category == null)
            {
                FSLogger.DebugC("Category is null. Find Media category component.");
                List<Component> firstScreenComponent = new List<Component>();
                AppListManager.GetInstance().GetComponents("s/firstscreen", ref firstScreenComponent, 1, 1);
                foreach (Component to_add in firstScreenComponent[0].m_control.listComponent)
                {
                    if (to_add.ID == "d/media.category")
                    {
                        category = to_add;
                        break;
                    }
                }
            }

            FSLogger.DebugC("High Priority Category: %s1", category?.ID);

            return category;
        }

        /// <summary>
        /// Runs after the page loads. filteredList is a copy, so removing items from addInfoList
        /// inside the loop is allowed.
        /// </summary>
        private void AddToHome(AddType type)
        {
            List<AddInfo> filteredList = addInfoList.Where(item => item.type == type).ToList();
            if (filteredList.Count == 0)
            {
                FSLogger.ErrorC("There is no %s1 add info", FSLogger.GetEnumName(type));
                return;
            }

            string categoryId;
            // The configured category id decides which entries are added in the foreground.
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.COMPONENT_CATEGORYID, out categoryId);

            foreach (var item in filteredList)
            {
                FSLogger.DebugC("------------- AddToHome -------------");
                item.Print();
                FSLogger.DebugC("-------------------------------------");

                switch (type)
                {
                    case AddType.App:
                        /* App must be added from category component */
                        if (item.category.ID == categoryId)
                        {
                            item.category.AddApp(item.id);
                        }
                        else
                        {
                            continue;
                        }
                        break;
                    case AddType.Source:
                        // Sources are never skipped. A non-matching category gets the source
                        // through AddSourceBG, so every Source entry is removed from the queue.
                        if (item.category.ID == categoryId)
                        {
                            /* add source to current widget */
                            item.category.AddSource(item.id, item.from);
                        }
                        else
                        {
                            /* add in background, without perform app */
                            item.category.AddSourceBG(item.id, item.from);
                        }
                        break;
                }

                addInfoList.Remove(item);
            }
        }
    }
};
