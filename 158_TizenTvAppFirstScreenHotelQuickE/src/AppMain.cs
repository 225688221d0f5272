/*
 * Hosts the quick editor app in a transparent window: Main builds AppMain, runs it until the main
 * loop ends, then disposes it. The lifecycle overrides set up the component layer and window in
 * OnPreCreate, and the focus weight and QuickEditorApp singleton in OnCreate. OnTerminate cleans
 * up the component layer before deinitializing the singleton. Process-wide exceptions are logged
 * as fatal, and a locale change resets the culture used by the text resources.
 */
using System;
using System.Diagnostics;
using System.Globalization;

using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp
{
    internal class AppMain : FluxApplication
    {
        /// <summary>
        /// The default constructor which configures the default windowmode
        /// </summary>
        public AppMain() : base(NUIApplication.WindowMode.Transparent)
        {
            // Subscribed in the constructor, before Run, so that failures during startup are
            // logged too.
            AppDomain.CurrentDomain.UnhandledException += OnCurrentDomainUnhandledException;
        }

        protected override void OnPreCreate()
        {
            //base.OnPreCreate() must be called at the start.
            base.OnPreCreate();

            ComponentEntry.Initialize();
            Window.Instance.BackgroundColor = Color.Transparent;
            Window.Instance.SetAcceptFocus(true);
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            AutoFocusAlgorithm.Instance.CustomWeight = 33;
            // FirstChanceException fires for every thrown exception, including ones caught later,
            // so even handled exceptions are logged as fatal.
            AppDomain.CurrentDomain.FirstChanceException += OnCurrentDomainFirstChanceException;       

            QuickEditorApp.Instance.Initialize();
        }

        protected override void OnTerminate()
        {
            Common.Logger.Debug("OnTerminate()");
            ComponentEntry.CleanUp();

            Common.Logger.Debug("Invoke QuickEditorApp.Deinitialize()");
            QuickEditorApp.Instance.Deinitialize();

            Common.Logger.Debug("Invoke base.OnTerminate()");
            base.OnTerminate();
        }

        private void OnCurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject need not be an Exception; the null-conditional then logs an empty
            // trace instead of throwing.
            Common.Logger.Fatal("UnhandledException Encountered : " + (e.ExceptionObject as Exception)?.StackTrace);
        }

        private void OnCurrentDomainFirstChanceException(object sender,
                global::System.Runtime.ExceptionServices.FirstChanceExceptionEventArgs e)
        {
            Common.Logger.Fatal("FirstChanceException Encountered : " + e.Exception.Message);
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            base.OnLocaleChanged(e);
            Common.Logger.Debug($"changedLocale : {e.Locale}, / Current Culture {CultureInfo.CurrentCulture}");
            // Takes CultureInfo.CurrentCulture rather than e.Locale, so resource lookups follow
            // the current thread culture.
            HotelQuickSetting.Text.Resources.Culture = CultureInfo.CurrentCulture;
        }

        private static void Main(string[] args)
        {
            Common.Logger.Debug("Program Start!!!");
            AppMain app = new AppMain();
            app.Run(args);
            // Run blocks until the main loop exits, so disposal happens only after termination.
            app.Dispose();
        }
    }
}
