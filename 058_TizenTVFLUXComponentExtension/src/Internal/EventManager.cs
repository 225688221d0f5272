/*
 * Runs callbacks on the UI thread through the SynchronizationContext captured by Initialize, which
 * must be called before anything is sent because every post goes through it. High-priority
 * callbacks are posted directly. Mid and Low callbacks wait in two queues that CheckDelayedEvents
 * drains in timed passes, Mid first, reposting itself while work remains. Idle actions are grouped
 * by id in a shared dictionary and flushed together by ProcessIdleEventList, which SendIdleEvent
 * schedules as a Low-priority event.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.Applications;
using System.Runtime.CompilerServices;
using System.Diagnostics;

namespace Tizen.TV.FLUX.Component.Extension.Internal
{
    internal class EventManager
    {
        public class Object
        {
            public Object( object ud, params object[] param)
            {
                userdata = ud;
                this.param = param;
            }
            ~Object()
            {
            }
            public object userdata;
            public object[] param;
        };

        /// <summary>
        /// High skips the queues entirely; Mid is always drained ahead of Low, whatever the
        /// declared order of the members.
        /// </summary>
        public enum Priority
        {
            High,
            Low,
            Mid
        };

        public delegate void FunctionCallback<in T>(T obj);
        public delegate bool EventBreakHandler();

        private static Queue<global::System.Action> delayedQueue              = new Queue<global::System.Action> ();
        private static Queue<global::System.Action> delayedQueueMid           = new Queue<global::System.Action> ();
        /// <summary>
        /// Created on the first SendIdleEvent; each id maps to the actions still waiting for the
        /// next flush.
        /// </summary>
        private static Dictionary<uint, List<global::System.Action>> registeredIdleEvents;

        /// <summary>
        /// Per-pass time budget in nanoseconds: 10,000,000 ns is 10 ms, raised to 1 s once a break
        /// handler is set.
        /// </summary>
        private static ulong eventProcessTimeout = 10000000;

        private static SynchronizationContext uiSynchronizationContext = null;
        private static EventBreakHandler eventBreakHandler = null;

        /// <summary>
        /// Returns false once elapsed time reaches the budget or a set break handler returns true;
        /// for example, 12 ms after the start with the 10 ms budget, the pass stops even if the
        /// handler returns false.
        /// </summary>
        private static bool CheckCountine(ulong starttime)
        {
            bool time_continue = SteadyClock.GetNanoseconds() - starttime < eventProcessTimeout;

            if(eventBreakHandler != null)
            {
                return !eventBreakHandler() && time_continue;
            }
            return time_continue;
        }

        private static void CheckDelayedEvents()
        {
            FluxExLogger.DebugP("CheckDelayedEvent");
            ulong starttime = SteadyClock.GetNanoseconds();

            int event_process_count = 0;
            while (true)
            {
                global::System.Action del = null;
                bool has = false;
                lock( delayedQueue)
                {
                    // Process mid-priority events before low-priority events.
                    if (delayedQueueMid.Count > 0)
                    {
                        has = true;
                        event_process_count++;
                        del = delayedQueueMid.Dequeue();
                    }
                    // Process low-priority events in delayedQueue if there are no mid-priority events.
                    else if (delayedQueue.Count > 0)
                    {
                        has = true;
                        event_process_count++;
                        del = delayedQueue.Dequeue();
                    }
                }

                // Execute process the event without lock.
                if (has)
                {
                    // Runs outside the lock so other threads can keep enqueuing while a long
                    // action executes.
                    del();
                }
                // No more event in the queue.
                else
                {
                    break;
                }
                // Do not process any more event for a while to avoid freezing.
                if (CheckCountine(starttime) == false)
                {
                    // The check runs after each action, so every pass handles at least one event
                    // even if the budget is already spent.
                    break;
                }
            }
            long event_process_time = (long)(SteadyClock.GetNanoseconds() - starttime) / 1000000;

            lock( delayedQueue)
            {
                FluxExLogger.DebugP("%d1 events processed / %d2 : %d3 in queue / TIME: %d4", event_process_count, delayedQueueMid.Count, delayedQueue.Count, event_process_time);
                // Process remaining event using Event and idle.
                if( delayedQueue.Count + delayedQueueMid.Count > 0)
                {
                    // Work left over after the budget runs in a fresh post, letting other
                    // UI-thread work run in between.
                    SendCallback((o) => CheckDelayedEvents(), null);
                }
            }
        }

        private static void SendDelayedEvent(global::System.Action action, Priority priority)
        {
            lock (delayedQueue)
            {
                if (priority == Priority.Mid)
                    delayedQueueMid.Enqueue(action);
                else
                    delayedQueue.Enqueue(action);

                // Send a new event only if previous event processing ends.
                if (delayedQueue.Count + delayedQueueMid.Count == 1)
                {
                    // A total of one means both queues were empty before this enqueue, so no drain
                    // is pending; otherwise the drain already in flight will reach this action.
                    FluxExLogger.DebugP("SendCallback : uiSynchronizationContext.Post");
                    SendCallback((o) => CheckDelayedEvents(), null);
                }
            }
        }

        public static void Initialize()
        {
            // Captures whatever context is current on the calling thread, initializing the Tizen
            // one first when the thread has none; later posts run on that context.
            if (SynchronizationContext.Current == null)
            {
                TizenSynchronizationContext.Initialize();
            }
            uiSynchronizationContext = SynchronizationContext.Current;
        }

        public static void SetEventBreakHandler(EventBreakHandler handler)
        {
            // A null handler is ignored, leaving any earlier handler and timeout in place.
            if (handler == null) return;

            FluxExLogger.DebugP("SetEventBreakHandler : %s1", handler.ToString());
            eventBreakHandler = handler;
            if(handler != null)
            {
                eventProcessTimeout = 1000000000;
            }
            else
            {
                eventProcessTimeout = 10000000;
            }
        }

        private static void SendCallback( Action<object> func, object obj)
        {
            uiSynchronizationContext.Post (r => func(r), obj);
        }

        public static void Send<T>(FunctionCallback<T> callback, T obj, Priority priority = Priority.Low, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            Send(callback, obj, true, priority, memberName, sourceFilePath, sourceLineNumber);
        }

        public static void Send<T>(FunctionCallback<T> callback, T obj, bool checkdeadlock, Priority priority = Priority.Low, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            if (priority == Priority.High)
            {
                SendCallback((o) => { callback(obj); }, null);
            }
            else
            {
                SendDelayedEvent( () => { callback(obj); }, priority);
            }
        }

        public static void SendIdleEvent(uint id, global::System.Action action)
        {
            if( registeredIdleEvents == null )
            {
                registeredIdleEvents = new Dictionary<uint, List<global::System.Action> >();
            }

            if( registeredIdleEvents.ContainsKey(id) == false )
            {
                registeredIdleEvents[id] = new List<global::System.Action>();
            }

            // Actions accumulate per id; adding the same action again makes it run once per
            // registration.
            registeredIdleEvents[id].Add( action);

            // Each registration posts a flush; the first flush runs every id's actions, and later
            // ones find the lists empty unless more were added.
            Send<uint>((o)=>ProcessIdleEventList(), id);
        }

        public static void ClearIdleEvents(uint id)
        {
            if (registeredIdleEvents?.ContainsKey(id) ?? false)
            {
                // The key stays with an empty list; an unknown id or a missing dictionary is a
                // no-op.
                registeredIdleEvents[id].Clear();
            }
        }

        private static void ProcessIdleEventList()
        {
            if (registeredIdleEvents == null) return;

            // Iterates a copy of the values so actions that call SendIdleEvent with a new id do
            // not invalidate the enumeration.
            foreach (var actionList in new List<List<global::System.Action>>(registeredIdleEvents.Values))
            {
                // Snapshot before clearing: actions registered while these run land in the emptied
                // list and wait for the next flush.
                var actions = actionList.ToArray();
                // Lists are cleared before running, so each registered action runs at most once per
                // registration.
                actionList.Clear();
                foreach (var action in actions)
                {
                    if (action == null) continue;

                    action();
                }
            }
        }
    }
}
