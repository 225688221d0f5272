/*
 * Runs as a Tizen service application that builds a Ninject kernel from three binding modules and
 * drives the request dispatchers from the status that EdenFacadeService reports. Main sets up the
 * event manager, logging, database, debug and parallel-thread helpers before the Application is
 * constructed. OnCreate gives both named dispatchers an initial status of 0, then registers a
 * callback that stores each reported status in _ipcStatus, forwards it to both dispatchers, and
 * shuts the process down on any value other than 1. OnAppControlReceived reads that same field and
 * accepts at most one app control per minute. OnTerminate releases the helpers and the kernel's
 * services.
 */
using System;
using Tizen;
using Tizen.Applications;
using MobileBFF.App.DI.Domain;
using MobileBFF.App.DI.Gateway;
using MobileBFF.App.DI.External;
using Ninject;
using MobileBFF.Gateway;
using MobileBFF.External.Eden;
using MobileBFF.Domain.AITech;
using MobileBFF.Domain.FileProvider;
using Tizen.TV.Service.CoBA.Common;

namespace MobileBFF.App
{
    class Application : Tizen.Applications.ServiceApplication
    {
        /// <summary>
        /// Written by the EdenFacadeService callback and read by OnAppControlReceived; stays 0
        /// until the callback first fires, and 1 is the only value treated as ready.
        /// </summary>
        Int32 _ipcStatus;
        /// <summary>
        /// Starts at DateTime.MinValue, so the first app control is always more than a minute later
        /// and is accepted.
        /// </summary>
        DateTime _lastTimeCheck;

        public Application()
        {
            _ipcStatus = 0;
            _lastTimeCheck = new DateTime();

            // The kernel is built here so that its bindings exist before OnCreate resolves
            // anything.
            _kernel = new StandardKernel (
                new DI.External.ExternalModule(),
                new DI.Domain.UseCaseModule(),
                new DI.Gateway.GatewayModule()
            );
        }

        protected override void OnCreate()
        {
            try
            {
                base.OnCreate();

                Log.Fatal(Tag ,"On OnCreate Called.");

                // The names select the singleton bindings from GatewayModule, so the callback's
                // later NotifyStatus calls reach these same dispatcher instances; they start with
                // status 0 because the callback has not run yet.
                _kernel.Get<IRequestDispatcher>("OCF")?.Init(_ipcStatus);
                _kernel.Get<IRequestDispatcher>("MSF")?.Init(_ipcStatus);

                _kernel.Get<EdenFacadeService>()?.Init((ready) =>
                {
                    _ipcStatus = ready;
                    _kernel.Get<IRequestDispatcher>("OCF")?.NotifyStatus(_ipcStatus);
                    _kernel.Get<IRequestDispatcher>("MSF")?.NotifyStatus(_ipcStatus);
                    // Both dispatchers are notified before this check, so they also receive a
                    // non-ready value just before the process exits.
                    if (ready == 1)
                    {
                        Log.Info(Tag , String.Format("Start Application - Injector : {0}" , _kernel.GetHashCode()));
                    }
                    else
                    {
                        // OnTerminate runs first so that the helpers and services are released,
                        // because Environment.Exit ends the process with code 0.
                        OnTerminate();
                        System.Environment.Exit(0);
                        Log.Error(Tag, "Exit Application ");
                    }
                }, true);
            }
            catch (Exception ex)
            {
                // Any exception during startup or kernel resolution leads to the same shutdown
                // path as a non-ready status.
                Log.Error(Tag , String.Format("Exit Application {0}" , ex));
                OnTerminate();
                System.Environment.Exit(0);
                Log.Error(Tag , String.Format("Exit Application {0}" , ex));
            }
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            try
            {
                //RelaunchMode over 1 minutes
                var t_currentCheck = DateTime.Now;
                // Example: after a request is accepted at 10:00:00, one at 10:00:40 gives 0.67
                // minutes and is ignored, while one at 10:01:05 gives 1.08 minutes and is
                // accepted.
                var t_diffTime = t_currentCheck - _lastTimeCheck;
                Log.Fatal(Tag , String.Format("Total Minutes ::  {0}" , t_diffTime.TotalMinutes));
                Log.Fatal(Tag , String.Format(" Sec {0}" , t_diffTime.TotalSeconds));

                if (t_diffTime.TotalMinutes > 1.0)
                {
                    // The timestamp moves only when a request is accepted, so ignored requests do
                    // not extend the one-minute window.
                    _lastTimeCheck = t_currentCheck;

                    Log.Fatal(Tag , "On OnAppControlReceived Called");
                    // Only the OCF dispatcher is re-notified here, and only when the status is
                    // ready.
                    if(_ipcStatus == 1)
                    {
                        _kernel.Get<IRequestDispatcher>("OCF")?.NotifyStatus(_ipcStatus);
                    }
                    LaunchMode(e);
                }
                else
                {
                    Log.Fatal(Tag , "OnAppControlReceived Called With No OCF ready sent");
                }
            }
            catch(Exception ex)
            {
                FSLogger.Exception(ex);
            }
        }

        /// <summary>
        /// The null-conditional operators let a missing app control or extra-data bundle pass
        /// without throwing.
        /// </summary>
        private void LaunchMode(AppControlReceivedEventArgs e)
        {
            string t_mode;
            (e.ReceivedAppControl)?.ExtraData?.TryGet("mode", out t_mode);
        }

        protected override void OnTerminate()
        {
            try
            {
                // The helpers started in Main are finished first. IFileProviderService and
                // IAITechInfoService are singletons, so Get returns the instances already in use.
                FSParallelThread.Finish();
                FSDebug.Finish();
                _kernel.Get<IFileProviderService>()?.Dispose();
                _kernel.Get<EdenFacadeService>()?.Dispose();
                _kernel.Get<IAITechInfoService>()?.Dispose();
                Log.Info(Tag ,"On OnTerminate Get Called");
                base.OnTerminate();
            }
            catch (Exception)
            {
                Log.Info(Tag , "On OnTerminate Get failed");
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            Log.Info(Tag , "On Dispose Get Called");
        }

        static void Main(string[] args)
        {
            try
            {
				Log.Info(Tag , "mobilebff 1.2.14");

                // These helpers are initialized before the Application and its kernel are
                // constructed.
                FSEventManager.Initialize();

                FSLogger.Initialize("mobilebff", // tag name
                        "mobilebff", // file name
                        "/run/user/5001/mobilebff.txt", // debug full path
                        ""  // release full path
                        );
                DB.Initialize("mobilebff");

                FSDebug.Initialize();
                FSParallelThread.Initialize(8);

                var app = new Application();
                // Run enters the application's main loop and returns when the loop ends.
                app.Run(args);
            }
            catch(Exception e)
            {
                FSLogger.Exception(e);
            }
            Log.Fatal(Tag , "Application.Run called");
        }
        public static string Tag = "MobileBFF.App";
        IKernel _kernel;
    }
}
