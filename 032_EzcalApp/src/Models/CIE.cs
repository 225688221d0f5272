/*
 * Holds one colour sample as x, y and Y, read from JSON keys with exactly that casing, and prints
 * them as text.
 */
using Newtonsoft.Json;

namespace EzcalApp.Models
{
    class CIE
    {
        [JsonProperty("x")]
        public double x;
        [JsonProperty("y")]
        public double y;
        [JsonProperty("Y")]
        public double Y;

        public override string ToString() { return ("x: " + this.x.ToString() + ", y: " + this.y.ToString() + ", Y: " + this.Y.ToString()); }
    }
}
