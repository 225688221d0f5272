/*
 * Holds a color as an RGB string and an alpha value, serialized as rgb and alpha; planes and walls
 * use it for their colors.
 */
using Newtonsoft.Json;

namespace ZenlaLix.MapData
{
    public class ColorSet
    {
        [JsonProperty("rgb")]
        public string Rgb { get; set; }
        [JsonProperty("alpha")]
        public double Alpha { get; set; } = 1.0;

        public ColorSet(string rgb, double alpha)
        {
            Rgb = rgb;
            Alpha = alpha;
        }

        /// <summary>
        /// Makes a field-by-field copy of another color.
        /// </summary>
        public ColorSet(ColorSet other)
        {
            Rgb = other.Rgb;
            Alpha = other.Alpha;
        }

        public override string ToString()
        {
            return string.Format("{{Rgb:{0}, Alpha:{1}}}", Rgb, Alpha);
        }
    }
}
