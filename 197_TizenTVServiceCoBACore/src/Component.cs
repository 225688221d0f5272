/*
 * Abstract base for a tree of UI components: each one keeps its parent, reaches its children
 * through m_control, and hands UI item work (add, insert, replace, update, reload, depth) to a
 * ComponentBase chosen in the constructor by the active CoBA version. Run places the component's
 * item in the UI and then reports ChildEvent.Add to the parent. The Entity callbacks for show,
 * hide, focus, unfocus and select are also passed up to the parent as child events, with logging,
 * KPI calls and background tasks added. UpdateElements can start one thread per component when the
 * static thread list is set, and those threads use the shared static fields to pick the child that
 * most wants focus. The position helpers count visible components across layered levels of the
 * tree.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    public abstract partial class Component : Entity
    {
        /// <summary>
        /// Starts at -1 and becomes a timestamp on the first focus that happens while the Vdb Idle
        /// value is 1; after that, every focus refreshes it (see OnFocused).
        /// </summary>
        static internal long LastFocuseTime = -1;

        /// <summary>
        /// UpdateElements starts its per-component focus threads only while this list is non-null,
        /// and each thread it starts is added here under a lock on the list.
        /// </summary>
        static internal List<Thread> listThread = null;
        /// <summary>
        /// Must be non-null whenever listThread is, because UpdateElements adds to it without a
        /// null check; it also serves as the lock that guards focusComponent and minPriority.
        /// </summary>
        static internal List<Component> listUpdateComponent = null;
        /// <summary>
        /// Set by the UpdateElements threads to the component whose WantToFocus gave the highest
        /// priority so far.
        /// </summary>
        static internal Component focusComponent = null;
        /// <summary>
        /// A WantToFocus priority replaces the current winner only if it is strictly greater, so
        /// with the start value 0 a priority of 0 or less never wins, and on a tie the first answer
        /// is kept.
        /// </summary>
        static internal int minPriority = 0;
        /// <summary>
        /// Goes up by one as each UpdateElements thread is queued and down by one as soon as that
        /// thread starts running; it is read through UpdateCount under updateCountLock.
        /// </summary>
        static internal int updateCount = 0;
        static internal object updateCountLock = new object();

        /// <summary>
        /// Several names are aliases of one value, and a member with no initializer takes the
        /// previous value plus one, so MOVABLE is 2, just after WaitingForUserResponse (1) and its
        /// aliases.
        /// </summary>
        public enum Status
        {
            Normal,
            WaitingForUserResponse,
            // The names the remote workspace component (019) gives the same state.
            WaitResume = WaitingForUserResponse,
            MayClose = WaitingForUserResponse,
            // The name the source component (023) uses.
            READY = WaitingForUserResponse,
            // A launcher tile being moved (the live-TV launcher tile, 035, shows its movable look).
            MOVABLE
        }

        /// <summary>
        /// ENABLED and ON_MENU_ON share the value of MoveAndRemove, so comparisons cannot tell them
        /// apart.
        /// </summary>
        public enum SubMenu
        {
            None,
            Move,
            MoveAndRemove,
            Remove,
            // The names the hotel tiles (013) give the whole sub menu (move and remove).
            ENABLED = MoveAndRemove,
            ON_MENU_ON = MoveAndRemove,
        }

        public enum Preloading
        {
            Unknown = 0,                            // Unknown, default preloading
            No,                                     // Never do preloading
            Always,                                 // Always/Immediately do preloading
            Selected                                // Do preloading to selected application only
        }

        /// <summary>
        /// Aliases share the value of the member they name, so a handler switching on this type
        /// sees UPDATED_ON_SHOW as Show, Created as Add, and so on.
        /// </summary>
        public enum ChildEvent
        {
            Add,
            Remove,
            Selected,
            FocusGained,
            FocusLost,
            Show,
            Hide,
            // The names the setting root (011) gives a child shown or hidden again.
            UPDATED_ON_SHOW = Show,
            UPDATED_ON_HIDE = Hide,
            // The names the workspace layer (018) gives a child added or removed.
            ADD_CHILD_COMPONENT = Add,
            // The name the home's media category (012) gives a child created.
            Created = Add,
            REMOVE_CHILD_COMPONENT = Remove,
            // The lifestyle app launcher (053): a selected child is being deleted (edit mode).
            DeletingSelected,
        }

        /// <summary>
        /// The UI handle that the BPI layer returns when the item is added or inserted; it stays
        /// unchanged when those calls fail.
        /// </summary>
        public Object Node
        {
            get;
            protected set;
        }

        public Component Parent
        {
            get;
            protected set;
        }

        public SubMenu MenuOption
        {
            get;
            protected set;
        } = SubMenu.MoveAndRemove;

        /// <summary>
        /// Public field with no synchronization; SetStatus and GetStatus only wrap it.
        /// </summary>
        public Status status = Status.Normal;

        /// <summary>
        /// Holds this component's children; null means no children list, and the lookup methods
        /// then return null, -1, 0 or an empty list.
        /// </summary>
        protected internal ComponentControl m_control = null;

        ComponentBase m_base = null;
        /// <summary>
        /// When false, OnSelected skips the background write of the selected item to the config.
        /// </summary>
        protected bool LaunchAppOnSelect = true;
        object userdata = null;
        /// <summary>
        /// Set only for the length of Run(Component) so that the virtual Run(int) takes the insert
        /// path after prevComponent.
        /// </summary>
        bool flagInsert = false;
        Component prevComponent = null;

        public int CompPriority
        {
            get;
            protected set;
        } = 10;

        public bool PriorityLoad = false;
        public bool IsVirtual = false;

        public int LoadDepth = -1;
        public bool Valid = false;
        public bool ForceFullLoad = false;

        /// <summary>
        /// The ComponentBase is chosen by CoBAVersionManager; for any version other than CoBA_1 or
        /// CoBA_2, m_base stays null and every method that calls it throws NullReferenceException.
        /// </summary>
        protected Component(Component parent, string classId, string instanceId)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            Parent = parent;
            ClassID = classId;
            InstanceID = instanceId;

            if (CoBAVersionManager.CoBAVersion == CoBAVersionManager.Version.CoBA_1)
            {
                m_base = new ComponentBaseCoBA1(this);
            }
            else if (CoBAVersionManager.CoBAVersion == CoBAVersionManager.Version.CoBA_2)
            {
                m_base = new ComponentBaseCoBA2(this);
            }
        }

        #region Virtual Function

        // Function triggered by focusing
        // This method should return true by user in case of "want to focus" 
        public virtual bool WantToFocus(ref int priority)
        {
            return false;
        }

        // This method should return true by user in case of "want to add app"
        public virtual bool WantToAddApp(ref int priority, string storeId)
        {
            return false;
        }

        public virtual void AddApp(string storeId)
        {
        }

        public virtual bool WantToAddSource(ref int priority, string componentId)
        {
            return false;
        }

        public virtual void AddSource(string componentId, AddToHomeManager.AddToHomeFrom from)
        {
        }

        public virtual void AddSourceBG(string componentId, AddToHomeManager.AddToHomeFrom from)
        {
        }

        // Function checks if need preloading.
        // This method should return Preloading's appropriate value
        public virtual Preloading WantToPreload()
        {
            return Preloading.No;
        }

        #endregion Virtual Function

        #region Public Interface

        public void SetStatus(Status status)
        {
            this.status = status;
        }

        public Status GetStatus()
        {
            return status;
        }

        public virtual void SetUserData(Object userdata)
        {
            this.userdata = userdata;
        }

        public Object UserData()
        {
            return userdata;
        }

        public virtual bool WantToMaintainLastFocus()
        {
            return false;
        }


        /// <summary>
        /// Depth-first, pre-order search by ID. With list null it stops at the first match; with a
        /// list it collects matches until list.Count reaches max. depth limits how many child
        /// levels are searched: 0 checks only this node, and 1 also checks direct children.
        /// Example: with max 1, the walk ends right after the first match is added.
        /// </summary>
        internal bool GetComponents(string id, List<Component> list, int max, int depth)
        {
            bool found = false;
            if (ID == id)
            {
                if (list != null)
                {
                    list.Add(this);
                }
                found = true;
            }
            if (list == null)
            {
                if (found == true)
                {
                    return found;
                }
            }
            else
            {
                // This test also runs before any descent, so a list that already holds max or more
                // items stops the search at once.
                if (list.Count >= max)
                {
                    return found;
                }
            }
            if (!(depth > 0))
            {
                return found;
            }

            if (m_control?.listComponent != null)
            {
                foreach (var comp in m_control.listComponent)
                {
                    found |= comp.GetComponents(id, list, max, depth - 1);
                    if (list == null)
                    {
                        if (found == true)
                        {
                            return found;
                        }
                    }
                    else
                    {
                        if (list.Count >= max)
                        {
                            return found;
                        }
                    }
                }
            }
            return found;
        }


        /// <summary>
        /// Depth 9999 makes the search cover the whole subtree in practice; max limits only how
        /// many matches are collected.
        /// </summary>
        public bool GetComponents(string id, List<Component> list, int max = 9999)
        {
            return GetComponents(id, list, max, 9999);
        }

        /// <summary>
        /// Passes false for the force flag; ForceAddItem passes true. Node is replaced only on
        /// success, and null is returned on failure.
        /// </summary>
        public Object AddItem()
        {
            var node = Node;
            if (m_base.AddItem(ref node, false))
            {
                Node = node;
                return Node;
            }
            return null;
        }

        internal Object ForceAddItem()
        {
            var node = Node;
            if (m_base.AddItem(ref node, true))
            {
                Node = node;
                return Node;
            }
            return null;
        }

        /// <summary>
        /// Uses the out node from m_base, so Node is overwritten only when the insertion succeeds.
        /// </summary>
        public Object InsertItem(Component previous)
        {
            Object node;
            if (m_base.InsertItem(previous, out node))
            {
                Node = node;
                return Node;
            }
            return null;
        }

        public void ReplaceItem(Component old)
        {
            m_base.ReplaceItem(old, this);
        }

        public Component Child(Component comp)
        {
            return m_control?.listComponent?.Find(item => item == comp);
        }


        public Component Child(string id)
        {
            return m_control?.listComponent?.Find(item => item.ID == id);
        }

        // To keep sequential order
        public List<Component> ChildAll()
        {
            if (m_control == null)
                return new List<Component>();

            return m_control.listComponent;
        }

        // To get all cached component id list for preload
        public List<string> CacheList()
        {
            return m_control?.CacheList();
        }

        /// <summary>
        /// Zero-based index of comp among the direct children, or -1 if it is not one. With
        /// checkVisible, hidden children before it are skipped: for children [A visible, B hidden,
        /// C], Position(C, true) is 1 and Position(C) is 2.
        /// </summary>
        public int Position(Component comp, bool checkVisible = false)
        {
            int i = 0;
            if (m_control?.listComponent != null)
            {
                foreach (var c in m_control.listComponent)
                {
                    if (c == comp)
                    {
                        return i;
                    }
                    if (checkVisible && !c.Visible)
                    {
                        continue;
                    }
                    i++;
                }
            }
            return -1;
        }

        public int VisibleChildCount()
        {
            var count = 0;
            if (m_control?.listComponent != null)
            {
                foreach (var c in m_control.listComponent)
                {
                    if (c.Visible)
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Pre-order refresh: this component's elements and item are updated before any child is.
        /// </summary>
        public void UpdateAll()
        {
            UpdateElements();
            UpdateItem();
            if (m_control?.listComponent != null)
            {
                foreach (var c in m_control.listComponent)
                {
                    c.UpdateAll();
                }
            }
        }

        public void UpdateItem()
        {
            m_base.UpdateItem();
        }

        public void SetFocus()
        {
            BPIFactory.GetInstance().SetFocus(Node);
            FSLogger.DebugC("SetFocus : %s1", ID);
        }

        public bool IsVisible()
        {
            var visible = BPIFactory.GetInstance().IsVisible(Node);
            FSLogger.DebugC("IsVisible : %s1 = %s2", ID, visible == true ? "T" : "F");
            return visible;
        }

        /// <summary>
        /// The UI item is removed even when there is no m_control; a virtual component skips this
        /// step because its children have no UI node. Exceptions are logged and then rethrown.
        /// </summary>
        public void RemoveChild(Component child)
        {
            try
            {
                if (m_control == null)       //The component has not any child
                {
                    FSLogger.DebugC("this component doesn't have any child!!! %s1", child.ID);
                }
                else
                {
                    m_control.RemoveChild(child);
                }


                // If this a virtual component, child has no UINode
                if (IsVirtual == false)
                {
                    BPIFactory.GetInstance().RemoveItem(child.Node);
                }

                FSLogger.DebugC("RemoveChild Item : %s1", child.ID);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                throw e;
            }
        }

        /// <summary>
        /// Recurses first, so every descendant runs its own OnExit (which sends Remove to its
        /// parent) before this level's list is cleared. OnExit and the Exit notification run even
        /// when there are no children.
        /// </summary>
        public void RemoveChildAll()
        {
            FSLogger.DebugC("RemoveChildAll Parent : %s1", ID);
            if (m_control?.listComponent != null)
            {
                foreach (var comp in m_control.listComponent)
                {
                    FSLogger.DebugC("RemoveChildAll Item : %s1", comp.ID);
                    comp.RemoveChildAll();

                    // If this a virtual component, child has no UINode
                    if (IsVirtual == false)
                    {
                        BPIFactory.GetInstance().RemoveItem(comp.Node);
                    }
                }

                m_control.listComponent.Clear();
                FSLogger.DebugC("RemoveChildAll Item : Done.");
            }

            OnExit();
            Singleton<ComponentObserver>.GetInstance().SetNotify(CompNotifyType.Exit, this);
        }

        public void ReloadChild()
        {
            FSLogger.DebugC("Reload Children Components. => %s1", ID);
            m_base.ReloadChild();
        }

        /// <summary>
        /// Builds "class@instance", or just the class ID when the instance is null or empty;
        /// SeperateComponentID reverses it.
        /// </summary>
        public static string ComponentID(string classID, string instanceId = null)
        {
            if (!string.IsNullOrEmpty(instanceId))
            {
                return classID + "@" + instanceId;
            }

            return classID;
        }

        public void RequestCreateSubComponents(string[] ids, bool useThread)
        {
            m_control?.RequestCreateSubComponents(ids, useThread);
        }

        /// <summary>
        /// The flag and the previous component are set only for this call, so Run(int), or an
        /// override that calls the base, inserts after prev; both are cleared afterwards.
        /// </summary>
        public void Run(Component prev)
        {
            flagInsert = true;
            prevComponent = prev;
            Run(0);
            prevComponent = null;
            flagInsert = false;
        }

        /// <summary>
        /// A component whose parent is virtual becomes virtual as well before its item is placed,
        /// so virtual status spreads down the tree as components run.
        /// </summary>
        public virtual void Run(int syncCount = 0)
        {
            FSLogger.DebugC("Run: %s1, suncCount: %d1, loadDepth: %d2, flagInsert:%s2", syncCount, LoadDepth, ID, flagInsert == true ? "T" : "F");

            if (Parent != null && Parent.IsVirtual == true)
            {
                FSLogger.DebugC("Run: %s1, parent is virtual", ID);
                IsVirtual = true;
            }

            if (flagInsert == true)
            {
                m_base.RunToInsertItem(prevComponent);
            }
            else
            {
                m_base.RunToAddItem(syncCount);
            }

            Parent?.OnChildEvent(ChildEvent.Add, this);
        }

        /// <summary>
        /// Marks the component invalid before telling the parent, so the parent's Remove handler
        /// already sees Valid false.
        /// </summary>
        public virtual void OnExit()
        {
            Valid = false;
            Parent?.OnChildEvent(ChildEvent.Remove, this);
        }

        /// <summary>
        /// Walks up to the root and joins IDs with '&gt;', root first: root R, child C and leaf L
        /// give "R&gt;C&gt;L".
        /// </summary>
        public string Address()
        {
            Component comp = this;
            string addr = null;
            while (comp != null)
            {
                if (addr == null)
                {
                    addr = comp.ID;
                }
                else
                {
                    addr = comp.ID + ">" + addr;
                }

                comp = comp.Parent;
            }

            return addr;
        }

        public int Depth()
        {
            return m_base.Depth();
        }

        /// <summary>
        /// Splits at the first '@', so "a@b@c" gives class "a" and instance "b@c"; without '@', the
        /// instance is the empty string, not null.
        /// </summary>
        public static void SeperateComponentID(string id, out string classID, out string instanceID)
        {
            var index = id.IndexOf('@');
            if (index != -1)
            {
                classID = id.Substring(0, index);
                instanceID = id.Substring(index + 1);
                return;
            }

            classID = id;
            instanceID = "";
        }

        #endregion Public Interface

        #region Entity interface
        public override void OnShow()
        {
            FSLogger.DebugC("OnShow:%s1", ID);
            Parent?.OnChildEvent(ChildEvent.Show, this);
        }

        public override void OnHide()
        {
            FSLogger.DebugC("OnHide:%s1", ID);
            Parent?.OnChildEvent(ChildEvent.Hide, this);
        }

        private class PerfJson
        {
            public string id;
            public string title;
            public string position;
        }

        /// <summary>
        /// The config write and the FocusMove flag run on a background task, with its exceptions
        /// logged, so they do not slow the focus path; the KPI call, base handling and parent event
        /// run on the calling thread.
        /// </summary>
        public override void OnFocused(Element element)
        {
            using (new CheckTime("OnFocused:" + ID))
            {
                // Once a positive time is stored, every later focus updates it; before that, a
                // time is recorded only when Vdb reports Idle as 1.
                if (LastFocuseTime > 0)
                {
                    LastFocuseTime = FSLogger.CurrentTime();
                }
                else
                {
                    if (Singleton<Vdb>.GetInstance().Data(Vdb.IntegerKey.Idle) == 1)
                    {
                        LastFocuseTime = FSLogger.CurrentTime();
                    }
                }

                FSParallelThread.Task(o =>
                {
                    try
                    {
                        if (FSSystemProperty.IsEdenProfile)
                        {
                            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.FocusedItemInfo, JsonPerf(element));
                        }

                        Singleton<Vdb>.GetInstance().Set(Vdb.IntegerKey.FocusMove, 1);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error(e);
                    }

                    return null;
                }, null);

                if (Singleton<Vdb>.GetInstance().Data(Vdb.IntegerKey.GuiLog) == 1)
                {
                    // A debug toast shows the focused ID with the managed heap size, and a second
                    // toast shows the element's UI JSON.
                    BPIFactory.GetInstance().ShowToastDebugPopup(new ToastPopup($"Focus : {ID} / {GC.GetTotalMemory(false)}"));
                    BPIFactory.GetInstance().ShowToastDebugPopup(new ToastPopup("  " + element.UIJson));
                }

                using (new CheckTime("OnFocused - KPI"))
                {
                    Singleton<MenuKPIManager>.GetInstance().SetCurFocusedComp(this);
                }

                base.OnFocused(element);

                if (Parent != null)
                {
                    // Preloading is asked for only when the grandparent is the first screen, so
                    // only that screen's tiles trigger app preload on focus.
                    if (Parent.Parent != null)
                    {
                        if (Parent.Parent.ID == ComponentFirstScreen.CLASS_ID)
                        {
                            FSLogger.DebugC("OnFocused : %s1", ID);
                            AppListManager.GetInstance().Preloading(ID);
                        }
                    }

                    Parent.OnChildEvent(ChildEvent.FocusGained, this);
                }
            }
        }

        public override void OnUnfocused(Element element)
        {
            base.OnUnfocused(element);
            Parent?.OnChildEvent(ChildEvent.FocusLost, this);
        }

        /// <summary>
        /// Builds a JSON object with id, title (the UI JSON's "title" value, or null) and position
        /// written as "index / count" from PositionIndex, for example "3 / 12"; a missing UIJson or
        /// any parse error gives "".
        /// </summary>
        private string JsonPerf(Element element)
        {
            try
            {
                if (element?.UIJson == null)
                {
                    FSLogger.DebugC("element.UIJson == NULL");
                    return "";
                }

                PerfJson perf = new PerfJson();

                var json = Newtonsoft.Json.Linq.JObject.Parse(element.UIJson);

                if (json != null)
                {
                    int index = 0;
                    string compID = "";
                    int count = 0;

                    PositionIndex(ref index, ref compID, ref count);

                    perf.position = $"{index} / {count}";

                    json.TryGetValue("title", out var title);

                    perf.id = ID;
                    perf.title = title?.ToString();
                    return Newtonsoft.Json.JsonConvert.SerializeObject(perf);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            return "";
        }

        /// <summary>
        /// The selected-item record and the context-aware call run as background tasks; hide
        /// reasons, base selection and the parent Selected event run on the calling thread in that
        /// order.
        /// </summary>
        public override void OnSelected(Element element)
        {
            using (CheckTime ct = new CheckTime("OnSelected ID:" + ID))
            {
                if (LaunchAppOnSelect && FSSystemProperty.IsEdenProfile)
                {
                    FSParallelThread.Task(o =>
                    {
                        FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.SelectedItem, JsonPerf(element));
                        return null;
                    }, null);
                }

                FSLogger.DebugC("UIJson:%s1", element.UIJson);

                ct.Check();
                // Selecting from the first screen or the menu category records "sidebar click"
                // plus a bar hide reason of "select"; every other parent records only "select".
                if (Parent != null && (Parent.ID == "s/firstscreen" || Parent.ID == "d/menu.category"))
                {
                    Singleton<KPILogger>.GetInstance().SetHideReason("sidebar click", this);
                    Singleton<KPILogger>.GetInstance().SetBarHideReason("select", this);
                }
                else
                {
                    Singleton<KPILogger>.GetInstance().SetHideReason("select", this);
                }

                ct.Check();
                if (FSSystemProperty.IsContextAwareSupport)
                {
                    FSParallelThread.Task(o =>
                    {
                        try
                        {
                            using (new CheckDeadlock("ContextAwareManager.SetFirstscreenAction"))
                            {
                                ContextAware.ContextAwareManager.SetFirstscreenAction(ID, element.UIJson);
                            }
                        }
                        catch (Exception e)
                        {
                            FSLogger.Exception(e);
                        }

                        return null;
                    }, null);
                }

                ct.Check();

                base.OnSelected(element);

                Parent?.OnChildEvent(ChildEvent.Selected, this);

                // OnSelectedDone runs on the BPI main thread: directly when already there,
                // otherwise posted with High priority through FSEventManager.
                var mainThreadID = BPIFactory.GetInstance().MainThreadID();
                var currentThreadID = Thread.CurrentThread.ManagedThreadId;
                if (mainThreadID == currentThreadID)
                {
                    BPIFactory.GetExtInstance()?.OnSelectedDone(Node);
                }
                else
                {
                    FSEventManager.Send<FSEventManager.Object>(o =>
                    {
                        BPIFactory.GetExtInstance()?.OnSelectedDone(Node);
                    }, null, FSEventManager.Priority.High);
                }
            }
        }

        public virtual void OnVoiceCommand(string sid)
        {
            // Nothing to do
        }

        #endregion Entity interface

        #region Private member function

        /// <summary>
        /// Updates every element and its menu items; then, only while listThread is set, starts a
        /// thread that asks WantToFocus and may record this component as focusComponent.
        /// </summary>
        public void UpdateElements()
        {
            if (Elements == null)
            {
                return;
            }

            using (new CheckTime($"UpdateElements:{ID}, {Elements?.Length}"))
            {
                foreach (var element in Elements)
                {
                    element.Update();
                    if (element.Menu == null)
                    {
                        continue;
                    }

                    foreach (var item in element.Menu)
                    {
                        item.Update();
                    }
                }
            }

            if (listThread != null)
            {
                lock (updateCountLock)
                {
                    // Increase thread count
                    FSLogger.DebugC(".");
                    updateCount++;
                }

                // Registered before the thread starts; the add itself takes no lock.
                listUpdateComponent.Add(this);
                var t = new Thread(() =>
                {
                    FSThread.SetName("UpdateE." + ID);

                    lock (updateCountLock)
                    {
                        // Decrease thread count
                        FSLogger.DebugC(".");
                        updateCount--;
                    }

                    using (new CheckTime("UpdateElement:CheckFocus:" + ID))
                    {
                        int priority = 0;
                        FSLogger.DebugC(".");
                        if (WantToFocus(ref priority) == true)
                        {
                            FSLogger.DebugC(".");
                            lock (listUpdateComponent)
                            {
                                // Only a strictly higher priority replaces the current winner, so
                                // among equal priorities the thread that answers first is kept.
                                if (minPriority < priority)
                                {
                                    // Priority of last answered component is higher than current
                                    focusComponent = this;
                                    minPriority = priority;
                                }
                            }
                        }

                        FSLogger.DebugC(".");
                    }
                });

                t.Start();
                lock (listThread)
                {
                    listThread.Add(t);
                    FSLogger.DebugC(".");
                }
            }
        }

        #endregion Private member function

        /// <summary>
        /// Reads under the same lock that the increments and decrements use.
        /// </summary>
        internal static int UpdateCount()
        {
            lock (updateCountLock)
            {
                return updateCount;
            }
        }

        /// <summary>
        /// Changes only the parent reference; it does not move the component between children
        /// lists.
        /// </summary>
        internal void ChangeParent(Component comp)
        {
            Parent = comp;
        }

        /// <summary>
        /// Any exception from the BPI lookup is logged and null is returned.
        /// </summary>
        public static Entity FocusedEntity()
        {
            Entity comp = null;
            try
            {
                comp = BPIFactory.GetInstance().FocusedEntity();
                FSLogger.DebugC("FocusedCompoennt : %s1", comp?.ID);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return comp;
        }

        public virtual string ContentType()
        {
            return "n";
        }

        public virtual string ContentInfo()
        {
            return "n";
        }

        public virtual string AcceleratorSectionInfo()
        {
            return "n";
        }

        public virtual string AcceleratorType()
        {
            return "n";
        }

        public virtual string AcceleratorInfo()
        {
            return "n";
        }

        /// <summary>
        /// Counts only when the parent's class is the menu category: it sums the visible children
        /// of each visible child. Example: a visible child with 3 visible children and a hidden
        /// child with 5 give 3.
        /// </summary>
        public void AcceleratorTileCount(out int acceleratorTileCount)
        {
            acceleratorTileCount = 0;

            if (Parent != null)
            {
                FSLogger.DebugC("CurrentID:%s1, ParentID:%s2/%s3", ID, Parent.ID, Parent.ClassID);

                if (Parent.ClassID == "d/menu.category")
                {
                    if (m_control?.listComponent != null)
                    {
                        foreach (var child in m_control.listComponent)
                        {
                            if (child.Visible == true)
                            {
                                acceleratorTileCount += child.VisibleChildCount();
                            }
                        }
                    }

                    FSLogger.DebugC("COUNT : %d1", acceleratorTileCount);
                }
            }
        }

        /// <summary>
        /// Needs a great-grandparent of the menu-category class. It walks the grandparent's visible
        /// launchers, adding up their visible children until one contains this component. Example:
        /// A visible with 4 visible children, B hidden, C visible with this at index 2 gives 6. In
        /// every other case the result is -1.
        /// </summary>
        public void GetAcceleratorTilePositionIndex(out int positionIndex)
        {
            if (Parent == null || Parent.Parent == null ||
                Parent.Parent.Parent == null)
            {
                positionIndex = -1;
                FSLogger.ErrorC("It is not acclerator: %s1", ID);
            }
            else
            {
                var acceleratorTileCount = 0;
                if (Parent.Parent.Parent?.ClassID == "d/menu.category")
                {
                    if (Parent.Parent.m_control?.listComponent == null)
                    {
                        positionIndex = -1;
                        FSLogger.DebugC("Laucher's m_control is null");
                        return;
                    }

                    foreach (var launcher in Parent.Parent.m_control.listComponent)
                    {
                        if (launcher.Visible == false)
                        {
                            continue;
                        }

                        // Position is called without checkVisible, so hidden siblings before this
                        // tile inside its own launcher still count.
                        int index = launcher.Position(this);
                        if (index != -1)
                        {
                            positionIndex = index + acceleratorTileCount;
                            FSLogger.DebugC("positionIndex: %d1 /acceleratorTileCount: %d2", positionIndex, acceleratorTileCount);
                            return;
                        }

                        acceleratorTileCount += launcher.VisibleChildCount();
                    }
                }

                positionIndex = -1;
                FSLogger.DebugC("Does not found: %s1", ID);
            }
        }

        /// <summary>
        /// Counts visible components across all layers under the grandparent: positionIndex is how
        /// many visible ones come before this, positionId is the last of them, and count is the
        /// visible total. Example: layers [a visible, b hidden] and [this, c visible] give 1, "a",
        /// 3. It returns false with count unchanged when there is no grandparent.
        /// </summary>
        public bool PositionIndex(ref int positionIndex, ref string positionId, ref int count)
        {
            positionIndex = 0;
            positionId = "";
            FSLogger.DebugC("CurrentID:%s1, ParentID:%s2/%s3", ID, Parent?.ID, Parent?.ClassID);

            if (Parent == null || Parent.Parent == null)
            {
                return false;
            }

            var found = 0;
            count = 0;

            if (Parent.Parent?.m_control?.listComponent != null)
            {
                foreach (var layer in Parent.Parent.m_control.listComponent)
                {
                    FSLogger.DebugC("LAYER ID:%s1", layer.ID);

                    if (layer.m_control == null)
                    {
                        continue;
                    }

                    foreach (var comp in layer.m_control.listComponent)
                    {
                        FSLogger.DebugC("    COMP ID:%s1", comp.ID);

                        // The match is flagged before the visibility test, so this component never
                        // adds to its own index but does add to count if visible.
                        if (comp == this)
                        {
                            found = 1;
                        }

                        if (comp.Visible == true)
                        {
                            if (found == 0)
                            {
                                positionIndex++;
                                positionId = comp.ID;
                            }

                            count++;
                        }
                    }
                }
            }

            FSLogger.DebugC("Current App/System Index : %d1", positionIndex);

            return true;
        }

        public virtual string VoiceName()
        {
            return null;
        }

        /// <summary>
        /// Each level is indented by one more space; elements are listed as "&gt;index:UIJson"
        /// under their component's ID, then children follow recursively.
        /// </summary>
        public string DebugInfo(int depth)
        {
            string info = "";
            info += new string(' ', depth) + ID + "\n";
            int index = 0;
            if (Elements != null)
            {
                foreach (var item in Elements)
                {
                    info += new string(' ', depth) + ">" + index + ":" + item.UIJson + "\n";
                    index++;
                }
            }

            if (m_control?.listComponent != null)
            {
                foreach (var item in m_control.listComponent)
                {
                    info += item.DebugInfo(depth + 1);
                }
            }

            return info;
        }

        #region Obsolete function

        /// <summary>
        /// To help the migration.
        /// Function returns Tizen application IDs for the appearance each application.
        /// <return> Tizen application ID </return>
        /// </summary>
        [Obsolete("Deprecated API, Please do not use AppList", true)]
        public virtual string[] AppList()
        {
            var list = Components();
            return list.ToArray();
        }

        [Obsolete("Deprecated API, Please do not use Components", true)]
        public virtual List<string> Components()
        {
            var start = FSLogger.CurrentTime();
            // Logs and sleeps in 100 ms steps until FSLogger.CurrentTime has moved on by 1000*1000
            // of its units, and only then returns the child IDs.
            while (FSLogger.CurrentTime() - start < 1000 * 1000)
            {
                FSLogger.DebugC("Deprecated API...");
                Thread.Sleep(100);
            }

            List<Component> list = ChildAll();
            List<string> listComp = new List<string>();
            foreach (var comp in list)
            {
                listComp.Add(comp.ID);
            }

            return listComp;
        }

        #endregion Obsolete function

        /// <summary>
        /// The base handler acts only for the component with ID "d/media.category": it adds a
        /// child's ID to the PreviewManager media list on Add and removes it on Remove. Overrides
        /// replace this unless they call the base.
        /// </summary>
        public virtual void OnChildEvent(ChildEvent type, Component comp)
        {
            if (ID == "d/media.category")
            {
                if (type == ChildEvent.Add)
                {
                    PreviewManager.UpdateMediaList(comp.ID, true);
                }
                else if (type == ChildEvent.Remove)
                {
                    PreviewManager.UpdateMediaList(comp.ID, false);
                }
            }
        }
    }
}
