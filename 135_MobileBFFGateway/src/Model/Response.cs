/*
 * Reply to a request: it echoes the request's version, id and seqId, carries a status code, and
 * puts the payload, a JSON object or array, under "response".
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MobileBFF.Gateway.Model
{
    public class Response
    {
        [JsonProperty("version")]
        public String Version { get; set; }

        [JsonProperty("id")]
        public String Id { get; set; }

        [JsonProperty("seqId")]
        public String SeqId { get; set; }

        [JsonProperty("statusCode")]
        public String StatusCode { get; set; }

        [JsonProperty("response")]
        public JContainer Data { get; set; }
    }
}
