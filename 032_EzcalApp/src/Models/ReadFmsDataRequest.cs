/*
 * Request model with two string fields that start empty rather than null.
 */
using Newtonsoft.Json;

namespace EzcalApp.Models
{
    internal class ReadFmsDataRequest
    {
        [JsonProperty("fmsKey")]
        public string fmsKey = "";

        [JsonProperty("type")]
        public string type = "";

    }
}
