/*
 * Converts native endpoint data and JSON strings into keyed collections of domain objects:
 * locations, rooms, modes, routines, devices, favorites, lifes, IR and Wi-Fi devices, plus single
 * BLE, IR, source and BT objects. Most list converters cast the incoming DataParam to one expected
 * subtype, walk the native endpoint list through ConvertEndpointList into a map by device id, keep
 * only endpoints of one EndpointType, and build objects from extra data or embedded JSON. A
 * mistyped parameter makes the DataParam list converters return an empty dictionary, while the
 * single-object converters pass it to ExceptionUtil.IfParamNullThrow.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.GarvaVel
{
    internal class DataConverter
    {
        /// <summary>
        /// Starting value of deviceIndex in ConvertIr, kept when the property list is null and so
        /// no read happens.
        /// </summary>
        private static readonly int INVALID_INDEX = -1;

        public static Dictionary<string, ILocation> ConvertLocations(DataParam rawData)
        {
            LocationDataParam param = rawData as LocationDataParam;
            // The as cast yields null both for a null rawData and for a DataParam of another
            // subtype, so either case logs and returns an empty dictionary instead of throwing.
            if (param == null)
            {
                Logger.Error("param null");
                return new Dictionary<string, ILocation>();
            }

            // The map holds one endpoint per non-empty device id, so duplicate ids in the native
            // list are already collapsed here.
            var endpointDict = ConvertEndpointList(param.EndpointListHandle);

            var locDict = new Dictionary<string, ILocation>();
            foreach (var item in endpointDict)
            {
                if (item.Value.GetDeviceType() != EndpointType.Location)
                {
                    continue;
                }

                var endpoint = item.Value;

                var location = new Location();
                location.Id = endpoint.GetDeviceId();
                location.IsOwner = endpoint.GetExtraDataBool(PropertyKey.LocationIsOwner);
                location.OwnerName = endpoint.GetExtraData(PropertyKey.LocationOwnerName);
                location.Name = endpoint.GetExtraData(PropertyKey.LocationName);
                // Permission is built from the raw permission string held in the endpoint's extra
                // data.
                location.Permission = new Permission(endpoint.GetExtraData(PropertyKey.LocationPermission));

                // Indexer assignment rather than Add, so a repeated location id replaces the
                // earlier entry instead of throwing.
                locDict[location.Id] = location;
                Logger.Info("Location converted. Id: " + location.Id + ", name: " + location.Name);
            }

            Logger.Info(string.Format("Total [{0}] location(s) converted", locDict.Count));
            return locDict;
        }

        public static Dictionary<string, IRoom> ConvertRooms(DataParam rawData)
        {
            RoomDataParam param = rawData as RoomDataParam;
            if (param == null)
            {
                Logger.Error("param null");
                return new Dictionary<string, IRoom>();
            }

            var endpointDict = ConvertEndpointList(param.EndpointListHandle);

            var roomDict = new Dictionary<string, IRoom>();
            foreach (var item in endpointDict)
            {
                // Rooms are not separate endpoints: they come from Location endpoints, whose
                // RoomInfo extra data holds a JSON array of room objects.
                if (item.Value.GetDeviceType() != EndpointType.Location)
                {
                    continue;
                }

                var endpoint = item.Value;

                // Locations reporting a RoomCount of zero or less are skipped without parsing
                // RoomInfo.
                if (endpoint.GetExtraDataInt(PropertyKey.RoomCount) <= 0)
                {
                    continue;
                }

                // Each array element supplies RoomId and RoomName, while the location id comes
                // from the enclosing endpoint, so every room in one array shares the same
                // LocationId.
                var jsonArray = JArray.Parse(endpoint.GetExtraData(PropertyKey.RoomInfo));
                foreach (var obj in jsonArray)
                {
                    var room = new Room();
                    room.Id = obj[PropertyKey.RoomId].ToString();
                    room.Name = obj[PropertyKey.RoomName].ToString();
                    room.LocationId = endpoint.GetExtraData(PropertyKey.LocationId);
                    // A room with an empty id is keyed by its location id instead; for example Id
                    // "" at location "L1" is stored under "L1", and a second such room there
                    // replaces it.
                    var key = room.Id != String.Empty ? room.Id : room.LocationId;

                    roomDict[key] = room;
                    Logger.Info("Room converted. Id: " + room.Id + ", name: " + room.Name + ", LocId: " + room.LocationId);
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

            var endpointDict = ConvertEndpointList(param.EndpointListHandle);

            var modeDict = new Dictionary<string, IMode>();
            foreach (var item in endpointDict)
            {
                // Modes are taken from Scene endpoints only.
                if (item.Value.GetDeviceType() != EndpointType.Scene)
                {
                    continue;
                }

                var endpoint = item.Value;

                var id = endpoint.GetDeviceId();
                // The dictionary key is the endpoint's device id, while the Mode object reads its
                // own Id, Name and LocationId from the SceneJson text, so key and mode.Id come
                // from different sources.
                var mode = new Mode(endpoint.GetExtraData(PropertyKey.SceneJson));
                modeDict[id] = mode;
                Logger.Info("Mode converted. Id: " + mode.Id + ", name: " + mode.Name + ", LocId: " + mode.LocationId);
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

            var endpointDict = ConvertEndpointList(param.EndpointListHandle);

            var routineDict = new Dictionary<string, IRoutine>();
            foreach (var item in endpointDict)
            {
                if (item.Value.GetDeviceType() != EndpointType.Routine)
                {
                    continue;
                }

                var endpoint = item.Value;

                var id = endpoint.GetDeviceId();
                // As with modes, the routine is keyed by endpoint device id and its own fields are
                // read from the RoutineJson text.
                var routine = new Routine(endpoint.GetExtraData(PropertyKey.RoutineJson));
                routineDict[id] = routine;
                Logger.Info(string.Format("Routine converted. Id: {0}, name: {1}, LocId: {2}, Enable: {3}",
                    routine.Id, routine.Name, routine.LocationId, routine.Enable));
            }

            Logger.Info(string.Format("Total [{0}] routine(s) converted", routineDict.Count));
            return routineDict;
        }

        public static Dictionary<string, IDevice> ConvertDevices(DataParam rawData)
        {
            DeviceDataParam param = rawData as DeviceDataParam;
            if (param == null)
            {
                Logger.Error("param null");
                return new Dictionary<string, IDevice>();
            }

            var endpointDict = ConvertEndpointList(param.EndpointListHandle);

            var devDict = new Dictionary<string, IDevice>();
            foreach (var item in endpointDict)
            {
                if (item.Value.GetDeviceType() != EndpointType.Device)
                {
                    continue;
                }

                var endpoint = item.Value;

                // The factory builds the device from the endpoint; it is keyed by the Id on the
                // built device, not by the endpoint map key.
                var dev = DeviceFactory.Create(endpoint);
                devDict[dev.Id] = dev;
                Logger.Info("Device converted. Id: " + dev.Id + ", name: " + dev.Name + ", LocId: " + dev.LocationId
                    + ", RoomId: " + dev.RoomId + ", StateText: " + dev.StateText);

                // Sub-devices are only logged here; they are not added to the returned dictionary.
                foreach (var subDev in dev.SubDevices)
                {
                    Logger.Info("SubDevice: " + subDev.ToString());
                }
            }

            Logger.Info(string.Format("Total [{0}] device(s) converted", devDict.Count));
            return devDict;
        }

        public static Dictionary<string, IFavorite> ConvertFavorites(DataParam rawData)
        {
            FavoriteDataParam param = rawData as FavoriteDataParam;
            if (param == null)
            {
                Logger.Error("param null");
                return new Dictionary<string, IFavorite>();
            }

            // Walks the native list directly instead of through ConvertEndpointList, so endpoints
            // with an empty device id are still visited.
            IntPtr itHandle = Interop3.SmartthingsEndpointList.GetFirst(param.EndpointListHandle);

            var favDict = new Dictionary<string, IFavorite>();

            do
            {
                Endpoint endpoint = new Endpoint(itHandle);

                // In a do-while, continue jumps to the while condition, so GetNext still advances
                // past the skipped endpoint.
                if (endpoint.GetDeviceType() != EndpointType.Location)
                {
                    continue;
                }

                var favoriteJson = endpoint.GetExtraData(PropertyKey.FavoriteInfoArray);
                var locationId = endpoint.GetExtraData(PropertyKey.LocationId);
                Logger.Info("Try to Convert Favorite List for location: " + locationId);

                foreach (var fav in ConvertFavorites(favoriteJson, locationId))
                {
                    // Add, unlike the indexer used elsewhere, throws ArgumentException if two
                    // locations yield the same favorite key.
                    favDict.Add(fav.Key, fav.Value);
                }
            }
            while ((itHandle = Interop3.SmartthingsEndpointList.GetNext(param.EndpointListHandle, itHandle)) != IntPtr.Zero);

            return favDict;
        }

        public static Dictionary<string, IFavorite> ConvertFavorites(string favoritesJson, string locationId)
        {
            var favDict = new Dictionary<string, IFavorite>();

            // Only an exactly empty string takes this path; a null string falls through to
            // JArray.Parse.
            if (String.Empty == favoritesJson)
            {
                Logger.Info("no favorite json for location:" + locationId);
                // A placeholder favorite holding only location_id is stored under the location id,
                // so a location with no favorites still has one entry; for example ("", "L1")
                // returns { "L1": Favorite built from {"location_id":"L1"} }.
                var fav = new Favorite(new JObject { { "location_id", locationId } }.ToString());
                favDict[locationId] = fav;
                return favDict;
            }

            foreach (var obj in JArray.Parse(favoritesJson))
            {
                var fav = new Favorite(obj.ToString());
                // Each element is keyed by the Id the Favorite reads from its JSON; a repeated id
                // replaces the earlier one.
                favDict[fav.Id] = fav;
                Logger.Info("Favorite converted. Id: " + fav.Id + ", LocId: " + fav.LocationId);
            }

            Logger.Info(string.Format("Total [{0}] favorite(s) converted for location: {1}", favDict.Count, locationId));
            return favDict;
        }

        public static Dictionary<string, ILife> ConvertLifes(string lifesJson)
        {
            var lifeDict = new Dictionary<string, ILife>();

            // A lifesJson that is not a valid JSON array throws from JArray.Parse, outside the
            // per-element try.
            foreach (var obj in JArray.Parse(lifesJson))
            {
                // Errors are caught per element, so one element that LifeFactory cannot build is
                // logged and skipped while the rest are still converted.
                try
                {
                    var life = LifeFactory.Create(obj.ToString());
                    // Keyed by InstalledAppId; a repeated id keeps the last life.
                    lifeDict[life.InstalledAppId] = life;
                    Logger.Info("Life converted. InstalledAppId: " + life.InstalledAppId + ", LocId: " + life.LocationId);
                }
                catch (Exception e)
                {
                    Logger.Error(e.Message);
                }
            }

            Logger.Info(string.Format("Total [{0}] life(s) converted", lifeDict.Count));
            return lifeDict;
        }

        public static Dictionary<string, IIr> ConvertIrs(DataParam rawData)
        {
            CommonDataParam param = rawData as CommonDataParam;
            if (param == null)
            {
                Logger.Error("param null");
                return new Dictionary<string, IIr>();
            }

            // The list walk starts from EndpointHandle of a CommonDataParam rather than an
            // EndpointListHandle.
            var endpointDict = ConvertEndpointList(param.EndpointHandle);

            var irDict = new Dictionary<string, IIr>();
            // No EndpointType filter is applied: every endpoint with a non-empty device id goes
            // through the factory.
            foreach (var item in endpointDict)
            {
                var endpoint = item.Value;

                var dev = DeviceFactory.Create(endpoint);
                // Keyed by codeset, so two IR devices with the same codeset leave only the later
                // one; the as cast yields null for a device that is not IIr.
                irDict[(dev as IIr)?.Codeset] = dev as IIr;
                Logger.Info(string.Format("IR Device converted. {0}", (dev)));
            }

            Logger.Info(string.Format("Total [{0}] IR device(s) converted", irDict.Count));
            return irDict;
        }

        public static Dictionary<string, IWifi> ConvertWifis(DataParam rawData)
        {
            CommonDataParam param = rawData as CommonDataParam;
            if (param == null)
            {
                Logger.Error("param null");
                return new Dictionary<string, IWifi>();
            }

            var endpointDict = ConvertEndpointList(param.EndpointHandle);

            var wifiDict = new Dictionary<string, IWifi>();
            foreach (var item in endpointDict)
            {
                var endpoint = item.Value;

                var dev = DeviceFactory.Create(endpoint);
                // Keyed by the device Id, storing the result of casting to the concrete Wifi
                // class.
                wifiDict[dev.Id] = dev as Wifi;
                Logger.Info(string.Format("Wifi Device converted. {0}", (dev)));
            }

            Logger.Info(string.Format("Total [{0}] Wifi device(s) converted", wifiDict.Count));
            return wifiDict;
        }

        public static IBle ConvertBle(DataParam rawData)
        {
            var param = rawData as CommonDataParam;
            // Unlike the dictionary converters, a null or mistyped param is not turned into an
            // empty result but handed to ExceptionUtil.IfParamNullThrow.
            ExceptionUtil.IfParamNullThrow(param);

            // The handle is wrapped as a single endpoint rather than iterated as a list.
            var endpoint = new Endpoint(param.EndpointHandle);

            var dev = DeviceFactory.Create(endpoint);
            Logger.Info(string.Format("(1) Ble Device converted. {0}", dev));

            // The as cast returns null when the factory built something that is not IBle.
            return dev as IBle;
        }

        public static IIr ConvertIr(DataParam rawData)
        {
            var param = rawData as IrAddedDataParam;
            ExceptionUtil.IfParamNullThrow(param);

            // Each local is seeded with a default before being passed by ref, and the ?. chain
            // skips the read when PropertyList is null, so the default stays.
            string codeset = string.Empty;
            param?.PropertyList?.ReadProperty(IrPropertyKey.Codeset, ref codeset);
            string name = string.Empty;
            param?.PropertyList?.ReadProperty(IrPropertyKey.Name, ref name);
            string deviceType = string.Empty;
            param?.PropertyList?.ReadProperty(IrPropertyKey.DeviceType, ref deviceType);
            string detectionType = string.Empty;
            param?.PropertyList?.ReadProperty(IrPropertyKey.DetectionType, ref detectionType);
            var visible = false;
            param?.PropertyList?.ReadProperty(IrPropertyKey.Visible, ref visible);
            var controlState = 0;
            param?.PropertyList?.ReadProperty(IrPropertyKey.ControlState, ref controlState);
            var deviceIndex = INVALID_INDEX;
            param?.PropertyList?.ReadProperty(IrPropertyKey.DeviceIndex, ref deviceIndex);

            // The read values are copied onto a fresh in-memory endpoint under the Ir service name
            // so the device goes through the same DeviceFactory.Create path as endpoints from
            // native handles.
            var endpoint = new Endpoint();
            endpoint?.SetServiceName(ServiceNames.Ir);
            endpoint?.SetExtraData(IrPropertyKey.Codeset, codeset);
            endpoint?.SetExtraData(IrPropertyKey.Name, name);
            endpoint?.SetExtraData(IrPropertyKey.DeviceType, deviceType);
            endpoint?.SetExtraData(IrPropertyKey.DetectionType, detectionType);
            endpoint?.SetExtraDataBool(IrPropertyKey.Visible, visible);
            endpoint?.SetExtraDataInt(IrPropertyKey.ControlState, controlState);
            endpoint?.SetExtraDataInt(IrPropertyKey.DeviceIndex, deviceIndex);

            // The result is cast with as, so a non-IIr device gives null.
            var dev = DeviceFactory.Create(endpoint);
            Logger.Info(string.Format("(1) IR Device converted. {0}", dev));

            return dev as IIr;
        }

        public static ISource ConvertSource(DataParam rawData)
        {
            var param = rawData as CommonDataParam;
            ExceptionUtil.IfParamNullThrow(param);

            var endpoint = new Endpoint(param.EndpointHandle);

            // Same single-endpoint path as ConvertBle, with the result cast to ISource.
            var source = DeviceFactory.Create(endpoint);
            Logger.Info(string.Format("(1) Source converted. {0}", source));

            return source as ISource;
        }

        public static IBT ConvertBt(DataParam rawData)
        {
            var param = rawData as CommonDataParam;
            ExceptionUtil.IfParamNullThrow(param);

            var endpoint = new Endpoint(param.EndpointHandle);

            // Same single-endpoint path, with the result cast to IBT.
            var source = DeviceFactory.Create(endpoint);
            Logger.Info(string.Format("(1) Bt converted. {0}", source));

            return source as IBT;
        }

        /// <summary>
        /// Iterates the native list from GetFirst, moving on with GetNext until it returns
        /// IntPtr.Zero, wrapping each handle in an Endpoint.
        /// </summary>
        private static Dictionary<string, Endpoint> ConvertEndpointList(IntPtr endpointListHandle)
        {
            var endpointMap = new Dictionary<string, Endpoint>();
            IntPtr itHandle = Interop3.SmartthingsEndpointList.GetFirst(endpointListHandle);
            Endpoint endpoint;
            string id;

            do
            {
                endpoint = new Endpoint(itHandle);
                id = endpoint.GetDeviceId();
                // Endpoints without a device id cannot be keyed and are dropped.
                if (!String.IsNullOrEmpty(id))
                {
                    // Indexer assignment, so a later endpoint with the same id replaces the
                    // earlier one.
                    endpointMap[id] = endpoint;
                }
            }
            while ((itHandle = Interop3.SmartthingsEndpointList.GetNext(endpointListHandle, itHandle)) != IntPtr.Zero);

            return endpointMap;
        }

        public static PropertyList ConvertPropertyList(IntPtr propertyListH)
        {
            // The list's name is fetched from native code and marshalled as an ANSI string, then
            // stored with the handle in the PropertyList wrapper.
            var name = global::System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Tizen.TV.GarvaVel.Interop3.SmartthingsPropertyList.GetName(propertyListH));
            var p = new PropertyList(name, propertyListH);
            return p;
        }
    }
}
