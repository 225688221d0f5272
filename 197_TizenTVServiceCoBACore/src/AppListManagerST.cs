using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.IO;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Common;
using FSEventManager = Tizen.TV.Service.CoBA.Common.FSEventManager;
namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Comp AppListManager - Return Old or New API Handler. 
    /// </summary>
    internal partial class AppListManagerST : FSLogger.IExceptionLog, IChangeValue, IDisclaimerChangedListener, ILauncherChanged
    {
        /// <summary>
        /// Chosen once in the constructor from the launcher type: an empty or null type gives the
        /// app-layer handler, any other value a launcher-layer handler bound to that type. Every
        /// list operation below delegates to it.
        /// </summary>
        internal IAppListHandler handler = null; //AppLayerHandler or LauncherLayerHandler

        internal Component componentFirstScreen = null;
        internal string initialFocusID = null;

        private string launcherType = "Media";

        /// <summary>
        /// Guards listHandler only. Listener callbacks in InvokeListener run outside this lock, so
        /// a listener may add or remove listeners while it is being notified.
        /// </summary>
        internal object listHandlerLock = new object();
        internal List<ObjChangeApp> listHandler = new List<ObjChangeApp>();

        /// <summary>
        /// On CoBA_1 the component manager must already have allocated the first-screen instance.
        /// Otherwise construction throws rather than leaving componentFirstScreen unset.
        /// </summary>
        public AppListManagerST(string launcherType)
        {
            using (var ct = new CheckTime("AppListManagerST:Constructor (launcherType: " + launcherType + ")"))
            {
                // The launcher type must be stored before SetAppListHandler runs, because that
                // method picks the handler and the listener registration from it.
                SetLauncherType(launcherType);
                SetAppListHandler();

                ct.Check();
                if (CoBAVersionManager.CoBAVersion == CoBAVersionManager.Version.CoBA_1)
                {
                    try
                    {
                        SetRootComponent(Singleton<ComponentManager>.GetInstance().Instance(ComponentFirstScreen.CLASS_ID));
                        FSLogger.DebugC(string.Format("ComponentFirstScreen:{0}", componentFirstScreen == null ? "null" : "not null"));
                    }
                    catch (Exception ex)
                    {
                        FSLogger.DebugC(string.Format("ComponentManager::AllocInstance function shall be invoked."));
                        FSLogger.Exception(ex);
                        // This rethrows as a plain Exception, so the original exception is logged
                        // above but not chained into the new one.
                        throw new global::System.Exception("Should invoke ComponentManager::AllocInstance");
                    }
                    ct.Check();
                    // Fetching the singleton here is what creates the thread pool, before LoadApp
                    // or Preloading use it.
                    Singleton<ComponentThreadPool>.GetInstance();                                 //ThreadPool Initialize
                }
                
                FSLogger.RegisterException(this);                                                  // Because App Layer is created in static, exception handling shall proceed after FSLogger was created

                // Disclaimer and Vdb registration runs on a parallel task with a 5000 ms limit
                // (500 * 10), so the constructor does not block on those services. A failure there
                // is only logged, and this instance then gets no reset events.
                FSParallelThread.Task(obj => 
                {
                    try
                    {
                        Singleton<Disclaimer>.GetInstance().RegisterEventHandler(this);
                        Singleton<Vdb>.GetInstance().RegisterListener(Vdb.IntegerKey.TriggerSmartHubReset, this);
                    }
                    catch (Exception ex)
                    {
                        FSLogger.Exception(ex);
                    }
                    
                    return null;
                }, null, false, 500 * 10);
            }
        }

        /// <summary>
        /// The finalizer undoes the registrations made by the constructor and SetAppListHandler.
        /// The launcher-list listener is removed only under the same Eden-profile and
        /// non-empty-type condition that added it.
        /// </summary>
        ~AppListManagerST()
        {
            FSLogger.UnregisterException(this);
            Singleton<Disclaimer>.GetInstance().UnregisterEventHandler(this);
            Singleton<Vdb>.GetInstance().UnregisterListener(Vdb.IntegerKey.TriggerSmartHubReset, this);

            if (FSSystemProperty.IsEdenProfile && !string.IsNullOrEmpty(launcherType))
            {
                 Singleton<LauncherListManager>.GetInstance().UnregisterListener(launcherType, this);
            }
        }

        public void Finish()
        {
            FSLogger.DebugC("Finish");
            FSLogger.DebugC("Finish");
        }

        private void SetLauncherType(string launcherType)
        {
            this.launcherType = launcherType;
            FSLogger.DebugC(string.Format("LauncherType: {0}", launcherType));
        }

        private void SetAppListHandler()
        {
            if (string.IsNullOrEmpty(launcherType))
            {
                handler = new AppLayerHandler();
            }
            else
            {
                handler = new LauncherLayerHandler(launcherType);
                if (FSSystemProperty.IsEdenProfile)
                {
                    Singleton<LauncherListManager>.GetInstance().RegisterListener(launcherType, this);
                }
            }
        }

        /// <summary>
        /// Get components for the input ID.
        /// </summary>
        /// <param name="id">[IN] search component's ID</param>
        /// <param name="list">[IN/OUT] Output argument, list return the result</param>
        /// <param name="max">[IN] How long do you want the list to be? default value 9999, not support a negative number and 0.</param>
        /// <param name="depth">[IN] If id search a component from top, depth is the number of hierarchy that you want to search. 
        ///  - if you want to know the child, set depth 1 and format of 'id' like "a/child1"
        ///  - if you want to know the grandchild, set depth 2 and format of 'id' like "a"
        ///  - if you want to know the grandgrandchild, set depth 3 and format of 'id' like "a"</param>
        /// <returns>
        ///  return true if found a component. 
        ///  return false if not.
        /// </returns>
        public bool GetComponents(string id, ref List<Component> list, int max = 9999, int depth = 9999)
        {
            using (new CheckTime("GetComponents:" + id))
            {
                // The list is cleared first, so the caller always gets only this call's results,
                // and an empty list whenever false is returned because no root exists.
                list.Clear();
                if (componentFirstScreen == null)
                {
                    return false;
                }
                else
                {
                    var retValue = componentFirstScreen.GetComponents(id, list, max, depth);
                    FSLogger.DebugC(string.Format("Count: {0}", list.Count));
                    return retValue;
                }
            }
        }

        /// <summary>
        /// Update all
        /// </summary>
        public void UpdateAll()
        {
            using (new CheckTime("UpdateAll"))
            {
                componentFirstScreen.UpdateElements();
                componentFirstScreen.UpdateItem(); //To update focus
                var ChildAll = componentFirstScreen.ChildAll();
                List<Component> listChild = new List<Component>();
                foreach (var activity in ChildAll)
                {
                    activity.UpdateElements();
                    activity.UpdateItem(); //To update focus, Layer to Preview Compnents
                    var applayer = activity.ChildAll();
                    // ChildAll may return null for an activity with no apps, so null is skipped
                    // instead of iterated.
                    if (!ReferenceEquals(applayer, null))
                    {
                        foreach (var app in applayer)
                        {
                            listChild.Add(app); //Call UpdateItem() and UpdateElements()
                        }
                    }
                }

                foreach (var child in listChild)
                {
                    FSEventManager.Send(CbUpdate, new FSEventManager.Object(child), FSEventManager.Priority.MID);
                }
            }
        }

        /// <summary>
        /// preloading preview about before and after with component.
        /// </summary>
        /// <param name="id"></param>
        public void Preloading(string id)
        {
            Singleton<ComponentThreadPool>.GetInstance().PriorityUp(id);
        }

        /// <summary>
        /// Add a component on target list. Before add a component, must be init application component with LoadApp() function.
        /// </summary>
        /// <param name="id">component's ID.(appId)</param>
        /// <param name="move">
        /// - default focus. 
        /// - true : change a focus to input a component. 
        /// - false : another case of true </param>
        /// <param name="userdata">
        ///  Data to transmit akin to Event.
        /// </param>
        /// <returns>
        ///  return true if add a component, 
        ///  return false if not exist this component's ID
        /// </returns>
        public bool AddComponent(string id, bool move, object userdata = null)
        {
            var retValue = handler.AddComponent(id, move, userdata);

            if (retValue == true)
            {
                InvokeListener(ChangeType.Add, id);
            }

            NotifyComponent();

            if (move)
            {
                Singleton<Vdb>.GetInstance().Set(Vdb.IntegerKey.ChangeAppLayer, 1);
            }

            return retValue;
        }

        /// <summary>
        /// Add a component before or after target position with string in 'previous'
        /// </summary>
        /// <param name="move"></param>
        /// <param name="userdata"></param>
        /// <returns></returns> 
        public Component InsertComponent(string previous, string id, bool move, object userdata)
        {
            var retValue = handler.InsertComponent(previous, id, move, userdata);

            if (retValue != null)
            {
                InvokeListener(ChangeType.Add, id);
            }

            NotifyComponent();

            if (move)
            {
                Singleton<Vdb>.GetInstance().Set(Vdb.IntegerKey.ChangeAppLayer, 1);
            }

            return retValue;
        }

        /// <summary>
        /// Remove a component on target list. subject of removal is target layer(recent list, app list) 
        /// </summary>
        /// <param name="id">component's ID.(appId)</param>
        public void RemoveComponent(string id)
        {
            FSLogger.DebugC("RemoveComponent:" + id);
            handler.RemoveComponent(id);

            InvokeListener(ChangeType.Remove, id);
            NotifyComponent();
        }


        /// <summary>
        /// Rename of component ID
        /// </summary>
        /// <param name="oldname">Existing ID </param>
        /// <param name="newname">To change of new ID </param>
        public void RenameComponent(string oldname, string newname)
        {
            handler.RenameComponent(oldname, newname);
            NotifyComponent();
        }

        /// <summary>
        /// Interchange a component from 'from' to 'to'.
        /// </summary>
        /// <param name="from">Index of component before changing </param>
        /// <param name="to">Index of component to change </param>
        public void MoveComponent(int from, int to)
        {
            var AppId = handler.MoveComponent(from, to);

            InvokeListener(ChangeType.Move, AppId);
            NotifyComponent();

            Singleton<Vdb>.GetInstance().Set(Vdb.IntegerKey.ChangeAppLayer, 1);
        }

        /// <summary>
        /// Check a component for exist about target ID.
        /// </summary>
        /// <param name="id">component's ID.(appId)</param>
        /// <returns>
        /// return true if exist, 
        /// return false if not exist
        /// </returns>
        public bool CheckComponent(string id)
        {
            return handler.CheckComponent(id);
        }

        /// <summary>
        /// Get current component list.
        /// </summary>
        public List<string> Components()
        {
            return handler.Components();
        }

        public int VisibleChildCount(AppListManager.Type type)
        {
            return handler.VisibleChildCount(type);
        }

        /// <summary>
        /// set a component ID for focus in order to launcher started
        /// </summary>
        /// <param name="CompID"></param>
        public void SetInitialFocusID(string CompID) 
        {
            initialFocusID = CompID;
        }

        /// <summary>
        /// A reset is skipped while an OS upgrade is in progress, so a reset request during the
        /// upgrade is dropped, not deferred.
        /// </summary>
        internal void LauncherReset()
        {
            if (Singleton<OSUpgradeUtil>.GetInstance().IsOSUpgrade())
            {
                FSLogger.DebugC("OSU, return");
                return;
            }
            handler.LauncherReset();
        }

        /// <summary>
        /// Set the root component.
        /// </summary>
        /// <param name="comp"></param>
        internal void SetRootComponent(Component comp)
        {
            componentFirstScreen = comp;
        }

        internal void NotifyComponent()
        {
            handler.NotifyComponent();
        }

        /// <summary>
        /// Static so it can be queued as an event callback. Payloads that are not a Component are
        /// ignored.
        /// </summary>
        private static void CbUpdate(FSEventManager.Object obj)
        {
            using (new CheckTime("CbUpdate"))
            {
                var comp = obj.userdata as Component;
                if (comp != null)
                {
                    FSLogger.DebugC(string.Format("ID:{0}", comp.ID));
                    comp.UpdateAll();
                }
            }
        }

        /// <summary>
        /// implementation for ILauncherChanged
        /// </summary>
        public void OnLauncherListUpdated(LauncherListChangedEventArgs args)
        {
            InvokeListener(args.type, args.id);
        }

        /// <summary>
        /// Override function about change in the value of Vdb
        /// </summary>
        /// <param name="key"> string value</param>
        /// <param name="value"> change after value</param>
        public void OnChangeValue(string key, object value)
        {
        }
        public void OnChangeValue(Vdb.StringKey key, string value)
        {
        }

        /// <summary>
        /// Override function about change in the value of Vdb
        /// </summary>
        /// <param name="key">Vdb key value</param>
        /// <param name="value">Change after value</param>
        public void OnChangeValue(Vdb.IntegerKey key, int value)
        {
            switch (key)
            {
                case Vdb.IntegerKey.TriggerSmartHubReset:
                    OnTriggerSmartHubReset(key, value);
                    break;
            }
        }

        /// <summary>
        /// The launcher resets only when the default disclaimer is not agreed, so agreeing to it
        /// never resets the list.
        /// </summary>
        public void OnDisclaimerChanged(object arg)
        {
            bool isDefaultDisclaimerAgreed = Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault();

            using (new CheckTime(string.Format("DefaultDisclaimerAgree: {0}", isDefaultDisclaimerAgreed)))
            {
                if (!isDefaultDisclaimerAgreed)
                {
                    LauncherReset();
                }
            }
        }

        private void OnTriggerSmartHubReset(Vdb.IntegerKey key, int value)
        {
            // Only the value 1 triggers a reset. Any other value written to TriggerSmartHubReset
            // is ignored.
            if (value == 1)
            {
                using (new CheckTime(string.Format("OnTriggerSmartHubReset value: {0}", value)))
                {
                    LauncherReset();
                }
            }
        }

        /// <summary>
        /// Holds the listener weakly, so registering does not keep the listener alive. The delete
        /// flag marks the entry for lazy removal.
        /// </summary>
        public class ObjChangeApp
        {
            public WeakReference<IChangeApp> handler;
            public bool delete = false;
            public ObjChangeApp(WeakReference<IChangeApp> handler)
            {
                this.handler = handler;
            }
        }

        /// <summary>
        /// Register the listener to notify if there is addition and deletion of component.
        /// </summary>
        /// <param name="listener"> Notify class</param>
        /// <returns> ObjChangeApp's instance </returns>
        public ObjChangeApp AddAppChangeListener(IChangeApp listener)
        {
            FSLogger.DebugC("AddAppChangeListener");
            var obj = new ObjChangeApp(new WeakReference<IChangeApp>(listener));
            lock (listHandlerLock)
            {
                listHandler.Add(obj);
            }
            return obj;
        }

        /// <summary>
        /// Unregister the listener to notify if there is addition of component and deletion of component.
        /// </summary>
        /// <param name="obj"> Notify class instance</param>
        public void RemoveAppChangeListener(ObjChangeApp obj)
        {
            FSLogger.DebugC("RemoveAppChangeList");
            // Removal only sets the flag. The entry is dropped at the next InvokeListener, which
            // also checks the flag before any callback, so a removed listener is not called again.
            obj.delete = true;
        }

        /// <summary>
        /// Live listeners are copied under the lock and called after it is released. A callback may
        /// then register or remove listeners without deadlock. Entries flagged during the callbacks
        /// are purged afterwards.
        /// </summary>
        internal void InvokeListener(ChangeType type, string id)
        {
            List<IChangeApp> list = new List<IChangeApp>();

            lock (listHandlerLock)
            {
                listHandler.RemoveAll(it => it?.delete == true);
                foreach (var item in listHandler)
                {
                    IChangeApp itemHandler;

                    // Listeners that were garbage collected yield null and are skipped. Their
                    // entries stay in the list until they are explicitly removed.
                    item.handler.TryGetTarget(out itemHandler);

                    if (itemHandler != null)
                    {
                        list.Add(itemHandler);
                    }
                }
            }

            foreach (var item in list)
            {
                switch (type)
                {
                    case ChangeType.Add:
                    // Insert is reported through OnAddApp, the same as Add.
                    case ChangeType.Insert:
                        item.OnAddApp(id);
                        break;
                    case ChangeType.Move:
                        item.OnMoveApp(id);
                        break;
                    case ChangeType.Remove:
                        item.OnRemoveApp(id);
                        break;
                }
            }

            lock (listHandlerLock)
            {
                listHandler.RemoveAll(it => it?.delete == true);
            }
        }

        /// <summary>
        /// For debugging
        /// </summary>
        /// <param name="cs"></param> 
        public string MakeComponentInfo(int depth, Component cs)
        {
            string buf = "";

            buf += cs.DebugInfo(depth);

            return buf;
        }
        /// <summary>
        /// Lists each child of the system layer and then of the app layer, with one level of detail
        /// below each child. The writer argument is not used.
        /// </summary>
        public string DebugInfo(ref StreamWriter writer)
        {
            string buf = "";

            buf += "# BEGIN----------\n";
            buf += "# SystemLayer\n";
            foreach (var activity in handler?.GetAppListComponent(AppListManager.Type.System)?.ChildAll())
            {
                buf += activity.ID + "\n";
                buf += MakeComponentInfo(1, activity);
            }
            buf += "# AppLayer\n";
            foreach (var activity in handler?.GetAppListComponent(AppListManager.Type.App)?.ChildAll())
            {
                buf += activity.ID + "\n";
                buf += MakeComponentInfo(1, activity);
            }
            buf += "# END  ----------\n";
            return buf;
        }
    }
}
