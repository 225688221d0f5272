/*
 * Entry point of the service application: Main runs the platform's service loop, and OnCreate
 * builds the HybridAOTManager, which then watches for requests and ends the application itself
 * after idling. The app-control and terminate callbacks only log and pass on to the base class.
 */
using System;
using Tizen;
using Tizen.Applications;

namespace HybridAOTManager
{
    public class Program : ServiceApplication
    {
        HybridAOTManager hybridAOTManager;

        protected override void OnCreate()
        {
            Log.Info(ComData.LogTag, "OnCreate is called");
            hybridAOTManager = new HybridAOTManager();
            base.OnCreate();
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            Log.Info(ComData.LogTag, "OnAppControlRecevied is called");
            base.OnAppControlReceived(e);
        }

        protected override void OnTerminate()
        {
            Log.Info(ComData.LogTag, "OnTerminate is called");
            base.OnTerminate();
        }

        static void Main(string[] args)
        {
            Log.Info(ComData.LogTag, "Main()");
            try
            {
                var app = new Program();
                app.Run(args);
                // Run blocks until the application exits, and the app is disposed afterwards; any
                // exception is logged and not rethrown.
                app.Dispose();
            }
            catch (Exception e)
            {
                Log.Error(ComData.LogTag, "Fail to Run : " + e.Message);
            }
        }
    }
}
