using PanelKeyApp.Core.Infrastructures;
using PanelKeyApp.Core.Shared;

namespace PanelKeyApp.TizenTV.ContentPages
{
    /// <summary>
    /// The panel keys without a guide on the screen: Enter moves the main picture to the next
    /// source.
    /// </summary>
    public class FiveWayGuidanceInvisibleContentPage : ContentPage
    {
        private const uint DurationInSeconds = 5;

        private readonly ISourceManager _sourceManager;

        public FiveWayGuidanceInvisibleContentPage(ILogger logger, INavigation navigation, ISourceManager sourceManager)
            : base(logger, navigation, DurationInSeconds)
        {
            _sourceManager = sourceManager;
            _sourceManager.PrepareSourceData();
        }

        public override void ProcessKeyPressed(PanelKeyId panelKeyId)
        {
            _logger.Info($"{panelKeyId}");
            if (panelKeyId == PanelKeyId.Enter && _sourceManager.CanSwitchToNextSource())
            {
                _sourceManager.SwitchToNextSource();
            }
        }
    }
}
