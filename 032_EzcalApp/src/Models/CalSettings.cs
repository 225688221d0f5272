/*
 * JSON model of calibration settings: two strings, a ColorTemperatureTarget array, and seven
 * sections typed as object, so their JSON is not bound to a fixed class here.
 */
using Newtonsoft.Json;

namespace EzcalApp.Models
{
    internal class CalSettings
    {
        [JsonProperty("versionInfo")]
        public string versionInfo;

        [JsonProperty("author")]
        public string author;

        [JsonProperty("ColorTemperatureTarget")]
        public ColorTemperatureTarget[] ColorTemperatureTarget;

        [JsonProperty("CALBCAM")]
        public object CALBCAM;

        /// <summary>
        /// The JSON key contains a dot, which a C# identifier cannot, so the attribute maps it to
        /// WB_SDR_Gamma_22.
        /// </summary>
        [JsonProperty("WB_SDR_Gamma_2.2")]
        public object WB_SDR_Gamma_22;

        [JsonProperty("WB_SDR_Gamma_BT1886")]
        public object WB_SDR_Gamma_BT1886;

        [JsonProperty("HDR_SMPTE_STD")]
        public object HDR_SMPTE_STD;

        [JsonProperty("HDR_Max_ToneMap")]
        public object HDR_Max_ToneMap;

        [JsonProperty("RGB")]
        public object RGB;

        [JsonProperty("RESULT")]
        public object RESULT;
    }
}
