/*
 * Exposes one shared view model that joins the UI to the things, map and service controllers
 * through Rx subjects. Init creates every subject and registers most of them for disposal, then
 * Bind hands most of those subjects, or projections of them, to the controllers. Requests flow
 * from the UI into the controllers, and events flow back out through the public properties, which
 * re-map each event into copies made by Clone or by a Convert overload. Run must follow
 * GetInstance to start the controllers and create the service controller, which the
 * plugin-availability subscription then starts. Most of the remaining public methods forward
 * directly to the things or map controller.
 */
#region Using Directives

using RendaVan.Common;
using RendaVan.Config;
using RendaVan.STModel;
using RendaVan.STMapModel;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Extensions = ZenlaLix.Common.Extensions;
using Location = ZenlaLix.AppCoreData.Location;
using RendaVan.Event;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.Reactive.Observable.Aliases;

#endregion

namespace RendaVan.STViewModel
{
    public class SmartThingsViewModel : IDisposable
    {
        /// <summary>
        /// Replay subjects are built with this size, so a late subscriber receives only the single
        /// most recent event, not the full history.
        /// </summary>
        private static readonly int BufferSize = 1;
        /// <summary>
        /// Collects subjects, subscriptions and controllers so that Dispose can release them
        /// through one call to the bag.
        /// </summary>
        private readonly DisposeBag disposeBag = new DisposeBag();
        /// <summary>
        /// Serializes Run so that two callers cannot both see isRunning as false and start the
        /// controllers twice.
        /// </summary>
        private readonly object locker = new object();
        /// <summary>
        /// Lazy defers construction, and so Init and Bind, until GetInstance first reads Value;
        /// GetInstance swaps in a fresh Lazy once the current instance is disposed.
        /// </summary>
        private static Lazy<SmartThingsViewModel> instance = new Lazy<SmartThingsViewModel>(() => new SmartThingsViewModel());
        /// <summary>
        /// Static flag that Bind reads while the instance is being built; when true, no map
        /// controller is created. GetInstance writes it before touching instance.Value, so the
        /// value from the call that builds the instance is the one that takes effect.
        /// </summary>
        private static bool testCase = false;

        /// <summary>
        /// Set once Run has started the controllers; guarded by locker.
        /// </summary>
        private bool isRunning;
        /// <summary>
        /// Plain subjects deliver only to observers already subscribed at the time of the event;
        /// anything pushed before a subscription is lost to that subscriber.
        /// </summary>
        private Subject<Event.Event> stPluginServiceAvailable;
        private Subject<Event.Event> stPluginServiceUnavailable;
        private ReplaySubject<Event<UserAccount>> userAccountStateChanged;

        /// <summary>
        /// Request subjects: the UI pushes into them through the public ISubject properties, and
        /// the controllers consume them after Bind hands them over.
        /// </summary>
        private Subject<Interaction> loginRequested;
        private Subject<Interaction> devicesRequested;
        private Subject<Interaction<ICommonDevice>> cameraStreamingUrlRequested;
        private Subject<Interaction<string>> refrigeratorInnerViewDataRequested;
        private Subject<Interaction> hubStatusRequested;


        /// <summary>
        /// Result subjects with no replay, so a result is seen only by observers subscribed when it
        /// arrives.
        /// </summary>
        private Subject<Event<HubStatus>> hubStatusLoaded;
        private Subject<Event<RefrigeratorInfo>> refrigeratorInnerViewDataLoaded;
        private Subject<Event<CameraStreamingUrlInfo>> cameraStreamingUrlLoaded;

        private Subject<Event<bool>> hubRegistrationStateChanged;
        private Subject<Interaction<Location>> locationSelected;

        private Subject<Interaction<Dictionary<Device, string>>> iotPlayerPrepareRequested;
        private Subject<Interaction<Device>> cameraCardSelected;

        private Subject<Interaction> startScanDeviceRequested;
        private Subject<Interaction> stopScanDeviceRequested;
        /// <summary>
        /// Created and handed to the things controller in Bind, but no public property exposes it.
        /// </summary>
        private Subject<Event<BLEDevice>> scannedBLEDeviceLoaded;
        private Subject<Event<BTDevice>> scannedBTDeviceLoaded;
        private Subject<Event<List<WiFiDevice>>> scannedWiFiDevicesLoaded;
        private Subject<Event<List<IRDevice>>> scannedIRDevicesLoaded;
        private Subject<Event<List<IRDevice>>> onboardScannedIRDevices;

        private Subject<Interaction<(List<string>, string, string)>> moveDevicesRequested;
        private Subject<Interaction<(string, string)>> renameDevicesRequested;
        private Subject<Interaction<string>> removeRoomRequested;
        private Subject<Interaction<string>> removeDeviceRequested;
        private Subject<Interaction<string>> removeSceneRequested;
        private Subject<Interaction<BTDevice>> btConnectionRequested;
        private Subject<Interaction<BTDevice>> btDisconnectionRequested;
        private Subject<Interaction<BTDevice>> btDeleteRequested;
        private Subject<Interaction<string>> removeIRDeviceRequested;
        private Subject<Interaction<(string, bool)>> irDeviceVisibilityRequested;

        /// <summary>
        /// Registration-change streams use replay subjects, so a view that subscribes after a
        /// change still receives the last one.
        /// </summary>
        private ReplaySubject<Event<ChangedLocation>> locationRegistrationStateChanged;
        private ReplaySubject<Event<ChangedRoom>> roomRegistrationStateChanged;
        private ReplaySubject<Event<ChangedDevice>> deviceRegistrationStateChanged;
        private ReplaySubject<Event<ChangedScene>> sceneRegistrationStateChanged;
        private ReplaySubject<Event<ChangedRoutine>> routineRegistrationStateChanged;
        private ReplaySubject<Event<ChangedSourceDevice>> sourceDeviceRegistrationStateChanged;
        /// <summary>
        /// Unlike the other registration streams this is a plain Subject, so Bluetooth changes are
        /// not replayed to late subscribers.
        /// </summary>
        private Subject<Event<ChangedBTDevice>> btDeviceRegistrationStateChanged;
        private ReplaySubject<Event<List<ChangedFavorite>>> favoriteRegistrationStateChanged;
        private ReplaySubject<Event<ChangedIRDevice>> irRegistrationStateChanged;
        private ReplaySubject<Event<ChangedLife>> lifeRegistrationStateChanged;
        private ReplaySubject<Event<ChangedMap>> locationMapUpdated;

        /// <summary>
        /// Handed only to the map controller in Bind, as its requestEvent.
        /// </summary>
        private ReplaySubject<Interaction<RequestToMapController>> requestToMapController;

        /// <summary>
        /// Fed by the service controller once Run assigns it there.
        /// </summary>
        private ReplaySubject<Event<UpdatedWeather>> weatherUpdated;
        private ThingsController thingsController;
        private MapController mapController;
        private ServiceController serviceController;
        private bool disposedValue;

        /// <summary>
        /// Each cache stream carries the current location together with the full data set; the
        /// public properties regroup the data per location and copy it.
        /// </summary>
        private ReplaySubject<Event<(Location, Dictionary<Location, Dictionary<Room, List<Device>>>)>> deviceCacheListLoaded;
        private ReplaySubject<Event<(Location, List<Favorite>)>> favoriteCacheListLoaded;

        private ReplaySubject<Event<(Location, List<Life>)>> lifeListLoaded;
        private ReplaySubject<Event<(Location, List<Routine>)>> routineCacheListLoaded;
        private ReplaySubject<Event<(Location, List<Scene>)>> sceneCacheListLoaded;
        private ReplaySubject<Event<Device>> deviceStatusChanged;
        private ReplaySubject<Event<DeviceIcon>> deviceIconDownloaded;
        private ReplaySubject<Event<SceneIcon>> sceneIconDownloaded;
        /// <summary>
        /// Until a location is selected, the value is a Location built from the last selected
        /// location id in the app config, read on first access only.
        /// </summary>
        private Lazy<Location> currentSelectedLocation = new Lazy<Location>(() => new Location(AppConfig.Instance.Data.GetCurrentConfig().LastSelectedLocationId));

        /// <summary>
        /// Private so that instances come only from GetInstance; Init runs here, so the subjects
        /// exist and are wired to the controllers before the instance is returned.
        /// </summary>
        private SmartThingsViewModel()
        {
            disposedValue = false;
            Init();
        }

        /// <summary>
        /// Read by GetInstance to decide whether to build a replacement instance.
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                return disposedValue;
            }
        }

        /// <summary>
        /// Each Interaction pushed here is passed to LaunchSSO through the subscription made in
        /// Init.
        /// </summary>
        public ISubject<Interaction> LoginRequested
        {
            get
            {
                return loginRequested;
            }
        }

        /// <summary>
        /// Pushing a location here updates CurrentSelectedLocation as the item passes through the
        /// projection given to the things controller in Bind; that controller receives only the
        /// location id.
        /// </summary>
        public ISubject<Interaction<Location>> LocationSelected
        {
            get
            {
                return locationSelected;
            }
        }

        public ISubject<Interaction> DevicesRequested
        {
            get
            {
                return this.devicesRequested;
            }
        }

        /// <summary>
        /// The things controller receives only the DeviceId of each pushed device; the answer
        /// arrives on CameraStreamingUrlLoaded.
        /// </summary>
        public ISubject<Interaction<ICommonDevice>> CameraStreamingUrlRequested
        {
            get
            {
                return this.cameraStreamingUrlRequested;
            }
        }

        public ISubject<Interaction<string>> RefrigeratorInnerViewDataRequested
        {
            get
            {
                return this.refrigeratorInnerViewDataRequested;
            }
        }

        public ISubject<Interaction> HubStatusRequested
        {
            get
            {
                return this.hubStatusRequested;
            }
        }

        public ISubject<Interaction> StartScanDeviceRequested
        {
            get
            {
                return this.startScanDeviceRequested;
            }
        }

        public ISubject<Interaction> StopScanDeviceRequested
        {
            get
            {
                return this.stopScanDeviceRequested;
            }
        }


        public ISubject<Interaction<(List<string>, string, string)>> MoveDevicesRequested
        {
            get
            {
                return this.moveDevicesRequested;
            }
        }

        public ISubject<Interaction<(string, string)>> RenameDevicesRequested
        {
            get
            {
                return this.renameDevicesRequested;
            }
        }

        public ISubject<Interaction<string>> RemoveRoomRequested
        {
            get
            {
                return this.removeRoomRequested;
            }
        }

        public ISubject<Interaction<string>> RemoveDeviceRequested
        {
            get
            {
                return this.removeDeviceRequested;
            }
        }

        /// <summary>
        /// Backed by removeSceneRequested, which Bind gives to the things controller as
        /// RemoveSceneRequested.
        /// </summary>
        public ISubject<Interaction<string>> RemoveAutomationRequested
        {
            get
            {
                return this.removeSceneRequested;
            }
        }

        /// <summary>
        /// The three Bluetooth request properties pass only the DeviceId of the pushed BTDevice on
        /// to the things controller.
        /// </summary>
        public ISubject<Interaction<BTDevice>> BTConnectionRequest
        {
            get
            {
                return this.btConnectionRequested;
            }
        }

        public ISubject<Interaction<BTDevice>> BTDisconnectionRequest
        {
            get
            {
                return this.btDisconnectionRequested;
            }
        }

        public ISubject<Interaction<BTDevice>> BTDeleteRequest
        {
            get
            {
                return this.btDeleteRequested;
            }
        }

        public ISubject<Interaction<string>> RemoveIRDeviceRequested
        {
            get
            {
                return this.removeIRDeviceRequested;
            }
        }

        /// <summary>
        /// The pushed tuple is handed on to the things controller unchanged, without its
        /// Interaction wrapper.
        /// </summary>
        public ISubject<Interaction<(string, bool)>> IRDeviceVisibilityRequested
        {
            get
            {
                return this.irDeviceVisibilityRequested;
            }
        }

        public IObservable<Event.Event> STPluginServiceAvailable
        {
            get
            {
                return this.stPluginServiceAvailable;
            }
        }

        public IObservable<Event.Event> STPluginServiceUnavailable
        {
            get
            {
                return this.stPluginServiceUnavailable;
            }
        }

        /// <summary>
        /// Unwraps the event and passes the UserAccount on as is, without a copy; because the
        /// source replays, a new subscriber immediately gets the last account state.
        /// </summary>
        public IObservable<UserAccount> UserAccountStateChanged
        {
            get
            {
                return this.userAccountStateChanged.Map(e => e.Args);
            }
        }

        /// <summary>
        /// Map is the Rx alias of Select, so Convert runs once per subscriber for each event, and
        /// every subscriber receives its own copies rather than the controller's objects.
        /// </summary>
        public IObservable<List<ChangedFavorite>> FavoriteRegistrationStateChanged
        {
            get
            {
                return this.favoriteRegistrationStateChanged.Map(Convert);
            }
        }

        public IObservable<ChangedLocation> LocationRegistrationStateChanged
        {
            get
            {
                return this.locationRegistrationStateChanged.Map(Convert);
            }
        }

        public IObservable<ChangedRoom> RoomRegistrationStateChanged
        {
            get
            {
                return this.roomRegistrationStateChanged.Map(Convert);
            }
        }

        public IObservable<ChangedDevice> DeviceRegistrationStateChanged
        {
            get
            {
                return this.deviceRegistrationStateChanged.Map(Convert);
            }
        }

        public IObservable<ChangedLife> LifeRegistrationStateChanged
        {
            get
            {
                return this.lifeRegistrationStateChanged.Map(Convert);
            }
        }

        public IObservable<ChangedScene> SceneRegistrationStateChanged
        {
            get
            {
                return this.sceneRegistrationStateChanged.Map(Convert);
            }
        }

        public IObservable<ChangedRoutine> RoutineRegistrationStateChanged
        {
            get
            {
                return this.routineRegistrationStateChanged.Map(Convert);
            }
        }
        public IObservable<ChangedSourceDevice> SourceRegistrationStateChanged
        {
            get
            {
                return this.sourceDeviceRegistrationStateChanged.Map(Convert);
            }
        }

        public IObservable<ChangedBTDevice> BTDeviceRegistrationStateChanged
        {
            get
            {
                return this.btDeviceRegistrationStateChanged.Map(Convert);
            }
        }

        public IObservable<ChangedIRDevice> IRRegistrationStateChanged
        {
            get
            {
                return this.irRegistrationStateChanged.Map(Convert);
            }
        }

        public IObservable<ChangedMap> LocationMapUpdated
        {
            get
            {
                return this.locationMapUpdated.Map(Convert);
            }
        }

        /// <summary>
        /// Each subscriber gets the Clone result cast to Device; the cast yields null if Clone
        /// returns some other type.
        /// </summary>
        public IObservable<Device> DeviceStatusChanged
        {
            get
            {
                return this.deviceStatusChanged.Map(e => e.Args.Clone() as Device);
            }
        }

        public IObservable<DeviceIcon> DeviceIconDownloaded
        {
            get
            {
                return this.deviceIconDownloaded.Map(e => e.Args.Clone() as DeviceIcon);
            }
        }

        public IObservable<SceneIcon> SceneIconDownloaded
        {
            get
            {
                return this.sceneIconDownloaded.Map(e => e.Args.Clone() as SceneIcon);
            }
        }

        /// <summary>
        /// The null-conditional lets an event with null Args through as a null value instead of
        /// failing inside the selector.
        /// </summary>
        public IObservable<CameraStreamingUrlInfo> CameraStreamingUrlLoaded
        {
            get
            {
                return this.cameraStreamingUrlLoaded.Map(e => e.Args?.Clone() as CameraStreamingUrlInfo);
            }
        }

        public IObservable<RefrigeratorInfo> RefrigeratorInnerViewDataLoaded
        {
            get
            {
                return this.refrigeratorInnerViewDataLoaded.Map(e => e.Args?.Clone() as RefrigeratorInfo);
            }
        }

        public IObservable<HubStatus> HubStatusLoaded
        {
            get
            {
                return this.hubStatusLoaded.Map(e => e.Args?.Clone() as HubStatus);
            }
        }

        /// <summary>
        /// Passes the bool payload straight through; no copy is needed for a value type.
        /// </summary>
        public IObservable<bool> HubRegistrationStateChanged
        {
            get
            {
                return this.hubRegistrationStateChanged.Map(e => e.Args);
            }
        }

        public IObservable<BTDevice> ScannedBTDeviceLoaded
        {
            get
            {
                return scannedBTDeviceLoaded.Map(e => e.Args.Clone() as BTDevice);
            }
        }

        /// <summary>
        /// The list is copied through the shared Extensions.Clone helper rather than by a method on
        /// the list.
        /// </summary>
        public IObservable<List<WiFiDevice>> ScannedWiFiDevicesLoaded
        {
            get
            {
                return this.scannedWiFiDevicesLoaded.Map(e => Extensions.Clone(e.Args));
            }
        }

        public IObservable<List<IRDevice>> ScannedIRDevicesLoaded
        {
            get
            {
                return this.scannedIRDevicesLoaded.Map(e => Extensions.Clone(e.Args));
            }
        }

        public IObservable<List<IRDevice>> OnboardScannedIRDevices
        {
            get
            {
                return this.onboardScannedIRDevices.Map(e => Extensions.Clone(e.Args));
            }
        }

        public IObservable<UpdatedWeather> WeatherUpdated
        {
            get
            {
                return this.weatherUpdated.Map(e => e.Args.Clone() as UpdatedWeather);
            }
        }

        /// <summary>
        /// The shown code does not hand this subject or CameraCardSelected to any controller; they
        /// are exposed only through these properties.
        /// </summary>
        public ISubject<Interaction<Dictionary<Device, string>>> IotPlayerPrepareRequested
        {
            get
            {
                return this.iotPlayerPrepareRequested;
            }
        }

        public ISubject<Interaction<Device>> CameraCardSelected
        {
            get
            {
                return this.cameraCardSelected;
            }
        }

        /// <summary>
        /// Read live from the things controller on each access; nothing is cached here.
        /// </summary>
        public bool IsSTPluginServiceAvailable
        {
            get
            {
                return thingsController.IsSTPluginServiceAvailable;
            }
        }

        /// <summary>
        /// Getter and setter both log, so every read of the location shows up in the log.
        /// </summary>
        public Location CurrentSelectedLocation
        {
            get
            {
                Location location = this.currentSelectedLocation.Value;
                Logger.Info($"Get current selected location : {location}");
                return location;
            }
            private set
            {
                Logger.Info($"Set current selected location : {value}");
                // Replaces the Lazy with one that returns the given value, so later reads no
                // longer consult the app config.
                this.currentSelectedLocation = new Lazy<Location>(()=>value);
            }
        }

        /// <summary>
        /// The Convert overload is chosen by the event type, so each cache stream gets its own
        /// regrouping and copying; see the Convert methods below.
        /// </summary>
        public IObservable<(Location, Dictionary<Location, Dictionary<Room, List<Device>>>)> DeviceCacheListLoaded
        {
            get
            {
                return this.deviceCacheListLoaded.Map(Convert);
            }
        }

        /// <summary>
        /// Favorites are regrouped by location id and then by favorite type.
        /// </summary>
        public IObservable<(Location, Dictionary<string, Dictionary<FavoriteType, List<Favorite>>>)> FavoriteCacheListLoaded
        {
            get
            {
                return this.favoriteCacheListLoaded.Map(Convert);
            }
        }

        public IObservable<(Location, Dictionary<string, List<Life>>)> LifeListLoaded
        {
            get
            {
                return this.lifeListLoaded.Map(Convert);
            }
        }

        public IObservable<(Location, Dictionary<string, List<Routine>>)> RoutineCacheListLoaded
        {
            get
            {
                return this.routineCacheListLoaded.Map(Convert);
            }
        }

        public IObservable<(Location, Dictionary<string, List<Scene>>)> SceneCacheListLoaded
        {
            get
            {
                return this.sceneCacheListLoaded.Map(Convert);
            }
        }

        /// <summary>
        /// Example: the first call GetInstance(true) builds the instance with no map controller; a
        /// later GetInstance(false) returns that same instance unchanged, because the flag only
        /// matters while an instance is being constructed after creation or disposal.
        /// </summary>
        public static SmartThingsViewModel GetInstance(bool testCase = false)
        {
            SmartThingsViewModel.testCase = testCase;
            // Reading Value here builds the first instance if none exists yet.
            if (instance.Value.IsDisposed)
            {
                Logger.Info("SmartThingsViewModel is disposed. Create new View Model..");
                instance = new Lazy<SmartThingsViewModel>(() => new SmartThingsViewModel());
            }
            return instance.Value;
        }

        /// <summary>
        /// The context is passed only to the map controller's Run.
        /// </summary>
        public void Run(Tizen.Applications.TizenSynchronizationContext context)
        {
            Logger.Start();
            lock (locker)
            {
                // A second call only logs, so the controllers start at most once per instance.
                if (!isRunning)
                {
                    thingsController.Run();
                    mapController.Run(context);
                    serviceController = ServiceController.GetInstance();
                    // The service controller pushes weather into the view model's own replay
                    // subject, which WeatherUpdated then exposes.
                    serviceController.WeatherUpdated = weatherUpdated;
                    // Registered here rather than in Init because the service controller exists
                    // only after Run.
                    disposeBag.Add(serviceController);
                    isRunning = true;
                }
                else
                {
                    Logger.Info("Already vm is running.");
                }
            }
        }

        /// <summary>
        /// Builds a new dictionary whose room lists are new List instances, so callers can change
        /// the lists without touching the controller's collections; the Location and Room objects
        /// themselves are not cloned.
        /// </summary>
        public Dictionary<Location, List<Room>> GetCurrentRooms()
        {
            Logger.Start();
            Dictionary<Location, List<Room>> rooms = new Dictionary<Location, List<Room>>();
            thingsController.GetCurrentRooms().ForEach(kv =>
            {
                rooms.Add(kv.Key, kv.Value.ToList());
            });
            return rooms;
        }

        public (string, string) GetSelfTVLocationAndRoom()
        {
            return thingsController.GetSelfTVLocationAndRoom();
        }

        public bool DoesMapExist(string locationId)
        {
            return mapController.DoesMapExist(locationId);
        }

        public void CreateMap(string locationId)
        {
            mapController.CreateMapFile(locationId);
        }

        public async Task<string> CreateSceneRequestAsync(string locationId, string json)
        {
            return await thingsController.CreateSceneRequestAsync(locationId, json);
        }

        public void SetFavoriteSyncState(bool syncState)
        {
            thingsController.SetFavoriteSyncState(syncState);
        }

        public bool IsFavoriteSyncOn()
        {
            return thingsController.IsFavoriteSyncOn();
        }

        public async Task<(bool, ErrorCode)> AddFavoriteItemAsync(FavoriteType favoriteType, string memberId, string locationId = null)
        { 
            return await thingsController.AddFavoriteItemAsync(favoriteType, memberId, locationId);
        }

        public bool IsFavoriteItem(string memberId)
        {
            return thingsController.IsFavoriteItem(memberId);
        }

        public async Task<(bool, ErrorCode)> RemoveFavoriteItemAsync(string favoriteId)
        { 
            return await thingsController.RemoveFavoriteItemAsync(favoriteId);
        }

        public async Task<(bool, ErrorCode)> RemoveFavoriteItemByMemberIdAsync(string memberId)
        {
            return await thingsController.RemoveFavoriteItemByMemberIdAsync(memberId);
        }

        /// <summary>
        /// Example: favorites [A(Favorite), B(FavoriteMenu), C(Favorite)] with favoriteType
        /// Favorite gives A.AlignOrder 0 and C.AlignOrder 1, while B is left untouched. The
        /// Favorite objects are the caller's own, because Where and ToList copy only references.
        /// </summary>
        public async Task<bool> SetFavoritesOrderAsync(IEnumerable<Favorite> favorites, FavoriteType favoriteType, string locationId)
        {
            List<Favorite> orderedFavorites = favorites.Where(favorite => favorite.FavoriteType == favoriteType).ToList();

            // An empty filtered list returns false without calling the controller.
            if (orderedFavorites.IsNullOrEmpty())
            {
               Logger.Error("favorites is empty.");
                return false;
            }

            // The order is the enumeration order of the input, numbered from 0.
            for (int i = 0; i < orderedFavorites.Count; i++)
            {
                orderedFavorites[i].AlignOrder = i;
            }
            bool result = await thingsController.SetFavoritesOrderAsync(orderedFavorites, favoriteType, locationId);
            Logger.Info($"ordering result : {result}");
            return result;
        }

        public async Task<bool> DeviceMainActionRequestAsync(string deviceId)
        {
            return await thingsController.DeviceMainActionRequestAsync(deviceId);
        }

        public async Task<bool> SourceDeviceMainActionRequestAsync(string deviceId)
        {
            return await thingsController.SourceDeviceMainActionRequestAsync(deviceId);
        }

        public async Task<bool> SceneMainActionRequestAsync(string sceneId)
        {
            return await thingsController.SceneMainActionRequestAsync(sceneId);
        }

        public async Task<bool> RoutineStateToggleAsync(string routineId)
        {
            return await thingsController.RoutineStateToggleAsync(routineId);
        }

        public async Task<(bool,string,string)> OnboardIRDeviceAsync(string codeset)
        {
            return await thingsController.OnboardIRDeviceAsync(codeset);
        }

        public async Task<(bool, string)> ExecuteWebRTCCommandAsync(string deviceId, string command, string argument)
        {
            return await thingsController.ExecuteWebRTCCommandAsync(deviceId, command, argument);
        }

        public async Task<HubStatus> GetHubStatusItemAsync()
        {
            return await thingsController.GetHubStatusItemAsync();
        }

        /// <summary>
        /// Returns the controller's collection directly; unlike DeviceCacheListLoaded, no copy is
        /// made here.
        /// </summary>
        public Dictionary<Location, Dictionary<Room, List<Device>>> GetAllDevices()
        {
            Logger.Start();
            return thingsController.GetAllDevices();
        }

        public List<Scene> GetAllScenes()
        {
            Logger.Start();
            return thingsController.GetAllScenes();
        }

        public async Task<(string, string)> GetUserAccessInfoAsync()
        {
            return await thingsController.GetUserAccessInfoAsync();
        }

        /// <summary>
        /// Stops the controllers without disposing the subjects or resetting isRunning; Dispose is
        /// the method that releases the bag and marks the instance disposed.
        /// </summary>
        public void Close()
        {
            Logger.Start();
            // The null-conditional calls skip controllers that were never created, such as the
            // service controller before Run or the map controller in test mode.
            thingsController?.Close();
            serviceController?.Close();
            mapController?.Close();
        }

        /// <summary>
        /// The order matters: every subject must exist before Bind runs, because Bind passes these
        /// references to the controllers and to Map; a subject created afterwards would leave the
        /// controller holding null.
        /// </summary>
        private void Init()
        {
            Logger.Start();

            this.loginRequested = new Subject<Interaction>();
            this.stPluginServiceAvailable = new Subject<Event.Event>();
            this.stPluginServiceUnavailable = new Subject<Event.Event>();
            this.userAccountStateChanged = new ReplaySubject<Event<UserAccount>>(bufferSize: BufferSize);

            this.disposeBag.Add(loginRequested);
            // The subscription is registered as well, so disposing the bag stops further SSO
            // launches.
            this.disposeBag.Add(loginRequested.Subscribe(LaunchSSO));
            this.disposeBag.Add(stPluginServiceAvailable);
            this.disposeBag.Add(stPluginServiceUnavailable);
            this.disposeBag.Add(userAccountStateChanged);

            this.locationSelected = new Subject<Interaction<Location>>();
            this.locationRegistrationStateChanged = new ReplaySubject<Event<ChangedLocation>>(bufferSize: BufferSize);
            this.roomRegistrationStateChanged = new ReplaySubject<Event<ChangedRoom>>(bufferSize: BufferSize);
            this.deviceRegistrationStateChanged = new ReplaySubject<Event<ChangedDevice>>(bufferSize: BufferSize);
            this.sceneRegistrationStateChanged = new ReplaySubject<Event<ChangedScene>>(bufferSize: BufferSize);
            this.routineRegistrationStateChanged = new ReplaySubject<Event<ChangedRoutine>>(bufferSize: BufferSize);
            this.btDeviceRegistrationStateChanged = new Subject<Event<ChangedBTDevice>>();
            this.sourceDeviceRegistrationStateChanged = new ReplaySubject<Event<ChangedSourceDevice>>(bufferSize: BufferSize);
            this.favoriteRegistrationStateChanged = new ReplaySubject<Event<List<ChangedFavorite>>>(bufferSize: BufferSize);
            this.irRegistrationStateChanged = new ReplaySubject<Event<ChangedIRDevice>>(bufferSize: BufferSize);
            this.locationMapUpdated = new ReplaySubject<Event<ChangedMap>>(bufferSize: BufferSize);
            // Built here but not added to the dispose bag.
            this.requestToMapController = new ReplaySubject<Interaction<RequestToMapController>>(bufferSize: BufferSize); ;
            this.weatherUpdated = new ReplaySubject<Event<UpdatedWeather>>(bufferSize: BufferSize);
            this.deviceStatusChanged = new ReplaySubject<Event<Device>>(bufferSize: BufferSize);
            this.deviceIconDownloaded = new ReplaySubject<Event<DeviceIcon>>(bufferSize: BufferSize);
            this.sceneIconDownloaded = new ReplaySubject<Event<SceneIcon>>(bufferSize: BufferSize);
            this.iotPlayerPrepareRequested = new Subject<Interaction<Dictionary<Device, string>>>();
            this.cameraCardSelected = new Subject<Interaction<Device>>();

            // The cache streams replay their latest snapshot, so a screen opened later still
            // receives the last loaded data.
            this.deviceCacheListLoaded = new ReplaySubject<Event<(Location, Dictionary<Location, Dictionary<Room, List<Device>>>)>>(bufferSize: BufferSize);
            this.sceneCacheListLoaded = new ReplaySubject<Event<(Location, List<Scene>)>>(bufferSize: BufferSize);
            this.routineCacheListLoaded = new ReplaySubject<Event<(Location, List<Routine>)>>(bufferSize: BufferSize);
            this.favoriteCacheListLoaded = new ReplaySubject<Event<(Location, List<Favorite>)>>(bufferSize: BufferSize);
            this.lifeListLoaded = new ReplaySubject<Event<(Location, List<Life>)>>(bufferSize: BufferSize);
            this.lifeRegistrationStateChanged = new ReplaySubject<Event<ChangedLife>>(bufferSize: BufferSize);

            // The request subjects and the Loaded result subjects that pair with them are plain
            // subjects, with no replay.
            this.devicesRequested = new Subject<Interaction>();
            this.cameraStreamingUrlRequested = new Subject<Interaction<ICommonDevice>>();
            this.cameraStreamingUrlLoaded = new Subject<Event<CameraStreamingUrlInfo>>();
            this.refrigeratorInnerViewDataRequested = new Subject<Interaction<string>>();
            this.refrigeratorInnerViewDataLoaded = new Subject<Event<RefrigeratorInfo>>();
            this.hubStatusRequested = new Subject<Interaction>();
            this.hubStatusLoaded = new Subject<Event<HubStatus>>();
            this.hubRegistrationStateChanged = new Subject<Event<bool>>();
            this.startScanDeviceRequested = new Subject<Interaction>();
            this.stopScanDeviceRequested = new Subject<Interaction>();
            this.scannedBLEDeviceLoaded = new Subject<Event<BLEDevice>>();
            this.scannedBTDeviceLoaded = new Subject<Event<BTDevice>>();
            this.scannedIRDevicesLoaded = new Subject<Event<List<IRDevice>>>();
            this.onboardScannedIRDevices = new Subject<Event<List<IRDevice>>>();
            this.scannedWiFiDevicesLoaded = new Subject<Event<List<WiFiDevice>>>();

            this.moveDevicesRequested = new Subject<Interaction<(List<string>, string, string)>>();
            this.renameDevicesRequested = new Subject<Interaction<(string, string)>>();
            this.removeRoomRequested = new Subject<Interaction<string>>();
            this.removeDeviceRequested = new Subject<Interaction<string>>();
            this.removeSceneRequested = new Subject<Interaction<string>>();
            this.btConnectionRequested = new Subject<Interaction<BTDevice>>();
            this.btDisconnectionRequested = new Subject<Interaction<BTDevice>>();
            this.btDeleteRequested = new Subject<Interaction<BTDevice>>();
            this.removeIRDeviceRequested = new Subject<Interaction<string>>();
            this.irDeviceVisibilityRequested = new Subject<Interaction<(string, bool)>>();

            // Subjects are registered after creation; disposing the bag therefore disposes them
            // together with the controllers added in Bind and Run.
            this.disposeBag.Add(locationSelected);
            this.disposeBag.Add(deviceCacheListLoaded);
            this.disposeBag.Add(sceneCacheListLoaded);
            this.disposeBag.Add(routineCacheListLoaded);
            this.disposeBag.Add(favoriteCacheListLoaded);
            this.disposeBag.Add(devicesRequested);
            this.disposeBag.Add(lifeListLoaded);
            this.disposeBag.Add(lifeRegistrationStateChanged);
            this.disposeBag.Add(cameraStreamingUrlRequested);
            this.disposeBag.Add(cameraStreamingUrlLoaded);
            this.disposeBag.Add(refrigeratorInnerViewDataRequested);
            this.disposeBag.Add(refrigeratorInnerViewDataLoaded);
            this.disposeBag.Add(hubStatusRequested);
            this.disposeBag.Add(hubStatusLoaded);
            this.disposeBag.Add(hubRegistrationStateChanged);
            this.disposeBag.Add(startScanDeviceRequested);
            this.disposeBag.Add(stopScanDeviceRequested);
            this.disposeBag.Add(scannedBLEDeviceLoaded);
            this.disposeBag.Add(scannedBTDeviceLoaded);
            this.disposeBag.Add(scannedWiFiDevicesLoaded);
            this.disposeBag.Add(scannedIRDevicesLoaded);
            this.disposeBag.Add(onboardScannedIRDevices);
            this.disposeBag.Add(moveDevicesRequested);
            this.disposeBag.Add(renameDevicesRequested);
            this.disposeBag.Add(removeRoomRequested);
            this.disposeBag.Add(removeDeviceRequested);
            this.disposeBag.Add(removeSceneRequested);
            this.disposeBag.Add(btConnectionRequested);
            this.disposeBag.Add(btDisconnectionRequested);
            this.disposeBag.Add(btDeleteRequested);
            this.disposeBag.Add(removeIRDeviceRequested);
            this.disposeBag.Add(irDeviceVisibilityRequested);

            this.disposeBag.Add(locationRegistrationStateChanged);
            this.disposeBag.Add(roomRegistrationStateChanged);
            this.disposeBag.Add(deviceRegistrationStateChanged);
            this.disposeBag.Add(sceneRegistrationStateChanged);
            this.disposeBag.Add(routineRegistrationStateChanged);
            this.disposeBag.Add(sourceDeviceRegistrationStateChanged);
            this.disposeBag.Add(btDeviceRegistrationStateChanged);
            this.disposeBag.Add(favoriteRegistrationStateChanged);
            this.disposeBag.Add(irRegistrationStateChanged);
            this.disposeBag.Add(favoriteRegistrationStateChanged);
            this.disposeBag.Add(locationMapUpdated);
            this.disposeBag.Add(deviceStatusChanged);
            this.disposeBag.Add(deviceIconDownloaded);
            this.disposeBag.Add(sceneIconDownloaded);
            this.disposeBag.Add(iotPlayerPrepareRequested);
            this.disposeBag.Add(cameraCardSelected);

            this.disposeBag.Add(weatherUpdated);

            // Runs last, once all fields are set.
            Bind();
        }

        /// <summary>
        /// Wires the subjects into the controllers by assigning them to controller properties. The
        /// event subjects are passed as they are, so anything the controller pushes reaches
        /// subscribers of the public properties; some request subjects are passed through Map so
        /// the controller receives only an id or an argument.
        /// </summary>
        private void Bind()
        {
            Logger.Start();

            // The things controller is obtained here rather than in Run, so it exists as soon as
            // the instance is constructed and properties such as IsSTPluginServiceAvailable can
            // read it.
            this.thingsController = ThingsController.GetInstance();
            this.disposeBag.Add(thingsController);
            this.thingsController.UserAccountStateChanged = this.userAccountStateChanged;
            this.thingsController.STPluginServiceAvailable = this.stPluginServiceAvailable;
            this.thingsController.STPluginServiceUnavailable = this.stPluginServiceUnavailable;

            this.thingsController.LocationRegistrationStateChanged = this.locationRegistrationStateChanged;
            this.thingsController.RoomRegistrationStateChanged = this.roomRegistrationStateChanged;
            this.thingsController.DeviceRegistrationStateChanged = this.deviceRegistrationStateChanged;
            this.thingsController.SceneRegistrationStateChanged = this.sceneRegistrationStateChanged;
            this.thingsController.RoutineRegistrationStateChanged = this.routineRegistrationStateChanged;
            this.thingsController.SourceRegistrationStateChanged = this.sourceDeviceRegistrationStateChanged;
            this.thingsController.BTDeviceRegistrationStateChanged = this.btDeviceRegistrationStateChanged;
            this.thingsController.FavoriteRegistrationStateChanged = this.favoriteRegistrationStateChanged;
            this.thingsController.IRRegistrationStateChanged = this.irRegistrationStateChanged;
            this.thingsController.DeviceStatusChanged = this.deviceStatusChanged;
            this.thingsController.DeviceIconDownloaded = this.deviceIconDownloaded;
            this.thingsController.SceneIconDownloaded = this.sceneIconDownloaded;
            // The projection assigns CurrentSelectedLocation as a side effect each time an item
            // flows through it, so the location is updated once per subscription of the controller
            // to this stream.
            this.thingsController.LocationSelected = this.locationSelected.Map(e => 
            { 
                CurrentSelectedLocation = e.Arg;
                return e.Arg.LocationId;
            });
            this.thingsController.DeviceCacheListLoaded = this.deviceCacheListLoaded;
            this.thingsController.SceneCacheListLoaded = this.sceneCacheListLoaded;
            this.thingsController.RoutineCacheListLoaded = this.routineCacheListLoaded;
            this.thingsController.FavoriteCacheListLoaded = this.favoriteCacheListLoaded;
            this.thingsController.LifeListLoaded = this.lifeListLoaded;
            this.thingsController.LifeRegistrationStateChanged = this.lifeRegistrationStateChanged;

            this.thingsController.DevicesRequested = this.devicesRequested;
            // The controller sees only the DeviceId; the ICommonDevice object stays on the view
            // model side.
            this.thingsController.CameraStreamingUrlRequested = this.cameraStreamingUrlRequested.Map(device => device.Arg.DeviceId);
            this.thingsController.CameraStreamingUrlLoaded = this.cameraStreamingUrlLoaded;
            this.thingsController.RefrigeratorInnerViewDataRequested = this.refrigeratorInnerViewDataRequested.Map(device => device.Arg);
            this.thingsController.RefrigeratorInnerViewDataLoaded = this.refrigeratorInnerViewDataLoaded;
            this.thingsController.HubStatusRequested = this.hubStatusRequested;
            this.thingsController.HubStatusLoaded = this.hubStatusLoaded;
            this.thingsController.HubRegistrationStateChanged = this.hubRegistrationStateChanged;
            this.thingsController.StartScanDeviceRequested = this.startScanDeviceRequested;
            this.thingsController.StopScanDeviceRequested = this.stopScanDeviceRequested;
            this.thingsController.ScannedBLEDeviceLoaded = this.scannedBLEDeviceLoaded;
            this.thingsController.ScannedBTDeviceLoaded = this.scannedBTDeviceLoaded;
            this.thingsController.ScannedWiFiDevicesLoaded = this.scannedWiFiDevicesLoaded;
            this.thingsController.ScannedIRDevicesLoaded = this.scannedIRDevicesLoaded;
            this.thingsController.OnboardScannedIRDevices = this.onboardScannedIRDevices;

            this.thingsController.MoveDevicesRequested = this.moveDevicesRequested;
            this.thingsController.RenameDevicesRequested = this.renameDevicesRequested;
            this.thingsController.RemoveRoomRequested = this.removeRoomRequested;
            this.thingsController.RemoveDeviceRequested = this.removeDeviceRequested;
            this.thingsController.RemoveSceneRequested = this.removeSceneRequested;
            this.thingsController.BTConnectionRequest = this.btConnectionRequested.Map(device => device.Arg.DeviceId);
            this.thingsController.BTDisconnectionRequest = this.btDisconnectionRequested.Map(device => device.Arg.DeviceId);
            this.thingsController.BTDeleteRequest = this.btDeleteRequested.Map(device => device.Arg.DeviceId);
            this.thingsController.RemoveIRDeviceRequested = this.removeIRDeviceRequested.Map(device => device.Arg);
            this.thingsController.IRDeviceVisibilityRequested = this.irDeviceVisibilityRequested.Map(tuple => tuple.Arg);

            // In test mode no map controller is created, so locationMapUpdated and
            // requestToMapController receive nothing from a map controller.
            if (!testCase)
            {
                this.mapController = MapController.GetInstance();
                this.mapController.MapChanged = this.locationMapUpdated;
                this.mapController.requestEvent = this.requestToMapController;
                // Seeds the map controller with the same configured location id that the default
                // CurrentSelectedLocation uses.
                this.mapController.SetFirstLocationId(AppConfig.Instance.Data.GetCurrentConfig().LastSelectedLocationId);
                this.disposeBag.Add(mapController);
            }

            // Starts the service controller the first time the plugin service reports itself
            // available; IsRun keeps later availability events from starting it again. This relies
            // on serviceController having been assigned by Run.
            this.disposeBag.Add(this.STPluginServiceAvailable.Subscribe(_ =>
            {
                if (!serviceController.IsRun)
                {
                    Logger.Info("Run service controller.");
                    serviceController.Run();
                }
            }));
        }

        /// <summary>
        /// The Interaction argument is not used; each pushed request launches the account UI once.
        /// </summary>
        private void LaunchSSO(Interaction c)
        {
            Logger.Start();

            // Targets the account UI application whose package id comes from the Tizen TV SSO
            // service.
            Tizen.Applications.AppControl request = new Tizen.Applications.AppControl
            {
                ApplicationId = Tizen.TV.Service.Sso.Sso.GetAccountUIApplicationPackageID()
            };
            // Passes this application's id as CallerId so the launched account UI gets the
            // caller's identity in the request data.
            request.ExtraData.Add("CallerId", Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId);
            CommonUtility.SendAppControlRequest(request);
            Logger.Info("sso launched.");
        }

        /// <summary>
        /// Rebuilds the location to room to device tree with cloned keys and cloned devices,
        /// keeping the source order within each room. A null Item2 yields an empty map, while
        /// Item1, the current location, is passed through without cloning.
        /// </summary>
        private (Location, Dictionary<Location, Dictionary<Room, List<Device>>>) Convert(Event<(Location, Dictionary<Location, Dictionary<Room, List<Device>>>)> e)
        {
            Dictionary<Location, Dictionary<Room, List<Device>>> map = new Dictionary<Location, Dictionary<Room, List<Device>>>();
            e.Args.Item2?.ForEach(kv =>
            {
                Location location = kv.Key.Clone() as Location;
                map.Add(location, new Dictionary<Room, List<Device>>());
                kv.Value.ForEach(c =>
                {
                    Room room = c.Key.Clone() as Room;
                    // Indexing through the cloned keys looks up the entries added just above, so
                    // each room's list belongs to its own location.
                    map[location].Add(room, new List<Device>());
                    c.Value.Select(device => device.Clone() as Device).ForEach(device =>
                    {
                        map[location][room].Add(device);
                    });
                });
            });
            return (e.Args.Item1, map);
        }

        /// <summary>
        /// Groups favorites by LocationId, and inside each location by FavoriteType, cloning each
        /// favorite. Example: f1(location "a", Favorite), f2(location "a", FavoriteMenu) and
        /// f3(location "b", Favorite) give "a" → {Favorite: [f1], FavoriteMenu: [f2]} and "b" →
        /// {Favorite: [f3], FavoriteMenu: []}.
        /// </summary>
        private (Location, Dictionary<string, Dictionary<FavoriteType, List<Favorite>>>) Convert(Event<(Location, List<Favorite>)> e)
        {
            Dictionary<string, Dictionary<FavoriteType, List<Favorite>>> map = new Dictionary<string, Dictionary<FavoriteType, List<Favorite>>>();
            Location current = e.Args.Item1;
            e.Args.Item2?.ForEach(favorite =>
            {
                // Each new location is seeded with both type lists, so consumers can read either
                // list without a ContainsKey check. A favorite must carry one of these two types,
                // because the indexer below does not add missing type keys.
                if (!map.ContainsKey(favorite.LocationId))
                {
                    map.Add(favorite.LocationId, new Dictionary<FavoriteType, List<Favorite>>()
                    {
                        {FavoriteType.Favorite, new List<Favorite>()},
                        {FavoriteType.FavoriteMenu, new List<Favorite>() }
                    });
                }
                map[favorite.LocationId][favorite.FavoriteType].Add(favorite.Clone() as Favorite);
            });
            return (current, map);
        }

        /// <summary>
        /// Groups lives by LocationId, keeping source order and cloning each item; a null or empty
        /// list gives an empty map.
        /// </summary>
        private (Location, Dictionary<string, List<Life>>) Convert(Event<(Location, List<Life>)> e)
        {
            Dictionary<string, List<Life>> map = new Dictionary<string, List<Life>>();
            Location current = e.Args.Item1;
            e.Args.Item2?.ForEach(life =>
            {
                if (!map.ContainsKey(life.LocationId))
                {
                    map.Add(life.LocationId, new List<Life>());
                }
                map[life.LocationId].Add(life.Clone() as Life);
            });
            return (current, map);
        }

        /// <summary>
        /// Builds one entry per distinct LocationId. For each id, the whole routine list is cloned
        /// through the Extensions.Clone helper and then filtered, so each entry holds copies of
        /// that location's routines in source order.
        /// </summary>
        private (Location, Dictionary<string, List<Routine>>) Convert(Event<(Location, List<Routine>)> e)
        {
            Dictionary<string, List<Routine>> map = new Dictionary<string, List<Routine>>();
            var locationIds = e.Args.Item2?.Select(automation => automation.LocationId).Distinct();
            var current = e.Args.Item1;
            var allRoutines = e.Args.Item2;
            // A null or empty routine list leaves the map empty, while the current location is
            // still returned.
            if (!allRoutines.IsNullOrEmpty() && locationIds != null)
            {
                locationIds.ForEach(location =>
                {
                    map.Add(location, allRoutines.Clone().Where(routine => routine.LocationId.Equals(location)).ToList());
                });
            }
            return (current, map);
        }

        /// <summary>
        /// Same regrouping as the routine overload: distinct location ids, and for each one the
        /// scenes from a cloned list filtered to that id.
        /// </summary>
        private (Location, Dictionary<string, List<Scene>>) Convert(Event<(Location, List<Scene>)> e)
        {
            Dictionary<string, List<Scene>> map = new Dictionary<string, List<Scene>>();
            var locationIds = e.Args.Item2?.Select(scene => scene.LocationId).Distinct();
            var current = e.Args.Item1;
            var allScenes = e.Args.Item2;
            if (!allScenes.IsNullOrEmpty() && locationIds != null)
            {
                locationIds.ForEach(locationId =>
                {
                    map.Add(locationId, allScenes.Clone().Where(scene => scene.LocationId.Equals(locationId)).ToList());
                });
            }
            return (current, map);
        }

        /// <summary>
        /// Builds a new list of new ChangedFavorite objects that copy the change state and hold a
        /// clone of each Favorite, so subscribers never share the controller's instances.
        /// </summary>
        private List<ChangedFavorite> Convert(Event<List<ChangedFavorite>> e)
        {
            return e.Args.Select(changed =>
            {
                return new ChangedFavorite()
                {
                    ChangeState = changed.ChangeState,
                    Favorite = changed.Favorite.Clone() as Favorite
                };
            }).ToList();
        }

        private ChangedLocation Convert(Event<ChangedLocation> e)
        {
            return new ChangedLocation()
            {
                ChangeState = e.Args.ChangeState,
                Location = e.Args.Location.Clone() as Location
            };
        }

        private ChangedRoom Convert(Event<ChangedRoom> e)
        {
            return new ChangedRoom()
            {
                ChangeState = e.Args.ChangeState,
                Room = e.Args.Room.Clone() as Room
            };
        }

        /// <summary>
        /// The before-change room and location ids are strings and are copied as they are, so a
        /// subscriber can find where a moved device used to be.
        /// </summary>
        private ChangedDevice Convert(Event<ChangedDevice> e)
        {
            return new ChangedDevice()
            {
                ChangeState = e.Args.ChangeState,
                Device = e.Args.Device.Clone() as Device,
                RoomIDBeforeChanged = e.Args.RoomIDBeforeChanged,
                LocationIDBeforeChanged = e.Args.LocationIDBeforeChanged
            };
        }

        private ChangedLife Convert(Event<ChangedLife> e)
        {
            return new ChangedLife()
            {
                ChangeState = e.Args.ChangeState,
                Life = e.Args.Life.Clone() as Life
            };
        }

        private ChangedScene Convert(Event<ChangedScene> e)
        {
            return new ChangedScene()
            {
                ChangeState = e.Args.ChangeState,
                Scene = e.Args.Scene.Clone() as Scene
            };
        }

        private ChangedRoutine Convert(Event<ChangedRoutine> e)
        {
            return new ChangedRoutine()
            {
                ChangeState = e.Args.ChangeState,
                Routine = e.Args.Routine.Clone() as Routine
            };
        }

        private ChangedSourceDevice Convert(Event<ChangedSourceDevice> e)
        {
            return new ChangedSourceDevice()
            {
                ChangeState = e.Args.ChangeState,
                SourceDevice = e.Args.SourceDevice.Clone() as SourceDevice
            };
        }

        private ChangedBTDevice Convert(Event<ChangedBTDevice> e)
        {
            return new ChangedBTDevice()
            {
                ChangeState = e.Args.ChangeState,
                BTDevice = e.Args.BTDevice.Clone() as BTDevice
            };
        }

        private ChangedIRDevice Convert(Event<ChangedIRDevice> e)
        {
            return new ChangedIRDevice()
            {
                ChangeState = e.Args.ChangeState,
                IRDevice = e.Args.IRDevice.Clone() as IRDevice
            };
        }

        /// <summary>
        /// The int position arrays are copied with Array.Clone, which for ints gives fully
        /// independent arrays. LocationId and MapPath are strings and are shared; Devices and Rooms
        /// use their own Clone, and any of the null-conditional members stays null when the source
        /// is null.
        /// </summary>
        private ChangedMap Convert(Event<ChangedMap> e)
        {
            ChangedMap changed = new ChangedMap()
            {
                ChangeState = e.Args.ChangeState,
                LocationId = e.Args.LocationId,
                Devices = e.Args.Devices?.Clone(),
                Rooms = e.Args.Rooms?.Clone(),
                MapPath = e.Args.MapPath,
                NoRoomPositionForLandscape = e.Args.NoRoomPositionForLandscape?.Clone() as int[],
                NoRoomPositionForPortrait = e.Args.NoRoomPositionForPortrait?.Clone() as int[]
            };
            return changed;
        }


        /// <summary>
        /// disposedValue makes repeated calls do nothing. When disposing is false, the bag is left
        /// alone and only the flag is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    this.disposeBag.Dispose();
                }

                // Once set, IsDisposed reports true and the next GetInstance call builds a fresh
                // view model.
                disposedValue = true;
            }
        }

        /// <summary>
        /// Releases the bag, which holds the subjects, the login subscription and the controllers
        /// registered in Bind and Run.
        /// </summary>
        public void Dispose()
        {
            Logger.Start();
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }
}
