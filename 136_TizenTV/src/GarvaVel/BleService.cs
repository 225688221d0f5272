namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// A class of BLE Service.
    /// </summary>
    internal class BleService : IBleService, IService
    {
        /// <summary>
        /// The name is shared with BtService's scan calls through Requester, which uses it to tell
        /// the two apart.
        /// </summary>
        public string ServiceName { get => ServiceNames.Ble; }

        /// <summary>
        /// Constructor of BLE Service.
        /// </summary>
        public BleService()
        {
            Logger.Info("BleService()");
        }

        /// <summary>
        /// Start scanning BLE devices.
        /// </summary>
        /// <param name="timeoutSec">
        /// A timeout value for the given command. If timeoutSec is 0, scanning is not completed until StopScan() is called.
        /// </param>
        public void StartScan(uint timeoutSec)
        {
            // A timeout of 0 means scanning continues until StopScan is called.
            Logger.Info($"timeout:{timeoutSec}");
            // Returns as soon as the request is sent; found devices arrive through
            // BleDeviceFoundArgs events.
            Requester.RequestStartScan(this.ServiceName, timeoutSec);
        }

        /// <summary>
        /// Stop scanning BLE devices.
        /// </summary>
        public void StopScan()
        {
            Logger.Info("StopScan");
            // Only the service name is passed to the stop request.
            Requester.RequestStopScan(this.ServiceName);
        }
    }
}
