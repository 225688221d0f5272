/*
 * Offers BT scan start and stop, forwarded to Requester under ServiceNames.BT, and lists known IBT
 * devices from the shared Fsm.Instance store.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using static Interop;
using Newtonsoft.Json;

namespace Tizen.TV.GarvaVel
{
    class BtService : IBTService, IService
    {
        public string ServiceName
        {
            get { return ServiceNames.BT; }
        }

        public BtService()
        {
            Logger.Info($"BtService()");
        }

        public async Task<List<IBT>> GetDevicesAsync()
        {
            // Nothing is awaited, so the task completes synchronously with the list GetItems
            // returns for the two empty-string arguments.
            List<IBT> list = Fsm.Instance.GetItems<IBT>("", "");
            return list;
        }

        public void StartScan(uint timeoutSec)
        {
            Logger.Info($"timeoutSec: {timeoutSec}");

            Requester.RequestStartScan(ServiceName, timeoutSec);
        }

        public void StopScan()
        {
            Logger.Info("StopScan");

            Requester.RequestStopScan(ServiceName);
        }
    }
}
