using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.Service.Wizard;

namespace WizardHost
{
    /// <summary>
    /// A wizard app: WizardManager gets its package id first, then each life-cycle call of the app
    /// (create, app controls with type, uri and start_page, pause, resume, terminate).
    /// </summary>
    class Program : FluxApplication
    {
        private WizardManager wizardManager;

        protected override void OnPreCreate()
        {
            base.OnPreCreate();
            wizardManager = new WizardManager(ApplicationInfo.PackageId);
            wizardManager.OnPreCreate();
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            wizardManager.OnCreate();
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            base.OnAppControlReceived(e);
            wizardManager.OnAppControlReceived(e);
        }

        protected override void OnPause()
        {
            base.OnPause();
            wizardManager.OnPause();
        }

        protected override void OnResume()
        {
            base.OnResume();
            wizardManager.OnResume();
        }

        protected override void OnTerminate()
        {
            wizardManager.OnTerminate();
            base.OnTerminate();
        }

        static void Main(string[] args)
        {
            new Program().Run(args);
        }
    }
}
