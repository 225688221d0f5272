/*
 * Keeps per-location floor-map state, with location and room geometry in one map and device
 * geometry in another, and turns changes to it into ChangedMap events on MapChanged. Run stores
 * the UI synchronization context and Bind subscribes to ThingsController streams on it. A
 * device-cache load sets the current location, rebuilds both maps, lays out every location through
 * the map builder, applies device status changes queued before then, and runs LazyBind once to
 * subscribe the remaining streams and the request subjects. Every published map event passes
 * through Publish(ChangedMap), which emits only when the event's location has its save flag
 * enabled. Floor-map data goes out through RequestAllFloorMapData and comes back in through
 * UpdateAllFloorMapData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Observable.Aliases;
using System.Reactive.Subjects;
using System.Reactive.Concurrency;
using System.Threading;
using Tizen.Applications;

using STData = ZenlaLix;
using STCommon = ZenlaLix.Common;
using STAppCoreData = ZenlaLix.AppCoreData;
using STMapData = ZenlaLix.MapData;
using STModel = RendaVan.STModel;
using System.Diagnostics;
using RendaVan.Common;
using RendaVan.STMapModel.MapBuilder.Common;

namespace RendaVan.STMapModel
{
    /// <summary>
    /// Process-wide singleton reached through GetInstance; every subscription and geometry map it
    /// owns sits in disposeBag, so one Dispose tears them all down together.
    /// </summary>
    public class MapController : IDisposable
    {
        private static readonly string logPrefix = "[MAP MODEL]";

        /// <summary>
        /// Not readonly because GetInstance swaps in a fresh Lazy after the current instance has
        /// been disposed, so callers never get a dead controller.
        /// </summary>
        private static Lazy<MapController> instance = new Lazy<MapController>(() => new MapController());

        /// <summary>
        /// Cleared by Init and set by Dispose(bool); GetInstance reads it through IsDisposed to
        /// decide whether to build a replacement instance.
        /// </summary>
        private bool disposedValue;

        public bool IsDisposed
        {
            get
            {
                return disposedValue;
            }
        }

        /// <summary>
        /// Assigned from outside; each publish uses a null-conditional call, so events are silently
        /// dropped while it is unset.
        /// </summary>
        public ISubject<Event.Event<STAppCoreData.ChangedMap>> MapChanged { get; set; }

        /// <summary>
        /// A ReplaySubject, so a request pushed before LazyBind has subscribed is still delivered
        /// once the subscription exists. RequestAllFloorMapData can therefore be called before the
        /// first device-cache load.
        /// </summary>
        private ISubject<RequestToMapController> internalRequestEvent = new ReplaySubject<RequestToMapController>();

        // Make states which MapController handles
        public ISubject<Event.Interaction<RequestToMapController>> requestEvent { get; set; }

        private readonly DisposeBag disposeBag = new DisposeBag();

        /// <summary>
        /// Guards LazyBind so that later device-cache loads, which call LazyBind again, do not add
        /// duplicate subscriptions.
        /// </summary>
        private bool bindCompleted = false;

        /// <summary>
        /// Set by Run; deferred work in InitOtherLocations and CreateMapFile is posted here, and
        /// GetMainContext falls back to the current context while it is still null.
        /// </summary>
        private Tizen.Applications.TizenSynchronizationContext mainContext = null;

        /// <summary>
        /// Replaced by ResetMaps, which disposes the previous builder first, so any layout state
        /// the builder holds lasts only until the next reset.
        /// </summary>
        private STMapModel.MapBuilder.IMapBuilder mapBuilder = MapConfiguration.CreateMapBuilder();

        /// <summary>
        /// Recreated for each RequestAllFloorMapData call and completed by PublishAllFloorMap after
        /// its single FloorMap value.
        /// </summary>
        private ISubject<STMapData.FloorMap> floorMapRetriever = null;

        /// <summary>
        /// Stays null until the first valid device-cache load. While it is null, status changes are
        /// queued and Publish refuses to emit.
        /// </summary>
        private string currentLocationId = null;

        /// <summary>
        /// Device status changes that arrived before any current location existed;
        /// UpdateUnHandledDevices replays and clears them after the first build.
        /// </summary>
        private List<STAppCoreData.Device> changedDevices = new List<STAppCoreData.Device>();

        private LocationGeometryMap locationGeometryMap = null;

        private DeviceGeometryMap deviceGeometryMap = null;

        /// <summary>
        /// Holds a location whose map file already existed when SetFirstLocationId ran. If it still
        /// equals the loaded location after BuildUpMap, only devices are redrawn. BuildUpMap clears
        /// it whenever it creates a default map or lays out a room, which forces a full RedrawAll
        /// instead. Example: preloaded "L1", cache loads "L1" with no new rooms, so
        /// RedrawAllDevices is sent.
        /// </summary>
        private string preloadedLocationId = string.Empty;

        private MapController()
        {
            Init();
        }

        /// <summary>
        /// Re-creates the singleton when the previous one was disposed. A caller holding the old
        /// reference keeps the disposed instance.
        /// </summary>
        public static MapController GetInstance()
        {
            if (instance.Value.IsDisposed)
            {
                STCommon.Logger.Info(logPrefix + " MapController is disposed. Create new MapController..");
                instance = new Lazy<MapController>(() => new MapController());
            }
            return instance.Value;
        }

        /// <summary>
        /// Asks the builder where devices without a room sit, once for landscape (true) and once
        /// for portrait (false). Devices are repositioned only from a non-null landscape result,
        /// while the location map stores both results, nulls included.
        /// </summary>
        private void SetNoRoomPosition(string locationId)
        {
            var noRoomPositionForLandscape = mapBuilder.NoRoomPosition(locationId, true);
            if (noRoomPositionForLandscape != null)
            {
                deviceGeometryMap.UpdateNoRoomPosition(locationId, noRoomPositionForLandscape);
            }
            locationGeometryMap.SetNoRoomPosition(locationId, noRoomPositionForLandscape, true);
            locationGeometryMap.SetNoRoomPosition(locationId, mapBuilder.NoRoomPosition(locationId, false), false);
        }

        /// <summary>
        /// Treats a missing centroid, or one at exactly (0, 0), as unset and has the builder
        /// compute it. Example: [0, 0] is recomputed and [0, 3] is kept. Rooms without a plane, and
        /// locations without room info, are skipped.
        /// </summary>
        private void ValidateRoomCentroid(STMapData.LocationGeometry location)
        {
            STCommon.Logger.Start();
            location.RoomInfo?.ForEach(room =>
            {
                if (room.RoomPlane != null)
                {
                    if (room.RoomPlane.Centroid == null || (room.RoomPlane.Centroid[0] == 0 && room.RoomPlane.Centroid[1] == 0))
                    {
                        mapBuilder.SetRoomCentroid(ref room);
                    }
                }
            });
        }

        /// <summary>
        /// Only records the id for the later device-cache load; it builds nothing itself and
        /// swallows any exception after logging it.
        /// </summary>
        public void SetFirstLocationId(string locationId)
        {
            try
            {
                STCommon.Logger.Info(logPrefix + " SetFirstLocationId : " + locationId, STCommon.Logger.LogColor.Blue);
                if (string.IsNullOrEmpty(locationId))
                {
                    return;
                }

                // A non-null path means a stored map file exists for this location, so the first
                // load can send the lighter RedrawAllDevices event.
                if (MapDataHandler.MapPath(locationId) != null)
                {
                    // Preload the map data from the user defined map file before the initial things changed event.
                    preloadedLocationId = locationId;
                }
            }
            catch (Exception e)
            {
                STCommon.Logger.Error(logPrefix + " " + e.Message + ", " + e.StackTrace);
            }
        }

        /// <summary>
        /// Runs from the private constructor. Both geometry maps go into disposeBag so Dispose
        /// releases them along with the subscriptions.
        /// </summary>
        private void Init()
        {
            STCommon.Logger.Start();

            disposeBag.Add(locationGeometryMap = new LocationGeometryMap());
            disposeBag.Add(deviceGeometryMap = new DeviceGeometryMap());

            disposedValue = false;
        }

        /// <summary>
        /// Must run before any stream events matter: the context stored here is the one every
        /// subscription observes on.
        /// </summary>
        public void Run(TizenSynchronizationContext context)
        {
            mainContext = context;

            STCommon.Logger.Start();

            Bind(context);
        }

        /// <summary>
        /// Only logs; actual teardown happens through Dispose.
        /// </summary>
        public void Close()
        {
            STCommon.Logger.Start();
        }

        #region IDisposable Support
        /// <summary>
        /// Standard dispose pattern. The bag is released only on an explicit Dispose, and the flag
        /// makes repeated calls no-ops.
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

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            STCommon.Logger.Start();
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Subscribes the streams needed before the first map build; the rest wait for LazyBind,
        /// which runs only after a successful device-cache load.
        /// </summary>
        private void Bind(TizenSynchronizationContext context)
        {
            STCommon.Logger.Info(logPrefix + " Bind UserAccountStateChanged!!");

            // On an account change, drops queued statuses and rebuilds empty maps and a new
            // builder. It then sends ClearScreen straight to MapChanged, skipping Publish, so
            // neither the current-location check nor the save flag applies. currentLocationId is
            // not cleared here.
            disposeBag.Add(STModel.ThingsController.GetInstance().UserAccountStateChanged.ObserveOn(context)
                .Subscribe(userAccount => {
                    STCommon.Logger.Info(logPrefix + " Reset Maps and send MapChangeState.ClearScreen ", STCommon.Logger.LogColor.Blue);
                    changedDevices.Clear();
                    ResetMaps();
                    MapChanged?.OnNext(new Event.Event<STAppCoreData.ChangedMap>(new STAppCoreData.ChangedMap()
                    {
                        ChangeState = ZenlaLix.Enum.MapChangeState.ClearScreen
                    }));
                }));

            STCommon.Logger.Info(logPrefix + " Bind DeviceIconDownloaded!!");
            // Publishes an icon update only when SetIconInfo reports that a known device actually
            // changed.
            disposeBag.Add(STModel.ThingsController.GetInstance().DeviceIconDownloaded?.ObserveOn(context)
                .Subscribe(DeviceIconDownloaded => {
                    STCommon.Logger.Info(string.Format("{0} Devicev Icon Downloaded: {1}", logPrefix, DeviceIconDownloaded), STCommon.Logger.LogColor.Blue);

                    if (deviceGeometryMap.SetIconInfo(DeviceIconDownloaded.Args))
                    {
                        Publish(STData.Enum.MapChangeState.UpdatedDeviceIcon);
                    }
                }));

            STCommon.Logger.Info(logPrefix + " Bind DeviceStatusChanged!!");
            // Before the first cache load there is no geometry to update, so the change is queued;
            // afterwards it is applied and the changed devices are published.
            disposeBag.Add(STModel.ThingsController.GetInstance().DeviceStatusChanged?.ObserveOn(context)
                .Subscribe(deviceStatusChanged => {
                    STCommon.Logger.Info(string.Format("{0} Device Status Changed: {1}", logPrefix, deviceStatusChanged.Args), STCommon.Logger.LogColor.Blue);

                    if (currentLocationId == null)
                    {
                        STCommon.Logger.Info(logPrefix + " devices list is not initialized yet.");
                        changedDevices.Add(deviceStatusChanged.Args);
                    }
                    else
                    {
                        UpdateDevice(deviceStatusChanged.Args);
                        Publish(STData.Enum.MapChangeState.UpdatedDeviceState);
                    }
                }));

            STCommon.Logger.Info(logPrefix + " Bind DeviceCacheListLoaded!!");
            // The main initialisation path. It rebuilds the structures from the cache, builds the
            // current location's map, publishes it, applies queued statuses, schedules the other
            // locations, then binds the remaining streams.
            disposeBag.Add(STModel.ThingsController.GetInstance().DeviceCacheListLoaded.ObserveOn(context)
                .Subscribe(tuple => {
                    var currentLocation = tuple.Args.Item1;
                    var devices = tuple.Args.Item2;

                    STCommon.Logger.Info(string.Format("{0} DeviceCacheListLoaded & LastSelectedLocationCacheLoaded : {1}", logPrefix, currentLocation), STCommon.Logger.LogColor.Blue);
                    // A missing location, an empty location id, or a null device dictionary aborts
                    // the whole load, so currentLocationId stays as it was.
                    if (currentLocation == null || STCommon.Extensions.IsNullOrEmpty(currentLocation.LocationId) || devices == null)
                    {
                        STCommon.Logger.Error(logPrefix + " Empty Location Info", STCommon.Logger.LogColor.Blue);
                        return;
                    }
                    currentLocationId = currentLocation.LocationId;
                    STCommon.Logger.Info(logPrefix + " current location id: " + currentLocationId);
                    // Must come before BuildUpMap, which reads the rooms and devices that this
                    // step inserts into the geometry maps.
                    BuildUpBasicDS(devices);

                    BuildUpMap(currentLocationId);
                    // Example: preloaded "L1" and current "L1" gives RedrawAllDevices; preloaded
                    // empty, or cleared by BuildUpMap, gives RedrawAll. The preload is then
                    // consumed so later loads always send RedrawAll.
                    Publish(preloadedLocationId == currentLocationId ? STData.Enum.MapChangeState.RedrawAllDevices : STData.Enum.MapChangeState.RedrawAll);
                    preloadedLocationId = string.Empty;
                    // Runs after the build so queued statuses land on the freshly created device
                    // geometry, and the following publish reports them.
                    UpdateUnHandledDevices();
                    Publish(STData.Enum.MapChangeState.UpdatedDeviceState);
                    // Other locations are laid out after the current one has already been
                    // published.
                    InitOtherLocations(currentLocationId);

                    // Called on every successful load; only the first call binds, because of
                    // bindCompleted.
                    LazyBind(context);
                }));
        }

        /// <summary>
        /// Wraps the id in Observable.Return and observes it on mainContext, which posts the layout
        /// of every other location to the context as later work instead of doing it inside the
        /// current handler.
        /// </summary>
        private void InitOtherLocations(string exceptLocationId)
        {
            STCommon.Logger.Info(logPrefix + " Init Other Locations: current location: " + exceptLocationId);

            disposeBag.Add(Observable.Return<string>(exceptLocationId).ObserveOn(mainContext).Subscribe(exceptId => {
                var locations = locationGeometryMap.Locations();
                if (locations == null)
                {
                    return;
                }

                // Builds each location once; the current one is excluded because the cache-load
                // handler has just built it.
                STCommon.Extensions.ForEach(locations, location => {
                    if (location.LocationId != exceptId)
                    {
                        STCommon.Logger.Info(logPrefix + " Buildup Map for " + location.LocationId);
                        BuildUpMap(location.LocationId);
                    }
                });
            }));
        }

        /// <summary>
        /// Publish drops the event if no current location is set, or if that location's save flag
        /// is off.
        /// </summary>
        public void ClearScreenByAppPause()
        {
            STCommon.Logger.Info(logPrefix + " ClearScreenByAppPause by OnPause");
            if (!IsInitialized())
            {
                STCommon.Logger.Error(logPrefix + " Map model has not been initialized !!");
                return;
            }
            Publish(STData.Enum.MapChangeState.ClearScreen);
        }

        /// <summary>
        /// Redraws only when a stored map file exists for the current location; otherwise nothing
        /// is published.
        /// </summary>
        public void RefreshMapByAppResume()
        {
            STCommon.Logger.Info(logPrefix + " RefreshMapByResume by OnResume for " + currentLocationId);
            if (!IsInitialized())
            {
                STCommon.Logger.Error(logPrefix + " Map model has not been initialized !!");
                return;
            }
            if (DoesMapExist(currentLocationId))
            {
                STCommon.Logger.Info(logPrefix + " Map Exist");
                Publish(STData.Enum.MapChangeState.RedrawAll);
            }
            else
            {
                STCommon.Logger.Info(logPrefix + " Map is Not Exist. Skip to create map.");
            }
        }

        /// <summary>
        /// A location counts as having a map exactly when MapDataHandler returns a non-null path
        /// for it.
        /// </summary>
        public bool DoesMapExist(string locationId)
        {
            return MapDataHandler.MapPath(locationId) != null;
        }

        /// <summary>
        /// Posts to mainContext, turns on the save flag for the given location, then publishes
        /// RedrawAll. That RedrawAll is for currentLocationId, so it only reaches MapChanged when
        /// the current location's save flag is on.
        /// </summary>
        public void CreateMapFile(string locationId)
        {
            if (!IsInitialized())
            {
                STCommon.Logger.Error(logPrefix + " Map model has not been initialized !!");
                return;
            }
            if (STCommon.Extensions.IsNullOrEmpty(locationId))
            {
                STCommon.Logger.Error(logPrefix + " locationId is null !!");
                return;
            }
            STCommon.Logger.Info(logPrefix + " Request to create map file for " + locationId);
            var locationObserver = Observable.Return<string>(locationId);
            disposeBag.Add(locationObserver.ObserveOn(mainContext).Subscribe(location => {
                STCommon.Logger.Info(logPrefix + " Create map file for " + location);
                locationGeometryMap.EnableSave(location);
                Publish(STData.Enum.MapChangeState.RedrawAll);
            }));
        }

        /// <summary>
        /// Disposes the previous retriever, creates a new ReplaySubject, subscribes the observer on
        /// the main context, then queues a FloorMapRequest. The retriever replays, so the observer
        /// receives the single FloorMap and completion whenever HandleRequest runs.
        /// </summary>
        public IDisposable RequestAllFloorMapData(IObserver<STMapData.FloorMap> observer)
        {
            STCommon.Logger.Info(logPrefix + " RequestAllFloorMapData");

            (floorMapRetriever as ReplaySubject<STMapData.FloorMap>)?.Dispose();
            floorMapRetriever = new ReplaySubject<STMapData.FloorMap>();

            var disposable = floorMapRetriever.ObserveOn(GetMainContext()).Subscribe(observer);
            internalRequestEvent.OnNext(RequestToMapController.FloorMapRequest);
            return disposable;
        }

        /// <summary>
        /// True once Init has created both maps.
        /// </summary>
        private bool IsInitialized()
        {
            return locationGeometryMap != null && deviceGeometryMap != null;
        }

        /// <summary>
        /// Sends at most one location, the current one, as deep copies, then completes the
        /// retriever. With no current location, empty dictionaries are sent.
        /// </summary>
        private void PublishAllFloorMap()
        {
            if (!IsInitialized())
            {
                STCommon.Logger.Error(logPrefix + " Map model has not been initialized !!");
                return;
            }
            var locations = new Dictionary<string, STMapData.LocationGeometry>();
            var devices = new Dictionary<string, List<STMapData.DeviceGeometry>>();
            if (!string.IsNullOrEmpty(currentLocationId))
            {
                STCommon.Logger.Info(logPrefix + " Publish All Floor Map Data for " + currentLocationId);
                locations[currentLocationId] = locationGeometryMap.CopiedGeometry(currentLocationId);

                STCommon.Logger.Info(logPrefix + " " + locations[currentLocationId].LocationInfo.Name + " and " + locations[currentLocationId].LocationInfo.LocationId);

                devices[currentLocationId] = deviceGeometryMap.CopiedDevices(currentLocationId);
            }
            floorMapRetriever.OnNext(new STMapData.FloorMap() { Locations = locations, Devices = devices });
            floorMapRetriever.OnCompleted();

            STCommon.Logger.Info(logPrefix + " floorMapRetriever.OnNext");
        }

        /// <summary>
        /// Falls back to the caller's context only when Run has not stored one; it is null if that
        /// context is not a TizenSynchronizationContext.
        /// </summary>
        private TizenSynchronizationContext GetMainContext()
        {
            if (mainContext == null)
            {
                return SynchronizationContext.Current as TizenSynchronizationContext;
            }
            return mainContext;
        }

        /// <summary>
        /// Applies edited geometry on the main context. Locations are validated, centroids filled
        /// in, save enabled and stored; device positions are updated per location, followed by one
        /// RedrawAll.
        /// </summary>
        public void UpdateAllFloorMapData(STMapData.FloorMap floorMap)
        {
            if (floorMap.Locations == null || floorMap.Devices == null)
            {
                STCommon.Logger.Error(logPrefix + " floorMap of UpdateAllFloorMapData is invalid");
                return;
            }

            STCommon.Logger.Info(string.Format("{0} UpdateAllFloorMapData: :{1} and {2}", logPrefix, floorMap.Locations.Count, floorMap.Devices.Count));

            var locationObserver = Observable.Return<STMapData.FloorMap>(floorMap);
            disposeBag.Add(locationObserver.ObserveOn(GetMainContext()).Subscribe(newFloorMap => {
                foreach (var locationMapDS in newFloorMap.Locations)
                {
                    // Invalid or null locations are logged and skipped; the others in the same
                    // floor map are still applied.
                    if (locationMapDS.Value != null && locationMapDS.Value.Validate())
                    {
                        ValidateRoomCentroid(locationMapDS.Value);
                        // Enabling save here makes the RedrawAll below, and later publishes for
                        // this location, pass the save-flag gate.
                        locationGeometryMap.EnableSave(locationMapDS.Value.LocationInfo.LocationId);
                        locationGeometryMap.UpdateLocation(locationMapDS.Value);
                    }
                    else
                    {
                        STCommon.Logger.Error(logPrefix + " " + locationMapDS.Value?.LocationInfo?.LocationId + " has an invalid room!");
                    }
                }

                foreach (var deviceMapDS in newFloorMap.Devices)
                {
                    if (deviceMapDS.Value != null)
                    {
                        // The position update skips the DB write so the no-room position is
                        // recomputed first; then one write stores every device of that location.
                        deviceGeometryMap.UpdatePosition(deviceMapDS.Key, deviceMapDS.Value, updateDB: false);
                        SetNoRoomPosition(deviceMapDS.Key);
                        deviceGeometryMap.UpdateDBForAllDevices(deviceMapDS.Key);
                    }
                }

                Publish(STData.Enum.MapChangeState.RedrawAll);
            }));
        }

        /// <summary>
        /// Shared by internal requests and outside interactions; unknown request types are ignored.
        /// </summary>
        private void HandleRequest(RequestToMapController requestType)
        {
            switch (requestType)
            {
                case RequestToMapController.FloorMapRequest:
                    PublishAllFloorMap();
                    break;
                case RequestToMapController.RedrawAllRequest:
                    Publish(STData.Enum.MapChangeState.RedrawAll);
                    break;
                default:
                    // do nothing
                    break;
            }
        }

        /// <summary>
        /// Binds the remaining streams once, after the first successful device-cache load, so their
        /// handlers always have a current location and built maps.
        /// </summary>
        private void LazyBind(TizenSynchronizationContext context)
        {
            if (bindCompleted)
            {
                return;
            }

            STCommon.Logger.Info(logPrefix + " Bind Other Observables!!");
            var stopWatch = PerformanceChecker.Start();

            var tc = STModel.ThingsController.GetInstance();

            disposeBag.Add(tc.FavoriteRegistrationStateChanged?.ObserveOn(context)
                .Subscribe(changedFavorite => {
                    STCommon.Logger.Info(string.Format("{0} FavoriteRegistrationStateChanged: {1}", logPrefix, changedFavorite.Args.Count), STCommon.Logger.LogColor.Blue);

                    // Applies each favorite change in order, then sends one UpdatedFavorites for
                    // the whole batch.
                    changedFavorite.Args.ForEach(UpdateFavoriteStructure);

                    Publish(STData.Enum.MapChangeState.UpdatedFavorites);
                }));

            disposeBag.Add(tc.FavoriteCacheListLoaded?.ObserveOn(context)
                .Subscribe(allFavorites => {
                    STCommon.Logger.Info(string.Format("{0} FavoriteCacheListLoaded: {1}", logPrefix, allFavorites.Args.Item2.Count), STCommon.Logger.LogColor.Blue);

                    // Only device favorites are marked, and only set to true; devices that are no
                    // longer favorites are not reset here.
                    STCommon.Extensions.ForEach(allFavorites.Args.Item2.Where(favorite => favorite.FavoriteType == STData.Enum.FavoriteType.Device), favorite => {
                        deviceGeometryMap.SetFavorite(favorite.MemberId, true);
                    });

                    Publish(STData.Enum.MapChangeState.UpdatedFavorites);
                }));

            // Map is an alias for Select and strips the event wrapper. Each tuple is (device id,
            // energy data), and one UpdatedDeviceLifeInformation event covers the whole list.
            disposeBag.Add(tc.EnergyDataListLoaded?.ObserveOn(context)
                .Map(args => args.Args)
                .Subscribe(list => {
                    STCommon.Logger.Info(string.Format("{0} EnergyDataListLoaded : {1}", logPrefix, list.Count), STCommon.Logger.LogColor.Blue);

                    foreach (var energy in list)
                    {
                        var deviceId = energy.Item1;
                        var eData = energy.Item2;
                        deviceGeometryMap.UpdateEnergy(deviceId, eData);
                    }

                    Publish(STData.Enum.MapChangeState.UpdatedDeviceLifeInformation);
                }));

            disposeBag.Add(tc.LifeRegistrationStateChanged?.ObserveOn(context)
                .Subscribe(changedLife => {
                    STCommon.Logger.Info(string.Format("{0} LifeRegistrationStateChanged: {1}: {2}", logPrefix, changedLife.Args.ChangeState, changedLife.Args.Life), STCommon.Logger.LogColor.Blue);

                    UpdateLifeInfo(changedLife.Args.Life);
                }));

            // Filter is an alias for Where. Rooms flagged near-by-TV are ignored, and events for
            // rooms of other locations update the structures without being published.
            disposeBag.Add(tc.RoomRegistrationStateChanged?.ObserveOn(context)
                .Filter(changed => !changed.Args.Room.IsNearByTV)
                .Subscribe(RoomChanged => {
                    STCommon.Logger.Info(string.Format("{0} Room Changed : {1}", logPrefix, RoomChanged), STCommon.Logger.LogColor.Blue);

                    var eventType = UpdateRoomStructure(RoomChanged.Args);

                    if (RoomChanged.Args.Room.LocationId == currentLocationId)
                    {
                        Publish(eventType);
                    }
                    else
                    {
                        STCommon.Logger.Info(logPrefix + " Room structure has been changed in another location");
                    }
                }));

            disposeBag.Add(tc.LocationRegistrationStateChanged?.ObserveOn(context)
                .Filter(changed => !changed.Args.Location.IsNearByTV)
                .Subscribe(LocationChanged => {
                    STCommon.Logger.Info(string.Format("{0} Location Changed : {1}", logPrefix, LocationChanged), STCommon.Logger.LogColor.Blue);

                    UpdateLocationStructure(LocationChanged.Args);
                }));

            // Events carrying the literal near-by-TV location id are dropped. The map is not
            // rebuilt on selection; the redraw relies on InitOtherLocations having already laid
            // out the selected location.
            disposeBag.Add(tc.LocationSelected?.ObserveOn(context)
                .Filter(locationSelected => !locationSelected.Equals("device-near-by-tv-location"))
                .Subscribe(locationSelected => {
                    STCommon.Logger.Info(logPrefix + " Location Selected : " + locationSelected, STCommon.Logger.LogColor.Blue);

                    currentLocationId = locationSelected;
                    Publish(STData.Enum.MapChangeState.RedrawAll);
                }));

            disposeBag.Add(tc.DeviceRegistrationStateChanged?.ObserveOn(context)
                .Subscribe(DeviceRegistrationChanged => {
                    STCommon.Logger.Info(string.Format("{0} Devicev Registration Changed : {1}", logPrefix, DeviceRegistrationChanged), STCommon.Logger.LogColor.Blue);

                    // UpdateDeviceStructure always returns UpdatedDeviceState, so this publish
                    // carries only flagged changed devices and is dropped when there are none.
                    Publish(UpdateDeviceStructure(DeviceRegistrationChanged.Args));
                }));

            disposeBag.Add(internalRequestEvent.ObserveOn(context)
                .Subscribe(eventType => {
                    STCommon.Logger.Info(string.Format("{0} internalRequestEvent: {1}", logPrefix, eventType), STCommon.Logger.LogColor.Blue);

                    HandleRequest(eventType);
                }));

            // requestEvent is set from outside before this runs; each interaction is handled the
            // same way as an internal request.
            disposeBag.Add(requestEvent.ObserveOn(context)
                .Subscribe(interactionEvent => {
                    STCommon.Logger.Info(string.Format("{0} requestEvent: {1}", logPrefix, interactionEvent.Arg), STCommon.Logger.LogColor.Blue);

                    HandleRequest(interactionEvent.Arg);
                }));

            // Set only after every subscription has been added.
            bindCompleted = true;
            PerformanceChecker.End(stopWatch, "lazy bind after build up map");
        }

        /// <summary>
        /// Only energy life data changes the map, and it publishes only when there is data;
        /// weather, location and environment are logged as unsupported.
        /// </summary>
        private void UpdateLifeInfo(STAppCoreData.Life life)
        {
            switch (life.Type)
            {
                case STData.Enum.LifeType.Energy:
                    if (!STCommon.Extensions.IsNullOrEmpty(life.Datas))
                    {
                        foreach (var data in life.Datas)
                        {
                            deviceGeometryMap.UpdateEnergy(life.LocationId, data as STAppCoreData.EnergyData);
                        }
                        Publish(STData.Enum.MapChangeState.UpdatedDeviceLifeInformation);
                    }
                    return;
                case STData.Enum.LifeType.Weather:
                    STCommon.Logger.Error(string.Format("{0} Unsupported Life Type: {1}", logPrefix, life.Type));
                    return;
                case STData.Enum.LifeType.Location:
                    STCommon.Logger.Error(string.Format("{0} Unsupported Life Type: {1}", logPrefix, life.Type));
                    return;
                case STData.Enum.LifeType.Environment:
                    STCommon.Logger.Error(string.Format("{0} Unsupported Life Type: {1}", logPrefix, life.Type));
                    return;
                default:
                    // do nothing
                    break;
            }
        }

        private void BuildUpBasicDS(Dictionary<STAppCoreData.Location, Dictionary<STAppCoreData.Room, List<STAppCoreData.Device>>> devices)
        {
            BuildUpLocationRoomDeviceStructure(devices);
        }

        /// <summary>
        /// Replays queued statuses in arrival order, so for a device queued twice the later status
        /// wins, then empties the queue.
        /// </summary>
        private void UpdateUnHandledDevices()
        {
            if (STCommon.Extensions.IsNullOrEmpty(changedDevices))
            {
                STCommon.Logger.Info(logPrefix + " There is no unhandled changed devices");
                return;
            }

            changedDevices.ForEach(UpdateDevice);
            changedDevices.Clear();
        }

        /// <summary>
        /// RedrawAll and RedrawAllDevices carry every device of the current location, or only the
        /// no-room devices when it has no real rooms; other states carry only devices flagged as
        /// changed. Non-redraw states with no devices are dropped. Example: UpdatedFavorites with
        /// zero changed devices sends nothing.
        /// </summary>
        private void Publish(STData.Enum.MapChangeState changeState)
        {
            if (STCommon.Extensions.IsNullOrEmpty(currentLocationId))
            {
                STCommon.Logger.Error(logPrefix + " The current location is empty!!");
                return;
            }

            // Excludes the pseudo room for unassigned devices; an empty result is what switches a
            // redraw to the no-room device list.
            var rooms = locationGeometryMap.Rooms(currentLocationId, includeRoomForUnassignedDevice: false);
            var args = new STAppCoreData.ChangedMap
            {
                ChangeState = changeState,
                LocationId = currentLocationId,
                Devices = (changeState == STData.Enum.MapChangeState.RedrawAll || changeState == STData.Enum.MapChangeState.RedrawAllDevices)
                    ? (STCommon.Extensions.IsNullOrEmpty(rooms) ? deviceGeometryMap.NoRoomDevices(currentLocationId) : deviceGeometryMap.Devices(currentLocationId))
                    : deviceGeometryMap.ChangedDevices(currentLocationId, resetAfterGet: false),
                Rooms = rooms?.ConvertAll(STMapData.RoomAdditionalProperties.ToRoomAdditionalProperties),
                MapPath = locationGeometryMap.MapPath(currentLocationId),
                NoRoomPositionForLandscape = locationGeometryMap.NoRoomPosition(currentLocationId, true),
                NoRoomPositionForPortrait = locationGeometryMap.NoRoomPosition(currentLocationId, false)
            };

            // Flags are reset before the empty check, so a change is reported at most once even
            // when this event is dropped.
            deviceGeometryMap.ResetChangedFlag();

            switch (changeState)
            {
                case STData.Enum.MapChangeState.RedrawAll:
                // These two states are sent even with an empty device list. RedrawAllDevices is
                // not included here, so it is dropped when the list is empty.
                case STData.Enum.MapChangeState.ClearScreen:
                    break;
                default:
                    if (STCommon.Extensions.IsNullOrEmpty(args.Devices))
                    {
                        STCommon.Logger.Info(logPrefix + " The state is NOT RedrawAll but the Device list is empty!!");
                        return;
                    }
                    else
                    {
                        args.Devices.ForEach(device =>
                        {
                            STCommon.Logger.Debug(string.Format("{0} {1}, {2}, Placed:{3}: ({4}, {5}), Energy: {6}, {7}, {8}",
                                logPrefix, device.Name, device.StateText, device.Placed, device.Position[0], device.Position[1],
                                device.IsSupportEnergy, device.ConsumedEnergy, device.EnergySavingMode));
                        });
                    }
                    break;
            }
            Publish(args);
        }

        /// <summary>
        /// Sends a single added or removed device for the current location. Null devices, devices
        /// in other locations and other states are dropped, and Publish(ChangedMap) still applies
        /// the save-flag check.
        /// </summary>
        private void PublishDeviceRegistrationEvent(STData.Enum.MapChangeState changeState, STMapData.DeviceGeometry device)
        {
            if (STCommon.Extensions.IsNullOrEmpty(currentLocationId))
            {
                STCommon.Logger.Error(logPrefix + " The current location is empty!!");
                return;
            }

            if (device == null)
            {
                STCommon.Logger.Error(logPrefix + " Added/Removed device is null");
                return;
            }

            if (device.LocationId != currentLocationId)
            {
                STCommon.Logger.Info(logPrefix + " current location:" + currentLocationId + ", device at location:" + device.LocationId);
                return;
            }

            if (changeState != STData.Enum.MapChangeState.RemovedDevice && changeState != STData.Enum.MapChangeState.AddedDevice)
            {
                STCommon.Logger.Error(string.Format("{0} Use Publish function if the state is {1}", logPrefix, changeState));
                return;
            }

            STCommon.Logger.Debug(string.Format("{0} {1}, {2} in {3}", logPrefix, changeState, device.DeviceId, device.RoomId));

            var args = new STAppCoreData.ChangedMap
            {
                ChangeState = changeState,
                LocationId = currentLocationId,
                Devices = new List<STMapData.DeviceGeometry>() { device },
                Rooms = locationGeometryMap.Rooms(currentLocationId, includeRoomForUnassignedDevice: false)?.ConvertAll(STMapData.RoomAdditionalProperties.ToRoomAdditionalProperties),
                MapPath = locationGeometryMap.MapPath(currentLocationId),
                NoRoomPositionForLandscape = locationGeometryMap.NoRoomPosition(currentLocationId, true),
                NoRoomPositionForPortrait = locationGeometryMap.NoRoomPosition(currentLocationId, false),
            };

            Publish(args);
        }

        /// <summary>
        /// Final gate for every map event except the account-change ClearScreen: emits only when
        /// the location's save flag is enabled, otherwise it logs and drops the event.
        /// </summary>
        private void Publish(STAppCoreData.ChangedMap changedMap)
        {
            if (locationGeometryMap.IsEnabledSave(changedMap.LocationId))
            {
                MapChanged?.OnNext(new Event.Event<STAppCoreData.ChangedMap>(changedMap));
                STCommon.Logger.Info(string.Format("{0} Publish with {1}: {2}", logPrefix, changedMap.ChangeState, changedMap.Devices?.Count));
            }
            else
            {
                STCommon.Logger.Error(logPrefix + " Can not publish a map event because " + changedMap.LocationId + "'s save flas is FALSE");
            }
        }

        /// <summary>
        /// Copies the live state onto the device geometry, and marks the device as IR when its
        /// network type matches the converter's IR tag; exceptions are logged and swallowed.
        /// </summary>
        private void UpdateDevice(STAppCoreData.Device device)
        {
            try
            {
                STCommon.Logger.Info(string.Format("{0} Device Status Changed: {1}: {2}, {3}, {4}, {5}, {6}", logPrefix, device.DeviceId, device.Name, device.ActiveState, device.CloudDeviceStatus, device.StateText, device.DeviceControlType), STCommon.Logger.LogColor.Blue);
                deviceGeometryMap.SetState(device.DeviceId, device.Name, device.ActiveState, device.StateText, device.CloudDeviceStatus, device.RunningState, device.DeviceControlType, device.ServerDpUri);
                if (device.CoreDeviceNetworkType == MapDSConverter.IROCFTag)
                {
                    deviceGeometryMap.SetIR(device.DeviceId);
                }
            }
            catch (Exception e)
            {
                STCommon.Logger.Error(logPrefix + " " + e.Message + ", " + e.StackTrace);
            }
        }

        /// <summary>
        /// Only device favorites touch the map. Updated and None are logged as undefined, and other
        /// favorite types are ignored.
        /// </summary>
        private void UpdateFavoriteStructure(STAppCoreData.ChangedFavorite changedFavorite)
        {
            try
            {
                switch (changedFavorite.ChangeState)
                {
                    case STData.Enum.STElementChangeState.Added:
                        if (changedFavorite.Favorite.FavoriteType == STData.Enum.FavoriteType.Device)
                        {
                            deviceGeometryMap.SetFavorite(changedFavorite.Favorite.MemberId, true);
                        }
                        break;
                    case STData.Enum.STElementChangeState.Removed:
                        if (changedFavorite.Favorite.FavoriteType == STData.Enum.FavoriteType.Device)
                        {
                            deviceGeometryMap.SetFavorite(changedFavorite.Favorite.MemberId, false);
                        }
                        break;
                    case STData.Enum.STElementChangeState.Updated:
                    case STData.Enum.STElementChangeState.None:
                        STCommon.Logger.Error(string.Format("{0} Undefined Favorite Changed State: {1}", logPrefix, changedFavorite.ChangeState));
                        break;
                }
            }
            catch (Exception e)
            {
                STCommon.Logger.Error(logPrefix + " Exception message : " + e.Message);
            }
        }
        /// <summary>
        /// Added creates the location plus a pseudo room whose id equals the location id and which
        /// is flagged for unassigned devices, syncs the builder with the real rooms and no devices,
        /// then sets no-room positions. Removed redraws only when RemoveLocation returns 0. Updated
        /// is ignored.
        /// </summary>
        private void UpdateLocationStructure(STAppCoreData.ChangedLocation changedLocation)
        {
            try
            {
                switch (changedLocation.ChangeState)
                {
                    case STData.Enum.STElementChangeState.Added:
                        locationGeometryMap.CreateLocation(changedLocation.Location.LocationId, changedLocation.Location.Name, changedLocation.Location.PermissionType, changedLocation.Location.OwnerName);
                        locationGeometryMap.UpdateRoom(changedLocation.Location.LocationId, new STAppCoreData.Room() { RoomId = changedLocation.Location.LocationId, LocationId = changedLocation.Location.LocationId, IsNoRoomAssigned = true }.ToRoomGeometry(), updateDB: true);
                        mapBuilder.SyncupMap(changedLocation.Location.LocationId, locationGeometryMap.Rooms(changedLocation.Location.LocationId, includeRoomForUnassignedDevice: false) ?? new List<STMapData.RoomGeometry>(), new List<STMapData.DeviceGeometry>());
                        SetNoRoomPosition(changedLocation.Location.LocationId);
                        break;
                    case STData.Enum.STElementChangeState.Removed:
                        if (locationGeometryMap.RemoveLocation(changedLocation.Location.LocationId) == 0)
                        {
                            Publish(STData.Enum.MapChangeState.RedrawAll);
                        }
                        break;
                    case STData.Enum.STElementChangeState.Updated:
                        break;
                }
            }
            catch (Exception e)
            {
                STCommon.Logger.Error(logPrefix + " Exception message : " + e.Message);
            }
        }

        /// <summary>
        /// Always returns RedrawAll, including on exceptions and unknown locations. Added rooms are
        /// laid out by the builder and saved only when the builder is initialised for that
        /// location; otherwise the raw geometry is stored without a DB write.
        /// </summary>
        private STData.Enum.MapChangeState UpdateRoomStructure(STAppCoreData.ChangedRoom changedRoom)
        {
            var result = STData.Enum.MapChangeState.RedrawAll;
            try
            {
                switch (changedRoom.ChangeState)
                {
                    case STData.Enum.STElementChangeState.Added:
                        if (locationGeometryMap.IsLocationExist(changedRoom.Room.LocationId))
                        {
                            if (mapBuilder.IsInitialized(changedRoom.Room.LocationId))
                            {
                                locationGeometryMap.UpdateRoom(changedRoom.Room.LocationId, mapBuilder.AddRoom(changedRoom.Room), true);
                            }
                            else
                            {
                                locationGeometryMap.UpdateRoom(changedRoom.Room.LocationId, changedRoom.Room.ToRoomGeometry(), false);
                            }
                        }
                        else
                        {
                            STCommon.Logger.Error(logPrefix + " unhandled room:" + changedRoom.Room.Name + " at " + changedRoom.Room.LocationId);
                            // Returns before the no-room position is recomputed, because the
                            // location is unknown.
                            return STData.Enum.MapChangeState.RedrawAll;
                        }
                        break;
                    case STData.Enum.STElementChangeState.Removed:
                        locationGeometryMap.RemoveRoom(changedRoom.Room.LocationId, changedRoom.Room.RoomId);
                        mapBuilder.RemoveRoom(changedRoom.Room.RoomId, string.Empty);
                        break;
                    case STData.Enum.STElementChangeState.Updated:
                        locationGeometryMap.UpdateRoom(changedRoom.Room.LocationId, changedRoom.Room);
                        break;
                }
                // Rooms changing can move the no-room area, so it is recomputed after every
                // handled change type.
                SetNoRoomPosition(changedRoom.Room.LocationId);
            }
            catch (Exception e)
            {
                STCommon.Logger.Error(logPrefix + " Exception message : " + e.Message);
            }
            return result;
        }

        /// <summary>
        /// Keeps builder layout and device geometry in step and sends per-device events. A move
        /// within one location only updates positions; a move between locations sends a removal and
        /// an addition, and each is published only when its location is the current one.
        /// </summary>
        private STData.Enum.MapChangeState UpdateDeviceStructure(STAppCoreData.ChangedDevice changedDevice)
        {
            var changedState = STData.Enum.MapChangeState.UpdatedDeviceState;
            STCommon.Logger.Info(string.Format("{0} {1}: {2} in the room {3}@{4}", logPrefix, changedDevice.ChangeState, changedDevice.Device.DeviceId, changedDevice.Device.RoomId, changedDevice.Device.LocationId));
            try
            {
                var locationId = changedDevice.Device.LocationId;
                switch (changedDevice.ChangeState)
                {
                    case STData.Enum.STElementChangeState.Added:
                        if (locationGeometryMap.IsLocationExist(locationId))
                        {
                            // The builder places the new device and returns the geometry to store,
                            // then live state is applied, because the converted geometry comes
                            // from the builder, not from the status fields.
                            deviceGeometryMap.UpdateDevices(locationId, mapBuilder.AddNewDevice(changedDevice.Device), true);
                            deviceGeometryMap.SetState(changedDevice.Device.DeviceId, changedDevice.Device.Name, changedDevice.Device.ActiveState, changedDevice.Device.StateText, changedDevice.Device.CloudDeviceStatus, changedDevice.Device.RunningState, changedDevice.Device.DeviceControlType, changedDevice.Device.ServerDpUri);
                            SetNoRoomPosition(locationId);
                            PublishDeviceRegistrationEvent(STData.Enum.MapChangeState.AddedDevice, deviceGeometryMap.Find(locationId, changedDevice.Device.DeviceId));
                        }
                        else
                        {
                            STCommon.Logger.Error(logPrefix + " unhandled device:" + changedDevice.Device.Name + " at room: " + changedDevice.Device.RoomId + " location: " + changedDevice.Device.LocationId);
                        }
                        break;
                    case STData.Enum.STElementChangeState.Removed:
                        deviceGeometryMap.UpdateDevices(locationId, mapBuilder.RemoveDevice(changedDevice.Device.DeviceId, changedDevice.Device.LocationId, changedDevice.Device.RoomId), true);
                        SetNoRoomPosition(locationId);
                        // RemoveDevice on the geometry map returns the removed geometry, which
                        // becomes the published device; deleteExtraInfo is true only for a real
                        // removal, not for a move between locations.
                        PublishDeviceRegistrationEvent(STData.Enum.MapChangeState.RemovedDevice, deviceGeometryMap.RemoveDevice(locationId, changedDevice.Device.DeviceId, deleteExtraInfo: true));
                        break;
                    case STData.Enum.STElementChangeState.Updated:
                        // An empty previous location is treated as a move within the same
                        // location.
                        if (STCommon.Extensions.IsNullOrEmpty(changedDevice.LocationIDBeforeChanged) || changedDevice.LocationIDBeforeChanged == locationId)
                        {
                            STCommon.Logger.Debug(logPrefix + " Move " + changedDevice.Device.DeviceId + " in same location " + locationId);
                            var existing = deviceGeometryMap.Find(changedDevice.Device.LocationId, changedDevice.Device.DeviceId);
                            if (existing != null)
                            {
                                existing.Name = changedDevice.Device.Name;
                                existing.RoomId = changedDevice.Device.RoomId;
                                existing.LocationId = changedDevice.Device.LocationId;

                                STCommon.Logger.Info(string.Format("{0} old position: {1}, {2}, {3}", logPrefix, existing.Position[0], existing.Position[1], existing.Position[2]));

                                // A room id equal to the location id marks the unassigned pseudo
                                // room. The builder's result is not stored here; only the no-room
                                // positions are recomputed.
                                if (existing.RoomId == existing.LocationId)
                                {
                                    STCommon.Logger.Debug(logPrefix + " Move " + existing.Name + " to the no room assigned");
                                    mapBuilder.MoveDevice(existing, changedDevice.LocationIDBeforeChanged, changedDevice.RoomIDBeforeChanged);
                                    SetNoRoomPosition(locationId);
                                }
                                else
                                {
                                    deviceGeometryMap.UpdateDevices(locationId, mapBuilder.MoveDevice(existing, changedDevice.LocationIDBeforeChanged, changedDevice.RoomIDBeforeChanged), true);
                                }
                            }
                        }
                        else
                        {
                            STCommon.Logger.Debug(logPrefix + " Move " + changedDevice.Device.DeviceId + " from " + changedDevice.LocationIDBeforeChanged + " to " + changedDevice.Device.LocationId);
                            deviceGeometryMap.UpdateDevices(changedDevice.LocationIDBeforeChanged, mapBuilder.RemoveDevice(changedDevice.Device.DeviceId, changedDevice.LocationIDBeforeChanged, changedDevice.RoomIDBeforeChanged), true);
                            SetNoRoomPosition(changedDevice.LocationIDBeforeChanged);
                            // Example: moving from current location A to B publishes RemovedDevice
                            // for A. The AddedDevice below is skipped because B is not current.
                            PublishDeviceRegistrationEvent(STData.Enum.MapChangeState.RemovedDevice, deviceGeometryMap.RemoveDevice(changedDevice.LocationIDBeforeChanged, changedDevice.Device.DeviceId, deleteExtraInfo: false));
                            deviceGeometryMap.UpdateDevices(changedDevice.Device.LocationId, mapBuilder.AddNewDevice(changedDevice.Device), true);
                            deviceGeometryMap.SetState(changedDevice.Device.DeviceId, changedDevice.Device.Name, changedDevice.Device.ActiveState, changedDevice.Device.StateText, changedDevice.Device.CloudDeviceStatus, changedDevice.Device.RunningState, changedDevice.Device.DeviceControlType, changedDevice.Device.ServerDpUri);
                            SetNoRoomPosition(changedDevice.Device.LocationId);
                            PublishDeviceRegistrationEvent(STData.Enum.MapChangeState.AddedDevice, deviceGeometryMap.Find(changedDevice.Device.LocationId, changedDevice.Device.DeviceId));
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                STCommon.Logger.Error(logPrefix + " Exception message : " + e.Message + " " + e.StackTrace);
            }

            return changedState;
        }

        /// <summary>
        /// Removes each device of the location from the builder before clearing the builder's map
        /// for it.
        /// </summary>
        private void ClearMap(string locationId)
        {
            var devices = deviceGeometryMap.Devices(locationId);
            if (devices != null)
            {
                devices.ForEach(device =>
                {
                    mapBuilder.RemoveDevice(device.DeviceId, device.LocationId, device.RoomId);
                });
            }
            mapBuilder.ClearMap(locationId);
        }

        /// <summary>
        /// Loads the stored map, or once creates a default map and invalidates device positions. It
        /// then feeds rooms with geometry and placed devices to the builder, lays out rooms without
        /// geometry, and places devices without a position. Exceptions abort the rest of the build
        /// and are logged.
        /// </summary>
        private void BuildUpMap(string locationId)
        {
            STCommon.Logger.Info(logPrefix + " BuildUpMap(" + locationId + ")");

            try
            {
                if (!locationGeometryMap.LoadMap(locationId))
                {
                    STCommon.Logger.Info(logPrefix + " Failed to load fmap for " + locationId + ", make a default map and reset the position of each devices");
                    // The default map is created only once per location. A failed load after that
                    // reuses it without invalidating device positions again.
                    if (!locationGeometryMap.IsDefaultMapCreatd(locationId))
                    {
                        mapBuilder.ClearMap(locationId);
                        locationGeometryMap.CreateDefaultMap(locationId);
                        // A new default map means the preloaded file is not what will be shown, so
                        // the first publish must be a full RedrawAll.
                        preloadedLocationId = string.Empty;
                        deviceGeometryMap.InvalidatePosition(locationId);
                    }
                }

                var validRooms = locationGeometryMap.RoomsWithGeos(locationId) ?? new List<STMapData.RoomGeometry>();
                validRooms.ForEach(room => { STCommon.Logger.Info(logPrefix + " Room to Sync: " + room.RoomId + ": " + room.Name); });
                var validDevices = deviceGeometryMap.ValidPositionDevices(locationId, inRealRooms: false) ?? new List<STMapData.DeviceGeometry>();
                STCommon.Logger.Info(logPrefix + " before syncup map");
                mapBuilder.SyncupMap(locationId, validRooms, validDevices);
                STCommon.Logger.Info(logPrefix + " after syncup map");

                var invalidRooms = locationGeometryMap.RoomsWithoutGeos(locationId) ?? new List<STMapData.RoomGeometry>();
                invalidRooms.ForEach(room =>
                {
                    STCommon.Logger.Info(logPrefix + " Add Room: " + room.RoomId + ": " + room.Name);
                    // The builder's laid-out room is saved, and the preload is cleared because the
                    // room layout changed.
                    locationGeometryMap.UpdateRoom(locationId, mapBuilder.AddRoom(room), true);
                    preloadedLocationId = string.Empty;
                });

                var invalidDevices = deviceGeometryMap.InvalidPositionDevices(locationId, inRealRooms: false) ?? new List<STMapData.DeviceGeometry>();
                invalidDevices.ForEach(device =>
                {
                    // Devices are placed without a DB write; the no-room position is set, then one
                    // write covers the whole location.
                    deviceGeometryMap.UpdatePosition(locationId, mapBuilder.AddNewDevice(device), updateDB: false);
                });
                SetNoRoomPosition(locationId);
                deviceGeometryMap.UpdateDBForAllDevices(locationId);
            }
            catch (Exception e)
            {
                STCommon.Logger.Error(logPrefix + " failed to BuildUpMap for " + locationId + ": " + e.Message);
            }
       }

        /// <summary>
        /// Clears both maps and replaces the builder, disposing the old one, so no layout from a
        /// previous account or cache load survives.
        /// </summary>
        private void ResetMaps()
        {
            locationGeometryMap.Clear();
            deviceGeometryMap.Clear();
            if (mapBuilder != null)
            {
                mapBuilder.Dispose();
            }

            mapBuilder = MapConfiguration.CreateMapBuilder();
        }


        /// <summary>
        /// Fills the maps from the cache: each location, then its rooms, then their devices, so a
        /// device is added only after its location and room exist.
        /// </summary>
        private void BuildUpLocationRoomDeviceStructure(Dictionary<STAppCoreData.Location, Dictionary<STAppCoreData.Room, List<STAppCoreData.Device>>> caches)
        {
            STCommon.Logger.Start();
            // Each cache load rebuilds everything from scratch, discarding earlier structures;
            // queued device changes are kept for UpdateUnHandledDevices.
            ResetMaps();

            foreach (var locationPair in caches)
            {
                locationGeometryMap.CreateLocation(locationPair.Key.LocationId, locationPair.Key.Name, locationPair.Key.PermissionType, locationPair.Key.OwnerName);

                foreach (var roomPair in locationPair.Value)
                {
                    locationGeometryMap.InsertRoom(locationPair.Key.LocationId, roomPair.Key.ToRoomGeometry());

                    foreach (var device in roomPair.Value)
                    {
                        STCommon.Logger.Debug(string.Format("{0} {1}, StateText:{2}, CloudState:{3}, IconUrlInUIMeta: {4}, pos({5}, {6})",
                            logPrefix, device.Name, device.StateText, device.CloudDeviceStatus, device.IconUrlInUIMeta, device?.DeviceMapInfo.Position.X, device?.DeviceMapInfo.Position.Y));
                        deviceGeometryMap.AddDeviceInitially(locationPair.Key.LocationId, device.ToDeviceGeometry());
                    }
                }
            }
        }
    }
}
