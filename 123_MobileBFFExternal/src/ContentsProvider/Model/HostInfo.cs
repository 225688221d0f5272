/*
 * Read from the caller's contentInfo JSON. RequestFiles is then overwritten by FileProvider, so
 * any JSON value for it is replaced.
 */
using Newtonsoft.Json;
using System.Collections.Generic;


using MobileBFF.Common.Json;
using MobileBFF.Domain.FileProvider.Model;

namespace MobileBFF.External.ContentsProvider.Model
{
    public class HostInfo
    {
        [JsonProperty(PropertyName = "d2d_mode")]
        public string D2dMode { get; set; }

        [JsonProperty(PropertyName = "connection_id")]
        public string ConnectionId { get; set; }

        [JsonProperty(PropertyName = "request_id")]
        public string RequestId { get; set; }

        public List<FilePath> RequestFiles { get; set; }
    }
}
