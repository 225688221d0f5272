/*
 * Holds one mode's devices and place id, exposes the devices as IDevice, and raises Executed with
 * the result and the failed devices whenever Notify is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.Service.IoT.Client
{
    internal class Mode : Base, IMode
    {
        internal List<Device> DeviceList { get; } = new List<Device>();

        public string PlaceId { get; set; } = string.Empty;
        public IEnumerable<IDevice> Devices => DeviceList;

        public event EventHandler<ModeExecutedEventArgs> Executed;

        /// <summary>The mode's device with that id, else a device that is not valid.</summary>
        internal Device FindDevice(string deviceId)
        {
            // This never returns null: an unknown id gives a new Device instead.
            return DeviceList.FirstOrDefault(d => d.Id == deviceId) ?? new Device();
        }

        internal void Notify(bool result, List<IDevice> failedDevices)
        {
            Executed?.Invoke(this, new ModeExecutedEventArgs(result, failedDevices));
        }
    }
}
