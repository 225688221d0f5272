/*
 * Turns native endpoint-list handles, property lists and JSON strings into typed model objects:
 * dictionaries of locations, rooms, modes, routines, devices, favorites, lifes, IR and Wifi
 * devices, plus single BLE, IR, source and BT objects. Most list converters first walk the native
 * list through ConvertEndpointList into a map of Endpoint wrappers keyed by device id. They then
 * keep only one EndpointType and either read extra-data fields or pass the endpoint to
 * DeviceFactory. List converters return an empty dictionary when the parameter is not the expected
 * DataParam subtype, while the single-object converters throw through ExceptionUtil instead.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// C# internal DataConvertHelper
    /// </summary>
    internal class DataConverter
    {
        /// <summary>
        /// Starting value for the device index in ConvertIr, passed by ref so it remains unless
        /// ReadProperty overwrites it.
        /// </summary>
        private static readonly int INVALID_INDEX = -1;
        /// <summary>
        /// Convert endpoint list to location dictionary
        /// </summary>
        /// <returns>Dictionary of locations.</returns>
        public static Dictionary<string, ILocation> ConvertLocations(DataParam rawData)
        {
            // The `as` cast gives null both for a null argument and for any other DataParam
            // subtype, and both cases end in an empty dictionary.
            LocationDataParam param = rawData as LocationDataParam;
            if (param == null)
            {
                Logger.Error("param null");
                return new Dictionary<string, ILocation>();
            }

            // Endpoints with an empty id are already dropped here, and a repeated id keeps only
            // the later endpoint.
            var endpoints = ConvertEndpointList(param.EndpointListHandle);
            var locationDict = new Dictionary<string, ILocation>();
            foreach (var kvp in endpoints)
            {
                // Only location endpoints become Location objects; every other endpoint type is
                // skipped.
                if (kvp.Value.GetDeviceType() != EndpointType.Location)
                {
                    continue;
                }

                var endpoint = kvp.Value;
                var location = new Location();
                location.Id = endpoint.GetDeviceId();
                location.IsOwner = endpoint.GetExtraDataBool(PropertyKey.LocationIsOwner);
                location.OwnerName = endpoint.GetExtraData(PropertyKey.LocationOwnerName);
                location.Name = endpoint.GetExtraData(PropertyKey.LocationName);
                location.Permission = new Permission(endpoint.GetExtraData(PropertyKey.LocationPermission));
                // The indexer assigns instead of calling Add, so a repeated id overwrites the
                // earlier entry rather than throwing.
                locationDict[location.Id] = location;
                Logger.Info("Location converted. Id: " + location.Id
                    + ", name: " + location.Name);
            }
            Logger.Info(string.Format("Total [{0}] location(s) converted", locationDict.Count));
            return locationDict;
        }

        /// <summary>
        /// Convert endpoint list to room dictionary
        /// </summary>
        /// <returns>Dictionary of rooms.</returns>
        public static Dictionary<string, IRoom> ConvertRooms(DataParam rawData)
        {
            RoomDataParam param = rawData as RoomDataParam;
            if (param == null)
            {
                Logger.Error("param null");
                return new Dictionary<string, IRoom>();
            }

            var endpoints = ConvertEndpointList(param.EndpointListHandle);
            var roomDict = new Dictionary<string, IRoom>();
            foreach (var kvp in endpoints)
            {
                // Rooms have no endpoint type of their own: each location endpoint carries its
                // rooms as a JSON array in its extra data.
                if (kvp.Value.GetDeviceType() != EndpointType.Location)
                {
                    continue;
                }

                var endpoint = kvp.Value;
                // A zero or negative count skips the location before RoomInfo is read or parsed.
                // The count is not compared with the array length.
                int roomCount = endpoint.GetExtraDataInt(PropertyKey.RoomCount);
                if (roomCount <= 0)
                {
                    continue;
                }

                string roomInfo = endpoint.GetExtraData(PropertyKey.RoomInfo);
                // JArray.Parse throws on malformed JSON, and nothing here catches it, so the
                // exception leaves ConvertRooms and no dictionary is returned.
                JArray r = JArray.Parse(roomInfo);
                foreach (var room in r)
                {
                    var iRoom = new Room();
                    iRoom.Id = room[PropertyKey.RoomId].ToString();
                    iRoom.Name = room[PropertyKey.RoomName].ToString();
                    // Every room in the array takes its location id from the enclosing endpoint,
                    // not from the room JSON.
                    iRoom.LocationId = endpoint.GetExtraData(PropertyKey.LocationId);

                    // room_id is empty string when room is not assigned. it means default room
                    // overlapped key is not available for dictionary
                    // replace room_id with location_id
                    string key = iRoom.Id != String.Empty ? iRoom.Id : iRoom.LocationId;
                    // For example, an unassigned room with Id "" in location "L1" is stored under
                    // "L1". A second unassigned room in the same location replaces it.
                    roomDict[key] = iRoom;

                    Logger.Info("Room converted. Id: " + iRoom.Id
                        + ", name: " + iRoom.Name
                        + ", LocId: " + iRoom.LocationId);
                }
            }
            Logger.Info(string.Format("Total [{0}] rooms(s) converted", roomDict.Count));
            return roomDict;
        }

        public static Dictionary<string, IMode> ConvertModes(DataParam rawData)
        {
            ModeDataParam param = rawData as ModeDataParam;
            if (param == null)
            {
                Logger.Error("param null");
                return new Dictionary<string, IMode>();
            }

            var endpoints = ConvertEndpointList(param.EndpointListHandle);
            var modeDict = new Dictionary<string, IMode>();
            foreach (var kvp in endpoints)
            {
                // Modes are read from scene endpoints.
                if (kvp.Value.GetDeviceType() != EndpointType.Scene)
                {
                    continue;
                }

                var endpoint = kvp.Value;
                var modeId = endpoint.GetDeviceId();
                var json = endpoint.GetExtraData(PropertyKey.SceneJson);
                // The Mode object parses the JSON itself. The dictionary key is the endpoint's
                // device id rather than mode.Id.
                var mode = new Mode(json);
                // Key is random key of scene : scene id or mode id
                modeDict[modeId] = mode;
                Logger.Info("Mode converted. Id: " + mode.Id
                    + ", name: " + mode.Name
                    + ", LocId: " + mode.LocationId);
            }
            Logger.Info(string.Format("Total [{0}] mode(s) converted", modeDict.Count));
            return modeDict;
        }

        public static Dictionary<string, IRoutine> ConvertRoutines(DataParam rawData)
        {
            RoutineDataParam param = rawData as RoutineDataParam;
            if (param == null)
            {
                Logger.Error("param null");
                return new Dictionary<string, IRoutine>();
            }

            var endpoints = ConvertEndpointList(param.EndpointListHandle);
            var routineDict = new Dictionary<string, IRoutine>();
            foreach (var kvp in endpoints)
            {
                if (kvp.Value.GetDeviceType() != EndpointType.Routine)
                {
                    continue;
                }

                var endpoint = kvp.Value;
                var routineId = endpoint.GetDeviceId();
                var json = endpoint.GetExtraData(PropertyKey.RoutineJson);
                // Routine parses its own JSON, and the key is again the endpoint's device id.
                var routine = new Routine(json);
                routineDict[routineId] = routine;
                Logger.Info($"Routine converted. Id: {routine.Id}, name: {routine.Name}, LocId: {routine.LocationId}, Enable: {routine.Enable}");
            }
            Logger.Info(string.Format("Total [{0}] routine(s) converted", routineDict.Count));
            return routineDict;
        }

        /// <summary>
        /// Convert endpoint list to device dictionary
        /// </summary>
        /// <returns>Dictionary of devices.</returns>
        public static Dictionary<string, IDevice> ConvertDevices(DataParam rawData)
        {
            DeviceDataParam param = rawData as DeviceDataParam;
            if (param == null)
            {
                Logger.Error("param null");
                return new Dictionary<string, IDevice>();
            }

            var endpoints = ConvertEndpointList(param.EndpointListHandle);
            var deviceDict = new Dictionary<string, IDevice>();
            foreach (var kvp in endpoints)
            {
                if (kvp.Value.GetDeviceType() != EndpointType.Device)
                {
                    continue;
                }

                var endpoint = kvp.Value;
                // DeviceFactory decides the concrete device class from the endpoint.
                IDevice device = DeviceFactory.Create(endpoint);

                // The key comes from the created object's Id, not from the endpoint id used in
                // ConvertEndpointList.
                deviceDict[device.Id] = device;
                Logger.Info("Device converted. Id: " + device.Id
                    + ", name: " + device.Name
                    + ", LocId: " + device.LocationId
                    + ", RoomId: " + device.RoomId
                    + ", StateText: " + device.StateText);
                // Sub-devices are only logged here. They stay inside their parent device and get
                // no key of their own.
                foreach (var list in device.SubDevices)
                {
                    Logger.Info("SubDevice: " + list.ToString());
                }
            }
            Logger.Info(string.Format("Total [{0}] device(s) converted", deviceDict.Count));
            return deviceDict;
        }

        /// <summary>
        /// Convert endpoint list to favorite dictionary
        /// </summary>
        /// <returns>Dictionary of favorites.</returns>
        public static Dictionary<string, IFavorite> ConvertFavorites(DataParam rawData)
        {
            FavoriteDataParam param = rawData as FavoriteDataParam;
            if (param == null)
            {
                Logger.Error("param null");
                return new Dictionary<string, IFavorite>();
            }

            // This walks the native list directly instead of through ConvertEndpointList, so
            // location endpoints are visited even when their device id is empty.
            IntPtr endpointHandle = Interop3.SmartthingsEndpointList.GetFirst(param.EndpointListHandle);
            Dictionary<string, IFavorite> favoriteDicts = new Dictionary<string, IFavorite>();
            do
            {
                Endpoint endpoint = new Endpoint(endpointHandle);
                // The empty branch lets non-location endpoints fall through to the advance step at
                // the bottom of the loop.
                if (endpoint.GetDeviceType() != EndpointType.Location)
                {
                    //guard
                }
                else
                {
                    var jsonStr = endpoint.GetExtraData(PropertyKey.FavoriteInfoArray);
                    var id = endpoint.GetExtraData(PropertyKey.LocationId);
                    Logger.Info("Try to Convert Favorite List for location: " + id);
                    // Each location's favorites are built by the string overload, which also
                    // returns a single placeholder entry when the location has no favorite JSON.
                    Dictionary<string, IFavorite> favoriteDict = ConvertFavorites(jsonStr, id);
                    foreach (KeyValuePair<string, IFavorite> kvp in favoriteDict)
                    {
                        // Add requires keys that are unique across all locations. A favorite id
                        // seen twice throws ArgumentException.
                        favoriteDicts.Add(kvp.Key, kvp.Value);
                    }
                }

                // The next element is looked up from the current handle, and the loop stops once
                // GetNext returns IntPtr.Zero.
                var tmpHandle = Interop3.SmartthingsEndpointList.GetNext(param.EndpointListHandle, endpointHandle);
                endpointHandle = tmpHandle;
            } while (endpointHandle != IntPtr.Zero);

            return favoriteDicts;
        }

        /// <summary>
        /// Parses one location's favorite array, keyed by favorite id. It is called both directly
        /// and once per location from the overload above.
        /// </summary>
        public static Dictionary<string, IFavorite> ConvertFavorites(string favoritesJson, string locationId)
        {
            Dictionary<string, IFavorite> locationFavorites = new Dictionary<string, IFavorite>();

            // {'location_id': locationId} can exist. for this case let's put location info in Favorite object
            if (string.Empty == favoritesJson)
            {
                // Only an exact empty string takes this branch. It yields one Favorite that
                // carries just the location, keyed by the location id.
                Logger.Info("no favorite json for location:" + locationId);
                JObject array = new JObject();
                // For locationId "L1", the Favorite is built from the JSON text {"location_id":
                // "L1"}.
                array.Add("location_id", locationId);
                var fav = new Favorite(array.ToString());
                locationFavorites[locationId] = fav as IFavorite;
                return locationFavorites;
            }
            JArray favorites = JArray.Parse(favoritesJson);
            foreach (var favorite in favorites)
            {
                var fav = new Favorite(favorite.ToString());
                // The key is the Id parsed by Favorite, so two entries with the same id in one
                // array keep only the last.
                locationFavorites[fav.Id] = fav as IFavorite;
                Logger.Info("Favorite converted. Id: " + fav.Id + ", LocId: " + fav.LocationId);
            }

            Logger.Info(string.Format("Total [{0}] favorite(s) converted for location: {1}", locationFavorites.Count, locationId));
            return locationFavorites;
        }

        /// <summary>
        /// Builds lifes from a JSON array keyed by InstalledAppId. A malformed outer array throws
        /// from JArray.Parse, but a failure on a single element is only logged.
        /// </summary>
        public static Dictionary<string, ILife> ConvertLifes(string lifesJson)
        {
            Dictionary<string, ILife> lifes = new Dictionary<string, ILife>();
            JArray lifeArray = JArray.Parse(lifesJson);
            foreach (var life in lifeArray)
            {
                // The per-element try makes LifeFactory failures or a failed key assignment skip
                // that one entry while the rest are still converted.
                try
                {
                    ILife life_ins;

                    life_ins = LifeFactory.Create(life.ToString());
                    lifes[life_ins.InstalledAppId] = life_ins;
                    Logger.Info("Life converted. InstalledAppId: " + life_ins.InstalledAppId
                        + ", LocId: " + life_ins.LocationId);
                }
                catch (Exception e)
                {
                    Logger.Error(e.Message);
                }
            }
            Logger.Info(string.Format("Total [{0}] life(s) converted", lifes.Count));
            return lifes;
        }

        /// <summary>
        /// Convert endpoint list to IR device dictionary
        /// </summary>
        /// <returns>Dictionary of IR devices keyed by codeset.</returns>
        public static Dictionary<string, IIr> ConvertIrs(DataParam rawData)
        {
            // CommonDataParam.EndpointHandle is treated as a list handle here, whereas ConvertBle,
            // ConvertSource and ConvertBt treat it as a single endpoint.
            CommonDataParam param = rawData as CommonDataParam;
            if (param == null)
            {
                Logger.Error("param null");
                return new Dictionary<string, IIr>();
            }

            // There is no EndpointType filter, so every endpoint in the list goes through
            // DeviceFactory.
            var endpoints = ConvertEndpointList(param.EndpointHandle);
            var deviceDict = new Dictionary<string, IIr>();
            foreach (var kvp in endpoints)
            {
                var endpoint = kvp.Value;
                IDevice device = DeviceFactory.Create(endpoint);

                // Entries are keyed by codeset, so two IR devices with the same codeset leave only
                // the later one.
                deviceDict[(device as IIr)?.Codeset] = device as IIr;
                Logger.Info(string.Format("IR Device converted. {0}", device));
            }
            Logger.Info(string.Format("Total [{0}] IR device(s) converted", deviceDict.Count));
            return deviceDict;
        }

        public static Dictionary<string, IWifi> ConvertWifis(DataParam rawData)
        {
            CommonDataParam param = rawData as CommonDataParam;
            if (param == null)
            {
                Logger.Error("param null");
                return new Dictionary<string, IWifi>();
            }

            var endpoints = ConvertEndpointList(param.EndpointHandle);
            var deviceDict = new Dictionary<string, IWifi>();
            foreach (var kvp in endpoints)
            {
                var endpoint = kvp.Value;
                IDevice device = DeviceFactory.Create(endpoint);

                // Entries are keyed by the device Id, and the value goes through the concrete Wifi
                // type before the interface cast.
                deviceDict[(device as IWifi)?.Id] = (IWifi)(device as Wifi);
                Logger.Info(string.Format("Wifi Device converted. {0}", device));
            }
            Logger.Info(string.Format("Total [{0}] Wifi device(s) converted", deviceDict.Count));
            return deviceDict;
        }

        public static IBle ConvertBle(DataParam rawData)
        {
            CommonDataParam param = rawData as CommonDataParam;
            // Unlike the list converters, a missing or mismatched parameter throws here instead of
            // producing an empty result.
            ExceptionUtil.IfParamNullThrow(param);

            Endpoint endpoint = new Endpoint(param.EndpointHandle);
            IDevice device = DeviceFactory.Create(endpoint);
            
            Logger.Info(string.Format("(1) Ble Device converted. {0}", device));
            // The `as` cast returns null if the factory built a device that is not IBle.
            return device as IBle;
        }

        public static IIr ConvertIr(DataParam rawData)
        {
            // An IR-added event carries a property list rather than an endpoint handle. Its values
            // are copied into a new endpoint so the device can still be built by DeviceFactory.
            IrAddedDataParam param = rawData as IrAddedDataParam;

            ExceptionUtil.IfParamNullThrow(param);

            // After the throw check, param is not null, but PropertyList may be. In that case
            // every ReadProperty is skipped and all defaults remain.
            PropertyList property = param?.PropertyList;
            /* Set IR endpoint */
            string codeset = string.Empty;
            // Each read writes through ref. Any value not written keeps its default: empty
            // strings, false, 0 or INVALID_INDEX.
            property?.ReadProperty(IrPropertyKey.Codeset, ref codeset);
            string name = string.Empty;
            property?.ReadProperty(IrPropertyKey.Name, ref name);
            string deviceType = string.Empty;
            property?.ReadProperty(IrPropertyKey.DeviceType, ref deviceType);
            string detectionType = string.Empty;
            property?.ReadProperty(IrPropertyKey.DetectionType, ref detectionType);
            bool visible = false;
            property?.ReadProperty(IrPropertyKey.Visible, ref visible);
            int controlState = 0;
            property?.ReadProperty(IrPropertyKey.ControlState, ref controlState);
            int devIndex = INVALID_INDEX;
            property?.ReadProperty(IrPropertyKey.DeviceIndex, ref devIndex);

            Endpoint endpoint = new Endpoint();
            // The endpoint is tagged with the IR service name and then given the same keys as
            // extra data before it reaches DeviceFactory.
            endpoint?.SetServiceName(ServiceNames.Ir);
            endpoint?.SetExtraData(IrPropertyKey.Codeset, codeset);
            endpoint?.SetExtraData(IrPropertyKey.Name, name);
            endpoint?.SetExtraData(IrPropertyKey.DeviceType, deviceType);
            endpoint?.SetExtraData(IrPropertyKey.DetectionType, detectionType);
            endpoint?.SetExtraDataBool(IrPropertyKey.Visible, visible);
            endpoint?.SetExtraDataInt(IrPropertyKey.ControlState, controlState);
            endpoint?.SetExtraDataInt(IrPropertyKey.DeviceIndex, devIndex);

            IDevice device = DeviceFactory.Create(endpoint);
            Logger.Info(string.Format("(1) IR Device converted. {0}", device));
            return device as IIr;
        }

        public static ISource ConvertSource(DataParam rawData)
        {
            CommonDataParam param = rawData as CommonDataParam;
            ExceptionUtil.IfParamNullThrow(param);

            // Here the handle is wrapped as one endpoint, not walked as a list.
            Endpoint endpoint = new Endpoint(param.EndpointHandle);
            IDevice device = DeviceFactory.Create(endpoint);

            Logger.Info(string.Format("(1) Source converted. {0}", device));
            return device as ISource;
        }

        public static IBT ConvertBt(DataParam rawData)
        {
            CommonDataParam param = rawData as CommonDataParam;
            ExceptionUtil.IfParamNullThrow(param);

            Endpoint endpoint = new Endpoint(param.EndpointHandle);
            IDevice device = DeviceFactory.Create(endpoint);

            Logger.Info(string.Format("(1) Bt converted. {0}", device));
            return device as IBT;
        }

        /// <summary>
        /// Convert endpoint list handle to endpoint dictionary
        /// </summary>
        /// <returns>Dictionary of endpoints keyed by device id.</returns>
        private static Dictionary<string, Endpoint> ConvertEndpointList(IntPtr endpointListHandle)
        {
            // The first element is wrapped before any null check, because the do-while body runs
            // once before its condition.
            IntPtr firstEndpoint = Interop3.SmartthingsEndpointList.GetFirst(endpointListHandle);
            IntPtr resultEndpoint = IntPtr.Zero;
            Dictionary<string, Endpoint> endpoints = new Dictionary<string, Endpoint>();
            do
            {
                Endpoint endpoint = new Endpoint(firstEndpoint);
                string id = endpoint.GetDeviceId();
                // Endpoints with a null or empty device id are left out, so no list converter that
                // uses this helper sees them.
                if (!string.IsNullOrEmpty(id))
                {
                    // When an id repeats, the later endpoint in native order replaces the earlier
                    // one.
                    endpoints[id] = endpoint;
                }

                // Advancing from the current handle ends the loop once GetNext returns
                // IntPtr.Zero.
                resultEndpoint = Interop3.SmartthingsEndpointList.GetNext(endpointListHandle,
                    firstEndpoint);
                firstEndpoint = resultEndpoint;

            } while (resultEndpoint != IntPtr.Zero);

            return endpoints;
        }

        public static PropertyList ConvertPropertyList(IntPtr propertyListH)
        {
            // The native name is copied into a managed ANSI string, and the PropertyList keeps the
            // same native handle alongside it.
            string name = Marshal.PtrToStringAnsi(Interop3.SmartthingsPropertyList.GetName(propertyListH));
            return new PropertyList(name, propertyListH);
        }
    }
}
