/*
 * One banner item: the JSON supplies its index, content id and thumbnail URL, while ThumbnailPath
 * and PreInstalled are unmapped and start as null and false.
 */
using Newtonsoft.Json;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class LandingBannerContent
    {
        [JsonProperty(PropertyName = "index")]
        public int Index { get; set; }

        [JsonProperty(PropertyName = "content_id")]
        public string ContentID { get; set; }

        [JsonProperty(PropertyName = "thumbnail_url")]
        public string ThumbnailUrl { get; set; }

        public string ThumbnailPath { get; set; }

        public bool PreInstalled { get; set; }
    }
}
