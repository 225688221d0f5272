/*
 * Keeps the Life tab's displayed list in step with the selected location. Lives are grouped by
 * location id in a dictionary, and the displayed collection holds either the current location's
 * group, when it has items, or a single no-item card. Account, location and bulk-load events are
 * posted to the tab's subroutine, where a full load runs as a coroutine that yields between steps.
 * Registration changes are applied directly inside their subscription on the synchronization
 * context. Each change ends by rebuilding the display order and syncing it into the observable
 * collection, and Dispose releases every subscription and owned view model through the dispose
 * bag.
 */
using MimeVex.STComponent.DynamicList.ViewModel;
using MimeVex.STComponent.Utility;
using MimeVex.STComponent.ViewModels.Generals;
using MimeVex.STComponent.ViewModels.Items;
using MimeVex.STLayout;
using static MimeVex.Style.AppStyle;
using MimeVex.Utility.Subroutine;
using RendaVan.Common;
using RendaVan.Event;
using RendaVan.STViewModel;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading;
using System.Windows.Input;
using Tizen.Applications;
using Enum = ZenlaLix.Enum;

namespace MimeVex.STComponent.ViewModels
{
    class LifeTabViewModel : IDisposable
    {
        /// <summary>
        /// Exposed through LifeListViewModel. This class changes it only via
        /// CollectionHelper.SyncList, using the order from CreateNewOrder, so it holds either the
        /// current location's group or the no-item card.
        /// </summary>
        private ObservableCollection<IDynamicGroupViewModel> lifeListViewModel = new ObservableCollection<IDynamicGroupViewModel>();
        /// <summary>
        /// Groups of lives keyed by location id, kept for every location seen and not just the
        /// current one. It is cleared when the user account changes and refilled per location by
        /// OnCacheLoaded.
        /// </summary>
        private Dictionary<string, LifesByLocation> allLifeViewModels = new Dictionary<string, LifesByLocation>();

        /// <summary>
        /// Mutable holder, so OnCacheLoaded can swap a location's group view model in place without
        /// re-adding the dictionary entry.
        /// </summary>
        class LifesByLocation
        {
            public DynamicListGroupViewModel lifeViewModel { get; set; } = new DynamicListGroupViewModel();
        }


        private UserAccount userAccount;
        private Location currentLocation;

        private bool disposedValue = false;

        private DynamicListGroupStyleSelector lifeStyleSelector;

        private ITabLayout tabLayout;


        /// <summary>
        /// Shared with the tab context's subroutine; it starts disabled and is enabled only by
        /// StartDispatch.
        /// </summary>
        private readonly SubroutinePolicy subroutinePolicy = new SubroutinePolicy() { Enabled = false };

        private DisposeBag disposeBag = new DisposeBag();

        private TabSynchronizationContext tabContext;

        private SynchronizationContext context
        {
            get { return tabContext.TizenContext; }
        }

        private NewThreadScheduler scheduler
        {
            get { return tabContext.Scheduler; }
        }

        private NoItemViewModel noItemViewModel;

        public ITabLayout TabLayout
        {
            get { return tabLayout; }
            set { tabLayout = value; }
        }

        public DynamicListGroupStyle ServiceListStyle
        {
            get { return lifeStyleSelector.Style; }
            set { lifeStyleSelector.Style = value; }
        }

        public DynamicListGroupStyle NoItemStyle
        {
            get { return noItemViewModel.Style; }
            set { noItemViewModel.Style = value; }
        }

        public IList<IDynamicGroupViewModel> LifeListViewModel
        {
            get { return lifeListViewModel; }
        }

        /// <summary>
        /// Builds the tab context with a fresh NewThreadScheduler, which the scheduler property
        /// returns for SubscribeOn. Properties must exist before events, because InitializeEvents
        /// hooks lifeStyleSelector. The closing UpdateListView has no location yet, so it shows the
        /// no-item card.
        /// </summary>
        public LifeTabViewModel(TizenSynchronizationContext context)
        {
            tabContext = new TabSynchronizationContext(context, new NewThreadScheduler())
            {
                Subroutine =
                {
                    Policy = subroutinePolicy
                }
            };

            InitializeProperties();
            InitializeEvents();

            UpdateListView();
        }

        private void InitializeProperties()
        {
            lifeStyleSelector = new DynamicListGroupStyleSelector();
            disposeBag.Add(lifeStyleSelector);

            // The card starts non-executable; IsControllable is set later from the selected
            // location's permission.
            noItemViewModel = new NoItemViewModel(NoCardType.Life) { IsExecutable = false };
            disposeBag.Add(noItemViewModel);
        }

        private void InitializeEvents()
        {
            var stViewModel = SmartThingsViewModel.GetInstance(false);
            disposeBag.Add(
                stViewModel.UserAccountStateChanged
                .ObserveOn(context)
                .Subscribe(userAccount =>
                {
                    // The reset runs inside the subroutine: the location is forgotten and all
                    // groups are dropped, so the list falls back to the no-item card until a
                    // location and a load arrive.
                    tabContext.Subroutine.Post(() => 
                    {
                        currentLocation = null;
                        allLifeViewModels.Clear();
                        this.userAccount = userAccount;
                        UpdateListView();
                    });
                })
            );

            disposeBag.Add(
                stViewModel.LocationSelected
                .SubscribeOn(scheduler)
                .Select(interaction => interaction?.Arg)
                .ObserveOn(context)
                .Subscribe(selectedLocation =>
                {
                    tabContext.Subroutine.Post(() =>
                    {
                        Logger.Info($"Selected location : {selectedLocation}, current: {currentLocation}");
                        // Re-selecting an equal location does nothing. When no location is
                        // current, every selection, null included, is applied and redraws the
                        // list.
                        if(currentLocation == null || !currentLocation.Equals(selectedLocation))
                        {
                            currentLocation = selectedLocation;

                            // A null selection replaces the old location with null, so the
                            // permission is read null-safely.
                            noItemViewModel.IsControllable = currentLocation?.PermissionType != Enum.LocationPermissionType.READONLY;

                            UpdateListView();
                        }
                    });
                })
            );

            disposeBag.Add(
                stViewModel.LifeListLoaded
                .SubscribeOn(scheduler)
                .ObserveOn(context)
                .Subscribe(tuple =>
                {
                    // OnCacheLoaded returns an iterator, so the subroutine is handed a coroutine
                    // that rebuilds the groups over several steps.
                    tabContext.Subroutine.Post(OnCacheLoaded(tuple.Item1, tuple.Item2));
                })
            );

            lifeStyleSelector.PropertyChanged += OnServiceStylePropertyChanged;

            disposeBag.Add(
                stViewModel.LifeRegistrationStateChanged
                .SubscribeOn(scheduler)
                .ObserveOn(context)
                .Subscribe(changed =>
                {
                    // Unlike the handlers above, registration changes are not posted to the
                    // subroutine and mutate the groups right here.
                    Logger.Info($"Life status changed : {changed}");
                    var life = changed.Life;
                    var changedState = changed.ChangeState;
                    switch (changedState)
                    {
                        case Enum.STElementChangeState.REGISTERED:
                            {
                                // A registered life goes into its own location's group, created on
                                // demand, so lives of other locations are stored but only the
                                // current one changes the display.
                                GetOrAssignLifes(life.LocationId).List.Add(ViewModelConverter.Convert(life));
                                UpdateListView();
                            }
                            break;
                        case Enum.STElementChangeState.UPDATED:
                        case Enum.STElementChangeState.REMOVED:
                            UpdateOrRemoveLife(changedState, life);
                            break;
                    }
                })
            );
        }

        /// <summary>
        /// Builds the order as if the item were already gone, so removing the last item of the
        /// current group swaps in the no-item card. Unlike UpdateListView, it does not scroll to
        /// top.
        /// </summary>
        private void UpdateListViewOnRemove(IDynamicItemViewModel itemToRemove)
        {
            Logger.Start();
            var newOrder = CreateNewOrder(itemToRemove);
            CollectionHelper.SyncList(lifeListViewModel, newOrder);
            Logger.End();
        }

        private bool TryGetLifes(string locationId, out DynamicListGroupViewModel lifeViewModel)
        {
            // A null id returns false up front, since a Dictionary lookup throws on a null key.
            if(locationId == null || !allLifeViewModels.TryGetValue(locationId, out LifesByLocation lifesByLocation))
            {
                lifeViewModel = null;
                return false;
            }

            lifeViewModel = lifesByLocation.lifeViewModel;
            return true;
        }

        /// <summary>
        /// Changes for a life whose location group or installed app id is not found are ignored.
        /// Updates replace the item's Data in place; removals resync the display first, then drop
        /// the item from its group.
        /// </summary>
        private void UpdateOrRemoveLife(Enum.STElementChangeState changedState, Life life)
        {
            if(TryGetLifes(life.LocationId, out DynamicListGroupViewModel lifeViewModel)
               && lifeViewModel.List.TryGetLife(life.InstalledAppId, out LifeItemViewModel lifeItemViewModel))
            {
                if(changedState == Enum.STElementChangeState.UPDATED)
                {
                    lifeItemViewModel.Data = life;
                }
                else if (changedState == Enum.STElementChangeState.REMOVED)
                {
                    UpdateListViewOnRemove(lifeItemViewModel);
                    lifeViewModel.List.Remove(lifeItemViewModel);
                }
            }
        }

        /// <summary>
        /// Lazily creates a group styled with the current style. Unlike the groups built in
        /// OnCacheLoaded, its title is empty.
        /// </summary>
        private DynamicListGroupViewModel GetOrAssignLifes(string locationId)
        {
            if(allLifeViewModels.TryGetValue(locationId, out LifesByLocation lifesByLocation))
            {
                return lifesByLocation.lifeViewModel;
            }
            else
            {
                var groupViewModel = CreateGroupViewModel();
                allLifeViewModels.Add(locationId, new LifesByLocation() { lifeViewModel = groupViewModel });
                return groupViewModel;
            }
        }

        /// <summary>
        /// Restyles every stored group, not only the displayed one, so switching location later
        /// still shows the current style. The no-item card has its own selector and is untouched
        /// here.
        /// </summary>
        private void OnServiceStylePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var newStyle = lifeStyleSelector.CurrentStyle;
            allLifeViewModels.ForEach(vm => { vm.Value.lifeViewModel.ApplyStyle(newStyle); });
        }

        /// <summary>
        /// Each yield return null hands control back, spreading a large load over steps. Example:
        /// two locations with 3 and 1 lives yield once after clearing, once per location and once
        /// per life, 1 + 2 + 4 = 7 times.
        /// </summary>
        IEnumerator OnCacheLoaded(
            Location currentSelectedLocation,
            Dictionary<string, List<Life>> allLifes)
        {
            Logger.Start();
            Logger.Info($"currentSelectedLocation : {currentSelectedLocation}");
            Logger.Info($"allLifes Count : {allLifes.Count}");
            allLifes.ForEach((kv) => 
            {
                Logger.Info("location : " + kv.Key);
                kv.Value.ForEach(life => Logger.Info($"\tlife : {life}"));
            });

            // The loaded selection replaces whatever location was current, and the card's
            // controllability follows its permission.
            currentLocation = currentSelectedLocation;

            noItemViewModel.IsControllable = currentLocation.PermissionType != Enum.LocationPermissionType.READONLY;
            if (allLifes.IsNullOrEmpty())
            {
                UpdateListView();
            }
            else
            {
                // Existing groups are emptied and the view is resynced, so the current location
                // shows the no-item card while the new data streams in.
                allLifeViewModels.ForEach(kv => 
                {
                    if(kv.Value.lifeViewModel != null)
                    {
                        kv.Value.lifeViewModel.Items.Clear();
                    }

                });
                UpdateListView();

                yield return null;

                foreach ((string location, List<Life> lifes) in allLifes)
                {
                    // Each loaded location gets a fresh group titled Lifes. An existing entry
                    // keeps its holder, but the holder's cleared group is replaced.
                    if(allLifeViewModels.TryGetValue(location, out LifesByLocation lifesByLocation))
                    {
                        lifesByLocation.lifeViewModel = CreateGroupViewModel("Lifes");
                    }
                    else
                    {
                        allLifeViewModels.TryAdd(location, new LifesByLocation() { lifeViewModel = CreateGroupViewModel("Lifes") } );
                    }

                    yield return null;

                    foreach (var life in lifes)
                    {
                        var itemCollection = allLifeViewModels[location].lifeViewModel.List;
                        itemCollection.Add(ViewModelConverter.Convert(life));
                        // The display is resynced when a group gets its first item, the moment
                        // CreateNewOrder can switch from the no-item card to that group. Later
                        // items land in a group already shown.
                        if (itemCollection.Count == 1)
                        {
                            UpdateListView();
                        }
                        yield return null;
                    }
                }
            }
        }

        private DynamicListGroupViewModel CreateGroupViewModel(string title = "")
        {
            // HasTitle is false whatever title is passed, and the group starts in the selector's
            // current style.
            var viewModel = new DynamicListGroupViewModel()
            {
                HasTitle = false,
                Title = title
            };

            viewModel.ApplyStyle(lifeStyleSelector.CurrentStyle);

            return viewModel;
        }

        protected virtual void Dispose(bool disposing)
        {
            // Runs once; the dispose bag holds every subscription plus the style selector and the
            // no-item view model.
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
        /// Rebuilds the order, syncs it into the displayed collection, and scrolls the layout to
        /// top when a layout is set.
        /// </summary>
        public void UpdateListView()
        {
            Logger.Start();
            var newOrder = CreateNewOrder();
            CollectionHelper.SyncList(lifeListViewModel, newOrder);

            tabLayout?.ScrollToTop();
        }

        /// <summary>
        /// Returns one element: the current group when it has at least one item other than ignore,
        /// otherwise the no-item card. Example: a group holding only item X, with ignore set to X,
        /// counts zero items and yields the card.
        /// </summary>
        private List<IDynamicGroupViewModel> CreateNewOrder(IDynamicItemViewModel ignore = null)
        {
            var currentOrder = new List<IDynamicGroupViewModel>();

            if (TryGetCurrentLifes(out DynamicListGroupViewModel currentServices))
            {
                var items = currentServices.Items.Where(item => !Object.Equals(item, ignore)).ToList();
                Logger.Info($"Life Count : {items.Count}");
                if (items.Count != 0)
                {
                    for(int i = 0; i < items.Count; i ++)
                    {
                        Logger.Info($"life : {items[i]}");
                    }
                    currentOrder.Add(currentServices);
                }
            }

            if (currentOrder.IsNullOrEmpty())
            {
                Logger.Info($"There are no life.");
                currentOrder.Add(noItemViewModel);
            }

            return currentOrder;
        }

        private bool TryGetCurrentLifes(out DynamicListGroupViewModel groupViewModel)
        {
            // False when there is no location, no location id, or no group stored for that id.
            if (currentLocation == null || currentLocation.LocationId == null || !allLifeViewModels.TryGetValue(currentLocation.LocationId, out LifesByLocation lifesByLocation))
            {
                groupViewModel = null;
                return false;
            }

            groupViewModel = lifesByLocation.lifeViewModel;
            return true;
        }

        /// <summary>
        /// Turns on the policy shared with the tab context's subroutine; the constructor leaves it
        /// off.
        /// </summary>
        public void StartDispatch()
        {
            subroutinePolicy.Enabled = true;
        }
    }
}
