using System.Collections.Generic;
using Newtonsoft.Json;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>
    /// The data of one notification message, as a push or an app control carries it (JSON):
    /// <code>
    /// {"type":"none","serviceId":"...","ssoId":"...","tag":"...","title":"...","message":"...",
    ///  "image":"...","visible":true,"remind":false,"timeout":7,"expire":0,"defaultButton":0,
    ///  "action":{"appId":"...","operation":"...","data":{"k":"v"}},
    ///  "buttons":[{"text":"...","appId":"...","operation":"...","data":{"k":"v"}}]}
    /// </code>
    /// "type" "action" asks for an action instead of a notification.
    /// </summary>
    class NotificationPayloadData
    {
        public enum MessageType
        {
            None,
            Action,
        }

        public class LaunchData
        {
            [JsonProperty("text")]
            public string Text { get; set; }

            [JsonProperty("appId")]
            public string AppId { get; set; }

            [JsonProperty("operation")]
            public string Operation { get; set; }

            [JsonProperty("data")]
            public Dictionary<string, string> Data { get; set; }
        }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("serviceId")]
        public string ServiceId { get; set; }

        [JsonProperty("ssoId")]
        public string SsoId { get; set; }

        [JsonProperty("tag")]
        public string Tag { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("image")]
        public string Image { get; set; }

        [JsonProperty("visible")]
        public bool? Visible { get; set; }

        [JsonProperty("remind")]
        public bool Remind { get; set; }

        /// <summary>Seconds the banner stays (0: the notification app's default).</summary>
        [JsonProperty("timeout")]
        public int Timeout { get; set; }

        /// <summary>Seconds until the notification is deleted (0: kept).</summary>
        [JsonProperty("expire")]
        public int Expire { get; set; }

        [JsonProperty("defaultButton")]
        public int DefaultButton { get; set; }

        [JsonProperty("action")]
        public LaunchData Action { get; set; }

        [JsonProperty("buttons")]
        public List<LaunchData> Buttons { get; set; }
    }
}
