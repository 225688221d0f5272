using System;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;
using Log = SmartThingsPartialApp.Common.Logger;

using Tizen.NUI;
using SmartThingsPartialApp.STPage;

namespace SmartThingsPartialApp
{
    /// <summary>
    /// FluxApplication is a base application using Flux framework
    /// </summary>
    internal class SmartThingsPartialAppMain : FluxApplication
    {
        private static readonly string tvRegisteredSameAccountInfo = "memory/easysetup_mediator/message";
        private AppMainPage appMainView;
        private bool isResumed;

        /// <summary>
        /// Normal is the fallback whenever neither the caller nor the "mode" extra picks an IR
        /// mode.
        /// </summary>
        private enum LaunchMode
        {
            Normal,
            IRDetection,
            IRRegistration,
            IRControl,
        }

        /// <summary>
        /// SmartThingsPartialAppMain Application constructor
        /// </summary>
        public SmartThingsPartialAppMain() : base(NUIApplication.WindowMode.Transparent)
        {
        }

        /// <summary>
        /// Called before Application starts
        /// </summary>
        protected override void OnCreate()
        {
            Log.Start();

            // Early initialization code goes here
            base.OnCreate();
            Init();
        }

        /// <summary>
        /// Called when the real Quavilor account sign-in is done in the main-app TV.
        /// To enable "My TV" register, same account registeration should be done first.
        /// On the TV where SmartThings app started first time, default vconf value = 0 (nullstate) is the return vaule so return FALSE.
        /// Only TV that already done same account registration, should return TRUE.
        /// </summary>
        /// <returns>Returns TRUE When register TV with same account</returns>
        public static bool IsTVRegisteredSameAccount()
        {
            string vconfVal = Vconf.GetString(tvRegisteredSameAccountInfo);

            // An unset or empty key means the TV was never registered to the same account, so
            // detection must not go ahead.
            if (string.IsNullOrEmpty(vconfVal))
            {
                Log.Debug("vconfVal is null");
                return false;
            }

            // Only a stored JSON object whose "soundbar_availability" field is exactly 1 counts as
            // registered to the same account; 0 or any other number returns false.
            if (JObject.Parse(vconfVal).Value<int>("soundbar_availability") == 1)
            {
                Log.Debug("TV register with same sso account");
                return true;
            }

            Log.Debug("TV is not registered with same sso account");

            return false;
        }

        private LaunchMode GetLaunchMode(ReceivedAppControl appControl)
        {
            string caller = appControl.CallerApplicationId;
            LaunchMode reason = LaunchMode.Normal;
            // The caller check runs first, so an explicit "mode" extra below can still override
            // the mode it picks.
            if (!string.IsNullOrEmpty(caller))
            {
                Log.Info("appControl.CallerApplicationId : [" + caller + "]");
                if (caller.Equals("com.quavilor.tv.vd-sc-client-service"))
                {
                    reason = LaunchMode.IRDetection;
                }
            }

            // Any failure while reading the extras drops back to Normal, even when the caller
            // already selected IRDetection.
            try
            {
                string modeType = string.Empty;
                // A missing "mode" key leaves the mode picked from the caller unchanged, and an
                // unrecognised value does the same.
                appControl.ExtraData.TryGet("mode", out modeType);
                if (!string.IsNullOrEmpty(modeType))
                {
                    Log.Info("modeType : " + modeType);
                    if (modeType.Equals("ir_detection"))
                    {
                        reason = LaunchMode.IRDetection;
                    }
                    else if (modeType.Equals("ir_registration"))
                    {
                        reason = LaunchMode.IRRegistration;
                    }
                    else if (modeType.Equals("ir_control"))
                    {
                        reason = LaunchMode.IRControl;
                    }
                }

                return reason;
            }
            catch
            {
                // Do nothing. The case of Extra data does not exist.
                Log.Error("Can't get extra data. Launch normal case.");
            }

            return LaunchMode.Normal;
        }

        /// <summary>
        /// App Control handler
        /// </summary>
        /// <param name="e">AppControl arguments</param>
        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            Log.Start();

            var reason = GetLaunchMode(e.ReceivedAppControl);
            Log.Info(string.Format("reason: {0}", reason));

            switch (reason)
            {
                // launch case from framework
                case LaunchMode.IRDetection:
                    {
                        Log.Info("Start to process IRDetection");
                        // Detection is refused on a TV not registered to the same account, and the
                        // whole app exits instead of showing anything.
                        if (!IsTVRegisteredSameAccount())
                        {
                            Log.Info("Exiting App");
                            Exit();
                            return;
                        }

                        string appStatus;
                        // "AlreadyLaunched" tells the page that the app was already running; any
                        // other value, or a missing key, passes false.
                        e.ReceivedAppControl.ExtraData.TryGet("db_app_status", out appStatus);
                        string jsonData;
                        e.ReceivedAppControl.ExtraData.TryGet("data", out jsonData);
                        Log.Info("appStatus: " + appStatus + " jsonData: " + jsonData);
                        // appMainView is created in OnCreate, so it exists before any app control
                        // reaches this handler.
                        appMainView.HandleIRDeviceDetected(jsonData, appStatus == "AlreadyLaunched");
                    }

                    break;

                case LaunchMode.IRRegistration:
                    {
                        Log.Info("Start to process IRRegistration");
                        appMainView.ShowIRControlPopup(MainPageManager.STPopupKind.IRRegistration, e.ReceivedAppControl);
                    }

                    break;

                case LaunchMode.IRControl:
                    {
                        Log.Info("Start to process IRControl");
                        appMainView.ShowIRControlPopup(MainPageManager.STPopupKind.IRControl, e.ReceivedAppControl);
                    }

                    break;

                // A Normal launch only keeps the overlay already started in Init.
                case LaunchMode.Normal:
                    break;
            }

            // The base handler runs after the mode handling, so every launch mode reaches it,
            // including Normal.
            base.OnAppControlReceived(e);
        }

        /// <summary>
        /// Called when application is in the background
        /// </summary>
        protected override void OnPause()
        {
            Log.Start();

            base.OnPause();
        }

        /// <summary>
        /// Called when application is in the foreground
        /// </summary>
        protected override void OnResume()
        {
            Log.Start();

            base.OnResume();

            // The flag is set only after the base resume has completed.
            this.isResumed = true;
        }

        /// <summary>
        /// Called when the application is terminating
        /// </summary>
        protected override void OnTerminate()
        {
            Log.Start();

            // Component cleanup runs before the page is disposed and before the base termination.
            ComponentEntry.CleanUp();
            appMainView.Dispose();
            base.OnTerminate();
        }

        /// <summary>
        /// Called when the system notifies the registered low memory
        /// </summary>
        /// <param name="e">Event arguments for low memory</param>
        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            Log.Start();

            base.OnLowMemory(e);
        }

        /// <summary>
        /// Called when a locale is changed
        /// </summary>
        /// <param name="e">Event arguments for locale</param>
        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            Log.Start();

            base.OnLocaleChanged(e);
        }

        private void Init()
        {
            Log.Start();

            // The guard keeps the components and the page from being built a second time if Init
            // runs again.
            if (this.appMainView == null)
            {
                // The Flux components must be initialised before the page is created, because the
                // page is built on top of them.
                ComponentEntry.Initialize(); // Initialize FluxApplication

                // The page gets the current UI synchronization context, so Init must run on the UI
                // thread. Off that thread the cast yields null.
                appMainView = new AppMainPage(SynchronizationContext.Current as TizenSynchronizationContext);
                // UIInit builds the view before Run starts it.
                appMainView.UIInit();
                appMainView.Run();
            }
        }

        static void Main(string[] args)
        {
            var app = new SmartThingsPartialAppMain();
            app.Run(args);
        }
    }
}
