using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Runs callbacks on the UI thread. A high-priority callback is posted to the UI thread at
    /// once; the others wait in two queues, middle before low, and are run in batches that stop
    /// after 10 ms (or when the break handler asks) so that other UI work runs between batches.
    /// </summary>
    public static class FSEventManager
    {
        /// <summary>
        /// The data a callback gets: the object it is for and the values sent with it.
        /// </summary>
        public class Object
        {
            public Object(object ud = null, params object[] param)
            {
                userdata = ud;
                this.param = param ?? new object[0];
            }

            public object userdata;
            public object[] param;
        }

        /// <summary>
        /// When a callback runs. The many names are the ones the callers use for the three levels.
        /// </summary>
        public enum Priority
        {
            High = 0,
            Middle = 1,
            Low = 2,

            HIGH = High,
            HIGHER = High,
            HighShortWork = High,
            Imidiately = High,
            Urgent = High,
            urgent = High,
            DIRECT = High,
            INPUT = High,
            SLIDE_IN = High,

            MIDDLE = Middle,
            MID = Middle,
            Mid = Middle,
            MID_PRI_ = Middle,
            Medium = Middle,
            MEDIUM = Middle,
            NORMAL = Middle,
            Normal = Middle,

            LOW = Low,
            Default = Low,
            DEFAULT = Low,
            FS_EVENT_PRIORITY_DEFAULT = Low,
            Post = Low,
            DATABASE_EVENT = Low,
            MID_PRI_1 = Middle,
            // The name Multi View (037) gives a focus move: ordinary work.
            FocusNormal = Middle,
        }

        public delegate void FunctionCallback<in T>(T obj);

        /// <summary>
        /// Asked between the callbacks of a batch; true ends the batch.
        /// </summary>
        public delegate bool EventBreakHandler();

        private static readonly Queue<Action> delayedQueue = new Queue<Action>();
        private static readonly Queue<Action> delayedQueueMid = new Queue<Action>();

        /// <summary>Nanoseconds a batch may take.</summary>
        private static long eventProcessTimeout = 10000000;

        private static SynchronizationContext uiSynchronizationContext = null;
        private static EventBreakHandler eventBreakHandler = null;

        private static long Nanoseconds()
        {
            return (long)(Stopwatch.GetTimestamp() * (1000000000.0 / Stopwatch.Frequency));
        }

        /// <summary>
        /// Must run on the UI thread: callbacks are posted to the context found here.
        /// </summary>
        public static void Initialize()
        {
            if (SynchronizationContext.Current == null)
            {
                TizenSynchronizationContext.Initialize();
            }
            uiSynchronizationContext = SynchronizationContext.Current;
        }

        public static void SetEventBreakHandler(EventBreakHandler handler)
        {
            if (handler == null)
            {
                return;
            }
            eventBreakHandler = handler;
            // With a break handler the handler ends batches; the time limit becomes 1 s.
            eventProcessTimeout = 1000000000;
        }

        public static void Send(FunctionCallback<Object> callback, Object obj = null, Priority priority = Priority.Low, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            Send<Object>(callback, obj, priority, memberName, sourceFilePath, sourceLineNumber);
        }

        public static void Send<T>(FunctionCallback<T> callback, T obj = default, Priority priority = Priority.Low, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            if (callback == null)
            {
                return;
            }
            Action action = () => callback(obj);

            if (priority == Priority.High)
            {
                Post(action);
            }
            else
            {
                SendDelayedEvent(action, priority);
            }
        }

        private static void Post(Action action)
        {
            var context = uiSynchronizationContext;
            if (context == null)
            {
                // Not initialized yet: the app's main loop runs the callback.
                context = uiSynchronizationContext = new TizenSynchronizationContext();
            }
            context.Post(_ => action(), null);
        }

        private static void SendDelayedEvent(Action action, Priority priority)
        {
            lock (delayedQueue)
            {
                if (priority == Priority.Middle)
                {
                    delayedQueueMid.Enqueue(action);
                }
                else
                {
                    delayedQueue.Enqueue(action);
                }

                // A batch is posted only for the first waiting callback; a running batch posts the
                // next one itself.
                if (delayedQueue.Count + delayedQueueMid.Count == 1)
                {
                    Post(CheckDelayedEvents);
                }
            }
        }

        private static bool CheckContinue(long starttime)
        {
            bool timeContinue = Nanoseconds() - starttime < eventProcessTimeout;
            var handler = eventBreakHandler;
            if (handler != null)
            {
                return !handler() && timeContinue;
            }
            return timeContinue;
        }

        private static void CheckDelayedEvents()
        {
            long starttime = Nanoseconds();
            while (true)
            {
                Action action = null;
                lock (delayedQueue)
                {
                    if (delayedQueueMid.Count > 0)
                    {
                        action = delayedQueueMid.Dequeue();
                    }
                    else if (delayedQueue.Count > 0)
                    {
                        action = delayedQueue.Dequeue();
                    }
                }

                if (action == null)
                {
                    break;
                }
                // Runs outside the lock, so a callback can send more.
                action();

                if (!CheckContinue(starttime))
                {
                    break;
                }
            }

            lock (delayedQueue)
            {
                if (delayedQueue.Count + delayedQueueMid.Count > 0)
                {
                    Post(CheckDelayedEvents);
                }
            }
        }
    }
}
