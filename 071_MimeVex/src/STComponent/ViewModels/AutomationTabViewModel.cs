/*
 * Keeps the automation tab's list of scene and routine groups in step with the selected location,
 * and shows a no-item card when that location has neither. Scene and routine cache loads,
 * registration changes, icon downloads, account changes and location selection all arrive as
 * observable events; most of them post their work to tabContext.Subroutine. That work updates the
 * per-location cache in allAutomationViewModels. UpdateListView then rebuilds the visible order
 * from the current location's groups. UpdateNoItemExecutable separately decides whether the
 * no-item card can be acted on, using the account, the location permission, configuration and
 * where the screen device is registered.
 */
using MimeVex.STComponent.DynamicList.ViewModel;
using MimeVex.STComponent.Utility;
using MimeVex.STComponent.ViewModels.Generals;
using MimeVex.STComponent.ViewModels.Items;
using static MimeVex.Style.AppStyle;
using MimeVex.Utility;
using MimeVex.Utility.Subroutine;
using RendaVan.Common;
using RendaVan.Config;
using RendaVan.Event;
using RendaVan.STViewModel;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using SmartThingsAppResources.TextResources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Observable.Aliases;
using Tizen.Applications;
using Resources = SmartThingsAppResources.TextResources.Resources;

namespace MimeVex.STComponent.ViewModels
{
    internal class AutomationTabViewModel : IDisposable
    {
        /// <summary>
        /// Location id where the logged-in screen device is registered; empty until a device cache
        /// or registration event finds it, and reset to empty when that device is deleted.
        /// </summary>
        private string thingRegisteredLocationId = string.Empty;
        private UserAccount userAccount;
        private Location currentLocation;

        /// <summary>
        /// Ordered groups the tab shows; only UpdateListView and UpdateListViewOnRemove change it,
        /// through SyncList.
        /// </summary>
        private ObservableCollection<IDynamicGroupViewModel> automationListViewModel =
            new ObservableCollection<IDynamicGroupViewModel>();

        /// <summary>
        /// Cache keyed by location id, holding that location's scene group and routine group;
        /// either group may be null until something creates it lazily.
        /// </summary>
        private Dictionary<string, AutomationsByLocation> allAutomationViewModels =
            new Dictionary<string, AutomationsByLocation>();

        /// <summary>
        /// Shown alone in the list when the current location has no scenes and no routines; its
        /// IsExecutable and IsControllable are set only by UpdateNoItemExecutable.
        /// </summary>
        private NoItemViewModel noItemViewModel;

        private bool disposedValue;

        /// <summary>
        /// Forwards to the scene selector; a change raises its PropertyChanged, which reapplies
        /// CurrentStyle to every cached scene group.
        /// </summary>
        public DynamicListGroupStyle AutomationListSceneStyle
        {
            get => sceneStyleSelector.Style;
            set => sceneStyleSelector.Style = value;
        }

        public DynamicListGroupStyle AutomationListRoutineStyle
        {
            get => routineStyleSelector.Style;
            set => routineStyleSelector.Style = value;
        }

        /// <summary>
        /// Reads and writes the no-item card directly, so it needs InitializeProperty to have run
        /// first.
        /// </summary>
        public DynamicListGroupStyle AutomationListNoItemStyle
        {
            get => noItemViewModel.Style;
            set => noItemViewModel.Style = value;
        }

        public IList<IDynamicGroupViewModel> AutomationListViewModel { get => automationListViewModel; }

        /// <summary>
        /// Event callbacks use ObserveOn(context) to be delivered on this Tizen synchronization
        /// context.
        /// </summary>
        private TizenSynchronizationContext context { get => tabContext.TizenContext; }
        /// <summary>
        /// Used with SubscribeOn so subscription work runs on a new thread.
        /// </summary>
        private NewThreadScheduler scheduler { get => tabContext.Scheduler; }

        private DynamicListGroupStyleSelector sceneStyleSelector;
        private DynamicListGroupStyleSelector routineStyleSelector;

        /// <summary>
        /// Starts disabled and is handed to the tab subroutine in the constructor; StartDispatch
        /// sets Enabled to true on this field.
        /// </summary>
        private SubroutinePolicy subroutinePolicy = new SubroutinePolicy {Enabled = false};
        private TabSynchronizationContext tabContext;

        /// <summary>
        /// InitializeProperty must run before InitializeEvents, because the event setup hooks the
        /// selectors' PropertyChanged and UpdateNoItemExecutable writes to noItemViewModel. The
        /// first list build is posted to the subroutine instead of being run here.
        /// </summary>
        public AutomationTabViewModel(TizenSynchronizationContext context)
        {
            tabContext = new TabSynchronizationContext(context, new NewThreadScheduler()) {
                Subroutine = {
                    Policy = subroutinePolicy,
                },
            };
            InitializeProperty();
            InitializeEvents();
            UpdateNoItemExecutable();
            tabContext.Subroutine.Post(UpdateListView);
        }

        /// <summary>
        /// Creates the two style selectors and the no-item card and puts all three in disposeBag,
        /// so Dispose releases them together with the subscriptions.
        /// </summary>
        private void InitializeProperty()
        {
            sceneStyleSelector = new DynamicListGroupStyleSelector();
            routineStyleSelector = new DynamicListGroupStyleSelector();
            disposeBag.Add(sceneStyleSelector);
            disposeBag.Add(routineStyleSelector);

            noItemViewModel = new NoItemViewModel(NoCardType.Automation) {IsExecutable = false};
            disposeBag.Add(noItemViewModel);
        }

        /// <summary>
        /// Its initializer runs before any constructor body, so InitializeProperty can already add
        /// to it even though it is declared further down.
        /// </summary>
        protected DisposeBag disposeBag = new DisposeBag();

        /// <summary>
        /// Every subscription goes into disposeBag. Most handlers post their work to
        /// tabContext.Subroutine, so cache and list changes happen in the order they were posted.
        /// </summary>
        private void InitializeEvents()
        {
            Logger.Start();
            var viewModel = SmartThingsViewModel.GetInstance(false);

            // A new account invalidates everything: the location and the whole cache are cleared.
            // With currentLocation null, UpdateListView finds no groups and shows only the no-item
            // card.
            disposeBag.Add(
                viewModel.UserAccountStateChanged.ObserveOn(context)
                    .Subscribe(account => {
                        tabContext.Subroutine.Post(() => {
                            currentLocation = null;
                            allAutomationViewModels.Clear();
                            userAccount = account;
                            UpdateNoItemExecutable();
                            UpdateListView();
                        });
                    })
            );

            // Each tuple carries the last selected location and a location-id to scenes map.
            // OnCacheLoaded returns an iterator, and the whole iterator is posted so it is
            // advanced step by step.
            disposeBag.Add(
                viewModel.SceneCacheListLoaded.SubscribeOn(scheduler).ObserveOn(context)
                    .Subscribe(
                        tuple => tabContext.Subroutine.Post(OnCacheLoaded(tuple.Item1, tuple.Item2))
                    )
            );
            disposeBag.Add(
                viewModel.RoutineCacheListLoaded.SubscribeOn(scheduler).ObserveOn(context)
                    .Subscribe(
                        tuple => tabContext.Subroutine.Post(OnCacheLoaded(tuple.Item1, tuple.Item2))
                    )
            );

            // Has no ObserveOn and posts nothing, so it runs on the scheduler thread. It looks
            // through every device of every location for the logged-in screen device and keeps
            // that device's LocationId. It does not refresh the no-item card; the next call to
            // UpdateNoItemExecutable uses the new value.
            disposeBag.Add(
                viewModel.DeviceCacheListLoaded.SubscribeOn(scheduler)
                    .Subscribe(cache => {
                        var lt = cache.Item2.Values.SelectMany(kv => kv.Values).SelectMany(c => c).FirstOrDefault(
                            device => device.DeviceId.Equals(VconfTool.GetLoginedScreenDeviceId()));
                        Logger.Info($"current screen device : {lt}");
                        if (lt != null)
                            thingRegisteredLocationId = lt.LocationId;
                    })
            );

            // Reacts only to deletions. It runs directly, without posting, and re-checks every
            // routine of the current location for conditions that point at devices no longer
            // present.
            disposeBag.Add(viewModel.DeviceRegistrationStateChanged.SubscribeOn(scheduler).ObserveOn(context)
                .Filter(changed => changed.ChangeState == STElementChangeState.Deleted)
                .Subscribe(_ => {
                    // Does nothing until a location has been selected and its entry holds routines.
                    if (currentLocation != null && allAutomationViewModels.TryGetValue(currentLocation.LocationId, out AutomationsByLocation automationsByLocation) && automationsByLocation.RoutinesViewModel != null) {
                        foreach (IDynamicItemViewModel viewModel in automationsByLocation
                            ?.RoutinesViewModel.List) {
                            Logger.Info($"routine: {viewModel}");
                            if (viewModel is RoutineItemViewModel routineItemViewModel)
                                IsDeletedDeviceInCondition(routineItemViewModel);
                        }
                    } else
                        Logger.Error("Failed to get allAutomationViewModels[currentLocation.LocationId]");
                })
            );

            // Second handler on the same stream. It ignores every device except the logged-in
            // screen device. For that device, Added, Updated and Moved record its location, and
            // Deleted clears it; then the card's executability is recomputed.
            disposeBag.Add(
                viewModel.DeviceRegistrationStateChanged.SubscribeOn(scheduler).ObserveOn(context)
                    .Subscribe(changed => {
                        var currentScreenDeviceId = VconfTool.GetLoginedScreenDeviceId();
                        Logger.Info("RegistrationStateChanged.");
                        if (changed.Device.DeviceId != currentScreenDeviceId) {
                            Logger.Info("Thing device not changed.");
                            return;
                        }

                        switch (changed.ChangeState) {
                            case STElementChangeState.Added:
                            case STElementChangeState.Updated:
                            case STElementChangeState.Moved:
                                thingRegisteredLocationId = changed.Device.LocationId;
                                break;
                            case STElementChangeState.Deleted:
                                thingRegisteredLocationId = string.Empty;
                                break;
                        }

                        tabContext.Subroutine.Post(() => { UpdateNoItemExecutable(); });
                    })
            );

            // Added builds a routine item and appends it to its location's group, creating the
            // group when needed. Updated and Deleted are handed to UpdateOrRemoveRoutine.
            disposeBag.Add(
                viewModel.RoutineRegistrationStateChanged.SubscribeOn(scheduler).ObserveOn(context)
                    .Subscribe(changed => {
                        Logger.Info($"Routine status changed : {changed}");
                        tabContext.Subroutine.Post(() => {
                            Logger.Info($"Routine status changed : {changed}");
                            var routine = changed.Routine;
                            var state = changed.ChangeState;
                            switch (state) {
                                case STElementChangeState.Added: {
                                    var item = ViewModelConverter.Convert(routine) as RoutineItemViewModel;
                                    // Limited access follows the currently selected location, not
                                    // the routine's own location; a null current location gives
                                    // false.
                                    item.IsLimitedAccess =
                                        currentLocation?.PermissionType == LocationPermissionType.Operate;
                                    GetOrAssignRoutines(routine.LocationId).List.Add(item);
                                    UpdateListView();
                                    break;
                                }
                                case STElementChangeState.Updated:
                                    UpdateOrRemoveRoutine(state, routine);
                                    break;
                                case STElementChangeState.Deleted:
                                    UpdateOrRemoveRoutine(state, routine);
                                    break;
                            }
                        });
                    })
            );

            // Scenes follow the same scheme as routines. Only Added and Deleted rebuild the
            // visible list; Updated only replaces Data on the existing item, and an update for an
            // unknown scene is dropped.
            disposeBag.Add(
                viewModel.SceneRegistrationStateChanged.SubscribeOn(scheduler).ObserveOn(context)
                    .Subscribe(changed => {
                        tabContext.Subroutine.Post(() => {
                            Logger.Info($"Scene status changed : {changed}");
                            var scene = changed.Scene;
                            var state = changed.ChangeState;
                            switch (state) {
                                case STElementChangeState.Added: {
                                    GetOrAssignScenes(changed.Scene.LocationId).List
                                        .Add(ViewModelConverter.Convert(changed.Scene));
                                    UpdateListView();
                                    break;
                                }
                                case STElementChangeState.Updated:
                                    if (TryGetSceneViewModel(changed.Scene.LocationId, out var _sceneViewModel)
                                        && _sceneViewModel.List.TryGetScene(scene.SceneId,
                                            out SceneViewModel _target))
                                        _target.Data = changed.Scene;

                                    break;
                                case STElementChangeState.Deleted:
                                    if (TryGetSceneViewModel(changed.Scene.LocationId, out var _sceneViewModel2)
                                        && _sceneViewModel2.List.TryGetScene(changed.Scene.SceneId,
                                            out SceneViewModel _target2))
                                    {
                                        // The order is rebuilt with the item excluded before it is
                                        // removed. If the deleted scene was the location's last
                                        // one, the group drops out and the no-item card appears.
                                        UpdateListViewOnRemove(_target2);
                                        _sceneViewModel2.List.Remove(_target2);
                                    }

                                    break;
                            }
                        });
                    })
            );

            // Sets the downloaded icon on every cached scene, in any location, whose current Icon
            // equals it.
            disposeBag.Add(
                viewModel.SceneIconDownloaded.SubscribeOn(scheduler).ObserveOn(context)
                    .Subscribe(icon => {
                        tabContext.Subroutine.Post(() => {
                            Logger.Info($"Automation icon downloaded : {icon}");
                            FindScenesWithIcon(icon).ForEach(vm => vm.Icon = icon);
                        });
                    })
            );

            // interaction?.Arg turns a null interaction into a null location. Nothing happens when
            // the same location is selected again.
            disposeBag.Add(
                viewModel.LocationSelected.SubscribeOn(scheduler)
                    .Map(interaction => interaction?.Arg)
                    .ObserveOn(context)
                    .Subscribe(selectedLocation => {
                        tabContext.Subroutine.Post(() => {
                            Logger.Info($"Selected location : {selectedLocation}, current: {currentLocation}");
                            if (currentLocation == null || !currentLocation.Equals(selectedLocation)) {
                                currentLocation = selectedLocation;
                                // Selecting a location resets IsLimitedAccess on all of its cached
                                // routines, so that they follow its permission: Operate means
                                // limited.
                                if (currentLocation != null && allAutomationViewModels.TryGetValue(currentLocation.LocationId,
                                    out var _viewModel) && _viewModel.RoutinesViewModel != null) {
                                    var routineViewModels = _viewModel.RoutinesViewModel?.List;
                                    foreach (var (value, index) in routineViewModels.Select((value, index) =>
                                        (value, index)))
                                    {
                                        (value as RoutineItemViewModel).IsLimitedAccess =
                                            currentLocation.PermissionType == LocationPermissionType.Operate;
                                        (routineViewModels[index] as RoutineItemViewModel).IsLimitedAccess =
                                            currentLocation.PermissionType == LocationPermissionType.Operate;
                                    }
                                }

                                UpdateNoItemExecutable();
                                UpdateListView();
                            }
                        });
                    })
            );

            sceneStyleSelector.PropertyChanged += OnSceneStylePropertyChanged;
            routineStyleSelector.PropertyChanged += OnRoutineStylePropertyChanged;
        }

        /// <summary>
        /// Scans every location's device lists. The match relies on Device equality against a
        /// Device built only from the id.
        /// </summary>
        private bool IsConditionDeviceInDevices(string id) {
            var deviceDict = SmartThingsViewModel.GetInstance(false).GetAllDevices();

            foreach (var locationDevices in deviceDict.Values) {
                if (locationDevices.SelectMany(kv => kv.Value).Contains(new Device(id)))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Marks each precondition and postcondition whose non-empty Id is missing from the device
        /// lists by giving it the missing-device icon. Conditions with an empty Id are skipped.
        /// IsDeviceDeleted changes, and the "Conditions" notification is raised, only when the
        /// result differs from the stored flag; the icon paths are set either way.
        /// </summary>
        private void IsDeletedDeviceInCondition(RoutineItemViewModel itemViewModel) {
            var isDeleted = false;

            foreach (var (precondition, index) in itemViewModel.Preconditions.Select((value, index) => (value, index))) {
                Logger.Info(precondition?.ToString() ?? "");
                if (precondition.Id.IsNullOrEmpty())
                    Logger.Info(precondition.Id + " is not device");
                else if (!IsConditionDeviceInDevices(precondition.Id)) {
                    Logger.Info($"Device in routinelist is deleted. Device id : {precondition.Id}, " +
                        $"Routine id : {itemViewModel.RoutineId}, name : {itemViewModel.Name}");
                    itemViewModel.Preconditions[index].IconPath =
                        GlobalImageResourceManager.GetImageResourcePath("st_card_routine_device_missing.svg");
                    isDeleted = true;
                }
            }

            foreach (var (postcondition, index) in
                    itemViewModel.Postconditions.Select((value, index) => (value, index))) {
                Logger.Info(postcondition?.ToString() ?? "");
                if (postcondition.Id.IsNullOrEmpty())
                    Logger.Info(postcondition.Id + " is not device");
                else if (!IsConditionDeviceInDevices(postcondition.Id)) {
                    Logger.Info($"Device in routinelist is deleted. Device id : {postcondition.Id}, " +
                        $"Routine id : {itemViewModel.RoutineId}, name : {itemViewModel.Name}");
                    itemViewModel.Postconditions[index].IconPath =
                        GlobalImageResourceManager.GetImageResourcePath("st_card_routine_device_missing.svg");
                    isDeleted = true;
                }
            }

            if (isDeleted != itemViewModel.IsDeviceDeleted) {
                itemViewModel.IsDeviceDeleted = isDeleted;
                itemViewModel.NotifyPropertyChanged("Conditions");
            }
        }

        /// <summary>
        /// Does nothing except log an error when the routine's location group or the routine itself
        /// is not cached. As with scenes, the list order is rebuilt without the target before the
        /// target is removed.
        /// </summary>
        private void UpdateOrRemoveRoutine(STElementChangeState changeState, Routine routine)
        {
            Logger.Info($"Update or remove routine : {routine}");
            if (TryGetRoutineViewModel(routine?.LocationId, out DynamicListGroupViewModel routineViewModel) &&
                routineViewModel.List.TryGetRoutine(routine?.RoutineId, out RoutineItemViewModel _target)) {
                if (changeState == STElementChangeState.Updated) {
                    Logger.Debug($"Handle the routine updated event for {routine.RoutineId} in {routine.LocationId}");
                    _target.Data = routine;
                } else if (changeState == STElementChangeState.Deleted) {
                    Logger.Debug($"Handle the routine removed event for {routine.RoutineId} in {routine.LocationId}");
                    UpdateListViewOnRemove(_target);
                    routineViewModel.List.Remove(_target);
                }
            } else
                Logger.Error($"Failed to get routine view model for {routine.RoutineId} in {routine.LocationId}");
        }

        /// <summary>
        /// Pushes the selector's CurrentStyle to every location's scene group and skips locations
        /// that have none.
        /// </summary>
        private void OnSceneStylePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var newStyle = sceneStyleSelector.CurrentStyle;
            this.allAutomationViewModels.ForEach(vm => {
                var sceneViewModel = vm.Value.ScenesViewModel;
                if (sceneViewModel == null) return;

                sceneViewModel.ApplyStyle(newStyle);
            });
        }

        private void OnRoutineStylePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var newStyle = routineStyleSelector.CurrentStyle;
            this.allAutomationViewModels.ForEach(vm => vm.Value.RoutinesViewModel?.ApplyStyle(newStyle));
        }

        /// <summary>
        /// Scene cache load as a stepped iterator. It takes the given location as current, clears
        /// Items of every cached scene group, and then fills each location's list one scene per
        /// step. With an empty or null map it only refreshes the list. For example, with three
        /// scenes for the current location, UpdateListView runs once, after the first one, because
        /// that is when the group becomes non-empty; the later scenes go into a group that is
        /// already shown.
        /// </summary>
        private IEnumerator OnCacheLoaded(
            Location currentSelectedLocation,
            Dictionary<string, List<Scene>> allScenes
        )
        {
            Logger.Info($"Scene cache list loaded and last selected location cache loaded : {currentSelectedLocation}");
            currentLocation = currentSelectedLocation;
            UpdateNoItemExecutable();

            if (allScenes.IsNullOrEmpty()) {
                UpdateListView();
                yield break;
            }

            allAutomationViewModels.ForEach(kv => kv.Value.ScenesViewModel?.Items.Clear());
            yield return null;

            foreach (var (location, scenes) in allScenes) {
                // When a location is first seen, both of its groups are created at once, so a
                // later routine load finds a routine group there.
                if (allAutomationViewModels.TryGetValue(location, out var viewModel)) {
                    if (viewModel.ScenesViewModel == null)
                        viewModel.ScenesViewModel = CreateSceneViewModel(Resources.DREAM_SAC_HEADER_SCENES);
                } else {
                    allAutomationViewModels.TryAdd(
                        location,
                        new AutomationsByLocation {
                            ScenesViewModel = CreateSceneViewModel(Resources.DREAM_SAC_HEADER_SCENES),
                            RoutinesViewModel = CreateRoutineViewModel(Resources.TV_SID_ROUTINES)
                        });
                }

                yield return null;

                // The entry for this location was ensured just above, so the indexer lookup finds
                // it.
                var list = allAutomationViewModels[location].ScenesViewModel?.List;
                foreach (var scene in scenes) {
                    list.Add(ViewModelConverter.Convert(scene));

                    if (list.Count == 1)
                        UpdateListView();

                    yield return null;
                }
            }
        }

        /// <summary>
        /// Routine counterpart of the scene loader. In addition, each routine gets the current
        /// location's access flag and, once added, is looked up again and checked for conditions
        /// that point at missing devices.
        /// </summary>
        private IEnumerator OnCacheLoaded(
            Location currentSelectedLocation,
            Dictionary<string, List<Routine>> allRoutines
        )
        {
            Logger.Info(
                $"Routine cache list loaded and last selected location cache loaded : {currentSelectedLocation}");
            currentLocation = currentSelectedLocation;
            UpdateNoItemExecutable();

            if (allRoutines.IsNullOrEmpty()) {
                UpdateListView();
                yield break;
            }

            // Only routine groups are cleared; scene groups loaded by the other stream keep their
            // items.
            allAutomationViewModels.ForEach(kv => kv.Value.RoutinesViewModel?.Items.Clear());
            yield return null;

            foreach (var (location, routines) in allRoutines) {
                if (allAutomationViewModels.TryGetValue(location, out var viewModel)) {
                    if (viewModel.RoutinesViewModel == null)
                        viewModel.RoutinesViewModel = CreateRoutineViewModel(Resources.TV_SID_ROUTINES);
                } else {
                    allAutomationViewModels.TryAdd(
                        location,
                        new AutomationsByLocation {
                            ScenesViewModel = CreateSceneViewModel(Resources.DREAM_SAC_HEADER_SCENES),
                            RoutinesViewModel = CreateRoutineViewModel(Resources.TV_SID_ROUTINES)
                        });
                }

                yield return null;

                var list = allAutomationViewModels[location].RoutinesViewModel?.List;

                foreach (var routine in routines) {
                    Logger.Info($"routine: {routine}");
                    var item = ViewModelConverter.Convert(routine) as RoutineItemViewModel;
                    item.IsLimitedAccess = currentLocation.PermissionType == LocationPermissionType.Operate;
                    list.Add(item);
                    list.TryGetRoutine(routine.RoutineId, out var viewModel2);
                    IsDeletedDeviceInCondition(viewModel2);

                    if (list.Count == 1)
                        UpdateListView();

                    yield return null;
                }
            }
        }

        /// <summary>
        /// Standard dispose pattern: the disposedValue flag makes repeated calls do nothing, and
        /// disposeBag is released only on the disposing path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue) {
                if (disposing) {
                    disposeBag.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 이 코드를 변경하지 마세요. 'Dispose(bool disposing)' 메서드에 정리 코드를 입력합니다.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs an ordered chain of checks where the first one that matches decides. Signed-out or
        /// limited mode makes the card executable. Then these all make it non-executable: no
        /// location, no permission, a movie scene that already exists, no support for a movie
        /// scene, an unregistered screen device, or a device in a different location. If none of
        /// them apply, the card is executable.
        /// </summary>
        private void UpdateNoItemExecutable()
        {
            Logger.Start();

            // && binds tighter than ||. So this is PNSkipped, or an account that is present but
            // has an empty login id; a null account does not count as signed out.
            if (PPConfig.Instance.Data.PNSkipped || userAccount != null && userAccount.LoginId.IsNullOrEmpty()) {
                Logger.Info("Signed out or limited mode case");
                noItemViewModel.IsExecutable = true;
                return;
            }

            if (this.currentLocation == null) {
                Logger.Info("location not exist");
                this.noItemViewModel.IsExecutable = false;
                return;
            }

            // This is set before the permission check, so IsControllable is updated even when a
            // later check returns early.
            noItemViewModel.IsControllable = currentLocation.PermissionType != LocationPermissionType.Operate;
            Logger.Info($"NoItemCard controllable : {noItemViewModel.IsControllable}");

            // A permission type whose numeric value is int.MaxValue is treated the same as
            // Operate.
            if ((int) currentLocation.PermissionType == int.MaxValue
                || currentLocation.PermissionType == LocationPermissionType.Operate) {
                Logger.Info("No permission");
                this.noItemViewModel.IsExecutable = false;
                return;
            }

            if (!AppConfig.Instance.Data.GetCurrentConfig().PresetMovieSceneId.IsNullOrEmpty()) {
                Logger.Info("Movie Scene is already created");
                this.noItemViewModel.IsExecutable = false;
                return;
            }

            if (!STModelHelper.IsMovieSceneAvailable()) {
                Logger.Info("Movie Scene can't be created, since TV does not support required picture/sound modes");
                noItemViewModel.IsExecutable = false;
                return;
            }

            if (thingRegisteredLocationId.IsNullOrEmpty()) {
                Logger.Info("TV is not registered as thing.");
                noItemViewModel.IsExecutable = false;
                return;
            }

            // Example: with current location "A" and the screen device registered in "B", the card
            // stays non-executable. It becomes executable only when both ids match.
            if (currentLocation.LocationId != thingRegisteredLocationId) {
                Logger.Info("TV not in same location");
                noItemViewModel.IsExecutable = false;
                return;
            }

            Logger.Info("NoItemCard is executable.");
            noItemViewModel.IsExecutable = true;
        }

        /// <summary>
        /// New groups get the selector's CurrentStyle straight away, so groups created after a
        /// style change still match the others.
        /// </summary>
        private DynamicListGroupViewModel CreateSceneViewModel(string title)
        {
            var viewModel = new DynamicListGroupViewModel {
                HasTitle = true,
                Title = title,
            };
            viewModel.ApplyStyle(sceneStyleSelector.CurrentStyle);

            return viewModel;
        }

        private DynamicListGroupViewModel CreateRoutineViewModel(string title)
        {
            var viewModel = new DynamicListGroupViewModel {
                HasTitle = true,
                Title = title,
            };
            viewModel.ApplyStyle(routineStyleSelector.CurrentStyle);
            return viewModel;
        }

        /// <summary>
        /// Returns the location's scene group and creates it, and the cache entry, if either is
        /// missing. The else branch adds a key known to be absent, so Add cannot collide.
        /// </summary>
        private DynamicListGroupViewModel GetOrAssignScenes(string locationId)
        {
            if (allAutomationViewModels.TryGetValue(locationId, out var automations)) {
                if (automations.ScenesViewModel == null)
                    automations.ScenesViewModel = CreateSceneViewModel(Resources.DREAM_SAC_HEADER_SCENES);

                return automations.ScenesViewModel;
            } else {
                var viewModel = CreateSceneViewModel(Resources.DREAM_SAC_HEADER_SCENES);
                allAutomationViewModels.Add(locationId, new AutomationsByLocation {ScenesViewModel = viewModel});
                return viewModel;
            }
        }

        /// <summary>
        /// Same as GetOrAssignScenes but for routines. A newly created entry has no scene group
        /// until one is assigned.
        /// </summary>
        private DynamicListGroupViewModel GetOrAssignRoutines(string locationId)
        {
            if (allAutomationViewModels.TryGetValue(locationId, out var automations)) {
                if (automations.RoutinesViewModel == null)
                    automations.RoutinesViewModel = CreateRoutineViewModel(Resources.TV_SID_ROUTINES);

                return automations.RoutinesViewModel;
            } else {
                var viewModel = CreateRoutineViewModel(Resources.TV_SID_ROUTINES);
                allAutomationViewModels.Add(locationId, new AutomationsByLocation {RoutinesViewModel = viewModel});
                return viewModel;
            }
        }

        /// <summary>
        /// Looks up by explicit location id and returns false for a null id, an uncached location,
        /// or an entry with no scene group.
        /// </summary>
        private bool TryGetSceneViewModel(string locationId, out DynamicListGroupViewModel sceneViewModel)
        {
            sceneViewModel = null;
            if (locationId == null)
                return false;

            if (allAutomationViewModels.TryGetValue(locationId, out var automations))
                sceneViewModel = automations.ScenesViewModel;

            return sceneViewModel != null;
        }

        private bool TryGetRoutineViewModel(string locationId, out DynamicListGroupViewModel routineViewModel)
        {
            routineViewModel = null;
            if (locationId == null)
                return false;

            if (allAutomationViewModels.TryGetValue(locationId, out var automations))
                routineViewModel = automations.RoutinesViewModel;

            return routineViewModel != null;
        }

        /// <summary>
        /// Uses currentLocation instead of an argument and returns false when no location is
        /// selected or its id is empty.
        /// </summary>
        private bool TryGetCurrentSceneViewModel(out DynamicListGroupViewModel groupViewModel)
        {
            groupViewModel = null;
            if (currentLocation == null || currentLocation.LocationId.IsNullOrEmpty())
                return false;

            if (allAutomationViewModels.TryGetValue(currentLocation.LocationId, out var automations))
                groupViewModel = automations.ScenesViewModel;

            return groupViewModel != null;
        }

        private bool TryGetCurrentRoutineViewModel(out DynamicListGroupViewModel groupViewModel)
        {
            groupViewModel = null;
            if (currentLocation == null || currentLocation.LocationId.IsNullOrEmpty())
                return false;

            if (allAutomationViewModels.TryGetValue(currentLocation.LocationId, out var automations))
                groupViewModel = automations.RoutinesViewModel;

            return groupViewModel != null;
        }

        /// <summary>
        /// Lazy iterator; the lookup only runs when the caller enumerates the result.
        /// </summary>
        private IEnumerable<SceneViewModel> FindScenesWithIcon(SceneIcon icon)
        {
            foreach (var kv in allAutomationViewModels) {
                var sceneViewModel = kv.Value.ScenesViewModel;
                if (sceneViewModel == null)
                    continue;

                foreach (var item in sceneViewModel.Items) {
                    if (item is SceneViewModel viewModel && Equals(viewModel.Icon, icon))
                        yield return viewModel;
                }
            }
        }

        /// <summary>
        /// Computes the order from the current location's groups and syncs the shown collection to
        /// it.
        /// </summary>
        private void UpdateListView()
        {
            Logger.Start();
            var newOrder = CreateNewOrder();
            automationListViewModel.SyncList(newOrder);
            
            Logger.End();
        }

        /// <summary>
        /// Used just before an item is removed, so that the order is computed as if the item were
        /// already gone.
        /// </summary>
        private void UpdateListViewOnRemove(IDynamicItemViewModel itemToRemove)
        {
            Logger.Start();
            var newOrder = CreateNewOrder(itemToRemove);
            automationListViewModel.SyncList(newOrder);
            Logger.End();
        }
        
        /// <summary>
        /// Cache entry for one location; either group may be null.
        /// </summary>
        private class AutomationsByLocation
        {
            public DynamicListGroupViewModel ScenesViewModel { get; set; }
            public DynamicListGroupViewModel RoutinesViewModel { get; set; }
        }

        /// <summary>
        /// Adds the scene group and then the routine group, each only when it has items other than
        /// ignore. If neither qualifies, the no-item card is the only entry. Example: a location
        /// with 1 scene and 0 routines, called with that scene as ignore, yields just the no-item
        /// card.
        /// </summary>
        private List<IDynamicGroupViewModel> CreateNewOrder(IDynamicItemViewModel ignore = null)
        {
            var newOrder = new List<IDynamicGroupViewModel>();
            
            if (TryGetCurrentSceneViewModel(out var scenes)) {
                var items = scenes.Items.Where(item => !Equals(item, ignore)).ToList();
                Logger.Info($"Scene Count : {items.Count}");
                if (items.Count != 0)
                    newOrder.Add(scenes);
            }

            if (TryGetCurrentRoutineViewModel(out var routines)) {
                var items = routines.Items.Where(item => !Equals(item, ignore)).ToList();
                Logger.Info($"current Routines count : {routines.Items.Count}");
                Logger.Info($"Routine Count : {items.Count}");
                if (items.Count != 0)
                    newOrder.Add(routines);
            }

            if (newOrder.IsNullOrEmpty()) {
                Logger.Info($"There are no scenes / routines.");
                newOrder.Add(noItemViewModel);
            }
            
            return newOrder;
        }

        /// <summary>
        /// Enables the policy that the constructor handed to the tab subroutine.
        /// </summary>
        public void StartDispatch()
        {
            this.subroutinePolicy.Enabled = true;
        }
    }
}
