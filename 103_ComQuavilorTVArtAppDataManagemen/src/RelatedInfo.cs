/*
 * Describes one related item read from JSON: id, type, version, name, url and thumbnail URL.
 * ParentID, ParentType, ParentCategoryID and ThumbnailPath carry no JsonProperty name. Type stays
 * a raw string while ParentType is an enum, and nothing here converts between them.
 */
using Newtonsoft.Json;

using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class RelatedInfo
    {
        #region Property
        public string ParentID { get; set; }
        public ContentDefine.RelatedContentType ParentType { get; set; }
        public string ParentCategoryID { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string ID { get; set; }

        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "url")]
        public string Url { get; set; }

        [JsonProperty(PropertyName = "thumbnail")]
        public string ThumbnailURL { get; set; }

        public string ThumbnailPath { get; set; }
        #endregion Property
    }
}
