/*
 * Stores an L, a, b color triple that serializes under those exact keys and prints as one
 * log-friendly line.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace EzcalApp.Models
{
    class Lab
    {
        [JsonProperty("L")]
        public double L;
        [JsonProperty("a")]
        public double a;
        [JsonProperty("b")]
        public double b;

        public Lab(double L, double a, double b)
        {
            this.L = L;
            this.a = a;
            this.b = b;
        }

        public override string ToString()
        {
            // Uses the current culture, unlike the invariant strings built in the graph models.
            return "L: " + this.L.ToString()
                   + ", a: " + this.a.ToString()
                   + ", b: " + this.b.ToString()
                   + "]"
                ;
        }
    }
}
