/*
 * Builds a banner tile whose title joins its three text parts, while its extension keeps each part
 * separately for the card.
 */
namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class ResourceBanner
    {
        public static UIJsonBanner Data(string tileId, string title, string focused_icon, string bnr_des, string bnr_more_text, string btn_text, string bnr_type, string bnr_command = "", string rtl_image = "")
        {
            var json = new UIJsonBanner();
            json.type = "VPLifestyleBannerTypeTwo";
            // This tile id gets a built-in image first. A non-empty focused_icon below replaces
            // it, so the caller's icon always wins.
            if (tileId == "2022_AMBIENT_BNR_FTEAMBIENT")
            {
                json.lf_focused_icon = ResourceHelper.GetResourcePath("lifestyle_home_banner_ambient_what_is.webp");
            }

            // Example: "A", "B", "C" gives "A, B, C"; a null part concatenates as empty, giving
            // "A, , C".
            json.title = title + ", " + bnr_des + ", " + bnr_more_text;
            if (!string.IsNullOrEmpty(focused_icon))
            {
                json.lf_focused_icon = focused_icon;
            }

            if (!string.IsNullOrEmpty(rtl_image))
            {
                json.lf_unfocused_icon = rtl_image;
            }

            json.extension.bnr_title = title;
            json.extension.bnr_des = bnr_des;
            json.extension.bnr_more_text = bnr_more_text;
            json.extension.btn_text = btn_text;
            json.extension.bnr_type = bnr_type;
            json.extension.bg_color_chip = "CC_Lifestyle_BG_2";

            return json;
        }
    }
}
