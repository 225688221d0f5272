/*
 * Holds the resolver's ready-event JSON mapped by snake_case names. In the shown code, only Id is
 * read, and it becomes the connection id for the copy request.
 */
using Newtonsoft.Json;


using MobileBFF.Common.Json;

namespace MobileBFF.External.ContentsProvider.Model
{
    [JsonConverter(typeof(JsonPathConverter))]
    class ConnectionDTO
    {
        [JsonProperty(PropertyName = "connection_id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "event")]
        public string Event { get; set; }

        [JsonProperty(PropertyName = "ip")]
        public string Ip { get; set; }

        [JsonProperty(PropertyName = "port")]
        public string Port { get; set; }

        [JsonProperty(PropertyName = "key")]
        public string Key { get; set; }

        [JsonProperty(PropertyName = "stat")]
        public string Stat { get; set; }

        [JsonProperty(PropertyName = "mode")]
        public string Mode { get; set; }

        /// <summary>
        /// Joins the fields with commas, and null properties appear as empty text.
        /// </summary>
        public override string ToString()
        {
            return $"{Id}, {Event}, {Ip}, {Port}, {Key}, {Stat}, {Mode}";
        }
    }
}
