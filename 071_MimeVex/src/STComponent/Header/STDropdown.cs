/*
 * Keeps a header dropdown button in step with the user's locations and publishes which location is
 * selected. The constructor builds the button and its list. SetInfo must then be called: it
 * subscribes to the view model's account, cache-load and location-change streams, each observed on
 * the given synchronization context, and attaches the UI handlers. Locations sit in a sorted set
 * whose order matches the list items, so a clicked index maps back to a location by position.
 * Clicks, cache loads, account changes and some location changes each push the chosen location to
 * the view model's LocationSelected subject.
 */
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System;
using System.Linq;
using System.Collections.Generic;
using MimeVex.Style;
using TextResources = SmartThingsAppResources.TextResources;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.Reactive.Observable.Aliases;
using ZenlaLix.Enum;
using ZenlaLix.Common;
using Tizen.Applications;
using RendaVan.Common;
using Location = ZenlaLix.AppCoreData.Location;
using UserAccount = ZenlaLix.AppCoreData.UserAccount;
using ChangedLocation = ZenlaLix.AppCoreData.ChangedLocation;
using Common = ZenlaLix.Common;
using MimeVex.ExtraService;
using MimeVex.Settings.Utility;
using MimeVex.Utility;
using RendaVan.Event;

namespace MimeVex.STComponent.Header
{
    public class STDropdown : IDisposable
    {
        /// <summary>
        /// Created in Init and exposed through the ButtonDropDown property; all visibility, focus
        /// and text changes go through it.
        /// </summary>
        private ButtonDropDown buttonDropDown;
        /// <summary>
        /// Taken from the button in Init; its item indexes must match the iteration order of
        /// locations.
        /// </summary>
        private ListOption listOption;
        /// <summary>
        /// Holds the three subscriptions made in Bind; Dispose(true) releases them together.
        /// </summary>
        private readonly DisposeBag disposeBag = new DisposeBag();
        /// <summary>
        /// Ordering comes from Comparer, so SortedSet also treats two locations that compare equal
        /// as duplicates. Two ordinary locations with the same Name are then ordered by LocationId,
        /// so both are kept. Updated and Removed go through RemoveWhere with Equals instead of
        /// Remove.
        /// </summary>
        private readonly SortedSet<Location> locations = new SortedSet<Location>(new Comparer());
        /// <summary>
        /// True when every location in the set has owner permission, and also when the set is
        /// empty. When false, LocationNameText appends an owner suffix. It is recomputed after
        /// every change to the set and before any item text is built.
        /// </summary>
        private bool isAlllocationOwnerMe = true;

        /// <summary>
        /// Assigned in Bind. SetInfo runs Bind before AddEventHandler, so the subject is set before
        /// a click can publish to it.
        /// </summary>
        private ISubject<Interaction<Location>> locationSelected = null;
        /// <summary>
        /// The location shown on the button; LocationChanged compares it with Equals to detect that
        /// the selected location was removed.
        /// </summary>
        private Location currentSelectedLocation = null;
        /// <summary>
        /// Shown and published after an account change; it is never added to the set. IsNearByTV
        /// gives it the highest rank in Comparer.
        /// </summary>
        private readonly Location deviceNearByTVLocation = new Location
        {
            LocationId = "device-near-by-tv-location",
            Name = SettingsUtil.GetDeviceNearOSD(),
            PermissionType = LocationPermissionType.owner,
            IsNearByTV = true,
            IsLastLocationPreviousLaunching = false
        };

        private bool disposedValue;
        /// <summary>
        /// Assigned after Init, which does not use it; Bind uses it to move every stream callback
        /// onto this context.
        /// </summary>
        private TizenSynchronizationContext context;
        /// <summary>
        /// Passed to the button's list option settings in Init, together with the constant below.
        /// </summary>
        private const int listOptionItemHeight = 9;
        private const int listOptionMaxWrapItemNum = 6;

        public ButtonDropDown ButtonDropDown
        {
            get
            {
                return buttonDropDown;
            }
        }

        /// <summary>
        /// Orders near-by-TV locations first, then the last location from the previous launch, then
        /// all others by Name and then by LocationId.
        /// </summary>
        private class Comparer : IComparer<Location>
        {
            private int GetOrder(Location x)
            {
                if (x.IsNearByTV)
                {
                    return 2;
                }
                else if (x.IsLastLocationPreviousLaunching)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }

            /// <summary>
            /// Locations of the same nonzero rank return 0, so the set keeps only one of them. For
            /// example, two near-by-TV locations count as duplicates.
            /// </summary>
            public int Compare(Location x, Location y)
            {
                int orderX = GetOrder(x);
                int orderY = GetOrder(y);

                if (orderX == 0 && orderY == 0)
                {
                    // Name uses culture-sensitive CompareTo; the LocationId tie-break is ordinal
                    // so that ordinary locations with equal names do not collide.
                    int byName = x.Name.CompareTo(y.Name);
                    return byName != 0 ? byName : string.CompareOrdinal(x.LocationId, y.LocationId);
                }
                else
                {
                    // Higher ranks sort first. For example, a near-by-TV x (rank 2) against an
                    // ordinary y (rank 0) gives 0 - 2 = -2, so x comes before y.
                    return orderY - orderX;
                }
            }
        }




        public STDropdown(TizenSynchronizationContext context)
        {
            Init();
            this.context = context;
        }

        /// <summary>
        /// Must be called once after construction; Bind runs first so locationSelected is set
        /// before handlers can fire.
        /// </summary>
        public void SetInfo()
        {
            Bind();
            AddEventHandler();
        }

        public void SetEnable(bool enable)
        {
            buttonDropDown.Disabled = !enable;
        }

        /// <summary>
        /// Set Visible and Hide without Animation
        /// </summary>
        public void SetVisible(bool visible)
        {
            // Shows the button before making it focusable; when hiding, focusability is cleared
            // first and then the button is hidden.
            if (visible)
            {
                this.buttonDropDown.Show();
                buttonDropDown.Focusable = true;
            }
            else
            {
                buttonDropDown.Focusable = false;
                this.buttonDropDown.Hide();
            }
        }

        /// <summary>
        /// Dispose(true) already detaches the handlers on its first call; RemoveEventHandler is
        /// then called once more here.
        /// </summary>
        public void Dispose()
        {
            Common.Logger.Start();
            Dispose(true);
            GC.SuppressFinalize(this);
            RemoveEventHandler();
        }

        /// <summary>
        /// Builds the button with its style name, size, bottom indicator and wrap-list settings,
        /// then keeps its list option. Timing is logged through PerformanceChecker.
        /// </summary>
        private void Init()
        {
            var checker = PerformanceChecker.Start();
            Common.Logger.Start();
            buttonDropDown = new ButtonDropDown("C_ButtonDropdown_01", null)
            {
                Name = "buttonDropDown",
                UnitSize = MimeVex.Style.Header.DropDownSize,
                Focusable = true,
                IndicatorDirection = ButtonDropDown.IndicatorDirectionType.Bottom,
                ListOptionType = ButtonDropDown.ListOptionTypes.WrapList,
                ListOptionItemHeight = listOptionItemHeight,
                ListOptionMaxWrapItemNum = listOptionMaxWrapItemNum
            };
            listOption = buttonDropDown.GetListOption();
            buttonDropDown.UpdateLayout();
            PerformanceChecker.End(checker, "STDropdown Init End");
        }

        private void AddEventHandler()
        {
            Common.Logger.Start();
            buttonDropDown.StateChangedEvent += OnStateChangedEvent;
            buttonDropDown.Execute += OnDropDownExecute;
            listOption.KeyEvent += OnKeyEvent;
            listOption.ItemClickEvent += OnItemClickEvent;
            buttonDropDown.FocusGained += OnFocusGained;
        }

        /// <summary>
        /// Detaches exactly the handlers that AddEventHandler attaches.
        /// </summary>
        private void RemoveEventHandler()
        {
            Common.Logger.Start();
            buttonDropDown.StateChangedEvent -= OnStateChangedEvent;
            buttonDropDown.Execute -= OnDropDownExecute;
            listOption.KeyEvent -= OnKeyEvent;
            listOption.ItemClickEvent -= OnItemClickEvent;
            buttonDropDown.FocusGained -= OnFocusGained;
        }

        private void Bind()
        {
            Common.Logger.Start();
            var viewModel = RendaVan.STViewModel.SmartThingsViewModel.GetInstance(false);
            locationSelected = viewModel.LocationSelected;

            disposeBag.Add(viewModel.UserAccountStateChanged
                .ObserveOn(context)
                .Subscribe(UserAccountChanged));

            // Skips loads whose location map is null or empty; otherwise passes on the selected
            // location with the map's keys as the location list.
            disposeBag.Add(viewModel.DeviceCacheListLoaded
                    .ObserveOn(context)
                    .Filter(tuple => !tuple.Item2.IsNullOrEmpty())
                    .Map(tuple => (tuple.Item1, tuple.Item2.Select(kv => kv.Key)))
                    .Subscribe(LocationCacheListLoaded));

            disposeBag.Add(viewModel.LocationRegistrationStateChanged
                .ObserveOn(context)
                .Subscribe(LocationChanged));
        }

        /// <summary>
        /// Reads the button text through TTS; a null text is read as an empty string.
        /// </summary>
        private void OnFocusGained(object sender, EventArgs e)
        {
            Common.Logger.Start();

            if (sender is ButtonDropDown)
            {
                TtsService.Instance.Play((sender as ButtonDropDown).Text ?? "");
            }
        }

        /// <summary>
        /// Resets the dropdown to the near-by-TV placeholder. It closes the list, empties both the
        /// set and the widget items, and publishes the placeholder. Because the list is then empty,
        /// ActionDropDownExecute logs an error instead of opening it.
        /// </summary>
        private void UserAccountChanged(UserAccount userAccount)
        {
            Common.Logger.Start();
            Common.Logger.Info($"User account : {userAccount}");
            HideListOptionAndBackFocusToButton();
            locations.Clear();
            listOption.RemoveData(0, listOption.NumOfItem);
            buttonDropDown.Text = deviceNearByTVLocation.Name;
            buttonDropDown.UpdateLayout();
            listOption.UpdateLayout();
            this.locationSelected.OnNext(new Interaction<Location>(deviceNearByTVLocation));
            Common.Logger.Info("Device near by tv location selected emitted.");
        }

        /// <summary>
        /// Rebuilds the set from the loaded locations, selects the location from the tuple, and
        /// refreshes the button text and list items.
        /// </summary>
        private void LocationCacheListLoaded((Location, IEnumerable<Location>) tuple)
        {
            Common.Logger.Start();

            locations.Clear();
            currentSelectedLocation = tuple.Item1;

            tuple.Item2.ForEach(location =>
            {
                locations.Add(location);
            });

            // Must run before LocationNameText, since the owner suffix depends on it.
            isAlllocationOwnerMe = IsAllLocationOwnerMe();

            buttonDropDown.Text = LocationNameText(currentSelectedLocation);

            List<ListOption.ItemData> list = locations
                .Select(CreateListOptionItem)
                .ToList();

            // ResetData replaces the widget items, so their indexes stay aligned with the set.
            listOption.ResetData(list);
            // Points lastClickIndex at the item whose text equals the new button text, so the list
            // opens focused on it.
            SetDropDownIndexByCurrentText(list);

            Common.Logger.Info($"Last selected location : {currentSelectedLocation}");
            this.locationSelected.OnNext(new Interaction<Location>(currentSelectedLocation));
        }

        private bool IsAllLocationOwnerMe()
        {
            foreach (Location item in locations)
            {
                if (item.PermissionType != LocationPermissionType.owner)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Applies one added, updated or removed location to the set, then rebuilds the list. It
        /// reselects the first location when the selected one was removed or only one location
        /// remains.
        /// </summary>
        private void LocationChanged(ChangedLocation changed)
        {
            Common.Logger.Start();
            Location location = changed.Location;
            // Near-by-TV locations get their display name refreshed from the same source as the
            // placeholder.
            if (location.IsNearByTV)
            {
                location.Name = SettingsUtil.GetDeviceNearOSD();
            }

            Common.Logger.Info("Before dropdown list : ");
            locations.ForEach(item =>
            {
                Common.Logger.Info("\tDropdown title : " + item.Name);
            });

            switch (changed.ChangeState)
            {
                case STElementChangeState.Added:
                    Common.Logger.Info($"Location is added. Location : {location}");
                    // SortedSet.Add returns false and keeps the existing entry when Comparer finds
                    // an equal one.
                    locations.Add(location);
                    break;
                case STElementChangeState.Updated:
                    Common.Logger.Info($"Location is updated. Location : {location}");
                    locations.RemoveWhere(location.Equals);
                    // Adding it again re-sorts the entry, so a renamed location moves to its new
                    // position.
                    locations.Add(location);
                    break;
                case STElementChangeState.Removed:
                    Common.Logger.Info($"Location is removed. Location : {location}");
                    locations.RemoveWhere(location.Equals);
                    break;
                default:
                    break;
            }

            isAlllocationOwnerMe = IsAllLocationOwnerMe();

            List<ListOption.ItemData> updatedListOptionItem = locations.Select(CreateListOptionItem).ToList();

            Common.Logger.Info("Current dropdown list : ");
            updatedListOptionItem.ForEach(item =>
            {
                Common.Logger.Info("\tDropdown title : " + item.MainText);
            });

            // The list is closed before its items are replaced, so focus goes back to the button
            // rather than to a stale item.
            HideListOptionAndBackFocusToButton();
            listOption.ResetData(updatedListOptionItem);
            listOption.UpdateLayout();
            // If the selected location was renamed, the button text matches no item and the index
            // falls back to 0.
            SetDropDownIndexByCurrentText(updatedListOptionItem);

            // The && binds tighter than ||, so this reads: (selected location removed, or exactly
            // one left) and the set is not empty. For example, removing the selected location from
            // four leaves three, and the first sorted one becomes selected. Adding a second
            // location to one leaves the selection unchanged.
            if ((location.Equals(currentSelectedLocation) && changed.ChangeState == STElementChangeState.Removed || locations.Count == 1) && locations.Count > 0)
            {
                buttonDropDown.ListOptionSelectItemIndex = 0;
                lastClickIndex = 0;
                buttonDropDown.Text = updatedListOptionItem[0].MainText;

                // ToList follows the sort order, so index 0 is the first sorted location. It is
                // the same entry as updatedListOptionItem[0]. This block is skipped when the set
                // is empty.
                currentSelectedLocation = locations.ToList()[lastClickIndex];
                this.locationSelected.OnNext(new Interaction<Location>(currentSelectedLocation));
            }
        }


        /// <summary>
        /// Index of the selected item in list order; ShowListOptionAndFocusToLastItem focuses this
        /// item when the list opens.
        /// </summary>
        private int lastClickIndex;

        /// <summary>
        /// Maps the clicked index to a location through the sorted set's order, then shows it,
        /// publishes it and closes the list.
        /// </summary>
        private void OnItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            Common.Logger.Start();
            lastClickIndex = e.ItemIndex;
            currentSelectedLocation = locations.ToList()[lastClickIndex];
            buttonDropDown.Text = LocationNameText(currentSelectedLocation);
            Common.Logger.Info($"Clicked index : {lastClickIndex}");
            Common.Logger.Info($"Clicked item : {currentSelectedLocation}");
            this.locationSelected.OnNext(new Interaction<Location>(currentSelectedLocation));
            HideListOptionAndBackFocusToButton();
        }

        /// <summary>
        /// Compares whole texts, suffix included. For example, with items ["A", "B (suffix)"] and
        /// button text "B (suffix)", the index is 1. With no match, the items are logged and the
        /// index becomes 0.
        /// </summary>
        private void SetDropDownIndexByCurrentText(List<ListOption.ItemData> list)
        {
            Common.Logger.Start();
            int index = list.FindIndex(option => option.MainText.Equals(buttonDropDown.Text));
            if (index != -1)
            {
                lastClickIndex = index;
            }
            else
            {
                Common.Logger.Error("Index is not valid. Current drop down items : ");
                list.ForEach(item =>
                {
                    Common.Logger.Error("\titem : " + item.MainText + " | " + buttonDropDown.Text);
                });

                lastClickIndex = 0;
            }

            Common.Logger.Info($"last click index : {lastClickIndex} | buttonDropDown.Text : {buttonDropDown.Text}");
        }

        /// <summary>
        /// Entering the "NormalFocused" state toggles the list.
        /// </summary>
        private void OnStateChangedEvent(object c, ButtonBase.StateChangedArgs e)
        {
            Common.Logger.Start();
            if (e.StateName.Equals("NormalFocused"))
            {
                ActionDropDownExecute();
            }
        }

        /// <summary>
        /// Execute toggles the list only while the button is in the "NormalFocused" state.
        /// </summary>
        private void OnDropDownExecute(object sender, Component.ExecuteEventArgs e)
        {
            Common.Logger.Start();

            if (sender is ButtonDropDown dropDown)
            {
                Common.Logger.Info("Dropdown button state : " + dropDown.State.CurrentState);

                if (dropDown.State.CurrentState.Equals("NormalFocused"))
                {
                    ActionDropDownExecute();
                }
            }
        }
        /// <summary>
        /// Opens the list if it is closed and closes it if it is open; with no items it only logs
        /// an error.
        /// </summary>
        private void ActionDropDownExecute()
        {
            Common.Logger.Start();
            if (buttonDropDown.GetListOption().NumOfItem > 0)
            {
                if (buttonDropDown.GetListOption().Visibility)
                {
                    HideListOptionAndBackFocusToButton();
                }
                else
                {
                    ShowListOptionAndFocusToLastItem();
                }
            }
            else
            {
                Common.Logger.Error($"There are no items in button dropdown.");
            }
        }

        /// <summary>
        /// Each item carries only its display text; the link to its location is its position in the
        /// set.
        /// </summary>
        private ListOption.ItemData CreateListOptionItem(Location location)
        {
            return new ListOption.ItemData
            {
                MainText = LocationNameText(location)
            };
        }

        /// <summary>
        /// When every location is owned, the plain name is returned. Otherwise each name gets a
        /// parenthesised suffix. A location the user does not own gets the admin resource with %s
        /// replaced by OwnerName; an owned one gets the "you" resource. If a resource is null, the
        /// suffix becomes empty parentheses.
        /// </summary>
        private string LocationNameText(Location location)
        {
            if (!isAlllocationOwnerMe)
            {
                if (location == null || location.PermissionType != LocationPermissionType.owner)
                {
                    return $"{location?.Name} ({TextResources.Resources.DREAM_SACE_OPT_OWNER_C_PS_M_ADMIN?.Replace("%s", location?.OwnerName)})";
                }
                else
                {
                    return $"{location.Name} ({TextResources.Resources.DREAM_SAC_OPT_OWNER_C_YOU})";
                }
            }

            return location.Name;
        }

        /// <summary>
        /// Reads the focused tile's text through TTS on every key event. Exit pressed down closes
        /// the list. Up pressed down returns true, which marks the key as handled. Every other key
        /// returns false.
        /// </summary>
        private bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            Common.Logger.Start();
            KeyCommand keyCommand = e.Key.KeyPressedName.GetKeyCommand();
            Key.StateType keyState = e.Key.State;
            Common.Logger.Info($"KeyState : {keyState}, KeyCommand : {keyCommand}");
            var focusView = FocusManager.Instance.GetCurrentFocusView();
            if (focusView is TextTileSingleLine)
            {
                TtsService.Instance.Play((focusView as TextTileSingleLine).MainText ?? "");
            }
            if (keyState == Key.StateType.Down && keyCommand == KeyCommand.Exit)
            {
                HideListOptionAndBackFocusToButton();
            }
            else if (keyState == Key.StateType.Down && keyCommand == KeyCommand.Up)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Does nothing when the list is already open; otherwise it opens the list and focuses the
        /// item at lastClickIndex.
        /// </summary>
        private void ShowListOptionAndFocusToLastItem()
        {
            if (!buttonDropDown.GetListOption().Visibility)
            {
                buttonDropDown.ShowListOption();
                buttonDropDown.ListOptionFocusedItemIndex = lastClickIndex;
                buttonDropDown.UpdateLayout();
            }
        }

        /// <summary>
        /// Does nothing when the list is already closed. Otherwise it closes the list and moves
        /// focus to the button, or to the header settings view when the button is hidden.
        /// </summary>
        private void HideListOptionAndBackFocusToButton()
        {
            if (buttonDropDown.GetListOption().Visibility)
            {
                buttonDropDown.HideListOption();
                if (buttonDropDown.Visibility)
                {
                    FocusManager.Instance.SetCurrentFocusView(buttonDropDown);
                }
                else
                {
                    FocusManager.Instance.SetCurrentFocusView(STCustomFocusAlgorithm.Instance.GetConstView(ConstViewItem.HeaderSSettings));
                }
                buttonDropDown.UpdateLayout();
            }
        }

        #region IDisposable Members

        /// <summary>
        /// disposedValue makes a repeated call a no-op, so the subscriptions are released once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    disposeBag.Dispose();
                    RemoveEventHandler();
                }
                disposedValue = true;
            }
        }
        #endregion
    }

}
