/*
 * The JSON form of a white-balance graph: x and y axis ranges under the min_wb, max_wb and
 * interval_wb names, plus an array of points whose coordinates stay strings.
 */
using Newtonsoft.Json;

namespace EzcalApp.Models
{
    class GraphValueType3
    {
        [JsonProperty("x_axis")] public WBGraphMinMaxIntervalObj AxisX;
        [JsonProperty("y_axis")] public WBGraphMinMaxIntervalObj AxisY;
        [JsonProperty("xy")] public GraphXYObj[] XYs;
    }

    class WBGraphMinMaxIntervalObj {
        [JsonProperty("min_wb")] public string Min { get; set; }
        [JsonProperty("max_wb")] public string Max { get; set; }
        [JsonProperty("interval_wb")] public string Interval { get; set; }
    }

    class GraphXYObj {
        [JsonProperty("x")] public string X { get; set; }
        [JsonProperty("y")] public string Y { get; set; }
    }
}
