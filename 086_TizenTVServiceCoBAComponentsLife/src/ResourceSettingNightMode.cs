/*
 * Builds the night mode setting tile from an on/off flag and maps a list index to the stored night
 * mode value.
 */
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class ResourceSettingNightMode
    {
        public static UIJsonSettingTile Data(bool uiType)
        {
            UIJsonSettingTile data = new UIJsonSettingTile();
            data.title = ResourceHelper.GetText(ResourceHelper.TextType.NightMode);
            // true picks the On subtitle and the night_mode_on animation for both focus states;
            // false picks the Off pair.
            if (uiType)
            {
                data.subtitle = ResourceHelper.GetText(ResourceHelper.TextType.On);
                data.lf_focused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_night_mode_on.json");
                data.lf_unfocused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_night_mode_on.json");
            }
            else
            {
                data.subtitle = ResourceHelper.GetText(ResourceHelper.TextType.Off);
                data.lf_focused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_night_mode_off.json");
                data.lf_unfocused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_night_mode_off.json");
            }

            return data;
        }

        public static string OptionValue(int index)
        {
            string ret = string.Empty;

            // Index 0 gives "off" and 1 gives "on". Any other index, such as 2 or -1, also gives
            // "off", so out-of-range input maps to the off value.
            switch (index)
            {
                case 0:
                    ret = "off";
                    break;
                case 1:
                    ret = "on";
                    break;
                default:
                    ret = "off";
                    break;
            }

            return ret;
        }
    }
}
