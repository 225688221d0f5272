/*
 * Starts and stops Ble scans by logging each call and forwarding it to Requester with
 * ServiceNames.Ble, so the request side knows which service issued it.
 */
using static Interop;
using Newtonsoft.Json;

namespace Tizen.TV.GarvaVel
{
    class BleService : IBleService, IService
    {
        public string ServiceName
        {
            get { return ServiceNames.Ble; }
        }

        public BleService()
        {
            Logger.Info($"BleService()");
        }

        public void StartScan(uint timeoutSec)
        {
            Logger.Info($"timeout:{timeoutSec}");

            Requester.RequestStartScan(ServiceName, timeoutSec);
        }

        public void StopScan()
        {
            Logger.Info("StopScan");

            Requester.RequestStopScan(ServiceName);
        }
    }
}
