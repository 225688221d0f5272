/*
 * Describes a response with status, result code, result and details strings, mapped by
 * Newtonsoft.Json from snake_case JSON keys such as result_cd.
 */
using Newtonsoft.Json;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class AutoFreeTrialResetResponse
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("result_cd")]
        public string ResultCode { get; set; }

        [JsonProperty("result")]
        public string Result { get; set; }

        [JsonProperty("details")]
        public string Details { get; set; }
    }
}
