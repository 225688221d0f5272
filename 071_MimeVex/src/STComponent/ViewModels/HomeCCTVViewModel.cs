/*
 * Keeps a camera card list for a home tab. It records camera devices per location and shows a life
 * camera card for the selected location when that location has more than one active camera;
 * otherwise it shows a no-item card. Events from the SmartThingsViewModel singleton are observed
 * on the Tizen context, and each handler is posted as a coroutine to the tab's subroutine. That
 * subroutine's policy starts disabled and is enabled by StartDispatch. Handlers that change device
 * data edit allCameraData first, then CheckCameraViewModelOn updates the card for each affected
 * location, and UpdateListGroups pushes the result into LifeTabList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Tizen.Applications;
using RendaVan.Common;
using RendaVan.STViewModel;
using MimeVex.STComponent.DynamicList.ViewModel;
using MimeVex.STComponent.ViewModels.Generals;
using MimeVex.STComponent.ViewModels.Items;
using MimeVex.STComponent.Utility;
using static MimeVex.Style.AppStyle;
using MimeVex.Utility.Subroutine;
using STCoreData = ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.AppCoreData;
using ZenlaLix.Enum.Things;
using ZenlaLix.Enum;

namespace MimeVex.STComponent.ViewModels
{
    internal class HomeCCTVViewModel : IDisposable
    {
        readonly TabSynchronizationContext context;
        /// <summary>
        /// Shared with the subroutine of the context built in the constructor; it starts disabled
        /// and StartDispatch is the only place that enables it.
        /// </summary>
        readonly SubroutinePolicy subroutinePolicy = new SubroutinePolicy { Enabled = false };

        /// <summary>
        /// Holds the event subscriptions, the style selector and the no-item card so that Dispose
        /// releases them together.
        /// </summary>
        private DisposeBag disposeBag = new DisposeBag();

        private DynamicListGroupStyleSelector cameraGroupStyleSelector;

        private DynamicListViewModel lifetabListViewModel = new DynamicListViewModel();
        /// <summary>
        /// Keyed by LocationId; a group is created only by CheckCameraViewModelOn, the first time a
        /// location has more than one active camera, and entries are dropped only when the whole
        /// dictionary is cleared.
        /// </summary>
        private Dictionary<string, DynamicListGroupViewModel> allCameraGroupViewModel = new Dictionary<string, DynamicListGroupViewModel>();

        private NoItemViewModel noItemViewModel;
        /// <summary>
        /// Keyed by LocationId, each entry pairs a camera with its room id; cameras of every cloud
        /// status are kept here and the active filter is applied later in CheckCameraViewModelOn.
        /// </summary>
        private Dictionary<string, List<(string RoomId, STCoreData.Device device)>> allCameraData =
            new Dictionary<string, List<(string RoomId, STCoreData.Device device)>>();

        /// <summary>
        /// May become null after a location event with no argument, so every reader checks for null
        /// before using LocationId.
        /// </summary>
        private STCoreData.Location currentSelectedLocation = new STCoreData.Location();

        public HomeCCTVViewModel(TizenSynchronizationContext context)
        {
            // Wraps the caller's Tizen context with a new-thread scheduler; the subscriptions
            // below subscribe on that scheduler and observe on the Tizen context.
            this.context = new TabSynchronizationContext(context, new NewThreadScheduler())
            {
                Subroutine = { Policy = subroutinePolicy }
            };

            InitializeProperties();
            InitializeEvents();
            // At construction allCameraGroupViewModel is still empty, so this first pass always
            // shows the no-item card.
            this.context.Subroutine.Post(UpdateListGroups);
        }

        private void InitializeProperties()
        {
            this.cameraGroupStyleSelector = new DynamicListGroupStyleSelector();
            this.disposeBag.Add(cameraGroupStyleSelector);

            // Not executable until a selected location's permission type is something other than
            // VIEWER.
            this.noItemViewModel = new NoItemViewModel(Items.NoCardType.Life) { IsExecutable = false };
            this.disposeBag.Add(noItemViewModel);
        }

        private void InitializeEvents()
        {
            var smartthings = SmartThingsViewModel.GetInstance();
            // Each subscription follows the same pattern: observe on the Tizen context, then post
            // the matching handler as a coroutine rather than running it inside the callback.
            this.disposeBag.Add(smartthings.UserAccountStateChanged
                .SubscribeOn(context.Scheduler)
                .ObserveOn(context.TizenContext)
                .Subscribe(
                    userAccount =>
                    {
                        context.Subroutine.Post(OnUserStateChanges(userAccount));
                    }));

            this.disposeBag.Add(smartthings.DeviceCacheListLoaded
                .SubscribeOn(context.Scheduler)
                .ObserveOn(context.TizenContext)
                .Subscribe(
                    cache =>
                    {
                        context.Subroutine.Post(OnDeviceCacheLoaded(cache.Item1, cache.Item2));
                    }));

            this.disposeBag.Add(smartthings.LocationSelected
                .SubscribeOn(context.Scheduler)
                .ObserveOn(context.TizenContext)
                .Select(interaction => interaction?.Arg)
                .Subscribe(
                    location =>
                    {
                        // A null interaction becomes a null location here, which clears the
                        // selection and leads UpdateListGroups to show the no-item card.
                        context.Subroutine.Post(OnLocationSelected(location));
                    }));

            disposeBag.Add(smartthings.RoomRegistrationStateChanged
                .SubscribeOn(context.Scheduler)
                .ObserveOn(context.TizenContext)
                .Subscribe(
                    changed =>
                    {
                        context.Subroutine.Post(OnRoomRegistrationChanged(changed));
                    }));

            this.disposeBag.Add(smartthings.DeviceRegistrationStateChanged
                .SubscribeOn(context.Scheduler)
                .ObserveOn(context.TizenContext)
                .Subscribe(
                    changed =>
                    {
                        context.Subroutine.Post(OnDeviceRegistrationChanged(changed));
                    }));

            this.disposeBag.Add(smartthings.DeviceStatusChanged
                .SubscribeOn(context.Scheduler)
                .ObserveOn(context.TizenContext)
                .Subscribe(
                    changed =>
                    {
                        context.Subroutine.Post(OnDeviceStatusChanged(changed));
                    }));

            // Lets a style change reach groups that already exist; new groups pick up the current
            // style when they are created.
            cameraGroupStyleSelector.PropertyChanged += OnCameraStyleChanged;
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes a second Dispose call do nothing, so the bag is disposed at most
            // once.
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

        /// <summary>
        /// Exposes the list view model, which UpdateListGroups keeps at exactly one group: either
        /// the camera group or the no-item card.
        /// </summary>
        public IList<IDynamicGroupViewModel> LifeTabList => lifetabListViewModel;

        private void UpdateListGroups()
        {
            List<IDynamicGroupViewModel> groupViewModels = new List<IDynamicGroupViewModel>();

            // The camera group is shown only if the selected location has a group and that group
            // has items; for example, a location whose card was removed because it dropped to one
            // active camera falls back to the no-item card when its Items are empty.
            if (currentSelectedLocation != null && allCameraGroupViewModel.TryGetValue(currentSelectedLocation.LocationId, out var cameraGroupViewModel)
                && cameraGroupViewModel.Items.Count != 0)
            {
                groupViewModels.Add(cameraGroupViewModel);
            }
            else
            {
                groupViewModels.Add(noItemViewModel);
            }

            // Syncs the list in place to the single chosen group instead of replacing the list
            // object bound to LifeTabList.
            lifetabListViewModel.SyncList(groupViewModels);
        }

        public DynamicListGroupStyle CameraGroupStyle
        {
            get => cameraGroupStyleSelector.Style;
            set => cameraGroupStyleSelector.Style = value;
        }

        private DynamicListGroupViewModel CreateCameraGroupViewModel()
        {
            var viewModel = new DynamicListGroupViewModel();
            // Uses the selector's current style so that a group created after a style change
            // matches the groups that already exist.
            viewModel.ApplyStyle(cameraGroupStyleSelector.CurrentStyle);
            return viewModel;
        }

        private void OnCameraStyleChanged(object sender, PropertyChangedEventArgs e)
        {
            var newStyle = cameraGroupStyleSelector.CurrentStyle;
            // Re-applies the new style to every location's group, whether or not it is currently
            // shown.
            allCameraGroupViewModel.ForEach(
                kv =>
                {
                    kv.Value.ApplyStyle(newStyle);
                });
        }

        private void CheckCameraViewModelOn(string location)
        {
            // Looks up the full Location object for the id, because the card needs the location
            // itself and allCameraData stores only ids.
            var group = SmartThingsViewModel.GetInstance().GetAllDevices().Keys.FirstOrDefault(
                loc => loc.LocationId == location);

            if (group == null)
            {
                Logger.Error("Invalid Location " + location);
                return;
            }

            // This is a lazy query, so every Count call below filters the list again; a location
            // with no entry counts as zero cameras.
            var devices = allCameraData.ContainsKey(location) ?
                allCameraData[location]
                    .Select(device => device.device)
                    .Where(IsActivated)
                : Enumerable.Empty<ICommonDevice>();

            Logger.Debug($"camera on {location}: {devices.Count()}");

            // The card needs at least two active cameras: with three cameras of which one is
            // inactive the count is 2 and a card with CameraCount 2 is shown, but with one active
            // camera the card is removed.
            if (devices.Count() > 1)
            {
                if (allCameraGroupViewModel.TryGetValue(location, out var lifeGroupVm) == false)
                {
                    lifeGroupVm = CreateCameraGroupViewModel();
                    allCameraGroupViewModel.Add(location, lifeGroupVm);
                }

                var findLifeViewModel = lifeGroupVm.List.FirstOrDefault(vm => vm is LifeViewModel);
                // At most one LifeViewModel is kept per group, so an existing card is updated in
                // place instead of a second one being added.
                if (findLifeViewModel != null)
                {
                    if (findLifeViewModel is LifeViewModel lifeViewModel)
                    {
                        var viewModelInfo = new ViewModelConverter.LifeCameraViewModelInfo()
                        {
                            CameraCount = devices.Count(),
                            CurrentLocation = group
                        };
                        ViewModelConverter.Sync(lifeViewModel, viewModelInfo);
                    }
                }
                else
                {
                    var viewModelInfo = new ViewModelConverter.LifeCameraViewModelInfo()
                    {
                        CameraCount = devices.Count(),
                        CurrentLocation = group
                    };
                    // No card exists yet, so one is built from the same info and appended to the
                    // group's list.
                    lifeGroupVm.List.Add(ViewModelConverter.Convert(viewModelInfo));
                }
            }
            else if (allCameraGroupViewModel.TryGetValue(location, out var cameraGroupVm))
            {
                // Zero or one active camera: the card is removed, but the group stays in
                // allCameraGroupViewModel for later reuse.
                var findLifeViewModel = cameraGroupVm.List.FirstOrDefault(vm => vm is LifeViewModel);
                if (findLifeViewModel != null)
                {
                    cameraGroupVm.List.Remove(findLifeViewModel);
                }
            }
        }

        public DynamicListGroupStyle NoItemStyle
        {
            get => noItemViewModel.Style;
            set => noItemViewModel.Style = value;
        }

        /// <summary>
        /// A change of user account makes all cached cameras and groups stale, so both are cleared
        /// and the no-item card is shown.
        /// </summary>
        private IEnumerator OnUserStateChanges(UserAccount change)
        {
            //Last life data clear
            this.allCameraData.Clear();
            this.allCameraGroupViewModel.Clear();
            UpdateListGroups();

            yield break;
        }

        private bool IsCameraItem(ICommonDevice device)
        {
            // Only camera-type devices are kept in allCameraData, so all other device types are
            // ignored by every handler.
            return device.DeviceType == DeviceType.Camera;
        }

        private bool IsActivated(ICommonDevice common)
        {
            // A device counts as active only if it is a Device whose cloud status is Active; any
            // other ICommonDevice counts as inactive.
            if (common is Device device &&
                device.CloudDeviceStatus == CloudDeviceStatus.Active)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds all camera data from a full device cache and restores the last selected
        /// location before any card is computed.
        /// </summary>
        private IEnumerator OnDeviceCacheLoaded(
           Location lastSelectedLocation,
           Dictionary<Location, Dictionary<Room, List<Device>>> allDevices)
        {
            this.allCameraData.Clear();
            this.allCameraGroupViewModel.Clear();
            Logger.Info($"Last selected location : {lastSelectedLocation}");
            this.currentSelectedLocation = lastSelectedLocation;

            foreach (var (location, rooms) in allDevices)
            {
                // Locations with no id cannot be keys in allCameraData, so they are logged and
                // skipped.
                if (location == null || location.LocationId.IsNullOrEmpty())
                {
                    Logger.Error("Invalid location with null id");
                    continue;
                }

                // Flattens rooms into (roomId, device) pairs and keeps only cameras; for example,
                // room R1 with a camera and a light plus room R2 with a camera gives [(R1,
                // camera), (R2, camera)].
                this.allCameraData[location.LocationId] = rooms
                    .Select(kv => kv.Value.Select(device => (kv.Key.RoomId, device)))
                    .SelectMany(_ => _)
                    .Where(kv => IsCameraItem(kv.Item2))
                    .Select(kv => (kv.Item1, kv.Item2))
                    .ToList();
                foreach (var (room, cameraDevices) in rooms)
                {
                    Logger.Debug($"{location}");
                }

                // Each location's card is computed and the list is refreshed before yielding, so
                // the view updates location by location.
                CheckCameraViewModelOn(location.LocationId);
                UpdateListGroups();
                // Yields after each location so the subroutine can resume the loop in later steps
                // instead of processing every location at once.
                yield return null;
            }
            // Also covers an empty cache, where the loop body never runs and the list still has to
            // be refreshed.
            UpdateListGroups();

            yield break;
        }

        private IEnumerator OnLocationSelected(Location location)
        {
            // Only switches the selected location and the no-item card's permission; the camera
            // data itself is left as it is.
            Logger.Info($"Selected location : {location}");
            if (object.Equals(currentSelectedLocation, location?.LocationId))
            {
                Logger.Info($"Same location as previous");
                yield break;
            }
            this.currentSelectedLocation = location;

            if (this.currentSelectedLocation != null)
            {
                // Viewers cannot act on the no-item card; a null location keeps the previous
                // executable flag.
                noItemViewModel.IsExecutable = (this.currentSelectedLocation.PermissionType != LocationPermissionType.VIEWER);
            }

            UpdateListGroups();
            yield break;
        }

        private IEnumerator OnRoomRegistrationChanged(ChangedRoom changed)
        {
            // Only removals of rooms that have a location id are handled; rooms that are added or
            // updated do not change the camera list.
            if (changed == null)
            {
                yield break;
            }

            // process only room removal change
            if (changed.ChangeState != STElementChangeState.Removed || changed.Room.LocationId.IsNullOrEmpty())
            {
                yield break;
            }

            Logger.Info(
                $"removing room: [{changed.Room?.RoomId}] from location [{changed.Room.LocationId}]");

            // currentLocation cameralist
            if (allCameraData.TryGetValue(changed.Room.LocationId, out var rooms))
            {
                rooms.ForEach((item) => Logger.Debug(
                    $"items: room[{item.RoomId}] device[{item.device.DeviceId}]"));
                // The matches are copied to a list first so that removing them from rooms does not
                // change the sequence being enumerated.
                var removeItems = rooms.Where((device) => device.RoomId == changed.Room.RoomId).ToList();
                removeItems.ForEach((item) =>
                {
                    Logger.Debug(
                        $"removing: room[{item.RoomId}] device[{item.device.DeviceId}]");
                    rooms.Remove(item);
                });
                // The card and list are recomputed only when the removed room actually held
                // cameras.
                if (removeItems.Count != 0)
                {
                    CheckCameraViewModelOn(changed.Room.LocationId);
                    UpdateListGroups();
                }
            }
            else
            {
                Logger.Debug($"no location found: {changed.Room.LocationId}");
            }
            yield break;
        }

        /// <summary>
        /// Keeps allCameraData in step with one camera being added, moved or removed, then
        /// refreshes the cards of the affected locations.
        /// </summary>
        private IEnumerator OnDeviceRegistrationChanged(ChangedDevice changed)
        {
            //check current all change state & location type to remove camera view-model
            if (!IsCameraItem(changed.Device))
            {
                yield break ;
            }

            Logger.Info(
                $"device registraction changed: {changed.ChangeState} {changed.LocationIDBeforeChanged}|{changed.RoomIDBeforeChanged} -> {changed.Device.LocationId}|{changed.Device.RoomId}");
            Logger.Info(
                $"device id: {changed.Device.MemberId}");

            switch (changed.ChangeState)
            {
                case STElementChangeState.Added:
                    //add
                    if (!allCameraData.TryGetValue(changed.Device.LocationId, out var devices))
                    {
                        // The first camera added to an unknown location creates that location's
                        // list.
                        devices = new List<(string RoomId, Device device)>();
                        allCameraData.Add(changed.Device.LocationId, devices);
                    }
                    devices.Add((changed.Device.RoomId, changed.Device));
                    CheckCameraViewModelOn(changed.Device.LocationId);
                    UpdateListGroups();
                    break;
                case STElementChangeState.LocationUpdated:
                case STElementChangeState.RoomUpdated:
                    // A move is handled only when both the old and the new location and room ids
                    // are present; otherwise the event is ignored.
                    if (
                        changed.LocationIDBeforeChanged.IsNullOrEmpty()
                        || changed.Device.LocationId.IsNullOrEmpty()
                        || changed.RoomIDBeforeChanged.IsNullOrEmpty()
                        || changed.Device.RoomId.IsNullOrEmpty())
                    {
                        yield break;
                    }

                    //update
                    if (object.Equals(changed.LocationIDBeforeChanged, changed.Device.LocationId)
                        && object.Equals(changed.RoomIDBeforeChanged, changed.Device.RoomId))
                    {
                        // An event that leaves both location and room unchanged needs no work.
                        Logger.Debug("room/location not changed");
                        yield break;
                    }

                    // Removes the first entry with the same DeviceId from the old location; if it
                    // is missing, the camera is still added to the new location.
                    if (allCameraData.TryGetValue(changed.LocationIDBeforeChanged, out var prevDevices))
                    {
                        var index = prevDevices.FindIndex((roomDevice) =>
                            roomDevice.device.DeviceId == changed.Device.DeviceId);
                        if (index != -1)
                        {
                            Logger.Debug("remove success");
                            prevDevices.RemoveAt(index);
                        }
                    }

                    if (allCameraData.TryGetValue(changed.Device.LocationId, out var currDevices) == false)
                    {
                        currDevices = new List<(string RoomId, Device device)>();
                        allCameraData.Add(changed.Device.LocationId, currDevices);
                    }
                    // If only the room changed, the old and new lists are the same list, so the
                    // entry is removed and then re-added there with the new room id.
                    currDevices.Add((changed.Device.RoomId, changed.Device));
                    Logger.Debug("add success");

                    // Both locations are rechecked, because the move can drop the old one below
                    // two active cameras and lift the new one above it.
                    CheckCameraViewModelOn(changed.LocationIDBeforeChanged);
                    CheckCameraViewModelOn(changed.Device.LocationId);
                    UpdateListGroups();
                    break;
                case STElementChangeState.Removed:
                    // Removing a camera from an unknown location is logged as an error and ends
                    // the handler without refreshing.
                    if (allCameraData.TryGetValue(changed.Device.LocationId, out var removeDevices) == false)
                    {
                        Logger.Error("No Location found: " + changed.Device.LocationId);
                        yield break;
                    }
                    // Only the first entry with a matching DeviceId is removed.
                    var findItemIndex = removeDevices.FindIndex(_ => (_.device.DeviceId == changed.Device.DeviceId));
                    if (findItemIndex != -1)
                    {
                        removeDevices.RemoveAt(findItemIndex);
                    }

                    CheckCameraViewModelOn(changed.Device.LocationId);
                    UpdateListGroups();
                    break;
                default:
                    break;
            }

            yield break;
        }

        /// <summary>
        /// Replaces the stored copy of a camera with its new state, so that a change in cloud
        /// status can add or remove the card.
        /// </summary>
        private IEnumerator OnDeviceStatusChanged(STCoreData.Device changed)
        {
            // Scans every location and stops at the first match; a device that is not yet tracked
            // is ignored.
            foreach (var (locationId, devicesInLocation) in allCameraData)
            {
                var findItemIndex = devicesInLocation.FindIndex(_ => (_.device.DeviceId == changed.DeviceId));
                if (findItemIndex != -1)
                {
                    var (RoomId, device) = devicesInLocation[findItemIndex];

                    devicesInLocation.RemoveAt(findItemIndex);
                    // The updated device keeps its old room id but moves to the end of its
                    // location's list.
                    devicesInLocation.Add((RoomId, changed));

                    CheckCameraViewModelOn(locationId);
                    UpdateListGroups();
                    yield break;
                }
            }

            yield break;
        }

        public void StartDispatch()
        {
            // Enabling the shared policy is the only step that turns on dispatch for the
            // subroutine set up in the constructor.
            subroutinePolicy.Enabled = true;
        }

        public void ViewAllCameras()
        {
            // Does nothing when no location is selected or the selected location has no camera
            // group.
            if (currentSelectedLocation == null || this.allCameraGroupViewModel.TryGetValue(
                    currentSelectedLocation.LocationId,
                    out var cameraGroupViewModel)
                == false
            ) {
                return;
            }

            // Only LifeViewModel items are flagged; other items in the group are left unchanged.
            cameraGroupViewModel.Items
                .Select((vm) => vm as LifeViewModel)
                .Where((vm) => vm != null)
                .ToList()
                .ForEach((vm) => vm.IsViewAllCameras = true);
        }

        #region IDisposable Support
        /// <summary>
        /// Set by Dispose(bool) so that later calls skip releasing the bag again.
        /// </summary>
        private bool disposedValue;
        #endregion
    }
}
