/*
 * Holds the normal, fast and slow shutter speed values read from JSON, and formats all three as
 * one line of text.
 */
using Newtonsoft.Json;

namespace EzcalApp.Models
{
    class ShutterSpeed
    {
        [JsonProperty("normal")] public double Normal;
        [JsonProperty("fast")] public double Fast;
        [JsonProperty("slow")] public double Slow;

        public override string ToString()
        {
            return "normal: " + Normal.ToString() + ", fast: " + Fast.ToString() + ", slow: " + Slow.ToString() + "]";
        }
    }
}
