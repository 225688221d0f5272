using System;

namespace Quavilor.Tizen.GarvoTix.Client
{
    /// <summary>
    /// SHPDevicePeerTokenEventArgs contains the SHP device peer token data event arguments.
    /// </summary>
    public class SHPDevicePeerTokenEventArgs : EventArgs
    {
        /// <summary>
        /// SHPDevicePeerTokenEventArgs constructor
        /// </summary>
        internal SHPDevicePeerTokenEventArgs()
        {
        }

        /// <summary>
        /// Device ID of peer device.
        /// </summary>
        public string DeviceId { get; internal set; }
        /// <summary>
        /// SHP device token of peer device.
        /// </summary>
        public string SHPDeviceToken { get; internal set; }
        /// <summary>
        /// Gets a value indicating whether the current peer is set up.
        /// If the value is true, it means that the setup is complete.
        /// </summary>
        public bool IsSetup { get; internal set; }
    }
}
