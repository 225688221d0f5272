/*
 * Builds the request that onboards an IR device under the service named by
 * ServiceNames.SmartThings. It copies fields from an IrOnboardingParam and adds a location id
 * passed separately.
 */
using Newtonsoft.Json;

namespace Tizen.TV.GarvaVel
{
    internal class CreateIrDeviceParam: RequestParam
    {
        public CreateIrDeviceParam(OnboardingParam args, string locationId)
            : base(SmartThingsPropertyName.OnboardIrDevice, ServiceNames.SmartThings)
        {
            // The as-cast yields null when args is some other OnboardingParam type, and that
            // result goes straight to the null check.
            IrOnboardingParam p = args as IrOnboardingParam;
            ExceptionUtil.IfParamNullThrow(p);

            Codeset = p?.Codeset;
            BrandName = p?.BrandName;
            // The device type is converted by IrUtil.ConvertTypeToOcfDeviceString rather than
            // copied as it stands.
            OcfDeviceType = IrUtil.ConvertTypeToOcfDeviceString(p.DeviceType);
            DisplayName = p?.DisplayName;
            ParentId = p?.ParentId;
            RoomId = p?.RoomId;
            AirconStateJson = p?.AirconStateJson;
            // The location comes from the separate argument, not from args.
            LocationId =  locationId;
        }
        
        [JsonProperty("codeset")]
        public string Codeset { get; set; }
        
        [JsonProperty("brandName")]
        public string BrandName { get; set; }
        
        [JsonProperty("ocfDeviceType")]
        public string OcfDeviceType { get; set; }
        
        [JsonProperty("displayName")]
        public string DisplayName { get; set; }
        
        [JsonProperty("parentId")]
        public string ParentId { get; set; }

        [JsonProperty("locationId")]
        public string LocationId { get; set; }

        [JsonProperty("roomId")]
        public string RoomId { get; set; }

        [JsonProperty("airconStateJson")]
        public string AirconStateJson { get; set; }
    }
}
