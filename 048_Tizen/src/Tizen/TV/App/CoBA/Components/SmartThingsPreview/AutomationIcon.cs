using Newtonsoft.Json;

namespace Tizen.Tv.App.CoBA.Components.SmartThingsPreview
{
    /// <summary>
    /// Represents an AutomationIcon
    /// </summary>
    public class AutomationIcon
    {
        /// <summary>
        /// IconId of AutomationIcon
        /// </summary>
        [JsonProperty(PropertyName = "iconId")]
        public string IconId { get; set; } = string.Empty;

        /// <summary>
        /// Name of AutomationIcon
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// IconPath of AutomationIcon
        /// </summary>
        [JsonProperty(PropertyName = "iconUrl")]
        public string IconPath { get; set; } = string.Empty;

        /// <summary>
        /// Override ToString of class
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            // Used for logging; empty properties print as empty text because each one defaults to
            // an empty string rather than null.
            return "{IconId:" + IconId + ", Name:" + Name + ", IconPath:" + IconPath + "}";
        }
    }
}
