/*
 * Captures a BLE endpoint as an IBle record: the constructor copies the endpoint's device id,
 * name, address and an integer extra value into properties once, and equality compares only Id,
 * Name and MacAddress.
 */
using Tizen.Messaging.Push;

namespace Tizen.TV.GarvaVel
{
    internal class Ble : Device, IBle
    {
        public ServiceTypes ServiceType { get { return ServiceTypes.Ble; } }
        public string Id { get; set; }
        public string Name { get; set; }
        public string MacAddress { get; set; }
        public BleDeviceType DeviceType { get; set; }

        public Ble(Endpoint endpoint)
        {
            RetrieveEndpoint(endpoint);
        }
        private void RetrieveEndpoint(Endpoint endpoint)
        {
            Id = endpoint.GetDeviceId();
            Name = endpoint.GetDeviceName();
            MacAddress = endpoint.GetAddress();
            // The integer extra is cast straight to BleDeviceType, so a value outside the enum's
            // named members is kept as a bare number.
            DeviceType = (BleDeviceType)endpoint.GetExtraDataInt("PHN_MODEL");
        }

        public override string ToString()
        {
            return string.Format("{{ServiceType:{0}, Id:{1}, Name:{2}, MacAddress:{3}, DeviceType:{4}}}"
                , ServiceType, Id, Name, MacAddress, DeviceType);
        }
        public override bool Equals(object obj)
        {
            Ble other = obj as Ble;
            return (Id == other?.Id && Name == other?.Name && MacAddress == other?.MacAddress);
        }
    }
}
