/*
 * A tile carrying banner text fields in an extension created on construction.
 */
namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class UIJsonBanner : UIJsonTile
    {
        public UIJsonBannerExtension extension { get; set; } = new UIJsonBannerExtension();
    }
}
