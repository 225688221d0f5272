/*
 * Defines small carrier objects that pair a DataType with one payload: a native IntPtr handle, a
 * single endpoint handle or a PropertyList. A separate holder groups id-keyed dictionaries of
 * locations, rooms, devices, modes, routines, favorites and lifes. Every class here only stores
 * the values its constructor is given and has no logic of its own.
 */
using System;
using System.Collections.Generic;
using Tizen;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Base carrier that holds only the DataType; the constructor sets it, but the public setter
    /// lets callers change it later.
    /// </summary>
    internal class DataParam
    {
        public DataType Type { get; set; }

        public DataParam(DataType type)
        {
            this.Type = type;
        }
    }

    /// <summary>
    /// This class and the Room, Device, Mode, Routine and Favorite classes below share one shape:
    /// the DataType goes to the base and one IntPtr is stored exactly as given.
    /// </summary>
    internal class LocationDataParam : DataParam
    {
        public IntPtr EndpointListHandle { get; set; }
        public LocationDataParam(DataType type, IntPtr endpointListHandle) : base(type)
        {
            this.EndpointListHandle = endpointListHandle;
        }
    }

    internal class RoomDataParam : DataParam
    {
        public IntPtr EndpointListHandle { get; set; }
        public RoomDataParam(DataType type, IntPtr endpointListHandle) : base(type)
        {
            this.EndpointListHandle = endpointListHandle;
        }
    }

    internal class DeviceDataParam : DataParam
    {
        public IntPtr EndpointListHandle { get; set; }
        public DeviceDataParam(DataType type, IntPtr endpointListHandle) : base(type)
        {
            this.EndpointListHandle = endpointListHandle;
        }
    }

    internal class ModeDataParam : DataParam
    {
        public IntPtr EndpointListHandle { get; set; }
        public ModeDataParam(DataType type, IntPtr endpointListHandle) : base(type)
        {
            this.EndpointListHandle = endpointListHandle;
        }
    }

    internal class RoutineDataParam : DataParam
    {
        public IntPtr EndpointListHandle { get; set; }
        public RoutineDataParam(DataType type, IntPtr endpointListHandle) : base(type)
        {
            this.EndpointListHandle = endpointListHandle;
        }
    }

    internal class FavoriteDataParam : DataParam
    {
        public IntPtr EndpointListHandle { get; set; }
        public FavoriteDataParam(DataType type, IntPtr endpointListHandle) : base(type)
        {
            this.EndpointListHandle = endpointListHandle;
        }
    }

    /// <summary>
    /// Does not derive from DataParam and has no DataType; its constructor sets nothing, so all
    /// seven dictionaries stay null until a caller assigns them.
    /// </summary>
    internal class StDataParam
    {
        public Dictionary<String, ILocation> Locations { get; set; }
        public Dictionary<String, IRoom> Rooms { get; set; }
        public Dictionary<String, IDevice> Devices { get; set; }
        public Dictionary<String, IMode> Modes { get; set; }
        public Dictionary<String, IRoutine> Routines { get; set; }
        public Dictionary<String, IFavorite> Favorites { get; set; }
        public Dictionary<String, ILife> Lifes { get; set; }

        public StDataParam() { }
    }

    /// <summary>
    /// Unlike the list-handle classes above, this one exposes its handle as EndpointHandle.
    /// </summary>
    internal class CommonDataParam : DataParam
    {
        public IntPtr EndpointHandle { get; set; }

        public CommonDataParam(DataType type, IntPtr endpointListHandle) : base(type)
        {
            this.EndpointHandle = endpointListHandle;
        }
    }

    /// <summary>
    /// Carries a PropertyList instead of a native handle.
    /// </summary>
    internal class IrAddedDataParam : DataParam
    {
        public PropertyList PropertyList { get; set; }

        public IrAddedDataParam(DataType type, PropertyList propertyList) : base(type)
        {
            PropertyList = propertyList;
        }
    }
}
