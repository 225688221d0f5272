/*
 * Holds the link target of a home banner by mapping snake_case JSON keys to properties; every
 * field is optional.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Get information of HomeBanner's Link
    /// </summary>
    internal class HomeBannerLink
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("subctg_id")]
        public string SubctgId { get; set; }

        [JsonProperty("app_id")]
        public string AppId { get; set; }

        [JsonProperty("img_url")]
        public string ImgUrl { get; set; }

        [JsonProperty("web_url")]
        public string WebUrl { get; set; }

        /// <summary>
        /// app_info is kept as a raw JObject, not a typed class, so the code that reads it must
        /// know its shape.
        /// </summary>
        [JsonProperty("app_info")]
        public JObject AppInfo { get; set; }

        [JsonProperty("vid_url")]
        public string VidUrl { get; set; }
    }
}
