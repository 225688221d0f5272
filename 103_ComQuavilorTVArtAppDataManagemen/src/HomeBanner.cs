/*
 * Describes one home banner entry as Json.NET reads it from a JSON payload, with an optional
 * nested link.
 */
using Newtonsoft.Json;
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Get information of HomeBanner
    /// </summary>
    internal class HomeBanner
    {
        [JsonProperty("index")]
        public string Index { get; set; }

        /// <summary>
        /// Type, title and btn_label are marked Required.Always, so Json.NET throws during
        /// deserialization when any of them is missing or null; the other fields stay null when
        /// absent.
        /// </summary>
        [JsonProperty("type", Required = Required.Always)]
        public string Type { get; set; }

        [JsonProperty("title", Required = Required.Always)]
        public string Title { get; set; }

        [JsonProperty("description1")]
        public string Description1 { get; set; }

        [JsonProperty("description2")]
        public string Description2 { get; set; }

        [JsonProperty("btn_label", Required = Required.Always)]
        public string BtnLabel { get; set; }

        [JsonProperty("banner_url")]
        public string BannerUrl { get; set; }

        [JsonProperty("period")]
        public string Period { get; set; }

        [JsonProperty("link")]
        public HomeBannerLink Link { get; set; }
    }
}
