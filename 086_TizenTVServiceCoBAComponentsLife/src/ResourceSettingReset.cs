/*
 * Builds the reset setting tile. It has an empty title, the localized reset message as subtitle
 * and one animation for both focus states, and it is dimmed when isDim is set.
 */
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class ResourceSettingReset
    {
        public static UIJsonSettingTile Data(bool isDim)
        {
            // extension = { dim = isDim } sets dim on the extension the tile already holds rather
            // than assigning a new one.
            return new UIJsonSettingTile
            {
                title = string.Empty,
                subtitle = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.Reset),
                extension =
                {
                    dim = isDim
                },
                lf_focused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_reset_all_photos.json"),
                lf_unfocused_icon = ResourceHelper.GetResourcePath("option/lifestyle_home_option_i_reset_all_photos.json")
            };
        }
    }
}
