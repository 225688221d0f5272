/*
 * Supplies the lifestyle home's title, icon, loading-animation, color-table and gradient paths,
 * and switches most of them on whether the device is a frame TV. Each path is resolved through
 * ResourceHelper.GetResourcePath. Data hands back an empty launcher for the caller to fill.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class ResourceLifestyle
    {
        public static string Title(bool frameTV)
        {
            return frameTV ? ResourceHelper.GetText(ResourceHelper.TextType.FrameTVArt)
                : ResourceHelper.GetText(ResourceHelper.TextType.TVAmbient);
        }

        /// <summary>
        /// The ambient icon uses the webp file on Tizen Lite and the svg file otherwise; the art
        /// icon is always svg. SelectedIconPath follows the same rule.
        /// </summary>
        public static string NormalIconPath(bool frameTV)
        {
            return frameTV ?
                ResourceHelper.GetResourcePath("lifestyle_home_i_mode_art.svg")
                : ResourceHelper.GetResourcePath("lifestyle_home_i_mode_ambient." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
        }

        public static string SelectedIconPath(bool frameTV)
        {
            return frameTV ?
                ResourceHelper.GetResourcePath("lifestyle_home_i_mode_selected_art.svg")
                : ResourceHelper.GetResourcePath("lifestyle_home_i_mode_selected_ambient." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
        }

        public static string LifestylePageLoadingJsonPath(bool frameTV)
        {
            return frameTV ?
                ResourceHelper.GetResourcePath("lifestyle_home_loading_art.json")
                : ResourceHelper.GetResourcePath("lifestyle_home_loading_ambient.json");
        }

        public static string LightingIconPath()
        {
            return ResourceHelper.GetResourcePath("home_i_modelighting_ambient.svg");
        }
        public static string LightingPortraitIconPath()
        {
            return ResourceHelper.GetResourcePath("home_i_modelighting_ambient_vertical.svg");
        }
        /// <summary>
        /// True selects the 2022_Freestyle table and false the 2023 table.
        /// </summary>
        public static string CustomColorTablePath(bool isLuxoSupport)
        {
            return isLuxoSupport ?
                ResourceHelper.GetResourcePath("Lifestyle_custom_colortable_2022_Freestyle.json")
                : ResourceHelper.GetResourcePath("Lifestyle_custom_colortable_2023.json");
        }
        public static string BGGradientPath()
        {
            return ResourceHelper.GetResourcePath("lifestyle_home_banner_gradient_bottom.webp");
        }
        /// <summary>
        /// Returns a new launcher whose extension object already exists but whose fields are unset,
        /// so its string fields serialize as null until filled.
        /// </summary>
        public static UIJsonLauncher Data()
        {
            return new UIJsonLauncher();
        }
    }
}
