/*
 * Base tile that the lifestyle card builders fill and serialize through ToString. Derived tiles
 * add their own extension property. The shared content_detail object is created with every tile.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class UIJsonTile
    {
        public string title { get; set; }
        public string subtitle { get; set; }
        public string lf_focused_icon { get; set; }
        public string lf_unfocused_icon { get; set; }
        public string focused_bg_icon { get; set; }
        public string unfocused_bg_icon { get; set; }
        public string type { get; set; }
        public bool item_separator { get; set; }
        public bool default_focus { get; set; }
        public bool is_top_row { get; set; }
        public bool playable { get; set; }
        /// <summary>
        /// Defaults to 20; routine and setting tiles set it to 0.
        /// </summary>
        public int select_loading_time { get; set; } = 20;
        public bool focusable { get; set; } = true;

        /// <summary>
        /// Created with each tile, so builders assign its fields directly.
        /// </summary>
        public UIJsonTileContentDetail content_detail { get; set; } = new UIJsonTileContentDetail();

        /// <summary>
        /// SerializeObject uses the runtime type, so a derived tile's extension is included in its
        /// JSON.
        /// </summary>
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// Card detail text and logos; null values are left out of the JSON.
    /// </summary>
    public class UIJsonTileContentDetail
    {
        [JsonProperty("logo_icon_list", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> logo_icon_list { get; set; }

        /// <summary>
        /// A non-nullable bool, so Ignore never applies; it is always written, and is false when
        /// unset.
        /// </summary>
        [JsonProperty("show_title_logo", NullValueHandling = NullValueHandling.Ignore)]
        public bool show_title_logo { get; set; }

        [JsonProperty("content_title", NullValueHandling = NullValueHandling.Ignore)]
        public string content_title { get; set; }

        [JsonProperty("content_description", NullValueHandling = NullValueHandling.Ignore)]
        public string content_description { get; set; }

        [JsonProperty("badge_info", NullValueHandling = NullValueHandling.Ignore)]
        public string badge_info { get; set; }

        [JsonProperty("badge_color_chip", NullValueHandling = NullValueHandling.Ignore)]
        public string badge_color_chip { get; set; }
    }
}
