/*
 * Keeps a cached handle on the single "s/welrolor.layer" component and edits that layer's child
 * list under one lock. Every public method first calls GetWelrolorLayer, which asks AppListManager
 * for the layer only while the cache is null. A layer that is not found is therefore looked for
 * again on each call, and ClearWelrolorLayer forces a fresh lookup. InsertComponent and
 * RemoveComponent also assert that they run on the thread BPIFactory reports as main; the two read
 * methods do not.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    public class ContentListManager : Singleton<ContentListManager>
    {
        private Component prinoRiaLayer = null;
        private object autolock = new object();

        private ContentListManager()
        {
            GetWelrolorLayer();
        }

        /// <summary>
        /// Caches only a layer that was found: when the lookup fills no list entries,
        /// FirstOrDefault gives null and the next call repeats the lookup.
        /// </summary>
        private void GetWelrolorLayer()
        {
            //"s/welrolor.layer" is unique
            if (this.prinoRiaLayer == null)
            {
                List<Component> list = new List<Component>();
                AppListManager.GetInstance().GetComponents("s/welrolor.layer", ref list);
                this.prinoRiaLayer = list.FirstOrDefault();
            }
        }

        private void CheckMainThread()
        {
            FSLogger.Assert((Thread.CurrentThread.ManagedThreadId == BPIFactory.GetInstance().MainThreadID()), "");
        }

        internal void ClearWelrolorLayer()
        {
            FSLogger.DebugC("ClearWelrolorLayer");
            this.prinoRiaLayer = null;
        }

        /// <summary>
        /// Returns null, without throwing, when the layer cannot be found. Throws when id is
        /// unknown to ComponentManager, or when a non-empty previous is not in the layer's list.
        /// </summary>
        public Component InsertComponent(string previous, string id)
        {
            using (new CheckTime("InsertComponent " + id + " / prev = " + previous))
            {
                CheckMainThread();
                lock (autolock)
                {
                    GetWelrolorLayer();
                    Component component = null;
                    Component prevComp = null;

                    if (this.prinoRiaLayer != null)
                    {
                        component = ComponentManager.GetInstance().Instance(id, this.prinoRiaLayer);
                        if (component == null)
                        {
                            throw new Exception(id + " component is not exist in ComponentManager");
                        }

                        // A null or empty previous puts the new component first, at index 0, with
                        // no predecessor. Otherwise it goes right after previous, so previous at
                        // index 2 gives index 3.
                        int index = 0;
                        if (!string.IsNullOrEmpty(previous))
                        {
                            int previousIndex = this.prinoRiaLayer.m_control.listComponent.FindIndex(_comp => _comp.ID == previous);
                            FSLogger.DebugC("previousIndex:%d", previousIndex);
                            if (previousIndex == -1)
                            {
                                throw new Exception("previousIndex should not -1");
                            }
                            prevComp = this.prinoRiaLayer.m_control.listComponent[previousIndex];
                            index = previousIndex + 1;
                        }
                        // Run receives the predecessor before the component enters the list, and
                        // elements and item are refreshed only after the insert.
                        component.Run(prevComp);

                        this.prinoRiaLayer.m_control.listComponent.Insert(index, component);

                        component.UpdateElements();
                        component.UpdateItem();
                    }
                    return component;
                }
            }
        }

        public void RemoveComponent(string id)
        {
            using (new CheckTime("RemoveComponent " + id))
            {
                CheckMainThread();
                lock (autolock)
                {
                    GetWelrolorLayer();
                    if (this.prinoRiaLayer != null)
                    {
                        // A missing id leaves comp null, so nothing is detached and RemoveItem
                        // receives null.
                        var comp = this.prinoRiaLayer.Child(id);
                        comp?.Parent.RemoveChild(comp);
                        BPIFactory.GetInstance().RemoveItem(comp?.Node);
                    }
                }
            }
        }

        public List<Component> GetComponents()
        {
            lock (autolock)
            {
                GetWelrolorLayer();
                // Returns a new list, so callers can change it without touching the layer's own
                // children; with no layer the result is empty.
                return new List<Component>(prinoRiaLayer?.ChildAll() ?? Enumerable.Empty<Component>());
            }
        }

        public bool CheckComponents(string id)
        {
            lock (autolock)
            {
                GetWelrolorLayer();
                return prinoRiaLayer?.Child(id) != null;
            }
        }
    }
}
