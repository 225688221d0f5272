using System;
using Tizen.NUI;
using System.Threading.Tasks;
using System.Threading;
using LitJson;

namespace Tizen.TV.Service.Flux.SAF
{
    /// <summary>
    /// Helpers that start work on threads or tasks; none of them wait for the work.
    /// </summary>
    public static class ThreadMgr
    {
        /// <summary>
        /// The thread is started before it is returned, so callers must not call Start again.
        /// </summary>
        public static Thread ThreadStart(ThreadStart tm)
        {
            Thread t1 = new Thread(new ThreadStart(tm));
            t1.Start();
            return t1;
        }

        public static Thread ThreadStart(ParameterizedThreadStart tm, object o)
        {
            Thread t1 = new Thread(tm);
            t1.Start(o);
            return t1;
        }

        /**
        * @note runs an action on a worker thread and then a continuation, optionally on the GUI thread
        * @param[in] System.Action action [requirement: mandatory, range: Action, default: NA]
        * @param[in] System.Action<Task> continuationAction [requirement: mandatory, range: Action<Task>, default: NA]
        * @param[in] bool processInUITaskScheduler - defines switching to UI thread execution [requirement: optional, range: true/false, default: false]
        */
        public static void StartNewTask(Action action,
            Action<Task> continuationAction, bool processInUITaskScheduler = false)
        {
            // Create a new Task to do my business logic.
            Task task = Task.Factory.StartNew(action);
            
            // Start a continueWith to add the result to UI..
            if (processInUITaskScheduler)
            {
                // If the scheduler could not be created it is null, and ContinueWith then throws
                // ArgumentNullException.
                task.ContinueWith(continuationAction, UITaskSchedulerService.Instance.GetUITaskScheduler());
            }
            else
            {
                // Without a scheduler the continuation runs on a thread-pool thread, so it must
                // not touch UI objects.
                task.ContinueWith(continuationAction);
            }
        }

        public static Task StartNewTask(Action action)
        {
            // Create a new Task to do my business logic.
            Task task = Task.Factory.StartNew(action);
            return task;
        }

        /// <summary>
        /// The continuation, when given, always runs on the UI scheduler; the returned task is the
        /// work itself, not the continuation.
        /// </summary>
        public static Task<TResult> StartNewTask<TResult>(Func<TResult> function,
                        Action<Task<TResult>> continuationAction)
        {
            Task<TResult> task = Task.Factory.StartNew<TResult>(function);

            if (continuationAction != null)
            {
                task.ContinueWith(continuationAction, UITaskSchedulerService.Instance.GetUITaskScheduler());
            }

            return task;
        }

        public static Task<TResult> StartNewTask<TResult>(Func<TResult> function)
        {
            Task<TResult> task = Task.Factory.StartNew<TResult>(function);

            return task;
        }
    }

}
