/*
 * Builds a GetCapabilityStatus request that names a device, component and capability, each
 * serialized under its camel-case JSON key.
 */
using Newtonsoft.Json;

namespace Tizen.TV.GarvaVel
{
    internal class GetCapabilityStatusParam : RequestParam
    {
        public GetCapabilityStatusParam(string deviceId, string component, string capability)
             : base(SmartThingsPropertyName.GetCapabilityStatus, ServiceNames.SmartThings)
        {
            DeviceId = deviceId;
            Component = component;
            Capability = capability;
        }

        [JsonProperty("deviceId")]
        public string DeviceId { get; set; }

        [JsonProperty("component")]
        public string Component { get; set; }

        [JsonProperty("capability")]
        public string Capability { get; set; }
    }
}
