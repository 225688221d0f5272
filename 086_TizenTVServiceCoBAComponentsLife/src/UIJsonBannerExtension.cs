/*
 * Banner text parts and styling, kept apart from the joined tile title. ResourceBanner leaves
 * tv_btn_bg unset, so it serializes as null.
 */
namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class UIJsonBannerExtension
    {
        public string bnr_title { get; set; }
        public string bnr_des { get; set; }
        public string bnr_more_text { get; set; }
        public string btn_text { get; set; }
        public string tv_btn_bg { get; set; }
        public string bnr_type { get; set; }
        public string bg_color_chip { get; set; }
    }
}
