using System.Threading;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>
    /// Keeps the synchronization context of the main loop, so that work started on other threads
    /// (the exit timer) can be posted back to it.
    /// </summary>
    class MainContextHandler
    {
        public static MainContextHandler Instance { get; } = new MainContextHandler();

        private SynchronizationContext mainContext = null;

        private MainContextHandler()
        {
        }

        /// <summary>Stores the context of the calling thread; call it on the main loop.</summary>
        public void SetMainContext()
        {
            mainContext = SynchronizationContext.Current;
            ComUtil.LOGI("main context set:" + (mainContext != null));
        }

        /// <summary>The stored context, null before SetMainContext.</summary>
        public SynchronizationContext GetMainContext()
        {
            return mainContext;
        }
    }
}
