/*
 * The same shape as the four-value graph but without a target: min, max and interval as strings
 * with lowercase JSON names.
 */
using Newtonsoft.Json;

namespace EzcalApp.Models
{
    class GraphValueType2
    {
        [JsonProperty("min")] public string Min { get; set; }
        [JsonProperty("max")] public string Max { get; set; }
        [JsonProperty("interval")] public string Interval { get; set; }

        public GraphValueType2(string min, string max, string interval)
        {
            Min = min; Max = max; Interval = interval;
        }
    }
}
