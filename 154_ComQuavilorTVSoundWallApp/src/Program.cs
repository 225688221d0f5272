/*
 * Runs the TV application: startup creates and initializes an AppCore, and the pause, resume and
 * terminate lifecycle events are forwarded to it and reported to HMP through its message
 * controller. App control requests carrying the extra data keys "bmplayer" or "launchstyle" can
 * end the app, and each attaches its own Terminated handler before calling Exit. When the "Active"
 * message fails on resume, a one-second timer retries it until a send succeeds.
 * CommonDefine.sendPauseFlag decides whether pausing reports "Pause".
 */
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.TV.System;
using Tizen.Applications;

namespace Com.Quavilor.TV.SoundWallApp
{
    /// <summary>
    /// Application entry point: creates the AppCore and relays lifecycle and app control events to it.
    /// </summary>
    public class Program : FluxApplication
    {
        private AppCore appCore;
        /// <summary>
        /// Holds the result of the latest "Active" send; the retry timer keeps sending while it is
        /// false.
        /// </summary>
        private bool isSuccessSendingActive = false;
        private Timer activeTimer;

        public Program() : base(NUIApplication.WindowMode.Opaque)
        {
        }

        protected override void OnCreate()
        {
            ComponentEntry.Initialize();
            Logger.Debug("");
            base.OnCreate();

            PrintAppInfo();

            // Create the SoundWallApp
            try
            {
                appCore = new AppCore();
                appCore.Init();
            }
            catch (Exception e)
            {
                Logger.Error("Exception occurred  [" + e.Message + "]");
            }
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            // Requests without an app control are dropped before the base handler sees them.
            if (e.ReceivedAppControl == null)
            {
                return;
            }

            base.OnAppControlReceived(e);

            var receiveAppControl = e.ReceivedAppControl;
            try
            {
                // A missing caller id or missing extra data is logged and the request is ignored.
                if (receiveAppControl == null || receiveAppControl.CallerApplicationId == null || receiveAppControl.ExtraData == null)
                {
                    Logger.Error("From App id: null Error " );
                    return;
                }
                Logger.Debug("From App id: " + receiveAppControl.CallerApplicationId);
                string key = "bmplayer";
                if (receiveAppControl.ExtraData.TryGet(key, out string bmpValue))
                {
                    Logger.Debug("Received message: " + bmpValue + " from BMP by appcontrol");
                    if (bmpValue.Equals("deinit"))
                    {
                        // The BMP termination handler is attached before Exit so it runs on
                        // Terminated, and clearing sendPauseFlag keeps OnPause from sending
                        // "Pause" after this request.
                        this.Terminated += appCore.msgController.TerminatedByBMPHandler;
                        CommonDefine.sendPauseFlag = false;
                        this.Exit();
                    }
                }
                // This key is checked even after a "deinit" request, so one request carrying both
                // keys attaches both Terminated handlers.
                key = "launchstyle";
                if (receiveAppControl.ExtraData.TryGet(key, out string hmpValue))
                {
                    Logger.Debug("Received message: " + hmpValue + " from HMP by appcontrol");
                    if (hmpValue.Equals("exit"))
                    {
                        this.Terminated += TerminatedByHMPHandler;
                        this.Exit();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception occurred  [" + ex.Message + "]");
            }
        }

        private void RegisterActiveTimer()
        {
            uint interval = 1000; // 1000ms = 1s
            activeTimer = new Timer(interval);
            activeTimer.Tick += SendingActiveMessageToHMP;
            activeTimer.Start();
        }

        /// <summary>
        /// Tick handler: returning true keeps the timer running and false stops it. For example, if
        /// the send fails on resume and again on the first tick but succeeds on the second, that
        /// tick still returns true; the third tick then stops and disposes the timer and resets the
        /// flag.
        /// </summary>
        public bool SendingActiveMessageToHMP(object source, Timer.TickEventArgs e)
        {
            if (!isSuccessSendingActive)
            {
                isSuccessSendingActive = appCore.msgController.SendMessageToHMP("Active");
                return true;
            }
            else
            {
                // Clean up
                activeTimer.Stop();
                activeTimer.Dispose();
                isSuccessSendingActive = false;
                return false;
            }
        }

        private void TerminatedByHMPHandler(object sender, EventArgs e)
        {
            appCore.msgController.SendMessageToHMP("TerminatedByHMP");
        }

        protected override void OnTerminate()
        {
            Logger.Fatal("");
            ComponentEntry.CleanUp();
            base.OnTerminate();

            try
            {
                // Errors while disposing are logged so that termination can continue.
                appCore.Dispose();
            }
            catch (Exception e)
            {
                Logger.Error("Exception occurred  [" + e.Message + "]");
            }
        }

        protected override void OnPause()
        {
            Logger.Fatal("");
            base.OnPause();
            appCore.OnPauseView();
            // A BMP "deinit" request clears this flag, which suppresses the "Pause" message.
            if (CommonDefine.sendPauseFlag)
            {
                appCore.msgController.SendMessageToHMP("Pause");
            }
        }

        protected override void OnResume()
        {
            Logger.Fatal("");
            base.OnResume();
            appCore.OnResumeView();
            // A successful send ends the work here; a failed one starts the one-second retry
            // timer.
            isSuccessSendingActive = appCore.msgController.SendMessageToHMP("Active");
            if (!isSuccessSendingActive)
            {
                RegisterActiveTimer();
            }
        }

        private static void PrintAppInfo()
        {
            string appID = Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId;
            if (appID == null)
            {
                return;
            }

            // The version is logged only when the package lookup finds one; a missing id or
            // package logs nothing.
            string version = PackageManager.GetPackage(appID)?.Version;
            if (version != null)
            {
                Logger.Fatal("App ID (" + appID + "), Version (" + version + ")");
            }
        }

        static void Main(string[] args)
        {
            Program app = new Program();
            // Run returns only after the main loop ends, and the app is disposed afterwards.
            app.Run(args);
            Logger.Fatal("Main Loop Finished");
            app.Dispose();
        }
    }
}
