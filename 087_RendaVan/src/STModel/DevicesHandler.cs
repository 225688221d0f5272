/*
 * Keeps an in-memory tree of locations, rooms and devices, mirrored in the DatabaseHandler caches,
 * and keeps it in step with what the STClient plugin reports, publishing each change through
 * reactive subjects. The constructor loads the cached sets from the database. FetchingDatas then
 * reads the plugin tree and passes it to UpdateDeviceCacheDatas, which either seeds an empty cache
 * and publishes one full snapshot, or diffs against the cache and routes each change through
 * LocationChanged, RoomChanged or DeviceChangedAsync. Bind subscribes the request observables,
 * most of them observed on one NewThreadScheduler, to handlers that call the plugin. The subject
 * and observable properties must be assigned before Bind runs and before any change is handled,
 * since both are used directly without null checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RendaVan.Common;
using RendaVan.Database;
using RendaVan.Event;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using ZenlaLix.Enum.Things;
using Tizen.TV.GarvaVel;
using LocationEntity = ZenlaLix.AppCoreData.Location;
using RoomEntity = ZenlaLix.AppCoreData.Room;
using SubjectBoolean = System.Reactive.Subjects.ISubject<bool>;
using SubjectChangedDevice = System.Reactive.Subjects.ISubject<RendaVan.Event.Event<ZenlaLix.AppCoreData.ChangedDevice>>;
using SubjectChangedLocation = System.Reactive.Subjects.ISubject<RendaVan.Event.Event<ZenlaLix.AppCoreData.ChangedLocation>>;
using SubjectChangedRoom = System.Reactive.Subjects.ISubject<RendaVan.Event.Event<ZenlaLix.AppCoreData.ChangedRoom>>;
using SubjectDevice = System.Reactive.Subjects.ISubject<RendaVan.Event.Event<ZenlaLix.AppCoreData.Device>>;
using SubjectCameraStreamingUrlInfo = System.Reactive.Subjects.ISubject<RendaVan.Event.Event<ZenlaLix.AppCoreData.CameraStreamingUrlInfo>>;
using SubjectRefrigerator = System.Reactive.Subjects.ISubject<RendaVan.Event.Event<ZenlaLix.AppCoreData.RefrigeratorInfo>>;
using DeviceEntity = ZenlaLix.AppCoreData.Device;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Observable.Aliases;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Threading;
using System.Reactive.Disposables;
using Newtonsoft.Json.Linq;

namespace RendaVan.STModel
{
    /// <summary>
    /// Owns the cached tree and the subscriptions created in Bind; Dispose releases the dispose
    /// bag, which holds those subscriptions and every CancellationTokenSource made by
    /// FetchingDatas.
    /// </summary>
    internal sealed class DevicesHandler : Handler, IDisposable
    {
        /// <summary>
        /// Placeholder location announced as Added while the logged-in screen is not a registered
        /// device and as Removed once it is (see EmitDeviceNearTVLocationAndRoom). Bind filters its
        /// id out of LocationSelected, so picking it never changes the last selected location.
        /// </summary>
        private readonly LocationEntity deviceNearByTVLocation = new LocationEntity()
        {
            LocationId = "device-near-by-tv-location",
            PermissionType = LocationPermissionType.Owner,
            IsNearByTV = true,
            IsLastLocationPreviousLaunching = false
        };

        /// <summary>
        /// Placeholder room whose LocationId equals the placeholder location's id, so subscribers
        /// can nest it under that location.
        /// </summary>
        private readonly RoomEntity deviceNearByTVRoom = new RoomEntity()
        {
            RoomId = "device-near-by-tv-room",
            IsNoRoomAssigned = false,
            IsNearByTV = true,
            LocationId = "device-near-by-tv-location",
        };

        /// <summary>
        /// Returns the shared field instance rather than a clone, so any change a caller makes to
        /// it also shows in later placeholder events.
        /// </summary>
        public LocationEntity DeviceNearByTVLocation => deviceNearByTVLocation;
        public RoomEntity DeviceNearByTVRoom => deviceNearByTVRoom;

        /// <summary>
        /// Builds a new location → room → device snapshot from the caches under locker, adding
        /// clones of the cached entities. Rooms are matched to a location by LocationId and devices
        /// to a room by RoomId; a room or device whose parent id is not cached does not appear.
        /// Example: location L1 with rooms R1 and R2 and one device in R1 yields {L1: {R1:
        /// [device], R2: []}}.
        /// </summary>
        public Dictionary<LocationEntity, Dictionary<RoomEntity, List<DeviceEntity>>> DeviceCollection
        {
            get
            {
                var collection = new Dictionary<LocationEntity, Dictionary<RoomEntity, List<DeviceEntity>>>();

                // Monitor locks are re-entrant, so EmitData can read this property while it
                // already holds locker.
                lock (locker)
                {
                    foreach (var location in allLocations)
                    {
                        collection.Add(location.Clone() as LocationEntity, new Dictionary<RoomEntity, List<DeviceEntity>>());

                        foreach (var room in allRooms.Where(room => room.LocationId.Equals(location.LocationId)))
                        {
                            collection[location].Add(room.Clone() as RoomEntity, new List<DeviceEntity>());

                            // Devices with no room get their LocationId as RoomId in
                            // Convert(IDevice), and the no-room bucket gets the same id in
                            // Convert(IRoom), so those devices land in that bucket here.
                            foreach (var device in allDevices.Where(device => device.RoomId.Equals(room.RoomId)))
                            {
                                collection[location][room].Add(device.Clone() as DeviceEntity);
                            }
                        }
                    }
                }

                return collection;
            }
        }

        /// <summary>
        /// Raised only by EmitData, carrying a clone of the last selected location together with
        /// the full snapshot.
        /// </summary>
        public ISubject<Event<(LocationEntity, Dictionary<LocationEntity, Dictionary<RoomEntity, List<DeviceEntity>>>)>> DeviceCacheListLoaded { get; set; }
        /// <summary>
        /// Raised by LocationChanged for every handled location change and by
        /// EmitDeviceNearTVLocationAndRoom for the placeholder location.
        /// </summary>
        public ISubject<Event<ChangedLocation>> LocationRegistrationStateChanged { get; set; }
        /// <summary>
        /// Raised by RoomChanged for every handled room change and by
        /// EmitDeviceNearTVLocationAndRoom for the placeholder room.
        /// </summary>
        public ISubject<Event<ChangedRoom>> RoomRegistrationStateChanged { get; set; }
        /// <summary>
        /// Raised for device adds and removes and for updates that move a device to another room or
        /// location; status-only updates go to DeviceStatusChanged instead.
        /// </summary>
        public ISubject<Event<ChangedDevice>> DeviceRegistrationStateChanged { get; set; }
        /// <summary>
        /// Raised for status-only updates, for every fetched device with a non-empty StateText on
        /// the diff path, and by NetworkDisconnected for every cached device.
        /// </summary>
        public ISubject<Event<DeviceEntity>> DeviceStatusChanged { get; set; }
        /// <summary>
        /// Raised by DownloadIcon after a downloaded icon has been written to the icon cache.
        /// </summary>
        public ISubject<Event<DeviceIcon>> DeviceIconDownloaded { get; set; }
        /// <summary>
        /// Carries null when no camera matches the requested id.
        /// </summary>
        public ISubject<Event<CameraStreamingUrlInfo>> CameraStreamingUrlLoaded { get; set; }
        /// <summary>
        /// Carries null when no refrigerator matches or the inner-view URL request fails.
        /// </summary>
        public ISubject<Event<RefrigeratorInfo>> RefrigeratorInnerViewDataLoaded { get; set; }
        /// <summary>
        /// Carries whatever GetHubStatusItemAsync returns, which can be null.
        /// </summary>
        public ISubject<Event<HubStatus>> HubStatusLoaded { get; set; }
        /// <summary>
        /// True when hub onboarding finished, false when a hub reset was reported; see HubUpdated.
        /// </summary>
        public ISubject<Event<bool>> HubRegistrationStateChanged { get; set; }

        /// <summary>
        /// Location ids selected elsewhere; each one except the placeholder's is stored through
        /// UpdateLastSelectLocationId.
        /// </summary>
        public IObservable<string> LocationSelected { get; set; }
        public IObservable<string> CameraStreamingUrlRequested { get; set; }
        public IObservable<string> RefrigeratorInnerViewDataRequested { get; set; }
        /// <summary>
        /// Device ids, target location id and target room id, forwarded in that order to the public
        /// MoveDevicesAsync.
        /// </summary>
        public IObservable<(List<string>, string, string)> MoveDevicesRequested { get; set; }
        /// <summary>
        /// Device id and new device name, in that order.
        /// </summary>
        public IObservable<(string, string)> RenameDevicesRequested { get; set; }
        /// <summary>
        /// Public fields rather than properties, but Bind subscribes to them in the same way, so
        /// they must also be set beforehand.
        /// </summary>
        public IObservable<string> RemoveRoomRequested;
        public IObservable<string> RemoveDeviceRequested;
        public IObservable<Interaction> StartScanDeviceRequested { get; set; }
        public IObservable<Interaction> StopScanDeviceRequested { get; set; }
        /// <summary>
        /// Turned into NetworkDisconnected only when CommonUtility also reports that no network is
        /// available.
        /// </summary>
        public IObservable<Event.Event> STPluginServiceUnavailable { get; set; }
        public IObservable<Interaction> HubStatusRequested { get; set; }

        /// <summary>
        /// Holds every subscription made in Bind and each CancellationTokenSource from
        /// FetchingDatas, so all of them are disposed together.
        /// </summary>
        private readonly DisposeBag disposeBag = new DisposeBag();

        /// <summary>
        /// Every request handler except UpdateLastSelectLocationId observes on this scheduler, so
        /// plugin calls run off the thread that emitted the request.
        /// </summary>
        private readonly NewThreadScheduler requestScheduler = new NewThreadScheduler();

        /// <summary>
        /// Guards allLocations, allRooms and allDevices, which are read and changed from subscriber
        /// threads, icon download tasks and plugin callbacks.
        /// </summary>
        private readonly object locker = new object();

        /// <summary>
        /// Seeds the three caches from the database so the tree can be published before any plugin
        /// data has been fetched.
        /// </summary>
        public DevicesHandler(DatabaseHandler databaseHandler) : base(databaseHandler)
        {
            allLocations = new HashSet<LocationEntity>(databaseHandler.GetAllLocationCaches());
            allRooms = new HashSet<RoomEntity>(databaseHandler.GetAllRoomCaches());
            allDevices = new List<DeviceEntity>(databaseHandler.GetAllDeviceCaches());
        }

        public override void Bind()
        {
            Logger.Start();

            // Runs on the emitting thread, without ObserveOn, and skips the placeholder location
            // id.
            disposeBag.Add(LocationSelected
                .Filter(locationId => !locationId.Equals(deviceNearByTVLocation.LocationId))
                .Subscribe(UpdateLastSelectLocationId));
            disposeBag.Add(CameraStreamingUrlRequested
                .ObserveOn(requestScheduler)
                .Subscribe(EmitCameraStreamingUrlAsync));
            disposeBag.Add(RefrigeratorInnerViewDataRequested
                .ObserveOn(requestScheduler)
                .Subscribe(EmitRefrigeratorInnerViewImagesAsync));
            disposeBag.Add(MoveDevicesRequested
                .ObserveOn(requestScheduler)
                .Subscribe(MoveDevicesAsync));
            disposeBag.Add(RenameDevicesRequested
                .ObserveOn(requestScheduler)
                .Subscribe(RenameDeviceAsync));
            disposeBag.Add(RemoveRoomRequested
                .ObserveOn(requestScheduler)
                .Subscribe(RemoveRoomAsync));
            disposeBag.Add(RemoveDeviceRequested
                .ObserveOn(requestScheduler)
                .Subscribe(RemoveDeviceAsync));
            disposeBag.Add(StartScanDeviceRequested
                .ObserveOn(requestScheduler)
                .Subscribe(StartScanDeviceAsync));
            disposeBag.Add(StopScanDeviceRequested
                .ObserveOn(requestScheduler)
                .Subscribe(StopScanDeviceAsync));
            // Network availability is checked on the request scheduler at the moment the event
            // arrives, not when it was raised.
            disposeBag.Add(STPluginServiceUnavailable
                .ObserveOn(requestScheduler)
                .Filter(_ => !CommonUtility.IsNetworkAvailable())
                .Subscribe(NetworkDisconnected));
            disposeBag.Add(HubStatusRequested
                .ObserveOn(requestScheduler)
                .Subscribe(EmitHubStateInfoAsync));
        }

        /// <summary>
        /// Replaces the cancellation source, reads the whole plugin tree, reconciles it with the
        /// cache, and then asks the plugin to load lifes for the last selected location first and
        /// for every other location after it.
        /// </summary>
        public void FetchingDatas()
        {
            Logger.Start();

            // Each call creates a new source and leaves the earlier one in the dispose bag; Close
            // and Clear cancel only the latest.
            cancellationTokenSource = new CancellationTokenSource();
            disposeBag.Add(cancellationTokenSource);

            var screenDeviceId = VconfTool.GetLoginedScreenDeviceId();

            var locations = new HashSet<LocationEntity>();
            var rooms = new HashSet<RoomEntity>();
            var devices = new List<DeviceEntity>();

            STClient.Location.GetLocations().ForEach((stLocation) =>
            {
                var location = Convert(stLocation);
                locations.Add(location);

                stLocation.GetRooms().ForEach((stRoom) =>
                {
                    var room = Convert(stRoom);
                    // Convert(IRoom) fills LocationName from the database; it is replaced here
                    // with the plugin location's name, which is available even when the database
                    // has no entry for that location yet.
                    room.LocationName = location.Name;
                    rooms.Add(room);

                    stRoom.GetDevices().ForEach((stDevice) =>
                    {
                        var device = Convert(stDevice);
                        // Convert(IDevice) fills RoomName from the database; it is replaced here
                        // with the name of the room being walked.
                        device.RoomName = room.Name;
                        devices.Add(device);
                    });
                });
            });

            // Both reconcile paths and the placeholder announcement run here, before the lifes
            // requests below are started.
            UpdateDeviceCacheDatas(locations, rooms, devices);

            if (!LastSelectedLocation.LocationId.IsNullOrEmpty())
            {
                Logger.Info($"LastSelectedLocation : {LastSelectedLocation}");
                // Nothing is requested if the plugin no longer has that location; neither this
                // call nor the ones below are awaited, so this method returns before they finish.
                GetSTLocation(LastSelectedLocation.LocationId)?.GetLifesAsync();
                STClient.Location.GetLocations()
                    .Where(location => !location.Id.Equals(LastSelectedLocation.LocationId)).ForEach((location) =>
                {
                    location.GetLifesAsync();
                });
            }
        }

        /// <summary>
        /// Builds one DeviceIcon per device returned by GetAllIDevices and downloads them on a
        /// thread-pool task kept in downloadTask, so Close can block until the batch ends.
        /// </summary>
        public async Task DownloadIconsAsync()
        {
            Logger.Start();

            var devices = GetAllIDevices();

            if (devices.IsNullOrEmpty())
            {
                Logger.Error("There is no devices.");
                return;
            }

            // Select is deferred, so every later use of allIcons (the checks, the logging, the
            // counts and DownloadIcons) enumerates it again and builds new DeviceIcon objects each
            // time.
            var allIcons = devices.Select(device => new DeviceIcon()
            {
                DeviceId = device.Id,
                Icons = new DeviceIconInfo()
                {
                    IconKey = device.Icon.Key,
                    AnimationIcon = device.Icon.AnimationUrl,
                    LastUpdateDate = device.Icon.LastUpdateDate
                }
            });

            if (!allIcons.IsNullOrEmpty())
            {
                allIcons.ForEach((icon) =>
                {
                    Logger.Info($"Icon from server : {icon}");
                });

                Logger.Info($"Device list size : {devices.Count()}");
                Logger.Info($"Valid icon list size : {allIcons.Count()}");

                // The download loop runs synchronously inside this task and checks
                // cancellationTokenSource before each icon.
                downloadTask = Task.Run(() =>
                {
                    DownloadIcons(allIcons);
                });

                await downloadTask;
            }
            else
            {
                Logger.Error("icon info list is null or empty.");
            }
        }

        /// <summary>
        /// Looks the device up under locker, then writes the map info to the database and to the
        /// cached entity outside the lock. When the id is not cached, nothing is written and a
        /// fatal message is logged.
        /// </summary>
        public void UpdateDeviceMapInfo(string deviceId, DeviceMapInfo mapInfo, bool publish)
        {
            DeviceEntity device;

            lock (locker)
            {
                device = allDevices.FirstOrDefault(device => device.DeviceId.Equals(deviceId));
            }

            if (device != null)
            {
                // The database is written before the in-memory entity, so the cached entity is
                // left unchanged if this call throws.
                databaseHandler.UpdateDeviceCache(deviceId, mapInfo);

                device.DeviceMapInfo = mapInfo;
                Logger.Info($"Map info updated : {device}");
            }
            else
            {
                Logger.Fatal($"There is no device({deviceId}) in allDevices.");
            }
        }

        /// <summary>
        /// Applies each (deviceId, mapInfo) pair through the single-device overload inside one
        /// DatabaseHandler.Transactor scope. The list is enumerated twice, once for the count and
        /// once for the updates.
        /// </summary>
        public void UpdateDeviceMapInfo(IEnumerable<(string, DeviceMapInfo)> list)
        {
            Logger.Start();

            Logger.Info($"list count : {list.Count()}");

            using(new DatabaseHandler.Transactor())
            {
                list.ForEach((tuple) =>
                {
                    var (deviceId, mapInfo) = tuple;
                    UpdateDeviceMapInfo(deviceId, mapInfo, false);
                });
            }
        }

        /// <summary>
        /// Publishes the full cached tree with the last selected location through
        /// DeviceCacheListLoaded, choosing a default location first when none is stored.
        /// Everything, including the OnNext call, runs while holding locker, so subscribers run
        /// with the lock held.
        /// </summary>
        public override void EmitData()
        {
            Logger.Start();

            lock (locker)
            {
                var copy = new Dictionary<LocationEntity, Dictionary<RoomEntity, List<DeviceEntity>>>();

                if (!allLocations.IsNullOrEmpty())
                {
                    // Default choice: with cached devices, the screen's own location or the
                    // location holding the most devices; without devices, the first element of
                    // allLocations, whose order a HashSet does not define.
                    if (LastSelectedLocation.LocationId.IsNullOrEmpty())
                    {
                        if (!allDevices.IsNullOrEmpty())
                        {
                            // This can store an empty id when no device has a location.
                            UpdateLastSelectLocationId(GetDefaultLastSelectedLocationId());
                        }
                        else
                        {
                            UpdateLastSelectLocationId(allLocations.FirstOrDefault().LocationId);
                        }
                    }

                    // DeviceCollection already holds clones; the locations and rooms are cloned
                    // again here and each device list is copied through its Clone extension.
                    DeviceCollection.ForEach(kv =>
                    {
                        var location = kv.Key;
                        copy.Add(location.Clone() as LocationEntity, new Dictionary<RoomEntity, List<DeviceEntity>>());

                        kv.Value.ForEach(c =>
                        {
                            var room = c.Key;
                            var deviceList = c.Value;
                            copy[location].Add(room.Clone() as RoomEntity, deviceList.Clone());
                        });
                    });
                }
                else
                {
                    Logger.Info("Device cache list is empty.");
                }

                Logger.Info($"lastSelectedLocation : {LastSelectedLocation ?? null}");
                Logger.Info($"All locations count : {copy.Count}");
                Logger.Info($"All rooms count : {copy.SelectMany(kv => kv.Value.Keys).Count()}");
                Logger.Info($"All devices count : {copy.SelectMany(kv => kv.Value.SelectMany(c => c.Value)).Count()}");

                copy.ForEach(kv =>
                {
                    Logger.Info($"Location copied : {kv.Key}");
                    kv.Value.ForEach(c =>
                    {
                        Logger.Info($"\tRoom copied : {c.Key}");

                        c.Value.ForEach(device =>
                        {
                            Logger.Info($"\t\tDevice copied : {device}");
                        });
                    });
                });

                DeviceCacheListLoaded.OnNext(new Event<(LocationEntity, Dictionary<LocationEntity, Dictionary<RoomEntity, List<DeviceEntity>>>)>(
                    new ValueTuple<LocationEntity, Dictionary<LocationEntity, Dictionary<RoomEntity, List<DeviceEntity>>>>(
                        LastSelectedLocation.Clone() as LocationEntity, copy)));
            }
        }

        /// <summary>
        /// Converts each plugin location and sends it through LocationChanged as Added; all
        /// database writes share one Transactor scope.
        /// </summary>
        public void LocationAdded(IEnumerable<ILocation> locations)
        {
            Logger.Start();

            using (new DatabaseHandler.Transactor())
            {
                locations.ForEach((stLocation) =>
                {
                    LocationChanged(new ChangedLocation()
                    {
                        Location = Convert(stLocation),
                        ChangeState = STElementChangeState.Added
                    });
                });
            }
        }

        /// <summary>
        /// Same as LocationAdded, but each location is sent as Updated, which replaces the cached
        /// entry.
        /// </summary>
        public void LocationUpdated(IEnumerable<ILocation> locations)
        {
            Logger.Start();

            using (new DatabaseHandler.Transactor())
            {
                locations.ForEach((stLocation) =>
                {
                    LocationChanged(new ChangedLocation()
                    {
                        Location = Convert(stLocation),
                        ChangeState = STElementChangeState.Updated
                    });
                });
            }
        }

        /// <summary>
        /// Only ids are known, so each removal carries a new LocationEntity built from the id;
        /// whether it removes the cached entry from allLocations depends on how LocationEntity
        /// defines equality.
        /// </summary>
        public void LocationRemoved(IEnumerable<string> locationIds)
        {
            Logger.Start();

            using (new DatabaseHandler.Transactor())
            {
                locationIds.ForEach((stLocationId) =>
                {
                    LocationChanged(new ChangedLocation()
                    {
                        Location = new LocationEntity(stLocationId),
                        ChangeState = STElementChangeState.Removed
                    });
                });
            }
        }

        /// <summary>
        /// Converts each plugin room, which also looks up its LocationName in the database, and
        /// sends it through RoomChanged as Added.
        /// </summary>
        public void RoomAdded(IEnumerable<IRoom> rooms)
        {
            Logger.Start();

            using (new DatabaseHandler.Transactor())
            {
                rooms.ForEach((stRoom) =>
                {
                    RoomChanged(new ChangedRoom()
                    {
                        Room = Convert(stRoom),
                        ChangeState = STElementChangeState.Added
                    });
                });
            }
        }

        public void RoomUpdated(IEnumerable<IRoom> rooms)
        {
            Logger.Start();

            using (new DatabaseHandler.Transactor())
            {
                rooms.ForEach((stRoom) =>
                {
                    RoomChanged(new ChangedRoom()
                    {
                        Room = Convert(stRoom),
                        ChangeState = STElementChangeState.Updated
                    });
                });
            }
        }

        /// <summary>
        /// The parent location id is read from the cached room before RoomChanged removes it, so
        /// subscribers learn which location the room left; it is an empty string when the room is
        /// not cached.
        /// </summary>
        public void RoomRemoved(IEnumerable<string> roomIds)
        {
            Logger.Start();

            using (new DatabaseHandler.Transactor())
            {
                roomIds.ForEach((stRoomId) =>
                {
                    RoomChanged(new ChangedRoom()
                    {
                        Room = new RoomEntity()
                        {
                            RoomId = stRoomId,
                            LocationId = FindParentLocation(stRoomId)
                        },
                        ChangeState = STElementChangeState.Removed
                    });
                });
            }
        }

        /// <summary>
        /// Handles devices one at a time: each is added to the cache and then gets its icon
        /// downloaded when none is cached or the key changed. The Transactor scope stays open
        /// across the awaits.
        /// </summary>
        public async Task DeviceAddedAsync(IEnumerable<IDevice> devices)
        {
            Logger.Start();

            using (new DatabaseHandler.Transactor())
            {
                foreach (var stDevice in devices)
                {
                    var device = Convert(stDevice);

                    await DeviceChangedAsync(new ChangedDevice()
                    {
                        Device = device,
                        ChangeState = STElementChangeState.Added
                    });

                    await DownloadIconIfNotExistAsync(device);
                }
            }
        }

        /// <summary>
        /// The previous location and room come from the cached entry before DeviceChangedAsync
        /// replaces it; DeviceUpdatedAsync(ChangedDevice) compares them with the new ones to tell a
        /// status change from a move.
        /// </summary>
        public async Task DeviceUpdatedAsync(IEnumerable<IDevice> devices)
        {
            Logger.Start();

            using (new DatabaseHandler.Transactor())
            {
                foreach (var stDevice in devices)
                {
                    var device = Convert(stDevice);
                    // Gives ("", "") for a device that is not cached, which makes the update look
                    // like a location move unless the new ids are also empty.
                    var (beforeChangedLocationId, beforeChangedRoomId) = FindParentLocationAndRoom(stDevice.Id);

                    await DeviceChangedAsync(new ChangedDevice()
                    {
                        Device = device,
                        LocationIDBeforeChanged = beforeChangedLocationId,
                        RoomIDBeforeChanged = beforeChangedRoomId,
                        ChangeState = STElementChangeState.Updated
                    });
                }
            }
        }

        /// <summary>
        /// The parent ids are looked up before removal so the removal event says where the device
        /// was; they are empty strings for an unknown id.
        /// </summary>
        public async Task DeviceRemovedAsync(IEnumerable<string> deviceIds)
        {
            Logger.Start();

            using (new DatabaseHandler.Transactor())
            {
                foreach (var deviceId in deviceIds)
                {
                    var (locationId, roomId) = FindParentLocationAndRoom(deviceId);

                    await DeviceChangedAsync(new ChangedDevice()
                    {
                        Device = new DeviceEntity()
                        {
                            DeviceId = deviceId,
                            LocationId = locationId,
                            RoomId = roomId
                        },
                        ChangeState = STElementChangeState.Removed
                    });
                }
            }
        }

        /// <summary>
        /// Only two hub states produce an event: HubOnboardFinished sends true and HubResetUpdated
        /// sends false; any other state is only logged.
        /// </summary>
        public void HubUpdated(string message, HubStates state)
        {
            Logger.Start();

            Logger.Info("message : " + message);
            Logger.Info($"state : {state}");

            switch (state)
            {
                case HubStates.HubOnboardFinished:
                case HubStates.HubResetUpdated:
                    var registered = state == HubStates.HubOnboardFinished;
                    HubRegistrationStateChanged.OnNext(new Event<bool>(registered));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Asks the plugin location to create the room and does nothing when the name is empty or
        /// the location id is unknown. Neither allRooms nor the database is changed here.
        /// </summary>
        public async Task CreateRoomAsync(string locationId, string roomName)
        {
            Logger.Start();

            if (roomName.IsNullOrEmpty())
            {
                Logger.Error($"Room name({roomName}) is not valid.");
                return;
            }

            var location = STClient.Location.GetLocations().FirstOrDefault(stLocation => stLocation.Id.Equals(locationId));

            if (location == null)
            {
                Logger.Error($"There is no location id({locationId}) in plugin.");
                return;
            }

            Logger.Info($"Location : {location}");
            Logger.Info($"Create room name : {roomName}");

            await location.CreateRoomAsync(roomName);

            Logger.Info($"Create room requested.");
        }

        public async Task RenameRoomAsync(string locationId, string roomId, string roomName)
        {
            Logger.Start();

            if (roomName.IsNullOrEmpty())
            {
                Logger.Error($"Room name({roomName}) is not valid.");
                return;
            }

            // A missing location makes room null as well, so both cases end in the one "no room"
            // message below.
            var location = STClient.Location.GetLocations().FirstOrDefault(stLocation => stLocation.Id.Equals(locationId));
            var room = location?.GetRooms().FirstOrDefault(stRoom => stRoom.Id.Equals(roomId));

            if (room == null)
            {
                Logger.Error($"There is no room id({roomId}) in plugin.");
                return;
            }

            Logger.Info($"Location : {location}");
            Logger.Info($"Room : {room}");
            Logger.Info($"Rename room name : {roomName}");

            await room.ChangeNameAsync(roomName);

            Logger.Info($"Rename room requested.");
        }

        /// <summary>
        /// Takes the location id from the caller; the private RemoveRoomAsync(string) overload used
        /// by Bind searches for the location that holds the room instead.
        /// </summary>
        public async Task RemoveRoomAsync(string locationId, string roomId)
        {
            Logger.Start();

            var location = STClient.Location.GetLocations().FirstOrDefault(stLocation => stLocation.Id.Equals(locationId));

            if (location == null)
            {
                Logger.Error($"There is no location id({locationId}) in plugin.");
                return;
            }

            Logger.Info($"location : {location}");
            Logger.Info("Remove room id : " + roomId);

            await location.DeleteRoomAsync(roomId);

            Logger.Info($"Remove room requested.");
        }

        /// <summary>
        /// Sends the move to the plugin location that matches toLocationId and returns the plugin
        /// result. False is returned for an empty id list, an unknown location or a failed move,
        /// and the cache is not changed here.
        /// </summary>
        public async Task<bool> MoveDevicesAsync(List<string> deviceIds, string toLocationId, string toRoomId)
        {
            Logger.Start();

            if (deviceIds.IsNullOrEmpty())
            {
                Logger.Error($"Device list is empty or null.");
                return false;
            }

            var location = STClient.Location.GetLocations().Where(location => location.Id.Equals(toLocationId)).FirstOrDefault();

            if (location == null)
            {
                Logger.Error($"location is null.");
                return false;
            }

            var result = await location.MoveDevicesAsync(deviceIds, toLocationId, toRoomId);

            if (result.IsSuccess)
            {
                deviceIds.ForEach((deviceId) =>
                {
                    Logger.Info($"Device({deviceId}) is moved to room : ({toRoomId})[location : ({toLocationId})]");
                });

                return true;
            }
            else
            {
                Logger.Error($"Device move is failed.");
                return false;
            }
        }

        /// <summary>
        /// Runs the device's main action and returns only the plugin's success flag. The most-used
        /// count is written to vconf on success, and also on failure for cameras and refrigerators.
        /// </summary>
        public async Task<bool> DeviceMainActionRequestAsync(string deviceId)
        {
            Logger.Start();

            var device = GetControllableDeviceById(deviceId);

            if (device != null)
            {
                var result = await device.DoMainActionAsync();
                Logger.Info($"{device.NickName}({device.Id}) do main action. result : {result.IsSuccess}");

                // Example: a camera whose main action fails still gets its most-used count
                // increased, but this method returns false.
                if (result.IsSuccess || (device is ICamera || device is IRefrigerator))
                {
                    Logger.Info($"Increase most used count for {device.Name}({device.Id})");
                    VconfTool.SetMostUsedDatabaseWriteNotify(DataType.Device.ToString(), device.LocationId, device.Id);
                    Logger.Info($"Success write data to vconf.");
                }

                return result.IsSuccess;
            }
            else
            {
                Logger.Error($"Controllable device is not found.");
                return false;
            }
        }

        /// <summary>
        /// Passes a command and argument to the camera and returns its success flag and JSON; an
        /// unknown id gives (false, "") without calling the plugin.
        /// </summary>
        public async Task<(bool, string)> ExecuteWebRTCCommandAsync(string deviceId, string command, string argument)
        {
            Logger.Start();

            var camera = GetCameraById(deviceId);

            if (camera == null)
            {
                Logger.Error("Camera is null. Device id : " + deviceId);
                return new ValueTuple<bool, string>(false, string.Empty);
            }

            var result = await camera.ExecuteCommandAsync(command, argument);
            Logger.Info($"Execute command result : {result.IsSuccess}, json : {result.JsonData}");

            return new ValueTuple<bool, string>(result.IsSuccess, result.JsonData);
        }

        /// <summary>
        /// Returns null when the plugin call or JSON parsing throws, and also when the hub JSON
        /// deserializes to null.
        /// </summary>
        public async Task<HubStatus> GetHubStatusItemAsync()
        {
            Logger.Start();

            try
            {
                var result = await STClient.Service.Hub.GetInfoAsync();
                Logger.Info($"hub info json : {result.HubInfoJson}");

                var hubStatus = JsonConvert.DeserializeObject<HubStatus>(result.HubInfoJson);

                Logger.Info($"Hub status : {hubStatus}");

                return hubStatus;
            }
            catch(Exception e)
            {
                Logger.Error($"Getting hub status is failed.");
                Logger.Error($"Message : {e.Message}");
                Logger.Error($"Trace : {e.StackTrace}");
            }

            return null;
        }

        /// <summary>
        /// Reads the location id from the cached device under locker; an id that is not cached
        /// gives an empty string.
        /// </summary>
        public string FindLocationId(string deviceId)
        {
            Logger.Start();

            var _ = new DeviceEntity(deviceId);

            DeviceEntity device;

            lock (locker)
            {
                device = allDevices.FirstOrDefault(device => device.DeviceId.Equals(deviceId));
            }

            if (device != null)
            {
                Logger.Info($"location id : {device.LocationId}");
                return device.LocationId;
            }
            else
            {
                Logger.Error($"There is no location for deviceId({deviceId}).");
                return string.Empty;
            }
        }

        /// <summary>
        /// Uses the cache, not the plugin, so it gives ("", "") until the screen device has been
        /// cached.
        /// </summary>
        public (string, string) GetSelfTVLocationAndRoom()
        {
            return FindParentLocationAndRoom(VconfTool.GetLoginedScreenDeviceId());
        }

        /// <summary>
        /// Cancels the latest download loop, then blocks the caller until the current icon batch
        /// has finished; Task.Wait rethrows if that task faulted.
        /// </summary>
        public override void Close()
        {
            Logger.Start();

            cancellationTokenSource?.Cancel();
            // Cancellation is checked only between icons, so the wait can last until the icon
            // being downloaded finishes.
            downloadTask?.Wait();
        }

        /// <summary>
        /// Clears base state and the three in-memory caches under locker and cancels the latest
        /// download loop; the database caches are not touched by the calls shown here.
        /// </summary>
        public override void Clear()
        {
            Logger.Start();

            lock (locker)
            {
                base.Clear();

                allLocations.Clear();
                allRooms.Clear();
                allDevices.Clear();

                cancellationTokenSource?.Cancel();
            }
        }

        /// <summary>
        /// Disposes the subscriptions and token sources through Dispose(true); a second call does
        /// nothing because of disposedValue.
        /// </summary>
        public void Dispose()
        {
            Logger.Start();

            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Picks the screen device's own location when the screen is cached, otherwise the location
        /// id that holds the most cached devices.
        /// </summary>
        private string GetDefaultLastSelectedLocationId()
        {
            Logger.Start();

            DeviceEntity self;

            lock (locker)
            {
                // GetLoginedScreenDeviceId is called again for each device the predicate checks.
                self = allDevices.FirstOrDefault(device => device.DeviceId.Equals(VconfTool.GetLoginedScreenDeviceId()));
            }

            if (self != null)
            {
                Logger.Info($"LocationId in self screen : {self.LocationId}");
                return self.LocationId;
            }

            IEnumerable<(IGrouping<string, DeviceEntity>, int)> ordered;
            lock (locker)
            {
                // Deferred query: the grouping is rebuilt each time ordered is enumerated below.
                // OrderByDescending is stable, so ties keep the order of first appearance; e.g.
                // devices in L1, L2, L2 give L2 (2) then L1 (1), and L2 is returned.
                ordered = allDevices.GroupBy(device => device.LocationId)
                          .OrderByDescending(group => group.Count())
                          .Select(group => new ValueTuple<IGrouping<string, DeviceEntity>, int>(group, group.Count()));
            }

            ordered.ForEach((tuple) =>
            {
                Logger.Info($"LocationId : {tuple.Item1.Key} (Count : {tuple.Item2})");
                tuple.Item1.ForEach((device) =>
                {
                    Logger.Info($"\tDevice : {device}");
                });
            });

            // Gives an empty string when there are no cached devices.
            return !ordered.IsNullOrEmpty() ? ordered.FirstOrDefault().Item1.Key : string.Empty;
        }

        /// <summary>
        /// Logs the fetched tree, then either fills an empty cache in bulk and publishes one
        /// snapshot, or applies only the differences as change events. Both paths end by announcing
        /// or withdrawing the placeholder location and room.
        /// </summary>
        private void UpdateDeviceCacheDatas(HashSet<LocationEntity> locations, HashSet<RoomEntity> rooms, List<DeviceEntity> devices)
        {
            Logger.Start();

            locations.ForEach((location) =>
            {
                Logger.Fatal($"[from server] location : {location}");
            });

            rooms.ForEach((room) =>
            {
                Logger.Fatal($"[from server] room : {room}");
            });

            devices.ForEach((device) =>
            {
                Logger.Fatal($"[from server] device : {device}");
            });


            // First run: the items are inserted into the database and the caches with no per-item
            // change events; EmitData then publishes everything at once.
            if (databaseHandler.IsLocationCacheEmpty())
            {
                Logger.Info($"Cache database is empty.");

                using (new DatabaseHandler.Transactor())
                {
                    locations.ForEach((location) =>
                    {
                        databaseHandler.InsertLocationCache(location);

                        lock (locker)
                        {
                            allLocations.Add(location);
                        }
                    });

                    rooms.ForEach((room) =>
                    {
                        databaseHandler.InsertRoomCache(room);

                        lock (locker)
                        {
                            allRooms.Add(room);
                        }
                    });

                    devices.ForEach((device) =>
                    {
                        databaseHandler.InsertDeviceCache(device);

                        lock (locker)
                        {
                            allDevices.Add(device);
                        }
                    });
                }

                EmitData();
            }
            else
            {
                using (new DatabaseHandler.Transactor())
                {
                    // Order matters: locations first, then rooms, whose diff also returns a room →
                    // location id map that the device diff needs for its lookups.
                    databaseHandler.GetLocationsDiff(locations).ForEach(LocationChanged);

                    databaseHandler.GetRoomsDiff(rooms, out Dictionary<string, string> roomWithLocationIdDict).ForEach(RoomChanged);

                    // ForEach with an async lambda starts each device change without waiting for
                    // it.
                    databaseHandler.GetDevicesDiff(devices, roomWithLocationIdDict).ForEach(async device => await DeviceChangedAsync(device));
                }

                // Status is sent for every fetched device with non-empty StateText, changed or
                // not, so subscribers refresh status text after a reconnect.
                devices.Where(device => !device.StateText.IsNullOrEmpty()).ForEach(device =>
                {
                    DeviceStatusChanged.OnNext(new Event<DeviceEntity>(device));
                });
            }

            // Checked against the live plugin tree rather than the cache.
            var thingsRegistered = IsThingsRegisteredOnAccount();
            EmitDeviceNearTVLocationAndRoom(thingsRegistered);
        }

        /// <summary>
        /// Builds a DeviceIcon from the plugin device and downloads it on a thread-pool task when
        /// the cached device has no icon info or the database reports a new icon key.
        /// </summary>
        private async Task DownloadIconIfNotExistAsync(DeviceEntity device)
        {
            Logger.Start();

            var stDevice = GetDeviceById(device.DeviceId);

            var forDownload = new DeviceIcon()
            {
                DeviceId = stDevice.Id,
                Icons = new DeviceIconInfo()
                {
                    IconKey = stDevice.Icon.Key,
                    AnimationIcon = stDevice.Icon.AnimationUrl,
                    LastUpdateDate = stDevice.Icon.LastUpdateDate
                }
            };

            Logger.Info($"forDownload : {forDownload}");

            // IconInfo was loaded from the icon cache in Convert(IDevice), so null Icons means no
            // icon has been stored for this device yet.
            if (device.IconInfo.Icons == null || databaseHandler.IsIconKeyChanged(forDownload))
            {
                Logger.Info($"Download new icon for device({device}).");

                await Task.Run(() =>
                {
                    DownloadIcon(forDownload);
                });
            }
            else
            {
                Logger.Info($"There is no change icon.");
            }
        }

        /// <summary>
        /// Downloads icons one after another inside one Transactor scope and stops early once the
        /// latest cancellation source is cancelled.
        /// </summary>
        private void DownloadIcons(IEnumerable<DeviceIcon> icons)
        {
            Logger.Start();

            if (icons.IsNullOrEmpty())
            {
                Logger.Error($"Icon list is null or empty.");
                return;
            }

            using (new DatabaseHandler.Transactor())
            {
                foreach (var icon in icons)
                {
                    if (cancellationTokenSource?.IsCancellationRequested ?? false)
                    {
                        Logger.Warn($"Cancellation is requested.");
                        break;
                    }

                    DownloadIcon(icon);
                }
            }

            Logger.End();
        }

        /// <summary>
        /// Downloads one icon, caches it and publishes it. Exceptions are caught and logged here,
        /// so one failed icon does not end a batch.
        /// </summary>
        private void DownloadIcon(DeviceIcon icon)
        {
            Logger.Start();

            try
            {
                // Checked again here because DownloadIconIfNotExistAsync calls this method
                // directly, without the batch loop.
                if (cancellationTokenSource?.IsCancellationRequested ?? false)
                {
                    Logger.Warn($"Cancellation is requested.");
                    return;
                }

                Logger.Info($"Download request icon : {icon}");

                var localIcon = ResourceProvider.DownloadDeviceIcon(icon);

                if (localIcon != null)
                {
                    // The icon is cached before DeviceIconDownloaded is raised, so subscribers
                    // reading the database can find it.
                    databaseHandler.InsertDeviceIconCache(localIcon);
                    DeviceIconDownloaded.OnNext(new Event<DeviceIcon>(localIcon));
                }
                else
                {
                    Logger.Error($"Icon download failed.");
                    return;
                }
            }
            catch(Exception e)
            {
                Logger.Fatal($"Icon : {icon}");
                Logger.Fatal($"Message : {e.Message}");
                Logger.Fatal($"StackTrace : {e.StackTrace}");
            }
        }

        /// <summary>
        /// Updates the cache for the given state and then publishes the change in every case,
        /// including a state outside the three handled ones.
        /// </summary>
        private void LocationChanged(ChangedLocation changed)
        {
            switch (changed.ChangeState)
            {
                case STElementChangeState.Added:
                    EmitLocationAdded(changed);
                    break;
                case STElementChangeState.Updated:
                    EmitLocationUpdated(changed);
                    break;
                case STElementChangeState.Removed:
                    EmitLocationRemoved(changed);
                    break;
                default:
                    break;
            }

            LocationRegistrationStateChanged.OnNext(new Event<ChangedLocation>(changed));
        }

        /// <summary>
        /// Same shape as LocationChanged, applied to rooms.
        /// </summary>
        private void RoomChanged(ChangedRoom changed)
        {
            switch (changed.ChangeState)
            {
                case STElementChangeState.Added:
                    EmitRoomAdded(changed);
                    break;
                case STElementChangeState.Updated:
                    EmitRoomUpdated(changed);
                    break;
                case STElementChangeState.Removed:
                    EmitRoomRemoved(changed);
                    break;
                default:
                    break;
            }

            RoomRegistrationStateChanged.OnNext(new Event<ChangedRoom>(changed));
        }

        /// <summary>
        /// Unlike the location and room paths, nothing is published here; each branch decides which
        /// subject to raise.
        /// </summary>
        private async Task DeviceChangedAsync(ChangedDevice changed)
        {
            switch (changed.ChangeState)
            {
                case STElementChangeState.Added:
                    DeviceAdded(changed);
                    break;
                case STElementChangeState.Updated:
                    await DeviceUpdatedAsync(changed);
                    break;
                case STElementChangeState.Removed:
                    DeviceRemoved(changed);
                    break;
                default:
                    break;
            }
        }

        #region Emit Data for subscribed events
        /// <summary>
        /// Memory is updated under locker first, then the database outside the lock.
        /// </summary>
        private void EmitLocationAdded(ChangedLocation changed)
        {
            Logger.Start();

            Logger.Info($"Changed location : {changed}");

            lock (locker)
            {
                allLocations.Add(changed.Location);
            }

            databaseHandler.InsertLocationCache(changed.Location);
        }

        /// <summary>
        /// Update on the set replaces the cached location that matches the changed one.
        /// </summary>
        private void EmitLocationUpdated(ChangedLocation changed)
        {
            Logger.Start();

            Logger.Info($"Changed location : {changed}");

            lock (locker)
            {
                allLocations.Update(changed.Location);
            }

            databaseHandler.UpdateLocationCache(changed.Location);
        }

        private void EmitLocationRemoved(ChangedLocation changed)
        {
            Logger.Start();

            Logger.Info($"Changed location : {changed}");

            lock (locker)
            {
                allLocations.Remove(changed.Location);
            }

            databaseHandler.RemoveLocationCache(changed.Location.LocationId);
        }

        /// <summary>
        /// Memory is updated under locker first, then the database outside the lock.
        /// </summary>
        private void EmitRoomAdded(ChangedRoom changed)
        {
            Logger.Start();

            Logger.Info($"Changed room : {changed}");

            lock (locker)
            {
                allRooms.Add(changed.Room);
            }

            databaseHandler.InsertRoomCache(changed.Room);
        }

        private void EmitRoomUpdated(ChangedRoom changed)
        {
            Logger.Start();

            Logger.Info($"Changed room : {changed}");

            lock (locker)
            {
                allRooms.Update(changed.Room);
            }

            databaseHandler.UpdateRoomCache(changed.Room);
        }

        private void EmitRoomRemoved(ChangedRoom changed)
        {
            Logger.Start();

            Logger.Info($"Changed room : {changed}");

            lock (locker)
            {
                allRooms.Remove(changed.Room);
            }

            databaseHandler.RemoveRoomCache(changed.Room.RoomId);
        }

        /// <summary>
        /// When the added device is the logged-in screen, the placeholder location and room are
        /// withdrawn before the device is cached and announced.
        /// </summary>
        private void DeviceAdded(ChangedDevice changed)
        {
            Logger.Start();

            Logger.Info($"Changed device : {changed}");

            var thingRegistered = changed.Device.DeviceId.Equals(VconfTool.GetLoginedScreenDeviceId());

            if (thingRegistered)
            {
                EmitDeviceNearTVLocationAndRoom(thingRegistered);
            }

            lock (locker)
            {
                allDevices.Add(changed.Device);
            }

            databaseHandler.InsertDeviceCache(changed.Device);
            DeviceRegistrationStateChanged.OnNext(new Event<ChangedDevice>(changed));
        }

        /// <summary>
        /// Replaces the cached device, then treats the change as a status update when location and
        /// room are both unchanged, or as a move otherwise. Example: a device going from (L1, R1)
        /// to (L1, R2) takes the room-moved branch and raises DeviceRegistrationStateChanged.
        /// </summary>
        private async Task DeviceUpdatedAsync(ChangedDevice changed)
        {
            Logger.Start();

            Logger.Info($"Changed device : {changed}");

            var stDevice = GetDeviceById(changed.Device.DeviceId);

            // Built even when the plugin no longer knows the device; in that case every field
            // stays null and the icon check below is skipped.
            var icon = new DeviceIcon()
            {
                DeviceId = stDevice?.Id,
                Icons = new DeviceIconInfo()
                {
                    IconKey = stDevice?.Icon.Key,
                    AnimationIcon = stDevice?.Icon.AnimationUrl,
                    LastUpdateDate = stDevice?.Icon.LastUpdateDate
                }
            };

            if (stDevice != null)
            {
                // Slashes in the icon key become underscores, e.g. "a/b" becomes "a_b", before
                // IsIconKeyChanged compares it.
                icon.Icons.IconKey = icon.Icons.IconKey.Replace("/", "_");
                Logger.Info($"Device icon : {icon}");
            }
            else
            {
                Logger.Error($"stDevice is null. changed : {changed}");
            }

            var prevLocationId = changed.LocationIDBeforeChanged;
            var prevRoomId = changed.RoomIDBeforeChanged;
            var locationId = changed.Device.LocationId;
            var roomId = changed.Device.RoomId;

            lock (locker)
            {
                // The cached entry is found through DeviceEntity.Equals; when none matches, only
                // the database is updated.
                var index = allDevices.FindIndex(changed.Device.Equals);
                if (index != -1)
                {
                    allDevices[index] = changed.Device;
                }

                databaseHandler.UpdateDeviceCache(changed.Device);
            }

            // Same location and same room means only status or icon changed.
            if (prevLocationId.Equals(locationId) && prevRoomId.Equals(roomId))
            {
                Logger.Info("Device status changed cased.");

                DeviceStatusChanged.OnNext(new Event<DeviceEntity>(changed.Device));

                if (!icon.DeviceId.IsNullOrEmpty())
                {
                    if (databaseHandler.IsIconKeyChanged(icon))
                    {
                        DeviceIcon exist = databaseHandler.GetIconCache(icon.DeviceId);

                        Logger.Info($"Icon is changed. existIcon : {exist} | changedIcon : {icon}");

                        // DownloadIconIfNotExistAsync builds its own DeviceIcon from the plugin
                        // device and checks the key again before downloading.
                        await DownloadIconIfNotExistAsync(changed.Device);
                    }
                    else
                    {
                        Logger.Info($"There is no change icon.");
                    }
                }
                else
                {
                    Logger.Error($"Device icon is empty. device icon : {icon}");
                }
            }
            else if (locationId.Equals(prevLocationId))
            {
                Logger.Info("Room moved cased.");
                DeviceRegistrationStateChanged.OnNext(new Event<ChangedDevice>(changed));
            }
            else
            {
                Logger.Info("Location & Room moved cased.");
                DeviceRegistrationStateChanged.OnNext(new Event<ChangedDevice>(changed));
            }
        }

        /// <summary>
        /// When the removed device is the logged-in screen, the placeholder location and room are
        /// announced again.
        /// </summary>
        private void DeviceRemoved(ChangedDevice changed)
        {
            Logger.Start();

            Logger.Info($"Changed device : {changed}");

            var thingRegistered = changed.Device.DeviceId.Equals(VconfTool.GetLoginedScreenDeviceId());

            if (thingRegistered)
            {
                EmitDeviceNearTVLocationAndRoom(false);
            }

            lock (locker)
            {
                allDevices.Remove(changed.Device);
            }

            databaseHandler.RemoveDeviceCache(changed.Device.DeviceId);
            DeviceRegistrationStateChanged.OnNext(new Event<ChangedDevice>(changed));
        }

        /// <summary>
        /// Walks every plugin location and room and returns true at the first device whose id
        /// matches the logged-in screen id.
        /// </summary>
        private bool IsThingsRegisteredOnAccount()
        {
            var self = VconfTool.GetLoginedScreenDeviceId();

            Logger.Info("self : " + self);

            foreach (var location in STClient.Location.GetLocations())
            {
                foreach (var room in location.GetRooms())
                {
                    if (room.GetDevices().FindIndex(device => device.Id.Equals(self)) != -1)
                    {
                        Logger.Info("It is things.");
                        return true;
                    }
                }
            }

            Logger.Info("It is not things.");
            return false;
        }

        /// <summary>
        /// Sends the placeholder pair as Removed when true and as Added when false. Only
        /// subscribers see these events; the caches and database are not changed.
        /// </summary>
        private void EmitDeviceNearTVLocationAndRoom(bool thingsRegistered)
        {
            Logger.Start();

            if (thingsRegistered)
            {
                Logger.Info("Send remove nearby device location / room");

                LocationRegistrationStateChanged.OnNext(new Event<ChangedLocation>(new ChangedLocation()
                {
                    ChangeState = STElementChangeState.Removed,
                    Location = deviceNearByTVLocation
                }));

                RoomRegistrationStateChanged.OnNext(new Event<ChangedRoom>(new ChangedRoom()
                {
                    ChangeState = STElementChangeState.Removed,
                    Room = deviceNearByTVRoom
                }));
            }
            else
            {
                Logger.Info("Send add nearby device location / room");

                LocationRegistrationStateChanged.OnNext(new Event<ChangedLocation>(new ChangedLocation()
                {
                    ChangeState = STElementChangeState.Added,
                    Location = deviceNearByTVLocation
                }));

                RoomRegistrationStateChanged.OnNext(new Event<ChangedRoom>(new ChangedRoom()
                {
                    ChangeState = STElementChangeState.Added,
                    Room = deviceNearByTVRoom
                }));
            }
        }

        /// <summary>
        /// Looks up the camera, builds its streaming info and publishes it. An unknown id publishes
        /// a null event; an exception is logged and publishes nothing. As an async void handler, it
        /// is not awaited by the subscription.
        /// </summary>
        private async void EmitCameraStreamingUrlAsync(string deviceId)
        {
            Logger.Start();

            var camera = GetCameraById(deviceId);

            if (camera == null)
            {
                Logger.Error("Camera is null. Device id : " + deviceId);
                CameraStreamingUrlLoaded.OnNext(new Event<CameraStreamingUrlInfo>(null));
                return;
            }

            try
            {
                var result = await camera.GetStreamingUrlAsync();
                var cameraUrlInfo = new CameraStreamingUrlInfo()
                {
                    DeviceId = deviceId,
                    Is2WayTalkSupported = camera.IsTwoWayTalkSupported,
                    IsWebRTCSupported = camera.IsWebRtcSupported
                };

                // With an access token, StreamingUrl holds JSON that is parsed into
                // CameraStreamingUrl; without one, the raw URL is used as both in-home and
                // out-home URL.
                if (!result.AccessToken.IsNullOrEmpty())
                {
                    cameraUrlInfo.CameraStreamingUrl = JsonConvert.DeserializeObject<CameraStreamingUrl>(result.StreamingUrl);
                    cameraUrlInfo.AccessToken = result.AccessToken;
                }
                else
                {
                    cameraUrlInfo.CameraStreamingUrl = new CameraStreamingUrl()
                    {
                        InHomeUrl = result.StreamingUrl,
                        OutHomeUrl = result.StreamingUrl
                    };
                }

                if (camera.IsWebRtcSupported)
                {
                    var status = await camera.GetCapabilityStatusAsync();

                    if (status.IsSuccess)
                    {
                        Logger.Info("status json : " + status.JsonData);

                        // The capability JSON must contain supportedFeatures and stunUrl.value; if
                        // either is missing, the indexer chain throws and the catch below logs it
                        // without publishing.
                        var jObject = JObject.Parse(status.JsonData);

                        cameraUrlInfo.WebRTCStatus = new WebRTCStatus()
                        {
                            SupportedFeatures = jObject["supportedFeatures"].ToString(),
                            StunUrl = jObject["stunUrl"]["value"].ToString()
                        };
                    }
                    else
                    {
                        Logger.Error("GetCapabilityStatusAsync is failed.");
                    }
                }

                Logger.Info($"Camera streaming url : {cameraUrlInfo}");

                CameraStreamingUrlLoaded.OnNext(new Event<CameraStreamingUrlInfo>(cameraUrlInfo));
            }
            catch (Exception e)
            {
                Logger.Fatal($"Getting streaming url is failed for camera({camera})");
                Logger.Fatal(e.Message);
                Logger.Fatal(e.StackTrace);
            }
        }

        /// <summary>
        /// Finds the refrigerator in the plugin tree, downloads each inner-view image to a local
        /// file and publishes the paths with the door-open time. A missing device or failed URL
        /// request publishes null; an exception is only logged.
        /// </summary>
        private async void EmitRefrigeratorInnerViewImagesAsync(string refrigeratorId)
        {
            Logger.Start();

            var refrigerator = STClient.Location.GetLocations().SelectMany(location => location.GetRooms())
                .SelectMany(room => room.GetDevices()).Where(device => device.Id.Equals(refrigeratorId))
                .Select(device => device as IRefrigerator).FirstOrDefault();

            // Logging only; this walk is not used for the lookup above.
            STClient.Location.GetLocations().SelectMany(location => location.GetRooms())
                .SelectMany(room => room.GetDevices()).ForEach(device =>
                {
                    Logger.Info($"jdoe device : {device}");
                });

            if (refrigerator == null)
            {
                Logger.Info("refrigerator is null.");
                RefrigeratorInnerViewDataLoaded.OnNext(new Event<RefrigeratorInfo>(null));
                return;
            }

            try
            {
                var urlResult = await refrigerator.GetInnerviewUrlAsync();

                if (urlResult.IsSuccess)
                {
                    // The URL result is a JSON array of image URLs; ToList forces every download
                    // to finish before the event is published.
                    var images = JArray.Parse(urlResult.InnerviewUrl).
                                    Select(token =>
                                    {
                                        var url = token.ToString();
                                        // Each file name joins refrigeratorId, the GetGUID result
                                        // and ".jpg" under /tmp, e.g. "/tmp/abc_<guid>.jpg" for id
                                        // "abc".
                                        var localDir = "/tmp/" + refrigeratorId + "_" + GetGUID() + ".jpg";

                                        Logger.Info("url : " + url + ", path : " + localDir);

                                        return ResourceProvider.DownloadImage(token.ToString(), localDir);
                                    }).ToList();

                    RefrigeratorInnerViewDataLoaded.OnNext(new Event<RefrigeratorInfo>(
                        new RefrigeratorInfo()
                        {
                            DeviceId = refrigeratorId,
                            InnerViewImages = images,
                            CurrentDoorOpenDate = urlResult.Datetime,
                            InnerViewSupport = refrigerator.IsInsideViewSupported
                        }));
                }
                else
                {
                    RefrigeratorInnerViewDataLoaded.OnNext(new Event<RefrigeratorInfo>(null));
                }
            }
            catch (Exception e)
            {
                Logger.Fatal($"Getting refrigerator inner view is failed for camera({refrigerator})");
                Logger.Fatal("Message : " + e.Message);
                Logger.Fatal("Stack : " + e.StackTrace);
            }
        }

        /// <summary>
        /// Adapter from the Interaction stream; errors are caught inside StartScanZigbeeAsync.
        /// </summary>
        private async void StartScanDeviceAsync(Interaction _)
        {
            Logger.Start();

            await StartScanZigbeeAsync();
        }

        /// <summary>
        /// Adapter from the Interaction stream; errors are caught inside StopScanZigbeeAsync.
        /// </summary>
        private async void StopScanDeviceAsync(Interaction _)
        {
            Logger.Start();

            await StopScanZigbeeAsync();
        }

        /// <summary>
        /// Marks every cached device as Disconnected in place and publishes a clone of each, all
        /// under locker. The database cache is not changed here.
        /// </summary>
        private void NetworkDisconnected(Event.Event event_)
        {
            Logger.Start();

            lock (locker)
            {
                // Select is deferred, so each device is changed and then published one at a time
                // as ForEach enumerates.
                allDevices.Select(device =>
                {
                    device.StateText = "Disconnected";
                    device.CloudDeviceStatus = CloudDeviceStatus.Disconnected;
                    return device.Clone() as DeviceEntity;
                }).ForEach((device) =>
                {
                    DeviceStatusChanged.OnNext(new Event<DeviceEntity>(device));
                });
            }
        }

        /// <summary>
        /// Publishes the hub status even when it is null, so subscribers always get a reply to a
        /// hub status request.
        /// </summary>
        private async void EmitHubStateInfoAsync(Interaction _)
        {
            Logger.Start();

            var result = await GetHubStatusItemAsync();
            HubStatusLoaded.OnNext(new Event<HubStatus>(result));
        }
        #endregion

        #region Smart main function
        /// <summary>
        /// Reads the hub info, resolves the hub device and starts device discovery on it, passing
        /// 90. Any failure is logged and nothing is returned to the caller.
        /// </summary>
        private async Task StartScanZigbeeAsync()
        {
            Logger.Start();

            try
            {
                var result = await STClient.Service.Hub.GetInfoAsync();
                var hubStatus = JsonConvert.DeserializeObject<HubStatus>(result.HubInfoJson);

                var hub = GetHubDevice(hubStatus);

                if (hub == null)
                {
                    Logger.Error($"Hub is null.");
                    return;
                }

                var deviceDiscoveryResult = await hub.StartDeviceDiscoveryAsync(90);
                Logger.Info($"result : {deviceDiscoveryResult.IsSuccess}");
            }
            catch(Exception e)
            {
                Logger.Error("Fail to get Hub Info.");
                Logger.Error($"Message : {e.Message}");
                Logger.Error($"Stack : {e.StackTrace}");
            }
        }

        /// <summary>
        /// Same lookup as StartScanZigbeeAsync, then stops device discovery on the hub.
        /// </summary>
        private async Task StopScanZigbeeAsync()
        {
            Logger.Start();

            try
            {
                var result = await STClient.Service.Hub.GetInfoAsync();
                var hubStatus = JsonConvert.DeserializeObject<HubStatus>(result.HubInfoJson);

                var hub = GetHubDevice(hubStatus);

                if (hub == null)
                {
                    Logger.Error($"Hub is null.");
                    return;
                }

                var deviceDiscoveryResult = await hub.StopDeviceDiscoveryAsync();
                Logger.Info($"result : {deviceDiscoveryResult.IsSuccess}");
            }
            catch(Exception e)
            {
                Logger.Error("Fail to get Hub Info.");
                Logger.Error($"Message : {e.Message}");
                Logger.Error($"Stack : {e.StackTrace}");
            }
        }

        /// <summary>
        /// Returns null when no hub status was parsed, when no plugin device has the hub id, or
        /// when that device is not an IHub.
        /// </summary>
        private Tizen.TV.GarvaVel.IHub GetHubDevice(HubStatus hubStatus)
        {
            if (hubStatus == null)
            {
                Logger.Error("Hub is not onboarded.");
                return null;
            }

            var device = GetDeviceById(hubStatus.HubDeviceId);

            if (device == null)
            {
                Logger.Error($"There is no hub device for deviceId({hubStatus.HubDeviceId}).");
                return null;
            }

            return device as Tizen.TV.GarvaVel.IHub;
        }

        /// <summary>
        /// Adapter for MoveDevicesRequested; the bool result of the public overload is discarded.
        /// </summary>
        private async void MoveDevicesAsync((List<string>, string, string) tuple) => await MoveDevicesAsync(tuple.Item1, tuple.Item2, tuple.Item3);

        /// <summary>
        /// Renames the device through the plugin; the cached name is not changed here.
        /// </summary>
        private async void RenameDeviceAsync((string, string) tuple)
        {
            Logger.Start();

            var (deviceId, deviceName) = tuple;
            
            var device = STClient.Location.GetLocations().SelectMany(location => location.GetRooms())
                             .SelectMany(room => room.GetDevices()).FirstOrDefault(device => device.Id.Equals(deviceId));

            if (device == null)
            {
                Logger.Error($"There is no device for deviceId({deviceId}).");
                return;
            }

            var prevDeviceName = device.Name;
            await device.ChangeNameAsync(deviceName);
            Logger.Info($"Device({deviceId}) name is changed. From {prevDeviceName} to {deviceName}.");
        }

        /// <summary>
        /// Deletes the room from the first plugin location that contains a room with this id.
        /// </summary>
        private async void RemoveRoomAsync(string roomId)
        {
            Logger.Start();

            var location = STClient.Location.GetLocations().FirstOrDefault(location =>
            {
                return location.GetRooms().FirstOrDefault(room => room.Id.Equals(roomId)) != null;
            });

            if (location == null)
            {
                Logger.Error($"There is no location for roomId({roomId}).");
                return;
            }

            await location.DeleteRoomAsync(roomId);
            Logger.Info($"Room({roomId}) is removed.");
        }

        /// <summary>
        /// Deletes the device through the first plugin location that contains a device with this
        /// id.
        /// </summary>
        private async void RemoveDeviceAsync(string deviceId)
        {
            Logger.Start();

            var location = STClient.Location.GetLocations().FirstOrDefault(location =>
            {
                return location.GetRooms().SelectMany(room => room.GetDevices()).FirstOrDefault(device => device.Id.Equals(deviceId)) != null;
            });

            if (location == null)
            {
                Logger.Error($"There is no location for deviceId({deviceId}).");
                return;
            }

            await location.DeleteDeviceAsync(deviceId);
            Logger.Info($"Device({deviceId}) is removed.");
        }
        #endregion

        #region Convert
        /// <summary>
        /// Copies the plugin location's fields; the near-TV and last-location flags keep their
        /// defaults.
        /// </summary>
        private LocationEntity Convert(ILocation stLocation)
        {
            return new LocationEntity()
            {
                LocationId = stLocation.Id,
                Name = stLocation.Name,
                OwnerName = stLocation.OwnerName,
                PermissionType = ConvertPermissionType(stLocation),
            };
        }

        /// <summary>
        /// A plugin room with an empty Id is the location's unassigned bucket: it takes the
        /// LocationId as RoomId, gets an empty name and IsNoRoomAssigned true. Example: Id "" with
        /// LocationId "L1" gives RoomId "L1".
        /// </summary>
        private RoomEntity Convert(IRoom stRoom)
        {
            return new RoomEntity()
            {
                RoomId = stRoom.Id.IsNullOrEmpty() ? stRoom.LocationId : stRoom.Id,
                Name = stRoom.Id.IsNullOrEmpty() ? "" : stRoom.Name,
                LocationId = stRoom.LocationId,
                LocationName = databaseHandler.GetLocationName(stRoom.LocationId),
                IsNoRoomAssigned = stRoom.Id.IsNullOrEmpty()
            };
        }

        /// <summary>
        /// Copies plugin device fields and maps their enums. RoomId falls back to LocationId when
        /// the device has no room; RoomName and IconInfo are read from the database caches, and
        /// DeviceService is set to UnknownService for every device.
        /// </summary>
        private DeviceEntity Convert(IDevice stDevice)
        {
            return new DeviceEntity()
            {
                DeviceId = stDevice.Id,
                RoomId = stDevice.RoomId.IsNullOrEmpty() ? stDevice.LocationId : stDevice.RoomId,
                RoomName = databaseHandler.GetRoomName(stDevice.RoomId.IsNullOrEmpty() ? stDevice.LocationId : stDevice.RoomId),
                LocationId = stDevice.LocationId,
                Name = stDevice.Name,
                NickName = stDevice.NickName,
                SubDeviceType = stDevice.SubDeviceType,
                CoreDeviceNetworkType = stDevice.CoreDeviceNetworkType,
                CoreDeviceType = stDevice.CoreDeviceType,
                IconUrlInUIMeta = stDevice.IconUrl,
                DeviceService = DeviceService.UnknownService,
                DeviceType = stDevice.DeviceType.GetDeviceType(),
                ActiveState = stDevice.ActiveState.GetActiveState(),
                RunningState = stDevice.RunningState,
                CloudDeviceStatus = stDevice.CloudState.GetCloudDeviceStatus(),
                DeviceControlType = stDevice.ControlType.GetDeviceControlType(),
                Controllable = stDevice.Controllable,
                ActionState = stDevice.ActionState.GetActionState(),
                StateText = stDevice.StateText,
                ServerDpUri = stDevice.ServerDpUri,
                IconInfo = databaseHandler.GetIconCache(stDevice.Id),
                RefrigeratorInfo = new RefrigeratorInfo()
                {
                    InnerViewSupport = TryGetInnerViewSupport(stDevice)
                }
            };
        }

        /// <summary>
        /// Owners map to Owner. For members, empty permission JSON maps to FullAccessMember;
        /// otherwise the Read flag on location permissions decides between full and limited access.
        /// </summary>
        private LocationPermissionType ConvertPermissionType(ILocation stLocation)
        {
            if (stLocation.IsOwner)
            {
                return LocationPermissionType.Owner;
            }
            else
            {
                if (stLocation.Permission.JsonData.IsNullOrEmpty())
                {
                    return LocationPermissionType.FullAccessMember;
                }
                else
                {
                    return stLocation.Permission.Locations.HasFlag(PermissionType.Read) ? LocationPermissionType.FullAccessMember : LocationPermissionType.LimitedAccessMember;
                }
            }
        }
        #endregion

        #region Feature
        /// <summary>
        /// Walks the live plugin tree rather than the cache and returns null when no device with
        /// the id is an ICamera.
        /// </summary>
        private ICamera GetCameraById(string deviceId)
        {
            return STClient.Location.GetLocations().SelectMany(location => location.GetRooms())
                .SelectMany(room => room.GetDevices()).Where(device => device.Id.Equals(deviceId) && device is ICamera)
                .Select(device => device as ICamera).FirstOrDefault();
        }

        /// <summary>
        /// False for anything that is not an IRefrigerator.
        /// </summary>
        private bool TryGetInnerViewSupport(Tizen.TV.GarvaVel.IDevice stDevice)
        {
            return ((stDevice as IRefrigerator)?.IsInsideViewSupported ?? false);
        }
        #endregion

        #region Local utility
        /// <summary>
        /// Scans the cached rooms under locker; an unknown room id gives an empty string.
        /// </summary>
        private string FindParentLocation(string roomId)
        {
            Logger.Start();

            lock (locker)
            {
                foreach (var room in allRooms)
                {
                    if (room.RoomId.Equals(roomId))
                    {
                        return room.LocationId;
                    }
                }
            }

            Logger.Fatal($"There is no location item that contains roomId({roomId}).");
            return string.Empty;
        }

        /// <summary>
        /// Reads the cached device under locker and returns its (LocationId, RoomId), or ("", "")
        /// when the id is not cached.
        /// </summary>
        private (string, string) FindParentLocationAndRoom(string deviceId)
        {
            Logger.Start();

            DeviceEntity result;

            lock (locker)
            {
                result = allDevices.FirstOrDefault(device => device.DeviceId.Equals(deviceId));
            }

            if (result == null)
            {
                Logger.Error($"There is no device for deviceId({deviceId}).");
                return new ValueTuple<string, string>(string.Empty, string.Empty);
            }

            Logger.Info($"Finded. Location : {result.LocationId}, Room : {result.RoomId}");
            return new ValueTuple<string, string>(result.LocationId, result.RoomId);
        }
        #endregion

        /// <summary>
        /// Makes Dispose run only once.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// Only the disposing path releases the dispose bag; either path marks the instance as
        /// disposed.
        /// </summary>
        internal void Dispose(bool disposing)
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

        /// <summary>
        /// Assigned in the constructor and replaced in place afterwards; see locker.
        /// </summary>
        private HashSet<LocationEntity> allLocations;
        private HashSet<RoomEntity> allRooms;
        private List<DeviceEntity> allDevices;

        /// <summary>
        /// Latest source from FetchingDatas, or null before the first fetch, hence the
        /// null-conditional uses.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// The icon batch started by DownloadIconsAsync, which Close waits on.
        /// </summary>
        private Task downloadTask;
    }
}
