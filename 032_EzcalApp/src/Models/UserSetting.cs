/*
 * Holds the user's calibration choices as strings, each starting empty. The JSON names differ from
 * the property names, and two of them contain spaces, so Serialize writes keys such as "Pattern
 * Size" and "Local Dimming". Dump logs the settings one per line with an "[UserSetting]" tag.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.Common.FSLogger;

namespace EzcalApp.Models
{
    class UserSetting : Singleton<UserSetting>
    {
        [JsonProperty("DynamicRange")]
        public string dynamicRange { get; set; } = "";

        [JsonProperty("Luminance")]
        public string luminance { get; set; } = "";

        [JsonProperty("Gamma")]
        public string gamma { get; set; } = "";

        [JsonProperty("ColorTemperature")]
        public string colorTemp { get; set; } = "";

        [JsonProperty("ColorSpace")]
        public string colorSpace { get; set; } = "";

        [JsonProperty("Pattern Size")]
        public string patternSize { get; set; } = "";

        [JsonProperty("Local Dimming")]
        public string localDimming { get; set; } = "";

        public void Dump()
        {
            Error("[UserSetting] Luminance: " + luminance);
            Error("[UserSetting] Gamma: " + gamma);
            Error("[UserSetting] ColorTemperature: " + colorTemp);
            Error("[UserSetting] ColorSpace: " + colorSpace);
            Error("[UserSetting] Pattern Size: " + patternSize);
            Error("[UserSetting] Local Dimming: " + localDimming);
        }

        public string Serialize() => JsonConvert.SerializeObject(this);
    }
}
