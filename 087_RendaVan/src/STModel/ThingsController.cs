/*
 * Coordinates a device-platform client and a set of per-domain handlers (devices, nearby D2D
 * devices, scenes, routines, favorites, lifes) behind one process-wide controller. Run hands the
 * public subjects and request streams to the handlers, checks whether the signed-in account
 * changed since the last launch, creates the client and subscribes to its events, then asks
 * handlers to emit cached data. Client events become (args, type) tuples on replay queues. Most
 * are held back until the SourceList service reports available and SmartThingsServiceInitAsync
 * finishes fetching data and downloading icons, then they are dispatched one by one through a
 * type-to-method table. Login changes reset handler data and the queues, and Dispose tears
 * everything down so GetInstance can build a fresh instance.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Observable.Aliases;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using RendaVan.Common;
using RendaVan.Config;
using RendaVan.Database;
using RendaVan.Event;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using Tizen.Applications;
using Tizen.TV.Service.Sso;
using Tizen.TV.GarvaVel;
using static Tizen.TV.Service.Sso.Sso;
using Logger = ZenlaLix.Common.Logger;
using DirectoryInfo = System.IO.DirectoryInfo;
using TizenTV = Tizen.TV.System;

namespace RendaVan.STModel
{
    /// <summary>
    /// Singleton facade: most public commands and queries forward to one of the handlers created in
    /// Init. Those handlers share the one DatabaseHandler and, after GarvaVelInit, the one client.
    /// </summary>
    public class ThingsController : IDisposable
    {
        /// <summary>
        /// Not readonly because GetInstance swaps in a new Lazy once the current instance has been
        /// disposed; construction itself is deferred until the first Value access.
        /// </summary>
        private static Lazy<ThingsController> instance = new Lazy<ThingsController>(() => { return new ThingsController(); });

        /// <summary>
        /// Null until GarvaVelInit runs and null again after GarvaVelDeInit; every handler is given
        /// this same reference in GarvaVelInit.
        /// </summary>
        private IClient stClient;

        /// <summary>
        /// Taken from its own singleton at field initialization, so it exists before Init passes it
        /// to the handlers. Init also adds it to disposeBag, so disposing this controller disposes
        /// the shared database.
        /// </summary>
        private DatabaseHandler databaseHandler = DatabaseHandler.GetInstance();
        private DevicesHandler devicesHandler;
        private D2DDevicesHandler d2dDevicesHandler;
        private ScenesHandler scenesHandler;
        private RoutinesHandler routinesHandler;
        private FavoritesHandler favoritesHandler;
        private LifesHandler lifesHandler;

        /// <summary>
        /// Guards only isSTPluginServiceAvailable. Its setter runs on a background task in
        /// ServiceStateChanged while the getter may be read from any thread.
        /// </summary>
        private readonly object locker = new object();
        /// <summary>
        /// Collects the handlers, queue subjects and queue subscriptions so one Dispose releases
        /// them. ResetEventQueue keeps adding to it, so each login change adds new entries while
        /// the older ones stay until disposal.
        /// </summary>
        private readonly DisposeBag disposeBag = new DisposeBag();

        /// <summary>
        /// Set after the first launch of the plugin app so PluginAppPreloading does not launch it
        /// again on this instance.
        /// </summary>
        private bool isPluginPreloaded;
        /// <summary>
        /// Becomes true only after SendPiperEvent returns true, so a failed send is attempted again
        /// on the next SourceList availability.
        /// </summary>
        private bool sentActiveUserInfo;

        /// <summary>
        /// Set by Dispose. GetInstance checks it to replace a disposed singleton, and
        /// PluginAppPreloading checks it after its delay.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// Handed to lifesHandler in Bind. Public callers see it only as an observable through
        /// EnergyDataListLoaded, so only the handler side can push values.
        /// </summary>
        private Subject<Event<List<(string deviceId, EnergyData energyData)>>> energyDataListLoaded = new Subject<Event<List<(string deviceId, EnergyData energyData)>>>();

        public IObservable<Event<List<(string deviceId, EnergyData energyData)>>> EnergyDataListLoaded { get { return energyDataListLoaded; } }

        /// <summary>
        /// Gate for apiEventQueue: nothing queued there is dispatched until this subject emits
        /// once, which SmartThingsServiceInitAsync does after fetching data and icons.
        /// </summary>
        private ReplaySubject<APIEventType> serviceLoadCompleted;
        /// <summary>
        /// Ordered queue for location, room, device, hub, mode, routine and favorite events. Being
        /// a replay subject, it keeps events pushed before the gate opens and replays them in
        /// arrival order once the subscription reaches it.
        /// </summary>
        private ReplaySubject<(EventArgs args, APIEventType eventType)> apiEventQueue;
        /// <summary>
        /// Ungated queue for DataReady and life events. Each item is dispatched on its own
        /// thread-pool task, so items here can run concurrently and finish out of order.
        /// </summary>
        private ReplaySubject<(EventArgs args, APIEventType eventType)> exApiEventQueue;

        /// <summary>
        /// The converter makes JSON serialization write member names instead of numbers. Members
        /// are the keys of processingEventFunctions; ServiceStateChanged and Unknown have no entry
        /// there, so EventPushed only logs them.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        private enum APIEventType
        {
            ServiceStateChanged = 0,
            DataReady,
            LocationAdded,
            LocationUpdated,
            LocationRemoved,
            RoomAdded,
            RoomUpdated,
            RoomRemoved,
            DeviceAdded,
            DeviceUpdated,
            DeviceRemoved,
            HubUpdated,
            ModeAdded,
            ModeUpdated,
            ModeRemoved,
            RoutineAdded,
            RoutineUpdated,
            RoutineRemoved,
            FavoriteAdded,
            FavoriteUpdated,
            FavoriteRemoved,
            LifeAdded,
            LifeUpdated,
            LifeRemoved,
            Unknown
        }

        /// <summary>
        /// Handlers take the base EventArgs and downcast it themselves, which lets one dictionary
        /// hold methods for every argument type.
        /// </summary>
        private delegate void EventProcessingFunction<T>(T args) where T : EventArgs;
        /// <summary>
        /// Filled once in the constructor and only read afterwards; a missing key yields a null
        /// delegate that EventPushed skips.
        /// </summary>
        private readonly Dictionary<APIEventType, EventProcessingFunction<EventArgs>> processingEventFunctions;

        public IClient STClient { get { return stClient; } }

        /// <summary>
        /// Set by the owner before Run. LoginStateChanged pushes a filled UserAccount when
        /// authenticated and an empty one otherwise.
        /// </summary>
        public ISubject<Event<UserAccount>> UserAccountStateChanged { get; set; }

        /// <summary>
        /// These four interaction streams are public fields, not properties. They must be assigned
        /// before Run, because Bind maps them and passes only their Arg values to the handlers.
        /// </summary>
        public IObservable<Interaction> DevicesRequested;
        public IObservable<Interaction<string>> RemoveRoomRequested;
        public IObservable<Interaction<string>> RemoveDeviceRequested;
        public IObservable<Interaction<string>> RemoveSceneRequested;

        private bool isSTPluginServiceAvailable;

        /// <summary>
        /// Read and written under locker, and both accessors log every access. It becomes true in
        /// SmartThingsServiceInitAsync and false when the SourceList service reports a
        /// non-available state.
        /// </summary>
        public bool IsSTPluginServiceAvailable
        {
            get
            {
                lock (locker)
                {
                    Logger.Info($"STPluginServiceAvailable : {isSTPluginServiceAvailable}");
                    return isSTPluginServiceAvailable;
                }
            }

            private set
            {
                lock (locker)
                {
                    Logger.Info($"STPluginServiceAvailable : {isSTPluginServiceAvailable} -> {value}");
                    isSTPluginServiceAvailable = value;
                }
            }
        }

        /// <summary>
        /// The subjects and observables below are supplied by the owner and handed to handlers in
        /// Bind, so each must be set before Run. Several, such as LocationRegistrationStateChanged,
        /// are given to more than one handler, making them shared output streams.
        /// </summary>
        public ISubject<Event.Event> STPluginServiceAvailable { get; set; }
        public ISubject<Event.Event> STPluginServiceUnavailable { get; set; }
        public ISubject<Event<(Location location, Dictionary<Location, Dictionary<Room, List<Device>>> deviceCollection)>> DeviceCacheListLoaded { get; set; }
        public ISubject<Event<ChangedLocation>> LocationRegistrationStateChanged { get; set; }
        public ISubject<Event<ChangedRoom>> RoomRegistrationStateChanged { get; set; }
        public ISubject<Event<ChangedDevice>> DeviceRegistrationStateChanged { get; set; }
        public ISubject<Event<Device>> DeviceStatusChanged { get; set; }
        public ISubject<Event<DeviceIcon>> DeviceIconDownloaded { get; set; }
        public ISubject<Event<CameraStreamingUrlInfo>> CameraStreamingUrlLoaded { get; set; }
        public ISubject<Event<RefrigeratorInfo>> RefrigeratorInnerViewDataLoaded { get; set; }
        public IObservable<string> LocationSelected { get; set; }
        public IObservable<string> DeviceItemControlRequested { get; set; }
        public IObservable<string> CameraStreamingUrlRequested { get; set; }
        public IObservable<string> RefrigeratorInnerViewDataRequested { get; set; }
        public IObservable<Interaction<(List<string> devices, string location, string room)>> MoveDevicesRequested { get; set; }
        public IObservable<Interaction<(string deviceId, string newLabel)>> RenameDevicesRequested { get; set; }

        public ISubject<Event<HubStatus>> HubStatusLoaded { get; set; }
        public ISubject<Event<bool>> HubRegistrationStateChanged { get; set; }
        public ISubject<Event<ChangedSourceDevice>> SourceRegistrationStateChanged { get; set; }
        public ISubject<Event<ChangedIRDevice>> IRRegistrationStateChanged { get; set; }
        public ISubject<Event<ChangedBTDevice>> BTDeviceRegistrationStateChanged { get; set; }
        public ISubject<Event<BTDevice>> ScannedBTDeviceLoaded { get; set; }
        public ISubject<Event<BLEDevice>> ScannedBLEDeviceLoaded { get; set; }
        public ISubject<Event<List<IRDevice>>> ScannedIRDevicesLoaded { get; set; }
        public ISubject<Event<List<IRDevice>>> OnboardScannedIRDevices { get; set; }
        public ISubject<Event<List<WiFiDevice>>> ScannedWiFiDevicesLoaded { get; set; }
        public IObservable<Interaction> HubStatusRequested { get; set; }
        public IObservable<string> BTConnectionRequest { get; set; }
        public IObservable<string> BTDisconnectionRequest { get; set; }
        public IObservable<string> BTDeleteRequest { get; set; }
        public IObservable<string> RemoveIRDeviceRequested { get; set; }
        public IObservable<(string codeSetId, bool hidden)> IRDeviceVisibilityRequested { get; set; }
        public IObservable<Interaction> StartScanDeviceRequested { get; set; }
        public IObservable<Interaction> StopScanDeviceRequested { get; set; }

        public ISubject<Event<(Location location, List<Scene> sceneCollection)>> SceneCacheListLoaded { get; set; }
        public ISubject<Event<SceneIcon>> SceneIconDownloaded { get; set; }
        public ISubject<Event<ChangedScene>> SceneRegistrationStateChanged { get; set; }

        public ISubject<Event<(Location location, List<Routine> routineCollection)>> RoutineCacheListLoaded { get; set; }
        public ISubject<Event<ChangedRoutine>> RoutineRegistrationStateChanged { get; set; }

        public ISubject<Event<List<ChangedFavorite>>> FavoriteRegistrationStateChanged { get; set; }
        public ISubject<Event<(Location location, List<Favorite> favoriteCollection)>> FavoriteCacheListLoaded { get; set; }

        public ISubject<Event<(Location location, List<Life> lifeCollection)>> LifeListLoaded { get; set; }
        public ISubject<Event<ChangedLife>> LifeRegistrationStateChanged { get; set; }


        /// <summary>
        /// Returns the live instance, building a new one if the current one has been disposed. A
        /// new instance runs the constructor and Init again, but it is not bound or connected until
        /// Run is called on it.
        /// </summary>
        public static ThingsController GetInstance()
        {
            if (instance.Value.disposedValue == true)
            {
                Logger.Info("ThingsController is disposed.");
                // Wrapping construction in a new Lazy defers it to the Value access on the
                // following line.
                instance = new Lazy<ThingsController>(() => { return new ThingsController(); });
            }
            return instance.Value;
        }

        /// <summary>
        /// Private to force access through GetInstance. It only prepares the dispatch table and
        /// handlers, leaving binding, the account check and client creation to Run.
        /// </summary>
        private ThingsController()
        {
            Logger.Start();

            // Maps each queued event type to the method that unpacks its arguments for a handler.
            // A new client event needs an enum member, an entry here, an On... subscriber in
            // RegisterEventHandler and its removal in UnregisterEventHandler.
            processingEventFunctions = new Dictionary<APIEventType, EventProcessingFunction<EventArgs>>
            {
                { APIEventType.DataReady, DataReadyAsync },
                { APIEventType.LocationAdded, LocationAdded },
                { APIEventType.LocationUpdated, LocationUpdated },
                { APIEventType.LocationRemoved, LocationRemoved },
                { APIEventType.RoomAdded, RoomAdded },
                { APIEventType.RoomUpdated, RoomUpdated },
                { APIEventType.RoomRemoved, RoomRemoved },
                { APIEventType.DeviceAdded, DeviceAddedAsync },
                { APIEventType.DeviceUpdated, DeviceUpdatedAsync },
                { APIEventType.DeviceRemoved, DeviceRemovedAsync },
                { APIEventType.HubUpdated, HubUpdated },
                { APIEventType.ModeAdded, ModeAddedAsync },
                { APIEventType.ModeUpdated, ModeUpdatedAsync },
                { APIEventType.ModeRemoved, ModeRemoved },
                { APIEventType.RoutineAdded, RoutineAdded },
                { APIEventType.RoutineUpdated, RoutineUpdated },
                { APIEventType.RoutineRemoved, RoutineRemoved },
                { APIEventType.FavoriteAdded, FavoriteAdded },
                { APIEventType.FavoriteUpdated, FavoriteUpdated },
                { APIEventType.FavoriteRemoved, FavoriteRemoved },
                { APIEventType.LifeAdded, LifeAdded },
                { APIEventType.LifeUpdated, LifeUpdated },
                { APIEventType.LifeRemoved, LifeRemoved }
            };

            // Init creates the handlers, so every handler field is non-null from here on for the
            // life of the instance.
            Init();
        }

        /// <summary>
        /// Fundamental STPlugin methods
        /// </summary>
        public void Run()
        {
            Logger.Start();
            // Bind must come first: it creates the event queues and hands the output subjects to
            // the handlers, so the account check and client callbacks that follow already have
            // somewhere to publish.
            Bind();

            // Runs before the client exists, so a sign-in change that happened while the app was
            // closed clears stale handler data before any fresh data is fetched.
            CheckUserAccountValid();
            // Creates the client and subscribes to its events; from this point callbacks may
            // arrive on other threads.
            GarvaVelInit();

            // Each handler pushes what it already holds to its bound subjects. The lifes and D2D
            // handlers are not asked to emit here.
            devicesHandler.EmitData();

            scenesHandler.EmitData();

            routinesHandler.EmitData();

            favoritesHandler.EmitData();
        }

        public void Close()
        {
            // Closes the handlers and then destroys the client. The instance stays undisposed, so
            // Run can bind and connect again later.
            Logger.Start();
            devicesHandler?.Close();
            scenesHandler?.Close();
            favoritesHandler?.Close();
            lifesHandler.Close();
            routinesHandler?.Close();
            // Detaches every client event before destroying the client, so no further callback
            // reaches a closed handler.
            GarvaVelDeInit();
        }

        private void Bind()
        {
            Logger.Start();

            // Fresh subjects every time Bind runs, so a second Run starts with a closed gate and
            // empty queues.
            ResetEventQueue();

            // favoritesHandler receives the location, device and scene change streams as well as
            // its own, since favorites refer to items of those kinds.
            favoritesHandler.LocationRegistrationStateChanged = LocationRegistrationStateChanged;
            favoritesHandler.DeviceRegistrationStateChanged = DeviceRegistrationStateChanged;
            favoritesHandler.SceneRegistrationStateChanged = SceneRegistrationStateChanged;
            favoritesHandler.FavoriteRegistrationStateChanged = FavoriteRegistrationStateChanged;
            favoritesHandler.FavoriteCacheListLoaded = FavoriteCacheListLoaded;

            devicesHandler.DeviceCacheListLoaded = DeviceCacheListLoaded;
            devicesHandler.LocationRegistrationStateChanged = LocationRegistrationStateChanged;
            devicesHandler.RoomRegistrationStateChanged = RoomRegistrationStateChanged;
            devicesHandler.DeviceRegistrationStateChanged = DeviceRegistrationStateChanged;
            devicesHandler.DeviceStatusChanged = DeviceStatusChanged;
            devicesHandler.DeviceIconDownloaded = DeviceIconDownloaded;
            devicesHandler.CameraStreamingUrlLoaded = CameraStreamingUrlLoaded;
            devicesHandler.RefrigeratorInnerViewDataLoaded = RefrigeratorInnerViewDataLoaded;
            devicesHandler.LocationSelected = LocationSelected;
            devicesHandler.CameraStreamingUrlRequested = CameraStreamingUrlRequested;
            devicesHandler.RefrigeratorInnerViewDataRequested = RefrigeratorInnerViewDataRequested;
            devicesHandler.HubStatusLoaded = HubStatusLoaded;
            devicesHandler.HubRegistrationStateChanged = HubRegistrationStateChanged;
            // Request streams carry Interaction wrappers, and Map strips them to the bare argument
            // before the handler sees them. Here the three tuple parts are rebuilt into a new
            // tuple of the same shape.
            devicesHandler.MoveDevicesRequested = MoveDevicesRequested.Map(tuple => (tuple.Arg.devices, tuple.Arg.location, tuple.Arg.room));
            devicesHandler.RenameDevicesRequested = RenameDevicesRequested.Map(tuple => (tuple.Arg.deviceId, tuple.Arg.newLabel));
            devicesHandler.RemoveRoomRequested = RemoveRoomRequested.Map(interaction => interaction.Arg);
            devicesHandler.RemoveDeviceRequested = RemoveDeviceRequested.Map(interaction => interaction.Arg);
            // The start and stop scan streams are given to both devicesHandler and
            // d2dDevicesHandler, so one request reaches both.
            devicesHandler.StartScanDeviceRequested = StartScanDeviceRequested;
            devicesHandler.StopScanDeviceRequested = StopScanDeviceRequested;
            devicesHandler.STPluginServiceUnavailable = STPluginServiceUnavailable;
            devicesHandler.HubStatusRequested = HubStatusRequested;

            d2dDevicesHandler.SourceRegistrationStateChanged = SourceRegistrationStateChanged;
            d2dDevicesHandler.IRRegistrationStateChanged = IRRegistrationStateChanged;
            d2dDevicesHandler.BTDeviceRegistrationStateChanged = BTDeviceRegistrationStateChanged;
            d2dDevicesHandler.ScannedBTDeviceLoaded = ScannedBTDeviceLoaded;
            d2dDevicesHandler.ScannedBLEDeviceLoaded = ScannedBLEDeviceLoaded;
            d2dDevicesHandler.ScannedIRDevicesLoaded = ScannedIRDevicesLoaded;
            d2dDevicesHandler.OnboardScannedIRDevices = OnboardScannedIRDevices;
            d2dDevicesHandler.ScannedWiFiDevicesLoaded = ScannedWiFiDevicesLoaded;
            d2dDevicesHandler.BTConnectionRequest = BTConnectionRequest;
            d2dDevicesHandler.BTDisconnectionRequest = BTDisconnectionRequest;
            d2dDevicesHandler.BTDeleteRequest = BTDeleteRequest;
            d2dDevicesHandler.RemoveIRDeviceRequested = RemoveIRDeviceRequested;
            d2dDevicesHandler.IRDeviceVisibilityRequested = IRDeviceVisibilityRequested;
            d2dDevicesHandler.StartScanDeviceRequested = StartScanDeviceRequested;
            d2dDevicesHandler.StopScanDeviceRequested = StopScanDeviceRequested;

            scenesHandler.SceneCacheListLoaded = SceneCacheListLoaded;
            scenesHandler.SceneIconDownloaded = SceneIconDownloaded;
            scenesHandler.SceneRegistrationStateChanged = SceneRegistrationStateChanged;
            scenesHandler.RemoveSceneRequested = RemoveSceneRequested.Map(interaction => interaction.Arg);

            routinesHandler.RoutineCacheListLoaded = RoutineCacheListLoaded;
            routinesHandler.RoutineRegistrationStateChanged = RoutineRegistrationStateChanged;

            lifesHandler.LifeListLoaded = LifeListLoaded;
            lifesHandler.LifeRegistrationStateChanged = LifeRegistrationStateChanged;
            lifesHandler.EnergyDataListLoaded = energyDataListLoaded;

            // Each handler's Bind subscribes to the streams assigned above, so all assignments
            // must come before these calls.
            favoritesHandler.Bind();
            devicesHandler.Bind();
            d2dDevicesHandler.Bind();
            scenesHandler.Bind();
            routinesHandler.Bind();
            lifesHandler.Bind();

            // Login state callbacks from the Sso service go to LoginStateChanged. IntPtr.Zero is
            // passed as user data, and the callback never reads it.
            Sso.SubscribeLoginState(LoginStateChanged, IntPtr.Zero);
        }

        public void ClearDatabases()
        {
            Logger.Start();

            // The database is disposed before its files are removed, so its handler no longer
            // holds them open.
            databaseHandler?.Dispose();

            // Only top-level files of the application cache directory are scanned. Each deletion
            // has its own try, so a file that fails is logged and the rest are still removed.
            new DirectoryInfo(Application.Current.DirectoryInfo.Cache).GetFiles().ForEach(file =>
            {
                try
                {
                    // Extension matching is exact and case-sensitive: "data.db" and
                    // "data.db-journal" are removed, while "data.DB" is kept.
                    if (file.Extension.Equals(".db") || file.Extension.Equals(".db-journal"))
                    {
                        Logger.Warn($"File({file.FullName}) is removed.");
                        file.Delete();
                    }
                }
                catch (Exception ex)
                {
                    Logger.Fatal($"ex.Message : {ex.Message}");
                    Logger.Fatal($"ex.StackTrace : {ex.StackTrace}");
                }
            });
        }

        public void ClearMapCache()
        {
            Logger.Start();

            // Same scan as ClearDatabases, limited to files ending in ".fmap". No handler is
            // closed first.
            new DirectoryInfo(Application.Current.DirectoryInfo.Cache).GetFiles().ForEach(file =>
            {
                try
                {
                    if (file.Extension.Equals(".fmap"))
                    {
                        Logger.Warn($"File({file.FullName}) is removed.");
                        file.Delete();
                    }
                }
                catch (Exception ex)
                {
                    Logger.Fatal($"ex.Message : {ex.Message}");
                    Logger.Fatal($"ex.StackTrace : {ex.StackTrace}");
                }
            });

        }

        public void ClearIconCache()
        {
            Logger.Start();

            // The device and scene handlers are closed before their icon folders are deleted, so
            // they stop using files that are about to disappear.
            devicesHandler?.Close();
            scenesHandler?.Close();

            // Looks only at direct subfolders of res under the shared data directory and deletes
            // the four named ones recursively; any other folder is left in place.
            new DirectoryInfo(Application.Current.DirectoryInfo.SharedData + "/res").GetDirectories().ForEach(directory =>
            {
                try
                {
                    HashSet<string> directories = new HashSet<string>() { "automation_icon_info", "device_icon_info", "scene_icon_info", "routine_icon_info" };
                    if (directories.Contains(directory.Name))
                    {
                        Logger.Warn($"Directory({directory.FullName}) is removed.");
                        directory.Delete(true);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Fatal($"ex.Message : {ex.Message}");
                    Logger.Fatal($"ex.StackTrace : {ex.StackTrace}");
                }
            });

        }

        public void ClearConfig()
        {
            Logger.Start();
            // Removes every top-level ".json" file in the cache directory. As in the other clear
            // methods, a failure on one file is logged and the loop continues.
            new DirectoryInfo(Application.Current.DirectoryInfo.Cache).GetFiles().ForEach(file =>
            {
                try
                {
                    if (file.Extension.Equals(".json"))
                    {
                        Logger.Warn($"File({file.FullName}) is removed.");
                        file.Delete();
                    }
                }
                catch (Exception ex)
                {
                    Logger.Fatal($"ex.Message : {ex.Message}");
                    Logger.Fatal($"ex.StackTrace : {ex.StackTrace}");
                }
            });
        }

        /// <summary>
        /// Every exception from the client, including a null stClient before GarvaVelInit or
        /// after Close, is logged and reported as false.
        /// </summary>
        public bool SendPiperEvent(PiperParam piperParam)
        {
            try
            {
                bool result = stClient.Service.Smartthings.SendPiperEvent(piperParam);
                Logger.Info($"[Piper][{piperParam.Category}][{piperParam.Action}] result : {result}");
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error($"Message : {ex.Message}");
                Logger.Error($"Message : {ex.StackTrace}");
                return false;
            }
        }

        /// <summary>
        /// Publishes an Added change for the location and room that devicesHandler keeps for
        /// devices near the TV. Subscribers get them again after a login change has cleared handler
        /// data.
        /// </summary>
        private void EmitAddDeviceNearByTV()
        {
            Logger.Start();

            //// Emit location
            LocationRegistrationStateChanged.OnNext(new Event<ChangedLocation>(new ChangedLocation
            {
                ChangeState = STElementChangeState.Added,
                Location = devicesHandler.DeviceNearByTVLocation
            }));
            Logger.Info("Add device near by tv location emitted.");

            // Emit room 
            RoomRegistrationStateChanged.OnNext(new Event<ChangedRoom>(new ChangedRoom
            {
                ChangeState = STElementChangeState.Added,
                Room = devicesHandler.DeviceNearByTVRoom
            }));
            Logger.Info("Add device near by tv room emitted.");
        }

        /// <summary>
        ///  Handle on STAccountState is either Signin or Signed Out.
        ///  Clear all appdata and reset all data
        /// </summary>
        private void LoginStateChanged(IntPtr c, int result, LoginState state, string loginId, string userIcon)
        {
            Logger.Start();
            // The uid is read from the Sso service rather than from the callback's arguments,
            // which carry only the login id and icon.
            string uId = GetLoginUid();
            Logger.Fatal("Changed account : " + loginId + " | uId : " + uId);

            // Handler data and queues are reset before the new account is announced. Subscribers
            // reacting to UserAccountStateChanged then see empty caches and a closed gate, not the
            // previous user's data.
            ResetDatas();
            ResetEventQueue();

            // Records the uid now so that CheckUserAccountValid at the next launch compares
            // against this account.
            AppConfig appConfig = AppConfig.Instance;
            appConfig.Data.CurrentLoginUserUId = uId;
            appConfig.Save();

            // Any state other than Authenticated is treated as signed out and published as an
            // empty UserAccount.
            if (state == LoginState.Authenticated)
            {
                UserAccountStateChanged.OnNext(new Event<UserAccount>(new UserAccount(loginId, userIcon)));
            }
            else
            {
                Logger.Info("Signed out.");
                UserAccountStateChanged.OnNext(new Event<UserAccount>(new UserAccount()));
            }

            /// Emit NearByTV
            EmitAddDeviceNearByTV();
        }

        /// <summary>
        /// Detects an account change made while the app was not running by comparing the uid saved
        /// in AppConfig with the current Sso uid, and replays the login handling if they differ.
        /// </summary>
        private void CheckUserAccountValid()
        {
            Logger.Start();

            AppConfig appConfig = AppConfig.Instance;
            bool changed = false;

            string currentUId = GetLoginUid();
            string configUId = appConfig.Data.CurrentLoginUserUId;

            Logger.Info("Current user uId : " + currentUId + " | user uId in config : " + configUId);

            // A change is when a uid was saved and the current one differs, for example saved "A"
            // and current "B", or saved "A" and current empty after sign-out. A saved empty uid
            // with a current "B" is not a change; the new uid is only saved below.
            if (!configUId.IsNullOrEmpty() && !configUId.Equals(currentUId))
            {
                changed = true;
            }
            else if (configUId.IsNullOrEmpty() && currentUId.IsNullOrEmpty())
            {
                // Both uids empty, for example a first launch while signed out, also counts as a
                // change, so the signed-out state is published and the near-TV items are emitted.
                changed = true;
            }

            //// If account changed
            if (changed)
            {
                //// Dispose and reset data
                LoginInfo loginInfo = GetLoginInfo();

                Logger.Info("Login account changed before app launched.");

                // Calls the same method the Sso subscription uses, with the current login state
                // from the Sso status. The result argument 1 is not read by LoginStateChanged.
                LoginStateChanged(IntPtr.Zero, 1, GetLoginStatus().GetLoginState(), loginInfo.LoginId, loginInfo.UserIcon);
            }

            // Saved again even when nothing changed, so the config holds the uid seen at this
            // launch.
            appConfig.Data.CurrentLoginUserUId = GetLoginUid();
            appConfig.Save();
        }

        /// <summary>
        /// Clears the handler caches and the database on an account change; d2dDevicesHandler is
        /// not cleared here.
        /// </summary>
        private void ResetDatas()
        {
            Logger.Start();

            // One try covers all calls, so if one Clear throws, the calls after it are skipped and
            // the exception is only logged.
            try
            {
                favoritesHandler?.Clear();
                devicesHandler?.Clear();
                scenesHandler?.Clear();
                routinesHandler?.Clear();
                lifesHandler?.Clear();
                databaseHandler?.Clear();
            }
            catch (Exception e)
            {
                Logger.Error($"Message : {e.Message}");
                Logger.Error($"StackTrace : {e.StackTrace}");
            }
        }

        private void Init()
        {
            Logger.Start();

            // Marks the instance as live so GetInstance returns it instead of replacing it.
            disposedValue = false;

            // Every handler except d2dDevicesHandler receives the shared database handler.
            favoritesHandler = new FavoritesHandler(databaseHandler);
            devicesHandler = new DevicesHandler(databaseHandler);
            d2dDevicesHandler = new D2DDevicesHandler();
            lifesHandler = new LifesHandler(databaseHandler);
            scenesHandler = new ScenesHandler(databaseHandler);
            routinesHandler = new RoutinesHandler(databaseHandler);

            // Registration with disposeBag ties the lifetime of the database and all handlers to
            // this controller's Dispose.
            disposeBag.Add(databaseHandler);
            disposeBag.Add(devicesHandler);
            disposeBag.Add(d2dDevicesHandler);
            disposeBag.Add(favoritesHandler);
            disposeBag.Add(lifesHandler);
            disposeBag.Add(scenesHandler);
            disposeBag.Add(routinesHandler);
        }

        private void ResetEventQueue()
        {
            Logger.Start();

            // Replaces the gate and both queues. The On... methods push to these fields, so after
            // this call new events go only to the new subjects.
            serviceLoadCompleted = new ReplaySubject<APIEventType>();
            apiEventQueue = new ReplaySubject<(EventArgs args, APIEventType eventType)>();
            exApiEventQueue = new ReplaySubject<(EventArgs args, APIEventType eventType)>();

            // Added to disposeBag so that disposal releases them.
            disposeBag.Add(serviceLoadCompleted);
            disposeBag.Add(apiEventQueue);

            // Take(1) turns the gate into a single (null, ServiceStateChanged) item. Concat
            // subscribes to apiEventQueue only after the gate completes, and because apiEventQueue
            // replays everything, events raised during loading are then delivered in order.
            // ObserveOn with a NewThreadScheduler moves dispatch off the client's callback thread
            // while still handing over items one at a time.
            disposeBag.Add(serviceLoadCompleted.Take(1).Map(eventType =>
            {
                Logger.Info($"Event Type : {eventType}");
                return ((EventArgs)null, eventType);
            }).Concat(apiEventQueue)
            .ObserveOn(new NewThreadScheduler())
            .Subscribe(EventPushed));

            // Bypasses the gate: each DataReady or life event starts its own Task, so processing
            // waits neither for loading to finish nor for the previous item.
            disposeBag.Add(exApiEventQueue.Subscribe(tuple => { _ = Task.Run(() => { EventPushed(tuple); }); }));
        }

        /// <summary>
        /// Common dispatch step for both queues. The handler delegates return void, so for the
        /// async handlers only the part before their first await runs before the next queued item
        /// is taken.
        /// </summary>
        private void EventPushed((EventArgs args, APIEventType eventType) tuple)
        {
            Logger.Start();

            // With no network the event is logged and dropped; it is not put back on any queue.
            if (!CommonUtility.IsNetworkAvailable())
            {
                Logger.Warn("Network is disconnected.");
                return;
            }

            EventArgs args = tuple.args;
            APIEventType eventType = tuple.eventType;

            // The gate's own item has null args, which serialize as "null".
            Logger.Info($"Args : {JsonConvert.SerializeObject(args)}");
            Logger.Info($"Event : {eventType}");

            // Types without an entry, such as ServiceStateChanged from the gate, leave func null,
            // and nothing is invoked.
            processingEventFunctions.TryGetValue(eventType, out var func);
            func?.Invoke(args);

            Logger.End();
        }

        private void GarvaVelInit()
        {
            Logger.Start();

            // The application id identifies this app to the client, and the flags request seven
            // services at once. Each service later reports its own availability through
            // ServiceStateChanged.
            stClient = ClientFactory.Create(Application.Current.ApplicationInfo.ApplicationId, ServiceTypes.SmartThings | ServiceTypes.Hub | ServiceTypes.SourceList | ServiceTypes.BT | ServiceTypes.Ir | ServiceTypes.Ble | ServiceTypes.Wifi);
            // Every handler holds the client before any event handler is attached, since callbacks
            // pass work on to them.
            favoritesHandler.STClient = stClient;
            devicesHandler.STClient = stClient;
            d2dDevicesHandler.STClient = stClient;
            scenesHandler.STClient = stClient;
            routinesHandler.STClient = stClient;
            lifesHandler.STClient = stClient;

            // d2dDevicesHandler attaches its own client events before this controller attaches its
            // own.
            d2dDevicesHandler.RegisterEventHandler();
            RegisterEventHandler();
        }

        /// <summary>
        /// Attaches one On... method per client event. UnregisterEventHandler removes exactly the
        /// same set, so both lists must change together.
        /// </summary>
        private void RegisterEventHandler()
        {
            stClient.ServiceStateChanged += OnServiceStateChanged;
            stClient.DataReady += OnDataReady;
            stClient.LocationAdded += OnLocationAdded;
            stClient.LocationUpdated += OnLocationUpdated;
            stClient.LocationRemoved += OnLocationRemoved;
            stClient.RoomAdded += OnRoomAdded;
            stClient.RoomUpdated += OnRoomUpdated;
            stClient.RoomRemoved += OnRoomRemoved;
            stClient.DeviceAdded += OnDeviceAdded;
            stClient.DeviceUpdated += OnDeviceUpdated;
            stClient.DeviceRemoved += OnDeviceRemoved;
            stClient.HubUpdated += OnHubUpdated;
            stClient.ModeAdded += OnModeAdded;
            stClient.ModeUpdated += OnModeUpdated;
            stClient.ModeRemoved += OnModeRemoved;
            stClient.RoutineAdded += OnRoutineAdded;
            stClient.RoutineUpdated += OnRoutineUpdated;
            stClient.RoutineRemoved += OnRoutineRemoved;
            stClient.FavoriteAdded += OnFavoriteAdded;
            stClient.FavoriteUpdated += OnFavoriteUpdated;
            stClient.FavoriteRemoved += OnFavoriteRemoved;
            stClient.LifeAdded += OnLifeAdded;
            stClient.LifeUpdated += OnLifeUpdated;
            stClient.LifeRemoved += OnLifeRemoved;
        }

        /// <summary>
        /// Not queued: service availability is handled as soon as it is raised, because it is what
        /// eventually opens the gate for the other queued events.
        /// </summary>
        private void OnServiceStateChanged(object s, ServiceStateArgs e)
        {
            Logger.Info($"Event emitted, Args : {JsonConvert.SerializeObject(e)}");
            ServiceStateChanged(e);
        }

        /// <summary>
        /// DataReady goes to the ungated queue, so energy data fetching can start before the
        /// service load completes.
        /// </summary>
        private void OnDataReady(object src, DataReadyArgs e)
        {
            Logger.Info($"Event emitted, will be queued. Args : {JsonConvert.SerializeObject(e)}");
            exApiEventQueue.OnNext((e, APIEventType.DataReady));
        }

        /// <summary>
        /// The On... methods below share this shape: log the arguments as JSON, then push them with
        /// their type onto a queue. Location, room, device, hub, mode, routine and favorite events
        /// use the gated apiEventQueue.
        /// </summary>
        private void OnLocationAdded(object sender, LocationAddedArgs e)
        {
            Logger.Info($"Event emitted, will be queued. Args : {JsonConvert.SerializeObject(e)}");
            apiEventQueue.OnNext((e, APIEventType.LocationAdded));
        }

        private void OnLocationUpdated(object sender, LocationUpdatedArgs e)
        {
            Logger.Info($"Event emitted, will be queued. Args : {JsonConvert.SerializeObject(e)}");
            apiEventQueue.OnNext((e, APIEventType.LocationUpdated));
        }

        private void OnLocationRemoved(object sender, LocationRemovedArgs e)
        {
            Logger.Info($"Event emitted, will be queued. Args : {JsonConvert.SerializeObject(e)}");
            apiEventQueue.OnNext((e, APIEventType.LocationRemoved));
        }

        private void OnRoomAdded(object sender, RoomAddedArgs e)
        {
            Logger.Info($"Event emitted, will be queued. Args : {JsonConvert.SerializeObject(e)}");
            apiEventQueue.OnNext((e, APIEventType.RoomAdded));
        }

        private void OnRoomUpdated(object sender, RoomUpdatedArgs e)
        {
            Logger.Info($"Event emitted, will be queued. Args : {JsonConvert.SerializeObject(e)}");
            apiEventQueue.OnNext((e, APIEventType.RoomUpdated));
        }

        private void OnRoomRemoved(object sender, RoomRemovedArgs e)
        {
            Logger.Info($"Event emitted, will be queued. Args : {JsonConvert.SerializeObject(e)}");
            apiEventQueue.OnNext((e, APIEventType.RoomRemoved));
        }

        private void OnDeviceAdded(object sender, DeviceAddedArgs e)
        {
            Logger.Info($"Event emitted, will be queued. Args : {JsonConvert.SerializeObject(e)}");
            apiEventQueue.OnNext((e, APIEventType.DeviceAdded));
        }

        private void OnDeviceUpdated(object sender, DeviceUpdatedArgs e)
        {
            Logger.Info($"Event emitted, will be queued. Args : {JsonConvert.SerializeObject(e)}");
            apiEventQueue.OnNext((e, APIEventType.DeviceUpdated));
        }

        private void OnDeviceRemoved(object sender, DeviceRemovedArgs e)
        {
            Logger.Info($"Event emitted, will be queued. Args : {JsonConvert.SerializeObject(e)}");
            apiEventQueue.OnNext((e, APIEventType.DeviceRemoved));
        }

        private void OnModeAdded(object sender, ModeAddedArgs e)
        {
            Logger.Info($"Event emitted, will be queued. Args : {JsonConvert.SerializeObject(e)}");
            apiEventQueue.OnNext((e, APIEventType.ModeAdded));
        }

        private void OnModeUpdated(object sender, ModeUpdatedArgs e)
        {
            Logger.Info($"Event emitted, will be queued. Args : {JsonConvert.SerializeObject(e)}");
            apiEventQueue.OnNext((e, APIEventType.ModeUpdated));
        }

        private void OnModeRemoved(object sender, ModeRemovedArgs e)
        {
            Logger.Info($"Event emitted, will be queued. Args : {JsonConvert.SerializeObject(e)}");
            apiEventQueue.OnNext((e, APIEventType.ModeRemoved));
        }

        private void OnRoutineAdded(object sender, RoutineAddedArgs e)
        {
            Logger.Info($"Event emitted, will be queued. Args : {JsonConvert.SerializeObject(e)}");
            apiEventQueue.OnNext((e, APIEventType.RoutineAdded));
        }

        private void OnRoutineUpdated(object sender, RoutineUpdatedArgs e)
        {
            Logger.Info($"Event emitted, will be queued. Args : {JsonConvert.SerializeObject(e)}");
            apiEventQueue.OnNext((e, APIEventType.RoutineUpdated));
        }

        private void OnRoutineRemoved(object sender, RoutineRemovedArgs e)
        {
            Logger.Info($"Event emitted, will be queued. Args : {JsonConvert.SerializeObject(e)}");
            apiEventQueue.OnNext((e, APIEventType.RoutineRemoved));
        }

        private void OnFavoriteAdded(object sender, FavoriteAddedArgs e)
        {
            Logger.Info($"Event emitted, will be queued. Args : {JsonConvert.SerializeObject(e)}");
            apiEventQueue.OnNext((e, APIEventType.FavoriteAdded));
        }

        private void OnFavoriteUpdated(object sender, FavoriteUpdatedArgs e)
        {
            Logger.Info($"Event emitted, will be queued. Args : {JsonConvert.SerializeObject(e)}");
            apiEventQueue.OnNext((e, APIEventType.FavoriteUpdated));
        }

        private void OnFavoriteRemoved(object sender, FavoriteRemovedArgs e)
        {
            Logger.Info($"Event emitted, will be queued. Args : {JsonConvert.SerializeObject(e)}");
            apiEventQueue.OnNext((e, APIEventType.FavoriteRemoved));
        }

        /// <summary>
        /// Life events, like DataReady, use the ungated exApiEventQueue.
        /// </summary>
        private void OnLifeAdded(object sender, LifeAddedArgs e)
        {
            Logger.Info($"Event emitted, will be queued. Args : {JsonConvert.SerializeObject(e)}");
            exApiEventQueue.OnNext((e, APIEventType.LifeAdded));
        }

        private void OnLifeUpdated(object sender, LifeUpdatedArgs e)
        {
            Logger.Info($"Event emitted, will be queued. Args : {JsonConvert.SerializeObject(e)}");
            exApiEventQueue.OnNext((e, APIEventType.LifeUpdated));
        }

        private void OnLifeRemoved(object sender, LifeRemovedArgs e)
        {
            Logger.Info($"Event emitted, will be queued. Args : {JsonConvert.SerializeObject(e)}");
            exApiEventQueue.OnNext((e, APIEventType.LifeRemoved));
        }

        private void OnHubUpdated(object sender, HubUpdatedArgs e)
        {
            Logger.Info($"Event emitted, will be queued. Args : {JsonConvert.SerializeObject(e)}");
            apiEventQueue.OnNext((e, APIEventType.HubUpdated));
        }

        /// <summary>
        /// Handles availability changes per service type; only SourceList becoming available starts
        /// data loading and opens the event gate.
        /// </summary>
        private async void ServiceStateChanged(EventArgs e)
        {
            Logger.Start();

            // A type pattern, not a plain null check: any argument that is not ServiceStateArgs,
            // null included, is rejected.
            if (!(e is ServiceStateArgs serviceStateArgs))
            {
                Logger.Error($"args is null.");
                return;
            }

            ServiceStates serviceState = serviceStateArgs.ServiceState;
            ServiceTypes serviceType = serviceStateArgs.ServiceType;

            Logger.Info($"e:{{ServiceState:{serviceState}, ServiceType:{serviceType}}}");

            // StartNew with an async lambda returns a nested task. Awaiting it waits only until
            // the lambda's first await, so the scans and loading below go on running on the thread
            // pool after this method returns.
            await Task.Factory.StartNew(async () =>
            {
                if (serviceState == ServiceStates.ServiceAvailable)
                {
                    switch (serviceType)
                    {
                        // Availability of these two services needs no action here; loading waits
                        // for SourceList.
                        case ServiceTypes.SmartThings:
                        case ServiceTypes.Hub:
                            break;
                        // Each scan-related service starts its scan through d2dDevicesHandler once
                        // it reports available.
                        case ServiceTypes.Ir:
                            await d2dDevicesHandler.StartIRScanAsync();
                            break;
                        case ServiceTypes.BT:
                            d2dDevicesHandler.StartBTScan();
                            break;
                        case ServiceTypes.Wifi:
                            await d2dDevicesHandler.StartWiFiScanAsync();
                            break;
                        // The three steps run in order: IR onboarding finishes first, then data
                        // loading opens the gate, and only after that is the active-user event
                        // sent.
                        case ServiceTypes.SourceList:
                            await d2dDevicesHandler.StartIROnboarding();
                            await SmartThingsServiceInitAsync();
                            SendActiveUserEventAsync();
                            break;
                        default:
                            Logger.Info($"Not supported service type({serviceType}) yet.");
                            break;
                    }
                }
                else if (serviceType == ServiceTypes.SourceList)
                {
                    // Losing SourceList marks the plugin service unavailable and notifies
                    // subscribers with a null event; losing any other service is only logged. The
                    // gate is not closed again here.
                    IsSTPluginServiceAvailable = false;
                    STPluginServiceUnavailable.OnNext(null);
                }
                else
                {
                    Logger.Info($"Not supported service type({serviceType}) yet.");
                }
            });
        }

        /// <summary>
        /// Feature flags are checked in order, projector first and then smart monitor, so a product
        /// reporting both is labelled "Projector"; with neither flag set it is "TV".
        /// </summary>
        private string GetThisDeviceType
        {
            get
            {
                if (TizenTV.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/projector_feature_support"))
                {
                    return "Projector";
                }
                else if (TizenTV.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support"))
                {
                    return "Monitor";
                }
                else
                {
                    return "TV";
                }
            }
        }

        /// <summary>
        /// Builds the launch event with app version and device type and sends it through
        /// SendPiperEvent, skipping the send once an earlier one has succeeded.
        /// </summary>
        private void SendActiveUserEventAsync()
        {
            Logger.Start();

            if (sentActiveUserInfo)
            {
                Logger.Warn($"Already active user info is sent.");
                return;
            }

            PiperParam piperParam = new PiperParam()
            {
                Category = PiperCategory.AppLaunch,
                Action = PiperAction.SetActiveUser,
                Description = $"TV SmartThings App Version : {Application.Current.Version}",
                Metadata = new LaunchMetadata()
                {
                    SourceApp = "ST_TV",
                    Os = "Tizen",
                    DeviceType = GetThisDeviceType,
                }
            };
            bool result = SendPiperEvent(piperParam);

            // The flag is set only on success, so a failure leaves it false and the next
            // SourceList availability tries again.
            if (result)
            {
                Logger.Info($"SendPiperEvent is done.");
                sentActiveUserInfo = true;
            }
        }

        /// <summary>
        /// Launches the plugin app in the background after a one-second delay, unless it has
        /// already been launched.
        /// </summary>
        private void PluginAppPreloading()
        {
            Logger.Start();

            /// Delay for easydiagnosis service ready
            _ = Task.Run(async () =>
            {
                await Task.Delay(1000);

                // Disposal can happen during the delay, so the state is checked after it.
                if (disposedValue)
                {
                    Logger.Error($"ThingsController is disposed.");
                    return;
                }

                if (isPluginPreloaded)
                {
                    Logger.Info($"Plugin is already preloaded.");
                    return;
                }

                //// PluginApp preloading only, no work needed.
                Dictionary<string, string> dict = new Dictionary<string, string>();
                // The only command passed is a launch; no other work is requested from the plugin
                // app.
                dict.Add("cmd_type", "launch");
                /// Plugin Application preloading
                CommonUtility.LaunchPluginApp(dict);

                Logger.Info($"Plugin app is launched.");

                isPluginPreloaded = true;
            });
        }

        /// <summary>
        /// Loads data in a fixed order: handler fetches, the availability flag and event, icon
        /// downloads, and finally the gate that releases queued events.
        /// </summary>
        private async Task SmartThingsServiceInitAsync()
        {
            Logger.Start();

            // Each handler fetches its data first, so the availability event below reaches
            // subscribers only after these calls have returned.
            devicesHandler.FetchingDatas();
            scenesHandler.FetchingDatas();
            routinesHandler.FetchingDatas();
            favoritesHandler.FetchingDatas();

            // Subscribers learn that the service is usable before the icons are downloaded.
            IsSTPluginServiceAvailable = true;
            STPluginServiceAvailable.OnNext(null);

            // Device and scene icons download concurrently. The gate opens only after both tasks
            // finish, and an exception from either propagates out of this method.
            await Task.WhenAll(new List<Task>
            {
                devicesHandler.DownloadIconsAsync(),

                scenesHandler.DownloadIconsAsync()
            });
            // Emitting releases the queued events through Take(1) and Concat. Completing the
            // subject afterwards means any later OnNext on it is ignored until ResetEventQueue
            // creates a new one.
            serviceLoadCompleted.OnNext(APIEventType.ServiceStateChanged);
            serviceLoadCompleted.OnCompleted();
        }

        /// <summary>
        /// Only Life data is handled; other DataReady types are logged and ignored.
        /// </summary>
        private async void DataReadyAsync(EventArgs e)
        {
            Logger.Start();

            if (!(e is DataReadyArgs args))
            {
                Logger.Error($"args is null.");
                return;
            }

            if (args.Type == DataType.Life)
            {
                // If the arguments are not of the LifeReadyArgs subtype, the as cast yields null
                // and a null location id is passed on.
                LifeReadyArgs lifeReadyArgs = args as LifeReadyArgs;
                await lifesHandler.FetchingEnergyDatasAsync(lifeReadyArgs?.LocationId);
            }
            else
            {
                Logger.Warn($"Not supported type({args.Type}) yet.");
            }
        }

        /// <summary>
        /// The handler methods below share this shape: type-check the base arguments, take out the
        /// changed items, pass them to the owning handler, and log any exception so it does not
        /// reach the queue's subscriber.
        /// </summary>
        private void LocationAdded(EventArgs e)
        {
            Logger.Start();
            try
            {
                if (!(e is LocationAddedArgs args))
                {
                    Logger.Error($"args is null.");
                    return;
                }

                List<ILocation> locations = args.AddedLocations;
                devicesHandler.LocationAdded(locations);
            }
            catch (Exception ex)
            {
                Logger.Error($"Message : {ex.Message}");
                Logger.Error($"Stack : {ex.StackTrace}");
            }
        }

        private void LocationUpdated(EventArgs e)
        {
            Logger.Start();
            try
            {
                if (!(e is LocationUpdatedArgs args))
                {
                    Logger.Error($"args is null.");
                    return;
                }

                List<ILocation> locations = args.UpdatedLocations;
                devicesHandler.LocationUpdated(locations);
            }
            catch (Exception ex)
            {
                Logger.Error($"Message : {ex.Message}");
                Logger.Error($"Stack : {ex.StackTrace}");
            }
        }

        private void LocationRemoved(EventArgs e)
        {
            Logger.Start();
            try
            {
                if (!(e is LocationRemovedArgs args))
                {
                    Logger.Error($"args is null.");
                    return;
                }

                List<string> locations = args.RemovedLocations;
                devicesHandler.LocationRemoved(locations);
            }
            catch (Exception ex)
            {
                Logger.Error($"Message : {ex.Message}");
                Logger.Error($"Stack : {ex.StackTrace}");
            }
        }

        private void RoomAdded(EventArgs e)
        {
            Logger.Start();
            try
            {
                if (!(e is RoomAddedArgs args))
                {
                    Logger.Error($"args is null.");
                    return;
                }

                List<IRoom> rooms = args.AddedRooms;
                devicesHandler.RoomAdded(rooms);
            }
            catch (Exception ex)
            {
                Logger.Error($"Message : {ex.Message}");
                Logger.Error($"Stack : {ex.StackTrace}");
            }
        }

        private void RoomUpdated(EventArgs e)
        {
            Logger.Start();
            try
            {
                if (!(e is RoomUpdatedArgs args))
                {
                    Logger.Error($"args is null.");
                    return;
                }

                List<IRoom> rooms = args.UpdatedRooms;
                devicesHandler.RoomUpdated(rooms);
            }
            catch (Exception ex)
            {
                Logger.Error($"Message : {ex.Message}");
                Logger.Error($"Stack : {ex.StackTrace}");
            }
        }

        private void RoomRemoved(EventArgs e)
        {
            Logger.Start();
            try
            {
                if (!(e is RoomRemovedArgs args))
                {
                    Logger.Error($"args is null.");
                    return;
                }

                List<string> rooms = args.RemovedRooms;
                devicesHandler.RoomRemoved(rooms);
            }
            catch (Exception ex)
            {
                Logger.Error($"Message : {ex.Message}");
                Logger.Error($"Stack : {ex.StackTrace}");
            }
        }

        /// <summary>
        /// The await is inside the try, so a failure in the handler's asynchronous work is also
        /// logged here rather than escaping the async void method.
        /// </summary>
        private async void DeviceAddedAsync(EventArgs e)
        {
            Logger.Start();
            try
            {
                if (!(e is DeviceAddedArgs args))
                {
                    Logger.Error($"args is null.");
                    return;
                }

                List<IDevice> devices = args.AddedDevices;
                await devicesHandler.DeviceAddedAsync(devices);
            }
            catch (Exception ex)
            {
                Logger.Error($"Message : {ex.Message}");
                Logger.Error($"Stack : {ex.StackTrace}");
            }
        }

        private async void DeviceUpdatedAsync(EventArgs e)
        {
            Logger.Start();
            try
            {
                if (!(e is DeviceUpdatedArgs args))
                {
                    Logger.Error($"args is null.");
                    return;
                }

                List<IDevice> devices = args.UpdatedDevices;
                await devicesHandler.DeviceUpdatedAsync(devices);
            }
            catch (Exception ex)
            {
                Logger.Error($"Message : {ex.Message}");
                Logger.Error($"Stack : {ex.StackTrace}");
            }
        }

        private async void DeviceRemovedAsync(EventArgs e)
        {
            Logger.Start();
            try
            {
                if (!(e is DeviceRemovedArgs args))
                {
                    Logger.Error($"args is null.");
                    return;
                }

                List<string> devices = args.RemovedDevices;
                await devicesHandler.DeviceRemovedAsync(devices);
            }
            catch (Exception ex)
            {
                Logger.Error($"Message : {ex.Message}");
                Logger.Error($"Stack : {ex.StackTrace}");
            }
        }

        private void HubUpdated(EventArgs e)
        {
            Logger.Start();
            try
            {
                if (!(e is HubUpdatedArgs args))
                {
                    Logger.Error($"args is null.");
                    return;
                }

                // Passes the hub message and state on as they arrived.
                devicesHandler.HubUpdated(args.Msg, args.State);
            }
            catch (Exception ex)
            {
                Logger.Error($"Message : {ex.Message}");
                Logger.Error($"Stack : {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Client modes are passed to scenesHandler, which treats them as scenes.
        /// </summary>
        private async void ModeAddedAsync(EventArgs e)
        {
            Logger.Start();
            try
            {
                if (!(e is ModeAddedArgs args))
                {
                    Logger.Error($"args is null.");
                    return;
                }

                List<IMode> scenes = args.AddedModes;
                await scenesHandler.SceneAddedAsync(scenes);
            }
            catch (Exception ex)
            {
                Logger.Error($"Message : {ex.Message}");
                Logger.Error($"Stack : {ex.StackTrace}");
            }
        }

        private async void ModeUpdatedAsync(EventArgs e)
        {
            Logger.Start();
            try
            {
                if (!(e is ModeUpdatedArgs args))
                {
                    Logger.Error($"args is null.");
                    return;
                }

                List<IMode> scenes = args.UpdatedModes;
                await scenesHandler.SceneUpdatedAsync(scenes);
            }
            catch (Exception ex)
            {
                Logger.Error($"Message : {ex.Message}");
                Logger.Error($"Stack : {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Mode removals are passed on without await, unlike mode additions and updates.
        /// </summary>
        private void ModeRemoved(EventArgs e)
        {
            Logger.Start();
            try
            {
                if (!(e is ModeRemovedArgs args))
                {
                    Logger.Error($"args is null.");
                    return;
                }

                List<string> scenes = args.RemovedModes;
                scenesHandler.SceneRemoved(scenes);
            }
            catch (Exception ex)
            {
                Logger.Error($"Message : {ex.Message}");
                Logger.Error($"Stack : {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Routine changes go to routinesHandler without await, unlike device and mode changes.
        /// </summary>
        private void RoutineAdded(EventArgs e)
        {
            Logger.Start();
            try
            {
                if (!(e is RoutineAddedArgs args))
                {
                    Logger.Error($"args is null.");
                    return;
                }

                List<IRoutine> routines = args.AddedRoutines;
                routinesHandler.RoutineAdded(routines);
            }
            catch (Exception ex)
            {
                Logger.Error($"Message : {ex.Message}");
                Logger.Error($"Stack : {ex.StackTrace}");
            }
        }

        private void RoutineUpdated(EventArgs e)
        {
            Logger.Start();
            try
            {
                if (!(e is RoutineUpdatedArgs args))
                {
                    Logger.Error($"args is null.");
                    return;
                }

                List<IRoutine> routines = args.UpdatedRoutines;
                routinesHandler.RoutineUpdated(routines);
            }
            catch (Exception ex)
            {
                Logger.Error($"Message : {ex.Message}");
                Logger.Error($"Stack : {ex.StackTrace}");
            }
        }

        private void RoutineRemoved(EventArgs e)
        {
            Logger.Start();
            try
            {
                if (!(e is RoutineRemovedArgs args))
                {
                    Logger.Error($"args is null.");
                    return;
                }

                List<string> routines = args.RemovedRoutines;
                routinesHandler.RoutineRemoved(routines);
            }
            catch (Exception ex)
            {
                Logger.Error($"Message : {ex.Message}");
                Logger.Error($"Stack : {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Favorite additions, updates and removals are passed to favoritesHandler without await.
        /// </summary>
        private void FavoriteAdded(EventArgs e)
        {
            Logger.Start();
            try
            {
                if (!(e is FavoriteAddedArgs args))
                {
                    Logger.Error($"args is null.");
                    return;
                }

                List<IFavorite> favorites = args.AddedFavorites;
                favoritesHandler.FavoritesAdded(favorites);
            }
            catch (Exception ex)
            {
                Logger.Error($"Message : {ex.Message}");
                Logger.Error($"Stack : {ex.StackTrace}");
            }
        }

        private void FavoriteUpdated(EventArgs e)
        {
            Logger.Start();
            try
            {
                if (!(e is FavoriteUpdatedArgs args))
                {
                    Logger.Error($"args is null.");
                    return;
                }

                List<IFavorite> favorites = args.UpdatedFavorites;
                favoritesHandler.FavoritesUpdated(favorites);
            }
            catch (Exception ex)
            {
                Logger.Error($"Message : {ex.Message}");
                Logger.Error($"Stack : {ex.StackTrace}");
            }
        }

        private void FavoriteRemoved(EventArgs e)
        {
            Logger.Start();
            try
            {
                if (!(e is FavoriteRemovedArgs args))
                {
                    Logger.Error($"args is null.");
                    return;
                }

                List<string> routines = args.RemovedFavorites;
                favoritesHandler.FavoritesRemoved(routines);
            }
            catch (Exception ex)
            {
                Logger.Error($"Message : {ex.Message}");
                Logger.Error($"Stack : {ex.StackTrace}");
            }
        }

        private void LifeAdded(EventArgs e)
        {
            Logger.Start();
            try
            {
                if (!(e is LifeAddedArgs args))
                {
                    Logger.Error($"args is null.");
                    return;
                }
            }
            catch (Exception ex)
            {
                Logger.Error($"Message : {ex.Message}");
                Logger.Error($"Stack : {ex.StackTrace}");
            }
        }

        /// <summary>
        /// For updates, only the energy data of each life item is passed on; the rest of the item
        /// is not used here.
        /// </summary>
        private void LifeUpdated(EventArgs e)
        {
            Logger.Start();
            try
            {
                if (!(e is LifeUpdatedArgs args))
                {
                    Logger.Error($"args is null.");
                    return;
                }

                List<ILife> lifes = args.UpdatedLifes;
                // A null UpdatedLifes makes Select throw at once, and the catch below logs it;
                // otherwise the projection runs as EnergyUpdated enumerates it.
                lifesHandler.EnergyUpdated(lifes.Select(life => life.EnergyData));
            }
            catch (Exception ex)
            {
                Logger.Error($"Message : {ex.Message}");
                Logger.Error($"Stack : {ex.StackTrace}");
            }
        }

        private void LifeRemoved(EventArgs e)
        {
            Logger.Start();
            try
            {
                if (!(e is LifeRemovedArgs args))
                {
                    Logger.Error($"args is null.");
                    return;
                }
            }
            catch (Exception ex)
            {
                Logger.Error($"Message : {ex.Message}");
                Logger.Error($"Stack : {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Does nothing when no client exists, so repeated Close calls or a Close before Run pass
        /// through. Otherwise it detaches events, destroys the client and clears the field.
        /// </summary>
        private void GarvaVelDeInit()
        {
            Logger.Start();

            if (stClient != null)
            {
                UnregisterEventHandler();

                ClientFactory.Destroy(stClient);
                // With the field cleared, GetUserAccessInfoAsync falls back to a temporary client.
                stClient = null;
            }
        }

        private void UnregisterEventHandler()
        {
            Logger.Start();

            stClient.ServiceStateChanged -= OnServiceStateChanged;
            stClient.DataReady -= OnDataReady;
            stClient.LocationAdded -= OnLocationAdded;
            stClient.LocationUpdated -= OnLocationUpdated;
            stClient.LocationRemoved -= OnLocationRemoved;
            stClient.RoomAdded -= OnRoomAdded;
            stClient.RoomUpdated -= OnRoomUpdated;
            stClient.RoomRemoved -= OnRoomRemoved;
            stClient.DeviceAdded -= OnDeviceAdded;
            stClient.DeviceUpdated -= OnDeviceUpdated;
            stClient.DeviceRemoved -= OnDeviceRemoved;
            stClient.HubUpdated -= OnHubUpdated;
            stClient.ModeAdded -= OnModeAdded;
            stClient.ModeUpdated -= OnModeUpdated;
            stClient.ModeRemoved -= OnModeRemoved;
            stClient.RoutineAdded -= OnRoutineAdded;
            stClient.RoutineUpdated -= OnRoutineUpdated;
            stClient.RoutineRemoved -= OnRoutineRemoved;
            stClient.FavoriteAdded -= OnFavoriteAdded;
            stClient.FavoriteUpdated -= OnFavoriteUpdated;
            stClient.FavoriteRemoved -= OnFavoriteRemoved;
            stClient.LifeAdded -= OnLifeAdded;
            stClient.LifeUpdated -= OnLifeUpdated;
            stClient.LifeRemoved -= OnLifeRemoved;

            // d2dDevicesHandler detaches its own events too, mirroring GarvaVelInit.
            d2dDevicesHandler.UnregisterEventHandler();
        }

        /// <summary>
        /// The device id, map info and publish flag are passed unchanged; publish defaults to true.
        /// </summary>
        public void UpdateDeviceMapInfo(string deviceId, DeviceMapInfo mapInfo, bool publish = true)
        {
            Logger.Start();
            devicesHandler.UpdateDeviceMapInfo(deviceId, mapInfo, publish);
        }

        /// <summary>
        /// Batch form: passes the whole list of device and map-info pairs in one call.
        /// </summary>
        public void UpdateDeviceMapInfo(IEnumerable<(string deviceId, DeviceMapInfo mapInfo)> list)
        {
            Logger.Start();
            devicesHandler.UpdateDeviceMapInfo(list);
        }

        /// <summary>
        /// The room commands pass to devicesHandler and are awaited, so its exceptions reach the
        /// caller.
        /// </summary>
        public async Task CreateRoomAsync(string locationId, string roomName)
        {
            Logger.Start();
            await devicesHandler.CreateRoomAsync(locationId, roomName);
        }

        public async Task RenameRoomAsync(string locationId, string roomId, string roomName)
        {
            Logger.Start();
            await devicesHandler.RenameRoomAsync(locationId, roomId, roomName);
        }

        public async Task RemoveRoomAsync(string locationId, string roomId)
        {
            Logger.Start();
            await devicesHandler.RemoveRoomAsync(locationId, roomId);
        }

        /// <summary>
        /// Returns devicesHandler's result as is.
        /// </summary>
        public async Task<bool> MoveDevicesAsync(List<string> deviceIds, string toLocationId, string toRoomId)
        {
            Logger.Start();
            return await devicesHandler.MoveDevicesAsync(deviceIds, toLocationId, toRoomId);
        }

        /// <summary>
        /// Device-related methods through STAPI 
        /// </summary>
        public Dictionary<Location, List<Room>> GetCurrentRooms()
        {
            Logger.Start();

            Dictionary<Location, List<Room>> rooms = new Dictionary<Location, List<Room>>();

            // Builds a new dictionary from each location to the rooms under it in the device
            // collection. The devices themselves are not included.
            devicesHandler.DeviceCollection.ForEach(kv =>
            {
                rooms.Add(kv.Key, kv.Value.Keys.ToList());
            });

            return rooms;
        }

        /// <summary>
        /// Passes straight through to devicesHandler.
        /// </summary>
        public (string location, string room) GetSelfTVLocationAndRoom()
        {
            return devicesHandler.GetSelfTVLocationAndRoom();
        }

        /// <summary>
        /// favoritesHandler owns the favorite sync state; these two methods set and read it there.
        /// </summary>
        public void SetFavoriteSyncState(bool syncState)
        {
            favoritesHandler.SetFavoriteSyncState(syncState);
        }

        public bool IsFavoriteSyncOn()
        {
            return favoritesHandler.FavoriteSyncState;
        }

        public async Task<(bool result, ErrorCode errorCode)> AddFavoriteItemAsync(FavoriteType favoriteType, string memberId, string locationId = null)
        {
            Logger.Start();

            // When no location is given, it is looked up by member id: devices through
            // devicesHandler, scenes through scenesHandler, and any other favorite type gets an
            // empty string.
            if (locationId.IsNullOrEmpty())
            {
                switch (favoriteType)
                {
                    case FavoriteType.Device:
                        locationId = devicesHandler.FindLocationId(memberId);
                        break;
                    case FavoriteType.Scene:
                        locationId = scenesHandler.FindLocationId(memberId);
                        break;
                    default:
                        locationId = string.Empty;
                        break;
                }
            }

            return await favoritesHandler.AddFavoriteItemAsync(locationId, memberId, favoriteType);
        }

        /// <summary>
        /// Passes the location and JSON body to scenesHandler and returns its string result.
        /// </summary>
        public async Task<string> CreateSceneRequestAsync(string locationId, string json)
        {
            return await scenesHandler.CreateSceneRequestAsync(locationId, json);
        }

        public bool IsFavoriteItem(string memberId)
        {
            return favoritesHandler.IsFavoriteItem(memberId);
        }

        /// <summary>
        /// Removal works by favorite id or by the id of the favorited member; both return
        /// favoritesHandler's result and error code.
        /// </summary>
        public async Task<(bool result, ErrorCode errorCode)> RemoveFavoriteItemAsync(string favoriteId)
        {
            return await favoritesHandler.RemoveFavoriteItemAsync(favoriteId);
        }

        public async Task<(bool result, ErrorCode errorCode)> RemoveFavoriteItemByMemberIdAsync(string memberId)
        {
            return await favoritesHandler.RemoveFavoriteItemByMemberIdAsync(memberId);
        }

        public async Task<bool> SetFavoritesOrderAsync(List<Favorite> favorites, FavoriteType favoriteType, string locationId)
        {
            return await favoritesHandler.SetFavoritesOrderAsync(favorites, favoriteType, locationId);
        }

        /// <summary>
        /// IR onboarding goes to d2dDevicesHandler, which returns the result, bridge id and message
        /// id.
        /// </summary>
        public async Task<(bool result, string bridgeId, string messageId)> OnboardIRDeviceAsync(string codeset)
        {
            return await d2dDevicesHandler.OnboardIRDeviceAsync(codeset);
        }

        /// <summary>
        /// Main actions are routed by item kind: regular devices here, source devices through the
        /// D2D handler, then scenes and routines.
        /// </summary>
        public async Task<bool> DeviceMainActionRequestAsync(string deviceId)
        {
            return await devicesHandler.DeviceMainActionRequestAsync(deviceId);
        }

        public async Task<bool> SourceDeviceMainActionRequestAsync(string deviceId)
        {
            return await d2dDevicesHandler.SourceDeviceMainActionRequestAsync(deviceId);
        }

        public async Task<bool> SceneMainActionRequestAsync(string sceneId)
        {
            return await scenesHandler.SceneMainActionRequestAsync(sceneId);
        }

        /// <summary>
        /// Passes the toggle to routinesHandler and returns its result.
        /// </summary>
        public async Task<bool> RoutineStateToggleAsync(string routineId)
        {
            return await routinesHandler.RoutineStateToggleAsync(routineId);
        }

        /// <summary>
        /// The command and argument strings go to devicesHandler unchanged, and its response string
        /// comes back with the result flag.
        /// </summary>
        public async Task<(bool result, string response)> ExecuteWebRTCCommandAsync(string deviceId, string command, string argument)
        {
            return await devicesHandler.ExecuteWebRTCCommandAsync(deviceId, command, argument);
        }

        /// <summary>
        /// SmartThings Hub related methods through STAPI 
        /// </summary>
        public async Task<HubStatus> GetHubStatusItemAsync()
        {
            return await devicesHandler.GetHubStatusItemAsync();
        }

        /// <summary>
        /// Falls back to a new empty dictionary when the handler or its collection is null;
        /// otherwise returns the handler's own collection object.
        /// </summary>
        public Dictionary<Location, Dictionary<Room, List<Device>>> GetAllDevices()
        {
            return devicesHandler?.DeviceCollection ?? new Dictionary<Location, Dictionary<Room, List<Device>>>();
        }

        /// <summary>
        /// Same fallback for scenes, returning a new empty list.
        /// </summary>
        public List<Scene> GetAllScenes()
        {
            return scenesHandler?.SceneCollection ?? new List<Scene>();
        }

        /// <summary>
        /// Wraps the Sso out-parameter call and returns whatever Sso.GetLoginInfo fills in.
        /// </summary>
        private Sso.LoginInfo GetLoginInfo()
        {
            Logger.Start();
            Sso.GetLoginInfo(out var loginInfo);
            return loginInfo;
        }

        /// <summary>
        /// Returns an access token and uid, using the running client when there is one and a
        /// temporary client otherwise.
        /// </summary>
        public async Task<(string accessToken, string uid)> GetUserAccessInfoAsync()
        {
            Logger.Start();

            string accessToken = string.Empty, uid = string.Empty;

            // STClient is null before GarvaVelInit has run and after Close.
            if (STClient == null)
            {
                Logger.Info("STClient is null.");
                // A random GUID serves as the temporary client's id instead of the application id,
                // and only the Hub service is requested.
                IClient client = ClientFactory.Create(Guid.NewGuid().ToString(), ServiceTypes.Hub);
                GetAccessTokenUidResult result = await client.GetAccessTokenUidAsync(ServiceTypes.Hub);
                // Destruction waits two seconds on a worker thread and this method awaits it, so
                // the null-client path takes at least two seconds to return.
                await Task.Run(async () =>
                {
                    Logger.Info("Before destroy client in app worker thread.");
                    await Task.Delay(2000);
                    ClientFactory.Destroy(client);
                    Logger.Info("After destroy client in app worker thread. Bye bye ...");
                });
                accessToken = result.AccessToken;
                uid = result.Uid;
            }
            else
            {
                // With a running client, the same seven service flags used at creation are passed.
                GetAccessTokenUidResult result = await STClient.GetAccessTokenUidAsync(ServiceTypes.SmartThings | ServiceTypes.Hub | ServiceTypes.SourceList | ServiceTypes.BT | ServiceTypes.Ir | ServiceTypes.Ble | ServiceTypes.Wifi);
                accessToken = result.AccessToken;
                uid = result.Uid;
            }

            // Only whether a token arrived is logged, never the token itself.
            Logger.Fatal($"Access token received : {!accessToken.IsNullOrEmpty()}, Uid : {uid}");

            return (accessToken, uid);
        }

        #region IDisposable Support

        /// <summary>
        /// Dispose pattern: managed cleanup only when called from Dispose, and the flag set on both
        /// paths so a second call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Stops Sso login callbacks before the handlers they would reach are disposed.
                    Sso.UnsubscribeLoginState();

                    // Disposes the database, all handlers, the gate and apiEventQueue subjects,
                    // and the queue subscriptions registered in Init and ResetEventQueue.
                    disposeBag.Dispose();
                }

                // Once set, GetInstance builds a replacement on its next call.
                disposedValue = true;
            }
        }

        /// <summary>
        /// The finalizer path skips managed cleanup, since other managed objects may already have
        /// been finalized.
        /// </summary>
        ~ThingsController()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Logger.Start();

            Dispose(true);
            // Finalization is suppressed because Dispose(true) has already done the cleanup.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
