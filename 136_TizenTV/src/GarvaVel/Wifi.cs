/*
 * Builds a Wi-Fi device record from an Endpoint, reading the id and name and then extra data under
 * fixed literal keys. The MAC address is copied from the device id rather than read separately. As
 * a result, for objects built by the constructor, Equals in effect compares Id and Name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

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

        public Wifi(Endpoint endpoint)
        {
            RetrieveEndpoint(endpoint);
        }

        private void RetrieveEndpoint(Endpoint endpoint)
        {
            Id = endpoint.GetDeviceId();
            // MacAddress mirrors the device id at construction. The setters are public, so the two
            // can diverge afterwards.
            this.MacAddress = Id;
            Name = endpoint.GetDeviceName();
            SubDeviceType = endpoint.GetSubDeviceType();
            SsId = endpoint.GetExtraData("ssid");
            MnId = endpoint.GetExtraData("mnid");
            SetupId = endpoint.GetExtraData("setupid");
            Serial = endpoint.GetExtraData("serial");
            Category = endpoint.GetExtraData("category");
            // The only extra value read as an integer, through GetExtraDataInt. All the others
            // stay strings.
            SubDeviceTypeEnum = endpoint.GetExtraDataInt("subdevtype_enum");
        }

        public override string ToString() => $"{{ServiceType:{ServiceType}, Id:{Id}, Name:{Name}, MacAddress:{MacAddress}, SubDeviceType:{SubDeviceType}, " +
                                             $"SsId:{SsId}, MnId:{MnId}, SetupId:{SetupId}, Serial:{Serial}, Category:{Category}, " +
                                             $"SubDeviceTypeEnum:{SubDeviceTypeEnum}}}";

        public override bool Equals(object obj)
        {
            var input = obj as Wifi;
            // Returns false for null or another type unless all three of this object's fields are
            // null.
            return (Id == input?.Id) && (Name == input?.Name) && (MacAddress == input?.MacAddress);
        }
    }
}
