/*
 * Opens one SQLite connection lazily and guards every read and write with a single static lock, so
 * calls from several threads run one at a time. The Transactor wraps a group of these calls in one
 * transaction. Each entity kind has a ToCache/ToEntity pair. ToCache turns nulls into empty
 * strings and enums into integers. ToEntity rebuilds the entity, often with extra queries for room
 * names, icons, routine conditions or favorite members. Insert and Update both write through
 * InsertOrReplace. The diff methods load the cached rows into a dictionary, walk the reported
 * list, and return Added, Updated and Removed changes in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SQLite;
using Tizen.Applications;
using RendaVan.Config;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using ZenlaLix.Enum.Things;

namespace RendaVan.Database
{
    /// <summary>
    /// The app's cache database (a SQLite file in the app's cache folder): the locations, rooms,
    /// devices, scenes, routines, lifes, favorites and icons last received, so that the app shows
    /// them at once on its next start. The handlers read and write it through the entities of
    /// ZenlaLix.AppCoreData; the Get*Diff methods compare what the client reports with the cache.
    /// One instance for the process; writes grouped by a Transactor run in one transaction.
    /// </summary>
    internal class DatabaseHandler : IDisposable
    {
        /// <summary>
        /// Lazy builds the single instance on the first GetInstance call. Its default mode makes
        /// that first build thread-safe.
        /// </summary>
        private static readonly Lazy<DatabaseHandler> instance = new Lazy<DatabaseHandler>(() => new DatabaseHandler());
        /// <summary>
        /// Monitor locks are re-entrant on one thread. InsertRoutineCache and InsertLifeCache can
        /// therefore hold this lock and still call Put, Delete and All, which take it again.
        /// </summary>
        private static readonly object locker = new object();
        /// <summary>
        /// Counts the open Transactor scopes across the process. Only the outermost scope begins
        /// and commits.
        /// </summary>
        private static int transactionDepth;

        /// <summary>
        /// These types get a table when the connection opens, and Clear empties exactly these
        /// tables. A row type missing from this list never gets a table.
        /// </summary>
        private static readonly Type[] tables =
        {
            typeof(LocationCache), typeof(RoomCache), typeof(DeviceCache), typeof(SceneCache), typeof(SceneIconCache),
            typeof(RoutineCache), typeof(RoutineConditionCache), typeof(LifeCache), typeof(FavoriteCache),
            typeof(DeviceIconCache), typeof(IconInfoCache), typeof(PossibleIconCache), typeof(BadgeIconCache)
        };

        /// <summary>
        /// Null until Connection first opens it, and null again after Dispose.
        /// </summary>
        private SQLiteConnection connection;

        public static DatabaseHandler GetInstance() => instance.Value;

        private DatabaseHandler()
        {
        }

        /// <summary>
        /// Rebuilt on every use from the running application's cache directory.
        /// </summary>
        private static string DatabasePath => Application.Current.DirectoryInfo.Cache + "/things_cache.db";

        /// <summary>The open connection; the file and its tables are made when first needed (again after Dispose).</summary>
        private SQLiteConnection Connection
        {
            get
            {
                lock (locker)
                {
                    // The first access creates the folder and the file, then makes every table.
                    // Later accesses return the same connection.
                    if (connection == null)
                    {
                        // CreateDirectory does nothing when the folder already exists.
                        Directory.CreateDirectory(Path.GetDirectoryName(DatabasePath));
                        connection = new SQLiteConnection(DatabasePath);
                        foreach (var table in tables)
                        {
                            // The tables are made through CreateTable rather than the library's
                            // own table creation, so composite keys get a single primary key
                            // clause.
                            CreateTable(connection, connection.GetMapping(table));
                        }
                    }
                    return connection;
                }
            }
        }

        /// <summary>
        /// Several of the row types name more than one column as primary key (a composite key),
        /// so the table is declared here with one PRIMARY KEY clause over those columns.
        /// </summary>
        private static void CreateTable(SQLiteConnection db, TableMapping map)
        {
            // Only two column types are written: string properties become text and every other
            // mapped property becomes integer, so bools and enum codes are stored as whole
            // numbers.
            var columns = map.Columns.Select(c => $"\"{c.Name}\" {(c.ColumnType == typeof(string) ? "text" : "integer")}").ToList();
            // Example: key columns a and b with a third column c give create table ("a" ..., "b"
            // ..., "c" ..., primary key ("a", "b")).
            var keys = map.Columns.Where(c => c.IsPK).Select(c => $"\"{c.Name}\"").ToList();
            if (keys.Count > 0)
            {
                columns.Add($"primary key ({string.Join(", ", keys)})");
            }
            // With "if not exists", a table already in the file keeps its rows and its columns
            // unchanged.
            db.Execute($"create table if not exists \"{map.TableName}\" ({string.Join(", ", columns)})");
        }

        /// <summary>Groups the database writes of its scope into one transaction (scopes nest).</summary>
        public class Transactor : IDisposable
        {
            private bool disposed;

            public Transactor()
            {
                // Connection is read before this lock is taken. Connection takes the same lock
                // itself and opens the database when needed.
                var db = GetInstance().Connection;
                lock (locker)
                {
                    // The post-increment compares the old depth. Example: an outer scope moves
                    // depth 0 to 1 and begins the transaction, while an inner scope moves 1 to 2
                    // and only counts.
                    if (transactionDepth++ == 0)
                    {
                        db.BeginTransaction();
                    }
                }
            }

            public void Dispose()
            {
                // A repeated Dispose returns here, so each scope lowers the depth exactly once.
                if (disposed)
                {
                    return;
                }
                disposed = true;
                lock (locker)
                {
                    if (--transactionDepth == 0)
                    {
                        // Only the scope that brings the depth back to 0 commits. The field is
                        // read instead of Connection, so committing never opens a new database.
                        GetInstance().connection?.Commit();
                    }
                }
            }
        }

        public void Dispose()
        {
            lock (locker)
            {
                // The next use of Connection opens the file again and re-runs the table creation.
                // The depth is reset along with the connection.
                connection?.Close();
                connection = null;
                transactionDepth = 0;
            }
        }

        /// <summary>Empties every table.</summary>
        public void Clear()
        {
            lock (locker)
            {
                foreach (var table in tables)
                {
                    // Rows are deleted and the tables stay. The lock is held across all tables, so
                    // no other call sees a half-cleared cache.
                    Connection.Execute($"delete from \"{Connection.GetMapping(table).TableName}\"");
                }
            }
        }

        private List<T> All<T>() where T : new()
        {
            lock (locker)
            {
                // ToList runs the query while the lock is still held.
                return Connection.Table<T>().ToList();
            }
        }

        private List<T> Where<T>(string column, object value) where T : new()
        {
            lock (locker)
            {
                var map = Connection.GetMapping<T>();
                // The column name is written into the SQL text inside quotes. The value is bound
                // as a parameter, and callers pass column names such as locationId or
                // automationId.
                return Connection.Query<T>($"select * from \"{map.TableName}\" where \"{column}\" = ?", value);
            }
        }

        private void Put(object row)
        {
            lock (locker)
            {
                // A row whose primary key already exists is replaced, so the Insert and Update
                // methods that end here behave the same.
                Connection.InsertOrReplace(row);
            }
        }

        private void Delete<T>(string column, object value)
        {
            lock (locker)
            {
                Connection.Execute($"delete from \"{Connection.GetMapping<T>().TableName}\" where \"{column}\" = ?", value);
            }
        }

        private bool Empty<T>() where T : new()
        {
            lock (locker)
            {
                return Connection.Table<T>().Count() == 0;
            }
        }

        /// <summary>
        /// Read from the app config each time a routine, life or favorite row is built, so rows
        /// carry whoever is signed in at write time.
        /// </summary>
        private static string UserUId => AppConfig.Instance.Data.CurrentLoginUserUId;

        // Locations

        private static LocationCache ToCache(Location location) => new LocationCache(location.LocationId ?? string.Empty)
        {
            LocationName = location.Name ?? string.Empty,
            OwnerName = location.OwnerName ?? string.Empty,
            PermissionType = (int)location.PermissionType,
        };

        /// <summary>
        /// Null names read back from the table become empty strings. PermissionType is turned back
        /// from its stored integer.
        /// </summary>
        private static Location ToEntity(LocationCache cache) =>
            new Location(cache.LocationId, cache.LocationName ?? string.Empty, cache.OwnerName ?? string.Empty, cache.PermissionType.GetPermissionType());

        public bool IsLocationCacheEmpty() => Empty<LocationCache>();

        public List<Location> GetAllLocationCaches() => All<LocationCache>().Select(ToEntity).ToList();

        /// <summary>The cached location of the id; an empty location when there is none.</summary>
        public Location GetLocation(string locationId)
        {
            // A null or empty id skips the query and, like an unknown id, gives an empty Location
            // rather than null.
            var cache = locationId.IsNullOrEmpty() ? null : Where<LocationCache>("locationId", locationId).FirstOrDefault();
            return cache == null ? new Location() : ToEntity(cache);
        }

        /// <summary>
        /// Falls back to an empty string when the location is not cached or has no name.
        /// </summary>
        public string GetLocationName(string locationId) => GetLocation(locationId).Name ?? string.Empty;

        public void InsertLocationCache(Location location) => Put(ToCache(location));

        public void UpdateLocationCache(Location location) => Put(ToCache(location));

        public void RemoveLocationCache(string locationId) => Delete<LocationCache>("locationId", locationId);

        /// <summary>
        /// Each reported location is turned into a row first, so a null name compares equal to a
        /// cached empty name. Example: cache A, B and reported A (renamed), C give A Updated, C
        /// Added, B Removed. An unchanged A gives no entry.
        /// </summary>
        public List<ChangedLocation> GetLocationsDiff(IEnumerable<Location> locations)
        {
            // Whatever is left in this dictionary after the loop is what the client no longer
            // reports.
            var cached = All<LocationCache>().ToDictionary(c => c.LocationId);
            var changes = new List<ChangedLocation>();
            foreach (var location in locations)
            {
                var incoming = ToCache(location);
                if (!cached.TryGetValue(incoming.LocationId, out var old))
                {
                    changes.Add(new ChangedLocation { ChangeState = STElementChangeState.Added, Location = location });
                }
                else if (!old.PropertyEquals(incoming))
                {
                    changes.Add(new ChangedLocation { ChangeState = STElementChangeState.Updated, Location = location });
                }
                // Removing the id also means the same id reported a second time in the list counts
                // as Added.
                cached.Remove(incoming.LocationId);
            }
            // Removed entries are rebuilt from the cached rows and come after every reported
            // entry.
            changes.AddRange(cached.Values.Select(c => new ChangedLocation { ChangeState = STElementChangeState.Removed, Location = ToEntity(c) }));
            return changes;
        }

        // Rooms

        private static RoomCache ToCache(Room room) => new RoomCache(room.RoomId ?? string.Empty)
        {
            LocationId = room.LocationId ?? string.Empty,
            RoomName = room.Name ?? string.Empty,
            IsNoRoomAssigned = room.IsNoRoomAssigned ? 1 : 0,
        };

        /// <summary>
        /// Each rebuilt room costs one extra query for its location's name.
        /// </summary>
        private Room ToEntity(RoomCache cache) => new Room(cache.RoomId, cache.RoomName ?? string.Empty)
        {
            LocationId = cache.LocationId ?? string.Empty,
            LocationName = GetLocationName(cache.LocationId),
            IsNoRoomAssigned = cache.IsNoRoomAssigned == 1,
        };

        public List<Room> GetAllRoomCaches() => All<RoomCache>().Select(ToEntity).ToList();

        /// <summary>The cached room's name; a location's id names its "no room assigned" room.</summary>
        public string GetRoomName(string roomId) =>
            roomId.IsNullOrEmpty() ? string.Empty : Where<RoomCache>("roomId", roomId).FirstOrDefault()?.RoomName ?? string.Empty;

        public void InsertRoomCache(Room room) => Put(ToCache(room));

        public void UpdateRoomCache(Room room) => Put(ToCache(room));

        public void RemoveRoomCache(string roomId) => Delete<RoomCache>("roomId", roomId);

        /// <summary>Also gives the location of each room reported (room id to location id).</summary>
        public List<ChangedRoom> GetRoomsDiff(IEnumerable<Room> rooms, out Dictionary<string, string> roomWithLocationIdDict)
        {
            // Filled for every reported room, whether changed or not. When a room id is repeated,
            // the last location reported wins.
            roomWithLocationIdDict = new Dictionary<string, string>();
            var cached = All<RoomCache>().ToDictionary(c => c.RoomId);
            var changes = new List<ChangedRoom>();
            foreach (var room in rooms)
            {
                var incoming = ToCache(room);
                roomWithLocationIdDict[incoming.RoomId] = incoming.LocationId;
                if (!cached.TryGetValue(incoming.RoomId, out var old))
                {
                    changes.Add(new ChangedRoom { ChangeState = STElementChangeState.Added, Room = room });
                }
                else if (!old.PropertyEquals(incoming))
                {
                    changes.Add(new ChangedRoom { ChangeState = STElementChangeState.Updated, Room = room });
                }
                cached.Remove(incoming.RoomId);
            }
            // Removed rooms are rebuilt with their cached location names.
            changes.AddRange(cached.Values.Select(c => new ChangedRoom { ChangeState = STElementChangeState.Removed, Room = ToEntity(c) }));
            return changes;
        }

        // Devices

        private static DeviceCache ToCache(Device device)
        {
            // A device without map info is cached from a new DeviceMapInfo. A missing Position or
            // Size gives Unit.UnassignedUnitValue for each of its coordinates.
            var map = device.DeviceMapInfo ?? new DeviceMapInfo();
            // InnerViewSupport is 1 only when RefrigeratorInfo exists and reports true. Enums are
            // stored as their integer values.
            return new DeviceCache(device.DeviceId ?? string.Empty)
            {
                LocationId = device.LocationId ?? string.Empty,
                RoomId = device.RoomId ?? string.Empty,
                NickName = device.NickName ?? string.Empty,
                Name = device.Name ?? string.Empty,
                DeviceControlType = (int)device.DeviceControlType,
                DeviceType = (int)device.DeviceType,
                SubDeviceType = device.SubDeviceType ?? string.Empty,
                ServerDpUri = device.ServerDpUri ?? string.Empty,
                CoreDeviceNetworkType = device.CoreDeviceNetworkType ?? string.Empty,
                IconUrlInUIMeta = device.IconUrlInUIMeta ?? string.Empty,
                InnerViewSupport = device.RefrigeratorInfo?.InnerViewSupport == true ? 1 : 0,
                Visible = map.Visible ? 1 : 0,
                Placed = map.Placed ? 1 : 0,
                PositionX = map.Position?.X ?? Unit.UnassignedUnitValue,
                PositionY = map.Position?.Y ?? Unit.UnassignedUnitValue,
                PositionZ = map.Position?.Z ?? Unit.UnassignedUnitValue,
                SizeX = map.Size?.X ?? Unit.UnassignedUnitValue,
                SizeY = map.Size?.Y ?? Unit.UnassignedUnitValue,
                SizeZ = map.Size?.Z ?? Unit.UnassignedUnitValue,
            };
        }

        /// <summary>
        /// Rebuilding a device costs several queries: one for the room name, using the location id
        /// when RoomId is empty, and the icon tables through GetIconCache. Position and Size are
        /// always set from the stored values.
        /// </summary>
        private Device ToEntity(DeviceCache cache) => new Device(cache.DeviceId)
        {
            LocationId = cache.LocationId ?? string.Empty,
            RoomId = cache.RoomId ?? string.Empty,
            RoomName = GetRoomName(cache.RoomId.IsNullOrEmpty() ? cache.LocationId : cache.RoomId),
            Name = cache.Name ?? string.Empty,
            NickName = cache.NickName ?? string.Empty,
            SubDeviceType = cache.SubDeviceType ?? string.Empty,
            IconUrlInUIMeta = cache.IconUrlInUIMeta ?? string.Empty,
            CoreDeviceNetworkType = cache.CoreDeviceNetworkType ?? string.Empty,
            DeviceControlType = cache.DeviceControlType.GetDeviceControlType(),
            DeviceType = cache.DeviceType.GetDeviceType(),
            ServerDpUri = cache.ServerDpUri ?? string.Empty,
            DeviceMapInfo = new DeviceMapInfo
            {
                Visible = cache.Visible == 1,
                Placed = cache.Placed == 1,
                Position = new Unit { X = cache.PositionX, Y = cache.PositionY, Z = cache.PositionZ },
                Size = new Unit { X = cache.SizeX, Y = cache.SizeY, Z = cache.SizeZ },
            },
            RefrigeratorInfo = new RefrigeratorInfo { DeviceId = cache.DeviceId, InnerViewSupport = cache.InnerViewSupport == 1 },
            IconInfo = GetIconCache(cache.DeviceId),
        };

        public List<Device> GetAllDeviceCaches() => All<DeviceCache>().Select(ToEntity).ToList();

        /// <summary>The cached device of the id, null when there is none.</summary>
        public Device GetDeviceCache(string deviceId)
        {
            // A null or empty id skips the query and returns null, like an unknown id.
            var cache = deviceId.IsNullOrEmpty() ? null : Where<DeviceCache>("deviceId", deviceId).FirstOrDefault();
            return cache == null ? null : ToEntity(cache);
        }

        public void InsertDeviceCache(Device device) => Put(ToCache(device));

        public void UpdateDeviceCache(Device device) => Put(ToCache(device));

        /// <summary>Keeps the device's place on the floor map.</summary>
        public void UpdateDeviceCache(string deviceId, DeviceMapInfo mapInfo)
        {
            // The whole cached device is read back and rewritten with only the map info replaced.
            // An unknown id writes nothing.
            var device = GetDeviceCache(deviceId);
            if (device == null)
            {
                return;
            }
            device.DeviceMapInfo = mapInfo;
            Put(ToCache(device));
        }

        public void RemoveDeviceCache(string deviceId) => Delete<DeviceCache>("deviceId", deviceId);

        /// <summary>
        /// A device that changes carries where it was before; a device reported without a
        /// location takes its room's location from roomWithLocationIdDict.
        /// </summary>
        public List<ChangedDevice> GetDevicesDiff(IEnumerable<Device> devices, Dictionary<string, string> roomWithLocationIdDict)
        {
            var cached = All<DeviceCache>().ToDictionary(c => c.DeviceId);
            var changes = new List<ChangedDevice>();
            foreach (var device in devices)
            {
                // Example: a device with RoomId r1 and no LocationId, with r1 → L1 in the
                // dictionary, is given L1 before it is compared. The Device object passed in is
                // changed in place.
                if (device.LocationId.IsNullOrEmpty() && !device.RoomId.IsNullOrEmpty()
                    && roomWithLocationIdDict != null && roomWithLocationIdDict.TryGetValue(device.RoomId, out var locationId))
                {
                    device.LocationId = locationId;
                }
                // Only the DeviceId of this row is used below.
                var incoming = ToCache(device);
                if (!cached.TryGetValue(incoming.DeviceId, out var old))
                {
                    changes.Add(new ChangedDevice { ChangeState = STElementChangeState.Added, Device = device });
                }
                else
                {
                    // The map place is the app's own and stays as cached.
                    device.DeviceMapInfo = ToEntity(old).DeviceMapInfo;
                    // Every cached device that is reported again becomes Updated, with no property
                    // comparison, so unchanged devices also appear. The before ids come from the
                    // cached row.
                    changes.Add(new ChangedDevice
                    {
                        ChangeState = STElementChangeState.Updated,
                        LocationIDBeforeChanged = old.LocationId ?? string.Empty,
                        RoomIDBeforeChanged = old.RoomId ?? string.Empty,
                        Device = device,
                    });
                }
                cached.Remove(incoming.DeviceId);
            }
            // A device that is not reported becomes Removed, carrying its cached location and room
            // both as before values and in the rebuilt device.
            changes.AddRange(cached.Values.Select(c => new ChangedDevice
            {
                ChangeState = STElementChangeState.Removed,
                LocationIDBeforeChanged = c.LocationId ?? string.Empty,
                RoomIDBeforeChanged = c.RoomId ?? string.Empty,
                Device = ToEntity(c),
            }));
            return changes;
        }

        // Device icons

        /// <summary>The cached icons of a device; Icons is null when none is cached.</summary>
        public DeviceIcon GetIconCache(string deviceId)
        {
            // Icons stays null when the id is null or empty or no key row exists. PossibleIcons
            // and BadgeIcons are then left as DeviceIcon creates them.
            var icon = new DeviceIcon { DeviceId = deviceId, Icons = null };
            var key = deviceId.IsNullOrEmpty() ? null : Where<DeviceIconCache>("deviceId", deviceId).FirstOrDefault()?.IconKey;
            if (key == null)
            {
                return icon;
            }
            // A key without an IconInfoCache row still gives Icons with that key, with a null file
            // and a null date.
            var info = Where<IconInfoCache>("iconKey", key).FirstOrDefault();
            icon.Icons = new DeviceIconInfo { IconKey = key, AnimationIcon = info?.AnimationIcon, LastUpdateDate = info?.LastUpdateDate };
            // Possible icons are found through the icon key, while badge icons are found through
            // the device id.
            icon.PossibleIcons = Where<PossibleIconCache>("iconKey", key).Select(p => new PossibleIcon { IconKey = p.PossibleIconKey, IconPath = p.IconPath }).ToList();
            icon.BadgeIcons = Where<BadgeIconCache>("deviceId", deviceId).Select(b => new BadgeIcon
            {
                IconKey = b.BadgeIconKey,
                ColoredIcon = b.ColoredIcon,
                DimmedIcon = b.DimmedIcon,
                ActivatedIcon = b.ActivatedIcon,
                InactivatedIcon = b.InActivatedIcon,
                DisconnectedIcon = b.DisconnectedIcon,
            }).ToList();
            return icon;
        }

        /// <summary>The file of an icon key and its date, as downloaded; empty strings when not.</summary>
        public (string, string) GetDeviceIconInfos(string iconKey)
        {
            // A null or empty key skips the query and returns two empty strings, as for an unknown
            // key.
            var info = iconKey.IsNullOrEmpty() ? null : Where<IconInfoCache>("iconKey", iconKey).FirstOrDefault();
            return (info?.AnimationIcon ?? string.Empty, info?.LastUpdateDate ?? string.Empty);
        }

        /// <summary>Whether the device's icon key (or its date) differs from the cached one.</summary>
        public bool IsIconKeyChanged(DeviceIcon icon)
        {
            // A null icon leads to a lookup with a null id, so cached.Icons is null and the result
            // is true.
            var cached = GetIconCache(icon?.DeviceId);
            // Missing icon data on either side counts as changed.
            if (cached.Icons == null || icon?.Icons == null)
            {
                return true;
            }
            // The date counts only when the reported date is non-empty. Example: with cached key K
            // and date D1, K with an empty date gives false, K with D2 gives true, and key J gives
            // true.
            return cached.Icons.IconKey != icon.Icons.IconKey
                || (!icon.Icons.LastUpdateDate.IsNullOrEmpty() && cached.Icons.LastUpdateDate != icon.Icons.LastUpdateDate);
        }

        public void InsertDeviceIconCache(DeviceIcon icon)
        {
            // Nothing is written when there is no icon key data.
            if (icon?.Icons == null)
            {
                return;
            }
            // The device's key row is deleted first, so the device keeps at most one key. The
            // other three tables are only written here: rows with the same primary key are
            // replaced and other rows stay.
            Delete<DeviceIconCache>("deviceId", icon.DeviceId);
            Put(new DeviceIconCache { DeviceId = icon.DeviceId, IconKey = icon.Icons.IconKey });
            Put(new IconInfoCache { IconKey = icon.Icons.IconKey, AnimationIcon = icon.Icons.AnimationIcon, LastUpdateDate = icon.Icons.LastUpdateDate });
            // A null list writes no rows.
            foreach (var possible in icon.PossibleIcons ?? new List<PossibleIcon>())
            {
                Put(new PossibleIconCache { IconKey = icon.Icons.IconKey, PossibleIconKey = possible.IconKey, IconPath = possible.IconPath });
            }
            foreach (var badge in icon.BadgeIcons ?? new List<BadgeIcon>())
            {
                Put(new BadgeIconCache
                {
                    DeviceId = icon.DeviceId,
                    BadgeIconKey = badge.IconKey,
                    ColoredIcon = badge.ColoredIcon,
                    DimmedIcon = badge.DimmedIcon,
                    ActivatedIcon = badge.ActivatedIcon,
                    InActivatedIcon = badge.InactivatedIcon,
                    DisconnectedIcon = badge.DisconnectedIcon,
                });
            }
        }

        // Scenes

        private static SceneCache ToCache(Scene scene) => new SceneCache(scene.SceneId ?? string.Empty)
        {
            LocationId = scene.LocationId ?? string.Empty,
            Name = scene.Name ?? string.Empty,
            IconId = scene.IconId ?? string.Empty,
        };

        /// <summary>
        /// One extra query per scene fetches its icon. An icon id that is not cached gives an icon
        /// holding only that id.
        /// </summary>
        private Scene ToEntity(SceneCache cache) => new Scene(cache.SceneId)
        {
            LocationId = cache.LocationId ?? string.Empty,
            Name = cache.Name ?? string.Empty,
            IconId = cache.IconId ?? string.Empty,
            SceneIcon = GetSceneIconCache(cache.IconId),
        };

        public bool IsSceneCacheEmpty() => Empty<SceneCache>();

        public List<Scene> GetAllSceneCaches() => All<SceneCache>().Select(ToEntity).ToList();

        /// <summary>The cached scene of the id, null when there is none.</summary>
        public Scene GetSceneCache(string sceneId)
        {
            // In the table, scenes are keyed by the column automationId.
            var cache = sceneId.IsNullOrEmpty() ? null : Where<SceneCache>("automationId", sceneId).FirstOrDefault();
            return cache == null ? null : ToEntity(cache);
        }

        public void InsertSceneCache(Scene scene) => Put(ToCache(scene));

        /// <summary>
        /// The scenes reported against the cache. No caller removes a scene from the cache, so a
        /// scene reported removed leaves it here.
        /// </summary>
        public List<ChangedScene> GetScenesDiff(IEnumerable<Scene> scenes)
        {
            var cached = All<SceneCache>().ToDictionary(c => c.SceneId);
            var changes = new List<ChangedScene>();
            foreach (var scene in scenes)
            {
                var incoming = ToCache(scene);
                if (!cached.TryGetValue(incoming.SceneId, out var old))
                {
                    changes.Add(new ChangedScene { ChangeState = STElementChangeState.Added, Scene = scene });
                }
                else if (!old.PropertyEquals(incoming))
                {
                    changes.Add(new ChangedScene { ChangeState = STElementChangeState.Updated, Scene = scene });
                }
                cached.Remove(incoming.SceneId);
            }
            // Removed entries are built from each row before the row is deleted in the same loop,
            // so this call also changes the cache.
            foreach (var removed in cached.Values)
            {
                changes.Add(new ChangedScene { ChangeState = STElementChangeState.Removed, Scene = ToEntity(removed) });
                Delete<SceneCache>("automationId", removed.SceneId);
            }
            return changes;
        }

        /// <summary>The downloaded icon of a scene icon id; an empty icon when there is none.</summary>
        public SceneIcon GetSceneIconCache(string iconId)
        {
            var cache = iconId.IsNullOrEmpty() ? null : Where<SceneIconCache>("iconId", iconId).FirstOrDefault();
            // A null id falls back to an empty IconId. Name and IconPath stay unset.
            return cache == null ? new SceneIcon { IconId = iconId ?? string.Empty } : new SceneIcon { IconId = cache.IconId, Name = cache.IconName, IconPath = cache.IconPath };
        }

        /// <summary>
        /// Null fields are stored as empty strings. A row with the same icon id is replaced.
        /// </summary>
        public void InsertSceneIconCache(SceneIcon icon) =>
            Put(new SceneIconCache { IconId = icon.IconId ?? string.Empty, IconName = icon.Name ?? string.Empty, IconPath = icon.IconPath ?? string.Empty });

        // Routines

        private static readonly PostconditionType[] postconditionCodes =
        {
            PostconditionType.DeviceState, PostconditionType.NotificationPush, PostconditionType.LocationMode,
            PostconditionType.Scene, PostconditionType.Security, PostconditionType.Lazy
        };

        /// <summary>
        /// The row is stamped with the signed-in user's id at the time it is built.
        /// </summary>
        private static RoutineCache ToCache(Routine routine) => new RoutineCache
        {
            UserAccountUId = UserUId,
            LocationId = routine.LocationId ?? string.Empty,
            RoutineId = routine.RoutineId ?? string.Empty,
            Name = routine.Name ?? string.Empty,
            Enabled = routine.Enabled ? 1 : 0,
            UpdatedTime = routine.UpdatedTime ?? string.Empty,
        };

        private Routine ToEntity(RoutineCache cache)
        {
            var routine = new Routine(cache.RoutineId)
            {
                LocationId = cache.LocationId,
                Name = cache.Name ?? string.Empty,
                Enabled = cache.Enabled == 1,
                UpdatedTime = cache.UpdatedTime ?? string.Empty,
            };
            // Conditions come back in Idx order, which is the order InsertRoutineCache wrote them:
            // all preconditions first, then all postconditions.
            foreach (var condition in Where<RoutineConditionCache>("routineId", cache.RoutineId).OrderBy(c => c.Idx))
            {
                // The stored IsPrecondition flag alone decides which of the two lists a row joins.
                if (condition.IsPrecondition)
                {
                    routine.Preconditions.Add(new Precondition { Type = condition.Type.GetPreconditionType(), RoutineId = condition.RoutineId, Id = condition.Id, State = condition.State, IconPath = condition.IconPath });
                }
                else
                {
                    routine.Postconditions.Add(new Postcondition { Type = condition.Type.GetPostconditionType(), RoutineId = condition.RoutineId, Id = condition.Id, State = condition.State, IconPath = condition.IconPath });
                }
            }
            return routine;
        }

        public bool IsRoutineCacheEmpty() => Empty<RoutineCache>();

        public List<Routine> GetAllRoutineCaches() => All<RoutineCache>().Select(ToEntity).ToList();

        public void InsertRoutineCache(Routine routine)
        {
            // The whole rewrite runs under the lock, so no other thread can read the same Idx
            // maximum in between.
            lock (locker)
            {
                // The old row and the conditions of this id are deleted first, so conditions
                // dropped from the routine do not remain.
                RemoveRoutineCache(routine.RoutineId);
                Put(ToCache(routine));
                // Idx continues after the largest Idx in the whole condition table. Example: a
                // maximum of 7 with two preconditions and one postcondition gives 8, 9 and 10. An
                // empty table starts at 1.
                int idx = All<RoutineConditionCache>().Select(c => c.Idx).DefaultIfEmpty(0).Max();
                foreach (var pre in routine.Preconditions ?? new List<Precondition>())
                {
                    // Precondition types are stored as their enum values.
                    Put(new RoutineConditionCache { RoutineId = routine.RoutineId, Type = (int)pre.Type, Id = pre.Id ?? string.Empty, State = pre.State ?? string.Empty, IconPath = pre.IconPath ?? string.Empty, IsPrecondition = true, Idx = ++idx });
                }
                foreach (var post in routine.Postconditions ?? new List<Postcondition>())
                {
                    // Postcondition types are stored as their positions in postconditionCodes, so
                    // Scene becomes 3. A type not in the array gives -1.
                    Put(new RoutineConditionCache { RoutineId = routine.RoutineId, Type = Array.IndexOf(postconditionCodes, post.Type), Id = post.Id ?? string.Empty, State = post.State ?? string.Empty, IconPath = post.IconPath ?? string.Empty, IsPrecondition = false, Idx = ++idx });
                }
            }
        }

        /// <summary>
        /// Updating is the same full delete and rewrite as inserting.
        /// </summary>
        public void UpdateRoutineCache(Routine routine) => InsertRoutineCache(routine);

        public void RemoveRoutineCache(string routineId)
        {
            // The conditions are deleted first, then the routine row.
            Delete<RoutineConditionCache>("routineId", routineId);
            Delete<RoutineCache>("routineId", routineId);
        }

        public List<ChangedRoutine> GetRoutinesDiff(IEnumerable<Routine> routines)
        {
            // GroupBy keeps the first cached row of each routine id, so repeated ids do not make
            // ToDictionary throw.
            var cached = All<RoutineCache>().GroupBy(c => c.RoutineId).ToDictionary(g => g.Key, g => g.First());
            var changes = new List<ChangedRoutine>();
            foreach (var routine in routines)
            {
                var incoming = ToCache(routine);
                if (!cached.TryGetValue(incoming.RoutineId, out var old))
                {
                    changes.Add(new ChangedRoutine { ChangeState = STElementChangeState.Added, Routine = routine });
                }
                else if (!old.PropertyEquals(incoming))
                {
                    changes.Add(new ChangedRoutine { ChangeState = STElementChangeState.Updated, Routine = routine });
                }
                cached.Remove(incoming.RoutineId);
            }
            // Each removed routine is rebuilt with its conditions, one query per routine.
            changes.AddRange(cached.Values.Select(c => new ChangedRoutine { ChangeState = STElementChangeState.Removed, Routine = ToEntity(c) }));
            return changes;
        }

        // Lifes

        private static LifeCache ToCache(Life life) => new LifeCache
        {
            UserAccountUId = UserUId,
            InstalledAppId = life.InstalledAppId ?? string.Empty,
            EndPointAppId = life.EndPointAppId ?? string.Empty,
            AppInternalName = life.AppInternalName ?? string.Empty,
            LocationId = life.LocationId ?? string.Empty,
            PluginId = life.PluginId ?? string.Empty,
            PluginUri = life.PluginUri ?? string.Empty,
            RenderingData = life.RenderingData ?? string.Empty,
            Type = (int)life.Type,
        };

        /// <summary>
        /// No lookups are made. Stored values are used as they are, with Type rebuilt from its
        /// integer.
        /// </summary>
        private static Life ToEntity(LifeCache cache) => new Life(cache.InstalledAppId)
        {
            EndPointAppId = cache.EndPointAppId,
            AppInternalName = cache.AppInternalName,
            LocationId = cache.LocationId,
            PluginId = cache.PluginId,
            PluginUri = cache.PluginUri,
            RenderingData = cache.RenderingData,
            Type = cache.Type.GetLifeType(),
        };

        /// <summary>
        /// A null location is matched as the empty string, the same way ToCache stores it.
        /// </summary>
        public bool IsLifeCacheEmpty(string locationId) => Where<LifeCache>("locationId", locationId ?? string.Empty).Count == 0;

        public List<Life> GetAllLifeCaches() => All<LifeCache>().Select(ToEntity).ToList();

        public void InsertLifeCache(Life life)
        {
            lock (locker)
            {
                // Deleting by installed app id first leaves one row per installed app across all
                // locations before the new row is written.
                RemoveLifeCache(life.InstalledAppId);
                Put(ToCache(life));
            }
        }

        public void UpdateLifeCache(Life life) => InsertLifeCache(life);

        public void RemoveLifeCache(string installedAppId) => Delete<LifeCache>("installedAppId", installedAppId);

        /// <summary>The lifes of one location against the cached ones of that location.</summary>
        public List<ChangedLife> GetLifesDiff(IEnumerable<Life> lifes, string locationId)
        {
            // Only cached lifes of this location take part. Example: location L with cached a and
            // b, reported a (L, unchanged), c (L) and d (M), gives c Added and b Removed. d is
            // skipped and a gives no entry.
            var cached = Where<LifeCache>("locationId", locationId ?? string.Empty).GroupBy(c => c.InstalledAppId).ToDictionary(g => g.Key, g => g.First());
            var changes = new List<ChangedLife>();
            // Reported lifes of other locations are skipped, so they count as neither added nor
            // kept.
            foreach (var life in lifes.Where(l => (l.LocationId ?? string.Empty) == (locationId ?? string.Empty)))
            {
                var incoming = ToCache(life);
                if (!cached.TryGetValue(incoming.InstalledAppId, out var old))
                {
                    changes.Add(new ChangedLife { ChangeState = STElementChangeState.Added, Life = life });
                }
                else if (!old.PropertyEquals(incoming))
                {
                    changes.Add(new ChangedLife { ChangeState = STElementChangeState.Updated, Life = life });
                }
                cached.Remove(incoming.InstalledAppId);
            }
            changes.AddRange(cached.Values.Select(c => new ChangedLife { ChangeState = STElementChangeState.Removed, Life = ToEntity(c) }));
            return changes;
        }

        // Favorites

        private static FavoriteCache ToCache(Favorite favorite) => new FavoriteCache
        {
            UserAccountUId = UserUId,
            FavoriteId = favorite.FavoriteId ?? string.Empty,
            LocationId = favorite.LocationId ?? string.Empty,
            MemberId = favorite.MemberId ?? string.Empty,
            FavoriteType = (int)favorite.FavoriteType,
            AlignOrder = favorite.AlignOrder,
        };

        private Favorite ToEntity(FavoriteCache cache)
        {
            // MemberType and the member looked up both follow the stored FavoriteType. Any other
            // type gives UNKNOWN and a null Member.
            var type = cache.FavoriteType.GetFavoriteType();
            return new Favorite(cache.FavoriteId)
            {
                LocationId = cache.LocationId,
                MemberId = cache.MemberId,
                MemberType = type == FavoriteType.Device ? "DEVICE" : type == FavoriteType.Scene ? "SCENE" : "UNKNOWN",
                AlignOrder = cache.AlignOrder,
                Member = type == FavoriteType.Device ? GetDeviceCache(cache.MemberId) : type == FavoriteType.Scene ? GetSceneCache(cache.MemberId) : null,
            };
        }

        public bool IsFavoriteCacheEmpty() => Empty<FavoriteCache>();

        /// <summary>
        /// Sorting happens after every favorite has been rebuilt, and each rebuild includes a
        /// lookup of its member.
        /// </summary>
        public List<Favorite> GetAllFavoriteCaches() => All<FavoriteCache>().Select(ToEntity).OrderBy(f => f.AlignOrder).ToList();

        /// <summary>A favorite whose member (a device or a scene) is in the cache.</summary>
        public bool IsFavoriteValid(Favorite favorite)
        {
            // A null favorite or one without a member id is never valid.
            if (favorite == null || favorite.MemberId.IsNullOrEmpty())
            {
                return false;
            }
            // The member counts only if it is currently in the device or scene cache. Other
            // favorite types are never valid.
            return favorite.FavoriteType switch
            {
                FavoriteType.Device => GetDeviceCache(favorite.MemberId) != null,
                FavoriteType.Scene => GetSceneCache(favorite.MemberId) != null,
                _ => false,
            };
        }

        public void InsertFavoriteCache(Favorite favorite) => Put(ToCache(favorite));

        public void UpdateFavoriteCache(Favorite favorite) => Put(ToCache(favorite));

        /// <summary>Moves the favorites of a member to another location.</summary>
        public void UpdateFavoriteCache(string locationId, string memberId)
        {
            lock (locker)
            {
                // Every favorite row with this member id is given the new location, whatever its
                // favorite id.
                Connection.Execute($"update \"{Connection.GetMapping<FavoriteCache>().TableName}\" set \"locationId\" = ? where \"memberId\" = ?", locationId, memberId);
            }
        }

        public void RemoveFavoriteCacheByFavoriteId(string favoriteId) => Delete<FavoriteCache>("favoriteId", favoriteId);

        public void RemoveFavoriteCacheByMemberId(string memberId) => Delete<FavoriteCache>("memberId", memberId);

        public void RemoveFavoritesCacheByLocationId(string locationId) => Delete<FavoriteCache>("locationId", locationId);

        public List<ChangedFavorite> GetFavoritesDiff(IEnumerable<Favorite> favorites)
        {
            // Favorites follow the same pattern as locations: rows compared by PropertyEquals,
            // then unreported rows become Removed.
            var cached = All<FavoriteCache>().ToDictionary(c => c.FavoriteId);
            var changes = new List<ChangedFavorite>();
            foreach (var favorite in favorites)
            {
                var incoming = ToCache(favorite);
                if (!cached.TryGetValue(incoming.FavoriteId, out var old))
                {
                    changes.Add(new ChangedFavorite { ChangeState = STElementChangeState.Added, Favorite = favorite });
                }
                else if (!old.PropertyEquals(incoming))
                {
                    changes.Add(new ChangedFavorite { ChangeState = STElementChangeState.Updated, Favorite = favorite });
                }
                cached.Remove(incoming.FavoriteId);
            }
            changes.AddRange(cached.Values.Select(c => new ChangedFavorite { ChangeState = STElementChangeState.Removed, Favorite = ToEntity(c) }));
            return changes;
        }
    }
}
