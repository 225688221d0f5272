using Tizen.TV.GarvoTix;
using System;
using Tizen.Applications;
using System.Collections.Generic;

namespace Tizen.TV.GarvoTix
{    
    /// <summary>
    /// dbf_string_t : A native type for string presentation
    /// </summary>
    internal struct dbf_string_t
    {
        internal string str;
        internal uint size;

        internal dbf_string_t(string st, uint sz)
        {
            str = st;
            size = sz;
        }

        /// <summary>
        /// A negative sz wraps to a large unsigned value, for example -1 becomes 4294967295,
        /// because the cast is unchecked by default.
        /// </summary>
        internal dbf_string_t(string st, int sz)
        {
            str = st;
            size = (uint)sz;
        }
    };



    /// <summary>
    /// Event for receiving the dbf service device list
    /// </summary>
    public class DeviceListArgs : EventArgs
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceListArgs"/> class.
        /// </summary>
        public DeviceListArgs(string serviceName, Dictionary<string, List<DbfEndpoint>> mapDevices)
        {
            DeviceServiceName = serviceName;
            // The dictionary is stored by reference, so changes made by the caller after raising
            // the event are visible to handlers.
            Devices = mapDevices;
        }

        public string DeviceServiceName { get; } = string.Empty;
        public Dictionary<string, List<DbfEndpoint>> Devices { get; } = null;
    }

    /// <summary>
    /// Event for receiving the dbf device
    /// </summary>
    public class DeviceArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceArgs"/> class.
        /// </summary>
        public DeviceArgs(string serviceName, string devicePath, DbfEndpoint endpoint)
        {
            DeviceServiceName = serviceName;
            DevicePath = devicePath;
            DevEndpoint = endpoint;
        }
        public string DeviceServiceName { get; } = string.Empty;
        public string DevicePath { get; } = string.Empty;
        public DbfEndpoint DevEndpoint { get; } = null;
    }

    /// <summary>
    /// Event for receiving the dbf notification
    /// </summary>
    public class NotificationArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationArgs"/> class.
        /// </summary>
        public NotificationArgs(string serviceName, DbfPropertyList propertyList)
        {
            ServiceName = serviceName;
            propertyData = propertyList;
        }
        public string ServiceName { get; } = string.Empty;
        public DbfPropertyList propertyData { get; }
    }

    /// <summary>
    /// Event for receiving the service notification
    /// </summary>
    public class ServiceNotificationArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceNotificationArgs"/> class.
        /// </summary>
        public ServiceNotificationArgs(String ServiceName, A_IoT_ServiceNotification notify, DbfPropertyList notiData)
        {
            serviceName = ServiceName;
            serviceNotify = notify;
            // Debug.WriteLine is compiled only when DEBUG is defined, so release builds drop this
            // trace.
            System.Diagnostics.Debug.WriteLine("ServiceNotificationArgs [" + serviceName + "]" + notify.ToString());
            // A null notiData is replaced with an empty list so that handlers can read
            // propertyData without a null check.
            if (notiData == null)
                propertyData = new DbfPropertyList();
            else
                propertyData = notiData;
        }

        /// <summary>
        /// Gets the A_IoT_ServiceNotification
        /// </summary>
        public A_IoT_ServiceNotification serviceNotification
        {
            get
            {
                return serviceNotify;
            }
        }

        public string serviceName { get; } = string.Empty;
        /// <summary>
        /// The constructor always assigns this, so the null initializer never remains in place.
        /// </summary>
        public DbfPropertyList propertyData { get; } = null;
        private A_IoT_ServiceNotification serviceNotify;
    }

    /// <summary>
    /// Event for result of the get or set property 
    /// </summary>
    public class PropertyResultArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyResultArgs"/> class.
        /// </summary>
        public PropertyResultArgs(string serviceName, string deviceId, A_IoT_ServiceResultCode result, DbfPropertyList outPropertyList)
        {
            SvcName = serviceName;
            DeviceId = deviceId;
            SvcResult = result;
            propertyList = outPropertyList;
        }
        public string SvcName { get; } = string.Empty;
        public string DeviceId { get; } = string.Empty;
        /// <summary>
        /// The success default is always overwritten by the constructor argument.
        /// </summary>
        public A_IoT_ServiceResultCode SvcResult { get; } = A_IoT_ServiceResultCode.A_IOT_RESULT_SUCCESS;
        /// <summary>
        /// Unlike ServiceNotificationArgs, a null list is passed through unchanged, so handlers
        /// must check propertyList for null.
        /// </summary>
        public DbfPropertyList propertyList { get; } = null;
    }
}
