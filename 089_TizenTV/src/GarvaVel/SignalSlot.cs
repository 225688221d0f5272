/*
 * Defines the event payloads raised when shared data changes. Added and updated events carry lists
 * of the changed objects, while removed events carry only lists of strings, or one string for
 * sources and IR devices. Every constructor stores the reference it receives without copying, so
 * later edits to the list by the sender show through in the args. DataReadyArgs is a base for
 * readiness events, and its subclasses add the location or credentials that became ready.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Pairs which service changed with its new state; both are fixed at construction.
    /// </summary>
    public class ServiceStateArgs : EventArgs {
        public ServiceStateArgs(ServiceTypes serviceType, ServiceStates serviceState) {
            ServiceType = serviceType;
            ServiceState = serviceState;
        }

        public ServiceTypes ServiceType { get; }
        public ServiceStates ServiceState { get; }
    }

    /// <summary>
    /// Holds full IDevice objects, while DeviceRemovedArgs below holds only strings, so a removal
    /// handler cannot read other fields of the removed device from the args.
    /// </summary>
    public class DeviceAddedArgs : EventArgs {
        public DeviceAddedArgs(List<IDevice> list) {
            AddedDevices = list;
        }

        public List<IDevice> AddedDevices { get; }
    }

    public class DeviceRemovedArgs : EventArgs {
        public DeviceRemovedArgs(List<string> list) {
            RemovedDevices = list;
        }

        public List<string> RemovedDevices { get; }
    }

    public class DeviceUpdatedArgs : EventArgs {
        public DeviceUpdatedArgs(List<IDevice> list) {
            UpdatedDevices = list;
        }

        public List<IDevice> UpdatedDevices { get; }
    }

    public class ModeAddedArgs : EventArgs {
        public ModeAddedArgs(List<IMode> list) {
            AddedModes = list;
        }

        public List<IMode> AddedModes { get; }
    }

    public class ModeRemovedArgs : EventArgs {
        public ModeRemovedArgs(List<string> list) {
            RemovedModes = list;
        }

        public List<string> RemovedModes { get; }
    }

    public class ModeUpdatedArgs : EventArgs {
        public ModeUpdatedArgs(List<IMode> list) {
            UpdatedModes = list;
        }

        public List<IMode> UpdatedModes { get; }
    }

    /// <summary>
    /// Routine, favorite, life, location and room args follow the same pattern as devices: objects
    /// for added and updated, strings for removed.
    /// </summary>
    public class RoutineAddedArgs : EventArgs {
        public RoutineAddedArgs(List<IRoutine> list) {
            AddedRoutines = list;
        }

        public List<IRoutine> AddedRoutines { get; }
    }

    public class RoutineRemovedArgs : EventArgs {
        public RoutineRemovedArgs(List<string> list) {
            RemovedRoutines = list;
        }

        public List<string> RemovedRoutines { get; }
    }

    public class RoutineUpdatedArgs : EventArgs {
        public RoutineUpdatedArgs(List<IRoutine> list) {
            UpdatedRoutines = list;
        }

        public List<IRoutine> UpdatedRoutines { get; }
    }

    public class FavoriteAddedArgs : EventArgs {
        public FavoriteAddedArgs(List<IFavorite> list) {
            AddedFavorites = list;
        }

        public List<IFavorite> AddedFavorites { get; }
    }

    public class FavoriteRemovedArgs : EventArgs {
        public FavoriteRemovedArgs(List<string> list) {
            RemovedFavorites = list;
        }

        public List<string> RemovedFavorites { get; }
    }

    public class FavoriteUpdatedArgs : EventArgs {
        public FavoriteUpdatedArgs(List<IFavorite> list) {
            UpdatedFavorites = list;
        }
        public List<IFavorite> UpdatedFavorites { get; }
    }

    public class LifeAddedArgs : EventArgs {
        public LifeAddedArgs(List<ILife> list) {
            AddedLifes = list;
        }

        public List<ILife> AddedLifes { get; }
    }

    public class LifeRemovedArgs : EventArgs {
        public LifeRemovedArgs(List<string> list) {
            RemovedLifes = list;
        }
        public List<string> RemovedLifes { get; }
    }

    public class LifeUpdatedArgs : EventArgs {
        public LifeUpdatedArgs(List<ILife> list) {
            UpdatedLifes = list;
        }
        public List<ILife> UpdatedLifes { get; }
    }

    public class LocationAddedArgs : EventArgs {
        public LocationAddedArgs(List<ILocation> list) {
            AddedLocations = list;
        }

        public List<ILocation> AddedLocations { get; }
    }

    public class LocationRemovedArgs : EventArgs {
        public LocationRemovedArgs(List<string> list) {
            RemovedLocations = list;
        }
        public List<string> RemovedLocations { get; }
    }

    public class LocationUpdatedArgs : EventArgs {
        public LocationUpdatedArgs(List<ILocation> list) {
            UpdatedLocations = list;
        }
        public List<ILocation> UpdatedLocations { get; }
    }

    public class RoomAddedArgs : EventArgs {
        public RoomAddedArgs(List<IRoom> list) {
            AddedRooms = list;
        }
        public List<IRoom> AddedRooms { get; }
    }

    public class RoomRemovedArgs : EventArgs {
        public RoomRemovedArgs(List<string> list) {
            RemovedRooms = list;
        }
        public List<string> RemovedRooms { get; }
    }

    public class RoomUpdatedArgs : EventArgs {
        public RoomUpdatedArgs(List<IRoom> list) {
            UpdatedRooms = list;
        }
        public List<IRoom> UpdatedRooms { get; }
    }

    /// <summary>
    /// Unlike the list events, carries a single HubStates value and a message string, both
    /// read-only.
    /// </summary>
    public class HubUpdatedArgs : EventArgs
    {
        public HubUpdatedArgs(HubStates state, string msg)
        {
            State = state;
            Msg = msg;
        }
        public HubStates State { get; }
        public string Msg { get; }
    }

    /// <summary>
    /// Handlers receive this base type and can test for FavoriteReadyArgs, LifeReadyArgs or
    /// AccessTokenUidReadyArgs to read the extra fields; a plain DataReadyArgs carries only Type.
    /// </summary>
    public class DataReadyArgs : EventArgs {
        public DataReadyArgs(DataType type) {
            Type = type;
        }
        public DataType Type { get; }
    }

    /// <summary>
    /// FavoriteReadyArgs and LifeReadyArgs have the same shape, a type plus a location id string,
    /// but are distinct types so a handler can tell them apart with a type check.
    /// </summary>
    public class FavoriteReadyArgs : DataReadyArgs {
        public FavoriteReadyArgs(DataType type, string locationId) : base(type) {
            LocationId = locationId;
        }

        public string LocationId { get; }
    }

    public class LifeReadyArgs : DataReadyArgs {
        public LifeReadyArgs(DataType type, string locationId) : base(type) {
            LocationId = locationId;
        }

        public string LocationId { get; }
    }

    /// <summary>
    /// Carries the same token and uid pair as GetAccessTokenUidResult, here attached to a readiness
    /// event.
    /// </summary>
    public class AccessTokenUidReadyArgs : DataReadyArgs {
        public AccessTokenUidReadyArgs(DataType type, string accessToken, string uid) : base(type) {
            AccessToken = accessToken;
            Uid = uid;
        }
        public string AccessToken { get; }
        public string Uid { get; }
    }

    /// <summary>
    /// Has no properties, so the event only signals that notifications changed and handlers must
    /// fetch any details themselves.
    /// </summary>
    public class NotificationUpdatedArgs : EventArgs
    {
        public NotificationUpdatedArgs()
        {
        }
    }

    public class BleDeviceFoundArgs : EventArgs
    {
        /// <summary>
        /// The in modifier passes the reference by read-only reference: the constructor cannot
        /// reassign the caller's variable, but the IBle object itself stays mutable.
        /// </summary>
        public BleDeviceFoundArgs(in IBle device)
        {
            Device = device;
        }

        public IBle Device { get; }
    }

    /// <summary>
    /// Same as BleDeviceFoundArgs but for an IBT device; the in modifier again only protects the
    /// caller's variable.
    /// </summary>
    public class BTDeviceFoundArgs : EventArgs
    {
        public BTDeviceFoundArgs(in IBT device)
        {
            Device = device;
        }
        public IBT Device { get; }
    }

    /// <summary>
    /// Carries a list of updated IBT devices, whereas the found events carry one device each.
    /// </summary>
    public class BTDeviceUpdatedArgs : EventArgs
    {
        public BTDeviceUpdatedArgs(in List<IBT> list)
        {
            UpdatedDevices = list;
        }
        public List<IBT> UpdatedDevices { get; }
    }

    /// <summary>
    /// Found and updated sources share the same shape; the event raised, not the args, tells them
    /// apart.
    /// </summary>
    public class SourceFoundArgs : EventArgs
    {
        public SourceFoundArgs(in ISource source)
        {
            Source = source;
        }
        public ISource Source { get; }
    }

    public class SourceUpdatedArgs : EventArgs
    {
        public SourceUpdatedArgs(in ISource source)
        {
            Source = source;
        }
        public ISource Source { get; }
    }

    /// <summary>
    /// Removal is reported by a single uid string, not a list as in the device, mode and room
    /// removal args.
    /// </summary>
    public class SourceRemovedArgs : EventArgs
    {
        public SourceRemovedArgs(string uid)
        {
            Uid = uid;
        }
        public string Uid { get; }
    }

    public class IrDeviceAddedArgs : EventArgs
    {
        public IrDeviceAddedArgs(in IIr device)
        {
            Device = device;
        }
        public IIr Device { get; }

    }

    public class IrDeviceUpdatedArgs : EventArgs
    {
        public IrDeviceUpdatedArgs(in IIr device)
        {
            Device = device;
        }
        public IIr Device { get; }
    }

    /// <summary>
    /// An IR removal is identified by its codeset string, not by a uid as for sources.
    /// </summary>
    public class IrDeviceRemovedArgs : EventArgs
    {
        public IrDeviceRemovedArgs(string codeset)
        {
            Codeset = codeset;
        }
        public string Codeset { get; }
    }
}
