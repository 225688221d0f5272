/*
 * Describes one auto free trial message as read from JSON: when and how often it is shown, its
 * texts, its thumbnail URLs and its buttons. It also carries the runtime fields LastShownDate,
 * CurrentUTC and ThumbnailPath, which are marked JsonIgnore and skipped by serialization.
 * GetImagePath turns a thumbnail URL into a local file path in the thumbnail download directory,
 * and the nested button type maps its event string to an EventType.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class AutoFreeTrialMessage
    {
        /// <summary>
        /// The parameterless constructor lets the JSON deserializer create the object and then fill
        /// it through the setters.
        /// </summary>
        public AutoFreeTrialMessage()
        {
        }

        public AutoFreeTrialMessage(MessageType messageType, ShowType showType, int frequency,
                                    int interval, int startDate, int endDate, int lastShownDate)
        {
            this.MessageType = messageType;
            this.ShowType = showType;
            this.Frequency = frequency;
            this.Interval = interval;
            this.StartDate = startDate;
            this.EndDate = endDate;
            this.LastShownDate = lastShownDate;
        }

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

        /// <summary>
        /// LastShownDate and CurrentUTC are not read from JSON, so they stay 0 unless the
        /// constructor or a caller sets them.
        /// </summary>
        [JsonIgnore]
        public int LastShownDate { get; set; }

        [JsonIgnore]
        public int CurrentUTC { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("sub_title")]
        public string SubTitle { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("message_list")]
        public List<string> MessageList { get; set; }

        /// <summary>
        /// Both thumbnail lists start empty, so a message whose JSON has no "thumb_url" key still
        /// has a list to read.
        /// </summary>
        [JsonProperty("thumb_url")]
        public List<string> ThumbnailURL { get; set; } = new List<string>();

        [JsonIgnore]
        public List<string> ThumbnailPath { get; set; } = new List<string>();

        [JsonProperty("btn_info")]
        public List<AutoFreeTrialButton> ButtonInfo { get; set; }

        /// <summary>
        /// Builds the file name as prefix + message type name + index + the URL text from its last
        /// '.' on. For example, type T, index 2 and ".../a.jpg" give prefix + "T2.jpg" in
        /// DownloadThumbnailContentDirectory. An empty URL returns an empty string. A URL with no
        /// '.' makes LastIndexOf return -1, so Substring throws; the catch logs the exception and
        /// the result stays empty.
        /// </summary>
        public string GetImagePath(string url, int index)
        {
            string filePath = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(url))
                {
                    ArtLog.E.Invoke($"{url}, {url.LastIndexOf(".")}");
                    // Despite the variable name, the extension is part of this name.
                    string imageNameWithoutExtension = Config.Path.AutoFreeTrialImagePreFix +
                        this.MessageType.ToString() + index.ToString() + url.Substring(url.LastIndexOf("."));

                    filePath = Config.Path.DownloadThumbnailContentDirectory + imageNameWithoutExtension;
                }
            }
            catch (Exception e)
            {
                ArtLog.E.Invoke(e.ToString());
            }

            ArtLog.I.Invoke(" path:" + filePath);

            return filePath;
        }

        public override string ToString()
        {
            return $"[{MessageType}][{ShowType}]{Frequency},{Interval},{LastShownDate},{CurrentUTC},{StartDate},{EndDate}";
        }

        public class AutoFreeTrialButton
        {
            [JsonProperty("btn_title")]
            public string Title { get; set; }

            [JsonProperty("event_type")]
            public string EventTypeString { get; set; }

            /// <summary>
            /// Each button builds its own lookup from the server event strings to EventType values.
            /// </summary>
            private Dictionary<string, EventType> eventTypeDic = new Dictionary<string, EventType>()
            {
                {ServerDefine.AutoFreeTrialEventType.FreeTrialStart, EventType.FreeTrialStart},
                {ServerDefine.AutoFreeTrialEventType.Login, EventType.Login},
                {ServerDefine.AutoFreeTrialEventType.Membership, EventType.Membership},
                {ServerDefine.AutoFreeTrialEventType.Close, EventType.Close},
            };

            public EventType GetEventType()
            {
                // TryGetValue throws on a null key, so null is checked first; both null and
                // unknown strings give EventType.None.
                if (EventTypeString == null || !eventTypeDic.TryGetValue(EventTypeString, out EventType type))
                {
                    return EventType.None;
                }

                return type;
            }
        }
    }
}
