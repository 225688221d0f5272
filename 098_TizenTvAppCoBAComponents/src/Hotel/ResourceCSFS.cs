/*
 * Resolves the default top-banner background to a resource path in the newhome package. It picks
 * the WebP file on Tizen Lite devices and the SVG file otherwise.
 */
using Tizen.TV.Service.CoBA.Common; 
using Newtonsoft.Json;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Applications;

namespace Tizen.Tv.App.CoBA.Components.Hotel
{
    public class ResourceCSFS
    {
        public enum ImageType
        {
            TOPBANNER_DEFAULT_BG = 0,

            // The names the hotel and setting components (013, 011) give these.
            TopBannerSetUpTile,
        }
        public static string Image(ImageType type)
        {
            switch (type)
            {
                case ImageType.TOPBANNER_DEFAULT_BG:
                    if (FSSystemProperty.IsTizenLite)
                    {
                        return ResourceUtility.GetResourcePath("com.quavilor.tv.coba.newhome", "home_i_banner_default.webp");
                    }
                    return ResourceUtility.GetResourcePath("com.quavilor.tv.coba.newhome", "home_i_banner_default.svg");
            }

            // TopBannerSetUpTile (value 1) has no case and lands here, so callers get an empty
            // string rather than a path.
            FSLogger.Debug("Wrong type !!! : " + type.ToString());

            return "";
        }
    }
}
