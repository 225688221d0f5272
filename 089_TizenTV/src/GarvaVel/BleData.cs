/*
 * Keeps BLE devices in the inherited Data map keyed by Id and announces each new arrival through
 * DeviceFound, while PrintAll logs every stored entry.
 */
using System;

namespace Tizen.TV.GarvaVel
{
    internal class BleData : DataBase<IBle>
    {
        public event EventHandler<BleDeviceFoundArgs> DeviceFound;
        public override void Add(in IBle newBle)
        {
            // Indexer assignment replaces any earlier device with the same Id, and DeviceFound
            // still fires for that replacement.
            Data[newBle.Id] = newBle;
            Logger.Info($"new [IBle] Device Added to Data: {newBle}");
            BleDeviceFoundArgs p = new BleDeviceFoundArgs(in newBle);
            DeviceFound?.Invoke(this, p);
        }

        public override void PrintAll()
        {
            foreach (var e in Data)
            {
                var value = e.Value;
                Logger.Info($"[Ble-Device] Codeset:{value.Id}, Name:{value.Name}, MacAddress:{value.MacAddress}, DeviceType:{value.DeviceType}");
            }
        }
    }
}
