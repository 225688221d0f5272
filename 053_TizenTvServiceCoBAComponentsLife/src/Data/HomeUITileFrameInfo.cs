/*
 * Binds a tile's frame_tile_info object: tag and group tag, category and dynamic category type,
 * and the entity title and id. All are kept as raw strings that stay null when their key is
 * missing.
 */
using Newtonsoft.Json;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle.Data
{
    class HomeUITileFrameInfo
    {
        [JsonProperty("tag")]
        public string tag { get; set; }

        [JsonProperty("tile_category_type")]
        public string tile_category_type { get; set; }

        [JsonProperty("tile_category_dynamic_type")]
        public string tile_category_dynamic_type { get; set; }

        [JsonProperty("group_tag")]
        public string group_tag { get; set; }

        [JsonProperty("entity_title")]
        public string entity_title { get; set; }

        [JsonProperty("entity_id")]
        public string entity_id { get; set; }
    }
}
