/*
 * Holds one auto free trial message entry mapped from JSON by Newtonsoft, with the source token
 * kept in RawData and every field joined by ToString for logging.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class ServerAutoFreeTrialMessage
    {
        [JsonProperty("type")]
        public string MessageType { get; set; }

        [JsonProperty("show_type")]
        public string ShowType { get; set; }

        [JsonProperty("max_freq")]
        public int Frequency { get; set; }

        [JsonProperty("interval")]
        public int Interval { get; set; }

        [JsonProperty("due_start")]
        public int DueStart { get; set; }

        [JsonProperty("due_end")]
        public int DueEnd { get; set; }
        /// <summary>
        /// Has no JsonProperty name; ServerGetAutoFreeTrialMessage sets it to the source token
        /// after ToObject.
        /// </summary>
        public JToken RawData { get; set; }

        public override string ToString()
        {
            return string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}", this.MessageType, this.ShowType, this.Frequency, this.Interval, this.DueStart, this.DueEnd, this.RawData);
        }
    }
}
