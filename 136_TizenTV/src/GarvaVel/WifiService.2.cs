using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Wi-Fi device lookup. Scanning calls only log an error.
    /// </summary>
    internal class WifiService : IWifiService, IService
    {
        public string ServiceName
        {
            get => ServiceNames.Wifi;
        }
        public WifiService()
        {
            Logger.Info("WifiService()");
        }

        public void StartScan(uint timeoutSec)
        {
            DetailLogger.Error("Not Supported");
            return;
        }

        public void StopScan()
        {
            DetailLogger.Error("Not Supported");
            return;
        }

        public async Task<List<IWifi>> GetDevicesAsync(uint timeoutSec)
        {
            Logger.Info($"GetDevicesAsync(), timeoutSec:{timeoutSec}");
            // The discovery result is only logged, and the device list is read from the Fsm cache
            // even when discovery fails.
            EndpointDiscoveryResult result = await Requester.RequestDevicesAsync(ServiceName, timeoutSec);
            Logger.Info($"get Wifi device task done(), result: {result}");
            // The two empty filter arguments are passed as they are to GetItems.
            return Fsm.Instance.GetItems<IWifi>("", "");
        }
    }
}
