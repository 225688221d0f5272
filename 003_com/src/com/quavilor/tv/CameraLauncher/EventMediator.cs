using System;
using System.Collections.Generic;
using Tizen;

namespace com.quavilor.tv.CameraLauncher
{
    /// <summary>
    /// A process-wide publish/subscribe hub keyed by event name. It has no locking, so all calls
    /// are expected on one thread.
    /// </summary>
    public static class EventMediator
    {
        private static Dictionary<string, Action<object>> eventTable = new Dictionary<string, Action<object>>();

        /// <summary>
        /// Registers an object by eventName.
        /// </summary>
        /// <param name="eventName">The action name used for checking if it can be deregistered</param>
        /// <param name="handler">The action you want to register</param>
        public static void On(string eventName, Action<object> handler)
        {
            // Multiple handlers for one name are chained into a single multicast delegate; adding
            // the same handler twice makes it run twice.
            if (eventTable.ContainsKey(eventName))
            {
                eventTable[eventName] += handler;
            }
            else
            {
                Log.Info(Constants.TAG, "Register new event: " + eventName);
                eventTable.Add(eventName, handler);

            }
        }

        /// <summary>
        /// Remove a specific object by event name.
        /// </summary>
        /// <param name="eventName">The action name to which the remove is applied</param>
        /// <param name="handler">The action you want to remove</param>
        public static void Remove(string eventName, Action<object> handler = null)
        {
            if (eventTable.ContainsKey(eventName))
            {
                // Removing the last handler leaves null, so the key is dropped to keep IsOn and
                // Trigger from finding an empty entry.
                eventTable[eventName] -= handler;

                if (eventTable[eventName] == null)
                {
                    Log.Info(Constants.TAG, "Empty handler, remove event: " + eventName);
                    eventTable.Remove(eventName);
                }
            }
            else
            {
                Log.Info(Constants.TAG, "Can not find event: " + eventName);
            }
        }

        /// <summary>
        /// This is a method to find events
        /// </summary>
        /// <param name="eventName">The action name to be triggered</param>
        /// <returns>returns boolean value meaning existing event, checks whether the event has been registered in the EventMediator.</returns>
        public static bool IsOn(string eventName)
        {
            if (eventTable.ContainsKey(eventName) == true && eventTable[eventName] != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// synchronized version of Trigger
        /// </summary>
        /// <param name="eventName">The action (string)</param>
        /// <param name="o">target object</param>
        /// <typeparam name="T">type of object can be accepted (string, int, byte[], object..)</typeparam>
        /// <returns>true if success, but false if no event exists or Action is null</returns>
        public static bool TriggerSync<T>(string eventName, T o)
        {
            Log.Info(Constants.TAG, "TriggerSync event: " + eventName);
            if (eventTable.ContainsKey(eventName) == true && eventTable[eventName] != null)
            {
                // Taking a snapshot of the invocation list lets one handler fail without stopping
                // the others.
                Delegate[] ds = eventTable[eventName].GetInvocationList();
                Log.Info(Constants.TAG, "Find handler count: " + ds.Length);
                foreach (Delegate d in ds)
                {
                    try
                    {
                        // Every stored handler takes object, so the payload is passed boxed; a
                        // handler that throws is only skipped and logged.
                        Action<object> action = (Action<object>)d;
                        Log.Info(Constants.TAG, "action: " + action);
                        action(o);
                    }
                    catch (Exception e)
                    {
                        Log.Info(Constants.TAG, "Invoke exception: " + e.Message);
                        Log.Info(Constants.TAG, "Trace: " + e.StackTrace);
                    }
                }
                // Returns true even when every handler threw; false means only that nothing was
                // registered.
                return true;
            }
            else
            {
                Log.Info(Constants.TAG, "Can not find event handler: " + eventName);
                return false;
            }

        }

        /// <summary>
        /// Trigger the Action by delegate with mediator.
        /// </summary>
        /// <param name="eventName">The action (string)</param>
        /// <param name="o">target object</param>
        /// <typeparam name="T">type of object can be accepted (string, int, byte[], object..)</typeparam>
        /// <returns>true if success, but false if no event exists or Action is null</returns>
        /// <summary>Raises the event with no data (or an untyped one).</summary>
        public static bool Trigger(string eventName, object o = null)
        {
            return Trigger<object>(eventName, o);
        }

        public static bool Trigger<T>(string eventName, T o)
        {
            Log.Info(Constants.TAG, "Trigger event: " + eventName);
            if (eventTable.ContainsKey(eventName) == true && eventTable[eventName] != null)
            {
                Delegate[] ds = eventTable[eventName].GetInvocationList();
                Log.Info(Constants.TAG, "Find handler count: " + ds.Length);
                foreach (Delegate d in ds)
                {
                    try
                    {
                        Action<object> handler = (Action<object>)d;
                        Action<T> action = value => handler(value);
                        // Unlike TriggerSync, the handler is handed to CLEventManager instead of
                        // being called directly here.
                        CLEventManager.Send<T>(action, o);
                    }
                    catch (Exception e)
                    {
                        Log.Info(Constants.TAG, "Invoke exception: " + e.Message);
                        Log.Info(Constants.TAG, "Trace: " + e.StackTrace);
                    }
                }
                return true;
            }
            else
            {
                Log.Info(Constants.TAG, "Can not find event handler: " + eventName);
                return false;
            }

        }
    }
}
