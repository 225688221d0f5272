/*
 * Builds and maintains the notification settings tab: a root absolute layout holding a vertical
 * divider and a container. The container shows either a no-device message with an add-device
 * button, or two switch cards above a room-grouped list of devices that support push or are
 * cameras. StartDelayedInit must run first: it binds to the shared settings view model and to Rx
 * streams observed on the given synchronization context, then builds the views. Later room,
 * device, status and icon events patch the list through the ListViewBridge, or call UpdateUX to
 * destroy and rebuild everything when the choice of view may change. The receive choice is kept in
 * enableNotiDeviceList and read from and written through NotificationFileUtils, while the ask
 * choice lives in a Vconf integer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Observable.Aliases;
using Tizen.NUI.Accessibility;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Scene3D;
using Tizen.NUI.Binding;
using Tizen.NUI;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using MimeVex.ExtraService;
using MimeVex.Utility;
using MimeVex.Settings.Style;
using MimeVex.Settings.Utility;

using static MimeVex.STComponent.Popups.ToastPopup;
using MimeVex.STComponent.Popups;
using ZenlaLix.AppCoreData;
using MimeVex.Settings.SettingsComponent.CustomCard;
using MimeVex.Settings.SettingsComponent.ListBridge;
using SmartThingsAppResources.TextResources;
using ZenlaLix.Common;
using RendaVan.Common;
using Tizen.TV.System;
using MimeVex.Settings.SettingsComponent.Popup;
using Tizen.Multimedia.Vision;

namespace MimeVex.Settings.SettingsLayout
{
    using Layout = Tizen.TV.FLUX.Component.Layout;

    /// <summary>
    /// The constructor only stores the context and creates no view, so Layout stays null until
    /// StartDelayedInit has run.
    /// </summary>
    public class NotificationTabLayout : IDisposable, ISettingsTabLayout
    {
        #region Private Members

        Divider divider;
        Layout notiAreaLayout;
        Layout NotificationContainer;
        RendaVan.SettingsViewModel.SettingsViewModel settingsVM;
        Layout nodeviceTextHolderLayout;
        TextBox nodevicetext;
        ButtonBasicText addDeviceBtn;
        TextBox askdevicenotificationstext;
        SettingsListCard askNotificationCard;
        TextBox receivenotificationstext;
        SettingsListCard receiveNotificationCard;
        Divider Hdivider;
        /// <summary>
        /// Grouped list with one group per room. It exists only while the devices view is built.
        /// </summary>
        ListV listVMultiGroup;
        /// <summary>
        /// Data bridge behind listVMultiGroup. It is null before the devices view is built and
        /// after DestroyView. The event handlers use that null to choose between patching the list
        /// and rebuilding the whole UX.
        /// </summary>
        ListViewBridge bridgeMultiGroup;
        private bool disposedValue;
        bool isSelected;
        /// <summary>
        /// Mirrors the persisted receive choice. It is read in Bind and again when the receive card
        /// is built, and ClickButton changes it only after a successful write.
        /// </summary>
        bool enableNotiDeviceList;
        /// <summary>
        /// Holds the four Rx subscriptions made in Bind until Dispose ends them.
        /// </summary>
        readonly RendaVan.Common.DisposeBag disposeBag = new RendaVan.Common.DisposeBag();
        /// <summary>
        /// Views created during the current build. DestroyView disposes them and then replaces this
        /// list with an empty one.
        /// </summary>
        private List<View> NotiViewOnlytobeDisposed = new List<View>();
        #endregion

        #region Accessors

        /// <summary>
        /// UI synchronization context on which every Rx handler in Bind is observed.
        /// </summary>
        TizenSynchronizationContext context;
        Layout layout;
        public Layout Layout => layout;

        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; }
        }

        /// <summary>
        /// Set by StartDelayedInit after both Init and UIInit have run, so later calls build
        /// nothing.
        /// </summary>
        public bool IsUiInited { get; set; }

        /// <summary>
        /// Each Bind subscription is made on this new-thread scheduler, while delivery is switched
        /// to context.
        /// </summary>
        NewThreadScheduler scheduler = new NewThreadScheduler();

        #endregion

        #region Constructor
        public NotificationTabLayout(TizenSynchronizationContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Init comes before UIInit because building the views reads settingsVM, which Bind
        /// assigns. A second call returns without rebuilding.
        /// </summary>
        public void StartDelayedInit()
        {
            if (!IsUiInited)
            {
                Init();
                UIInit();
                IsUiInited = true;
            }
        }

        private void Init()
        {
            Logger.Start();
            Bind();
        }

        public void Bind()
        {
            Logger.Start();
            Window.Instance.Resized += OnWindowResized;
            // The view model comes from GetInstance and is shared. Every later handler, as well as
            // IsDevicesAvailable, reads it through settingsVM.
            settingsVM = RendaVan.SettingsViewModel.SettingsViewModel.GetInstance();
            settingsVM.UXUpdateEvent += SettingsUXUpdateEvent;
            settingsVM.PushNotificationUpdated += PushNotificationUpdated;
            // Loads the persisted receive choice before any list exists, so CreateDevicesView can
            // dim the list according to it.
            NotificationFileUtils.GetNotificationDataForCurrentSSO(out enableNotiDeviceList);
			// Each stream is subscribed on the background scheduler but observed on the UI
			// context, so the handlers below run where they may touch views.
			disposeBag.Add(settingsVM.RoomRegistrationStateChanged
				.SubscribeOn(scheduler)
				.ObserveOn(context)
				.Subscribe(RoomChanged));

			// Events for the device this screen is logged in as are filtered out, so that device
			// never enters or changes the list. Status changes below apply the same rule.
			disposeBag.Add(settingsVM.DeviceRegistrationStateChanged
				.SubscribeOn(scheduler)
				.ObserveOn(context)
				.Filter(changed => !changed.Device.DeviceId.Equals(VconfTool.GetLoginedScreenDeviceId()))
				.Subscribe(DeviceChanged));

			disposeBag.Add(settingsVM.DeviceStatusChanged
				.SubscribeOn(scheduler)
				.ObserveOn(context)
				.Filter(changed => !changed.DeviceId.Equals(VconfTool.GetLoginedScreenDeviceId()))
				.Subscribe(DeviceStatusChanged));

			// Icon downloads need no filter; they are passed to the bridge as they arrive.
			disposeBag.Add(settingsVM.DeviceIconDownloaded
				.SubscribeOn(scheduler)
				.ObserveOn(context)
				.Subscribe(IconDownloaded));
			Logger.End();
        }

        /// <summary>
        /// In landscape, widths follow Source; otherwise they fill the parent. For example,
        /// rotating to portrait stretches the cards, texts and list to their container. A set
        /// nodevicetext is taken as the sign that the no-device view is shown, so only that view's
        /// text is adjusted; otherwise the receive card, its text and the list are adjusted.
        /// </summary>
        private void OnWindowResized(object sender, Window.ResizedEventArgs e)
        {
            Logger.Start();
            askNotificationCard.LayoutParam.WidthResizePolicy = (Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape) ? ResizePolicyTypes.Source : ResizePolicyTypes.FillToParent;
            askdevicenotificationstext.LayoutParam.WidthResizePolicy = (Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape) ? ResizePolicyTypes.Source : ResizePolicyTypes.FillToParent;
            Hdivider.LayoutParam.WidthResizePolicy = (Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape) ? ResizePolicyTypes.Source : ResizePolicyTypes.FillToParent;

            if (nodevicetext != null)
            {
                nodevicetext.LayoutParam.WidthResizePolicy = (Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape) ? ResizePolicyTypes.Source : ResizePolicyTypes.FillToParent;
            }
            else
            {
                receiveNotificationCard.LayoutParam.WidthResizePolicy = (Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape) ? ResizePolicyTypes.Source : ResizePolicyTypes.FillToParent;
                receivenotificationstext.LayoutParam.WidthResizePolicy = (Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape) ? ResizePolicyTypes.Source : ResizePolicyTypes.FillToParent;
                listVMultiGroup.LayoutParam.WidthResizePolicy = (Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape) ? ResizePolicyTypes.Source : ResizePolicyTypes.FillToParent;
            }

            // Relayouts the root so the new width policies take effect.
            layout?.UpdateLayout();
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// The view model raises a plain int. Only the Notification update type triggers a full
        /// rebuild; other types are ignored.
        /// </summary>
        private void SettingsUXUpdateEvent(int type)
        {
            Logger.Start();
            if ((SettingsUpdateType)type == SettingsUpdateType.Notification)
            {
                UpdateUX(true);
            }
            Logger.End();
        }

        /// <summary>
        /// Passes the view model's current blocked-device list to the bridge. Nothing happens while
        /// the no-device view is shown, because the bridge is null then.
        /// </summary>
        private void PushNotificationUpdated(object sender, Tizen.TV.GarvaVel.NotificationUpdatedArgs e)
        {
            Logger.Info($"Push Settings Updated");
            bridgeMultiGroup?.UpdatePushNotifications(settingsVM?.BlockedDeviceList);
        }

        #region Room

        /// <summary>
        /// Dispatches on the change state and ignores any state other than adding, updating or
        /// deleting. The room handlers only touch groups of the bridge and do nothing while it is
        /// null, so a room change alone never causes a rebuild.
        /// </summary>
        private void RoomChanged(ChangedRoom changed)
        {
            Logger.Start();

            switch (changed.ChangeState)
            {
                case ZenlaLix.Enum.STElementChangeState.Adding:
                    RoomAdded(changed);
                    break;
                case ZenlaLix.Enum.STElementChangeState.Updating:
                    RoomUpdated(changed);
                    break;
                case ZenlaLix.Enum.STElementChangeState.Deleting:
                    RoomRemoved(changed);
                    break;
                default:
                    return;
            }
        }

        private void RoomAdded(ChangedRoom changed)
        {
            Logger.Start();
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
        #endregion

        #region Device
        /// <summary>
        /// Same dispatch as for rooms, but the device handlers may also rebuild the UX.
        /// </summary>
        private void DeviceChanged(ChangedDevice changed)
        {
            Logger.Start();

            switch (changed.ChangeState)
            {
                case ZenlaLix.Enum.STElementChangeState.Adding:
                    DeviceAdded(changed);
                    break;
                case ZenlaLix.Enum.STElementChangeState.Updating:
                    DeviceUpdated(changed);
                    break;
                case ZenlaLix.Enum.STElementChangeState.Deleting:
                    DeviceRemoved(changed);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Devices outside the selected location are ignored. When the list is shown, the device is
        /// added to its room's group. When the no-device view is shown the bridge is null, so the
        /// UX is rebuilt; this switches to the devices view if the new device qualifies.
        /// </summary>
        private void DeviceAdded(ChangedDevice changed)
        {
            Logger.Start();
            if (settingsVM.IsInCurrentLocation(changed.Device))
            {
                if (bridgeMultiGroup != null)
                {
                    bridgeMultiGroup.AddObject(changed.Device.RoomId, changed.Device);
                }
                else
                {
                    UpdateUX(true);
                }
            }
        }

        /// <summary>
        /// Handles three cases. Same location and same room: the item is updated in place. Same
        /// location, new room: the item is moved between groups. New location: the item is added or
        /// updated if it now belongs to the current location, and removed otherwise.
        /// </summary>
        private void DeviceUpdated(ChangedDevice changed)
        {
            Logger.Start();
            var device = changed.Device;
            var locationBefore = changed.LocationIDBeforeChanged;
            var roomBefore = changed.RoomIDBeforeChanged;
            var locationAfter = device.LocationId;
            var roomAfter = device.RoomId;

            Logger.Info($"Changed device : {changed}");
            Logger.Info($"Changed device previous : (location : {locationBefore} (room : {roomBefore}))");
            Logger.Info($"Changed device current : (location : {locationAfter} (room : {roomAfter}))");

            // Example: a device moving from room A to room B keeps its location ID, so this branch
            // runs. It removes the device from group A, adds it to group B and, if its card held
            // focus, refocuses it at its new indices.
            if (locationAfter.Equals(locationBefore))
            {
                Logger.Info($"Device room is moved. Device : {device.Name}({device.DeviceId}) ({roomBefore} -> {roomAfter})");
                if (settingsVM.IsInCurrentLocation(device))
                {
                    try
                    {
                        if (roomAfter.Equals(roomBefore))
                        {
                            Logger.Info("update device");
                            bridgeMultiGroup?.UpdateObject(changed.Device.DeviceId, changed.Device);
                        }
                        else
                        {
                            Logger.Info("move device to other room");
                            int groupidx = 0, itemidx = 0;
                            var hasFocus = false;
                            // The old indices are read before removal because focus can only be
                            // checked on the card view at its old position.
                            var ispresent = bridgeMultiGroup?.GetObjectGroupItemIdx(changed.Device.DeviceId, out groupidx, out itemidx) ?? false;
                            if (ispresent)
                            {
                                Component cm = listVMultiGroup?.GetLoadedItemView(groupidx, itemidx);
                                // A device that is listed but whose card view is not loaded cannot
                                // hold focus, so the move goes ahead without restoring it.
                                if (cm != null)
                                    hasFocus = ((cm as NotiPushDeviceCard)?.HasFocus() ?? false) || ((cm as NotiPushCameraCard)?.HasFocus() ?? false);
                            }
                            // Removing and then adding puts the item in the group of its new
                            // RoomId. The lookup that follows returns its new group and item
                            // indices.
                            bridgeMultiGroup?.RemoveObject(changed.Device.DeviceId);
                            bridgeMultiGroup?.AddObject(changed.Device.RoomId, changed.Device);
                            ispresent = bridgeMultiGroup?.GetObjectGroupItemIdx(changed.Device.DeviceId, out groupidx, out itemidx) ?? false;
                            // Focus is restored only when the old card had it and the device was
                            // found again after the move.
                            if (hasFocus && ispresent)
                            {
                                SetCardFocus(groupidx, itemidx);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Any exception from the bridge or the list during the update is logged
                        // and swallowed, leaving the list as it stands.
                        Logger.Error("Message = " + e.Message + " StackTrace = " + e.StackTrace);
                    }
                }
                else
                {
                    Logger.Info($"Device({device.Name}({device.DeviceId})) is not in current location({settingsVM.CurrentSelectedLocation})");
                    return;
                }
            }
            else
            {
                Logger.Info($"Device location, room are moved. Device : {device.Name}({device.DeviceId}) [location : {locationBefore} | room : {roomBefore}] --> [location : {locationAfter} | room :  {roomAfter}]");
                if (settingsVM.IsInCurrentLocation(device))
                {
                    // A device arriving from another location may already be listed, so it is
                    // updated if present and added otherwise. While the no-device view is shown,
                    // the UX is rebuilt instead.
                    if (bridgeMultiGroup != null)
                    {
                        Logger.Info($"Add device({device.Name}({device.DeviceId})) to dynamic list.");
                        if (bridgeMultiGroup.IsObjectPresent(changed.Device.DeviceId))
                        {
                            bridgeMultiGroup.UpdateObject(changed.Device.DeviceId, changed.Device);
                        }
                        else
                        {
                            bridgeMultiGroup.AddObject(changed.Device.RoomId, changed.Device);
                        }
                    }
                    else
                    {
                        UpdateUX(true);
                    }
                }
                else
                {
                    Logger.Info($"Remove device({device.Name}({device.DeviceId})) to dynamic list.");
                    // Moves focus one step toward the start side (left, or right in right-to-left
                    // cultures) before the card is removed. If no qualifying device is left, the
                    // UX is rebuilt into the no-device view.
                    FocusManager.Instance.MoveFocus(CultureInfo.CurrentCulture.TextInfo.IsRightToLeft ? View.FocusDirection.Right : View.FocusDirection.Left);
                    bridgeMultiGroup?.RemoveObject(changed.Device.DeviceId);
                    if (!IsDevicesAvailable())
                    {
                        UpdateUX(true);
                    }
                }
            }
        }

        /// <summary>
        /// Only devices of the current location are handled. After removal, the view falls back to
        /// the no-device view when IsDevicesAvailable finds nothing left.
        /// </summary>
        private void DeviceRemoved(ChangedDevice changed)
        {
            Logger.Start();
            if (settingsVM.IsInCurrentLocation(changed.Device))
            {
                bridgeMultiGroup?.RemoveObject(changed.Device.DeviceId);
                if (!IsDevicesAvailable())
                {
                    UpdateUX(true);
                }
            }

        }

        /// <summary>
        /// The state text is rewritten in place with UpdateStateText before the device reaches the
        /// bridge, so the list shows the converted text rather than the received one.
        /// </summary>
        private void DeviceStatusChanged(Device device)
        {
            Logger.Start();
            Logger.Info("Device status changed : " + device.Name + "(" + device.DeviceId + "), state : " + device.StateText);
            device.StateText = device.StateText.UpdateStateText();
            bridgeMultiGroup?.UpdateObject(device.DeviceId, device);
        }

        /// <summary>
        /// The icon is dropped while the no-device view is shown, because the bridge is null.
        /// </summary>
        private void IconDownloaded(DeviceIcon icon)
        {
            Logger.Start();
            bridgeMultiGroup?.UpdateDeviceIcon(icon);
        }
        #endregion

        #endregion

        #region UI Methods

        /// <summary>
        /// Builds the root absolute layout at 181 by 119 units. It adds the vertical divider, then
        /// one of the two views, and finally the container. Any exception is logged, and the tab
        /// stays as far as it was built.
        /// </summary>
        private void UIInit()
        {
            Logger.Start();
            TizenSynchronizationContext.Initialize();
            try
            {
                layout = SettingsUtil.GenerateLayout(LayoutTypes.AbsoluteLayout, 0, Aligns.TopLeft, new Padding { All = 0 }, 181, 119);

                layout.LayoutParam.WidthResizePolicy = Style.SettingsLayout.WidthResizePolicy;
                layout.LayoutParam.HeightResizePolicy = Style.SettingsLayout.HeightResizePolicy;

                AddDividertoLayout();

                // Uses the same choice as UpdateUX: no login, no room data, or no push-capable
                // device or camera leads to the no-device view.
                if (!IsDevicesAvailable())
                {
                    CreateNoDeviceView();
                }
                else
                {
                    CreateDevicesView();
                }
                layout.Add(NotificationContainer);
                layout.UpdateLayout();

            }
            catch (Exception e)
            {
                Logger.Error("Oh My God " + e.Message + " " + e.StackTrace);
            }

            Logger.End();
        }
        /// <summary>
        /// Below the header from CreateNotiArea, adds a fixed-width vertical box holding the
        /// no-device message and the add-device button. All three views are registered in
        /// NotiViewOnlytobeDisposed, so DestroyView disposes them on the next rebuild.
        /// </summary>
        private void CreateNoDeviceView()
        {
            CreateNotiArea();

            nodeviceTextHolderLayout = SettingsUtil.GenerateLayout(LayoutTypes.VBoxLayout, 3, Aligns.TopLeft, new Padding { All = 0 }, 181, 79);
            nodeviceTextHolderLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            nodeviceTextHolderLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;

            notiAreaLayout.Add(nodeviceTextHolderLayout);
            nodevicetext = SettingsUtil.CreateTextBox("C_TextBoxSingleLine_01", "QuavilorOneUI_400", 100, 6, Resources.SID_THERE_IS_NO_DEVICE_CONNECTED, Tizen.TV.FLUX.Component.Constant.T28, 2
                                , HorizontalAlignment.Begin, VerticalAlignment.Top);
            nodevicetext.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            nodevicetext.LayoutParam.WidthResizePolicy = (Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape) ? ResizePolicyTypes.Source : ResizePolicyTypes.FillToParent;
            nodeviceTextHolderLayout.Add(nodevicetext);
            NotiViewOnlytobeDisposed.Add(nodevicetext);

            addDeviceBtn = new ButtonBasicText("C_ButtonBasicText_01")
            {
                UnitSize = new UnitSize(40, 9),
                Text = Resources.TV_SID_DEVICEGRAPH_CAAUG_ADD_DEVICE,
            };
            // The button shares the card handlers; OnCardExecuteEvent and OnCardKeyEvent tell it
            // apart from cards by sender type.
            addDeviceBtn.KeyEvent += OnCardKeyEvent;
            addDeviceBtn.Execute += OnCardExecuteEvent;
            nodeviceTextHolderLayout.Add(addDeviceBtn);
            NotiViewOnlytobeDisposed.Add(addDeviceBtn);
            NotiViewOnlytobeDisposed.Add(nodeviceTextHolderLayout);
            notiAreaLayout.UpdateLayout();
        }
        /// <summary>
        /// NotificationContainer is created once and then reused, while notiAreaLayout is new on
        /// every call. The vertical box stacks children in add order: ask card, gap of 2, ask
        /// description, gap of 4, horizontal divider, gap of 4. Callers then append their own
        /// content below.
        /// </summary>
        private void CreateNotiArea()
        {
            if (NotificationContainer == null)
            {
                NotificationContainer = SettingsUtil.GenerateLayout(LayoutTypes.VBoxLayout, 0, Aligns.TopLeft, new Padding { All = 0 }, 181, 119);
                NotificationContainer.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
                NotificationContainer.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                layout.Add(NotificationContainer);
            }
            notiAreaLayout = SettingsUtil.GenerateLayout(LayoutTypes.VBoxLayout, 0, Aligns.TopLeft, new Padding { Left = 13, Top = 6, Right = 5, Bottom = 0 }, 180, 119);
            notiAreaLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            notiAreaLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            NotificationContainer?.Add(notiAreaLayout);
            NotiViewOnlytobeDisposed.Add(notiAreaLayout);

            // Must run before the adds below, because it assigns askNotificationCard and
            // askdevicenotificationstext.
            CreateAskDeviceNotiTile();
            notiAreaLayout.Add(askNotificationCard);
            CreateGapLayout(2);
            notiAreaLayout.Add(askdevicenotificationstext);
            CreateGapLayout(4);
            Hdivider = new Divider("I_DividerH_Center")
            {
                UnitSize = HDivider.Size
            };
            Hdivider.LayoutParam.WidthResizePolicy = (Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape) ? ResizePolicyTypes.Source : ResizePolicyTypes.FillToParent;
            Hdivider.LayoutParam.HeightResizePolicy = HDivider.HeightResizePolicy;
            notiAreaLayout?.Add(Hdivider);
            CreateGapLayout(4);
        }
        //Push Noti UI dynamic list creating
        private void CreateDevicesView()
        {
            // Below the header, adds the receive description, a gap of 2, the receive card, a gap
            // of 4 and the grouped device list, in that order.
            Logger.Start();
            CreateNotiArea();

            // The resource's {0} placeholder is filled with the GetProductTypeOSD text. If the
            // resource lookup returns null, the text passed is null.
            receivenotificationstext = SettingsUtil.CreateTextBox("C_TextBoxMultiLine_01", "QuavilorOneUI_400", 100, 12,
                        SettingsUtil.GetRepDeviceTextResource("SID_ST_CCMAY_RECEIVE_NOTI_DEVICE_NOTI")?.Replace("{0}", SettingsUtil.GetProductTypeOSD()), Tizen.TV.FLUX.Component.Constant.T28, 3
                                , HorizontalAlignment.Begin, VerticalAlignment.Top);
            receivenotificationstext.ThemeColor["TextColor"].ColorChip = "CC_Basic170";
            receivenotificationstext.LayoutParam.WidthResizePolicy = (Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape) ? ResizePolicyTypes.Source : ResizePolicyTypes.FillToParent;
            notiAreaLayout.Add(receivenotificationstext);
            CreateGapLayout(2);
            //receiveDevice Card's Notification Settings
            CreateReceiveDeviceNotiTile();
            notiAreaLayout.Add(receiveNotificationCard);
            CreateGapLayout(4);
            try
            {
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
                    ExpandingClippingArea = new ListV.ClippingArea
                    {
                        ExpandingType = "Fixed",
                        ClippingUnitArea = new Extents(8, 8, 0, 0)
                    },
                    Padding = new Extents(0, 0, 0, 0)
                };
                listVMultiGroup.LayoutParam.WidthResizePolicy = (Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape) ? ResizePolicyTypes.Source : ResizePolicyTypes.FillToParent;
                listVMultiGroup.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;

                // One inner list is made per room, even when none of its devices qualify, so group
                // i of multiGroupList lines up with room i in the list given to SetGroupList.
                // Example: room R1 with one push-capable device and one unsupported device, plus
                // room R2 with a camera, gives [[d1],[camera]] with groups [R1, R2].
                Dictionary<Room, List<Device>> cldict = settingsVM.GetCurrentLocationRoomDevices();
                List<List<object>> multiGroupList = new List<List<object>>();

                foreach (var room in cldict?.Keys)
                {
                    List<object> itemList = new List<object>();
                    foreach (var d in cldict?[room])
                    {
                        // Same filter as IsDevicesAvailable: push support decided by sub-type, or
                        // any camera.
                        if (PushHelperClass.Instance.IsSupportPush(d.SubDeviceType) || d.DeviceType == ZenlaLix.Enum.Things.DeviceType.Camera)
                        {
                            Logger.Info("Room Name is " + room.Name + " Supported Noti Device Type is  " + d.SubDeviceType);
                            itemList.Add(d);
                        }
                    }
                    multiGroupList.Add(itemList);
                }
                bridgeMultiGroup = new ListViewBridge(multiGroupList, SettingsConstant.SettingsListType.Notification);
                bridgeMultiGroup.SetGroupList(new List<Room>(cldict?.Keys));
                listVMultiGroup.SetBridge(bridgeMultiGroup);
                // Dims the list and blocks focus on it when the persisted receive choice is off.
                // It must run after listVMultiGroup is created.
                DisableNotiDeviceList(enableNotiDeviceList);
                notiAreaLayout.Add(listVMultiGroup);
                notiAreaLayout.UpdateLayout();
            }
            catch (Exception e)
            {
                Logger.Error("Exception Message is " + e.Message + " Trace is " + e.StackTrace);
            }
            Logger.End();
        }
        /// <summary>
        /// Appends a spacer 60 units wide with the given height to notiAreaLayout and registers it
        /// for disposal. Callers ignore the returned layout.
        /// </summary>
        private Layout CreateGapLayout(int height)
        {
            var innerGapLayout = SettingsUtil.GenerateLayout(LayoutTypes.HBoxLayout, 0, Aligns.TopLeft, new Padding { All = 0 }, 60, height);
            innerGapLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Source;
            innerGapLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Source;
            NotiViewOnlytobeDisposed.Add(innerGapLayout);
            notiAreaLayout.Add(innerGapLayout);
            return innerGapLayout;
        }
        /// <summary>
        /// Added to the root before the container, so it becomes the root's first child.
        /// </summary>
        private void AddDividertoLayout()
        {
            divider = new Tizen.TV.FLUX.Component.Divider("I_DividerV_Shadow")
            {
                UnitSize = VDivider.Size
            };
            divider.LayoutParam.WidthResizePolicy = VDivider.WidthResizePolicy;
            divider.LayoutParam.HeightResizePolicy = VDivider.HeightResizePolicy;
            layout.Add(divider);
        }

        /// <summary>
        /// The card and its description are created only when their fields are null. Each call adds
        /// a Switch to the card and subscribes the handlers. ClickButton and the focus handler find
        /// that switch as child 0 of ComponentArea.
        /// </summary>
        private void CreateAskDeviceNotiTile()
        {
            if (askNotificationCard == null)
            {
                askNotificationCard = new SettingsListCard("C_SettingsListCard_02")
                {
                    Name = Resources.DREAM_SAC_TMBODY_ASK_TO_ADD_NEW_DEVICES,
                    MainText = Resources.DREAM_SAC_TMBODY_ASK_TO_ADD_NEW_DEVICES,
                    UnitSize = SettingsCard.Size
                };
            }
            askNotificationCard.LayoutParam.WidthResizePolicy = (Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape) ? ResizePolicyTypes.Source : ResizePolicyTypes.FillToParent;
            // The switch starts checked only when the Vconf value equals NOTIFICATION_ON_VALUE.
            // Any other value, including the 2 that ClickButton writes when turning it off, shows
            // it unchecked.
            Vconf.GetInt(SettingsConstant.VCONF_CHECK_USER_NOTI, out int result);
            var DeviceSwitched = new Switch("C_Switch_01")
            {
                Name = "AskSwitch",
                Checked = result == SettingsConstant.NOTIFICATION_ON_VALUE ? true : false
            };
            askNotificationCard.ComponentArea.Add(DeviceSwitched);
            askNotificationCard.Execute += OnCardExecuteEvent;
            askNotificationCard.KeyEvent += OnCardKeyEvent;
            askNotificationCard.FocusGained += AskDeviceNotificationCardFocusGained;

            if (askdevicenotificationstext == null)
            {
                askdevicenotificationstext = SettingsUtil.CreateTextBox("C_TextBoxMultiLine_01", "QuavilorOneUI_400", 100, 10, Resources.TV_SID_ST_CDMAR_RECEIVE_NOTIFICAITON_NEW_DEVICES_TURN_ON?.Replace("{0}", Resources.DREAM_SAC_TMBODY_ASK_TO_ADD_NEW_DEVICES),
                    Tizen.TV.FLUX.Component.Constant.T24, 3, HorizontalAlignment.Begin, VerticalAlignment.Top);
            }
            askdevicenotificationstext.ThemeColor["TextColor"].ColorChip = "CC_Basic170";
            askdevicenotificationstext.LayoutParam.WidthResizePolicy = (Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape) ? ResizePolicyTypes.Source : ResizePolicyTypes.FillToParent;
        }

        /// <summary>
        /// Unlike the ask card, this card is created on every call. Its portrait width policy is
        /// Fixed here, while OnWindowResized later sets FillToParent.
        /// </summary>
        private void CreateReceiveDeviceNotiTile()
        {
            receiveNotificationCard = new SettingsListCard("C_SettingsListCard_02")
            {
                Name = Resources.COM_TV_NOTIFICATIONS_KR_VOICE,
                MainText = Resources.COM_TV_NOTIFICATIONS_KR_VOICE,
                UnitSize = SettingsCard.Size
            };
            receiveNotificationCard.LayoutParam.WidthResizePolicy = (Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape) ? ResizePolicyTypes.Source : ResizePolicyTypes.Fixed;

            // Rereads the persisted choice, so the switch and enableNotiDeviceList match the
            // stored data at build time.
            NotificationFileUtils.GetNotificationDataForCurrentSSO(out enableNotiDeviceList);
            var DeviceSwitched = new Switch("C_Switch_01")
            {
                Name = "ReceiveSwitch",
                Checked = enableNotiDeviceList
            };
            receiveNotificationCard.ComponentArea.Add(DeviceSwitched);
            receiveNotificationCard.Execute += OnCardExecuteEvent;
            receiveNotificationCard.KeyEvent += OnCardKeyEvent;
            receiveNotificationCard.FocusGained += ReceiveNotificationCardFocusGained;
        }

        /// <summary>
        /// Execute from a card toggles that card's switch, and Execute from the button starts the
        /// add-device flow. Other senders are ignored.
        /// </summary>
        private void OnCardExecuteEvent(object sender, Component.ExecuteEventArgs e)
        {
            if (sender is SettingsListCard cardView)
            {
                ClickButton(cardView);
            }
            else if (sender is ButtonBasicText btn)
            {
                AddDeviceButtonClick();
            }
        }
        /// <summary>
        /// Only key-down is handled. Return on a card or on the button does the same as Execute.
        /// Back on the button moves focus one step toward the start side. Handled keys return true
        /// and are consumed; all other keys return false and propagate.
        /// </summary>
        private bool OnCardKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                if (source is SettingsListCard)
                {
                    if (e.Key.KeyPressedName == "Return")
                    {
                        ClickButton(source as SettingsListCard);
                        return true;
                    }
                }
                else if (source is ButtonBasicText)
                {
                    if (e.Key.KeyPressedName == "Return")
                    {
                        AddDeviceButtonClick();
                        return true;
                    }
                    else if (e.Key.KeyPressedName == "XF86Back")
                    {
                        FocusManager.Instance.MoveFocus(CultureInfo.CurrentCulture.TextInfo.IsRightToLeft ? View.FocusDirection.Right : View.FocusDirection.Left);
                        return true;
                    }
                }

            }
            return false;
        }

        /// <summary>
        /// Checks run in order. Without network, a toast is shown. With ControlOnly permission on
        /// the selected location, an info popup anchored at the focused view is shown. When
        /// IsSSOLogin is false, LaunchSSO is called and nothing else happens. Only after all three
        /// checks pass is AddDeviceLaunch reached.
        /// </summary>
        private void AddDeviceButtonClick()
        {
            if (!RendaVan.Common.CommonUtility.IsNetworkAvailable())
            {
                ToastPopup.Instance.Show(Resources.TV_SID_TVPLUS_CHECK_NETWORK_CONNECTION_TRY);
                return;
            }
            else if (settingsVM.CurrentSelectedLocation.PermissionType == ZenlaLix.Enum.LocationPermissionType.ControlOnly)
            {
                var infoPopup = new InfoPopup(FocusManager.Instance.GetCurrentFocusView(), InfoPopupType.ControlOnlyPermission, string.Empty, string.Empty);
                infoPopup.Activate();
            }
            else
            {
                if (!RendaVan.Common.CommonUtility.IsSSOLogin())
                {
                    RendaVan.Common.CommonUtility.LaunchSSO();
                    return;
                }
                AddDeviceLaunch();
            }
        }

        /// <summary>
        /// The switch is toggled first and then persisted. The ask card is recognised by its Name
        /// matching the ask resource string and writes NOTIFICATION_ON_VALUE when on or 2 when off;
        /// any other card is treated as the receive card. Example: the receive switch goes on, the
        /// write fails, so it is set back off and the unchecked state is announced.
        /// </summary>
        private void ClickButton(SettingsListCard card)
        {
            var switchButton = card?.ComponentArea?.GetChildAt(0) as Switch;
            if (switchButton != null)
            {
                switchButton.Checked = !switchButton.Checked;
                if (card.Name.Equals(Resources.DREAM_SAC_TMBODY_ASK_TO_ADD_NEW_DEVICES))
                {
                    Vconf.SetInt(SettingsConstant.VCONF_CHECK_USER_NOTI, switchButton.Checked ? SettingsConstant.NOTIFICATION_ON_VALUE : 2);
                }
                else
                {
                    // enableNotiDeviceList and the list's enabled look change only after the write
                    // succeeds.
                    var isSetDatasuccesfully = NotificationFileUtils.WriteNotificationData(switchButton.Checked);
                    if (isSetDatasuccesfully)
                    {
                        enableNotiDeviceList = switchButton.Checked;
                        DisableNotiDeviceList(enableNotiDeviceList);
                    }
                    else
                    {
                        switchButton.Checked = !switchButton.Checked;
                    }
                }

                // The spoken state follows the final switch value, after any revert.
                var onoff = switchButton.Checked ? Resources.COM_TV_SID_CHECKED : Resources.COM_TV_SID_UNCHECKED;
                TtsService.Instance.Play(onoff);
            }
        }
        /// <summary>
        /// True restores full opacity and lets focus enter the list's items. False dims the list to
        /// 0.4 and makes its children unfocusable, so the device cards cannot be reached by key
        /// navigation.
        /// </summary>
        private void DisableNotiDeviceList(bool enable)
        {
            if (!enable)
            {
                listVMultiGroup.Opacity = 0.4f;
                listVMultiGroup.FocusableChildren = false;
            }
            else
            {
                listVMultiGroup.Opacity = 1.0f;
                listVMultiGroup.FocusableChildren = true;
            }
        }

        /// <summary>
        /// On focus, speaks the description, the card title, the checkbox word and the current
        /// state, in that order and joined by commas.
        /// </summary>
        private void AskDeviceNotificationCardFocusGained(object sender, EventArgs e)
        {
            var card = sender as SettingsListCard;
            var switchButton = card?.ComponentArea?.GetChildAt(0) as Switch;
            if (switchButton != null)
            {
                var onOffVoice = switchButton.Checked ? Resources.COM_TV_SID_CHECKED : Resources.COM_TV_SID_UNCHECKED;
                string Voice = Resources.TV_SID_ST_CDMAR_RECEIVE_NOTIFICAITON_NEW_DEVICES_TURN_ON?.Replace("{0}", Resources.DREAM_SAC_TMBODY_ASK_TO_ADD_NEW_DEVICES) + ", "
                      + card.MainText + ", "
                      + Resources.COM_TV_SID_CHECKBOX + ", "
                      + onOffVoice;
                TtsService.Instance.Play(Voice);
            }
        }

        /// <summary>
        /// Follows the same pattern as the ask card, using the receive description with the
        /// GetProductTypeOSD text placed into {0}.
        /// </summary>
        private void ReceiveNotificationCardFocusGained(object sender, EventArgs e)
        {
            var card = sender as SettingsListCard;
            var switchButton = card?.ComponentArea?.GetChildAt(0) as Switch;
            if (switchButton != null)
            {
                var onOffVoice = switchButton.Checked ? Resources.COM_TV_SID_CHECKED : Resources.COM_TV_SID_UNCHECKED;
                string Voice = SettingsUtil.GetRepDeviceTextResource("SID_ST_CCMAY_RECEIVE_NOTI_DEVICE_NOTI")?.Replace("{0}", SettingsUtil.GetProductTypeOSD()) + ", "
                      + card.MainText + ", "
                      + Resources.COM_TV_SID_CHECKBOX + ", "
                      + onOffVoice;
                TtsService.Instance.Play(Voice);
            }
        }

        /// <summary>
        /// Creates an AddDevicePopup with addDeviceBtn. The instance is not stored by this class.
        /// </summary>
        private void AddDeviceLaunch()
        {
            Logger.Start();
            AddDevicePopup addDevicePopup = new AddDevicePopup(addDeviceBtn);
        }

        #endregion

        #region Accessibility & Automatic Focus

        /// <summary>
        /// Focuses the ask card when it exists. The return value tells DoAutomaticFocus whether a
        /// fallback move is needed.
        /// </summary>
        private bool SetDefaultListFocus()
        {
            if (askNotificationCard != null)
            {
                FocusManager.Instance.SetCurrentFocusView(askNotificationCard);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Scrolls first so the item at the given group and index is loaded, then gives it list
        /// focus. Finally it calls SetFocus on the loaded view, whether that is a device card or a
        /// camera card. DeviceUpdated calls this with the indices found after a room move.
        /// </summary>
        private void SetCardFocus(in int grpidx, in int itemidx)
        {
            listVMultiGroup.ScrollTo(grpidx, itemidx);
            listVMultiGroup.SetFocusTo(grpidx, itemidx);
            Component cm = listVMultiGroup.GetLoadedItemView(grpidx, itemidx);
            if (cm as NotiPushDeviceCard != null)
                (cm as NotiPushDeviceCard)?.SetFocus();
            else
                (cm as NotiPushCameraCard)?.SetFocus();
        }

        /// <summary>
        /// When there is no ask card, focus moves one step toward the end side (right, or left in
        /// right-to-left cultures). The list, if present, is then scrolled back to its first item,
        /// and the result is true in every case.
        /// </summary>
        public bool DoAutomaticFocus()
        {
            if (!SetDefaultListFocus())
            {
                FocusManager.Instance.MoveFocus(CultureInfo.CurrentCulture.TextInfo.IsRightToLeft ? View.FocusDirection.Left : View.FocusDirection.Right);
            }
            listVMultiGroup?.ScrollTo(0, 0);
            return true;
        }

        #endregion

        #region Utils
        /// <summary>
        /// The argument is unboxed to bool, so it must be a boxed bool; false does nothing. True
        /// destroys the current views, builds whichever view IsDevicesAvailable now calls for, then
        /// relayouts the root.
        /// </summary>
        private void UpdateUX(object update)
        {
            Logger.Info($"*****************Noti UX is updated {(bool)update}");

            if ((bool)update)
            {
                DestroyView();

                if (!IsDevicesAvailable())
                {
                    CreateNoDeviceView();
                }
                else
                {
                    CreateDevicesView();
                }
                layout?.UpdateLayout();

            }
        }
        /// <summary>
        /// Returns false when no account is logged in or the current location has no room data.
        /// Otherwise it returns true as soon as one device supports push by sub-type or is a
        /// camera. Example: a location whose only devices are unsupported non-cameras gives false,
        /// and the no-device view is chosen.
        /// </summary>
        private bool IsDevicesAvailable()
        {
            var locationRoomDevices = settingsVM.GetCurrentLocationRoomDevices();
            if (!SettingsUtil.IsAccountLoggedIn() || locationRoomDevices.IsNullOrEmpty())
            {
                return false;
            }

            foreach (var room in locationRoomDevices.Keys)
            {
                foreach (var d in locationRoomDevices[room])
                {
                    if (PushHelperClass.Instance.IsSupportPush(d.SubDeviceType) || d.DeviceType == ZenlaLix.Enum.Things.DeviceType.Camera)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// If the add-device button or one of the switch cards has focus, focus first moves one
        /// step toward the start side, so it does not stay on a view about to be disposed.
        /// </summary>
        private void DestroyView()
        {
            if ((addDeviceBtn?.HasFocus() ?? false) || (askNotificationCard?.HasFocus() ?? false) || (receiveNotificationCard?.HasFocus() ?? false))
            {
                FocusManager.Instance.MoveFocus(CultureInfo.CurrentCulture.TextInfo.IsRightToLeft ? View.FocusDirection.Right : View.FocusDirection.Left);
            }

            //Disposing Regions
            #region askNotificationCard --> Dispose
            if (askNotificationCard != null)
            {
                // Handlers are detached before the views are released, so disposed cards and the
                // button no longer call into this class.
                askNotificationCard.Execute -= OnCardExecuteEvent;
                askNotificationCard.KeyEvent -= OnCardKeyEvent;
                askNotificationCard.FocusGained -= AskDeviceNotificationCardFocusGained;
            }
            askNotificationCard?.Unparent();
            #endregion

            #region receiveNotificationCard --> Dispose
            if (receiveNotificationCard != null)
            {
                receiveNotificationCard.Execute -= OnCardExecuteEvent;
                receiveNotificationCard.KeyEvent -= OnCardKeyEvent;
                receiveNotificationCard.FocusGained -= ReceiveNotificationCardFocusGained;
            }
            receiveNotificationCard?.Unparent();
            #endregion

            #region addDeviceBtn --> Dispose
            if (addDeviceBtn != null)
            {
                addDeviceBtn.Execute -= OnCardExecuteEvent;
                addDeviceBtn.KeyEvent -= OnCardKeyEvent;
            }
            #endregion

            #region Dispose Ones
            // Disposes every view registered during the last build, then starts an empty
            // registration list for the next build.
            NotiViewOnlytobeDisposed.ForEach(item => item?.Dispose());
            NotiViewOnlytobeDisposed?.Clear();
            NotiViewOnlytobeDisposed = new List<View>();
            #endregion
            #region nodevice View --> Dispose
            nodevicetext?.Unparent();
            #endregion

            #region ViewItem --> Dispose
            // The bridge's data and items are cleared and the field is set to null. The event
            // handlers then take their no-bridge paths until the devices view is built again.
            bridgeMultiGroup?.ClearData();
            bridgeMultiGroup?.Clear();

            bridgeMultiGroup = null;

            // The remaining view fields are released through DisposeAndErase, which takes each
            // field by reference.
            SettingsUtil.DisposeAndErase(ref nodevicetext);
            SettingsUtil.DisposeAndErase(ref addDeviceBtn);
            SettingsUtil.DisposeAndErase(ref nodeviceTextHolderLayout);
            SettingsUtil.DisposeAndErase(ref notiAreaLayout);
            SettingsUtil.DisposeAndErase(ref listVMultiGroup);
            SettingsUtil.DisposeAndErase(ref askdevicenotificationstext);
            SettingsUtil.DisposeAndErase(ref askNotificationCard);
            SettingsUtil.DisposeAndErase(ref receivenotificationstext);
            SettingsUtil.DisposeAndErase(ref receiveNotificationCard);
            SettingsUtil.DisposeAndErase(ref Hdivider);
            SettingsUtil.DisposeAndErase(ref NotificationContainer);
            SettingsUtil.DisposeAndErase(ref notiAreaLayout);

            #endregion
        }
        #endregion
        /// <summary>
        /// Standard dispose pattern, and it runs at most once. The view-model handlers are only
        /// detached if Bind has run.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
                // The window, view-model and Rx subscriptions are dropped before DestroyView, so
                // no incoming event can start a rebuild while views are being disposed.
                // disposedValue is set even when disposing is false.
                if (!disposedValue)
                {
                    if (disposing)
                    {
                        Window.Instance.Resized -= OnWindowResized;
                        if (settingsVM != null)
                        {
                            settingsVM.UXUpdateEvent -= SettingsUXUpdateEvent;
                            settingsVM.PushNotificationUpdated -= PushNotificationUpdated;
                        }
                        disposeBag.Dispose();
                        DestroyView();
                    }
                    disposedValue = true;
                }
        }

        /// <summary>
        /// Public entry point: runs the cleanup with disposing set to true, then suppresses
        /// finalization of this instance.
        /// </summary>
        public void Dispose()
        {
            // Bu kodu değiştirmeyin. Temizleme kodunu Dispose(bool disposing) içine yerleştirin.
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
