/*
 * Pairs a region name with a list of languages copied from the params array, and formats both as
 * text.
 */
using System.Collections.Generic;
using System.Text;

namespace RendaVan.Contract
{
    internal class RegionInfo
    {
        public string RegionName { get; private set; }
        public List<string> Languages { get; private set; }

        public RegionInfo(string regionName, params string[] languages)
        {
            RegionName = regionName;
            Languages = new List<string>(languages);
        }

        public override string ToString()
        {
            var builder = new StringBuilder().Append("{RegionName:" + RegionName + ", [");
            foreach (var language in Languages)
            {
                builder.Append(language).Append(", ");
            }

            // Removes the trailing ", " after the last language. Example: ("KR", "ko", "en") gives
            // {RegionName:KR, [ko, en]}, and a region with no languages gives {RegionName:KR, []}.
            if (Languages.Count > 0)
            {
                builder.Remove(builder.Length - 2, 2);
            }

            return builder.Append("]}").ToString();
        }
    }
}
