/*
 * Wraps thread and task creation. The ThreadStart overloads create and start a Thread in one call
 * and hand it back. The StartNewTask overloads queue work with Task.Factory.StartNew and can chain
 * a continuation, optionally run on the UI scheduler from UITaskSchedulerService.
 */
using System;
using System.Threading;
using System.Threading.Tasks;


namespace Tizen.TV.Service.Flux.SAF
{
    /// <summary>
    /// Thread and Task utilities
    /// </summary>
    public static class ThreadMgr
    {
        /// <summary>
        /// Thread Start
        /// </summary>
        public static Thread ThreadStart(ThreadStart tm)
        {
            // Threads made this way are foreground threads by default, so a running one keeps the
            // process alive until it finishes.
            Thread t = new Thread(tm);
            t.Start();

            return t;
        }

        /// <summary>
        /// Thread Start
        /// </summary>
        public static Thread ThreadStart(ParameterizedThreadStart tm, object o)
        {
            Thread t = new Thread(tm);
            t.Start(o);

            return t;
        }

        /// <summary>
        /// Run Action Task
        /// </summary>
        public static void StartNewTask(Action action, Action<Task> continuationAction, bool processInUITaskScheduler= false)
        {
            var task = Task.Factory.StartNew(action);

            if ( processInUITaskScheduler )
            {
                // ContinueWith without options runs the continuation whether the action completed,
                // faulted or was cancelled; the continuation task itself is not returned to the
                // caller.
                task.ContinueWith(continuationAction, UITaskSchedulerService.Instance.GetUITaskScheduler());
            }
            else
            {
                task.ContinueWith(continuationAction);
            }
        }

        /// <summary>
        /// Run Action Task
        /// </summary>
        public static Task StartNewTask(Action action)
        {
            var task = Task.Factory.StartNew(action);
            return task;
        }

        /// <summary>
        /// Run Function Task
        /// </summary>
        public static Task<TResult> StartNewTask<TResult>(Func<TResult> function, Action<Task<TResult>> continuationAction)
        {
            var task = Task.Factory.StartNew(function);

            if (continuationAction != null)
            {
                // The returned task is the original one, so waiting on it does not wait for this
                // continuation, which always runs on the UI scheduler.
                task.ContinueWith(continuationAction, UITaskSchedulerService.Instance.GetUITaskScheduler());
            }
            return task;
        }

        /// <summary>
        /// Run Function Task
        /// </summary>
        public static Task<TResult> StartNewTask<TResult>(Func<TResult> function)
        {
            var task = Task.Factory.StartNew(function);
            return task;
        }

    }
}
