/*
 * Holds one auto free trial message read from JSON by Newtonsoft.Json. Each property is bound to
 * the snake_case key in its JsonProperty attribute, and the buttons arrive as a nested list of
 * AutoFreeTrialButton objects.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle.Data
{
	class AutoFreeTrialMessage
	{
        [JsonProperty("message_type")]
        public MessageType MessageType { get; set; }

        [JsonProperty("show_type")]
        public ShowType ShowType { get; set; }

        [JsonProperty("frequency")]
        public int Frequency { get; set; }

        [JsonProperty("interval")]
        public int Interval { get; set; }

        [JsonProperty("start_date")]
        public int StartDate { get; set; }

        [JsonProperty("end_date")]
        public int EndDate { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("sub_title")]
        public string SubTitle { get; set; }

        [JsonProperty("message_list")]
        public List<string> MessageList { get; set; }

        /// <summary>
        /// Starts as an empty list, so a message whose JSON has no thumb_url key still has a
        /// non-null, empty ThumbnailURL. MessageList and ButtonInfo have no initializer and stay
        /// null in that case.
        /// </summary>
        [JsonProperty("thumb_url")]
        public List<string> ThumbnailURL { get; set; } = new List<string>();

        [JsonProperty("btn_info")]
        public List<AutoFreeTrialButton> ButtonInfo { get; set; }

        public class AutoFreeTrialButton
        {
            [JsonProperty("btn_title")]
            public string Title { get; set; }

            [JsonProperty("event_type")]
            public string EventTypeString { get; set; }
        }
    }
}
