/*
 * Data shapes for the contents response: ContentsResponseItem is one rsp.list entry that
 * ServerGetContents deserializes with Newtonsoft, and ContentsInfo collects what ServerGetContents
 * builds from one such entry for a matched category.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ContentsResponseItem
    {
        [JsonProperty("index")]
        public string Index { get; set; }

        [JsonProperty("id")]
        public string ID { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("addr")]
        public string Address { get; set; }

        [JsonProperty("logo")]
        public string Logo { get; set; }

        [JsonProperty("thumbnail")]
        public string Thumbnail { get; set; }

        [JsonProperty("info")]
        public string Description { get; set; }

        [JsonProperty("exhib_name")]
        public string ExhibitionName { get; set; }

        [JsonProperty("related_info")]
        public List<RelatedInfo> RelatedInfo { get; set; }

        [JsonProperty("tag")]
        public string Tag { get; set; }

        /// <summary>
        /// Kept as text, so ServerGetContents skips an entry only when this is exactly 0.
        /// </summary>
        [JsonProperty("count")]
        public string Count { get; set; }

        /// <summary>
        /// These start empty, so an entry without these keys passes empty text rather than null to
        /// PartnerInfo; an explicit JSON null still sets null.
        /// </summary>
        [JsonProperty("start_date")]
        public string StartDate { get; set; } = string.Empty;

        [JsonProperty("end_date")]
        public string EndDate { get; set; } = string.Empty;
    }

    internal class ContentsInfo
    {
        /// <summary>
        /// The collections are created empty so ServerGetContents can Add and AddRange without null
        /// checks; PartnerInfo stays null unless the entry has an address, thumbnail or info.
        /// </summary>
        public List<ContentList> ContentListList { get; set; } = new List<ContentList>();
        public List<RelatedInfo> RelatedInfoList { get; set; } = new List<RelatedInfo>();
        public PartnerInfo PartnerInfo { get; set; }
        public Dictionary<string, string> Page { get; set; } = new Dictionary<string, string>();
        public string RawData { get; set; } = string.Empty;
    }
}
