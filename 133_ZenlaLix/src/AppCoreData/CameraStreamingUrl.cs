/*
 * Pairs the in-home and out-of-home streaming addresses of a camera. The attributes fix the JSON
 * names as InHomeURL and OutHomeURL, with upper-case URL, while the properties use Url.
 */
using Newtonsoft.Json;
using System;

namespace ZenlaLix.AppCoreData
{
    public class CameraStreamingUrl : ICloneable
    {
        [JsonProperty("InHomeURL")]
        public string InHomeUrl { get; set; }
        [JsonProperty("OutHomeURL")]
        public string OutHomeUrl { get; set; }

        public object Clone()
        {
            return new CameraStreamingUrl()
            {
                InHomeUrl = this.InHomeUrl,
                OutHomeUrl = this.OutHomeUrl
            };
        }

        public override string ToString()
        {
            return "{InHomeUrl:" + InHomeUrl + ", OutHomeUrl:" + OutHomeUrl + "}";
        }
    }
}
