/*
 * Describes a function tile with title, subtitle and three icons: default, unfocused and inverse.
 * Each is read from an entity/current_element path through the attached JsonPathConverter.
 */
using MobileBFF.Common.Json;
using Newtonsoft.Json;


namespace MobileBFF.External.Eden.Model
{

    [JsonConverter(typeof(JsonPathConverter))]
    public class FunctionTileDTO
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
        [JsonProperty("entity/current_element/unfocusedIcon")]
        public string UnfocusedIconPath { get; set; }
        [JsonProperty("entity/current_element/inverseIcon")]
        public string InverseIcon { get; set; }

        /// <summary>
        /// The order differs from declaration: IconType comes before IconPath, so a line reads id,
        /// title, subtitle, type, path, unfocused, inverse.
        /// </summary>
        public string ToString()
        {
            return Id + ", "
                + Title + ", "
                + SubTitle + ", "
                + IconType + ", "
                + IconPath + ", "
                + UnfocusedIconPath + ", "
                + InverseIcon;
        }
    }
}
