/*
 * Implements the component lifecycle on top of BPIFactory2, where a component is passed to the
 * backend together with the ordered child ID list from its control's CacheList. AddItem and
 * ReloadChild push that list, and ReloadChild then recurses into the listed children. For virtual
 * components, ReloadChild instead reconciles listComponent against the ID list: it removes missing
 * children, creates and runs new ones, reloads existing ones and reorders them to match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA2.BPI;
using static Tizen.TV.Service.CoBA.Core.ComponentObserver;

namespace Tizen.TV.Service.CoBA.Core
{
    class ComponentBaseCoBA2 : ComponentBase
    {
        public ComponentBaseCoBA2(Component comp) : base(comp)
        {

        }

        internal override bool AddItem(ref object node, bool force = false)
        {
            // A true precondition result aborts the add with false.
            if (Singleton<ComponentObserver>.GetInstance().CheckPreCondition(CompEventType.AddItem, m_component))
            {
                return false;
            }

            using (CheckTime t1 = new CheckTime("AddItem ID:" + m_component.ID))
            {
                // cacheList is null when the component has no control, and it is then passed to
                // the backend as null.
                List<string> cacheList = m_component.m_control?.CacheList();

                // Duplicate detection runs only in debug mode; outside it the list is sent as is,
                // duplicates included.
                if ((FSSystemProperty.IsDebugMode) && (cacheList != null))
                {
                    var dupCacheList = cacheList.Distinct();

                    // Distinct keeps first occurrences in order, e.g. [a, b, a] becomes [a, b];
                    // the count mismatch of 3 against 2 is reported, and the de-duplicated list is
                    // what the backend receives.
                    if (cacheList.Count != dupCacheList.Count())
                    {
                        string dupValue = "";
                        foreach (var dup in cacheList)
                            dupValue += dup + ", ";

                        FSLogger.Exception(new Exception(m_component.ID + " has duplicated child : " + dupValue));
                    }
                    BPIFactory2.GetInstance().AddItem(m_component.Parent, m_component, dupCacheList.ToList(), force);
                }
                else
                {
                    BPIFactory2.GetInstance().AddItem(m_component.Parent, m_component, cacheList, force);
                }

                string depthSpace = new string(' ', m_component.Depth() * 4);
                FSLogger.DebugC("AddItem : %s1%s2,      Parent %s3", depthSpace, m_component.ID, (m_component.Parent?.Node != null) ? "exist" : "null");

                Singleton<ComponentObserver>.GetInstance().SetPostCondition(CompEventType.AddItem, this);

                return true;
            }
        }
        /// <summary>
        /// Always reports failure with a null node and makes no backend call.
        /// </summary>
        internal override bool InsertItem(Component prevComponent, out object node)
        {
            node = null;
            return false;
        }

        internal override void ReplaceItem(Component old, Component replace)
        {
            // Replacement is delegated to the backend's UpdateItem with the old and new
            // components.
            BPIFactory2.GetInstance().UpdateItem(old, replace);
        }

        internal override void RunToAddItem(int syncCount = 0)
        {
            using (CheckTime t1 = new CheckTime(string.Format("CompRun:{0}, Depth:{1}, syncCount : {2}", m_component.ID, m_component.Depth(), syncCount)))
            {
                m_component.UpdateElements();
            }
        }

        /// <summary>
        /// Registers the component in its parent's child list before adding its item; a root
        /// component is only added.
        /// </summary>
        void InvokeAddItem()
        {
            AddToParent();
            m_component.AddItem();
        }

        internal override void RunToInsertItem(Component prevComponent)
        {
        }

        internal override void UpdateItem()
        {
            if (m_component.IsVirtual == true)
            {
                return;
            }

            using (CheckDeadlock t0 = new CheckDeadlock("UpdateItem : " + m_component.ID + " - " + m_component.Parent?.ID))
            {
                // Passes null as the second argument, where ReplaceItem passes the new component.
                BPIFactory2.GetInstance().UpdateItem(m_component, null);
                Singleton<ComponentObserver>.GetInstance().SetPostCondition(CompEventType.UpdateItem, m_component);
            }
        }

        internal override void ReloadChild()
        {
            if (m_component.m_control == null)
            {
                FSLogger.DebugC("m_control of %s1 is null", m_component.ID);
                return;
            }

            if (m_component.IsVirtual == true)
            {
                using (new CheckTime("ReloadChildForMobile ID:" + m_component.ID))
                {
                    ReloadVirtualComponent();
                }
                return;
            }

            List<string> cacheList = m_component.m_control?.CacheList();

            // With no child components there is nothing to sort or recurse into, so only the ID
            // list is pushed.
            if (m_component.m_control.listComponent.Count == 0)
            {
                BPIFactory2.GetInstance().UpdateChild(m_component, cacheList);
                return;
            }

            m_component.m_control.SortChild();
            BPIFactory2.GetInstance().UpdateChild(m_component, cacheList);

            // Children are iterated from a copy, so changes to listComponent during their reloads
            // cannot break the enumeration.
            var copyComponents = new List<Component>(m_component.m_control.listComponent);

            // A null ID list means no child is reloaded; otherwise each child whose ID appears in
            // the list reloads its own children once.
            if (cacheList is null) return;

            foreach (var component in copyComponents)
            {
                foreach (var id in cacheList)
                {
                    if (component.ID.Equals(id))
                    {
                        component.ReloadChild();
                        break;
                    }
                }
            }
        }

        private void ReloadVirtualComponent()
        {
            var childList = m_component.m_control.CacheList();

            // Stale children are dropped before new ones are added, so the later sort sees only
            // listed IDs.
            OrganizeRemovedComponents(childList);
            OrganizeAddComponents(childList);

            // Sorts by each child's index in childList, e.g. childList [b, a] with children [a, b]
            // gives keys 1 and 0 and the order [b, a].
            m_component.m_control.listComponent = m_component.m_control.listComponent.OrderBy(component => childList?.FindIndex(id => component.ID.Equals(id))).ToList();
        }

        private void OrganizeRemovedComponents(List<string> childList)
        {
            List<Component> removeItems = new List<Component>();   

            foreach (var component in m_component.m_control.listComponent)
            {
                var isExsit = false;

                // A null childList keeps no child, so every existing component is marked for
                // removal.
                if (childList != null)
                {
                    foreach (var id in childList)
                    {
                        if (component.ID.Equals(id))
                        {
                            isExsit = true;
                            break;
                        }
                    }
                }

                if (isExsit == false)
                {
                    removeItems.Add(component);
                }
            }

            // Removal happens in a second pass because removing from listComponent while
            // enumerating it would throw.
            try
            {
                foreach (var removeItem in removeItems)
                {
                    var item = m_component.m_control.listComponent.Find(component => component.ID.Equals(removeItem.ID));
                    // Each removed child gets OnExit before it leaves the list.
                    item.OnExit();
                    m_component.m_control.listComponent.Remove(item);

                    item = null;
                }
                removeItems.Clear();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                throw e;
            }

            foreach (var item in m_component.m_control.listComponent)
            {
                FSLogger.DebugC("QQQQQ1 : %s1", item.ID);
            }
        }

        private async void OrganizeAddComponents(List<string> ids)
        {
            if (ids == null) return;

            foreach (var id in ids)
            {
                var comp = m_component.m_control.listComponent.Find(item => item.ID.Equals(id));

                if (comp == null)
                {
                    // An unlisted ID is instantiated through ComponentManager with this component
                    // as its parent, run, then appended; an ID that cannot be instantiated is
                    // logged and skipped.
                    comp = Singleton<Core.ComponentManager>.GetInstance().Instance(id, m_component);
                    if (comp == null)
                    {
                        FSLogger.ErrorC("Can not alloc id : %s1", id);
                        continue;
                    }

                    FSLogger.DebugC("new : %s1", id);
                    comp.Run();

                    m_component.m_control.listComponent.Add(comp);
                    
                }
                else
                {
                    // A child that is already present is kept and only reloads its own children.
                    comp.ReloadChild();
                }
            }
        }

        private void AddToParent()
        {
            m_component.Parent?.m_control.listComponent.Add(m_component);
        }
    }
}
