/*
 * Describes one landing banner page as read from JSON, together with fields set outside the JSON
 * mapping. PageIndex, Type, Msg3 and RecentContent have no JsonProperty name, so they bind only to
 * keys spelled like the property names. Contents holds the banner's items as LandingBannerContent
 * entries.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    public class LandingBanner
    {
        [JsonProperty(PropertyName = "page_no")]
        public string PageNo { get; set; }

        public int PageIndex { get; set; }

        /// <summary>
        /// ServerType keeps the server's raw string; the enum Type is a separate property and is
        /// not derived from it here.
        /// </summary>
        [JsonProperty(PropertyName = "type")]
        public string ServerType { get; set; }

        public ContentDefine.BannerItemType Type { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "txt_msg1")]
        public string Msg1 { get; set; }

        [JsonProperty(PropertyName = "txt_msg2")]
        public string Msg2 { get; set; }

        public string Msg3 { get; set; }

        [JsonProperty(PropertyName = "sub_ctg_id")]
        public string CategoryID { get; set; }

        /// <summary>
        /// Count is kept as a string, and nothing here checks it against the number of entries in
        /// Contents.
        /// </summary>
        [JsonProperty(PropertyName = "count")]
        public string Count { get; set; }

        [JsonProperty(PropertyName = "contents")]
        public List<LandingBannerContent> Contents { get; set; }
        public Content RecentContent { get; set; }
    }
}
