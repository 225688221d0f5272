/*
 * Holds the device's software, platform, model and locale strings. Each starts as an empty string,
 * so a field that is never set logs and serializes as "" instead of null. Dump logs one field per
 * line. Serialize writes the fields as JSON under the names in their attributes.
 */
using Newtonsoft.Json;
using static Tizen.TV.Service.CoBA.Common.FSLogger;

namespace EzcalApp.Models
{
    class SystemInfo
    {
        [JsonProperty("swVersion")] public string swVersion = "";
        [JsonProperty("tizenVersion")] public string tizenVersion = "";
        [JsonProperty("platform")] public string platform = "";
        [JsonProperty("model")] public string model = "";
        [JsonProperty("productCodeBom")] public string productCodeBom = "";
        [JsonProperty("build")] public string build = "";
        [JsonProperty("localset")] public string localset = "";

        public void Dump()
        {
            Error("[SystemInfo] swVersion: " + swVersion);
            Error("[SystemInfo] tizenVersion: " + tizenVersion);
            Error("[SystemInfo] platform: " + platform);
            Error("[SystemInfo] model: " + model);
            Error("[SystemInfo] productCodeBom: " + productCodeBom);
            Error("[SystemInfo] build: " + build);
            Error("[SystemInfo] localset: " + localset);
        }

        public string Serialize() => JsonConvert.SerializeObject(this);
    }
}
