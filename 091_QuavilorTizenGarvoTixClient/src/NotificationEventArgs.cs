using System;

namespace Quavilor.Tizen.GarvoTix.Client
{
    /// <summary>
    /// NotificationEventArgs contains the notification data event arguments.
    /// </summary>
    public class NotificationEventArgs : EventArgs
    {
        /// <summary>
        /// NotificationEventArgs contructor.
        /// </summary>
        internal NotificationEventArgs()
        {
        }

        /// <summary>
        /// The ID of the device.
        /// </summary>
        public string DeviceId { get; internal set; }
        /// <summary>
        /// The URI of the resource. The type of URI can be "/", "/x.com.st.light", or "/light".
        /// </summary>
        public string ResourceUri { get; internal set; }
        /// <summary>
        /// The resource representation of the resource.
        /// </summary>
        public string ResourceRep { get; internal set; }
    }
}
