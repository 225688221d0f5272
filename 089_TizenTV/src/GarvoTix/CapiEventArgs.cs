/*
 * Defines event payloads for the Dbf layer: property results, service notifications, single and
 * listed endpoint discovery, and plugin loading. All have public setters and no constructors, so
 * raisers fill them with object initializers and unset fields stay null or default.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.GarvoTix
{
    public class PropertyResultArgs : EventArgs
    {
        public DbfError Result { get; set; }
        public string DeviceId { get; set; }
        public DbfPropertyList PropertyList { get; set; }
    }

    public class ServiceNotificationArgs : EventArgs
    {
        public string ServiceName { get; set; }
        public DbfPropertyList PropertyList { get; set; }
    }

    public class NotificationArgs : EventArgs {
        public DbfPropertyList PropertyList { get; set; }
    }

    public class DeviceArgs : EventArgs {
        public string ServiceName { get; set; }
        public DbfEndpointDiscoveryResult Result { get; set; }
        public DbfEndpoint Endpoint { get; set; }
    }

    /// <summary>
    /// Same as DeviceArgs but with an EndpointList in place of a single Endpoint, for results that
    /// report several endpoints at once.
    /// </summary>
    public class DeviceListArgs : EventArgs
    {
        public string ServiceName { get; set; }
        public DbfEndpointDiscoveryResult Result { get; set; }
        public List<DbfEndpoint> EndpointList { get; set; }
    }

    public class PluginArgs : EventArgs
    {
        public string PluginName { get; set; }
        public DbfPluginLoadResult Result { get; set; }
    }

}
