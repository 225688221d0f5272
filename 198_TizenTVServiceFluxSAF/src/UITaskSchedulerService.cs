/*
 * Captures, once per process, the thread that first touches this class as the UI thread, along
 * with a TaskScheduler bound to that thread's synchronization context, and hands both out through
 * the singleton Instance.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Tizen.TV.Service.Flux.SAF
{
    /// <summary>
    /// TaskSchedulerService该服务类，负责为Task返回UI线程下的TaskFactory。
    /// </summary>
    public class UITaskSchedulerService : IUITaskSchedulerService
    {
        private static readonly UITaskSchedulerService InstanceField;
        private static readonly TaskScheduler TaskSchedulerUI;
        private static readonly Thread GuiThread;

        static UITaskSchedulerService()
        {
            InstanceField = new UITaskSchedulerService();
            // FromCurrentSynchronizationContext needs a current context, so a Tizen context is
            // installed for this thread first.
            if (SynchronizationContext.Current == null)
            {
                //为UI线程创建同步上下文
                Tizen.Applications.TizenSynchronizationContext.Initialize();
            }

            GuiThread = Thread.CurrentThread;
            try
            {
                // If this throws, the scheduler stays null and GetUITaskScheduler returns null.
                TaskSchedulerUI = TaskScheduler.FromCurrentSynchronizationContext();
            }
            catch (System.Exception e)
            {
                SAFLogger.Log("TaskScheduler.fromCurrentSynchronizationcontext = " + e.Message);
            }
        }

        public static UITaskSchedulerService Instance
        {
            get
            {
                return InstanceField;
            }
        }

        public TaskScheduler GetUITaskScheduler()
        {
            return TaskSchedulerUI;
        }

        public Thread GetUIThread()
        {
            return GuiThread;
        }

        public bool IsOnUIThread()
        {
            return GuiThread == Thread.CurrentThread;
        }
    }
}
