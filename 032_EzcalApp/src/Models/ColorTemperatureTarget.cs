/*
 * Holds one colour-temperature point, in kelvin, with its x and y values under matching JSON
 * names. Dump logs the point on one line after an optional prefix.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace EzcalApp.Models
{
    class ColorTemperatureTarget
    {
        [JsonProperty("temperature")] public int temperature;
        [JsonProperty("x")] public double x;
        [JsonProperty("y")] public double y;

        public void Dump(string prefix = null)
        {
            FSLogger.Error(string.Format("{0}[ColorTemperatureTarget][{1}K] : x: {2}, y: {3}", prefix, temperature, x, y));
        }
    }
}
