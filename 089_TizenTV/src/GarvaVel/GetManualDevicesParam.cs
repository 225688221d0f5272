/*
 * Builds the IR service's GetManualDevices request, which filters by device type and brand.
 */
using Newtonsoft.Json;

namespace Tizen.TV.GarvaVel
{
    internal class GetManualDevicesParam : RequestParam
    {
        public GetManualDevicesParam(string deviceType, string brand)
               : base(IrPropertyName.GetManualDevices, ServiceNames.Ir)
        {
            IrDeviceType = deviceType;
            Brand = brand;
        }

        /// <summary>
        /// The JSON key "type_of_ir_device" differs from the property name.
        /// </summary>
        [JsonProperty("type_of_ir_device")]
        public string IrDeviceType { get; set; }

        [JsonProperty("brand")]
        public string Brand { get; set; }
    }
}
