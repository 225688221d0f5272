/*
 * Maps an account entry from JSON: index, id, page id and page version, all as strings, so Index
 * here is text, unlike the int Index in ContentList.
 */
using System;
using Newtonsoft.Json;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class UserAccountInfo
    {
        [JsonProperty(PropertyName = "index")]
        public string Index { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string ID { get; set; }

        [JsonProperty(PropertyName = "page_id")]
        public string PageID { get; set; }

        [JsonProperty(PropertyName = "page_version")]
        public string PageVersion { get; set; }
    }
}
