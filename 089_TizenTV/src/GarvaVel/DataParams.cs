/*
 * Defines small carrier objects that pair a DataType with a payload. Most derive from DataParam
 * and hold a native handle (nint) to an endpoint list for one category: location, room, device,
 * mode, routine or favorite. CommonDataParam holds a single endpoint handle, and IrAddedDataParam
 * holds a PropertyList. StDataParam stands apart: it does not derive from DataParam and instead
 * holds string-keyed dictionaries of objects that are already built, one per category.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Base for the typed carriers below; every subclass passes its DataType through this
    /// constructor, so the type is set before any payload field.
    /// </summary>
    internal class DataParam
    {
        public DataType Type { get; set; }

        public DataParam(DataType type)
        {
            Type = type;
        }
    }

    internal class LocationDataParam : DataParam
    {
        /// <summary>
        /// The handle is stored exactly as given; none of these classes validates, copies or
        /// releases what it points to.
        /// </summary>
        public nint EndpointListHandle { get; set; }
        public LocationDataParam(DataType type, nint endpointListHandle) : base(type)
        {
            EndpointListHandle = endpointListHandle;
        }
    }

    internal class RoomDataParam : DataParam
    {
        public nint EndpointListHandle { get; set; }
        public RoomDataParam(DataType type, nint endpointListHandle) : base(type)
        {
            EndpointListHandle = endpointListHandle;
        }
    }

    internal class DeviceDataParam : DataParam
    {
        public nint EndpointListHandle { get; set; }
        public DeviceDataParam(DataType type, nint endpointListHandle) : base(type)
        {
            EndpointListHandle = endpointListHandle;
        }
    }

    internal class ModeDataParam : DataParam
    {
        public nint EndpointListHandle { get; set; }
        public ModeDataParam(DataType type, nint endpointListHandle) : base(type)
        {
            EndpointListHandle = endpointListHandle;
        }
    }

    internal class RoutineDataParam : DataParam
    {
        public nint EndpointListHandle { get; set; }
        public RoutineDataParam(DataType type, nint endpointListHandle) : base(type)
        {
            EndpointListHandle = endpointListHandle;
        }
    }

    internal class FavoriteDataParam : DataParam
    {
        public nint EndpointListHandle { get; set; }
        public FavoriteDataParam(DataType type, nint endpointListHandle) : base(type)
        {
            EndpointListHandle = endpointListHandle;
        }
    }

    /// <summary>
    /// It has no DataType and no constructor, so every dictionary stays null until a caller assigns
    /// it.
    /// </summary>
    internal class StDataParam
    {
        public Dictionary<string, ILocation> Locations { get; set; }
        public Dictionary<string, IRoom> Rooms { get; set; }
        public Dictionary<string, IDevice> Devices { get; set; }
        public Dictionary<string, IMode> Modes { get; set; }
        public Dictionary<string, IRoutine> Routines { get; set; }
        public Dictionary<string, IFavorite> Favorites { get; set; }
        public Dictionary<string, ILife> Lifes { get; set; }
    }

    internal class CommonDataParam : DataParam
    {
        /// <summary>
        /// This holds one endpoint handle rather than a list; the constructor argument is stored
        /// here as given.
        /// </summary>
        public nint EndpointHandle { get; set; }
        public CommonDataParam(DataType type, nint endpointListHandle) : base(type)
        {
            EndpointHandle = endpointListHandle;
        }
    }

    internal class IrAddedDataParam : DataParam
    {
        /// <summary>
        /// Carries a property list where the sibling classes carry a handle, stored as given.
        /// </summary>
        public PropertyList PropertyList { get; set; }
        public IrAddedDataParam(DataType type, PropertyList propertyList) : base(type)
        {
            PropertyList = propertyList;
        }
    }
}
