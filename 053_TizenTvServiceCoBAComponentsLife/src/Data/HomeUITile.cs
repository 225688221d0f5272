/*
 * Binds one tile of a home UI section from JSON. Besides flat display, type and action fields, it
 * carries four optional nested objects (routine, deep link, banner and frame info), each
 * deserialized into its own class. Any nested object whose key is absent stays null, so code
 * reading a tile must check it before use.
 */
using Newtonsoft.Json;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle.Data
{
    class HomeUITile
    {
        [JsonProperty("tile_id")]
        public string tile_id { get; set; }

        [JsonProperty("extra_app_id")]
        public string extra_app_id { get; set; }

        /// <summary>
        /// An int, so a tile without a position key reads as 0, the same as an explicit position of
        /// 0.
        /// </summary>
        [JsonProperty("position")]
        public int position { get; set; }

        [JsonProperty("title")]
        public string title { get; set; }

        [JsonProperty("subtitle")]
        public string subtitle { get; set; }

        [JsonProperty("description")]
        public string description { get; set; }

        [JsonProperty("preview_description")]
        public string preview_description { get; set; }

        [JsonProperty("image_url")]
        public string image_url { get; set; }

        [JsonProperty("image_path")]
        public string image_path { get; set; }

        [JsonProperty("type")]
        public string type { get; set; }

        [JsonProperty("tile_type")]
        public string tile_type { get; set; }

        /// <summary>
        /// Plain bools, so a tile missing use_network or custom_bg_tag reads as false for that
        /// flag.
        /// </summary>
        [JsonProperty("use_network")]
        public bool use_network { get; set; }

        [JsonProperty("custom_bg_tag")]
        public bool custom_bg_tag { get; set; }

        [JsonProperty("action_type")]
        public string action_type { get; set; }

        [JsonProperty("action_play_url")]
        public string action_play_url { get; set; }

        [JsonProperty("routine_info")]
        public HomeUITileRoutineInfo routine_info { get; set; }

        [JsonProperty("deep_link_info")]
        public HomeUITileDeeplinkInfo deep_link_info { get; set; }

        [JsonProperty("banner_info")]
        public HomeUITileBannerInfo banner_info { get; set; }

        [JsonProperty("frame_tile_info")]
        public HomeUITileFrameInfo frame_tile_info { get; set; }

    }
}
