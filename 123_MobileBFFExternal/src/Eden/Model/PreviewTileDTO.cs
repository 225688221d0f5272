/*
 * Describes a preview tile with id, title, subtitle, icon path and icon type, each read from an
 * entity/current_element path through the attached JsonPathConverter.
 */
using MobileBFF.Common.Json;
using Newtonsoft.Json;


namespace MobileBFF.External.Eden.Model
{

    [JsonConverter(typeof(JsonPathConverter))]
    public class PreviewTileDTO
    {
        [JsonProperty("entity/current_element/id")]
        public string Id { get; set; }
        [JsonProperty("entity/current_element/title")]
        public string Title { get; set; }
        [JsonProperty("entity/current_element/subTitle")]
        public string SubTitle { get; set; }
        [JsonProperty("entity/current_element/icon")]
        public string IconPath { get; set; }
        [JsonProperty("entity/current_element/iconType")]
        public string IconType { get; set; }

        /// <summary>
        /// Prints IconType before IconPath, the reverse of their declaration order.
        /// </summary>
        public string ToString()
        {
            return Id + ", "
                + Title + ", "
                + SubTitle + ", "
                + IconType + ", "
                + IconPath;
        }
    }
}
