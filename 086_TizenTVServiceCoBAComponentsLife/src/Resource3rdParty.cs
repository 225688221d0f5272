/*
 * Builds one NFT tile for a third-party source, and chooses its card type and where the NFT icons
 * go from whether the tile sits in the top row.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class Resource3rdParty
    {
        public static UIJson3rdParty Data(string name, string subtitle, string icon, bool isTopRow, string tvNFT, string tvNFTCP)
        {
            UIJson3rdParty data = new UIJson3rdParty();
            data.title = name;
            data.lf_focused_icon = icon;
            data.is_top_row = isTopRow;

            data.extension.default_focused_icon = ResourceHelper.GetResourcePath("lifestyle_home_nft_thumb_default.svg");
            // Non-top-row tiles show the name and an icon list in content_detail. The description
            // is an empty string rather than null, so it is still serialized.
            if(isTopRow != true)
            {
                data.type = "VPLifestyleBGThemeCard";

                data.content_detail.content_title = name;
                data.content_detail.show_title_logo = true;
                data.content_detail.content_description = "";

                // The NFT tag icon comes first and the tvNFTCP value second.
                data.content_detail.logo_icon_list = new List<string>
                {
                    ResourceHelper.GetResourcePath("lifestyle_home_i_NFT.svg"),
                    tvNFTCP
                };
            }
            else
            {
                data.type = "VPLifestyleNFTCard";

                data.extension.nft_app_icon = tvNFTCP;
                data.extension.nft_tag_icon = ResourceHelper.GetResourcePath("lifestyle_home_i_NFT.svg");
            }

            return data;
        }
    }
}
