/*
 * Builds the concrete IDevice for an endpoint, chosen by the endpoint's service name. SmartThings
 * endpoints are split again by sub-device type, and any type without its own class becomes a plain
 * Device. A service name matching no case throws NotSupportedException rather than returning null.
 */
using System;

namespace Tizen.TV.GarvaVel
{
    internal class DeviceFactory
    {
        public static IDevice Create(in Endpoint endpoint)
        {
            String serviceName = endpoint.GetServiceName();
            switch (serviceName)
            {
                case ServiceNames.SmartThings:
                    return CreateSt(in endpoint);
                case ServiceNames.Ir:
                    return new Ir(endpoint);
                case ServiceNames.Wifi:
                    return new Wifi(endpoint);
                case ServiceNames.Source:
                    return new Source(endpoint);
                case ServiceNames.Ble:
                    return new Ble(endpoint);
                case ServiceNames.BT:
                    return new BT(endpoint);
                default:
                    {
                        throw new NotSupportedException("Unknown Service Name");
                    }
            }
        }

        private static IDevice CreateSt(in Endpoint endpoint)
        {
            String subDeviceType = endpoint.GetSubDeviceType();
            switch (subDeviceType)
            {
                // Camera and RingDoorbell both fall through to the same Camera class.
                case SubDeviceTypeKey.Camera:
                case SubDeviceTypeKey.RingDoorbell:
                    return new Camera(endpoint);
                case SubDeviceTypeKey.Refrigerator:
                    return new Refrigerator(endpoint);
                case SubDeviceTypeKey.Hub:
                    return new Hub(endpoint);
                // This fallback means no SmartThings endpoint throws here, whatever its sub-device
                // type.
                default:
                    return new Device(endpoint);
            }
        }
    }
}
