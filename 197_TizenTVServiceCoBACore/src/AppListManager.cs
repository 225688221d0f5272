using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    //This defines the type of the launcher which will pop up. This must be set before 
    //calling AppListManager.GetInstance() or AppListManager.CreateInstance()
    //LauncherType:
    //      "Service" : Service Launcher (Section 5)
    //      "Media"   : Splitview Launcher (Section 6)
    //      "App"     : Application Launcher
    //Example:
    //      AppListManager.LauncherType = "Service";
    //      var appl = AppListManager.GetInstance();
    
    public class AppListManager
    {

        internal static readonly int MAX_TILE = 40;
        internal static string LauncherType = "Media";

        static AppListManagerST st = null;
        static int cnt = 0;

        static readonly object autolock = new object();
        // IChangeApp
        AppListManagerST.ObjChangeApp obj = null;

        //------Constructor and Destructor-------------------------------
        public AppListManager(IChangeApp listener = null)
        {
            // The first instance creates the shared AppListManagerST and the instance that
            // GetInstance() returns. The lock is reentrant, so the nested constructor call from
            // GetInstance() runs on the same thread, sees cnt == 2 and skips this block.
            lock (autolock)
            {
                // cnt counts live AppListManager objects that share st. While at least one exists,
                // st stays non-null.
                cnt++;

                if (cnt == 1)
                {
                    FSPrivilegeUtil.PrivilegeChecker();

                    FSLogger.DebugC("new AppListManagerST(%s1)", LauncherType);
                    // LauncherType is read only here, when the first instance is created. Changing
                    // it later has no effect on the existing st.
                    st = new AppListManagerST(LauncherType);
                    // This creates the singleton inside the first constructor, so creating one
                    // instance directly leaves cnt at 2.
                    GetInstance();
                }

                FSLogger.DebugC("AppListManager Constructor:%d1", cnt);
                if (listener != null)
                {
                    // Each instance keeps its own listener handle so its finalizer can unregister
                    // exactly that one.
                    obj = st.AddAppChangeListener(listener);
                }
            }
        }

        /// <summary>
        /// Runs on the finalizer thread. The listener is unregistered while st is still set, and
        /// only then is the count dropped.
        /// </summary>
        ~AppListManager()
        {
            lock (st)
            {
                if (obj != null)
                {
                    st.RemoveAppChangeListener(obj);
                }
            }

            lock (autolock)
            {
                cnt--;

                FSLogger.DebugC("AppListManager Destructor:%d1", cnt);

                // When the last instance goes, the shared state is released. Every method that
                // does lock (st) relies on st being non-null.
                if (cnt == 0)
                {
                    st = null;
                }
            }
        }
        //---------------------------------------------------------------

        private static AppListManager instance = null;
        /// <summary>
        /// There is no lock here. Two threads calling this while instance is null can each
        /// construct an object, and both are counted in cnt.
        /// </summary>
        public static AppListManager GetInstance()
        {
            if (instance == null)
                instance = new AppListManager();

            return instance;
        }

        //When user call each public method, should check if it's main thread
        void CheckMainThread()
        {
            FSLogger.Assert(Thread.CurrentThread.ManagedThreadId == BPIFactory.GetInstance().MainThreadID(),
                "Please call Build in main thread");
        }

        //Set the component which will be focused at first when Show() is called.
        //See AddComponent()
        public void SetInitialFocusID(string CompID)
        {
            // Every public operation locks the shared st object, so calls from different
            // AppListManager objects are serialized against each other.
            lock (st)
            {
                FSLogger.ErrorC("SetInitiailFocusID :%s1", CompID);
                st.SetInitialFocusID(CompID);
            }
        }

        //Add Component to root of component tree.
        //id : refer to Components List
        //move: if true, Show() will move application which is already loaded from unloaded lists to loaded lists.
        //      if false, Show() will not move it and skip its visualization.
        //      the application which will be moved will be moved with its focus order.
        //      please refer to Show()
        //userdata(optional): when Component.Text is ready, appliaction can pre-register Component.userdata.
        //      Application can try to get it from Component.userdata
        //      if there is already registerd userdata, It will be overwritten.


        public bool AddComponent(string id, bool move = true, object userdata = null)
        {
            lock (st)
            {
                FSLogger.ErrorC("AddComponents id%s1, move%s2", id, move ? "T" : "F");

                bool ret;

                ret = st.AddComponent(id, move, userdata);

                FSLogger.DebugC("AddComponents ret:%s1", ret ? "T" : "F");

                return ret;
            }
        }

        public Component InsertComponent(string previous, string id, bool move = true, object userdata = null)
        {
            lock (st)
            {
                FSLogger.ErrorC("InsertComponent previons:%s1, id:%s2, move:%s3", previous, id, move ? "T" : "F");

                Component ret;

                ret = st.InsertComponent(previous, id, move, userdata);

                FSLogger.DebugC("InsertComponent Comp.ID:%s1", ret?.ID);

                return ret;
            }
        }

        public void RemoveComponent(string id)
        {
            lock (st)
            {
                FSLogger.ErrorC("RemoveComponent:%s1", id);

                // Remove from add to home manager
                if (CoBAVersionManager.CoBAVersion == CoBAVersionManager.Version.CoBA_2)
                {
                    // Under CoBA_2 the id is taken off the add-to-home list even when no component
                    // with that id is found below.
                    Singleton<AddToHomeManager>.GetInstance().RemoveFromAddList(id);
                }

                // The existence check and the removal happen under the same lock, so no other
                // caller can remove the id in between.
                if (st.CheckComponent(id))
                {
                    st.RemoveComponent(id);
                }
                else
                {
                    FSLogger.ErrorC("Can't find %s1", id);
                }
            }
        }

        public void RenameComponent(string oldname, string newname)
        {
            lock (st)
            {
                FSLogger.ErrorC("RenameComponent : %s1 / %s2", oldname, newname);
                st.RenameComponent(oldname, newname);
            }
        }

        public void MoveComponent(int from, int to)
        {
            lock (st)
            {
                FSLogger.ErrorC("MoveComponent from:%d1, to:%d2", from, to);
                st.MoveComponent(from, to);
            }
        }

        public bool CheckComponent(string id)
        {
            lock (st)
            {
                FSLogger.DebugC("CheckComponent");
                return st.CheckComponent(id);
            }
        }

        public List<string> Components()
        {
            lock (st)
            {
                FSLogger.DebugC("Components");
                return st.Components();
            }
        }

        public bool GetComponents(string id, ref List<Component> list)
        {
            lock (st)
            {
                FSLogger.DebugC("GetComponents");
                // 9999 is passed for both max and depth, so the public overload applies no
                // practical limit. The internal overload lets callers set them.
                return st.GetComponents(id, ref list, 9999, 9999);
            }
        }

        internal bool GetComponents(string id, ref List<Component> list, int max, int depth)
        {
            lock (st)
            {
                FSLogger.DebugC("GetComponents");
                return st.GetComponents(id, ref list, max, depth);
            }
        }

        public enum Type
        {
            All,
            App,
            System,
            // The launcher's own entries (the app entries of the launcher layer).
            Launcher = App,
        };

        public void UpdateAll()
        {
            lock (st)
            {
                st.UpdateAll();
            }
        }

        public int VisibleChildCount( Type type)
        {
            lock (st)
            {
                return st.VisibleChildCount(type);
            }
        }

        public Component CreateInstance(string id, Component parent)
        {
            // This method takes no lock. A null parent throws here, before the parent check.
            FSLogger.ErrorC("CreateInstance %s1, parent : %s2", id, parent.ID);

            // Only components whose parent is the app layer class can be created. Any other parent
            // gives null and no instance is created.
            if (parent.ID != ComponentAppLayerBase.CLASS_ID)
            {
                FSLogger.ErrorC("Invalid Parent : %s1",  parent.ID);
                return null;
            }

            Component ret = Singleton<ComponentManager>.GetInstance().Instance(id, parent);

            return ret;
        }

        public void Finish()
        {
            lock (st)
            {
                st.Finish();
            }
        }

        //NEW Requirement in CoBA 2.0 for P2 In-App.
        //When Add/Remove "ADD>Remove" tile to/from Child lists  in runtime, Launcher app can't detect.
        //And Check Profile's configuration file in Launater case.
        //Please use below hidden API in runtime
        internal void SetAppChangeListener(IChangeApp listener)
        {
            lock (st)
            {
                // This replaces rather than adds. Each AppListManager holds at most one registered
                // listener, and a constructor-supplied one is dropped first.
                if (obj != null)
                {
                    st.RemoveAppChangeListener(obj);
                }

                obj = st.AddAppChangeListener(listener);
            }
        }

        internal void Preloading(string id)
        {
            lock (st)
            {
                st.Preloading(id);
            }
        }

        internal void LoadApp(int loadDepth = -1)
        {
            lock (st)
            {
                // The default of -1 is passed through to st unchanged; its meaning is decided
                // there.
                st.LoadApp(loadDepth);
            }
        }

        internal void SetRootComponent(Component comp)
        {
            lock (st)
            {
                st.SetRootComponent(comp);
            }
        }

        //For showing focus Component when showing app-list
        public void SetFocusOnShow()
        {
            lock (st)
            {
                st.SetFocusOnShow();
            }
        }

    }
}
