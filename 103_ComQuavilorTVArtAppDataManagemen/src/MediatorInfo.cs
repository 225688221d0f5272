/*
 * Reads a version, a title and an info text from JSON and prints them comma-joined for logs. Null
 * values print as empty, so a missing title shows as two adjacent commas.
 */
using Newtonsoft.Json;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class MediatorInfo
    {
        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }

        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "mediator_info")]
        public string Info { get; set; }

        public override string ToString()
        {
            return this.Version + "," + this.Title + "," + this.Info;
        }
    }
}
