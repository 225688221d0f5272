/*
 * Builds and keeps up to date a settings tab with a favorites-sync toggle card, a last-synced
 * time, a description and, below them, either an empty-state panel with an add-device button or a
 * grouped list of the current location's devices by room followed by one scene group. The
 * constructor only stores the synchronization context. StartDelayedInit must run once to subscribe
 * to the shared view model's streams (Bind) and then build the view tree (UIInit). Room, device,
 * scene, icon and favorite notifications are marshalled onto the context and applied to
 * bridgeMultiGroup. UpdateUX tears down and rebuilds the lower panel when devices appear or
 * disappear. Dispose unhooks handlers, destroys the lower panel and ends all stream subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using MimeVex.ExtraService;
using MimeVex.Settings.SettingsComponent.CustomCard;
using MimeVex.Settings.SettingsComponent.ListBridge;
using MimeVex.Settings.SettingsComponent.Popup;
using MimeVex.Settings.Utility;
using MimeVex.STComponent.Popups;
using MimeVex.Utility;
using RendaVan.Common;
using RendaVan.SettingsViewModel;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using SmartThingsAppResources.TextResources;
using TextResources = SmartThingsAppResources.TextResources;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace MimeVex.Settings.SettingsLayout
{
    /// <summary>
    /// Implements the settings-tab contract, so a host can build it lazily, request automatic focus
    /// and push UpdateUX; every view field stays null until StartDelayedInit runs.
    /// </summary>
    internal class FavoritesTabLayout : IDisposable, ISettingsTabLayout
    {
        /// <summary>
        /// Root absolute layout exposed through Layout; it holds the vertical divider and
        /// favContainer.
        /// </summary>
        private Layout layout;
        private Divider divider;
        private Divider HsettingDivider;
        /// <summary>
        /// Vertical stack holding the top card, gaps, texts and horizontal divider, with exactly
        /// one lower panel (nodeviceContainer or deviceContainer) appended last.
        /// </summary>
        private Layout favContainer;
        private SettingsListCard favoriteTopCard;
        private TextBox timetext;
        private TextBox favdescrition;
        /// <summary>
        /// Non-null only while the empty-state panel is shown; UpdateUX and DestroyDeviceView test
        /// it to tell which lower panel is live.
        /// </summary>
        private Layout nodeviceContainer;
        /// <summary>
        /// OnWindowResized uses whether this is null to choose which lower-panel controls to
        /// resize.
        /// </summary>
        private TextBox nofavtext;
        private ButtonBasicText addDeviceBtn;
        private Layout deviceContainer;
        private TextBox chhoseFavText;
        private ListV listVMultiGroup;
        /// <summary>
        /// Data source for listVMultiGroup; null whenever the list panel is absent, which is why
        /// every change handler reaches it through the null-conditional operator.
        /// </summary>
        private ListViewBridge bridgeMultiGroup;
        /// <summary>
        /// UI-thread context; every subscription in Bind observes on it, so the handlers touch
        /// views on that thread.
        /// </summary>
        private TizenSynchronizationContext context;
        /// <summary>
        /// Set once Dispose(bool) has run, so a second Dispose call does nothing.
        /// </summary>
        private bool disposedValue;
        private bool isSelected;
        private SettingsViewModel settingsVM;
        /// <summary>
        /// Shared by every SubscribeOn in Bind, so subscribing to each stream starts on a new
        /// thread rather than the caller's.
        /// </summary>
        private NewThreadScheduler scheduler = new NewThreadScheduler();
        /// <summary>
        /// Collects every stream subscription made in Bind; disposing it in Dispose ends all of
        /// them together.
        /// </summary>
        private readonly DisposeBag disposeBag = new DisposeBag();

        public Layout Layout => layout;

        public bool IsSelected
        {
            get => isSelected;
            set => isSelected = value;
        }

        /// <summary>
        /// Set true after StartDelayedInit builds the UI, which turns any later call into a no-op.
        /// </summary>
        public bool IsUiInited { get; set; }

        /// <summary>
        /// Only stores the context; no views or subscriptions exist until StartDelayedInit.
        /// </summary>
        public FavoritesTabLayout(TizenSynchronizationContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Start Delayed Initialize
        /// </summary>
        public void StartDelayedInit()
        {
            if (!IsUiInited)
            {
                // Bind runs before UIInit because it assigns settingsVM, which CreateFavTopTile
                // and IsDevicesAvailable read while the views are built.
                Init();
                UIInit();
                IsUiInited = true;
            }
        }

        /// <summary>
        /// Initialization
        /// </summary>
        private void Init()
        {
            Logger.Start();
            Bind();
        }

        /// <summary>
        /// Bind Events & View Models
        /// </summary>
        public void Bind()
        {
            Logger.Start();
            //Window resize event register.
            Tizen.NUI.Window.Instance.Resized += OnWindowResized;

            // The view model is a shared instance; UXUpdateEvent is a plain event outside the
            // disposeBag, so Dispose removes it separately.
            settingsVM = SettingsViewModel.GetInstance();
            settingsVM.UXUpdateEvent += SettingsUXUpdateEvent;
            // Each stream follows the same pattern: subscribe on the new-thread scheduler, observe
            // on the UI context, then hand the value to one handler, with the subscription kept in
            // disposeBag.
            disposeBag.Add(settingsVM.RoomRegistrationStateChanged.SubscribeOn(scheduler).ObserveOn(context).Subscribe(RoomChanged));
            // Device registration and status changes whose device id equals the logged-in screen's
            // id are dropped before they reach the handlers.
            disposeBag.Add(settingsVM.DeviceRegistrationStateChanged.SubscribeOn(scheduler).ObserveOn(context).Where(changed => !changed.Device.DeviceId.Equals(VconfTool.GetLoginedScreenDeviceId())).Subscribe(DeviceChanged)); //query to prevent DEVICE ERROR, NO SUCH FILE received in te log
            disposeBag.Add(settingsVM.DeviceStatusChanged.SubscribeOn(scheduler).ObserveOn(context).Where(changed => !changed.DeviceId.Equals(VconfTool.GetLoginedScreenDeviceId())).Subscribe(DeviceStatusChanged));//query to prevent DEVICE ERROR, NO SUCH FILE received in te log
            disposeBag.Add(settingsVM.DeviceIconDownloaded.SubscribeOn(scheduler).ObserveOn(context).Subscribe(IconDownloaded));
            disposeBag.Add(settingsVM.SceneRegistrationStateChanged.SubscribeOn(scheduler).ObserveOn(context).Subscribe(SceneRegistrationChanged));
            disposeBag.Add(settingsVM.SceneIconDownloaded.SubscribeOn(scheduler).ObserveOn(context).Subscribe(SceneIconDownloaded));
            // Favorite changes arrive as a batch; each entry of the list is handled in order by
            // FavoriteRegistrationChanged.
            disposeBag.Add(settingsVM.FavoriteRegistrationStateChanged.SubscribeOn(scheduler).ObserveOn(context).Subscribe((List<ChangedFavorite> list) => { list.ForEach(FavoriteRegistrationChanged); }));
        }

        private void OnWindowResized(object sender, Tizen.NUI.Window.ResizedEventArgs e)
        {
            // Landscape gives every fixed-width control MatchParent width and any other
            // orientation gives Default. A non-null nofavtext means the empty-state panel is live,
            // so only its text is resized; otherwise the list panel's text and list are resized,
            // then the root relays out.
            Logger.Start();
            //To adjust the UI component in 16:9 screen layout size.
            favoriteTopCard.LayoutParam.WidthResizePolicy = Tizen.NUI.Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.MatchParent : ResizePolicyTypes.Default;
            timetext.LayoutParam.WidthResizePolicy = Tizen.NUI.Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.MatchParent : ResizePolicyTypes.Default;
            favdescrition.LayoutParam.WidthResizePolicy = Tizen.NUI.Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.MatchParent : ResizePolicyTypes.Default;
            HsettingDivider.LayoutParam.WidthResizePolicy = Tizen.NUI.Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.MatchParent : ResizePolicyTypes.Default;
            if (nofavtext != null)
            {
                nofavtext.LayoutParam.WidthResizePolicy = Tizen.NUI.Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.MatchParent : ResizePolicyTypes.Default;
            }
            else
            {
                chhoseFavText.LayoutParam.WidthResizePolicy = Tizen.NUI.Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.MatchParent : ResizePolicyTypes.Default;
                listVMultiGroup.LayoutParam.WidthResizePolicy = Tizen.NUI.Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.MatchParent : ResizePolicyTypes.Default;
            }
            layout?.UpdateLayout();
        }

        private void SettingsUXUpdateEvent(int type)
        {
            // The integer from the view model is cast to the enum; values other than the two cases
            // are ignored.
            switch ((SettingsUXUpdateEventType)type)
            {
                case SettingsUXUpdateEventType.SettingsUXUpdateEventType_Favorite:
                    // A favorites update rebuilds the lower panel through UpdateUX with true.
                    UpdateUX(true);
                    break;
                case SettingsUXUpdateEventType.SettingsUXUpdateEventType_FavoriteLastSyncedTime:
                    string date;
                    string time;
                    // The time text changes only when sync is on and the migration status yields a
                    // date and time; otherwise the current text stays.
                    if (settingsVM.IsFavoriteSyncOn() && settingsVM.GetFavoriteMigrationStatus(out date, out time))
                    {
                        // Each "T" and "Z" in the date becomes a space before it fills %1$s, and
                        // the time fills %2$s; if the resource string is null, the
                        // null-conditional chain stops and bindText is null.
                        string bindText = TextResources.Resources.DREAM_SAC_OPT_LAST_SYNCED_C_P1SS_FROM_P2SS?.Replace("%1$s", date.Replace("T", " ").Replace("Z", " ")).Replace("%2$s", time);
                        this.timetext.Text = bindText;
                        // Only favContainer relays out, since the time text lives inside it.
                        favContainer.UpdateLayout();
                    }

                    break;
            }
        }
        private void RoomChanged(ChangedRoom changed)
        {
            Logger.Start();
            // Added, updated and removed rooms go to the matching handler; any other state is
            // ignored.
            switch (changed.ChangeState)
            {
                case STElementChangeState.Added:
                    RoomAdded(changed);
                    break;
                case STElementChangeState.Updated:
                    RoomUpdated(changed);
                    break;
                case STElementChangeState.Removed:
                    RoomRemoved(changed);
                    break;
                default:
                    break;
            }
        }

        private void RoomAdded(ChangedRoom changed)
        {
            Logger.Start();
            // With no list panel the bridge is null and room changes are dropped; a later
            // CreateDeviceView reads rooms from the view model afresh.
            bridgeMultiGroup?.AddGroup(changed.Room);
        }

        private void RoomUpdated(ChangedRoom changed)
        {
            Logger.Start();
            bridgeMultiGroup?.UpdateGroup(changed.Room);
        }

        private void RoomRemoved(ChangedRoom changed)
        {
            Logger.Start();
            bridgeMultiGroup?.RemoveGroup(changed.Room);
        }

        private void DeviceChanged(ChangedDevice changed)
        {
            Logger.Start();
            switch (changed.ChangeState)
            {
                case STElementChangeState.Added:
                    DeviceAdded(changed);
                    break;
                case STElementChangeState.Updated:
                    DeviceUpdated(changed);
                    break;
                case STElementChangeState.Removed:
                    DeviceRemoved(changed);
                    break;
                default:
                    break;
            }
        }

        private void DeviceAdded(ChangedDevice changed)
        {
            // Devices outside the current location are ignored.
            Logger.Start();
            if (settingsVM.IsInCurrentLocation(changed.Device))
            {
                if (bridgeMultiGroup != null)
                {
                    // The device joins the group keyed by its room id; the group and item indexes
                    // are then looked up so the list can scroll to the new card and focus it.
                    bridgeMultiGroup?.AddObject(changed.Device.RoomId, changed.Device);

                    if (bridgeMultiGroup.GetObjectGroupItemIdx(changed.Device.DeviceId, out int addDevicegrpIdx, out int addDeviceitemIdx))
                    {
                        listVMultiGroup.ScrollTo(addDevicegrpIdx, addDeviceitemIdx);
                        listVMultiGroup.SetFocusTo(addDevicegrpIdx, addDeviceitemIdx);
                    }
                }
                else
                {
                    // With no list panel yet, UpdateUX rebuilds, and it switches from the
                    // empty-state panel to the list once IsDevicesAvailable turns true.
                    UpdateUX(true);
                }
            }
        }

        private void DeviceUpdated(ChangedDevice changed)
        {
            // Compares the location and room ids before and after the change. Same location and
            // same room updates the card in place. Same location with a new room removes and
            // re-adds the card under the new room, keeping focus on it. A new location adds or
            // updates the card if it is now in the current location, and otherwise removes it and
            // may fall back to the empty-state panel.
            Logger.Start();
            Device chagneDevice = changed.Device;
            string originalLocationID = changed.LocationIDBeforeChanged;
            string originalRoomID = changed.RoomIDBeforeChanged;
            string updatedLocationID = chagneDevice.LocationId;
            string updatedRoomID = chagneDevice.RoomId;

            Logger.Info($"Changed device : {changed}");
            Logger.Info($"Changed device previous : (location : {originalLocationID} (room : {originalRoomID}))");
            Logger.Info($"Changed device current : (location : {updatedLocationID} (room : {updatedRoomID}))");
            if (updatedLocationID.Equals(originalLocationID))
            {
                Logger.Info($"Device room is moved. Device : {chagneDevice.Name}({chagneDevice.DeviceId}) ({originalRoomID} -> {updatedRoomID})");

                if (settingsVM.IsInCurrentLocation(chagneDevice))
                {
                    //if only status updated
                    if (updatedRoomID.Equals(originalRoomID))
                    {
                        Logger.Info("update device");
                        bridgeMultiGroup?.UpdateObject(changed.Device.DeviceId, changed.Device);
                    }
                    else
                    {
                        Logger.Info("move device to other room");

                        //ListV List Focus fixed
                        int listFocusGrpIdx = 0;
                        int listFocusItemIdx = 0;
                        bool isUpdateDeviceFocused = false;
                            // Focus is read before RemoveObject, while the old group and item
                            // indexes still point at the device's card; a card that is not loaded
                            // gives null and counts as unfocused.
                            if( bridgeMultiGroup?.GetObjectGroupItemIdx(changed.Device.DeviceId, out listFocusGrpIdx, out listFocusItemIdx) == true)
                            {
                                FavoriteCard srchEditCard = listVMultiGroup.GetLoadedItemView(listFocusGrpIdx, listFocusItemIdx) as FavoriteCard;
                                isUpdateDeviceFocused = srchEditCard?.HasFocus() == true;
                            }
                        // Moving between rooms is a remove followed by an add under the new
                        // RoomId, since the bridge groups objects by room.
                        bridgeMultiGroup?.RemoveObject(changed.Device.DeviceId);
                        bridgeMultiGroup?.AddObject(changed.Device.RoomId, changed.Device);

                        // Indexes are looked up again because the card now sits in another group;
                        // focus moves there only if the old card held it.
                        if (bridgeMultiGroup?.GetObjectGroupItemIdx(changed.Device.DeviceId, out listFocusGrpIdx, out listFocusItemIdx) == true)
                        {
                            if (isUpdateDeviceFocused)
                            {
                                SetCardFocus(listFocusGrpIdx, listFocusItemIdx);
                            }
                        }
                    }
                }
                else
                {
                    Logger.Info($"Device({chagneDevice.Name}({chagneDevice.DeviceId})) is not in current location({settingsVM.CurrentSelectedLocation})");
                }
            }
            else
            {
                Logger.Info($"Device location, room are moved. Device : {chagneDevice.Name}({chagneDevice.DeviceId}) [location : {originalLocationID} | room : {originalRoomID}] --> [location : {updatedLocationID} | room :  {updatedRoomID}]");

                if (settingsVM.IsInCurrentLocation(chagneDevice))
                {
                    Logger.Info($"Add device({chagneDevice.Name}({chagneDevice.DeviceId})) to dynamic list.");

                    if (bridgeMultiGroup != null)
                    {
                        // An update is used when the id is already listed, so a device arriving
                        // from another location does not get a second entry.
                        if (bridgeMultiGroup.IsObjectPresent(changed.Device.DeviceId))
                        {
                            bridgeMultiGroup?.UpdateObject(changed.Device.DeviceId, changed.Device);
                        }
                        else
                        {
                            bridgeMultiGroup?.AddObject(changed.Device.RoomId, changed.Device);
                        }
                    }
                    else
                    {
                        // With no list panel, the rebuild reads the device from the view model
                        // instead of adding it directly.
                        UpdateUX(true);
                    }
                }
                else
                {
                    Logger.Info($"Remove device({chagneDevice.Name}({chagneDevice.DeviceId})) to dynamic list.");
                    //Focus fix
                    FocusManager.Instance.MoveFocus(CultureInfo.CurrentCulture.TextInfo.IsRightToLeft ? View.FocusDirection.Right : View.FocusDirection.Left);

                    bridgeMultiGroup?.RemoveObject(changed.Device.DeviceId);
                    // If the removal leaves neither devices nor scenes, UpdateUX swaps in the
                    // empty-state panel.
                    if (!IsDevicesAvailable())
                    {
                        UpdateUX(true);
                    }
                }
            }
        }

        private void DeviceRemoved(ChangedDevice changed)
        {
            Logger.Start();
            // Only devices in the current location can be in the list, so other removals are
            // ignored.
            if (settingsVM.IsInCurrentLocation(changed.Device))
            {
                bridgeMultiGroup?.RemoveObject(changed.Device.DeviceId);
                if (!IsDevicesAvailable())
                {
                    UpdateUX(true);
                }
            }
        }

        private void DeviceStatusChanged(Device device)
        {
            Logger.Start();
            Logger.Info($"Device status changed : {device.Name}({device.DeviceId}), state : {device.StateText}");
            // The state text is rewritten on the incoming device object itself before the bridge
            // updates its card.
            device.StateText = TextTool.UpdateStateText(device.StateText);
            bridgeMultiGroup?.UpdateObject(device.DeviceId, device);
        }

        private void IconDownloaded(DeviceIcon icon)
        {
            Logger.Start();
            bridgeMultiGroup?.UpdateDeviceIcon(icon);
        }

        private void SceneRegistrationChanged(ChangedScene changed)
        {
            Logger.Info($"Scene status changed : {changed}");
            // Added, updated and removed scenes go to the matching handler; any other state is
            // ignored.
            switch (changed.ChangeState)
            {
                case STElementChangeState.Added:
                    SceneAdded(changed);
                    break;
                case STElementChangeState.Updated:
                    SceneUpdated(changed);
                    break;
                case STElementChangeState.Removed:
                    SceneRemoved(changed);
                    break;
                default:
                    break;
            }
        }

        private void SceneAdded(ChangedScene changed)
        {
            Logger.Start();

            // Scenes go into the group keyed by the localized automations label. With no list
            // panel the add is skipped and UpdateUX rebuilds, reading scenes from the view model.
            bridgeMultiGroup?.AddObject(TextResources.Resources.WDS_SAC_TMBODY_AUTOMATIONS, changed.Scene);
            if (bridgeMultiGroup == null)
            {
                UpdateUX(true);
            }
        }

        private void SceneUpdated(ChangedScene changed)
        {
            Logger.Start();
            // Scenes are found in the bridge by SceneId, just as devices are found by DeviceId.
            bridgeMultiGroup?.UpdateObject(changed.Scene.SceneId, changed.Scene);
        }

        private void SceneRemoved(ChangedScene changed)
        {
            Logger.Start();
            bridgeMultiGroup?.RemoveObject(changed.Scene.SceneId);
        }

        private void SceneIconDownloaded(SceneIcon icon)
        {
            Logger.Start();
            bridgeMultiGroup?.UpdateSceneIcon(icon);
        }

        private void FavoriteRegistrationChanged(ChangedFavorite changed)
        {
            Logger.Info($"Favorite status changed : {changed}");
            // Adding or removing a favorite only refreshes the matching device or scene card so it
            // shows the new state; updates, other states and members of other types are ignored.
            switch (changed.ChangeState)
            {
                case STElementChangeState.Added:
                case STElementChangeState.Removed:
                    if (changed.Favorite.Member is Device device)
                    {
                        bridgeMultiGroup?.UpdateObject(device.DeviceId, device);
                    }
                    else if (changed.Favorite.Member is Scene scene)
                    {
                        bridgeMultiGroup?.UpdateObject(scene.SceneId, scene);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Ui initialization
        /// </summary>

        private void UIInit()
        {
            // Builds the root layout with the vertical divider and favContainer, then picks the
            // lower panel from IsDevicesAvailable: the empty-state panel when the account is
            // logged out or there are no devices or scenes, the list otherwise.
            Logger.Start();
            layout = SettingsUtil.GenerateLayout(LayoutTypes.Absolute, 0, Aligns.Center, new Padding() { All = 0 }, 181, 119);
            layout.LayoutParam.WidthResizePolicy = Style.SettingsLayout.WidthResizePolicy;
            layout.LayoutParam.HeightResizePolicy = Style.SettingsLayout.HeightResizePolicy;
            AddDividertoLayout();
            CreateFavContainer();
            if (!IsDevicesAvailable())
            {
                CreateNoDeviceView();
            }
            else
            {
                CreateDeviceView();
            }
            //The Above two items will occupy double the space, hence should update the Layout before Focus is being set, Otherwise Focus set will be in wrong directions
            layout.UpdateLayout();
        }

        private void AddDividertoLayout()
        {
            // The vertical shadow divider is the first child of the absolute root layout, with
            // favContainer added after it.
            divider = new Divider("I_DividerV_Shadow") { UnitSize = Style.VDivider.Size };
            divider.LayoutParam.WidthResizePolicy = Style.VDivider.WidthResizePolicy;
            divider.LayoutParam.HeightResizePolicy = Style.VDivider.HeightResizePolicy;
            layout.Add(divider);
        }

        private void CreateFavContainer()
        {
            // Children are added in a fixed order: top card, gap of 2, time text, description, gap
            // of 4, horizontal divider, gap of 4. A lower panel added afterwards therefore always
            // sits last.
            favContainer = SettingsUtil.GenerateLayout(LayoutTypes.Vertical, 0, Aligns.Center, new Padding() { Left = 13, Top = 6, Right = 5 }, 181, 119);
            favContainer.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            favContainer.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Default;
            layout.Add(favContainer);
            CreateFavTopTile();
            CreateGapLayout(2);
            AddFavTimeText();
            AddFavDescroption();
            CreateGapLayout(4);

            AddHDividertoLayout();

            //To adjust between title and devicelist
            CreateGapLayout(4);
        }

        private void CreateFavTopTile()
        {
            // Main text, icon and switch are all set from the same IsFavoriteSyncOn state, so the
            // three agree when the card is built.
            favoriteTopCard = new SettingsListCard("C_SettingsListCard_01")
            {
                Name = "favoriteCard",
                MainText = settingsVM.IsFavoriteSyncOn() ? TextResources.Resources.COM_SID_ON : TextResources.Resources.COM_SID_OFF,
                UnitSize = Style.SettingsCard.Size
            };
            favoriteTopCard.UpdateIcon(GlobalImageResourceManager.GetImageResourcePath(settingsVM.IsFavoriteSyncOn() ? "st_settings_icon_fav_on.svg" : "st_settings_icon_fav_off.svg"));
            favoriteTopCard.LayoutParam.WidthResizePolicy = Tizen.NUI.Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.MatchParent : ResizePolicyTypes.Default;
            Switch favoritesSwitch = new Switch("C_Switch_01") { Checked = settingsVM.IsFavoriteSyncOn() };
            favoriteTopCard.ComponentArea.Add(favoritesSwitch);
            // The card's execute, key and focus handlers are removed in Dispose(bool).
            favoriteTopCard.Execute += OnCardExecuteEvent;
            favoriteTopCard.KeyEvent += OnCardKeyEvent;
            favoriteTopCard.FocusGained += OnCardFocusGainedEvent;
            favoriteTopCard.UpdateLayout();
            favContainer.Add(favoriteTopCard);
        }

        private Layout CreateGapLayout(int height)
        {
            // An empty horizontal layout whose top padding equals its height, appended at the
            // current end of favContainer.
            var gapLayout = SettingsUtil.GenerateLayout(LayoutTypes.Horizontal, 0, Aligns.Center, new Padding() { Top = height }, 60, height);
            favContainer.Add(gapLayout);
            return gapLayout;
        }

        private void AddFavTimeText()
        {
            // Starts as four spaces and stays that way when sync is off or no migration status is
            // available.
            string bindText = "    ";
            string date;
            string time;
            if (settingsVM.IsFavoriteSyncOn() && settingsVM.GetFavoriteMigrationStatus(out date, out time))
            {
                // Same formatting as in SettingsUXUpdateEvent: "T" and "Z" in the date become
                // spaces, then the date and time fill the two placeholders.
                bindText = TextResources.Resources.DREAM_SAC_OPT_LAST_SYNCED_C_P1SS_FROM_P2SS?.Replace("%1$s", date.Replace("T", " ").Replace("Z", " ")).Replace("%2$s", time);
            }
            timetext = SettingsUtil.CreateTextBox("C_TextBoxMultiLine_01", "QuavilorOneUI_400", 100, 5, bindText, Constant.T24,
                                                   3, HorizontalAlignment.Begin, VerticalAlignment.Top);
            timetext.ThemeColor["TextColor"].ColorChip = "CC_Basic170";
            //To adjust the UI component in 16:9 screen layout size.
            timetext.LayoutParam.WidthResizePolicy = Tizen.NUI.Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.MatchParent : ResizePolicyTypes.Default;
            favContainer.Add(timetext);
        }

        private void AddFavDescroption()
        {
            // Static description text; unlike timetext it is never changed after creation.
            favdescrition = SettingsUtil.CreateTextBox("C_TextBoxMultiLine_01", "QuavilorOneUI_400", 100, 10, TextResources.Resources.DREAM_SAC_BODY_SYNC_YOUR_FAVORITES_WITH_YOUR_QUAVILOR_ACCOUNT_SO_YOU_SEE_THE_SAME_FAVORITES_ON_ALL_YOUR_DEVICES, Constant.T24,
                                                   3, HorizontalAlignment.Begin, VerticalAlignment.Top);
            favdescrition.ThemeColor["TextColor"].ColorChip = "CC_Basic170";
            //To adjust the UI component in 16:9 screen layout size.
            favdescrition.LayoutParam.WidthResizePolicy = Tizen.NUI.Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.MatchParent : ResizePolicyTypes.Default;
            favContainer.Add(favdescrition);
        }

        private void AddHDividertoLayout()
        {
            // The horizontal divider follows the same orientation-based width rule that
            // OnWindowResized reapplies.
            HsettingDivider = new Divider("I_DividerH_Center") { UnitSize = Style.HDivider.Size };
            //To adjust the UI component in 16:9 screen layout size.
            HsettingDivider.LayoutParam.WidthResizePolicy = Tizen.NUI.Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.MatchParent : ResizePolicyTypes.Default;
            HsettingDivider.LayoutParam.HeightResizePolicy = Style.HDivider.HeightResizePolicy;
            favContainer.Add(HsettingDivider);
        }

        private void CreateNoDeviceView()
        {
            // Empty-state panel: a message and an add-device button stacked vertically, appended
            // as the last child of favContainer.
            nodeviceContainer = SettingsUtil.GenerateLayout(LayoutTypes.Vertical, 3, Aligns.Center, new Padding() { All = 0 }, 181, 74);
            nodeviceContainer.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            nodeviceContainer.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Default;
            nofavtext = SettingsUtil.CreateTextBox("C_TextBoxSignleLine_01", "QuavilorOneUI_400", 100, 6, TextResources.Resources.SID_THERE_IS_NO_DEVICE_CONNECTED, Constant.T28,
                                            2, HorizontalAlignment.Begin, VerticalAlignment.Top);
            nofavtext.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            //To adjust the UI component in 16:9 screen layout size.
            nofavtext.LayoutParam.WidthResizePolicy = Tizen.NUI.Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.MatchParent : ResizePolicyTypes.Default;
            nodeviceContainer.Add(nofavtext);

            addDeviceBtn = new ButtonBasicText("C_ButtonBasicText_01")
            {
                UnitSize = new UnitSize(40, 9),
                Text = TextResources.Resources.TV_SID_DEVICEGRAPH_CAAUG_ADD_DEVICE
            };
            // The button shares the card handlers; OnCardKeyEvent and OnCardExecuteEvent tell the
            // button from the card by its type.
            addDeviceBtn.KeyEvent += OnCardKeyEvent;
            addDeviceBtn.Execute += OnCardExecuteEvent;
            nodeviceContainer.Add(addDeviceBtn);
            favContainer.Add(nodeviceContainer);
            nodeviceContainer.UpdateLayout();
            favContainer.UpdateLayout();
        }


        private void CreateDeviceView()
        {
            // List panel: instruction text above a grouped ListV fed by a new ListViewBridge,
            // appended as the last child of favContainer.
            deviceContainer = SettingsUtil.GenerateLayout(LayoutTypes.Vertical, 1, Aligns.Center, new Padding() { All = 0 }, 181, 74);
            deviceContainer.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            deviceContainer.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Default;
            //User Should Choose items to add to the Favorites.
            chhoseFavText = SettingsUtil.CreateTextBox("C_TextBoxSingleLine_01", "QuavilorOneUI_400", 100, 6, TextResources.Resources.DREAM_SAC_BODY_CHOOSE_ITEMS_TO_ADD_TO_FAVORITES, Constant.T28,
                                                   3, HorizontalAlignment.Begin, VerticalAlignment.Top);
            chhoseFavText.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            //To adjust the UI component in 16:9 screen layout size.
            chhoseFavText.LayoutParam.WidthResizePolicy = Tizen.NUI.Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.MatchParent : ResizePolicyTypes.Default;
            deviceContainer.Add(chhoseFavText);
            // Add Classified list group when device is exist
            listVMultiGroup = new ListV("P_ListV_01")
            {
                Name = "ListV[MultiGroup]",
                BackgroundColor = Color.Transparent,
                UnitSizeWidth = 103,
                PressFeedbackEnabled = true,
                BounceBackWithFocusMovementEnabled = true,
                AutoFocusEnabled = true,
                ScrollShadowEnabled = false,
                GroupGap = 4,
                ExpandingClippingArea = new ListBase.ClippingArea() { ExpandingType = "Fixed", ClippingUnitArea = new Extents(8, 8, 0, 0) },
                Padding = new Extents(0, 0, 4, 0)
            };
            //To adjust the UI component in 16:9 screen layout size.
            listVMultiGroup.LayoutParam.WidthResizePolicy = Tizen.NUI.Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.MatchParent : ResizePolicyTypes.Default;
            //To set scroll rect
            listVMultiGroup.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Default;
            // One group per room, in dictionary key order, then one final scene group, so there is
            // always one more group than rooms. With two rooms holding 3 and 1 devices and 2
            // scenes at the location, the groups have 3, 1 and 2 items.
            List<List<object>> deviceGroups = new List<List<object>>();
            Dictionary<Room, List<Device>> roomGroups = settingsVM.GetCurrentLocationRoomDevices();
            foreach (Room key in roomGroups?.Keys)
            {
                List<object> deviceRoomGrp = new List<object>();
                roomGroups?[key].ForEach(deviceRoomGrp.Add);
                deviceGroups.Add(deviceRoomGrp);
            }

            // The scene group is AllScenes for the current location id; if there is no entry, an
            // empty group still takes its place.
            if (settingsVM.AllScenes.TryGetValue(settingsVM.CurrentSelectedLocation.LocationId, out List<Scene> sceneRoomGrp))
            {
                Logger.Info("Adding Modes");
                deviceGroups.Add(new List<object>(sceneRoomGrp));
            }
            else
            {
                List<object> deviceRoomGrp = new List<object>() { };
                deviceGroups.Add(deviceRoomGrp);
            }
            bridgeMultiGroup = new ListViewBridge(deviceGroups, SettingsConstant.SettingsListType.Favorite);
            // The room keys are listed in the same enumeration order used to build deviceGroups,
            // so index i in both refers to the same room.
            bridgeMultiGroup.SetGroupList(new List<Room>(roomGroups?.Keys));
            listVMultiGroup.SetBridge(bridgeMultiGroup);
            deviceContainer.Add(listVMultiGroup);
            favContainer.Add(deviceContainer);
            favContainer.UpdateLayout();
        }

        /// <summary>
        /// The argument must be a boxed bool; false does nothing. With no devices, the empty-state
        /// panel is built only if it is not already shown. With devices, the list panel is always
        /// destroyed and rebuilt, so it reloads from the view model even if it was already showing.
        /// </summary>
        public void UpdateUX(object update)
        {
            Logger.Start();
            if ((bool)update)
            {
                if (!IsDevicesAvailable())
                {
                    if (nodeviceContainer == null)
                    {
                        // nodeviceContainer is null here, so DestroyDeviceView takes its
                        // list-removal branch before the empty-state panel is created.
                        DestroyDeviceView();
                        CreateNoDeviceView();
                    }
                }
                else
                {
                    DestroyDeviceView();
                    CreateDeviceView();
                }
                favContainer?.UpdateLayout();
                layout?.UpdateLayout();
            }
        }
        private void AddDeviceLaunch()
        {
            Logger.Start();
            // The popup is anchored to the add-device button.
            new AddDevicePopup(addDeviceBtn);
        }

        private bool IsDevicesAvailable()
        {
            // Returns false whenever the account is logged out. Otherwise it returns true if the
            // current location has any device or a non-empty scene list.
            bool sceneAvailable = false;
            // INFO: it is used to find the scene(mode) available
            if (!SettingsUtil.IsAccountLoggedIn())
            {
                return false;
            }
            // The scene check needs a selected location, a non-empty AllScenes and at least one
            // scene for that location id.
            if (settingsVM.CurrentSelectedLocation != null && !settingsVM.AllScenes.IsNullOrEmpty() && settingsVM.AllScenes.TryGetValue(settingsVM.CurrentSelectedLocation.LocationId, out List<Scene> sceneList)
                && sceneList.Count > 0)
            {
                sceneAvailable = true;
            }

            // The non-short-circuit | evaluates DeviceExistAtCurrentLocation even when a scene was
            // already found.
            if (settingsVM.DeviceExistAtCurrentLocation() | sceneAvailable)
            {
                Logger.Info("Account is  logged");
                return true;
            }
            Logger.Info("Account is not Logged in or no Devices Available");
            return false;
        }

        private async void OnCardFocusGainedEvent(object sender, EventArgs e)
        {
            // When the focused card's switch disagrees with the view model, the icon, main text
            // and switch are resynced. If the first child is not a Switch, Checked is null, the
            // comparison is still unequal and the resync runs.
            SettingsListCard card = sender as SettingsListCard;
            if (card != null)
            {
                if (settingsVM.IsFavoriteSyncOn() != (card?.ComponentArea.GetChildAt(0) as Switch)?.Checked)
                {
                    card.UpdateIcon(GlobalImageResourceManager.GetImageResourcePath(settingsVM.IsFavoriteSyncOn() ? "st_settings_icon_fav_on.svg" : "st_settings_icon_fav_off.svg"));
                    card.MainText = settingsVM.IsFavoriteSyncOn() ? TextResources.Resources.COM_SID_ON : TextResources.Resources.COM_SID_OFF;
                    if (card.ComponentArea.GetChildAt(0) is Switch switchElement && switchElement != null)
                    {
                        switchElement.Checked = settingsVM.IsFavoriteSyncOn();
                    }
                    //To display Migration Text at the time when the Layout is initialized, sometimes if the switch text is focused initailaly, the text will not appear, Fixed to reduce the anamoly.
                    if (settingsVM.IsFavoriteSyncOn())
                    {
                        // When sync is on, only the status refresh is awaited; the time text is
                        // not set in this handler.
                        await settingsVM.GetFavoriteMigrationStatusAsync();
                    }
                    else
                    {
                        // With sync off, the time text is blanked to three spaces.
                        timetext.Text = "   ";
                    }
                }
            }
            //VAS-1020 - To avoid TTS Test on Empty View .
            TtsService.Instance.Play(card?.MainText);
        }

        private bool OnCardKeyEvent(object source, View.KeyEventArgs e)
        {
            Logger.Info($"KeyPressed Name is {e.Key.KeyPressedName}");
            // Only key-down is handled. Return on the top card toggles sync. Return on the add
            // button starts the add flow, and Back on it sends focus toward the side menu.
            // Anything else returns false so default handling continues.
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Return" && source is SettingsListCard card)
                {
                    ClickButton(card);
                    return true;
                }
                if (source is ButtonBasicText)
                {
                    if (e.Key.KeyPressedName == "Return")
                    {
                        AddDeviceButtonClick();
                        return true;
                    }
                    else if (e.Key.KeyPressedName == "XF86Back")
                    {
                        //Focus issue fixed with side menu
                        FocusManager.Instance.MoveFocus(CultureInfo.CurrentCulture.TextInfo.IsRightToLeft ? View.FocusDirection.Right : View.FocusDirection.Left);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Execute events follow the same routing as Return in OnCardKeyEvent: the top card toggles
        /// sync and the add button starts the add flow.
        /// </summary>
        private void OnCardExecuteEvent(object sender, Component.ExecuteEventArgs e)
        {
            if (sender is SettingsListCard card)
            {
                ClickButton(card);
            }
            else if (sender is ButtonBasicText)
            {
                AddDeviceButtonClick();
            }
        }

        private void AddDeviceButtonClick()
        {
            // Checks run in order and the first failure stops the flow: network, then control-only
            // permission, then SSO login, and only then the add-device popup.
            if (!CommonUtility.IsNetworkAvailable())
            {
                ToastPopup.Instance.Show(TextResources.Resources.TV_SID_TVPLUS_CHECK_NETWORK_CONNECTION_TRY);
                return;
            }
            // Other Case: Control only Device - Parent Location Control Permission Off Case
            if (settingsVM.CurrentSelectedLocation?.PermissionType == LocationPermissionType.ControlOnly)
            {
                // The info popup is anchored to whichever view currently has focus.
                InfoPopup infoPop = new InfoPopup(FocusManager.Instance.GetCurrentFocusView(), InfoPopupType.ControlOnlyPermission, "", "");
                infoPop.Activate();
                return;
            }
            if (!CommonUtility.IsSSOLogin())
            {// Account SSO
                // Without SSO login, the SSO flow is launched and the add-device popup is not
                // opened.
                CommonUtility.LaunchSSO();
            }
            else
            {
                AddDeviceLaunch();
            }
        }

        private void ClickButton(SettingsListCard card)
        {
            // Sync that is on is switched off right here; sync that is off is not switched on here
            // but handed to NewFavPopup anchored on the top card.
            if (settingsVM.IsFavoriteSyncOn())
            {
                if (card != null)
                {
                    settingsVM.SetFavoriteSyncState(false);
                    // The state is read back from the view model after SetFavoriteSyncState, so
                    // the icon, text and switch show what the view model reports.
                    card.UpdateIcon(GlobalImageResourceManager.GetImageResourcePath(settingsVM.IsFavoriteSyncOn() ? "st_settings_icon_fav_on.svg" : "st_settings_icon_fav_off.svg"));
                    card.MainText = settingsVM.IsFavoriteSyncOn() ? TextResources.Resources.COM_SID_ON : TextResources.Resources.COM_SID_OFF;
                    //VAS-1020 - To avoid TTS Test on Empty View .
                    TtsService.Instance.Play(card.MainText);

                    //Updated the focused button
                    if (card.ComponentArea.GetChildAt(0) is Switch switchElement && switchElement != null)
                    {
                        switchElement.Checked = settingsVM.IsFavoriteSyncOn();
                    }
                    //Update Last Synced time.
                }
                // If the view model still reports sync on, the status refresh starts without being
                // awaited; otherwise the time text is blanked.
                if (settingsVM.IsFavoriteSyncOn())
                {
                    settingsVM.GetFavoriteMigrationStatusAsync();
                }
                else
                {
                    timetext.Text = "   ";
                }
            }
            else
            {
                NewFavPopup popup = new NewFavPopup(favoriteTopCard);
                popup.Activate();
            }
        }

        private bool SetDefaultListFocus()
        {
            // Succeeds only once UIInit has built the top card.
            if (favoriteTopCard != null)
            {
                FocusManager.Instance.SetCurrentFocusView(favoriteTopCard);
                return true;
            }
            return false;
        }

        private void SetCardFocus(in int grpidx, in int itemidx)
        {
            // Scrolls first, then moves list focus, then focuses the card view itself if it is
            // loaded.
            listVMultiGroup.ScrollTo(grpidx, itemidx);
            listVMultiGroup.SetFocusTo(grpidx, itemidx);
            (listVMultiGroup.GetLoadedItemView(grpidx, itemidx) as FavoriteCard)?.SetFocus();
        }

        /// <summary>
        /// Focuses the top card, or moves focus away from the side menu when the card does not
        /// exist yet. The list is reset to its first item, and true is returned in every case.
        /// </summary>
        public bool DoAutomaticFocus()
        {
            //If Favorites Empty Set Focus to Favorite Card Item
            if (!SetDefaultListFocus())
            {
                FocusManager.Instance.MoveFocus(CultureInfo.CurrentCulture.TextInfo.IsRightToLeft ? View.FocusDirection.Left : View.FocusDirection.Right);
            }
            listVMultiGroup?.ScrollTo(0, 0);
            return true;
        }

        private void DestroyDeviceView()
        {
            //To divert the focus when the currently focused item is null
            if (addDeviceBtn?.HasFocus() == true || favoriteTopCard?.HasFocus() == true)
            {
                FocusManager.Instance.MoveFocus(CultureInfo.CurrentCulture.TextInfo.IsRightToLeft ? View.FocusDirection.Right : View.FocusDirection.Left);
            }

            // The empty-state panel is treated as live when both its container and its button
            // exist; in any other case the list panel is removed instead.
            if (nodeviceContainer != null && addDeviceBtn != null)
            {
                // The button's handlers are detached before it is disposed, and each field is
                // passed by ref so DisposeAndErase can reset it.
                addDeviceBtn.Execute -= OnCardExecuteEvent;
                addDeviceBtn.KeyEvent -= OnCardKeyEvent;
                favContainer.Remove(nodeviceContainer);
                SettingsUtil.DisposeAndErase(ref nofavtext);
                SettingsUtil.DisposeAndErase(ref addDeviceBtn);
                SettingsUtil.DisposeAndErase(ref nodeviceContainer);
            }
            else
            {
                favContainer.Remove(deviceContainer);
                SettingsUtil.DisposeAndErase(ref chhoseFavText);
                // The bridge is cleared and then nulled, so later change notifications reaching it
                // through the null-conditional operator do nothing until CreateDeviceView makes a
                // new one.
                bridgeMultiGroup?.ClearData();
                bridgeMultiGroup?.Clear();
                bridgeMultiGroup = null;
                SettingsUtil.DisposeAndErase(ref listVMultiGroup);
                SettingsUtil.DisposeAndErase(ref deviceContainer);
            }
            favContainer?.UpdateLayout();
            layout?.UpdateLayout();
        }

        protected virtual void Dispose(bool disposing)
        {
            // Runs once; the managed teardown happens only for Dispose(true), while disposedValue
            // is set in either case.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // favoriteTopCard is only set in UIInit and DestroyDeviceView needs
                    // favContainer, so both are skipped if the UI was never built.
                    if (favoriteTopCard != null)
                    {
                        favoriteTopCard.Execute -= OnCardExecuteEvent;
                        favoriteTopCard.KeyEvent -= OnCardKeyEvent;
                        favoriteTopCard.FocusGained -= OnCardFocusGainedEvent;
                    }
                    // The resize and UX-update handlers are removed so the shared window and view
                    // model stop calling into this instance.
                    Tizen.NUI.Window.Instance.Resized -= OnWindowResized;
                    if (settingsVM != null)
                    {
                        settingsVM.UXUpdateEvent -= SettingsUXUpdateEvent;
                    }
                    if (favContainer != null)
                    {
                        DestroyDeviceView();
                    }
                    // Disposing the bag ends every stream subscription made in Bind.
                    disposeBag.Dispose();
                }
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            // Runs the managed teardown, then skips finalization for this instance.
            Logger.Start();
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
