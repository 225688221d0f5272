/*
 * Wraps one BLE device found through an Endpoint: the constructor copies its id, name, address and
 * PHN_MODEL extra value into properties once, and does not read the endpoint again.
 */
namespace Tizen.TV.GarvaVel
{
    internal class Ble : Device, IBle
    {
        public ServiceTypes ServiceType => ServiceTypes.Ble;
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
            // The integer extra value is cast straight to BleDeviceType with no range check, so a
            // number outside the enum yields an unnamed enum value.
            DeviceType = (BleDeviceType)endpoint.GetExtraDataInt("PHN_MODEL");
        }

        public override string ToString()
        {
            return $"{{ServiceType:{ServiceType}, Id:{Id}, Name:{Name}, MacAddress:{MacAddress}, DeviceType:{DeviceType}}}";
        }

        public override bool Equals(object obj)
        {
            Ble ble = obj as Ble;
            return this.Id == ble?.Id && this.Name == ble?.Name && this.MacAddress == ble?.MacAddress;
        }
    }
}
