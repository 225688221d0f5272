/*
 * Builds a grouped device list for a tab: one group per room, each holding that room's cloud
 * devices, plus the extra devices (sources, bonded Bluetooth, visible IR) attached to a single
 * chosen room. Events from the rooms, cloud-device and extra-device view models are handled by
 * posting enumerator routines or actions to the tab's subroutine, and those routines alone change
 * the group list and its caches. Cloud and extra device view models are cached per room.
 * SyncRoomItems merges them into each room group and shows or hides the group depending on whether
 * it has items. Child view models, subscriptions and the style selector are owned by one dispose
 * bag.
 */
using MimeVex.STComponent.DynamicList.ViewModel;
using MimeVex.STComponent.Utility;
using MimeVex.STComponent.ViewModels.Generals;
using MimeVex.STComponent.ViewModels.Items;
using MimeVex.STComponent.ViewModels.Wrapper;
using static MimeVex.Style.AppStyle;
using RendaVan.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ZenlaLix.AppCoreData;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using ZenlaLix.Common;

namespace MimeVex.STComponent.ViewModels
{
    internal class DeviceTabListViewModel : IDisposable
    {
        /// <summary>
        /// Supplies the context and scheduler passed to the child view models, and the subroutine
        /// that every list update is posted to.
        /// </summary>
        private readonly TabSynchronizationContext tabContext;

        /// <summary>
        /// Holds the three child view models, every event subscription and the style selector, so
        /// one Dispose releases them all.
        /// </summary>
        private DisposeBag disposeBag = new DisposeBag();

        private bool disposedValue;

        private CloudDevicesViewModel cloudDevicesViewModel;

        private CurrentRoomsViewModel currentRoomsViewModel;

        private ExtraDevicesViewModel extraDevicesViewModel;

        /// <summary>
        /// Groups that are currently shown; a room whose merged item list is empty is kept out of
        /// this collection but stays in roomViewModels.
        /// </summary>
        public ObservableCollection<IDynamicGroupViewModel> Items = new();

        /// <summary>
        /// Every known room group keyed by room id, including hidden ones, so a room can reappear
        /// as soon as devices arrive.
        /// </summary>
        private Dictionary<string, RoomViewModel> roomViewModels = new();

        /// <summary>
        /// Cloud device view models per room id; a room has an entry only while its filtered device
        /// list is non-empty.
        /// </summary>
        private Dictionary<string, List<IDynamicItemViewModel>> cloudDevices = new();

        private List<IDynamicItemViewModel> extraDevices = new();

        /// <summary>
        /// Room that currently hosts the extra devices; SyncRoomItems appends extraDevices only to
        /// the group with this id.
        /// </summary>
        private string lastExtraDeviceRoomId = string.Empty;

        private DynamicListGroupStyleSelector styleSelector = new();

        /// <summary>
        /// Child view models must exist before InititalizeEvents subscribes to their events, hence
        /// this order.
        /// </summary>
        public DeviceTabListViewModel(TabSynchronizationContext context)
        {
            tabContext = context;
            InitializeProperties();
            InititalizeEvents();
        }

        private void InitializeProperties()
        {
            currentRoomsViewModel = new CurrentRoomsViewModel(tabContext.TizenContext, tabContext.Scheduler);
            disposeBag.Add(currentRoomsViewModel);

            cloudDevicesViewModel = new CloudDevicesViewModel(tabContext.TizenContext, tabContext.Scheduler);
            disposeBag.Add(cloudDevicesViewModel);

            extraDevicesViewModel = new ExtraDevicesViewModel(tabContext.TizenContext, tabContext.Scheduler);
            disposeBag.Add(extraDevicesViewModel);

            disposeBag.Add(styleSelector);
        }

        private void InititalizeEvents()
        {
            disposeBag.Add(currentRoomsViewModel.RoomCollectionChangedEvent.Subscribe(OnRoomCollectionChanged));

            disposeBag.Add(cloudDevicesViewModel.DeviceCollectionPublishedEvent.Subscribe(OnCloudDeviceCollectionLoaded));

            disposeBag.Add(cloudDevicesViewModel.DeviceCollectionChangedEvent.Subscribe(OnCloudDeviceCollectionChanged));

            disposeBag.Add(extraDevicesViewModel.SourceCollectionChangedEvent.Subscribe(OnExtraDeviceCollectionChanged));

            disposeBag.Add(extraDevicesViewModel.IRCollectionChangedEvent.Subscribe(OnExtraDeviceCollectionChanged));

            disposeBag.Add(extraDevicesViewModel.BTCollectionChangedEvent.Subscribe(OnExtraDeviceCollectionChanged));

            disposeBag.Add(currentRoomsViewModel.NearByTVRoomIDChanged.Subscribe(OnExtraDeviceRoomIdChanged));

            disposeBag.Add(cloudDevicesViewModel.ThingRegisteredRoomIdChangedEvent.Subscribe(OnExtraDeviceRoomIdChanged));

            disposeBag.Add(cloudDevicesViewModel.DeviceIconUpdatedEvent.Subscribe(OnCloudDeviceIconUpdated));

            styleSelector.PropertyChanged += OnStyleChanged;
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Guarded by disposedValue, so a second call does nothing.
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

        public string CurrentLocation => currentRoomsViewModel.CurrentLocation;

        /// <summary>
        /// Returns a new list each call, so callers cannot change the rooms view model's collection
        /// through it.
        /// </summary>
        public List<Room> Rooms => currentRoomsViewModel.Rooms.ToList();

        public IObservable<string> PostLocationChangedEvent => currentRoomsViewModel.PostLocationChangedEvent;

        /// <summary>
        /// For each room, creates a group, registers it and then merges its cached devices into it.
        /// If the id is already registered, TryAdd keeps the existing group and the new one is
        /// dropped, so SyncRoomItems then works on the old group.
        /// </summary>
        private IEnumerator AddRooms(List<Room> rooms, int index)
        {
            for (var i = 0; i < rooms.Count(); i++)
            {
                var roomViewModel = CreateRoomViewModel(rooms[i]);
                Logger.Debug($"adding room [{rooms[i].RoomId}]");
                if (!roomViewModels.TryAdd(rooms[i].RoomId, roomViewModel))
                {
                    Logger.Error($"Room [{rooms[i].RoomId}] is already created");
                }

                yield return SyncRoomItems(rooms[i].RoomId);
            }
        }

        /// <summary>
        /// Translates room collection changes into posted routines. For Add and Reset the cloud
        /// device caches are posted ahead of the room routines, so when those caches are updated
        /// before a group exists, SyncRoomItems finds no group and only the cache is filled, which
        /// AddRooms then reads. Move is only logged.
        /// </summary>
        private void OnRoomCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            Logger.Debug($"{e.Action} : [{e.OldStartingIndex}.{e.OldStartingIndex + (e.OldItems?.Count ?? 0)}] => [{e.NewStartingIndex}.{e.NewStartingIndex + (e.NewItems?.Count ?? 0)}]");
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    var addedRooms = e.NewItems?.WhereTypeIs<Room>().ToList() ?? new List<Room>();
                    var item = e.NewStartingIndex;
                    foreach (var room in addedRooms)
                    {
                        var devices = GetCloudDeviceListFromVM(cloudDevicesViewModel, room.RoomId) ?? new List<ICommonDevice>();
                        tabContext.Subroutine.Post(UpdateCloudDeviceList(room.RoomId, devices));
                    }
                    tabContext.Subroutine.Post(AddRooms(addedRooms, item));
                    break;
                case NotifyCollectionChangedAction.Remove:
                    var removeRooms = e.OldItems?.WhereTypeIs<Room>().ToList() ?? new List<Room>();
                    // Groups are posted for removal first; the following cloud update then only
                    // refreshes or drops the cache entry, since the group is no longer registered.
                    tabContext.Subroutine.Post(RemoveRooms(removeRooms));
                    foreach (var room in removeRooms)
                    {
                        var devices = GetCloudDeviceListFromVM(cloudDevicesViewModel, room.RoomId) ?? new List<ICommonDevice>();
                        tabContext.Subroutine.Post(UpdateCloudDeviceList(room.RoomId, devices));
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    Logger.Error("Order support is not implemented");
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Reset reads the full current room list instead of the event's items.
                    var showingRooms = currentRoomsViewModel.Rooms.ToList();
                    showingRooms.ForEach(room =>
                    {
                        Logger.Error($"reset room : {room}");
                    });
                    foreach (var room in showingRooms)
                    {
                        var devices = GetCloudDeviceListFromVM(cloudDevicesViewModel, room.RoomId) ?? new List<ICommonDevice>();
                        tabContext.Subroutine.Post(UpdateCloudDeviceList(room.RoomId, devices));
                    }
                    tabContext.Subroutine.Post(ResetRooms(showingRooms));
                    break;
                case NotifyCollectionChangedAction.Replace:
                    var updateRooms = e.NewItems?.WhereTypeIs<Room>().ToList() ?? new List<Room>();
                    tabContext.Subroutine.Post(UpdateRooms(updateRooms));
                    break;
            }
        }

        /// <summary>
        /// Ids with no registered group are filtered out, so removing an unknown room has no
        /// effect.
        /// </summary>
        private IEnumerator RemoveRooms(List<Room> rooms)
        {
            var removeRoomViewModels = rooms.Select(room =>
            {
                if (!roomViewModels.TryGetValue(room.RoomId, out var rvm))
                {
                    return null;
                }
                return rvm;
            }).Where(room => room != null).ToList();
            removeRoomViewModels.ForEach(room => Items.Remove(room));

            // 우선은 즉시 삭제
            removeRoomViewModels.ForEach(room =>
            {
                roomViewModels.Remove(room.RoomId);
            });

            yield break;
        }

        /// <summary>
        /// Clears every group and rebuilds from the given rooms; cached cloud devices and extra
        /// devices survive and are merged back by AddRooms.
        /// </summary>
        private IEnumerator ResetRooms(List<Room> rooms)
        {
            roomViewModels.Clear();
            Items.Clear();

            yield return AddRooms(rooms, 0);
        }

        /// <summary>
        /// Merged items are this room's cloud devices followed by the extra devices when this room
        /// is their host. An empty result hides the group, and a newly non-empty group is shown.
        /// </summary>
        private IEnumerator SyncRoomItems(string roomId)
        {
            var items = new List<IDynamicItemViewModel>() { };

            if (this.cloudDevices.TryGetValue(roomId, out var devices))
            {
                items.AddRange(devices);
            }

            if (roomId == this.lastExtraDeviceRoomId)
            {
                items.AddRange(extraDevices);
            }

            if (roomViewModels.TryGetValue(roomId, out var roomViewModel))
            {
                roomViewModel.Items.SyncList(items);

                if (roomViewModel.Items.Count == 0 && Items.Contains(roomViewModel))
                {
                    Items.Remove(roomViewModel);
                }
                else if (roomViewModel.Items.Count > 0 && !Items.Contains(roomViewModel))
                {
                    // Counts groups with an empty room name, expected at the end of the list.
                    // Example: three shown groups, one with no name, gives index 1, so the room is
                    // inserted at position 2, just before that group.
                    var index = this.Items.WhereTypeIs<RoomViewModel>()
                        .Where(room => room.IsEmptyRoomName)
                        .Count() /* for no assigned room */;
#pragma warning disable S4487
                    Items.Insert(Items.Count - index, roomViewModel);
#pragma warning restore S4487
                }
            }

            yield break;
        }

        /// <summary>
        /// Reassigning RoomData refreshes the group title; rooms without a registered group are
        /// skipped.
        /// </summary>
        private IEnumerator UpdateRooms(List<Room> rooms)
        {
            foreach (var room in rooms)
            {
                if (roomViewModels.TryGetValue(room.RoomId, out var roomViewModel))
                {
                    roomViewModel.RoomData = room;
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Returns the live cache, not a copy.
        /// </summary>
        public Dictionary<string, List<IDynamicItemViewModel>> CloudDevices => cloudDevices;

        /// <summary>
        /// Replace events carry the changed devices and update matching view models in place. Any
        /// other action rebuilds the room's whole list from the cloud view model.
        /// </summary>
        private void OnCloudDeviceCollectionChanged((string roomId, NotifyCollectionChangedEventArgs) args)
        {
            var e = args.Item2;
            Logger.Debug($"{e.Action} : [{e.OldStartingIndex}.{e.OldStartingIndex + (e.OldItems?.Count ?? 0)}] => [{e.NewStartingIndex}.{e.NewStartingIndex + (e.NewItems?.Count ?? 0)}]");
            if (args.Item2.Action == NotifyCollectionChangedAction.Replace)
            {
                var devices = args.Item2.NewItems?.WhereTypeIs<ICommonDevice>().ToList() ?? new List<ICommonDevice>();

                tabContext.Subroutine.Post(UpdateCloudDeviceStatus(args.Item1, devices));
            }
            else
            {
                var devices = GetCloudDeviceListFromVM(cloudDevicesViewModel, args.Item1);
                tabContext.Subroutine.Post(UpdateCloudDeviceList(args.Item1, devices));
            }
        }

        private void OnCloudDeviceCollectionLoaded(string roomId)
        {
            var devices = GetCloudDeviceListFromVM(cloudDevicesViewModel, roomId);
            tabContext.Subroutine.Post(UpdateCloudDeviceList(roomId, devices));
        }

        /// <summary>
        /// Runs on the subroutine, looks in the shown group's items rather than the cache, and
        /// updates only the first view model whose DeviceId matches.
        /// </summary>
        private void OnCloudDeviceIconUpdated((string, DeviceIcon) args)
        {
            Logger.Debug("icon updated: " + args.Item2.DeviceId + " : " + STModelHelper.GetIconPath(args.Item2));

            tabContext.Subroutine.Post(new System.Action(() =>
            {
                if (roomViewModels.TryGetValue(args.Item1, out var roomViewModel))
                {
                    foreach (var device in roomViewModel.Items.WhereTypeIs<CommonDeviceViewModel>())
                    {
                        if (device.DeviceId == args.Item2.DeviceId)
                        {
                            Logger.Debug("use icon: " + args.Item2.DeviceId + " : " + STModelHelper.GetIconPath(args.Item2));
                            device.Icon = args.Item2;
                            break;
                        }
                    }
                }
                else
                {
                    Logger.Error("no room found: " + args.Item1);
                }
            }));
        }

        /// <summary>
        /// A non-empty list is synced into the room's cache entry, created on first use; an empty
        /// list removes the entry, so SyncRoomItems then sees only extra devices, if any.
        /// </summary>
        private IEnumerator UpdateCloudDeviceList(string roomId, IList<ICommonDevice> devices)
        {
            if (devices.Count != 0)
            {
                if (!this.cloudDevices.TryGetValue(roomId, out var items))
                {
                    items = new List<IDynamicItemViewModel>() { };
                    this.cloudDevices.Add(roomId, items);
                }

                yield return SyncList(items, devices);
                yield return SyncRoomItems(roomId);
            }
            else
            {
                this.cloudDevices.Remove(roomId);
                yield return SyncRoomItems(roomId);
            }
        }

        /// <summary>
        /// Only refreshes view models that already exist; devices not in the cache are not added.
        /// </summary>
        private IEnumerator UpdateCloudDeviceStatus(string roomId, IList<ICommonDevice> devices)
        {
            if (this.cloudDevices.TryGetValue(roomId, out var items))
            {
                yield return UpdateDeviceStatus(items, devices);
            }
            else
            {
                Logger.Error("no room found: " + roomId);
            }
        }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public List<IDynamicItemViewModel> ExtraDevices => extraDevices;

        public string LastExtraDeviceRoomId => lastExtraDeviceRoomId;

        /// <summary>
        /// Replace updates existing extra view models in place. Otherwise the full set is rebuilt
        /// from sources, bonded Bluetooth devices and visible IR devices.
        /// </summary>
        private void OnExtraDeviceCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            Logger.Debug($"{e.Action} : [{e.OldStartingIndex}.{e.OldStartingIndex + (e.OldItems?.Count ?? 0)}] => [{e.NewStartingIndex}.{e.NewStartingIndex + (e.NewItems?.Count ?? 0)}]");
            if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                var devices = e.NewItems?.WhereTypeIs<ICommonDevice>().ToList() ?? new List<ICommonDevice>();
                tabContext.Subroutine.Post(UpdateDeviceStatus(this.extraDevices, devices));
            }
            else
            {
                var devices = new List<ICommonDevice>();
                devices.AddRange(extraDevicesViewModel.SourceDevices);
                devices.AddRange(extraDevicesViewModel.BTDevices.Where(bt => bt.IsBonded));
                devices.AddRange(extraDevicesViewModel.IrDevices.Where(i => i.Visible));

                // Distinct keeps the first device for each DeviceId, so a source device wins over
                // a Bluetooth or IR device with the same id.
                devices = devices.Distinct(new DeviceEqualityComparitor()).ToList();

                devices.ForEach(device => Logger.Debug(device.Name + ", " + device.DeviceId));

                tabContext.Subroutine.Post(UpdateExtraDeviceList(devices));
            }
        }

        /// <summary>
        /// The argument is ignored; both inputs are re-read, so either event gives the same result.
        /// </summary>
        private void OnExtraDeviceRoomIdChanged(string _)
        {
            Logger.Start();
            var nextExtraDeviceRoomId = CalcExtraDeviceRoomId(this.currentRoomsViewModel.NearByTVRoomId, this.cloudDevicesViewModel.ThingRegisteredRoomId);
            Logger.Info($"nextExtraDeviceRoomId : {nextExtraDeviceRoomId}");
            tabContext.Subroutine.Post(UpdateExtraDeviceRoomId(nextExtraDeviceRoomId));
        }

        private IEnumerator UpdateExtraDeviceList(List<ICommonDevice> newExtraDevices)
        {
            // The extra list is synced before the host room, so the room picks up the new extra
            // items.
            yield return SyncList(this.extraDevices, newExtraDevices);
            yield return SyncRoomItems(lastExtraDeviceRoomId);
        }

        /// <summary>
        /// Nothing happens when the id is unchanged. On a change the field is updated first, so
        /// syncing the old room drops the extras and syncing the new room adds them. Example: "A"
        /// to "B" syncs A without extras, then B with them.
        /// </summary>
        private IEnumerator UpdateExtraDeviceRoomId(string nextExtraDeviceRoomId)
        {
            Logger.Debug($"Updating extra device room id: {nextExtraDeviceRoomId}");

            if (lastExtraDeviceRoomId != nextExtraDeviceRoomId)
            {
                var lastRoomNeedClear = lastExtraDeviceRoomId;

                lastExtraDeviceRoomId = nextExtraDeviceRoomId;

                yield return SyncRoomItems(lastRoomNeedClear);
                yield return SyncRoomItems(nextExtraDeviceRoomId);
            }
        }

        /// <summary>
        /// Yields after each device, so a large batch is spread across subroutine steps.
        /// </summary>
        private static IEnumerator UpdateDeviceStatus(IList<IDynamicItemViewModel> items, IList<ICommonDevice> devices)
        {
            foreach (var device in devices)
            {
                Logger.Info($"device : {device}");
                UpdateItem(items, device);
                yield return null;
            }
        }

        /// <summary>
        /// The nearby TV room wins when set. Example: ("r1", "r2") gives "r1"; (null, "r2") gives
        /// "r2".
        /// </summary>
        private static string CalcExtraDeviceRoomId(string nearbyTVRoom, string thingRegisteredRoom)
        {
            if (nearbyTVRoom.IsNullOrEmpty())
            {
                return thingRegisteredRoom;
            }

            return nearbyTVRoom;
        }

        /// <summary>
        /// Returns a new filtered list, never null, leaving out the device whose id matches the
        /// logged-in screen device; an unknown room gives an empty list.
        /// </summary>
        private static List<ICommonDevice> GetCloudDeviceListFromVM(CloudDevicesViewModel vm, string roomId)
        {
            if (vm.CloudDevices.TryGetValue(roomId, out var list))
            {
                var currentDeviceId = VconfTool.GetLoginedScreenDeviceId();
                return new List<ICommonDevice>(list.Where(dev => dev.DeviceId != currentDeviceId));
            }

            return new List<ICommonDevice>();
        }

        /// <summary>
        /// Sync two lists by following algorithm:
        /// expect : exist
        /// i : index
        /// 
        /// while(i < expect.count)
        /// {
        ///     existIndex = exist.indexWhere(e -> e.id == expect[i].id);
        ///     // case 1 : exist items lack
        ///     if(existIndex == -1)
        ///     {
        ///         exist.insert(i, expect[i]);
        ///         i++;
        ///         continue;
        ///     }
        ///     // case 2 : duplication exist items
        ///     else if(existIndex > i)
        ///     {
        ///         while(existIndex != i)
        ///         {
        ///             exist.removeAt(i);
        ///             existIndex--;
        ///         }
        ///     }
        ///     // case 3 : nothing to do
        ///     else if(existIndex == i)
        ///     {
        ///         nothing to do
        ///     }
        ///     // case 4 : something wrong
        ///     else 
        ///     {
        ///         log error;
        ///     }
        ///     i++;
        /// }
        /// 
        /// while(exist.count > expect.count)
        /// {
        ///     exist.removeLast()
        /// }
        /// </summary>
        /// <param name="items"></param>
        /// <param name="devices"></param>
        /// <returns></returns>
        private static IEnumerator SyncList(IList<IDynamicItemViewModel> items, IList<ICommonDevice> devices)
        {
            // Worked example: items [A,B,C] and devices [B,D]. At i=0, B is found at 1, so A is
            // removed, giving [B,C]. At i=1, D is missing and is inserted, giving [B,D,C]. The
            // trailing loop then removes C. Matched items are kept as they are and are not
            // re-synced with new device data. Only inserts yield; removals run in the same step.
            Logger.Verbose("[" + string.Join(",", items.Select((IDynamicItemViewModel o) => (o as CommonDeviceViewModel)?.DeviceId)) + "]");
            Logger.Verbose("[" + string.Join(",", devices.Select(p => p.DeviceId)) + "]");
            Logger.Info($"items count: {items.Count}, devices count: {devices.Count}");

            var i = 0;
            while (i < devices.Count)
            {
                var existIndex = items.AsTyped<CommonDeviceViewModel>().FindIndexWhere(vm => vm?.DeviceId == devices[i].DeviceId);
                if (existIndex == -1)
                {
                    Logger.Info($"device{devices[i]} does not exist in items. Insert it.");
                    items.Insert(i, ViewModelConverter.Convert(devices[i]));
                    yield return null;
                }
                else if (i < existIndex)
                {
                    while (i < existIndex)
                    {
                        items.RemoveAt(i);
                        existIndex--;
                    }
                }
                else if (i == existIndex)
                {
                    /** nothing to do **/
                }
                else
                {
                    Logger.Error("Logic Error need to fix group list sync logic");
                    Logger.Error($"{devices[i]} exists in items. But i - {i} is bigger than existIndex - {existIndex}.");
                    for (int j = 0; j < items.Count; j++)
                    {
                        Logger.Error($"{items[j]}");
                    }

                    for (int j = 0; j < devices.Count; j++)
                    {
                        Logger.Error($"{devices[j]}");
                    }
                }
                i++;
            }

            // After the loop the first devices.Count items match devices by id, so anything left
            // past that is removed.
            while (devices.Count < items.Count)
            {
                items.RemoveAt(devices.Count);
            }
        }

        /// <summary>
        /// Every view model with a matching DeviceId is synced, not just the first one.
        /// </summary>
        private static void UpdateItem(IList<IDynamicItemViewModel> items, ICommonDevice device)
        {
            items.WhereTypeIs<CommonDeviceViewModel>().Where(item => item.DeviceId == device.DeviceId)
                .ToList().ForEach(item =>
            {
                Logger.Error($"Updating : {device}");
                ViewModelConverter.Sync(item, device);
            });
        }

        public DynamicListGroupStyle Style { get => styleSelector.Style; set => styleSelector.Style = value; }

        /// <summary>
        /// Applies the current style to every registered group, hidden ones included, so groups
        /// shown later already match.
        /// </summary>
        private void OnStyleChanged(object? sender, PropertyChangedEventArgs e)
        {
            var style = styleSelector.CurrentStyle;
            roomViewModels.ForEach(kv => kv.Value.ApplyStyle(style));
        }

        /// <summary>
        /// Treats devices as equal when their DeviceId values are equal; GetHashCode returns 0 for
        /// a null device.
        /// </summary>
        private sealed class DeviceEqualityComparitor : IEqualityComparer<ICommonDevice>
        {
            public bool Equals(ICommonDevice? x, ICommonDevice? y) => x?.DeviceId == y?.DeviceId;

            public int GetHashCode(ICommonDevice obj) => obj?.DeviceId.GetHashCode() ?? 0;
        }

        /// <summary>
        /// RoomData is set first, and the current style is applied before the group is added, so
        /// new groups match existing ones.
        /// </summary>
        private RoomViewModel CreateRoomViewModel(Room room)
        {
            var rvm = new RoomViewModel { RoomData = room };
            rvm.ApplyStyle(styleSelector.CurrentStyle);
            return rvm;
        }

        /// <summary>
        /// Group for one room; RoomId and IsEmptyRoomName dereference RoomData, so it must be set
        /// before either is read.
        /// </summary>
        private class RoomViewModel : DynamicListGroupViewModel
        {
            private Room? roomData;

            public bool IsEmptyRoomName => roomData!.Name.IsNullOrEmpty();

            public Room? RoomData
            {
                get => roomData;
                set
                {
                    // Only a different reference updates the title, and setting null leaves the
                    // previous title in place.
                    if (roomData != value)
                    {
                        roomData = value;
                        if (roomData != null)
                        {
                            // A room with no name gets the resource string for devices with no
                            // assigned room.
                            Title = !roomData.Name.IsNullOrEmpty() ? roomData.Name : SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CCDEC_NO_ROOM_ASSIGNED_DEVICES;
                            this.InvokePropertyChanged(nameof(Title));
                        }
                    }
                }
            }

            public string RoomId => this.RoomData!.RoomId;
        }
    }
}
