/*
 * Binds a tile's banner_info object: banner type, texts, button label, qr_url with qr_image_path,
 * the two kpi type strings, and rtl_image_url. Every field is a string, so any key missing from
 * the JSON leaves its property null.
 */
using Newtonsoft.Json;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle.Data
{
    class HomeUITileBannerInfo
    {
        [JsonProperty("bnr_type")]
        public string bnr_type { get; set; }

        [JsonProperty("bnr_name_sub")]
        public string bnr_name_sub { get; set; }

        [JsonProperty("bnr_desc")]
        public string bnr_desc { get; set; }

        [JsonProperty("bnr_btn_label")]
        public string bnr_btn_label { get; set; }

        [JsonProperty("qr_url")]
        public string qr_url { get; set; }

        [JsonProperty("qr_image_path")]
        public string qr_image_path { get; set; }

        [JsonProperty("bnr_more_text")]
        public string bnr_more_text { get; set; }

        [JsonProperty("kpi_banner_type")]
        public string kpi_banner_type { get; set; }

        [JsonProperty("kpi_link_type")]
        public string kpi_link_type { get; set; }

        [JsonProperty("rtl_image_url")]
        public string rtl_image_url { get; set; }
    }
}
