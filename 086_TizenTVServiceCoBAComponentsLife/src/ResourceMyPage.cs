/*
 * Builds a My Page lifestyle card. The caller's icon is the focused icon, title and subtitle are
 * copied, and a category code selects a bundled unfocused image.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class ResourceMyPage
    {
        public static UIJsonTile Data(string icon, string title, string subtitle = "", string categoryType = "")
        {
            UIJsonTile data = new UIJsonTile();

            data.type = "VPLifestyleMyPageCard";
            data.lf_focused_icon = icon;
            // With no category code the unfocused icon is left unset. Any unrecognised code gets
            // the default category image, including a lowercase form of a known one, since the
            // switch is case-sensitive.
            if (!string.IsNullOrEmpty(categoryType))
            {
                switch (categoryType)
                {
                    case "C_STORE_SUBSCRIBE":
                        data.lf_unfocused_icon = ResourceHelper.GetResourcePath("mypage/lifestyle_home_mypage_membership.webp");
                        break;
                    case "C_PAYMENT_INFO":
                        data.lf_unfocused_icon = ResourceHelper.GetResourcePath("mypage/lifestyle_home_mypage_payment.webp");
                        break;
                    case "C_FAVORITE":
                        data.lf_unfocused_icon = ResourceHelper.GetResourcePath("mypage/lifestyle_home_mypage_favorites.webp");
                        break;
                    default:
                        data.lf_unfocused_icon = ResourceHelper.GetResourcePath("category/lifestyle_home_category_default.webp");
                        break;
                }
            }

            data.title = title;
            data.subtitle = subtitle;

            return data;
        }
    }
}
