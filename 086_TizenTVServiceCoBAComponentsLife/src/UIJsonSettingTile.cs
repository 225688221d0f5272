/*
 * A setting tile whose constructor sets the card type and replaces the loading time of 20 set by
 * the inherited initializer with 0.
 */
namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class UIJsonSettingTile : UIJsonTile
    {
        public UIJsonSettingTileExtension extension { get; set; } = new UIJsonSettingTileExtension();

        public UIJsonSettingTile()
        {
            type = "VPLifestyleSettingCard";
            select_loading_time = 0;
        }
    }
}
