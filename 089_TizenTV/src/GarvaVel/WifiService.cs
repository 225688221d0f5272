/*
 * Exposes Wi-Fi devices by asking Requester to fetch them for the Wi-Fi service name and then
 * returning IWifi items from Fsm.Instance. Scan calls only log an error.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    class WifiService : IWifiService
    {
        public string ServiceName => ServiceNames.Wifi;
        public WifiService()
        {
            Logger.Info($"WifiService()");
        }
        public void StartScan(uint timeoutSec)
        {
            DetailLogger.Error("Not Supported");
        }
        public void StopScan()
        {
            DetailLogger.Error("Not Supported");
        }
        public async Task<List<IWifi>> GetDevicesAsync(uint timeoutSec)
        {
            Logger.Info($"GetDevicesAsync(), timeoutSec:{timeoutSec}");
            var result = await Requester.RequestDevicesAsync(ServiceName, timeoutSec);
            Logger.Info($"get Wifi device task done(), result: {result}");

            // The request's result is only logged; the returned list comes from Fsm whatever that
            // result was.
            return Fsm.Instance.GetItems<IWifi>("","");
        }
    }
}
