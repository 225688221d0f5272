using PanelKeyApp.TizenTV.Infrastructures;
using Tizen.TV.FLUX;

namespace PanelKeyApp.TizenTV
{
    /// <summary>
    /// The app's start: makes the logger, the system info and the navigation, sets up the window
    /// (which grabs the panel keys) and opens the page on which the panel keys move through the
    /// sources.
    /// </summary>
    class Program : FluxApplication
    {
        private TizenTVLogger _logger;
        private TizenTVNavigation _navigation;

        protected override void OnCreate()
        {
            base.OnCreate();
            _logger = new TizenTVLogger("PanelKeyApp");
            _navigation = new TizenTVNavigation(_logger, new TizenTVSystemInfoManager());
            _navigation.Create();
            _navigation.SwitchTo("FiveWayGuidanceInvisibleContentPage");
        }

        protected override void OnTerminate()
        {
            _navigation.Destroy();
            base.OnTerminate();
        }

        static void Main(string[] args)
        {
            new Program().Run(args);
        }
    }
}
