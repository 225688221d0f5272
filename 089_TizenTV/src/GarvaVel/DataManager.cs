/*
 * Keeps an in-memory cache of locations, rooms, devices, modes, routines, favorites, life entries
 * and discovered IR, Wi-Fi, BLE, source and Bluetooth devices, with one IData store per kind, and
 * offers typed reads and writes over them. Writes come from bulk Update calls, from discovery
 * results and from service notifications subscribed in RegisterEventHandlers, and each of these
 * paths takes lockObject before it touches a store. Reads choose the store from the generic type
 * argument through type switches, then filter by location or room. The public events relay
 * straight onto the stores' own events, so store changes reach subscribers without passing through
 * this class. Once the six core stores all report cached, a DataCachedEvent is sent to the state
 * machine.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.GarvaVel
{
    class DataManager
    {
        #region Event Handler

        /// <summary>
        /// Each event accessor forwards the handler to the matching store's event through a cast to
        /// its concrete type. The cast succeeds because every store field is constructed as that
        /// concrete type and is not reassigned in this class. Subscribing here is therefore the
        /// same as subscribing on the store itself.
        /// </summary>
        internal event EventHandler<DeviceAddedArgs> DeviceAdded
        {
            add { (deviceData as DeviceData).Added += value; }
            remove { (deviceData as DeviceData).Added -= value; }
        }

        internal event EventHandler<DeviceRemovedArgs> DeviceRemoved
        {
            add { (deviceData as DeviceData).Removed += value; }
            remove { (deviceData as DeviceData).Removed -= value; }
        }

        internal event EventHandler<DeviceUpdatedArgs> DeviceUpdated
        {
            add { (deviceData as DeviceData).Updated += value; }
            remove { (deviceData as DeviceData).Updated -= value; }
        }

        internal event EventHandler<ModeAddedArgs> ModeAdded
        {
            add { (modeData as ModeData).Added += value; }
            remove { (modeData as ModeData).Added -= value; }
        }

        internal event EventHandler<ModeRemovedArgs> ModeRemoved
        {
            add { (modeData as ModeData).Removed += value; }
            remove { (modeData as ModeData).Removed -= value; }
        }

        internal event EventHandler<ModeUpdatedArgs> ModeUpdated
        {
            add { (modeData as ModeData).Updated += value; }
            remove { (modeData as ModeData).Updated -= value; }
        }

        internal event EventHandler<RoutineAddedArgs> RoutineAdded
        {
            add { (routineData as RoutineData).Added += value; }
            remove { (routineData as RoutineData).Added -= value; }
        }

        internal event EventHandler<RoutineRemovedArgs> RoutineRemoved
        {
            add { (routineData as RoutineData).Removed += value; }
            remove { (routineData as RoutineData).Removed -= value; }
        }

        internal event EventHandler<RoutineUpdatedArgs> RoutineUpdated
        {
            add { (routineData as RoutineData).Updated += value; }
            remove { (routineData as RoutineData).Updated -= value; }
        }

        internal event EventHandler<FavoriteAddedArgs> FavoriteAdded
        {
            add { (favoriteData as FavoriteData).Added += value; }
            remove { (favoriteData as FavoriteData).Added -= value; }
        }

        internal event EventHandler<FavoriteRemovedArgs> FavoriteRemoved
        {
            add { (favoriteData as FavoriteData).Removed += value; }
            remove { (favoriteData as FavoriteData).Removed -= value; }
        }

        internal event EventHandler<FavoriteUpdatedArgs> FavoriteUpdated
        {
            add { (favoriteData as FavoriteData).Updated += value; }
            remove { (favoriteData as FavoriteData).Updated -= value; }
        }

        internal event EventHandler<LocationAddedArgs> LocationAdded
        {
            add { (locationData as LocationData).Added += value; }
            remove { (locationData as LocationData).Added -= value; }
        }

        internal event EventHandler<LocationRemovedArgs> LocationRemoved
        {
            add { (locationData as LocationData).Removed += value; }
            remove { (locationData as LocationData).Removed -= value; }
        }

        internal event EventHandler<LocationUpdatedArgs> LocationUpdated
        {
            add { (locationData as LocationData).Updated += value; }
            remove { (locationData as LocationData).Updated -= value; }
        }

        internal event EventHandler<RoomAddedArgs> RoomAdded
        {
            add { (roomData as RoomData).Added += value; }
            remove { (roomData as RoomData).Added -= value; }
        }

        internal event EventHandler<RoomRemovedArgs> RoomRemoved
        {
            add { (roomData as RoomData).Removed += value; }
            remove { (roomData as RoomData).Removed -= value; }
        }

        internal event EventHandler<RoomUpdatedArgs> RoomUpdated
        {
            add { (roomData as RoomData).Updated += value; }
            remove { (roomData as RoomData).Updated -= value; }
        }

        /// <summary>
        /// One handler is attached to both the favorite store and the life store. It can therefore
        /// be called once for each of those stores, and a subscriber cannot rely on receiving a
        /// single call.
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
            add { (lifeData as LifeData).Added += value; }
            remove { (lifeData as LifeData).Added -= value; }
        }

        internal event EventHandler<LifeRemovedArgs> LifeRemoved
        {
            add { (lifeData as LifeData).Removed += value; }
            remove { (lifeData as LifeData).Removed -= value; }
        }

        internal event EventHandler<LifeUpdatedArgs> LifeUpdated
        {
            add { (lifeData as LifeData).Updated += value; }
            remove { (lifeData as LifeData).Updated -= value; }
        }

        /// <summary>
        /// BLE has only a found event, and Bluetooth has found and updated events. No removal
        /// events are relayed for these kinds.
        /// </summary>
        internal event EventHandler<BleDeviceFoundArgs> BleDeviceFound
        {
            add { (bleData as BleData).DeviceFound += value; }
            remove { (bleData as BleData).DeviceFound -= value; }
        }

        internal event EventHandler<BTDeviceFoundArgs> BtDeviceFound
        {
            add { (btData as BtData).DeviceFound += value; }
            remove { (btData as BtData).DeviceFound -= value; }
        }

        internal event EventHandler<BTDeviceUpdatedArgs> BtDeviceUpdated
        {
            add { (btData as BtData).BtDeviceUpdated += value; }
            remove { (btData as BtData).BtDeviceUpdated -= value; }
        }


        internal event EventHandler<SourceFoundArgs> SourceFound
        {
            add { (sourceData as SourceData).Found += value; }
            remove { (sourceData as SourceData).Found -= value; }
        }

        internal event EventHandler<SourceRemovedArgs> SourceRemoved
        {
            add { (sourceData as SourceData).Removed += value; }
            remove { (sourceData as SourceData).Removed -= value; }
        }

        internal event EventHandler<SourceUpdatedArgs> SourceUpdated
        {
            add { (sourceData as SourceData).Updated += value; }
            remove { (sourceData as SourceData).Updated -= value; }
        }

        internal event EventHandler<IrDeviceAddedArgs> IrDeviceAdded
        {
            add { (irData as IrData).Added += value; }
            remove { (irData as IrData).Added -= value; }
        }

        internal event EventHandler<IrDeviceRemovedArgs> IrDeviceRemoved
        {
            add { (irData as IrData).Removed += value; }
            remove { (irData as IrData).Removed -= value; }
        }

        internal event EventHandler<IrDeviceUpdatedArgs> IrDeviceUpdated
        {
            add { (irData as IrData).Updated += value; }
            remove { (irData as IrData).Updated -= value; }
        }

        #endregion

        #region PrimaryServiceHandler.cs


        /// <summary>
        /// Guards every store. The getters below lock it again while GetItems already holds it, and
        /// Update(StDataParam) does the same through Update&lt;T&gt;. This nesting works because a
        /// C# lock can be re-entered by the thread that already holds it.
        /// </summary>
        private object lockObject = new object();

        /// <summary>
        /// Each call adds one more subscription to every source event. Calling it twice would run
        /// each handler twice per event, so each call must be paired with exactly one
        /// UnregisterEventHandlers call.
        /// </summary>
        public void RegisterEventHandlers()
        {
            Logger.Info("DataManager RegisterEventHandlers");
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

            ServiceNotificationHandler.FavoriteCreated += OnFavoriteCreated;
            ServiceNotificationHandler.FavoriteDeleted += OnFavoriteDeleted;

            ServiceNotificationHandler.ModeCreated += OnModeCreated;
            ServiceNotificationHandler.ModeUpdated += OnModeUpdated;
            ServiceNotificationHandler.ModeDeleted += OnModeDeleted;

            ServiceNotificationHandler.RoutineCreated += OnRoutineCreated;
            ServiceNotificationHandler.RoutineUpdated += OnRoutineUpdated;
            ServiceNotificationHandler.RoutineDeleted += OnRoutineDeleted;

            ServiceNotificationHandler.LifeUpdated += OnLifeUpdated;
        }

        /// <summary>
        /// Removes one subscription from each source event, mirroring RegisterEventHandlers handler
        /// for handler.
        /// </summary>
        public void UnregisterEventHandlers()
        {
            Logger.Info("DataManager UnregisterEventHandlers");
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

            ServiceNotificationHandler.FavoriteCreated -= OnFavoriteCreated;
            ServiceNotificationHandler.FavoriteDeleted -= OnFavoriteDeleted;

            ServiceNotificationHandler.ModeCreated -= OnModeCreated;
            ServiceNotificationHandler.ModeUpdated -= OnModeUpdated;
            ServiceNotificationHandler.ModeDeleted -= OnModeDeleted;

            ServiceNotificationHandler.RoutineCreated -= OnRoutineCreated;
            ServiceNotificationHandler.RoutineUpdated -= OnRoutineUpdated;
            ServiceNotificationHandler.RoutineDeleted -= OnRoutineDeleted;

            ServiceNotificationHandler.LifeUpdated -= OnLifeUpdated;
        }

        /// <summary>
        /// The query path supports IR data only. Any other query.Type throws NotSupportedException
        /// from GetListByQuery, and that happens before any store is read.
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
        /// Picks a getter for T and runs it at once. Getters that do not filter by room ignore
        /// roomId, and getters that do not filter by location ignore locationId. The result is null
        /// when the chosen store's Data is null.
        /// </summary>
        public List<T> GetItems<T>(string locationId, string roomId)
        {
            lock (lockObject)
            {
                Logger.Info("[" + typeof(T).Name + " list] locationId: " + locationId + ", roomId: " + roomId);
                return GetListFunc<T>(locationId, roomId)();
            }
        }

        /// <summary>
        /// The "as List&lt;T&gt;" casts only succeed because each branch is guarded by T equal to
        /// the element type of the getter's list. For example, with T = IRoom, GetRooms returns a
        /// List&lt;IRoom&gt;, which is a List&lt;T&gt;. Any unlisted T throws here, before a getter
        /// runs.
        /// </summary>
        private Func<List<T>> GetListFunc<T>(string locationId, string roomId)
        {
            return typeof(T) switch
            {
                var type when type == typeof(ILocation) => () => GetLocations() as List<T>,
                var type when type == typeof(IRoom) => () => GetRooms(locationId) as List<T>,
                var type when type == typeof(IDevice) => () => GetDevices(locationId, roomId) as List<T>,
                var type when type == typeof(IFavorite) => () => GetFavorites(locationId) as List<T>,
                var type when type == typeof(IMode) => () => GetModes(locationId) as List<T>,
                var type when type == typeof(IRoutine) => () => GetRoutines(locationId) as List<T>,
                var type when type == typeof(ILife) => () => GetLifes(locationId) as List<T>,
                var type when type == typeof(IIr) => () => GetIRs() as List<T>,
                var type when type == typeof(IWifi) => () => GetWifis() as List<T>,
                var type when type == typeof(ISource) => () => GetSources() as List<T>,
                var type when type == typeof(IBT) => () => GetBts() as List<T>,
                _ => throw new NotSupportedException("Not supported primitive Type for GetListFunc"),
            };
        }

        /// <summary>
        /// Query dispatch keys on query.Type rather than on T. The caller must pick a T that
        /// matches the list the branch returns, or the "as" cast yields null.
        /// </summary>
        private Func<List<T>> GetListByQuery<T>(DynamicData query)
        {
            return query.Type switch
            {
                DataType.Ir => () => GetIRsByQuery(query) as List<T>,
                _ => throw new NotSupportedException("Not supported primitive Type for GetListByQuery"),
            };
        }

        private List<ILocation> GetLocations()
        {
            lock (lockObject)
            {
                Logger.Info("GetLocations()");
                // The null-conditional operator makes the result null rather than throwing when
                // the store has no Data yet.
                List<ILocation> list = locationData.Data?.Select(item => item.Value).ToList<ILocation>();
                PrintList(list);
                return list;
            }
        }

        /// <summary>
        /// Logs each item through its ToString. A null list and an empty list both produce the
        /// single "Count 0" line.
        /// </summary>
        private void PrintList<T>(List<T> list)
        {
            var typeName = typeof(T).Name;
            if (list == null || list?.Count == 0)
            {
                Logger.Info($"Count 0 for [{typeName}] list");
                return;
            }

            list.ForEach((T item) =>
            {
                Logger.Info($"[{typeName}] {item}");
            });
        }

        private List<IRoom> GetRooms(string locationId)
        {
            lock (lockObject)
            {
                Logger.Info("locationId: " + locationId);
                // Location ids are compared with string equality, which is ordinal and
                // case-sensitive. A null locationId matches only rooms whose LocationId is also
                // null.
                List<IRoom> list = roomData.Data?.
                    Where(item => item.Value.LocationId == locationId).Select(item => item.Value).ToList<IRoom>();
                PrintList(list);
                return list;
            }
        }

        private List<IMode> GetModes(string locationId)
        {
            lock (lockObject)
            {
                Logger.Info("locationId: " + locationId);
                List<IMode> list = modeData.Data?.
                    Where(item => item.Value.LocationId == locationId).Select(item => item.Value).ToList<IMode>();
                PrintList(list);
                return list;
            }
        }

        private List<IRoutine> GetRoutines(string locationId)
        {
            lock (lockObject)
            {
                Logger.Info("locationId: " + locationId);
                List<IRoutine> list = routineData.Data?.
                    Where(item => item.Value.LocationId == locationId).Select(item => item.Value).ToList<IRoutine>();
                PrintList(list);
                return list;
            }
        }

        private List<IFavorite> GetFavorites(string locationId)
        {
            lock (lockObject)
            {
                Logger.Info("locationId: " + locationId);
                List<IFavorite> list = favoriteData.Data?.
                    Where(item => item.Value.LocationId == locationId).Select(item => item.Value).ToList<IFavorite>();
                PrintList(list);
                return list;
            }
        }

        private List<ILife> GetLifes(string locationId)
        {
            lock (lockObject)
            {
                Logger.Info("locationId: " + locationId);
                // Unlike the sibling getters, this one returns its result without logging the
                // items.
                List<ILife> list = lifeData.Data?.
                    Where(item => item.Value.LocationId == locationId).Select(item => item.Value).ToList<ILife>();
                return list;
            }
        }

        private List<IDevice> GetDevices(string locationId, string roomId)
        {
            lock (lockObject)
            {
                Logger.Info("locationId: " + locationId + ", roomId: " + roomId);
                // A device is kept only if both its location and its room equal the arguments. For
                // example, a device in the right location but with RoomId null is excluded when
                // roomId is "r1".
                List<IDevice> list = deviceData.Data?.
                    Where(item => item.Value.LocationId == locationId && item.Value.RoomId == roomId).Select(item => item.Value).ToList<IDevice>();
                PrintList(list);
                return list;
            }
        }

        private List<IIr> GetIRs()
        {
            lock (lockObject)
            {
                Logger.Info("GetIRs() filtering condition : Registered");
                // Only entries whose concrete type is Ir and whose Registered flag is true are
                // kept. The ?? false drops any entry that is not an Ir, as well as unregistered
                // ones.
                List<IIr> list = irData.Data?.Where(
                    item => (item.Value as Ir)?.Registered ?? false
                    )
                    .Select(item => item.Value).ToList<IIr>();
                PrintList(list);
                return list;
            }
        }

        private List<IWifi> GetWifis()
        {
            lock (lockObject)
            {
                Logger.Info("GetWifis()");
                List<IWifi> list = wifiData.Data?.Select(item => item.Value).ToList<IWifi>();
                PrintList(list);
                return list;
            }
        }

        private List<ISource> GetSources()
        {
            lock (lockObject)
            {
                Logger.Info("Getsources()");
                List<ISource> list = sourceData.Data?.Select(item => item.Value).ToList<ISource>();
                PrintList(list);
                return list;
            }
        }

        private List<IBT> GetBts()
        {
            lock (lockObject)
            {
                Logger.Info("GetBts()");
                List<IBT> list = btData.Data?.Select(item => item.Value).ToList<IBT>();
                PrintList(list);
                return list;
            }
        }

        /// <summary>
        /// Dispatch is on query.Key. DetectionType is the only supported key, and any other key
        /// throws while the lock is held.
        /// </summary>
        private List<IIr> GetIRsByQuery(in DynamicData query)
        {
            lock (lockObject)
            {
                Logger.Info($"GetIRsByQuery() column:{query.Key}");
                var list = query.Key switch
                {
                    DynamicDataKey.DetectionType => GetIRsByDetectionType(query),
                    _ => throw new NotSupportedException("Not supported key for GetIRsByQuery")
                };
                PrintList(list);
                return list;
            }
        }

        /// <summary>
        /// The parameter is dynamic, so DetectionType is bound at run time. If the runtime object
        /// has no such member, the call fails with a binder exception.
        /// </summary>
        private List<IIr> GetIRsByDetectionType(dynamic query)
        {
            string detectionType = query.DetectionType;
            Logger.Info("DetectionType: " + detectionType);
            // Logs the whole IR store before filtering, so the log shows what the filter ran
            // against.
            irData.PrintAll();
            // The filter compares each Ir's DetectionType with the requested one using ordinal
            // equality. An entry that is not an Ir yields null, which matches only when
            // detectionType is itself null.
            var list = irData?.Data?.Where(item => (item.Value as Ir)?.DetectionType == detectionType)
                .Select(item => item.Value).ToList<IIr>();
            PrintList(list);
            return list;
        }

        #endregion

        #region ManageDeviceService

        /// <summary>
        /// GetData throws for an unsupported T. Unlike the list getters, Data is not null-checked
        /// here, so a store without Data fails instead of returning null. When the id is absent, an
        /// error is logged and default is returned, which is null for these interface types.
        /// </summary>
        public T GetItem<T>(string id)
        {
            lock (lockObject)
            {
                Logger.Info("[" + typeof(T).Name + "] Id: " + id);
                bool result = GetData<T>().Data.TryGetValue(id, out T data);
                if (result)
                {
                    Logger.Info($"[{typeof(T).Name}] {data}");
                    return data;
                }
                Logger.Error("[" + typeof(T).Name + "] Item Not found!!");
                return default;
            }
        }

        /// <summary>
        /// Like GetItem, this throws for an unsupported T and relies on the store's Data being
        /// non-null.
        /// </summary>
        public bool ContainsId<T>(string id)
        {
            lock (lockObject)
            {
                return GetData<T>().Data.ContainsKey(id);
            }
        }

        #endregion

        #region ManageDevicesService

        /// <summary>
        /// Applies the core lists in a fixed order: locations, rooms, devices, modes, routines,
        /// favorites. Life data is not part of this batch. Any list that is null is skipped by
        /// Update&lt;T&gt;. The availability check runs only after every list has been applied, so
        /// the stores reflect the whole batch by that point.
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
        /// Applies one location-scoped list. Only the favorite and life stores log their contents
        /// afterwards; for other types a "no print" line is logged instead.
        /// </summary>
        public void UpdateOnLocation<T>(string locationId, Dictionary<string, T> dict)
        {
            Logger.Info("type: " + typeof(T).Name + ", locationId: " + locationId);
            lock (lockObject)
            {
                // Only the exact empty string stops here. A null locationId is not equal to
                // string.Empty and passes through to the store update.
                if (dict == null || locationId == string.Empty)
                {
                    Logger.Info("dict is null or locationId empty. type: " + typeof(T).Name + ". do nothing");
                    return;
                }

                // GetUpdateAction throws for types outside the seven core kinds, and it does so
                // before the update action is created.
                GetUpdateAction(dict, locationId)();
                GetPrintAction<T>()();
            }
        }

        /// <summary>
        /// Forwards a property change to the device store, keyed by service name, under the shared
        /// lock.
        /// </summary>
        public void UpdateDevice(string serviceName, in PropertyList propertyList)
        {
            lock (lockObject)
            {
                deviceData.Update(serviceName, propertyList);
            }
        }

        /// <summary>
        /// Clears only the core stores and resets availability. The discovery stores for IR, Wi-Fi,
        /// BLE, source and Bluetooth are left as they are; ClearDataByType clears those.
        /// </summary>
        public void ClearData()
        {
            lock (lockObject)
            {
                ClearStData();
            }
        }

        /// <summary>
        /// Covers only the discovery stores. Any other DataType, including the core ones, just logs
        /// and clears nothing, and no exception is thrown.
        /// </summary>
        public void ClearDataByType(DataType dataType)
        {
            lock (lockObject)
            {
                var function = dataType switch
                {
                    DataType.Wifi => new Action(()=> { wifiData.Clear(); }),
                    DataType.Ir => new Action(() => { irData.Clear(); }),
                    DataType.Ble => new Action(() => { bleData.Clear(); }),
                    DataType.Source => new Action(() => { sourceData.Clear(); }),
                    DataType.Bt => new Action(() => { btData.Clear(); }),
                    _ => new Action(() => { Logger.Info("not supported type"); })
                };
                function();
            }
        }

        /// <summary>
        /// This method takes the shared lock, like the other clear methods. Only IR queries are
        /// supported, and other types throw.
        /// </summary>
        public void ClearDataByQuery(DynamicData query)
        {
            // The switch runs before the lock is taken. An unsupported type therefore throws
            // without locking and without clearing anything.
            var function = query.Type switch
            {
                DataType.Ir => new Action(() => { irData?.ClearByQuery(query); }),
                _ => throw new NotSupportedException("Not supported Data Type for ClearDataByQuery")
            };
            lock (lockObject)
            {
                function();
            }
        }

        /// <summary>
        /// Passes location changes on to the room store. This call does not take lockObject.
        /// </summary>
        public void OnLocationAdded(AddedArgs<ILocation> locations)
        {
            (roomData as RoomData)?.OnLocationAdded(locations);
        }

        public void OnLocationRemoved(RemovedArgs locations)
        {
            (roomData as RoomData)?.OnLocationRemoved(locations);
        }

        /// <summary>
        /// IsServiceAvailable sets serviceAvailable as a side effect, so the event is sent only on
        /// the first call that finds all core data cached. For example, if rooms are not yet
        /// cached, nothing is sent; a later Update that completes the set sends one
        /// DataCachedEvent; further Updates skip it until ClearStData resets the flag.
        /// </summary>
        private void CheckAndInvokeServiceAvailable()
        {
            if ((serviceAvailable == false) && IsServiceAvailable())
            {
                SendFsmEvent(new DataCachedEvent());
            }
        }
        #endregion

        #region ManageDevicesService Internal methods

        /// <summary>
        /// Bulk updates pass no location, so the store receives the default empty locationId.
        /// </summary>
        private void Update<T>(Dictionary<string, T> dict)
        {
            Logger.Info("type: " + typeof(T).Name);
            lock (lockObject)
            {
                if (dict == null)
                {
                    Logger.Info("dict is null. type: " + typeof(T).Name + ". do nothing");
                    return;
                }

                GetUpdateAction(dict)();
            }
        }

        /// <summary>
        /// The switch compares the closed Dictionary type. That is the same as comparing T, because
        /// Dictionary&lt;string, T&gt; equals Dictionary&lt;string, X&gt; only when T is X. For
        /// example, a dictionary of IIr reaches the throwing default branch, since IR data is not
        /// updated through this path.
        /// </summary>
        private Action GetUpdateAction<T>(Dictionary<string, T> dict, string locationId = "")
        {
            return typeof(Dictionary<string, T>) switch
            {
                _ when typeof(Dictionary<string, T>) == typeof(Dictionary<string, ILocation>) =>
                    () => locationData.Update(dict as Dictionary<string, ILocation>, locationId),
                _ when typeof(Dictionary<string, T>) == typeof(Dictionary<string, IRoom>) =>
                    () => roomData.Update(dict as Dictionary<string, IRoom>, locationId),
                _ when typeof(Dictionary<string, T>) == typeof(Dictionary<string, IDevice>) =>
                    () => deviceData.Update(dict as Dictionary<string, IDevice>, locationId),
                _ when typeof(Dictionary<string, T>) == typeof(Dictionary<string, IFavorite>) =>
                    () => favoriteData.Update(dict as Dictionary<string, IFavorite>, locationId),
                _ when typeof(Dictionary<string, T>) == typeof(Dictionary<string, ILife>) =>
                    () => lifeData.Update(dict as Dictionary<string, ILife>, locationId),
                _ when typeof(Dictionary<string, T>) == typeof(Dictionary<string, IMode>) =>
                    () => modeData.Update(dict as Dictionary<string, IMode>, locationId),
                _ when typeof(Dictionary<string, T>) == typeof(Dictionary<string, IRoutine>) =>
                    () => routineData.Update(dict as Dictionary<string, IRoutine>, locationId),
                _ => throw new NotSupportedException("Not supported primitive Type")
            };
        }

        /// <summary>
        /// Maps T to its store, covering the eleven store kinds that the getters can read. BLE is
        /// not mapped, so GetItem&lt;IBle&gt; and ContainsId&lt;IBle&gt; throw.
        /// </summary>
        private IData<T> GetData<T>()
        {
            return typeof(T) switch
            {
                var type when type == typeof(ILocation) => locationData as IData<T>,
                var type when type == typeof(IRoom) => roomData as IData<T>,
                var type when type == typeof(IDevice) => deviceData as IData<T>,
                var type when type == typeof(IMode) => modeData as IData<T>,
                var type when type == typeof(IRoutine) => routineData as IData<T>,
                var type when type == typeof(IFavorite) => favoriteData as IData<T>,
                var type when type == typeof(ILife) => lifeData as IData<T>,
                var type when type == typeof(IIr) => irData as IData<T>,
                var type when type == typeof(IWifi) => wifiData as IData<T>,
                var type when type == typeof(ISource) => sourceData as IData<T>,
                var type when type == typeof(IBT) => btData as IData<T>,
                _ => throw new NotSupportedException("Not supported Data Type")
            };
        }

        #endregion

        #region Internal attributes and methods

        /// <summary>
        /// One store per kind, each created at construction and used for the life of this object.
        /// </summary>
        IData<ILocation> locationData = new LocationData();
        IData<IRoom> roomData = new RoomData();
        IData<IDevice> deviceData = new DeviceData();
        IData<IMode> modeData = new ModeData();
        IData<IRoutine> routineData = new RoutineData();
        IData<IFavorite> favoriteData = new FavoriteData();
        IData<ILife> lifeData = new LifeData();
        IData<IIr> irData = new IrData();
        IData<IWifi> wifiData = new WifiData();
        IData<IBle> bleData = new BleData();
        IData<ISource> sourceData = new SourceData();
        IData<IBT> btData = new BtData();

        /// <summary>
        /// Latches to true once all core stores are cached. It returns to false only in
        /// ClearStData.
        /// </summary>
        private bool serviceAvailable = false;

        /// <summary>
        /// After the latch is set, this returns true without checking the stores again.
        /// </summary>
        private bool IsServiceAvailable()
        {
            if (serviceAvailable)
            {
                return serviceAvailable;
            }

            serviceAvailable = IsAllDataCached();
            return serviceAvailable;
        }

        private bool IsAllDataCached()
        {
            // Only six stores are checked. Life data does not affect availability, although
            // SetStDataInvokable does set its Invokable flag.
            bool isAllDataCached = locationData.Data.IsCached &&
                    roomData.Data.IsCached &&
                    deviceData.Data.IsCached &&
                    favoriteData.Data.IsCached &&
                    modeData.Data.IsCached &&
                    routineData.Data.IsCached;


            if (isAllDataCached)
            {
                // Turns on Invokable for the seven core stores at the point where the service
                // first becomes available.
                SetStDataInvokable(true);
                Logger.Info("all data cached !! for available state");
                return isAllDataCached;
            }
            else
            {
                Logger.Info("all data has NOT been cached yet !!");
                return isAllDataCached;
            }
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

        /// <summary>
        /// Resetting serviceAvailable allows the next Update that completes the cache to send
        /// DataCachedEvent again.
        /// </summary>
        private void ClearStData()
        {
            Logger.Info("All Data Clear !!");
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
        /// Logs all twelve stores between marker lines, in the order they are declared.
        /// </summary>
        private void PrintAll()
        {
            Logger.Info("==================== PrintAll START ====================");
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
            Logger.Info("==================== PrintAll END ====================");
        }

        /// <summary>
        /// Only the favorite and life types have a print action. Every other type gets an action
        /// that only logs.
        /// </summary>
        private Action GetPrintAction<T>()
        {
            return typeof(T) switch
            {
                var type when type == typeof(IFavorite) => () => favoriteData.PrintAll(),
                var type when type == typeof(ILife) => () => lifeData.PrintAll(),
                _ => new Action(() => { Logger.Info("not supported primitive. no print"); })
            };
        }
        /// <summary>
        /// When reached from Update, this runs while lockObject is still held, so the state machine
        /// processes the event inside that lock.
        /// </summary>
        private void SendFsmEvent(FsmEvent ev)
        {
            Fsm.Instance.ProcessEvent(ev);
        }
        #endregion

        #region PrimaryServiceHandler internal methods

        /// <summary>
        /// IR and Wi-Fi discoveries arrive as whole lists and go through the store's Update with an
        /// empty location. BLE, source and Bluetooth arrive one device at a time and go through
        /// Add.
        /// </summary>
        private void OnIrDiscovered(object sender, DevicesDiscoveredArgs<IIr> args)
        {
            lock (lockObject)
            {
                // The ?. lets the log line handle a null device list, but the null list is still
                // passed on to the store.
                Logger.Info($"OnIrDiscovered. Count: {args.Devices?.Count}");
                irData.Update(args.Devices, "");
            }
        }

        private void OnWifiDiscovered(object sender, DevicesDiscoveredArgs<IWifi> args)
        {
            lock (lockObject)
            {
                Logger.Info($"OnWifiDiscovered. Count: {args.Devices?.Count}");
                wifiData.Update(args.Devices, "");
            }
        }

        private void OnBleDiscovered(object sender, DeviceDiscoveredArgs<IBle> args)
        {
            lock (lockObject)
            {
                Logger.Info("OnBleDiscovered. new Ble Device Found");
                bleData.Add(args.Device);
            }
        }

        private void OnSourceDiscovered(object sender, DeviceDiscoveredArgs<ISource> args)
        {
            lock (lockObject)
            {
                Logger.Info("OnSourceDiscovered. new Source Found");
                sourceData.Add(args.Device);
            }
        }

        /// <summary>
        /// Source removal is keyed by the id carried in the notification.
        /// </summary>
        private void OnSourceRemoved(object sender, SingleDeviceRemovedArgs args)
        {
            lock (lockObject)
            {
                Logger.Info("OnSourceRemoved. Source Removed : " + args.Id);
                sourceData.Delete(args.Id);
            }
        }

        /// <summary>
        /// Property updates are keyed by service name, the same way as UpdateDevice.
        /// </summary>
        private void OnSourceUpdated(object sender, DeviceStateUpdatedArgs args)
        {
            lock (lockObject)
            {
                Logger.Info("OnSourceUpdated. Source Device Updated");
                sourceData.Update(args.ServiceName, args.PropertyList);
            }
        }

        private void OnIrAdded(object sender, DeviceDiscoveredArgs<IIr> args)
        {
            lock (lockObject)
            {
                Logger.Info("OnIrAdded. new Ir Device Added");
                irData.Add(args.Device);
            }
        }

        private void OnIrRemoved(object sender, SingleDeviceRemovedArgs args)
        {
            lock (lockObject)
            {
                Logger.Info("OnIrRemoved. Ir Device Removed : " + args.Id);
                irData.Delete(args.Id);
            }
        }

        private void OnBtDiscovered(object sender, DeviceDiscoveredArgs<IBT> args)
        {
            lock (lockObject)
            {
                Logger.Info("OnBtDiscovered. new Bt Found");
                btData.Add(args.Device);
            }
        }

        private void OnBtUpdated(object sender, DeviceStateUpdatedArgs args)
        {
            lock (lockObject)
            {
                Logger.Info("OnBtUpdated. Bt Device Updated");
                btData.Update(args.ServiceName, args.PropertyList);
            }
        }

        private void OnIrUpdated(object sender, DeviceStateUpdatedArgs args)
        {
            lock (lockObject)
            {
                Logger.Info("OnIrUpdated. Ir Device Updated");
                irData.Update(args.ServiceName, args.PropertyList);
            }
        }

        #endregion

        #region ServiceNotificaton internal methods

        /// <summary>
        /// Favorites are only created and deleted here; no favorite update notification is
        /// subscribed.
        /// </summary>
        private void OnFavoriteCreated(object sender, DeviceDiscoveredArgs<IFavorite> args)
        {
            lock (lockObject)
            {
                Logger.Info("Favorite Created");
                favoriteData.Add(args.Device);
            }
        }

        private void OnFavoriteDeleted(object sender, SingleDeviceRemovedArgs args)
        {
            lock (lockObject)
            {
                Logger.Info("Favorite Deleted");
                favoriteData.Delete(args.Id);
            }
        }

        /// <summary>
        /// Modes and routines each receive create, update and delete notifications, all applied
        /// under the shared lock.
        /// </summary>
        private void OnModeCreated(object sender, DeviceDiscoveredArgs<IMode> args)
        {
            lock (lockObject)
            {
                Logger.Info("Mode Created");
                modeData.Add(args.Device);
            }
        }

        private void OnModeUpdated(object sender, DeviceStateUpdatedArgs args)
        {
            lock (lockObject)
            {
                Logger.Info("Mode Updated");
                modeData.Update(args.ServiceName, args.PropertyList);
            }
        }

        private void OnModeDeleted(object sender, SingleDeviceRemovedArgs args)
        {
            lock (lockObject)
            {
                Logger.Info("Mode Removed");
                modeData.Delete(args.Id);
            }
        }

        private void OnRoutineCreated(object sender, DeviceDiscoveredArgs<IRoutine> args)
        {
            lock (lockObject)
            {
                Logger.Info("Routine Created");
                routineData.Add(args.Device);
            }
        }

        private void OnRoutineUpdated(object sender, DeviceStateUpdatedArgs args)
        {
            lock (lockObject)
            {
                Logger.Info("Routine Updated");
                routineData.Update(args.ServiceName, args.PropertyList);
            }
        }

        private void OnRoutineDeleted(object sender, SingleDeviceRemovedArgs args)
        {
            lock (lockObject)
            {
                Logger.Info("Routine Removed");
                routineData.Delete(args.Id);
            }
        }

        /// <summary>
        /// Life data receives only update notifications. Its bulk contents arrive through
        /// UpdateOnLocation.
        /// </summary>
        private void OnLifeUpdated(object sender, DeviceStateUpdatedArgs args)
        {
            lock (lockObject)
            {
                Logger.Info("Life Updated");
                lifeData.Update(args.ServiceName, args.PropertyList);
            }
        }
        #endregion
    }

}
