/*
 * Keeps one platform Hybridcast event subscriber and passes its events on to registered listeners,
 * grouped by event type and held through weak references. Subscribe adds a listener. On the first
 * listener for a type, or while the platform API is still missing, it also subscribes that type
 * with the platform. Unsubscribe drops the listener and any entries Ext.Get yields null for, and
 * releases the type once its list is empty. Platform callbacks reach OnHybridcastEventReceived,
 * which has Notify copy the live listeners under the dictionary lock and then hand each one to
 * FSEventManager.Send. The dictionary object itself is the lock for every access to it.
 */
using System;
using System.Collections.Generic;

using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>
    /// Carries one received event and its three integer arguments to a listener; Notify builds a
    /// new instance for each listener.
    /// </summary>
    public class HybridcastEventArgs : EventArgs
    {
        public HybridcastEvent EventName;
        /// <summary>
        /// The -1 defaults are always overwritten, since the only constructor assigns all three
        /// parameters.
        /// </summary>
        public int param1 = -1;
        public int param2 = -1;
        public int param3 = -1;

        internal HybridcastEventArgs(HybridcastEvent EventName, int param1, int param2, int param3)
        {
            this.EventName = EventName;
            this.param1 = param1;
            this.param2 = param2;
            this.param3 = param3;
        }
    }

    public class HybridcastEventSubscriber : Singleton<HybridcastEventSubscriber>
    {
        /// <summary>
        /// Fetched from HybridcastAPIFactory; stays null if the factory returns nothing, and later
        /// Subscribe calls retry it.
        /// </summary>
        private IEventSubscriber eventSubscriberAPI = null;
        /// <summary>
        /// Unsubscribe removes a type's key once its list empties, so the next Subscribe for that
        /// type sees no key and subscribes it with the platform again. Weak references do not keep
        /// listeners alive.
        /// </summary>
        private Dictionary<HybridcastEvent, List<WeakReference<IHybridcastEventListener>>> hybridcastEventListenerList = new Dictionary<HybridcastEvent, List<WeakReference<IHybridcastEventListener>>>();

        private HybridcastEventSubscriber()
        {
            // Registers the platform callback at construction; if the API is unavailable here,
            // SubscribeEvent retries later.
            SetEventHandler();
            FSLogger.DebugC("HybridcastEventSubscriber CREATED");
        }

        /// <summary>
        /// Releases every type still held and empties the dictionary; the loop only calls the
        /// platform and does not change the dictionary while enumerating it.
        /// </summary>
        ~HybridcastEventSubscriber()
        {
            lock (hybridcastEventListenerList)
            {
                foreach (KeyValuePair<HybridcastEvent, List<WeakReference<IHybridcastEventListener>>> itr in hybridcastEventListenerList)
                {
                    UnsubscribeEvent(itr.Key);
                }
                hybridcastEventListenerList.Clear();
            }
            FSLogger.DebugC("HybridcastEventSubscriber DESTORYED");
        }

        public void Subscribe(HybridcastEvent eventType, IHybridcastEventListener handler)
        {
            // Set inside the lock but acted on after it, so the platform call runs outside the
            // lock.
            bool needsCreate = false;
            lock (hybridcastEventListenerList)
            {
                if (!hybridcastEventListenerList.ContainsKey(eventType))
                {
                    hybridcastEventListenerList.Add(eventType, new List<WeakReference<IHybridcastEventListener>>());
                    needsCreate = true;
                }

                // A handler already registered for this type is not added twice.
                if (hybridcastEventListenerList[eventType].Find(item => Ext.Get<IHybridcastEventListener>(item) == handler) == null)
                {
                    hybridcastEventListenerList[eventType].Add(new WeakReference<IHybridcastEventListener>(handler));
                    FSLogger.DebugC("Subscribe [{0}] {1} Total : {2}", FSLogger.GetEnumName(eventType), handler?.ToString(), hybridcastEventListenerList[eventType].Count);
                }
            }
            // Also taken while the API is missing, so types collected meanwhile get subscribed
            // once it appears.
            if (needsCreate || eventSubscriberAPI == null)
            {
                FSLogger.DebugC("IEventSubscriber Subscribe [{0}]", FSLogger.GetEnumName(eventType));
                SubscribeEvent(eventType);
            }
        }

        public void Unsubscribe(HybridcastEvent eventType, IHybridcastEventListener handler)
        {
            lock (hybridcastEventListenerList)
            {
                if (hybridcastEventListenerList.ContainsKey(eventType))
                {
                    // Only acts on a handler actually registered for this type; unknown handlers
                    // or types leave everything unchanged.
                    if (hybridcastEventListenerList[eventType].Find(item => Ext.Get<IHybridcastEventListener>(item) == handler) != null)
                    {
                        hybridcastEventListenerList[eventType].RemoveAll(item => Ext.Get<IHybridcastEventListener>(item) == handler);
                        // Also prunes entries for which Ext.Get yields null, so the count below
                        // covers only live listeners.
                        hybridcastEventListenerList[eventType].RemoveAll(item => Ext.Get<IHybridcastEventListener>(item) == null);
                        FSLogger.DebugC("Unsubscribe [{0}] {1} Total : {2}", FSLogger.GetEnumName(eventType), handler?.ToString(), hybridcastEventListenerList[eventType].Count);

                        // With no entries left the platform subscription is released and the key
                        // removed, so a later Subscribe starts again with needsCreate true.
                        if (hybridcastEventListenerList[eventType].Count == 0)
                        {
                            UnsubscribeEvent(eventType);
                            hybridcastEventListenerList.Remove(eventType);
                        }
                    }
                }
            }
        }

        private void SetEventHandler()
        {
            // Only the first successful call fetches the API and registers the callback; later
            // calls return at once.
            if (eventSubscriberAPI == null)
            {
                eventSubscriberAPI = HybridcastAPIFactory.GetEventSubscriber();
            }
            else
            {
                return;
            }

            if (eventSubscriberAPI == null)
            {
                FSLogger.ErrorC("Can't get EventSubscriber API.");
                return;
            }
            else
            {
                eventSubscriberAPI.SetEventHandler(OnHybridcastEventReceived);
            }
        }

        private void SubscribeEvent(HybridcastEvent signalType)
        {
            if (eventSubscriberAPI == null)
            {
                // If the API is still missing, nothing is subscribed and the type waits in the
                // dictionary for the next Subscribe.
                SetEventHandler();
                if (eventSubscriberAPI == null)
                {
                    return;
                }
                // Types whose entries were added while the API was missing are subscribed now.
                List<HybridcastEvent> pending;
                lock (hybridcastEventListenerList)
                {
                    pending = new List<HybridcastEvent>(hybridcastEventListenerList.Keys);
                }
                foreach (HybridcastEvent type in pending)
                {
                    eventSubscriberAPI.SubscribeEvent(type);
                }
                // Subscribe adds the key before calling here, so signalType is normally in
                // pending; returning avoids subscribing it twice. Example: A and B are added while
                // the API is missing, then Subscribe(C) finds the API, subscribes A, B and C, and
                // returns here.
                if (pending.Contains(signalType))
                {
                    return;
                }
            }
            eventSubscriberAPI.SubscribeEvent(signalType);
        }

        private void UnsubscribeEvent(HybridcastEvent signalType)
        {
            if (eventSubscriberAPI != null)
            {
                eventSubscriberAPI.UnsubscribeEvent(signalType);
            }
        }

        private void OnHybridcastEventReceived(HybridcastEvent eventName, int param1, int param2, int param3)
        {
            FSLogger.DebugC("Event Received [EVENT] {0}, param1: {1}, param2: {2}, param3: {3}", FSLogger.GetEnumName(eventName), param1, param2, param3);
            // Exceptions from Notify are logged here rather than passed back into the platform
            // callback.
            try
            {
                Notify(eventName, param1, param2, param3);
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
            }
        }

        private void Notify(HybridcastEvent type, int param1, int param2, int param3)
        {
            // Snapshot filled under the lock so that listener calls happen after the lock is
            // released.
            List<IHybridcastEventListener> listeners = new List<IHybridcastEventListener>();

            lock (hybridcastEventListenerList)
            {
                List<WeakReference<IHybridcastEventListener>> outList;
                if (hybridcastEventListenerList.TryGetValue(type, out outList))
                {
                    foreach (WeakReference<IHybridcastEventListener> item in outList)
                    {
                        IHybridcastEventListener listener;
                        // A collected listener yields null and is skipped.
                        item.TryGetTarget(out listener);
                        if (listener != null)
                        {
                            if (!listeners.Contains(listener))
                            {
                                FSLogger.DebugC(" Add [{0}]:: {1}", FSLogger.GetEnumName(type), listener?.ToString());
                                listeners.Add(listener);
                            }
                        }
                    }
                }
            }

            foreach (IHybridcastEventListener listener in listeners)
            {
                // Each listener gets its own HybridcastEventArgs, built inside the delegate handed
                // to FSEventManager.Send.
                FSEventManager.Send(o =>
                {
                    listener.OnHybridcastEvent(new HybridcastEventArgs(type, param1, param2, param3));
                });
            }
        }
    }
}
