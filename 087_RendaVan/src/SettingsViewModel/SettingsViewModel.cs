/*
 * Keeps a cache of devices by location and room, plus caches of scenes and favorites, for a
 * settings screen, and fills them from the shared SmartThingsViewModel. Run stores a
 * synchronization context and calls Bind, which subscribes to that view model's streams. Each
 * change is delivered on the context, applied to allDevices, AllScenes or allFavorites by an
 * Added/Updated/Removed handler, and then republished on this class's own subjects or UX events.
 * Query methods read the caches for CurrentSelectedLocation, while other methods pass straight
 * through to STClient services for hub, notification, Wi-Fi locker and favorite-migration
 * settings. GetInstance returns one shared instance and builds a new one after the old one is
 * disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Observable.Aliases;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using RendaVan.Common;
using RendaVan.Event;
using RendaVan.STModel;
using RendaVan.STViewModel;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using Tizen.Applications;
using Tizen.TV.Service.IoT.Sensor;
using Tizen.TV.GarvaVel;
using ICamera = Tizen.TV.GarvaVel.ICamera;
using Things = ZenlaLix.Enum.Things;
using ILocation = Tizen.TV.GarvaVel.ILocation;
namespace RendaVan.SettingsViewModel
{
    public partial class SettingsViewModel : IDisposable
    {
        /// <summary>
        /// The Lazy wrapper is replaced by GetInstance whenever the current instance reports
        /// IsDisposed. Callers that kept a reference to the earlier instance still hold the
        /// disposed object.
        /// </summary>
        private static Lazy<SettingsViewModel> instance;
        /// <summary>
        /// Each Bind pipeline that uses SubscribeOn subscribes on a thread from this scheduler.
        /// Their ObserveOn(context) step then moves delivery back to the stored synchronization
        /// context.
        /// </summary>
        private NewThreadScheduler scheduler = new NewThreadScheduler();
        /// <summary>
        /// Nested cache: Location key, then Room key, then that room's devices.
        /// DeviceCacheListLoaded replaces it as a whole, and the change handlers then edit it in
        /// place. Several handlers look keys up with Location, Room or Device objects built from an
        /// id alone, so those lookups only hit when the types' equality compares ids.
        /// </summary>
        public Dictionary<Location, Dictionary<Room, List<Device>>> allDevices = new Dictionary<Location, Dictionary<Room, List<Device>>>();
        /// <summary>
        /// Both align counters start at 1 and only grow, in GetFavoriteItem. There each becomes one
        /// more than the larger of itself and the found favorite's AlignOrder; for example, 1 and
        /// an AlignOrder of 5 give 6.
        /// </summary>
        public int deviceAlignOrder = 1;
        public int sceneAlignOrder = 1;

        /// <summary>
        /// Owns every subject created in Init and every subscription made in Bind, so one Dispose
        /// call releases them together.
        /// </summary>
        private readonly DisposeBag disposeBag = new DisposeBag();
        /// <summary>
        /// Set only by Dispose(bool). It is read through IsDisposed, which GetInstance uses to
        /// decide whether to build a fresh instance.
        /// </summary>
        private bool disposedValue;
        /// <summary>
        /// Taken once when the field is initialised. It is the source of every cache stream in Bind
        /// and the target of the favorite add and remove calls.
        /// </summary>
        private SmartThingsViewModel vm = SmartThingsViewModel.GetInstance(false);
        /// <summary>
        /// Null until Run stores it. Bind's ObserveOn steps and the Send calls in the client event
        /// handlers deliver work through it, and the null-conditional Send calls skip forwarding
        /// while it is null.
        /// </summary>
        private TizenSynchronizationContext context;
        /// <summary>
        /// Becomes true only in OnServiceStateChanged for the SmartThings service, after the push
        /// device list has been fetched and a hub status request has been signalled. No method here
        /// sets it back to false.
        /// </summary>
        public bool STServiceAvailable;
        /// <summary>
        /// Becomes true when OnServiceStateChanged reports the Hub service as available, and is
        /// read back through IsHubSVCAvailable.
        /// </summary>
        private bool hubsvcavailable;
        /// <summary>
        /// Holds the last Allow/Deny value read by GetWifiLockerUserSettingAsync and stays false
        /// until a successful read.
        /// </summary>
        private bool wifiLockerUser;

        /// <summary>
        /// Private backing delegate for the HubUpdated event. OnHubUpdatedStatus raises it on the
        /// stored context.
        /// </summary>
        private event EventHandler<HubUpdatedArgs> hubUpdated;
        /// <summary>
        /// Private backing delegate for PushNotificationUpdated. OnNotificationUpdated raises it
        /// after the blocked-device list is refreshed.
        /// </summary>
        private event EventHandler<NotificationUpdatedArgs> pushNotificationUpdated;

        /// <summary>
        /// Raised with the new wifiLockerUser value after every successful read in
        /// GetWifiLockerUserSettingAsync.
        /// </summary>
        public event Action<bool> WifiSettingsEvent;
        public event Action<UserAccount> SSOChangeEvent;
        /// <summary>
        /// The argument is 0 after the device cache loads or favorites are found for the current
        /// location, and 1 after a favorite migration status has been added.
        /// </summary>
        public event Action<int> UXUpdateEvent;

        /// <summary>
        /// Scenes grouped by location id string. SceneCacheLoaded replaces the whole dictionary,
        /// and the scene handlers edit the per-location lists in place.
        /// </summary>
        public Dictionary<string, List<Scene>> AllScenes { get; private set; } = new Dictionary<string, List<Scene>>();

        /// <summary>
        /// Each subject is pushed only after the matching cache has been updated, so subscribers
        /// that query this class from their handler see the new state.
        /// </summary>
        private Subject<ChangedRoom> roomRegistrationStateChanged;
        private Subject<ChangedDevice> deviceRegistrationStateChanged;
        private Subject<ChangedScene> sceneRegistrationStateChanged;
        private Subject<List<ChangedFavorite>> favoriteRegistrationStateChanged;
        private Subject<Device> deviceStatusChanged;
        private Subject<DeviceIcon> deviceIconDownloaded;
        private Subject<SceneIcon> sceneIconDownloaded;

        /// <summary>
        /// Favorites by location id, then by FavoriteType, then as a list. FavoriteCacheLoaded
        /// merges into it and the favorite handlers edit it; UserAccountChanged clears it.
        /// </summary>
        private Dictionary<string, Dictionary<FavoriteType, List<Favorite>>> allFavorites = new Dictionary<string, Dictionary<FavoriteType, List<Favorite>>>();


        /// <summary>
        /// AddFavoriteItem pushes requests here and Bind's subscription performs them on the
        /// context. A Subject keeps no values for later subscribers, so anything pushed before Run
        /// has bound the subscription is dropped.
        /// </summary>
        private Subject<(string memberId, FavoriteType favoriteType)> addFavoriteRequested = new Subject<(string memberId, FavoriteType favoriteType)>();
        /// <summary>
        /// Same pattern as addFavoriteRequested, carrying a favorite id for removal.
        /// </summary>
        private Subject<string> removeFavoriteRequested = new Subject<string>();


        /// <summary>
        /// The subjects are exposed only as IObservable, so outside code can subscribe but cannot
        /// push values.
        /// </summary>
        public IObservable<ChangedRoom> RoomRegistrationStateChanged => roomRegistrationStateChanged;
        public IObservable<ChangedDevice> DeviceRegistrationStateChanged => deviceRegistrationStateChanged;
        public IObservable<ChangedScene> SceneRegistrationStateChanged => sceneRegistrationStateChanged;
        public IObservable<List<ChangedFavorite>> FavoriteRegistrationStateChanged => favoriteRegistrationStateChanged;
        public IObservable<Device> DeviceStatusChanged => deviceStatusChanged;
        public IObservable<DeviceIcon> DeviceIconDownloaded => deviceIconDownloaded;
        public IObservable<SceneIcon> SceneIconDownloaded => sceneIconDownloaded;
        public bool IsDisposed => disposedValue;

        /// <summary>
        /// Starts as an empty Location. It is replaced by a device cache load or a location
        /// selection, and set to null by an account change; every query method checks it for null
        /// first.
        /// </summary>
        public Location CurrentSelectedLocation { get; private set; } = new Location();

        /// <summary>
        /// Null until GetFavoriteMigrationStatusAsync runs, which then holds at most one result,
        /// for the location that was current at that call.
        /// </summary>
        public List<FavoriteMigrationStatusResult> FavoriteMigrationStatusList { get; private set; }

        /// <summary>
        /// Read again from ThingsController on every access, so it can differ between calls and can
        /// be null; Bind and Dispose check it before touching its events.
        /// </summary>
        public IClient STClient => ThingsController.GetInstance().STClient;

        /// <summary>
        /// Blocked device ids from the notification status service.
        /// SetThirdPartyBlockDeviceListAsync extends it and sends the whole list back.
        /// </summary>
        public List<string> BlockedDeviceList { get; private set; }

        public bool IsHubSVCAvailable()
        {
            return hubsvcavailable;
        }

        public bool IsWIFILockerEnable()
        {
            return wifiLockerUser;
        }

        /// <summary>
        /// Favorite sync state is kept by the shared view model; this method and the setter below
        /// only forward to it.
        /// </summary>
        public bool IsFavoriteSyncOn()
        {
            return vm.IsFavoriteSyncOn();
        }

        public void SetFavoriteSyncState(bool syncState)
        {
            vm.SetFavoriteSyncState(syncState);
        }

        public (string, string) GetSelfTVLocationAndRoom()
        {
            return vm.GetSelfTVLocationAndRoom();
        }

        /// <summary>
        /// Explicit accessors forward subscriptions to the private hubUpdated delegate, which is
        /// raised only from OnHubUpdatedStatus.
        /// </summary>
        public event EventHandler<HubUpdatedArgs> HubUpdated
        {
            add
            {
                hubUpdated += value;
            }
            remove
            {
                hubUpdated -= value;
            }
        }

        /// <summary>
        /// Explicit accessors forward subscriptions to the private pushNotificationUpdated
        /// delegate, which is raised only from OnNotificationUpdated.
        /// </summary>
        public event EventHandler<NotificationUpdatedArgs> PushNotificationUpdated
        {
            add
            {
                pushNotificationUpdated += value;
            }
            remove
            {
                pushNotificationUpdated -= value;
            }
        }

        /// <summary>
        /// Builds a new Lazy when there is none or the current instance is disposed. Reading Value
        /// runs the private constructor on first use, so the returned instance has its subjects but
        /// is bound to nothing until Run is called.
        /// </summary>
        public static SettingsViewModel GetInstance()
        {
            if (SettingsViewModel.instance == null || SettingsViewModel.instance.Value.IsDisposed)
            {
                Logger.Info("Settings is disposed. Create new View Model..");
                SettingsViewModel.instance = new Lazy<SettingsViewModel>(() =>
                {
                    return new SettingsViewModel();
                });
            }

            return SettingsViewModel.instance.Value;
        }

        /// <summary>
        /// The constructor only prepares the subjects. Subscriptions and client events are attached
        /// later by Run.
        /// </summary>
        private SettingsViewModel()
        {
            disposedValue = false;
            Init();
        }

        /// <summary>
        /// Subjects are recreated on every construction and handed to disposeBag, so Dispose
        /// releases them with the subscriptions.
        /// </summary>
        private void Init()
        {
            roomRegistrationStateChanged = new Subject<ChangedRoom>();
            deviceRegistrationStateChanged = new Subject<ChangedDevice>();
            sceneRegistrationStateChanged = new Subject<ChangedScene>();
            favoriteRegistrationStateChanged = new Subject<List<ChangedFavorite>>();
            deviceStatusChanged = new Subject<Device>();
            deviceIconDownloaded = new Subject<DeviceIcon>();
            sceneIconDownloaded = new Subject<SceneIcon>();

            disposeBag.Add(roomRegistrationStateChanged);
            disposeBag.Add(deviceRegistrationStateChanged);
            disposeBag.Add(sceneRegistrationStateChanged);
            disposeBag.Add(favoriteRegistrationStateChanged);
            disposeBag.Add(deviceStatusChanged);
            disposeBag.Add(deviceIconDownloaded);
            disposeBag.Add(sceneIconDownloaded);
        }

        /// <summary>
        /// Run must get the context that UI updates should arrive on. The context is stored before
        /// Bind because every ObserveOn in Bind captures the field's value at that moment.
        /// </summary>
        public void Run(TizenSynchronizationContext context)
        {
            Logger.Start();

            this.context = context;

            // Each call binds again, attaching another set of client handlers and subscriptions.
            Bind();
        }

        private void Bind()
        {
            Logger.Start();

            // Client events are hooked only if a client exists at this moment; with a null client,
            // this instance receives no service, hub or notification events.
            if (STClient != null)
            {
                STClient.ServiceStateChanged += OnServiceStateChanged;
                STClient.HubUpdated += OnHubUpdatedStatus;
                STClient.NotificationUpdated += OnNotificationUpdated;
            }

            // An exception while building the pipelines is only logged, and the subscriptions
            // already added before it stay active.
            try
            {
                // Account changes have no SubscribeOn step; they are observed directly on the
                // context.
                disposeBag.Add(vm.UserAccountStateChanged
                .ObserveOn(context)
                .Subscribe(UserAccountChanged)
                );

                // The selection stream carries an interaction object, and Select hands only its
                // Arg on to LocationSelected.
                disposeBag.Add(vm
                    .LocationSelected
                    .SubscribeOn(scheduler)
                    .Select(
                        (interaction) => { return interaction?.Arg; })
                    .ObserveOn(context)
                    .Subscribe(LocationSelected)
                );

                disposeBag.Add(vm
                    .LocationRegistrationStateChanged
                    .SubscribeOn(scheduler)
                    .ObserveOn(context)
                    .Subscribe(LocationChanged)
                );

                disposeBag.Add(vm
                    .RoomRegistrationStateChanged
                    .SubscribeOn(scheduler)
                    .ObserveOn(context)
                    .Subscribe(RoomChanged)
                );

                // A full device cache load sets both the selected location and allDevices from the
                // same tuple, so queries see a consistent pair.
                disposeBag.Add(vm
                    .DeviceCacheListLoaded
                    .SubscribeOn(scheduler)
                    .ObserveOn(context)
                    .Subscribe((tuple) =>
                    {
                        (Location location, Dictionary<Location, Dictionary<Room, List<Device>>> data) = tuple;

                        CurrentSelectedLocation = location;
                        allDevices = data;

                        // Must come after the assignment above, because it strips the logged-in TV
                        // from the newly loaded dictionary rather than the old one.
                        RemoveSelfScreen();

                        // Code 0 tells the UI that device data for the selected location was
                        // reloaded.
                        UXUpdateEvent?.Invoke(0);
                    })
                );

                // Changes about the logged-in screen's own device id are dropped, so incremental
                // updates never put this TV back into the cache that RemoveSelfScreen cleaned.
                disposeBag.Add(vm
                    .DeviceRegistrationStateChanged
                    .SubscribeOn(scheduler)
                    .Filter(changed => { return !changed.Device.DeviceId.Equals(VconfTool.GetLoginedScreenDeviceId()); })
                    .ObserveOn(context)
                    .Subscribe(DeviceChanged)
                );

                // Same self-device filter as above, applied to status updates, so the own TV never
                // reaches DeviceStatusUpdated.
                disposeBag.Add(vm
                    .DeviceStatusChanged
                    .SubscribeOn(scheduler)
                    .Filter(changed => { return !changed.DeviceId.Equals(VconfTool.GetLoginedScreenDeviceId()); })
                    .ObserveOn(context)
                    .Subscribe(DeviceStatusUpdated)
                );

                disposeBag.Add(vm
                    .DeviceIconDownloaded
                    .SubscribeOn(scheduler)
                    .ObserveOn(context)
                    .Subscribe(IconDownloaded)
                );

                disposeBag.Add(vm
                    .SceneCacheListLoaded
                    .SubscribeOn(scheduler)
                    .ObserveOn(context)
                    .Subscribe(SceneCacheLoaded)
                );

                disposeBag.Add(vm
                    .SceneRegistrationStateChanged
                    .SubscribeOn(scheduler)
                    .ObserveOn(context)
                    .Subscribe(SceneRegistrationChanged)
                );

                disposeBag.Add(vm
                    .SceneIconDownloaded
                    .SubscribeOn(scheduler)
                    .ObserveOn(context)
                    .Subscribe(SceneIconDownload)
                );

                // The cache stream delivers a (location, favorites) tuple, which is split into the
                // two arguments.
                disposeBag.Add(vm
                    .FavoriteCacheListLoaded
                    .SubscribeOn(scheduler)
                    .ObserveOn(context)
                    .Subscribe(arg =>
                {
                    FavoriteCacheLoaded(arg.Item1, arg.Item2);
                }));

                // Each change in a batch is applied to allFavorites first, and only then is the
                // whole batch republished once.
                disposeBag.Add(vm
                    .FavoriteRegistrationStateChanged
                    .SubscribeOn(scheduler)
                    .ObserveOn(context)
                    .Subscribe(list =>
                    {
                        list.ForEach(FavoriteRegistrationChanged);

                        favoriteRegistrationStateChanged.OnNext(list);
                    })
                );

                // The async lambda runs as fire-and-forget, so Rx does not wait for one request to
                // finish before starting the next. The result is only logged and allFavorites is
                // not touched here.
                disposeBag.Add(addFavoriteRequested.ObserveOn(context).Subscribe(async (tuple) =>
                {
                    (bool result, ErrorCode errorCode) = await vm.AddFavoriteItemAsync(tuple.favoriteType, tuple.memberId);

                    Logger.Info($"add favorite result : {(result, errorCode)}");
                }));

                // Same handling as adds: awaited inside a fire-and-forget lambda, with the outcome
                // only logged.
                disposeBag.Add(removeFavoriteRequested.ObserveOn(context).Subscribe(async (favoriteId) =>
                {
                    (bool result, ErrorCode errorCode) = await vm.RemoveFavoriteItemAsync(favoriteId);

                    Logger.Info($"remove favorite result : {result} | errorCode : {errorCode}");
                }));

                // The request subjects are created at field initialisation, not in Init, so they
                // are added to disposeBag here.
                disposeBag.Add(addFavoriteRequested);
                disposeBag.Add(removeFavoriteRequested);
            }
            catch (Exception e)
            {
                Logger.Error("Error Happened : " + e.Message);
            }
        }

        // When UserAccount state is changed which means user signed-in, out, suspended etc.
        // In this case, vm clear current data(CloudDevice, cloudRoom, AllFavorites)
        private void UserAccountChanged(UserAccount userAccount)
        {
            Logger.Start();

            SSOChangeEvent?.Invoke(userAccount);

            // With the selection null, every query below returns its empty default until a device
            // cache load or location selection sets it again.
            CurrentSelectedLocation = null;
            allDevices?.Clear();
            allFavorites?.Clear();
        }

        /// <summary>
        /// Removes the logged-in TV from every room of every location in allDevices.
        /// </summary>
        private void RemoveSelfScreen()
        {
            Logger.Start();

            // The Device is built from an id alone, so RemoveAll matches cached devices through
            // Device equality on that id.
            Device self = new Device(VconfTool.GetLoginedScreenDeviceId());

            //Remove self from current devices list
            allDevices
                .SelectMany((kv) => kv.Value)
                .ForEach(kv => { kv.Value.RemoveAll(self.Equals); });
        }

        /// <summary>
        /// Applies a selection coming from the shared view model.
        /// </summary>
        private void LocationSelected(Location selectedLocation)
        {
            Logger.Start();

            Logger.Info($"currentSelectedLocationItem : [{CurrentSelectedLocation}] - Selected location : [{selectedLocation}]");

            // Equal selections are ignored. After an account change the current value is null, so
            // any non-null selection differs and is taken.
            if (!selectedLocation.Equals(CurrentSelectedLocation))
            {
                CurrentSelectedLocation = selectedLocation;
                // The selection is kept even when no devices are cached for it. Queries that index
                // allDevices with it then throw inside their own try blocks and return their
                // defaults.
                if (!allDevices.ContainsKey(CurrentSelectedLocation))
                {
                    Logger.Error($"There is no deivces for selected location item({CurrentSelectedLocation}).");
                }
            }
        }

        /// <summary>
        /// Only Added, Updated and Removed are handled; any other state leaves the cache unchanged.
        /// Location changes are not republished by this class.
        /// </summary>
        private void LocationChanged(ChangedLocation changed)
        {
            Logger.Start();

            switch (changed.ChangeState)
            {
                case STElementChangeState.Added:
                    LocationAdded(changed);
                    break;

                case STElementChangeState.Updated:
                    LocationUpdated(changed);
                    break;

                case STElementChangeState.Removed:
                    LocationRemoved(changed);
                    break;
            }
        }

        // Add new element to cache
        private void LocationAdded(ChangedLocation changed)
        {
            Logger.Start();

            // A new location starts with an empty room map. A duplicate key leaves the existing
            // rooms in place and only logs an error.
            Location location = changed.Location;

            //Add new location to location cache list
            if (allDevices.TryAdd(location, new Dictionary<Room, List<Device>>()))
            {
                Logger.Info($"Location is added. Location : {location}");
            }
            else
            {
                Logger.Error($"Location is already added. Location : {location}");
            }
        }

        // Update existing element in cache
        private void LocationUpdated(ChangedLocation changed)
        {
            Logger.Start();

            Location location = changed.Location;

            //Replace new location value to location key
            if (allDevices.TryGetValue(location, out Dictionary<Room, List<Device>> devices))
            {
                // Dictionary keeps its original key object when only the value is set, so removing
                // and adding again is what puts the updated Location instance in as the key while
                // keeping its rooms.
                allDevices.Remove(location);
                allDevices.Add(location, devices);

                Logger.Info($"Location is updated. Location : {location}");
            }
            else
            {
                Logger.Error($"There is no devices for location({location}).");
            }
        }

        // Remove existing from cache
        private void LocationRemoved(ChangedLocation changed)
        {
            Logger.Start();

            // All rooms and devices under the location go with it. Remove on a missing key does
            // nothing, and CurrentSelectedLocation is not changed even if it was this location.
            Location location = changed.Location;

            //Remove location to location cache list
            allDevices.Remove(location);
            Logger.Info($"Location is removed. Location : {location}");
        }

        /// <summary>
        /// Every room change updates the cache, but only rooms in the selected location are
        /// republished.
        /// </summary>
        private void RoomChanged(ChangedRoom changed)
        {
            Logger.Start();

            switch (changed.ChangeState)
            {
                case STElementChangeState.Added:
                    RoomAdded(changed);
                    break;

                case STElementChangeState.Updated:
                    RoomUpdated(changed);
                    break;

                case STElementChangeState.Removed:
                    RoomRemoved(changed);
                    break;
            }

            // With no selected location the comparison is against null, so nothing is published.
            if (changed.Room.LocationId.Equals(CurrentSelectedLocation?.LocationId))
            {
                roomRegistrationStateChanged.OnNext(changed);
            }
        }

        /// <summary>
        /// Adds the room with an empty device list.
        /// </summary>
        private void RoomAdded(ChangedRoom changed)
        {
            Logger.Start();

            Room room = changed.Room;
            // The location key is built from the id alone and must match a cached key by equality.
            Location location = new Location(room.LocationId);

            // A room whose location is not cached, or a room already present, is ignored without
            // an error.
            if (allDevices.TryGetValue(location, out Dictionary<Room, List<Device>> devices))
            {
                if (devices.TryAdd(room, new List<Device>()))
                {
                    Logger.Info($"Room is added. Room : {room}");
                }
            }
        }

        /// <summary>
        /// Swaps in the updated Room object as the key while keeping its device list.
        /// </summary>
        private void RoomUpdated(ChangedRoom changed)
        {
            Logger.Start();

            Room room = changed.Room;
            Location location = new Location(room.LocationId);

            if (allDevices.TryGetValue(location, out Dictionary<Room, List<Device>> devices))
            {
                // The indexer requires the room to be present under the location already.
                List<Device> items = devices[room];

                // Remove followed by TryAdd is what makes the dictionary store the new Room
                // instance as the key, for the same reason as in LocationUpdated.
                devices.Remove(room);
                if (devices.TryAdd(room, items))
                {
                    Logger.Info($"Room is updated. Room : {room}");
                }
            }
            else
            {
                Logger.Error($"There is no location key({location}).");
            }
        }

        /// <summary>
        /// Removes the room together with every device listed in it.
        /// </summary>
        private void RoomRemoved(ChangedRoom changed)
        {
            Logger.Start();

            Room room = changed.Room;
            Location location = new Location(room.LocationId);

            if (allDevices.TryGetValue(location, out Dictionary<Room, List<Device>> devices))
            {
                devices.Remove(room);

                Logger.Info($"Room is removed. Room : {room}");
            }
            else
            {
                Logger.Error($"There is no location key({location}).");
            }
        }

        /// <summary>
        /// The cache is updated first, and the change is then republished for every location, not
        /// only the selected one.
        /// </summary>
        private void DeviceChanged(ChangedDevice changed)
        {
            Logger.Start();

            switch (changed.ChangeState)
            {
                case STElementChangeState.Added:
                    DeviceAdded(changed);
                    break;

                case STElementChangeState.Updated:
                    DeviceUpdated(changed);
                    break;

                case STElementChangeState.Removed:
                    DeviceRemoved(changed);
                    break;
            }

            deviceRegistrationStateChanged.OnNext(changed);
        }

        /// <summary>
        /// Places a new device in its cached location and room.
        /// </summary>
        private void DeviceAdded(ChangedDevice changed)
        {
            Logger.Start();

            Device cloudDevice = changed.Device;

            (Location location, Room room, _) = Find(cloudDevice);

            // These ids are read only for logging and for the roomId fallback below.
            string locationId = cloudDevice.LocationId;
            string roomId = cloudDevice.RoomId;

            Logger.Info($"Device is added. Device : {cloudDevice} (LocationId : {locationId}, RoomId : {roomId})");

            // When the device is not already cached, its placement comes from the first room key
            // whose equality matches its RoomId, searched across all locations.
            if (location == null || room == null)
            {
                (location, room) = Find(roomId);
            }

            // A device whose room is not cached at all is not stored, but DeviceChanged still
            // publishes the change.
            if (location != null && room != null)
            {
                allDevices?[location]?[room]?.Add(cloudDevice);
            }

            if (!IsInCurrentLocation(cloudDevice))
            {
                Logger.Info($"Device({cloudDevice.Name}({cloudDevice.DeviceId})) is not in current location({CurrentSelectedLocation})");
                return;
            }
        }

        /// <summary>
        /// Moves a device from its previous location and room to its current ones.
        /// </summary>
        private void DeviceUpdated(ChangedDevice changed)
        {
            Logger.Start();

            Device device = changed.Device;

            string locationBeforeChanged = changed.LocationIDBeforeChanged;
            // Cached keys are preferred; otherwise keys built from the ids alone are used, and
            // these still match cached entries through equality.
            Location locationKeyBefore = FindLocation(locationBeforeChanged) ?? new Location(locationBeforeChanged);

            string roomBeforeChanged = changed.RoomIDBeforeChanged;
            // Because of these fallbacks, both earlier keys are non-null, so the removal block
            // below always runs.
            Room roomKeyBefore = FindRoom(roomBeforeChanged) ?? new Room(roomBeforeChanged);

            string locationId = device.LocationId;
            Location curLocationKey = FindLocation(locationId);

            string roomId = device.RoomId;
            Room curRoomKey = FindRoom(roomId);

            Logger.Info($"Changed device : {changed}");
            Logger.Info($"Changed device previous : (location : {locationBeforeChanged} (room : {roomBeforeChanged}))");
            Logger.Info($"Changed device current : (location : {locationId} (room : {roomId}))");

            /* Update data */
            List<Device> deviceList = null;
            // Removing first means that a device whose new keys are missing ends up absent from
            // the cache instead of staying in its old room.
            if (locationKeyBefore != null && roomKeyBefore != null)
            {
                allDevices.TryGetValue(locationKeyBefore, out Dictionary<Room, List<Device>> devices);
                devices?.TryGetValue(roomKeyBefore, out deviceList);
                deviceList?.RemoveAll(device.Equals);
            }

            // Both current keys must already exist in the cache; if either is missing, the device
            // is left out.
            if (curLocationKey == null || curRoomKey == null)
            {
                Logger.Info($"curLocationKey [{curLocationKey}] - curRoomKey [{curRoomKey}] :: Lack of information");
                return;
            }

            // Both keys come from the cache's own keys, so these indexers find the room list.
            allDevices[curLocationKey][curRoomKey].Add(device);

            /* Check whether excepted location or not. */
            if (curLocationKey.Equals(locationKeyBefore))
            {
                // Same location before and after means only the room changed. Either way, the
                // branches below only log.
                Logger.Info($"Device room is moved. Device : {device.Name}({device.DeviceId}) ({roomBeforeChanged} -> {roomId})");
                if (!IsInCurrentLocation(device))
                {
                    Logger.Info($"Device({device.Name}({device.DeviceId})) is not in current location({CurrentSelectedLocation})");
                    return;
                }
            }
            else
            {
                Logger.Info($"Device location, room are moved. Device : {device.Name}({device.DeviceId}) [location : {locationBeforeChanged} | room : {roomBeforeChanged}] --> [location : {locationId} | room :  {roomId}]");
                return;
            }
        }

        /// <summary>
        /// Find supplies both keys, so when the location is non-null the room is too, and the
        /// removal always targets the room that holds the device.
        /// </summary>
        private void DeviceRemoved(ChangedDevice changed)
        {
            Logger.Start();

            Device device = changed.Device;

            (Location location, Room room, _) = Find(device);

            if (location != null)
            {
                // Devices outside the selected location are still removed; this check only adds a
                // log line.
                if (!IsInCurrentLocation(device))
                {
                    Logger.Info($"Device({device.Name}({device.DeviceId})) is not in current location({CurrentSelectedLocation})");
                }

                allDevices[location][room].RemoveAll(device.Equals);
            }
            else
            {
                Logger.Error($"location and room is null.");
            }
        }

        /// <summary>
        /// Replaces the cached entry with the incoming Device object, so later readers get the new
        /// instance and its new state.
        /// </summary>
        private void DeviceStatusUpdated(Device device)
        {
            Logger.Start();

            try
            {
                (Location locationKey, Room roomKey, int deviceKey) = Find(device);
                // Find returns the position inside the room list, and that position is used right
                // away, before anything else can change the list.
                if (deviceKey != -1)
                {
                    Device beforeDevice = allDevices[locationKey][roomKey][deviceKey];
                    if (beforeDevice != null)
                    {
                        Logger.Info($"Device status changed. {beforeDevice.Name}(State : {beforeDevice.StateText})[Id : {beforeDevice.DeviceId}] --> {device.Name}(State : {device.StateText})[Id : {device.DeviceId}]");

                        allDevices[locationKey][roomKey][deviceKey] = device;
                        // Published only when the device was found; an unknown device is logged
                        // and nothing is emitted.
                        deviceStatusChanged.OnNext(device);
                    }
                }
                else
                {
                    Logger.Fatal($"There is no device({device.Name} [{device.DeviceId}]) in allDevices.");
                }
            }
            catch (Exception e)
            {
                Logger.Error("Crash Message " + e.Message);
            }
        }

        /// <summary>
        /// Attaches a downloaded icon to the cached device with the same id.
        /// </summary>
        private void IconDownloaded(DeviceIcon icon)
        {
            Logger.Start();

            Logger.Info($"Device icon downloaded : {icon}");
            // A Device built from the id alone, used only to find the cached entry.
            Device device = new Device(icon.DeviceId);

            (Location locationKey, Room roomKey, int deviceKey) = Find(device);
            if (deviceKey != -1)
            {
                Device tDevice = allDevices[locationKey][roomKey][deviceKey];
                if (tDevice != null)
                {
                    // The cached object is changed in place instead of being replaced, so
                    // references held elsewhere see the new IconInfo.
                    tDevice.IconInfo = icon;
                    deviceIconDownloaded.OnNext(icon);
                }
            }
            else
            {
                Logger.Fatal($"There is no device({icon.DeviceId}) in allDevices.");
            }
        }

        /// <summary>
        /// Replaces the whole scene cache from a load result.
        /// </summary>
        private void SceneCacheLoaded((Location item1, Dictionary<string, List<Scene>> item2) tuple)
        {
            Logger.Start();

            // When IsNullOrEmpty reports the loaded dictionary as empty, the previous scenes stay
            // in place.
            if (!tuple.Item2.IsNullOrEmpty())
            {
                AllScenes = tuple.Item2;
            }

            Logger.Info($"Scene cache list loaded and last selected location cache loaded : {tuple.Item1}");
        }

        /// <summary>
        /// The change is applied to AllScenes first and then republished, whatever its location.
        /// </summary>
        private void SceneRegistrationChanged(ChangedScene changed)
        {
            Logger.Info($"Scene status changed : {changed}");
            switch (changed.ChangeState)
            {
                case STElementChangeState.Added:
                    SceneAdded(changed);
                    break;

                case STElementChangeState.Updated:
                    SceneUpdated(changed);
                    break;

                case STElementChangeState.Removed:
                    SceneRemoved(changed);
                    break;
            }

            sceneRegistrationStateChanged.OnNext(changed);

        }

        /// <summary>
        /// Appends the scene to its location's list, creating the list for a new location; equal
        /// scenes already present are not checked for.
        /// </summary>
        private void SceneAdded(ChangedScene changed)
        {
            Logger.Start();

            if (AllScenes.TryGetValue(changed.Scene.LocationId, out List<Scene> items))
            {
                items.Add(changed.Scene);
            }
            else
            {
                List<Scene> values = new List<Scene>
                {
                    changed.Scene
                };

                AllScenes.Add(changed.Scene.LocationId, values);
            }
        }

        private void SceneUpdated(ChangedScene changed)
        {
            Logger.Start();

            // Equal scenes are removed and the new one appended, so an updated scene moves to the
            // end of its list.
            if (AllScenes.TryGetValue(changed.Scene.LocationId, out List<Scene> items))
            {
                items.RemoveAll(changed.Scene.Equals);
                items.Add(changed.Scene);
            }
            else
            {
                List<Scene> values = new List<Scene>
                {
                    changed.Scene
                };

                if (!AllScenes.TryAdd(changed.Scene.LocationId, values))
                {
                    Logger.Error("Insertion Failed");
                }
            }
        }

        /// <summary>
        /// Every scene in every location whose icon id matches receives the new icon, and the icon
        /// is published even when no scene matched.
        /// </summary>
        private void SceneIconDownload(SceneIcon icon)
        {
            AllScenes.ForEach(item =>
            {
                item.Value.ForEach(scene =>
                {
                    if (scene.SceneIcon.IconId.Equals(icon.IconId))
                    {
                        scene.SceneIcon = icon;
                    }
                });
            });

            sceneIconDownloaded.OnNext(icon);
        }

        /// <summary>
        /// Merges a favorites load into allFavorites, then tells the UI if the selected location
        /// has anything to show.
        /// </summary>
        private void FavoriteCacheLoaded(Location location, Dictionary<string, Dictionary<FavoriteType, List<Favorite>>> favorites)
        {
            Logger.Info($"Last selected location : {location}");

            if (favorites != null)
            {
                favorites.ForEach(kv =>
                {
                    Logger.Info($"location: {kv.Key} favorites: {kv.Value}");
                    if (allFavorites != null)
                    {
                        // Each loaded location's entry replaces the cached one; locations that are
                        // not in the load stay cached as they were.
                        if (allFavorites.ContainsKey(kv.Key))
                        {
                            allFavorites[kv.Key] = kv.Value; // Update
                        }
                        else
                        {
                            if (!allFavorites.TryAdd(kv.Key, kv.Value))
                            {
                                Logger.Error("Insertion Failed");
                            }
                        }
                    }
                });
            }

            try
            {
                // The remaining steps only run when a location is selected.
                if (allFavorites != null && CurrentSelectedLocation != null)
                {
                    // The indexer throws when the selected location has no favorites entry. The
                    // catch below logs it, and no UX update is raised.
                    IEnumerable<Favorite> favoriteDevices = allFavorites[CurrentSelectedLocation?.LocationId]?.Where(tuple => { return tuple.Key == FavoriteType.Device; })
                        .SelectMany(tuple => { return tuple.Value; })
                        .Where(device =>
                        {
                            return !device.MemberId.Equals(VconfTool.GetLoginedScreenDeviceId());
                        });


                    IEnumerable<Favorite> favoriteScenes = allFavorites[CurrentSelectedLocation?.LocationId]?.Where(tuple => { return tuple.Key == FavoriteType.Scene; })
                        .SelectMany(tuple => { return tuple.Value; });


                    // Device favorites exclude the logged-in TV, so a location whose only favorite
                    // is this TV raises no update.
                    if ((favoriteDevices != null && favoriteDevices.Count() > 0) || (favoriteScenes != null && favoriteScenes.Count() > 0))
                    {
                        favoriteDevices?.ForEach(favoriteDevice =>
                        {
                            Device device = favoriteDevice.Member as Device;

                            Logger.Info("Device Name " + device?.Name + "  (Location : " + CurrentSelectedLocation?.LocationId + ") ");
                        });

                        favoriteScenes?.ForEach(favoriteScene =>
                        {
                            Scene scene = favoriteScene.Member as Scene;

                            Logger.Info("Scene Name is " + scene?.Name + " (Location : " + CurrentSelectedLocation?.LocationId + ")");
                        });

                        // Code 0 here means favorites for the selected location are ready to show.
                        UXUpdateEvent?.Invoke(0);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Crash Message " + e.Message + " Stack Trace " + e.StackTrace);
            }
        }

        /// <summary>
        /// Applies one favorite change to allFavorites. Republishing happens once per batch in
        /// Bind.
        /// </summary>
        private void FavoriteRegistrationChanged(ChangedFavorite changed)
        {
            Logger.Info($"Favorite status changed : {changed}");
            switch (changed.ChangeState)
            {
                case STElementChangeState.Added:
                    FavoriteAdded(changed);
                    break;

                case STElementChangeState.Updated:
                    FavoriteUpdated(changed);
                    break;

                case STElementChangeState.Removed:
                    FavoriteRemoved(changed);
                    break;
            }
        }

        private void FavoriteAdded(ChangedFavorite changed)
        {
            Logger.Start();

            Favorite favorite = changed.Favorite;

            // Missing containers are created at each level: the location entry, then the list for
            // the favorite's type.
            allFavorites.TryGetValue(changed.Favorite.LocationId, out Dictionary<FavoriteType, List<Favorite>> favorites);

            if (favorites == null)
            {
                favorites = new Dictionary<FavoriteType, List<Favorite>>();
                if (!allFavorites.TryAdd(changed.Favorite.LocationId, favorites))
                {
                    Logger.Error("Insertion Failed");
                }
            }

            favorites.TryGetValue(favorite.FavoriteType, out List<Favorite> items);

            if (items == null)
            {
                items = new List<Favorite>();
                if (!favorites.TryAdd(favorite.FavoriteType, items))
                {
                    Logger.Error("Insertion Failed");
                }
            }
            // The list is re-sorted after every add, using Favorite's default comparison.
            items.Add(favorite);
            items.Sort();
        }

        /// <summary>
        /// For an Updated change, allFavorites is left unchanged and only the entry is logged.
        /// </summary>
        private void FavoriteUpdated(ChangedFavorite changed)
        {
            Logger.Start();
        }

        /// <summary>
        /// Swaps in a new member object for the first favorite of the given type whose member
        /// equals it, searching locations in dictionary order.
        /// </summary>
        private void FavoriteUpdated(IFavoriteSelectable selectable, FavoriteType type)
        {
            Logger.Start();

            foreach (var items in allFavorites)
            {
                // The indexer requires every cached location to have a list for this type.
                List<Favorite> favorites = items.Value[type];

                int index = favorites.FindIndex(favorite => { return favorite.Member.Equals(selectable); });
                if (index != -1)
                {
                    // Only the first match is updated before returning; favorites for the same
                    // member in later locations keep their old member.
                    favorites[index].Member = selectable;
                    return;
                }
            }
            Logger.Error($"There is no favorite({selectable})");
        }

        /// <summary>
        /// Removes a favorite from its location and type list.
        /// </summary>
        private void FavoriteRemoved(ChangedFavorite changed)
        {
            Logger.Start();

            Favorite favorite = changed.Favorite;
            allFavorites.TryGetValue(changed.Favorite.LocationId, out Dictionary<FavoriteType, List<Favorite>> favorites);

            // A location or type with no favorites only logs an error, and the method returns
            // without changes.
            if (favorites.IsNullOrEmpty())
            {
                Logger.Error($"There is no favorite({changed}).");
                return;
            }

            favorites.TryGetValue(favorite.FavoriteType, out List<Favorite> items);

            if (items.IsNullOrEmpty())
            {
                Logger.Error($"There is no favorite({changed}).");
                return;
            }

            // Every equal favorite is removed, so duplicates go together.
            items.RemoveAll(favorite.Equals);
        }

        /// <summary>
        /// An empty id means the TV's own location, taken from the shared view model.
        /// </summary>
        public Location GetLocationItem(string locationId = "")
        {
            if (locationId.IsNullOrEmpty())
            {
                locationId = vm.GetSelfTVLocationAndRoom().Item1;
            }
            // Returns the cached Location key for the id, or null when the id stays empty or no
            // cached location matches.
            return !locationId.IsNullOrEmpty() ? FindLocation(locationId) : null;
        }

        /// <summary>
        /// True when the selected location has at least one device favorite other than the
        /// logged-in TV, or at least one scene favorite.
        /// </summary>
        public bool IsFavoritesAvailableAtCurrentLocation()
        {
            Logger.Start();
            bool isDeviceFavAvailable = false;
            try
            {
                if (!allFavorites.IsNullOrEmpty() && CurrentSelectedLocation != null)
                {
                    Logger.Info("Check Fav Devices and Scenes for Location ID " + CurrentSelectedLocation.LocationId + " Location Name : " + CurrentSelectedLocation.Name);
                    // When the selected location has no favorites entry, this indexer throws. The
                    // catch logs it and the method returns false.
                    IEnumerable<Favorite> favoriteDevices = allFavorites[CurrentSelectedLocation.LocationId].Where(tuple => { return tuple.Key == FavoriteType.Device; })
                        .SelectMany(tuple => { return tuple.Value; })
                        .Where(device =>
                        {
                            return !device.MemberId.Equals(VconfTool.GetLoginedScreenDeviceId());
                        });

                    IEnumerable<Favorite> favoriteScenes = allFavorites[CurrentSelectedLocation.LocationId].Where(tuple => { return tuple.Key == FavoriteType.Scene; })
                        .SelectMany(tuple => { return tuple.Value; });
                    if ((favoriteDevices != null && favoriteDevices.Count() > 0) || (favoriteScenes != null && favoriteScenes.Count() > 0))
                    {
                        isDeviceFavAvailable = true;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception Occurred " + e.Message);
            }

            if (isDeviceFavAvailable)
            {
                Logger.Info("Account is logged && devices available");
                return true;
            }
            else
            {
                Logger.Info("Account is not Logged in or no Devices Available");
                return false;
            }
        }

        /// <summary>
        /// Builds a new map holding only the rooms of the selected location that contain cameras;
        /// the lists are new but hold the cached Device objects.
        /// </summary>
        public Dictionary<Room, List<Device>> GetCameraListRoomWise()
        {
            Logger.Start();

            Dictionary<Room, List<Device>> camListMap = new Dictionary<Room, List<Device>>();
            try
            {
                if (!allDevices.IsNullOrEmpty() && CurrentSelectedLocation != null)
                {
                    // Throws when the selected location has no devices entry; the catch returns
                    // the empty map.
                    Dictionary<Room, List<Device>> DeviceMap = allDevices[CurrentSelectedLocation];

                    DeviceMap?.ForEach(tuple =>
                    {
                        // Example: rooms A with a camera and a lamp, and B with only a lamp, give
                        // a map with one entry, A holding only the camera.
                        if (!tuple.Value.Where(item => { return item.DeviceType == Things.DeviceType.Camera; }).ToList().IsNullOrEmpty())
                        {
                            if (!camListMap.TryAdd(tuple.Key, tuple.Value.Where(item => { return item.DeviceType == Things.DeviceType.Camera; }).ToList()))
                            {
                                Logger.Error("Insertion Failed");
                            }
                        }
                    });
                }
            }
            catch (Exception e)
            {
                Logger.Error(" Error is " + e.Message + " Trace is " + e.StackTrace);
            }

            return camListMap;
        }

        /// <summary>
        /// Groups the selected location's device favorites, except the logged-in TV, by their
        /// cached room, and lists its scene favorites separately.
        /// </summary>
        public (Dictionary<Room, List<Favorite>> favDeviceMap, List<Favorite> scenes) GetFavoriteListRoomWise()
        {
            Logger.Start();

            Dictionary<Room, List<Favorite>> favDeviceMap = new Dictionary<Room, List<Favorite>>();
            List<Favorite> scenes = new List<Favorite>();
            try
            {
                if (!allFavorites.IsNullOrEmpty() && CurrentSelectedLocation != null)
                {
                    allFavorites[CurrentSelectedLocation.LocationId].Where(tuple => { return tuple.Key == FavoriteType.Device; })
                        .SelectMany(tuple => { return tuple.Value; })
                        .Where(device =>
                        {
                            return !device.MemberId.Equals(VconfTool.GetLoginedScreenDeviceId());
                        })
                        .ForEach(item =>
                        {
                            // The room comes from Find on the member cast to Device. A member that
                            // is not a cached device gives a null room, the dictionary calls then
                            // throw, and the catch returns whatever was built so far.
                            Room roomKey = Find(item.Member as Device).room;

                            // An existing key holding an empty list gets a fresh list; otherwise
                            // the room is added with a new one.
                            if (favDeviceMap.ContainsKey(roomKey))
                            {
                                if (favDeviceMap[roomKey].IsNullOrEmpty())
                                {
                                    Logger.Info("List is empty for current Fav Room");
                                    favDeviceMap[roomKey] = new List<Favorite>();
                                }
                            }
                            else
                            {
                                favDeviceMap?.TryAdd(roomKey, new List<Favorite>());
                            }

                            favDeviceMap[roomKey]?.Add(item);
                        });

                    favDeviceMap.ForEach((tuple) =>
                    {
                        Logger.Info("RoomName is " + tuple.Key.Name);
                        tuple.Value.ForEach((value) =>
                        {
                            Logger.Info("Favorite Device Name is " + (value.Member as Device)?.Name);
                        });
                    });

                    // Scene favorites are listed without grouping, in cache order.
                    scenes = allFavorites[CurrentSelectedLocation.LocationId].Where(tuple => { return tuple.Key == FavoriteType.Scene; })
                        .SelectMany(tuple => { return tuple.Value; }).ToList();

                    scenes.ForEach((item) =>
                    {
                        Logger.Info("Location Name " + CurrentSelectedLocation.Name + " Scene Name is " + (item.Member as Scene)?.Name);
                    });
                }

                Logger.End();
            }
            catch (Exception e)
            {
                Logger.Error("Message : " + e.Message);
                Logger.Error("Stack : " + e.StackTrace);
            }


            return (favDeviceMap, scenes);
        }

        /// <summary>
        /// Only the selected location is searched, across all favorite types, by comparing member
        /// ids.
        /// </summary>
        public bool IsFavorite(string id)
        {
            return !allFavorites.IsNullOrEmpty() && CurrentSelectedLocation != null && allFavorites.TryGetValue(CurrentSelectedLocation.LocationId, out var favorites) && favorites.Any(item => item.Value.Any(listitem => listitem.MemberId == id));
        }

        /// <summary>
        /// Finds a favorite by member id across all locations and types, and raises the matching
        /// align counter as a side effect.
        /// </summary>
        public Favorite GetFavoriteItem(string deviceId)
        {
            try
            {
                if (!allFavorites.IsNullOrEmpty())
                {
                    // Takes the first list that holds the id, then the matching item in it. When
                    // no list holds the id, the outer call yields null and the inner
                    // FirstOrDefault throws ArgumentNullException; the catch logs it and the
                    // method returns null.
                    Favorite favorite = allFavorites.Values.SelectMany(item => { return item.Values; })
                        .Where((item) => { return item.Any((c) => c.MemberId == deviceId); })
                        .Where((item) => { return item.Any((c) => c.MemberId == deviceId); })
                        .FirstOrDefault()
                        .FirstOrDefault((item) => { return item.MemberId == deviceId; });

                    if (favorite != null)
                    {
                        Logger.Info("ID is  " + favorite.MemberId + " Fav ID " + favorite.FavoriteId);
                        if (favorite.FavoriteType == FavoriteType.Scene)
                        {
                            // Each lookup raises the counter past the found favorite's order; for
                            // example, a counter of 3 and an AlignOrder of 7 give 8, and a second
                            // lookup of the same favorite gives 9.
                            sceneAlignOrder = Math.Max(sceneAlignOrder, favorite.AlignOrder) + 1;
                        }
                        else if (favorite.FavoriteType == FavoriteType.Device)
                        {
                            deviceAlignOrder = Math.Max(deviceAlignOrder, favorite.AlignOrder) + 1;
                        }
                    }

                    return favorite;
                }
            }
            catch (Exception e)
            {
                Logger.Error(" Exception Occurred " + e.Message + " |  Trace " + e.StackTrace);
            }

            return null;
        }

        /// <summary>
        /// Only queues the request; the actual call runs in Bind's subscription on the context.
        /// </summary>
        public async void AddFavoriteItem(string memberId, FavoriteType favoriteType)
        {
            Logger.Start();

            addFavoriteRequested.OnNext((memberId, favoriteType));
        }

        /// <summary>
        /// Only queues the id; the removal runs in Bind's subscription on the context.
        /// </summary>
        public async void RemoveFavoriteItem(string favoriteId)
        {
            Logger.Start();

            removeFavoriteRequested.OnNext(favoriteId);
        }

        /// <summary>
        /// Returns a lazy query. The location lookup runs now and a missing entry is caught here,
        /// but the self-device filter runs only when the caller enumerates it, against the cache as
        /// it is then.
        /// </summary>
        public IEnumerable<Favorite> GetFavouriteDevicesAtCurrentLocation()
        {
            Logger.Start();

            try
            {
                if (!allFavorites.IsNullOrEmpty() && CurrentSelectedLocation != null)
                {
                    return allFavorites[CurrentSelectedLocation.LocationId].Where(tuple => { return tuple.Key == FavoriteType.Device; })
                            .SelectMany(tuple => { return tuple.Value; })
                            .Where(device =>
                            {
                                return !device.MemberId.Equals(VconfTool.GetLoginedScreenDeviceId());
                            });
                }
            }
            catch (Exception e)
            {
                Logger.Error(" Exception Message :  " + e.Message + " Trace is  " + e.StackTrace);
            }

            return null;
        }

        /// <summary>
        /// Lazy in the same way as the device query; null means no data, no selection, or no
        /// favorites entry for the selected location.
        /// </summary>
        public IEnumerable<Favorite> GetFavouriteAutomationsAtCurrentLocation()
        {
            try
            {
                if (!allFavorites.IsNullOrEmpty() && CurrentSelectedLocation != null)
                {
                    return allFavorites[CurrentSelectedLocation.LocationId].Where(tuple => { return tuple.Key == FavoriteType.Scene; })
                        .SelectMany(tuple => { return tuple.Value; });
                }
            }
            catch (Exception e)
            {
                Logger.Error(" Exception Message :  " + e.Message + " Trace is  " + e.StackTrace);
            }

            return null;
        }

        /// <summary>
        /// Counts every room of the selected location, including empty ones, together with all
        /// their devices.
        /// </summary>
        public bool GetTotalRoomsNDevicesofCurrentLoc(out int roomCnt, out int devicescnt)
        {
            roomCnt = devicescnt = 0;
            if (allDevices.IsNullOrEmpty() || CurrentSelectedLocation == null)
            {
                Logger.Error("Current Location Info is NULL");
                return false;
            }
            try
            {
                // When the selected location has no devices entry, this throws; the catch leaves
                // both counts at 0.
                Dictionary<Room, List<Device>> DeviceMap = allDevices[CurrentSelectedLocation];
                if (!DeviceMap.IsNullOrEmpty())
                {
                    foreach (KeyValuePair<Room, List<Device>> tuple in DeviceMap)
                    {
                        roomCnt++;
                        List<Device> devicesInRoom = tuple.Value;
                        devicescnt += devicesInRoom.Count;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(" Exception Message :  " + e.Message + " Trace is  " + e.StackTrace);
            }

            // Both counts must be positive; for example, rooms holding 0, 2 and 1 devices give 3
            // rooms and 3 devices and return true.
            if (roomCnt > 0 && devicescnt > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true at the first room of the selected location whose device list is not empty.
        /// </summary>
        public bool DeviceExistAtCurrentLocation()
        {
            try
            {
                if (!allDevices.IsNullOrEmpty() && CurrentSelectedLocation != null)
                {
                    Dictionary<Room, List<Device>> DeviceMap = allDevices[CurrentSelectedLocation];
                    if (!DeviceMap.IsNullOrEmpty())
                    {
                        if (DeviceMap.Keys.ToList().IsNullOrEmpty())
                        {
                            return false;
                        }

                        foreach (KeyValuePair<Room, List<Device>> tuple in DeviceMap)
                        {
                            if (!tuple.Value.IsNullOrEmpty())
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(" Exception Message :  " + e.Message + " Trace is  " + e.StackTrace);
            }

            return false;
        }

        /// <summary>
        /// Returns true at the first room of the selected location that holds a device of the
        /// Camera type.
        /// </summary>
        public bool CameraExistAtCurrentLocation()
        {
            if (!allDevices.IsNullOrEmpty() && CurrentSelectedLocation != null)
            {
                try
                {
                    Dictionary<Room, List<Device>> DeviceMap = allDevices[CurrentSelectedLocation];
                    if (!DeviceMap.IsNullOrEmpty())
                    {
                        if (DeviceMap.Keys.ToList().IsNullOrEmpty())
                        {
                            return false;
                        }

                        foreach (KeyValuePair<Room, List<Device>> tuple in DeviceMap)
                        {
                            if (tuple.Value.Where(item => { return item.DeviceType == Things.DeviceType.Camera; }).Count() > 0)
                            {
                                return true;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(" Exception Message :  " + e.Message + " Trace is  " + e.StackTrace);
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the cached room map itself, not a copy, so changes a caller makes to it change
        /// the cache.
        /// </summary>
        public Dictionary<Room, List<Device>> GetCurrentLocationRoomDevices()
        {
            if (CurrentSelectedLocation != null && !allDevices.IsNullOrEmpty() && allDevices.TryGetValue(CurrentSelectedLocation, out Dictionary<Room, List<Device>> location))
            {
                return location;
            }

            return null;
        }

        /// <summary>
        /// Rooms without a name are left out, but a location with no named rooms still gets an
        /// empty list.
        /// </summary>
        public Dictionary<Location, List<Room>> BuildRooms()
        {
            Logger.Start();

            Dictionary<Location, List<Room>> dic = new Dictionary<Location, List<Room>>();
            allDevices?.ForEach(kv =>
            {
                if (!dic.TryAdd(kv.Key, new List<Room>(kv.Value.Where(c => !c.Key.Name.IsNullOrEmpty()).Select(e => e.Key))))
                {
                    Logger.Error("Insertion Failed");
                }
            });

            return dic;
        }

        /// <summary>
        /// Linear search through every location and room, in dictionary order, for the first device
        /// equal to the argument.
        /// </summary>
        public (Location location, Room room, int index) Find(Device device)
        {
            if (device == null)
            {
                return (null, null, -1);
            }

            Logger.Start();

            try
            {
                if (!allDevices.IsNullOrEmpty())
                {
                    foreach (KeyValuePair<Location, Dictionary<Room, List<Device>>> locations in allDevices)
                    {
                        Location location = locations.Key;

                        foreach (KeyValuePair<Room, List<Device>> rooms in locations.Value)
                        {
                            Room room = rooms.Key;
                            // The returned index is a position in that room's list and stays valid
                            // only until the list changes.
                            int index = rooms.Value.FindIndex(device.Equals);
                            if (index != -1)
                            {
                                return (location, room, index);
                            }
                        }
                    }

                    return (null, null, -1);
                }
            }
            catch (Exception e)
            {
                Logger.Error(" Exception Message :  " + e.Message + " Trace is  " + e.StackTrace);
            }

            return (null, null, -1);
        }

        /// <summary>
        /// Finds the cached location and room key for a room id, used by DeviceAdded as a fallback.
        /// </summary>
        private (Location location, Room room) Find(string roomId)
        {
            Logger.Start();

            if (allDevices.IsNullOrEmpty())
            {
                return (null, null);
            }

            // A Room built from the id alone, compared with cached keys through Room equality.
            Room cloudRoomKey = new Room(roomId);
            foreach (KeyValuePair<Location, Dictionary<Room, List<Device>>> locations in allDevices)
            {
                Location location = locations.Key;

                foreach (KeyValuePair<Room, List<Device>> rooms in locations.Value)
                {
                    Room room = rooms.Key;
                    if (room.Equals(cloudRoomKey))
                    {
                        return (location, room);
                    }
                }
            }

            Logger.Fatal($"There is no location, room item that contains roomId({roomId}).");
            return (null, null);
        }

        /// <summary>
        /// Finds the location that holds the device with this id.
        /// </summary>
        public string FindLocationId(string deviceId)
        {
            Logger.Start();

            (Location location, _, _) = Find(new Device(deviceId));
            if (location != null)
            {
                Logger.Info($"location id : {location.LocationId}");
                return location.LocationId;
            }

            Logger.Error($"There is no location for deviceId({deviceId}).");
            // An empty string means the device is not in any cached room.
            return string.Empty;
        }

        /// <summary>
        /// Returns the cached key instance itself, so callers can index allDevices with the exact
        /// stored key.
        /// </summary>
        private Location FindLocation(string locationId)
        {
            Logger.Start();

            if (allDevices.IsNullOrEmpty())
            {
                return null;
            }

            foreach (KeyValuePair<Location, Dictionary<Room, List<Device>>> locations in allDevices)
            {
                if (locations.Key.LocationId.Equals(locationId))
                {
                    return locations.Key;
                }
            }

            Logger.Fatal($"There is no location item for locationId({locationId}).");
            return null;
        }

        /// <summary>
        /// Returns the first cached room key with this id, searched across every location.
        /// </summary>
        private Room FindRoom(string roomId)
        {
            Logger.Start();

            if (allDevices.IsNullOrEmpty())
            {
                return null;
            }

            try
            {
                foreach (KeyValuePair<Location, Dictionary<Room, List<Device>>> locations in allDevices)
                {
                    foreach (KeyValuePair<Room, List<Device>> rooms in locations.Value)
                    {
                        Room room = rooms.Key;
                        if (room.RoomId.Equals(roomId))
                        {
                            return room;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(" Exception Message :  " + e.Message + " Trace is  " + e.StackTrace);
            }

            return null;
        }

        /// <summary>
        /// True only when the selected location is cached and one of its rooms holds a device equal
        /// to the argument.
        /// </summary>
        public bool IsInCurrentLocation(Device device)
        {
            try
            {
                if (!allDevices.IsNullOrEmpty() && CurrentSelectedLocation != null && allDevices.ContainsKey(CurrentSelectedLocation))
                {
                    // Contains compares with Device equality, so a Device built from an id alone
                    // also matches.
                    return allDevices[CurrentSelectedLocation].SelectMany((kv) => kv.Value).Contains(device);
                }
            }
            catch (Exception e)
            {
                Logger.Error(" Exception Message :  " + e.Message + " Trace is  " + e.StackTrace);
            }

            return false;
        }

        /// <summary>
        /// Writes the whole cache at debug level, using one extra tab per nesting level.
        /// </summary>
        private void AllDevicesPrint()
        {
            Logger.Start();

            allDevices?.ForEach(kv =>
            {
                Logger.Debug($"Location : {kv.Key}");
                kv.Value.ForEach(kv2 =>
                {
                    Logger.Debug($"\tRoom : {kv2.Key}");
                    kv2.Value.ForEach(device =>
                    {
                        Logger.Debug($"\t\tDevice : {device}");
                    });
                });
            });
        }

        /// <summary>
        /// Passes straight through to the IoT sensor API.
        /// </summary>
        public bool SetSensorValue(IoTSensor.SensorType sensorType, in bool valuetoSet)
        {
            return IoTSensor.SetSensorActiveValue(sensorType, valuetoSet);
        }

        public bool GetSensorValue(IoTSensor.SensorType sensorType)
        {
            return IoTSensor.GetSensorActiveValue(sensorType);
        }

        /// <summary>
        /// Unlike BuildRooms, this keeps rooms without names and returns a new map on every call.
        /// </summary>
        public Dictionary<Location, List<Room>> GetLocationRoomMap()
        {
            Dictionary<Location, List<Room>> locationRoomMap = new Dictionary<Location, List<Room>>();

            if (allDevices.IsNullOrEmpty())
            {
                return locationRoomMap;
            }

            try
            {
                allDevices.ForEach(locData =>
                {
                    // Keys.ToList takes a snapshot of each location's rooms at this moment.
                    locationRoomMap?.TryAdd(locData.Key, locData.Value.Keys.ToList());
                });
                locationRoomMap?.ForEach(location =>
                {
                    Logger.Info($"Location Name is {location.Key}");
                    location.Value?.ForEach(roomitem =>
                    {
                        Logger.Info($"RootItem Name is  {roomitem.Name}");
                    });
                });
            }
            catch (Exception e)
            {
                Logger.Error(" Exception Message :  " + e.Message + " Trace is  " + e.StackTrace);
            }

            return locationRoomMap;
        }

        /// <summary>
        /// Reports the stored migration status for the selected location, with the date
        /// reformatted.
        /// </summary>
        public bool GetFavoriteMigrationStatus(out string dateTime, out string deviceModel)
        {
            dateTime = string.Empty;
            deviceModel = string.Empty;

            try
            {
                if (!FavoriteMigrationStatusList.IsNullOrEmpty() && CurrentSelectedLocation != null)
                {
                    FavoriteMigrationStatusResult tLocation = FavoriteMigrationStatusList.Where(location =>
                    {
                        return location.LocationId.Equals(CurrentSelectedLocation?.LocationId);
                    }).FirstOrDefault();

                    if (tLocation != null)
                    {
                        // The raw date is assigned before parsing. If parsing throws, the catch
                        // returns false with dateTime still holding the raw text and deviceModel
                        // empty.
                        dateTime = tLocation.LastUpdatedDate;

                        if (!dateTime.IsNullOrEmpty())
                        {
                            // DateTime.Parse follows the current culture, and the result is
                            // written in a fixed pattern with literal T and Z characters.
                            dateTime = System.DateTime.Parse(dateTime).ToString("yyyy-MM-ddTHH:mm:ssZ");
                            deviceModel = tLocation.DeviceModel;
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.Message + " " + e.StackTrace);
            }

            return false;
        }

        /// <summary>
        /// Refreshes FavoriteMigrationStatusList with the status of the selected location only.
        /// </summary>
        public async Task GetFavoriteMigrationStatusAsync()
        {
            if (FavoriteMigrationStatusList.IsNullOrEmpty())
            {
                FavoriteMigrationStatusList = new List<FavoriteMigrationStatusResult>();
            }

            // The list is cleared on every call, so it holds at most one result.
            FavoriteMigrationStatusList.Clear();

            if (CurrentSelectedLocation == null)
            {
                Logger.Error("CurrentSelectedLocationItem is null");
                return;
            }

            // The null-conditional operator short-circuits the whole chain, so a null client gives
            // a null location and the method returns without an update.
            ILocation location = STClient?.Location.GetLocations().Where(location =>
            {
                return location.Id.Equals(CurrentSelectedLocation?.LocationId);
            })
            .FirstOrDefault();
            if (location != null)
            {
                FavoriteMigrationStatusResult result = await location.GetFavoriteMigrationStatusAsync();
                Logger.Info($"favoriteMigrationStatusResult Result : {result.Result} LocationId : {result.LocationId} IsMigrated : {result.IsMigrated} LastUpdatedDate : {result.LastUpdatedDate} DeviceModel : {result.DeviceModel}");

                // Code 1 tells the UI that migration status data has changed.
                FavoriteMigrationStatusList.Add(result);
                UXUpdateEvent?.Invoke(1);
            }
        }

        /// <summary>
        /// Marks the selected location as migrated on the client, with the given time and device
        /// model.
        /// </summary>
        public async Task SetFavoriteMigrationStatusAsync(string time, string deviceModel)
        {
            try
            {
                if (CurrentSelectedLocation != null)
                {
                    ILocation location = STClient?.Location.GetLocations().Where(location =>
                    {
                        return location.Id.Equals(CurrentSelectedLocation.LocationId);
                    })
                    .FirstOrDefault();
                    if (location != null)
                    {
                        // isMigrated is always sent as true; only the time and the model come from
                        // the caller.
                        string favoriteMigrationStatusJson =
                            new JObject
                            {
                                { "isMigrated", true }, { "lastUpdatedDate", time }, { "deviceModel", deviceModel }
                            }.ToString();

                        Logger.Info("SetFavoriteMigrationStatusAsync favoriteMigrationStatusJson: " + favoriteMigrationStatusJson);

                        await location.SetFavoriteMigrationStatusAsync(favoriteMigrationStatusJson);
                    }
                    else
                    {
                        Logger.Error("LOc not found: " + CurrentSelectedLocation.LocationId);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Error M = " + e.Message + " Trace = " + e.StackTrace);
            }
        }

        /// <summary>
        /// Reads the Wi-Fi locker setting, caches it and announces it.
        /// </summary>
        public async Task<bool> GetWifiLockerUserSettingAsync()
        {
            try
            {
                // Awaiting a null task throws, so a missing client ends in the catch and the
                // method returns false.
                GetWifiUserSettingResult result = await STClient?.Service.Smartthings.GetWifiLockerUserSettingAsync();
                if (result.IsSuccess)
                {
                    // A type other than Allow or Deny keeps the previous value, but the event
                    // still fires and the method returns true.
                    switch (result.Type)
                    {
                        case WifiLockerUserSettingType.Allow:
                            {
                                wifiLockerUser = true;
                                break;
                            }
                        case WifiLockerUserSettingType.Deny:
                            {
                                wifiLockerUser = false;
                                break;
                            }
                    }

                    WifiSettingsEvent?.Invoke(wifiLockerUser);

                    Logger.Info($"wifiLockerUser: {wifiLockerUser}");
                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.Fatal(" " + e.Message + " " + e.StackTrace);
            }

            return false;
        }

        /// <summary>
        /// Sends the setting and returns whether the call succeeded; wifiLockerUser is not updated
        /// here.
        /// </summary>
        public async Task<bool> SetWifiLockerUserSettingAsync(bool allow)
        {
            try
            {
                ApiResult result = await STClient?.Service.Smartthings.SetWifiLockerUserSettingAsync(allow ? WifiLockerUserSettingType.Allow : WifiLockerUserSettingType.Deny);

                Logger.Info($"result: {result}");

                return result.IsSuccess;
            }
            catch (Exception e)
            {
                Logger.Fatal(" " + e.Message + " " + e.StackTrace);
            }

            return false;
        }
        /// <summary>
        /// Handles a notification change from the client by refreshing the block list, then
        /// forwarding the event.
        /// </summary>
        private async void OnNotificationUpdated(object sender, NotificationUpdatedArgs e)
        {
            Logger.Info("[interface] OnNotificationUpdated, need to call GetNotificationStatusAsync");

            GetNotificationStatusResult response = await GetPushDeviceListAsync();

            if (response != null && response.IsSuccess)
            {
                // Set even when the list is empty, unlike inside GetPushDeviceListAsync.
                BlockedDeviceList = response.BlockDeviceIds;
                // The Initialize call does not assign the field, so while context is null the Send
                // below is skipped and subscribers are not called.
                if (context == null)
                {
                    TizenSynchronizationContext.Initialize();
                    Logger.Info("Current Synchrnization is NULL");
                }
                // Send runs the handlers on the context and waits until they have finished.
                context?.Send((c) =>
                {
                    pushNotificationUpdated?.Invoke(sender, e);
                }, null);
            }
        }

        /// <summary>
        /// Fetches notification status from the client and records the blocked device ids.
        /// </summary>
        private async Task<GetNotificationStatusResult> GetPushDeviceListAsync()
        {
            try
            {
                GetNotificationStatusResult result = await STClient?.Service.Smartthings.GetNotificationStatusAsync();

                Logger.Info($"[interface - DoStTest] GetNotificationStatusAsync() Task Done result: {result.IsSuccess}");
                // An empty result leaves the previous list in place here; the caller decides
                // whether to overwrite it.
                if (!result.BlockDeviceIds.IsNullOrEmpty())
                {
                    BlockedDeviceList = result.BlockDeviceIds;
                    foreach (string block in result.BlockDeviceIds)
                    {
                        Logger.Info("block deviceId: " + block.ToString());
                    }
                }
                else
                {
                    Logger.Error("result.BlockDeviceIds is null  " + result.ToString());
                }

                return result;
            }
            catch (Exception e)
            {
                Logger.Error(" Exception Message :  " + e.Message + " Trace is  " + e.StackTrace);
            }

            return null;
        }

        /// <summary>
        /// Adds a device id to the blocked list and sends the whole list to the service.
        /// </summary>
        public async Task<SetNotificationStatusResult> SetThirdPartyBlockDeviceListAsync(string id)
        {
            try
            {
                // An id already in the list is not added again, so the list stays free of
                // duplicates.
                if (!BlockedDeviceList.IsNullOrEmpty())
                {
                    if (BlockedDeviceList.FindIndex(item => { return item.Equals(id); }) == -1)
                    {
                        BlockedDeviceList.Add(id);
                    }
                }
                else
                {
                    BlockedDeviceList = new List<string> { id };
                }

                // The local list is changed before the call, so it keeps the new id even if the
                // call fails.
                SetNotificationStatusResult result = await STClient?.Service.Smartthings.SetNotificationStatusAsync(BlockedDeviceList);

                Logger.Info($"[interface - DoStTest] SetNotificationStatusAsync() Task Done result: {result.IsSuccess}");

                return result;
            }
            catch (Exception e)
            {
                Logger.Error(" Exception Message :  " + e.Message + " Trace is  " + e.StackTrace);
            }

            return null;
        }

        /// <summary>
        /// The client raises this on its own thread; Send hands it to the context and blocks until
        /// the handlers return.
        /// </summary>
        private void OnHubUpdatedStatus(object sender, HubUpdatedArgs e)
        {
            Logger.Info(e.Msg + " State is " + e.State + " ");
            context?.Send((c) =>
            {
                Logger.Info("MF");
                hubUpdated?.Invoke(sender, e);
            }, null);
        }

        /// <summary>
        /// The hub methods below have no catch and no client null check, so their exceptions reach
        /// the caller.
        /// </summary>
        public async Task<GetHubInfoResult> GetInfoAsync()
        {
            Logger.Start();

            GetHubInfoResult result = await STClient.Service.Hub.GetInfoAsync();

            Logger.Info("[interface - DoHubTest] GetInfoAsync. Task Done");

            return result;
        }

        public async Task StartOnboardingAsync(string locationId, string roomId)
        {
            Logger.Start();

            await STClient.Service.Hub.StartOnboardingAsync(locationId, roomId);

            Logger.Info("[interface - DoHubTest] StartOnboarding. Task Done");
        }

        public async Task StopOnboardingAsync()
        {
            Logger.Start();

            await STClient.Service.Hub.StopOnboardingAsync();

            Logger.Info("[interface - DoHubTest] Stop Onboarding. Task Done");
        }

        public async Task ResetHubAsync()
        {
            await STClient.Service.Hub.ResetAsync();

            Logger.Info("[Hub Reset is done");
        }

        public async Task ResetDongleAsync()
        {
            await STClient.Service.Hub.ResetDongleAsync();

            Logger.Info("[Dongle Reset is done");
        }

        /// <summary>
        /// Walks the client's live model of locations, rooms and devices, and returns the first
        /// device with this id that implements ICamera.
        /// </summary>
        public ICamera GetCameraInterface(string CamID)
        {
            try
            {
                return STClient?.Location?
                    .GetLocations()
                    .SelectMany(location => location.GetRooms())
                    .SelectMany(room => room.GetDevices())
                    .Where(device => device.Id.Equals(CamID) && device is ICamera)
                    .Select(device => device as ICamera)
                    .FirstOrDefault();
            }
            catch (Exception e)
            {
                Logger.Error(" Exception Message :  " + e.Message + " Trace is  " + e.StackTrace);
            }

            return null;
        }

        /// <summary>
        /// Returns the service's IsChanged flag, not whether the call completed.
        /// </summary>
        public async Task<bool> SetServerEnv(ServerEnv IotCloud, ServerEnv UiMeta)
        {
            Logger.Start();

            SetServerEnvResult setServerEnv = await STClient.Service.Smartthings.SetServerEnvAsync(IotCloud, UiMeta);

            Logger.Info($"SetServerEnv done. IsChanged:{setServerEnv.IsChanged}");
            return setServerEnv.IsChanged;
        }

        /// <summary>
        /// Runs its body only once. Later calls find disposedValue set and do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {                    
                    // The client is read again here, and handlers are removed from whichever
                    // client is current.
                    if (STClient != null)
                    {
                        STClient.NotificationUpdated -= OnNotificationUpdated;
                        STClient.HubUpdated -= OnHubUpdatedStatus;
                        STClient.ServiceStateChanged -= OnServiceStateChanged;
                    }

                    // Disposes every subject from Init and every subscription from Bind.
                    disposeBag.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Records service availability. States other than ServiceAvailable are only logged.
        /// </summary>
        private async void OnServiceStateChanged(object sender, ServiceStateArgs args)
        {
            Logger.Start();

            if (args == null)
            {
                Logger.Error("args is null.");
                return;
            }

            Logger.Info($" {args.ServiceType} is {args.ServiceState}");

            if (args.ServiceState == ServiceStates.ServiceAvailable)
            {
                switch (args.ServiceType)
                {
                    case ServiceTypes.SmartThings:
                        {
                            // StartNew with an async lambda returns a nested task, so this await
                            // ends when the lambda reaches its first await; STServiceAvailable is
                            // therefore set later, on another thread.
                            await Task.Factory.StartNew(async () =>
                            {
                                _ = await GetPushDeviceListAsync();

                                // After the block list is fetched, a hub status request is
                                // signalled through the shared view model with a null payload.
                                vm.HubStatusRequested.OnNext(null);
                                STServiceAvailable = true;
                            });
                        }
                        break;

                    case ServiceTypes.Hub:
                        {
                            hubsvcavailable = true;
                        }
                        break;
                }
            }
        }
    }
}
