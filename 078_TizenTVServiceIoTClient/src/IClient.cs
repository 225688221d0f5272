using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.IoT.Client
{
    /// <summary>
    /// The IoT hub client that apps get from ClientFactory: the home model (places, groups,
    /// devices, modes) kept from the hub service, the service's state, and its client events.
    /// </summary>
    public interface IClient
    {
        string SSOUid { get; }
        IEnumerable<string> ConnectedDeviceTypes { get; }

        /// <summary>Raised for each client event of the service (list changes, connection changes).</summary>
        event EventHandler<ClientEventArgs> OnClientUpdate;

        void Init();
        void Deinit();
        IEnumerable<IPlace> Places(OrderingOption option);
        IEnumerable<IDevice> Devices(OrderingOption option, string filterType = "no filtering");
        IEnumerable<IMode> Modes(OrderingOption option);
        ClientStatus GetClientStatus();
        bool GetConnectionStatus();
        IPlace FindPlace(String placeId);
        IGroup FindGroup(String groupId);
        IDevice FindDevice(String deviceId);
        IMode FindMode(String modeId);
        String GetUIMetadata(String mnmn, String vid);
        void RequestAccessoryList();
        void RemoveAllClientEventHandler();
    }

    /// <summary>What every object of the home model has: its id, names and icon, and its profile changes.</summary>
    public interface IBase
    {
        string Id { get; }
        string Name { get; }
        string Nickname { get; }
        string Icon { get; }

        /// <summary>Raised when the service changes a profile property (Name, Nickname, Icon or Color).</summary>
        event EventHandler<ProfileEventArgs> ProfileUpdated;
    }

    public interface IPlace : IBase
    {
        IEnumerable<IGroup> Groups { get; }
        IEnumerable<IDevice> Devices { get; }
    }

    public interface IGroup : IBase
    {
        string PlaceId { get; }
        IEnumerable<IDevice> Devices { get; }
    }

    public interface IDevice : IBase
    {
        string DeviceType { get; }
        DeviceStatus Status { get; }
        int CardColor { get; }
        string PlaceId { get; }
        string GroupId { get; }
        IEnumerable<string> ResourceUris { get; }

        /// <summary>The resource's properties as the service last sent them (JSON), or null.</summary>
        string GetResource(string uri);

        /// <summary>Raised when the device goes online or offline.</summary>
        event EventHandler<DeviceStatusEventArgs> StatusChanged;

        /// <summary>Raised when a resource of the device is updated: its URI, or the device's state after a resource update.</summary>
        event EventHandler<DeviceUpdatedEventArgs> Updated;
    }

    public interface IMode : IBase
    {
        string PlaceId { get; }
        IEnumerable<IDevice> Devices { get; }

        /// <summary>Raised with the result of running the mode, and the devices that failed.</summary>
        event EventHandler<ModeExecutedEventArgs> Executed;
    }
}
