/*
 * Builds the fixed "display all" lifestyle card from no input, taking its icon from the art app
 * package's resources and its title from the localized DisplayAll text.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public sealed class ResourceDisplayAll
    {
        public static UIJsonTile Data()
        {        
            return new UIJsonTile
            {
                type = "VPLifestyleDisplayAllCard",
                lf_focused_icon = ResourceHelper.GetResourcePath("org.tizen.art-app", "lifestyle_i_display_all.svg"),
                title = ResourceHelper.GetText(ResourceHelper.TextType.DisplayAll)
            };

        }
    }
}
