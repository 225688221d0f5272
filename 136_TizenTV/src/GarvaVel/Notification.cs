using System;
using System.Collections.Generic;

namespace Tizen.TV.GarvaVel
{

    #region NotificationArgs
    /// <summary>
    /// This class is for ServiceState event.
    /// </summary>
    public class ServiceStateArgs : EventArgs
    {
        /// <summary>
        /// Constructor of ServiceStateArgs.
        /// </summary>
        /// <param name="serviceType">The type of service</param>
        /// <param name="serviceState">The state of the service</param>
        public ServiceStateArgs(ServiceTypes serviceType, ServiceStates serviceState)
        {
            // Both values are fixed at construction; the properties have no setters, so a handler
            // cannot alter them for later handlers.
            this.ServiceType = serviceType;
            this.ServiceState = serviceState;
        }

        /// <summary>
        /// The type of service
        /// </summary>
        public ServiceTypes ServiceType { get; }

        /// <summary>
        /// The state of the service
        /// </summary>
        public ServiceStates ServiceState { get; }
    }

    /// Device Event

    /// <summary>
    /// This class is for DeviceAdded event.
    /// </summary>
    public class DeviceAddedArgs : EventArgs
    {
        /// <summary>
        /// Constructor of DeviceAddedArgs
        /// </summary>
        /// <param name="list">List of added devices</param>
        public DeviceAddedArgs(List<IDevice> list)
        {
            // The caller's list is stored by reference, not copied; changing it after raising the
            // event changes what handlers see.
            this.AddedDevices = list;
        }

        /// <summary>
        /// A list of added devices.
        /// </summary>
        public List<IDevice> AddedDevices { get; }
    }

    /// <summary>
    /// This class is for DeviceRemoved event.
    /// </summary>
    public class DeviceRemovedArgs : EventArgs
    {
        /// <summary>
        /// Constructor of DeviceRemovedArgs
        /// </summary>
        /// <param name="list">List of removed devices's names</param>
        public DeviceRemovedArgs(List<string> list)
        {
            // Removed items are identified by name only, since the objects themselves are gone by
            // the time this event is raised.
            this.RemovedDevices = list;
        }

        /// <summary>
        /// A list of removed devices's names.
        /// </summary>
        public List<string> RemovedDevices { get; }
    }

    /// <summary>
    /// This class is for DeviceUpdated event.
    /// </summary>
    public class DeviceUpdatedArgs : EventArgs
    {
        /// <summary>
        /// Constructor of DeviceUpdateArgs
        /// </summary>
        /// <param name="list">List of updated devices</param>
        public DeviceUpdatedArgs(List<IDevice> list)
        {
            // Stored by reference like the added list; handlers share one list instance.
            this.UpdatedDevices = list;
        }

        /// <summary>
        /// A list of updated devices.
        /// </summary>
        public List<IDevice> UpdatedDevices { get; }
    }

    /// Mode Event

    /// <summary>
    /// This class is for ModeAdded event.
    /// </summary>
    public class ModeAddedArgs : EventArgs
    {
        /// <summary>
        /// Constructor of ModeAddedArgs.
        /// </summary>
        /// <param name="list">List of added modes</param>
        public ModeAddedArgs(List<IMode> list)
        {
            // The property is get-only, but the list it holds can still be modified by any
            // handler.
            this.AddedModes = list;
        }

        /// <summary>
        /// A list of added modes
        /// </summary>
        public List<IMode> AddedModes { get; }
    }

    /// <summary>
    /// This class is for ModeRemoved event.
    /// </summary>
    public class ModeRemovedArgs : EventArgs
    {
        /// <summary>
        /// Constructor of ModeRemovedArgs.
        /// </summary>
        /// <param name="list">List of removed modes's names</param>
        public ModeRemovedArgs(List<string> list)
        {
            // Holds mode names rather than IMode objects, matching the other removal events.
            this.RemovedModes = list;
        }

        /// <summary>
        /// A list of removed modes's names.
        /// </summary>
        public List<string> RemovedModes { get; }
    }

    /// <summary>
    /// This class is for ModeUpdated event.
    /// </summary>
    public class ModeUpdatedArgs : EventArgs
    {
        /// <summary>
        /// Constructor of ModeUpdatedArgs
        /// </summary>
        /// <param name="list">List of updated modes</param>
        public ModeUpdatedArgs(List<IMode> list)
        {
            // No null check is made; a null list reaches handlers unchanged.
            this.UpdatedModes = list;
        }

        /// <summary>
        /// A list of updated modes.
        /// </summary>
        public List<IMode> UpdatedModes { get; }
    }

    /// Routine Event

    /// <summary>
    /// This class is for RoutineAdded event.
    /// </summary>
    public class RoutineAddedArgs : EventArgs
    {
        /// <summary>
        /// Constructor of RoutineAddedArgs.
        /// </summary>
        /// <param name="list">List of added routines</param>
        public RoutineAddedArgs(List<IRoutine> list)
        {
            // Stored as given; an empty list is passed through and still raises the event.
            this.AddedRoutines = list;
        }

        /// <summary>
        /// A list of added routines.
        /// </summary>
        public List<IRoutine> AddedRoutines { get; }
    }

    /// <summary>
    /// This class is for RoutineRemoved event.
    /// </summary>
    public class RoutineRemovedArgs : EventArgs
    {
        /// <summary>
        /// Constructor of RoutineRemovedArgs.
        /// </summary>
        /// <param name="list">List of removed routines's names</param>
        public RoutineRemovedArgs(List<string> list)
        {
            // Names only, so handlers must look up any cached routine themselves.
            this.RemovedRoutines = list;
        }

        /// <summary>
        /// A list of removed routines's names.
        /// </summary>
        public List<string> RemovedRoutines { get; }
    }

    /// <summary>
    /// This class is for RoutineUpdated event.
    /// </summary>
    public class RoutineUpdatedArgs : EventArgs
    {
        /// <summary>
        /// Constructor of RoutineUpdatedArgs
        /// </summary>
        /// <param name="list">List of updated routines</param>
        public RoutineUpdatedArgs(List<IRoutine> list)
        {
            // The list reference is shared with the caller and every handler.
            this.UpdatedRoutines = list;
        }

        /// <summary>
        /// A list of updated routines.
        /// </summary>
        public List<IRoutine> UpdatedRoutines { get; }
    }

    /// <summary>
    /// Favorite event
    /// </summary>
    public class FavoriteAddedArgs : EventArgs
    {
        /// <summary>
        /// Constructor of FavoriteAddedArgs.
        /// </summary>
        /// <param name="list">List of added favorites</param>
        public FavoriteAddedArgs(List<IFavorite> list)
        {
            // Stored without copying; a later change to the caller's list shows through this
            // property.
            this.AddedFavorites = list;
        }

        /// <summary>
        /// A list of added favorites.
        /// </summary>
        public List<IFavorite> AddedFavorites { get; }
    }

    /// <summary>
    /// This class is for FavoriteRemoved event.
    /// </summary>
    public class FavoriteRemovedArgs : EventArgs
    {
        /// <summary>
        /// Constructor of FavoriteRemovedArgs.
        /// </summary>
        /// <param name="list">List of removed favorites's name</param>
        public FavoriteRemovedArgs(List<string> list)
        {
            // Removal is reported by name strings rather than IFavorite objects.
            this.RemovedFavorites = list;
        }

        /// <summary>
        /// A list of removed favorites's names.
        /// </summary>
        public List<string> RemovedFavorites { get; }
    }

    /// <summary>
    /// This class is for FavoriteUpdated event.
    /// </summary>
    public class FavoriteUpdatedArgs : EventArgs
    {
        /// <summary>
        /// Constructor of FavoriteUpdatedArgs
        /// </summary>
        /// <param name="list">List of updated favorites</param>
        public FavoriteUpdatedArgs(List<IFavorite> list)
        {
            // Handlers receive the same list instance that was passed in.
            this.UpdatedFavorites = list;
        }

        /// <summary>
        /// A list of updated favorites.
        /// </summary>
        public List<IFavorite> UpdatedFavorites { get; }
    }

    /// <summary>
    /// Life event
    /// </summary>
    public class LifeAddedArgs : EventArgs
    {
        /// <summary>
        /// Constructor of LifeAddedArgs.
        /// </summary>
        /// <param name="list">List of added lifes</param>
        public LifeAddedArgs(List<ILife> list)
        {
            // No validation is done here; null or empty lists are kept as given.
            this.AddedLifes = list;
        }

        /// <summary>
        /// A list of added lifes.
        /// </summary>
        public List<ILife> AddedLifes { get; }
    }

    /// <summary>
    /// This class is for LifeRemoved event.
    /// </summary>
    public class LifeRemovedArgs : EventArgs
    {
        /// <summary>
        /// Constructor of LifeRemovedArgs.
        /// </summary>
        /// <param name="list">List of removed lifes's name</param>
        public LifeRemovedArgs(List<string> list)
        {
            // Removed lifes are identified by name strings.
            this.RemovedLifes = list;
        }

        /// <summary>
        /// A list of removed lifes's names
        /// </summary>
        public List<string> RemovedLifes { get; }
    }

    /// <summary>
    /// This class is for LifeUpdated event.
    /// </summary>
    public class LifeUpdatedArgs : EventArgs
    {
        /// <summary>
        /// Constructor of LifeUpdatedArgs
        /// </summary>
        /// <param name="list">List of updated lifes</param>
        public LifeUpdatedArgs(List<ILife> list)
        {
            // The list reference is kept, so it is not a snapshot.
            this.UpdatedLifes = list;
        }

        /// <summary>
        /// A list of updated lifes.
        /// </summary>
        public List<ILife> UpdatedLifes { get; }
    }

    /// <summary>
    /// Location event
    /// </summary>
    public class LocationAddedArgs : EventArgs
    {
        /// <summary>
        /// Constructor of LocationAddedArgs.
        /// </summary>
        /// <param name="list">List of added locations</param>
        public LocationAddedArgs(List<ILocation> list)
        {
            // Stored by reference with no null check.
            this.AddedLocations = list;
        }

        /// <summary>
        /// A list of added locations.
        /// </summary>
        public List<ILocation> AddedLocations { get; }
    }

    /// <summary>
    /// This class is for LocationRemoved event.
    /// </summary>
    public class LocationRemovedArgs : EventArgs
    {
        /// <summary>
        /// Constructor of LocationRemovedArgs.
        /// </summary>
        /// <param name="list">List of removed locations's name</param>
        public LocationRemovedArgs(List<string> list)
        {
            // Holds names only; the location objects are not carried.
            this.RemovedLocations = list;
        }

        /// <summary>
        /// A list of removed locations.
        /// </summary>
        public List<string> RemovedLocations { get; }
    }

    /// <summary>
    /// This class is for LocationUpdated event.
    /// </summary>
    public class LocationUpdatedArgs : EventArgs
    {
        /// <summary>
        /// Constructor of LocationUpdatedArgs
        /// </summary>
        /// <param name="list">List of updated locations</param>
        public LocationUpdatedArgs(List<ILocation> list)
        {
            // Shared list instance; later edits by the caller are visible to handlers.
            this.UpdatedLocations = list;
        }

        /// <summary>
        /// A list of updated locations.
        /// </summary>
        public List<ILocation> UpdatedLocations { get; }
    }

    /// <summary>
    /// Room event
    /// </summary>
    public class RoomAddedArgs : EventArgs
    {
        /// <summary>
        /// Constructor of RoomAddedArgs.
        /// </summary>
        /// <param name="list">List of added rooms</param>
        public RoomAddedArgs(List<IRoom> list)
        {
            // Stored as given, so an empty list still produces an event.
            this.AddedRooms = list;
        }

        /// <summary>
        /// A list of added rooms.
        /// </summary>
        public List<IRoom> AddedRooms { get; }
    }

    /// <summary>
    /// This class is for RoomRemoved event.
    /// </summary>
    public class RoomRemovedArgs : EventArgs
    {
        /// <summary>
        /// Constructor of RoomRemovedArgs.
        /// </summary>
        /// <param name="list">List of removed rooms's name</param>
        public RoomRemovedArgs(List<string> list)
        {
            // Removed rooms are reported by name strings.
            this.RemovedRooms = list;
        }

        /// <summary>
        /// A list of removed rooms's names
        /// </summary>
        public List<string> RemovedRooms { get; }
    }

    /// <summary>
    /// This class is for RoomUpdated event.
    /// </summary>
    public class RoomUpdatedArgs : EventArgs
    {
        /// <summary>
        /// Constructor of RoomUpdatedArgs
        /// </summary>
        /// <param name="list">List of updated rooms</param>
        public RoomUpdatedArgs(List<IRoom> list)
        {
            // The list is not copied before it is exposed.
            this.UpdatedRooms = list;
        }

        /// <summary>
        /// A list of updated rooms.
        /// </summary>
        public List<IRoom> UpdatedRooms { get; }
    }

    /// <summary>
    /// This class is for Hub Updated event.
    /// </summary>
    public class HubUpdatedArgs : EventArgs
    {
        /// <summary>
        /// Constructor of HubUpdatedArgs
        /// </summary>
        /// <param name="state">Received hub event state</param>
        /// <param name="msg">Received hub event message</param>
        public HubUpdatedArgs(HubStates state, string msg)
        {
            // State and message are both read-only after construction.
            this.State = state;
            // The message is stored as given and may be null.
            this.Msg = msg;
        }

        /// <summary>
        /// A state of the hub event
        /// </summary>
        public HubStates State { get; }

        /// <summary>
        /// A message of the hub event
        /// </summary>
        public string Msg { get; }
    }

    /// <summary>
    /// This class is for data ready event.
    /// </summary>
    public class DataReadyArgs : EventArgs
    {
        /// <summary>
        /// Constructor of DataReadyArgs
        /// </summary>
        /// <param name="type">data type</param>
        public DataReadyArgs(DataType type)
        {
            // Subclasses such as FavoriteReadyArgs and LifeReadyArgs add fields but keep this
            // type, so handlers can branch on it.
            this.Type = type;
        }

        /// <summary>
        /// data type
        /// </summary>
        public DataType Type { get; }
    }

    /// <summary>
    /// This class is for Favorite data ready event.
    /// </summary>
    public class FavoriteReadyArgs : DataReadyArgs
    {
        /// <summary>
        /// Constructor of FavoriteReadyArgs
        /// </summary>
        /// <param name="type">data type</param>
        /// <param name="locationId">location Id</param>
        public FavoriteReadyArgs(DataType type, string locationId) : base(type)
        {
            // Identifies which location's favorites are ready; the type alone does not say which
            // location.
            this.LocationId = locationId;
        }

        /// <summary>
        /// location Id
        /// </summary>
        public string LocationId { get; }
    }

    /// <summary>
    /// This class is for Life data ready event.
    /// </summary>
    public class LifeReadyArgs : DataReadyArgs
    {
        /// <summary>
        /// Constructor of LifeReadyArgs
        /// </summary>
        /// <param name="type">data type</param>
        /// <param name="locationId">location Id</param>
        public LifeReadyArgs(DataType type, string locationId) : base(type)
        {
            // Identifies which location's life data is ready, as FavoriteReadyArgs does for
            // favorites.
            this.LocationId = locationId;
        }

        /// <summary>
        /// location Id.
        /// </summary>
        public string LocationId { get; }
    }

    /// <summary>
    /// This class is for subscribing event.
    /// </summary>
    public class NotificationUpdatedArgs : EventArgs
    {
        /// <summary>
        /// Constructor of NotificationUpdatedArgs
        /// </summary>
        public NotificationUpdatedArgs()
        {
        }
    }

    /// <summary>
    /// This class is for Discovered Ble device.
    /// </summary>
    public class BleDeviceFoundArgs : EventArgs
    {
        /// <summary>
        /// Constructor of BleDeviceFoundArgs
        /// </summary>
        /// <param name="device">Discovered device</param>
        public BleDeviceFoundArgs(in IBle device)
        {
            // The in modifier only passes the reference read-only; the device object itself is not
            // copied.
            this.Device = device;
        }

        /// <summary>
        /// Discovered device.
        /// </summary>
        public IBle Device { get; }
    }

    /// <summary>
    /// This class is for Discovered BT device.
    /// </summary>
    public class BTDeviceFoundArgs : EventArgs
    {
        /// <summary>
        /// Constructor of BTDeviceFoundArgs
        /// </summary>
        /// <param name="device">Discovered device</param>
        public BTDeviceFoundArgs(in IBT device)
        {
            // As with BLE, in passes a read-only reference and makes no copy of the device.
            this.Device = device;
        }

        /// <summary>
        /// Discovered device.
        /// </summary>
        public IBT Device { get; }
    }

    /// <summary>
    /// This class is for Updated BT device.
    /// </summary>
    public class BTDeviceUpdatedArgs : EventArgs
    {
        /// <summary>
        /// Constructor of BTDeviceUpdatedArgs
        /// </summary>
        /// <param name="list">List of updated devices</param>
        public BTDeviceUpdatedArgs(in List<IBT> list)
        {
            // in protects only the reference; the stored list stays shared with the caller and can
            // be changed.
            this.UpdatedDevices = list;
        }

        /// <summary>
        /// List of Updated device.
        /// </summary>
        public List<IBT> UpdatedDevices { get; }
    }

    /// <summary>
    /// This class is for Discovered Source device.
    /// </summary>
    public class SourceFoundArgs : EventArgs
    {
        /// <summary>
        /// Constructor of SourceFoundArgs
        /// </summary>
        /// <param name="source">Discovered IR device</param>
        public SourceFoundArgs(in ISource source)
        {
            // Carries the full source object, unlike SourceRemovedArgs, which carries only its id.
            this.Source = source;
        }

        /// <summary>
        /// Discovered IR device.
        /// </summary>
        public ISource Source { get; }
    }

    /// <summary>
    /// This class is for Updated Source device.
    /// </summary>
    public class SourceUpdatedArgs : EventArgs
    {
        /// <summary>
        /// Constructor of SourceUpdatedArgs
        /// </summary>
        /// <param name="source">Updated IR device</param>
        public SourceUpdatedArgs(in ISource source)
        {
            // Reports one updated source per event rather than a list.
            this.Source = source;
        }

        /// <summary>
        /// Updated IR device.
        /// </summary>
        public ISource Source { get; }
    }

    /// <summary>
    /// This class is for Removed Source device.
    /// </summary>
    public class SourceRemovedArgs : EventArgs
    {
        /// <summary>
        /// Constructor of SourceRemovedArgs
        /// </summary>
        /// <param name="uid">Removed IR device's unique identifier</param>
        public SourceRemovedArgs(string uid)
        {
            // A removed source is identified by uid, while IR device removal uses the codeset
            // instead.
            this.Uid = uid;
        }

        /// <summary>
        /// Removed IR device's unique identifier
        /// </summary>
        public string Uid { get; }
    }

    /// <summary>
    /// This class is for IrDeviceAdded event.
    /// </summary>
    public class IrDeviceAddedArgs : EventArgs
    {
        /// <summary>
        /// Constructor of IrDeviceAddedArgs
        /// </summary>
        /// <param name="device">Added IR device</param>
        public IrDeviceAddedArgs(in IIr device)
        {
            // Added IR devices arrive one at a time per event.
            this.Device = device;
        }

        /// <summary>
        /// Added IR device
        /// </summary>
        public IIr Device { get; }
    }

    /// <summary>
    /// This class is for IrDeviceUpdated event.
    /// </summary>
    public class IrDeviceUpdatedArgs : EventArgs
    {
        /// <summary>
        /// Constructor of IrDeviceUpdatedArgs
        /// </summary>
        /// <param name="device">Updated IR device</param>
        public IrDeviceUpdatedArgs(in IIr device)
        {
            // One updated IR device per event.
            this.Device = device;
        }

        /// <summary>
        /// Updated IR device
        /// </summary>
        public IIr Device { get; }
    }

    /// <summary>
    /// This class is for IrDeviceRemoved event.
    /// </summary>
    public class IrDeviceRemovedArgs : EventArgs
    {
        /// <summary>
        /// Constructor of IrDeviceRemovedArgs
        /// </summary>
        /// <param name="codeset">Removed IR device's codeset</param>
        public IrDeviceRemovedArgs(string codeset)
        {
            // IR devices are identified by codeset here, not by device id.
            this.Codeset = codeset;
        }

        /// <summary>
        /// Removed IR device's codeset
        /// </summary>
        public string Codeset { get; }
    }
    #endregion
}
