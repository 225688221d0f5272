/*
 * Keeps BLE device records keyed by Id and raises DeviceFound each time one is added.
 */
namespace Tizen.TV.GarvaVel
{
    internal class BleData : DataBase<IBle>
    {
        public event System.EventHandler<BleDeviceFoundArgs> DeviceFound;
        public override void Add(in IBle newBle)
        {
            // Assigning by Id means a device whose Id is already stored replaces the earlier
            // record.
            Data[newBle.Id] = newBle;
            Logger.Info($"new [IBle] Device Added to Data: {newBle}");

            var bleDeviceFoundArgs = new BleDeviceFoundArgs(in newBle);
            // Raised after storing, so handlers can already find the new device in Data.
            DeviceFound?.Invoke(this, bleDeviceFoundArgs);
        }

        public override void PrintAll()
        {
            foreach (var item in Data)
            {
                var device = item.Value;
                Logger.Info($"[Ble-Device] Codeset:{device.Id}, Name:{device.Name}, MacAddress:{device.MacAddress}, DeviceType:{device.DeviceType}");
            }
        }
    }
}
