/*
 * Event argument types that carry a service's property list, an endpoint discovery result with one
 * endpoint or a list of them, or a plugin load result; none has a constructor, so each property
 * stays null or default until the raiser sets it.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.GarvoTix
{

    /// <summary>
    /// This args is supply to Service notification event.
    /// </summary>
    public class ServiceNotificationArgs : EventArgs
    {
        public String ServiceName { get; set; }
        public DbfPropertyList PropertyList { get; set; }
    }

    /// <summary>
    /// Same as ServiceNotificationArgs but without a service name.
    /// </summary>
    public class NotificationArgs : EventArgs
    {
        public DbfPropertyList PropertyList { get; set; }
    }

    /// <summary>
    /// Single-endpoint form of DeviceListArgs.
    /// </summary>
    public class DeviceArgs : EventArgs
    {
        public String ServiceName { get; set; }
        public DbfEndpointDiscoveryResult Result { get; set; }
        public DbfEndpoint Endpoint { get; set; }
    }

    public class DeviceListArgs : EventArgs
    {
        public String ServiceName { get; set; }
        public DbfEndpointDiscoveryResult Result { get; set; }
        public List<DbfEndpoint> EndpointList { get; set; }
    }

    public class PluginArgs : EventArgs
    {
        public String PluginName { get; set; }
        public DbfPluginLoadResult Result { get; set; }
    }
}
