using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.Flux.SAF
{
    /// <summary>
    /// Named events between the parts of an app: handlers subscribe to a name with On, leave with
    /// Remove, and Trigger calls every handler of the name, in the order they subscribed, on the
    /// calling thread.
    /// </summary>
    public static class EventMediator
    {
        private static readonly Dictionary<string, _EventHandler> eventTable = new Dictionary<string, _EventHandler>();

        /// <summary>
        /// Subscribing the same handler twice adds it twice, and it then runs twice per trigger.
        /// </summary>
        public static void On(string eventName, _EventHandler eh)
        {
            lock (eventTable)
            {
                if (eventTable.ContainsKey(eventName))
                {
                    eventTable[eventName] += eh;
                }
                else
                {
                    SAFLogger.Log("Register new event: " + eventName);
                    eventTable.Add(eventName, eh);
                }
            }
        }

        /// <summary>
        /// Removes one occurrence of the handler; the name is dropped when no handler is left.
        /// </summary>
        public static void Remove(string eventName, _EventHandler eh)
        {
            lock (eventTable)
            {
                if (eventTable.TryGetValue(eventName, out _EventHandler handlers))
                {
                    handlers -= eh;
                    if (handlers == null)
                    {
                        eventTable.Remove(eventName);
                    }
                    else
                    {
                        eventTable[eventName] = handlers;
                    }
                }
                else
                {
                    SAFLogger.Log("Can not find event: " + eventName);
                }
            }
        }

        /// <summary>
        /// One handler's exception is logged and does not stop the handlers after it. A name
        /// nobody listens to is only logged.
        /// </summary>
        public static void Trigger(string eventName, object o = null)
        {
            Delegate[] invokeList = null;
            lock (eventTable)
            {
                if (eventTable.TryGetValue(eventName, out _EventHandler handlers) && handlers != null)
                {
                    invokeList = handlers.GetInvocationList();
                }
            }

            if (invokeList == null)
            {
                SAFLogger.Log("No handler for event: " + eventName);
                return;
            }

            SAFLogger.Log("Trigger event: " + eventName + ", handler count: " + invokeList.Length);
            foreach (Delegate invoke in invokeList)
            {
                try
                {
                    ((_EventHandler)invoke)(o);
                }
                catch (Exception e)
                {
                    SAFLogger.E("Invoke exception in " + eventName + ": " + e);
                }
            }
        }
    }
}
