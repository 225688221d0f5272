/*
 * Builds the reset-my-album setting tile. It shares the reset animation with the general reset
 * tile and differs only in where its localized subtitle text comes from.
 */
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class ResourceSettingResetPhotos
    {
        public static UIJsonSettingTile Data(bool isDim)
        {
            // The nested initializer sets dim on the existing extension object, so that object
            // must already exist when the tile is constructed.
            return new UIJsonSettingTile
            {
                title = string.Empty,
                subtitle =  ResourceHelper.GetText(ResourceHelper.TextType.ResetMyAlbum),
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
