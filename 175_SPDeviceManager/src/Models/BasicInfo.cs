/*
 * Collects device identifiers from system configuration and turns them into JSON for the mobile
 * side. The constructor reads all four values when the object is created, so each instance is a
 * snapshot taken at that moment. Dump writes the values to the error log, and Serialize emits them
 * under their JsonProperty names.
 */
using Tizen.TV.System.Config;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json;

namespace SPDeviceManager.Models
{
    class BasicInfo
    {
        [JsonProperty("tconDevice")]
        public int tconDevice;

        [JsonProperty("mobiDemuraType")]
        public int mobiDemuraType;

        /// <summary>
        /// These empty-string defaults are always overwritten in the constructor by whatever
        /// GetString returns.
        /// </summary>
        [JsonProperty("productCodeBom")]
        public string productCodeBom = "";

        [JsonProperty("serialNumber")]
        public string serialNumber = "";

        public BasicInfo()
        {
            productCodeBom = system_info.GetString(SystemInfoKeye.HIDDEN_ONLINE_PRODUCT_CODE_BOM);
            serialNumber = system_info.GetString(SystemInfoKeye.ONLINE_BARCODE);
            tconDevice   = system_info.GetInt(SystemInfoKeye.SPECIAL_FRONT_LIGHT_TCON_SUPPLIER);
            mobiDemuraType= system_info.GetInt(SystemInfoKeye.HIDDEN_RESERVED_DISPLAY_PANEL_ENUM);
        }

        public void Dump()
        {
            FSLogger.Error("[BasicInfo] productCodeBom: " + productCodeBom);
            FSLogger.Error("[BasicInfo] serialNumber: " + serialNumber);
            FSLogger.Error($"[BasicInfo] tconDevice: {tconDevice}");
            FSLogger.Error($"[BasicInfo] mobiDemuraType: {mobiDemuraType}");
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
