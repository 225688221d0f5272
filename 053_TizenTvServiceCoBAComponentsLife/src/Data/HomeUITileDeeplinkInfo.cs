/*
 * Binds a tile's deep_link_info object into five strings (mode, command, type, id and extra), each
 * left null when its key is absent from the JSON.
 */
using Newtonsoft.Json;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle.Data
{
    class HomeUITileDeeplinkInfo
    {
        [JsonProperty("deep_link_mode")]
        public string deep_link_mode { get; set; }

        [JsonProperty("deep_link_command")]
        public string deep_link_command { get; set; }

        [JsonProperty("deep_link_type")]
        public string deep_link_type { get; set; }

        [JsonProperty("deep_link_id")]
        public string deep_link_id { get; set; }

        [JsonProperty("deep_link_extra")]
        public string deep_link_extra { get; set; }
    }
}
