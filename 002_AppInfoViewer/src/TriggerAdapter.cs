using System;
using Tizen.Applications;

namespace AppInfoViewer
{
    /// <summary>
    /// Hands the platform's app launch and termination events on to the viewer's handlers; one
    /// instance listens for the whole app.
    /// </summary>
    class TriggerAdapter
    {
        private static TriggerAdapter instance;

        public static TriggerAdapter Instance => instance ??= new TriggerAdapter();

        public event EventHandler<ApplicationLaunchedEventArgs> ApplicationLaunchedHandler;
        public event EventHandler<ApplicationTerminatedEventArgs> ApplicationTerminatedHandler;

        private TriggerAdapter()
        {
            ApplicationManager.ApplicationLaunched += (s, e) => ApplicationLaunchedHandler?.Invoke(s, e);
            ApplicationManager.ApplicationTerminated += (s, e) => ApplicationTerminatedHandler?.Invoke(s, e);
        }
    }
}
