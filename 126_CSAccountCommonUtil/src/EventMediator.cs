/*
 * Keeps one process-wide table from event-name strings to multicast _EventHandler delegates, so
 * publishers and subscribers meet by name alone. On adds a handler to a name's chain and creates
 * the entry on first use. Remove strips a handler and drops the entry once its chain is empty.
 * Trigger calls each handler in the chain with one object argument.
 */
using CSAccount.Common_Util;
using System;
using System.Collections.Concurrent;

namespace CSAccount.Common_Util
{
    public static class EventMediator
    {
        private static readonly ConcurrentDictionary<string, _EventHandler> eventTable = new ConcurrentDictionary<string, _EventHandler>();

        public static void On(string eventName, _EventHandler eh)
        {
            if (eventTable.ContainsKey(eventName))
            {
                SSOLogger.Info("Add event: " + eventName);
                // Delegate += appends, so adding the same handler twice makes it run twice per
                // Trigger.
                eventTable[eventName] += eh;
            }
            else
            {
                SSOLogger.Info("Register new event: " + eventName);
                eventTable.TryAdd(eventName, eh);
            }
        }

        public static void Remove(string eventName, _EventHandler eh)
        {
            try
            {
                if (eventTable.ContainsKey(eventName))
                {
                    SSOLogger.Info("remove event from: " + eventName + " ");
                    if (eventTable[eventName] != null)
                    {
                        // Delegate -= removes only the last matching occurrence, so a handler
                        // added twice needs two Remove calls.
                        eventTable[eventName] -= eh;
                    }

                    // Once the chain becomes null the key is dropped, so a later Trigger on this
                    // name logs it as not found.
                    if (eventTable[eventName] == null)
                    {
                        SSOLogger.Info("Empty handler, remove event: " + eventName + " ");
                        _EventHandler eventHandler;
                        eventTable.TryRemove(eventName, out eventHandler);
                    }
                }
                else
                {
                    SSOLogger.Err("Can not find event: " + eventName);
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message);
            }
        }

        public static void Trigger(string eventName, object o = null)
        {
            SSOLogger.Info("Trigger event: " + eventName);
            if (eventTable.ContainsKey(eventName) && eventTable[eventName] != null)
            {
                // The invocation list is taken before any call, and each handler gets its own try,
                // so a throwing handler is logged and the rest still run.
                Delegate[] invokeList = eventTable[eventName].GetInvocationList();
                SSOLogger.Info(string.Format("Find handler count: {0}", invokeList?.Length));

                if (invokeList != null && invokeList.Length > 0)
                {
                    foreach (Delegate invoke in invokeList)
                    {
                        try
                        {
                            ((_EventHandler)invoke)(o);
                        }
                        catch (Exception e)
                        {
                            SSOLogger.Info("Invoke exception: " + e.Message);
                            SSOLogger.Info("trace: " + e.StackTrace);
                        }
                    }
                }
            }
            else
            {
                SSOLogger.Err("Can not find event: " + eventName);
            }
        }
    }
}
