/*
 * Keeps one device collection per room id, in step with events from the shared view model
 * instance, and passes every change on to the UI. Five incoming streams are subscribed on the
 * given scheduler and all six are observed on the Tizen context, so the handlers change the
 * dictionary there. Each collection made here relays its CollectionChanged through
 * OnDeviceListCollectionChanged, tagged with its room id. It also tracks the room holding this
 * screen's own device and notifies only when that id really changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using Tizen.Applications;

using MimeVex.STComponent.Utility;
using RendaVan.Common;
using RendaVan.STViewModel;
using ZenlaLix.AppCoreData;
using ZenlaLix.Enum;
using ZenlaLix.Common;

namespace MimeVex.STComponent.ViewModels.Wrapper
{
    /// <summary>
    /// viewModel des contact panel cloud devices list을 표현 하기 위한
    /// </summary>
    class CloudDevicesViewModel : IDisposable
    {
        /// <summary>
        /// Context on which every handler runs, so all dictionary and collection changes happen on
        /// it.
        /// </summary>
        private TizenSynchronizationContext tizenContext;
        /// <summary>
        /// Used only by SubscribeOn; the account-state stream is observed on the context without
        /// it.
        /// </summary>
        private NewThreadScheduler scheduler;
        /// <summary>
        /// Holds the six upstream subscriptions and the three private subjects, so one Dispose ends
        /// both the incoming and the outgoing streams.
        /// </summary>
        private DisposeBag disposeBag = new DisposeBag();
        /// <summary>
        /// Lets Dispose(bool) release the bag at most once.
        /// </summary>
        private bool disposedValue;
        /// <summary>
        /// observable collection을 이용하여 listview data, acess, update이벤트 처리
        /// </summary>
        Dictionary<string, ObservableCollection<ICommonDevice>> cloudDevices = new Dictionary<string, ObservableCollection<ICommonDevice>>();
        /// <summary>
        /// list delegation
        /// </summary>
        Subject<(string, NotifyCollectionChangedEventArgs)> deviceCollectionChangedEvent = new Subject<(string, NotifyCollectionChangedEventArgs)>();
        /// <summary>
        /// list delegation
        /// </summary>
        Subject<string> deviceCollectionPublishedEvent = new Subject<string>();
        /// <summary>
        /// list delegation
        /// </summary>
        Subject<(string, DeviceIcon)> deviceIconUpdatedEvent = new Subject<(string, DeviceIcon)>();
        /// <summary>
        /// 등록된 thing이 속한 room의 id
        /// </summary>
        string thingRegisteredRoomId = string.Empty;

        /// <summary>
        /// 등록된 thing이 속한 room이 변경되면 notify 전달 위한 subject
        /// </summary>
        public Subject<string> thingRegisteredRoomIdChangedEvent = new Subject<string>();


        #region public method
        /// <summary>
        /// Subscriptions start inside the constructor, and the outgoing subjects do not replay, so
        /// anything published before a listener subscribes is lost to that listener.
        /// </summary>
        public CloudDevicesViewModel(TizenSynchronizationContext context, NewThreadScheduler scheduler)
        {
            tizenContext = context;
            this.scheduler = scheduler;
            InititalizeEvents();
        }
        #endregion

        #region private method
        private void InititalizeEvents()
        {
            SmartThingsViewModel vm = SmartThingsViewModel.GetInstance(false);
            // Account changes are only observed on the context, not subscribed on the scheduler
            // like the streams below.
            disposeBag.Add(vm.UserAccountStateChanged.ObserveOn(tizenContext).Subscribe(OnUserAccountChanged));
            disposeBag.Add(vm.RoomRegistrationStateChanged.SubscribeOn(scheduler).ObserveOn(tizenContext).Subscribe(OnRoomRegistrationChanged));
            disposeBag.Add(vm.DeviceCacheListLoaded.SubscribeOn(scheduler).ObserveOn(tizenContext).Subscribe(OnDeviceCacheLoaded));
            disposeBag.Add(vm.DeviceStatusChanged.SubscribeOn(scheduler).ObserveOn(tizenContext).Subscribe(OnDeviceStatusChanged));
            disposeBag.Add(vm.DeviceIconDownloaded.SubscribeOn(scheduler).ObserveOn(tizenContext).Subscribe(OnDeviceIconDownloaded));
            disposeBag.Add(vm.DeviceRegistrationStateChanged.SubscribeOn(scheduler).ObserveOn(tizenContext).Subscribe(OnDeviceRegistrationChanged));
            // The outgoing subjects go into the same bag so they are disposed together with the
            // subscriptions.
            disposeBag.Add(deviceCollectionChangedEvent);
            disposeBag.Add(deviceCollectionPublishedEvent);
            disposeBag.Add(deviceIconUpdatedEvent);
        }

        /// <summary>
        /// Only the disposing path touches the bag; any later call finds disposedValue set and does
        /// nothing.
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

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Returns the live dictionary, not a copy, so readers see every later add, remove and
        /// clear.
        /// </summary>
        public Dictionary<string, ObservableCollection<ICommonDevice>> CloudDevices { get { return cloudDevices; } }

        /// <summary>
        /// Each item pairs a room id with the untouched event args of that room's collection.
        /// </summary>
        public IObservable<(string, NotifyCollectionChangedEventArgs)> DeviceCollectionChangedEvent { get { return deviceCollectionChangedEvent; } }

        /// <summary>
        /// Emits a room id when its collection is built from the cache or when a room Created event
        /// arrives, even if that room already existed.
        /// </summary>
        public IObservable<string> DeviceCollectionPublishedEvent { get { return deviceCollectionPublishedEvent; } }

        public IObservable<(string, DeviceIcon)> DeviceIconUpdatedEvent { get { return deviceIconUpdatedEvent; } }

        public string ThingRegisteredRoomId
        {
            get
            {
                return thingRegisteredRoomId;
            }
            private set
            {
                SetThingRegisteredRoomId(value);
            }
        }

        public IObservable<string> ThingRegisteredRoomIdChangedEvent { get { return thingRegisteredRoomIdChangedEvent;} }

        /// <summary>
        /// Finds the room by reference, so a collection dropped by Clear or Remove is no longer
        /// found and its later changes are not relayed.
        /// </summary>
        private void OnDeviceListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach(KeyValuePair<string, ObservableCollection<ICommonDevice>> kv in cloudDevices)
            {
                if (kv.Value == sender)
                {
                    deviceCollectionChangedEvent.OnNext((kv.Key, e));
                }
            }
        }

        /// <summary>
        /// UserAccountStateChanged 이벤트 발생시 처리
        /// </summary>
        private void OnUserAccountChanged(UserAccount c)
        {
            // Drops every room at once and publishes nothing; ThingRegisteredRoomId keeps its old
            // value.
            cloudDevices.Clear();
        }

        /// <summary>
        /// Room재등록 상태 변경 알림 처리
        /// </summary>
        private void OnRoomRegistrationChanged(ChangedRoom changed)
        {
            // A change without a room cannot be keyed, so it is logged and ignored.
            if (changed.Room == null)
            {
                Logger.Error("Room registration changed but no room item is null");
                return;
            }
            Logger.Debug(string.Format("Room updated: {0}: location[{1}] room[{2}]",
                        changed.ChangeState, changed.Room.LocationId, changed.Room.RoomId));

            switch (changed.ChangeState)
            {
                // Example: Created for R1 when R1 already holds devices A and B keeps that
                // collection, and R1 is published again.
                case STElementChangeState.Created:
                    {
                        // An existing room id keeps its collection and the devices already in it.
                        if (!cloudDevices.TryGetValue(changed.Room.RoomId, out ObservableCollection<ICommonDevice> newRoom))
                        {
                            newRoom = new ObservableCollection<ICommonDevice>();
                            newRoom.CollectionChanged += OnDeviceListCollectionChanged;
                            cloudDevices[changed.Room.RoomId] = newRoom;
                        }
                        deviceCollectionPublishedEvent.OnNext(changed.Room.RoomId);
                        break;
                    }
                case STElementChangeState.Removed:
                    {
                        // Removal publishes no event and leaves ThingRegisteredRoomId as it was,
                        // even if it named this room; a missing key is ignored.
                        cloudDevices.Remove(changed.Room.RoomId);
                        break;
                    }
                // Moved rooms are only logged; the dictionary is left unchanged.
                case STElementChangeState.Moved:
                    {
                        Logger.Error("There should be no room move event");
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// 기기창 처음 로드시 디바이스 캐시 불러오기 이벤트 처리
        /// </summary>
        private void OnDeviceCacheLoaded(ValueTuple<Location, Dictionary<Location, Dictionary<Room, List<Device>>>> cache)
        {
            // The load rebuilds everything from scratch; only Item2 is read, location by location
            // and then room by room.
            cloudDevices.Clear();
            // Read once per load and compared with every device id in the cache.
            string currentThingId = VconfTool.GetLoginedScreenDeviceId();
            cache.Item2.ForEach(kv =>
            {
                var (key, value) = kv;
                value.ForEach(i =>
                {
                    //IEnumerable -> observableCollection, 한번에 이벤트 call
                    ObservableCollection<ICommonDevice> newRoom = new ObservableCollection<ICommonDevice>(i.Value.ToList<ICommonDevice>());
                    // The handler is attached after the bulk copy, so the initial contents raise
                    // no CollectionChanged; the published event is the only signal for them.
                    newRoom.CollectionChanged += OnDeviceListCollectionChanged;
                    // Add throws if the key exists, so room ids must be unique across all
                    // locations in the cache.
                    cloudDevices.Add(i.Key.RoomId, newRoom);
                    deviceCollectionPublishedEvent.OnNext(i.Key.RoomId);

                    // If the own device is found in no room, the earlier room id stays; if found
                    // in several, the last room visited wins.
                    if(i.Value.Where(dev => dev.DeviceId == currentThingId).Count() > 0)
                    {
                        ThingRegisteredRoomId = i.Key.RoomId;
                    }
                });
            });
        }

        /// <summary>
        /// Device 이벤트 발생시 처리
        /// </summary>
        private void OnDeviceStatusChanged(Device changed)
        {
            // Matches with Device.Equals and stops at the first room holding the device; an
            // unknown device changes nothing.
            foreach (var (_, room) in cloudDevices)
            {
                var findIndex = room.FindIndexWhere(changed.Equals);
                if (findIndex >= 0 && room[findIndex] is Device)
                {
                    // setter를 통해 값을 바인딩 합니다.
                    room[findIndex] = changed; // collection changed 이븐트 발생으로 인하여리스너에 값 전달
                    break;
                }
            }
        }

        /// <summary>
        /// 해당 DeviceIcon Event 발생시 처리
        /// </summary>
        private void OnDeviceIconDownloaded(DeviceIcon icon)
        {
            // Matches by DeviceId and changes the existing item in place, which raises no
            // CollectionChanged, so the icon event is the only signal listeners get.
            foreach (var (roomId, room) in cloudDevices)
            {
                var findIndex = room.FindIndexWhere((device) =>
                {
                    return device.DeviceId.Equals(icon.DeviceId);
                });
                if (findIndex >= 0 && room[findIndex] is Device thing)
                {
                    thing.IconInfo = icon;
                    deviceIconUpdatedEvent.OnNext((roomId, icon));
                    return;
                }
            }
        }

        /// <summary>
        /// Device registration 상태 변경 알림 처리
        /// </summary>
        private void OnDeviceRegistrationChanged(ChangedDevice changed)
        {
            // A change without a device cannot be placed in a room, so it is logged and ignored.
            if (changed.Device == null)
            {
                Logger.Error($"Device is null");
                return;
            }
            Logger.Debug(string.Format("Device updated: {0}: device[{1}]",
                        changed.ChangeState, changed.Device.DeviceId));
            Logger.Debug($"Changed: [{changed.LocationIDBeforeChanged}][{changed.RoomIDBeforeChanged}] -> [{changed.Device.LocationId}][{changed.Device.RoomId}]");

            // Compared with the changed device to keep ThingRegisteredRoomId in step.
            var selfThingId = VconfTool.GetLoginedScreenDeviceId();
            switch (changed.ChangeState)
            {
                case STElementChangeState.Created:
                    {
                        // AddCloudDevice creates a missing room and skips a device already
                        // present.
                        AddCloudDevice(changed.Device.RoomId, changed.Device);
                        if (changed.Device.DeviceId == selfThingId)
                        {
                            ThingRegisteredRoomId = changed.Device.RoomId;
                        }
                        break;
                    }
                case STElementChangeState.Removed:
                    {
                        RemoveCloudDevice(changed.Device.RoomId, changed.Device);
                        if (changed.Device.DeviceId == selfThingId)
                        {
                            ThingRegisteredRoomId = string.Empty;
                        }
                        // IR register ST device remove
                        IRManager.IRDeviceManager.GetInstance().RemoveSTRegisteredDevice(changed.Device.DeviceId);
                        break;
                    }
                case STElementChangeState.Changed:
                case STElementChangeState.Moved:
                    {
                        // Example: a device moving from R1 to R2 is removed from R1 and added to
                        // R2, then UpdateCloudDevice finds it in R2 and replaces it, so listeners
                        // see Remove, Add and Replace. If either id is empty or both match, only
                        // the update runs.
                        if (!changed.Device.RoomId.IsNullOrEmpty() &&
                            !changed.RoomIDBeforeChanged.IsNullOrEmpty() &&
                            changed.RoomIDBeforeChanged != changed.Device.RoomId) // Room id 변경 -> 이동 명령
                        {
                            RemoveCloudDevice(changed.RoomIDBeforeChanged, changed.Device);
                            AddCloudDevice(changed.Device.RoomId, changed.Device);
                            if (changed.Device.DeviceId == selfThingId)
                            {
                                ThingRegisteredRoomId = changed.Device.RoomId;
                            }
                        }
                        // Runs in every Changed or Moved case; it does nothing if the room or the
                        // device is missing.
                        UpdateCloudDevice(changed.Device.RoomId, changed.Device);
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// A room created here gets the relay handler but, unlike the room paths above, is not
        /// announced on the published event.
        /// </summary>
        private void AddCloudDevice(string roomId, Device device)
        {
            if (!cloudDevices.TryGetValue(roomId, out ObservableCollection<ICommonDevice> room))
            {
                room = new ObservableCollection<ICommonDevice>();
                room.CollectionChanged += OnDeviceListCollectionChanged;
                cloudDevices.Add(roomId, room);
            }
            // Equality uses Device.Equals, so a second Created for the same device adds nothing.
            if(room.FindIndexWhere(device.Equals) != -1)
            {
                Logger.Info($"device {device} exists.");
                return;
            }
            room.Add(device); //collection changed 이벤트 발생
        }

        /// <summary>
        /// Reports whether an item was removed; callers here ignore the result, and an emptied room
        /// stays in the dictionary.
        /// </summary>
        private bool RemoveCloudDevice(string roomId, Device device)
        {
            if (!cloudDevices.TryGetValue(roomId, out ObservableCollection<ICommonDevice> room))
            {
                Logger.Error($"No room find for {roomId}");
                return false;
            }
            var exist = room.FindIndexWhere(device.Equals);
            if (exist >= 0)
            {
                room.RemoveAt(exist); //collection changed 이벤트 발생
                return true;
            }
            return false;
        }

        /// <summary>
        /// Missing room or device is a silent no-op; no room is created here.
        /// </summary>
        private void UpdateCloudDevice(string roomId, Device device)
        {
            if (cloudDevices.TryGetValue(roomId, out ObservableCollection<ICommonDevice> room))
            {
                int index = room.FindIndexWhere(device.Equals);
                if (index >= 0)
                {
                    room[index] = device; // collection changed 이벤트 발생으로 인하여리스너에 값 전달
                }
            }
        }

        /// <summary>
        /// 현재 thing이 등록된 room 설정
        /// </summary>
        private void SetThingRegisteredRoomId(string newId)
        {
            // Example: "" to "R2" notifies "R2"; a second "R2" only logs, so repeated events for
            // the own device do not notify again.
            if (thingRegisteredRoomId == newId)
            {
                Logger.Debug($"thing registered room id: {thingRegisteredRoomId} {newId}");
                return;
            }

            Logger.Debug($"setting thing registered room id to {newId}");
            thingRegisteredRoomId = newId;
            thingRegisteredRoomIdChangedEvent.OnNext(thingRegisteredRoomId);
        }
    }
}
