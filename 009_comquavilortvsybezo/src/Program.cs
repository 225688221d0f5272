using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI;
using System.Resources;
using com.quavilor.tv.sybezo.Text;

namespace com.quavilor.tv.sybezo
{
    /// <summary>
    /// Application entry class; the window is opaque and the real work is handed to
    /// SDMainController once created.
    /// </summary>
    class Program : FluxApplication
    {
        private SDMainController mainController = null;

        public Program() : base(NUIApplication.WindowMode.Opaque)
        {
        }

        protected override void OnCreate()
        {
            Logger.Debug("OnCreate");
            // Pointing mode must be set before the FLUX components are initialized and before
            // base.OnCreate builds the UI.
            UIConfig.SupportPointingMode = UIConfig.PointingMode.DirectionOnTouchTouch;
            ComponentEntry.Initialize();
            base.OnCreate();

            NUIApplication.MultilingualResourceManager = Text.Resources.ResourceManager;
            // The guard keeps a second OnCreate from building another controller and window.
            if (mainController == null)
            {
                mainController = new SDMainController(this);
                mainController.OnCreate();
            }
        }
        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            Logger.Debug("OnAppControlReceived");
            // This will be called when another application sends a launch request to this application.

        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            Logger.Debug("OnLocaleChanged");
            // This will be called when the locale is changed
            base.OnLocaleChanged(e);

            // This application does not support locale change during running it.
            Exit(); 
        }

        protected override void OnResume()
        {
            Logger.Debug("OnResume");
            base.OnResume();
            // Assumes OnCreate already ran; mainController is null otherwise and this would throw.
            mainController.OnResume();
        }

        protected override void OnPause()
        {
            Logger.Debug("OnPause");
            // The application is completely obscured by another application (e.g. when the lock screen becomes visible while the app is running on the top)
            base.OnPause();
            mainController.OnPause();
        }

        protected override void OnTerminate()
        {
            Logger.Debug("OnTerminate");
            // Components are cleaned up before the base class releases the application.
            ComponentEntry.CleanUp();
            // Release all resources.
            base.OnTerminate();
        }

        static void Main(string[] args)
        {
            // Culture and device mode checks run before the application object exists, so later
            // resource lookups use the chosen culture.
            ResourceSybeZo.SetCultureInfo();
            ResourceSybeZo.CheckWorkMode(false);
            ResourceSybeZo.CheckUSB_C_DP_ALT(false);

            Logger.Debug("start Main");
            Program program = new Program();
            program.Run(args);
            // Run blocks until the main loop ends, so Dispose only happens after termination.
            program.Dispose();
        }
    }
}
