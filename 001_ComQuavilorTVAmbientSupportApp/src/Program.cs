/*
 * Application entry point that opens a transparent TV window and hands every launch request to
 * ViewManager. OnCreate clears the window background and initializes the manager before any app
 * control arrives. OnAppControlReceived forwards each request to ViewManager.Start after the base
 * handling. The other lifecycle overrides only call their base.
 */
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.System.Screen;
using Com.Quavilor.TV.AmbientSupportApp.UIBase.Component;
using Com.Quavilor.TV.AmbientSupportApp.Component;

namespace Com.Quavilor.TV.AmbientSupportApp
{
    class Program : TVUIApplication
    {
        public Program() : base(Tizen.NUI.NUIApplication.WindowMode.Transparent)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            Window.Instance.BackgroundColor = Color.Transparent;
            ViewManager.Instance.Initialize();
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            base.OnAppControlReceived(e);
            ViewManager.Instance.Start(e);
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnTerminate()
        {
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
            Program app = new Program();
            app.Run(args);
            // Run blocks until the main loop ends, so Dispose runs only after the application
            // exits.
            app.Dispose();
        }
    }
}
