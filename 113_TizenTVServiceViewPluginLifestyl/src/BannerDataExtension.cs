using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    /// <summary>
    /// Extra fields for a banner entry, named to match the keys they hold.
    /// </summary>
    internal class BannerDataExtension
    {
        public string bnr_title { get; set; }
        public string bnr_des { get; set; }
        public string bnr_more_text { get; set; }
        public string btn_text { get; set; }
        public string tv_btn_bg { get; set; }
        /// <summary>
        /// Expected values for bnr_type and tv_btn_bg are not fixed here; the strings are kept as
        /// given.
        /// </summary>
        public string bnr_type { get; set; }
        //For New Small Square template having tv_btn_bg as OpaqueDark, Light Color name. To set the light color top value
        public string bg_color_chip { get; set; }
    }
}
