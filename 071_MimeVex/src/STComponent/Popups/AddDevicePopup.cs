/*
 * Shows a bottom popup that scans for nearby devices and lists them so the user can pick one to
 * register. The constructor only asks the view model for hub status. The first status that arrives
 * builds the popup body, subscribes to the scan, cache and registration streams, and starts a
 * search that stops by itself after 90 seconds. Bluetooth, Wi-Fi and IR scan results go into the
 * found list through its bridge. Newly added Zigbee devices go into a second list, which is built
 * only when the hub reports Zigbee enabled. A click on a found item hands off to the Wi-Fi setup
 * app, the Bluetooth pairing handler or the IR registration app, using the location and room data
 * from the device cache. Subscriptions live in disposeBag, and Deactivate releases them together
 * with the resize handler and the pending timeout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Observable.Aliases;
using System.Reactive.Subjects;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ZenlaLix.Common;
using ExtraServices = MimeVex.ExtraService;
using TtsService = MimeVex.ExtraService.TtsService;
using BTService = MimeVex.BluetoothHandler;
using SettingsPage = MimeVex.Settings.SettingsPage;
using Resources = SmartThingsAppResources.TextResources.Resources;
using Bixby = Tizen.Bixby;
using Logger = ZenlaLix.Common.Logger;
using Extensions = ZenlaLix.Common.Extensions;
using ImageResourceUtility = MimeVex.Utility.GlobalImageResourceManager;
using CoreComm = RendaVan.Common.CommonUtility;
using DisposeBag = RendaVan.Common.DisposeBag;
using Core = ZenlaLix.AppCoreData;
using Data = ZenlaLix;
using Flux = Tizen.TV.FLUX;
using UnitSize = Tizen.TV.FLUX.UnitSize;
using Component = Tizen.TV.FLUX.Component;
using Event = RendaVan.Event;
using ViewContainer = Tizen.NUI.Container;
using Utility = MimeVex.Utility;
using SSettingsUtil = MimeVex.Settings.Utility.SettingsUtil;

namespace MimeVex.STComponent.Popups
{
    /// <summary>
    /// Popup whose visible body does not exist until hub status arrives, so members that touch
    /// addDevicePopup or foundDataBridge assume HubStatusLoaded has already built it.
    /// </summary>
    public class AddDevicePopup : STPopupBase
    {
        /// <summary>
        /// Shared view model from GetInstance(false); every request leaves through its subjects and
        /// every result comes back through its observables.
        /// </summary>
        private readonly RendaVan.STViewModel.SmartThingsViewModel vm;
        /// <summary>
        /// Taken from the thread that constructs the popup; each subscription uses
        /// ObserveOn(context) so handlers update views on that thread.
        /// </summary>
        private readonly Tizen.Applications.TizenSynchronizationContext context = SynchronizationContext.Current as Tizen.Applications.TizenSynchronizationContext;
        /// <summary>
        /// Holds every subscription plus the Bluetooth handler; it is disposed in Deactivate.
        /// </summary>
        private readonly DisposeBag disposeBag = new DisposeBag();
        /// <summary>
        /// Location to rooms, rebuilt from each device cache event; room order follows the cache,
        /// and the first room is the default one. CreateEasySetupContainer turns this into the
        /// setup app's location list.
        /// </summary>
        private readonly Dictionary<Core.Location, List<Core.Room>> allRooms = new Dictionary<Core.Location, List<Core.Room>>();
        private readonly Subject<Event.Event> timer = new Subject<Event.Event>();
        /// <summary>
        /// Replaced on each SearchTimeout call; StopSearch and Deactivate cancel it so a pending
        /// timeout does not stop a later search or run after close.
        /// </summary>
        private CancellationTokenSource searchTimeoutCts;

        /// <summary>
        /// Null until the first hub status builds the body, hence the null-conditional calls in
        /// StartSearch and StopSearch.
        /// </summary>
        private Component.PopupBottom addDevicePopup;
        private Component.ListH foundListH;
        /// <summary>
        /// Bridge for the found list; group 0 holds scanned devices and the searching or empty
        /// marker entry.
        /// </summary>
        private FoundDeviceListBridge foundDataBridge;

        /// <summary>
        /// Built only when the hub reports Zigbee enabled; otherwise this list and its bridge stay
        /// null, so callers use null-conditional access.
        /// </summary>
        private Component.ListH zigbeeListH;
        private FoundDeviceListBridge zigbeeDataBridge;

        /// <summary>
        /// Toggled by StartSearch and StopSearch; it chooses the body message and whether button 0
        /// starts or stops a search.
        /// </summary>
        private bool searching;
        /// <summary>
        /// Stored once, when the body is built; later hub status events do not change it because
        /// the body already exists.
        /// </summary>
        private Core.HubStatus hubStatus;
        private string currentLocationId;
        /// <summary>
        /// Falls back to the location id when the chosen location has no rooms.
        /// </summary>
        private string currentRoomId;

        /// <summary>
        /// Bind only requests hub status; nothing is shown until HubStatusLoaded receives the
        /// answer.
        /// </summary>
        public AddDevicePopup(Tizen.NUI.BaseComponents.View currentFocusedView) : base(currentFocusedView)
        {
            vm = RendaVan.STViewModel.SmartThingsViewModel.GetInstance(false);
            Bind();
        }

        /// <summary>
        /// Sets searching before MakeBodyMessage so the message reads as searching, resets both
        /// lists to the searching marker, and turns button 0 into a stop button.
        /// </summary>
        private void StartSearch()
        {
            Logger.Start();
            this.searching = true;
            MakeBodyMessage(hubStatus);

            // Scan results arrive later and on their own through the Scanned*Loaded handlers
            // subscribed in SubscribeEvents.
            vm.StartScanDeviceRequested.OnNext(new Event.Interaction());

            // Group 0 is cleared before the marker is added, so results from an earlier round are
            // dropped before new ones arrive.
            foundDataBridge.RemoveAllData(0);
            foundDataBridge.AddSearching(0);
            zigbeeDataBridge?.RemoveAllData(0);
            zigbeeDataBridge?.AddSearching(0);

            // Button 0 is a toggle; its label and the spoken text describe what the next press
            // will do.
            addDevicePopup?.SetButtonText((uint)0, Resources.TV_SID_ST_CBDEC_STOP_SEARCHING);
            TtsService.Instance.Play(Resources.TV_SID_ST_CBDEC_STOP_SEARCHING);

            // Not awaited: the search runs on, and StopSearch is called after the delay unless the
            // search was stopped or the popup closed first.
            SearchTimeout();
        }
        /// <summary>
        /// Called by the toggle button, the close buttons and the 90-second timeout. The token is
        /// cancelled first so an earlier timeout cannot call this again later; cancelling an
        /// already finished token has no effect.
        /// </summary>
        public void StopSearch()
        {
            Logger.Start();
            this.searching = false;
            searchTimeoutCts?.Cancel();

            vm.StopScanDeviceRequested.OnNext(null);
            MakeBodyMessage(hubStatus);

            foundDataBridge?.AddEmptyAndRemoveSearching();
            zigbeeDataBridge?.AddEmptyAndRemoveSearching();
            // Button 0 now reads Refresh, and because searching is false the next press goes to
            // StartSearch.
            addDevicePopup?.SetButtonText((uint)0, Resources.COM_TV_SID_REFRESH);
            TtsService.Instance.Play(Resources.COM_TV_SID_REFRESH);
        }


        /// <summary>
        /// Hooked in SubscribeEvents and unhooked in Deactivate. Landscape uses a width of 161
        /// units, any other orientation 125. Heights stay the same, with the root layout capped two
        /// units below the popup (120 against 122).
        /// </summary>
        private void OnWindowResized(object sender, Tizen.NUI.Window.ResizedEventArgs e)
        {
            Logger.Start($"ROTATION : {Tizen.NUI.Window.Instance.GetCurrentOrientation()}");
            if (Tizen.NUI.Window.Instance.GetCurrentOrientation() == Tizen.NUI.Window.WindowOrientation.Landscape)
            {
                addDevicePopup.UnitSizeWidth = 161;
                addDevicePopup.MaximumUnitSize = new UnitSize(161, 122);
                addDevicePopup.GetElement("RootLayout").MaximumUnitSize = new UnitSize(161, 120);
            }
            else
            {
                addDevicePopup.UnitSizeWidth = 125;
                addDevicePopup.MaximumUnitSize = new UnitSize(125, 122);
                addDevicePopup.GetElement("RootLayout").MaximumUnitSize = new UnitSize(125, 120);
            }

            // The popup is laid out first and then its container, so the container picks up the
            // new popup size.
            addDevicePopup.UpdateLayout();
            popupLayout.UpdateLayout();
        }

        /// <summary>
        /// Order matters: the resize handler is removed so no layout runs on released views, the
        /// timeout is cancelled so StopSearch cannot fire after close, and then subscriptions and
        /// the Bluetooth handler in disposeBag are released.
        /// </summary>
        public override void Deactivate()
        {
            Logger.Start();
            Tizen.NUI.Window.Instance.Resized -= OnWindowResized;
            searchTimeoutCts?.Cancel();
            this.disposeBag.Dispose();

            base.Deactivate();
        }

        /// <summary>
        /// Cancels any earlier timer so only one runs, then waits 90000 ms (90 s) on a fresh token.
        /// Cancellation returns without stopping; a completed wait calls StopSearch. For example,
        /// Stop and then Refresh cancels the first timer and starts a new 90-second one.
        /// </summary>
        private async Task SearchTimeout()
        {
            Logger.Start();
            searchTimeoutCts?.Cancel();
            searchTimeoutCts = new CancellationTokenSource();
            CancellationToken token = searchTimeoutCts.Token;
            try
            {
                await Task.Delay(90000, token);
            }
            catch (OperationCanceledException)
            {
                return;
            }
            StopSearch();
        }

        /// <summary>
        /// Sends the hub status request and routes each answer to HubStatusLoaded on the UI
        /// context; this subscription lasts until Deactivate.
        /// </summary>
        private void Bind()
        {
            Logger.Start();
            vm.HubStatusRequested.OnNext(null);
            this.disposeBag.Add(vm.HubStatusLoaded.ObserveOn(context).Subscribe(HubStatusLoaded));
        }

        /// <summary>
        /// Item1 is the default location, and Rooms maps each location to its rooms and their
        /// devices; only the room keys are kept. A null or empty cache returns early, so allRooms
        /// and the current ids stay as they were.
        /// </summary>
        private void DeviceCacheLoaded((Core.Location, Dictionary<Core.Location, Dictionary<Core.Room, List<Core.Device>>> Rooms) tuple)
        {
            Logger.Start();
            Core.Location defaultLocation = tuple.Item1;
            Dictionary<Core.Location, Dictionary<Core.Room, List<Core.Device>>> locations = tuple.Rooms;

            if (locations.IsNullOrEmpty())
            {
                Logger.Error("Cache devices list is empty.");
                return;
            }

            // Cleared first because Dictionary.Add throws on a key that is already present, and so
            // locations from an older cache do not remain.
            allRooms.Clear();
            locations.ForEach(kv =>
            {
                allRooms.Add(kv.Key, new List<Core.Room>(kv.Value.Select((c) => { return c.Key; })));
            });

            // Must run after allRooms is filled, since the default room is read from it.
            SetDefaultLocationAndRoom(defaultLocation);
            allRooms.ForEach(kv =>
            {
                Logger.Info($"location : {kv.Key}");
                kv.Value.ForEach((room) =>
                {
                    Logger.Info($"\troom : {room}");
                });
            });

            // Map takes the Arg of each interaction, so LocationSelected receives the Location
            // itself.
            this.disposeBag.Add(vm.LocationSelected.ObserveOn(context)
                .Map(interaction => interaction.Arg)
                .Subscribe(LocationSelected));
        }

        private void LocationSelected(Core.Location location)
        {
            SetDefaultLocationAndRoom(location);
        }

        /// <summary>
        /// A location with an empty id is ignored and the current ids are kept. Otherwise the first
        /// room of that location becomes the default. An unknown location, or one with no rooms,
        /// gives a room id equal to the location id: for a location L with rooms [R5, R7] the
        /// result is room R5, and with no rooms it is room L.
        /// </summary>
        private void SetDefaultLocationAndRoom(Core.Location location)
        {
            Logger.Start();
            if (!location.LocationId.IsNullOrEmpty())
            {
                Logger.Info($"selected location : {location}");
                Core.Room defaultRoom = allRooms.GetValueOrDefault(location, new List<Core.Room>()).FirstOrDefault();
                currentLocationId = location.LocationId;
                currentRoomId = defaultRoom?.RoomId ?? currentLocationId;
                Logger.Info($"defaultLocationId : {currentLocationId} | defaultRoomId : {currentRoomId}");
            }
            else
            {
                Logger.Info("Ignore source device location.");         
            }
        }

        /// <summary>
        /// A null status becomes an all-false one, which leads MakeBodyMessage to the
        /// hub-onboarding text. The body is built only while popupLayout has no children, so later
        /// status events are logged and otherwise ignored.
        /// </summary>
        private void HubStatusLoaded(Core.HubStatus hubStatus)
        {
            Logger.Start();
            if (hubStatus is null)
            {
                Logger.Error($"hub status is null.");
                hubStatus = new Core.HubStatus()
                {
                    DongleConnected = false,
                    ZigbeeEnabled = false,
                    ModuleConnected = false,
                    HubOnboarded = false
                };
            }

            // Logs the field, not the parameter, so it shows the status stored before this call.
            Logger.Info($"hubStatus : {this.hubStatus}, child count : {popupLayout.ChildCount} ");
            if (popupLayout.ChildCount == 0)
            {
                Activate();
                // Must be stored before CreatePopupBody, which reads the field to choose the
                // Zigbee or the near layout.
                this.hubStatus = hubStatus;
                addDevicePopup = CreatePopupBody();
                popupLayout.Add(addDevicePopup);
                popupLayout.UpdateLayout();
                addDevicePopup.FocusedButtonIndex = 0;
                TtsService.Instance.Play(addDevicePopup.TitleText);

                // Subscriptions are made before StartSearch so that scan results from the first
                // request are received.
                SubscribeEvents();
                StartSearch();
            }
        }

        /// <summary>
        /// Called once, from the first HubStatusLoaded, after the body and both bridges exist,
        /// since every handler here writes to them.
        /// </summary>
        private void SubscribeEvents()
        {
            Logger.Start();
            this.disposeBag.Add(vm.DeviceCacheListLoaded.ObserveOn(context).Subscribe(DeviceCacheLoaded));
            this.disposeBag.Add(vm.ScannedBTDeviceLoaded.ObserveOn(context).Subscribe(ScannedBTDeviceLoaded));
            this.disposeBag.Add(vm.ScannedWiFiDevicesLoaded.ObserveOn(context).Subscribe(ScannedWiFiDevicesLoaded));
            this.disposeBag.Add(vm.ScannedIRDevicesLoaded.ObserveOn(context).Subscribe(ScannedIRDevicesLoaded));
            this.disposeBag.Add(vm.DeviceRegistrationStateChanged.ObserveOn(context).Subscribe(DeviceAdded));

            Tizen.NUI.Window.Instance.Resized += OnWindowResized;
        }

        /// <summary>
        /// Devices with IsBonded true are not listed. The stored Device is a reduced copy carrying
        /// only id, name and D2D type; ConvertToBT later reads D2DDeviceType from it.
        /// </summary>
        private void ScannedBTDeviceLoaded(Core.BTDevice device)
        {
            Logger.Start();
            if (!device.IsBonded)
            {
                // The final true argument is passed the same way by every scan handler here.
                foundDataBridge.AddDataBeforeSearching(0, new DeviceInfo
                {
                    DeviceId = device.DeviceId,
                    NetworkType = DeviceInfo.DeviceNetworkType.BT,
                    DeviceName = device.Name,
                    IconInfo = device.IconInfo,
                    Device = new Core.BTDevice
                    {
                        DeviceId = device.DeviceId,
                        Name = device.Name,
                        D2DDeviceType = device.D2DDeviceType
                    }
                }, true);
            }
        }

        /// <summary>
        /// Each device is added ahead of the marker; an empty list adds nothing. The WiFiDevice
        /// itself is kept as Device so ListItemClickEvent can cast it back.
        /// </summary>
        private void ScannedWiFiDevicesLoaded(List<Core.WiFiDevice> devices)
        {
            Logger.Start();
            devices.ForEach(device =>
            {
                foundDataBridge.AddDataBeforeSearching(0, new DeviceInfo
                {
                    DeviceId = device.DeviceId,
                    NetworkType = DeviceInfo.DeviceNetworkType.WIFI,
                    DeviceName = device.Name,
                    SubDeviceType = device.SubDeviceType,
                    IconInfo = device.IconInfo,
                    Device = device
                }, true);
            });
        }

        /// <summary>
        /// Only devices with Visible false are listed; their sub type is left empty.
        /// </summary>
        private void ScannedIRDevicesLoaded(List<Core.IRDevice> devices)
        {
            Logger.Start();
            devices.ForEach(device =>
            {
                if (!device.Visible)
                {
                    foundDataBridge.AddDataBeforeSearching(0, new DeviceInfo
                    {
                        DeviceId = device.DeviceId,
                        NetworkType = DeviceInfo.DeviceNetworkType.IR,
                        DeviceName = device.Name,
                        SubDeviceType = "",
                        IconInfo = device.IconInfo,
                        Device = device
                    }, true);
                }
            });
        }

        /// <summary>
        /// Only Added changes whose network type is exactly "ZIGBEE" reach the Zigbee list; other
        /// changes are ignored. The entry gets an animation icon chosen by device type.
        /// </summary>
        private void DeviceAdded(Core.ChangedDevice deviceItem)
        {
            Logger.Start();
            if (deviceItem.ChangeState == Data.Enum.STElementChangeState.Added)
            {
                if (deviceItem.Device.CoreDeviceNetworkType != "ZIGBEE")
                {
                    Logger.Info($"{deviceItem.Device.Name} is not zigbee device");
                    return;
                }

                Core.Device device = deviceItem.Device;
                Core.DeviceIcon deviceIcon = new Core.DeviceIcon()
                {
                    Icons = new Core.DeviceIconInfo()
                    {
                        AnimationIcon = GetDeviceIconByDeviceType(device)
                    }
                };
                // Device is left null; the Zigbee list has no click handler, so nothing reads it.
                zigbeeDataBridge?.AddDataBeforeSearching(0, new DeviceInfo
                {
                    DeviceId = device.DeviceId,
                    NetworkType = DeviceInfo.DeviceNetworkType.ZIGBEE,
                    DeviceName = device.Name,
                    SubDeviceType = device.SubDeviceType,
                    IconInfo = deviceIcon,
                    Device = null
                }, true);
            }
        }

        /// <summary>
        /// Looks up the sub type in the icon name map. A sub type mapped to name n gives the
        /// resource path of "deviceicon/ic_device_n.json"; a null or unmapped sub type gives the
        /// default icon path.
        /// </summary>
        private string GetDeviceIconByDeviceType(Core.Device device)
        {
            Logger.Info("Device Type : " + device.SubDeviceType);
            return device.SubDeviceType != null && ImageResourceUtility.DeviceTypeIconNameMap.ContainsKey(device.SubDeviceType)
                ? ImageResourceUtility.GetImageResourcePath($"deviceicon/ic_device_{ImageResourceUtility.DeviceTypeIconNameMap[device.SubDeviceType]}.json")
                : ImageResourceUtility.GetDefaultIconPath();
        }

        /// <summary>
        /// Width follows the orientation at build time, and OnWindowResized adjusts it later. The
        /// Zigbee or near helper then sets names, sizes and buttons, and both paths add the custom
        /// list area. Needs the hubStatus field to be set already.
        /// </summary>
        private Component.PopupBottom CreatePopupBody()
        {
            Logger.Start($"Window.Instance.GetCurrentOrientation() [{Tizen.NUI.Window.Instance.GetCurrentOrientation()}]");
            Component.PopupBottom popupBottom = new Component.PopupBottom("P_PopupBasicBottom_01")
            {
                Name = "Add Device Popup",
                TitleText = Resources.TV_SID_DEVICEGRAPH_CAAUG_ADD_DEVICE,
                MessageOverflowOption = 3,
                UnitSizeWidth = Tizen.NUI.Window.Instance.GetCurrentOrientation() == Tizen.NUI.Window.WindowOrientation.Landscape ? 161 : 125,
                UnitSizeHeight = 97,
                MinimumUnitSize = new UnitSize(121, 97)
            };

            popupBottom.GetElement("RootLayout").MaximumUnitSize = Tizen.NUI.Window.Instance.GetCurrentOrientation() == Tizen.NUI.Window.WindowOrientation.Landscape ?
                                                                        new UnitSize(161, 122) :
                                                                        new UnitSize(125, 122);

            // Height fits the custom list area, so the list section decides how tall the popup is.
            popupBottom.LayoutParam.HeightResizePolicy = Component.ResizePolicyTypes.FitToChildren;
            popupBottom.GetElement("Custom").LayoutParam.HeightResizePolicy = Component.ResizePolicyTypes.FitToChildren;


            Logger.Info($"hub status : {hubStatus}");
            if (hubStatus.ZigbeeEnabled)
            {
                MakePopupForZigbee(popupBottom);
                popupBottom.AddToCustom(MakeCustom(hubStatus.ZigbeeEnabled));
            }
            else
            {
                MakePopupForNear(popupBottom);
                popupBottom.AddToCustom(MakeCustom(hubStatus.ZigbeeEnabled));
            }

            // The button count set by the helper above decides which click handler OnButtonEvent
            // uses.
            popupBottom.ButtonEvent += OnButtonEvent;
            popupBottom.KeyEvent += OnKeyEvent;
            popupBottom.UpdateLayout();
            return popupBottom;
        }

        /// <summary>
        /// Two buttons: index 0 toggles the search and index 1 closes. A custom height of 71 leaves
        /// room for the Zigbee and found list layouts of 35 units each.
        /// </summary>
        private void MakePopupForZigbee(Component.PopupBottom pb)
        {
            Logger.Start();
            pb.Name = "AddDeviceZigbee";
            pb.GetElement("RootLayout").MaximumUnitSize = new UnitSize(161, 122);

            pb.TitlePropertyMap = new Dictionary<string, object>()
            {
                { "UnitSizeWidth", 149 },
                { "UnitSizeHeight", 9 }
            };
            pb.MessagePropertyMap = new Dictionary<string, object>()
            {
                { "UnitSizeWidth", 161 },
                { "UnitSizeHeight", 12 },
                { "MinimumUnitSize", new UnitSize(109, 12) },
                { "MaximumUnitSize", new UnitSize(149, 12) }
            };

            pb.CustomHeight = 71;
            pb.ButtonCount = 2;
            pb.SetButtonText((uint)0, Resources.TV_SID_ST_CBDEC_STOP_SEARCHING);
            pb.SetButtonText((uint)1, Resources.COM_SID_CLOSE);
        }

        /// <summary>
        /// Three buttons, with hub settings at index 1, appear only when CoreComm reports it is not
        /// China set and reports IoT hub support; otherwise two. Index 1 therefore means settings
        /// in one case and close in the other, which is why the click handling splits on
        /// ButtonCount.
        /// </summary>
        private void MakePopupForNear(Component.PopupBottom pb)
        {
            Logger.Start();
            pb.Name = "AddDeviceNear";
            pb.MaximumUnitSize = new UnitSize(161, 120);
            pb.GetElement("RootLayout").MaximumUnitSize = new UnitSize(161, 120);
            pb.GetElement("RootLayout").UnitSizeHeight = 97;
            pb.GetElement("RootLayout").LayoutParam.HeightResizePolicy = Component.ResizePolicyTypes.FitToChildren;

            pb.TitlePropertyMap = new Dictionary<string, object>()
            {
                {"unitsizewidth" , 149},
                {"unitsizeheight" , 9}
            };

            pb.MessagePropertyMap = new Dictionary<string, object>()
            {
                { "UnitSizeWidth", 161 },
                { "UnitSizeHeight", 18 },
                { "MinimumUnitSize", new UnitSize(109, 18) },
                { "MaximumUnitSize", new UnitSize(161, 50) }
            };

            pb.CustomHeight = 30;
            if (!CoreComm.IsChinaSet() && CoreComm.IsIoTHubSupported())
            {
                pb.ButtonCount = 3;
                pb.SetButtonText((uint)0, Resources.TV_SID_ST_CBDEC_STOP_SEARCHING);
                pb.SetButtonText((uint)1, Resources.TV_SID_ST_CBDEC_GO_TO_HUB_SETTINGS);
                pb.SetButtonText((uint)2, Resources.COM_SID_CLOSE);
            }
            else
            {
                pb.ButtonCount = 2;
                pb.SetButtonText((uint)0, Resources.TV_SID_ST_CBDEC_STOP_SEARCHING);
                pb.SetButtonText((uint)1, Resources.COM_SID_CLOSE);
            }
        }

        /// <summary>
        /// With Zigbee enabled the area is 71 units high, with the Zigbee list above the found
        /// list; otherwise it is 30 units high with the found list only.
        /// </summary>
        private Component.Layout MakeCustom(bool isZigbee)
        {
            Logger.Start();
            Component.Layout layout = new Component.Layout()
            {
                LayoutParam = new Component.FluxLayoutParam
                {
                    type = Component.LayoutTypes.LinearLayout_Vertical,
                    HeightResizePolicy = Component.ResizePolicyTypes.FitToChildren,
                    WidthResizePolicy = Component.ResizePolicyTypes.FillToParent,
                    Align = Component.Aligns.CenterLeft,
                    Padding = new Component.Padding
                    {
                        Left = 0,
                        Top = 0,
                        Right = 0,
                        Bottom = 0
                    }
                }
            };

            if (isZigbee)
            {
                layout.UnitSizeHeight = 71;
                layout.Add(MakeZigbeeList());
                layout.Add(MakeSearchList());
            }
            else
            {
                layout.UnitSizeHeight = 30;
                layout.Add(MakeSearchList());
            }

            layout.UpdateLayout();
            return layout;
        }

        /// <summary>
        /// Assigns foundListH and foundDataBridge, which StartSearch uses without a null check, so
        /// this must run during body creation. The list starts with one group holding only the
        /// searching marker. Only this list handles item clicks.
        /// </summary>
        private Component.Layout MakeSearchList()
        {
            Logger.Start();
            Component.Layout searchLayout = new Component.Layout(Component.LayoutTypes.LinearLayout_Vertical)
            {
                UnitSizeHeight = 35
            };

            searchLayout.LayoutParam = new Component.FluxLayoutParam
            {
                type = Component.LayoutTypes.LinearLayout_Vertical,
                HeightResizePolicy = Component.ResizePolicyTypes.WrapContent,
                WidthResizePolicy = Component.ResizePolicyTypes.FillToParent,
                Align = Component.Aligns.CenterLeft,
                Padding = new Component.Padding
                {
                    Left = 2,
                    Top = 2,
                    Right = 2,
                    Bottom = 2
                }
            };

            foundListH = new Component.ListH("P_ListH_01")
            {
                Name = "FoundList",
                Padding = new Tizen.NUI.Extents(2, 2, 0, 4),
                UnitSizeHeight = 20,
                Focusable = false,
                LayoutParam = new Component.FluxLayoutParam()
                {
                    WidthResizePolicy = Component.ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = Component.ResizePolicyTypes.FillToParent
                }
            };

            foundListH.ItemClickEvent += ListItemClickEvent;
            var empty = new List<List<DeviceInfo>>
            {
                new List<DeviceInfo>() { new DeviceInfo { NetworkType = DeviceInfo.DeviceNetworkType.SEARCHING } }
            };

            foundDataBridge = new FoundDeviceListBridge(empty, Resources.DREAM_SAC_HEADER_AVAILABLE_DEVICES);
            foundListH.SetBridge(foundDataBridge);
            searchLayout.Add(foundListH);
            searchLayout.UpdateLayout();
            return searchLayout;
        }

        /// <summary>
        /// Assigns zigbeeListH and zigbeeDataBridge. The starting group holds both a searching and
        /// an empty marker. The header replaces "{0}" with the hub text; if the resource is null,
        /// the header is null.
        /// </summary>
        private Component.Layout MakeZigbeeList()
        {
            Logger.Start();
            Component.Layout zigbeeLayout = new Component.Layout(Component.LayoutTypes.LinearLayout_Vertical)
            {
                UnitSizeHeight = 35
            };

            zigbeeLayout.LayoutParam = new Component.FluxLayoutParam
            {
                type = Component.LayoutTypes.LinearLayout_Vertical,
                HeightResizePolicy = Component.ResizePolicyTypes.WrapContent,
                WidthResizePolicy = Component.ResizePolicyTypes.FillToParent,
                Align = Component.Aligns.CenterLeft,
                Padding = new Component.Padding
                {
                    Left = 2,
                    Top = 2,
                    Right = 2,
                    Bottom = 2
                }
            };

            zigbeeListH = new Component.ListH("P_ListH_01")
            {
                Name = "zigbeeList",
                Padding = new Tizen.NUI.Extents(2, 2, 0, 4),
                UnitSizeHeight = 20,
                Focusable = false,
                LayoutParam = new Component.FluxLayoutParam()
                {
                    WidthResizePolicy = Component.ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = Component.ResizePolicyTypes.FillToParent
                }
            };

            var empty = new List<List<DeviceInfo>>
            {
                new List<DeviceInfo>()
                {
                    new DeviceInfo { NetworkType = DeviceInfo.DeviceNetworkType.SEARCHING },
                    new DeviceInfo { NetworkType = DeviceInfo.DeviceNetworkType.EMPTY }
                }
            };

            zigbeeDataBridge = new FoundDeviceListBridge(empty, Resources.TV_SID_ST_MIX_CBDEC_NEWLY_ADDED_DEVICES_ON_HUB?.Replace("{0}", SSettingsUtil.STHubText()));
            zigbeeListH.SetBridge(zigbeeDataBridge);
            zigbeeLayout.Add(zigbeeListH);
            zigbeeLayout.UpdateLayout();
            return zigbeeLayout;
        }

        /// <summary>
        /// Writes into addDevicePopup without a null check; the first call comes from StartSearch
        /// after HubStatusLoaded has built the body. For example, while searching with Zigbee
        /// disabled, the hub onboarded and the dongle connected, the text is the searching lines,
        /// the not-found line, a blank line, then the dongle-disabled and reconnect text.
        /// </summary>
        private void MakeBodyMessage(Core.HubStatus hubStatus)
        {
            StringBuilder sb = new StringBuilder();

            if (this.searching)
            {
                sb.Append(Resources.TV_SID_ST_CBDEC_SEARCHING_DEVICES).Append(' ').Append(Resources.DREAM_SAC_BODY_MAKE_SURE_THE_DEVICE_IS_READY_TO_CONNECT);
            }
            else
            {
                sb.Append(Resources.TV_SID_ST_CCMAR_SEARCH_COMPLETE);
            }

            // "{0}" is replaced with the platform name text; a null resource adds nothing to the
            // builder.
            sb.Append('\n').Append(Resources.TV_SID_ST_MIX_CBDEC_DEVICE_NOT_FOUIND_ADDING_MOBILE_APP?.Replace("{0}", SSettingsUtil.GetSTNameText())).Append('\n');

            // The hub section appears only outside China set with Zigbee disabled. Only one reason
            // is shown, in priority order: not onboarded, then dongle not connected, then dongle
            // disabled.
            if (!CoreComm.IsChinaSet() && !hubStatus.ZigbeeEnabled)
            {
                sb.Append('\n');

                if (!hubStatus.HubOnboarded)
                {
                    sb.Append(SSettingsUtil.GetRepDeviceTextResource("SID_ST_MIX_CBDEC_WITH_PRODUCT_HUB_CONNECT_CONTROL_DEVICES"));
                }
                else if (!hubStatus.DongleConnected)
                {
                    sb.Append(Resources.TV_SID_ST_MIX_CBDEC_DONGLE_REQUIRED_CONNECT_CONTROL_ZIGBEE?.Replace("{0}", SSettingsUtil.GetSTDongleText()));
                }
                else
                {
                    sb.Append(Resources.TV_SID_ST_MIX_CBDEC_YOUR_DONGLE_DISABLED?.Replace("{0}", SSettingsUtil.GetSTDongleText())).Append(Resources.TV_SID_ST_CBDEC_RECONNECT_TO_TRY_AGAIN);
                }
            }

            addDevicePopup.MessageText = sb.ToString();
            addDevicePopup.UpdateLayout();
        }

        /// <summary>
        /// Only key-down events are handled. Keys "1" to "3" are consumed (true): "1" only logs,
        /// "2" removes and "3" adds the searching marker on the found list. Any other key returns
        /// false so it is passed on.
        /// </summary>
        private bool OnKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            Logger.Start();
            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                Logger.Info("KEY PRESSED - " + e.Key.KeyPressedName);
                switch (e.Key.KeyPressedName)
                {
                    case "1":
                        Logger.Info("New Item");
                        return true;
                    case "2":
                        Logger.Info("Remove Search");
                        foundDataBridge.RemoveSearching(0);
                        return true;
                    case "3":
                        Logger.Info("Add Search");
                        foundDataBridge.AddSearching(0);
                        return true;
                    default:
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Markers carry no Device, so clicks on them stop at the null check. Wi-Fi launches the
        /// setup app and then closes, Bluetooth closes and then starts pairing, and IR launches the
        /// registration app and then closes; any other type is ignored.
        /// </summary>
        private void ListItemClickEvent(object sender, Component.ListBase.ItemClickEventArgs e)
        {
            Logger.Start();
            DeviceInfo device = foundDataBridge.GetItem(e.GroupIndex, e.ItemIndex);
            if (device?.Device is null)
            {
                Logger.Error("foundDevice is not valid deviceInfo.");
                return;
            }

            switch (device.NetworkType)
            {
                case DeviceInfo.DeviceNetworkType.WIFI:
                    Core.EasySetupContainer container = CreateEasySetupContainer(device.Device as Core.WiFiDevice);
                    LaunchEasySetupApp(container);
                    Deactivate();
                    break;
                case DeviceInfo.DeviceNetworkType.BT:
                    Logger.Info("clicked on BT Card 1");
                    Deactivate();
                    BTPairingPopupLaunch(device);
                    break;
                case DeviceInfo.DeviceNetworkType.IR:
                    LaunchSmartThingsPartialApp(device.Device as Core.IRDevice);
                    Deactivate();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Highlighting a button speaks its label. Clicks are sent to the handler for the popup's
        /// button count; only 2 and 3 are handled.
        /// </summary>
        private void OnButtonEvent(object sender, Flux.Component.PopupBase.ButtonEventArgs e)
        {
            Flux.Component.PopupBottom popup = sender as Flux.Component.PopupBottom;
            if (popup != null)
            {
                if (e.EventType == Flux.Component.PopupBase.EventTypes.Highlight)
                {
                    TtsService.Instance.Play(popup.GetButtonText(e.ButtonIndex));
                }

                switch (popup.ButtonCount)
                {
                    case 2:
                        ProcessEventFor2ButtonsPopup(e);
                        break;
                    case 3:
                        ProcessEventFor3ButtonsPopup(e);
                        break;
                    default:
                        Logger.Error($"Button count({popup.ButtonCount}) is not supported.");
                        break;
                }
            }
        }

        /// <summary>
        /// Index 0 starts or stops the search depending on searching; index 1 closes the popup and
        /// stops the scan.
        /// </summary>
        private void ProcessEventFor2ButtonsPopup(Flux.Component.PopupBase.ButtonEventArgs e)
        {
            Logger.Start();
            if (e.EventType == Flux.Component.PopupBase.EventTypes.Click)
            {
                Logger.Info($"Clicked [{e.ButtonIndex}]");
                switch (e.ButtonIndex)
                {
                    case 0:
                        if (searching)
                        {
                            StopSearch();
                        }
                        else
                        {
                            StartSearch();
                        }
                        break;
                    case 1:
                        Deactivate();
                        StopSearch();
                        break;
                }
            }
        }


        /// <summary>
        /// Same as the two-button handler, except index 1 also opens settings and index 2 is close.
        /// </summary>
        private void ProcessEventFor3ButtonsPopup(Flux.Component.PopupBase.ButtonEventArgs e)
        {
            Logger.Start();
            if (e.EventType == Flux.Component.PopupBase.EventTypes.Click)
            {
                Logger.Info($"Clicked [{e.ButtonIndex}]");
                switch (e.ButtonIndex)
                {
                    case 0:
                        if (searching)
                        {
                            StopSearch();
                        }
                        else
                        {
                            StartSearch();
                        }
                        break;
                    case 1:
                        Deactivate();
                        StopSearch();
                        SettingLaunch();
                        break;
                    case 2:
                        Deactivate();
                        StopSearch();
                        break;
                }
            }
        }

        /// <summary>
        /// DeviceId fills both the id and MacAddress, and the device starts as not connected and
        /// not bonded. device.Device must be non-null, which ListItemClickEvent checks first.
        /// </summary>
        private Core.BTDevice ConvertToBT(DeviceInfo device)
        {
            return new Core.BTDevice()
            {
                DeviceId = device.DeviceId,
                Name = device.DeviceName,
                MacAddress = device.DeviceId,
                IsConnected = false,
                IsBonded = false,
                D2DDeviceType = device.Device.D2DDeviceType,
                IconInfo = device.IconInfo
            };
        }

        /// <summary>
        /// Only the scan stop request is sent here, not StopSearch, so the list and button labels
        /// are left as they are. The handler is given the view focused before the popup and is kept
        /// in disposeBag.
        /// </summary>
        private void BTPairingPopupLaunch(DeviceInfo device)
        {
            Logger.Start();
            if (searching)
            {
                Logger.Info("Stopping search");
                vm.StopScanDeviceRequested.OnNext(null);
            }
            else
            {
                Logger.Info("No need to stop search");
            }

            Core.BTDevice scannedBTDevice = ConvertToBT(device);
            BTService.BluetoothConnectionHandler bth = BTService.BluetoothConnectionHandler.GetInstance();
            bth.InitBTHandler(this.previousFocusedView, scannedBTDevice, Data.Enum.BTConnectionType.InitialPairing);
            disposeBag.Add(bth);
        }

        /// <summary>
        /// Opens the settings view on the given tab with the current focus view and UI context; the
        /// created view is not stored here.
        /// </summary>
        private void SettingLaunch()
        {
            Logger.Start();
            SettingsPage.SettingsView settingsView = new SettingsPage.SettingsView(Data.Enum.SettingsTabTitle.SmartThings, Tizen.NUI.FocusManager.Instance.GetCurrentFocusView(), context);
        }

        /// <summary>
        /// A null argument, such as a failed cast from ListItemClickEvent, returns null, which
        /// LaunchEasySetupApp then rejects. Default ids come from SetDefaultLocationAndRoom and are
        /// null if no cache event has arrived yet.
        /// </summary>
        private Core.EasySetupContainer CreateEasySetupContainer(Core.WiFiDevice wiFiDevice)
        {
            if (wiFiDevice is null)
            {
                Logger.Error("wiFiDevice is null.");
                return null;
            }

            return new Core.EasySetupContainer()
            {
                SsId = wiFiDevice.SsId,
                MnId = wiFiDevice.ManufacturerId,
                SetupId = wiFiDevice.SetupId,
                DeviceType = wiFiDevice.SubDeviceType,
                DefaultLocationId = currentLocationId,
                DefaultRoomId = currentRoomId,
                Locations = allRooms.Select((pair) => Convert(pair)).ToList()
            };
        }

        /// <summary>
        /// Sends an app control to CoreComm.PartialAppId in "ir_registration" mode, with the device
        /// serialized to JSON by Newtonsoft.Json as "data".
        /// </summary>
        private void LaunchSmartThingsPartialApp(Core.IRDevice device)
        {
            Logger.Start();
            if (device is null)
            {
                Logger.Error("wiFiDevice is null.");
                return;
            }

            Logger.Info($"IRDeviecItem data : {device}");
            Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl()
            {
                ApplicationId = CoreComm.PartialAppId
            };
            appControl.ExtraData.Add("mode", "ir_registration");
            appControl.ExtraData.Add("db_app_status", "AppLaunched");
            appControl.ExtraData.Add("data", Newtonsoft.Json.JsonConvert.SerializeObject(device));

            CoreComm.SendAppControlRequest(appControl);
            Logger.Info($"{appControl.ApplicationId} launched.");
        }

        /**
         * @brief This function sends appcontrol to the EasySetup application.
         * */
        private void LaunchEasySetupApp(Core.EasySetupContainer data)
        {
            Logger.Start();
            // Null here comes from CreateEasySetupContainer when the clicked item's Device was not
            // a WiFiDevice.
            if (data is null)
            {
                Logger.Error("EasySetup data is null.");
                return;
            }

            Logger.Info($"EasySetup data : {data}");
            Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl()
            {
                ApplicationId = "com.quavilor.tv.easysetup-client"
            };

            appControl.ExtraData.Add("Mode", "UI");
            appControl.ExtraData.Add("LaunchData", data.BuildJsonData());
            CoreComm.SendAppControlRequest(appControl);
            Logger.Info("com.quavilor.tv.easysetup-client launched.");
        }

        /// <summary>
        /// The room whose id equals the location id is the ghost room. When there are other rooms
        /// it is removed, for example [L, R5] becomes [R5]. When it is the only room it is kept and
        /// renamed to the no-room-assigned text, so the location still offers one room.
        /// </summary>
        private Core.EasySetupLocation Convert(KeyValuePair<Core.Location, List<Core.Room>> pair)
        {
            Core.EasySetupLocation location = new Core.EasySetupLocation()
            {
                LocationId = pair.Key.LocationId,
                Name = pair.Key.Name,
                OwnerName = pair.Key.OwnerName,
                Permission = pair.Key.PermissionType,
                Rooms = pair.Value.Select((room) =>
                {
                    return new Core.EasySetupRoom()
                    {
                        RoomId = room.RoomId,
                        Name = room.Name
                    };
                }).ToList()
            };

            int ghostRoomIdx = location.Rooms.FindIndex((room) => { return room.RoomId.Equals(location.LocationId); });
            if (location.Rooms.Count > 1)
            {
                Logger.Info($"Rooms are enough, remove the ghostRoom({location.Name})");
                location.Rooms.RemoveAt(ghostRoomIdx);
            }
            else
            {
                Logger.Info($"No room in this location({location.Name}), the ghostRoom is required.");
                location.Rooms[ghostRoomIdx].Name = Resources.TV_SID_ST_CCDEC_NO_ROOM_ASSIGNED_DEVICES;
            }
            return location;
        }

        /// <summary>
        /// Left empty; the body is built in CreatePopupBody once hub status arrives.
        /// </summary>
        protected override void CreatePopupComponent()
        {
        }

        /// <summary>
        /// Left empty; initial focus is set through FocusedButtonIndex in HubStatusLoaded.
        /// </summary>
        protected override void SetFocus()
        {
        }
    }
}
