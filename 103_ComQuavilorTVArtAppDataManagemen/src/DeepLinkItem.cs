/*
 * Deserializes a deep link's mode, command, content type, id and extra value from JSON, and joins
 * them comma-separated for logging. ContentType, ID and Extra start as "none", so a payload
 * lacking those keys yields "none" rather than null.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    using Newtonsoft.Json;

    public class DeepLinkItem
    {
        [JsonProperty(PropertyName = "mode")]
        public string Mode { get; set; }

        [JsonProperty(PropertyName = "command")]
        public string Command { get; set; }

        [JsonProperty(PropertyName = "content_type")]
        public string ContentType { get; set; } = "none";

        [JsonProperty(PropertyName = "id")]
        public string ID { get; set; } = "none";

        [JsonProperty(PropertyName = "extra")]
        public string Extra { get; set; } = "none";

        public override string ToString()
        {
            return this.Mode + "," + this.Command + "," + this.ContentType + "," + this.ID + "," + this.Extra;
        }
    }
}
