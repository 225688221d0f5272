/*
 * Describes a page section and serializes it to JSON through ToString. Its optional flags and the
 * extension's layout values are nullable with NullValueHandling.Ignore, so only values a caller
 * sets, mainly through ResourceSection.Data, reach the output.
 */
using Newtonsoft.Json;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class UIJsonSection
    {
        public string type { get; set; }
        public string title { get; set; }

        /// <summary>
        /// A nullable bool, so false is written when set, and the key is dropped only while null.
        /// </summary>
        [JsonProperty("item_separator", NullValueHandling = NullValueHandling.Ignore)]
        public bool? item_separator { get; set; }

        [JsonProperty("fixed_position", NullValueHandling = NullValueHandling.Ignore)]
        public bool? fixed_position { get; set; }
        /// <summary>
        /// Created with the section, so ResourceSection can write padding and sync values straight
        /// into it.
        /// </summary>
        public UIJsonSectionExtension extension { get; set; } = new UIJsonSectionExtension();

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// Every property here is nullable and ignored while null, so a section built without options
    /// serializes its extension as an empty object.
    /// </summary>
    public class UIJsonSectionExtension
    {
        [JsonProperty("dummy_background_colorpreset", NullValueHandling = NullValueHandling.Ignore)]
        public string dummy_background_colorpreset { get; set; }

        [JsonProperty("padding_top", NullValueHandling = NullValueHandling.Ignore)]
        public int? padding_top { get; set; }

        [JsonProperty("padding_left", NullValueHandling = NullValueHandling.Ignore)]
        public int? padding_left { get; set; }

        [JsonProperty("padding_right", NullValueHandling = NullValueHandling.Ignore)]
        public int? padding_right { get; set; }

        /// <summary>
        /// The JSON key keeps the capital S, focused_Scale, unlike the row's focused_scale key.
        /// </summary>
        [JsonProperty("focused_Scale", NullValueHandling = NullValueHandling.Ignore)]
        public float? focused_Scale { get; set; }

        [JsonProperty("divider_height", NullValueHandling = NullValueHandling.Ignore)]
        public int? divider_height { get; set; }

        [JsonProperty("portrait_padding_top", NullValueHandling = NullValueHandling.Ignore)]
        public int? portrait_padding_top { get; set; }

        [JsonProperty("portrait_padding_left", NullValueHandling = NullValueHandling.Ignore)]
        public int? portrait_padding_left { get; set; }

        [JsonProperty("portrait_padding_right", NullValueHandling = NullValueHandling.Ignore)]
        public int? portrait_padding_right { get; set; }

        [JsonProperty("portrait_focused_Scale", NullValueHandling = NullValueHandling.Ignore)]
        public float? portrait_focused_Scale { get; set; }

        [JsonProperty("portrait_divider_height", NullValueHandling = NullValueHandling.Ignore)]
        public int? portrait_divider_height { get; set; }
        /// <summary>
        /// Set by ResourceSection only when a value is supplied.
        /// </summary>
        [JsonProperty("sync_range", NullValueHandling = NullValueHandling.Ignore)]
        public int? sync_range { get; set; }


    }
}
