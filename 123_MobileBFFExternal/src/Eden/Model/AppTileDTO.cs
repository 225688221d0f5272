/*
 * Describes an app tile read from JSON: id, title, icon type and icon path. Each is keyed by a
 * slash path under entity/current_element, which the attached JsonPathConverter handles in place
 * of the default mapping.
 */
using MobileBFF.Common.Json;
using Newtonsoft.Json;


namespace MobileBFF.External.Eden.Model
{

    [JsonConverter(typeof(JsonPathConverter))]
    public class AppTileDTO
    {
        [JsonProperty("entity/current_element/id")]
        public string Id { get; set; }
        [JsonProperty("entity/current_element/title")]
        public string Title { get; set; }
        [JsonProperty("entity/current_element/iconType")]
        public string IconType { get; set; }
        [JsonProperty("entity/current_element/icon")]
        public string IconPath { get; set; }

        /// <summary>
        /// Joins the fields with commas in declaration order; a null field shows as empty text.
        /// </summary>
        public override string ToString()
        {
            return Id + ", "
                + Title + ", "
                + IconType + ", "
                + IconPath;
        }
    }
}
