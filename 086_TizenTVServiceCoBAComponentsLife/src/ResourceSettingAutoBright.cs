/*
 * Builds the auto brightness setting tile from the current on/off state. The subtitle shows the
 * localized state, and both focus states share one animation file for that state.
 */
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class ResourceSettingAutoBright
    {
        public static UIJsonSettingTile Data(bool uiType)
        {
            UIJsonSettingTile data = new UIJsonSettingTile();
            data.title = ResourceHelper.GetText(ResourceHelper.TextType.AutoBrightness);
            // No animation count is set, so the extension keeps whatever value it was constructed
            // with.
            if (uiType)
            {
                data.subtitle = ResourceHelper.GetText(ResourceHelper.TextType.On);
                data.lf_focused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_auto_on.json");
                data.lf_unfocused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_auto_on.json");
            }
            else
            {
                data.subtitle = ResourceHelper.GetText(ResourceHelper.TextType.Off);
                data.lf_focused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_auto_off.json");
                data.lf_unfocused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_auto_off.json");
            }

            return data;
        }
    }
}
