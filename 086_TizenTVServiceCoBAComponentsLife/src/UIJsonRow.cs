/*
 * Describes one row of the lifestyle page and serializes it to JSON through ToString. The row
 * extension lists layout options whose attributes drop null values, so callers set only the
 * options they need and the rest stay out of the output. The top-level title, subtitle, type and
 * priority have no such attribute and are always written.
 */
using Newtonsoft.Json;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class UIJsonRow
    {
        public string title { get; set; }
        public string subtitle { get; set; }
        public string type { get; set; }
        /// <summary>
        /// An int, so an unset priority is written as 0.
        /// </summary>
        public int priority { get; set; }
        /// <summary>
        /// Created with the row so options can be assigned directly; it is always written.
        /// </summary>
        public UIJsonRowExtension extension { get; set; } = new UIJsonRowExtension();

        /// <summary>
        /// Serializes the whole row, extension included. No settings are passed here, so the
        /// attributes below shape the output.
        /// </summary>
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// Row layout options, each bound to a snake_case JSON key equal to its property name. The
    /// nullable ones are omitted while null, so a value is sent only when a caller sets it.
    /// </summary>
    public class UIJsonRowExtension
    {
        /// <summary>
        /// Height of the row content; left out of the JSON until assigned.
        /// </summary>
        [JsonProperty("content_height", NullValueHandling = NullValueHandling.Ignore)]
        public int? content_height { get; set; }
        
        [JsonProperty("layer_height", NullValueHandling = NullValueHandling.Ignore)]
        public int? layer_height { get; set; }

        [JsonProperty("title_height", NullValueHandling = NullValueHandling.Ignore)]
        public int? title_height { get; set; }

        /// <summary>
        /// Strings are omitted while null, but an empty string is still written.
        /// </summary>
        [JsonProperty("description_type", NullValueHandling = NullValueHandling.Ignore)]
        public string description_type { get; set; }

        [JsonProperty("scroll_type", NullValueHandling = NullValueHandling.Ignore)]
        public string scroll_type { get; set; }

        [JsonProperty("scroll_offset", NullValueHandling = NullValueHandling.Ignore)]
        public int? scroll_offset { get; set; }

        /// <summary>
        /// A nullable float, so a scale such as 1.2 is written only once set.
        /// </summary>
        [JsonProperty("focused_scale", NullValueHandling = NullValueHandling.Ignore)]
        public float? focused_scale { get; set; }

        [JsonProperty("selected_scale", NullValueHandling = NullValueHandling.Ignore)]
        public float? selected_scale { get; set; }

        [JsonProperty("title_type", NullValueHandling = NullValueHandling.Ignore)]
        public string title_type { get; set; }

        [JsonProperty("layer_focus_type", NullValueHandling = NullValueHandling.Ignore)]
        public string layer_focus_type { get; set; }

        [JsonProperty("list_top_padding", NullValueHandling = NullValueHandling.Ignore)]
        public int? list_top_padding { get; set; }

        /// <summary>
        /// Because it is nullable, false is still written when assigned; only an unset value is
        /// left out.
        /// </summary>
        [JsonProperty("group_divider", NullValueHandling = NullValueHandling.Ignore)]
        public bool? group_divider { get; set; }

        [JsonProperty("group_gap", NullValueHandling = NullValueHandling.Ignore)]
        public int? group_gap { get; set; }

        [JsonProperty("layer_colorchip", NullValueHandling = NullValueHandling.Ignore)]
        public string layer_colorchip { get; set; }

        [JsonProperty("title_color_chip", NullValueHandling = NullValueHandling.Ignore)]
        public string title_color_chip { get; set; }

        [JsonProperty("title_font_size", NullValueHandling = NullValueHandling.Ignore)]
        public int? title_font_size { get; set; }

        [JsonProperty("item_gap", NullValueHandling = NullValueHandling.Ignore)]
        public int? item_gap { get; set; }

        [JsonProperty("layer_style", NullValueHandling = NullValueHandling.Ignore)]
        public string layer_style { get; set; }

        [JsonProperty("layer_type", NullValueHandling = NullValueHandling.Ignore)]
        public string layer_type { get; set; }

        [JsonProperty("portrait_scroll_type", NullValueHandling = NullValueHandling.Ignore)]
        public string portrait_scroll_type { get; set; }

        /// <summary>
        /// This and the other portrait_ values are non-nullable int or float, so Ignore never
        /// applies. Each is always written, and as 0 when unset.
        /// </summary>
        [JsonProperty("portrait_layer_height", NullValueHandling = NullValueHandling.Ignore)]
        public int portrait_layer_height { get; set; }

        [JsonProperty("portrait_content_height", NullValueHandling = NullValueHandling.Ignore)]
        public int portrait_content_height { get; set; }

        [JsonProperty("portrait_title_height", NullValueHandling = NullValueHandling.Ignore)]
        public int portrait_title_height { get; set; }

        [JsonProperty("portrait_title_font_size", NullValueHandling = NullValueHandling.Ignore)]
        public int portrait_title_font_size { get; set; }

        [JsonProperty("portrait_focused_scale", NullValueHandling = NullValueHandling.Ignore)]
        public float portrait_focused_scale { get; set; }

        [JsonProperty("portrait_item_gap", NullValueHandling = NullValueHandling.Ignore)]
        public int portrait_item_gap { get; set; }

        [JsonProperty("portrait_reduce_top_gap", NullValueHandling = NullValueHandling.Ignore)]
        public int portrait_reduce_top_gap { get; set; }

        [JsonProperty("portrait_reduce_bottom_gap", NullValueHandling = NullValueHandling.Ignore)]
        public int portrait_reduce_bottom_gap { get; set; }

        [JsonProperty("portrait_list_top_padding", NullValueHandling = NullValueHandling.Ignore)]
        public int portrait_list_top_padding { get; set; }

        [JsonProperty("portrait_scroll_offset", NullValueHandling = NullValueHandling.Ignore)]
        public int portrait_scroll_offset { get; set; }

        /// <summary>
        /// Same nullable rule as the other options; ResourceSection fills the section-level
        /// counterpart.
        /// </summary>
        [JsonProperty("sync_range", NullValueHandling = NullValueHandling.Ignore)]
        public int? sync_range { get; set; }
    }
}
