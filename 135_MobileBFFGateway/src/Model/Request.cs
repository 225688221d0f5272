/*
 * Holds an incoming call: version, id, sequence id and a parameter map. The attributes set the
 * JSON names, and JsonPathConverter handles the conversion.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MobileBFF.Gateway.Model
{
    [JsonConverter(typeof(MobileBFF.Common.Json.JsonPathConverter))]
    public class Request
    {
        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("seqId")]
        public string SeqId { get; set; }

        [JsonProperty("params")]
        public Dictionary<string, object> Params { get; set; }

        /// <summary>
        /// Version is ignored, and the Params of one need only be a subset of another's: {a:1}
        /// matches {a:1,b:2}, but not the reverse.
        /// </summary>
        public static bool Equals(Request one, Request another) => 
            one.Id.Equals(another.Id)
            && one.SeqId.Equals(another.SeqId)
            && one.Params.ToList().All(another.Params.ToList().Contains);
    }
}
