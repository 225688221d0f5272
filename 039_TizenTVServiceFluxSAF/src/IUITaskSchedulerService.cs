using System.Threading;
using System.Threading.Tasks;

namespace Tizen.TV.Service.Flux.SAF
{
    /// <summary>
    /// The UI thread and the task scheduler that runs work on it.
    /// </summary>
    public interface IUITaskSchedulerService
    {
        TaskScheduler GetUITaskScheduler();

        Thread GetUIThread();

        bool IsOnUIThread();
    }
}
