/*
 * Two JSON models for a luminance step: BestLuminanceConfig carries target, min, max and current
 * values, and BestLuminanceReport carries a measured luminance, a backlight level and an
 * isBestLuminance flag. Each maps its fields to JSON keys of the same names and has a Dump method
 * that writes every field on one FSLogger.Error line.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace EzcalApp.Models
{
    internal class BestLuminanceConfig
    {
        [JsonProperty("target")]
        public double target = 0.0;

        [JsonProperty("min")]
        public double min = 0.0;

        [JsonProperty("max")]
        public double max = 0.0;

        [JsonProperty("current")]
        public double current = 0.0;

        /// <summary>
        /// Newtonsoft uses this constructor when deserializing, so any key missing from the JSON
        /// leaves its field at 0.0.
        /// </summary>
        public BestLuminanceConfig()
        {
        }

        public BestLuminanceConfig(double target, double min, double max, double current)
        {
            this.target = target;
            this.min = min;
            this.max = max;
            this.current = current;
        }

        public void Dump()
        {
            FSLogger.Error("[BestLuminanceConfig] target: " + this.target.ToString() + ", min: " + this.min.ToString() + ", max: " + this.max.ToString() + ", current: " + this.current.ToString());
        }
    }

    internal class BestLuminanceReport
    {
        [JsonProperty("luminance")]
        public double luminance;

        [JsonProperty("backlight")]
        public int backlight;

        [JsonProperty("isBestLuminance")]
        public bool isBestLuminance;

        /// <summary>
        /// With this constructor the fields keep their C# defaults: 0.0, 0 and false.
        /// </summary>
        public BestLuminanceReport()
        {

        }

        public BestLuminanceReport(double luminance, int backlight, bool isBestLuminance)
        {
            this.luminance = luminance;
            this.backlight = backlight;
            this.isBestLuminance = isBestLuminance;
        }

        public void Dump()
        {
            FSLogger.Error($"[BestLuminanceReport] luminance: {this.luminance.ToString()}, " +
                $"backlight: {this.backlight}, isBestLuminance: {this.isBestLuminance.ToString()}");
        }
    }
}
