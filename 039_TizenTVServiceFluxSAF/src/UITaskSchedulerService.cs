/*
 * A static constructor, run on first use of the type, records the calling thread as the GUI thread
 * and builds a TaskScheduler from that thread's SynchronizationContext. If the thread has no
 * context, TizenSynchronizationContext is installed first.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using Tizen.Applications;

namespace Tizen.TV.Service.Flux.SAF
{
    public class UITaskSchedulerService : IUITaskSchedulerService
    {
        private static readonly UITaskSchedulerService InstanceField;
        private static readonly TaskScheduler TaskSchedulerUI;
        private static readonly Thread GuiThread;

        static UITaskSchedulerService()
        {
            InstanceField = new UITaskSchedulerService();
            if(SynchronizationContext.Current == null)
            {
                TizenSynchronizationContext.Initialize();
            }
       
            GuiThread = Thread.CurrentThread;
            
            try
            {                
                // If this throws, the error is logged and TaskSchedulerUI stays null, so
                // GetUITaskScheduler then returns null.
                TaskSchedulerUI = TaskScheduler.FromCurrentSynchronizationContext();
            }
            catch(Exception e)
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
            // Compares thread identity, so this is true only on the thread that first used this
            // type.
            return GuiThread == Thread.CurrentThread;
        }
    }
}
