/*
 * Pairs an interval with an RGB value for one white-balance point. Dump reads rgb's R, G and B, so
 * rgb must not be null when Dump is called.
 */
using Newtonsoft.Json;
using static Tizen.TV.Service.CoBA.Common.FSLogger;

namespace EzcalApp.Models
{
    class WhiteBalance20P
    {
        [JsonProperty("interval")] public int interval;
        [JsonProperty("rgb")] public RGB rgb;

        public WhiteBalance20P(int interval, RGB rgb)
        {
            this.interval = interval;
            this.rgb = rgb;
        }

        public void Dump()
        {
            Error(string.Format("[WhiteBalance20P] interval[{0}], RGB[{1}, {2}, {3}]", interval, rgb.R, rgb.G, rgb.B));
        }
    }
}
