/*
 * A singleton that fans component events out to listeners grouped by event or notification type.
 * At construction it creates one listener list for each type number from 1 to 15 and subscribes
 * itself to the EntityObserver singleton. Entity pre- and post-condition callbacks are mapped to
 * component event types and forwarded to the listeners of that type. Listeners are held through
 * weak references, so registering does not keep them alive. Each dispatch copies live targets
 * under a lock, then calls them after releasing it. The observer also records the component of the
 * element that last began focus.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.CoBA.Core
{
    public class ComponentObserver : Singleton<ComponentObserver>, IEntityListenter
    {
        /// <summary>
        /// CompEventType and CompNotifyType values both index this one table by their integer
        /// value. A type whose value is outside 1 to 15 throws KeyNotFoundException on dispatch.
        /// </summary>
        private Dictionary<int, List<WeakReference<IComponentListener>>> dicType = new Dictionary<int, List<WeakReference<IComponentListener>>>();

        private Component lastFocusedComponent = null;

        protected ComponentObserver()
        {
            // Keys 1 to 15 match bits 1 to 15 of a subscription mask; bit 0 selects nothing.
            for (int i = 1; i <= 15; i++)
            {
                dicType[i] = new List<WeakReference<IComponentListener>>();
            }

            Singleton<EntityObserver>.GetInstance().SubscribeListener(this);
        }

        ~ComponentObserver()
        {
            Singleton<EntityObserver>.GetInstance().UnsubscribeListener(this);
        }


        public void SubscribeListener(IComponentListener listener, UInt32 mask = UInt32.MaxValue)
        {
            lock (dicType)
            {
                for (int i = 1; i <= 15; i++)
                {
                    // Bit i of the mask selects list i. For example, mask 0x0A (bits 1 and 3) adds
                    // the listener to lists 1 and 3, and the default MaxValue adds it to all 15.
                    // Subscribing twice adds a second entry, so the listener is then called twice
                    // per event.
                    if ((mask & (((UInt32)1) << i)) != 0)
                    {
                        dicType[i].Add(new WeakReference<IComponentListener>(listener));
                    }
                }
            }
        }

        public void UnsubscribeListener(IComponentListener listener, UInt32 mask = UInt32.MaxValue)
        {
            lock (dicType)
            {
                for (int i = 1; i <= 15; i++)
                {
                    if ((mask & (((UInt32)1) << i)) != 0)
                    {
                        // Entries whose Get() returns this listener are dropped first. The second
                        // pass then prunes entries whose Get() is null, so dead references are
                        // cleared only when some listener unsubscribes.
                        dicType[i].RemoveAll(item => item.Get() == listener);
                        dicType[i].RemoveAll(item => item.Get() == null);
                    }
                }
            }
        }

        List<IComponentListener> Listener(CompEventType type)
        {
            List<IComponentListener> targets = new List<IComponentListener>();
            // Targets are copied while locked, so listeners run after the lock is released. A
            // callback can then subscribe or unsubscribe without changing a list that is being
            // iterated.
            lock (dicType)
            {
                foreach (WeakReference<IComponentListener> item in dicType[(int)type])
                {
                    IComponentListener target;
                    item.TryGetTarget(out target);

                    if (target != null)
                        targets.Add(target);
                }
            }
            return targets;
        }

        List<IComponentListener> Listener(CompNotifyType type)
        {
            List<IComponentListener> targets = new List<IComponentListener>();
            lock (dicType)
            {
                foreach (WeakReference<IComponentListener> item in dicType[(int)type])
                {
                    IComponentListener target;
                    item.TryGetTarget(out target);

                    if (target != null)
                        targets.Add(target);
                }
            }
            return targets;
        }

        internal bool CheckPreCondition(CompEventType eventType, object obj)
        {
            switch(eventType)
            {
                case CompEventType.Begin:
                    // Recorded before any listener runs. If obj is not an Element, or its parent
                    // is not a Component, the field becomes null.
                    lastFocusedComponent = (obj as Element)?.Parent as Component;
                    FSLogger.DebugC("Last Focused Component : {0}", lastFocusedComponent?.ID);
                    break;
            }

            bool ret = false;
            // The non-short-circuit |= calls every listener, and the result is true if any of them
            // returns true. With no listeners it is false.
            Listener(eventType).ForEach(s => ret |= s.OnCompPreCondition(eventType, obj ));
            return ret;
        }

        internal void SetPostCondition(CompEventType eventType, object obj)
        {
            Listener(eventType).ForEach(s => s.OnCompPostCondition(eventType, obj ));
        }

        internal void SetNotify(CompNotifyType notiType, object obj)
        {
            Listener(notiType).ForEach(s => s.OnCompNotify( notiType, obj ));
        }

        internal Component LastFocusedComponent()
        {
            return lastFocusedComponent;
        }


        public void OnEntityPostCondition(EntityEventType eventType, object obj)
        {
            SetPostCondition( GetCompEventType(eventType), obj );
        }

        public bool OnEntityPreCondition(EntityEventType eventType, object obj)
        {
            return CheckPreCondition( GetCompEventType(eventType), obj);
        }

        /// <summary>
        /// Only six entity event types have a mapping. Any other throws, and the exception passes
        /// out of OnEntityPreCondition or OnEntityPostCondition to their caller.
        /// </summary>
        private CompEventType GetCompEventType(EntityEventType entityEventType)
        {
            CompEventType type;
            switch (entityEventType)
            {
                case EntityEventType.Focused:
                    type = CompEventType.Begin;
                    break;
                case EntityEventType.Unfocused:
                    type = CompEventType.Unfocused;
                    break;
                case EntityEventType.Selected:
                    type = CompEventType.Selected;
                    break;
                case EntityEventType.MenuSet:
                    type = CompEventType.MenuSet;
                    break;
                case EntityEventType.Show:
                    type = CompEventType.Show;
                    break;
                case EntityEventType.Hide:
                    type = CompEventType.Hide;
                    break;
                default:
                    throw new Exception(String.Format("Unknown EntityEventType:{0}", entityEventType));
            }
            return type;
        }

    }
}
