using Com.Quavilor.TV.ArtApp.DataManagement;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Captures the main thread identity so other code can test it or post work to it.
    /// </summary>
    public class MainThreadUtil
    {
        /// <summary>
        /// Managed Thread Id of main thread. This is used to check if current thread is main thread
        /// </summary>
        public static int MainThreadId { get; private set; }

        /// <summary>
        /// Synchronization context of main thread. This can be used to call main thread
        /// </summary>
        public static SynchronizationContext MainContext { get; private set; }

        /// <summary>
        /// Initialize main thread Id and context. Should be called from main thread
        /// </summary>
        public static void Initialize()
        {
            ArtLog.E("MainThreadUtil Initialize");
            // Only correct when called on the main thread; from another thread the ID and context
            // belong to that thread.
            MainThreadId = Thread.CurrentThread.ManagedThreadId;
            // Null if the caller has no synchronization context set, so MainContext can be null.
            MainContext = SynchronizationContext.Current;
        }
    }
}
