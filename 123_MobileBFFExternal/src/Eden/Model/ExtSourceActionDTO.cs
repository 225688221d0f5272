/*
 * Holds one action of an external-source tile. Unlike the tile classes, its keys are plain
 * top-level names with no entity/current_element path.
 */
using MobileBFF.Common.Json;
using Newtonsoft.Json;
using System;

namespace MobileBFF.External.Eden.Model
{
    [JsonConverter(typeof(JsonPathConverter))]
    public class ExtSourceActionDTO
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("type")]
        public string Type { get; set; }
        [JsonProperty("information")]
        public string Information { get; set; }
    }
}
