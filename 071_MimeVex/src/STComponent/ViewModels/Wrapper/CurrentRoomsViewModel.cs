/*
 * Keeps an in-memory map from location ID to that location's rooms and exposes the rooms of the
 * selected location through an observable collection. The map is fed by events from the
 * SmartThingsViewModel singleton, each delivered on the Tizen synchronization context.
 * Subscriptions start in the constructor and are held until Dispose. A device-cache load rebuilds
 * the whole map, while location and room registration events patch it. Changes to the selected
 * location, to Rooms and to the near-by-TV room ID are republished through subjects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using MimeVex.STComponent.Utility;
using RendaVan.Common;
using RendaVan.STViewModel;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;

namespace MimeVex.STComponent.ViewModels.Wrapper
{
    internal class CurrentRoomsViewModel : IDisposable
    {
        #region member valiables 

        /// <summary>
        /// Placeholder room ID given to NearByTVRoomId at the start of each device-cache load.
        /// AddRoom replaces it when a loaded room is flagged IsNearByTV.
        /// </summary>
        private static readonly string DeviceNearByTVLocationId = "device-near-by-tv-room";

        /// <summary>
        /// Every subscription observes on this context, so all handlers and every subject
        /// publication run on it.
        /// </summary>
        private global::Tizen.Applications.TizenSynchronizationContext tizenContext;
        /// <summary>
        /// Only used as the SubscribeOn scheduler for four of the five source streams.
        /// </summary>
        private NewThreadScheduler scheduler;

        private bool disposedValue;
        /// <summary>
        /// Holds every subscription made in InititalizeEvents and is disposed by Dispose(true).
        /// </summary>
        private readonly DisposeBag disposeBag = new DisposeBag();

        /// <summary>
        /// A value that represents the location ID.
        /// </summary>
        private string currentLocationId = string.Empty;

        /// <summary>
        /// Room list by current location.
        /// </summary>
        private readonly ObservableCollection<Room> currentRooms = new ObservableCollection<Room>();

        /// <summary>
        /// Published events when CollectionChanged of current rooms changed.
        /// </summary>
        private readonly Subject<NotifyCollectionChangedEventArgs> roomCollectionChangedEvent = new Subject<NotifyCollectionChangedEventArgs>();

        /// <summary>
        /// Published events when location changed.
        /// </summary>
        private readonly Subject<string> postLocationChangedEvent = new Subject<string>();

        /// <summary>
        /// A value that represents near by TV room ID.
        /// </summary>
        private string nearByTVRoomId = string.Empty;

        /// <summary>
        /// Published events when near by TV Room ID changed.
        /// </summary>
        private readonly Subject<string> nearByTVRoomIDChanged = new Subject<string>();

        /// <summary>
        /// Rooms data set by location.
        /// </summary>
        private readonly Dictionary<string, List<Room>> roomsInLocation = new Dictionary<string, List<Room>>();

        #endregion

        /// <summary>
        /// Subscribes at once, so events can reach the handlers as soon as construction finishes.
        /// </summary>
        public CurrentRoomsViewModel(global::Tizen.Applications.TizenSynchronizationContext context, NewThreadScheduler scheduler)
        {
            tizenContext = context;
            this.scheduler = scheduler;

            InititalizeEvents();
        }

        private void InititalizeEvents()
        {
            // Hooked before any subscription, so Rooms changes caused by the first events are
            // already relayed.
            currentRooms.CollectionChanged += OnCurrentRoomsCollectionChanged;
            var viewModel = SmartThingsViewModel.GetInstance(false);

            // An account change clears only the map. Rooms, CurrentLocation and NearByTVRoomId
            // keep their values.
            disposeBag.Add(viewModel.UserAccountStateChanged
                .ObserveOn(tizenContext)
                .Subscribe(OnUserAccountChanged));
            // A null interaction maps to an empty ID, which clears the selection and Rooms.
            disposeBag.Add(viewModel.LocationSelected
                .SubscribeOn(scheduler)
                .Select(interaction => interaction?.Arg.LocationId ?? string.Empty)
                .ObserveOn(tizenContext)
                .Subscribe(OnLocationSelected));
            disposeBag.Add(viewModel.LocationRegistrationStateChanged
                .SubscribeOn(scheduler)
                .ObserveOn(tizenContext)
                .Subscribe(OnLocationChanged));
            disposeBag.Add(viewModel.RoomRegistrationStateChanged
                .SubscribeOn(scheduler)
                .ObserveOn(tizenContext)
                .Subscribe(OnRoomChanged));
            disposeBag.Add(viewModel.DeviceCacheListLoaded
                .SubscribeOn(scheduler)
                .ObserveOn(tizenContext)
                .Subscribe(OnDeviceCacheLoaded));
        }

        #region Dispose pattern

        /// <summary>
        /// disposedValue turns repeated calls into no-ops. Disposing the bag ends every event
        /// subscription.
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
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region public properties

        /// <summary>
        /// The current location of where room data is filtered.
        /// </summary>
        public string CurrentLocation
        {
            get => currentLocationId;
            // The private setter routes through SetCurrentLocation, so the null handling, the
            // change check and the event always apply.
            private set => SetCurrentLocation(value);
        }

        /// <summary>
        /// The current rooms model that filtered by current location
        /// </summary>
        public ObservableCollection<Room> Rooms => currentRooms;

        /// <summary>
        /// Relays every CollectionChanged raised by Rooms, including those from Clear, SyncList and
        /// the index assignment in OnRoomChanged.
        /// </summary>
        public IObservable<NotifyCollectionChangedEventArgs> RoomCollectionChangedEvent
            => roomCollectionChangedEvent;

        /// <summary>
        /// Handler that responsible when CollectionChanged Event of Room fired.
        /// Rely to change event to be published.
        /// </summary>
        private void OnCurrentRoomsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Logger.Start();
            Logger.Info($"actionType: {e.Action}");
            roomCollectionChangedEvent.OnNext(e);
        }

        /// <summary>
        /// Published events when ui needed to be updated with new location change.
        /// </summary>
        public IObservable<string> PostLocationChangedEvent => postLocationChangedEvent;

        /// <summary>
        /// The near by tv room Id.
        /// </summary>
        public string NearByTVRoomId
        {
            get => nearByTVRoomId;
            // A public setter, so outside code can set the ID too. It still goes through the same
            // change check and event.
            set => SetNearByTVRoomId(value);
        }

        /// <summary>
        /// Published event when near by TV Room Id changed.
        /// </summary>
        public IObservable<string> NearByTVRoomIDChanged
            => nearByTVRoomIDChanged;

        #endregion

        #region event handlers

        /// <summary>
        /// Handler that responsible when user account changed.
        /// </summary>
        private void OnUserAccountChanged(UserAccount c)
        {
            // Clear all locationroom data for user when account changed.
            roomsInLocation.Clear();
        }

        /// <summary>
        /// Handler that responsible when location changed.
        /// </summary>
        private void OnLocationSelected(string locationId)
        {
            Logger.Debug($"Location selected: [{locationId}]");
            // For example, selecting "A" when "A" is cached syncs Rooms to A's list and publishes
            // "A". Selecting "A" again does nothing.
            CurrentLocation = locationId;
        }

        /// <summary>
        /// Handler that responsible when location registration changed.
        /// </summary>
        private void OnLocationChanged(ChangedLocation changed)
        {
            // Events with no location or an empty location ID are logged and dropped.
            if (changed.Location == null || changed.Location.LocationId.IsNullOrEmpty())
            {
                Logger.Error($"LocationItem is null");
                return;
            }

            Logger.Debug($"Location updated: {changed.ChangeState}: [{changed.Location.LocationId}]");

            switch (changed.ChangeState)
            {
                case STElementChangeState.Add:
                    // TryAdd leaves an existing list in place, so a repeated Add, or an Add that
                    // arrives after rooms for that location, keeps the cached rooms.
                    _ = roomsInLocation.TryAdd(changed.Location.LocationId, new List<Room>());
                    return;
                case STElementChangeState.Remove:
                    // Drops the location's cached rooms. If it is the selected location, the
                    // selection is cleared below.
                    _ = roomsInLocation.Remove(changed.Location.LocationId);
                    if (changed.Location.LocationId == currentLocationId)
                    {
                        // Removing the shown home resets the selection to empty, which publishes
                        // PostLocationChangedEvent with an empty ID. Rooms is cleared, because no
                        // list exists for the empty ID.
                        CurrentLocation = string.Empty;
                        return;
                    }
                    // Removing a location other than the selected one leaves Rooms untouched.
                    break;
                case STElementChangeState.Move:
                    Logger.Error($"There should be no location move event");
                    return;
                case STElementChangeState.Modify:
                    Logger.Debug($"Nothing to handle location updated");
                    break;
            }
        }

        /// <summary>
        /// Handler that responsible when room locaion changed.
        /// </summary>
        private void OnRoomChanged(ChangedRoom changed)
        {
            // Events without a room are logged and dropped.
            if (changed.Room == null)
            {
                Logger.Error($"Room registration changed but no room item is null");
                return;
            }

            Logger.Debug($"Room updated: {changed.ChangeState}: loc[{changed.Room.LocationId}] room[{changed.Room.RoomId}]");

            switch (changed.ChangeState)
            {
                case STElementChangeState.Add:
                    // AddRoom creates the location's list if it is missing, so a room can arrive
                    // before its location. There is no duplicate check, so a repeated Add for the
                    // same RoomId appends a second entry.
                    AddRoom(changed.Room.LocationId, changed.Room);
                    return;
                case STElementChangeState.Remove:

                    // Runs before the cache lookup, so the near-by-TV ID is cleared and published
                    // even when the room's location is not cached.
                    if (NearByTVRoomId == changed.Room.RoomId)
                    {
                        NearByTVRoomId = string.Empty;
                    }

                    // Only the first entry matching the RoomId is removed.
                    if (roomsInLocation.TryGetValue(changed.Room.LocationId, out var rooms))
                    {
                        var index = rooms.FindIndex(room => room.RoomId == changed.Room.RoomId);
                        if (index >= 0)
                        {
                            rooms.RemoveAt(index);
                        }

                        // Rooms is resynced for the selected location even when no matching entry
                        // was found.
                        if (changed.Room.LocationId == CurrentLocation)
                        {
                            Rooms.SyncList(rooms);
                        }
                    }

                    return;
                case STElementChangeState.Modify:

                    // A Modify for an uncached location is dropped, and the room is not added.
                    if (!roomsInLocation.TryGetValue(changed.Room.LocationId, out var roomsInBuilding))
                    {
                        Logger.Error($"no room in location {changed.Room.LocationId}");
                        return;
                    }

                    var targetIndex = roomsInBuilding.FindIndex(room => room.RoomId == changed.Room.RoomId);
                    if (targetIndex >= 0)
                    {
                        // Replaces the entry in place, keeping the list order.
                        roomsInBuilding[targetIndex] = changed.Room;
                    }

                    if (changed.Room.LocationId == currentLocationId)
                    {
                        // Rooms is patched by index, which raises a Replace change instead of a
                        // full resync. A change to IsNearByTV in a Modify does not update
                        // NearByTVRoomId.
                        int index = currentRooms.FindIndexWhere(room => room.RoomId == changed.Room.RoomId);
                        if (index >= 0)
                        {
                            currentRooms[index] = changed.Room;
                        }
                    }

                    return;
                case STElementChangeState.Move:
                    Logger.Error($"There should be no room move event");
                    return;
            }
        }

        /// <summary>
        /// Handler that responsible when device cache loaded
        /// </summary>
        private void OnDeviceCacheLoaded((Location, Dictionary<Location, Dictionary<Room, List<Device>>> cache) cache)
        {
            // Rebuilds everything from the cache. The order matters: first the placeholder
            // near-by-TV ID is set, then the map is cleared, then each room is added, and only
            // then is the location selected.
            Logger.Start();

            NearByTVRoomId = DeviceNearByTVLocationId;
            roomsInLocation.Clear();
            foreach (var (location, rooms) in cache.cache)
            {
                Logger.Debug($"Room add: loc[{location.LocationId}] room[{string.Join(", ", rooms.Select(r => r.Key.RoomId))}]");
                // Each AddRoom call may overwrite NearByTVRoomId, so the last flagged room wins.
                // It may also sync Rooms when the location is the selected one.
                rooms.ForEach(room => { AddRoom(location.LocationId, room.Key); });
            }

            // A null first item selects the empty ID. If the ID equals the current one,
            // SetCurrentLocation returns early and no location event fires. For example, with "A"
            // already selected, Rooms was already synced through AddRoom while A's rooms loaded.
            CurrentLocation = cache.Item1?.LocationId;

            Logger.End();
        }

        #endregion

        private void AddRoom(string locationId, Room room)
        {
            Logger.Start();

            // Lists are created on demand, so rooms can be cached for locations that no location
            // Add ever registered.
            if (!roomsInLocation.TryGetValue(locationId, out var rooms))
            {
                rooms = new List<Room>();
                roomsInLocation.Add(locationId, rooms);
            }

            rooms.Add(room);

            // Flagging only sets the ID. Rooms that are not flagged never clear it here.
            if (room.IsNearByTV)
            {
                NearByTVRoomId = room.RoomId;
                Logger.Info($"Near by tv case. Room : {room}");
            }

            Logger.Info($"current location id : {CurrentLocation} | locationId : {locationId}");

            // With no location selected, a near-by-TV room still pushes its own location's list
            // into Rooms. For example, with CurrentLocation "" and a flagged room in "B", Rooms is
            // synced to B's list while CurrentLocation stays "".
            if ((CurrentLocation.IsNullOrEmpty() && room.IsNearByTV) || 
                   locationId == CurrentLocation)
            {
                Rooms.SyncList(rooms);
            }
        }

        private void SetCurrentLocation(string location)
        {
            // Null becomes empty, so CurrentLocation never returns null and null compares equal to
            // an empty selection.
            var newLocation = location ?? string.Empty;
            if (currentLocationId == newLocation)
            {
                return;
            }

            Logger.Info($"Location changed: [{currentLocationId}] => [{newLocation}]");

            currentLocationId = newLocation;

            // Rooms is resynced when the new home has a cached list and cleared otherwise. The
            // location event below is published in either case.
            if (roomsInLocation.TryGetValue(currentLocationId, out var rooms))
            {
                Rooms.SyncList(rooms);
            }
            else
            {
                Rooms.Clear();
            }

            // Published after Rooms is updated, so subscribers already see the new location's
            // rooms.
            postLocationChangedEvent.OnNext(currentLocationId);
        }

        private void SetNearByTVRoomId(string roomId)
        {
            Logger.Start();
            // Null becomes empty, so setting null and setting "" are treated alike.
            var newNearByTVRoomId = roomId ?? string.Empty;
            Logger.Info($"nearByTVRoomId : {nearByTVRoomId} | newNearByTVRoomId : {newNearByTVRoomId}");

            // The event fires only on an actual change. Reassigning the placeholder during each
            // cache load publishes nothing if it is already the current value.
            if (nearByTVRoomId != newNearByTVRoomId)
            {
                nearByTVRoomId = newNearByTVRoomId;
                nearByTVRoomIDChanged?.OnNext(nearByTVRoomId);
            }
        }
    }
}
