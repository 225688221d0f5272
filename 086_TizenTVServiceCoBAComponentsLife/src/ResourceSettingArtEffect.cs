/*
 * Builds the art effect setting tile, which shows On or Off with matching animation icons. Its
 * type and loading time come from the UIJsonSettingTile constructor.
 */
namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class ResourceSettingArtEffect
    {
        public static UIJsonSettingTile Data(int pictureType)
        {
            var json = new UIJsonSettingTile();
            json.title = ResourceHelper.GetText(ResourceHelper.TextType.ArtEffect);
            // Only 0 counts as on; every other value, negative ones included, selects the off text
            // and icons. In each case the focused and unfocused icons use the same json file.
            if (pictureType == 0)
            {
                json.subtitle = ResourceHelper.GetText(ResourceHelper.TextType.On);
                json.lf_focused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_art_effect_on.json");
                json.lf_unfocused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_art_effect_on.json");
            }
            else
            {
                json.subtitle = ResourceHelper.GetText(ResourceHelper.TextType.Off);
                json.lf_focused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_art_effect_off.json");
                json.lf_unfocused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_art_effect_off.json");
            }

            return json;
        }
    }
}
