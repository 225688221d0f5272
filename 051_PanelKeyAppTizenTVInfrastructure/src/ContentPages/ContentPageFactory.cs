using System;
using PanelKeyApp.Core.Infrastructures;
using PanelKeyApp.TizenTV.Infrastructures;

namespace PanelKeyApp.TizenTV.ContentPages
{
    /// <summary>
    /// Makes the page a name stands for. The pages switch sources through the device's source
    /// service: the EP one on signage products, the TV's source list elsewhere.
    /// </summary>
    public class ContentPageFactory
    {
        private readonly ILogger _logger;
        private readonly ISystemInfoManager _sysMgr;
        private readonly INavigation _navigation;
        private readonly TizenTVTtsService _tts;
        private ISourceManager _sourceManager;

        public ContentPageFactory(ILogger logger, ISystemInfoManager sysMgr, INavigation navigation, TizenTVTtsService tts)
        {
            _logger = logger;
            _sysMgr = sysMgr;
            _navigation = navigation;
            _tts = tts;
        }

        /// <summary>The name of the page made last.</summary>
        public string GetCurrentPagename { get; private set; }

        public ContentPage CreateContentPage(string pageName)
        {
            ContentPage page;
            switch (pageName)
            {
                case nameof(FiveWayGuidanceInvisibleContentPage):
                // The name the navigation gives the page while the TV's OSD shows: the same page.
                case "FiveWayUIGuidanceInvisibleContentPage":
                    page = new FiveWayGuidanceInvisibleContentPage(_logger, _navigation, GetSourceManager());
                    break;
                default:
                    throw new ArgumentException("No content page " + pageName);
            }
            GetCurrentPagename = pageName;
            return page;
        }

        private ISourceManager GetSourceManager()
        {
            if (_sourceManager == null)
            {
                _sourceManager = _sysMgr.IsSignage() ? new TizenEPSourceManager(_logger) : new TizenTVSourceManager(_logger);
            }
            return _sourceManager;
        }
    }
}
