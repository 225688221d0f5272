/*
 * Builds the sleep options entry tile. It has an empty title, the localized SleepOptions subtitle,
 * the night-mode-on animation for both focus states and a 60-frame animation count set on the
 * tile's existing extension.
 */
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class ResourceSettingSleepOption
    {
        public static UIJsonSettingTile Data()
        {
            return new UIJsonSettingTile
            {
                title = string.Empty,
                subtitle = ResourceHelper.GetText(ResourceHelper.TextType.SleepOptions),
                extension =
                {
                    focused_icon_animation_count = 60
                },
                lf_focused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_night_mode_on.json"),
                lf_unfocused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_night_mode_on.json")
            };
        }
    }

}
