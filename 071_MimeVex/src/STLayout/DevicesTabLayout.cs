/*
 * Shows the smart devices of the selected location in a TV tab, either as a card list or as a 2D
 * or 3D map, with a side bar for switching between them. The constructor must call Init, Bind and
 * UIInit in that order. Init creates the map manager and list view model, Bind subscribes to the
 * shared view-model streams, and UIInit builds the layout tree and the cards. Each stream handler
 * updates the local caches (cloud devices per location id, plus the ids of extra BT and IR
 * devices), then calls SelectAndShowContentInDeviceTab. That method uses login state, the current
 * location and the saved LastSelectedComponent to choose the no-item card, the list or a map.
 * Subscriptions and owned components go into disposeBag, which Dispose releases together with the
 * window-resize handler.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Observable.Aliases;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Sso;
using MimeVex.STComponent.CustomCard;
using MimeVex.STComponent.DevicesTab;
using MimeVex.STComponent.DynamicList.Card;
using MimeVex.STComponent.DynamicList.Common;
using MimeVex.Scene3DMap;
using MimeVex.STComponent.Popups;
using MimeVex.STComponent.Utility;
using MimeVex.STComponent.ViewModels;
using MimeVex.STComponent.ViewModels.Items;
using MimeVex.STComponent.ViewModels.Generals;
using MimeVex.Style;
using MimeVex.Utility;
using MimeVex.Utility.Subroutine;
using RendaVan.Common;
using RendaVan.Config;
using RendaVan.Event;
using RendaVan.STViewModel;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using ZenlaLix.Enum.Things;
using Log = ZenlaLix.Common.Logger;
using RendaVan.STMapModel;
using MimeVex.STPage;
using Location = ZenlaLix.AppCoreData.Location;
using Layout = Tizen.TV.FLUX.Component.Layout;

namespace MimeVex.STLayout
{
    /// <summary>
    /// Tab layout that owns every view of the devices tab; the host takes Layout (the root) and
    /// SideBar, and drives focus through DoAutomaticFocus and Show3DMap.
    /// </summary>
    public class DevicesTabLayout : IDisposable, ITabLayout
    {
        /// <summary>
        /// Raised at the end of every ShowDeviceList call and whenever the map manager reports
        /// DrawingFinished, so listeners hear it both for list and map content.
        /// </summary>
        public event EventHandler<EventArgs> MapLoadFinished;
        /// <summary>
        /// Raised only after a device cache load has been applied and the tab content has been
        /// chosen again.
        /// </summary>
        public event EventHandler<EventArgs> DrawingFinished;

        #region Property
        /// <summary>
        /// Root relative layout built in CreateBaseLayouts; it is null until UIInit has run.
        /// </summary>
        public Layout Layout { get => bgLayout; }
        public SideBar SideBar { get => sideBar; }
        /// <summary>
        /// The setter also copies the value into tabToolTip, so the tooltip's selection always
        /// follows the tab's.
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                tabToolTip.IsSelected = value;
            }
        }
        /// <summary>
        /// Set to true at the end of the constructor; it stays publicly settable.
        /// </summary>
        public bool IsUiInited { get; set; }
        #endregion Property

        /// <summary>
        /// Builds tabContext from the given context with its own NewThreadScheduler. Init must run
        /// before Bind because Bind subscribes to deviceListViewModel. UIInit comes last because
        /// CreateDeviceCardList binds the card list to deviceListViewModel.Items.
        /// </summary>
        public DevicesTabLayout(TizenSynchronizationContext context)
        {
            this.context = context;
            tabContext = new TabSynchronizationContext(context, new NewThreadScheduler());

            Init();
            Bind();
            UIInit();

            IsUiInited = true;
            // Dispose removes this handler again; without that, a disposed tab would still react
            // to window resizes.
            Tizen.NUI.Window.Instance.Resized += OnWindowResized;
        }

        /// <summary>
        /// Reapplies the padding and inner-width rules from CreateBaseLayouts after a resize. In
        /// landscape at 320 units, padding is 8 left and 9 right, and the inner width is
        /// 320-16=304. In landscape at 280 units, it is 10 and 10 with inner width 280-21=259. In
        /// any other orientation at 200 units, it is 8 and 8 with inner width 200-19=181.
        /// </summary>
        private void OnWindowResized(object sender, Tizen.NUI.Window.ResizedEventArgs e)
        {
            Log.Start();
            bodyLayout.LayoutParam.Padding.Left = Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? TVWindow.GetWindowUnitSize(Window.Instance).Width > 300 ? 8 : 10: 8;
            bodyLayout.LayoutParam.Padding.Right = Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? TVWindow.GetWindowUnitSize(Window.Instance).Width > 300 ? 9 : 10: 8;
            bodyInnerLayout.UnitSizeWidth = Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? TVWindow.GetWindowUnitSize(Window.Instance).Width - (TVWindow.GetWindowUnitSize(Window.Instance).Width > 300 ? 16 : 21) : TVWindow.GetWindowUnitSize(Window.Instance).Width - 19;
            // The outer layout is updated before the inner one so the new padding is in place when
            // the inner width is laid out.
            bodyLayout.UpdateLayout();
            bodyInnerLayout.UpdateLayout();
        }
        /// <summary>
        /// Lets the host turn on subroutine dispatch later than construction, since
        /// subroutinePolicy starts disabled; ShowDeviceList also enables it.
        /// </summary>
        public void StartDelayedInit()
        {
            StartDispatch();
        }

        #region Init, Bind
        /// <summary>
        /// Gets the shared map manager for this context and forwards its DrawingFinished as
        /// MapLoadFinished. The map manager and the list view model are put in disposeBag so the
        /// tab's Dispose releases them.
        /// </summary>
        private void Init()
        {
            Log.Start();
            scene3DMapManager = Scene3DMapManager.GetInstance(context);
            scene3DMapManager.DrawingFinished += OnDrawingFinished;
            disposeBag.Add(scene3DMapManager);

            // The list view model works on tabContext rather than context, so its work follows the
            // tab's own scheduling.
            deviceListViewModel = new DeviceTabListViewModel(tabContext)
            {
                Style = AppStyle.DeviceTabListLayoutStyle
            };
            disposeBag.Add(deviceListViewModel);
        }

        /// <summary>
        /// Each stream that is subscribed on scheduler gets its subscription made on a new thread
        /// but is observed on context, so every handler below touches views on the UI context.
        /// Every subscription goes into disposeBag, which ends it on Dispose.
        /// </summary>
        private void Bind()
        {
            Log.Start();
            // The false argument is passed on to GetInstance unchanged, and the same call is made
            // in CheckNoItemCardIfRequired.
            var vm = SmartThingsViewModel.GetInstance(false);
            // Detect PP Skipped
            disposeBag.Add(PPGuideHelper.GetInstance(context).PPSkippedEvent.ObserveOn(context).Subscribe(OnPPSkipped));

            // Detect Cloud Log-out
            disposeBag.Add(vm.UserAccountStateChanged.
                ObserveOn(context).
                Subscribe(UserAccountChanged));

            // Update device included to this tab.
            disposeBag.Add(vm.DeviceCacheListLoaded.
                SubscribeOn(scheduler).
                ObserveOn(context).
                Subscribe(DeviceCacheLoaded));

            // Only the interaction's Arg, the chosen Location, reaches LocationSelected; a null
            // interaction becomes a null location.
            disposeBag.Add(vm.LocationSelected.
                SubscribeOn(scheduler).
                Map((interaction) => { return interaction?.Arg; }).
                ObserveOn(context).Subscribe(LocationSelected));

            // Changes for the device whose id matches the logged-in screen device id from
            // VconfTool are dropped, so that device never enters or leaves the cloud cache.
            disposeBag.Add(vm.DeviceRegistrationStateChanged.
                SubscribeOn(scheduler).
                Filter(changed => { return !changed.Device.DeviceId.Equals(VconfTool.GetLoginedScreenDeviceId()); }).
                ObserveOn(context).
                Subscribe(DeviceChanged));

            // BT and IR changes only touch extraDevices, which is not keyed by location.
            disposeBag.Add(vm.BTDeviceRegistrationStateChanged.
               SubscribeOn(scheduler).
               ObserveOn(context).
               Subscribe(BTDeviceChanged));

            disposeBag.Add(vm.IRRegistrationStateChanged.
                SubscribeOn(scheduler).
                ObserveOn(context).
                Subscribe(IRDeviceChanged));

            // Only map CREATED events cause work in UpdateMap; other map changes are observed but
            // ignored.
            disposeBag.Add(vm.LocationMapUpdated.
                SubscribeOn(scheduler).
                ObserveOn(context).
                Subscribe(UpdateMap));

            // The URL info is observed on context, then posted again to tabContext.Subroutine, so
            // the card view-model update runs through the tab's subroutine queue.
            disposeBag.Add(vm.CameraStreamingUrlLoaded.ObserveOn(context).Subscribe((streamingUrlInfo) =>
            {
                tabContext.Subroutine.Post(() =>
                {
                    OnCameraStreamingURLLoaded(streamingUrlInfo);
                });
            }));

            // When the list view model signals a location change, the tab re-chooses its content
            // and scrolls the list to the top with animation. The null-conditional is there
            // because deviceTabList is only created later, in UIInit.
            disposeBag.Add(deviceListViewModel.PostLocationChangedEvent.Subscribe((string _) =>
            {
                Log.Debug("Post scroll event");
                tabContext.Subroutine.Post(() =>
                {
                    Log.Info("Scroll to top");
                    SelectAndShowContentInDeviceTab();
                    deviceTabList?.DeviceList.ScrollToTop(true);
                });
            }));
        }

        /// <summary>
        /// A skip event only makes the tab re-choose its content; no cache changes.
        /// </summary>
        private void OnPPSkipped(Event c)
        {
            Log.Info("On pp skipped.");
            SelectAndShowContentInDeviceTab();
        }

        /// <summary>
        /// Clearing the location makes later checks take the null-location branch, where only extra
        /// devices can stop the no-item card from showing.
        /// </summary>
        private void UserAccountChanged(UserAccount c)
        {
            Log.Start();
            currentSelectedLocation = null;
            SelectAndShowContentInDeviceTab();
        }

        /// <summary>
        /// Item1 is the last selected location. Item2 maps each location to its rooms and each room
        /// to its devices.
        /// </summary>
        private void DeviceCacheLoaded((Location, Dictionary<Location, Dictionary<Room, List<Device>>>) tuple)
        {
            Log.Start();
            Log.Info($"Last selected location : {tuple.Item1}");
            // The cache is rebuilt as location id to a flat device list: a location with rooms
            // A=[d1,d2] and B=[d3] becomes id -> [d1,d2,d3]. The new dictionary replaces the old
            // one, and ToDictionary throws if two locations share a LocationId.
            currentSelectedLocation = tuple.Item1;
            // Load devices for each location.
            // Because we cannot know all devices from locationList, all devices of cloud should be stored.
            cloudDevices = tuple.Item2.ToDictionary(kv => kv.Key.LocationId, kv => kv.Value.SelectMany(c => c.Value).ToList());

            // The no-item card is controllable unless the location's permission type is SharedHub.
            noItemViewModel.IsControllable = !(currentSelectedLocation.PermissionType == LocationPermissionType.SharedHub);
            SelectAndShowContentInDeviceTab();
            DrawingFinished?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// The location and no-item control flag change only when the new location differs by
        /// Equals, but the content is re-chosen on every event, even a repeat of the same location.
        /// </summary>
        private void LocationSelected(Location selectedLocation)
        {
            Log.Start();
            Log.Info($"currentSelectedLocation : [{currentSelectedLocation}] - Selected location : [{selectedLocation}]");
            if (!selectedLocation.Equals(currentSelectedLocation))
            {
                currentSelectedLocation = selectedLocation;
                noItemViewModel.IsControllable = !(currentSelectedLocation.PermissionType == LocationPermissionType.SharedHub);
            }
            SelectAndShowContentInDeviceTab();
        }

        /// <summary>
        /// Keeps cloudDevices in step with one cloud device change, then re-chooses content for
        /// every change state. CREATED adds the device only if its location is cached and no device
        /// with the same DeviceId is listed there. UPDATED moves the device only when its location
        /// id changed and both the old and new lists exist. REMOVED drops it from its location's
        /// list. Remove matches by the Device's Equals, not by DeviceId. Changes for locations not
        /// in the cache are ignored.
        /// </summary>
        private void DeviceChanged(ChangedDevice changed)
        {
            Log.Start($"Change state [{changed.ChangeState}]");
            switch (changed.ChangeState)
            {
                case STElementChangeState.CREATED:
                    if (cloudDevices.TryGetValue(changed.Device.LocationId, out var createList))
                    {
                        if (createList.FindIndex((item) => item.DeviceId == changed.Device.DeviceId) == -1)
                        {
                            createList.Add(changed.Device);
                        }
                        else
                        {
                            Log.Info($"Device {changed.Device} already exists.");
                        }
                    }
                    break;
                case STElementChangeState.UPDATED:
                    if (changed.LocationIDBeforeChanged != changed.Device.LocationId)
                    {
                        if (cloudDevices.TryGetValue(changed.LocationIDBeforeChanged, out var beforeList) &&
                            cloudDevices.TryGetValue(changed.Device.LocationId, out var afterList))
                        {
                            beforeList.Remove(changed.Device);
                            afterList.Add(changed.Device);
                        }
                    }
                    break;
                case STElementChangeState.REMOVED:
                    if (cloudDevices.TryGetValue(changed.Device.LocationId, out var removeList))
                    {
                        removeList.Remove(changed.Device);
                    }
                    break;
            }
            SelectAndShowContentInDeviceTab();
        }

        /// <summary>
        /// Records BT devices by id in extraDevices. CREATED skips ids already present; REMOVED
        /// drops the first matching id. Other states leave the list as it is but still re-choose
        /// content.
        /// </summary>
        private void BTDeviceChanged(ChangedBTDevice changed)
        {
            Log.Start($"Change state [{changed.ChangeState}]");
            switch (changed.ChangeState)
            {
                case STElementChangeState.CREATED:
                    if (extraDevices.FindIndex((item) => item == changed.BTDevice.DeviceId) == -1)
                    {
                        extraDevices.Add(changed.BTDevice.DeviceId);
                    }
                    else
                    {
                        Log.Info($"Device {changed.BTDevice} already exists.");
                    }
                    break;

                case STElementChangeState.REMOVED:
                    extraDevices.Remove(changed.BTDevice.DeviceId);
                    break;
            }
            SelectAndShowContentInDeviceTab();
        }

        /// <summary>
        /// Records IR devices by id in the same extraDevices list. CREATED adds without a duplicate
        /// check, so an id created twice is listed twice and needs two REMOVED events to go. Other
        /// states change nothing but still re-choose content.
        /// </summary>
        private void IRDeviceChanged(ChangedIRDevice changed)
        {
            Log.Start($"Change state [{changed.ChangeState}]");
            switch (changed.ChangeState)
            {
                case STElementChangeState.CREATED:
                    extraDevices.Add(changed.IRDevice.DeviceId);
                    break;
                case STElementChangeState.REMOVED:
                    extraDevices.Remove(changed.IRDevice.DeviceId);
                    break;
            }
            SelectAndShowContentInDeviceTab();
        }

        /// <summary>
        /// Flattens all groups' items, keeps CommonDeviceViewModel items whose DeviceId matches and
        /// whose data is a CAMERA, and sets their CameraStreamingUrl. ToList materialises the
        /// matches before ForEach, so more than one card for the same camera is updated. A null
        /// info is logged and ignored.
        /// </summary>
        private void OnCameraStreamingURLLoaded(CameraStreamingUrlInfo streamingInfo)
        {
            Log.Info($"Streaming Info: {streamingInfo}");
            if (streamingInfo == null)
            {
                Log.Error("Streaming Info is null.");
                return;
            }

            //Update device view model
            deviceListViewModel.Items.SelectMany(group => group.Items).
                WhereTypeIs<CommonDeviceViewModel>().
                Where(vm => vm.DeviceId == streamingInfo.DeviceId).
                Where(vm => { return vm.Data?.DeviceType == DeviceType.CAMERA ; }).ToList().ForEach(vm => { vm.CameraStreamingUrl = streamingInfo; });
        }

        /// <summary>
        /// A newly created map for any location makes AddMapOrGuide recheck whether the current
        /// location has a map, swapping the build guide for the map view if it now does.
        /// </summary>
        private void UpdateMap(ChangedMap updatedLocationMapItem)
        {
            if (updatedLocationMapItem.ChangeState == MapChangeState.CREATED)
            {
                Log.Info($"### locationMapUpdated event received : {updatedLocationMapItem.ChangeState}");
                AddMapOrGuide();
            }
        }
        #endregion

        /// <summary>
        /// Returns true when the no-item card should be shown, and hides the side bar in those
        /// cases as a side effect. With no location, or a location that IsNearByTV, it returns true
        /// only if extraDevices is empty. For a cached location, it returns true when there are no
        /// cloud devices and either the location id differs from the self TV's location or there
        /// are no extra devices. An uncached location returns true without hiding the side bar.
        /// </summary>
        private bool CheckNoItemCardIfRequired()
        {
            Log.Start();
            Log.Info($"currentSelectedLocation : {currentSelectedLocation}");
            if (currentSelectedLocation == null || currentSelectedLocation.IsNearByTV)
            {
                Log.Info("Current Location is null or Near by tv");
                sideBar.Hide();
                if (extraDevices.Count == 0)
                {
                    Log.Info("There are no D2D device. Show No Item.");
                    sideBar.SetDeviceListClosedIcon(DeviceComponentType.DeviceList);
                    return true;
                }
            }
            else
            {
                if (cloudDevices.TryGetValue(currentSelectedLocation.LocationId, out var list))
                {
                    bool hasCloudDevices = list.Count() > 0;
                    string localFriendlyName = SmartThingsViewModel.GetInstance(false).GetSelfTVLocationAndRoom().Item1;
                    Log.Info($"Curr Location [{currentSelectedLocation.LocationId}] - device count [{ list.Count()}]");
                    Log.Info("Self Location [" + localFriendlyName + "]");
                    Log.Info($"Extra Devices count [{ extraDevices.Count}]");
                    // Example: a location with id "home" has 0 cloud devices. If the first item of
                    // GetSelfTVLocationAndRoom is also "home" and extraDevices holds one id, this
                    // is false and the list is kept. If that item differs, or the list is empty,
                    // this is true.
                    if (!hasCloudDevices && (currentSelectedLocation.LocationId != localFriendlyName || extraDevices.IsNullOrEmpty()))
                    {
                        sideBar.Hide();
                        Log.Info("There are no D2D device. Show No Item.");
                        sideBar.SetDeviceListClosedIcon(DeviceComponentType.DeviceList);
                        return true;
                    }
                }
                else
                {
                    Log.Info("Failed to get Cloud Devices");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Chooses the content of the body area. When logged out, it shows the device list. When
        /// logged in, it first passes the location's permission type to the side bar. If devices
        /// exist, it restores the last saved view, or shows the list without the side bar for a
        /// missing or near-by-TV location. If no devices exist, it hides the side bar and shows the
        /// list path, where SwapNoItemAndList puts in the no-item card. Raising coverLayout at the
        /// end keeps the side bar drawn above the body.
        /// </summary>
        private void SelectAndShowContentInDeviceTab()
        {
            Log.Start();
            // Case : Login state goes to logout state.
            Sso.GetLoginInfo(out var ssoInfo);
            // A null or empty LoginId from Sso is treated as the logged-out state.
            if (ssoInfo.LoginId.IsNullOrEmpty())
            {
                Log.Info("SSO Log out");
                ShowDeviceList();
                coverLayout.RaiseAbove(bodyLayout);
            }
            else
            {
                if (sideBar != null && currentSelectedLocation != null)
                {
                    sideBar.CurrentLocationPermissionType = currentSelectedLocation.PermissionType;
                }

                // Case : Login state
                if (CheckNoItemCardIfRequired() == false)
                {
                    // The saved component text "2D" and "3D" selects a map; "LIST" or any other
                    // value, including an unset one, falls back to the device list.
                    Log.Info("Device exists.");
                    // Device exist, read data saved before. Then show corresponding layout.
                    var lastSelectedComponent = AppConfig.Instance.Data.LastSelectedComponent switch
                    {
                        "2D" => DeviceComponentType.Map2D,
                        "3D" => DeviceComponentType.Map3D,
                        "LIST" => DeviceComponentType.DeviceList,
                        _ => DeviceComponentType.DeviceList
                    };
                    Log.Info($"lastSelectedComponent : {lastSelectedComponent}");

                    Log.Info($"Current Selected Location : {currentSelectedLocation}");
                    // Reaching here with no location, or one that IsNearByTV, means extraDevices
                    // is non-empty, so only the list can show those devices; maps are not offered.
                    if (currentSelectedLocation == null || currentSelectedLocation.IsNearByTV)
                    {
                        Log.Info("Selected location is near by tv.");
                        ShowDeviceList();
                        sideBar.Hide();
                        coverLayout.RaiseAbove(bodyLayout);
                        return;
                    }
                    // The side bar is shown only on the path that may open a map; every other
                    // branch hides it.
                    sideBar.Show();

                    switch (lastSelectedComponent)
                    {
                        case DeviceComponentType.Map2D:
                            Show2DMap();
                            break;
                        case DeviceComponentType.Map3D:
                            Show3DMap();
                            break;
                        case DeviceComponentType.DeviceList:
                            ShowDeviceList();
                            break;
                    }
                }
                else
                {
                    Log.Info("There is no device.");
                    sideBar.Hide();
                    ShowDeviceList();
                }
            }
            coverLayout.RaiseAbove(bodyLayout);
        }

        /// <summary>
        /// Makes mapLayout the body's content, taking out the list layout if present; it does
        /// nothing when the map layout is already attached.
        /// </summary>
        private void ChangeLayoutListToMap()
        {
            if (!bodyInnerLayout.Children.Contains(mapLayout))
            {
                if (bodyInnerLayout.Children.Contains(deviceListLayout))
                {
                    bodyInnerLayout?.Remove(deviceListLayout);
                }
                bodyInnerLayout.Add(mapLayout);
            }
        }

        /// <summary>
        /// Public and also handed to SideBar as ShowMap3D. It records the view change, makes sure
        /// mapLayout holds either the build guide or the map, attaches it, and updates the side-bar
        /// icon. If the guide is shown, the guide's button is linked to the side bar on the leading
        /// side. Otherwise the 3D focus algorithm gets the side bar as its leading neighbour and
        /// the perspective view is shown. It saves "3D" so the next content choice reopens it, and
        /// always returns true.
        /// </summary>
        public bool Show3DMap()
        {
            Log.Start();
            DeviceViewStayTime.GetInstance().EnterShow3D();
            AddMapOrGuide();
            ChangeLayoutListToMap();
            sideBar.SetDeviceListClosedIcon(DeviceComponentType.Map3D);

            if (buildMapGuide != null && mapLayout.Children.Contains(buildMapGuide.Layout))
            {
                // In left-to-right cultures the side bar sits to the left of the content, so it
                // becomes the left neighbour; in right-to-left cultures it becomes the right
                // neighbour.
                if (!CultureInfo.CurrentCulture.TextInfo.IsRightToLeft) //LTR
                {
                    buildMapGuide.CreateMyHouseMapButton.LeftFocusableView = sideBar.GetCurrentFocusableView();
                }
                else
                {
                    buildMapGuide.CreateMyHouseMapButton.RightFocusableView = sideBar.GetCurrentFocusableView();
                }
            }
            else
            {
                if (!CultureInfo.CurrentCulture.TextInfo.IsRightToLeft) //LTR
                {
                    Scene3DFocusAlgorithm.Instance.LeftFocusableUI = sideBar.GetCurrentFocusableView();
                }
                else
                {
                    Scene3DFocusAlgorithm.Instance.RightFocusableUI = sideBar.GetCurrentFocusableView();
                }
                scene3DMapManager.ShowPerspectiveView();
            }
            bodyInnerLayout.UpdateLayout();
            // Save persists the choice at once, so SelectAndShowContentInDeviceTab restores the 3D
            // view even after a restart.
            AppConfig.Instance.Data.LastSelectedComponent = "3D";
            AppConfig.Instance.Save();
            return true;
        }

        /// <summary>
        /// Same steps as Show3DMap, but it switches the map manager to the top view and saves "2D";
        /// handed to SideBar as ShowMap2D.
        /// </summary>
        private bool Show2DMap()
        {
            Log.Start();

            DeviceViewStayTime.GetInstance().EnterShow2D();
            AddMapOrGuide();
            ChangeLayoutListToMap();
            sideBar.SetDeviceListClosedIcon(DeviceComponentType.Map2D);

            if (buildMapGuide != null && mapLayout.Children.Contains(buildMapGuide.Layout))
            {
                if (!CultureInfo.CurrentCulture.TextInfo.IsRightToLeft) //LTR
                {
                    buildMapGuide.CreateMyHouseMapButton.LeftFocusableView = sideBar.GetCurrentFocusableView();
                }
                else
                {
                    buildMapGuide.CreateMyHouseMapButton.RightFocusableView = sideBar.GetCurrentFocusableView();
                }
            }
            else
            {
                if (!CultureInfo.CurrentCulture.TextInfo.IsRightToLeft) //LTR
                {
                    Scene3DFocusAlgorithm.Instance.LeftFocusableUI = sideBar.GetCurrentFocusableView();
                }
                else
                {
                    Scene3DFocusAlgorithm.Instance.RightFocusableUI = sideBar.GetCurrentFocusableView();
                }
                scene3DMapManager.ShowTopView();
            }
            bodyInnerLayout.UpdateLayout();
            AppConfig.Instance.Data.LastSelectedComponent = "2D";
            AppConfig.Instance.Save();
            return true;
        }

        /// <summary>
        /// Puts the list layout into the body, after SwapNoItemAndList has chosen between the
        /// no-item card and the card list inside it. Replacing the map, stopping device animation,
        /// updating the side-bar icon and saving "LIST" happen only when the list was not attached,
        /// so a repeated call leaves the saved choice alone. Every call enables dispatch, raises
        /// MapLoadFinished and returns true.
        /// </summary>
        private bool ShowDeviceList()
        {
            Log.Start();
            DeviceViewStayTime.GetInstance().EnterShowCards();

            SwapNoItemAndList();
            if (!bodyInnerLayout.Children.Contains(deviceListLayout))
            {
                Log.Info("Add deviceListLayout.");
                bodyInnerLayout.Remove(mapLayout);
                bodyInnerLayout.Add(deviceListLayout);
                // When the map is swapped for a no-item card, focus is moved straight to that card
                // so it is not lost with the removed map views.
                if (deviceListLayout.Children.Contains(noItemCard))
                {
                    Log.Info("Map -> Noitem : Device removed - so Prevent lost focus.....");
                    FocusManager.Instance.SetCurrentFocusView(STCustomFocusAlgorithm.Instance.GetConstView(ConstViewItem.NO_ITEM_CARD));
                }
                scene3DMapManager.StopDeviceAnimation();
                sideBar.SetDeviceListClosedIcon(DeviceComponentType.DeviceList);
                AppConfig.Instance.Data.LastSelectedComponent = "LIST";
                AppConfig.Instance.Save();
            }
            bodyInnerLayout.UpdateLayout();

            StartDispatch();
            MapLoadFinished?.Invoke(this, new EventArgs());
            return true;
        }

        /// <summary>
        /// Puts either the no-item card or the card list into deviceListLayout, based on
        /// CheckNoItemCardIfRequired, and skips the swap when the wanted child is already there.
        /// The no-item card gets top padding 8 and left padding 15 when the window is wider than
        /// 300 units, else 4. For example, 320 units gives 15 and 280 gives 4. The card list uses
        /// no padding.
        /// </summary>
        private void SwapNoItemAndList()
        {
            Log.Start();
            if (CheckNoItemCardIfRequired())
            {
                if (!deviceListLayout.Children.Contains(noItemCard))
                {
                    deviceListLayout?.Remove(deviceTabList.DeviceList);
                    deviceListLayout.Add(noItemCard);
                    deviceListLayout.LayoutParam.Padding.Top = 8;
                    deviceListLayout.LayoutParam.Padding.Left = TVWindow.GetWindowUnitSize(Window.Instance).Width > 300 ? 15 : 4;
                    deviceListLayout.UpdateLayout();
                }
                else
                {
                    Log.Info("No item card already exists.");
                }
            }
            else
            {
                Log.Info("Show Device List");
                if (!deviceListLayout.Children.Contains(deviceTabList.DeviceList))
                {
                    deviceListLayout?.Remove(noItemCard);
                    deviceListLayout.Add(deviceTabList.DeviceList);
                    deviceListLayout.LayoutParam.Padding.Top = 0;
                    deviceListLayout.LayoutParam.Padding.Left = 0;
                    deviceListLayout.UpdateLayout();
                }
                else
                {
                    Log.Info("Device list already exists.");
                }
            }
            bodyInnerLayout.UpdateLayout();
        }

        /// <summary>
        /// Gives focus to the current content and returns whether it did. On the map: the guide's
        /// create button if the guide is shown, else the last focused model, else the next device
        /// below the current focus. On the list: the first fully visible card, else the no-item
        /// card if it is on the window. It returns false when none of these is available.
        /// </summary>
        public bool DoAutomaticFocus()
        {
            Log.Start();
            if (bodyInnerLayout.Children.Contains(mapLayout))
            {
                Log.Info("Focus to Map View"); 
                // When Guide Map is there
                if (buildMapGuide != null && mapLayout.Children.Contains(buildMapGuide.Layout))
                {
                    FocusManager.Instance.SetCurrentFocusView(buildMapGuide.CreateMyHouseMapButton);
                    return true;
                }

                if (scene3DMapManager.LastFocusedModel == null)
                {
                    View fromView = FocusManager.Instance.GetCurrentFocusView();
                    // When there is no LastFocusedModel
                    var toDevice = Scene3DFocusAlgorithm.Instance.GetNextFocusableDevice(fromView, View.FocusDirection.Down, true, false);
                    if (toDevice != null)
                    {
                        FocusManager.Instance.SetCurrentFocusView(toDevice);
                        return true;
                    }
                }
                else
                {
                    // When there is a LastFocusedModel
                    FocusManager.Instance.SetCurrentFocusView(scene3DMapManager.LastFocusedModel);
                    return true;
                }
                return false;
            }
            else
            {
                Log.Info("Focus to List View");
                ComponentBase fromView = deviceTabList.DeviceList.GetFirstFullVisibleCard();
                if (fromView == null)
                {
                    Log.Info("No Card to be focused.");
                    // No Card is there, focus moving to No Item Card
                    if (noItemCard.IsOnWindow == true)
                    {
                        Log.Info("NoItem can be focused.");
                        Log.Info($"no item card visibility: {noItemCard.Visibility}");
                        FocusManager.Instance.SetCurrentFocusView(noItemCard);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                FocusManager.Instance.SetCurrentFocusView(fromView);
                return true;
            }
        }

        #region UI
        /// <summary>
        /// Forwards the map manager's drawing completion to this tab's MapLoadFinished listeners.
        /// </summary>
        private void OnDrawingFinished(object sender, EventArgs e)
        {
            Log.Start();
            MapLoadFinished?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Order matters: the base layouts create sidebarLayout before CreateSideBar wraps it, and
        /// deviceListLayout must exist before CreateDeviceCardList sets its padding.
        /// </summary>
        private void UIInit()
        {
            Log.Start();
            CreateBaseLayouts();
            CreateMapLayouts();
            CreateDeviceLayouts();
            CreateSideBar();
            CreateDeviceCardList();
        }

        /// <summary>
        /// Builds the tree: bgLayout (relative) holds bodyLayout, which holds bodyInnerLayout,
        /// where the map or list goes; it also holds coverLayout, which holds sidebarLayout.
        /// Because alpha is 0, the red and blue background colours set here are fully transparent.
        /// </summary>
        private void CreateBaseLayouts()
        {
            Log.Start();

            bgLayout = new Layout(LayoutTypes.Relative)
            {
                Name = "deviceTabLayout",
                LayoutParam = {
                WidthResizePolicy = ResizePolicyTypes.Unique,
                HeightResizePolicy = ResizePolicyTypes.Fill,
                ExpandWidthToUIArea = true,
                Align = Aligns.Right,
                Padding = { Left = 0, Top = 0, Right = 0, Bottom = 0 },
               },
            };

            // Uses the same padding rule as OnWindowResized, so the first layout and every later
            // resize agree.
            bodyLayout = new Layout(LayoutTypes.Linear)
            {
                Name = "DeviceBodyLayout",
                LayoutParam = {
                WidthResizePolicy = ResizePolicyTypes.Unique,
                HeightResizePolicy = ResizePolicyTypes.Unique,
                Align = Aligns.Right,
                Padding = { Left = Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape? TVWindow.GetWindowUnitSize(Window.Instance).Width > 300 ? 8 : 10: 8, Top = 0, Right = Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape? TVWindow.GetWindowUnitSize(Window.Instance).Width > 300 ? 9 : 10: 8, Bottom = 0 },
                },
            };

            // The inner width is fixed to the window unit width less a margin that depends on
            // orientation and on the 300-unit threshold.
            bodyInnerLayout = new Layout(LayoutTypes.Linear) 
            {
                Name = "DeviceBodyInnerLayout",
                UnitSizeWidth = Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? TVWindow.GetWindowUnitSize(Window.Instance).Width - (TVWindow.GetWindowUnitSize(Window.Instance).Width > 300 ? 16 : 21) : TVWindow.GetWindowUnitSize(Window.Instance).Width - 19,
                BackgroundColor = new Color(1, 0, 0, alpha),
                LayoutParam = {
                WidthResizePolicy = ResizePolicyTypes.Fixed,
                HeightResizePolicy = ResizePolicyTypes.Unique,
                Padding = { Left = 0, Top = 0, Right = 0, Bottom = 0 },
                },
            };

            coverLayout = new Layout(LayoutTypes.Linear)
            {
                Name = "CoverLayout",
                LayoutParam = {
                WidthResizePolicy = ResizePolicyTypes.Unique,
                HeightResizePolicy = ResizePolicyTypes.Unique,
                ExpandWidthToUIArea = true,
                Padding = { Left = 0, Top = 0, Right = 0, Bottom = 0 },
                },
            };

            // The side bar area is 40 units wide and aligned left.
            sidebarLayout = new Layout(LayoutTypes.Linear)
            {
                Name = "SideBarLayout",
                UnitSizeWidth = 40,
                BackgroundColor = new Color(0, 0, 0.8f, alpha),
                LayoutParam = {
                    HeightResizePolicy = ResizePolicyTypes.Unique,
                    Align = Aligns.Left,
                    ExpandWidthToUIArea = true,
                    Padding = { Left = 0, Top = 0, Right = 0, Bottom = 0 },
                }
            };
            // Gives the side bar area its own key handling for the exit key.
            sidebarLayout.KeyEvent += OnSidebarKeyEvent;

            bodyLayout.Add(bodyInnerLayout);
            bgLayout.Add(bodyLayout);

            coverLayout.Add(sidebarLayout);
            // coverLayout is added after bodyLayout so it starts above it;
            // SelectAndShowContentInDeviceTab raises it again after content changes.
            bgLayout.Add(coverLayout);

            bgLayout.UpdateLayout();
        }

        /// <summary>
        /// Consumes only a key-down F10, opening the exit popup; all other keys return false so
        /// normal navigation continues.
        /// </summary>
        private bool OnSidebarKeyEvent(object source, View.KeyEventArgs e)
        {
            Log.Start();
            var keyState = e.Key.State;
            var command = e.Key.KeyPressedName.GetKeyCommand();

            if (keyState == Key.StateType.Down)
            {
                switch (command)
                {
                    case KeyCommand.F10:
                        OpenExitPopup();
                        return true;
                }
            }
            return false;
        }

        private void CreateMapLayouts()
        {
            Log.Start();
            mapLayout = new Layout(LayoutTypes.Linear)
            {
                Name = "MapLayout",
                LayoutParam = {
                WidthResizePolicy = ResizePolicyTypes.Unique,
                HeightResizePolicy = ResizePolicyTypes.Unique,
                },
            };
        }

        private void CreateDeviceLayouts()
        {
            Log.Start();
            deviceListLayout = new Layout(LayoutTypes.Linear)
            {
                Name = "deviceListLayout",
                LayoutParam = {
                WidthResizePolicy = ResizePolicyTypes.Unique,
                HeightResizePolicy = ResizePolicyTypes.Unique,
                },
            };
        }

        /// <summary>
        /// Creates the card list and the no-item card only once, because of the null checks; a
        /// repeated call only resets the padding. noItemViewModel is created here, so the handlers
        /// that set IsControllable rely on UIInit having run. The starting padding matches the
        /// no-item layout used in SwapNoItemAndList.
        /// </summary>
        private void CreateDeviceCardList()
        {
            Log.Start();

            if (deviceTabList == null)
            {
                deviceTabList = new DeviceTabList(tabContext);
                // The card list is bound to the view model's item groups, the same collection
                // OnCameraStreamingURLLoaded walks.
                deviceTabList.DataContext = deviceListViewModel.Items;
                deviceTabList.DeviceList.ItemKeyEvent += OnCardKeyEvent;
                deviceTabList.DeviceList.CardEvent += tabToolTip.OnToolTipCardEvent;
            }

            if (noItemCard == null)
            {
                noItemViewModel = new NoItemCardViewModel() { Type = NoCardType.Device };
                noItemCard = new STNoItemCard(context, "C_STCard_NoItem")
                {
                    UnitSize = NoItemCard.Size,
                    DataContext = noItemViewModel
                };

                noItemCard.KeyEvent += OnNoItemCardKeyEvent;
            }
            deviceListLayout.LayoutParam.Padding.Top = 8;
            deviceListLayout.LayoutParam.Padding.Left = TVWindow.GetWindowUnitSize(Window.Instance).Width > 300 ? 15 : 4;
            deviceListLayout.UpdateLayout();
        }

        /// <summary>
        /// The popup receives the view focused at the moment it opens.
        /// </summary>
        private void OpenExitPopup()
        {
            var popup = new ExitPopup(FocusManager.Instance.GetCurrentFocusView());
            popup.Activate();
        }

        /// <summary>
        /// A LEFT key in left-to-right layouts, or RIGHT in right-to-left ones, on a card in column
        /// 0 moves focus to the side bar. Only STDeviceCard and STCameraCard sources are located;
        /// other cards keep an invalid position and fall through. F10 scrolls to the top without
        /// animation. If focus is already on the first fully visible card, it opens the exit popup;
        /// otherwise it moves focus to that card. F10 is consumed in every case.
        /// </summary>
        private bool OnCardKeyEvent(object source, View.KeyEventArgs e)
        {
            Log.Start();
            Log.Info("Item Key Event : " + e.Key.KeyPressedName);
            var keyState = e.Key.State;
            var command = e.Key.KeyPressedName.GetKeyCommand();

            if (keyState == Key.StateType.Down)
            {
                bool isRTL = CultureInfo.CurrentCulture.TextInfo.IsRightToLeft;
                if ((!isRTL && command == KeyCommand.LEFT) || (isRTL && command == KeyCommand.RIGHT))
                {
                    ItemGridPosition pos = ItemGridPosition.INVALID_POSITION;
                    if (source is STDeviceCard deviceCard)
                    {
                        pos = deviceTabList.DeviceList.GetPositionOf(deviceCard);
                    }
                    else if (source is STCameraCard cameraCard)
                    {
                        pos = deviceTabList.DeviceList.GetPositionOf(cameraCard);
                    }

                    if (pos.Valid() && pos.X == 0)
                    {
                        FocusManager.Instance.SetCurrentFocusView(sideBar.GetCurrentFocusableView());
                        return true;
                    }
                }
                else if (command == KeyCommand.F10)
                {
                    var focusView = FocusManager.Instance.GetCurrentFocusView();
                    deviceTabList.DeviceList.ScrollToTop(false);
                    var firstVisibleCard = deviceTabList.DeviceList.GetFirstFullVisibleCard();
                    if(focusView == firstVisibleCard)
                    {
                        OpenExitPopup();
                    }
                    else if (firstVisibleCard != null)
                    {
                        FocusManager.Instance.SetCurrentFocusView(firstVisibleCard);
                        Log.Error($"Focusing - id: {firstVisibleCard?.ID}, name: {firstVisibleCard?.Name}");
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// On the no-item card, LEFT always moves focus to the side bar, whatever the text
        /// direction, and F10 opens the exit popup. Other keys are not consumed.
        /// </summary>
        private bool OnNoItemCardKeyEvent(object source, View.KeyEventArgs e)
        {
            Log.Start();
            Log.Info("Item Key Event: " + e.Key.KeyPressedName);
            var keyState = e.Key.State;
            var command = e.Key.KeyPressedName.GetKeyCommand();
            
            if (keyState == Key.StateType.Down && command == KeyCommand.LEFT)
            {
                FocusManager.Instance.SetCurrentFocusView(sideBar.GetCurrentFocusableView());
                return true;
            }
            else if (keyState == Key.StateType.Down && command == KeyCommand.F10)
            {
                OpenExitPopup();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Wires the side bar's buttons to the show methods and its focus-out to DoAutomaticFocus.
        /// disposeBag owns the side bar. The side bar is then set as the leading neighbour of the
        /// 3D focus algorithm for the current text direction.
        /// </summary>
        private void CreateSideBar()
        {
            Log.Start();
            sideBar = new SideBar(sidebarLayout)
            {
                ShowMap3D = Show3DMap,
                ShowMap2D = Show2DMap,
                ShowDeviceList = ShowDeviceList,
                MoveFocus = MoveFocusFromSideBar
            };
            disposeBag.Add(sideBar);

            if (!CultureInfo.CurrentCulture.TextInfo.IsRightToLeft) //LTR
            {
                Scene3DFocusAlgorithm.Instance.LeftFocusableUI = sideBar.GetCurrentFocusableView();
            }
            else
            {
                Scene3DFocusAlgorithm.Instance.RightFocusableUI = sideBar.GetCurrentFocusableView();
            }
        }

        /// <summary>
        /// True when MapController has no map for the current location id; a null location passes a
        /// null id to the check.
        /// </summary>
        private bool NeedToBuildMap()
        {
            Log.Start();
            Log.Info($"currentSelectedLocation : {currentSelectedLocation}");
            if (MapController.GetInstance().DoesMapExist(currentSelectedLocation?.LocationId))
            {
                Log.Info("Map is Exist.");
                return false;
            }
            else
            {
                Log.Info("Map is NOT Exist.");
                return true;
            }
        }

        /// <summary>
        /// Creates the guide lazily on first use with the current location. Every call passes a
        /// non-null location on to it, so a reused guide follows location changes.
        /// </summary>
        private void CreateBuildMapGuide()
        {
            Log.Start();
            if (buildMapGuide == null)
            {
                buildMapGuide = new BuildMapGuide(currentSelectedLocation);
                buildMapGuide.Layout.UpdateLayout();
            }

            if (currentSelectedLocation != null)
            {
                buildMapGuide.UpdateSelectedLocation(currentSelectedLocation);
            }
            else
            {
                Log.Warn("Current selected location is null.");
            }
        }

        /// <summary>
        /// Keeps mapLayout holding exactly one of the build guide or the map container, and tells
        /// the side bar whether a map exists. Swapping to the guide clears all children and starts
        /// its animation. Swapping to the map stops the guide's animation and removes it. Nothing
        /// changes when the wanted child is already present.
        /// </summary>
        private void AddMapOrGuide()
        {
            Log.Start();
            if (NeedToBuildMap())
            {
                sideBar.IsMapExist = false;
                CreateBuildMapGuide();
                if (!mapLayout.Children.Contains(buildMapGuide.Layout))
                {
                    mapLayout.Children.Clear();
                    buildMapGuide.PlayAnimation();
                    mapLayout?.Remove(scene3DMapManager.ContainerComponent);
                    mapLayout.Add(buildMapGuide.Layout);
                }
            }
            else
            {
                sideBar.IsMapExist = true;
                if (!mapLayout.Children.Contains(scene3DMapManager.ContainerComponent))
                {
                    buildMapGuide?.StopAnimation();
                    mapLayout?.Remove(buildMapGuide?.Layout);
                    mapLayout.Add(scene3DMapManager.ContainerComponent);
                }
            }
            mapLayout.UpdateLayout();
        }
        #endregion

        /// <summary>
        /// Called by the side bar when focus should leave it; the success result of
        /// DoAutomaticFocus is ignored.
        /// </summary>
        private void MoveFocusFromSideBar()
        {
            DoAutomaticFocus();
        }

        #region subroutine
        /// <summary>
        /// Only flips the policy's Enabled flag; it is called from StartDelayedInit and from every
        /// ShowDeviceList.
        /// </summary>
        public void StartDispatch()
        {
            subroutinePolicy.Enabled = true;
        }

        /// <summary>
        /// Scrolls the card list to the top without animation; deviceTabList must already exist.
        /// </summary>
        public void ScrollToTop()
        {
            Log.Start();
            deviceTabList.DeviceList.ScrollToTop(false);
        }

        #endregion subroutine
        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Runs the dispose logic once and suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            Log.Start();
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// disposedValue makes repeated calls do nothing. With disposing set, it unhooks the resize
        /// handler and disposes the bag, which ends the subscriptions and releases the map manager,
        /// list view model and side bar.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Tizen.NUI.Window.Instance.Resized -= OnWindowResized;
                    disposeBag.Dispose();
                }
                disposedValue = true;
            }
        }
        #endregion IDisposable Support

        #region ComponentsAlpha
        /// <summary>
        /// Alpha for the layout background colours; at 0 they draw nothing.
        /// </summary>
        private readonly float alpha = 0.0f;
        #endregion ComponentsAlpha

        #region member variables
        readonly TizenSynchronizationContext context;
        readonly TabSynchronizationContext tabContext;
        /// <summary>
        /// Used only for SubscribeOn in Bind; it is separate from the scheduler inside tabContext.
        /// </summary>
        readonly NewThreadScheduler scheduler = new NewThreadScheduler();
        /// <summary>
        /// Created with the field so IsSelected and CreateDeviceCardList can use it before and
        /// during UIInit.
        /// </summary>
        readonly TabToolTip tabToolTip = new TabToolTip();
        #endregion member variables

        #region Variable

        private Layout bgLayout;
        private Layout bodyLayout;
        private Layout bodyInnerLayout; //makes vertical space (that is outside of navigation bar item)
        private Layout coverLayout;
        private Layout sidebarLayout;

        private Scene3DMapManager scene3DMapManager;

        private Layout mapLayout;
        private Layout deviceListLayout;

        private DeviceTabList deviceTabList;

        private STNoItemCard noItemCard;
        private NoItemCardViewModel noItemViewModel;

        private BuildMapGuide buildMapGuide;

        private SideBar sideBar;
        private bool isSelected;

        /// <summary>
        /// Location id to its flat device list. DeviceCacheLoaded replaces it and DeviceChanged
        /// edits it; a location missing here counts as a failed lookup in
        /// CheckNoItemCardIfRequired.
        /// </summary>
        private Dictionary<string, List<Device>> cloudDevices = new Dictionary<string, List<Device>>();
        /// <summary>
        /// Ids of BT and IR devices, not tied to any location. They decide whether near-by-TV,
        /// missing, or self locations without cloud devices still show the list.
        /// </summary>
        private List<string> extraDevices = new List<string>();
        /// <summary>
        /// Null until a cache load or location event arrives, and set to null again on an account
        /// change.
        /// </summary>
        private Location currentSelectedLocation;

        /// <summary>
        /// Starts disabled; StartDispatch is the only place shown that enables it.
        /// </summary>
        private SubroutinePolicy subroutinePolicy = new SubroutinePolicy() { Enabled = false };

        private DeviceTabListViewModel deviceListViewModel;
        /// <summary>
        /// Owns the subscriptions and components released in Dispose.
        /// </summary>
        readonly DisposeBag disposeBag = new DisposeBag();
        #endregion Variable
    }
}
