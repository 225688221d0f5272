using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.IoT.Client
{
    internal static class Constant
    {
        internal const string tag = "IOT_CLIENT";
    }

    /// <summary>The order of the lists the client hands out.</summary>
    public enum OrderingOption
    {
        /// <summary>As the service lists them.</summary>
        None,
        /// <summary>By name.</summary>
        Name,
    }

    /// <summary>The hub client's state, as the service reports it.</summary>
    public enum ClientStatus
    {
        NetworkDisable,
        SignedOut,
        Connecting,
        Connected,
    }

    public enum DeviceStatus
    {
        Unknown,
        Online,
        Offline,
    }

    /// <summary>The client event types, by the names the service sends in "Type".</summary>
    public enum ClientEventType
    {
        ModeListChanged,
        DeviceListChanged,
        PlaceListChanged,
        ConnectionStatusChanged,
        AccessaryListResult,
        ConnectionFailEvent,
        MaxEvent,
    }

    public class ClientEventArgs : EventArgs
    {
        public ClientEventArgs(ClientEventType type, string description)
        {
            Type = type;
            Description = description;
        }

        public ClientEventType Type { get; }
        public string Description { get; }
    }

    public class ProfileEventArgs : EventArgs
    {
        public ProfileEventArgs(string type, string property)
        {
            Type = type;
            Property = property;
        }

        /// <summary>Device, Mode, Place or Group.</summary>
        public string Type { get; }

        /// <summary>The property changed last: Name, Nickname, Icon or Color.</summary>
        public string Property { get; }
    }

    public class DeviceStatusEventArgs : EventArgs
    {
        public DeviceStatusEventArgs(DeviceStatus status)
        {
            Status = status;
        }

        public DeviceStatus Status { get; }
    }

    public class DeviceUpdatedEventArgs : EventArgs
    {
        public DeviceUpdatedEventArgs(string what)
        {
            What = what;
        }

        /// <summary>The updated resource's URI, or the device's state after a resource update.</summary>
        public string What { get; }
    }

    public class ModeExecutedEventArgs : EventArgs
    {
        public ModeExecutedEventArgs(bool result, IEnumerable<IDevice> failedDevices)
        {
            Result = result;
            FailedDevices = failedDevices;
        }

        public bool Result { get; }
        public IEnumerable<IDevice> FailedDevices { get; }
    }

    public class ClientException : Exception
    {
        public ClientException(string message) : base(message)
        {
        }
    }
}
