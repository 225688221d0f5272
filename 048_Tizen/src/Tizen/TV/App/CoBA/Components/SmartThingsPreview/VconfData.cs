using Newtonsoft.Json;

namespace Tizen.Tv.App.CoBA.Components.SmartThingsPreview
{
    /// <summary>
    /// VconfData represent Vconf data
    /// </summary>
    public class VconfData
    {
        /// <summary>
        /// Gets or Sets used_type
        /// </summary>
        [JsonProperty(PropertyName = "used_type")]
        public string used_type { get; set; } = string.Empty;

        /// <summary>
        /// Gets or Sets member_id
        /// </summary>
        [JsonProperty(PropertyName = "member_id")]
        public string member_id { get; set; } = string.Empty;

        /// <summary>
        /// Gets or Sets location_id
        /// </summary>
        [JsonProperty(PropertyName = "location_id")]
        public string location_id { get; set; } = string.Empty;
    }
}
