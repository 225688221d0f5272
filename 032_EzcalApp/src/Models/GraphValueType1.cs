/*
 * Carries a graph's min, max, interval and target as strings under lowercase JSON names. The
 * constructor sets all four together.
 */
using Newtonsoft.Json;

namespace EzcalApp.Models
{
    class GraphValueType1
    {
        [JsonProperty("min")] public string Min { get; set; }
        [JsonProperty("max")] public string Max { get; set; }
        [JsonProperty("interval")] public string Interval { get; set; }
        [JsonProperty("target")] public string Target { get; set; }

        public GraphValueType1(string min, string max, string interval, string target)
        {
            Min = min; Max = max; Interval = interval; Target = target;
        }
    }
}
