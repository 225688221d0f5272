/*
 * Keeps an ordered list of launcher app ids and applies add, insert, remove, rename and move
 * requests to it, reporting each change to registered listeners. The list is held in an optional
 * cache that is loaded from the given path at construction. When no cache path is given, the
 * null-conditional calls skip the cache. Add either places a component on the launcher layer at
 * once, or first queues the request and asks for the category page to load. In that case,
 * OnBPIEvent finishes the queued adds when the load response arrives. Every change goes through
 * Notify, which snapshots the list and posts callbacks through FSEventManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA2.BPI;

namespace Tizen.TV.Service.CoBA.Core
{
    public abstract class LauncherManagerBase : OnBPIListener
    {
        /// <summary>
        /// One pending Add request, held in addInfos until the category page has loaded.
        /// </summary>
        private class AddInfo
        {
            public string id = "";
            public bool move = false;
            public Object userdata = null;
            public AddInfo(string id, bool move, Object userdata)
            {
                this.id = id;
                this.move = move;
                this.userdata = userdata;
            }
        }
        /// <summary>
        /// Null when the constructor got no cache path.
        /// </summary>
        LauncherLayerCache currentList = null;
        Component launcherLayer = null;
        string launcherLayerID = null;
        string categoryID = null;
        List<AddInfo> addInfos = new List<AddInfo>();
        /// <summary>
        /// Weak references, so a registered listener can still be collected without unregistering.
        /// </summary>
        List<WeakReference<ILauncherChanged>> listListener = new List<WeakReference<ILauncherChanged>>();

        public abstract void Initialize();

        public LauncherManagerBase(string launcherLayerID, string categoryID, string cachePath = null)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            // Without a cache path there is no list, and the null-conditional calls in this class
            // skip the cache.
            if (!string.IsNullOrEmpty(cachePath))
            {
                currentList = new LauncherLayerCache(cachePath);
                currentList.LoadApps();
            }

            this.launcherLayerID = launcherLayerID;
            this.categoryID = categoryID;
        }

        ~LauncherManagerBase()
        {
        }

        public virtual bool IsExist(string id)
        {
            bool? exist = currentList?.Components().Contains(id);
            return exist.Value;
        }

        public virtual List<string> GetCurrentList()
        {
            return currentList?.Components();
        }

        public virtual void Add(string id, bool move = true, Object userdata = null)
        {
            FSLogger.DebugC(id);

            var info = new AddInfo(id, move, userdata);

            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CLOUD_ROW, out string category);
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CLOUD_SOURCE, out string sourceType);
            FSLogger.DebugC("%s1, %s2", category, sourceType);

            // The immediate path is taken only when the configured cloud row is this manager's
            // category and the source is not "partial". Otherwise the request is queued and the
            // category page is loaded first.
            if (!category.Equals(categoryID) || sourceType.Equals("partial"))
            {
                List<Component> components = new List<Component>();
                // Only the first matching category component is needed, so a count of one is
                // requested.
                AppListManager.GetInstance().GetComponents(categoryID, ref components, 1, 1);
                if (components.Count == 0)
                {
                    FSLogger.Exception(new Exception(categoryID + " category has not created yet!!"));
                    return;
                }

                Component category_component = components.FirstOrDefault();

                FSLogger.DebugC("RequestLoad %s1", category_component.ID);
                // The event registration and the queued info must both be in place before
                // RequestLoadPage. The response handler unregisters and drains addInfos.
                BPIFactory.GetInstance().RegisterEvent(this);
                addInfos.Add(info);
                BPIFactory2.GetInstance().RequestLoadPage(category_component);
            }
            else
            {
                AddToLauncher(info);
            }
        }

        /// <summary>
        /// Places one component on the launcher layer and then records it in the cache. It is used
        /// both for direct adds and for the adds flushed after a page load.
        /// </summary>
        void AddToLauncher(AddInfo info)
        {
            // A true result from CheckMax stops the add silently.
            if (LauncherCommon.CheckMax(info.id)) return;

            FSLogger.DebugC("%s1, %s2, %s3", info.id, info.move ? "T" : "F", info.userdata?.ToString());

            // The layer is looked up again on every add instead of being kept from an earlier
            // call.
            SetLauncherLayer();

            if (launcherLayer == null)
            {
                FSLogger.ErrorC("launcher layer is null!!!!");
                return;
            }

            try
            {
                Component component = Singleton<ComponentManager>.GetInstance().Instance(info.id, launcherLayer);
                if (component == null)
                {
                    FSLogger.ErrorC("Fail to create %s1", info.id);
                    return;
                }

                // A moved component waits for user response before it runs, and it is then handed
                // to RequestMove.
                if (info.move)
                {
                    component.SetStatus(Component.Status.WaitingForUserResponse);
                }
                if (info.userdata != null)
                {
                    component.SetUserData(info.userdata);
                }
                component.Run();

                launcherLayer.m_control.listComponent.Add(component);

                if (info.move)
                {
                    // The move is flagged as handled only when userdata is a string equal to
                    // HOTPLUG_POSTFIX. Non-string userdata gives false.
                    bool handle = Globals.HOTPLUG_POSTFIX == info.userdata as string;
                    BPIFactory.GetInstance().RequestMove(component.Node, handle);
                }

                Singleton<VoiceManager>.GetInstance().RegisterVoiceCommand(component.VoiceName(), VCAction.CompSelect, component, true);
                if (info.move)
                {
                    Singleton<Vdb>.GetInstance().Set(Vdb.IntegerKey.ChangeAppLayer, 1);
                }
                // The cache and listeners are updated only after the component was created and
                // run. An exception before this point leaves the list unchanged.
                currentList?.Add(info.id);
                Notify(ChangeType.Add, info.id, info.move);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Records an id in the cache and notifies listeners without creating any component on the
        /// layer.
        /// </summary>
        protected void AddFromOtherLauncher(string id)
        {
            FSLogger.DebugC(id);
            try
            {
                currentList?.Add(id);
                Notify(ChangeType.Add, id, false);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Places id directly after previous, or at the front when previous is null or empty. For
        /// example, with [a, b, c] and previous "b", FindIndex gives 1, so id goes in at 2, giving
        /// [a, b, id, c].
        /// </summary>
        public virtual void Insert(string previous, string id)
        {
            int insertIndex = 0;
            if (!string.IsNullOrEmpty(previous))
            {
                int? subtractValue = currentList?.Components().FindIndex(p => p == previous);
                insertIndex = subtractValue.Value;
                if (insertIndex == -1)
                {
                    // A previous id that is not in the list throws instead of falling back to some
                    // position.
                    throw new Exception("previousIndex should not -1");
                }
                insertIndex++;
            }
            currentList?.Insert(insertIndex, id);
            Notify(ChangeType.Insert, id);
        }

        public virtual void Insert(int index, string id)
        {
            currentList?.Insert(index, id);
            Notify(ChangeType.Insert, id);
        }

        /// <summary>
        /// Listeners hear of a removal only when the cache reports that it removed the id.
        /// </summary>
        public virtual void Remove(string id)
        {
            bool changeSucceed = false;
            bool? result = currentList?.Remove(id);
            changeSucceed = result.Value;
            if (changeSucceed)
            {
                Notify(ChangeType.Remove, id);
            }
        }

        /// <summary>
        /// Removes from the cache without notifying listeners, unlike Remove.
        /// </summary>
        protected bool RemoveDuplicate(string id)
        {
            FSLogger.ErrorC("RemoveDuplicate: %s1", id);
            bool? result = currentList?.Remove(id);
            return result.Value;
        }

        public virtual void Rename(string oldname, string newname)
        {
            currentList?.Rename(oldname, newname);
            Notify(ChangeType.Rename, oldname, false, newname);
        }

        /// <summary>
        /// Returns the value given by the cache's Move, which is also the id reported in the Move
        /// notification.
        /// </summary>
        public virtual string Move(int from, int to)
        {
            String sTemp = currentList?.Move(from, to);
            Notify(ChangeType.Move, sTemp);
            return sTemp;
        }

        /// <summary>
        /// Empties the cache without notifying listeners.
        /// </summary>
        public virtual void ClearLauncherList()
        {
            currentList?.Clear();
        }

        internal void RegisterListener(ILauncherChanged listener)
        {
            lock (listListener)
            {
                listListener.Add(new WeakReference<ILauncherChanged>(listener));
            }
        }

        internal void UnregisterListener(ILauncherChanged listener)
        {
            lock (listListener)
            {
                // Matching entries are removed only if the listener is found among the live
                // references.
                if (listListener.Exists(item => item.TryGetTarget(out var itemlistener) && itemlistener == listener))
                {
                    listListener.RemoveAll(item => item.TryGetTarget(out var itemlistener) && itemlistener == listener);
                    listListener.RemoveAll(item => item.TryGetTarget(out var itemlistener) && itemlistener == null);
                }
            }
        }

        protected internal void Notify(ChangeType type, string id = null, bool move = false)
        {
            Notify(type, id, move, null);
        }

        /// <summary>
        /// Every listener receives the same args object with a copy of the list taken at call time.
        /// The vconf update is queued before any listener callback.
        /// </summary>
        protected internal void Notify(ChangeType type, string id, bool move, string newID)
        {
            FSLogger.DebugC("%s1", FSLogger.GetEnumName(type));

            LauncherListChangedEventArgs args = new LauncherListChangedEventArgs();
            args.CurrentList = new List<string>(currentList?.Components());
            args.move = move;
            args.type = type;
            args.id = id;
            args.newID = newID;

            FSEventManager.Send(o => Singleton<LauncherVconfManager>.GetInstance().UpdateLauncherVconf(), null, FSEventManager.Priority.NORMAL);

            lock (listListener)
            {
                foreach (WeakReference<ILauncherChanged> item in listListener)
                {
                    item.TryGetTarget(out ILauncherChanged listener);
                    if (listener != null)
                    {
                        // Init notifications are posted at high priority and all other changes at
                        // low priority.
                        FSEventManager.Priority priority = type == ChangeType.Init ? FSEventManager.Priority.HIGH : FSEventManager.Priority.LOW;
                        FSEventManager.Send(o => listener.OnLauncherListUpdated(args), null, priority);
                    }
                }
            }
        }

        protected void Load()
        {
            currentList?.LoadApps();
        }

        protected void Save()
        {
            currentList?.Save();
        }

        /// <summary>
        /// Sends a Remove notification for each cached id missing from apps before the list is
        /// replaced. Components returns a copy, so the loop is not disturbed by changes to the
        /// cache.
        /// </summary>
        protected void SetAppList(string[] apps)
        {
            if (currentList == null) return;

            foreach (string sTempId in currentList.Components())
            {
                if (!apps.Contains(sTempId))
                {
                    Notify(ChangeType.Remove, sTempId, false);
                }
            }
            currentList.SetAppList(apps);
        }

        /// <summary>
        /// Replaces the whole list, then sends one Init notification carrying the new list.
        /// </summary>
        internal void SetLauncherList(string[] apps)
        {
            SetAppList(apps);
            foreach (string comp in apps)
            {
                FSLogger.DebugC("comp: %s1", comp);
            }
            Notify(ChangeType.Init);
        }

        public void OnBPIEvent(BPIEvent e)
        {
            FSLogger.DebugC("%s1", FSLogger.GetEnumName(e));

            switch (e)
            {
                // Every queued add is flushed on one response, and then the queue is cleared.
                case BPIEvent.REQUEST_LOAD_RESP:
                    // Unregistering first means the next deferred Add must register again.
                    BPIFactory.GetInstance().UnregisterEvent(this);
                    if (addInfos.Count == 0)
                    {
                        FSLogger.ErrorC("No registered add info");
                        return;
                    }

                    FSLogger.DebugC("%d1", addInfos.Count);
                    foreach (AddInfo item in addInfos)
                    {
                        AddToLauncher(item);
                    }
                    addInfos.Clear();
                    break;
            }
        }

        /// <summary>
        /// Uses the first component returned for launcherLayerID, or null when there are none.
        /// AddToLauncher checks for null before use.
        /// </summary>
        void SetLauncherLayer()
        {
            List<Component> launchers = new List<Component>();
            AppListManager.GetInstance().GetComponents(launcherLayerID, ref launchers, 1, 9999);
            if (launchers.Count == 0)
            {
                launcherLayer = null;
            }
            else
            {
                launcherLayer = launchers[0];
            }
        }

        /// <summary>
        /// Defaults to 40. Subclasses may change it through the protected setter.
        /// </summary>
        protected internal int NumOfMax { get; protected set; } = 40;
    }
}
