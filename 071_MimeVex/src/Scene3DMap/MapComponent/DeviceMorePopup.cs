/*
 * Shows a popup with a horizontal list of extra devices for the 3D map and runs an action when one
 * of them is chosen. A `devices` list outlives the popup; `CreatePopupUI` builds the component,
 * layouts, `ListH` and bridge from that list, and the add, remove and update methods keep both the
 * list and any live bridge in step. Item clicks record `selectItemIndex`, which the Return and
 * long-Return handlers from the base class read and then reset. `executeDevice` sends a device to
 * a camera view, a refrigerator inner view, an IR plugin or the view model's main action.
 * `ClosePopup` removes the UI and moves focus back to the map, and the caller should pair
 * `GetMoreDevicePopup` with `CloseMoreDevicePopup`.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using KeyStateType = Tizen.NUI.Key.StateType;
using View = Tizen.NUI.BaseComponents.View;
using Logger = ZenlaLix.Common.Logger;
using MimeVex.Utility;
using RendaVan.Common;
using RendaVan.STViewModel;
using MimeVex.STComponent.Popups;
using MimeVex.STPage;
using ZenlaLix.AppCoreData;
using ZenlaLix.Enum;
using ZenlaLix.Enum.Things;
using ZenlaLix.MapData;
using SmartThingsAppResources.TextResources;
using ZenlaLix.Common;
using Extensions = ZenlaLix.Common.Extensions;

namespace MimeVex.Scene3DMap.MapComponent
{
    /// <summary>
    /// The class of More Device Popup regard to Scene3DMapView.
    /// </summary>
    public class DeviceMorePopup : DeviceMorePopupLongPress, IDisposable
    {
        /// <summary>
        /// Private variables of DeviceMorePopup below
        /// </summary>
        private readonly TizenSynchronizationContext context;
        /// <summary>
        /// The path is resolved once, when the instance is created, and the same path is given to
        /// every `MoreDeviceItemInfo` row built here.
        /// </summary>
        private readonly string defaultIcon = GlobalImageResourceManager.GetDefaultIconPath();
        private ListH moreDeviceListH;
        /// <summary>
        /// This is the model list for the rows; it stays alive across popup open and close, so
        /// `CreatePopupUI` can rebuild the rows from it, and the add, remove and update methods
        /// change it even when no popup is shown.
        /// </summary>
        private List<DeviceGeometry> devices = new List<DeviceGeometry>();
        /// <summary>
        /// This stays null until the first `CreatePopupUI`; the methods that change rows check it
        /// first, so they touch only the `devices` list before the popup has ever been built.
        /// </summary>
        private ListHBridge moreDeviceListHBridge;
        private Component moreDevicePopupComponent;
        /// <summary>
        /// One `Device` instance is reused for every click: its fields are overwritten each time,
        /// and this same object is handed to `CameraFullView` and the device card option list.
        /// </summary>
        private Device clickedDevice = new Device();
        /// <summary>
        /// -1 means no item is selected; `ListItemClickEvent` sets it, and both Return handlers
        /// read it and put it back to -1.
        /// </summary>
        private int selectItemIndex = -1;
        private bool disposedValue = false;
        /// <summary>
        /// `SetFocus` stores this value and `ClosePopup` clears it, after setting its focused flag
        /// back to false.
        /// </summary>
        private MorePopupState popupState;

        /// <summary>
        /// Create instance of DeviceMorePopup
        /// </summary>
        /// <param name="context"> TizenSynchronizationContext context</param>
        public DeviceMorePopup(TizenSynchronizationContext context)
        {
            // The context is kept only so that it can be passed to the camera and refrigerator
            // views that `executeDevice` opens.
            this.context = context;
            Init();
        }

        /// <summary>
        /// Initializes the DeviceMorePopup instance
        /// </summary>
        private void Init()
        {
            // The call gets the shared view model with the same argument that
            // `MoreDevicePopupIconClickAsync` uses later; the result is not kept here.
            SmartThingsViewModel.GetInstance(false);
            // Both events are declared on the base class; `Dispose` removes these handlers again.
            ReturnPress += OnReturnPressEventAsync;
            LongReturnPress += OnReturnLongPressEvent;
        }

        /// <summary>
        /// Creates MorePopup with its background and the list of more devices.
        /// </summary>
        private void CreatePopupUI()
        {
            Logger.StartTag(Scene3DOption.LogTag);
            // The item count picks the size. For example, 3 devices give a 51x22 popup with a
            // 49x13 list, and 4 or more devices give 69x22 and 64x13.
            int moreDeviceListSize = GetItemCount();
            var popupSize = moreDeviceListSize < 4 ? new UnitSize(51, 22) : new UnitSize(69, 22);
            var deviceListSize = moreDeviceListSize < 4 ? new UnitSize(49, 13) : new UnitSize(64, 13);

            // This root component is what `GetMoreDevicePopup` returns and what `ClosePopup` hides
            // and disposes.
            moreDevicePopupComponent = new Component()
            {
                Name = "MoreDevicePopup",
                UnitSize = popupSize,
            };

            // The absolute layout stacks its two full-size children in the order they are added:
            // first the background layer, then the content layer that holds the list.
            var moreDevicePopupLayout_2 = new Layout(LayoutTypes.Absolute)
            {
                Name = "moreDevicePopupLayout_1",
                UnitSize = popupSize
            };

            var moreDevicePopupLayout_1_1 = new Layout(LayoutTypes.Linear)
            {
                Name = "MoreDevicePopupLayout_1_1",
                UnitSize = popupSize,
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.FillToParent,
                    ItemGap = 0,
                    Padding = new Padding
                    {
                        Top = 0,
                        Bottom = 0,
                        Left = 0,
                        Right = 0
                    }
                }
            };

            // The high-contrast setting picks between two nine-patch background images; all other
            // settings of the popup stay the same.
            if (ResourceUtility.IsHighContrast)
            {
                moreDevicePopupLayout_1_1.BackgroundImage =
                    GlobalImageResourceManager.GetImageResourcePath("st_mapview_morepopup_highcontrast.9.png");
            }
            else
            {
                moreDevicePopupLayout_1_1.BackgroundImage =
                    GlobalImageResourceManager.GetImageResourcePath("st_mapview_morepopup.9.png");
            }

            // The padding of 2 on each side and 3 on top moves the list in from the edges of the
            // background image.
            var moreDevicePopupLayout_1_2 = new Layout(LayoutTypes.Linear)
            {
                Name = "MoreDevicePopupLayout_1_2",
                UnitSize = popupSize,
                LayoutParam =
                {
                    HeightResizePolicy = ResizePolicyTypes.FillToParent,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    Padding = new Padding()
                    {
                        Left = 2,
                        Right = 2,
                        Top = 3
                    }
                }
            };

            moreDevicePopupLayout_2.Add(moreDevicePopupLayout_1_1);
            moreDevicePopupLayout_2.Add(moreDevicePopupLayout_1_2);

            // Scroll bar, push-back and bounce-back are turned off, and the list can take focus,
            // so that `SetFocus` can move key focus onto it.
            moreDeviceListH = new ListH("P_ListH_01")
            {
                Name = "MoreDeviceListH",
                Padding = new Extents(1, 3, 1, 2),
                UnitSize = deviceListSize,
                Focusable = true,
                ScrollBarEnable = false,
                PushedBackEnabled = false,
                BounceBackEnabled = false,

                ColumnGap = 4,
                RowGap = 0,

                LayoutParam =
                {
                    HeightResizePolicy = ResizePolicyTypes.FillToParent,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                },

                GroupLayoutGap = 0,
                ExpandingClippingArea = new ListBase.ClippingArea()
                {
                    ExpandingType = "Fixed",
                    ClippingUnitArea = new Extents(2, 2, 30, 30)
                }
            };

            moreDevicePopupLayout_1_2.Add(moreDeviceListH);

            // The bridge starts with an empty list; the rows are added only after the layout tree
            // is attached and laid out.
            List<MoreDeviceItemInfo> moreDeviceList = new List<MoreDeviceItemInfo>();
            moreDeviceListHBridge = new ListHBridge(moreDeviceList, moreDeviceListH);
            moreDeviceListH.SetBridge(moreDeviceListHBridge);

            moreDevicePopupComponent.Add(moreDevicePopupLayout_2);

            moreDevicePopupLayout_2.UpdateLayout();


            // Each geometry in `devices` becomes one row in group 0, using the shared default
            // icon.
            devices.ForEach(device =>
            {
                moreDeviceListHBridge.AddData(0, new MoreDeviceItemInfo(device, defaultIcon));
            });
            // These three handlers are added each time the popup is built; `ClosePopup` removes
            // the same three before it disposes the list.
            moreDeviceListH.ItemClickEvent += ListItemClickEvent;
            moreDeviceListH.KeyEvent += OnDevicePressKeyEvent;
            moreDeviceListH.KeyEvent += OnMoreDevicePopupKeyEvent;
        }

        /// <summary>
        /// Removes the popup UI and moves focus back to the map. It returns false only when no map
        /// model was focused before and no neighbouring device can be found below the current
        /// focus.
        /// </summary>
        private bool ClosePopup()
        {
            if (popupState != null)
            {
                popupState.SetFocused(false);
                popupState = null;
            }

            if (moreDevicePopupComponent != null)
            {
                // The component is hidden before it is disposed and its field is set to null, so a
                // second close skips this block.
                moreDevicePopupComponent.Hide();
                moreDevicePopupComponent?.Dispose();
                moreDevicePopupComponent = null;
            }

            if (moreDeviceListH != null)
            {
                // The handlers are removed before the list is disposed, so a list that is being
                // torn down cannot call back into this instance.
                moreDeviceListH.ItemClickEvent -= ListItemClickEvent;
                moreDeviceListH.KeyEvent -= OnDevicePressKeyEvent;
                moreDeviceListH.KeyEvent -= OnMoreDevicePopupKeyEvent;
                moreDeviceListH?.Dispose();
                moreDeviceListH = null;
            }

            Logger.InfoTag(Scene3DOption.LogTag, "Set Focus to Map Again");

            // Focus goes back to the map model that was focused last; when there is none, the code
            // searches downward from the view that has focus now.
            if (Scene3DMapManager.GetInstance()?.LastFocusedModel == null)
            {
                View view = FocusManager.Instance.GetCurrentFocusView();
                DeviceItemInfo neighboringItem =
                    Scene3DFocusAlgorithm.Instance.GetNextFocusableDevice(view,
                        View.FocusDirection.Down, true, false);
                if (neighboringItem == null)
                {
                    // This false value is also the result of the Back key in
                    // `OnMoreDevicePopupKeyEvent`.
                    return false;
                }
                
                FocusManager.Instance.SetCurrentFocusView(neighboringItem);
            }
            else
            {
                FocusManager.Instance.SetCurrentFocusView(Scene3DMapManager.GetInstance()?.LastFocusedModel);
            }

            return true;
        }

        /// <summary>
        /// Each call builds a new UI tree from `devices`; the previous tree is not reused.
        /// </summary>
        public Component GetMoreDevicePopup()
        {
            CreatePopupUI();
            return moreDevicePopupComponent;
        }

        public bool CloseMoreDevicePopup()
        {
            return ClosePopup();
        }

        /// <summary>
        /// When the list has not been built yet, the state is stored but its `SetFocused` is never
        /// called; otherwise the flag shows whether moving focus onto the list worked.
        /// </summary>
        public void SetFocus(MorePopupState popupState)
        {
            this.popupState = popupState;
            if (moreDeviceListH != null)
            {
                this.popupState.SetFocused(FocusManager.Instance.SetCurrentFocusView(moreDeviceListH));
            }
        }

        public int GetItemCount()
        {
            // When `devices` is null the count is 0, which picks the smaller popup size in
            // `CreatePopupUI`.
            if (devices != null)
            {
                return devices.Count;
            }
            return 0;
        }

        /// <summary>
        /// Add device geometry with device information
        /// </summary>
        /// <param name="deviceGeo"> Added device geometry</param>
        public void AddMoreDeviceItem(DeviceGeometry deviceGeo)
        {
            // The log message reads `Position[0]` to `Position[2]`, so the geometry must have at
            // least three position values.
            Logger.InfoTag(Scene3DOption.LogTag, $"Device ID : {deviceGeo.DeviceId} / "
                                                 + $"Name : {deviceGeo.Name} / "
                                                 + $"Position {deviceGeo.Position[0]}, {deviceGeo.Position[1]}, {deviceGeo.Position[2]}");
            // The geometry is added to `devices` before the duplicate check; that check looks only
            // at the bridge rows, not at this list.
            devices.Add(deviceGeo);

            if (moreDeviceListHBridge != null)
            {
                // `GetIndex` returns -1 when no row has this device ID; any other value means the
                // row already exists, and no second row is added.
                if (moreDeviceListHBridge.GetIndex(deviceGeo.DeviceId) != -1)
                {
                    Logger.InfoTag(Scene3DOption.LogTag, $"{deviceGeo.DeviceId} : {deviceGeo.Name} has already been added");
                    return;
                }

                moreDeviceListHBridge.AddData(0, new MoreDeviceItemInfo(deviceGeo, defaultIcon));
            }
        }

        /// <summary>
        /// Remove device geometry with device information
        /// </summary>
        /// <param name="deviceItem"> Changed device geometry</param>
        public bool RemoveMoreDeviceItem(DeviceGeometry deviceItem)
        {
            // The result shows only whether the ID was found in `devices`; the bridge row is
            // removed on its own check, whatever this flag says.
            bool found = false;
            Logger.DebugTag(Scene3DOption.LogTag, $"# of devices: {devices?.Count}");
            Logger.InfoTag(Scene3DOption.LogTag, $"Device ID : {deviceItem.DeviceId} / "
                                                 + $"Name : {deviceItem.Name} / "
                                                 + $"Position {deviceItem.Position[0]}, {deviceItem.Position[1]}, {deviceItem.Position[2]}");
            
            // `Find` returns only the first match, so only one entry with this ID is removed from
            // `devices`.
            DeviceGeometry foundDeviceGeo =
                devices?.Find(device => device.DeviceId == deviceItem.DeviceId);
            if (foundDeviceGeo != null)
            {
                Logger.InfoTag(Scene3DOption.LogTag, $"Found {foundDeviceGeo.DeviceId} : {foundDeviceGeo.Name}");
                devices.Remove(foundDeviceGeo);
                found = true;
            }

            if (moreDeviceListHBridge != null)
            {
                int index = moreDeviceListHBridge.GetIndex(deviceItem.DeviceId);
                if (index != -1)
                {
                    // One row is removed from group 0 at the found index, and then the whole list
                    // is refreshed.
                    moreDeviceListHBridge.RemoveData(0, index, 1);
                    moreDeviceListHBridge.UpdateAll();
                }
            }

            return found;
        }

        /// <summary>
        /// Changed device geometry with device information
        /// </summary>
        /// <param name="deviceItem"> Changed device geometry</param>
        public void UpdateMoreDeviceItemIcon(DeviceGeometry deviceItem)
        {
            Logger.Info("update more device item icon");
            Logger.InfoTag(Scene3DOption.LogTag, $"devices: {devices}, deviceItem:{deviceItem}");

            // The method replaces the entry: the old one is removed and the new one is appended at
            // the end. For example, updating the first of three devices moves it to the last
            // place. An ID that is not found is simply added.
            DeviceGeometry foundDeviceGeo =
                devices?.Find(device => device.DeviceId == deviceItem.DeviceId);
            if (foundDeviceGeo != null)
            {
                devices?.Remove(foundDeviceGeo);
            }

            devices?.Add(deviceItem);

            if (moreDeviceListHBridge != null)
            {
                int index = moreDeviceListHBridge.GetIndex(deviceItem.DeviceId);
                if (index == -1)
                {
                    Logger.InfoTag(Scene3DOption.LogTag, $"There is no {deviceItem.DeviceId} : {deviceItem.Name}");
                    return;
                }

                // The existing row object is updated in place and then written back at the same
                // index, so its place in the list does not change.
                MoreDeviceItemInfo moreDevice = moreDeviceListHBridge.GetItem(index);

                moreDevice.UpdateStatus(deviceItem);

                moreDeviceListHBridge.UpdateData(0, index, moreDevice);
            }
        }

        /// <summary>
        /// Update device status
        /// </summary>
        /// <param name="deviceItem"> Device Geometry with ID and changed status</param>
        public void UpdateMoreDeviceStatus(DeviceGeometry deviceItem)
        {
            // The steps match those of `UpdateMoreDeviceItemIcon`; only the logging differs,
            // including the state text logged after the update.
            Logger.InfoTag(Scene3DOption.LogTag, $"devices:{devices}, " +
                                                 $"isDevicesNull: {devices.IsNullOrEmpty()}, " +
                                                 $"deviceItem:{deviceItem}");

            DeviceGeometry foundDeviceGeo =
                devices?.Find(device => device.DeviceId == deviceItem.DeviceId);
            if (foundDeviceGeo != null)
            {
                devices?.Remove(foundDeviceGeo);
            }

            devices?.Add(deviceItem);

            if (moreDeviceListHBridge != null)
            {
                int index = moreDeviceListHBridge.GetIndex(deviceItem.DeviceId);
                if (index == -1)
                {
                    Logger.InfoTag(Scene3DOption.LogTag, $"There is no {deviceItem.DeviceId} : {deviceItem.Name}");
                    return;
                }

                MoreDeviceItemInfo moreDevice = moreDeviceListHBridge.GetItem(index);

                moreDevice.UpdateStatus(deviceItem);

                moreDeviceListHBridge.UpdateData(0, index, moreDevice);
                Logger.InfoTag(Scene3DOption.LogTag, $"StateText Updated : {deviceItem.StateText ?? "no stateText"}");
            }
        }

        /// <summary>
        /// Callback Event for left(return) long press
        /// Opens the device card option list of the selected device.
        /// </summary>
        private void OnReturnLongPressEvent(object sender, EventArgs e)
        {
            // The long press opens the device card option list for the selected row. The network
            // must be available, and the device must have an ID and must not be this TV.
            Logger.StartTag(Scene3DOption.LogTag);

            if (!CommonUtility.IsNetworkAvailable())
            {
                Logger.ErrorTag(Scene3DOption.LogTag, "Network is not available.");
                ToastPopup.Instance.Show(Resources.TV_SID_TVPLUS_CHECK_NETWORK_CONNECTION_TRY);
                return;
            }

            if (selectItemIndex != -1)
            {
                // The selection is reset before the later checks, so a long press that is skipped
                // still clears it.
                DeviceGeometry devGeo = moreDeviceListHBridge.GetItem(selectItemIndex).DeviceGeo;
                selectItemIndex = -1;

                if (devGeo.DeviceId.IsNullOrEmpty())
                {
                    Logger.InfoTag(Scene3DOption.LogTag, $"No device ID - skip to DeviceIconClick");
                    return;
                }

                // When the ID matches the screen device that is logged in, the press is ignored.
                if (devGeo.DeviceId.Equals(VconfTool.GetLoginedScreenDeviceId()))
                {
                    Logger.InfoTag(Scene3DOption.LogTag,
                        $"This is Self TV({devGeo.DeviceId}). Skip to DeviceIconClick.");
                    return;
                }

                // Only the fields that the option list needs are copied onto the shared
                // `clickedDevice` instance.
                clickedDevice.DeviceId = devGeo.DeviceId;
                Logger.InfoTag(Scene3DOption.LogTag, $"Clicked device id : {clickedDevice.DeviceId},{clickedDevice}");
                clickedDevice.Name = devGeo.Name;
                clickedDevice.CloudDeviceStatus = devGeo.CloudStatus;
                clickedDevice.SubDeviceType = devGeo.DeviceType;
                clickedDevice.RoomId = devGeo.RoomId;
                clickedDevice.ServerDpUri = devGeo.ServerDpUri;

                DeviceCardOptionList.DeviceCardOptionListItem deviceInfo = new DeviceCardOptionList.DeviceCardOptionListItem();
                deviceInfo.IsFavorite = false;
                deviceInfo.Device = clickedDevice;
                deviceInfo.ViewType = OptionListViewType.Group;

                var currentFocusView = FocusManager.Instance.GetCurrentFocusView();

                var deviceCardOptionList = new DeviceCardOptionList(deviceInfo, currentFocusView);
                // The 11x11 host component is placed at the screen position of the view that has
                // focus now, so the option list appears next to the chosen row.
                var popup = new Component()
                {
                    Position = new Tizen.NUI.Position(
                        currentFocusView.ScreenPosition.X,
                        currentFocusView.ScreenPosition.Y, 0f),
                    UnitSizeHeight = 11,
                    UnitSizeWidth = 11
                };
                deviceCardOptionList.Activate(popup);
            }
        }

        /// <summary>
        /// Callback Event for left(return) press
        /// Executes the selected device.
        /// </summary>
        private async void OnReturnPressEventAsync(object sender, EventArgs e)
        {
            Logger.StartTag(Scene3DOption.LogTag);

            // Nothing happens unless a row is selected. The plugin launch does not stop the step
            // below, so `executeDevice` still runs for the same row.
            if (selectItemIndex != -1)
            {
                // The plugin is launched when the selected device has a server URI and the plugin
                // is installed, as on Return key-down.
                if (!moreDeviceListHBridge.GetItem(selectItemIndex).DeviceGeo.ServerDpUri.IsNullOrEmpty() && CommonUtility.IsAppInstalled(CommonUtility.PluginAppId))
                {
                    CommonUtility.LaunchPluginApp(new Dictionary<string, string>
                    {
                        { "cmd_type", "longpressed" },
                        { "deviceId",  moreDeviceListHBridge.GetItem(selectItemIndex).DeviceGeo.DeviceId },
                        { "type", "Device" }
                    });
                }

                // `executeDevice` is `async void` and is not awaited here, so the selection is
                // reset before its asynchronous work has finished.
                executeDevice(moreDeviceListHBridge.GetItem(selectItemIndex));
                selectItemIndex = -1;
            }
        }

        /// <summary>
        /// The checks run in a fixed order: network, null item and own TV first. After them come
        /// camera, refrigerator with an inner view, IR, and an offline or uncontrollable device;
        /// the main action runs only when none of these applies. Each branch that matches ends the
        /// method.
        /// </summary>
        private async void executeDevice(MoreDeviceItemInfo item)
        {
            Logger.StartTag(Scene3DOption.LogTag);

            if (!CommonUtility.IsNetworkAvailable())
            {
                Logger.ErrorTag(Scene3DOption.LogTag, "Network is not available.");
                ToastPopup.Instance.Show(Resources.TV_SID_TVPLUS_CHECK_NETWORK_CONNECTION_TRY);
                return;
            }

            if (item == null)
            {
                Logger.ErrorTag(Scene3DOption.LogTag, "item is null !!");
                return;
            }

            // The own-TV check comes after the null check, because it reads the item's geometry.
            if (item.DeviceGeo.DeviceId.Equals(VconfTool.GetLoginedScreenDeviceId()))
            {
                Logger.ErrorTag(Scene3DOption.LogTag, "This is Self TV - skip to executeDevice");
                return;
            }

            clickedDevice.DeviceId = item.DeviceGeo.DeviceId;

            Logger.InfoTag(Scene3DOption.LogTag, $"Clicked Device Info [" +
                                                 $"DeviceId = {clickedDevice.DeviceId}, " +
                                                 $"Name = {item.DeviceGeo.Name}, " +
                                                 $"DeviceType = {item.DeviceGeo.DeviceType}, " +
                                                 $"CloudStatus = {item.DeviceGeo.CloudStatus}, " +
                                                 $"DeviceControlType = {item.DeviceGeo.DeviceControlType}, " +
                                                 $"IsIR = {item.DeviceGeo.IsIR}]",
                Logger.LogColor.Yellow);

            // Device별 action 분기
            if (CommonUtility.IsDeviceTypeCamera(item.DeviceGeo.DeviceType))
            {
                // A camera opens its full view only when the cloud status is `Normal`; in any
                // other state a toast is shown. A camera never reaches the IR or main-action
                // steps.
                if (item.DeviceGeo.CloudStatus == CloudDeviceStatus.Normal)
                {
                    // The popup is closed first, so focus goes back to the map before the camera
                    // view is created with the last focused model.
                    ClosePopup();
                    _ = new CameraFullView(Scene3DMapManager.GetInstance()?.LastFocusedModel, clickedDevice, context, LaunchMode.Camera);
                }
                else
                {
                    // `{0}` in the resource string is replaced by the device name; when the
                    // resource is null, the toast gets null.
                    ToastPopup.Instance.Show(
                        Resources.COM_TV_SID_MIX_UNABLE_CONNECT_TO_TRY_AGAIN?.Replace("{0}", item.DeviceGeo.Name));
                }

                return;
            }

            // A refrigerator without inner-view support does not take this branch and goes on to
            // the IR and control-type checks below.
            if (CommonUtility.IsDeviceTypeRefrigerator(item.DeviceGeo.DeviceType) &&
                item.DeviceGeo.InnerViewSupport)
            {
                // The state text is copied onto the shared `clickedDevice`, but the inner view is
                // given only the device ID.
                clickedDevice.StateText = item.DeviceGeo.StateText;

                if (item.DeviceGeo.CloudStatus == CloudDeviceStatus.Normal)
                {
                    ClosePopup();
                    _ = new RefrigeratorInnerView(Scene3DMapManager.GetInstance()?.LastFocusedModel, clickedDevice.DeviceId,
                        context);
                }

                else
                {
                    ToastPopup.Instance.Show(
                        Resources.COM_TV_SID_MIX_UNABLE_CONNECT_TO_TRY_AGAIN?.Replace("{0}", item.DeviceGeo.Name));
                }

                return;
            }

            // IR devices are handled before the offline and control-type check, so they launch
            // their plugin whatever their cloud status.
            if (item.DeviceGeo.IsIR)
            {
                MapUtility.LaunchPartialAppforIRPlugin(clickedDevice.DeviceId, item.DeviceGeo.LocationId, item.DeviceGeo.RoomId);
                return;
            }

            // A device with no control type, or one that is offline, is only logged; no toast is
            // shown.
            if (item.DeviceGeo.DeviceControlType == DeviceControlType.None ||
                item.DeviceGeo.CloudStatus == CloudDeviceStatus.OffLine)
            {
                Logger.ErrorTag(Scene3DOption.LogTag,
                    $"DeviceControlType = {item.DeviceGeo.DeviceControlType}, " +
                    $"CloudStatus = {item.DeviceGeo.CloudStatus} - skip to executeDevice");
                return;
            }

            // Every other device gets the view model's main action.
            await MoreDevicePopupIconClickAsync(item.DeviceGeo);
        }

        /// <summary>
        /// The first `Execute` event on a row only selects it; a second `Execute` on the row
        /// already selected runs it. For example, clicking row 2 with nothing selected sets the
        /// selection to 2, and clicking row 2 again runs `executeDevice` for it.
        /// </summary>
        private async void ListItemClickEvent(object source, ListBase.ItemClickEventArgs e)
        {
            Logger.InfoTag(Scene3DOption.LogTag, $"{e.Type}, {e.ItemIndex}, {e.ItemView}");
            if (e.Type.Equals("Execute") && selectItemIndex == e.ItemIndex)
            {
                executeDevice(moreDeviceListHBridge.GetItem(e.ItemIndex));
            }
            else if (e.Type.Equals("LongPressExecute"))
            {
                Logger.InfoTag(Scene3DOption.LogTag, $"Do nothing");
            }
            // Every event type, including `LongPressExecute`, updates the selection, which the
            // base-class Return handlers then use.
            selectItemIndex = e.ItemIndex;
        }

        /// <summary>
        /// On Return key-down this handler launches the plugin when one applies. On Back key-down
        /// it closes the popup and passes on `ClosePopup`'s result.
        /// </summary>
        private bool OnMoreDevicePopupKeyEvent(object source, View.KeyEventArgs e)
        {
            Logger.InfoTag(Scene3DOption.LogTag, $"{e.Key.State}:{e.Key.KeyPressedName}");
            if (e.Key.State == KeyStateType.Down && e.Key.KeyPressedName == "Return")
            {
                // A row must be selected and must have a server URI, and the plugin app must be
                // installed; otherwise Return does nothing here.
                if (selectItemIndex != -1 && !moreDeviceListHBridge.GetItem(selectItemIndex).DeviceGeo.ServerDpUri.IsNullOrEmpty() && CommonUtility.IsAppInstalled(CommonUtility.PluginAppId))
                {
                    CommonUtility.LaunchPluginApp(new Dictionary<string, string>
                    {
                        { "cmd_type", "longpressed" },
                        { "deviceId", moreDeviceListHBridge.GetItem(selectItemIndex).DeviceGeo.DeviceId },
                        { "type", "Device" }
                    });
                }
            }
            else if (e.Key.State == KeyStateType.Down && e.Key.KeyPressedName == "XF86Back")
            {
                return ClosePopup();
            }
            // All other keys, and Return itself, are reported as handled.
            return true;
        }

        /// <summary>
        /// Requests the main action of the device.
        /// </summary>
        /// <param name="device">target device.</param>
        private async Task MoreDevicePopupIconClickAsync(DeviceGeometry device)
        {
            Logger.StartTag(Scene3DOption.LogTag);

            // These checks repeat those of the callers, because this method can be reached with
            // any geometry.
            if (device.DeviceId.IsNullOrEmpty())
            {
                Logger.InfoTag(Scene3DOption.LogTag, "No device ID - skip to DeviceIconClick");
                return;
            }

            // If the selected device is TV. Skip ClickAction.
            if (device.DeviceId.Equals(VconfTool.GetLoginedScreenDeviceId()))
            {
                Logger.InfoTag(Scene3DOption.LogTag, $"This is Self TV({device.DeviceId}). Skip to DeviceIconClick.");
                return;
            }

            clickedDevice.DeviceId = device.DeviceId;
            Logger.InfoTag(Scene3DOption.LogTag, $"Clicked device id : {clickedDevice.DeviceId},{clickedDevice}");

            // A failed request is only logged; the user is not told, and the popup stays open.
            if (!await SmartThingsViewModel.GetInstance(false).DeviceMainActionRequestAsync(device.DeviceId))
            {
                Logger.Error("Device main action is failed.");
            }
        }

        #region IDisposable Support

        /// <summary>
        /// Dispose the DeviceMorePopup component and all its child object recursively
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes later calls do nothing, so disposing twice does not dispose the
            // component or the list a second time.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Removing the handlers added in `Init` stops later Return presses from
                    // reaching an instance that has been disposed.
                    ReturnPress -= OnReturnPressEventAsync;
                    LongReturnPress -= OnReturnLongPressEvent;
                    moreDevicePopupComponent?.Dispose();
                    moreDevicePopupComponent = null;

                    moreDeviceListH?.Dispose();
                    moreDeviceListH = null;
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Dispose the DeviceMorePopup
        /// </summary>
        public void Dispose()
        {
            // `GC.SuppressFinalize` follows the standard dispose pattern after all resources have
            // been released through `Dispose(true)`.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
