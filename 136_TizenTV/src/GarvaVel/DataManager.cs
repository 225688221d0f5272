/*
 * Caches twelve kinds of records, one IData store per kind, behind a single lock, and re-exposes
 * each store's change events as events of its own. Callers load location, room, device, mode,
 * routine and favorite data in bulk through Update, or per location through UpdateOnLocation;
 * after RegisterEventHandlers, discovery and service-notification events feed the stores with
 * single adds, deletes and property updates. Reads pick the store from the generic type argument
 * and return filtered lists or single items. After each bulk update, the class checks whether six
 * of the stores report cached data. The first time they all do, it makes seven stores invokable
 * and sends one DataCachedEvent to the Fsm, and it can do so again only after ClearData resets the
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.GarvaVel
{
    internal class DataManager
    {
        /// <summary>
        /// Every public entry point and handler takes this one monitor, so reads, bulk loads and
        /// event-driven edits of any store never interleave. C# locks are reentrant, so the nested
        /// locks taken by GetLocations, Update&lt;T&gt; or ClearStData inside an outer lock on the
        /// same thread do not deadlock.
        /// </summary>
        private object lockObject = new object();

        /// <summary>
        /// The event accessors and DataReady cast these fields back to their concrete classes with
        /// as. If a field held another IData implementation, that cast would give null and every
        /// subscribe or unsubscribe would throw.
        /// </summary>
        private IData<ILocation> locationData = new LocationData();
        private IData<IRoom> roomData = new RoomData();
        private IData<IDevice> deviceData = new DeviceData();
        private IData<IMode> modeData = new ModeData();
        private IData<IRoutine> routineData = new RoutineData();
        private IData<IFavorite> favoriteData = new FavoriteData();
        private IData<ILife> lifeData = new LifeData();
        private IData<IIr> irData = new IrData();
        private IData<IWifi> wifiData = new WifiData();
        private IData<IBle> bleData = new BleData();
        private IData<ISource> sourceData = new SourceData();
        private IData<IBT> btData = new BtData();
        /// <summary>
        /// Latched to true by IsServiceAvailable the first time the six bulk-loaded stores all
        /// report cached. Only ClearStData sets it back to false, which lets DataCachedEvent be
        /// sent again after a reload.
        /// </summary>
        private bool serviceAvailable = false;

        #region EventHandling
        /// <summary>
        /// Each accessor forwards the handler straight to the store's own event, so DataManager
        /// keeps no handler list. The store decides when to raise it.
        /// </summary>
        internal event EventHandler<DeviceAddedArgs> DeviceAdded
        {
            add => (deviceData as DeviceData).Added += value;
            remove => (deviceData as DeviceData).Added -= value;
        }

        internal event EventHandler<DeviceRemovedArgs> DeviceRemoved
        {
            add => (deviceData as DeviceData).Removed += value;
            remove => (deviceData as DeviceData).Removed -= value;
        }

        internal event EventHandler<DeviceUpdatedArgs> DeviceUpdated
        {
            add => (deviceData as DeviceData).Updated += value;
            remove => (deviceData as DeviceData).Updated -= value;
        }

        internal event EventHandler<ModeAddedArgs> ModeAdded
        {
            add => (modeData as ModeData).Added += value;
            remove => (modeData as ModeData).Added -= value;
        }

        internal event EventHandler<ModeRemovedArgs> ModeRemoved
        {
            add => (modeData as ModeData).Removed += value;
            remove => (modeData as ModeData).Removed -= value;
        }

        internal event EventHandler<ModeUpdatedArgs> ModeUpdated
        {
            add => (modeData as ModeData).Updated += value;
            remove => (modeData as ModeData).Updated -= value;
        }

        internal event EventHandler<RoutineAddedArgs> RoutineAdded
        {
            add => (routineData as RoutineData).Added += value;
            remove => (routineData as RoutineData).Added -= value;
        }

        internal event EventHandler<RoutineRemovedArgs> RoutineRemoved
        {
            add => (routineData as RoutineData).Removed += value;
            remove => (routineData as RoutineData).Removed -= value;
        }

        internal event EventHandler<RoutineUpdatedArgs> RoutineUpdated
        {
            add => (routineData as RoutineData).Updated += value;
            remove => (routineData as RoutineData).Updated -= value;
        }
        #region Favorite
        internal event EventHandler<FavoriteAddedArgs> FavoriteAdded
        {
            add => (favoriteData as FavoriteData).Added += value;
            remove => (favoriteData as FavoriteData).Added -= value;
        }

        internal event EventHandler<FavoriteRemovedArgs> FavoriteRemoved
        {
            add => (favoriteData as FavoriteData).Removed += value;
            remove => (favoriteData as FavoriteData).Removed -= value;
        }

        internal event EventHandler<FavoriteUpdatedArgs> FavoriteUpdated
        {
            add => (favoriteData as FavoriteData).Updated += value;
            remove => (favoriteData as FavoriteData).Updated -= value;
        }

        internal event EventHandler<LocationAddedArgs> LocationAdded
        {
            add => (locationData as LocationData).Added += value;
            remove => (locationData as LocationData).Added -= value;
        }

        internal event EventHandler<LocationRemovedArgs> LocationRemoved
        {
            add => (locationData as LocationData).Removed += value;
            remove => (locationData as LocationData).Removed -= value;
        }

        internal event EventHandler<LocationUpdatedArgs> LocationUpdated
        {
            add => (locationData as LocationData).Updated += value;
            remove => (locationData as LocationData).Updated -= value;
        }

        internal event EventHandler<RoomAddedArgs> RoomAdded
        {
            add => (roomData as RoomData).Added += value;
            remove => (roomData as RoomData).Added -= value;
        }

        internal event EventHandler<RoomRemovedArgs> RoomRemoved
        {
            add => (roomData as RoomData).Removed += value;
            remove => (roomData as RoomData).Removed -= value;
        }

        internal event EventHandler<RoomUpdatedArgs> RoomUpdated
        {
            add => (roomData as RoomData).Updated += value;
            remove => (roomData as RoomData).Updated -= value;
        }

        #endregion

        /// <summary>
        /// One subscription attaches the same handler to both the favorite store and the life
        /// store, so a subscriber can receive DataReady from either. Removing it detaches it from
        /// both.
        /// </summary>
        internal event EventHandler<DataReadyArgs> DataReady
        {
            add
            {
                (favoriteData as FavoriteData).DataReady += value;
                (lifeData as LifeData).DataReady += value;
            }
            remove
            {
                (favoriteData as FavoriteData).DataReady -= value;
                (lifeData as LifeData).DataReady -= value;
            }
        }
        internal event EventHandler<LifeAddedArgs> LifeAdded
        {
            add => (lifeData as LifeData).Added += value;
            remove => (lifeData as LifeData).Added -= value;
        }

        internal event EventHandler<LifeRemovedArgs> LifeRemoved
        {
            add => (lifeData as LifeData).Removed += value;
            remove => (lifeData as LifeData).Removed -= value;
        }

        internal event EventHandler<LifeUpdatedArgs> LifeUpdated
        {
            add => (lifeData as LifeData).Updated += value;
            remove => (lifeData as LifeData).Updated -= value;
        }

        /// <summary>
        /// The BLE and BT stores expose discovery through DeviceFound and BtDeviceUpdated rather
        /// than Added or Removed. Nothing here forwards a removal event for them.
        /// </summary>
        internal event EventHandler<BleDeviceFoundArgs> BleDeviceFound
        {
            add => (bleData as BleData).DeviceFound += value;
            remove => (bleData as BleData).DeviceFound -= value;
        }

        internal event EventHandler<BTDeviceFoundArgs> BtDeviceFound
        {
            add => (btData as BtData).DeviceFound += value;
            remove => (btData as BtData).DeviceFound -= value;
        }

        internal event EventHandler<BTDeviceUpdatedArgs> BtDeviceUpdated
        {
            add => (btData as BtData).BtDeviceUpdated += value;
            remove => (btData as BtData).BtDeviceUpdated -= value;
        }

        /// <summary>
        /// The source store names its add event Found, but it is raised from the store's own Add
        /// path, which OnSourceDiscovered feeds.
        /// </summary>
        internal event EventHandler<SourceFoundArgs> SourceFound
        {
            add => (sourceData as SourceData).Found += value;
            remove => (sourceData as SourceData).Found -= value;
        }

        internal event EventHandler<SourceRemovedArgs> SourceRemoved
        {
            add => (sourceData as SourceData).Removed += value;
            remove => (sourceData as SourceData).Removed -= value;
        }

        internal event EventHandler<SourceUpdatedArgs> SourceUpdated
        {
            add => (sourceData as SourceData).Updated += value;
            remove => (sourceData as SourceData).Updated -= value;
        }

        internal event EventHandler<IrDeviceAddedArgs> IrDeviceAdded
        {
            add => (irData as IrData).Added += value;
            remove => (irData as IrData).Added -= value;
        }

        internal event EventHandler<IrDeviceRemovedArgs> IrDeviceRemoved
        {
            add => (irData as IrData).Removed += value;
            remove => (irData as IrData).Removed -= value;
        }

        internal event EventHandler<IrDeviceUpdatedArgs> IrDeviceUpdated
        {
            add => (irData as IrData).Updated += value;
            remove => (irData as IrData).Updated -= value;
        }
        #endregion

        #region RegisterEventHandlers

        /// <summary>
        /// Subscribes instance handlers to static events. Calling this twice adds each handler
        /// twice, so every notification would be applied to the stores twice; pair each call with
        /// one UnregisterEventHandlers. Location, room, device and favorite data are not fed here:
        /// they arrive only through Update, UpdateOnLocation, UpdateDevice and the OnLocation
        /// handlers.
        /// </summary>
        public void RegisterEventHandlers()
        {
            Logger.Info($"DataManager RegisterEventHandlers");

            DiscoveryResultHandler.IrDiscovered += OnIrDiscovered;
            DiscoveryResultHandler.WifiDiscovered += OnWifiDiscovered;
            DiscoveryResultHandler.BleDiscovered += OnBleDiscovered;
            DiscoveryResultHandler.SourceDiscovered += OnSourceDiscovered;
            DiscoveryResultHandler.BtDiscovered += OnBtDiscovered;

            ServiceNotificationHandler.SourceRemoved += OnSourceRemoved;
            ServiceNotificationHandler.SourceUpdated += OnSourceUpdated;
            ServiceNotificationHandler.IrAdded += OnIrAdded;
            ServiceNotificationHandler.IrRemoved += OnIrRemoved;
            ServiceNotificationHandler.IrUpdated += OnIrUpdated;
            ServiceNotificationHandler.BtUpdated += OnBtUpdated;

            ServiceNotificationHandler.ModeCreated += OnModeCreated;
            ServiceNotificationHandler.ModeUpdated += OnModeUpdated;
            ServiceNotificationHandler.ModeDeleted += OnModeDeleted;

            ServiceNotificationHandler.RoutineCreated += OnRoutineCreated;
            ServiceNotificationHandler.RoutineUpdated += OnRoutineUpdated;
            ServiceNotificationHandler.RoutineDeleted += OnRoutineDeleted;

            ServiceNotificationHandler.LifeUpdated += OnLifeUpdated;
        }

        #endregion

        #region UnregisterEventHandlers

        /// <summary>
        /// Uses the same method groups as registration, so the delegates compare equal and each one
        /// is removed. Removing a handler that was never added is a no-op for C# events.
        /// </summary>
        public void UnregisterEventHandlers()
        {
            Logger.Info($"DataManager UnregisterEventHandlers");

            DiscoveryResultHandler.IrDiscovered -= OnIrDiscovered;
            DiscoveryResultHandler.WifiDiscovered -= OnWifiDiscovered;
            DiscoveryResultHandler.BleDiscovered -= OnBleDiscovered;
            DiscoveryResultHandler.SourceDiscovered -= OnSourceDiscovered;
            DiscoveryResultHandler.BtDiscovered -= OnBtDiscovered;

            ServiceNotificationHandler.SourceRemoved -= OnSourceRemoved;
            ServiceNotificationHandler.SourceUpdated -= OnSourceUpdated;
            ServiceNotificationHandler.IrAdded -= OnIrAdded;
            ServiceNotificationHandler.IrRemoved -= OnIrRemoved;
            ServiceNotificationHandler.IrUpdated -= OnIrUpdated;
            ServiceNotificationHandler.BtUpdated -= OnBtUpdated;

            ServiceNotificationHandler.ModeCreated -= OnModeCreated;
            ServiceNotificationHandler.ModeUpdated -= OnModeUpdated;
            ServiceNotificationHandler.ModeDeleted -= OnModeDeleted;

            ServiceNotificationHandler.RoutineCreated -= OnRoutineCreated;
            ServiceNotificationHandler.RoutineUpdated -= OnRoutineUpdated;
            ServiceNotificationHandler.RoutineDeleted -= OnRoutineDeleted;

            ServiceNotificationHandler.LifeUpdated -= OnLifeUpdated;
        }

        #endregion

        #region Getter

        /// <summary>
        /// The query path supports only DataType.Ir. Any other type throws NotSupportedException
        /// from GetListByQuery before a list is built, and the returned function runs at once
        /// inside the lock.
        /// </summary>
        public List<T> GetItems<T>(in DynamicData query)
        {
            lock (lockObject)
            {
                Logger.Info($"[{typeof(T).Name} list], type: {query.Type}, key:{query.Key}");
                return GetListByQuery<T>(query)();
            }
        }

        /// <summary>
        /// Each type uses only the arguments it needs. ILocation, IIr, IWifi, ISource and IBT
        /// ignore both; rooms, favorites, modes, routines and lifes use only locationId; only
        /// devices also filter by roomId.
        /// </summary>
        public List<T> GetItems<T>(string locationId, string roomId)
        {
            lock (lockObject)
            {
                Logger.Info($"[{typeof(T).Name} list] locationId: {locationId}, roomId: {roomId}");
                return GetListFunc<T>(locationId, roomId)();
            }
        }

        /// <summary>
        /// C# cannot switch on a type parameter directly, so this compares typeof(T) against each
        /// interface. Inside each branch, as List&lt;T&gt; succeeds because T is exactly that
        /// element type. IBle has no branch, so asking for it throws here, when the function is
        /// chosen rather than when it is invoked.
        /// </summary>
        private Func<List<T>> GetListFunc<T>(string locationId, string roomId)
        {
            return typeof(T) switch
            {
                var t when t == typeof(ILocation) => () => GetLocations() as List<T>,
                var t when t == typeof(IRoom) => () => GetRooms(locationId) as List<T>,
                var t when t == typeof(IDevice) => () => GetDevices(locationId, roomId) as List<T>,
                var t when t == typeof(IFavorite) => () => GetFavorites(locationId) as List<T>,
                var t when t == typeof(IMode) => () => GetModes(locationId) as List<T>,
                var t when t == typeof(IRoutine) => () => GetRoutines(locationId) as List<T>,
                var t when t == typeof(ILife) => () => GetLifes(locationId) as List<T>,
                var t when t == typeof(IIr) => () => GetIRs() as List<T>,
                var t when t == typeof(IWifi) => () => GetWifis() as List<T>,
                var t when t == typeof(ISource) => () => GetSources() as List<T>,
                var t when t == typeof(IBT) => () => GetBts() as List<T>,
                _ => throw new NotSupportedException("Not supported primitive Type for GetListFunc"),
            };
        }

        /// <summary>
        /// Only DataType.Ir maps to a reader. The query's Key is checked later, in GetIRsByQuery.
        /// </summary>
        private Func<List<T>> GetListByQuery<T>(DynamicData query)
        {
            return query.Type switch
            {
                DataType.Ir => () => GetIRsByQuery(in query) as List<T>,
                _ => throw new NotSupportedException("Not supported primitive Type for GetListByQuery"),
            };
        }

        private List<ILocation> GetLocations()
        {
            lock (lockObject)
            {
                Logger.Info($"GetLocations()");
                // Because of the ?. operator, a store whose Data is null yields null here rather
                // than an empty list, and callers receive that null. List order follows the order
                // in which the store enumerates its entries.
                var locations = locationData.Data?.Select(item => item.Value).ToList();
                PrintList(locations);
                return locations;
            }
        }

        private void PrintList<T>(List<T> list)
        {
            string typeName = typeof(T).Name;
            // Null and empty lists both produce a single count-zero line. Otherwise each element
            // is logged through its ToString.
            if (list is null || list?.Count == 0)
            {
                Logger.Info($"Count 0 for [{typeName}] list");
            }
            else
            {
                list.ForEach(item => Logger.Info($"[{typeName}] {item}"));
            }
        }

        private List<IRoom> GetRooms(string locationId)
        {
            lock (lockObject)
            {
                Logger.Info($"locationId: {locationId}");
                // Matching is exact string equality on LocationId. For example, locationId "L1"
                // keeps rooms whose LocationId is "L1" and drops those with "l1" or null; a null
                // argument matches only items whose LocationId is null.
                var rooms = roomData.Data?
                                    .Where(item => item.Value.LocationId == locationId)
                                    .Select(item => item.Value)
                                    .ToList();
                PrintList(rooms);
                return rooms;
            }
        }

        private List<IMode> GetModes(string locationId)
        {
            lock (lockObject)
            {
                Logger.Info($"locationId: {locationId}");
                var modes = modeData.Data?
                                    .Where(item => item.Value.LocationId == locationId)
                                    .Select(item => item.Value)
                                    .ToList();
                PrintList(modes);
                return modes;
            }
        }

        private List<IRoutine> GetRoutines(string locationId)
        {
            lock (lockObject)
            {
                Logger.Info($"locationId: {locationId}");
                var routines = routineData.Data?
                                    .Where(item => item.Value.LocationId == locationId)
                                    .Select(item => item.Value)
                                    .ToList();
                PrintList(routines);
                return routines;
            }
        }

        private List<IFavorite> GetFavorites(string locationId)
        {
            lock (lockObject)
            {
                Logger.Info($"locationId: {locationId}");
                var favorites = favoriteData.Data?
                                                       .Where(item => item.Value.LocationId == locationId)
                                                       .Select(item => item.Value)
                                                       .ToList();
                PrintList(favorites);
                return favorites;
            }
        }

        /// <summary>
        /// Filters the same way as the room, mode and routine readers, but returns the list without
        /// logging each item.
        /// </summary>
        private List<ILife> GetLifes(string locationId)
        {
            lock (lockObject)
            {
                Logger.Info($"locationId: {locationId}");
                var lifes = lifeData.Data?
                                                      .Where(item => item.Value.LocationId == locationId)
                                                      .Select(item => item.Value)
                                                      .ToList();
                return lifes;
            }
        }

        private List<IDevice> GetDevices(string locationId, string roomId)
        {
            lock (lockObject)
            {
                Logger.Info($"locationId: {locationId}, roomId: {roomId}");
                // Both filters must pass. With locationId "L1" and roomId "R2", a device in L1
                // whose RoomId is "R1" is excluded, and so is a device in "R2" of another
                // location.
                var devices = deviceData.Data?.Where(item => item.Value.LocationId == locationId)
                                              .Where(item => item.Value.RoomId == roomId)
                                              .Select(item => item.Value).ToList<IDevice>();
                PrintList(devices);
                return devices;
            }
        }

        private List<IIr> GetIRs()
        {
            lock (lockObject)
            {
                Logger.Info($"GetIRs() filtering condition : Registered");
                // An entry counts only if its value is an Ir and its Registered flag is true.
                // Through ?. and ?? false, a value of any other IIr type is skipped instead of
                // throwing.
                var devices = irData.Data?.Where(item => (item.Value as Ir)?.Registered ?? false)
                                          .Select(item => item.Value).ToList<IIr>();
                PrintList(devices);
                return devices;
            }
        }

        private List<IWifi> GetWifis()
        {
            lock (lockObject)
            {
                Logger.Info($"GetWifis()");
                var wifis = wifiData.Data?.Select(item => item.Value).ToList();
                PrintList(wifis);
                return wifis;
            }
        }

        private List<ISource> GetSources()
        {
            lock (lockObject)
            {
                Logger.Info($"Getsources()");
                var sources = sourceData.Data?.Select(item => item.Value).ToList();
                PrintList(sources);
                return sources;
            }
        }

        private List<IBT> GetBts()
        {
            lock (lockObject)
            {
                Logger.Info($"GetBts()");
                var bts = btData.Data?.Select(item => item.Value).ToList();
                PrintList(bts);
                return bts;
            }
        }

        private List<IIr> GetIRsByQuery(in DynamicData query)
        {
            lock (lockObject)
            {
                Logger.Info($"GetIRsByQuery() column:{query.Key}");
                // DetectionType is the only supported key; any other key throws
                // NotSupportedException while the lock is held, and nothing is printed.
                var devices = query.Key switch
                {
                    DynamicDataKey.DetectionType => GetIRsByDetectionType(query),
                    _ => throw new NotSupportedException("Not supported Key for GetIRsByQuery"),
                };
                PrintList(devices);
                return devices;
            }
        }

        /// <summary>
        /// The parameter is dynamic, so query.DetectionType is bound at run time, and a runtime
        /// type with no such member throws RuntimeBinderException. This method takes no lock
        /// itself: it runs under the lock held by GetIRsByQuery. Only values that are Ir with an
        /// equal DetectionType string are kept.
        /// </summary>
        private List<IIr> GetIRsByDetectionType(dynamic query)
        {
            string detectionType = query.DetectionType;
            Logger.Info($"DetectionType: {detectionType}");

            irData.PrintAll();
            var devices = irData?.Data?.Where(item => (item.Value as Ir)?.DetectionType == detectionType)
                                       .Select(item => item.Value).ToList<IIr>();
            PrintList(devices);
            return devices;
        }

        /// <summary>
        /// GetData&lt;T&gt; picks the store and throws NotSupportedException for types it does not
        /// map, IBle among them. A missing id logs an error and returns default(T), which is null
        /// for these interface types, so callers must check for null.
        /// </summary>
        public T GetItem<T>(string id)
        {
            lock (lockObject)
            {
                Logger.Info($"[{typeof(T).Name}] Id: {id}");
                var data = GetData<T>().Data;
                if (data.TryGetValue(id, out T value))
                {
                    Logger.Info($"[{typeof(T).Name}] {value}");
                    return value;
                }
                Logger.Error($"[{typeof(T).Name}] Item Not found!!");
                return default(T);
            }
        }

        /// <summary>
        /// Presence check only. It uses the same store mapping as GetItem and throws for the same
        /// unsupported types.
        /// </summary>
        public bool ContainsId<T>(string id)
        {
            lock (lockObject)
            {
                return GetData<T>().Data.ContainsKey(id);
            }
        }
        #endregion

        #region Updater

        /// <summary>
        /// Applies the six collections in a fixed order: locations, rooms, devices, modes,
        /// routines, favorites. A null collection is skipped by Update&lt;T&gt;. Life data is not
        /// part of this bulk path. Only after all six are applied is the availability check run, so
        /// a single call can complete caching and send DataCachedEvent.
        /// </summary>
        public void Update(StDataParam dataParam)
        {
            lock (lockObject)
            {
                Update(dataParam.Locations);
                Update(dataParam.Rooms);
                Update(dataParam.Devices);
                Update(dataParam.Modes);
                Update(dataParam.Routines);
                Update(dataParam.Favorites);
                PrintAll();
                CheckAndInvokeServiceAvailable();
            }
        }

        /// <summary>
        /// Returns early only for a null dict or a locationId exactly equal to string.Empty.
        /// Unsupported element types throw from GetUpdateAction, and only favorites and lifes get a
        /// store dump afterwards. Unlike Update, this never runs CheckAndInvokeServiceAvailable, so
        /// a per-location load alone never sends DataCachedEvent.
        /// </summary>
        public void UpdateOnLocation<T>(string locationId, Dictionary<string, T> dict)
        {
            Logger.Info($"type: {typeof(T).Name}, locationId: {locationId}");
            lock (lockObject)
            {
                if (dict == null || locationId == string.Empty)
                {
                    Logger.Info($"dict is null or locationId empty. type: {typeof(T).Name}. do nothing");
                    return;
                }

                GetUpdateAction(dict, locationId)();
                GetPrintAction<T>()();
            }
        }

        public void UpdateDevice(string serviceName, in PropertyList propertyList)
        {
            lock (lockObject)
            {
                // The device store resolves which entry the service name and property list belong
                // to; this class only serialises the call under the lock.
                deviceData.Update(serviceName, propertyList);
            }
        }
        #endregion

        #region All Data Remover
        public void ClearData()
        {
            lock (lockObject)
            {
                // Clears only the seven stores that Update and UpdateOnLocation fill, and resets
                // serviceAvailable. The IR, WiFi, BLE, source and BT stores keep their contents;
                // clear those with ClearDataByType. Invokable flags set earlier are not changed
                // here.
                ClearStData();
            }
        }

        public void ClearDataByType(DataType dataType)
        {
            lock (lockObject)
            {
                // Covers only the five discovery-fed stores. Any other DataType is logged and
                // ignored rather than throwing, unlike ClearDataByQuery.
                Action action = dataType switch
                {
                    DataType.Wifi => () => wifiData.Clear(),
                    DataType.Ir => () => irData.Clear(),
                    DataType.Ble => () => bleData.Clear(),
                    DataType.Source => () => sourceData.Clear(),
                    DataType.Bt => () => btData.Clear(),
                    _ => () => Logger.Info("not supported type"),
                };

                action();
            }
        }

        public void ClearDataByQuery(DynamicData query)
        {
            // Only DataType.Ir is accepted; any other type throws before anything is removed. How
            // entries are matched is left to the store's ClearByQuery.
            Action action = query.Type switch
            {
                DataType.Ir => () => irData?.ClearByQuery(query),
                _ => throw new NotSupportedException("Not supported Data Type for ClearDataByQuery")
            };
            action();
        }
        #endregion

        #region External Event Handlers
        /// <summary>
        /// Location events are forwarded only to the room store, so it can react to the change; the
        /// location store itself is not modified here. The ?. operator skips the call if roomData
        /// is not a RoomData.
        /// </summary>
        public void OnLocationAdded(AddedArgs<ILocation> locations)
        {
            (roomData as RoomData)?.OnLocationAdded(locations);
        }

        public void OnLocationRemoved(RemovedArgs locations)
        {
            (roomData as RoomData)?.OnLocationRemoved(locations);
        }
        #endregion

        // Update operation
        private void CheckAndInvokeServiceAvailable()
        {
            // The && operator short-circuits: once serviceAvailable is true, IsServiceAvailable is
            // not called and nothing is sent. For example, if devices are still uncached after the
            // first Update, nothing happens. The later Update that makes all six stores cached
            // sets the flag and sends the event, and later Updates send nothing until ClearStData
            // resets the flag.
            if (!serviceAvailable && IsServiceAvailable())
            {
                SendFsmEvent(new DataCachedEvent());
            }
        }

        /// <summary>
        /// A null dict is skipped. Otherwise the action runs with the default empty locationId, so
        /// bulk loads reach the stores with "" where per-location loads pass a real id.
        /// </summary>
        private void Update<T>(Dictionary<string, T> dict)
        {
            Logger.Info($"type: {typeof(T).Name}");
            lock (lockObject)
            {
                if (dict == null)
                {
                    Logger.Info($"dict is null. type: {typeof(T).Name}. do nothing");
                    return;
                }
                GetUpdateAction(dict)();
            }
        }

        private Action GetUpdateAction<T>(Dictionary<string, T> dict, string locationId = "")
        {
            // Comparing typeof(Dictionary<string, T>) picks the same branch as comparing
            // typeof(T), and the as cast inside each lambda cannot fail because the types are
            // identical. An unsupported T throws when the action is built, before any store is
            // touched.
            return typeof(Dictionary<string, T>) switch
            {
                var t when t == typeof(Dictionary<string, ILocation>) => () => locationData.Update(dict as Dictionary<string, ILocation>, locationId),
                var t when t == typeof(Dictionary<string, IRoom>) => () => roomData.Update(dict as Dictionary<string, IRoom>, locationId),
                var t when t == typeof(Dictionary<string, IDevice>) => () => deviceData.Update(dict as Dictionary<string, IDevice>, locationId),
                var t when t == typeof(Dictionary<string, IFavorite>) => () => favoriteData.Update(dict as Dictionary<string, IFavorite>, locationId),
                var t when t == typeof(Dictionary<string, ILife>) => () => lifeData.Update(dict as Dictionary<string, ILife>, locationId),
                var t when t == typeof(Dictionary<string, IMode>) => () => modeData.Update(dict as Dictionary<string, IMode>, locationId),
                var t when t == typeof(Dictionary<string, IRoutine>) => () => routineData.Update(dict as Dictionary<string, IRoutine>, locationId),
                _ => throw new NotSupportedException("Not supported primitive Type"),
            };
        }

        private IData<T> GetData<T>()
        {
            // Same type-to-store mapping as GetListFunc, but it returns the store itself so
            // GetItem and ContainsId can use its dictionary lookups directly. IBle has no branch.
            return typeof(T) switch
            {
                var t when t == typeof(ILocation) => locationData as IData<T>,
                var t when t == typeof(IRoom) => roomData as IData<T>,
                var t when t == typeof(IDevice) => deviceData as IData<T>,
                var t when t == typeof(IMode) => modeData as IData<T>,
                var t when t == typeof(IRoutine) => routineData as IData<T>,
                var t when t == typeof(IFavorite) => favoriteData as IData<T>,
                var t when t == typeof(ILife) => lifeData as IData<T>,
                var t when t == typeof(IIr) => irData as IData<T>,
                var t when t == typeof(IWifi) => wifiData as IData<T>,
                var t when t == typeof(ISource) => sourceData as IData<T>,
                var t when t == typeof(IBT) => btData as IData<T>,
                _ => throw new NotSupportedException("Not supported Data Type"),
            };
        }

        //Service available 
        private bool IsServiceAvailable()
        {
            // Once true, the answer is returned without checking the stores again; only
            // ClearStData resets it.
            if (serviceAvailable)
            {
                return serviceAvailable;
            }

            serviceAvailable = IsAllDataCached();
            return serviceAvailable;
        }

        private bool IsAllDataCached()
        {
            // Only these six bulk-loaded stores decide readiness, and && stops at the first
            // uncached one. Life data and the discovery stores do not count, even though life data
            // is made invokable below.
            bool isAllDataCached =
                locationData.Data.IsCached &&
                roomData.Data.IsCached &&
                deviceData.Data.IsCached &&
                favoriteData.Data.IsCached &&
                modeData.Data.IsCached &&
                routineData.Data.IsCached;

            if (isAllDataCached)
            {
                // The stores become invokable before IsAllDataCached returns true, so they are
                // already invokable when DataCachedEvent is sent.
                SetStDataInvokable(true);
                Logger.Info($"all data cached !! for available state");
            }
            else
            {
                Logger.Info($"all data has NOT been cached yet !!");
            }
            return isAllDataCached;
        }
        private void SetStDataInvokable(bool invokable)
        {
            locationData.Invokable = invokable;
            roomData.Invokable = invokable;
            deviceData.Invokable = invokable;
            modeData.Invokable = invokable;
            routineData.Invokable = invokable;
            favoriteData.Invokable = invokable;
            lifeData.Invokable = invokable;
        }

        private void ClearStData()
        {
            Logger.Info($"All Data Clear !!");
            // Reentrant lock. When ClearData calls this, the thread already holds lockObject, and
            // the flag reset and all seven clears still happen as one step for other threads.
            lock (lockObject)
            {
                serviceAvailable = false;
                locationData.Clear();
                roomData.Clear();
                deviceData.Clear();
                modeData.Clear();
                routineData.Clear();
                favoriteData.Clear();
                lifeData.Clear();
            }
        }

        /// <summary>
        /// Dumps all twelve stores, including the discovery stores that Update does not change,
        /// between START and END banner lines.
        /// </summary>
        private void PrintAll()
        {
            Logger.Info($"==================== PrintAll START ====================");
            locationData.PrintAll();
            roomData.PrintAll();
            deviceData.PrintAll();
            modeData.PrintAll();
            routineData.PrintAll();
            favoriteData.PrintAll();
            lifeData.PrintAll();
            irData.PrintAll();
            wifiData.PrintAll();
            bleData.PrintAll();
            sourceData.PrintAll();
            btData.PrintAll();
            Logger.Info($"==================== PrintAll END ====================");
        }

        private Action GetPrintAction<T>()
        {
            // Only the favorite and life stores get a dump. Any other type just logs a line, so
            // UpdateOnLocation never throws from printing.
            return typeof(T) switch
            {
                var t when t == typeof(IFavorite) => () => favoriteData.PrintAll(),
                var t when t == typeof(ILife) => () => lifeData.PrintAll(),
                _ => () => Logger.Info($"not supported primitive. no print"),
            };
        }

        // FSM Event Send
        private void SendFsmEvent(FsmEvent ev)
        {
            // Reached from Update while lockObject is held. FSM handlers that call back into
            // DataManager on the same thread re-enter the lock, while calls from other threads
            // wait until Update returns.
            Fsm.Instance.ProcessEvent(ev);
        }

        private void OnIrDiscovered(object sender, DevicesDiscoveredArgs<IIr> args)
        {
            lock (lockObject)
            {
                Logger.Info($"OnIrDiscovered. Count: {args.Devices?.Count}");
                // A discovery batch goes to the store in a single Update call with an empty
                // locationId. The count is logged through ?., so a null Devices list logs an empty
                // count, and the store receives the null as is.
                irData.Update(args.Devices, "");
            }
        }

        private void OnWifiDiscovered(object sender, DevicesDiscoveredArgs<IWifi> args)
        {
            lock (lockObject)
            {
                Logger.Info($"OnWifiDiscovered. Count: {args.Devices?.Count}");
                // Same batch path as IR discovery, with the same empty locationId.
                wifiData.Update(args.Devices, "");
            }
        }

        private void OnBleDiscovered(object sender, DeviceDiscoveredArgs<IBle> args)
        {
            lock (lockObject)
            {
                Logger.Info($"OnBleDiscovered. new Ble Device Found");
                // BLE devices arrive one at a time through Add rather than as a batch.
                bleData.Add(args.Device);
            }
        }

        private void OnSourceDiscovered(object sender, DeviceDiscoveredArgs<ISource> args)
        {
            lock (lockObject)
            {
                Logger.Info($"OnSourceDiscovered. new Source Found");
                // Sources found by discovery are added one by one, and OnSourceRemoved and
                // OnSourceUpdated edit the same store afterwards.
                sourceData.Add(args.Device);
            }
        }

        private void OnSourceRemoved(object sender, SingleDeviceRemovedArgs args)
        {
            lock (lockObject)
            {
                Logger.Info($"OnSourceRemoved. Source Removed : {args.Id}");
                // Deletion is by id alone; how a missing id is treated is up to the store.
                sourceData.Delete(args.Id);
            }
        }

        private void OnSourceUpdated(object sender, DeviceStateUpdatedArgs args)
        {
            lock (lockObject)
            {
                Logger.Info($"OnSourceUpdated. Source Device Updated");
                // The service name and property list from the notification go unchanged to the
                // store, which applies them to the matching entry.
                sourceData.Update(args.ServiceName, args.PropertyList);
            }
        }

        /// <summary>
        /// Below event handling for IR Device
        /// </summary>
        private void OnIrAdded(object sender, DeviceDiscoveredArgs<IIr> args)
        {
            lock (lockObject)
            {
                Logger.Info($"OnIrAdded. new Ir Device Added");
                // A single device added through a service notification, as opposed to the
                // discovery batches that OnIrDiscovered writes into the same store.
                irData.Add(args.Device);
            }
        }

        private void OnIrRemoved(object sender, SingleDeviceRemovedArgs args)
        {
            lock (lockObject)
            {
                Logger.Info($"OnIrRemoved. Ir Device Removed : {args.Id}");
                // Removes one IR entry by id from the store that discovery and OnIrAdded fill.
                irData.Delete(args.Id);
            }
        }

        private void OnBtDiscovered(object sender, DeviceDiscoveredArgs<IBT> args)
        {
            lock (lockObject)
            {
                Logger.Info($"OnBtDiscovered. new Bt Found");
                // BT discovery delivers one device per event and appends it through Add.
                btData.Add(args.Device);
            }
        }

        private void OnBtUpdated(object sender, DeviceStateUpdatedArgs args)
        {
            lock (lockObject)
            {
                Logger.Info($"OnBtUpdated. Bt Device Updated");
                // Same property-list update as the other stores, applied to the BT store.
                btData.Update(args.ServiceName, args.PropertyList);
            }
        }

        private void OnIrUpdated(object sender, DeviceStateUpdatedArgs args)
        {
            lock (lockObject)
            {
                Logger.Info($"OnIrUpdated. Ir Device Updated");
                // Property-list update for the IR store; the store picks the entry by service
                // name.
                irData.Update(args.ServiceName, args.PropertyList);
            }
        }

        /// <summary>
        /// Below event handling for Modes
        /// </summary>
        private void OnModeCreated(object sender, DeviceDiscoveredArgs<IMode> args)
        {
            lock (lockObject)
            {
                Logger.Info($"Mode Created");
                // Adds to the same mode store that bulk Update fills, so one created after the
                // initial load is seen by later GetItems and GetItem calls.
                modeData.Add(args.Device);
            }
        }

        private void OnModeUpdated(object sender, DeviceStateUpdatedArgs args)
        {
            lock (lockObject)
            {
                Logger.Info($"Mode Updated");
                // The store matches the entry by service name and applies the property list.
                modeData.Update(args.ServiceName, args.PropertyList);
            }
        }

        private void OnModeDeleted(object sender, SingleDeviceRemovedArgs args)
        {
            lock (lockObject)
            {
                Logger.Info($"Mode Removed");
                // Deletes by id from the same store, so the mode disappears from later reads.
                modeData.Delete(args.Id);
            }
        }

        /// <summary>
        /// Below event handling for Routine Device
        /// </summary>
        private void OnRoutineCreated(object sender, DeviceDiscoveredArgs<IRoutine> args)
        {
            lock (lockObject)
            {
                Logger.Info($"Routine Created");
                // Adds to the routine store that bulk Update also fills, keeping it current after
                // the initial load.
                routineData.Add(args.Device);
            }
        }

        private void OnRoutineUpdated(object sender, DeviceStateUpdatedArgs args)
        {
            lock (lockObject)
            {
                Logger.Info($"Routine Updated");
                // The store applies the property list to the routine matching the service name.
                routineData.Update(args.ServiceName, args.PropertyList);
            }
        }

        private void OnRoutineDeleted(object sender, SingleDeviceRemovedArgs args)
        {
            lock (lockObject)
            {
                Logger.Info($"Routine Removed");
                // Deletes by id, so later routine reads no longer return it.
                routineData.Delete(args.Id);
            }
        }

        private void OnLifeUpdated(object sender, DeviceStateUpdatedArgs args)
        {
            lock (lockObject)
            {
                Logger.Info($"Life Updated");
                // Life data changes only through this property update and through
                // UpdateOnLocation; there is no life create or delete handler here.
                lifeData.Update(args.ServiceName, args.PropertyList);
            }
        }
    }
}
