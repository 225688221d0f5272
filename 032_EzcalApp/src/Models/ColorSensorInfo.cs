/*
 * Holds an integer lux and cct pair. Dump writes it to the error log and Serialize returns it as
 * JSON under the keys lux and cct.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace EzcalApp.Models
{
    class ColorSensorInfo
    {
        [JsonProperty("lux")]
        public int lux;
        [JsonProperty("cct")]
        public int cct;

        public ColorSensorInfo() { }

        public ColorSensorInfo(int lux, int cct)
        {
            this.lux = lux;
            this.cct = cct;
        }

        public void Dump()
        {
            FSLogger.Error($"[ColorSensorInfo] lux: {lux}, cct: {cct}");
        }

        public string Serialize()
        {
            // For example, lux 300 and cct 6500 serialize to {"lux":300,"cct":6500}.
            return JsonConvert.SerializeObject(this);
        }
    }
}
