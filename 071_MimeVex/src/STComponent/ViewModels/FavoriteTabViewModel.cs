/*
 * Keeps the favorites tab's visible list of groups in step with app-wide SmartThings events: a
 * summary group, the selected location's favorite scenes and devices, a no-item card and
 * recommendations. Each event is observed on the Tizen context and then posted to the tab's
 * subroutine, whose policy starts disabled and is switched on by StartDispatch. Favorite groups
 * are kept per location id, and UpdateListView rebuilds the visible list from whichever location
 * is current. Change-order mode tracks one group and one item, feeds their grid geometry to a
 * CardMoveControl, moves the item on request, and sends the final order in the background,
 * re-sorting the group if that request fails.
 */
using Newtonsoft.Json.Linq;
using MimeVex.STComponent.DynamicList.Common;
using MimeVex.STComponent.DynamicList.ViewModel;
using MimeVex.STComponent.ViewModels.Action;
using System.Collections.Generic;
using MimeVex.STComponent.ViewModels.Generals;
using MimeVex.STComponent.ViewModels.Items;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using static MimeVex.STComponent.Utility.CollectionHelper;
using System.Threading.Tasks;
using static MimeVex.Style.AppStyle;
using System.ComponentModel;
using MimeVex.STComponent.Utility;
using RendaVan.Event;
using System.Reactive.Linq;
using System.Reactive.Observable.Aliases;
using System.Collections;
using MimeVex.STComponent.ViewModels;
using RendaVan.Common;
using RendaVan.STViewModel;
using System.Collections.ObjectModel;
using ZenlaLix.Enum.Things;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using MimeVex.Utility.Subroutine;
using System.Reactive.Concurrency;
using Tizen.Applications;

namespace MimeVex.STComponent.ViewModels
{
    /// <summary>
    /// Component View Model
    /// </summary>
    internal class FavoriteTabViewModel : IDisposable
    {
        /// <summary>
        /// Bundles the Tizen context, a new-thread scheduler and the subroutine. The same instance
        /// is handed to the summary and recommend view models, so they share this tab's
        /// dispatching.
        /// </summary>
        private TabSynchronizationContext tabContext;

        /// <summary>
        /// Dispose flags.
        /// </summary>
        private bool disposedValue;
        /// <summary>
        /// Tizen Main Thread Context.
        /// </summary>
        private TizenSynchronizationContext context => tabContext.TizenContext;
        /// <summary>
        /// Used only with SubscribeOn, so subscription setup for most event streams runs off the
        /// Tizen thread.
        /// </summary>
        private NewThreadScheduler scheduler => tabContext.Scheduler;
        /// <summary>
        /// The constructor assigns this exact instance as the subroutine's policy. Setting Enabled
        /// in StartDispatch therefore changes the policy the subroutine already holds.
        /// </summary>
        private SubroutinePolicy subroutinePolicy = new SubroutinePolicy { Enabled = false };

        /// <summary>
        /// Dispose container.
        /// </summary>
        private DisposeBag disposeBag = new DisposeBag();

        /// <summary>
        /// Component Implementation ViewModels
        /// </summary>
        public IViewModelAction LaunchBixbyVoice { get; set; } = new ActionLaunchBixbyVoice();

        /// <summary>
        /// Holds the grid context of the item being moved: item sizes, column count and current
        /// index. GetMoveIndex derives a target index from that context, so the context must be
        /// refreshed whenever the group's items change.
        /// </summary>
        private CardMoveControl changeOrderControl = new CardMoveControl();

        /// <summary>
        /// Bound list of groups. UpdateListView edits it in place by inserting and removing, and
        /// never replaces it, so observers get incremental collection notifications.
        /// </summary>
        private ObservableCollection<IDynamicGroupViewModel> favoriteListViewModel = new ObservableCollection<IDynamicGroupViewModel>();

        /// <summary>
        /// Favorite groups keyed by location id. Entries are created lazily by GetOrAssignFavorites
        /// and are only dropped when the account changes. Groups for locations that are not
        /// selected stay here and keep receiving updates and styles.
        /// </summary>
        private Dictionary<string, FavoritesByLocation> allFavoriteViewModels = new Dictionary<string, FavoritesByLocation>();

        /// <summary>
        /// Raised by OnUpdateChangeOrderItem each time the moving group or item is set, including
        /// (null, null) when the mode ends.
        /// </summary>
        public delegate void ChangeOrderItemChangedCallback(IDynamicGroupViewModel group, IFavoriteViewModel item);
        /// <summary>
        /// Explicit accessors that forward to the private delegate field, which
        /// OnUpdateChangeOrderItem invokes.
        /// </summary>
        public event ChangeOrderItemChangedCallback ChangeOrderItemChanged
        {
            add
            {
                changeOrderItemChangedCallback += value;
            }
            remove
            {
                changeOrderItemChangedCallback -= value;
            }
        }

        /// <summary>
        /// Raised after the grid context of the moving item has been recomputed because its group's
        /// collection changed.
        /// </summary>
        public delegate void ChangeOrderContextUpdatedCallback();
        /// <summary>
        /// Explicit accessors over the delegate field invoked from OnObservableCollectionChanged.
        /// </summary>
        public event ChangeOrderContextUpdatedCallback ChangeOrderContextUpdated
        {
            add
            {
                changeOrderContextUpdated += value;
            }
            remove
            {
                changeOrderContextUpdated -= value;
            }
        }

        private ChangeOrderItemChangedCallback changeOrderItemChangedCallback;
        private ChangeOrderContextUpdatedCallback changeOrderContextUpdated;

        /// <summary>
        /// Change-order mode is on only while both this and changeOrderingItem are non-null. Both
        /// are set together through OnUpdateChangeOrderItem, which also moves the collection
        /// subscription.
        /// </summary>
        private IDynamicGroupViewModel changeOrderingGroup = null;
        private IFavoriteViewModel changeOrderingItem = null;

        /// <summary>
        /// Null until a location is selected or a favorite cache arrives, and reset to null on
        /// every account change. While it is null, UpdateListView shows the no-item card.
        /// </summary>
        private Location currentSelectedLocation = null;
        /// <summary>
        /// Last account reported by UserAccountStateChanged. UpdateNoItemExecutable reads its
        /// LoginId to detect the signed-out state.
        /// </summary>
        private UserAccount userAccount;
        /// <summary>
        /// Style sources for the device and scene groups. Their PropertyChanged handlers push
        /// CurrentStyle to every location's groups.
        /// </summary>
        private DynamicListGroupStyleSelector favoriteDeviceStyleSelector;
        private DynamicListGroupStyleSelector favoriteSceneStyleSelector;
        private NoItemViewModel noItemViewModel;
        private FavoriteTabSummaryViewModel summaryViewModels;
        private FavoriteTabRecommendViewModel recommendedViewModel;

        /// <summary>
        /// The order of steps matters. Sub view models and selectors are created first because
        /// InitializeEvents attaches handlers to them and passes them around. The first list build
        /// is then posted to the subroutine rather than run directly.
        /// </summary>
        public FavoriteTabViewModel(TizenSynchronizationContext context)
        {
            // The subroutine receives the policy field, so its Enabled flag can later be toggled
            // through subroutinePolicy.
            tabContext = new TabSynchronizationContext(context, new NewThreadScheduler())
            {
                Subroutine = { Policy = subroutinePolicy }
            };
            InitializeProperty();
            InitializeEvents();
            InitializeListViewModel();
        }

        /// <summary>
        /// Each sub-object goes into disposeBag, so a single Dispose call releases them together
        /// with the event subscriptions.
        /// </summary>
        private void InitializeProperty()
        {
            favoriteDeviceStyleSelector = new DynamicListGroupStyleSelector();
            disposeBag.Add(favoriteDeviceStyleSelector);
            favoriteSceneStyleSelector = new DynamicListGroupStyleSelector();
            disposeBag.Add(favoriteSceneStyleSelector);
            noItemViewModel = new NoItemViewModel(NoCardType.Favorite);
            disposeBag.Add(noItemViewModel);
            summaryViewModels = new FavoriteTabSummaryViewModel(tabContext);
            disposeBag.Add(summaryViewModels);
            recommendedViewModel = new FavoriteTabRecommendViewModel(tabContext);
            disposeBag.Add(recommendedViewModel);
        }

        private void InitializeEvents()
        {
            Logger.Start();
            var viewModel = SmartThingsViewModel.GetInstance();

            // No SubscribeOn here, unlike the other streams. Any account change discards all
            // per-location groups and the current location, so nothing from the previous account
            // stays visible.
            disposeBag.Add(viewModel.UserAccountStateChanged
                .ObserveOn(context)
                .Subscribe(account =>
                {
                    tabContext.Subroutine.Post(() =>
                    {
                        // Clearing the location first makes UpdateListView fall into its
                        // no-favorites branch until a new location or cache arrives.
                        currentSelectedLocation = null;
                        allFavoriteViewModels.Clear();
                        userAccount = account;
                        UpdateListView();
                        UpdateNoItemExecutable();
                    });
                }));

            // The handler is not wrapped in Post, because OnFavoriteCacheLoaded posts its own two
            // work items in order.
            disposeBag.Add(viewModel.FavoriteCacheListLoaded
                .SubscribeOn(scheduler)
                .ObserveOn(context)
                .Subscribe(arg => OnFavoriteCacheLoaded(arg.Item1, arg.Item2)));

            disposeBag.Add(viewModel.DeviceIconDownloaded
                .SubscribeOn(scheduler)
                .ObserveOn(context)
                .Subscribe(icon =>
                {
                    tabContext.Subroutine.Post(() =>
                    {
                        Logger.Debug($"Device icon downloaded : {icon}");
                        // Every device view model across all locations whose DeviceId matches the
                        // icon gets the new icon, not only those on screen.
                        FindDeviceWithIcon(icon).ForEach(device => device.Icon = icon);
                    });
                }));

            disposeBag.Add(viewModel.SceneIconDownloaded
                .SubscribeOn(scheduler)
                .ObserveOn(context)
                .Subscribe(icon =>
                {
                    tabContext.Subroutine.Post(() =>
                    {
                        Logger.Debug($"Scene icon downloaded : {icon}");
                        FindSceneWithIcon(icon).ForEach(scene => scene.Icon = icon);
                    });
                }));

            // Map turns a null interaction into a null location. The null then flows on and is
            // treated as a real change if a location was selected.
            disposeBag.Add(viewModel.LocationSelected
                .SubscribeOn(scheduler)
                .Map(interaction => interaction?.Arg)
                .ObserveOn(context)
                .Subscribe(selectedLocation =>
                {
                    tabContext.Subroutine.Post(() =>
                    {
                        Logger.Info($"Selected location : {selectedLocation}");
                        // object.Equals tolerates null on either side. Repeating the same
                        // selection causes no rebuild.
                        if (!object.Equals(currentSelectedLocation, selectedLocation))
                        {
                            Logger.Info($"current location has been changed to {selectedLocation} from {currentSelectedLocation}");
                            currentSelectedLocation = selectedLocation;
                            // With a null location the conditional access gives null, which is not
                            // equal to READ_ONLY, so the card is marked controllable.
                            noItemViewModel.IsControllable = currentSelectedLocation?.PermissionType != LocationPermissionType.READ_ONLY;
                            UpdateListView();
                            UpdateNoItemExecutable();
                        }
                    });
                }));

            disposeBag.Add(viewModel.FavoriteRegistrationStateChanged
                .SubscribeOn(scheduler)
                .ObserveOn(context)
                .Subscribe(list =>
                {
                    tabContext.Subroutine.Post(() =>
                    {
                        // Every change in the batch is applied before one rebuild. UpdateListView
                        // is not called once per favorite.
                        list.ForEach(FavoriteChanged);
                        UpdateListView();
                    });
                }));

            // Only CHANGED events pass the filter. Device additions and removals reach this tab
            // only through favorite registration events.
            disposeBag.Add(viewModel.DeviceRegistrationStateChanged
                .SubscribeOn(scheduler)
                .Filter(changed => changed.ChangeState == STElementChangeState.CHANGED)
                .ObserveOn(context)
                .Subscribe(changed =>
                {
                    tabContext.Subroutine.Post(() =>
                    {
                        Logger.Info($"changed : {changed}");
                        UpdateItem(changed.Device);
                        UpdateListView();
                        UpdateNoItemExecutable();
                    });
                }));

            disposeBag.Add(viewModel.SceneRegistrationStateChanged
                .SubscribeOn(scheduler)
                .Filter(changed => changed.ChangeState == STElementChangeState.CHANGED)
                .ObserveOn(context)
                .Subscribe(changed =>
                {
                    tabContext.Subroutine.Post(() =>
                    {
                        Logger.Debug($"changed : {changed}");
                        UpdateItem(changed.Scene);
                        UpdateListView();
                        UpdateNoItemExecutable();
                    });
                }));

            disposeBag.Add(viewModel.DeviceStatusChanged
                .SubscribeOn(scheduler)
                .ObserveOn(context)
                .Subscribe(device =>
                {
                    tabContext.Subroutine.Post(() =>
                    {
                        Logger.Debug($"Device status changed : {device.Name}({device.DeviceId}), state : {device.StateText}");
                        // The state text is rewritten before the device is synced into its
                        // favorite view model, so the rewritten text is what gets shown.
                        device.StateText = MimeVex.Utility.TextTool.UpdateStateText(device.StateText);
                        UpdateItem(device);
                        UpdateListView();
                        UpdateNoItemExecutable();
                    });
                }));

            // No SubscribeOn for this stream. Delivery is only moved to the Tizen context before
            // posting.
            disposeBag.Add(viewModel.CameraStreamingUrlLoaded
                .ObserveOn(context)
                .Subscribe(streamingUrlInfo =>
                {
                    tabContext.Subroutine.Post(() =>
                    {
                        OnCameraStreamingURLLoaded(streamingUrlInfo);
                    });
                }));

            // Selector and sub view model notifications arrive as plain PropertyChanged calls, not
            // through the subroutine.
            favoriteDeviceStyleSelector.PropertyChanged += OnFavoriteDeviceStyleChanged;
            favoriteSceneStyleSelector.PropertyChanged += OnFavoriteSceneStyleChanged;
            summaryViewModels.PropertyChanged += OnSubViewModelPropertyChanged;
            recommendedViewModel.PropertyChanged += OnSubViewModelPropertyChanged;
        }

        /// <summary>
        /// Searches only the groups currently in FavoriteListViewModel, so cameras in locations
        /// that are not displayed are not updated. The ToList call fixes the matches before the URL
        /// is assigned.
        /// </summary>
        private void OnCameraStreamingURLLoaded(CameraStreamingUrlInfo streamingInfo)
        {
            Logger.Info($"Streaming Info: {streamingInfo}");

            if (streamingInfo == null)
            {
                Logger.Error("Streaming Info is null.");
                return;
            }

            FavoriteListViewModel
                .SelectMany(group => group.Items)
                .WhereTypeIs<CommonDeviceViewModel>()
                .Where(vm => vm.DeviceId == streamingInfo.DeviceId)
                .Where(vm => vm.Data?.DeviceType == DeviceType.CAMERA)
                .ToList()
                .ForEach(vm => vm.CameraStreamingUrl = streamingInfo);
        }

        /// <summary>
        /// Runs as a subroutine iterator. It yields after each item is added, so a large cache is
        /// spread over many steps, and it calls UpdateListView after every item so the list fills
        /// in progressively. Only the types present in the cache have their lists cleared, and
        /// types TryGetList rejects are skipped.
        /// </summary>
        private IEnumerator LoadCache(Dictionary<string, Dictionary<FavoriteType, List<Favorite>>> allFavorites)
        {
            var currentDeviceId = VconfTool.GetLoginedScreenDeviceId();
            Logger.Info("current device : " + currentDeviceId);

            foreach (var (locationId, favoritesByType) in allFavorites)
            {
                var favoriteByLocation = GetOrAssignFavorites(locationId);
                foreach (var (type, favorites) in favoritesByType)
                {
                    if (favoriteByLocation.TryGetList(type, out ObservableCollection<IDynamicItemViewModel> list))
                    {
                        list.Clear();
                        // Drops a favorite whose member is the device this screen is logged in as,
                        // then keeps only the first favorite per MemberId. Example: [A(member m1),
                        // B(member m1), C(self device)] becomes just [A].
                        var viewModels = favorites
                            .Where(favorite => !(favorite.Member is Device device) || device.DeviceId != currentDeviceId)
                            .Distinct(new FavoriteMemberEqualityComparer())
                            .Select(favorite => ViewModelConverter.Convert(favorite));

                        foreach (var favoriteVm in viewModels)
                        {
                            Logger.Info($"load favorite from cache : {favoriteVm.FavoriteData}");
                            list.Add(favoriteVm);
                            UpdateListView();
                            yield return null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Posts two work items in sequence. The location is set first, so the UpdateListView calls
        /// inside LoadCache already target the new location. Unlike the LocationSelected handler,
        /// this dereferences the location without a null check.
        /// </summary>
        private void OnFavoriteCacheLoaded(Location newLocation, Dictionary<string, Dictionary<FavoriteType, List<Favorite>>> allFavorites)
        {
            tabContext.Subroutine.Post(() =>
            {
                Logger.Info($"current location has been changed to {newLocation} from {currentSelectedLocation}");
                currentSelectedLocation = newLocation;
                noItemViewModel.IsControllable = currentSelectedLocation.PermissionType != LocationPermissionType.READ_ONLY;
            });
            tabContext.Subroutine.Post(LoadCache(allFavorites));
        }

        private void InitializeListViewModel()
        {
            // Posted like all other updates. At this point no location is set, so the first build
            // shows the no-item card plus any non-empty summary or recommend group.
            tabContext.Subroutine.Post(UpdateListView);
        }

        /// <summary>
        /// Standard dispose pattern. Only the managed path disposes the bag, and disposedValue
        /// makes repeated calls do nothing.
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

        public bool IsChangeOrderMode()
        {
            return changeOrderingGroup != null && changeOrderingItem != null;
        }

        /// <summary>
        /// Searches only the visible groups and takes the first item whose MemberId matches. The
        /// control context is filled before the mode switches, so CanChangeOrder works right away.
        /// If nothing matches, it returns false and leaves any current mode as it was.
        /// </summary>
        public bool SetChangeOrderMode(string memberId)
        {
            foreach (var group in favoriteListViewModel)
            {
                foreach (var item in group.Items)
                {
                    if (item is IFavoriteViewModel favoriteModel &&
                        favoriteModel.MemberId == memberId)
                    {
                        changeOrderControl.UpdateContext(
                            group.Items.Select(i => i.GridSize),
                            group.ColumnCount,
                            group.Items.IndexOf(favoriteModel));

                        OnUpdateChangeOrderItem(group, favoriteModel);

                        Logger.Info($"setting change order mode: member[{memberId}]");

                        return true;
                    }
                }
            }

            Logger.Error($"failed to find member: [{memberId}]");

            return false;
        }
        /// <summary>
        /// Sends the current on-screen order of the moving group for the selected location. Null
        /// FavoriteData entries are skipped. If the moving group is neither the scenes nor the
        /// devices group, nothing is sent but the mode is still cleared. Without a current location
        /// entry, the mode is left on.
        /// </summary>
        public void SubmitChangeOrder()
        {
            Logger.Start();
            // The conditional access yields null for a missing location, and null == false is
            // false, so the branch needs a location with a non-empty id.
            if (currentSelectedLocation?.LocationId.IsNullOrEmpty() == false &&
                TryGetCurrentFavorites(out FavoritesByLocation favorites))
            {
                if (favorites.DevicesViewModel == changeOrderingGroup)
                {
                    Logger.Info("Submiting new favorite device order");
                    var newFavorites = favorites.DevicesViewModel.List
                        .WhereTypeIs<IFavoriteViewModel>()
                        .Select(favorite => favorite.FavoriteData)
                        .Where(favorite => favorite != null)
                        .ToList();

                    RequestFavoriteChangeOrder(favorites.DevicesViewModel, newFavorites, FavoriteType.DEVICE, currentSelectedLocation.LocationId);
                }
                else if (favorites.ScenesViewModel == changeOrderingGroup)
                {
                    Logger.Info("Submiting new favorite scene order");
                    var newFavorites = favorites.ScenesViewModel.List
                        .WhereTypeIs<IFavoriteViewModel>()
                        .Select(fav => fav.FavoriteData)
                        .Where(fav => fav != null)
                        .ToList();

                    RequestFavoriteChangeOrder(favorites.ScenesViewModel, newFavorites, FavoriteType.SCENE, currentSelectedLocation.LocationId);
                }
                // This runs right after the background request has been started, so the mode is
                // usually already off by the time the request finishes.
                OnUpdateChangeOrderItem(null, null);
            }
            Logger.End();
        }

        /// <summary>
        /// Fire-and-forget on the thread pool. On success the moved order is simply kept. On a
        /// false result, SortGroup is posted back to the Tizen context to restore align-order
        /// sorting, and that sort usually takes the full-sort branch because the mode has already
        /// ended.
        /// </summary>
        private void RequestFavoriteChangeOrder(IDynamicGroupViewModel group, IEnumerable<Favorite> favorites, FavoriteType type, string location)
        {
            _ = Task.Run(async () =>
            {
                var result = await SmartThingsViewModel.GetInstance().SetFavoritesOrderAsync(favorites, type, location);
                Logger.Info($"favorite change request complete: {result}");
                if (!result)
                {
                    context.Post(_ =>
                    {
                        SortGroup(group);
                    }, null);
                }
            });
        }

        /// <summary>
        /// The group is kept in old because clearing the mode nulls changeOrderingGroup. Clearing
        /// happens before sorting so SortGroup takes the full align-order branch instead of keeping
        /// the cancelled item in place.
        /// </summary>
        public void CancelChangeOrder()
        {
            Logger.Start();
            if (changeOrderingGroup == null)
            {
                Logger.Error("No ordering group");
                return;
            }

            Logger.Info("Canceling change order");
            IDynamicGroupViewModel old = changeOrderingGroup;
            OnUpdateChangeOrderItem(null, null);
            SortGroup(old);
            Logger.End();
        }

        /// <summary>
        /// Only ObservableCollection item lists are sorted; other list types are just logged. While
        /// the group is in change-order mode, the moving item stays where it is.
        /// </summary>
        private void SortGroup(IDynamicGroupViewModel vm)
        {
            if (vm.Items is ObservableCollection<IDynamicItemViewModel> observableVm)
            {
                if (vm == changeOrderingGroup)
                {
                    SortOnChangeOrderMode(observableVm);
                }
                else
                {
                    observableVm.Sort(new FavoriteOrderComparer());
                }
            }
            else
            {
                Logger.Error($"Unsupported sorting type: {vm.Items.GetType()}");
            }
        }
        /// <summary>
        /// Sorts every other item by align order and puts the moving item back at its current
        /// index. Example: [C(3), A(1), X(moving), B(2)] with X at 2 becomes [A, B, X, C]. It
        /// returns without changes if the item is no longer in the list.
        /// </summary>
        private void SortOnChangeOrderMode(ObservableCollection<IDynamicItemViewModel> items)
        {
            var position = items.IndexOf(changeOrderingItem);
            if (position < 0)
            {
                Logger.Error("Unexpected view model state");
                return;
            }

            var tempList = items.Where(i => i != changeOrderingItem).ToList();
            tempList.Sort(new FavoriteOrderComparer());
            tempList.Insert(position, changeOrderingItem);
            // Applies the computed order to the existing observable collection, so bound views see
            // it reordered rather than replaced.
            items.SortTo(tempList);
        }

        /// <summary>
        /// Moves the CollectionChanged subscription from the old group to the new one, so at most
        /// one group is watched. Passing nulls removes the subscription and ends the mode, and
        /// listeners are notified in both cases.
        /// </summary>
        private void OnUpdateChangeOrderItem(IDynamicGroupViewModel group, IFavoriteViewModel item)
        {
            if (changeOrderingGroup?.Items is ObservableCollection<IDynamicItemViewModel> oldCollection)
            {
                oldCollection.CollectionChanged -= OnObservableCollectionChanged;
            }

            changeOrderingGroup = group;
            changeOrderingItem = item;

            if (changeOrderingGroup?.Items is ObservableCollection<IDynamicItemViewModel> newCollection)
            {
                newCollection.CollectionChanged += OnObservableCollectionChanged;
            }

            changeOrderItemChangedCallback?.Invoke(group, item);
        }

        /// <summary>
        /// Any add, remove or move in the watched group can shift the moving item, so the control's
        /// context is rebuilt with its new index. If the item has vanished, the context is left
        /// untouched.
        /// </summary>
        private void OnObservableCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            Logger.Start();
            if (changeOrderingGroup != null && sender == changeOrderingGroup.Items)
            {
                int position = changeOrderingGroup.Items.IndexOf(changeOrderingItem);
                if (position < 0)
                {
                    return;
                }
                changeOrderControl.UpdateContext(
                    changeOrderingGroup.Items.Select(i => i.GridSize),
                    changeOrderingGroup.ColumnCount,
                    position);

                changeOrderContextUpdated?.Invoke();
            }
            Logger.End();
        }

        /// <summary>
        /// Returns false when there is no mode, when the item is no longer in its group, or when
        /// the control's target index equals the current one.
        /// </summary>
        public bool CanChangeOrder(CardMoveDirection direction)
        {
            if (changeOrderingGroup == null || changeOrderingItem == null)
            {
                return false;
            }

            var current = changeOrderingGroup.Items.IndexOf(changeOrderingItem);

            if (current < 0)
            {
                return false;
            }

            var target = changeOrderControl.GetMoveIndex(direction);

            if (current == target)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Repeats the CanChangeOrder checks before moving. On an ObservableCollection, Move raises
        /// CollectionChanged, which refreshes the control context through
        /// OnObservableCollectionChanged. The remove-and-insert path is used for other list types,
        /// which have no such subscription, so their context is not refreshed.
        /// </summary>
        public void ChangeOrder(CardMoveDirection direction)
        {
            if (changeOrderingGroup == null ||
                changeOrderingItem == null)
            {
                return;
            }

            var current = changeOrderingGroup.Items.IndexOf(changeOrderingItem);
            if (current < 0)
            {
                return;
            }

            var target = changeOrderControl.GetMoveIndex(direction);
            if (current == target)
            {
                return;
            }

            if (changeOrderingGroup.Items is ObservableCollection<IDynamicItemViewModel> list)
            {
                list.Move(current, target);
            }
            else
            {
                var item = changeOrderingGroup.Items[current];
                changeOrderingGroup.Items.RemoveAt(current);
                changeOrderingGroup.Items.Insert(target, item);
            }
        }

        /// <summary>
        /// Exposes the same ObservableCollection that UpdateListView edits, typed as IList.
        /// </summary>
        public IList<IDynamicGroupViewModel> FavoriteListViewModel
        {
            get
            {
                return favoriteListViewModel;
            }
        }

        /// <summary>
        /// The setter goes to the selector. Its PropertyChanged then pushes CurrentStyle to the
        /// device groups of every location.
        /// </summary>
        public Style.AppStyle.DynamicListGroupStyle FavoriteListDeviceStyle
        {
            set
            {
                favoriteDeviceStyleSelector.Style = value;
            }
            get
            {
                return favoriteDeviceStyleSelector.Style;
            }
        }

        public Style.AppStyle.DynamicListGroupStyle FavoriteListSceneStyle
        {
            set
            {
                favoriteSceneStyleSelector.Style = value;
            }
            get
            {
                return favoriteSceneStyleSelector.Style;
            }
        }

        /// <summary>
        /// Uses CurrentStyle rather than Style, and applies it to all stored locations so switching
        /// location shows the same look. The values are copied to a list before the loop.
        /// </summary>
        private void OnFavoriteDeviceStyleChanged(object sender, PropertyChangedEventArgs e)
        {
            var currentStyle = favoriteDeviceStyleSelector.CurrentStyle;

            allFavoriteViewModels
                .Select(kv => kv.Value)
                .ToList()
                .ForEach(loc => loc.DevicesViewModel.ApplyStyle(currentStyle));
        }

        private void OnFavoriteSceneStyleChanged(object sender, PropertyChangedEventArgs e)
        {
            var currentStyle = favoriteSceneStyleSelector.CurrentStyle;

            allFavoriteViewModels
                .Select(kv => kv.Value)
                .ToList()
                .ForEach(loc => loc.ScenesViewModel.ApplyStyle(currentStyle));
        }

        /// <summary>
        /// Only a Count change triggers a rebuild, which is enough to add or remove the summary or
        /// recommend group when it gains its first item or loses its last.
        /// </summary>
        private void OnSubViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Count")
            {
                UpdateListView();
            }
        }

        /// <summary>
        /// Updates the first favorite view model, across all locations, whose Data equals the
        /// device or scene, and then stops. Devices are synced through ViewModelConverter, while
        /// scenes get their Data replaced. Selectables that are neither a Device nor a Scene are
        /// ignored.
        /// </summary>
        private void UpdateItem(IFavoriteSelectable selectable)
        {
            switch (selectable)
            {
                case Device deviceData:
                    foreach (var list in allFavoriteViewModels)
                    {
                        foreach (var item in list.Value.DevicesViewModel.Items)
                        {
                            if (item is CommonDeviceViewModel vm &&
                                vm.Data?.Equals(deviceData) == true)
                            {
                                Logger.Info($"Favorite Device update : {deviceData.Name}({deviceData.DeviceId}), state : {deviceData.StateText}");
                                ViewModelConverter.Sync(vm, deviceData);
                                return;
                            }
                        }
                    }
                    Logger.Debug($"Not in favorite: {deviceData.DeviceId}");
                    break;
                case Scene sceneData:
                    foreach (var list in allFavoriteViewModels)
                    {
                        foreach (var item in list.Value.ScenesViewModel.Items)
                        {
                            if (item is SceneViewModel vm &&
                                vm.Data?.Equals(sceneData) == true)
                            {
                                Logger.Info($"Favorite Scene update : {sceneData}");
                                vm.Data = sceneData;
                                return;
                            }
                        }
                    }
                    Logger.Debug($"Not in favoirte: {sceneData.SceneId}");
                    break;
            }
        }

        /// <summary>
        /// Finds the favorite by FavoriteId in the group matching its type and syncs it. The group
        /// is re-sorted only when AlignOrder changed; for example, an order moving from 2 to 0
        /// triggers SortGroup. An unsupported type stops the whole search on the first location.
        /// </summary>
        private void UpdateItem(Favorite favorite)
        {
            foreach (var list in allFavoriteViewModels)
            {
                IDynamicGroupViewModel groupVm;

                switch (favorite.FavoriteType)
                {
                    case FavoriteType.DEVICE:
                        groupVm = list.Value.DevicesViewModel;
                        break;
                    case FavoriteType.SCENE:
                        groupVm = list.Value.ScenesViewModel;
                        break;
                    default:
                        groupVm = null;
                        break;
                }

                if (groupVm == null)
                {
                    Logger.Error($"Unsupported favorite type: {favorite.FavoriteType}");
                    return;
                }

                foreach (var item in groupVm.Items)
                {
                    if (item is IFavoriteViewModel vm &&
                        vm.FavoriteId == favorite.FavoriteId)
                    {
                        var order = vm.AlignOrder;
                        ViewModelConverter.Sync(vm, favorite);

                        if (order != vm.AlignOrder)
                        {
                            SortGroup(groupVm);
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Rejects a FavoriteId that is already present. It also skips the device this screen is
        /// logged in as, the same rule LoadCache applies. New items are appended at the end without
        /// sorting.
        /// </summary>
        private void AddItem(Favorite favorite, ObservableCollection<IDynamicItemViewModel> list)
        {
            foreach (IDynamicItemViewModel item in list)
            {
                if (item is IFavoriteViewModel vm &&
                    vm.FavoriteId == favorite.FavoriteId)
                {
                    Logger.Error($"favorite already added: {favorite.MemberId}");
                    return;
                }
            }

            Logger.Info($"adding: {favorite}");

            var selfDeviceId = VconfTool.GetLoginedScreenDeviceId();
            Logger.Info("self device : " + selfDeviceId);

            var memberDevice = favorite.Member as Device;
            if (memberDevice == null || memberDevice.DeviceId != selfDeviceId)
            {
                Logger.Info($"{favorite} has been added to the List");
                list.Add(ViewModelConverter.Convert(favorite));
            }
        }

        /// <summary>
        /// If the removed item is the one being moved, change-order mode is cancelled first, which
        /// also re-sorts the group. That way the mode never points at an item that is gone. The
        /// method returns right after removing, so the loop never continues over the modified list.
        /// </summary>
        private void RemoveItem(Favorite favorite, ObservableCollection<IDynamicItemViewModel> list)
        {
            foreach (IDynamicItemViewModel item in list)
            {
                if (item is IFavoriteViewModel vm &&
                    vm.FavoriteId == favorite.FavoriteId)
                {
                    if (vm == changeOrderingItem)
                    {
                        CancelChangeOrder();
                    }
                    list.Remove(vm);
                    return;
                }
            }
        }

        /// <summary>
        /// ADDED creates a location entry when none exists. REMOVED only touches existing entries.
        /// CHANGED syncs member data without changing list membership.
        /// </summary>
        private void FavoriteChanged(ChangedFavorite changed)
        {
            Logger.Info($"changed : {changed}");
            switch (changed.ChangeState)
            {
                case STElementChangeState.ADDED:
                    // Favorite types that TryGetList does not map are dropped without being added.
                    if (GetOrAssignFavorites(changed.Favorite.LocationId).TryGetList(changed.Favorite.FavoriteType, out ObservableCollection<IDynamicItemViewModel> addedFavs))
                    {
                        AddItem(changed.Favorite, addedFavs);
                    }
                    break;
                case STElementChangeState.CHANGED:
                    UpdateItem(changed.Favorite.Member);
                    break;
                case STElementChangeState.REMOVED:
                    if (TryGetFavorites(changed.Favorite.LocationId, out FavoritesByLocation location) &&
                        location.TryGetList(changed.Favorite.FavoriteType, out ObservableCollection<IDynamicItemViewModel> removedFavs))
                    {
                        RemoveItem(changed.Favorite, removedFavs);
                    }
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// New groups get the selectors' current styles here, because the style handlers only reach
        /// locations that already exist when the style changes.
        /// </summary>
        private FavoritesByLocation GetOrAssignFavorites(string locationId)
        {
            if (allFavoriteViewModels.TryGetValue(locationId, out FavoritesByLocation found))
            {
                return found;
            }
            var created = new FavoritesByLocation();
            allFavoriteViewModels.Add(locationId, created);
            created.ScenesViewModel.ApplyStyle(favoriteSceneStyleSelector.CurrentStyle);
            created.DevicesViewModel.ApplyStyle(favoriteDeviceStyleSelector.CurrentStyle);
            return created;
        }

        private bool TryGetFavorites(string locationId, out FavoritesByLocation favorites)
        {
            return allFavoriteViewModels.TryGetValue(locationId, out favorites);
        }

        /// <summary>
        /// Fails when there is no location, when its id is null, or when no favorites have been
        /// stored for it yet.
        /// </summary>
        private bool TryGetCurrentFavorites(out FavoritesByLocation favorites)
        {
            if (currentSelectedLocation == null || currentSelectedLocation.LocationId == null)
            {
                Logger.Error("currentSelectedLocation is null or " + currentSelectedLocation?.LocationId);
                favorites = null;
                return false;
            }

            return TryGetFavorites(currentSelectedLocation.LocationId, out favorites);
        }

        /// <summary>
        /// Two favorites are treated as equal when their MemberId matches, whatever their
        /// FavoriteId. Distinct in LoadCache uses this to drop repeated members.
        /// </summary>
        private class FavoriteMemberEqualityComparer : IEqualityComparer<Favorite>
        {
            public bool Equals(Favorite x, Favorite y)
            {
                return x.MemberId == y.MemberId;
            }

            public int GetHashCode([DisallowNull] Favorite obj)
            {
                return obj.MemberId.GetHashCode();
            }
        }

        /// <summary>
        /// Sorts by ascending AlignOrder, and items that are not favorites get -1 so they come
        /// first. Example: orders 3 and 1 give 2, so the order-1 item comes first.
        /// </summary>
        private class FavoriteOrderComparer : IComparer<IDynamicItemViewModel>
        {
            public int Compare([AllowNull] IDynamicItemViewModel x, [AllowNull] IDynamicItemViewModel y)
            {
                var aFavorite = x as IFavoriteViewModel;
                var a = aFavorite == null ? -1 : aFavorite.AlignOrder;

                var bFavorite = y as IFavoriteViewModel;
                var b = bFavorite == null ? -1 : bFavorite.AlignOrder;

                return a - b;
            }
        }

        /// <summary>
        /// Lazy iterator over the device groups of every location. Matching is by DeviceId, so one
        /// icon can update several view models.
        /// </summary>
        private IEnumerable<CommonDeviceViewModel> FindDeviceWithIcon(DeviceIcon icon)
        {
            foreach (var kvPair in allFavoriteViewModels)
            {
                foreach (var iter in kvPair.Value.DevicesViewModel.Items)
                {
                    if (iter is CommonDeviceViewModel deviceVm &&
                        deviceVm.Data.DeviceId == icon.DeviceId)
                    {
                        yield return deviceVm;
                    }
                }
            }
        }

        /// <summary>
        /// Same lazy search over scene groups, matching on IconId rather than scene id.
        /// </summary>
        private IEnumerable<SceneViewModel> FindSceneWithIcon(SceneIcon icon)
        {
            foreach (var kvPair in allFavoriteViewModels)
            {
                foreach (var iter in kvPair.Value.ScenesViewModel.Items)
                {
                    if (iter is SceneViewModel sceneVm &&
                        sceneVm.IconId == icon.IconId)
                    {
                        yield return sceneVm;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the desired order: summary if it has items, then scenes, then devices. The
        /// no-item card is added when there is no current favorites entry or both groups are empty,
        /// and recommendations come last if they have items. The bound list is then edited in place
        /// to match.
        /// </summary>
        private void UpdateListView()
        {
            Logger.Start();
            List<IDynamicGroupViewModel> newList = new List<IDynamicGroupViewModel>();

            if (summaryViewModels.Items.Count != 0)
            {
                newList.Add(summaryViewModels);
            }

            if (TryGetCurrentFavorites(out FavoritesByLocation favoritesByLocation))
            {
                Logger.Info($"Favorite Scene Count [{favoritesByLocation.ScenesViewModel.Items.Count}]");
                if (favoritesByLocation.ScenesViewModel.Items.Count != 0)
                {
                    newList.Add(favoritesByLocation.ScenesViewModel);
                }

                Logger.Info($"Favorite Device Count [{favoritesByLocation.DevicesViewModel.Items.Count}]");
                if (favoritesByLocation.DevicesViewModel.Items.Count != 0)
                {
                    newList.Add(favoritesByLocation.DevicesViewModel);
                }

                if (favoritesByLocation.ScenesViewModel.Items.Count == 0 && favoritesByLocation.DevicesViewModel.Items.Count == 0)
                {
                    Logger.Info("No Favorite Count");
                    newList.Add(noItemViewModel);
                }
            }
            else
            {
                Logger.Info("No Favorite Found");
                newList.Add(noItemViewModel);
            }


            if (recommendedViewModel.Items.Count != 0)
            {
                newList.Add(recommendedViewModel);
            }

            #region Sync ViewModels
            // Walks the desired positions. A missing group is inserted at its slot. A group found
            // further ahead has the entries before it removed until it reaches the slot. Example:
            // [Summary, NoItem, Recommend] to [Summary, Scenes, Recommend]: Scenes is inserted at
            // 1, then the NoItem card now at 2 is removed so Recommend lands at 2.
            for (var i = 0; i < newList.Count; ++i)
            {
                var index = favoriteListViewModel.IndexOf(newList[i]);
                if (index == -1)
                {
                    favoriteListViewModel.Insert(i, newList[i]);
                }
                else if (i < index)
                {
                    // Each RemoveAt(i) shifts the target group one slot left, and decrementing
                    // index tracks that until it reaches i.
                    for (; i < index; --index)
                    {
                        favoriteListViewModel.RemoveAt(i);
                    }
                }
                else if (i == index)
                {
                    // Nothing to do
                    continue;
                }
                else
                {
                    Logger.Error($"Logic Error need to fix favorite tab list update logic");
                }
            }

            // Drops any groups left after the last desired position.
            while (newList.Count < favoriteListViewModel.Count)
            {
                favoriteListViewModel.RemoveAt(newList.Count);
            }
            #endregion Sync ViewModels

            Logger.End();
        }

        /// <summary>
        /// Forwards to the no-item card's own style.
        /// </summary>
        public Style.AppStyle.DynamicListGroupStyle FavoriteListNoItemStyle
        {
            set
            {
                noItemViewModel.Style = value;
            }
            get
            {
                return noItemViewModel.Style; 
            }
        }

        /// <summary>
        /// [Favorite Tab][No Item] Executable when signed out, or when the selected location has devices or scenes.
        /// </summary>
        private void UpdateNoItemExecutable()
        {
            // Signed out means an account is known but its LoginId is empty, and the card is then
            // executable. A null account has not been reported yet and falls through to the
            // location checks.
            if (userAccount != null && userAccount.LoginId.IsNullOrEmpty())
            {
                Logger.Info("Signed out. Sign-in UI should be displayed");
                noItemViewModel.IsExecutable = true;
                return;
            }

            if (this.currentSelectedLocation == null)
            {
                Logger.Info("location not exist");
                Logger.Info("NoItemCard is not executable.");
                noItemViewModel.IsExecutable = false;
                return;
            }
            bool isFavoriteSelectableDevice = false;
            // Device lookup is keyed by the Location object, while the scene check below compares
            // LocationId strings. The card is executable when any room holds a device or any scene
            // belongs to the location.
            if (SmartThingsViewModel.GetInstance().GetAllDevices().TryGetValue(currentSelectedLocation, out Dictionary<Room, List<Device>> registeredDevices))
            {
                isFavoriteSelectableDevice = registeredDevices.SelectMany(kv => kv.Value).Count() > 0;
            }

            bool isFavoriteSelectableScenes = SmartThingsViewModel.GetInstance().GetAllScenes().Where(scene => scene.LocationId.Equals(currentSelectedLocation.LocationId)).Count() > 0;

            noItemViewModel.IsExecutable = isFavoriteSelectableDevice || isFavoriteSelectableScenes;
            Logger.Info($"Executable : {noItemViewModel.IsExecutable} (isFavoriteSelectableDevice : {isFavoriteSelectableDevice}, isFavoriteSelectableScenes : {isFavoriteSelectableScenes})");
        }

        /// <summary>
        /// [Favorite Tab][Summary] Summary item style.
        /// </summary>
        public Style.AppStyle.DynamicListGroupStyle FavoriteListSummaryItemStyle
        {
            // Forwards to the summary view model's group style selector.
            set
            {
                summaryViewModels.SummaryGroupStyle.Style = value;
            }
            get
            {
                return summaryViewModels.SummaryGroupStyle.Style;
            }
        }

        /// <summary>
        /// [Favorite Tab][Recommend] Recommendation item style
        /// </summary>
        public Style.AppStyle.DynamicListGroupStyle FavoriteListRecommendItemStyle
        {
            // Forwards to the recommend view model's group style selector.
            set
            {
                recommendedViewModel.GroupStyle.Style = value;
            }
            get
            {
                return recommendedViewModel.GroupStyle.Style;
            }
        }

        /// <summary>
        /// [Favorite Tab][Recommend] attribute.
        /// </summary> 
        public FavoriteTabRecommendViewModel RecommendViewModel
        {
            get { return recommendedViewModel; }
        }

        /// <summary>
        /// Whether the TV is registered with the same account as the signed-in one.
        /// </summary>
        public bool ThingIsClient => MimeVex.STComponent.ViewModels.Generals.ThingRegistrationViewModel.GetIsTVRegisteredSameAccount();

        /// <summary>
        /// Synchronization Routine
        /// </summary>
        public void StartDispatch()
        {
            // Flips Enabled on the policy object that the tab subroutine was given in the
            // constructor.
            subroutinePolicy.Enabled = true;
        }

        /// <summary>
        /// Counts the current location's device list and returns 0 when no location or entry
        /// exists.
        /// </summary>
        public int GetFavoriteDeviceCount()
        {
            if (TryGetCurrentFavorites(out FavoritesByLocation fav))
            {
                return fav.DevicesViewModel?.List.Count ?? 0;
            }
            return 0;
        }

        /// <summary>
        /// Same as the device count but for the scene group.
        /// </summary>
        public int GetFavoriteSceneCount()
        {
            if (TryGetCurrentFavorites(out FavoritesByLocation fav))
            {
                return fav.ScenesViewModel?.List.Count ?? 0;
            }
            return 0;
        }

        /// <summary>
        /// One scenes group and one devices group per location. TryGetList maps DEVICE and SCENE to
        /// their observable item lists. Any other type returns false with a null list, and callers
        /// skip it.
        /// </summary>
        private class FavoritesByLocation
        {
            public DynamicListGroupViewModel ScenesViewModel { get; set; } = new DynamicListGroupViewModel();
            public DynamicListGroupViewModel DevicesViewModel { get; set; } = new DynamicListGroupViewModel();

            public bool TryGetList(FavoriteType type, out ObservableCollection<IDynamicItemViewModel> list)
            {
                switch (type)
                {
                    case FavoriteType.DEVICE:
                        list = DevicesViewModel.List;
                        return true;
                    case FavoriteType.SCENE:
                        list = ScenesViewModel.List;
                        return true;
                }
                list = null;
                return false;
            }
        }
    }
}
