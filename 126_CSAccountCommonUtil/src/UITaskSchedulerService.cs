/*
 * Captures, once per process, the thread that first touches this class and a TaskScheduler bound
 * to that thread's synchronization context. Callers can then queue work onto that thread or check
 * whether they are already running on it.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using Tizen.Applications;

namespace CSAccount.Common_Util
{
    public class UITaskSchedulerService
    {
        private static readonly UITaskSchedulerService instance;
        private static readonly TaskScheduler TaskSchedulerUI;
        private static readonly Thread GuiThread;

        static UITaskSchedulerService()
        {
            instance = new UITaskSchedulerService();

            // FromCurrentSynchronizationContext throws when there is no current context, so a
            // Tizen context is installed first if none exists.
            if (SynchronizationContext.Current == null)
                TizenSynchronizationContext.Initialize();

            GuiThread = Thread.CurrentThread;
            try
            {
                TaskSchedulerUI = TaskScheduler.FromCurrentSynchronizationContext();
            }
            catch (Exception e)
            {
                // After this failure TaskSchedulerUI stays null, so GetUITaskScheduler returns
                // null.
                SSOLogger.Err("TaskScheduler.fromCurrentSynchronizationcontext = " + e.Message);
            }
        }

        public static UITaskSchedulerService Instance
        {
            get
            {
                return instance;
            }
        }

        public static TaskScheduler GetUITaskScheduler()
        {
            return TaskSchedulerUI;
        }

        public static Thread GetUIThread()
        {
            return GuiThread;
        }

        public static bool IsOnUIThread()
        {
            return GuiThread == Thread.CurrentThread;
        }

        public UITaskSchedulerService()
        {
        }
    }
}
