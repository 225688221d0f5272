/*
 * Builds and owns the device tab's dynamic list view and routes user interaction with its cards.
 * Cards are created through the shared card factory, so CardComponentFactory.InitInstance must run
 * before this class is constructed; otherwise the list's DataTemplate is assigned null. Card add
 * and remove events attach and detach focus handlers on device cards, and focus scrolls the list
 * to the focused card. Item clicks are first gated on network availability, then dispatched by
 * card type: device cards go to device actions and camera cards open the full camera view. A long
 * press opens an option list for either type. The device action helper is released together with
 * this object through a dispose bag.
 */
using ZenlaLix.Common;
using MimeVex.Style;
using MimeVex.STComponent.CustomCard;
using MimeVex.STComponent.CustomCard.CardAction;
using MimeVex.STComponent.DynamicList;
using MimeVex.STComponent.DynamicList.Card;
using MimeVex.STComponent.Popups;
using MimeVex.STComponent.ViewModels.Generals;
using MimeVex.STComponent.ViewModels.Items;
using MimeVex.STPage;
using MimeVex.Utility;
using ZenlaLix.AppCoreData;
using ZenlaLix.Enum;
using System;
using System.Reactive.Disposables;
using System.Linq;
using RendaVan.Common;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.ListBase;
using View = Tizen.NUI.BaseComponents.View;
using SmartThingsAppResources.TextResources;

using Layout = Tizen.TV.FLUX.Component.Layout;

namespace MimeVex.STComponent.DevicesTab
{
    public class DeviceTabList : IDisposable
    {
        public DynamicListView DeviceList => deviceList;
        /// <summary>
        /// Passes straight through to the list view, so setting it replaces the list's groups
        /// directly rather than keeping a separate copy here.
        /// </summary>
        public System.Collections.Generic.IList<DynamicList.ViewModel.IDynamicGroupViewModel> DataContext
        {
            get => deviceList.DataContext;
            set => deviceList.DataContext = value;
        }

        /// <summary>
        /// Holds disposables owned by this tab list; currently the device action helper registered
        /// in the constructor.
        /// </summary>
        private readonly DisposeBag disposeBag = new DisposeBag();
        private readonly TabSynchronizationContext context;

        private DynamicListView deviceList;
        private bool disposedValue;

        private ActionExecuteDevice actionExecuteDevice;

        /// <summary>
        /// The action helper is created and registered before the UI is built, so it is already
        /// available once the list can raise click events. After construction DeviceList is
        /// non-null.
        /// </summary>
        internal DeviceTabList(TabSynchronizationContext context)
        {
            this.context = context;
            actionExecuteDevice = new ActionExecuteDevice(context.TizenContext);
            disposeBag.Add(actionExecuteDevice);
            Bind();
            UIInit();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only logs at present; no bindings are set up here.
        /// </summary>
        private void Bind()
        {
            Logger.Start();
        }

        private void UIInit()
        {
            Logger.Start();

            // Left and right list padding is 11 units when the window is wider than 300 units,
            // otherwise 0. For example, a width of 320 gives 11, while a width of exactly 300
            // gives 0 because the comparison is strict.
            deviceList = new DynamicListView("C_Smartthings_DynamicList")
            {
                UnitSizeHeight = 100,
                Name = "device_list",
                UnitSizeWidth = 218,
                Focusable = false,
                DataTemplate = CardComponentFactory.Instance,
                LayoutParam = new FluxLayoutParam
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.FillToParent
                },
                ListPadding =
                {
                    Top = MimeVex.Style.Layout.Device_Padding_Top,
                    Left = TVWindow.GetWindowUnitSize(Tizen.NUI.Window.Instance).Width > 300 ? 11 : 0,
                    Right = TVWindow.GetWindowUnitSize(Tizen.NUI.Window.Instance).Width > 300 ? 11 : 0
                }
            };

            deviceList.ItemClickEvent += OnItemClickEvent;
            deviceList.CardEvent += OnDeviceCardEvent;
        }

        /// <summary>
        /// Only STDeviceCard instances get focus handlers; other card types are ignored here. The
        /// Remove branch undoes the Add subscription, so a card that is added again does not end up
        /// with its handlers attached twice and firing twice.
        /// </summary>
        private void OnDeviceCardEvent(object sender, CardEventArgs e)
        {
            Logger.Info($"Card Event: [{e.EventType}][{e.Card.ID}][{e.Card.Name}]");

            if (e.Card is STDeviceCard card)
            {
                if (e.EventType is CardEventTypes.Add)
                {
                    card.FocusGained += OnDeviceCardFocusGained;
                    card.FocusLost += OnDeviceCardFocusLost;
                }
                else if (e.EventType is CardEventTypes.Remove)
                {
                    card.FocusGained -= OnDeviceCardFocusGained;
                    card.FocusLost -= OnDeviceCardFocusLost;
                }
            }
        }

        /// <summary>
        /// Any focused component, not just device cards, is scrolled into view with the second
        /// argument set to true. The device and type logging afterwards only happens when the
        /// card's DataContext is a CommonDeviceViewModel.
        /// </summary>
        private void OnDeviceCardFocusGained(object sender, EventArgs e)
        {
            if (sender is ComponentBase component)
                deviceList.ScrollTo(component, true);

            if (sender is STDeviceCard deviceCard)
            {
                if (deviceCard.DataContext is CommonDeviceViewModel deviceViewModel)
                {
                    Logger.Info($"Focused device : {deviceViewModel.Data?.DeviceId}");
                    Logger.Info($"Focused type : {deviceViewModel.Data?.DeviceType}");
                }
            }
            else if(sender is STCameraCard cameraCard)
            {
                if (cameraCard.DataContext is CommonDeviceViewModel deviceViewModel)
                {
                    Logger.Info($"Focused device : {deviceViewModel.Data?.DeviceId}");
                    Logger.Info($"Focused type : {deviceViewModel.Data?.DeviceType}");
                }
            }
        }

        /// <summary>
        /// Only logs; losing focus does not scroll or change the list.
        /// </summary>
        private void OnDeviceCardFocusLost(object sender, EventArgs e)
        {
            if (sender is STDeviceCard deviceCard)
            {
                if (deviceCard.DataContext is CommonDeviceViewModel deviceViewModel)
                {
                    Logger.Info($"UnFocused device : {deviceViewModel.Data?.DeviceId}");
                    Logger.Info($"UnFocused type : {deviceViewModel.Data?.DeviceType}");
                }
            }
        }

        /// <summary>
        /// With no network the method returns early, so no card action runs and no control log is
        /// sent. Cards that are neither device nor camera cards skip dispatch and only reach the
        /// logging step below.
        /// </summary>
        private void OnItemClickEvent(object sender, ItemClickEventArgs e)
        {
            Logger.Start();

            if (CommonUtility.IsNetworkAvailable() == false)
            {
                Logger.Error("Network is not available.");
                ToastPopup.Instance.Show(SmartThingsAppResources.TextResources.Resources.TV_SID_TVPLUS_CHECK_NETWORK_CONNECTION_TRY);
                return;
            }

            Logger.Info($"Click type : {e.Type}, click index : [{e.GroupIndex}][{e.ItemIndex}]");

            if (e.ItemView is STDeviceCard)
            {
                DeviceCardClickAsync(e);
            }
            else if (e.ItemView is STCameraCard)
            {
                CameraCardClick(e);
            }

            // 클릭한 디바이스 로그 전송
            if ((e.ItemView as STDeviceCard)?.DataContext is CloudDeviceCardViewModel cloudDeviceCardViewModel && cloudDeviceCardViewModel.DeviceData != null)
            {
                // A control log is sent only for device cards whose DataContext is a
                // CloudDeviceCardViewModel with non-null DeviceData. Camera cards and other view
                // models always take the else branch.
                PiperLogger.SendDeviceControlLog(PiperLogger.ControlPath.device_tab_card_device_card, cloudDeviceCardViewModel.DeviceId,
                    cloudDeviceCardViewModel.DeviceData.SubDeviceType);
            }
            else
            {
                Logger.Info("This card is not SmartThings Card");
            }
            Logger.Info("Finish");
        }

        private async void DeviceCardClickAsync(ItemClickEventArgs e)
        {
            try
            {
                Logger.Start();
                var type = e.Type;

                // The direct cast is safe only because the caller checks that ItemView is an
                // STDeviceCard first. This block just logs what kind of view model the card
                // carries.
                var deviceViewModel = ((STDeviceCard)e.ItemView).DataContext as CommonDeviceViewModel;

                if (deviceViewModel != null)
                {
                    Logger.Info($"DataContext is CommonDeviceItemViewModel device");
                    if (deviceViewModel.Data != null)
                    {
                        Logger.Info($"deviceViewModel.Data != null");
                    }
                }

                if (e.ItemView is STDeviceCard deviceCard)
                {
                    if (deviceCard.DataContext is CommonDeviceViewModel viewModel && viewModel.Data != null)
                    {
                        // When Data is not a Device, device is null and the plugin launch below is
                        // skipped, but the click-type switch still runs. When it is a Device with
                        // a non-empty ServerDpUri, the plugin app is launched before the switch,
                        // so the normal Click or long-press handling follows it either way.
                        var device = viewModel.Data as Device;
                        // deep link from Smartthings App
                        if(device != null && device.ServerDpUri.IsNullOrEmpty() == false)
                            CommonUtility.LaunchPluginApp(new System.Collections.Generic.Dictionary<string, string>
                            {
                                {"cmd_type", "longpressed"}, {"deviceId", device.DeviceId}, {"type", "Device"}
                            });

                        Logger.Info($"Click Type : {type}");
                        // Click types are matched as exact strings; anything other than "Click" or
                        // "LongPressExecute" is only logged as an error.
                        switch (type)
                        {
                            case "Click":
                                actionExecuteDevice?.Invoke(deviceCard);
                                break;

                            case "LongPressExecute":
                                // Source and BT devices get no option list; the break leaves the
                                // switch with nothing shown.
                                if(viewModel.Data is SourceDevice || viewModel.Data is BTDevice)
                                {
                                    Logger.Info("D2D Device, no longpress");
                                    break;
                                }
                                // The view focused at the moment of the long press is handed to
                                // the option list along with the card it is activated on.
                                var focusedView = Tizen.NUI.FocusManager.Instance.GetCurrentFocusView();
                                var cardOptionListItem = new DeviceCardOptionList.DeviceCardOptionListItem
                                {
                                    IsFavorite = viewModel.IsFavorite,
                                    Device = viewModel.Data,
                                    ViewType = OptionListViewType.DeviceCard
                                };

                                var deviceCardOptionList = new DeviceCardOptionList(cardOptionListItem, focusedView);
                                deviceCardOptionList.Activate(deviceCard);

                                break;

                            default:
                                Logger.Error($"Can't execute type({type})");
                                break;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Logs and rethrows with the original stack trace, so the exception is not
                // swallowed here.
                Logger.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Click on a disconnected camera shows a toast with the camera name placed into the {0}
        /// slot of the message. Click while the card's error icon is visible does nothing.
        /// </summary>
        private void CameraCardClick(ItemClickEventArgs e)
        {
            if (CommonUtility.IsNetworkAvailable() == false)
            {
                Logger.Error("Network is not available.");
                ToastPopup.Instance.Show(SmartThingsAppResources.TextResources.Resources.TV_SID_TVPLUS_CHECK_NETWORK_CONNECTION_TRY);
                return;
            }

            var type = e.Type;

            if (e.ItemView is STCameraCard cameraCard)
            {
                if (cameraCard.DataContext is CommonDeviceViewModel viewModel && viewModel.Data != null)
                {
                    Logger.Info($"Click Type : {type}");
                    switch (type)
                    {
                        case "Click":
                            if(TextTool.IsDisconnected(viewModel.StateText))
                            {
                                Logger.Error($"Disconnected Camera can't show anything.");
                                ToastPopup.Instance.Show(SmartThingsAppResources.TextResources.Resources.COM_TV_SID_MIX_UNABLE_CONNECT_TO_TRY_AGAIN?.Replace("{0}", viewModel.Name));
                                break;
                            }
                            if(cameraCard.ErrorIcon.Visibility == false)
                            {
                                Logger.Info("Camera Card Clicked");
                                // Loading and the card's video canvas are torn down before the
                                // full camera view is constructed with this card.
                                cameraCard.HideLoading();
                                cameraCard.DestroyVideoCanvas();

                                // The full view is not stored here. If Data is not a Device, the
                                // cast passes null as the device.
                                new CameraFullView(cameraCard, viewModel.Data as Device, context.TizenContext, LaunchMode.Full_CameraTabCard);
                            }
                            break;

                        // Same option list as device cards, but with no exclusion for source or BT
                        // devices.
                        case "LongPressExecute":
                            var item = new DeviceCardOptionList.DeviceCardOptionListItem
                            {
                                IsFavorite = viewModel.IsFavorite,
                                Device = viewModel.Data,
                                ViewType = OptionListViewType.DeviceCard
                            };
                            var focusedView = Tizen.NUI.FocusManager.Instance.GetCurrentFocusView();
                            var optionList = new DeviceCardOptionList(item, focusedView);
                            optionList.Activate(cameraCard);
                            break;
                        default:
                            Logger.Error($"Can't execute type({type})");
                            break;
                    }
                }  
            }
        }

        #region IDisposable Support

        /// <summary>
        /// disposedValue makes repeated calls do nothing. The dispose bag is released only on the
        /// disposing path, and the object is marked disposed either way.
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
        #endregion
    }
}
