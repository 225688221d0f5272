/*
 * Keeps every known location's geometry in memory, keyed by location id, together with a
 * per-location creation state, a per-location save flag and a record of changed locations with
 * their map paths. LoadMap reads a saved map through MapDataHandler, validates it, merges it into
 * any in-memory copy and marks the location as changed. Mutating methods edit the in-memory
 * geometry and then call UpdateMapDB. UpdateMapDB writes through MapDataHandler only when saving
 * is enabled, and then adds the location to the changed set. ChangedMapStructure hands that set to
 * callers. Lookups made through the private Geometry helper create an empty location for an
 * unknown id instead of failing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Subjects;
using ZenlaLix.MapData;
using ZenlaLix.Common;
using Logger = ZenlaLix.Common.Logger;
using Extensions = ZenlaLix.Common.Extensions;
using DisposeBag = RendaVan.Common.DisposeBag;
using static RendaVan.Common.ResourceProvider;
using ZenlaLix.Enum;
using ZenlaLix.AppCoreData;

namespace RendaVan.STMapModel
{
    public class LocationGeometryMap : IDisposable
    {
        /// <summary>
        /// Set once by Dispose(bool), so a second Dispose call does nothing.
        /// </summary>
        private bool disposedValue;
        private static readonly string logPrefix = "[MAP MODEL]";
        /// <summary>
        /// Owns mapDataHandler, which it disposes in Dispose(bool).
        /// </summary>
        private readonly DisposeBag disposeBag = new DisposeBag();

        /// <summary>
        /// Each location's RoomInfo may hold a room whose RoomId equals the location id itself;
        /// Rooms, RoomsWithGeos and RoomsWithoutGeos filter that room out.
        /// </summary>
        private Dictionary<string, LocationGeometry> locationGeometryMap = new Dictionary<string, LocationGeometry>();
        /// <summary>
        /// Only CreateLocation, UpdateLocation and CreateDefaultMap set this; LoadMap leaves it
        /// untouched.
        /// </summary>
        private Dictionary<string, LocationState> locationState = new Dictionary<string, LocationState>();
        /// <summary>
        /// Location id mapped to its map path; SetDirtyFlag fills it and ChangedMapStructure reads
        /// or drains it.
        /// </summary>
        private Dictionary<string, string> changedLocations = new Dictionary<string, string>();
        /// <summary>
        /// A missing key means the question has not been decided yet; IsEnabledSave then decides it
        /// and stores the answer.
        /// </summary>
        private Dictionary<string, bool> saveEnabled = new Dictionary<string, bool>();

        public bool IsDisposed => this.disposedValue;
        private MapDataHandler mapDataHandler;

        public LocationGeometryMap()
        {
            disposeBag.Add(mapDataHandler = new MapDataHandler());
        }

        /// <summary>
        /// Writes at once after turning saving on. UpdateMapDB resolves the location through
        /// Geometry, so an id with no entry gets an empty location created, and that location is
        /// written.
        /// </summary>
        public void EnableSave(string locationId)
        {
            saveEnabled[locationId] = true;
            UpdateMapDB(locationId);
        }

        public bool IsLocationExist(string locationId)
        {
            return locationGeometryMap.ContainsKey(locationId);
        }

        /// <summary>
        /// Portrait and landscape positions are stored separately. An unknown id is only logged,
        /// and nothing is written to storage.
        /// </summary>
        public void SetNoRoomPosition(string locationId, int[] position, bool isLandscape)
        {
            if (locationGeometryMap.ContainsKey(locationId))
            {
                if (isLandscape)
                    locationGeometryMap[locationId].NoRoomPositionForLandscape = position;
                else
                    locationGeometryMap[locationId].NoRoomPositionForPotrait = position;

            }
            else
            {
                Logger.Error(logPrefix + " There is no location of " + locationId + ", so position can not be updated");
            }

        }

        /// <summary>
        /// Unlike Geometry, returns null for an unknown id rather than creating one.
        /// </summary>
        public int[] NoRoomPosition(string locationId, bool isLandscape)
        {
            if (locationGeometryMap.ContainsKey(locationId))
            {
           
                    return isLandscape ? locationGeometryMap[locationId].NoRoomPositionForLandscape : locationGeometryMap[locationId].NoRoomPositionForPotrait;
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// With no stored flag, saving counts as enabled when MapDataHandler.MapPath returns
        /// non-null. That answer is cached, so later calls return the stored value.
        /// </summary>
        public bool IsEnabledSave(string locationId)
        {
            bool enabled = false;
            if (saveEnabled.TryGetValue(locationId, out enabled))
            {
                Logger.Debug($"{logPrefix} saveEnabled is {enabled}");
                return enabled;
            }
            Logger.Error(logPrefix + " saveEnabled is NOT set");
            saveEnabled[locationId] = MapDataHandler.MapPath(locationId) != null;
            return saveEnabled[locationId];
        }

        public void Dispose()
        {
            Logger.Start();
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The returned Select is deferred, so it reads the dictionary when enumerated, not when
        /// this method returns.
        /// </summary>
        public IEnumerable<LocationInfo> Locations()
        {
            Logger.Info($"{logPrefix} Location Count {locationGeometryMap.Count}");
            foreach (var item in locationGeometryMap)
            {
                Logger.Info(logPrefix + " " + item.Value.LocationInfo.LocationId);
            }
            return locationGeometryMap.Select((locationgeo) =>
            {
                return locationgeo.Value.LocationInfo;
            });
        }

        /// <summary>
        /// When no location holds the room, FirstOrDefault yields a default pair whose Value is
        /// null, and the ?. turns that into a null result.
        /// </summary>
        public LocationInfo FindRoom(string roomId)
        {
            return locationGeometryMap.Where(location => location.Value.RoomInfo.Exists(room => room.RoomId == roomId)).FirstOrDefault().Value?.LocationInfo;
        }

        /// <summary>
        /// Returns false only when loading or validation throws. When nothing saved exists, the
        /// handler returns null; the method then returns true with saving disabled.
        /// </summary>
        public bool LoadMap(string locationId)
        {
            try
            {
                var savedLocationGeo = mapDataHandler.LoadMap(locationId);
                if (savedLocationGeo != null)
                {
                    saveEnabled[locationId] = true;
                    Logger.Info(logPrefix + " savedLocationGeo: " + savedLocationGeo.LocationInfo.LocationId + ", " + savedLocationGeo.LocationInfo.Name);

		    // Throws on a malformed room, which is caught below, so the in-memory entry is not
		    // replaced.
		    CheckValidation(savedLocationGeo);
                    locationGeometryMap[locationId] = MakeUpDifference(locationId, savedLocationGeo);
                    // Marks the location as changed, so consumers of ChangedMapStructure see the
                    // freshly loaded map.
                    SetDirtyFlag(locationId);
                    Logger.Info(logPrefix + " Load Map for " + locationId);
                }
                else
                {
                    saveEnabled[locationId] = false;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(logPrefix + " failed to read " + locationId + ".fmap, need to create! : " + ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// If the id already exists, the in-memory geometry is kept. Each saved room whose id
        /// matches an existing room replaces it: the old room is removed and the new one appended.
        /// Saved rooms without a match are dropped. Example: memory rooms A,B and saved rooms B',C
        /// give A,B'. Without an entry, the saved geometry is used as is.
        /// </summary>
        LocationGeometry MakeUpDifference(string locationId, LocationGeometry savedLocationGeometry)
        {
            LocationGeometry locationGeometry;

            if (locationGeometryMap.TryGetValue(locationId, out locationGeometry))
            {
                savedLocationGeometry.RoomInfo?.ForEach((newRoomGeo) =>
                {
                    RoomGeometry prvRoomOfSameId = locationGeometry.RoomInfo?.Find((room) => { return room.RoomId == newRoomGeo.RoomId; });
                    if (prvRoomOfSameId != null)
                    {
                        locationGeometry.RoomInfo?.Remove(prvRoomOfSameId);
                        locationGeometry.RoomInfo?.Add(newRoomGeo);
                    }
                });

                return locationGeometry;
            }
            else
                return savedLocationGeometry;
        }                   

	/// <summary>
	/// Every room needs a non-null plane and wall, and each of them needs at least 3 vertices. The
	/// first failing room throws with its id. A null geometry or null RoomInfo passes unchecked.
	/// </summary>
	private void CheckValidation(LocationGeometry locationGeometry)
        {
            Logger.Info(logPrefix + " Checking the validation of fmap: " + locationGeometry?.LocationInfo?.LocationId);

            locationGeometry?.RoomInfo?.ForEach(room =>
            {
                if (room.RoomPlane == null || room.Wall == null)
                {
                    throw new Exception("[" + room.RoomId + "] room.RoomPlane or room.Wall may be null");
                }

                if (room.RoomPlane.Vertex.IsNullOrEmpty() || room.RoomPlane.Vertex.Count < 3)
                {
                    throw new Exception("[" + room.RoomId + "] the count of a plane vertex is less than 3");
                }

                if (room.Wall.Vertex.IsNullOrEmpty() || room.Wall.Vertex.Count < 3)
                {
                    throw new Exception("[" + room.RoomId + "] the count of a wall vertex is less than 3");
                }
            });
        }

        /// <summary>
        /// For an existing id, only name, permission and owner change; rooms and state stay as they
        /// are. A new id gets a fresh geometry in state JustCreated. Neither path writes to
        /// storage.
        /// </summary>
        public void CreateLocation(string locationId, string locationName, LocationPermissionType permission, string ownerName)
        {
            if (locationGeometryMap.ContainsKey(locationId))
            {
                Logger.Error(String.Format("{0} Map for {1} has already been created, so just update its name from {2} to {3} with {4}: {5}",
                    logPrefix, locationId, locationGeometryMap[locationId].LocationInfo.Name, locationName, permission, ownerName));
                locationGeometryMap[locationId].LocationInfo.Name = locationName;
                locationGeometryMap[locationId].LocationInfo.Permission = permission;
                locationGeometryMap[locationId].LocationInfo.OwnerName = ownerName;
            }
            else
            {
                locationGeometryMap[locationId] = new LocationGeometry(locationId, locationName, permission, ownerName);
                locationState[locationId] = LocationState.JustCreated;
                Logger.Info(logPrefix + " CreateLocation for " + locationId);
            }
        }

        /// <summary>
        /// Removes the location from memory, from storage and from the state table; its save flag
        /// and changed entry remain. Returns how many locations are left.
        /// </summary>
        public int RemoveLocation(string locationId)
        {
            locationGeometryMap.Remove(locationId);
            mapDataHandler?.RemoveMap(locationId);
            locationState?.Remove(locationId);
            return locationGeometryMap.Count;
        }

        /// <summary>
        /// Replaces the whole geometry for a known id, marks it CreatedAsUserEdit and writes it. An
        /// unknown id is only logged.
        /// </summary>
        public void UpdateLocation(LocationGeometry locationGeo)
        {
            Logger.Info($"{logPrefix} Update Location of {locationGeo.LocationInfo}");

            if (locationGeometryMap.ContainsKey(locationGeo.LocationInfo.LocationId))
            {
                locationGeometryMap.Remove(locationGeo.LocationInfo.LocationId);
                locationGeometryMap[locationGeo.LocationInfo.LocationId] = locationGeo;
                locationState[locationGeo.LocationInfo.LocationId] = LocationState.CreatedAsUserEdit;

                UpdateMapDB(locationGeo.LocationInfo.LocationId);
            }
            else
            {
                Logger.Error(logPrefix + " There is no location of " + locationGeo.LocationInfo.LocationId + ", so it can not be updated");
            }
        }

        /// <summary>
        /// When the location has no rooms other than the one sharing its id, GetNoRoomMapPath is
        /// returned instead of the location's own path. Rooms goes through Geometry, so an unknown
        /// id is created here.
        /// </summary>
        public string MapPath(string locationId)
        {
            if (Extensions.IsNullOrEmpty(Rooms(locationId, false)))
            {
                return GetNoRoomMapPath();
            }
            return MapDataHandler.MapPath(locationId);
        }

        /// <summary>
        /// Adds the room without writing; use UpdateRoom to also persist.
        /// </summary>
        public void InsertRoom(string locationId, RoomGeometry room)
        {
            Geometry(locationId)?.AddRoom(room);
        }

        /// <summary>
        /// Adds every room first and then writes once, not once per room.
        /// </summary>
        public void UpdateRooms(string locationId, List<RoomGeometry> rooms)
        {
            var locationGeo = Geometry(locationId);
            foreach (var room in rooms)
            {
                locationGeo?.AddRoom(room);
            }

            UpdateMapDB(locationId);
        }

        /// <summary>
        /// Passing updateDB false lets callers add several rooms and write later.
        /// </summary>
        public void UpdateRoom(string locationId, RoomGeometry room, bool updateDB = true)
        {
            Geometry(locationId)?.AddRoom(room);
            if (updateDB)
            {
                UpdateMapDB(locationId);
            }
        }

        /// <summary>
        /// Copies only the name onto every geometry room with the same id, then writes.
        /// </summary>
        public void UpdateRoom(string locationId, Room room)
        {
            var location = Geometry(locationId);
            if (location == null)
            {
                return;
            }
            location.RoomInfo.Where(roomInLocation => roomInLocation.RoomId == room.RoomId).ToList().ForEach(roomInList =>
            {
                roomInList.Name = room.Name;
            });
            UpdateMapDB(locationId);
        }

        public void RemoveRoom(string locationId, string roomId)
        {
            Geometry(locationId)?.RemoveRoom(roomId);
            UpdateMapDB(locationId);
        }

        /// <summary>
        /// With false, returns a new filtered list that leaves out the room sharing the location
        /// id. With true, returns the geometry's own RoomInfo list, so changes to it change the
        /// map.
        /// </summary>
        public List<RoomGeometry> Rooms(string locationId, bool includeRoomForUnassignedDevice)
        {
            if (!includeRoomForUnassignedDevice)
            {
                return Geometry(locationId)?.RoomInfo.Where(room => room.RoomId != locationId).ToList();
            }
            else
            {
                return Geometry(locationId)?.RoomInfo;
            }
        }

        /// <summary>
        /// Keeps rooms whose plane has at least 3 vertices. A room with a plane but a null Vertex
        /// list appears in neither this list nor RoomsWithoutGeos, because the lifted comparison
        /// with null is false.
        /// </summary>
        public List<RoomGeometry> RoomsWithGeos(string locationId)
        {
            return Geometry(locationId)?.RoomInfo.Where(room => room.RoomId != locationId).ToList()
                .Where(room => room.RoomPlane != null && room.RoomPlane.Vertex?.Count >= 3).ToList();
        }

        public List<RoomGeometry> RoomsWithoutGeos(string locationId)
        {
            return Geometry(locationId)?.RoomInfo.Where(room => room.RoomId != locationId).ToList()
                .Where(room => room.RoomPlane == null || room.RoomPlane.Vertex?.Count < 3).ToList();
        }

        public RoomGeometry Room(string locationId, string roomId)
        {
            return Geometry(locationId)?.RoomInfo.Find(x => x.RoomId == roomId);
        }

        /// <summary>
        /// Copies into a new dictionary, so the returned map is unaffected when resetAfterGet
        /// clears the source.
        /// </summary>
        public Dictionary<string, string> ChangedMapStructure(bool resetAfterGet)
        {
            var changedMapStructure = new Dictionary<string, string>();
            changedLocations.ForEach((item) => changedMapStructure.Add(item.Key, item.Value));
            if (resetAfterGet)
            {
                changedLocations.Clear();
            }
            return changedMapStructure;
        }

        /// <summary>
        /// A null or empty id, or an unknown id, returns null without creating an entry. Otherwise
        /// the copy comes from the LocationGeometry copy constructor.
        /// </summary>
        public LocationGeometry CopiedGeometry(string locationId)
        {
            if (locationId.IsNullOrEmpty() || !locationGeometryMap.ContainsKey(locationId))
            {
                return null;
            }

            return new LocationGeometry(locationGeometryMap[locationId]);
        }

        /// <summary>
        /// True once the state is CreatedAsDefault or CreatedAsUserEdit. False for JustCreated or
        /// for no recorded state, such as a location that has only been loaded.
        /// </summary>
        public bool IsDefaultMapCreatd(string locationId)
        {
            LocationState state;
            if (!locationState.TryGetValue(locationId, out state))
            {
                return false;
            }
            else
            {
                return state != LocationState.JustCreated;
            }
        }

        /// <summary>
        /// Lays the real rooms out as a grid of equal rectangles, sets state CreatedAsDefault and
        /// writes.
        /// </summary>
        public void CreateDefaultMap(string locationId)
        {
            if (Geometry(locationId) == null)
            {
                Logger.Error(logPrefix + " No location info for " + locationId);
                return;
            }

            // Sorting by RoomId gives the same grid order on every call.
            var rooms = Rooms(locationId, false)?.OrderBy(room => room.RoomId).ToList();

            // Example: 10 rooms use 192x144 cells in 4 columns, and 13 rooms use 144x100 cells in
            // 5 columns. Room index 5 of the 10 lands in column 1, row 1, so it spans (192,144) to
            // (384,288).
            var xTerm = rooms?.Count <= 12 ? 192 : 144;
            var yTerm = rooms?.Count <= 12 ? 144 : 100;
            var colNum = rooms?.Count <= 9 ? 3 : rooms?.Count <= 12 ? 4 : 5;
            int index = 0;

            rooms?.ForEach(room =>
            {
                room.Reset();
                int x = (index % colNum) * xTerm;
                int y = (index / colNum) * yTerm;
                room.AddPlaneVertex(new int[2] { x, y });
                room.AddPlaneVertex(new int[2] { x + xTerm, y });
                room.AddPlaneVertex(new int[2] { x + xTerm, y + yTerm });
                room.AddPlaneVertex(new int[2] { x, y + yTerm });

                // The wall lines follow the plane corners in the same order and close back at the
                // first corner.
                room.AddWallLine(new int[2] { x, y }, new int[2] { x + xTerm, y });
                room.AddWallLine(new int[2] { x + xTerm, y }, new int[2] { x + xTerm, y + yTerm });
                room.AddWallLine(new int[2] { x + xTerm, y + yTerm }, new int[2] { x, y + yTerm });
                room.AddWallLine(new int[2] { x, y + yTerm }, new int[2] { x, y });

                room.RoomPlane.LabelSize = 4;
                // The centroid is the cell centre; for the example cell at (192,144) it is
                // (288,216).
                room.RoomPlane.Centroid = new int[2] { x + (xTerm / 2), y + (yTerm / 2) };

                index++;
            });

            locationState[locationId] = LocationState.CreatedAsDefault;
            UpdateMapDB(locationId);
        }

        /// <summary>
        /// Empties only the geometry dictionary; states, save flags and changed entries are kept.
        /// </summary>
        public void Clear()
        {
            locationGeometryMap.Clear();
        }

        /// <summary>
        /// JustCreated comes from CreateLocation, CreatedAsDefault from CreateDefaultMap and
        /// CreatedAsUserEdit from UpdateLocation.
        /// </summary>
        public enum LocationState
        {
            JustCreated,
            CreatedAsDefault,
            CreatedAsUserEdit
        }

        public void Log()
        {
            foreach (var locationgeo in locationGeometryMap)
            {
                Logger.Debug(logPrefix + "##Location: " + locationgeo.Value.LocationInfo.Name + ", " + locationgeo.Value.LocationInfo.LocationId);
                foreach (var room in locationgeo.Value.RoomInfo)
                {
                    Logger.Debug(logPrefix + "####Room: " + room.Name + ", " + room.RoomId);
                }
            }
        }

        /// <summary>
        /// Does nothing while saving is disabled. The room sharing the location id is taken out
        /// before writing, so it is not passed to the handler. It is then appended back, which
        /// moves it to the end of the list.
        /// </summary>
        private void UpdateMapDB(string locationId)
        {
            if (IsEnabledSave(locationId))
            {
                if (IsValid(locationId))
                {
                    var locationGeo = Geometry(locationId);
                    var temp = locationGeo.RoomInfo.Find(room => room.RoomId == locationId);
                    locationGeo.RoomInfo.Remove(temp);
                    mapDataHandler.UpdateMap(locationGeo);
                    if (temp != null)
                    {
                        locationGeo.RoomInfo.Add(temp);
                    }
                    Logger.Info(logPrefix + " Map for " + locationId + " has been updated as a file");
                    SetDirtyFlag(locationId);
                }
                else
                {
                    Logger.Info($"{logPrefix} Map for {locationId} does not contain plane information. Room count:{Geometry(locationId)?.RoomInfo.Count}");
                }
            }
        }

        private bool IsValid(string locationId)
        {
            return Geometry(locationId)?.RoomInfo.Count >= 0;
        }

        /// <summary>
        /// Keeps the first path recorded for an id until ChangedMapStructure clears the set.
        /// </summary>
        private void SetDirtyFlag(string locationId)
        {
            if (!changedLocations.ContainsKey(locationId))
            {
                changedLocations[locationId] = MapDataHandler.MapPath(locationId);
            }
        }

        /// <summary>
        /// An unknown id is logged, then created through CreateLocation with empty name and owner,
        /// Unknown permission and state JustCreated. The method therefore returns an entry for any
        /// id.
        /// </summary>
        private LocationGeometry Geometry(string locationId)
        {
            if (!locationGeometryMap.ContainsKey(locationId))
            {
                Logger.Error("No Geometry for location: " + locationId);
                CreateLocation(locationId, string.Empty, LocationPermissionType.Unknown, string.Empty);
            }
            return locationGeometryMap[locationId];
        }

        /// <summary>
        /// Standard dispose pattern: managed resources are released only when called from Dispose,
        /// and only the first time.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    disposeBag.Dispose();
                }
                disposedValue = true;
            }
        }
    }
}
