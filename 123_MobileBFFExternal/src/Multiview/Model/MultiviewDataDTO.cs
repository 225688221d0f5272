/*
 * Holds the id, title and extra data of a current element. Its property names are slash-separated
 * paths under entity/current_element, which are handled by the JsonPathConverter set on the class.
 */
using MobileBFF.Common;
using MobileBFF.Common.Json;
using Newtonsoft.Json;

namespace MobileBFF.External.Multiview.Model
{
    [JsonConverter(typeof(JsonPathConverter))]
    public class MultiviewDataDTO
    {
        [JsonProperty("entity/current_element/id")]
        public string Id { get; set; }
        [JsonProperty("entity/current_element/title")]
        public string Title { get; set; }
        [JsonProperty("entity/current_element/extra_data")]
        public string Extra_Data { get; set; }

        /// <summary>
        /// Null properties show as empty: Id "7", Title null and Extra_Data "x" give "7, , x".
        /// </summary>
        public override string ToString()
        {
            return Id + ", " + Title + ", " + Extra_Data;
        }
    }
}
