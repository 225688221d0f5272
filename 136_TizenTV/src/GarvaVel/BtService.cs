using System.Collections.Generic;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// A class of BT Service.
    /// </summary>
    internal class BtService : IBTService, IService
    {
        public string ServiceName { get => ServiceNames.BT; }

        /// <summary>
        /// Constructor of BT Service.
        /// </summary>
        public BtService()
        {
            Logger.Info("BtService()");
        }

        /// <summary>
        /// Get the known BT devices.
        /// </summary>
        /// <returns>BT device list</returns>
        public async Task<List<IBT>> GetDevicesAsync()
        {
            // The method is marked async but never awaits, so it runs synchronously and returns
            // from the cache. Both filter arguments are empty strings.
            return Fsm.Instance.GetItems<IBT>("","");
        }

        /// <summary>
        /// Start scanning BT devices.
        /// </summary>
        /// <param name="timeoutSec">
        /// A timeout value for the given command. If timeoutSec is 0, scanning is not completed until StopScan() is called.
        /// </param>
        public void StartScan(uint timeoutSec)
        {
            Logger.Info($"timeoutSec: {timeoutSec}");
            // A value of 0 keeps scanning until StopScan; results arrive through BT found and
            // updated events.
            Requester.RequestStartScan(this.ServiceName, timeoutSec);
        }

        /// <summary>
        /// Stop scanning BT devices.
        /// </summary>
        public void StopScan()
        {
            Logger.Info("StopScan");
            // The stop request uses the same service name as the start request.
            Requester.RequestStopScan(this.ServiceName);
        }
    }
}
