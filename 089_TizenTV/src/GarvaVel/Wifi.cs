/*
 * Models one Wi-Fi device found through an Endpoint, copying its id, name, sub-device type and
 * named extra-data values once when it is built. MacAddress is filled from the device id, not from
 * a separate field. Equals treats two devices as the same when id, name and MAC address match, and
 * ignores SSID, setup and serial data.
 */
namespace Tizen.TV.GarvaVel
{
    internal class Wifi : Device, IWifi
    {
        public ServiceTypes ServiceType => ServiceTypes.Wifi;
        public string Id { get; set; }
        public string Name { get; set; }
        public string MacAddress { get; set; }
        public string SubDeviceType { get; set; }
        public string SsId { get; set; }
        public string MnId { get; set; }
        public string SetupId { get; set; }
        public string Serial { get; set; }
        public string Category { get; set; }
        public int SubDeviceTypeEnum { get; set; }

        public Wifi(Endpoint endpoint) { 
            RetrieveEndpoint(endpoint);
        }

        private void RetrieveEndpoint(Endpoint endpoint)
        {
            Id = endpoint.GetDeviceId();
            // The device id stands as the MAC address, so MacAddress always matches Id on objects
            // built by this constructor.
            MacAddress = Id;
            Name = endpoint.GetDeviceName();
            SubDeviceType = endpoint.GetSubDeviceType();
            SsId = endpoint.GetExtraData("ssid");
            MnId = endpoint.GetExtraData("mnid");
            SetupId = endpoint.GetExtraData("setupid");
            Serial = endpoint.GetExtraData("serial");
            Category = endpoint.GetExtraData("category");
            // Read as an int, unlike the string extras above.
            SubDeviceTypeEnum = endpoint.GetExtraDataInt("subdevtype_enum");
        }

        public override string ToString()
        {
            return $"{{ServiceType:{ServiceType}, Id:{Id}, Name:{Name}, MacAddress:{MacAddress}, SubDeviceType:{SubDeviceType}" +
                $", SsId:{SsId}, MnId:{MnId}, SetupId:{SetupId}, Serial:{Serial}, Category:{Category}" +
                $", SubDeviceTypeEnum:{SubDeviceTypeEnum}}}";
        }

        /// <summary>
        /// Because MacAddress is copied from Id, in practice the result hangs on Id and Name.
        /// </summary>
        public override bool Equals(object obj)
        {
            Wifi wifi = obj as Wifi;
            if (Id == wifi?.Id)
            {
                if (Name == wifi?.Name)
                {
                    if (MacAddress == wifi?.MacAddress)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
};
