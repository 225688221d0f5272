/*
 * Keeps one process-wide table from event name to a combined handler delegate, so code can
 * subscribe with On, unsubscribe with Remove and publish with Trigger without holding references
 * to each other. Trigger passes one optional object to each handler of the named event, and names
 * are matched exactly as dictionary keys.
 */
using System;
using System.Collections.Generic;

namespace com.quavilor.tv.remoteguide
{
    public static class EventMediator
    {
        private static Dictionary<String, _EventHandler> eventTable = new Dictionary<String, _EventHandler>();

        // register a new event or add new action to registered event
        public static void On(String eventName, _EventHandler eh)
        {
            if (eventTable.ContainsKey(eventName))
            {
                // Combining appends, so a handler added twice runs twice per trigger and needs two
                // Remove calls.
                eventTable[eventName] += eh;
            }
            else
            {
                Logger.Info("Register new event: " + eventName);
                eventTable.Add(eventName, eh);
            }
        }

        // remove the action from registered event, maybe event will be removed when action list is empty
        public static void Remove(String eventName, _EventHandler eh)
        {
            if (eventTable.ContainsKey(eventName))
            {
                eventTable[eventName] -= eh;
                // Subtracting the last remaining handler yields null, so the key is dropped and a
                // later On logs it as new again.
                if (eventTable[eventName] == null)
                {
                    Logger.Info(String.Format("Empty handler, remove event: {0} ", eventName));
                    eventTable.Remove(eventName);
                }
            }
            else
            {
                Logger.Error("Can not find event: " + eventName);
            }
        }

        // trigger the event
        public static void Trigger(String eventName, object o = null)
        {
            Logger.Info("Trigger event: " + eventName);
            if (eventTable.ContainsKey(eventName))
            {
                if (eventTable[eventName] != null)
                {
                    // The invocation list is a snapshot, so handlers that a running handler adds
                    // or removes take effect only on the next Trigger.
                    Delegate[] funcList = eventTable[eventName].GetInvocationList();
                    Logger.Info("Find handler count: " + funcList.Length.ToString());
                    foreach (Delegate f in funcList)
                    {
                        // Each handler is called separately, so one that throws is logged and the
                        // rest still run; exceptions never reach the caller.
                        try
                        {
                            ((_EventHandler)f).Invoke(o);
                        }
                        catch (System.Exception ex)
                        {
                            Logger.Error("Invoke exception: " + ex.Message);
                            Logger.Error("trace: " + ex.StackTrace);
                        }
                    }
                    return;
                }
            }
            // Reached for an unknown name and also for a key holding null, such as one first
            // registered with a null handler.
            Logger.Error("Can not find event: " + eventName);
        }
    }
}
