/*
 * Runs a Tizen service application whose only work happens on app control requests. Main starts
 * the app loop, disposes it once Run returns, and logs any exception. Each request reads the
 * integer vconf key "db/sdk/develop/mode". A nonzero value creates one DotnetPolicyChecker, kept
 * in a field for the life of the process, and a zero value exits the service.
 */
using System;
using Tizen.Applications;
using Tizen.TV.System;

namespace DotnetPolicyChecker
{
    public class Program : ServiceApplication
    {
        /// <summary>
        /// Created on the first request that sees a nonzero mode, and reused by every later
        /// request.
        /// </summary>
        DotnetPolicyChecker dotnetPolicyChecker = null;

        protected override void OnCreate()
        {
            Tizen.Log.Info(ComData.LogTag, "OnCreate is called");
            base.OnCreate();
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            Tizen.Log.Info(ComData.LogTag, "OnAppControlRecevied is called");
            int sdbMode;
            Vconf.GetInt("db/sdk/develop/mode", out sdbMode);

            // Any nonzero value, such as 1 or -1, is treated as on.
            if(sdbMode != 0)
            {
                Tizen.Log.Info(ComData.LogTag, "sdbMode is On. - " + sdbMode);
                if (dotnetPolicyChecker == null)
                {
                    dotnetPolicyChecker = new DotnetPolicyChecker();
                }
            }
            else
            {
                Tizen.Log.Info(ComData.LogTag, "sdbMode is OFF. - Exit" + sdbMode);
                // Exit only requests termination, so the base handler below still runs for this
                // request.
                this.Exit();
            }
            base.OnAppControlReceived(e);
        }
        protected override void OnTerminate()
        {
            Tizen.Log.Info(ComData.LogTag, "OnTerminate is called");
            base.OnTerminate();
        }

        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            base.OnLowMemory(e);
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            base.OnLocaleChanged(e);
        }

        static void Main(string[] args)
        {
            Tizen.Log.Info(ComData.LogTag, "Main()");
            try
            {
                Program app = new Program();
                app.Run(args);
                // Run blocks in the main loop until the service exits, so Dispose runs after that.
                app.Dispose();
            }
            catch (Exception e)
            {
                // An exception from construction, Run or Dispose is logged at Info level, and Main
                // then returns normally.
                Tizen.Log.Info(ComData.LogTag, "Fail to Run : " + e.Message);
            }
        }
    }
}
