/*
 * Runs the application lifecycle around a single MainScreen. OnCreate initialises components and
 * handles a reset before building the screen. Resume and app-control events are forwarded to it.
 * OnTerminate disposes it, clears the saved virtual-screen geometry and releases the components.
 */
using System;
using System.Globalization;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.Application.Utility;
using Tizen.TV.Application.Window;
using Tizen.TV.Logger;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System;
using Utility = Tizen.TV.Application.Utility;

namespace VisualController
{
    class VisualController : FluxApplication
    {

        private MainScreen mainScreen;
        
        protected override void OnCreate()
        {
            ComponentEntry.Initialize();

            Utils.HandleResetCase();

            this.mainScreen = new MainScreen();
            base.OnCreate();
        }

        protected override void OnResume()
        {
            mainScreen.OnResume();
            base.OnResume();
        }

        protected override void OnTerminate()
        {
            LOG.E("Start!");
            mainScreen?.Dispose();

            // Empties the key that VirtualScreenAnimation fills with the screen geometry after
            // each finished animation.
            Utils.SetVconfString(VconfKeys.VIRTUAL_SCREEN_INFO, "");
            VconfControl.SetFlexMoveMenu(false);
            ComponentEntry.CleanUp();

            base.OnTerminate();
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            LOG.E("Start!");
            base.OnAppControlReceived(e);
            mainScreen?.OnAppControlReceived(e);
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
		{
			base.OnLocaleChanged(e);
			
            LOG.E("OnLocaleChanged");
            try
			{
				// A null locale falls back to en-US. A locale that the converter or CultureInfo
				// rejects throws, and the catch below also sets the culture to en-US.
				TextResourcesVisualController.Resources.Culture = new System.Globalization.CultureInfo(LanguageUtil.ConvertTizenLocaleToDotnetLocale(e.Locale ?? "en-US"));
			}
			catch (Exception ex)
			{
				LOG.E($"Failed to change Culture {ex}");
				TextResourcesVisualController.Resources.Culture = new System.Globalization.CultureInfo("en-US");
			}
		}

		static void Main(string[] args)
        {
            VisualController navigator = new VisualController();
            navigator.Run(args);
        }
    }
}
