/*
 * Pairs a target package id with its data string.
 */
using Newtonsoft.Json;

namespace MobileBFF.Domain.Apps.Model
{
    public class MultiNFTData
    {
        /// <summary>
        /// Newtonsoft reads and writes this property under the JSON key targetPkgId.
        /// </summary>
        [JsonProperty("targetPkgId")]
        public string targetAppId { get; set; }
        public string data { get; set; }
    }
}
